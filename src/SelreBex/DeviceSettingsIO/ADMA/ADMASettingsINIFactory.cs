/*
 * Turns the groups and keys of a parsed INI device-settings file into an ADMASettings object.
 * ExtractSettingsFromINI reads the file's Ini-Version and stores it in _iniVersion. It then picks
 * one of four per-version builders, and each builder calls a series of extract helpers, one per
 * settings area, assigning their results to ADMASettings properties. Most helpers read through
 * INIProvider.ParseINIValue with a group name, a key name and a fallback, and keep only the parsed
 * Item. Several helpers branch on _iniVersion, so their key choices are correct only after
 * ExtractSettingsFromINI has set that field in the same call.
 */
using SelreBex.DeviceSettingsIO.ADMA.ADMASettingObjects;
using SelreBex.DeviceSettingsIO.ContentProvider;
using SelreBex.DeviceSettingsIO.ContentProvider.INI;
using SelreBex.DeviceSettingsIO.GenericSettingObjects;
using System.Net;

namespace SelreBex.DeviceSettingsIO.ADMA;
/// <summary>
/// Its only state is _iniVersion. Every other value flows from the INIProvider argument into
/// settings objects created fresh on each call.
/// </summary>
internal class ADMASettingsINIFactory
{
    /// <summary>
    /// Each call to ExtractSettingsFromINI overwrites this field, and the version-dependent helpers
    /// read it later in that same call.
    /// </summary>
    private Version _iniVersion;

    /// <summary>
    /// Every path returns a non-null object. A version string that matches no case yields an empty
    /// ADMASettings marked ParsingError.
    /// </summary>
    public ADMASettings? ExtractSettingsFromINI(INIProvider provider)
    {
        // Reads Ini-Version from the Ini File group. The fallback new Version() formats as 0.0,
        // which matches no case below.
        _iniVersion = provider.ParseINIValue<Version>("Ini File", "Ini-Version", new Version()).Item;
        switch ($"{_iniVersion}")
        {
            case "1.2.0.0":
                return extractINIVersion1200(provider);
            case "1.3.0.0":
                return extractINIVersion1300(provider);
            case "1.4.0.0":
                return extractINIVersion1400(provider);
            case "1.5.0.0":
                return extractINIVersion1400(provider);
            case "1.6.0.0":
                return extractINIVersion1400(provider);
            case "1.7.0.0":
                return extractINIVersion1400(provider);
            case "1.8.0.0":
                return extractINIVersion1800(provider);
            default:
                // Only ResultState is set here; every settings property keeps whatever the
                // ADMASettings constructor gives it.
                return new ADMASettings() { ResultState = ContentState.ParsingError };
        }
    }

    private ADMASettings extractINIVersion1200(INIProvider provider)
    {
        var admaSettings = new ADMASettings() { Configuration = new Version("1.2.0.0") };
        // System information must be read first. Its FWVersion feeds the steering-robot
        // extraction, and its ResultState becomes the overall result.
        admaSettings.SystemInformation = extractADMASystemInformation(provider);
        admaSettings.CANSettings = extractCANModuleSettings(provider);
        admaSettings.EthernetSettings = extractEthernetModulSettings(provider);
        admaSettings.SystemBehaviour = extractADMASystemBehaviour(provider);
        admaSettings.ADMAnetSettings = extractADMANetDataOutputSettings(provider);
        admaSettings.DeltaDataSettings = extractDeltaDataOutputSettings(provider);
        admaSettings.DeltaDataTargetDataSettings = extractDeltaDataTargetOutputSettings(provider);
        admaSettings.GNSSRawDataSettings = extractGNSSRawDataOutputSettings(provider);
        // The firmware version handed over here decides the ABD protocol version inside
        // extractSteeringRobotDataOutputSettings.
        admaSettings.SteeringRobotDataSettings = extractSteeringRobotDataOutputSettings(provider, admaSettings.SystemInformation.FWVersion);
        admaSettings.AddOnBrakingDataSettings = extractADMAAddOnBrakingDataOutputSettings(provider);
        admaSettings.UARTSettings = extractUARTModuleSettings(provider);
        admaSettings.POIs = extractPOISettings(provider);
        admaSettings.MountingOffsetSettings = extractMountingOffsetSettings(provider);

        // The overall state mirrors the serial-number read inside extractADMASystemInformation; no
        // other read changes it.
        admaSettings.ResultState = admaSettings.SystemInformation.ResultState;
        return admaSettings;
    }

    private ADMASettings extractINIVersion1300(INIProvider provider)
    {
        var admaSettings = new ADMASettings() { Configuration = new Version("1.3.0.0") };
        admaSettings.SystemInformation = extractADMASystemInformation(provider);
        admaSettings.CANSettings = extractCANModuleSettings(provider);
        admaSettings.EthernetSettings = extractEthernetModulSettings(provider);
        admaSettings.SystemBehaviour = extractADMASystemBehaviour(provider);
        admaSettings.ADMAnetSettings = extractADMANetDataOutputSettings(provider);
        admaSettings.DeltaDataSettings = extractDeltaDataOutputSettings(provider);
        admaSettings.DeltaDataTargetDataSettings = extractDeltaDataTargetOutputSettings(provider);
        admaSettings.GNSSRawDataSettings = extractGNSSRawDataOutputSettings(provider);
        admaSettings.SteeringRobotDataSettings = extractSteeringRobotDataOutputSettings(provider, admaSettings.SystemInformation.FWVersion);
        admaSettings.AddOnBrakingDataSettings = extractADMAAddOnBrakingDataOutputSettings(provider);
        admaSettings.UARTSettings = extractUARTModuleSettings(provider);
        admaSettings.POIs = extractPOISettings(provider);
        admaSettings.MountingOffsetSettings = extractMountingOffsetSettings(provider);
        admaSettings.ADMAExternalVelocitySettings = extractADMAExternalVelocitySettings(provider);
        admaSettings.ADMASignalIOSettings = extractADMASignalIOSettings(provider);
        admaSettings.ADMASystemSettings = extractADMASystemSettings(provider);
        admaSettings.GNSSCorrectionDataSettings = extractGNSSCorrectionDataSettings(provider);
        // extractSensorInformation reads nothing from the provider and returns a new
        // SensorInformation.
        admaSettings.SensorInformation = extractSensorInformation(provider);
        admaSettings.ThresholdSettings = ExtractThresholdSettings(provider);
        // The overall state again comes only from system information. The ResultState that
        // extractADMASystemSettings records stays on the ADMASystemSettings object and is not
        // merged in.
        admaSettings.ResultState = admaSettings.SystemInformation.ResultState;
        return admaSettings;
    }

    private ADMASettings extractINIVersion1400(INIProvider provider)
    {
        var admaSettings = new ADMASettings() { Configuration = new Version("1.4.0.0") };
        admaSettings.SystemInformation = extractADMASystemInformation(provider);
        admaSettings.CANSettings = extractCANModuleSettings(provider);
        admaSettings.EthernetSettings = extractEthernetModulSettings(provider);
        admaSettings.SystemBehaviour = extractADMASystemBehaviour(provider);
        admaSettings.ADMAnetSettings = extractADMANetDataOutputSettings(provider);
        admaSettings.DeltaDataSettings = extractDeltaDataOutputSettings(provider);
        // The single delta output and the multi delta output both read the Delta Data Output
        // group. CANResendTime and the reference point therefore come from the same keys in both
        // objects.
        admaSettings.MultiDeltaDataOutputSettings = extractMultiDeltaDataOutputSettings(provider);
        admaSettings.DeltaDataTargetDataSettings = extractDeltaDataTargetOutputSettings(provider);
        admaSettings.GNSSRawDataSettings = extractGNSSRawDataOutputSettings(provider);
        admaSettings.SteeringRobotDataSettings = extractSteeringRobotDataOutputSettings(provider, admaSettings.SystemInformation.FWVersion);
        admaSettings.AddOnBrakingDataSettings = extractADMAAddOnBrakingDataOutputSettings(provider);
        admaSettings.UARTSettings = extractUARTModuleSettings(provider);
        admaSettings.POIs = extractPOISettings(provider);
        admaSettings.MountingOffsetSettings = extractMountingOffsetSettings(provider);
        admaSettings.ADMAExternalVelocitySettings = extractADMAExternalVelocitySettings(provider);
        admaSettings.ADMASignalIOSettings = extractADMASignalIOSettings(provider);
        admaSettings.ADMASystemSettings = extractADMASystemSettings(provider);
        admaSettings.GNSSCorrectionDataSettings = extractGNSSCorrectionDataSettings(provider);
        admaSettings.SensorInformation = extractSensorInformation(provider);
        admaSettings.ThresholdSettings = ExtractThresholdSettings(provider);
        admaSettings.ResultState = admaSettings.SystemInformation.ResultState;
        return admaSettings;
    }

    private ADMASettings extractINIVersion1800(INIProvider provider)
    {
        var admaSettings = new ADMASettings() { Configuration = new Version("1.8.0.0") };
        admaSettings.SystemInformation = extractADMASystemInformation(provider);
        admaSettings.CANSettings = extractCANModuleSettings(provider);
        admaSettings.EthernetSettings = extractEthernetModulSettings(provider);
        admaSettings.SystemBehaviour = extractADMASystemBehaviour(provider);
        admaSettings.ADMAnetSettings = extractADMANetDataOutputSettings(provider);
        admaSettings.DeltaDataSettings = extractDeltaDataOutputSettings(provider);
        admaSettings.MultiDeltaDataOutputSettings = extractMultiDeltaDataOutputSettings(provider);
        admaSettings.DeltaDataTargetDataSettings = extractDeltaDataTargetOutputSettings(provider);
        admaSettings.GNSSRawDataSettings = extractGNSSRawDataOutputSettings(provider);
        admaSettings.SteeringRobotDataSettings = extractSteeringRobotDataOutputSettings(provider, admaSettings.SystemInformation.FWVersion);
        admaSettings.AddOnBrakingDataSettings = extractADMAAddOnBrakingDataOutputSettings(provider);
        admaSettings.LatDevDataOutputSettings = extractLatDevDataOutputSettings(provider);
        admaSettings.UARTSettings = extractUARTModuleSettings(provider);
        admaSettings.POIs = extractPOISettings(provider);
        admaSettings.MountingOffsetSettings = extractMountingOffsetSettings(provider);
        admaSettings.ADMAExternalVelocitySettings = extractADMAExternalVelocitySettings(provider);
        admaSettings.ADMASignalIOSettings = extractADMASignalIOSettings(provider);
        admaSettings.ADMASystemSettings = extractADMASystemSettings(provider);
        admaSettings.GNSSCorrectionDataSettings = extractGNSSCorrectionDataSettings(provider);
        admaSettings.SensorInformation = extractSensorInformation(provider);
        admaSettings.ThresholdSettings = ExtractThresholdSettings(provider);
        admaSettings.ResultState = admaSettings.SystemInformation.ResultState;
        return admaSettings;
    }

    /// <summary>
    /// Fills system information and GNSS receiver details. The serial number is the one read whose
    /// full result, including ResultState, is kept, and that state becomes the state of the whole
    /// extraction.
    /// </summary>
    private ADMASystemInformation extractADMASystemInformation(INIProvider provider)
    {
        var systemInformation = new ADMASystemInformation();
        // Each read passes the property's own current value as the fallback, a pattern used
        // throughout: whatever the freshly constructed object holds is what the provider is given
        // to fall back on.
        var serialNumber = provider.ParseINIValue<uint>("ADMA Serial Number", "ADMA Serial No.", systemInformation.SerialNumber);
        systemInformation.SerialNumber = serialNumber.Item;
        systemInformation.ResultState = serialNumber.ResultState;
        // Enum-typed reads such as ADMAType and ADMALicenses leave the conversion of the stored
        // text to ParseINIValue.
        systemInformation.ADMAType = provider.ParseINIValue<ADMAType>("ADMA System Type", "ADMA System Type - (enum)", systemInformation.ADMAType).Item;
        systemInformation.FWVersion = provider.ParseINIValue<Version>("ADMA Firmware Version", "FW-Version", systemInformation.FWVersion).Item;
        systemInformation.HWVersion = provider.ParseINIValue<Version>("ADMA Hardware Version", "HW-Version", systemInformation.HWVersion).Item;
        systemInformation.Alias = provider.ParseINIValue<string>("ADMA Name", "System Info ADMA Name", systemInformation.Alias).Item;
        systemInformation.Licenses = provider.ParseINIValue<ADMALicenses>("ADMA License Info", "License", systemInformation.Licenses).Item;
        // Operating hours and device starts share the Operation Time group but are parsed as
        // double and int respectively.
        systemInformation.OperationHours = provider.ParseINIValue<double>("Operation Time", "System Info ADMA Operating Hours", systemInformation.OperationHours).Item;
        systemInformation.DeviceStarts = provider.ParseINIValue<int>("Operation Time", "System Info ADMA Device Starts", systemInformation.DeviceStarts).Item;

        // The receiver object is created before its properties are read, so its own constructor
        // values serve as fallbacks for the GPS Receiver Info keys.
        systemInformation.GNSSInformation = new GNSSReceiverInformation();
        systemInformation.GNSSInformation.Vendor = provider.ParseINIValue<GNSSVendor>("GPS Receiver Info", "Vendor", systemInformation.GNSSInformation.Vendor).Item;
        systemInformation.GNSSInformation.FWVersion = provider.ParseINIValue<string>("GPS Receiver Info", "FW Version", systemInformation.GNSSInformation.FWVersion).Item;
        systemInformation.GNSSInformation.HWVersion = provider.ParseINIValue<string>("GPS Receiver Info", "HW Version", systemInformation.GNSSInformation.HWVersion).Item;
        systemInformation.GNSSInformation.Model = provider.ParseINIValue<string>("GPS Receiver Info", "Model", systemInformation.GNSSInformation.Model).Item;
        systemInformation.GNSSInformation.SerialNumber = provider.ParseINIValue<string>("GPS Receiver Info", "Product Serial No.", systemInformation.GNSSInformation.SerialNumber).Item;
        return systemInformation;
    }

    /// <summary>
    /// Builds one CANInterfaceSettings for each single CAN interface declared in ADMAInterface and
    /// adds it to the module. The module-wide base ID is read afterwards.
    /// </summary>
    private CANModuleSettings extractCANModuleSettings(INIProvider provider)
    {
        CANModuleSettings canModuleSetting = new CANModuleSettings();
        // Enum.GetValues returns every declared member, composite masks included. The filter below
        // keeps only members inside AllCAN that are not NONE and have exactly one flag set.
        foreach (ADMAInterface canInterface in Enum.GetValues(typeof(ADMAInterface)))
        {
            if (ADMAInterface.AllCAN.HasFlag(canInterface) && canInterface != ADMAInterface.NONE && canInterface.CountFlagsSet() == 1)
            {
                string itemName = $"{canInterface}";
                // Group names come from the enum name: CAN1 becomes C + an + 1 = Can1. The
                // Substring calls need a name of at least four characters, and only the fourth
                // character is kept, so CAN10 would also map to Can1.
                string groupKey = itemName.Substring(0, 1) + itemName.Substring(1, 2).ToLower() + itemName.Substring(3, 1);


                var canInterfaceSettings = extractCANInterfaceSettings(provider, groupKey, canInterface);
                // Only CAN1 has its own terminating-resistor key and carries the module
                // Identifier, so the Identifier is read during CAN1's pass of the loop.
                if (canInterface == ADMAInterface.CAN1)
                {
                    canInterfaceSettings.TerminatingEnabled = provider.ParseINIValue<bool>(groupKey, "Terminating Resistor Enabled", canInterfaceSettings.TerminatingEnabled).Item;
                    canModuleSetting.Identifier = provider.ParseINIValue<CANIndentifier>(groupKey, "Identifier", canModuleSetting.Identifier).Item;
                }
                else
                {
                    // Every interface other than CAN1 reads the same single Data Link key, so all
                    // of them share one terminating setting.
                    canInterfaceSettings.TerminatingEnabled = provider.ParseINIValue<bool>("Data Link", "CAN2to5 Terminating Resistors Enabled", canInterfaceSettings.TerminatingEnabled).Item;
                }

                // Interfaces are added in the order Enum.GetValues yields them, which is ascending
                // by underlying value.
                canModuleSetting.AddCANInterfaceSetting(canInterfaceSettings);
            }
        }

        // Read after the loop because it belongs to the whole module rather than to any interface.
        canModuleSetting.BaseID = provider.ParseINIValue<uint>("Data Link", "CAN Base-ID", canModuleSetting.BaseID).Item;
        return canModuleSetting;
    }

    /// <summary>
    /// Reads baud rate, output switch and bit-timing values from the interface's own group, such as
    /// Can2.
    /// </summary>
    private CANInterfaceSettings extractCANInterfaceSettings(INIProvider provider, string groupKey, ADMAInterface canInterfaceNumber)
    {
        CANInterfaceSettings canInterfaceSetting = new CANInterfaceSettings(canInterfaceNumber);
        canInterfaceSetting.BaudRate = provider.ParseINIValue<CANBaudrates>(groupKey, "Baudrate - (enum)", canInterfaceSetting.BaudRate).Item;
        canInterfaceSetting.Enabled = provider.ParseINIValue<bool>(groupKey, "Data Output Enabled", canInterfaceSetting.Enabled).Item;

        if (Version.Parse("1.3.0.0").CompareTo(this._iniVersion) > 0)
        {
            canInterfaceSetting.BreakOnMissingAck = provider.ParseINIValue<bool>(groupKey, "Break On Missing Ack Enabled", canInterfaceSetting.BreakOnMissingAck).Item;
        }
        

        // Prescaler, SJW, TSEG1 and TSEG2 are stored as raw integers. Nothing here derives a bit
        // rate from them or compares them with BaudRate.
        canInterfaceSetting.Prescaler = provider.ParseINIValue<int>(groupKey, "Prescaler", canInterfaceSetting.Prescaler).Item;
        canInterfaceSetting.SJW = provider.ParseINIValue<int>(groupKey, "SJW", canInterfaceSetting.SJW).Item;
        canInterfaceSetting.TSEG1 = provider.ParseINIValue<int>(groupKey, "TSEG1", canInterfaceSetting.TSEG1).Item;
        canInterfaceSetting.TSEG2 = provider.ParseINIValue<int>(groupKey, "TSEG2", canInterfaceSetting.TSEG2).Item;
        return canInterfaceSetting;
    }

    /// <summary>
    /// Walks the enum the same way as the CAN extraction, restricted to single members of AllETH,
    /// and hands each interface's settings to the module.
    /// </summary>
    private GenericSettingObjects.EthernetModuleSettings extractEthernetModulSettings(INIProvider provider)
    {
        var ethernetModuleSetting = new GenericSettingObjects.EthernetModuleSettings();
        foreach (ADMAInterface ethernetInterface in Enum.GetValues(typeof(ADMAInterface)))
        {
            if (ADMAInterface.AllETH.HasFlag(ethernetInterface) && ethernetInterface != ADMAInterface.NONE && ethernetInterface.CountFlagsSet() == 1)
            {
                string itemName = $"{ethernetInterface}";
                // ETH1 becomes E + th + 1 = Eth1, the same group extractADMANetDataOutputSettings
                // reads for the main output's switch.
                string groupKey = itemName.Substring(0, 1) + itemName.Substring(1, 2).ToLower() + itemName.Substring(3, 1);
                ethernetModuleSetting.SetEthernetInterfaceSetting(extractEthernetInterfaceSettings(provider, groupKey, ethernetInterface));
            }
        }

        return ethernetModuleSetting;
    }

    /// <summary>
    /// Reads the switch, DHCP, the version-dependent GigaBit flag, and the gateway, address and
    /// mask for one interface from its Eth group.
    /// </summary>
    private EthernetInterfaceSettings extractEthernetInterfaceSettings(INIProvider provider, string groupKey, ADMAInterface ethernetInterfaceNumber)
    {
        EthernetInterfaceSettings ethernetInterfaceSetting = new EthernetInterfaceSettings(ethernetInterfaceNumber);
        ethernetInterfaceSetting.Enabled = provider.ParseINIValue<bool>(groupKey, "Data Output Enabled", ethernetInterfaceSetting.Enabled).Item;
        ethernetInterfaceSetting.DHCP = provider.ParseINIValue<bool>(groupKey, "Use of DHCP Enabled", ethernetInterfaceSetting.DHCP).Item;
        if (Version.Parse("1.8.0.0").CompareTo(this._iniVersion) > 0)
        {
            ethernetInterfaceSetting.GigaBit = provider.ParseINIValue<bool>(groupKey, "GigaBit Enabled", ethernetInterfaceSetting.GigaBit).Item;
        }
            
        // IP-typed reads rely on ParseINIValue to turn the stored text into an IPAddress, with the
        // object's current address as the fallback.
        ethernetInterfaceSetting.Gateway = provider.ParseINIValue<IPAddress>(groupKey, "Ethernet Gateway", ethernetInterfaceSetting.Gateway).Item;
        ethernetInterfaceSetting.IP = provider.ParseINIValue<IPAddress>(groupKey, "Ethernet IP", ethernetInterfaceSetting.IP).Item;
        ethernetInterfaceSetting.IP = provider.ParseINIValue<IPAddress>(groupKey, "Ethernet IP", ethernetInterfaceSetting.IP).Item;
        ethernetInterfaceSetting.Mask = provider.ParseINIValue<IPAddress>(groupKey, "Ethernet Mask", ethernetInterfaceSetting.Mask).Item;
        return ethernetInterfaceSetting;
    }

    /// <summary>
    /// Reads the Data, Prealignment and Coordinates groups into one behaviour object.
    /// </summary>
    private ADMASystemBehaviour extractADMASystemBehaviour(INIProvider provider)
    {
        var systemBehaviour = new ADMASystemBehaviour();
        systemBehaviour.CalcAccelsInPOI = provider.ParseINIValue<bool>("Data", "Calculate Accels in POI Enabled", systemBehaviour.CalcAccelsInPOI).Item;
        systemBehaviour.Autostart = provider.ParseINIValue<bool>("Data", "Autostart Enabled", systemBehaviour.Autostart).Item;
        systemBehaviour.NorthSeeking = provider.ParseINIValue<bool>("Data", "Northseeking Enabled", systemBehaviour.NorthSeeking).Item;
        if (Version.Parse("1.8.0.0").CompareTo(this._iniVersion) > 0)
        {
            systemBehaviour.Prealigment = provider.ParseINIValue<bool>("Prealignment", "Prealignment Enabled", systemBehaviour.Prealigment).Item;
        }
            
        // The duration key is in seconds and is parsed as uint.
        systemBehaviour.PrealigmentDuration = provider.ParseINIValue<uint>("Prealignment", "Prealignment Duration - (s)", systemBehaviour.PrealigmentDuration).Item;
        // The coordinate system is read as raw text rather than through ParseINIValue. Any
        // exception from the group or item lookup is swallowed, and CoordinateSystem keeps its
        // constructor value.
        try
        {
            // Only the exact string 1 selects DIN70000; any other text, such as 0 or true, selects
            // Navigation.
            systemBehaviour.CoordinateSystem = provider.GetINIGroup("Coordinates").GetItem("Output of Coordinates in DIN 70000 Enabled") == "1" ? CoordinateSystems.DIN70000 : CoordinateSystems.Navigation;
        }
        catch
        {
        }
        

        return systemBehaviour;
    }

    /// <summary>
    /// Describes the main network data output, which is always routed via ETH1 whatever the file
    /// says.
    /// </summary>
    private ADMANetDataOutputSettings extractADMANetDataOutputSettings(INIProvider provider)
    {
        var admaNetDataOutputSetting = new ADMANetDataOutputSettings();
        // The output switch is the Data Output Enabled key of the Eth1 group, the same key the
        // Ethernet interface extraction reads for ETH1's Enabled.
        admaNetDataOutputSetting.DataOutputEnabled = provider.ParseINIValue<bool>("Eth1", "Data Output Enabled", admaNetDataOutputSetting.DataOutputEnabled).Item;
        // The rate comes from the Update Frequency group, not the Data group that holds the
        // destination and format.
        admaNetDataOutputSetting.DataRate = provider.ParseINIValue<ADMADataRates>("Update Frequency", "Frequency - (enum)", admaNetDataOutputSetting.DataRate).Item;
        admaNetDataOutputSetting.SendViaInterface = ADMAInterface.ETH1;

        // The destination address and port go through SetIPAddress and SetPort rather than plain
        // assignments, as in every output extraction here.
        admaNetDataOutputSetting.SetIPAddress(provider.ParseINIValue<IPAddress>("Data", "Ethernet Destination IP", admaNetDataOutputSetting.DestinationIP).Item);
        admaNetDataOutputSetting.SetPort(provider.ParseINIValue<int>("Data", "Ethernet Destination Port", admaNetDataOutputSetting.DestinationPort).Item);

        admaNetDataOutputSetting.FormatID = provider.ParseINIValue<FormatID>("Data", "Ethernet Data Format", admaNetDataOutputSetting.FormatID).Item;
        // If the provider returns the fallback 0, the format version becomes 0.0.0.0.
        int ethDataFormatVersion = provider.ParseINIValue<int>("Data", "Ethernet Data Format Version", 0).Item;
        // The integer packs four bytes, most significant first: 16909060 (0x01020304) gives
        // Version 1.2.3.4. 0xFF000000 is a uint literal, so that first AND is done in long and
        // needs the cast back to int. Because the sign-extended bits are masked off, a top byte of
        // 0xFF still yields 255, not a negative component.
        admaNetDataOutputSetting.FormatVersion = new Version((int)((ethDataFormatVersion & 0xFF000000) >> 24), (ethDataFormatVersion & 0x00FF0000) >> 16, (ethDataFormatVersion & 0x0000FF00) >> 8, ethDataFormatVersion & 0x000000FF);

        return admaNetDataOutputSetting;
    }

    /// <summary>
    /// Builds the single-target delta output with target ID 1. Its key names depend on whether the
    /// file is older than 1.8.0.0.
    /// </summary>
    private DeltaDataOutputSettings extractDeltaDataOutputSettings(INIProvider provider)
    {
        // The constructor argument 1 is the only target ID, and SetSourceTargetSettings at the end
        // fills that slot.
        var deltaDataOutputSetting = new DeltaDataOutputSettings(1);
        string deltaDataGroupKey = "Delta Data Output";
        deltaDataOutputSetting.CANResendTime = provider.ParseINIValue<int>(deltaDataGroupKey, "Delta Data CAN Resend Time", deltaDataOutputSetting.CANResendTime).Item;

        int deltaDataInterfaceNo;
        if (Version.Parse("1.8.0.0").CompareTo(this._iniVersion) > 0)
        {
            deltaDataOutputSetting.SetIPAddress(provider.ParseINIValue<IPAddress>(deltaDataGroupKey, "Ethernet Destination IP", deltaDataOutputSetting.DestinationIP).Item);
            deltaDataOutputSetting.SetPort(provider.ParseINIValue<int>(deltaDataGroupKey, "Ethernet Destination Port", deltaDataOutputSetting.DestinationPort).Item);
            // The fallback -1 maps to NONE below when the provider returns it.
            deltaDataInterfaceNo = provider.ParseINIValue<int>(deltaDataGroupKey, "Ethernet Interface No.", -1).Item;
        }
        else
        {
            deltaDataOutputSetting.SetIPAddress(provider.ParseINIValue<IPAddress>(deltaDataGroupKey, "Data Aquisition Ethernet Destination IP", deltaDataOutputSetting.DestinationIP).Item);
            deltaDataOutputSetting.SetPort(provider.ParseINIValue<int>(deltaDataGroupKey, "Data Aquisition Ethernet Destination Port", deltaDataOutputSetting.DestinationPort).Item);
            deltaDataInterfaceNo = provider.ParseINIValue<int>(deltaDataGroupKey, "Data Aquisition Ethernet Interface No.", -1).Item;
        }

        // Interface numbers are zero-based: 0 gives ETH1, 1 gives ETH2, 2 gives ETH3, and any
        // other value, including -1, gives NONE.
        deltaDataOutputSetting.SendViaInterface = deltaDataInterfaceNo == 0 ? ADMAInterface.ETH1 : deltaDataInterfaceNo == 1 ? ADMAInterface.ETH2 : deltaDataInterfaceNo == 2 ? ADMAInterface.ETH3 : ADMAInterface.NONE;


        if (Version.Parse("1.8.0.0").CompareTo(this._iniVersion) > 0)
        {
            deltaDataOutputSetting.DataOutputEnabled = provider.ParseINIValue<bool>(deltaDataGroupKey, "Delta Calculation and Output Enabled", deltaDataOutputSetting.DataOutputEnabled).Item;
        }
        else
        {
            deltaDataOutputSetting.DataOutputEnabled = provider.ParseINIValue<bool>(deltaDataGroupKey, "Delta Calculation and SR Output Enabled", deltaDataOutputSetting.DataOutputEnabled).Item;
        }
        // The reference point is parsed into ADMAPOIs, whose members also drive the POI key names
        // in extractPOISettings.
        deltaDataOutputSetting.ReferencePointForCalc = provider.ParseINIValue<ADMAPOIs>(deltaDataGroupKey, "Reference Point for Calculation", deltaDataOutputSetting.ReferencePointForCalc).Item;

        var deltaDataSourceTargetSettings = new DeltaDataSourceTargetSettings();
        if (Version.Parse("1.8.0.0").CompareTo(this._iniVersion) > 0)
        {
            deltaDataSourceTargetSettings.SourceIP = provider.ParseINIValue<IPAddress>(deltaDataGroupKey, "Ethernet Source IP", deltaDataSourceTargetSettings.SourceIP).Item;
            deltaDataSourceTargetSettings.SourcePort = provider.ParseINIValue<uint>(deltaDataGroupKey, "Ethernet Source Port", deltaDataSourceTargetSettings.SourcePort).Item;
            deltaDataSourceTargetSettings.LateralDistanceOffset = provider.ParseINIValue<double>(deltaDataGroupKey, "Lateral Distance Offset (m)", deltaDataSourceTargetSettings.LateralDistanceOffset).Item;
            deltaDataSourceTargetSettings.LongitudinalDistanceOffset = provider.ParseINIValue<double>(deltaDataGroupKey, "Longitudinal Distance Offset (m)", deltaDataSourceTargetSettings.LongitudinalDistanceOffset).Item;
        }
        else
        {
            deltaDataSourceTargetSettings.SourceIP = provider.ParseINIValue<IPAddress>(deltaDataGroupKey, "Target 1 Ethernet Source IP", deltaDataSourceTargetSettings.SourceIP).Item;
            deltaDataSourceTargetSettings.SourcePort = provider.ParseINIValue<uint>(deltaDataGroupKey, "Target 1 Ethernet Source Port", deltaDataSourceTargetSettings.SourcePort).Item;
            deltaDataSourceTargetSettings.LateralDistanceOffset = provider.ParseINIValue<double>(deltaDataGroupKey, "Target 1 Lateral Distance Offset (m)", deltaDataSourceTargetSettings.LateralDistanceOffset).Item;
            deltaDataSourceTargetSettings.LongitudinalDistanceOffset = provider.ParseINIValue<double>(deltaDataGroupKey, "Target 1 Longitudinal Distance Offset (m)", deltaDataSourceTargetSettings.LongitudinalDistanceOffset).Item;
        }

        // The target is stored under ID 1, matching the ID given to the constructor.
        deltaDataOutputSetting.SetSourceTargetSettings(deltaDataSourceTargetSettings, 1);
        return deltaDataOutputSetting;
    }

    /// <summary>
    /// Builds the five-target delta output. Unlike the single-target helper it ignores _iniVersion
    /// and always uses the Data Aquisition keys and the DAQ output switch.
    /// </summary>
    private DeltaDataOutputSettings extractMultiDeltaDataOutputSettings(INIProvider provider)
    {
        // IDs 1 to 5 are declared up front, and the loop below fills exactly those IDs.
        var deltaDataOutputSetting = new DeltaDataOutputSettings(1, 2, 3, 4, 5);
        string deltaDataGroupKey = "Delta Data Output";
        deltaDataOutputSetting.CANResendTime = provider.ParseINIValue<int>(deltaDataGroupKey, "Delta Data CAN Resend Time", deltaDataOutputSetting.CANResendTime).Item;
        
        deltaDataOutputSetting.SetIPAddress(provider.ParseINIValue<IPAddress>(deltaDataGroupKey, "Data Aquisition Ethernet Destination IP", deltaDataOutputSetting.DestinationIP).Item);
        deltaDataOutputSetting.SetPort(provider.ParseINIValue<int>(deltaDataGroupKey, "Data Aquisition Ethernet Destination Port", deltaDataOutputSetting.DestinationPort).Item);
        // Uses the same interface key, fallback and numbering as the newer branch of the
        // single-target helper.
        int deltaDataInterfaceNo = provider.ParseINIValue<int>(deltaDataGroupKey, "Data Aquisition Ethernet Interface No.", -1).Item;

        deltaDataOutputSetting.SendViaInterface = deltaDataInterfaceNo == 0 ? ADMAInterface.ETH1 : deltaDataInterfaceNo == 1 ? ADMAInterface.ETH2 : deltaDataInterfaceNo == 2 ? ADMAInterface.ETH3 : ADMAInterface.NONE;

        deltaDataOutputSetting.DataOutputEnabled = provider.ParseINIValue<bool>(deltaDataGroupKey, "Delta Calculation and DAQ Output Enabled", deltaDataOutputSetting.DataOutputEnabled).Item;
        deltaDataOutputSetting.ReferencePointForCalc = provider.ParseINIValue<ADMAPOIs>(deltaDataGroupKey, "Reference Point for Calculation", deltaDataOutputSetting.ReferencePointForCalc).Item;

        // For id 3 the keys are Target 3 Ethernet Source IP, Target 3 Ethernet Source Port and the
        // Target 3 lateral and longitudinal offsets in metres. Each target starts from a fresh
        // DeltaDataSourceTargetSettings, so fallbacks never carry over from one target to the
        // next.
        for (uint id = 1; id <= 5; id++)
        {
            var deltaDataSourceTargetSettings = new DeltaDataSourceTargetSettings();
            deltaDataSourceTargetSettings.SourceIP = provider.ParseINIValue<IPAddress>(deltaDataGroupKey, "Target " + id.ToString() + " Ethernet Source IP", deltaDataSourceTargetSettings.SourceIP).Item;
            deltaDataSourceTargetSettings.SourcePort = provider.ParseINIValue<uint>(deltaDataGroupKey, "Target " + id.ToString() + " Ethernet Source Port", deltaDataSourceTargetSettings.SourcePort).Item;
            deltaDataSourceTargetSettings.LateralDistanceOffset = provider.ParseINIValue<double>(deltaDataGroupKey, "Target " + id.ToString() + " Lateral Distance Offset (m)", deltaDataSourceTargetSettings.LateralDistanceOffset).Item;
            deltaDataSourceTargetSettings.LongitudinalDistanceOffset = provider.ParseINIValue<double>(deltaDataGroupKey, "Target " + id.ToString() + " Longitudinal Distance Offset (m)", deltaDataSourceTargetSettings.LongitudinalDistanceOffset).Item;
            deltaDataOutputSetting.SetSourceTargetSettings(deltaDataSourceTargetSettings, id);
        }

        return deltaDataOutputSetting;
    }

    /// <summary>
    /// Reads the ego-data output from the Delta Ego Data Output group, using the same 0, 1, 2 to
    /// ETH1, ETH2, ETH3 numbering as the delta outputs.
    /// </summary>
    private DeltaDataTargetOutputSettings extractDeltaDataTargetOutputSettings(INIProvider provider)
    {
        var deltaDataTargetOutputSetting = new DeltaDataTargetOutputSettings();
        string deltaEgoDataGroupKey = "Delta Ego Data Output";
        deltaDataTargetOutputSetting.SetIPAddress(provider.ParseINIValue<IPAddress>(deltaEgoDataGroupKey, "Ethernet Destination IP", deltaDataTargetOutputSetting.DestinationIP).Item);
        deltaDataTargetOutputSetting.SetPort(provider.ParseINIValue<int>(deltaEgoDataGroupKey, "Ethernet Destination Port", deltaDataTargetOutputSetting.DestinationPort).Item);
        int ethernetInterfaceNo = provider.ParseINIValue<int>(deltaEgoDataGroupKey, "Ethernet Interface No.", -1).Item;

        // Any number other than 0, 1 or 2, including the fallback -1, leaves the output on NONE.
        switch (ethernetInterfaceNo)
        {
            case 0:
                deltaDataTargetOutputSetting.SendViaInterface = ADMAInterface.ETH1;
                break;
            case 1:
                deltaDataTargetOutputSetting.SendViaInterface = ADMAInterface.ETH2;
                break;
            case 2:
                deltaDataTargetOutputSetting.SendViaInterface = ADMAInterface.ETH3;
                break;
            default:
                deltaDataTargetOutputSetting.SendViaInterface = ADMAInterface.NONE;
                break;
        }

        deltaDataTargetOutputSetting.DataOutputEnabled = provider.ParseINIValue<bool>(deltaEgoDataGroupKey, "Ego Data Output Enabled", deltaDataTargetOutputSetting.DataOutputEnabled).Item;
        deltaDataTargetOutputSetting.ReferencePointForCalc = provider.ParseINIValue<ADMAPOIs>(deltaEgoDataGroupKey, "Reference Point for Calculation", deltaDataTargetOutputSetting.ReferencePointForCalc).Item;
        return deltaDataTargetOutputSetting;
    }

    /// <summary>
    /// Reads the steering-robot output and derives its protocol version from the vendor. For ABD it
    /// also uses the firmware version passed in from system information.
    /// </summary>
    private SteeringRobotDataOutputSettings extractSteeringRobotDataOutputSettings(INIProvider provider, Version fwVersion)
    {
        var steeringRobotDataSetting = new SteeringRobotDataOutputSettings();
        string srDataGroupKey = "SteeringRobot Data Output";
        steeringRobotDataSetting.SetIPAddress(provider.ParseINIValue<IPAddress>(srDataGroupKey, "Ethernet Destination IP", steeringRobotDataSetting.DestinationIP).Item);
        steeringRobotDataSetting.SetPort(provider.ParseINIValue<int>(srDataGroupKey, "Ethernet Destination Port", steeringRobotDataSetting.DestinationPort).Item);
        int ethernetInterfaceNo = provider.ParseINIValue<int>(srDataGroupKey, "Ethernet Interface No.", -1).Item;
        switch (ethernetInterfaceNo)
        {
            case 0:
                steeringRobotDataSetting.SendViaInterface = ADMAInterface.ETH1;
                break;
            case 1:
                steeringRobotDataSetting.SendViaInterface = ADMAInterface.ETH2;
                break;
            case 2:
                steeringRobotDataSetting.SendViaInterface = ADMAInterface.ETH3;
                break;
            default:
                steeringRobotDataSetting.SendViaInterface = ADMAInterface.NONE;
                break;
        }

        // The switch, rate and vendor come from the same group as the destination, with keys
        // unprefixed by Ethernet.
        steeringRobotDataSetting.DataOutputEnabled = provider.ParseINIValue<bool>(srDataGroupKey, "Data Output Enabled", steeringRobotDataSetting.DataOutputEnabled).Item;
        steeringRobotDataSetting.DataRate = provider.ParseINIValue<ADMADataRates>(srDataGroupKey, "Frequency - (enum)", steeringRobotDataSetting.DataRate).Item;
        // The vendor must be set before the switch below, which picks the protocol version from
        // it.
        steeringRobotDataSetting.Vendor = provider.ParseINIValue<SteeringRobotVendor>(srDataGroupKey, "Protocol Format", steeringRobotDataSetting.Vendor).Item;
        switch (steeringRobotDataSetting.Vendor)
        {
            case SteeringRobotVendor.ABD:
                // The keys of the ABD version table are walked in list order. The walk finds the
                // right entry only when that order is ascending by Minor.
                var steeringRobotVersionsPlugV30 = ADMASettingsFactory.ABDSteeringRobotVersions.Keys.ToList();
                // Only firmware with major 30 gets a table lookup; any other major leaves
                // ProtocolVersion at its default, as does an empty table.
                if (fwVersion.Major == 30)
                {
                    for (int i = 0; i < steeringRobotVersionsPlugV30.Count; i++)
                    {
                        // Finds the first key whose Minor exceeds the firmware minor and takes the
                        // entry before it. With key minors 1, 3 and 5, firmware 30.4 stops at 5
                        // and takes the entry for 3.
                        if (fwVersion.Minor < steeringRobotVersionsPlugV30[i].Minor)
                        {
                            // If the first key already exceeds the firmware minor, as for 30.0
                            // against 1, no entry is taken and ProtocolVersion keeps its default.
                            if (i > 0)
                            {
                                steeringRobotDataSetting.ProtocolVersion = ADMASettingsFactory.ABDSteeringRobotVersions[steeringRobotVersionsPlugV30[i - 1]];
                            }
                            break;
                        }
                        else if (i == steeringRobotVersionsPlugV30.Count - 1)
                        {
                            // No key exceeded the firmware minor, so the newest entry applies:
                            // firmware 30.7 against 1, 3 and 5 takes the entry for 5.
                            steeringRobotDataSetting.ProtocolVersion = ADMASettingsFactory.ABDSteeringRobotVersions[steeringRobotVersionsPlugV30[i]];
                            break;
                        }
                    }
                }
                break;
            case SteeringRobotVendor.VEHICO:
                steeringRobotDataSetting.ProtocolVersion = new Version(1, 0, 0, 0);
                break;
            default:
                break;
        }
        return steeringRobotDataSetting;
    }

    /// <summary>
    /// Reads every AddOn Braking key into one object. Key names carry units such as km/h, g, ms, cm
    /// or %, and values are stored as read, without conversion.
    /// </summary>
    private ADMAAddOnBrakingOutputSettings extractADMAAddOnBrakingDataOutputSettings(INIProvider provider)
    {
        var addOnBrakingSetting = new ADMAAddOnBrakingOutputSettings();
        string addOnBrakingGroupKey = "AddOn Braking";
        // The output switch here is General - Enabled, not the Data Output Enabled key the other
        // outputs use.
        addOnBrakingSetting.DataOutputEnabled = provider.ParseINIValue<bool>(addOnBrakingGroupKey, "General - Enabled", addOnBrakingSetting.DataOutputEnabled).Item;
        addOnBrakingSetting.SetIPAddress(provider.ParseINIValue<IPAddress>(addOnBrakingGroupKey, "Ethernet Destination IP", addOnBrakingSetting.DestinationIP).Item);
        addOnBrakingSetting.SetPort(provider.ParseINIValue<int>(addOnBrakingGroupKey, "Ethernet Destination Port", addOnBrakingSetting.DestinationPort).Item);
        // Interface numbering matches the delta outputs: 0, 1 and 2 select ETH1 to ETH3, and
        // anything else selects NONE.
        int ethernetInterfaceNo = provider.ParseINIValue<int>(addOnBrakingGroupKey, "Ethernet Interface No.", -1).Item;

        switch (ethernetInterfaceNo)
        {
            case 0:
                addOnBrakingSetting.SendViaInterface = ADMAInterface.ETH1;
                break;
            case 1:
                addOnBrakingSetting.SendViaInterface = ADMAInterface.ETH2;
                break;
            case 2:
                addOnBrakingSetting.SendViaInterface = ADMAInterface.ETH3;
                break;
            default:
                addOnBrakingSetting.SendViaInterface = ADMAInterface.NONE;
                break;
        }

        // The data source and the reset and trigger ports are kept as raw unsigned numbers.
        addOnBrakingSetting.GeneralDataSource = provider.ParseINIValue<uint>(addOnBrakingGroupKey, "General - Data Source", addOnBrakingSetting.GeneralDataSource).Item;
        addOnBrakingSetting.GeneralBrakeCounterResetEnabled = provider.ParseINIValue<bool>(addOnBrakingGroupKey, "General - Brake Counter Reset Enabled", addOnBrakingSetting.GeneralBrakeCounterResetEnabled).Item;
        addOnBrakingSetting.GeneralBrakeCounterResetPort = provider.ParseINIValue<uint>(addOnBrakingGroupKey, "General - Brake Counter Reset Port", addOnBrakingSetting.GeneralBrakeCounterResetPort).Item;

        // Arming limits are kept as doubles in the units of their keys, for example a Vel. Limit
        // Up of 30 means 30 km/h.
        addOnBrakingSetting.ArmingToleranceEnabled = provider.ParseINIValue<bool>(addOnBrakingGroupKey, "Arming - Tolerance Enabled", addOnBrakingSetting.ArmingToleranceEnabled).Item;
        addOnBrakingSetting.ArmingVelLimitUp = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Arming - Vel. Limit Up - (km/h)", addOnBrakingSetting.ArmingVelLimitUp).Item;
        addOnBrakingSetting.ArmingVelLimitLow = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Arming - Vel. Limit Low - (km/h)", addOnBrakingSetting.ArmingVelLimitLow).Item;
        addOnBrakingSetting.ArmingAccelThreshold = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Arming - Accel Threshold - (g)", addOnBrakingSetting.ArmingAccelThreshold).Item;
        addOnBrakingSetting.ArmingPrearmedDuration = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Arming - Prearmed Duration - (ms)", addOnBrakingSetting.ArmingPrearmedDuration).Item;
        addOnBrakingSetting.ArmingVelAveragingTime = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Arming - Vel. Averaging Time - (ms)", addOnBrakingSetting.ArmingVelAveragingTime).Item;

        addOnBrakingSetting.AbortAXHLimit = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Abort - AXH Limit - (g)", addOnBrakingSetting.AbortAXHLimit).Item;

        addOnBrakingSetting.MainExtTriggerStartEnabled = provider.ParseINIValue<bool>(addOnBrakingGroupKey, "Main - Ext. Trigger Start Enabled", addOnBrakingSetting.MainExtTriggerStartEnabled).Item;
        addOnBrakingSetting.MainExtTriggerPort = provider.ParseINIValue<uint>(addOnBrakingGroupKey, "Main - Ext. Trigger Port", addOnBrakingSetting.MainExtTriggerPort).Item;
        addOnBrakingSetting.MainExtTriggerDelay = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Main - Ext. Trigger Delay", addOnBrakingSetting.MainExtTriggerDelay).Item;
        addOnBrakingSetting.MainExtTriggerPowerEnabled = provider.ParseINIValue<bool>(addOnBrakingGroupKey, "Main - Ext. Trigger Power Enabled", addOnBrakingSetting.MainExtTriggerPowerEnabled).Item;
        addOnBrakingSetting.MainExtTriggerStopEnabled = provider.ParseINIValue<bool>(addOnBrakingGroupKey, "Main - Ext. Trigger Stop Enabled", addOnBrakingSetting.MainExtTriggerStopEnabled).Item;
        addOnBrakingSetting.MainVelTriggerEnabled = provider.ParseINIValue<bool>(addOnBrakingGroupKey, "Main - Vel. Trigger Enabled", addOnBrakingSetting.MainVelTriggerEnabled).Item;
        addOnBrakingSetting.MainVelTriggerStartVelocity = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Main - Vel. Trigger Start Velocity - (km/h)", addOnBrakingSetting.MainVelTriggerStartVelocity).Item;
        addOnBrakingSetting.MainVelTriggerStopVelocity = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Main - Vel. Trigger Stop Velocity - (km/h)", addOnBrakingSetting.MainVelTriggerStopVelocity).Item;
        addOnBrakingSetting.MainVelTriggerStartVelocityMode = provider.ParseINIValue<uint>(addOnBrakingGroupKey, "Main - Vel. Trigger Start Velocity Mode", addOnBrakingSetting.MainVelTriggerStartVelocityMode).Item;

        addOnBrakingSetting.IntermVelWindowCalcEnabled = provider.ParseINIValue<bool>(addOnBrakingGroupKey, "Interm - Vel. Window Calc Enabled", addOnBrakingSetting.IntermVelWindowCalcEnabled).Item;
        addOnBrakingSetting.IntermVelTriggerStartVelocity = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Interm - Vel. Trigger Start Velocity - (km/h)", addOnBrakingSetting.IntermVelTriggerStartVelocity).Item;
        addOnBrakingSetting.IntermVelTriggerStopVelocity = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Interm - Vel. Trigger Stop Velocity - (km/h)", addOnBrakingSetting.IntermVelTriggerStopVelocity).Item;

        // The MFDD start and stop values are percentages of speed, stored as read; nothing checks
        // that start exceeds stop.
        addOnBrakingSetting.CalcNormingVelocity = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Calc - Norming Velocity - (km/h)", addOnBrakingSetting.CalcNormingVelocity).Item;
        addOnBrakingSetting.CalcMFDDPercentOfSpeedStart = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Calc - MFDD Percent Of Speed Start - (%)", addOnBrakingSetting.CalcMFDDPercentOfSpeedStart).Item;
        addOnBrakingSetting.CalcMFDDPercentOfSpeedStop = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Calc - MFDD Percent Of Speed Stop - (%)", addOnBrakingSetting.CalcMFDDPercentOfSpeedStop).Item;

        addOnBrakingSetting.StatusEstimatedQualityThreshold = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Status - Estimated Quality Threshold - (cm)", addOnBrakingSetting.StatusEstimatedQualityThreshold).Item;
        addOnBrakingSetting.StatusVelThreshold1 = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Status - Vel. Threshold 1 - (km/h)", addOnBrakingSetting.StatusVelThreshold1).Item;
        addOnBrakingSetting.StatusVelThreshold2 = provider.ParseINIValue<double>(addOnBrakingGroupKey, "Status - Vel. Threshold 2 - (km/h)", addOnBrakingSetting.StatusVelThreshold2).Item;

        return addOnBrakingSetting;
    }

    private ADMASettingObjects.LatDevDataOutputSettings extractLatDevDataOutputSettings(INIProvider provider)
    {
        var latDevDataSetting = new ADMASettingObjects.LatDevDataOutputSettings();
        string latDataGroupKey = "AddOn LatDev";
        latDevDataSetting.DataOutputEnabled = provider.ParseINIValue<bool>(latDataGroupKey, "General - Enabled", latDevDataSetting.DataOutputEnabled).Item;
        latDevDataSetting.SetIPAddress(provider.ParseINIValue<IPAddress>(latDataGroupKey, "Ethernet Destination IP", latDevDataSetting.DestinationIP).Item);
        latDevDataSetting.SetPort(provider.ParseINIValue<int>(latDataGroupKey, "Ethernet Destination Port", latDevDataSetting.DestinationPort).Item);
        int ethernetInterfaceNo = provider.ParseINIValue<int>(latDataGroupKey, "Ethernet Interface No.", -1).Item;

        switch (ethernetInterfaceNo)
        {
            case 0:
                latDevDataSetting.SendViaInterface = ADMAInterface.ETH1;
                break;
            case 1:
                latDevDataSetting.SendViaInterface = ADMAInterface.ETH2;
                break;
            case 2:
                latDevDataSetting.SendViaInterface = ADMAInterface.ETH3;
                break;
            default:
                latDevDataSetting.SendViaInterface = ADMAInterface.NONE;
                break;
        }
        return latDevDataSetting;
    }

    /// <summary>
    /// The raw GNSS output has its own interface numbering, which includes the serial ports.
    /// </summary>
    private GNSSRawDataOutputSettings extractGNSSRawDataOutputSettings(INIProvider provider)
    {
        var gnssRawDataSetting = new GNSSRawDataOutputSettings();
        string gpsRawDataGroupKey = "GPS Raw Data Output";
        gnssRawDataSetting.DataOutputEnabled = provider.ParseINIValue<bool>(gpsRawDataGroupKey, "Output Enabled", gnssRawDataSetting.DataOutputEnabled).Item;
        gnssRawDataSetting.SetIPAddress(provider.ParseINIValue<IPAddress>(gpsRawDataGroupKey, "Ethernet Output - Destination IP", gnssRawDataSetting.DestinationIP).Item);
        gnssRawDataSetting.SetPort(provider.ParseINIValue<int>(gpsRawDataGroupKey, "Ethernet Output - Destination Port", gnssRawDataSetting.DestinationPort).Item);
        int outputInterface = provider.ParseINIValue<int>(gpsRawDataGroupKey, "Output Interface", -1).Item;

        // Here 0 is Aux, 1 is Modem, and 2 to 4 are ETH1 to ETH3, unlike the other outputs where 0
        // means ETH1. Any other value, including -1, gives NONE.
        switch (outputInterface)
        {
            case 0:
                gnssRawDataSetting.SendViaInterface = ADMAInterface.Aux;
                break;
            case 1:
                gnssRawDataSetting.SendViaInterface = ADMAInterface.Modem;
                break;
            case 2:
                gnssRawDataSetting.SendViaInterface = ADMAInterface.ETH1;
                break;
            case 3:
                gnssRawDataSetting.SendViaInterface = ADMAInterface.ETH2;
                break;
            case 4:
                gnssRawDataSetting.SendViaInterface = ADMAInterface.ETH3;
                break;
            default:
                gnssRawDataSetting.SendViaInterface = ADMAInterface.NONE;
                break;
        }
        return gnssRawDataSetting;
    }

    /// <summary>
    /// Adds three UART interfaces in order: COM with fixed values, then Modem and Aux read from the
    /// file.
    /// </summary>
    private UARTModuleSettings extractUARTModuleSettings(INIProvider provider)
    {
        var uartModuleSetting = new UARTModuleSettings();
        // COM is never read from the file; it is always 9600 baud, 8 data bits and handshake 0.
        UARTInterfaceSettings serial1InterfaceSetting = new(ADMAInterface.COM) { BaudRate = UARTBaudrates.Bps_9600, DataBits = 8, Handshake = 0 };
        uartModuleSetting.AddUARTInterfaceSetting(serial1InterfaceSetting);
        // extractUARTInterfaceSettings returns null for interfaces other than Modem and Aux, so
        // only these two are passed to it.
        uartModuleSetting.AddUARTInterfaceSetting(extractUARTInterfaceSettings(provider, ADMAInterface.Modem));
        uartModuleSetting.AddUARTInterfaceSetting(extractUARTInterfaceSettings(provider, ADMAInterface.Aux));
        return uartModuleSetting;
    }

    /// <summary>
    /// Maps the interface to its group name, then reads baud rate, data bits and handshake from
    /// that group.
    /// </summary>
    private UARTInterfaceSettings? extractUARTInterfaceSettings(INIProvider provider, ADMAInterface uartInterface)
    {
        var uartInterfaceSetting = new UARTInterfaceSettings(uartInterface);
        string groupKey = string.Empty;
        switch (uartInterface)
        {
            case ADMAInterface.Modem:
                groupKey = "Modem Port";
                break;
            case ADMAInterface.Aux:
                groupKey = "Aux-System-Port";
                break;
            default:
                // Unsupported interfaces return null before any read is made.
                return null;
        }

        // The baud key is parsed into UARTBaudrates, so ParseINIValue must map the stored value
        // onto a member.
        uartInterfaceSetting.BaudRate = provider.ParseINIValue<UARTBaudrates>(groupKey, "Baudrate - (Baud)", uartInterfaceSetting.BaudRate).Item;
        uartInterfaceSetting.DataBits = provider.ParseINIValue<int>(groupKey, "Data Bits", uartInterfaceSetting.DataBits).Item;
        uartInterfaceSetting.Handshake = provider.ParseINIValue<int>(groupKey, "Handshake", uartInterfaceSetting.Handshake).Item;

        switch (provider.ParseINIValue<int>(groupKey, "Stop Bits", -1).Item)
        {
            case -1: 
                break;
            case 0: 
                break;
            case 1: 
                break;
            default: 
                break;
        }

        return uartInterfaceSetting;
    }

    /// <summary>
    /// For every ADMAPOIs member except None, reads a name and X, Y and Z offsets in centimetres,
    /// using the member name as the key prefix.
    /// </summary>
    private POISettingsCollection extractPOISettings(INIProvider provider)
    {
        POISettingsCollection poiSettingCollection = new POISettingsCollection();

        string groupKey = "POIs";

        // Adding a member to ADMAPOIs adds its keys here automatically: a member named P is read
        // from P Alias Name, P to ADMA Position Offset X - (cm), and so on.
        foreach (ADMAPOIs poi in Enum.GetValues(typeof(ADMAPOIs)))
        {
            // None is skipped, so it never gets a POISettings entry in the collection.
            if (poi == ADMAPOIs.None)
            {
                continue;
            }
            var poiSetting = new POISettings(poi);
            poiSetting.POIName = provider.ParseINIValue<string>(groupKey, $"{poi} Alias Name", poiSetting.POIName).Item;
            poiSetting.OffsetX = provider.ParseINIValue<double>(groupKey, $"{poi} to ADMA Position Offset X - (cm)", poiSetting.OffsetX).Item;
            poiSetting.OffsetY = provider.ParseINIValue<double>(groupKey, $"{poi} to ADMA Position Offset Y - (cm)", poiSetting.OffsetY).Item;
            poiSetting.OffsetZ = provider.ParseINIValue<double>(groupKey, $"{poi} to ADMA Position Offset Z - (cm)", poiSetting.OffsetZ).Item;

            poiSettingCollection.SetPOI(poiSetting);
        }

        return poiSettingCollection;
    }

    /// <summary>
    /// Reads angle offsets in degrees and position offsets in centimetres, for the external
    /// velocity sensor and both GNSS antennas, from the Mounting Offsets group.
    /// </summary>
    private MountingOffsetsSettings extractMountingOffsetSettings(INIProvider provider)
    {
        MountingOffsetsSettings mountingOffsetSetting = new MountingOffsetsSettings();

        string groupKey = "Mounting Offsets";
        mountingOffsetSetting.AngleOffsetX = provider.ParseINIValue<double>(groupKey, "Offset Angle X - (deg)", mountingOffsetSetting.AngleOffsetX).Item;
        mountingOffsetSetting.AngleOffsetY = provider.ParseINIValue<double>(groupKey, "Offset Angle Y - (deg)", mountingOffsetSetting.AngleOffsetY).Item;
        mountingOffsetSetting.AngleOffsetZ = provider.ParseINIValue<double>(groupKey, "Offset Angle Z - (deg)", mountingOffsetSetting.AngleOffsetZ).Item;
        // The external velocity sensor has only a Z angle offset and only X and Y position
        // offsets, so no other axes are read for it.
        mountingOffsetSetting.AngleOffsetExtVelocityZ = provider.ParseINIValue<double>(groupKey, "Offset Angle Ext. Velocity Z - (deg)", mountingOffsetSetting.AngleOffsetExtVelocityZ).Item;

        mountingOffsetSetting.PositionOffsetExtVelocityX = provider.ParseINIValue<double>(groupKey, "Offset Position Ext. Velocity X - (cm)", mountingOffsetSetting.PositionOffsetExtVelocityX).Item;
        mountingOffsetSetting.PositionOffsetExtVelocityY = provider.ParseINIValue<double>(groupKey, "Offset Position Ext. Velocity Y - (cm)", mountingOffsetSetting.PositionOffsetExtVelocityY).Item;

        // Antenna 1 uses the GPS-Antenna keys, and antenna 2 uses the GPS-Dual-Antenna keys.
        mountingOffsetSetting.PositionOffsetGNSSAntenna1X = provider.ParseINIValue<double>(groupKey, "Offset Position GPS-Antenna X - (cm)", mountingOffsetSetting.PositionOffsetGNSSAntenna1X).Item;
        mountingOffsetSetting.PositionOffsetGNSSAntenna1Y = provider.ParseINIValue<double>(groupKey, "Offset Position GPS-Antenna Y - (cm)", mountingOffsetSetting.PositionOffsetGNSSAntenna1Y).Item;
        mountingOffsetSetting.PositionOffsetGNSSAntenna1Z = provider.ParseINIValue<double>(groupKey, "Offset Position GPS-Antenna Z - (cm)", mountingOffsetSetting.PositionOffsetGNSSAntenna1Z).Item;

        mountingOffsetSetting.PositionOffsetGNSSAntenna2X = provider.ParseINIValue<double>(groupKey, "Offset Position GPS-Dual-Antenna X - (cm)", mountingOffsetSetting.PositionOffsetGNSSAntenna2X).Item;
        mountingOffsetSetting.PositionOffsetGNSSAntenna2Y = provider.ParseINIValue<double>(groupKey, "Offset Position GPS-Dual-Antenna Y - (cm)", mountingOffsetSetting.PositionOffsetGNSSAntenna2Y).Item;
        mountingOffsetSetting.PositionOffsetGNSSAntenna2Z = provider.ParseINIValue<double>(groupKey, "Offset Position GPS-Dual-Antenna Z - (cm)", mountingOffsetSetting.PositionOffsetGNSSAntenna2Z).Item;

        return mountingOffsetSetting;
    }

    /// <summary>
    /// Reads the External Velocity group. Analog scale factors are in mV per m/s and digital ones
    /// in m per pulse, as the key names state, and all are stored as floats without conversion.
    /// </summary>
    private ADMAExternVelocitySettings extractADMAExternalVelocitySettings(INIProvider provider)
    {
        var externalVelocitySetting = new ADMAExternVelocitySettings();
        string groupKey = "External Velocity";

        externalVelocitySetting.AnalogXSf = provider.ParseINIValue<float>(groupKey, "Analog Scale Factor X - (mV/(m/s))", externalVelocitySetting.AnalogXSf).Item;
        externalVelocitySetting.AnalogXStddev = provider.ParseINIValue<float>(groupKey, "Analog Std. Deviation X - (m/s)", externalVelocitySetting.AnalogXStddev).Item;
        externalVelocitySetting.AnalogYSf = provider.ParseINIValue<float>(groupKey, "Analog Scale Factor Y - (mV/(m/s))", externalVelocitySetting.AnalogYSf).Item;
        externalVelocitySetting.AnalogYStddev = provider.ParseINIValue<float>(groupKey, "Analog Std. Deviation Y - (m/s)", externalVelocitySetting.AnalogYStddev).Item;

        externalVelocitySetting.CorrectInsVelZActive = provider.ParseINIValue<bool>(groupKey, "INS-Vel-Z Correction Enabled", externalVelocitySetting.CorrectInsVelZActive).Item;
        externalVelocitySetting.Delay = provider.ParseINIValue<float>(groupKey, "Sensor Signal Delay - (ms)", externalVelocitySetting.Delay).Item;

        externalVelocitySetting.DigitalXSf = provider.ParseINIValue<float>(groupKey, "Digital Scale Factor X - (m/pulse)", externalVelocitySetting.DigitalXSf).Item;
        externalVelocitySetting.DigitalXStddev = provider.ParseINIValue<float>(groupKey, "Digital Std. Deviation X - (m/s)", externalVelocitySetting.DigitalXStddev).Item;
        externalVelocitySetting.DigitalYSf = provider.ParseINIValue<float>(groupKey, "Digital Scale Factor Y - (m/pulse)", externalVelocitySetting.DigitalYSf).Item;
        externalVelocitySetting.DigitalYStddev = provider.ParseINIValue<float>(groupKey, "Digital Std. Deviation Y - (m/s)", externalVelocitySetting.DigitalYStddev).Item;

        // The Kalman-filter key is named as a switch but parsed into the EvelKFState enum, so
        // ParseINIValue must map the stored value onto a member.
        externalVelocitySetting.KfActive = provider.ParseINIValue<EvelKFState>(groupKey, "Ext. Velocity Signal Kalman Filtering Enabled", externalVelocitySetting.KfActive).Item;
        externalVelocitySetting.OutageLogicActive = provider.ParseINIValue<bool>(groupKey, "Using Outage-Logic Enabled", externalVelocitySetting.OutageLogicActive).Item;
        // The outage time is in whole seconds and is parsed as int.
        externalVelocitySetting.OutageTime = provider.ParseINIValue<int>(groupKey, "Max. Time of Sensor Data Outage - (s)", externalVelocitySetting.OutageTime).Item;
        externalVelocitySetting.Source = provider.ParseINIValue<EvelSource>(groupKey, "Sensor Signal Type (A/D)", externalVelocitySetting.Source).Item;
        externalVelocitySetting.XActive = provider.ParseINIValue<bool>(groupKey, "Use of Sensor Signal X Enabled", externalVelocitySetting.XActive).Item;

        return externalVelocitySetting;
    }

    /// <summary>
    /// Reads four input and four output channels. Groups are numbered 1 to 4 while array indexes
    /// run 0 to 3, so AnalogIn and DigitalOut must each hold at least four entries.
    /// </summary>
    private ADMASignalIOSettings extractADMASignalIOSettings(INIProvider provider)
    {
        ADMASignalIOSettings signalIOSetting = new ADMASignalIOSettings();
        string groupKey;
        ushort i = 0;

        while (i < 4)
        {
            // Index 0 reads SignalIn1 and SignalOut1; index 3 reads SignalIn4 and SignalOut4.
            string id = (i + 1).ToString();
            groupKey = "SignalIn" + id;
            signalIOSetting.AnalogIn[i].Active = provider.ParseINIValue<bool>(groupKey, $"Input Enabled", signalIOSetting.AnalogIn[i].Active).Item;
            // Keys named as switches, such as Active Low Enabled or Frequency Edge Falling
            // Enabled, are parsed into enums rather than bools.
            signalIOSetting.AnalogIn[i].ActiveType = provider.ParseINIValue<AnalogInActiveType>(groupKey, $"Active Low Enabled", signalIOSetting.AnalogIn[i].ActiveType).Item;
            signalIOSetting.AnalogIn[i].Mode = provider.ParseINIValue<AnalogInMode>(groupKey, $"Signal Type", signalIOSetting.AnalogIn[i].Mode).Item;
            groupKey = "SignalOut" + id;
            signalIOSetting.DigitalOut[i].Active = provider.ParseINIValue<bool>(groupKey, $"Output Enabled", signalIOSetting.DigitalOut[i].Active).Item;
            signalIOSetting.DigitalOut[i].Frequency = provider.ParseINIValue<DigitalOutFrequency>(groupKey, $"Frequency - (Hz)", signalIOSetting.DigitalOut[i].Frequency).Item;
            signalIOSetting.DigitalOut[i].FrequencyEdge = provider.ParseINIValue<FrequencyEdge>(groupKey, $"Frequency Edge Falling Enabled", signalIOSetting.DigitalOut[i].FrequencyEdge).Item;
            signalIOSetting.DigitalOut[i].FrequencyPulseWidth = provider.ParseINIValue<int>(groupKey, $"Frequency Pulse Width - (us)", signalIOSetting.DigitalOut[i].FrequencyPulseWidth).Item;
            signalIOSetting.DigitalOut[i].Mode = provider.ParseINIValue<DigitalOutMode>(groupKey, $"Mode", signalIOSetting.DigitalOut[i].Mode).Item;
            // The pulse distance is in centimetres per pulse, stored as an int.
            signalIOSetting.DigitalOut[i].PulsesDist = provider.ParseINIValue<int>(groupKey, $"Pulses Scale Factor - (cm/pulse)", signalIOSetting.DigitalOut[i].PulsesDist).Item;
            signalIOSetting.DigitalOut[i].StatusPolarity = provider.ParseINIValue<StatusPolarity>(groupKey, $"Status Polarity Active Low Enabled", signalIOSetting.DigitalOut[i].StatusPolarity).Item;
            signalIOSetting.DigitalOut[i].StatusType = provider.ParseINIValue<DigitalOutStatusType>(groupKey, $"Status Type", signalIOSetting.DigitalOut[i].StatusType).Item;
            i++;
        }

        return signalIOSetting;
    }

    /// <summary>
    /// Reads standstill, auto-init, heading-control and dual-antenna parameters from the Parameters
    /// group. The standstill values stay in the scaled units the keys name, so 5 at 0.1*deg/s means
    /// 0.5 deg/s.
    /// </summary>
    private ADMASystemSettings extractADMASystemSettings(INIProvider provider)
    {
        ADMASystemSettings systemSetting = new ADMASystemSettings();
        string groupKey = "Parameters";
        systemSetting.StandstillMaxRateRest = provider.ParseINIValue<int>(groupKey, "Standstill Detection - Max. Turn Rate - (0.1*deg/s)", systemSetting.StandstillMaxRateRest).Item;
        systemSetting.StandstillMaxVelRest = provider.ParseINIValue<int>(groupKey, "Standstill Detection - Max. Velocity - (0.01*m/s)", systemSetting.StandstillMaxVelRest).Item;
        systemSetting.MinVelForAutoInit = provider.ParseINIValue<int>(groupKey, "AutoInit - Min. Velocity for Execution - (m/s)", systemSetting.MinVelForAutoInit).Item;
        systemSetting.MinVelForHeadingControl = provider.ParseINIValue<int>(groupKey, "Heading Control - Min. Velocity for Execution - (m/s)", systemSetting.MinVelForHeadingControl).Item;
        // The dual-antenna read keeps its full result, and its ResultState becomes this object's
        // state; the other reads here keep only Item.
        var dualAntennaMode = provider.ParseINIValue<DualAntennaMode>(groupKey, "Use of Dual-Antenna", systemSetting.DualAntennaMode);
        systemSetting.DualAntennaMode = dualAntennaMode.Item;
        systemSetting.ResultState = dualAntennaMode.ResultState;
        return systemSetting;
    }

    /// <summary>
    /// Reads GPS receiver options from the GPS group, and correction-data source and forwarding
    /// from DGPS Correction Data.
    /// </summary>
    private GNSSCorrectionDataSettings extractGNSSCorrectionDataSettings(INIProvider provider)
    {
        var gnssCorrectionSetting = new GNSSCorrectionDataSettings();
        string gpsGroupKey = "GPS";
        string dgpsGroupKey = "DGPS Correction Data";
        gnssCorrectionSetting.GPSActiveType = provider.ParseINIValue<GPSActiveType>(gpsGroupKey, "Active Type", gnssCorrectionSetting.GPSActiveType).Item;
        gnssCorrectionSetting.GPSGPGGAActive = provider.ParseINIValue<bool>(gpsGroupKey, "Output of GPGGA Log Enabled", gnssCorrectionSetting.GPSGPGGAActive).Item;
        gnssCorrectionSetting.GPSPreset = provider.ParseINIValue<GPSPreset>(gpsGroupKey, "DGPS Preset Option", gnssCorrectionSetting.GPSPreset).Item;
        // Format, source and forwarding interface are each parsed into their own enum, with the
        // object's current values as fallbacks.
        gnssCorrectionSetting.DGPSFormat = provider.ParseINIValue<GPSCorrectionDataFormat>(dgpsGroupKey, "Data Format", gnssCorrectionSetting.DGPSFormat).Item;
        gnssCorrectionSetting.DGPSSource = provider.ParseINIValue<GPSCorrectionDataSource>(dgpsGroupKey, "Data Source", gnssCorrectionSetting.DGPSSource).Item;
        gnssCorrectionSetting.DGPSSourceIp = provider.ParseINIValue<IPAddress>(dgpsGroupKey, "Data Source Ethernet-IP", gnssCorrectionSetting.DGPSSourceIp).Item;
        gnssCorrectionSetting.DGPSSourcePort = provider.ParseINIValue<int>(dgpsGroupKey, "Data Source Ethernet-Port", gnssCorrectionSetting.DGPSSourcePort).Item;
        gnssCorrectionSetting.DGPSForwardingActive = provider.ParseINIValue<bool>(dgpsGroupKey, "Forwarding of Correction Data Enabled", gnssCorrectionSetting.DGPSForwardingActive).Item;
        gnssCorrectionSetting.DGPSForwardingDestinationIP = provider.ParseINIValue<IPAddress>(dgpsGroupKey, "Forwarding over Ethernet - Destination IP", gnssCorrectionSetting.DGPSForwardingDestinationIP).Item;
        gnssCorrectionSetting.DGPSForwardingDestinationPort = provider.ParseINIValue<int>(dgpsGroupKey, "Forwarding over Ethernet - Destination Port", gnssCorrectionSetting.DGPSForwardingDestinationPort).Item;
        gnssCorrectionSetting.ForwardingInterface = provider.ParseINIValue<CorrectionDataForwardingInterface>(dgpsGroupKey, "Forwarding Interface", gnssCorrectionSetting.ForwardingInterface).Item;

        return gnssCorrectionSetting;
    }

    /// <summary>
    /// Returns a default SensorInformation without reading the provider, so sensor details never
    /// come from the INI file.
    /// </summary>
    private SensorInformation extractSensorInformation(INIProvider provider)
    {
        return new SensorInformation();
    }

    /// <summary>
    /// Reads the quality thresholds from three groups and the side-slip limit from Parameters.
    /// Values stay in the scaled integer units of their key names.
    /// </summary>
    private ThresholdSettings ExtractThresholdSettings(INIProvider provider)
    {
        var thresholdSetting = new ThresholdSettings();

        string posQualityGroupKey = "Position Quality";
        string speedQualityGroupKey = "Speed Quality";
        string tiltQualityGroupKey = "Tilt Quality";

        // Position thresholds are in hundredths of a metre: a stored 50 means 0.5 m.
        thresholdSetting.PosGreenToYellow = provider.ParseINIValue<int>(posQualityGroupKey, "Threshold Green to Yellow - (0.01*m)", thresholdSetting.PosGreenToYellow).Item;
        thresholdSetting.PosYellowToRed = provider.ParseINIValue<int>(posQualityGroupKey, "Threshold Yellow to Red - (0.01*m)", thresholdSetting.PosYellowToRed).Item;

        // Speed thresholds are in hundredths of a metre per second, and tilt thresholds below are
        // in hundredths of a degree.
        thresholdSetting.SpeedGreenToYellow = provider.ParseINIValue<int>(speedQualityGroupKey, "Threshold Green to Yellow - (0.01*m/s)", thresholdSetting.SpeedGreenToYellow).Item;
        thresholdSetting.SpeedYellowToRed = provider.ParseINIValue<int>(speedQualityGroupKey, "Threshold Yellow to Red - (0.01*m/s)", thresholdSetting.SpeedYellowToRed).Item;

        thresholdSetting.TiltGreenToYellow = provider.ParseINIValue<int>(tiltQualityGroupKey, "Threshold Green to Yellow - (0.01*deg)", thresholdSetting.TiltGreenToYellow).Item;
        thresholdSetting.TiltYellowToRed = provider.ParseINIValue<int>(tiltQualityGroupKey, "Threshold Yellow to Red - (0.01*deg)", thresholdSetting.TiltYellowToRed).Item;

        // The maximum side slip angle comes from Parameters, the group extractADMASystemSettings
        // also reads, and is in whole degrees.
        thresholdSetting.MaxSsa = provider.ParseINIValue<int>("Parameters", "Skid Detection - Max. Side Slip Angle - (deg)", thresholdSetting.MaxSsa).Item;
        return thresholdSetting;
    }
}
