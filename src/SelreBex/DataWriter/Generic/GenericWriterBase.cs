namespace SelreBex.DataWriter.Generic 
{
    /// <summary>
    /// Represents the core framework for file writers, providing functionality to write various data types to file and manage file state.
    /// </summary>
    /// 
    public abstract class GenericWriterBase : IDisposable
    {
        /// <summary>
        /// State of the writer.
        /// </summary>
        public WriterState State { get; protected set; }


        /// <summary>
        /// Description.
        /// </summary>
        public string Description { get; protected set; } = string.Empty;


        /// <summary>
        /// Private member variable to save the file.
        /// </summary>
        private FileInfo? _currentFile;

        /// <summary>
        /// Locking object for cross-thread directory creation operations.
        /// Prevents multiple threads from simultaneously attempting to create the same directory.
        /// </summary>
        protected static readonly object _lockCreateDirectory = new object();

        /// <summary>
        /// Gets a copy of the current file information.
        /// </summary>
        public FileInfo? CurrentFile
        {
            get
            {
                if (_currentFile == null)
                {
                    return null;
                }                    

                try
                {
                    // A new FileInfo is built on each read, so callers get their own instance and
                    // its Exists and length reflect the disk when first read, not the stored
                    // object's cached state. Any failure is swallowed and yields null.
                    return new FileInfo(_currentFile.FullName);
                }
                catch 
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Indicates that explicit creation of a new file will override any existing file with the same name if set to true.
        /// </summary>
        protected bool _overrideExistingFile;


        /// <summary>
        /// Sets the file name for the current operation, ensuring the writer is in a valid state and the specified file path is valid.
        /// </summary>
        public bool SetFileName(string fullFileName)
        {
            // Return false if the current state is not valid for setting a file name.
            if (State != WriterState.Configuration)
            {
                // A file name can only be changed before opening starts.
                return false;
            }

            // Attempt to set the full file name and validate the resulting FileInfo object.
            try
            {
                // The FileInfo constructor throws for malformed paths. The catch then clears any
                // earlier name, so a later OpenFile fails instead of using a stale file.
                _currentFile = new FileInfo(fullFileName);
            }
            catch
            {
                // Reset the current file and return false if an error occurs.
                _currentFile = null;
                return false;
            }

            // Return true if the file name is successfully set and valid.
            return true;
        }

        /// <summary>
        /// Opens a file for the current operation, initializing a buffer and transitioning to an armed state if successful.
        /// </summary>
        public bool OpenFile(bool overrideExistingFile = false)
        {
            // Only open the file in the configuration state, then switch to "Initialisation".
            if (State != WriterState.Configuration)
            {
                return false;
            }

            // The state moves to Initialisation before CreateDirectory because CreateDirectory
            // refuses to run in any other state.
            State = WriterState.Initialisation;
            // This flag is kept for CreateFile, which decides whether an existing file may be
            // replaced.
            _overrideExistingFile = overrideExistingFile;

            // Return false if the current file attempt is invalid.
            if (CurrentFile == null)
            {
                // Each failure path returns to Configuration, so the caller can fix the file name
                // and call OpenFile again.
                State = WriterState.Configuration;
                return false;
            }

            // Create the directory for the file.
            if (!CreateDirectory())
            {
                State = WriterState.Configuration;
                return false;
            }

            // Attempt to initialize the buffer and return false if it fails.
            if (!InitBuffer())
            {
                State = WriterState.Configuration;
                return false;
            }

            // Set the state to "Armed" to indicate readiness to write.
            State = WriterState.Armed;

            // Return true if the file was opened successfully.
            return true;
        }

        /// <summary>
        /// Closes the currently open file and releases associated resources.
        /// </summary>
        public virtual bool CloseFile() 
        {
            // Closing is allowed only from Armed, CreateFile or Writing. This method does not
            // change State itself.
            if (State != WriterState.Armed && State != WriterState.Writing && State != WriterState.CreateFile)
            {
                return false;
            }

            // Deinitialize the buffer and return the result.
            return DeinitBuffer();
        }

        /// <summary>
        /// Resets the writer to its initial configuration state, allowing for reinitialisation and clearing the current file state.
        /// </summary>
        public void ResetWriter()
        {
            // Reset the state to "Configuration" if the current state is "Closed" to allow for reinitialisation.
            if (State == WriterState.Closed)
            {
                // Delete the current file if it exists.
                try 
                {
                    // A null CurrentFile or a failed delete is swallowed, and the state still
                    // returns to Configuration. In any state other than Closed, nothing happens.
                    File.Delete(CurrentFile!.FullName);
                }
                catch 
                {
                }

                State = WriterState.Configuration;
            }
        }

        /// Creates the directory structure defined by the current file's directory name if it does not already exist.
        private bool CreateDirectory()
        {
            // Exit early if the writer is not in the "Initialisation" state.
            if (State != WriterState.Initialisation)
            {
                return false;
            }

            // Create the directory if it does not exist.
            try
            {
                // The lock is static, so all writer instances share it, and the exists check and
                // creation cannot interleave between writers.
                lock (_lockCreateDirectory) 
                {
                    if (!CurrentFile!.Directory!.Exists)
                    {
                        Directory.CreateDirectory(CurrentFile.DirectoryName!);
                    }
                }                
            }
            catch 
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the specified file if it doesn’t already exist or override is active.
        /// </summary>
        protected bool CreateFile()
        {
            // Exit early if the writer is not in the "CreateFile" state.
            if (State != WriterState.CreateFile)
            {
                // This only runs in the CreateFile state. Calls while Initialisation or Armed
                // return false.
                return false;
            }

            // Create the file if it does not exist.
            try
            {
                if (!CurrentFile!.Exists)
                {
                    // Disposing the stream at once leaves an empty, closed file that later writes
                    // can open.
                    using (File.Create(CurrentFile.FullName)) { }
                }
                else if (_overrideExistingFile)
                {
                    // If the delete fails, for example because the file is in use, the catch
                    // returns false and no new file is created.
                    File.Delete(CurrentFile.FullName);

                    using (File.Create(CurrentFile.FullName)) { }
                }
                else
                {
                    // An existing file without the override flag is left untouched and reported as
                    // failure.
                    return false;
                }
            }
            catch 
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initializes the buffer to prepare for writing to the file.
        /// </summary>
        protected abstract bool InitBuffer();

        /// <summary>
        /// Deinitializes the buffer to properly close and clean up any resources used in the writing process.
        /// </summary>
        protected abstract bool DeinitBuffer();



        #region IDisposable

        /// <summary>
        /// To detect redundant calls to dispose.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Releases the resources used by the instance.
        /// </summary>
        /// <param name="disposing">Indicates whether the method is called from the Dispose method.</param>
        protected virtual void Dispose(bool disposing)
        {
            // CloseFile runs only on the first Dispose with disposing set. Later calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Close the file if necessary.
                    CloseFile();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Releases all resources used by the instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose of managed and unmanaged resources.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
