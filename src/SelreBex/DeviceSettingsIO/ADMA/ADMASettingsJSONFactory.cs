/*
 * Reads an ADMA device's settings out of a JSONProvider into one ADMASettings object, one setting
 * group at a time. The entry method always reads system information first, because the firmware
 * version found there is passed to every JSON path lookup and picks between firmware-specific
 * branches. Each group extractor reads its values in a fixed order through AnalyseResult, which
 * decides per value whether to keep it or fall back to a default, and whether to go on. The
 * extractor copies the latest read's state into its object's ResultState and returns early when
 * told to stop. The entry method then copies each group's ResultState up and decides, through
 * CheckAbortExtraction and the cancellation token, whether later groups are read at all.
 */
using SelreBex.DeviceSettingsIO.ADMA.ADMASettingObjects;
using SelreBex.DeviceSettingsIO.ContentProvider;
using SelreBex.DeviceSettingsIO.ContentProvider.JSON;
using SelreBex.DeviceSettingsIO.GenericSettingObjects;
using SelreBex.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace SelreBex.DeviceSettingsIO.ADMA
{
    /// <summary>
    /// Holds no fields. Every extraction method builds its result objects only from the provider,
    /// the firmware version and the token it is given. Failures come back as ResultState values on
    /// partly filled objects rather than as nulls, so callers must check ResultState before
    /// trusting any field.
    /// </summary>
    public class ADMASettingsJSONFactory
    {
        #region Methods

        #region ExtractSettingsFromJSONAsync
        /// <summary>
        /// Extracts all settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public async Task<ADMASettings> ExtractSettingsFromJSONAsync(JSONProvider provider, CancellationToken token, ADMASettingGroups requestedSettingGroups = ADMASettingGroups.AllSettings)
        {
            // The top-level ResultState is overwritten after each group is read. When the method
            // returns normally, it therefore holds the state of the last group read, not the worst
            // state seen. For example, a group that returned NotExisting is followed by a Valid
            // group and leaves no trace at the top level.
            ADMASettings settings = new ADMASettings();

            // The SystemInformation bit is OR-ed in unconditionally, so the following if always
            // holds and system information is read whatever the caller asked for. This matters
            // because the firmware version it produces is needed for every path lookup and version
            // branch below. Without this line, settings.SystemInformation could stay unread and
            // the FWVersion check would work on an unfilled object.
            requestedSettingGroups |= ADMASettingGroups.SystemInformation;

            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.SystemInformation))
            {
                MessageLogger.Log(String.Empty, "Start Loading System Information settings", MessageType.Debug);
                settings.SystemInformation = await ExtractADMASystemInformationAsync(provider, token);
                // The parent's state reflects only the device-level reads. GNSS receiver reads
                // record their state in GNSSInformation.ResultState instead, which is why a second
                // abort check on that sub-object follows.
                settings.ResultState = settings.SystemInformation.ResultState;
                if (CheckAbortExtraction(settings.ResultState))
                    return settings;

                // Checks the GNSS receiver part on its own. A timeout, parsing error or
                // cancellation while reading receiver details stops the whole extraction, even
                // when every device-level value was read.
                settings.ResultState = settings.SystemInformation.GNSSInformation.ResultState;
                if (CheckAbortExtraction(settings.ResultState))
                    return settings;
            }

            // The same cancellation check sits between every pair of groups. A token that fires
            // while a group is being read stops the loading before the next group starts, and
            // marks the top-level state Canceld whatever that group itself reported.
            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // A firmware version equal to new Version(), that is 0.0, is treated as unreadable.
            // Every later lookup passes this version to GetJSONPath, so continuing with it would
            // resolve paths for a firmware that does not exist.
            if (settings.SystemInformation.FWVersion == new Version())
            {
                settings.ResultState = ContentState.ParsingError;
                return settings;
            }

            Version fwVersion = settings.SystemInformation.FWVersion;

            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.ADMAnet))
            {
                MessageLogger.Log(String.Empty, "Start Loading ADMAnet settings", MessageType.Debug);
                // The ADMAnet group is read before the Ethernet groups. It reads ETH1's
                // data-out-enabled tag as its own enabled flag, so both groups report that same
                // key.
                settings.ADMAnetSettings = await ExtractADMANetDataOutputSettings(provider, fwVersion, token);
                settings.ResultState = settings.ADMAnetSettings.ResultState;
                if (CheckAbortExtraction(settings.ResultState))
                    return settings;
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.AllCAN))
            {
                MessageLogger.Log(String.Empty, "Loading CAN settings not implemented", MessageType.Error);
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Extract Eth1/2 Setting
            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.AllEthernet))
            {
                MessageLogger.Log(String.Empty, "Start Loading Ethernet settings", MessageType.Debug);
                // The full requested set is passed down, not just the Ethernet bits. This lets the
                // extractor skip individual interfaces, so asking only for ETH2 reads ETH2 alone.
                settings.EthernetSettings = await ExtractEthernetModulSettings(provider, fwVersion, token, requestedSettingGroups);
                settings.ResultState = settings.EthernetSettings.ResultState;

                if (CheckAbortExtraction(settings.ResultState))
                    return settings;
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Extract System Behaviour Settings
            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.SystemBehaviour))
            {
                MessageLogger.Log(String.Empty, "Start Loading System Behaviour settings", MessageType.Debug);
                // System behaviour values are read in one chain. Any abort state from the chain
                // ends the whole extraction here, just like the other groups.
                settings.SystemBehaviour = await ExtractADMASystemBehaviour(provider, fwVersion, token);
                settings.ResultState = settings.SystemBehaviour.ResultState;

                if (CheckAbortExtraction(settings.ResultState))
                    return settings;
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Extract Delta Data Settings
            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.DeltaData))
            {
                MessageLogger.Log(String.Empty, "Start Loading Delta Data settings", MessageType.Debug);

                if (fwVersion.CompareTo(new Version("35.1.0.17")) >= 0)
                {
                    settings.DeltaDataSettings = await ExtractDeltaDataOutputSettingsFW35(provider, fwVersion, token);
                    settings.ResultState = settings.DeltaDataSettings.ResultState;
                    if (CheckAbortExtraction(settings.ResultState))
                        return settings;

                    // The multi-target Delta Data settings are read only on the newer firmware,
                    // and only when the single-output settings did not abort. They are stored
                    // separately from DeltaDataSettings.
                    settings.MultiDeltaDataOutputSettings = await ExtractMultiDeltaDataOutputSettings(provider, fwVersion, token);
                    settings.ResultState = settings.MultiDeltaDataOutputSettings.ResultState;
                    if (CheckAbortExtraction(settings.ResultState))
                        return settings;
                }
                else
                {
                    // Older firmware stores its single source/target entry inline in the Delta
                    // Data output block. There is nothing multi-target to read, so
                    // MultiDeltaDataOutputSettings is left untouched.
                    settings.DeltaDataSettings = await ExtractDeltaDataOutputSettingsFW30(provider, fwVersion, token);
                    settings.ResultState = settings.DeltaDataSettings.ResultState;
                    if (CheckAbortExtraction(settings.ResultState))
                        return settings;
                }

            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Extract Delta Data Target Settings
            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.DeltaDataTarget))
            {
                MessageLogger.Log(String.Empty, "Start Loading Target Data settings", MessageType.Debug);
                // Target output settings are read independently of the Delta Data branch above.
                // They use the same firmware version for their paths.
                settings.DeltaDataTargetDataSettings = await ExtractDeltaDataTargetOutputSettings(provider, fwVersion, token);
                settings.ResultState = settings.DeltaDataTargetDataSettings.ResultState;
                if (CheckAbortExtraction(settings.ResultState))
                    return settings;
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Extract GNSS Raw Data Settings
            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.GNSSRawData))
            {
                MessageLogger.Log(String.Empty, "Start Loading GNSS Raw Data settings", MessageType.Debug);
                settings.GNSSRawDataSettings = await ExtractGNSSRawDataOutputSettings(provider, fwVersion, token);
                settings.ResultState = settings.GNSSRawDataSettings.ResultState;

                // Unlike the other groups, only Timeout and Canceld stop here. A ParsingError from
                // the GNSS raw data reads is recorded in the top-level ResultState, but extraction
                // goes on to later groups, which then overwrite that state with their own.
                if (settings.GNSSRawDataSettings.ResultState == ContentState.Timeout || settings.GNSSRawDataSettings.ResultState == ContentState.Canceld)
                    return settings;
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Extract Steering Robot Settings
            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.SteeringRobotData))
            {
                // SystemInformation.ResultState ends up holding the state of the last device-level
                // read, which is the serial number when every read went through. So this gate
                // passes only when that read came back Valid. A NotExisting serial number
                // therefore skips the steering robot group, and only an error is logged.
                if (settings.SystemInformation.ResultState == ContentState.Valid)
                {
                    MessageLogger.Log(String.Empty, "Start Loading Steering Robot settings", MessageType.Debug);
                    // The steering robot extractor uses the firmware major and minor version to
                    // pick an ABD protocol version. That is why a valid system information read is
                    // required first.
                    settings.SteeringRobotDataSettings = await ExtractSteeringRobotDataOutputSettings(provider, fwVersion, token);
                    settings.ResultState = settings.SteeringRobotDataSettings.ResultState;
                    if (CheckAbortExtraction(settings.ResultState))
                        return settings;
                }
                else
                    MessageLogger.Log(String.Empty, "Valid System Information required for extracting Steering Robot settings", MessageType.Error);
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Extract Braking Settings
            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.AddOnBraking))
            {
                MessageLogger.Log(String.Empty, "Start Loading Add On Braking settings", MessageType.Debug);
                settings.AddOnBrakingDataSettings = await ExtractADMAAddOnBrakingDataOutputSettings(provider, fwVersion, token);
                settings.ResultState = settings.AddOnBrakingDataSettings.ResultState;
                if (CheckAbortExtraction(settings.ResultState))
                    return settings;
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Extract Lateral Deviation Settings
            if (fwVersion.Major == 35 && fwVersion.Minor >= 2)
            {
                if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.AddOnLatDev))
                {
                    MessageLogger.Log(String.Empty, "Start Loading Add On Lateral Deviation settings", MessageType.Debug);
                    settings.LatDevDataOutputSettings = await ExtractLatDevDataOutputSettings(provider, fwVersion, token);
                    settings.ResultState = settings.LatDevDataOutputSettings.ResultState;
                    if (CheckAbortExtraction(settings.ResultState))
                        return settings;
                }

                // This cancellation check is nested in the firmware gate, so it only runs on
                // matching firmware. On other firmware, the check after the braking group is the
                // last one before the POI group.
                if (token.IsCancellationRequested)
                {
                    settings.ResultState = ContentState.Canceld;
                    return settings;
                }
            }

            // Extract POI Settings
            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.AllPOI))
            {
                MessageLogger.Log(String.Empty, "Start Loading POI settings", MessageType.Debug);
                // Passes the full requested set so that single POIs, such as POI3 alone, can be
                // chosen. The collection's ResultState reflects the last POI read, or the POI that
                // stopped the loop.
                settings.POIs = await ExtractPOISettings(provider, fwVersion, token, requestedSettingGroups);
                settings.ResultState = settings.POIs.ResultState;
                if (CheckAbortExtraction(settings.ResultState))
                    return settings;
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Extract Mounting Offsets Settings
            if (requestedSettingGroups.EqualOneOrMoreFlag(ADMASettingGroups.MountingOffsets))
            {
                MessageLogger.Log(String.Empty, "Start Loading Mounting Offset settings", MessageType.Debug);
                // Mounting offsets are the last group read. A normal return after this carries
                // their state as the top-level ResultState.
                settings.MountingOffsetSettings = await ExtractMountingOffsetSettings(provider, fwVersion, token);
                settings.ResultState = settings.MountingOffsetSettings.ResultState;
                if (CheckAbortExtraction(settings.ResultState))
                    return settings;
            }

            if (token.IsCancellationRequested)
            {
                settings.ResultState = ContentState.Canceld;
                return settings;
            }

            // Reached only when no group aborted and the token was not cancelled. Groups that were
            // not requested keep whatever ADMASettings set in its constructor.
            return settings;
        }
        #endregion ExtractSettingsFromJSONAsync

        #region ExtractADMASystemInformationAsync
        /// <summary>
        /// Extracts the system information settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<ADMASystemInformation> ExtractADMASystemInformationAsync(JSONProvider provider, CancellationToken token)
        {
            // The firmware version is read first, and it is the only value whose path is looked up
            // without a version, because the version is not yet known. Every later tag in this
            // method is resolved with the version read here. Each value's state is copied into
            // information.ResultState before the continue check, so an early return carries the
            // state of the read that failed.
            ADMASystemInformation information = new ADMASystemInformation();

            (bool ContinueFlag, ContentItem<Version> fwVersion) = AnalyseResult(await provider.GetVersionAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_FWNo), token), information.FWVersion, token);
            information.ResultState = fwVersion.ResultState;
            information.FWVersion = fwVersion.Item;

            if (!ContinueFlag)
                return information;

            // A zero version, 0.0, cannot select JSON paths, so it is reported as ParsingError
            // even when the provider marked the read Valid. The caller repeats this check on its
            // side.
            if (information.FWVersion == new Version())
            {
                information.ResultState = ContentState.ParsingError;
                return information;
            }

            // Kept in a local so every following path lookup uses the same version, even though
            // information.FWVersion stays reachable.
            Version currentFWVersion = information.FWVersion;

            (ContinueFlag, ContentItem<Version> hwVersion) = AnalyseResult(await provider.GetVersionAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_HWNo, currentFWVersion), token), information.HWVersion, token);
            information.ResultState = hwVersion.ResultState;
            information.HWVersion = hwVersion.Item;

            if (!ContinueFlag)
                return information;

            (ContinueFlag, ContentItem<ADMAType> admaType) = AnalyseResult(await provider.GetEnumAsync<ADMAType>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_SystemType, currentFWVersion), token), information.ADMAType, token);
            // The system type is read as an ADMAType enum through GetEnumAsync. A NotExisting key
            // falls back to the value information already held.
            information.ResultState = admaType.ResultState;
            information.ADMAType = admaType.Item;

            if (!ContinueFlag)
                return information;

            (ContinueFlag, ContentItem<String> alias) = AnalyseResult(await provider.GetStringAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_ADMAName, currentFWVersion), token), information.Alias, token);
            // The alias string is read here. NotExisting keeps the prior Alias value rather than
            // failing.
            information.ResultState = alias.ResultState;
            information.Alias = alias.Item;

            if (!ContinueFlag)
                return information;

            (ContinueFlag, ContentItem<int> deviceStarts) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_SystemStarts, currentFWVersion), token), information.DeviceStarts, token);
            information.ResultState = deviceStarts.ResultState;
            // DeviceStarts is read as an int. The read is in the same stop-on-failure chain as the
            // others, so a timeout here leaves all licence flags unread.
            information.DeviceStarts = deviceStarts.Item;

            if (!ContinueFlag)
                return information;

            // Licence flags start empty and are built up bit by bit with OR. A licence key that is
            // missing or fails to read never sets its bit.
            ADMALicenses licenses = new ADMALicenses();
            // Maps each licence tag to its ADMALicenses flag; it has fifteen entries. To add a
            // licence, add one pair here; the loop below needs no change.
            Dictionary<JSONTag, ADMALicenses> licenceURL = new Dictionary<JSONTag, ADMALicenses>
                {
                { JSONTag.SystemInformation_LicenseSpeedFullData, ADMALicenses.SpeedFullData},
                { JSONTag.SystemInformation_LicenseDeltaData, ADMALicenses.DeltaData},
                { JSONTag.SystemInformation_LicenseBraking, ADMALicenses.BrakingData},
                { JSONTag.SystemInformation_LicenseMultiCAN, ADMALicenses.MultiCAN},
                { JSONTag.SystemInformation_LicenseRawDataViaEthernet, ADMALicenses.GPSRawDataViaEthernet},
                { JSONTag.SystemInformation_LicenseCorrectionDataViaEthernet, ADMALicenses.GPSCorrectionDataViaEthernet},
                { JSONTag.SystemInformation_License1kHz, ADMALicenses.SampleRate1kHzData},
                { JSONTag.SystemInformation_LicenseFlexAnt, ADMALicenses.SpeedFlexAntenna},
                { JSONTag.SystemInformation_LicenseAcceleration, ADMALicenses.AccelerationData},
                { JSONTag.SystemInformation_LicenseDualAnt, ADMALicenses.DualAntenna},
                { JSONTag.SystemInformation_LicenseDebug, ADMALicenses.DebugData},
                { JSONTag.SystemInformation_LicenseFilters, ADMALicenses.Filters},
                { JSONTag.SystemInformation_LicenseACOM, ADMALicenses.ACOM},
                { JSONTag.SystemInformation_LicenseSmoothing, ADMALicenses.Smoothing},
                { JSONTag.SystemInformation_LicenseLateralDeviation, ADMALicenses.LateralDeviation },
            };
            // One boolean read per licence tag. The default passed to AnalyseResult is false, so a
            // NotExisting key counts as "not licensed" and the loop goes on to the next tag.
            foreach (JSONTag tag in licenceURL.Keys)
            {
                (ContinueFlag, ContentItem<bool> singleLicense) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(tag, currentFWVersion), token), false, token);
                information.ResultState = singleLicense.ResultState;

                // For example, if only the DeltaData and DualAntenna keys read true, licenses ends
                // as DeltaData | DualAntenna and every other bit stays clear.
                if (singleLicense.Item)
                    licenses |= licenceURL[tag];

                // Assigned on every pass rather than once after the loop. If a later licence read
                // stops the method, the licences found so far are still kept on the returned
                // object.
                information.Licenses = licenses;

                if (!ContinueFlag)
                    return information;
            }

            (ContinueFlag, ContentItem<double> operationsHours) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_OperationgHours, currentFWVersion), token), information.OperationHours, token);
            information.ResultState = operationsHours.ResultState;
            // Operating hours are read as a double. The serial number is the last device-level
            // value after this, which matters for the steering robot gate in the caller.
            information.OperationHours = operationsHours.Item;

            if (!ContinueFlag)
                return information;

            (ContinueFlag, ContentItem<uint> serialNumber) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_SerialNo, currentFWVersion), token), information.SerialNumber, token);
            information.ResultState = serialNumber.ResultState;
            information.SerialNumber = serialNumber.Item;

            if (!ContinueFlag)
                return information;

            // The GNSS receiver object is created only once all device-level reads have continued.
            // An earlier return leaves GNSSInformation as the ADMASystemInformation constructor
            // set it.
            information.GNSSInformation = new GNSSReceiverInformation();
            (ContinueFlag, ContentItem<GNSSVendor> vendorCode) = AnalyseResult(await provider.GetEnumAsync<GNSSVendor>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_GNSS_Vendor, currentFWVersion), token), information.GNSSInformation.Vendor, token);
            // From here on, states go into GNSSInformation.ResultState and not into
            // information.ResultState. So the parent's state keeps reflecting the serial number
            // read, while the caller checks the receiver's state separately.
            information.GNSSInformation.ResultState = vendorCode.ResultState;
            information.GNSSInformation.Vendor = vendorCode.Item;

            if (!ContinueFlag)
                return information;

            (ContinueFlag, ContentItem<String> fwNumber) = AnalyseResult(await provider.GetStringAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_GNSS_FW, currentFWVersion), token), information.GNSSInformation.FWVersion, token);
            information.GNSSInformation.ResultState = fwNumber.ResultState;
            // Receiver firmware and hardware versions are read as strings, not as Version objects
            // like the device's own versions. The receiver's values are not parsed or compared
            // anywhere here.
            information.GNSSInformation.FWVersion = fwNumber.Item;

            if (!ContinueFlag)
                return information;

            (ContinueFlag, ContentItem<String> hwNumber) = AnalyseResult(await provider.GetStringAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_GNSS_HW, currentFWVersion), token), information.GNSSInformation.HWVersion, token);
            information.GNSSInformation.ResultState = hwNumber.ResultState;
            information.GNSSInformation.HWVersion = hwNumber.Item;

            if (!ContinueFlag)
                return information;

            (ContinueFlag, ContentItem<String> modelName) = AnalyseResult(await provider.GetStringAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_GNSS_Model, currentFWVersion), token), information.GNSSInformation.Model, token);
            information.GNSSInformation.ResultState = modelName.ResultState;
            information.GNSSInformation.Model = modelName.Item;

            if (!ContinueFlag)
                return information;

            (ContinueFlag, ContentItem<String> gnssSerialNumber) = AnalyseResult(await provider.GetStringAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemInformation_GNSS_PSN, currentFWVersion), token), information.GNSSInformation.SerialNumber, token);
            information.GNSSInformation.ResultState = gnssSerialNumber.ResultState;
            // The receiver serial number is the last value read. It is a string, unlike the device
            // serial number, which is read as uint.
            information.GNSSInformation.SerialNumber = gnssSerialNumber.Item;

            return information;
        }
        #endregion ExtractADMASystemInformationAsync

        #region ExtractCANModuleSettingsAsync
        private async Task<CANModuleSettings> ExtractCANModuleSettingsAsync(JSONProvider provider)
        {
            return new CANModuleSettings();
        }
        #endregion ExtractCANModuleSettingsAsync

        #region ExtractCANInterfaceSettingsAsync
        private async Task<CANInterfaceSettings> ExtractCANInterfaceSettingsAsync(JSONProvider provider, ADMAInterface canInterfaceNumber)
        {
            return new CANInterfaceSettings(canInterfaceNumber);
        }
        #endregion ExtractCANInterfaceSettingsAsync

        #region ExtractEthernetModulSettings
        private async Task<EthernetModuleSettings> ExtractEthernetModulSettings(JSONProvider provider, Version fwVersion, CancellationToken token, ADMASettingGroups requestedSettingGroups = ADMASettingGroups.AllEthernet)
        {
            // Builds one module object that collects up to three interface results. Its
            // ResultState is overwritten after each interface read, so it reports the last
            // interface read, or the one that stopped the loop.
            EthernetModuleSettings moduleSettings = new EthernetModuleSettings();

            // Candidate groups in fixed order: ETH1, ETH2, ETH3. This order decides which
            // interface's failure is reported when several would fail.
            List<ADMASettingGroups> ethernetSettingsGroup = new List<ADMASettingGroups>(3) { ADMASettingGroups.ETH1, ADMASettingGroups.ETH2, ADMASettingGroups.ETH3 };

            foreach (ADMASettingGroups admaSettingGroup in ethernetSettingsGroup)
            {
                // A group is read only if it passes EqualOneOrMoreFlag against AllEthernet and
                // also against the requested set. With the default AllEthernet, all three
                // interfaces are read.
                if (admaSettingGroup.EqualOneOrMoreFlag(ADMASettingGroups.AllEthernet) && admaSettingGroup.EqualOneOrMoreFlag(requestedSettingGroups))
                {
                    ADMAInterface interfaceValue;
                    try
                    {
                        // Maps the setting group to an interface by name, for example ETH2 to
                        // ADMAInterface.ETH2. So ADMAInterface must have a member named after each
                        // Ethernet group. If the parse fails, the method returns ParsingError
                        // before anything is read.
                        interfaceValue = (ADMAInterface)Enum.Parse(typeof(ADMAInterface), $"{admaSettingGroup}");
                    }
                    catch
                    {
                        moduleSettings.ResultState = ContentState.ParsingError;
                        return moduleSettings;
                    }

                    // Each interface is stored on the module before the abort check. An interface
                    // whose reads stopped part-way is still kept, with the fields read so far.
                    EthernetInterfaceSettings ethernetInterface = await ExtractEthernetInterfaceSettings(provider, fwVersion, interfaceValue, token);
                    moduleSettings.ResultState = ethernetInterface.ResultState;
                    moduleSettings.SetEthernetInterfaceSetting(ethernetInterface);
                    if (CheckAbortExtraction(moduleSettings.ResultState))
                        return moduleSettings;

                    // Checked after each interface, so cancellation between ETH1 and ETH2 leaves
                    // ETH2 and ETH3 unread and marks the module Canceld.
                    if (token.IsCancellationRequested)
                    {
                        moduleSettings.ResultState = ContentState.Canceld;
                        return moduleSettings;
                    }
                }
            }

            return moduleSettings;
        }
        #endregion ExtractEthernetModulSettings

        #region ExtractEthernetInterfaceSettings
        private async Task<EthernetInterfaceSettings> ExtractEthernetInterfaceSettings(JSONProvider provider, Version fwVersion, ADMAInterface ethernetInterfaceNumber, CancellationToken token)
        {
            // Every tag name is built from the interface name plus a suffix, for example ETH2 with
            // "_DHCPEnabled" gives JSONTag.ETH2_DHCPEnabled. JSONTag must define all seven
            // suffixes for each interface passed in, since Enum.Parse throws when a name is not
            // found.
            EthernetInterfaceSettings ethernetInterface = new EthernetInterfaceSettings(ethernetInterfaceNumber);

            (bool ContinueFlag, ContentItem<bool> isEnabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{ethernetInterfaceNumber}_DataOutEnabled"), fwVersion), token), ethernetInterface.Enabled, token);
            ethernetInterface.ResultState = isEnabled.ResultState;
            ethernetInterface.Enabled = isEnabled.Item;

            // The enabled flag is read first. A failure there leaves DHCP, addressing and MAC at
            // the values the constructor set.
            if (!ContinueFlag)
                return ethernetInterface;

            (ContinueFlag, ContentItem<bool> isDHCP) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{ethernetInterfaceNumber}_DHCPEnabled"), fwVersion), token), ethernetInterface.DHCP, token);
            ethernetInterface.ResultState = isDHCP.ResultState;
            ethernetInterface.DHCP = isDHCP.Item;

            if (!ContinueFlag)
                return ethernetInterface;

            (ContinueFlag, ContentItem<bool> isGigaBit) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{ethernetInterfaceNumber}_GigBitEnabled"), fwVersion), token), ethernetInterface.GigaBit, token);
            ethernetInterface.ResultState = isGigaBit.ResultState;
            ethernetInterface.GigaBit = isGigaBit.Item;

            if (!ContinueFlag)
                return ethernetInterface;

            (ContinueFlag, ContentItem<IPAddress> gateway) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{ethernetInterfaceNumber}_Gateway"), fwVersion), token), ethernetInterface.Gateway, token);
            // Gateway, IP and mask are read as IPAddress values. A NotExisting key keeps the
            // interface's prior address rather than failing the chain.
            ethernetInterface.ResultState = gateway.ResultState;
            ethernetInterface.Gateway = gateway.Item;
            if (!ContinueFlag)
                return ethernetInterface;

            (ContinueFlag, ContentItem<IPAddress> ip) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{ethernetInterfaceNumber}_IP"), fwVersion), token), ethernetInterface.IP, token);
            ethernetInterface.ResultState = ip.ResultState;
            ethernetInterface.IP = ip.Item;
            if (!ContinueFlag)
                return ethernetInterface;

            (ContinueFlag, ContentItem<IPAddress> mask) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{ethernetInterfaceNumber}_Mask"), fwVersion), token), ethernetInterface.Mask, token);
            ethernetInterface.ResultState = mask.ResultState;
            ethernetInterface.Mask = mask.Item;
            if (!ContinueFlag)
                return ethernetInterface;

            (ContinueFlag, ContentItem<String> mac) = AnalyseResult(await provider.GetStringAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{ethernetInterfaceNumber}_MAC"), fwVersion), token), ethernetInterface.MAC, token);
            // The MAC address is read as a plain string and not parsed. It is the last value, so
            // its state is what a fully read interface reports.
            ethernetInterface.ResultState = mac.ResultState;
            ethernetInterface.MAC = mac.Item;

            return ethernetInterface;
        }
        #endregion ExtractEthernetInterfaceSettings

        #region ExtractADMASystemBehaviour
        private async Task<ADMASystemBehaviour> ExtractADMASystemBehaviour(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Reads system behaviour flags and durations in one stop-on-failure chain. ResultState
            // ends as the state of the last read reached, and fields after a failing read keep
            // their constructor values.
            ADMASystemBehaviour system = new ADMASystemBehaviour();

            (bool ContinueFlag, ContentItem<bool> poiCalc) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemBehaviour_CalcPOIAccelEnabled, fwVersion), token), system.CalcAccelsInPOI, token);
            system.ResultState = poiCalc.ResultState;
            system.CalcAccelsInPOI = poiCalc.Item;

            if (!ContinueFlag)
                return system;

            (ContinueFlag, ContentItem<bool> autoStart) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemBehaviour_AutostartEnabled, fwVersion), token), system.Autostart, token);
            system.ResultState = autoStart.ResultState;
            system.Autostart = autoStart.Item;

            if (!ContinueFlag)
                return system;

            (ContinueFlag, ContentItem<bool> northSeeking) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemBehaviour_NorthseekingEnabled, fwVersion), token), system.NorthSeeking, token);
            system.ResultState = northSeeking.ResultState;
            system.NorthSeeking = northSeeking.Item;

            if (!ContinueFlag)
                return system;

            (ContinueFlag, ContentItem<bool> prealigment) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemBehaviour_PrealigmentEnabled, fwVersion), token), system.Prealigment, token);
            system.ResultState = prealigment.ResultState;
            system.Prealigment = prealigment.Item;

            if (!ContinueFlag)
                return system;

            (ContinueFlag, ContentItem<uint> prealigmentDuration) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemBehaviour_PrealigmentDuration, fwVersion), token), system.PrealigmentDuration, token);
            system.ResultState = prealigmentDuration.ResultState;
            // The prealignment duration is read as uint. A NotExisting key keeps the
            // PrealigmentDuration the object already held.
            system.PrealigmentDuration = prealigmentDuration.Item;

            if (!ContinueFlag)
                return system;

            (ContinueFlag, ContentItem<String> coordinateSystem) = AnalyseResult(await provider.GetStringAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SystemBehaviour_CoordinateSystem, fwVersion), token), "0", token);
            system.ResultState = coordinateSystem.ResultState;
            // The coordinate system comes as a string whose default is "0". Exactly "0" maps to
            // Navigation, and any other text maps to DIN70000. So a missing key or a failed read
            // gives Navigation. This step runs whatever ContinueFlag says, because it is the last
            // one.
            system.CoordinateSystem = (coordinateSystem.Item == "0") ? CoordinateSystems.Navigation : CoordinateSystems.DIN70000;

            return system;
        }
        #endregion ExtractADMASystemBehaviour

        #region ExtractADMANetDataOutputSettings
        /// <summary>
        /// Extracts the ADMAnet data output settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<ADMANetDataOutputSettings> ExtractADMANetDataOutputSettings(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Reads the ADMAnet output settings, including up to several destination streams, and
            // derives the format version from the format ID.
            ADMANetDataOutputSettings settings = new ADMANetDataOutputSettings();

            (bool ContinueFlag, ContentItem<bool> isEnabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.ETH1_DataOutEnabled, fwVersion), token), settings.DataOutputEnabled, token);
            settings.ResultState = isEnabled.ResultState;
            // The enabled flag comes from the ETH1 data-out tag, not from an ADMAnet-specific tag.
            // So the ADMAnet group and ETH1's interface settings report the same key.
            settings.DataOutputEnabled = isEnabled.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<ADMADataRates> dataRate) = AnalyseResult(await provider.GetEnumAsync<ADMADataRates>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.ADMAnet_Frequency, fwVersion), token), settings.DataRate, token);
            settings.ResultState = dataRate.ResultState;
            settings.DataRate = dataRate.Item;

            if (!ContinueFlag)
                return settings;

            // ADMAnet output is always tied to ETH1 here; no interface value is read for it.
            settings.SendViaInterface = ADMAInterface.ETH1;

            // Returns without marking the object Canceld, so ResultState keeps the data-rate
            // read's state. The caller's next cancellation check still sets Canceld at the top
            // level.
            if (token.IsCancellationRequested)
                return settings;

            (ContinueFlag, ContentItem<IPAddress> destinationIP) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.ADMAnet_DestinationIP, fwVersion), token), settings.DestinationIP, token);
            settings.ResultState = destinationIP.ResultState;
            // Index 0 is the first stream. The loop below fills stream indexes 1 and up.
            settings.SetIPAddress(destinationIP.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> destinationPort) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.ADMAnet_DestinationPort, fwVersion), token), settings.DestinationPort, token);
            settings.ResultState = destinationPort.ResultState;
            settings.SetPort(destinationPort.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> streamCount) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.ADMAnet_DataStreams, fwVersion), token), settings.StreamCount, token);
            settings.ResultState = streamCount.ResultState;
            // The device stores the stream count zero-based, so one is added. For example, a
            // stored 0 gives one stream and a stored 2 gives three. A NotExisting key passes the
            // object's existing StreamCount through the same +1.
            settings.StreamCount = streamCount.Item + 1;

            if (!ContinueFlag)
                return settings;

            if (settings.StreamCount > 1)
            {
                // Reads the extra streams, numbered from 2. For StreamCount 3, destID runs 2 and
                // 3, which builds the tag names ADMAnet_DestinationIP_Stream2 and
                // ADMAnet_DestinationIP_Stream3 and stores them at indexes 1 and 2.
                for (int destID = 2; destID <= settings.StreamCount; destID++)
                {
                    (ContinueFlag, destinationIP) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"ADMAnet_DestinationIP_Stream{destID}"), fwVersion), token), settings.DestinationIP, token);
                    settings.ResultState = destinationIP.ResultState;
                    settings.SetIPAddress(destinationIP.Item, destID - 1);

                    if (!ContinueFlag)
                        return settings;

                    (ContinueFlag, destinationPort) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"ADMAnet_DestinationPort_Stream{destID}"), fwVersion), token), settings.DestinationPort, token);
                    settings.ResultState = destinationPort.ResultState;
                    settings.SetPort(destinationPort.Item, destID - 1);

                    if (!ContinueFlag)
                        return settings;
                }
            }

            (ContinueFlag, ContentItem<uint> formatID) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.ADMAnet_Format, fwVersion), token), 0u, token);
            settings.ResultState = formatID.ResultState;
            // The raw uint is cast straight to FormatID, with a default of 0u. A value with no
            // named FormatID member still casts without error and matches neither branch below.
            settings.FormatID = (FormatID)formatID.Item;

            if (!ContinueFlag)
                return settings;

            if (settings.FormatID == FormatID.ADMAnet)
            {
                (ContinueFlag, ContentItem<int> formatVersion) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.ADMAnet_FormatVersion, fwVersion), token), 0, token);
                settings.ResultState = formatVersion.ResultState;

                // The int packs one version part per byte, from the most significant byte down.
                // For example, 0x02030001 gives 2.3.0.1. Only the first part needs the int cast,
                // because 0xFF000000 is a uint constant, which widens that expression to long.
                settings.FormatVersion = new Version(
                    (int)((formatVersion.Item & 0xFF000000) >> 24),
                    (formatVersion.Item & 0x00FF0000) >> 16,
                    (formatVersion.Item & 0x0000FF00) >> 8,
                    formatVersion.Item & 0x000000FF);
            }
            else if (settings.FormatID == FormatID.UNAV)
                settings.FormatVersion = new Version("2.2");

            return settings;
        }
        #endregion ExtractADMANetDataOutputSettings

        #region ExtractDeltaDataOutputSettings
        /// <summary>
        /// Extracts the Delta Data output settings for Fw versions sub 35.1.0.17 from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<DeltaDataOutputSettings> ExtractDeltaDataOutputSettingsFW30(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Older-firmware Delta Data uses a single source/target channel, key 1. Its source IP,
            // port and offsets come from untargeted tags and are stored together under that key.
            DeltaDataOutputSettings settings = new DeltaDataOutputSettings(new uint[] { 1 });

            (bool ContinueFlag, ContentItem<int> canResendTime) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterCANResendTime, fwVersion), token), settings.CANResendTime, token);
            settings.ResultState = canResendTime.ResultState;
            // The CAN resend time is read as int. It is the first value, so a timeout here returns
            // an object with nothing else filled.
            settings.CANResendTime = canResendTime.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> isEnabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterActive_SR, fwVersion), token), settings.DataOutputEnabled, token);
            settings.ResultState = isEnabled.ResultState;
            settings.DataOutputEnabled = isEnabled.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<IPAddress> destinationIP) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterDestinationIP_SR, fwVersion), token), settings.DestinationIP, token);
            settings.ResultState = destinationIP.ResultState;
            settings.SetIPAddress(destinationIP.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> destinationPort) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterDestinationPort_SR, fwVersion), token), settings.DestinationPort, token);
            settings.ResultState = destinationPort.ResultState;
            settings.SetPort(destinationPort.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<ADMADataRates> dataRate) = AnalyseResult(await provider.GetEnumAsync<ADMADataRates>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterFrequency, fwVersion), token), settings.DataRate, token);
            settings.ResultState = dataRate.ResultState;
            // The data rate is read as an ADMADataRates enum. NotExisting keeps the object's
            // current DataRate.
            settings.DataRate = dataRate.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> viaInterface) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterViaInterface_SR, fwVersion), token), -1, token);
            settings.ResultState = viaInterface.ResultState;
            // The interface number maps 0 to ETH1, 1 to ETH2 and 2 to ETH3; any other value
            // becomes CAN1. The default -1 means a missing key or failed read also gives CAN1. The
            // mapping is applied before the continue check, so a failed read still returns CAN1.
            settings.SendViaInterface = (viaInterface.Item) switch
            {
                0 => ADMAInterface.ETH1,
                1 => ADMAInterface.ETH2,
                2 => ADMAInterface.ETH3,
                _ => ADMAInterface.CAN1
            };

            if (!ContinueFlag)
                return settings;


            (ContinueFlag, ContentItem<int> protocolVersion) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterProtocolVersion_SR, fwVersion), token), 0, token);
            settings.ResultState = protocolVersion.ResultState;
            // A protocol version of 0, which is also the default when the key is missing, gives
            // format 7.0.0.0. Any other value leaves FormatVersion as constructed, so only
            // protocol 0 is recognised.
            if (protocolVersion.Item == 0)
                settings.FormatVersion = new Version("7.0.0.0");

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<ADMAPOIs> referencePOI) = AnalyseResult(await provider.GetEnumAsync<ADMAPOIs>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterReferencePoint, fwVersion), token), settings.ReferencePointForCalc, token);
            settings.ResultState = referencePOI.ResultState;
            settings.ReferencePointForCalc = referencePOI.Item;

            if (!ContinueFlag)
                return settings;

            // Source/target values go into a separate object. Its state and the outer state are
            // set together after each read, so either one shows the failing read.
            DeltaDataSourceTargetSettings deltaDataTargetSettings = new DeltaDataSourceTargetSettings();
            (ContinueFlag, ContentItem<IPAddress> sourceIP) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterSourceIP, fwVersion), token), deltaDataTargetSettings.SourceIP, token);
            deltaDataTargetSettings.ResultState = sourceIP.ResultState;
            settings.ResultState = sourceIP.ResultState;
            deltaDataTargetSettings.SourceIP = sourceIP.Item;

            if (!ContinueFlag)
            {
                // The partly filled source/target object is stored under key 1 on every return
                // path. Values read before the failure are not lost.
                settings.SetSourceTargetSettings(deltaDataTargetSettings, 1);
                return settings;
            }

            (ContinueFlag, ContentItem<uint> sourcePort) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterSourcePort, fwVersion), token), deltaDataTargetSettings.SourcePort, token);
            deltaDataTargetSettings.ResultState = sourcePort.ResultState;
            settings.ResultState = sourcePort.ResultState;
            deltaDataTargetSettings.SourcePort = sourcePort.Item;

            if (!ContinueFlag)
            {
                settings.SetSourceTargetSettings(deltaDataTargetSettings, 1);
                return settings;
            }

            (ContinueFlag, ContentItem<double> offsetLat) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterLatDistanzOffset, fwVersion), token), deltaDataTargetSettings.LateralDistanceOffset, token);
            deltaDataTargetSettings.ResultState = offsetLat.ResultState;
            settings.ResultState = offsetLat.ResultState;
            deltaDataTargetSettings.LateralDistanceOffset = offsetLat.Item;

            if (!ContinueFlag)
            {
                settings.SetSourceTargetSettings(deltaDataTargetSettings, 1);
                return settings;
            }

            (ContinueFlag, ContentItem<double> offsetLong) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterLongDistanzOffset, fwVersion), token), deltaDataTargetSettings.LongitudinalDistanceOffset, token);
            deltaDataTargetSettings.ResultState = offsetLong.ResultState;
            settings.ResultState = offsetLong.ResultState;
            deltaDataTargetSettings.LongitudinalDistanceOffset = offsetLong.Item;
            if (!ContinueFlag)
            {
                settings.SetSourceTargetSettings(deltaDataTargetSettings, 1);
                return settings;
            }

            // Reached after all four source/target reads continued; the object is stored under the
            // single channel key 1.
            settings.SetSourceTargetSettings(deltaDataTargetSettings, 1);
            return settings;
        }

        /// <summary>
        /// Extracts the Delta Data output settings for Fw versions from 35.1.0.17 on from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<DeltaDataOutputSettings> ExtractDeltaDataOutputSettingsFW35(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Newer-firmware Delta Data reads a CAN source/target selector and a stream
            // source/target selector. It then takes the selected target's values from the shared
            // per-target tags rather than from inline tags.
            DeltaDataOutputSettings settings = new DeltaDataOutputSettings(new uint[] { 1 });

            (bool ContinueFlag, ContentItem<int> canResendTime) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterCANResendTime, fwVersion), token), settings.CANResendTime, token);
            settings.ResultState = canResendTime.ResultState;
            settings.CANResendTime = canResendTime.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<uint> canSourceTarget) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterCANSourceTarget, fwVersion), token), settings.CANSourceTarget, token);
            settings.ResultState = canSourceTarget.ResultState;
            // The stored selector is zero-based, so one is added. For example, a stored 0 gives
            // target 1.
            settings.CANSourceTarget = canSourceTarget.Item + 1;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> isEnabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterActive_SR, fwVersion), token), settings.DataOutputEnabled, token);
            settings.ResultState = isEnabled.ResultState;
            settings.DataOutputEnabled = isEnabled.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<IPAddress> destinationIP) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterDestinationIP_SR, fwVersion), token), settings.DestinationIP, token);
            settings.ResultState = destinationIP.ResultState;
            settings.SetIPAddress(destinationIP.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> destinationPort) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterDestinationPort_SR, fwVersion), token), settings.DestinationPort, token);
            settings.ResultState = destinationPort.ResultState;
            settings.SetPort(destinationPort.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> viaInterface) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterViaInterface_SR, fwVersion), token), -1, token);
            settings.ResultState = viaInterface.ResultState;
            settings.SendViaInterface = (viaInterface.Item) switch
            {
                0 => ADMAInterface.ETH1,
                1 => ADMAInterface.ETH2,
                2 => ADMAInterface.ETH3,
                _ => ADMAInterface.CAN1

            };

            if (!ContinueFlag)
                return settings;


            (ContinueFlag, ContentItem<int> protocolVersion) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterProtocolVersion_SR, fwVersion), token), 0, token);
            settings.ResultState = protocolVersion.ResultState;
            // As in the older layout, protocol 0 or a missing key means format 7.0.0.0.
            if (protocolVersion.Item == 0)
                settings.FormatVersion = new Version("7.0.0.0");

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<ADMAPOIs> referencePOI) = AnalyseResult(await provider.GetEnumAsync<ADMAPOIs>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterReferencePoint, fwVersion), token), settings.ReferencePointForCalc, token);
            settings.ResultState = referencePOI.ResultState;
            settings.ReferencePointForCalc = referencePOI.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<uint> multiSourceTarget) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterSourceTarget_SR, fwVersion), token), settings.CANSourceTarget, token);
            settings.ResultState = multiSourceTarget.ResultState;
            // Zero-based on the device, so one is added. For example, a stored 2 selects target 3,
            // which reads the AddOnDelta_In_IP_Target3 family of tags. A result outside 1 to 5
            // makes the target reader return an empty object.
            uint multiSourceTargetValue = multiSourceTarget.Item + 1;

            if (!ContinueFlag)
                return settings;

            // Whichever target was selected, its settings are stored under channel key 1, because
            // this output has a single channel. The outer state then takes the target's state.
            settings.SetSourceTargetSettings(await ExtractDeltaDataSourceTargetSettings(provider, fwVersion, multiSourceTargetValue, token), 1);
            settings.ResultState = settings.GetSourceTargetSettings(1).ResultState;

            return settings;
        }

        /// <summary>
        /// Extracts the Multi Delta Data output settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<DeltaDataOutputSettings> ExtractMultiDeltaDataOutputSettings(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // The multi-target output has five channel keys, 1 to 5, one per target. Its settings
            // use the non-"_SR" tags, while the single output uses the "_SR" tags.
            DeltaDataOutputSettings settings = new DeltaDataOutputSettings(new uint[] { 1, 2, 3, 4, 5 });
            (bool ContinueFlag, ContentItem<bool> isEnabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterActive, fwVersion), token), settings.DataOutputEnabled, token);
            settings.ResultState = isEnabled.ResultState;
            settings.DataOutputEnabled = isEnabled.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<IPAddress> destinationIP) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterDestinationIP, fwVersion), token), settings.DestinationIP, token);
            settings.ResultState = destinationIP.ResultState;
            settings.SetIPAddress(destinationIP.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> destinationPort) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterDestinationPort, fwVersion), token), settings.DestinationPort, token);
            settings.ResultState = destinationPort.ResultState;
            settings.SetPort(destinationPort.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> viaInterface) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterViaInterface, fwVersion), token), -1, token);
            settings.ResultState = viaInterface.ResultState;
            settings.SendViaInterface = (viaInterface.Item) switch
            {
                0 => ADMAInterface.ETH1,
                1 => ADMAInterface.ETH2,
                2 => ADMAInterface.ETH3,
                _ => ADMAInterface.CAN1
            };

            if (!ContinueFlag)
                return settings;


            (ContinueFlag, ContentItem<int> protocolVersion) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterProtocolVersion, fwVersion), token), 0, token);
            settings.ResultState = protocolVersion.ResultState;
            if (protocolVersion.Item == 0)
                settings.FormatVersion = new Version("7.1.0.0");

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<ADMAPOIs> referencePOI) = AnalyseResult(await provider.GetEnumAsync<ADMAPOIs>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_HunterReferencePoint, fwVersion), token), settings.ReferencePointForCalc, token);
            settings.ResultState = referencePOI.ResultState;
            settings.ReferencePointForCalc = referencePOI.Item;

            if (!ContinueFlag)
                return settings;

            // Reads targets 1 to 5 in order, storing each before the abort check so a partly read
            // target is kept. A NotExisting state goes on to the next target; a timeout, parsing
            // error or cancellation stops the loop.
            uint[] channels = new uint[] { 1, 2, 3, 4, 5 };
            foreach (uint target in channels)
            {
                settings.SetSourceTargetSettings(await ExtractDeltaDataSourceTargetSettings(provider, fwVersion, target, token), target);
                settings.ResultState = settings.GetSourceTargetSettings(target).ResultState;

                if (CheckAbortExtraction(settings.ResultState))
                    return settings;
            }

            return settings;
        }

        /// <summary>
        /// Extracts the Delta Data Source Target output settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<DeltaDataSourceTargetSettings> ExtractDeltaDataSourceTargetSettings(JSONProvider provider, Version fwVersion, uint targetKey, CancellationToken token)
        {
            // Six parallel maps from target number to tag, each with keys 1 to 5. ipTags is the
            // only one checked with TryGetValue, so the other five must keep exactly the same keys
            // for the direct lookups below to work.
            Dictionary<uint, JSONTag> ipTags = new Dictionary<uint, JSONTag>()
                {
                    { 1, JSONTag.AddOnDelta_In_IP_Target1 },
                    { 2, JSONTag.AddOnDelta_In_IP_Target2 },
                    { 3, JSONTag.AddOnDelta_In_IP_Target3 },
                    { 4, JSONTag.AddOnDelta_In_IP_Target4 },
                    { 5, JSONTag.AddOnDelta_In_IP_Target5 },
                };
            Dictionary<uint, JSONTag> portTags = new Dictionary<uint, JSONTag>()
                {
                    { 1, JSONTag.AddOnDelta_In_Port_Target1 },
                    { 2, JSONTag.AddOnDelta_In_Port_Target2 },
                    { 3, JSONTag.AddOnDelta_In_Port_Target3 },
                    { 4, JSONTag.AddOnDelta_In_Port_Target4 },
                    { 5, JSONTag.AddOnDelta_In_Port_Target5 },
                };
            Dictionary<uint, JSONTag> offsetLatTags = new Dictionary<uint, JSONTag>()
                {
                    { 1, JSONTag.AddOnDelta_HunterLatDistanzOffset_Target1 },
                    { 2, JSONTag.AddOnDelta_HunterLatDistanzOffset_Target2 },
                    { 3, JSONTag.AddOnDelta_HunterLatDistanzOffset_Target3 },
                    { 4, JSONTag.AddOnDelta_HunterLatDistanzOffset_Target4 },
                    { 5, JSONTag.AddOnDelta_HunterLatDistanzOffset_Target5 },
                };
            Dictionary<uint, JSONTag> offsetLongTags = new Dictionary<uint, JSONTag>()
                {
                    { 1, JSONTag.AddOnDelta_HunterLongDistanzOffset_Target1 },
                    { 2, JSONTag.AddOnDelta_HunterLongDistanzOffset_Target2 },
                    { 3, JSONTag.AddOnDelta_HunterLongDistanzOffset_Target3 },
                    { 4, JSONTag.AddOnDelta_HunterLongDistanzOffset_Target4 },
                    { 5, JSONTag.AddOnDelta_HunterLongDistanzOffset_Target5 },
                };
            Dictionary<uint, JSONTag> serialNumberTags = new Dictionary<uint, JSONTag>()
                {
                    { 1, JSONTag.AddOnDelta_In_Sn_Target1 },
                    { 2, JSONTag.AddOnDelta_In_Sn_Target2 },
                    { 3, JSONTag.AddOnDelta_In_Sn_Target3 },
                    { 4, JSONTag.AddOnDelta_In_Sn_Target4 },
                    { 5, JSONTag.AddOnDelta_In_Sn_Target5 },
                };
            Dictionary<uint, JSONTag> statusTags = new Dictionary<uint, JSONTag>()
            {
                { 1, JSONTag.AddOnDelta_In_Status_Target1 },
                { 2, JSONTag.AddOnDelta_In_Status_Target2 },
                { 3, JSONTag.AddOnDelta_In_Status_Target3 },
                { 4, JSONTag.AddOnDelta_In_Status_Target4 },
                { 5, JSONTag.AddOnDelta_In_Status_Target5 },
            };

            DeltaDataSourceTargetSettings targetSettings = new DeltaDataSourceTargetSettings();

            // A target number outside 1 to 5 returns a fresh object with no reads. ChannelKey and
            // ResultState then keep their constructed values.
            if (!ipTags.TryGetValue(targetKey, out JSONTag ipTag))
                return targetSettings;
            // ChannelKey is set only once the number is known to be valid. It records which target
            // these values came from, apart from the key the caller stores them under.
            targetSettings.ChannelKey = targetKey;

            (bool ContinueFlag, ContentItem<IPAddress> ip) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(ipTag, fwVersion), token), targetSettings.SourceIP, token);
            targetSettings.ResultState = ip.ResultState;
            targetSettings.SourceIP = ip.Item;

            if (!ContinueFlag)
                return targetSettings;

            (ContinueFlag, ContentItem<uint> port) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(portTags[targetKey], fwVersion), token), targetSettings.SourcePort, token);
            targetSettings.ResultState = port.ResultState;
            targetSettings.SourcePort = port.Item;

            if (!ContinueFlag)
                return targetSettings;

            (ContinueFlag, ContentItem<double> offsetLat) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(offsetLatTags[targetKey], fwVersion), token), targetSettings.LateralDistanceOffset, token);
            targetSettings.ResultState = offsetLat.ResultState;
            targetSettings.LateralDistanceOffset = offsetLat.Item;

            if (!ContinueFlag)
                return targetSettings;

            (ContinueFlag, ContentItem<double> offsetLong) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(offsetLongTags[targetKey], fwVersion), token), targetSettings.LongitudinalDistanceOffset, token);
            targetSettings.ResultState = offsetLong.ResultState;
            targetSettings.LongitudinalDistanceOffset = offsetLong.Item;

            if (!ContinueFlag)
                return targetSettings;

            (ContinueFlag, ContentItem<uint> serialNumber) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(serialNumberTags[targetKey], fwVersion), token), targetSettings.SourceSerialNumber, token);
            targetSettings.ResultState = serialNumber.ResultState;
            targetSettings.SourceSerialNumber = serialNumber.Item;

            if (!ContinueFlag)
                return targetSettings;

            if (fwVersion.CompareTo(new Version(35, 2, 0, 0)) >= 0)
            {
                (ContinueFlag, ContentItem<uint> status) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(statusTags[targetKey], fwVersion), token), targetSettings.Status, token);
                targetSettings.ResultState = status.ResultState;
                targetSettings.Status = status.Item;
            }
            else
                targetSettings.Status = 0;
            // The status read is the last step, so its ContinueFlag is not checked. Its state
            // becomes the target's final ResultState.
            return targetSettings;
        }
        #endregion ExtractDeltaDataOutputSettings

        #region ExtractDeltaDataTargetOutputSettings
        /// <summary>
        /// Extracts the Delta Data Target output settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<DeltaDataTargetOutputSettings> ExtractDeltaDataTargetOutputSettings(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Reads the target-side Delta Data output settings with the same interface mapping and
            // protocol rule as the hunter-side readers.
            DeltaDataTargetOutputSettings settings = new DeltaDataTargetOutputSettings();

            (bool ContinueFlag, ContentItem<IPAddress> ip) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_TargetDestinationIP, fwVersion), token), settings.DestinationIP, token);
            settings.ResultState = ip.ResultState;
            settings.SetIPAddress(ip.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> port) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_TargetDestinationPort, fwVersion), token), settings.DestinationPort, token);
            settings.ResultState = port.ResultState;
            settings.SetPort(port.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<ADMADataRates> frequency) = AnalyseResult(await provider.GetEnumAsync<ADMADataRates>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_TargetFrequency, fwVersion), token), settings.DataRate, token);
            settings.ResultState = frequency.ResultState;
            settings.DataRate = frequency.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> viaInterface) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_TargetViaInterface, fwVersion), token), -1, token);
            settings.ResultState = viaInterface.ResultState;
            // Same numbering as the other outputs: 0, 1 and 2 give ETH1 to ETH3, and anything
            // else, including the -1 default, gives CAN1.
            settings.SendViaInterface = (viaInterface.Item) switch
            {
                0 => ADMAInterface.ETH1,
                1 => ADMAInterface.ETH2,
                2 => ADMAInterface.ETH3,
                _ => ADMAInterface.CAN1
            };

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> enabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_TargetActive, fwVersion), token), settings.DataOutputEnabled, token);
            settings.ResultState = enabled.ResultState;
            settings.DataOutputEnabled = enabled.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<ADMAPOIs> reference) = AnalyseResult(await provider.GetEnumAsync<ADMAPOIs>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_TargetReferencePoint, fwVersion), token), settings.ReferencePointForCalc, token);
            settings.ResultState = reference.ResultState;
            settings.ReferencePointForCalc = reference.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> protocolVersion) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnDelta_TargetProtocolVersion, fwVersion), token), 0, token);
            settings.ResultState = protocolVersion.ResultState;
            if (protocolVersion.Item == 0)
                settings.FormatVersion = new Version("7.0.0.0");

            return settings;
        }
        #endregion ExtractDeltaDataTargetOutputSettings

        #region ExtractSteeringRobotDataOutputSettings
        /// <summary>
        /// Extracts the Steering Robot output settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<SteeringRobotDataOutputSettings> ExtractSteeringRobotDataOutputSettings(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Reads the steering robot output settings, then derives a protocol version from the
            // vendor and, for ABD, from the firmware version.
            SteeringRobotDataOutputSettings settings = new SteeringRobotDataOutputSettings();

            (bool ContinueFlag, ContentItem<IPAddress> ip) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SteeringRobot_DestinationIP, fwVersion), token), settings.DestinationIP, token);
            settings.ResultState = ip.ResultState;
            settings.SetIPAddress(ip.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> destinationPort) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SteeringRobot_DestinationPort, fwVersion), token), settings.DestinationPort, token);
            settings.ResultState = destinationPort.ResultState;
            settings.SetPort(destinationPort.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> viaInterface) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SteeringRobot_ViaInterface, fwVersion), token), -1, token);
            settings.ResultState = viaInterface.ResultState;
            // A missing or failed interface read gives CAN1 through the -1 default. The value is
            // assigned before the continue check.
            settings.SendViaInterface = (viaInterface.Item) switch
            {
                0 => ADMAInterface.ETH1,
                1 => ADMAInterface.ETH2,
                2 => ADMAInterface.ETH3,
                _ => ADMAInterface.CAN1
            };

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> enabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SteeringRobot_Active, fwVersion), token), settings.DataOutputEnabled, token);
            settings.ResultState = enabled.ResultState;
            settings.DataOutputEnabled = enabled.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<ADMADataRates> frequency) = AnalyseResult(await provider.GetEnumAsync<ADMADataRates>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SteeringRobot_Frequency, fwVersion), token), settings.DataRate, token);
            settings.ResultState = frequency.ResultState;
            settings.DataRate = frequency.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<SteeringRobotVendor> vendor) = AnalyseResult(await provider.GetEnumAsync<SteeringRobotVendor>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SteeringRobot_Format, fwVersion), token), settings.Vendor, token);
            settings.ResultState = vendor.ResultState;
            settings.Vendor = vendor.Item;

            if (!ContinueFlag)
                return settings;

            // ABD and VEHICO set ProtocolVersion; any other vendor leaves it as constructed.
            switch (settings.Vendor)
            {
                case SteeringRobotVendor.ABD:
                    // Versions come from ADMASettingsFactory.ABDSteeringRobotVersions in key
                    // order. The walk below compares only their Minor parts and treats that order
                    // as ascending.
                    List<Version> abdVersions = ADMASettingsFactory.ABDSteeringRobotVersions.Keys.ToList();
                    // The ABD lookup applies only to firmware major 30. ABD on any other major
                    // leaves ProtocolVersion unchanged.
                    if (fwVersion.Major == 30)
                    {
                        for (int i = 0; i < abdVersions.Count; i++)
                        {
                            // Finds the first key whose Minor is above the firmware's Minor and
                            // uses the key before it. For example, with key minors 2, 5 and 8,
                            // firmware 30.6 stops at 8 and takes the entry for 5.
                            if (fwVersion.Minor < abdVersions[i].Minor)
                            {
                                // When even the first key's Minor is above the firmware's, for
                                // example firmware 30.1 against a first key of 2, no entry fits
                                // and ProtocolVersion stays unchanged.
                                if (i > 0)
                                    settings.ProtocolVersion = ADMASettingsFactory.ABDSteeringRobotVersions[abdVersions[i - 1]];
                                break;
                            }

                            // When no key's Minor is above the firmware's, the last entry is used.
                            // With key minors 2, 5 and 8, firmware 30.9 takes the entry for 8.
                            if (i == abdVersions.Count - 1)
                            {
                                settings.ProtocolVersion = ADMASettingsFactory.ABDSteeringRobotVersions[abdVersions[i]];
                                break;
                            }

                        }
                    }
                    break;
                case SteeringRobotVendor.VEHICO:
                    settings.ProtocolVersion = new Version(1, 0, 0, 0);
                    break;
            }

            (ContinueFlag, ContentItem<ADMAPOIs> reference) = AnalyseResult(await provider.GetEnumAsync<ADMAPOIs>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.SteeringRobot_ReferencePoint, fwVersion), token), settings.ReferencePointForCalc, token);
            // The reference point is read after the vendor step and is the last value, so its
            // state is the group's final ResultState.
            settings.ResultState = reference.ResultState;
            settings.ReferencePointForCalc = reference.Item;

            return settings;
        }

        #endregion ExtractSteeringRobotDataOutputSettings

        #region ExtractLatDevDataOutputSettings
        private async Task<LatDevDataOutputSettings> ExtractLatDevDataOutputSettings(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Reads lateral deviation output settings. The caller only reaches this on firmware
            // 35.2 or later.
            LatDevDataOutputSettings settings = new LatDevDataOutputSettings();

            (bool ContinueFlag, ContentItem<IPAddress> ip) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnLatDev_DestinationIP, fwVersion), token), settings.DestinationIP, token);
            settings.ResultState = ip.ResultState;
            settings.SetIPAddress(ip.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> destinationPort) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnLatDev_DestinationPort, fwVersion), token), settings.DestinationPort, token);
            settings.ResultState = destinationPort.ResultState;
            settings.SetPort(destinationPort.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> viaInterface) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnLatDev_ViaInterface, fwVersion), token), -1, token);
            settings.ResultState = viaInterface.ResultState;
            // Same interface numbering as the other outputs; the -1 default gives CAN1.
            settings.SendViaInterface = (viaInterface.Item) switch
            {
                0 => ADMAInterface.ETH1,
                1 => ADMAInterface.ETH2,
                2 => ADMAInterface.ETH3,
                _ => ADMAInterface.CAN1
            };

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> enabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnLatDev_Active, fwVersion), token), settings.DataOutputEnabled, token);
            settings.ResultState = enabled.ResultState;
            settings.DataOutputEnabled = enabled.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<ADMADataRates> frequency) = AnalyseResult(await provider.GetEnumAsync<ADMADataRates>(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnLatDev_Frequency, fwVersion), token), settings.DataRate, token);
            settings.ResultState = frequency.ResultState;
            settings.DataRate = frequency.Item;

            // The frequency read is last, so its state is returned whether or not it continued.
            return settings;
        }
        #endregion ExtractLatDevDataOutputSettings

        #region ExtractBrakingDataOutputSettings
        /// <summary>
        /// Extracts the Braking Data output settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<ADMAAddOnBrakingOutputSettings> ExtractADMAAddOnBrakingDataOutputSettings(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Reads braking add-on settings in one long stop-on-failure chain: output target,
            // general reset, arming limits, main trigger, intermediate window, calculation and
            // status thresholds. The first read that stops leaves every later field at its
            // constructor value.
            ADMAAddOnBrakingOutputSettings settings = new ADMAAddOnBrakingOutputSettings();

            (bool ContinueFlag, ContentItem<bool> enabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_Active, fwVersion), token), settings.DataOutputEnabled, token);
            settings.ResultState = enabled.ResultState;
            settings.DataOutputEnabled = enabled.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<IPAddress> ip) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_DestinationIP, fwVersion), token), settings.DestinationIP, token);
            settings.ResultState = ip.ResultState;
            settings.SetIPAddress(ip.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> destinationPort) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_DestinationPort, fwVersion), token), settings.DestinationPort, token);
            settings.ResultState = destinationPort.ResultState;
            settings.SetPort(destinationPort.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> viaInterface) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_ViaInterface, fwVersion), token), -1, token);
            settings.ResultState = viaInterface.ResultState;
            // Same interface numbering as the other outputs; the -1 default gives CAN1.
            settings.SendViaInterface = (viaInterface.Item) switch
            {
                0 => ADMAInterface.ETH1,
                1 => ADMAInterface.ETH2,
                2 => ADMAInterface.ETH3,
                _ => ADMAInterface.CAN1

            };

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<uint> dataSource) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_DataSource, fwVersion), token), settings.GeneralDataSource, token);
            settings.ResultState = dataSource.ResultState;
            // The data source is stored as a raw uint and not mapped to any enum here.
            settings.GeneralDataSource = dataSource.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> resetActive) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_CounterResetActive, fwVersion), token), settings.GeneralBrakeCounterResetEnabled, token);
            settings.ResultState = resetActive.ResultState;
            settings.GeneralBrakeCounterResetEnabled = resetActive.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<uint> resetPort) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_CounterResetPort, fwVersion), token), settings.GeneralBrakeCounterResetPort, token);
            settings.ResultState = resetPort.ResultState;
            settings.GeneralBrakeCounterResetPort = resetPort.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> upperVel) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_ArmingUpperLimit, fwVersion), token), settings.ArmingVelLimitUp, token);
            settings.ResultState = upperVel.ResultState;
            // The arming velocity limits, acceleration threshold, averaging time and abort limit
            // are read as doubles. NotExisting keeps each field's existing value.
            settings.ArmingVelLimitUp = upperVel.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> lowerVel) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_ArmingLowerLimit, fwVersion), token), settings.ArmingVelLimitLow, token);
            settings.ResultState = lowerVel.ResultState;
            settings.ArmingVelLimitLow = lowerVel.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> arming) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_ArmingBoundAXH, fwVersion), token), settings.ArmingAccelThreshold, token);
            settings.ResultState = arming.ResultState;
            settings.ArmingAccelThreshold = arming.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> avgTime) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_VXHAverageTime, fwVersion), token), settings.ArmingVelAveragingTime, token);
            settings.ResultState = avgTime.ResultState;
            settings.ArmingVelAveragingTime = avgTime.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> abortLimit) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_ArmingAbort, fwVersion), token), settings.AbortAXHLimit, token);
            settings.ResultState = abortLimit.ResultState;
            settings.AbortAXHLimit = abortLimit.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> mainTriggerStart) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_ExternTrigger1Active, fwVersion), token), settings.MainExtTriggerStartEnabled, token);
            settings.ResultState = mainTriggerStart.ResultState;
            // The main external trigger values follow: start flag, port, power-on flag and stop
            // flag. The velocity trigger values come after them.
            settings.MainExtTriggerStartEnabled = mainTriggerStart.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<uint> mainTriggerPort) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_ExternTrigger1Port, fwVersion), token), settings.MainExtTriggerPort, token);
            settings.ResultState = mainTriggerPort.ResultState;
            settings.MainExtTriggerPort = mainTriggerPort.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> mainTriggerPower) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_PwrOnTrigger, fwVersion), token), settings.MainExtTriggerPowerEnabled, token);
            settings.ResultState = mainTriggerPower.ResultState;
            settings.MainExtTriggerPowerEnabled = mainTriggerPower.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> mainTriggerStop) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_ExternTrigger1Stop, fwVersion), token), settings.MainExtTriggerStopEnabled, token);
            settings.ResultState = mainTriggerStop.ResultState;
            settings.MainExtTriggerStopEnabled = mainTriggerStop.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> mainVelTrigger) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_VelocityTrigger1Active, fwVersion), token), settings.MainVelTriggerEnabled, token);
            settings.ResultState = mainVelTrigger.ResultState;
            settings.MainVelTriggerEnabled = mainVelTrigger.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> mainStart) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_StartVelocity1, fwVersion), token), settings.MainVelTriggerStartVelocity, token);
            settings.ResultState = mainStart.ResultState;
            settings.MainVelTriggerStartVelocity = mainStart.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> mainStop) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_StopVelocity1, fwVersion), token), settings.MainVelTriggerStopVelocity, token);
            settings.ResultState = mainStop.ResultState;
            settings.MainVelTriggerStopVelocity = mainStop.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<uint> mainMode) = AnalyseResult(await provider.GetUIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_Velocity1AutoMode, fwVersion), token), settings.MainVelTriggerStartVelocityMode, token);
            settings.ResultState = mainMode.ResultState;
            // The start velocity mode is stored as a raw uint, like the data source.
            settings.MainVelTriggerStartVelocityMode = mainMode.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<bool> interMTrigger) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_VelocityTrigger2Active, fwVersion), token), settings.IntermVelWindowCalcEnabled, token);
            settings.ResultState = interMTrigger.ResultState;
            // The intermediate velocity window is read after the main trigger and has its own
            // start and stop velocities.
            settings.IntermVelWindowCalcEnabled = interMTrigger.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> intermStart) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_StartVelocity2, fwVersion), token), settings.IntermVelTriggerStartVelocity, token);
            settings.ResultState = intermStart.ResultState;
            settings.IntermVelTriggerStartVelocity = intermStart.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> intermStop) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_StopVelocity2, fwVersion), token), settings.IntermVelTriggerStopVelocity, token);
            settings.ResultState = intermStop.ResultState;
            settings.IntermVelTriggerStopVelocity = intermStop.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> normingV) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_VXHNorming, fwVersion), token), settings.CalcNormingVelocity, token);
            settings.ResultState = normingV.ResultState;
            settings.CalcNormingVelocity = normingV.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> calcStart) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_StartVelocityPerCent, fwVersion), token), settings.CalcMFDDPercentOfSpeedStart, token);
            settings.ResultState = calcStart.ResultState;
            // The MFDD calculation bounds are read as percentages of speed.
            settings.CalcMFDDPercentOfSpeedStart = calcStart.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> calcStop) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_StopVelocityPerCent, fwVersion), token), settings.CalcMFDDPercentOfSpeedStop, token);
            settings.ResultState = calcStop.ResultState;
            settings.CalcMFDDPercentOfSpeedStop = calcStop.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> statusThresholdEst) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_EstQualityThreshold, fwVersion), token), settings.StatusEstimatedQualityThreshold, token);
            settings.ResultState = statusThresholdEst.ResultState;
            settings.StatusEstimatedQualityThreshold = statusThresholdEst.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> statusThresholdV1) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_VelocityThreshold1, fwVersion), token), settings.StatusVelThreshold1, token);
            settings.ResultState = statusThresholdV1.ResultState;
            settings.StatusVelThreshold1 = statusThresholdV1.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> statusThresholdV2) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.AddOnBraking_VelocityThreshold2, fwVersion), token), settings.StatusVelThreshold2, token);
            settings.ResultState = statusThresholdV2.ResultState;
            // The second velocity threshold is last, so its state is returned unchecked.
            settings.StatusVelThreshold2 = statusThresholdV2.Item;

            return settings;
        }
        #endregion ExtractBrakingDataOutputSettings

        #region ExtractGNSSRawDataOutputSettings
        /// <summary>
        /// Extracts the GNSS raw data output settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<GNSSRawDataOutputSettings> ExtractGNSSRawDataOutputSettings(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Reads GNSS raw data output settings. Its interface numbering differs from the other
            // outputs.
            GNSSRawDataOutputSettings settings = new GNSSRawDataOutputSettings();

            (bool ContinueFlag, ContentItem<bool> isEnabled) = AnalyseResult(await provider.GetBooleanAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.GNSSRawDataOut_Active, fwVersion), token), settings.DataOutputEnabled, token);
            settings.ResultState = isEnabled.ResultState;
            settings.DataOutputEnabled = isEnabled.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<IPAddress> destinationIP) = AnalyseResult(await provider.GetIPAddressAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.GNSSRawDataOut_DestinationIP, fwVersion), token), settings.DestinationIP, token);
            settings.ResultState = destinationIP.ResultState;
            settings.SetIPAddress(destinationIP.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> destinationPort) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.GNSSRawDataOut_DestinationPort, fwVersion), token), settings.DestinationPort, token);
            settings.ResultState = destinationPort.ResultState;
            settings.SetPort(destinationPort.Item, 0);

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<int> viaInterface) = AnalyseResult(await provider.GetIntAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.GNSSRawDataOut_ViaInterface, fwVersion), token), -1, token);
            settings.ResultState = viaInterface.ResultState;
            // Here 0 is Aux, 1 is Modem, 2 is ETH1, 3 is ETH2 and 4 is ETH3, so the same number
            // means something else than in the other outputs, where 0 is ETH1. Anything else,
            // including the -1 default, gives CAN1.
            settings.SendViaInterface = (viaInterface.Item) switch
            {
                0 => ADMAInterface.Aux,
                1 => ADMAInterface.Modem,
                2 => ADMAInterface.ETH1,
                3 => ADMAInterface.ETH2,
                4 => ADMAInterface.ETH3,
                _ => ADMAInterface.CAN1
            };

            return settings;
        }
        #endregion ExtractGNSSRawDataOutputSettings

        #region ExtractUARTModuleSettings
        private async Task<UARTModuleSettings> ExtractUARTModuleSettings(JSONProvider provider)
        {
            UARTModuleSettings settings = new UARTModuleSettings();

            settings.AddUARTInterfaceSetting(await extractUARTInterfaceSettings(provider, ADMAInterface.COM));
            settings.AddUARTInterfaceSetting(await extractUARTInterfaceSettings(provider, ADMAInterface.Modem));
            settings.AddUARTInterfaceSetting(await extractUARTInterfaceSettings(provider, ADMAInterface.Aux));

            return settings;
        }

        private async Task<UARTInterfaceSettings> extractUARTInterfaceSettings(JSONProvider provider, ADMAInterface uartInterface)
        {
            UARTInterfaceSettings settings = new UARTInterfaceSettings(uartInterface);


            return settings;
        }
        #endregion ExtractUARTModuleSettings

        #region ExtractPOISettings
        private async Task<POISettingsCollection> ExtractPOISettings(JSONProvider provider, Version fwVersion, CancellationToken token, ADMASettingGroups requestedSettingGroups = ADMASettingGroups.AllPOI)
        {
            // Reads up to eight POIs into one collection. A POI is added only after all four of
            // its values have continued.
            POISettingsCollection collection = new POISettingsCollection();

            // Candidate POIs in fixed order, POI1 to POI8.
            List<ADMASettingGroups> poiSettingsGroup = new List<ADMASettingGroups>(8) { ADMASettingGroups.POI1, ADMASettingGroups.POI2, ADMASettingGroups.POI3, ADMASettingGroups.POI4, ADMASettingGroups.POI5, ADMASettingGroups.POI6, ADMASettingGroups.POI7, ADMASettingGroups.POI8 };

            foreach (ADMASettingGroups poiSettingGroup in poiSettingsGroup)
            {
                // A POI is read only when it passes EqualOneOrMoreFlag against AllPOI and against
                // the requested set. With the default AllPOI, all eight are read.
                if (poiSettingGroup.EqualOneOrMoreFlag(ADMASettingGroups.AllPOI) && poiSettingGroup.EqualOneOrMoreFlag(requestedSettingGroups))
                {
                    ADMAPOIs singlePOI;
                    try
                    {
                        // Maps the setting group to an ADMAPOIs member by name, for example POI3
                        // to ADMAPOIs.POI3. If the parse fails, the collection returns
                        // ParsingError.
                        singlePOI = (ADMAPOIs)Enum.Parse(typeof(ADMAPOIs), $"{poiSettingGroup}");
                    }
                    catch
                    {
                        collection.ResultState = ContentState.ParsingError;
                        return collection;
                    }

                    // Tag names are built from the POI name plus a suffix, for example
                    // "POI3_PosX". JSONTag must define Name, PosX, PosY and PosZ for each POI,
                    // since Enum.Parse throws otherwise.
                    POISettings setting = new POISettings(singlePOI);

                    (bool ContinueFlag, ContentItem<String> name) = AnalyseResult(await provider.GetStringAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{singlePOI}_Name"), fwVersion), token), setting.POIName, token);
                    setting.ResultState = name.ResultState;
                    setting.POIName = name.Item;

                    if (!ContinueFlag)
                    {
                        // On a stop, the failing POI's state is copied to the collection, but the
                        // POI itself is not added. The collection keeps only POIs read completely
                        // before it.
                        collection.ResultState = setting.ResultState;
                        return collection;
                    }

                    (ContinueFlag, ContentItem<double> offsetX) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{singlePOI}_PosX"), fwVersion), token), setting.OffsetX, token);
                    setting.ResultState = offsetX.ResultState;
                    setting.OffsetX = offsetX.Item;

                    if (!ContinueFlag)
                    {
                        collection.ResultState = setting.ResultState;
                        return collection;
                    }

                    (ContinueFlag, ContentItem<double> offsetY) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{singlePOI}_PosY"), fwVersion), token), setting.OffsetY, token);
                    setting.ResultState = offsetY.ResultState;
                    setting.OffsetY = offsetY.Item;

                    if (!ContinueFlag)
                    {
                        collection.ResultState = setting.ResultState;
                        return collection;
                    }

                    (ContinueFlag, ContentItem<double> offsetZ) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath((JSONTag)Enum.Parse(typeof(JSONTag), $"{singlePOI}_PosZ"), fwVersion), token), setting.OffsetZ, token);
                    setting.ResultState = offsetZ.ResultState;
                    setting.OffsetZ = offsetZ.Item;

                    if (!ContinueFlag)
                    {
                        collection.ResultState = setting.ResultState;
                        return collection;
                    }

                    collection.ResultState = setting.ResultState;
                    // Reached only when all four reads continued. The collection's state takes
                    // this POI's state, so after the loop it shows the last POI read.
                    collection.SetPOI(setting);

                    // Checked after each stored POI, so cancellation leaves the later POIs unread
                    // and marks the collection Canceld.
                    if (token.IsCancellationRequested)
                    {
                        collection.ResultState = ContentState.Canceld;
                        return collection; 
                    }
                }
            }

            return collection;
        }
        #endregion ExtractPOISettings

        #region ExtractMountingOffsetSettings

        /// <summary>
        /// Extracts the mounting offset settings from the given JSONProvider instance.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        private async Task<MountingOffsetsSettings> ExtractMountingOffsetSettings(JSONProvider provider, Version fwVersion, CancellationToken token)
        {
            // Reads mounting angle offsets, external velocity position offsets and the two GNSS
            // antenna positions in one chain. Fields after a stopping read keep their constructor
            // values.
            MountingOffsetsSettings settings = new MountingOffsetsSettings();

            (bool ContinueFlag, ContentItem<double> offsetX) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_AngleX, fwVersion), token), settings.AngleOffsetX, token);
            settings.ResultState = offsetX.ResultState;
            settings.AngleOffsetX = offsetX.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> offsetY) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_AngleY, fwVersion), token), settings.AngleOffsetY, token);
            settings.ResultState = offsetY.ResultState;
            settings.AngleOffsetY = offsetY.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> offsetZ) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_AngleZ, fwVersion), token), settings.AngleOffsetZ, token);
            settings.ResultState = offsetZ.ResultState;
            settings.AngleOffsetZ = offsetZ.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> offsetExtZ) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_AngleExtVelZ, fwVersion), token), settings.AngleOffsetExtVelocityZ, token);
            settings.ResultState = offsetExtZ.ResultState;
            settings.AngleOffsetExtVelocityZ = offsetExtZ.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> posExtX) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_ExtVelX, fwVersion), token), settings.PositionOffsetExtVelocityX, token);
            settings.ResultState = posExtX.ResultState;
            settings.PositionOffsetExtVelocityX = posExtX.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> posExtY) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_ExtVelY, fwVersion), token), settings.PositionOffsetExtVelocityY, token);
            settings.ResultState = posExtY.ResultState;
            settings.PositionOffsetExtVelocityY = posExtY.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> posGNSS1X) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_GNSS1X, fwVersion), token), settings.PositionOffsetGNSSAntenna1X, token);
            settings.ResultState = posGNSS1X.ResultState;
            settings.PositionOffsetGNSSAntenna1X = posGNSS1X.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> posGNSS1Y) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_GNSS1Y, fwVersion), token), settings.PositionOffsetGNSSAntenna1Y, token);
            settings.ResultState = posGNSS1Y.ResultState;
            settings.PositionOffsetGNSSAntenna1Y = posGNSS1Y.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> posGNSS1Z) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_GNSS1Z, fwVersion), token), settings.PositionOffsetGNSSAntenna1Z, token);
            settings.ResultState = posGNSS1Z.ResultState;
            settings.PositionOffsetGNSSAntenna1Z = posGNSS1Z.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> posGNSS2X) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_GNSS2X, fwVersion), token), settings.PositionOffsetGNSSAntenna2X, token);
            settings.ResultState = posGNSS2X.ResultState;
            settings.PositionOffsetGNSSAntenna2X = posGNSS2X.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> posGNSS2Y) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_GNSS2Y, fwVersion), token), settings.PositionOffsetGNSSAntenna2Y, token);
            settings.ResultState = posGNSS2Y.ResultState;
            settings.PositionOffsetGNSSAntenna2Y = posGNSS2Y.Item;

            if (!ContinueFlag)
                return settings;

            (ContinueFlag, ContentItem<double> posGNSS2Z) = AnalyseResult(await provider.GetDoubleAsync(ADMASettingsJSONPathsCollection.GetJSONPath(JSONTag.MountingOffset_GNSS2Z, fwVersion), token), settings.PositionOffsetGNSSAntenna2Z, token);
            settings.ResultState = posGNSS2Z.ResultState;
            // The second antenna's Z offset is last, so its state is returned unchecked.
            settings.PositionOffsetGNSSAntenna2Z = posGNSS2Z.Item;

            return settings;
        }
        #endregion ExtractMountingOffsetSettings

        #region Helper Methods
        /// <summary>
        /// Turns one provider result into a continue flag and a value to store. Valid keeps the
        /// read value and continues. NotExisting substitutes defaultValue and continues, so missing
        /// keys never stop a chain. Every other state substitutes defaultValue and stops. The
        /// returned state is the provider's, except that it becomes Canceld once the token is set.
        /// </summary>
        private Tuple<bool, ContentItem<T>> AnalyseResult<T>(ContentItem<T> receivedValue, T defaultValue, CancellationToken token)
        {
            T validatedValue;
            bool continueParsing = false;

            switch (receivedValue.ResultState)
            {
                case ContentState.Valid:
                    validatedValue = receivedValue.Item;
                    continueParsing = true;
                    break;
                case ContentState.NotExisting:
                    validatedValue = defaultValue;
                    continueParsing = true;
                    break;
                default:
                    validatedValue = defaultValue;
                    continueParsing = false;
                    break;
            }

            // Cancellation changes only the state, not the flag. A Valid read taken after the
            // token fired still continues locally, but its state is Canceld, so the caller's
            // CheckAbortExtraction or cancellation check ends the extraction at the next group
            // boundary.
            if (token.IsCancellationRequested) 
                return new Tuple<bool, ContentItem<T>>(continueParsing, new ContentItem<T>(ContentState.Canceld, validatedValue)); 

            return new Tuple<bool, ContentItem<T>>(continueParsing, new ContentItem<T>(receivedValue.ResultState, validatedValue));
        }

        /// <summary>
        /// Only Timeout, ParsingError and Canceld end an extraction. Valid, NotExisting and any
        /// other state let the caller go on to the next group or target.
        /// </summary>
        private bool CheckAbortExtraction(ContentState state)
        {
            if (state == ContentState.Timeout || state == ContentState.ParsingError || state == ContentState.Canceld)
                return true;

            return false;
        }
        #endregion Helper Methods

        #endregion Methods
    }
}
