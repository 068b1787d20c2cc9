using System.Collections.Concurrent;
using SelreBex.Logging;

namespace SelreBex.DataWriter.Generic 
{
    /// <summary>
    /// Provides an implementation for writing binary data to a file using a generic writer framework.
    /// </summary>
    public class GenericBinWriter : GenericWriter<byte []>
    {
        /// <summary>
        /// Writes a collection of binary data arrays to a file, ensuring proper synchronization 
        /// and file handling during the writing operation.
        /// </summary>
        /// <param name="dataSets">An enumerable collection of byte arrays, where each byte array represents a dataset to be written to the file.</param>
        protected override void WriteDataToFile(IEnumerable<byte []> dataSets)
        {
            // Exit early if there are no data sets to write.
            if (State != WriterState.Writing && State != WriterState.Flushing || dataSets == null || !dataSets.Any())
            {
                // Same gate as the ASCII writer: only Writing or Flushing, and never for an empty
                // batch.
                return;
            }

            // Lock file access to ensure thread safety during the write process.
            lock (_lockWriteData)
            {
                // Convert incoming data sets to a list for efficient iteration.
                List<byte []> dataSetsList = [.. dataSets];

                // Byte arrays are appended exactly as given, with no separator or length prefix,
                // so record boundaries are not kept in the file. A failure is logged, not
                // rethrown, and the batch is dropped.
                try
                {
                    // Create a file stream to open the target file in append mode.
                    using (FileStream fileStream = File.Open(CurrentFile!.FullName, FileMode.Append))
                    {
                        // Iterate through the list of data sets and write each to the file.
                        foreach (byte[] dataSet in dataSetsList)
                        {
                            // Write the binary data to the file stream.
                            fileStream.Write(dataSet);
                        }
                        
                        // Ensure all buffered data is physically written to the disk.
                        fileStream.Flush();
                    }
                }
                catch (Exception ex)
                {
                    // Report file access failures; the sender keeps the report out of the device logs, which write through this writer.
                    MessageLogger.Log(GetType().Name, $"Can't write file: {CurrentFile?.FullName}\r\nMessage: {ex.Message}", MessageType.Error);
                }
            }
        }
    }
}
