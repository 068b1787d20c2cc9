/*
 * Holds received bytes with a fixed timestamp, read from the clock when none is given. The
 * constructors wrap the caller's array without copying, so later changes to that array show
 * through Bytes, while DeepClone makes a separate copy that keeps the same timestamp.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SelreBex.DataInterpretation
{
    public class ReceivedRawData
    {
        public ReadOnlyCollection<Byte> Bytes { get; }

        public DateTime Timestamp { get; }

        public ReceivedRawData(Byte[] rawData)
        {
            this.Timestamp = DateTime.Now;
            this.Bytes = Array.AsReadOnly(rawData);
        }

        public ReceivedRawData(DateTime timestamp, Byte[] rawData)
        {
            this.Timestamp = timestamp;
            this.Bytes = Array.AsReadOnly(rawData);
        }

        public ReceivedRawData DeepClone()
        {
            Byte[] clonedBytes = new Byte[Bytes.Count];
            Bytes.CopyTo(clonedBytes, 0);

            return new ReceivedRawData(this.Timestamp, clonedBytes);
        }
    }
}
