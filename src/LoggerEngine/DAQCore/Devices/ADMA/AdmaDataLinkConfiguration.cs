/*
 * Adds the ADMA link identifier to the general data link configuration. The other parameters go
 * straight to the base, defaulting to no link type, a single stream, channel 0 and no keys.
 */
using SelreBex.DataInterpretation.ADMA;

namespace LoggerEngine.DAQCore.Devices.ADMA;
public class AdmaDataLinkConfiguration(ADMADataLinkID dataLinkID, 
                                       DataLinkType dataLinkType = DataLinkType.NONE,
                                       DataLinkStreamType dataLinkStreamType = DataLinkStreamType.Single,
                                       uint channelToInterlace = 0U,
                                       InterlacedChannelKeys keys = null) : 
                                       DataLinkConfiguration(dataLinkType, dataLinkStreamType, channelToInterlace, keys)
{
    public ADMADataLinkID DataLinkID { get; } = dataLinkID;
}
