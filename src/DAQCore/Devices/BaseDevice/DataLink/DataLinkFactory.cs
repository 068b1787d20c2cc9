/*
 * Builds the data link object that matches a device and a link ID. GetDataLink dispatches on the
 * device's runtime type and hands AdmaDevice instances to GetADMADataLink. Any exception thrown
 * while building a link becomes a logged error and a null result, so callers must treat null as
 * "no link".
 */
using LoggerEngine;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ACOM.DataLink;
using LoggerEngine.DAQCore.Devices.ADMA;
using SelreBex.Logging;

namespace DAQCore.Devices.BaseDevice.DataLink
{
    internal static class DataLinkFactory
    {
        internal static DataLinkBase GetDataLink(ADMADataLinkID dataLinkID, Device device, MainOperations mainOperations)
        {
            try
            {
                // Any device that is not an AdmaDevice, including null, falls to the default case
                // and gets null without logging.
                switch (device)
                {
                    case LoggerEngine.DAQCore.Devices.ADMA.AdmaDevice adma:
                    return GetADMADataLink(dataLinkID, adma, mainOperations);
                    default:
                    return null;
                }
            }
            catch (Exception ex)
            {
                MessageLogger.Log($"{device.ID}", $"[{device.GetDeviceID()}] Can't create data link {dataLinkID}: {ex.Message}", MessageType.Error);
                return null;
            }
        }

        private static DataLinkBase GetADMADataLink(ADMADataLinkID dataLinkID, LoggerEngine.DAQCore.Devices.ADMA.AdmaDevice adma, MainOperations mainOperations)
        {
            DataLinkBase dataLink;

            // All links are created over UDP. The seven plain IDs share one single-stream
            // AdmaDataLink setup. AddOnMultiDelta is the only interlaced stream and carries a
            // channel key and a key set. GNSSRawData and ACOM get their own link classes with a
            // plain configuration, and unlisted IDs yield null.
            switch (dataLinkID)
            {
                case ADMADataLinkID.ADMAnet:
                case ADMADataLinkID.AddOnLatDev:
                case ADMADataLinkID.AddOnBraking:
                case ADMADataLinkID.AddOnDelta:
                case ADMADataLinkID.SRData:
                case ADMADataLinkID.TargetData:
                case ADMADataLinkID.ADMADebug:
                dataLink = new LoggerEngine.DAQCore.Devices.ADMA.AdmaDataLink(adma, new LoggerEngine.DAQCore.Devices.ADMA.AdmaDataLinkConfiguration(dataLinkID, DataLinkType.UDP, DataLinkStreamType.Single, 0, null), mainOperations);
                break;
                case ADMADataLinkID.AddOnMultiDelta:
                dataLink = new LoggerEngine.DAQCore.Devices.ADMA.AdmaDataLink(adma, new LoggerEngine.DAQCore.Devices.ADMA.AdmaDataLinkConfiguration
                (
                    dataLinkID, DataLinkType.UDP, DataLinkStreamType.Interlaced, AdmaDataLink.Delta15ChannelKey,
                    new LoggerEngine.DAQCore.Devices.ADMA.AddOnDeltaChannelKeys()
                ), mainOperations);
                break;
                case ADMADataLinkID.GNSSRawData:
                dataLink = new LoggerEngine.DAQCore.Devices.GNSS.GnssDataLink(adma, new DataLinkConfiguration(DataLinkType.UDP, DataLinkStreamType.Single, 0, null), mainOperations);
                break;
                case ADMADataLinkID.ACOM:
                dataLink = new AcomDataLink(adma, new DataLinkConfiguration(DataLinkType.UDP, DataLinkStreamType.Single, 0, null), mainOperations);
                break;
                default:
                dataLink = null;
                break;
            }

            return dataLink;
        }
    }
}
