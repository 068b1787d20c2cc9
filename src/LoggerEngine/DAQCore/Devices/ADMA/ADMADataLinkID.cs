namespace LoggerEngine.DAQCore.Devices.ADMA;

/// <summary>
/// The data links (streams) of an ADMA device.
/// </summary>
public enum ADMADataLinkID
{
    /// <summary>
    /// Values are implicit, so reordering members changes their numbers.
    /// </summary>
    ADMAnet,
    AddOnBraking,
    AddOnDelta,
    AddOnMultiDelta,
    AddOnLatDev,
    TargetData,
    SRData,
    ADMADebug,
    ACOM,
    GNSSRawData,
}
