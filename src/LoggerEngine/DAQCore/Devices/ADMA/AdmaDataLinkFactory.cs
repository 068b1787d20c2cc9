/*
 * Creates the data link object for an ADMA link identifier. Most ADMA formats get an AdmaDataLink
 * with a plain UDP configuration.
 */
using LoggerEngine.DAQCore.Devices.ACOM.DataLink;
using LoggerEngine.DAQCore.Devices.GNSS;
using SelreBex.Logging;

namespace LoggerEngine.DAQCore.Devices.ADMA;
internal static class AdmaDataLinkFactory
{
    internal static DataLinkBase GetDataLink(ADMADataLinkID datalinkID, AdmaDevice adma, MainOperations mainOperations)
    {
        try
        {
            DataLinkBase dataLink;
            switch (datalinkID)
            {
                case ADMADataLinkID.ADMAnet:
                case ADMADataLinkID.AddOnLatDev:
                case ADMADataLinkID.AddOnBraking:
                case ADMADataLinkID.AddOnDelta:
                case ADMADataLinkID.SRData:
                case ADMADataLinkID.TargetData:
                case ADMADataLinkID.ADMADebug:
                    dataLink = new AdmaDataLink(adma, new AdmaDataLinkConfiguration(datalinkID, DataLinkType.UDP), mainOperations);
                    break;
                case ADMADataLinkID.AddOnMultiDelta:
                    // AddOnMultiDelta gets an interlaced stream keyed on the delta 1:5 channel,
                    // with the five target keys as its channels.
                    dataLink = new AdmaDataLink(adma, new AdmaDataLinkConfiguration(datalinkID, DataLinkType.UDP, DataLinkStreamType.Interlaced, AdmaDataLink.Delta15ChannelKey, new AddOnDeltaChannelKeys()), mainOperations);
                    break;
                case ADMADataLinkID.GNSSRawData:
                    // GNSS raw data and ACOM use their own link classes with a general UDP
                    // configuration.
                    dataLink = new GnssDataLink(adma, new DataLinkConfiguration(DataLinkType.UDP), mainOperations);
                    break;
                case ADMADataLinkID.ACOM:
                    dataLink = new AcomDataLink(adma, new DataLinkConfiguration(DataLinkType.UDP), mainOperations);
                    break;
                default:
                    // An identifier not listed gives null without a log entry.
                    dataLink = null;
                    break;
            }
            return dataLink;
        } catch (Exception ex)
        {
            MessageLogger.Log($"{adma.ID}", $"[{adma.GetDeviceID()}] Can't create data link {datalinkID}: {ex.Message}", MessageType.Error);
            return null;
        }
    }
}
