using System;
using System.Collections.Generic;
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.GNSS;
using SelreBex.DataInterpretation.GNSS.Header;
using SelreBex.DataWriter.SampleWriter;

namespace SelreBex.DataWriter.GNSS
{
    /// <summary>
    /// Data writer used to write NovAtel GNSS data sample to *.bin file. Data is serialized into binary format.
    /// </summary>
    public class GnssBinWriter : DataSampleBinWriter
    {
        /// <summary>
        /// Can used to verify if raw GPS data is available from all necessary GPS messages.
        /// </summary>
        public bool GPSRawDataUsable
        {
            get
            {
                try
                {
                    // GPS raw data needs each of these four messages written at least once. The
                    // counter is prefilled with every message ID, so the catch only turns a failed
                    // lookup into false.
                    return _nmeaCounter[NMEAMessageID.RANGE] != 0
                    && _nmeaCounter[NMEAMessageID.BESTPOS] != 0
                    && _nmeaCounter[NMEAMessageID.GPALM] != 0
                    && _nmeaCounter[NMEAMessageID.RANGECMP4] != 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Can used to verify if raw GLONASS data is available from all necessary GLONASS messages.
        /// </summary>
        public bool GLORawDataUsable
        {
            get
            {
                try
                {
                    return _nmeaCounter[NMEAMessageID.RANGE] != 0
                    && _nmeaCounter[NMEAMessageID.BESTPOS] != 0
                    && _nmeaCounter[NMEAMessageID.GLOALM] != 0
                    && _nmeaCounter[NMEAMessageID.RANGECMP4] != 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Can used to verify if raw BDS data is available from all necessary BDS messages.
        /// </summary>
        public bool BDSRawDataUsable
        {
            get
            {
                try
                {
                    // Unlike GPS and GLONASS, BDS does not require RANGECMP4.
                    return _nmeaCounter[NMEAMessageID.RANGE] != 0
                    && _nmeaCounter[NMEAMessageID.BESTPOS] != 0
                    && _nmeaCounter[NMEAMessageID.BDSALM] != 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Can used to verify if raw Galileio data is available from all necessary Galileio messages.
        /// </summary>
        public bool GALRawDataUsable
        {
            get
            {
                try
                {
                    // Galileo, like BDS, does not require RANGECMP4.
                    return _nmeaCounter[NMEAMessageID.RANGE] != 0
                    && _nmeaCounter[NMEAMessageID.BESTPOS] != 0
                    && _nmeaCounter[NMEAMessageID.GALALMANAC] != 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Dictionary storing statistcis for processed counter
        /// </summary>
        private readonly Dictionary<NMEAMessageID, uint> _nmeaCounter = new Dictionary<NMEAMessageID, uint>();

        /// <summary>
        /// Guards the clear-and-refill in ResetNMEACounter.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        public GnssBinWriter()
        {
            // Prefill every message ID with zero so the lookups in the usable-data properties and
            // GetNMEACounter find a key.
            ResetNMEACounter();
        }

        /// <summary>
        /// Writes data sample to file. This method must be implemented by all type of writes with regards to the stored data and file format.
        /// </summary>
        /// <param name="sample">Data sample to be serialized into file</param>
        public override void WriteDataSample(DataSample sample)
        {
            // Samples that are not GNSS samples are neither written nor counted.
            if (sample is GNSSDataSample gnssSample)
            {
                //Write the sample to file
                base.WriteDataSample(sample);
                //Increment the NMEACounter
                if (_nmeaCounter.ContainsKey(gnssSample.GNSSHeader.MessageID))
                {
                    // Counting follows the base write. An ID outside the prefilled set is skipped,
                    // not added.
                    _nmeaCounter[gnssSample.GNSSHeader.MessageID]++;
                }
            }
        }

        /// <summary>
        /// Finish data serialization and close file stream.
        /// </summary>
        /// <returns>True if file was closed.</returns>
        public override bool CloseFile()
        {
            //Close the sample writer without the update file
            if(!base.CloseFile())
            {
                //Not closed
                return false;
            }
            //File closed
            return true;
        }

        /// <summary>
        /// Method to get the Counter data
        /// </summary>
        /// <returns>Returns the NMEA Message ID Counter</returns>
        public uint GetNMEACounter(NMEAMessageID message)
        {
            try
            {
                // A message ID without an entry reads as 0 instead of throwing.
                return _nmeaCounter[message];
            }
            catch (Exception)
            {
                //No value available
                return 0;
            }
        }

        /// <summary>
        /// Method to reset the NMEA Counter
        /// </summary>
        private void ResetNMEACounter()
        {
            lock (_lock)
            {
                //Clear the Counter
                _nmeaCounter.Clear();
                //Add all possible NMEA Message ID's
                foreach (NMEAMessageID id in Enum.GetValues(typeof(NMEAMessageID)))
                {
                    // Add throws on a duplicate key, so NMEAMessageID must not give two names the
                    // same value.
                    _nmeaCounter.Add(id, 0);
                }
            }
        }
    }
}
