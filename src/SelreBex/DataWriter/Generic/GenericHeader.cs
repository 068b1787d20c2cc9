namespace SelreBex.DataWriter.Generic
{
    /// <summary>
    /// Represents the abstract base class for headers used in writers.
    /// </summary>
    public abstract class GenericHeader 
    {
        /// <summary>
        /// Determines whether the header should be written.
        /// </summary>
        public bool EnableWriteHeader 
        {
            get 
            {
                return _enableWriteHeader;
            }

            set 
            {
                // Changes are taken only while the writer is in Configuration state. Without a
                // writer every setter is ignored, so all flags stay false and no header is ever
                // written.
                if (_enableWriteHeader != value && IsConfigurable())
                {
                    _enableWriteHeader = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the program header should be written during output.
        /// </summary>
        public bool EnableWriteProgramHeader 
        {
            get 
            {
                return _enableWriteProgramHeader;
            }

            set
            {
                if (_enableWriteProgramHeader != value && IsConfigurable())
                {
                    _enableWriteProgramHeader = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the device header should be included in writes.
        /// </summary>
        public bool EnableWriteDeviceHeader 
        {
            get
            {
                return _enableWriteDeviceHeader;
            }

            set
            {
                if (_enableWriteDeviceHeader != value && IsConfigurable())
                {
                    _enableWriteDeviceHeader = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the data description should be included in the write operation.
        /// </summary>
        public bool EnableWriteDataDescriptionHeader 
        {
            get
            {
                return _enableWriteDataDescriptionHeader;
            }

            set 
            {
                if (_enableWriteDataDescriptionHeader != value && IsConfigurable())
                {
                    _enableWriteDataDescriptionHeader = value;
                }
            }
        }

        /// <summary>
        /// Represents the property for determining the type of application currently running.
        /// </summary>
        public ApplicationType ExecutingProgram 
        {
            get
            {
                return _executingProgram;
            }

            set
            {
                // Same Configuration-state gate as the flags; while ExecutingProgram stays Unknown
                // the program line is left out.
                if (_executingProgram != value && IsConfigurable())
                {
                    _executingProgram = value;
                }
            }
        }

        /// <summary>
        /// Represents the version of the processing application.
        /// </summary>
        public Version ExecutingProgramVersion 
        {
            get
            {
                return _executingProgramVersion;
            }

            set
            {
                if (_executingProgramVersion != value && IsConfigurable())
                {
                    _executingProgramVersion = value;
                }
            }
        }

        /// <summary>
        /// Determines if the header is written.
        /// </summary>
        private bool _enableWriteHeader;

        /// <summary>
        /// Indicates if the program header is enabled.
        /// </summary>
        private bool _enableWriteProgramHeader;

        /// <summary>
        /// Indicates whether the device header is enabled for writing.
        /// </summary>
        private bool _enableWriteDeviceHeader;

        /// <summary>
        /// Flag indicating whether data description headers should be written.
        /// </summary>
        private bool _enableWriteDataDescriptionHeader;

        /// <summary>
        /// Represents the executing application type.
        /// </summary>
        private ApplicationType _executingProgram;

        /// <summary>
        /// Represents the version of the executing program.
        /// </summary>
        private Version _executingProgramVersion = new();

        /// <summary>
        /// Represents a reference to the writer.
        /// </summary>
        private readonly GenericWriterBase? _writer;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericHeader"/> class.
        /// </summary>
        /// <param name="writer">The writer instance used for operations related to the header.</param>
        protected GenericHeader(GenericWriterBase? writer)
        {
            // The writer is kept only to read its State for the configuration and armed checks.
            _writer = writer;
        }

        /// <summary>
        /// Retrieves the header content by aggregating various information elements and formatting them as lines.
        /// </summary>
        /// <returns>An enumerable collection of strings, where each string represents a line from the constructed header.</returns>
        public IEnumerable<string> GetHeader() 
        {
            // An empty list, never null, is returned when nothing is to be written.
            List<string> header = [];

            // Stop execution if the header is not supposed to be written
            if (!EnableWriteHeader)
            {
                // EnableWriteHeader is the master switch; the three section flags have no effect
                // while it is false.
                return header;
            }

            // Write version and program
            if (EnableWriteProgramHeader) 
            {
                var programHeader = GetProgramHeader();

                // An empty program header adds neither its line nor the blank separator.
                if (programHeader != string.Empty) 
                {
                    header.Add(programHeader);
                    // Every written section is followed by one blank line.
                    header.Add(string.Empty);
                }
            }

            // Describe and give an overview of what can be found
            if (EnableWriteDeviceHeader)
            {
                IEnumerable<string> deviceHeader = GetDeviceHeader();

                // The result is enumerated twice, by Any and AddRange, so a lazily built sequence
                // is produced twice.
                if (deviceHeader.Any())
                {
                    header.AddRange(deviceHeader);
                    header.Add(string.Empty);
                }
            }

            // Write additional definition to each data channel
            if (EnableWriteDataDescriptionHeader)
            {
                IEnumerable<string> dataDefinitionheader = GetDataDescriptionHeader();

                // Same as the device header: enumerated twice, and an empty description adds no
                // blank line.
                if (dataDefinitionheader.Any())
                {
                    header.AddRange(dataDefinitionheader);
                    header.Add(string.Empty);
                }
            }

            // Spacer before data is written
            if (header.Any())
            {
                // "Data:" is added only when at least one section was written; otherwise the file
                // starts directly with data.
                header.Add("Data:");
            }

            return header;
        }

        /// <summary>
        /// Method to retrieve the device header lines to be written.
        /// </summary>
        /// <returns>An enumerable collection of strings representing the lines for device header.</returns>
        public abstract IEnumerable<string> GetDeviceHeader();

        /// <summary>
        /// Method to retrieve the data description header lines to be written.
        /// </summary>
        /// <returns>An enumerable collection of strings representing the lines for data description header.</returns>
        public abstract IEnumerable<string> GetDataDescriptionHeader();

        /// <summary>
        /// Retrieves the program header details including the program name and version, if header writing is enabled and the executing program is defined.
        /// </summary>
        /// <returns>A string containing the formatted program header, or an empty string if the header is not enabled or no executing program is specified.</returns>
        private string GetProgramHeader()
        {
            // Check if header writing is enabled and a valid executing program is specified.
            if (EnableWriteHeader && ExecutingProgram != ApplicationType.Unknown)
            {
                // Format the program header string including program name and version.
                return $"{GenericDefinitions.ApplicationNames[ExecutingProgram]} V{ExecutingProgramVersion.FillWithZeros().ToString(3)}";
            }

            // Return an empty string if the header is not written or the executing program is undefined.
            return string.Empty;
        }

        /// <summary>
        /// Determines whether the current state of the writer allows for configuration changes.
        /// </summary>
        /// <returns>True if the writer is not null and in the Configuration state; otherwise, false.</returns>
        protected bool IsConfigurable()
        {
            // Once the writer leaves Configuration, e.g. when Armed, every header setting is
            // frozen.
            return _writer != null && _writer.State == WriterState.Configuration;
        }

        /// <summary>
        /// Determines whether the writer is currently in an armed state.
        /// </summary>
        /// <returns>True if the writer is not null and its state is Armed; otherwise, false.</returns>
        protected bool IsArmed()
        {
            return _writer != null && _writer.State == WriterState.Armed;
        }
    }
}
