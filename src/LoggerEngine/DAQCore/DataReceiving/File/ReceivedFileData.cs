/*
 * Wraps bytes read from a file as ReceivedData tagged with a serial number, with an optional
 * explicit timestamp, and can produce an independent copy of itself.
 */
using SelreBex.DataInterpretation;
using System;
using System.Collections.Generic;
using SelreBex;

namespace LoggerEngine.DAQCore.DataReceiving.File
{
    public class ReceivedFileData : ReceivedData
    {
        public int Serialnumber { get; private set; }
        public ReceivedFileData(byte[] rawData, int serialnumber) : base(rawData)
        {
            Serialnumber = serialnumber;
        }
        public ReceivedFileData(DateTime timestamp, byte[] rawData, int serialnumber) : base(timestamp, rawData)
        {
            Serialnumber = serialnumber;
        }
        /// <summary>
        /// Copies the bytes into a new array so the clone shares no buffer with this instance; the
        /// timestamp and serial number are carried over unchanged.
        /// </summary>
        public ReceivedData DeepClone()
        {
            byte[] newBytes = new byte[base.ReceivedBytes.Count];
            base.ReceivedBytes.CopyTo(newBytes, 0);
            return new ReceivedFileData(base.TimeStamp, newBytes, Serialnumber);
        }
    }
}
