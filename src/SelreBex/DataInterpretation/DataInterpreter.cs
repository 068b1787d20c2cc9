namespace SelreBex.DataInterpretation;

public abstract class DataInterpreter<T> where T : DataSample
{
    /// <summary>
    /// Filled by the CreateMultiDataSample overloads and drained first-in first-out by
    /// DequeDataSample.
    /// </summary>
    protected Queue<T> _sampleQueue = new Queue<T>();
    protected List<TimeStampRange> _timeStampCollection = new List<TimeStampRange>();
    protected byte[] _rawDataBytes = null;

    /// <summary>
    /// Creates a single sample out of ONE package
    /// </summary>
    public abstract T CreateDataSample(Stream rawData);
    
    public abstract T CreateDataSample(ReceivedData data);
    public abstract T CreateDataSample(byte[] data);
    public abstract T CreateDataSample(string data);
    
    /// <summary>
    /// Creates multiple samples out of ONE data transmission (fit as many samples as possible)
    /// All created data sample instances will end up in the queue of the interpreter
    /// IMPORTANT: The passed value is directly appended to the signal basis without comparison
    /// </summary>
    public abstract void CreateMultiDataSample(ReceivedData data);
    public abstract void CreateMultiDataSample(byte[] data);
    public abstract void CreateMultiDataSample(string data);
    
    public int CountAvailableDataSample => _sampleQueue.Count;

    /// <summary>
    /// Returns null on an empty queue rather than throwing, as Queue.Dequeue would.
    /// </summary>
    public T DequeDataSample()
    {
        if (CountAvailableDataSample == 0)
        {
            return null;
        }

        return _sampleQueue.Dequeue();
    }
    
    /// <summary>
    /// Raw bytes, queued samples and time stamp ranges are reset together, so no leftover bytes
    /// carry into the next transmission.
    /// </summary>
    public void ClearDataBuffer()
    {
        _rawDataBytes = null;
        _sampleQueue.Clear();
        _timeStampCollection.Clear();
    }

    public abstract int GetMaxPackageSize();
}
