using System.IO;

namespace SelreBex
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Function to read raw binary data from a stream into a buffer.
        /// </summary>
        /// <param name="data">Input stream containing ADMA data.</param>
        /// <param name="buffer">Buffer to contain the data read from the stream.</param>
        /// <param name="offsetBuffer">Offset to the beginning of the buffer where to start writing the bytes to.</param>
        /// <param name="offsetStream">Offset from the current stream position from which to start reading bytes.</param>
        /// <param name="count">Number of bytes to read.</param>
        /// <param name="resetPosition">Boolean indicating if the stream position should been reset after reading</param>
        public static int Read(this Stream data, byte[] buffer, int offsetBuffer, int offsetStream, int count, bool resetPosition = true)
        {
            int nBytesRead = 0;
            // The stream must be seekable, and offsetStream is counted from the current position.
            data.Seek(offsetStream, SeekOrigin.Current);
            nBytesRead = data.Read(buffer, offsetBuffer, count);
            if (resetPosition)
            {
                // Rewinds past both the skip and the bytes actually read. With offset 4 and 10
                // bytes read, it seeks by -14 and returns to the starting position.
                data.Seek(-(offsetStream + nBytesRead), SeekOrigin.Current);
            }
            return nBytesRead;
        }
    }
}
