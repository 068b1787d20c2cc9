using SelreBex.DataInterpretation;
using SelreBex.DataWriter.Generic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelreBex.DataWriter.SampleWriter
{
    /// <summary>
    /// Represents a base class for managing ASCII data headers specific to a given data sample type.
    /// </summary>
    /// <typeparam name="S">The specific data sample type. This must inherit from DataSample.</typeparam>
    public abstract class DataSampleAsciiHeader<S> : GenericHeader where S : DataSample 
    {
        /// <summary>
        /// Indicates whether the data headers should be written to the output.
        /// </summary>
        public bool EnableWriteDataHeader 
        {
            get 
            {
                return _enableWriteDataHeader;
            }

            set 
            {
                // Changes are silently ignored unless IsConfigurable() allows them, and assigning
                // the same value is a no-op.
                if (_enableWriteDataHeader != value && IsConfigurable())
                {
                    _enableWriteDataHeader = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the unit header should be written during the export process.
        /// </summary>
        public bool EnableWriteUnitHeader 
        {
            get 
            {
                return _enableWriteUnitHeader;
            }

            set 
            {
                if (_enableWriteUnitHeader != value && IsConfigurable())
                {
                    _enableWriteUnitHeader = value;
                }
            }
        }

        /// <summary>
        /// Determines whether data sample headers should be included in an exported file.
        /// </summary>
        public bool _enableWriteDataHeader;

        /// <summary>
        /// Indicates whether the unit header should be enabled in the output.
        /// </summary>
        public bool _enableWriteUnitHeader;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSampleAsciiHeader{S}"/> class.
        /// </summary>
        /// <param name="writer">The writer responsible for exporting the data sample as ASCII.</param>
        protected DataSampleAsciiHeader(DataSampleAsciiWriter<S> writer) : base(writer)
        {

        }
    }

    /// <summary>
    /// Represents an abstract base class for writing data samples of type S to ASCII format.
    /// Provides generic functionality for handling ASCII data sample writing.
    /// </summary>
    public abstract class DataSampleAsciiWriter<S> : GenericAsciiWriter where S : DataSample
    {
        /// <summary>
        /// Gets the header for the specific data sample
        /// </summary>
        public DataSampleAsciiHeader<S>? Header { get; protected set; }

        /// <summary>
        /// Saves information about the data sample.
        /// </summary>
        /// <param name="dataSample">Data sample.</param>
        protected abstract void PreprocessDataSampleInformation(S dataSample);

        /// <summary>
        /// Checks if the data sample is valid for writing.
        /// </summary>
        /// <param name="dataSample">Data sample.</param>
        protected abstract bool CheckDataSampleValid(S dataSample);

        /// <summary>
        /// Writes the specified ASCII data sample to the output stream.
        /// </summary>
        /// <param name="sample">The ASCII data sample to write.</param>
        public void WriteDataSample(S sample)
        {
            // Preprocess information about the frame on the first call
            if (State == WriterState.Armed)
            {
                // This runs on every call while Armed, including calls whose sample is later
                // rejected. So it may run several times before the first valid sample.
                PreprocessDataSampleInformation(sample);
            }

            // Check if the element is valid for writing
            if (!CheckDataSampleValid(sample))
            {
                // Rejected samples are dropped before any header is written, so the header columns
                // come from the first valid sample.
                return;
            }

            // If State stays Armed after a sample is added, the header lines are added again for
            // every sample.
            if(State == WriterState.Armed) 
            {
                // A derived class must assign Header before the first valid sample, otherwise this
                // throws ArgumentNullException.
                ArgumentNullException.ThrowIfNull(Header, "Header");

                // Write the header to the output
                IEnumerable<string> header = Header.GetHeader();

                // An empty general header adds no lines.
                if (header.Any()) 
                {
                    AddDataToWrite(header);
                }

                // Write the data header to the output
                if (_channelIDsToWrite.Any())
                {
                    if (Header.EnableWriteDataHeader)
                    {
                        AddDataToWrite(sample.GetHeader(_channelIDsToWrite.ToArray()));
                    }

                    // Write the header unit to the output
                    if (Header.EnableWriteUnitHeader)
                    {
                        AddDataToWrite(sample.GetHeaderUnits(_channelIDsToWrite.ToArray()));
                    }
                }
                else
                {
                    if (Header.EnableWriteDataHeader)
                    {
                        AddDataToWrite(sample.GetHeader());
                    }

                    // Write the header unit to the output
                    if (Header.EnableWriteUnitHeader)
                    {
                        AddDataToWrite(sample.GetHeaderUnits());
                    }
                }
            }            

            // Write the values to the output
            if (_channelIDsToWrite.Any())
            {
                AddDataToWrite(sample.GetValuesString(_channelIDsToWrite.ToArray()));
            }
            else
            {
                AddDataToWrite(sample.GetValuesString());
            }
        }

        /// <summary>
        /// Defines the list of channel IDs to be written from the given data sample.
        /// Overrides the behavior of writing all data if no specific channel IDs are provided.
        /// Available only in the Configuration state.
        /// </summary>
        /// <param name="channelIDsToWrite">A list of unique channel IDs to be written. If null or empty, all channels will be written.</param>
        public bool SetChannelIDsToWrite(List<uint>? channelIDsToWrite) 
        {
            if (State != WriterState.Configuration)
            {
                return false;
            }

            if (channelIDsToWrite == null)
            {
                // Null and an empty list both mean all channels are written.
                _channelIDsToWrite = [];
                return true;
            }

            // The list is copied, so later changes to the caller's list do not affect the writer.
            // Order and duplicates are kept as given.
            _channelIDsToWrite = channelIDsToWrite.ToList();

            return true;
        }

        /// <summary>
        /// Holds a list of channel IDs to be written in the sample data. 
        /// Determines which channels defined in the data sample are written to the output file.
        /// If the list is empty, all channels of the data sample are written.
        /// </summary>
        protected List<uint> _channelIDsToWrite = [];
    }
}
