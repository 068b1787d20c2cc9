/*
 * Returns DateTime.Now from the last resync plus the Stopwatch time elapsed since then, all read
 * under one lock.
 */
using System.Diagnostics;

namespace SelreBex.Logging;

public static class HiResDateTime
{
    private static readonly object sync = new();
    private static readonly Stopwatch stopwatch = Stopwatch.StartNew();
    private static DateTime startTime;

    public static DateTime Now
    {
        get
        {
            lock (sync)
            {
                var elapsed = stopwatch.Elapsed;
                // Resyncs on the first call, while startTime is still zero ticks, and again once
                // 60 seconds have elapsed.
                if (elapsed.TotalSeconds < 60 && startTime.Ticks > 0) return startTime.Add(elapsed);

                stopwatch.Restart();
                return startTime = DateTime.Now;
            }
        }
    }
}
