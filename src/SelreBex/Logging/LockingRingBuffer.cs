/*
 * Keeps the most recent maxSize items in a fixed array and returns them oldest first. Add and
 * ToArray run through delegates that switch once, at the first wrap, from the filling mode to the
 * circular mode.
 */
namespace SelreBex.Logging;

/// <summary>
/// Internally synchronized <typeparamref name="T"/> array,
/// where the size is fixed and older items are overwritten
/// when newer items are added after this buffer is full.
/// </summary>
public class LockingRingBuffer<T>
{
    private readonly T[] buffer;
    private readonly object sync = new();
    private int index;
    /// <summary>
    /// index is the next slot to write; once the buffer is full, it is also the slot of the oldest
    /// item.
    /// </summary>
    private Action increment;
    private Func<T[]> toArray;

    public LockingRingBuffer(int maxSize)
    {
        buffer = new T[maxSize];
        increment = IncrementBeforeFull;
        toArray = ToArrayBeforeFull;
    }

    public int MaxSize => buffer.Length;

    public void Add(T item)
    {
        lock (sync)
        {
            buffer[index] = item;
            increment();
        }
    }

    public T[] ToArray()
    {
        return toArray();
    }

    private void IncrementBeforeFull()
    {
        if (++index >= buffer.Length)
        {
            index = 0;
            increment = IncrementAfterFull;
            toArray = ToArrayAfterFull;
        }
    }

    private void IncrementAfterFull()
    {
        // Wraps the write slot so that the next Add overwrites the oldest item.
        index = ++index % buffer.Length;
    }

    private T[] ToArrayBeforeFull()
    {
        lock (sync)
        {
            var result = new T[index];
            Array.Copy(buffer, 0, result, 0, index);
            return result;
        }
    }

    private T[] ToArrayAfterFull()
    {
        lock (sync)
        {
            var result = new T[buffer.Length];
            // For example, with size 4 and index 1, slots 1 to 3 and then slot 0 give the items
            // from oldest to newest.
            Array.Copy(buffer, index, result, 0, MaxSize - index);
            Array.Copy(buffer, 0, result, MaxSize - index, index);
            return result;
        }
    }
}
