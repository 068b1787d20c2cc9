/*
 * Fans each added item out to every registered observer, and each observer gets its own
 * ActionBlock linked to one BroadcastBlock. Register and Add share registerSync, so the set of
 * observers cannot change during a post. IDisposable items are tracked with the observers present
 * when they were added, and each observer calls Free when it is done. An item is disposed when its
 * last observer frees it, or at Dispose.
 */
using System.Threading.Tasks.Dataflow;

namespace SelreBex.Logging;

/// <summary>
/// Generic logger lets a pool of <see cref="ILogger{L}"/> register to receive
/// <typeparamref name="L"/> data passed to <see cref="Add"/>.
/// </summary>
public abstract class Logger<L> : IDisposable
{
    private readonly object dataSync = new();
    /// <summary>
    /// Maps each tracked item to the observers that have not yet freed it.
    /// </summary>
    private readonly Dictionary<IDisposable, List<ILogger<L>>> disposableData = [];

    private readonly BroadcastBlock<L> broadcastBlock = new(l => l);

    private readonly object registerSync = new();
    private readonly Dictionary<ILogger<L>, IDisposable> observerLinks = [];
    private bool disposed;

    protected bool IsTypeDisposable { get; } = typeof(IDisposable).IsAssignableFrom(typeof(L));

    /// <summary>
    /// A boundedCapacity of -1 leaves the observer's queue unbounded; registering the same observer
    /// twice is ignored.
    /// </summary>
    public void Register(ILogger<L> observer, int boundedCapacity = -1)
    {
        lock (registerSync)
        {
            if (observerLinks.ContainsKey(observer)) return;
            observerLinks[observer] = broadcastBlock.LinkTo(
                new ActionBlock<L>(observer.Add,
                    new ExecutionDataflowBlockOptions { BoundedCapacity = boundedCapacity }));
        }
    }

    public void UnRegister(ILogger<L> observer)
    {
        lock (registerSync)
        {
            if (!observerLinks.TryGetValue(observer, out var link)) return;
            observerLinks.Remove(observer);
            link?.Dispose();
        }
    }

    public void UnRegisterAll()
    {
        lock (registerSync)
        {
            foreach (var link in observerLinks.Values)
                link?.Dispose();
            observerLinks.Clear();
        }
    }

    public void Free(ILogger<L> observer, params IDisposable[] data)
    {
        lock (dataSync)
        {
            foreach (var disposable in data)
            {
                if (!disposableData.TryGetValue(disposable, out var reviewers)) continue;
                reviewers.Remove(observer);
                // The item is disposed only when the last listed observer frees it; items that are
                // not tracked are skipped.
                if (reviewers.Count != 0) continue;
                disposableData.Remove(disposable);
                disposable.Dispose();
            }
        }
    }

    public void Add(L data)
    {
        lock (registerSync)
        {
            // With no observers, nobody would call Free, so the item is disposed at once and not
            // posted.
            if (data is IDisposable disposable)
                if (observerLinks.Keys.Count == 0)
                {
                    disposable.Dispose();
                }
                else
                {
                    lock (dataSync)
                    {
                        // Takes a snapshot of the current observers, so later registrations are
                        // not listed; adding an item that is already tracked keeps its first list.
                        if (!disposableData.ContainsKey(disposable))
                            disposableData[disposable] = [.. observerLinks.Keys];
                    }
                }

            if (observerLinks.Keys.Count > 0) broadcastBlock.Post(data);
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposed) return;
        disposed = true;
        UnRegisterAll();
        lock (dataSync)
        {
            // Disposes every item still tracked, even if some observers never called Free.
            foreach (var disposable in disposableData.Keys)
                disposable.Dispose();
            disposableData.Clear();
        }
    }
}
