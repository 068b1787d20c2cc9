/*
 * Represents one ADMA device in the logger engine. The constructor builds one data link per
 * ADMADataLinkID value and then a fixed set of scheduled writers bound to those links, so the
 * links must exist before the writers. Settings travel from a source into SettingsInProgress:
 * device JSON or INI over the network, a local GSCI file or text, or settings built locally when
 * Präfix starts with acomPräfix. ApplySettings copies a valid result into SettingsInUse, moves
 * DefaultIP and recomputes the multi-delta channel compare values. ManuallyAppendProperties and
 * SetObjectProperties write and read the same property tree, so the node names built in one must
 * match the other.
 */
using System.Collections.Immutable;
using System.Net;

using SelreBex;
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DeviceSettingsIO;
using SelreBex.DeviceSettingsIO.ADMA;
using SelreBex.DeviceSettingsIO.ContentProvider;
using SelreBex.DeviceSettingsIO.ContentProvider.JSON;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Interfaces;
using SelreBex.SoftwareConfiguration.Items;

using LoggerEngine.DAQCore.DataWriting;
using LoggerEngine.DAQCore.DataWriting.ADMA;
using LoggerEngine.DAQCore.DataWriting.Message;
using LoggerEngine.DAQCore.Devices.ACOM.DataLink;
using LoggerEngine.DAQCore.Devices.GNSS;

namespace LoggerEngine.DAQCore.Devices.ADMA
{
    [SpecificObjectType("ADMA")]
    public class AdmaDevice : Device, IManuallyAppendProperties
    {

        #region STATIC MEMBERS
        /// <summary>
        /// Maps interlaced data link IDs to their channel-key sets, and only AddOnMultiDelta has an
        /// entry. Writer naming indexes this dictionary directly, so every interlaced link listed
        /// in StandardAsciiWriterDataLinkIDs needs an entry here.
        /// </summary>
        public static readonly ImmutableDictionary<ADMADataLinkID, InterlacedChannelKeys> ADMALinkKeys = ImmutableDictionary.CreateRange([
            KeyValuePair.Create<ADMADataLinkID, InterlacedChannelKeys>(ADMADataLinkID.AddOnMultiDelta, new AddOnDeltaChannelKeys())
            ]);

        /// <summary>
        /// Links that get standard ASCII writers. A Single-stream link gets one writer with channel
        /// key 0, and an Interlaced link gets one writer per key from ADMALinkKeys. GNSSRawData is
        /// not listed, which matches GetStandardASCIIWriter returning null for it.
        /// </summary>
        public static readonly ImmutableArray<ADMADataLinkID> StandardAsciiWriterDataLinkIDs = [
                        ADMADataLinkID.ADMAnet,
            ADMADataLinkID.AddOnLatDev,
            ADMADataLinkID.AddOnBraking,
            ADMADataLinkID.AddOnDelta,
            ADMADataLinkID.AddOnMultiDelta,
            ADMADataLinkID.SRData,
            ADMADataLinkID.TargetData,
            ADMADataLinkID.ADMADebug,
            ADMADataLinkID.ACOM,
            ];

        /// <summary>
        /// Static, so one sound module is shared by every AdmaDevice instance; its ADMA property
        /// names the device that currently has sound focus, and null means no module is present.
        /// </summary>
        public static AddOnBrakingSoundModuleBase? AddOnBrakingSoundModule { get; set; } = null;
        #endregion

        #region INTERFACE
        /// <summary>
        /// Reads true only when the shared module exists and points at this instance, and any
        /// exception from the module reads as false. Setting true takes focus even if another
        /// device holds it. Setting false releases focus only when this device holds it, so
        /// clearing the flag on one device never removes another device's focus.
        /// </summary>
        public bool AddOnBrakingSoundEnabled
        {
            get
            {
                try
                {
                    return (AddOnBrakingSoundModule?.ADMA == this);

                }
                catch
                {
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    AddOnBrakingSoundModule?.SetADMASoundFocus(this);
                }
                else if (AddOnBrakingSoundModule?.ADMA == this)
                {
                    AddOnBrakingSoundModule?.SetADMASoundFocus(null);
                }
            }
        }
        [GenericProperty("Default IP", GenericDataType.IP, false, false)]
        public IPAddress? DefaultIP { get; set; }
        public override bool SettingsApplied { get; protected set; }
        public override bool SettingsLoading { get; protected set; }
        /// <summary>
        /// Starts as an empty ADMASettings, so ApplySettings can read its ResultState before any
        /// load has run.
        /// </summary>
        public ADMASettings? SettingsInProgress { get; private set; } = new ADMASettings();
        /// <summary>
        /// Stays null until the first successful ApplySettings; GetDeviceID switches from IP to
        /// serial number once it is set.
        /// </summary>
        public ADMASettings? SettingsInUse { get; private set; }
        public ADMAReceivingStateDataProcessing GeneralReceivingState { get; }
        public ConfigExtractionDataProcessing ConfigDataProcessing { get; }
        public AddOnBrakingDataProcessing AddOnBraking { get; }
        public ADMAHWStateProcessing HWState { get; }

        /// <summary>
        /// Null for regular devices, and LoadSettingsOnlineAsync resets it to null. It is created
        /// on demand by LoadACOMSettings, ManuallyAppendProperties or SetObjectProperties when
        /// Präfix starts with acomPräfix.
        /// </summary>
        internal ACOMInterfaceSettings? acomInterface;
        internal readonly string acomPräfix = "SelreBexACOM";
        private readonly ADMASettingsFactory _settingsFactory = new();
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Links are created before the writers because InitStandardWriters looks each link up with
        /// a non-null assertion to read its stream type.
        /// </summary>
        internal AdmaDevice(MainOperations mainOperations, IPAddress? defaultIP) : base(mainOperations)
        {
            DeviceType = SelreBex.DeviceType.ADMA;
            DefaultIP = defaultIP;


            InitADMALinks();

            GeneralReceivingState = new ADMAReceivingStateDataProcessing(mainOperations, this);
            ConfigDataProcessing = new ConfigExtractionDataProcessing(daqOperations, this);
            AddOnBraking = new AddOnBrakingDataProcessing(mainOperations, this);
            HWState = new ADMAHWStateProcessing(this);


            InitStandardWriters();
        }
        #endregion

        #region INTERFACE Methods
        /// <summary>
        /// Returns at once while another load is running, with no queueing. ACOM-prefixed devices
        /// get locally built settings instead of a network read. In the other cases
        /// OnSettingsLoaded is raised once per call, even after a parsing error, a timeout or an
        /// exception. ApplySettings later accepts only a Valid ResultState, so a failed load leaves
        /// SettingsInUse untouched.
        /// </summary>
        public async Task LoadSettingsOnlineAsync(ADMASettingGroups settingGroups = ADMASettingGroups.AllSettings, SettingsFormat settingSource = SettingsFormat.JSON, CancellationToken token = default)
        {

            if (SettingsLoading)
            {
                return;
            }

            if (Präfix.StartsWith(acomPräfix))
            {
                LoadACOMSettings();
                return;
            }
            // Clearing the interface keeps ACOM settings out of the saved properties of a regular
            // device.
            acomInterface = null;
            try
            {
                MessageLogger.Log($"{ID}", $"Start Loading ADMA settings IP: {DefaultIP}", MessageType.Debug);
                SettingsApplied = false;
                SettingsLoading = true;
                switch (settingSource)
                {
                    case SettingsFormat.JSON:

                        SettingsInProgress = await _settingsFactory.LoadSettingsFromJSONAsync(DefaultIP, token, settingGroups);
                        switch (SettingsInProgress.ResultState)
                        {
                            case ContentState.Valid:
                                break;
                            case ContentState.ParsingError:
                                MessageLogger.Log($"{ID}", $"Parsing error ADMA settings IP: {DefaultIP}", MessageType.Warning);
                                break;
                            case ContentState.Timeout:
                                MessageLogger.Log($"{ID}", $"Timeout loading ADMA settings IP: {DefaultIP}", MessageType.Warning);
                                // A timeout additionally raises the timeout event before the
                                // common OnSettingsLoaded call below.
                                OnSettingsLoadingTimeout();
                                break;
                        }
                        break;
                    case SettingsFormat.INI:
                        // IsMeasuringAsync reports true whenever the device cannot be queried, so
                        // INI is read only after the device has answered that it is not in state
                        // 1. Every other case falls back to the JSON load.
                        if (!await IsMeasuringAsync())
                        {

                            SettingsInProgress = await _settingsFactory.LoadSettingsFromINIAsync(DefaultIP);
                        }
                        else
                        {

                            SettingsInProgress = await _settingsFactory.LoadSettingsFromJSONAsync(DefaultIP, token, settingGroups);
                            switch (SettingsInProgress.ResultState)
                            {
                                case ContentState.Valid:
                                    break;
                                case ContentState.ParsingError:
                                    MessageLogger.Log($"{ID}", $"Parsing error ADMA settings IP: {DefaultIP}", MessageType.Warning);
                                    break;
                                case ContentState.Timeout:
                                    MessageLogger.Log($"{ID}", $"Timeout loading ADMA settings IP: {DefaultIP}", MessageType.Warning);
                                    OnSettingsLoadingTimeout();
                                    break;
                            }
                        }
                        break;

                }

                SettingsLoading = false;
                OnSettingsLoaded();
            }
            catch (Exception e)
            {
                // Any exception replaces the partial result with a fresh ADMASettings, so
                // listeners of OnSettingsLoaded never see a half-loaded object.
                MessageLogger.Log($"{ID}", $"Error loading ADMA settings: {DefaultIP}\r\nException:{e.Message}\r\nStackTRace:{e.StackTrace}", MessageType.Error);
                SettingsLoading = false;
                SettingsInProgress = new ADMASettings();
                OnSettingsLoaded();
            }
        }

        /// <summary>
        /// Loads settings from a local GSCI/INI file. If the file does not exist, the loading flag
        /// is reset and FileNotFoundException is thrown without raising OnSettingsLoaded, and
        /// SettingsApplied stays false.
        /// </summary>
        public void SetSettingInProgressByGSCIFile(string path)
        {

            SettingsApplied = false;
            SettingsLoading = true;

            if (File.Exists(path))
            {
                SettingsInProgress = _settingsFactory.LoadSettingsFromINIFile(path);
            }
            else
            {
                SettingsLoading = false;
                throw new FileNotFoundException();
            }
            SettingsLoading = false;
            OnSettingsLoaded();
        }
        /// <summary>
        /// Same flow as the file variant, but the settings text is passed in directly, so no
        /// existence check is needed.
        /// </summary>
        public void SetSettingInProgressByGSCIContent(string content)
        {

            SettingsApplied = false;
            SettingsLoading = true;

            SettingsInProgress = _settingsFactory.LoadSettingsFromINIContent(content);
            SettingsLoading = false;
            OnSettingsLoaded();
        }

        /// <summary>
        /// Only a Valid result is promoted to SettingsInUse. DefaultIP then takes the ETH1 address
        /// from the new settings, so later online loads and IsMeasuringAsync contact that address.
        /// Multi-delta compare values are recomputed before SettingsApplied is set and the event
        /// fires.
        /// </summary>
        public override void ApplySettings()
        {
            if (SettingsInProgress.ResultState == ContentState.Valid)
            {
                SettingsInUse = SettingsInProgress;
                DefaultIP = SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(ADMAInterface.ETH1).IP;
                ApplyAddOnDeltaMultiData();
                SettingsApplied = true;
                OnDeviceSettingsApplied();
            }
            else
            {
                SettingsApplied = false;
            }
        }

        /// <summary>
        /// Matching depends on the requested ID: GNSSRawData matches any GnssDataLink, ACOM matches
        /// any AcomDataLink, and other IDs match an AdmaDataLink whose configuration carries that
        /// ID. The first match in dataLinks order is returned, or null if nothing matches.
        /// </summary>
        public DataLinkBase? GetDataLink(ADMADataLinkID dataLinkID)
        {
            foreach (DataLinkBase dataLink in dataLinks)
            {
                if (dataLinkID == ADMADataLinkID.GNSSRawData)
                {
                    if (dataLink is not GnssDataLink)
                    {
                        continue;
                    }
                }
                else if (dataLinkID == ADMADataLinkID.ACOM)
                {
                    if (dataLink is not AcomDataLink)
                    {
                        continue;
                    }
                }
                else if (dataLink is AdmaDataLink admaLink)
                {
                    if (admaLink.Configuration.DataLinkID != dataLinkID)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }
                return dataLink;
            }
            return null;
        }
        /// <summary>
        /// For a Single-stream link the channelKey argument is ignored and the first writer for the
        /// link is returned. For an Interlaced link both link ID and channel key must match, so the
        /// key has to come from ADMALinkKeys. The requested link must exist, because its stream
        /// type is read with a non-null assertion.
        /// </summary>
        public AdmaScheduledAsciiWriter? GetStandardASCIIWriter(ADMADataLinkID datalinkID, uint channelKey = 0)
        {
            if (datalinkID == ADMADataLinkID.GNSSRawData)
            {
                return null;
            }
            foreach (ScheduledWriterBase writer in standardWriters)
            {
                if (writer is AdmaScheduledAsciiWriter admaWriter)
                {
                    if (GetDataLink(datalinkID)!.Configuration.DataLinkStreamType == DataLinkStreamType.Single)
                    {
                        if (admaWriter.ADMADataLinkID != datalinkID)
                        {
                            continue;
                        }
                    }
                    else if (admaWriter.ADMADataLinkID != datalinkID || admaWriter.ChannelKey != channelKey)
                    {
                        continue;
                    }
                    return admaWriter;
                }

            }
            return null;
        }
        /// <summary>
        /// InitStandardWriters adds exactly one writer of this type, so the first match is the only
        /// one; the other single-writer getters below work the same way.
        /// </summary>
        public AdmaScheduledBinWriter? GetAdmaBinWriter()
        {
            foreach (ScheduledWriterBase writer in standardWriters)
            {
                if (writer is AdmaScheduledBinWriter returnWriter)
                {
                    return returnWriter;
                }
            }
            return null;
        }
        public AdmaScheduledGnssBinWriter? GetGnssBinWriter()
        {
            foreach (ScheduledWriterBase writer in standardWriters)
            {
                if (writer is AdmaScheduledGnssBinWriter returnWriter)
                {
                    return returnWriter;
                }
            }
            return null;
        }
        public AdmaScheduledBrakingTableWriter? GetBrakingTableWriter()
        {
            foreach (ScheduledWriterBase writer in standardWriters)
            {
                if (writer is AdmaScheduledBrakingTableWriter returnWriter)
                {
                    return returnWriter;
                }
            }
            return null;
        }
        public AdmaScheduledConfigWriter? GetConfigWriter()
        {
            foreach (ScheduledWriterBase writer in standardWriters)
            {
                if (writer is AdmaScheduledConfigWriter returnWriter)
                {
                    return returnWriter;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes DefaultIP, ID and Präfix, then the ACOM interface block when present, then a list
        /// of writer nodes. SetObjectProperties looks up these same names, so any change to a name
        /// or node shape here must be mirrored there.
        /// </summary>
        public void ManuallyAppendProperties(Node root)
        {
            root.Add(new GenericProperty<IPAddress?>(this.GetPropertyName(nameof(DefaultIP)), DefaultIP, false, false));
            root.Add(new GenericProperty<int>(this.GetPropertyName(nameof(ID)), ID, false, false));
            root.Add(new GenericProperty<string>(this.GetPropertyName(nameof(Präfix)), Präfix, false, false));
            // An ACOM-prefixed device that has never loaded settings still gets an interface,
            // seeded with DefaultIP as source address, so it appears in the saved configuration.
            if (Präfix.StartsWith(acomPräfix) && acomInterface == null)
            {
                acomInterface = new ACOMInterfaceSettings()
                {
                    SourceIP = DefaultIP,
                };
            }

            if (acomInterface != null)
            {
                ObjectProperty acomProperty = new(acomInterface.GetSpecificObjectTypeValue(), false, false);
                RootNodeConverter.AppendNodeContent(acomProperty, acomInterface);
                root.Add(acomProperty);
            }

            // ACOM and ADMADebug ASCII writers are hidden by default. ADMADebug is always left
            // out, so its enabled flag and channel list are never persisted. The ACOM writer is
            // shown only for ACOM-prefixed devices or when the applied ADMAnet format ID equals
            // the one LoadACOMSettings writes.
            List<ADMADataLinkID> excludedWriter = [ADMADataLinkID.ACOM, ADMADataLinkID.ADMADebug];

            if (Präfix.StartsWith(acomPräfix) || SettingsInUse?.ADMAnetSettings.FormatID == (FormatID)0x10005000)
            {
                excludedWriter.Remove(ADMADataLinkID.ACOM);
            }



            ListProperty standWriter = new(this.GetPropertyName(nameof(standardWriters)), false, false);
            foreach (ScheduledWriterBase writer in standardWriters)
            {
                ObjectProperty? property = null;
                // Binary, GNSS binary and braking-table writers are stored under their object type
                // name with only their Enabled flag. The program-message and config writers
                // produce no node at all.
                if (writer is AdmaScheduledBinWriter or AdmaScheduledGnssBinWriter or AdmaScheduledBrakingTableWriter)
                {
                    property = new ObjectProperty(writer.GetSpecificObjectTypeValue(), false, false);
                    property.Add(new GenericProperty<bool>(writer.GetPropertyName(nameof(writer.Enabled)), writer.Enabled, false, false));
                }
                else if (writer is AdmaScheduledAsciiWriter admaAsciiWriter)
                {
                    if (excludedWriter.Contains(admaAsciiWriter.ADMADataLinkID))
                    {
                        continue;
                    }

                    // Built as "<link name> Recorder", with the channel name appended for
                    // interlaced links. SetObjectProperties rebuilds the same string to find the
                    // node, so changing the format makes previously saved writer settings
                    // unreadable.
                    string name = LoggerEngineToolBox.DataLinkIDToString(admaAsciiWriter.ADMADataLinkID) + " Recorder";
                    if (admaAsciiWriter.DataLink.Configuration.DataLinkStreamType == DataLinkStreamType.Interlaced)
                    {
                        name += $" {ADMALinkKeys[admaAsciiWriter.ADMADataLinkID].GetChannelName(admaAsciiWriter.ChannelKey)}";
                    }
                    property = new ObjectProperty(name, false, false);
                    property.Add(new GenericProperty<bool>(admaAsciiWriter.GetPropertyName(nameof(admaAsciiWriter.Enabled)), admaAsciiWriter.Enabled, false, false));
                    // Channel IDs are joined with ';'; for example, IDs 1, 5 and 7 are stored as
                    // "1;5;7".
                    property.Add(new GenericProperty<string>("Channel IDs", string.Join(';', admaAsciiWriter.GetChannelIDsToWrite()), false, false));
                }

                if (property != null)
                {
                    standWriter.Add(property);
                }

            }
            root.Add(standWriter);
        }

        /// <summary>
        /// Builds a new JSON provider for DefaultIP on each call. The firmware version is read
        /// first because the JSON path of the system state depends on it. Any invalid response
        /// counts as measuring, which is the cautious answer. A state value of 1 means measuring,
        /// and every other value means not measuring.
        /// </summary>
        public async Task<bool> IsMeasuringAsync()
        {
            JSONProvider provider = new();
            provider.Init(DefaultIP);
            ContentItem<Version?> firmware = await provider.GetVersionAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_FWNo));

            if (firmware.ResultState != ContentState.Valid)
            {
                return true;
            }

            ContentItem<uint> state = await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemState, firmware.Item));
            if (state.ResultState != ContentState.Valid)
            {
                return true;
            }
            return state.Item == 0x1;
        }

        public override void SetObjectProperties(ObjectProperty objectProperty, Version? configVersion)
        {
            DefaultIP = objectProperty.GetPropertyValueIPAddress(this.GetPropertyName(nameof(DefaultIP)));
            if (configVersion.CompareTo(new Version("1.0.2.0")) < 0)
            {
                return;
            }
            if (objectProperty.GetSubProperty(this.GetPropertyName(nameof(ID))) is GenericProperty<int> idProp)
            {
                SetID(idProp.Value);
            }
            if (objectProperty.GetSubProperty(this.GetPropertyName(nameof(Präfix))) is GenericProperty<string> präfixProp)
            {
                Präfix = präfixProp.Value;
            }
            if (configVersion.CompareTo(new Version("1.0.3.0")) < 0)
            {
                return;
            }
            if (objectProperty.GetSubProperty(this.GetPropertyName(nameof(standardWriters))) is ListProperty swProp)
            {
                foreach (ScheduledWriterBase writer in standardWriters)
                {
                    // These writer kinds store only Enabled, matching what
                    // ManuallyAppendProperties writes for them.
                    if (writer is AdmaScheduledBinWriter or AdmaScheduledGnssBinWriter or AdmaScheduledBrakingTableWriter)
                    {
                        if (swProp.GetSubProperty(writer.GetSpecificObjectTypeValue()) is not ObjectProperty namedProp)
                        {
                            continue;
                        }
                        if (namedProp.GetSubProperty(writer.GetPropertyName(nameof(writer.Enabled))) is not GenericProperty<bool> enabledProp)
                        {
                            continue;
                        }

                        writer.Enabled = enabledProp.Value;
                        continue;
                    }
                    if (writer is not AdmaScheduledAsciiWriter admaAsciiWriter)
                    {
                        continue;
                    }

                    string name = LoggerEngineToolBox.DataLinkIDToString(admaAsciiWriter.ADMADataLinkID) + " Recorder";
                    if (admaAsciiWriter.DataLink.Configuration.DataLinkStreamType == DataLinkStreamType.Interlaced)
                    {
                        name += $" {ADMALinkKeys[admaAsciiWriter.ADMADataLinkID].GetChannelName(admaAsciiWriter.ChannelKey)}";
                    }
                    if (swProp.GetSubProperty(name) is not ObjectProperty namedProp1)
                    {
                        continue;
                    }
                    if (namedProp1.GetSubProperty(writer.GetPropertyName(nameof(writer.Enabled))) is GenericProperty<bool> enabledProp1)
                    {
                        writer.Enabled = enabledProp1.Value;
                    }

                    // An empty or missing channel string keeps the writer's current channel list.
                    if (namedProp1.GetSubProperty("Channel IDs") is GenericProperty<string> chanProp && !(string.IsNullOrEmpty(chanProp.Value)))
                    {
                        // Entries that do not parse become 0; for example, "3;x;5" yields 3, 0, 5.
                        List<uint> channels = [.. chanProp.Value.Split(';').Select(x => uint.TryParse(x, out uint channelID) ? channelID : 0)];
                        admaAsciiWriter.SetChannelIDstoWrite(channels);
                    }
                }
            }

            // ACOM settings are read only for ACOM-prefixed devices. DefaultIP is replaced by the
            // stored source IP only when the ACOM node exists.
            if (Präfix.StartsWith(acomPräfix))
            {
                if (acomInterface == null)
                {
                    acomInterface = new ACOMInterfaceSettings();
                }
                if (objectProperty.GetSubProperty(acomInterface.GetSpecificObjectTypeValue()) is ObjectProperty namedProp)
                {
                    if (namedProp.GetSubProperty(acomInterface.GetPropertyName(nameof(acomInterface.SourceIP))) is GenericProperty<IPAddress?> sourceIpProp)
                    {
                        acomInterface.SourceIP = sourceIpProp.Value;
                    }
                    if (namedProp.GetSubProperty(acomInterface.GetPropertyName(nameof(acomInterface.SourcePort))) is GenericProperty<int> sourcePortProp)
                    {
                        acomInterface.SourcePort = sourcePortProp.Value;
                    }
                    if (namedProp.GetSubProperty(acomInterface.GetPropertyName(nameof(acomInterface.DestinationIP))) is GenericProperty<IPAddress?> destinationIpProp)
                    {
                        acomInterface.DestinationIP = destinationIpProp.Value;
                    }
                    if (namedProp.GetSubProperty(acomInterface.GetPropertyName(nameof(acomInterface.Subnet))) is GenericProperty<IPAddress?> subnetIpProp)
                    {
                        acomInterface.Subnet = subnetIpProp.Value;
                    }
                    if (namedProp.GetSubProperty(acomInterface.GetPropertyName(nameof(acomInterface.DestinationPort))) is GenericProperty<int> destinationPortProp)
                    {
                        acomInterface.DestinationPort = destinationPortProp.Value;
                    }
                    DefaultIP = acomInterface.SourceIP;
                }
            }

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Creates one link for every enum value, GNSSRawData and ACOM included, and the factory
        /// picks the link type. Enum order becomes list order, which decides which link GetDataLink
        /// returns first.
        /// </summary>
        private void InitADMALinks()
        {
            foreach (ADMADataLinkID linkID in Enum.GetValues<ADMADataLinkID>())
            {
                DataLinkBase dataLink = AdmaDataLinkFactory.GetDataLink(linkID, this, mainOperations);
                dataLinks.Add(dataLink);
            }
        }
        /// <summary>
        /// Insertion order here also sets the order of writer nodes in ManuallyAppendProperties.
        /// </summary>
        private void InitStandardWriters()
        {

            standardWriters.Add(new ProgramMessageScheduledWriter(mainOperations, this));
            standardWriters.Add(new AdmaScheduledBinWriter(mainOperations, this));
            standardWriters.Add(new AdmaScheduledConfigWriter(mainOperations, this));
            standardWriters.Add(new AdmaScheduledBrakingTableWriter(mainOperations, this));
            standardWriters.Add(new AdmaScheduledGnssBinWriter(mainOperations, this));
            foreach (ADMADataLinkID linkID in StandardAsciiWriterDataLinkIDs)
            {
                switch (GetDataLink(linkID)!.Configuration.DataLinkStreamType)
                {
                    case DataLinkStreamType.Single:
                        standardWriters.Add(new AdmaScheduledAsciiWriter(mainOperations, this, linkID, 0));
                        break;
                    case DataLinkStreamType.Interlaced:
                        // An interlaced link without an ADMALinkKeys entry silently gets no ASCII
                        // writer.
                        if (ADMALinkKeys.TryGetValue(linkID, out InterlacedChannelKeys? keys))
                        {
                            foreach (uint channelKey in keys.GetChannelKeys())
                            {
                                standardWriters.Add(new AdmaScheduledAsciiWriter(mainOperations, this, linkID, channelKey));
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Sets each multi-delta channel's compare value from the source serial number in
        /// SettingsInUse. Firmware below 35.1 zeroes every channel. From 35.1 serials are read, and
        /// an enabled flag comes from Status only from 35.2; before that every channel counts as
        /// disabled. Does nothing if the multi-delta link is missing or is not an AdmaDataLink.
        /// </summary>
        private void ApplyAddOnDeltaMultiData()
        {
            if (GetDataLink(ADMADataLinkID.AddOnMultiDelta) is not AdmaDataLink dataLink)
            {
                return;
            }

            // Runs only after ApplySettings has set SettingsInUse, and assumes the applied
            // settings carry a firmware version.
            if (SettingsInUse!.SystemInformation.FWVersion!.CompareTo(new Version(35, 1, 0, 0)) >= 0)
            {
                Dictionary<uint, uint> serialNumbers = [];
                Dictionary<uint, bool> isEnabled = [];

                foreach (uint channelKey in dataLink.Configuration.ChannelKeys.GetChannelKeys())
                {
                    serialNumbers.Add(channelKey, SettingsInUse.MultiDeltaDataOutputSettings.GetSourceTargetSettings(channelKey).SourceSerialNumber);
                    if (SettingsInUse.SystemInformation.FWVersion.CompareTo(new Version(35, 2, 0, 0)) >= 0)
                    {
                        isEnabled.Add(channelKey, SettingsInUse.MultiDeltaDataOutputSettings.GetSourceTargetSettings(channelKey).Status != 0);
                    }
                    else
                    {
                        isEnabled.Add(channelKey, false);
                    }
                }

                // Keys are walked in reverse, and the count is recomputed after each zeroing, so
                // among duplicates the earliest key keeps its serial. For example, keys A, B, C
                // with serials 100, 100, 200 and all disabled: C is unique and kept, B is a
                // duplicate and zeroed, then A is unique and kept, giving 100, 0, 200. An enabled
                // channel is never zeroed.
                List<uint> channelKeys = dataLink.Configuration.ChannelKeys.GetChannelKeys();
                channelKeys.Reverse();
                foreach (uint channelKey in channelKeys)
                {
                    if (serialNumbers.ContainsKey(channelKey) &&
                        isEnabled.ContainsKey(channelKey) &&
                        serialNumbers[channelKey] != 0 &&
                        !isEnabled[channelKey] &&
                        serialNumbers.Values.Count(n => n == serialNumbers[channelKey]) > 1)
                    {
                        serialNumbers[channelKey] = 0;
                    }
                }


                // A key with no entry in the dictionary falls back to compare value 0.
                foreach (uint channelKey in dataLink.Configuration.ChannelKeys.GetChannelKeys())
                {
                    if (serialNumbers.TryGetValue(channelKey, out uint serial))
                    {
                        dataLink.Configuration.SetChannelCompareValue(channelKey, serial);
                    }
                    else
                    {
                        dataLink.Configuration.SetChannelCompareValue(channelKey, 0);
                    }
                }
            }
            else
            {
                foreach (uint channelKey in dataLink.Configuration.ChannelKeys.GetChannelKeys())
                {
                    dataLink.Configuration.SetChannelCompareValue(channelKey, 0);
                }

            }
        }

        /// <summary>
        /// Builds settings locally from acomInterface, with no network access. On first use the new
        /// interface is saved to the project or application configuration, depending on the running
        /// application. The result enables ADMAnet output to the ACOM destination, uses ETH1 with
        /// the source IP and mask, and copies Präfix and ID into alias and serial number.
        /// ResultState is set to Valid so ApplySettings accepts it and moves DefaultIP to the
        /// source IP.
        /// </summary>
        private void LoadACOMSettings()
        {
            if (acomInterface == null)
            {
                acomInterface = new ACOMInterfaceSettings()
                {
                    SourceIP = DefaultIP,
                };
                if (mainOperations.Enviroment.Application == ApplicationType.ADMADataLogger)
                {
                    mainOperations.ProjectConfiguration.Save(true, false);
                }
                else if (mainOperations.Enviroment.Application == ApplicationType.EthernetLogger ||
                         mainOperations.Enviroment.Application == ApplicationType.ADMADataLoggerCLI)
                {
                    mainOperations.ApplicationConfiguration.SaveOperations.Save(true, false);
                }
            }
            SettingsApplied = false;
            SettingsLoading = true;

            SettingsInProgress = new ADMASettings();
            SettingsInProgress.ADMAnetSettings.DataOutputEnabled = true;
            // The same format ID is checked in ManuallyAppendProperties to decide whether the ACOM
            // writer is shown.
            SettingsInProgress.ADMAnetSettings.FormatID = (FormatID)0x10005000;
            SettingsInProgress.ADMAnetSettings.SetIPAddress(acomInterface.DestinationIP);
            SettingsInProgress.ADMAnetSettings.SetPort(acomInterface.DestinationPort);
            SettingsInProgress.ADMAnetSettings.SendViaInterface = ADMAInterface.ETH1;


            SettingsInProgress.SystemInformation.Alias = Präfix;
            SettingsInProgress.SystemInformation.SerialNumber = (uint)ID;

            var udp1setting = SettingsInProgress.EthernetSettings.GetEthernetInterfaceSetting(ADMAInterface.ETH1);
            udp1setting.IP = acomInterface.SourceIP;
            udp1setting.Mask = acomInterface.Subnet;

            SettingsInProgress.ResultState = ContentState.Valid;

            SettingsLoading = false;
            OnSettingsLoaded();
        }
        #endregion

        #region Overwrites
        /// <summary>
        /// Prefers the serial number from applied settings, then falls back to the IP, then to an
        /// empty string when neither is known.
        /// </summary>
        internal override string GetDeviceID()
        {
            if (SettingsInUse != null)
            {
                return "SN: " + SettingsInUse.SystemInformation.SerialNumber.AdmaSNToString();
            }
            else if (DefaultIP != null)
            {
                return $"IP: {DefaultIP}";
            }

            return string.Empty;
        }
        #endregion

        #region IDisposable
        private bool disposedValue;
        /// <summary>
        /// The disposedValue guard makes repeated calls harmless. Sound focus is released only if
        /// this device holds it. Writers are disposed and the list cleared before the processing
        /// objects and the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (AddOnBrakingSoundModule?.ADMA == this)
                    {
                        AddOnBrakingSoundModule.SetADMASoundFocus(null);
                    }

                    foreach (ScheduledWriterBase item in standardWriters) { item.Dispose(); }
                    standardWriters.Clear();



                    GeneralReceivingState.Dispose();
                    ConfigDataProcessing.Dispose();
                    AddOnBraking?.Dispose();
                    HWState.Dispose();
                    base.Dispose(disposing);
                }

                disposedValue = true;
            }
        }
        #endregion

    }
}
