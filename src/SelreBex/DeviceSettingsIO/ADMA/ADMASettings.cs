/*
 * Holds the values read from an ADMA device configuration as plain data objects. There is one
 * class per settings area, and ADMASettings gathers them all and creates a default instance of
 * each, so none of its group properties start null. Most setters are internal, so code in this
 * assembly fills the objects while outside callers mainly read them. Nearly every group has a
 * ResultState that starts at NotRequested, which lets a reader tell a value that was never fetched
 * from one that was. Output groups inherit their per-stream destinations from
 * GenericDataOutputSettings.
 */
using SelreBex.DeviceSettingsIO.ADMA.ADMASettingObjects;
using SelreBex.DeviceSettingsIO.ContentProvider;
using SelreBex.DeviceSettingsIO.GenericSettingObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace SelreBex.DeviceSettingsIO.ADMA;

/// <summary>
/// Delta output settings keyed by channel number, with each channel holding its own
/// DeltaDataSourceTargetSettings. The set of channels is fixed by the constructor, because neither
/// setter adds keys.
/// </summary>
public class DeltaDataOutputSettings : GenericDataOutputSettings
{
    /// <summary>
    /// Creates one default target entry per key; for example, keys { 1, 2, 3, 4, 5 } yield five
    /// entries. A null or empty array throws ArgumentException, and a repeated key makes
    /// Dictionary.Add throw, so keys must be distinct.
    /// </summary>
    public DeltaDataOutputSettings(params uint[] channelKeys)
    {
        if (channelKeys == null || channelKeys.Length == 0)
        {
            throw new System.ArgumentException();
        }
        else
        {
            foreach (var key in channelKeys)
            {
                this.targetSettings.Add(key, new DeltaDataSourceTargetSettings());
            }
        }
    }
    /// <summary>
    /// Returns the stored instance itself, so changes made through the result act on this object. A
    /// channel that the constructor did not create gives null rather than an exception.
    /// </summary>
    public DeltaDataSourceTargetSettings? GetSourceTargetSettings(uint channelKey)
    {
        if (this.targetSettings.ContainsKey(channelKey))
        {
            return this.targetSettings[channelKey];
        }
        return null;
    }
    /// <summary>
    /// Only replaces an existing channel and returns true; for an unknown key it adds nothing and
    /// returns false. It stores the result of Clone() rather than the passed object.
    /// </summary>
    internal bool SetSourceTargetSettings(DeltaDataSourceTargetSettings targetSettings, uint channelKey)
    {
        if (this.targetSettings.ContainsKey(channelKey))
        {
            this.targetSettings[channelKey] = (DeltaDataSourceTargetSettings)targetSettings.Clone();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Stays NotRequested until the loading code sets it, so the remaining values are defaults
    /// until then.
    /// </summary>
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public System.Version FormatVersion { get; internal set; } = new System.Version();
    public ADMAPOIs ReferencePointForCalc { get; internal set; } = ADMAPOIs.None;
    public ADMADataRates DataRate { get; internal set; } = ADMADataRates.Hz_100;
    /// <summary>
    /// CAN target and resend time both start at 0 until read.
    /// </summary>
    public uint CANSourceTarget { get; internal set; } = 0;
    public int CANResendTime { get; internal set; } = 0;
    /// <summary>
    /// Backing map for the per-channel entries, filled only by the constructor; readonly fixes the
    /// dictionary instance, not its contents.
    /// </summary>
    private readonly Dictionary<uint, DeltaDataSourceTargetSettings> targetSettings = new Dictionary<uint, DeltaDataSourceTargetSettings>();

}

//delta forwarding does not implement resend rate
public class DeltaDataTargetOutputSettings : GenericDataOutputSettings
{
    /// <summary>
    /// Carries the same state, format, reference point and rate fields as DeltaDataOutputSettings,
    /// but has no per-channel targets and no CAN fields.
    /// </summary>
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public System.Version FormatVersion { get; internal set; } = new System.Version();
    public ADMAPOIs ReferencePointForCalc { get; internal set; } = ADMAPOIs.None;
    public ADMADataRates DataRate { get; internal set; } = ADMADataRates.Hz_100;

}

/// <summary>
/// Correction data input and forwarding settings. Before any values are read, the source and
/// forwarding endpoints are IPAddress.Any on port 1026, and the internal GNSS receiver is the
/// active type.
/// </summary>
public class GNSSCorrectionDataSettings
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public GPSActiveType GPSActiveType { get; internal set; } = GPSActiveType.INTERNAL_GNSS_RECEIVER;
    public bool GPSGPGGAActive { get; internal set; }
    public GPSPreset GPSPreset { get; internal set; }
    public GPSCorrectionDataFormat DGPSFormat { get; internal set; }
    public GPSCorrectionDataSource DGPSSource { get; internal set; }
    public IPAddress DGPSSourceIp { get; internal set; } = IPAddress.Any;
    public int DGPSSourcePort { get; internal set; } = 1026;
    public bool DGPSForwardingActive { get; internal set; }
    public IPAddress DGPSForwardingDestinationIP { get; internal set; } = IPAddress.Any;
    public int DGPSForwardingDestinationPort { get; internal set; } = 1026;
    public CorrectionDataForwardingInterface ForwardingInterface { get; internal set; }
}
public class GNSSRawDataOutputSettings : GenericDataOutputSettings
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
}
public class GNSSReceiverInformation
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    /// <summary>
    /// The strings start empty rather than null, which the GNSSTypesReceivable check relies on.
    /// </summary>
    public string FWVersion { get; internal set; } = string.Empty;
    public string HWVersion { get; internal set; } = string.Empty;
    public string Model { get; internal set; } = string.Empty;
    public string SerialNumber { get; internal set; } = string.Empty;
    /// <summary>
    /// Derived from the second character of Model rather than stored; for example, a Model whose
    /// second character is "T" gives GLO. An empty Model, or a letter not listed, falls back to
    /// GPS.
    /// </summary>
    public GNSSSystem GNSSTypesReceivable
    {
        get
        {
            if (this.Model != string.Empty)
            {
                // The comparison is case-sensitive, so a lowercase letter lands in the default GPS
                // branch.
                switch (this.Model.Substring(1, 1))
                {
                    case "G":
                        return GNSSSystem.GPS;
                    case "D":
                        return GNSSSystem.Dgps;
                    case "W":
                        return GNSSSystem.Wbs;
                    case "P":
                        return GNSSSystem.Psr;
                    case "T":
                        return GNSSSystem.GLO;
                    case "C":
                        return GNSSSystem.Combined;
                    case "F":
                        return GNSSSystem.Firewall;
                    default:
                        return GNSSSystem.GPS;
                }
            }
            return GNSSSystem.GPS;
        }
    }
    public GNSSVendor Vendor { get; internal set; }
    public int LeapSeconds { get; internal set; }
}
public class MountingOffsetsSettings
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    /// <summary>
    /// NaN marks an offset that has not been read, because 0 is itself a valid offset.
    /// </summary>
    public double AngleOffsetX { get; internal set; } = double.NaN;
    public double AngleOffsetY { get; internal set; } = double.NaN;
    public double AngleOffsetZ { get; internal set; } = double.NaN;
    public double AngleOffsetExtVelocityZ { get; internal set; } = double.NaN;
    public double PositionOffsetExtVelocityX { get; internal set; } = double.NaN;
    public double PositionOffsetExtVelocityY { get; internal set; } = double.NaN;
    public double PositionOffsetGNSSAntenna1X { get; internal set; } = double.NaN;
    public double PositionOffsetGNSSAntenna1Y { get; internal set; } = double.NaN;
    public double PositionOffsetGNSSAntenna1Z { get; internal set; } = double.NaN;
    public double PositionOffsetGNSSAntenna2X { get; internal set; } = double.NaN;
    public double PositionOffsetGNSSAntenna2Y { get; internal set; } = double.NaN;
    public double PositionOffsetGNSSAntenna2Z { get; internal set; } = double.NaN;
}
/// <summary>
/// One point of interest. The primary constructor argument sets which POI the entry describes, and
/// its offsets stay NaN until they are filled.
/// </summary>
public class POISettings(ADMAPOIs poi)
{
    public ADMAPOIs POI { get; internal set; } = poi;
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public string POIName { get; internal set; } = string.Empty;
    public double OffsetX { get; internal set; } = double.NaN;
    public double OffsetY { get; internal set; } = double.NaN;
    public double OffsetZ { get; internal set; } = double.NaN;
}
/// <summary>
/// Keeps exactly one POISettings per ADMAPOIs value other than None, so lookups for any real POI
/// find an entry even before data is loaded.
/// </summary>
public class POISettingsCollection
{
    /// <summary>
    /// The map that GetPOI, GetAllPOIS and SetPOI all work on.
    /// </summary>
    private Dictionary<ADMAPOIs, POISettings> _pois = new Dictionary<ADMAPOIs, POISettings>();
    private List<POISettings> _poisList = new List<POISettings>();
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    /// <summary>
    /// The getter lists entries in enum declaration order. The setter passes each element through
    /// SetPOI, so elements tagged None are dropped and a later element for the same POI overwrites
    /// an earlier one.
    /// </summary>
    public POISettings[] POIs { get { return this.GetAllPOIS().ToArray(); } internal set { foreach (POISettings p in value) this.SetPOI(p); } }
    /// <summary>
    /// Seeds a default entry for each non-None enum value; each entry reports NotRequested until
    /// SetPOI replaces it.
    /// </summary>
    public POISettingsCollection()
    {
        foreach (ADMAPOIs p in Enum.GetValues(typeof(ADMAPOIs)))
        {
            if (p != ADMAPOIs.None)
            {
                _pois.Add(p, new POISettings(p));
                this._poisList.Add(new POISettings(p));
            }
        }
    }
    /// <summary>
    /// will return result state not requestet if request was not available
    /// otherwise contains all request informations
    /// </summary>
    public POISettings? GetPOI(ADMAPOIs poi)
    {
        // None never gets an entry, so it is answered with null before the dictionary is used.
        if (poi == ADMAPOIs.None)
        {
            return null;
        }
        // Gives the seeded default until SetPOI has stored a replacement for this POI.
        return this._pois[poi];
    }
    /// <summary>
    /// Walks the enum rather than the dictionary, so the order follows the enum declaration and
    /// None is skipped.
    /// </summary>
    public IEnumerable<POISettings>? GetAllPOIS()
    {
        foreach (ADMAPOIs p in Enum.GetValues(typeof(ADMAPOIs)))
        {
            if (p != ADMAPOIs.None)
            {
                yield return this._pois[p];
            }
        }
    }
    /// <summary>
    /// Swaps in the given object as the whole entry for its POI; settings tagged None are ignored
    /// without any signal.
    /// </summary>
    public void SetPOI(POISettings poiSettings)
    {
        if (poiSettings.POI == ADMAPOIs.None)
        {
            return;
        }
        this._pois[poiSettings.POI] = poiSettings;
    }
}
public class SensorInformation
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public AccelType AccelTypeX { get; internal set; }
    public AccelType AccelTypeY { get; internal set; }
    public AccelType AccelTypeZ { get; internal set; }
    /// <summary>
    /// Acceleration ranges default to G5, while gyro ranges default to 0 until read.
    /// </summary>
    public AccelRange AccelRangeX { get; internal set; } = AccelRange.G5;
    public AccelRange AccelRangeY { get; internal set; } = AccelRange.G5;
    public AccelRange AccelRangeZ { get; internal set; } = AccelRange.G5;
    public int GyroRangeX { get; internal set; }
    public int GyroRangeY { get; internal set; }
    public int GyroRangeZ { get; internal set; }
    public GyroType GyroTypeX { get; internal set; }
    public GyroType GyroTypeY { get; internal set; }
    public GyroType GyroTypeZ { get; internal set; }
}
public class SteeringRobotDataOutputSettings : GenericDataOutputSettings
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public System.Version ProtocolVersion { get; internal set; } = new System.Version();
    public ADMADataRates DataRate { get; internal set; } = ADMADataRates.Hz_100;
    public ADMAPOIs ReferencePointForCalc { get; internal set; } = ADMAPOIs.None;
    public SteeringRobotVendor Vendor { get; internal set; }
}
public class ADMASystemBehaviour
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public bool CalcAccelsInPOI { get; internal set; }
    public bool Autostart { get; internal set; }
    public bool NorthSeeking { get; internal set; }
    public bool Prealigment { get; internal set; }
    public uint PrealigmentDuration { get; internal set; }
    public CoordinateSystems CoordinateSystem { get; internal set; }
}

public class ADMASystemInformation
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    /// <summary>
    /// Alias and SerialNumber have public setters, unlike the other fields here.
    /// </summary>
    public string Alias { get; set; } = string.Empty;
    public uint SerialNumber { get; set; } = 000000;
    public ADMAType ADMAType { get; internal set; }
    public ADMALicenses Licenses { get; internal set; }
    public System.Version HWVersion { get; internal set; } = new System.Version();
    public System.Version FWVersion { get; internal set; } = new System.Version();
    public double OperationHours { get; internal set; }
    public int DeviceStarts { get; internal set; }
    /// <summary>
    /// Receiver details are nested and created up front, so the path
    /// SystemInformation.GNSSInformation is never null.
    /// </summary>
    public GNSSReceiverInformation GNSSInformation { get; internal set; } = new GNSSReceiverInformation();
}
/// <summary>
/// Every value except ResultState has a public setter, so callers can change these directly; the
/// fields start at fixed defaults such as a spin rate of 90.
/// </summary>
public class ADMASystemSettings
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public DualAntennaMode DualAntennaMode { get; set; }
    public bool ReferencePointActive { get; set; } = false;
    public float ReferencePointLat { get; set; } = (float)48.6;
    public float ReferencePointLong { get; set; } = (float)7.9;
    public float ReferencePointHeading { get; set; } = 0;
    public int Spinrate { get; set; } = 90;
    public int StandstillMaxRateRest { get; set; } = 5;
    public int StandstillMaxVelRest { get; set; } = 20;
    public int MinVelForAutoInit { get; set; } = 3;
    public int MinVelForHeadingControl { get; set; } = 5;
    public int PrealignementStartcourse { get; set; } = 0;
}
/// <summary>
/// Defaults describe an active output at 1 Hz on the falling edge, with a pulse width of 125 and a
/// pulse distance of 1.
/// </summary>
public class SignalDigitalOut
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public bool Active { get; internal set; } = true;
    public DigitalOutMode Mode { get; internal set; }
    public DigitalOutStatusType StatusType { get; internal set; }
    public StatusPolarity StatusPolarity { get; internal set; }
    public DigitalOutFrequency Frequency { get; internal set; } = DigitalOutFrequency.HZ1;
    public FrequencyEdge FrequencyEdge { get; internal set; } = FrequencyEdge.FALLING;
    public int FrequencyPulseWidth { get; internal set; } = 125;
    public int PulsesDist { get; internal set; } = 1;
}
/// <summary>
/// The limits have public setters; for example, speed goes from green to yellow at 10 and from
/// yellow to red at 30.
/// </summary>
public class ThresholdSettings
{
    public ContentState ResultState { get; internal set; } = ContentState.NotRequested;
    public int PosGreenToYellow { get; set; } = 100;
    public int PosYellowToRed { get; set; } = 100;
    public int SpeedGreenToYellow { get; set; } = 10;
    public int SpeedYellowToRed { get; set; } = 30;
    public int TiltGreenToYellow { get; set; } = 10;
    public int TiltYellowToRed { get; set; } = 30;
    public int MaxSsa { get; set; } = 25;
}
/// <summary>
/// Root of the settings tree. Every group starts as a default instance, so a reader can follow any
/// path without null checks and can use each group's ResultState to see whether it was actually
/// filled.
/// </summary>
public class ADMASettings
{
    /// <summary>
    /// Unlike the group states, this one has a public setter and no initializer, so it starts at
    /// the enum's zero value.
    /// </summary>
    public ContentState ResultState { get; set; }
    public System.Version Configuration { get; internal set; } = System.Version.Parse("0.0.0.0");
    public ADMASystemInformation SystemInformation { get; internal set; } = new ADMASystemInformation();
    public CANModuleSettings CANSettings { get; internal set; } = new CANModuleSettings();
    public EthernetModuleSettings EthernetSettings { get; internal set; } = new EthernetModuleSettings();
    public ADMASystemBehaviour SystemBehaviour { get; internal set; } = new ADMASystemBehaviour();
    public ADMANetDataOutputSettings ADMAnetSettings { get; internal set; } = new ADMANetDataOutputSettings();
    /// <summary>
    /// Single-channel delta output that only has channel 1.
    /// </summary>
    public DeltaDataOutputSettings DeltaDataSettings { get; internal set; } = new DeltaDataOutputSettings(new uint[] { 1 });
    /// <summary>
    /// Multi-target delta output with channels 1 through 5, each with its own target entry.
    /// </summary>
    public DeltaDataOutputSettings MultiDeltaDataOutputSettings { get; internal set; } = new DeltaDataOutputSettings(new uint[] { 1, 2, 3, 4, 5 });
    public DeltaDataTargetOutputSettings DeltaDataTargetDataSettings { get; internal set; } = new DeltaDataTargetOutputSettings();
    public SteeringRobotDataOutputSettings SteeringRobotDataSettings { get; internal set; } = new SteeringRobotDataOutputSettings();
    public LatDevDataOutputSettings LatDevDataOutputSettings { get; internal set; } = new LatDevDataOutputSettings();
    public ADMAAddOnBrakingOutputSettings AddOnBrakingDataSettings { get; internal set; } = new ADMAAddOnBrakingOutputSettings();
    public GNSSRawDataOutputSettings GNSSRawDataSettings { get; internal set; } = new GNSSRawDataOutputSettings();
    public UARTModuleSettings UARTSettings { get; internal set; } = new UARTModuleSettings();
    /// <summary>
    /// Comes pre-seeded with one entry per POI, as the collection's constructor builds it.
    /// </summary>
    public POISettingsCollection POIs { get; internal set; } = new POISettingsCollection();
    public MountingOffsetsSettings MountingOffsetSettings { get; internal set; } = new MountingOffsetsSettings();
    public ADMAExternVelocitySettings ADMAExternalVelocitySettings { get; internal set; } = new ADMAExternVelocitySettings();
    public ADMASignalIOSettings ADMASignalIOSettings { get; internal set; } = new ADMASignalIOSettings();
    public ADMASystemSettings ADMASystemSettings { get; internal set; } = new ADMASystemSettings();
    //corrctiondata
    public GNSSCorrectionDataSettings GNSSCorrectionDataSettings { get; internal set; } = new GNSSCorrectionDataSettings();
    public SensorInformation SensorInformation { get; internal set; } = new SensorInformation();
    public ThresholdSettings ThresholdSettings { get; internal set; } = new ThresholdSettings();
}
