namespace SelreBex.Logging;

/// <summary>
/// The class <see cref="MessageLogger"/> lets components <see cref="Log(LogMessage)"/>
/// messages to a log that stores messages so that later subscribing components can
/// see the same logged messages after subscribing.
/// </summary>
public class MessageLogger : Logger<LogMessage>
{
    public static MessageLogger Instance { get; } = new();

    // increase length if you want more history available to newly added observers
    private const int HistoryLength = 10000;

    private readonly LockingRingBuffer<LogMessage> history = new(HistoryLength);

    // Singleton pattern: the single instance is available through Instance
    private MessageLogger()
    {
    }

    public static void Log(string sender, string text, MessageType type = MessageType.Notification)
    {
        Log(new LogMessage(sender, text, type));
    }

    public static void Log(LogMessage data)
    {
        Instance.Add(data);
    }

    /// <summary>
    /// Replays the stored history to the specified <see cref="ILogger{L}"/> observer and
    /// adds it if it is not already added.
    /// </summary>
    public void Register(ILogger<LogMessage> observer)
    {
        // The replay and the registration share the lock that Add takes, so no message added in
        // between is lost or delivered twice to the new observer.
        lock (history)
        {
            var buffer = history.ToArray();
            foreach (var message in buffer)
                observer.Add(message);
            base.Register(observer);
        }
    }

    /// <summary>
    /// Adds a <see cref="LogMessage"/> to the log and to the history kept for
    /// observers that register later.
    /// </summary>
    public new void Add(LogMessage data)
    {
        lock (history)
        {
            // Live delivery and history are updated under one lock, so replayed history keeps the
            // same order observers saw live.
            base.Add(data);
            history.Add(data);
        }
    }
}
