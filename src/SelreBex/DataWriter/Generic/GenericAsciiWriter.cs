using System.Collections.Concurrent;
using SelreBex.Logging;

namespace SelreBex.DataWriter.Generic 
{
    /// <summary>
    /// Provides an implementation for writing ASCII data to a file, utilizing a generic writer framework.
    /// </summary>
    public class GenericAsciiWriter : GenericWriter<string>
    {
        /// <summary>
        /// Writes a collection of ASCII data strings to a file, ensuring proper synchronization 
        /// and file handling during the writing operation.
        /// </summary>
        /// <param name="dataSets">An enumerable collection of strings, where each string represents an individual ASCII data set to be written.</param>
        protected override void WriteDataToFile(IEnumerable<string> dataSets)
        {
            // Exit early if there are no ASCII data sets to write.
            if (State != WriterState.Writing && State != WriterState.Flushing || dataSets == null || !dataSets.Any())
            {
                // Batches are taken only while Writing or Flushing, so earlier or later data is
                // dropped here. An empty batch never opens the file.
                return;
            }

            // Lock access to the file resource to ensure thread safety during the writing process.
            lock (_lockWriteData)
            {
                // Convert the collection of data strings to a list for iteration efficiency.
                List<string> dataSetsList = [.. dataSets];

                // The file is reopened in append mode for every batch. Each data set ends with
                // exactly one Environment.NewLine, and one already ending with it gets no second
                // one. A failure is logged, not rethrown, and the caller clears the batch anyway,
                // so that data is lost.
                try
                {
                    // Open the target file in append mode using a file stream.
                    using (FileStream fileStream = File.Open(CurrentFile!.FullName, FileMode.Append))
                    {
                        // Use a stream writer to write the ASCII string data to the file stream.
                        using (StreamWriter fileWriter = new(fileStream))
                        {
                            // Iterate through the list of strings and write each to the file.
                            foreach (string dataSet in dataSetsList)
                            {
                                // Check if the dataSet ends with a newline character
                                if (dataSet.EndsWith(Environment.NewLine))
                                {
                                    // It already ends with a newline, just write it without adding another
                                    fileWriter.Write(dataSet);
                                }
                                else
                                {
                                    // It does not end with a newline, write it and then a newline
                                    fileWriter.WriteLine(dataSet);
                                }                                
                            }

                            // Ensure all buffered data is written to the file.
                            fileWriter.Flush();
                        }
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
