/*
 * Holds one measurement sample: the raw received bytes, a sample time, a package size and a
 * ChannelCollection that answers every channel, package, unit, value and header query. Nearly
 * every public method passes its arguments unchanged to that collection. Only the params overloads
 * of Contains and ContainsPackage loop locally. Subclasses supply the collection through the
 * constructor and implement DeepClone, and SetRawData is the one call that pushes new bytes down
 * into the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelreBex.DataInterpretation
{
    public abstract class DataSample
    {
        /// <summary>
        /// Last value given to SetRawData or SetRawDataCloned; null until one of them runs, so
        /// RawData returns null before that.
        /// </summary>
        private ReceivedData _rawData;
        /// <summary>
        /// Shared with subclasses and may be null, which SetRawData tolerates, but every query
        /// method below dereferences it directly, so those need a collection passed to the
        /// constructor.
        /// </summary>
        protected ChannelCollection _measurementData;

        /// <summary>
        /// Each subclass decides how deep the copy goes; the base class holds no copying logic of
        /// its own.
        /// </summary>
        public abstract DataSample DeepClone();

        public ReceivedData RawData
        {
            get { return _rawData; }
        }

        /// <summary>
        /// Not derived from the raw data here; callers set it and no method in this class reads it.
        /// </summary>
        public Timestamp SampleTime { get; set; }

        /// <summary>
        /// Stored only for callers; no method here reads it or compares it with the length of
        /// RawData.
        /// </summary>
        public uint PackageSizeInByte { get; set; }

        /// <summary>
        /// Keeps the reference as given, without copying, so changes made to that collection
        /// elsewhere show through this sample.
        /// </summary>
        public DataSample(ChannelCollection measurementData)
        {
            _measurementData = measurementData;
        }

        /// <summary>
        /// Stores the reference itself, not a copy, and then passes it on to the collection when
        /// one exists, so later channel queries see the new bytes and RawData and the collection
        /// point at the same object.
        /// </summary>
        public void SetRawData(ReceivedData data)
        {
            _rawData = data;

            if (_measurementData != null) _measurementData.SetRawData(_rawData);
        }

        /// <summary>
        /// Stores an independent copy of the bytes and timestamp but, unlike SetRawData, forwards
        /// nothing to the collection, so channel queries keep using whatever raw data the
        /// collection already had. A null argument throws here before anything is stored.
        /// </summary>
        public void SetRawDataCloned(ReceivedData data)
        {
            _rawData = data.DeepClone();
        }

        public Dictionary<UInt32, String> GetChannelIDsNames()
        {
            return _measurementData.GetChannelIDsNames();
        }

        public Dictionary<UInt32, String> GetPackageIDsNames()
        {
            return _measurementData.GetPackageIDsNames();
        }

        public IEnumerable<UInt32> GetChannelIDs()
        {
            return _measurementData.GetChannelIDs();
        }

        public IEnumerable<UInt32> GetPackageIDs()
        {
            return _measurementData.GetPackageIDs();
        }

        public IEnumerable<String> GetChannelNames()
        {
            return _measurementData.GetChannelNames();
        }

        public IEnumerable<String> GetPackageNames()
        {
            return _measurementData.GetPackageNames();
        }

        /// <summary>
        /// The params overloads pass the array straight through; calling one with no IDs hands the
        /// collection an empty array, which is a different call from the parameterless overload.
        /// </summary>
        public IEnumerable<String> GetChannelNames(params UInt32[] channelIDs)
        {
            return _measurementData.GetChannelNames(channelIDs);
        }

        public IEnumerable<String> GetPackageNames(params UInt32[] packageIDs)
        {
            return _measurementData.GetPackageNames(packageIDs);
        }

        public IEnumerable<Unit> GetUnits()
        {
            return _measurementData.GetUnits();
        }

        public IEnumerable<Unit> GetUnits(params UInt32[] channelIDs)
        {
            return _measurementData.GetUnits(channelIDs);
        }

        public IEnumerable<String> GetUnitNames()
        {
            return _measurementData.GetUnitNames();
        }

        public IEnumerable<String> GetUnitNames(params UInt32[] channelIDs)
        {
            return _measurementData.GetUnitNames(channelIDs);
        }

        public String GetHeaderUnits()
        {
            return _measurementData.GetHeaderUnits();
        }

        public String GetHeaderUnits(params UInt32[] channelIDs)
        {
            return _measurementData.GetHeaderUnits(channelIDs);
        }

        public UInt32[] GetChannelIDsAsArray()
        {
            return _measurementData.GetChannelIDsAsArray();
        }

        public UInt32[] GetPackageIDsAsArray()
        {
            return _measurementData.GetPackageIDsAsArray();
        }

        public String[] GetChannelNamesAsArray()
        {
            return _measurementData.GetChannelNamesAsArray();
        }

        public String[] GetPackageNamesAsArray()
        {
            return _measurementData.GetPackageNamesAsArray();
        }

        public String[] GetChannelNamesAsArray(params UInt32[] channelIDs)
        {
            return _measurementData.GetChannelNamesAsArray(channelIDs);
        }

        public String[] GetPackageNamesAsArray(params UInt32[] packageIDs)
        {
            return _measurementData.GetPackageNamesAsArray(packageIDs);
        }

        public Unit[] GetUnitsAsArray()
        {
            return _measurementData.GetUnitsAsArray();
        }

        public Unit[] GetUnitsAsArray(params UInt32[] channelIDs)
        {
            return _measurementData.GetUnitsAsArray(channelIDs);
        }

        public String[] GetUnitNamesAsArray()
        {
            return _measurementData.GetUnitNamesAsArray();
        }

        public String[] GetUnitNamesAsArray(params UInt32[] channelIDs)
        {
            return _measurementData.GetUnitNamesAsArray(channelIDs);
        }

        /// <summary>
        /// What comes back for an unknown name is up to the collection; this method adds no check
        /// of its own.
        /// </summary>
        public UInt32 GetChannelIDfromName(String channelName)
        {
            return _measurementData.GetChannelIDfromName(channelName);
        }

        public IEnumerable<UInt32> GetChannelIDsFromPackageID(UInt32 packageID)
        {
            return _measurementData.GetChannelIDsFromPackageID(packageID);
        }

        public Channel GetChannel(UInt32 channelID)
        {
            return _measurementData.GetChannel(channelID);
        }

        public IEnumerable<Channel> GetChannels(params UInt32[] channelIDs)
        {
            return _measurementData.GetChannels(channelIDs);
        }

        public ChannelPackage GetPackage(UInt32 packageID)
        {
            return _measurementData.GetPackage(packageID);
        }

        public IEnumerable<ChannelPackage> GetPackages(params UInt32[] packageIDs)
        {
            return _measurementData.GetPackages(packageIDs);
        }

        public IEnumerable<ChannelPackage> GetPackages()
        {
            return _measurementData.GetPackages();
        }

        public IEnumerable<Decimal> GetValuesDecimal(params UInt32[] channelIDs)
        {
            return _measurementData.GetValuesDecimal(channelIDs);
        }

        public IEnumerable<Double> GetValuesDouble(params UInt32[] channelIDs)
        {
            return _measurementData.GetValuesDouble(channelIDs);
        }

        public IEnumerable<Channel> GetChannels()
        {
            return _measurementData.GetChannels();
        }

        public IEnumerable<Decimal> GetValuesDecimal()
        {
            return _measurementData.GetValuesDecimal();
        }

        public IEnumerable<Double> GetValuesDouble()
        {
            return _measurementData.GetValuesDouble();
        }

        public String GetValuesString()
        {
            return _measurementData.GetValuesString();
        }

        public String GetValuesString(params UInt32[] channelIDs)
        {
            return _measurementData.GetValuesString(channelIDs);
        }

        public bool Contains(UInt32 channelID)
        {
            return _measurementData.Contains(channelID);
        }

        /// <summary>
        /// Iterator method: nothing runs until the result is enumerated, then one bool comes out
        /// per ID in input order, so {3, 7, 3} yields three results with the first and last equal.
        /// Because evaluation is deferred, a change to the collection between the call and the
        /// enumeration is seen.
        /// </summary>
        public IEnumerable<bool> Contains(params UInt32[] channelIDs)
        {
            foreach (UInt32 id in channelIDs)
                yield return Contains(id);
        }

        public bool ContainsPackage(UInt32 packageID)
        {
            return _measurementData.ContainsPackage(packageID);
        }

        /// <summary>
        /// Same deferred, one-result-per-ID pattern as the Contains overload above, checked against
        /// package IDs instead of channel IDs.
        /// </summary>
        public IEnumerable<bool> ContainsPackage(params UInt32[] packageIDs)
        {
            foreach (UInt32 id in packageIDs)
                yield return ContainsPackage(id);
        }

        public ChannelType GetChannelType(UInt32 channelID)
        {
            return _measurementData.GetChannelType(channelID);
        }

        /// <summary>
        /// Unlike the Contains overloads, this hands the whole array to the collection in one call
        /// rather than looping here.
        /// </summary>
        public IEnumerable<ChannelType> GetChannelType(params UInt32[] channelIDs)
        {
            return _measurementData.GetChannelType(channelIDs);
        }

        public String GetHeader()
        {
            return _measurementData.GetHeader();
        }

        public String GetHeader(params UInt32[] channelIDs)
        {
            return _measurementData.GetHeader(channelIDs);
        }
    }
}
