using SelreBex.DataInterpretation.GNSS.Header;

namespace SelreBex.DataInterpretation.GNSS;

/// <summary>
/// One complete GNSS receiver binary log; RawData holds the log as received.
/// </summary>
public class GNSSDataSample : DataSample
{
    public GNSSHeader GNSSHeader { get; }

    /// <summary>
    /// No channels: the log is kept only as raw bytes, and the size counts header, message and CRC.
    /// </summary>
    public GNSSDataSample(GNSSHeader header, ReceivedData data) : base(new ChannelCollection())
    {
        GNSSHeader = header;
        SetRawData(data);
        PackageSizeInByte = (uint)data.ReceivedBytes.Count;
    }

    public override DataSample DeepClone()
    {
        // The header is shared, not copied, and it has only getters.
        return new GNSSDataSample(GNSSHeader, RawData.DeepClone());
    }
}
