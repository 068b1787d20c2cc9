/*
 * Holds the settings for one delta data source target and for the LatDev data output. The setters
 * are internal, so values are assigned only inside the assembly, and each object carries a
 * ContentState that starts as NotRequested.
 */
using SelreBex.DeviceSettingsIO.ContentProvider;
using System;
using System.Net;

namespace SelreBex.DeviceSettingsIO.ADMA.ADMASettingObjects
{
    public class DeltaDataSourceTargetSettings: ICloneable
    {        
        public IPAddress SourceIP { get; internal set; } = new IPAddress(0);
        public uint ChannelKey { get; internal set; }
        public uint SourcePort { get; internal set; }
        public uint SourceSerialNumber { get; internal set; }
        public double LateralDistanceOffset { get; internal set; }
        public double LongitudinalDistanceOffset { get; internal set; }
        public uint Status { get; internal set; }
        public ContentState ResultState { get; internal set; } = ContentState.NotRequested;

        public object Clone()
        {
            // Copies every property by value, except SourceIP, which is rebuilt from its address
            // bytes so the clone holds its own IPAddress instance.
            return new DeltaDataSourceTargetSettings()
            {
                SourceIP = new IPAddress(SourceIP.GetAddressBytes()),
                ChannelKey = ChannelKey,
                SourcePort = SourcePort,
                SourceSerialNumber = SourceSerialNumber,
                LateralDistanceOffset = LateralDistanceOffset,
                LongitudinalDistanceOffset = LongitudinalDistanceOffset,
                Status = Status,
                ResultState = ResultState
            };
        }       
    }

    public class LatDevDataOutputSettings : GenericDataOutputSettings
    {
        public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
        /// <summary>
        /// new Version() gives 0.0 until a format version is assigned.
        /// </summary>
        public Version FormatVersion { get; internal set; } = new Version();
        public ADMADataRates DataRate { get; internal set; } = ADMADataRates.Hz_100;
    }
}
