/*
 * Turns the raw bytes received on one ADMA data link into ADMADataSample objects, acts on certain
 * samples and forwards only the samples that belong to the configured link. DataProcessing
 * interprets the bytes and pre-processes the sample: ADMAnet restart detection or AddOnMultiDelta
 * compare-value tracking. It then passes the sample through the base BufferData and filters the
 * returned batch into a buffer block linked to the base outputStartBlock. ExtractUDPSettings
 * derives the UDP endpoint from the device's settings in use, and the receiving chain is rebuilt
 * whenever the device applies new settings. previousTimeSinceInit is shared between restart
 * detection and the recording-start handler.
 */
using SelreBex;
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.Logging;
using LoggerEngine.DAQCore.DataWriting;
using System.Threading.Tasks.Dataflow;

namespace LoggerEngine.DAQCore.Devices.ADMA;
public class AdmaDataLink : DataLink<ADMADataSample>
{
    /// <summary>
    /// Channel holding the delta 1:5 value. The factory also uses it as the channel to interlace
    /// for AddOnMultiDelta.
    /// </summary>
    internal const uint Delta15ChannelKey = 6025U;
    /// <summary>
    /// Channel naming the target that the delta 1:5 value belongs to. Whether a sample contains it
    /// decides between the per-target update and the backup-integrity update.
    /// </summary>
    internal const uint Delta15TargetChannelKey = 6026U;

    /// <summary>
    /// ProcessDataFormatFilter posts accepted samples here, and the constructor links the block to
    /// outputStartBlock.
    /// </summary>
    private readonly BufferBlock<ADMADataSample> dataPackageTypeFilterBlock;
    /// <summary>
    /// Kept so that Dispose can detach the filter block from outputStartBlock.
    /// </summary>
    private IDisposable dataPackageTypeFilterBlockLink;
    /// <summary>
    /// One interpreter per link. Its preferred format is set in the constructor for SRData and
    /// TargetData only, and the other links keep the interpreter default.
    /// </summary>
    private readonly ADMAInterpreter admaInterpreter = new();
    private bool disposedValue;

    // ADMAnet Data Stream: Will contain ADMAnet, ADMAEvent and ADMADebug
    // Additional (selective) Data Streams: Will contain additional sample information from ADMA (e.g. TargetData or SteeringRobotData)
    public AdmaDevice Adma => (AdmaDevice)Device;
    /// <summary>
    /// Hides the base property with a typed cast, so a base configuration of another type throws
    /// InvalidCastException on access.
    /// </summary>
    public new AdmaDataLinkConfiguration Configuration => (AdmaDataLinkConfiguration)base.Configuration;

    /// <summary>
    /// Last System_TimeSinceInit seen, with -1 meaning no baseline. With -1 the restart threshold
    /// is -4, so any value of -4 or more only stores a new baseline.
    /// </summary>
    private decimal previousTimeSinceInit = decimal.MinusOne;

    public AdmaDataLink(AdmaDevice adma, AdmaDataLinkConfiguration admaDataLinkConfiguration, MainOperations mainOps) : base(adma, admaDataLinkConfiguration, mainOps)
    {
        dataPackageTypeFilterBlock = new BufferBlock<ADMADataSample>();
        // The link is made before InitDataChain runs, so filtered samples already have a
        // destination.
        dataPackageTypeFilterBlockLink = dataPackageTypeFilterBlock.LinkTo(outputStartBlock);

        if (Configuration.DataLinkID == ADMADataLinkID.SRData)
        {
            admaInterpreter.PreferredFormatID = FormatID.SRData;
        }
        else if (Configuration.DataLinkID == ADMADataLinkID.TargetData)
        {
            admaInterpreter.PreferredFormatID = FormatID.TargetData;
        }

        // Logs only when the link setting exists and is enabled but no receiving module exists.
        // The message includes the endpoint details only for UDP settings.
        ReinitReceivingChain += (s,e) =>
        {
            if (receivingModule != null || interfaceDataLinkSetting == null || !interfaceDataLinkSetting.Enabled) return; //No fire if data link connection is disabled
            if (interfaceDataLinkSetting is UdpDataLinkSetting udpInterfaceDataLinkSetting)
            {
                MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] Receiving Module not existing or ADMA not connected.\r\nLinkName: {Configuration.DataLinkID}\r\nIP: {udpInterfaceDataLinkSetting.DestinationSetting.IP}\r\nPort: {udpInterfaceDataLinkSetting.DestinationSetting.Port}\r\nBroadcast: {udpInterfaceDataLinkSetting.DestinationSetting.Broadcast}", MessageType.Notification);
            }
        };

        InitDataChain(); //Start working chain
        // Both subscriptions are removed again in Dispose.
        Adma.DeviceSettingsApplied += Adma_DeviceSettingsApplied;
        mainOps.DAQOperations.RecorderOperations.InternalRecordCommandOccured += RecorderOperations_InternalRecordCommandOccured;
    }

    private void Adma_DeviceSettingsApplied(object sender, EventArgs e)
    {
        // New device settings can change the link endpoint, so the receiving chain is rebuilt.
        ReInitDataReceivingChain();
    }

    private void RecorderOperations_InternalRecordCommandOccured(object sender, RecordCommandEventArgs e)
    {
        if (e.Command == RecordingCommand.StartRecording)
        {
            // Clears the baseline when recording starts, so the next ADMAnet info sample sets a
            // fresh value instead of being compared with one seen before recording.
            previousTimeSinceInit = decimal.MinusOne;
        }
    }

    /// <summary>
    /// Copies the received bytes into a new array and lets the interpreter build the sample. It
    /// returns null for link IDs outside the listed cases, such as GNSSRawData or ACOM, and when
    /// interpretation throws; the exception is logged here.
    /// </summary>
    private ADMADataSample DataInterpretation(ReceivedData receivedData)
    {
        ADMADataSample dataSample = null;
        try
        {
            byte[] data;
            switch (Configuration.DataLinkID)
            {
                case ADMADataLinkID.ADMAnet:
                case ADMADataLinkID.AddOnBraking:
                case ADMADataLinkID.AddOnDelta:
                case ADMADataLinkID.AddOnMultiDelta:
                case ADMADataLinkID.AddOnLatDev:
                case ADMADataLinkID.TargetData:
                case ADMADataLinkID.SRData:
                case ADMADataLinkID.ADMADebug:
                    {
                        data = new byte[receivedData.ReceivedBytes.Count];
                        receivedData.ReceivedBytes.CopyTo(data, 0);
                        dataSample = admaInterpreter.CreateDataSample(data);
                    }
                    break;
                default: break;
            }
        }
        catch (Exception ex)
        {
            MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] Error Data Link: Exception {ex.Message}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
        }
        return dataSample;
    }

    /// <summary>
    /// Dispatches to restart detection for ADMAnet links and to compare-value tracking for
    /// AddOnMultiDelta links. All other links do nothing here.
    /// </summary>
    private void PreProcessDataSample(ADMADataSample admaSample)
    {
        if (admaSample == null) return;

        switch (Configuration.DataLinkID)
        {
            case ADMADataLinkID.ADMAnet:
                ProcessRestartRecording(admaSample);
                return;
            case ADMADataLinkID.AddOnMultiDelta:
                ProcessAddOnMultiDelta(admaSample);
                return;
        }
    }

    /// <summary>
    /// Treats a drop in System_TimeSinceInit of more than 3 as an ADMA restart. Example: a previous
    /// value of 120.5 gives a threshold of 117.5, so 2.0 counts as a restart while 119.0 does not.
    /// A restart restarts recording only if recording is running, automatic restart is enabled and
    /// all devices are receiving data; otherwise it is only logged.
    /// </summary>
    private void ProcessRestartRecording(ADMADataSample admaSample)
    {
        if (admaSample == null) return;

        try
        {
            if (Configuration.DataLinkID == ADMADataLinkID.ADMAnet
                && admaSample.SelreBexID == MessageTypeID.GBIN //MessageType = 0
                && admaSample.FormatID == FormatID.ADMAnet) //0x800 = FormatID == "Info&State"
            {

                decimal sinceInitOfSyncModule = admaSample.GetChannel(ADMAnet.System_Data.System_TimeSinceInit).Value;
                if (sinceInitOfSyncModule < previousTimeSinceInit - 3)
                {   //Detect ADMA restart by decrease of SinceInitOfSyncModule > 3 sec
                    // Buffering is requested for this link while the restart is handled. It is
                    // released on every exit path below, including the catch.
                    DataLinkBase.RequestBuffering(this);
                    if (mainOps.DAQOperations.RecorderOperations.Recording)
                    {
                        if (mainOps.ApplicationConfiguration.EnableAutoRestartRecording)
                        {
                            if (mainOps.DAQOperations.DeviceOperations.AllDevicesReceivingData)
                            {
                                MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] Automated restart recording. Reason: ADMA restart", MessageType.Notification);
                                // The restart point is the raw timestamp of the sample that showed
                                // the restart.
                                mainOps.DAQOperations.RecorderOperations.RestartRecording(admaSample.RawData.TimeStamp);
                            }
                            else
                            {
                                MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] [{admaSample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value}] Automatic restart of data logging was ignored because not all ADMAs have sent data yet.", MessageType.Notification);
                            }
                        }
                        else
                        {
                            MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] [{admaSample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value}] ADMA restart occured. No automatic restart of the data logging has been set.", MessageType.Notification);
                        }
                    }
                    DataLinkBase.ReleaseBuffering(this);
                    // Clears the baseline after a restart, so the following sample starts a new
                    // comparison chain.
                    previousTimeSinceInit = decimal.MinusOne;
                }
                else
                {   //Save last sinceInitOfSyncModule
                    // The normal path also releases buffering, so each matching ADMAnet info
                    // sample ends with a release.
                    DataLinkBase.ReleaseBuffering(this);
                    previousTimeSinceInit = sinceInitOfSyncModule;
                }
            }
        }
        catch (Exception ex)
        {
            MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] Error Data Link: Exception {ex.Message}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
            // A failing sample releases buffering and drops the baseline rather than keep a
            // possibly stale value.
            DataLinkBase.ReleaseBuffering(this);
            previousTimeSinceInit = decimal.MinusOne;
        }
    }

    /// <summary>
    /// Keeps one compare value per target in the configuration, where 0 means unset. Example:
    /// target 2 stored 0 and receives 1.5, so 1.5 is stored with no restart. A later 2.0 stores 2.0
    /// and restarts recording if recording is running and all devices are receiving data. The new
    /// value is stored before that check, so a change seen while not recording is absorbed without
    /// a restart.
    /// </summary>
    private void ProcessAddOnMultiDelta(ADMADataSample admaSample)
    {
        if (admaSample == null) return;

        try
        {
            if (Configuration.DataLinkID != ADMADataLinkID.AddOnMultiDelta || admaSample.SelreBexID != MessageTypeID.GBIN || admaSample.FormatID != FormatID.AddOnDelta || admaSample.FormatVersionUsed.CompareTo(Version.Parse("7.1.0.0")) < 0)
            {
                return; //Only v7.1.0.0 with Delta multi functionality is supported.
            }

            if (admaSample.Contains(Delta15TargetChannelKey))
            {   //Delta value 1:5 changed.
                // The decimal-to-uint cast truncates any fraction and throws OverflowException for
                // negative or too large values. The catch below logs that case.
                uint targetID = (uint)admaSample.GetChannel(Delta15TargetChannelKey).Value;
                decimal delta15Value = admaSample.GetChannel(Delta15ChannelKey).Value;
                decimal compareValue = Configuration.GetChannelCompareValue(targetID);
                if (compareValue == 0)
                {
                    Configuration.SetChannelCompareValue(targetID, delta15Value);
                    return;
                }
                else if (compareValue != delta15Value)
                {
                    Configuration.SetChannelCompareValue(targetID, delta15Value);
                    if (mainOps.DAQOperations.RecorderOperations.Recording && mainOps.DAQOperations.DeviceOperations.AllDevicesReceivingData)
                    {
                        MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] Automated restart recording. Reason: Delta Data Configuration 1:5 changed", MessageType.Notification);
                        mainOps.DAQOperations.RecorderOperations.RestartRecording(admaSample.RawData.TimeStamp);
                    }
                }
            }
            else if (admaSample.Contains(Delta15ChannelKey))
            {   //BackupIntegrity case: Target 0 contains all Target without compare value (Value = 0). Update all 0 compare values with current.
                decimal delta15Value = admaSample.GetChannel(Delta15ChannelKey).Value;
                // Acts only when the lookup returns 0U for this value. Example: with targets 1 and
                // 3 already set, targets 2, 4 and 5 all receive the current value.
                if (Configuration.GetChannelFromCompareValue(delta15Value) == 0U)
                {
                    // The keys come from the configuration's channel keys, which are the five
                    // AddOnDeltaChannelKeys targets for links built by the factory.
                    foreach (var key in Configuration.ChannelKeys.GetChannelKeys().Where(channelKey => Configuration.GetChannelCompareValue(channelKey) == 0))
                    {
                        Configuration.SetChannelCompareValue(key, delta15Value);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] Error Data Link: Exception {ex.Message}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
        }
    }

    private void ProcessDataFormatFilter(List<ADMADataSample> samples)
    {
        if (samples == null || samples.Count == 0) return; //No data
        foreach (ADMADataSample sample in samples)
        {
            switch (sample.SelreBexID)
            {
                case MessageTypeID.GBIN:
                    {
                        switch (Configuration.DataLinkID)
                        {
                            case ADMADataLinkID.ADMAnet:
                                if (sample.FormatID == FormatID.ADMAnet)
                                {   //Forward sample to outputStartBlock
                                    dataPackageTypeFilterBlock.Post(sample);
                                }
                                break;
                            case ADMADataLinkID.AddOnBraking:
                                if (sample.FormatID == FormatID.AddOnBraking)
                                {   //Forward sample to outputStartBlock
                                    dataPackageTypeFilterBlock.Post(sample);
                                }
                                break;
                            case ADMADataLinkID.AddOnDelta:
                                if (sample.FormatID == FormatID.AddOnDelta && sample.FormatVersionUsed.CompareTo(Version.Parse("7.1.0.0")) < 0)
                                {   //Forward sample to outputStartBlock
                                    dataPackageTypeFilterBlock.Post(sample);
                                }
                                break;
                            case ADMADataLinkID.AddOnMultiDelta:
                                if (sample.FormatID == FormatID.AddOnDelta && sample.FormatVersionUsed.CompareTo(Version.Parse("7.1.0.0")) >= 0)
                                {   //Forward sample to outputStartBlock
                                    dataPackageTypeFilterBlock.Post(sample);
                                }
                                break;
                            case ADMADataLinkID.AddOnLatDev:
                                if (sample.FormatID == FormatID.AddOnLatDev)
                                {   //Forward sample to outputStartBlock
                                    dataPackageTypeFilterBlock.Post(sample);
                                }
                                break;
                            case ADMADataLinkID.TargetData:
                                if (sample.FormatID == FormatID.TargetData)
                                {   //Forward sample to outputStartBlock
                                    dataPackageTypeFilterBlock.Post(sample);
                                }
                                break;
                            case ADMADataLinkID.SRData:
                                if (sample.FormatID == FormatID.SRData)
                                {   //Forward sample to outputStartBlock
                                    dataPackageTypeFilterBlock.Post(sample);
                                }
                                break;
                        }
                        break;
                    }
                case MessageTypeID.GRnD:
                    {
                        switch(Configuration.DataLinkID)
                        {
                            // ADMADebug accepts GRnD samples of any format, while GBIN samples on
                            // this link match no case and are dropped.
                            case ADMADataLinkID.ADMADebug:
                                dataPackageTypeFilterBlock.Post(sample);
                                break;
                        }
                        break;
                    }
            }
        }
    }

    #region Link Setting
    /// <summary>
    /// Returns null when no settings are in use, when the link has no output settings or when the
    /// output is not sent over ethernet. ADMADebug reuses the ADMAnet output settings and is told
    /// apart only by the port shift below.
    /// </summary>
    private UdpDataLinkSetting ExtractUDPSettings()
    {
        UdpDataLinkSetting udpSetting = null;
        SelreBex.DeviceSettingsIO.ADMA.GenericDataOutputSettings outputSettings = null;
        if (Adma.SettingsInUse is null) return udpSetting; //No settings in use => No link available

        MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] Collect link settings {Configuration.DataLinkID}", MessageType.Debug);
        switch (Configuration.DataLinkID)
        {
            case ADMADataLinkID.ADMAnet:
                outputSettings = Adma.SettingsInUse.ADMAnetSettings;
                break;
            case ADMADataLinkID.AddOnLatDev:
                outputSettings = Adma.SettingsInUse.LatDevDataOutputSettings;
                break;
            case ADMADataLinkID.AddOnBraking:
                outputSettings = Adma.SettingsInUse.AddOnBrakingDataSettings;
                break;
            case ADMADataLinkID.AddOnDelta:
                outputSettings = Adma.SettingsInUse.DeltaDataSettings;
                break;
            case ADMADataLinkID.AddOnMultiDelta:
                outputSettings = Adma.SettingsInUse.MultiDeltaDataOutputSettings;
                break;
            case ADMADataLinkID.SRData:
                outputSettings = Adma.SettingsInUse.SteeringRobotDataSettings;
                break;
            case ADMADataLinkID.TargetData:
                outputSettings = Adma.SettingsInUse.DeltaDataTargetDataSettings;
                break;
            case ADMADataLinkID.ADMADebug:
                outputSettings = Adma.SettingsInUse.ADMAnetSettings;
                break;
        }
        if (outputSettings is null)
        {
            MessageLogger.Log($"{Adma.ID}", $"[{Adma.GetDeviceID()}] {Configuration.DataLinkID} settings is not found.", MessageType.Warning);
            return null;
        }
        // Passes only if every flag set in SendViaInterface is one of ETH1, ETH2 or ETH3.
        if (!(ADMAInterface.ETH1 | ADMAInterface.ETH2 | ADMAInterface.ETH3).HasFlag(outputSettings.SendViaInterface))
        {
            MessageLogger.Log($"{Adma.ID}", $"[{Adma.GetDeviceID()}] {Configuration.DataLinkID} not configured sending data via ethernet port.", MessageType.Warning);
            return null;
        }

        // The source port mirrors the destination port. The source IP and mask are filled in at
        // the end from the sending interface.
        udpSetting = new UdpDataLinkSetting()
        {
            Enabled = outputSettings.DataOutputEnabled,
            SourceSetting = new()
            {
                Port = outputSettings.DestinationPort,
            },
            DestinationSetting = new()
            {
                IP = outputSettings.DestinationIP,
                Port = outputSettings.DestinationPort,
                Mask = Adma.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(outputSettings.SendViaInterface).Mask,
            }
        };

        //Please check setting IP configuration by running Configurator application. Setting ALWAYS requieres IP definition of the broadcast interface
        if (outputSettings.StreamCount > 1)
        {
            // For multi-stream outputs, the first stream whose endpoint already has a UDP
            // receiving module replaces the setting built above. If no stream matches, the
            // single-stream setting stays.
            for (int i = 0; i < outputSettings.StreamCount; i++)
            {
                var ethSpec = new SelreBex.HWInterfaceTracing.GenericSpecification.ETHSpecification()
                {
                    IP = outputSettings.GetIPAddress(i),
                    Port = outputSettings.GetPort(i),
                    Mask = Adma.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(outputSettings.SendViaInterface).Mask
                };
                if (mainOps.DAQOperations.ReceivingModuleOperations.GetUDPReceivingModule(ethSpec) != null)
                { //Found a UDP broadcast interface
                    udpSetting = new()
                    {
                        Enabled = outputSettings.DataOutputEnabled,
                        SourceSetting = new()
                        {
                            Port = ethSpec.Port,
                        },
                        DestinationSetting = ethSpec
                    };
                    break;
                }

            }
        }
        // Applied after stream selection to both ports. Example: a destination port of 5000
        // becomes 5001.
        if (Configuration.DataLinkID == ADMADataLinkID.ADMADebug)
        {   //Debug => Port +1
            udpSetting.SourceSetting.Port++;
            udpSetting.DestinationSetting.Port++;
        }

        // Overwrites the source IP and mask from the sending interface, also for a stream-selected
        // setting that carried only a port.
        udpSetting.SourceSetting.IP = Adma.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(outputSettings.SendViaInterface).IP;
        udpSetting.SourceSetting.Mask = Adma.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(outputSettings.SendViaInterface).Mask;

        return udpSetting;
    }
    #endregion

    #region DataLink Implementation
    /// <summary>
    /// Pre-processing runs before BufferData, so any restart handling, including its buffering
    /// request, finishes before this sample reaches BufferData. A failed interpretation is logged
    /// only once, because the flag is set here and not cleared in this class.
    /// </summary>
    protected override void DataProcessing(ReceivedData receivedData)
    {
        ADMADataSample sample = DataInterpretation(receivedData);
        if (sample == null)
        {
            if (!dataInterpretationFailureFired)
            {
                MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] {Configuration.DataLinkID}: Not possible to interpretate DataSample.", MessageType.Error);
                dataInterpretationFailureFired = true;
            }
            return;
        }
        PreProcessDataSample(sample);
        List<ADMADataSample> bufferedSamples = BufferData(sample);

        ProcessDataFormatFilter(bufferedSamples);
    }

    /// <summary>
    /// Returns null and disabled settings unchanged. The start-of-chain message is logged only for
    /// an enabled link.
    /// </summary>
    protected override UdpDataLinkSetting GetUDPDataLinkSettings()
    {
        UdpDataLinkSetting udpSetting = ExtractUDPSettings();
        if (udpSetting == null) return udpSetting;
        MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] {Configuration.DataLinkID} enabled in ADMA: {udpSetting.Enabled}", MessageType.Debug);
        if (!udpSetting.Enabled) return udpSetting; //Link got disabled within ADMA configuration

        MessageLogger.Log($"{Adma.ID}", text: $"[{Adma.GetDeviceID()}] Start init input chain: \r\nLinkName: {Configuration.DataLinkID}", MessageType.Debug);
        return udpSetting;
    }
    #endregion

    #region Disposable Implementation
    /// <summary>
    /// disposedValue makes repeated calls do nothing. The event unsubscriptions, the link disposal
    /// and the base Dispose run only when disposing is true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                Adma.DeviceSettingsApplied -= Adma_DeviceSettingsApplied;
                mainOps.DAQOperations.RecorderOperations.InternalRecordCommandOccured -= RecorderOperations_InternalRecordCommandOccured;
                dataPackageTypeFilterBlockLink?.Dispose();
                dataPackageTypeFilterBlockLink = null;
                base.Dispose(disposing);
            }
            disposedValue = true;
        }
    }
    #endregion
}
