using System.Collections.Concurrent;
using System.Diagnostics;

namespace SelreBex.DataWriter.Generic 
{
    /// <summary>
    /// Provides a generic, thread-safe mechanism for managing and writing data to files of various types.
    /// </summary>
    /// <typeparam name="T">The type of data being buffered and written.</typeparam>
    public abstract class GenericWriter<T> : GenericWriterBase
    {
        /// <summary>
        /// Gets or sets the maximum number of data records held in memory before writing to the file.
        /// </summary>
        public int BufferSize 
        {
            get => _bufferSize;
            
            set
            {
                // Zero and any change outside Configuration are ignored. With the default 256, up
                // to 255 collected records can wait in memory until more arrive or the writer is
                // stopped.
                if (value != 0 && value != _bufferSize && State == WriterState.Configuration)
                {
                    _bufferSize = value;
                }                
            }
        }

        /// <summary>
        /// Provides properties and methods to manage headers for the writer.
        /// </summary>
        public GenericHeader? Header  
        {
            get
            {
                return _header;
            }
            
            set
            {
                // A null or identical header, or any change outside Configuration, is ignored.
                if (value != null && !ReferenceEquals(value, _header) && State == WriterState.Configuration)
                {
                    _header = value;
                }
            }
        }

        /// <summary>
        /// Buffer size.
        /// </summary>
        private int _bufferSize = 256;

        /// <summary>
        /// Holds the data waiting to be written to the file.
        /// </summary>
        private Queue<T>? _dataBuffer;

        /// <summary>
        /// Event to terminate the thread if necessary, e.g. log off at the end.
        /// </summary>
        private ManualResetEvent? _cancelThread;

        /// <summary>
        /// Event indicating whether the thread terminate has completed its writing tasks.
        /// </summary>
        private ManualResetEvent? _threadClosed;

        /// <summary>
        /// Signal to wait for when an new entry has been entered in the data buffer.
        /// </summary>
        private ManualResetEvent? _dataEnqueued;

        /// <summary>
        /// Synchronisation object to prevent multiple threads from accessing and adding a new entry in the data buffer at the same time.
        /// </summary>
        private readonly object _lockBufferData = new object();

        /// <summary>
        /// Synchronisation object to prevent multiple threads from accessing and writing to the file at the same time..
        /// </summary>
        protected readonly object _lockWriteData = new object();

        /// <summary>
        /// Represents the object instance used for reporting header information, such as writer and program status.
        /// </summary>
        protected GenericHeader? _header;

        /// <summary>
        /// Adds a collection of data strings to the buffer for writing to the file.
        /// </summary>
        /// <param name="dataSets">The collection of data strings to be added.</param>
        public void AddDataToWrite(IEnumerable<T> dataSets)
        {
            lock (_lockBufferData)
            {
                // Data is accepted only from Armed until stopping. The first call moves Armed to
                // CreateFile, so the file is created lazily by the background task on first data.
                if (State != WriterState.Armed && State != WriterState.Writing && State != WriterState.CreateFile)
                {
                    return;
                }

                if (State == WriterState.Armed)
                {
                    State = WriterState.CreateFile;
                }

                // The sequence is copied before enqueueing, so it is enumerated once and only
                // under the lock.
                foreach (T dataSet in dataSets.ToList<T>())
                {
                    _dataBuffer!.Enqueue(dataSet);
                }

                // The event stays set until the task resets it under this same lock, so no enqueue
                // goes unnoticed.
                _dataEnqueued!.Set();
            }
        }

        /// <summary>
        /// Adds a single data set to the buffer for writing to the file.
        /// </summary>
        /// <param name="dataSet">The data set to be added.</param>
        public void AddDataToWrite(T dataSet)
        {
            lock (_lockBufferData)
            {
                if (State != WriterState.Armed && State != WriterState.Writing && State != WriterState.CreateFile)
                {
                    return;
                }

                if (State == WriterState.Armed)
                {
                    State = WriterState.CreateFile;
                }

                _dataBuffer!.Enqueue(dataSet);

                _dataEnqueued!.Set();
            }
        }

        /// <summary>
        /// Writes the provided data sets to a file.
        /// </summary>
        /// <param name="dataSets">The collection of data sets to be written to the file.</param>
        protected abstract void WriteDataToFile(IEnumerable<T> dataSets);

        /// <summary>
        /// Initializes the buffer for managing and writing data to a file, ensuring efficient data handling and synchronization.
        /// </summary>
        /// <returns>True if the buffer initialization is successful</returns>
        protected override bool InitBuffer()
        {
            // Initialize synchronization event objects for data enqueued, buffer stop, and thread close events.
            _dataEnqueued = new ManualResetEvent(false);
            _cancelThread = new ManualResetEvent(false);
            _threadClosed = new ManualResetEvent(false);

            // Initialize the data buffer to store data items for memory to write.
            _dataBuffer = [];

            // Start an asynchronous task to process and write buffered data to the file.
            _ = Task.Run(() =>
            {
                // Define task wait handles for synchronization.
                WaitHandle[] waitHandlesBuffer = [_dataEnqueued!, _cancelThread!];

                // Create a temporary list for batch processing of memory entries.
                List<T> dataBufferList = [];

                // Continuously process and write data until a cancellation request is signaled.
                while (waitHandlesBuffer[WaitHandle.WaitAny(waitHandlesBuffer)] != _cancelThread)
                {
                    // Transfer all available data from the buffer into a temporary temporary list for batch processing.
                    lock (_lockBufferData)
                    {
                        // Draining and resetting the event inside one lock means data added after
                        // the drain sets the event again and wakes the loop.
                        while (_dataBuffer.Count > 0)
                        {
                            dataBufferList.Add(_dataBuffer.Dequeue());
                        }

                        // Reset the data enqueued event to wait for new incoming data.
                        _dataEnqueued.Reset();
                    }

                    // Create the file and switch the class in the 'Writing' state.
                    if (State == WriterState.CreateFile && CreateFile()) 
                    {
                        // If CreateFile fails the state stays CreateFile and creation is retried
                        // on the next wake-up, while records keep accumulating in the list.
                        State = WriterState.Writing;
                    }

                    // Write data to the file if it is in the state Writing'. Hold the data until the minimum buffer size has been collected.
                    if (dataBufferList.Count >= BufferSize && State == WriterState.Writing)
                    {
                        // File I/O runs outside _lockBufferData, so producers are not blocked. The
                        // whole list goes out in one call, e.g. with BufferSize 256 and 300
                        // collected, all 300 are written.
                        WriteDataToFile(dataBufferList);

                        // Clear the buffer from the list once the data has been collected.
                        dataBufferList.Clear();
                    }
                }

                // Set writer in 'Flushing' state to flush all data on complete writing to the file.
                State = WriterState.Flushing;

                // Process and write the remaining data once the writing process has been stopped.
                lock (_lockBufferData)
                {
                    // Flushing is already set, so new AddDataToWrite calls are rejected and
                    // WriteDataToFile accepts this last batch.
                    while (_dataBuffer.Count > 0)
                    {
                        dataBufferList.Add(_dataBuffer.Dequeue());
                    }

                    // Write all remaining data to the file.
                    WriteDataToFile(dataBufferList);

                    // Clear the buffer from the list once the data has been collected.
                    dataBufferList.Clear();
                }

                // Change writer status to 'Closed' and set the event to indicate the status data has been written to the file.
                State = WriterState.Closed;
                // DeinitBuffer waits on this before disposing the events, so the task is done with
                // them by then.
                _threadClosed.Set();
            });

            // Return true to signify finished initialisation.
            return true;
        }


        /// <summary>
        /// Deinitializes the buffer by signaling cancellation, waiting for any pending tasks to complete, and disposing of related resources.
        /// </summary>
        protected override bool DeinitBuffer()
        {
            // Only a running writer can be stopped; a second call after Closed returns false
            // without waiting.
            if (State != WriterState.Armed && State != WriterState.Writing && State != WriterState.CreateFile)
            {
                return false;
            }

            // Set the cancellation event to signal the background task to stop.
            _cancelThread?.Set();

            // Wait for the thread closed response has been sent -> file data has been written to file.
            _threadClosed?.WaitOne();

            // Dispose of synchronization resources
            _dataEnqueued?.Dispose();

            // Disposed only after _threadClosed was waited on, so the task no longer touches the
            // events.
            _cancelThread?.Dispose();

            _threadClosed?.Dispose();

            // Reset override state The bool defines the override of the existing file. This allows the same writer object to write to several files one after the other without overwriting to lose the data.
            _overrideExistingFile = false;

            return true;
        }
    }
}
