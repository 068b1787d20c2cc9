using SelreBex.DataWriter.Generic;
using System.Linq;

namespace SelreBex.DataWriter.SampleWriter
{
    /// <summary>
    /// Provides functionality for writing binary data samples to a file.
    /// </summary>
    public class DataSampleBinWriter : GenericBinWriter
    {
        /// <summary>
        /// Writes a data sample into the binary file.
        /// </summary>
        /// <param name="sample">The data sample to be written to the file.</param>
        public virtual void WriteDataSample(DataInterpretation.DataSample sample) 
        {
            // The raw received bytes are written unchanged. ToArray gives the write buffer its own
            // copy of the data.
            AddDataToWrite(sample.RawData.ReceivedBytes.ToArray());
        }
    }
}
