namespace SelreBex.DataInterpretation.ACOM;

/// <summary>
/// Describes a single data sample of the ACOM protocol.
/// </summary>
public class AcomDataSample : DataSample
{
    internal AcomDataSample(ChannelCollection measurementData) : base(measurementData)
    {
    }

    /// <summary>
    /// Returns a deep cloned data sample.
    /// </summary>
    /// <returns></returns>
    public override DataSample DeepClone()
    {
        ChannelCollection channelCol = (ChannelCollection)_measurementData.Clone();
        var channels = _measurementData.GetChannels();

        // Copies each channel's value into the clone by ChannelID, so the new sample starts with
        // the same values as this one.
        foreach (Channel channel in channels)
        {
            var foundChannel = channelCol.GetChannel(channel.ChannelID);
            foundChannel.SetValue(channel.Value);
        }

        return new AcomDataSample(channelCol);
    }
}
