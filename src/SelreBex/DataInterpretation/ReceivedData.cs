using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SelreBex.DataInterpretation
{
    /// <summary>
    /// Represents a block of received raw data with a timestamp.
    /// </summary>
    public class ReceivedData
    {
        /// <summary>
        /// read-only collection of received raw data bytes.
        /// </summary>
        public ReadOnlyCollection<Byte> ReceivedBytes { get; }

        /// <summary>
        /// Timestamp of when the data was received.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Sets received bytes and timestamp without copying the array.
        /// </summary>
        /// <param name="rawData"> array containing the received raw data.</param>
        public ReceivedData(Byte[] rawData)
        {
            // This is local time when the object is built, not when the bytes arrived.
            this.TimeStamp = DateTime.Now;
            // The array is wrapped, not copied, so later writes to rawData show through
            // ReceivedBytes. A null array throws ArgumentNullException.
            this.ReceivedBytes = Array.AsReadOnly(rawData);
        }

        /// <summary>
        /// Sets received bytes and timestamp without copying the array.
        /// </summary>
        /// <param name="timestamp"> The timestamp of when the data was received.</param>
        /// <param name="rawData"> array containing the received raw data.</param>
        public ReceivedData(DateTime timestamp, Byte[] rawData)
        {
            this.TimeStamp = timestamp;
            this.ReceivedBytes = Array.AsReadOnly(rawData);
        }

        /// <summary>
        /// Deeply clones the received raw data.
        /// </summary>
        public ReceivedData DeepClone()
        {
            // The bytes are copied so the clone shares no array with the original; the timestamp
            // is kept as is.
            Byte[] clonedBytes = new Byte[ReceivedBytes.Count];
            ReceivedBytes.CopyTo(clonedBytes, 0);
            return new ReceivedData(this.TimeStamp, clonedBytes);
        }
    }
}
