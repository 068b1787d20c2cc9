/*
 * Carries one received UDP datagram as ReceivedData together with the sender's address and port,
 * and can produce an independent copy.
 */
using SelreBex.DataInterpretation;
using System;
using System.Collections.Generic;
using System.Net;

namespace LoggerEngine.DAQCore.DataReceiving.UDP
{
    public class ReceivedUdpData : ReceivedData
    {
        public IPAddress SourceIP { get; set; } = new IPAddress(0);
        public int SourcePort { get; set; }
        public ReceivedUdpData(byte[] rawData) : base(rawData)  { }
        public ReceivedUdpData(DateTime timestamp, byte[] rawData) : base(timestamp, rawData) { }

        public ReceivedData DeepClone()
        {
            byte[] newBytes = new byte[base.ReceivedBytes.Count];
            base.ReceivedBytes.CopyTo(newBytes, 0);
            // Rebuilds the source address by parsing its text form, so the clone holds its own
            // IPAddress object as well as its own bytes.
            return new ReceivedUdpData(base.TimeStamp, newBytes) { SourceIP = IPAddress.Parse($"{SourceIP}"), SourcePort = SourcePort };
        }
    }
}
