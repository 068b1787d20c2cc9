/*
 * Turns GNSS raw data that an ADMA device sends over UDP into GNSSDataSample objects. The
 * receiving settings come from the ADMA's GNSSRawDataSettings and are rebuilt whenever the ADMA
 * raises DeviceSettingsApplied. Each datagram that passes the base source filter reaches
 * DataProcessing. It is interpreted there, every sample goes through the inherited BufferData, and
 * the results are posted to a collector block linked to outputStartBlock. The ADMA is passed to
 * the base as its Device, so log entries carry the ADMA's IDs.
 */
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataInterpretation.GNSS;
using SelreBex.DeviceSettingsIO.ADMA;
using SelreBex.HWInterfaceTracing.GenericSpecification;
using SelreBex.Logging;
using LoggerEngine.DAQCore.Devices.ADMA;
using System;
using System.Collections.Generic;
using System.Threading.Tasks.Dataflow;

namespace LoggerEngine.DAQCore.Devices.GNSS
{
    public class GnssDataLink : DataLink<GNSSDataSample>
    {
        /// <summary>
        /// Ethernet interfaces the raw data may be sent through.
        /// </summary>
        private const SelreBex.ADMAInterface EthernetInterfaces = SelreBex.DeviceSettingsIO.ADMAInterfaceGroups._admaEthernetInterfaces;

        /// <summary>
        /// Posting target for processed samples; the link to outputStartBlock is made in the
        /// constructor and removed in Dispose.
        /// </summary>
        private readonly BufferBlock<GNSSDataSample> dataPackageCollectorBlock;
        private IDisposable dataPackageCollectorBlockLink;
        public AdmaDevice ADMADevice { get; internal set; } = null;

        public GnssDevice GNSSDevice { get; internal set; } = null;

        public GnssDataLink(AdmaDevice adma, DataLinkConfiguration dataLinkConfiguration, MainOperations mainOps) : base(adma, dataLinkConfiguration, mainOps)
        {
            ADMADevice = adma;
            dataPackageCollectorBlock = new BufferBlock<GNSSDataSample>();
            // Linked before any data can arrive, so posted samples flow on instead of collecting
            // in this buffer.
            dataPackageCollectorBlockLink = dataPackageCollectorBlock.LinkTo(outputStartBlock);

            // Runs after every chain reinit. It logs a notification when the setting is enabled
            // but no receiving module was obtained, for example because the destination had no IP
            // or had port -1.
            ReinitReceivingChain += (s, e) =>
            {
                if ((receivingModule is null) && (interfaceDataLinkSetting != null) && (interfaceDataLinkSetting.Enabled))
                {
                    if (interfaceDataLinkSetting is UdpDataLinkSetting setting)
                    {
                        MessageLogger.Log($"{ADMADevice.ID}", $"[{ADMADevice.GetDeviceID()}] Receiving Module not existing or ADMA not connected.\r\nLinkName: GNSSRawData\r\nIP: {setting.DestinationSetting.IP}\r\nPort: {setting.DestinationSetting.Port}\r\nBroadcast: {setting.DestinationSetting.Broadcast}", MessageType.Notification);
                    }
                }
            };

            InitDataChain();

            // Every applied ADMA setting makes this link read the GNSS output setting again; the
            // UDP chain is rebuilt only while the configuration's DataLinkType is UDP.
            ADMADevice.DeviceSettingsApplied += (s, e) =>
            {
                ReInitDataReceivingChain();
            };
        }

        /// <summary>
        /// One interpreter serves all calls. The base ActionBlock runs DataProcessing one message
        /// at a time by default, so the interpreter's internal queue is filled and drained without
        /// overlap.
        /// </summary>
        private readonly GNSSBINDataInterpreter gnssInterpreter = new GNSSBINDataInterpreter();

        private List<GNSSDataSample> DataInterpretation(ReceivedData receivedData)
        {
            List<GNSSDataSample> dataSamples = new List<GNSSDataSample>();
            try
            {
                gnssInterpreter.CreateMultiDataSample(receivedData);
                while (gnssInterpreter.CountAvailableDataSample > 0)
                    dataSamples.Add(gnssInterpreter.DequeDataSample());
            }
            catch (Exception e)
            {
                // Errors are logged and the samples dequeued so far are returned, so the exception
                // never reaches the processing ActionBlock and cannot fault it.
                MessageLogger.Log(string.Empty, "GNSS interpretation error\r\nException:" + e.Message + "\r\nStackTRace" + e.StackTrace, MessageType.Error);
            }
            return dataSamples;
        }

        private void PostToOutputChain(List<GNSSDataSample> samples)
        {
            if (samples == null || samples.Count == 0)
                return;
            foreach (var sample in samples)
                dataPackageCollectorBlock.Post(sample);
        }

        protected override UdpDataLinkSetting GetUDPDataLinkSettings()
        {
            MessageLogger.Log(string.Empty, "Collect link settings GNSSRawData", MessageType.Debug);
            // A null result, or one with Enabled false, makes the base tear the chain down and
            // only fire ReinitReceivingChain.
            UdpDataLinkSetting result = ExtractUDPSettings();

            if (result is null)
            {
                return result;
            }

            MessageLogger.Log($"{ADMADevice.ID}", $"[{ADMADevice.GetDeviceID()}] Enabled in ADMA: {result.Enabled}", MessageType.Debug);

            if (!result.Enabled)
            {
                return result;
            }

            MessageLogger.Log($"{ADMADevice.ID}", $"[{ADMADevice.GetDeviceID()}] Start init input chain: \r\nLinkName: GNSSRawData", MessageType.Debug);
            return result;
        }

        /// <summary>
        /// Get data link settings from GPS data output block
        /// </summary>
        /// <returns></returns>
        private UdpDataLinkSetting ExtractUDPSettings()
        {
            UdpDataLinkSetting result = null;
            if (ADMADevice.SettingsInUse is null)
            {
                return result;
            }

            MessageLogger.Log($"{ADMADevice.ID}", $"[{ADMADevice.GetDeviceID()}] Collect link settings GNSSRawData", MessageType.Debug);

            GenericDataOutputSettings setting = ADMADevice.SettingsInUse.GNSSRawDataSettings;
            if (setting != null)
            {
                // The source port is set to the destination port, so the base filter passes only
                // datagrams whose source port equals the configured DestinationPort.
                result = new UdpDataLinkSetting()
                {
                    Enabled = setting.DataOutputEnabled,
                    SourceSetting = new ETHSpecification() { Port = setting.DestinationPort },
                    DestinationSetting = new ETHSpecification() { IP = setting.DestinationIP, Port = setting.DestinationPort },
                }; 
                
                // Output routed through an interface outside the Ethernet group yields null, so no
                // UDP chain is built.
                if (!EthernetInterfaces.HasFlag(setting.SendViaInterface))
                {
                    MessageLogger.Log($"{ADMADevice.ID}", $"[{ADMADevice.GetDeviceID()}] GNSS Raw Data not configured sending data via ethernet port.", MessageType.Warning);
                    return null;
                }
                // Source IP and mask come from the ADMA Ethernet interface used for sending, and
                // the destination reuses that mask. Example: sending via an interface with IP A
                // and mask M gives source A:port and destination DestinationIP:port, both with
                // mask M.
                result.SourceSetting.IP = ADMADevice.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(setting.SendViaInterface).IP;
                result.SourceSetting.Mask = ADMADevice.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(setting.SendViaInterface).Mask;
                result.DestinationSetting.Mask = ADMADevice.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(setting.SendViaInterface).Mask;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Processing Data from Execute after interpretatuion and gap-free record
        /// </summary>
        /// <param name="receivedData"></param>
        protected override void DataProcessing(ReceivedData receivedData)
        {
            List<GNSSDataSample> samples = DataInterpretation(receivedData);
            if (samples == null || samples.Count == 0)
                return;

            foreach (GNSSDataSample sample in samples)
            {
                // BufferData returns a list that may be empty; PostToOutputChain skips null or
                // empty lists.
                List<GNSSDataSample> bufferedSamples = BufferData(sample);
                PostToOutputChain(bufferedSamples);
            }
        }

        #region IDisposable Support

        private bool disposedValue;
        protected override void Dispose(bool disposing)
        {
            // Removes the collector link before the base unsubscribes from configuration changes
            // and calls DeInitDataChain.
            if (!disposedValue)
            {
                if (disposing)
                {
                    dataPackageCollectorBlockLink?.Dispose();
                    dataPackageCollectorBlockLink = null;

                    base.Dispose(disposing);
                }

                disposedValue = true;
            }
        }

        #endregion IDisposable Support
    }
}
