/*
 * Maps a settings tag and a device firmware version to the dotted JSON path under which that value
 * is stored, picking one of six read-only lookup tables by firmware version. The public
 * GetJSONPath chooses the table. The firmware-number tag goes straight to the oldest table before
 * any version is looked at. Every other tag walks a chain of version thresholds from newest to
 * oldest and takes the first threshold the version meets or exceeds. The private overload then
 * looks the tag up in the chosen table and returns string.Empty when the key is missing. The
 * tables are static fields filled once during type initialization and wrapped in
 * ReadOnlyDictionary, and no code here changes them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SelreBex.DeviceSettingsIO.ADMA
{
    /// <summary>The ADMA settings JSON paths collection.</summary>
    /// <remarks>
    /// The tables before 35.3.1.6 hold only the firmware version path. The 35.3.1.6 table (used for 35.3.1.6 and later)
    /// holds a path for every tag the JSON factory reads and for <see cref="JSONTag.SystemState"/>: "Status." for the system
    /// information and state tags, "Settings." for all others, followed by the tag name with '_' written as '.'
    /// (SystemInformation_FWNo maps to "Status.SystemInformation.FwVersion" there; the firmware version is read from "FWNo" for every firmware).
    /// </remarks>
    public static partial class ADMASettingsJSONPathsCollection
    {
        #region Constants and Fields

        /// <summary>ADMA version 30.10.0.0 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v30_10_0_0_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>()
        {
            { JSONTag.SystemInformation_FWNo, "FWNo" },
        });

        /// <summary>ADMA version 35.1.0.17 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_1_0_17_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
        });

        /// <summary>ADMA version 35.2.0.0 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_2_0_0_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
        });

        /// <summary>ADMA version 35.3.0.10 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_3_0_10_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
        });

        /// <summary>ADMA version 35.3.0.14 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_3_0_14_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
        });

        /// <summary>ADMA version 35.3.1.6 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_3_1_6_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.AddOnBraking_Active, "Settings.AddOnBraking.Active" },
            { JSONTag.AddOnBraking_ArmingAbort, "Settings.AddOnBraking.ArmingAbort" },
            { JSONTag.AddOnBraking_ArmingBoundAXH, "Settings.AddOnBraking.ArmingBoundAXH" },
            { JSONTag.AddOnBraking_ArmingLowerLimit, "Settings.AddOnBraking.ArmingLowerLimit" },
            { JSONTag.AddOnBraking_ArmingUpperLimit, "Settings.AddOnBraking.ArmingUpperLimit" },
            { JSONTag.AddOnBraking_CounterResetActive, "Settings.AddOnBraking.CounterResetActive" },
            { JSONTag.AddOnBraking_CounterResetPort, "Settings.AddOnBraking.CounterResetPort" },
            { JSONTag.AddOnBraking_DestinationIP, "Settings.AddOnBraking.DestinationIP" },
            { JSONTag.AddOnBraking_DestinationPort, "Settings.AddOnBraking.DestinationPort" },
            { JSONTag.AddOnBraking_ViaInterface, "Settings.AddOnBraking.ViaInterface" },
            { JSONTag.AddOnBraking_DataSource, "Settings.AddOnBraking.DataSource" },
            { JSONTag.AddOnBraking_EstQualityThreshold, "Settings.AddOnBraking.EstQualityThreshold" },
            { JSONTag.AddOnBraking_ExternTrigger1Active, "Settings.AddOnBraking.ExternTrigger1Active" },
            { JSONTag.AddOnBraking_ExternTrigger1Port, "Settings.AddOnBraking.ExternTrigger1Port" },
            { JSONTag.AddOnBraking_ExternTrigger1Stop, "Settings.AddOnBraking.ExternTrigger1Stop" },
            { JSONTag.AddOnBraking_PwrOnTrigger, "Settings.AddOnBraking.PwrOnTrigger" },
            { JSONTag.AddOnBraking_StartVelocity1, "Settings.AddOnBraking.StartVelocity1" },
            { JSONTag.AddOnBraking_StartVelocity2, "Settings.AddOnBraking.StartVelocity2" },
            { JSONTag.AddOnBraking_StartVelocityPerCent, "Settings.AddOnBraking.StartVelocityPerCent" },
            { JSONTag.AddOnBraking_StopVelocity1, "Settings.AddOnBraking.StopVelocity1" },
            { JSONTag.AddOnBraking_StopVelocity2, "Settings.AddOnBraking.StopVelocity2" },
            { JSONTag.AddOnBraking_Velocity1AutoMode, "Settings.AddOnBraking.Velocity1AutoMode" },
            { JSONTag.AddOnBraking_StopVelocityPerCent, "Settings.AddOnBraking.StopVelocityPerCent" },
            { JSONTag.AddOnBraking_VelocityThreshold1, "Settings.AddOnBraking.VelocityThreshold1" },
            { JSONTag.AddOnBraking_VelocityThreshold2, "Settings.AddOnBraking.VelocityThreshold2" },
            { JSONTag.AddOnBraking_VelocityTrigger1Active, "Settings.AddOnBraking.VelocityTrigger1Active" },
            { JSONTag.AddOnBraking_VelocityTrigger2Active, "Settings.AddOnBraking.VelocityTrigger2Active" },
            { JSONTag.AddOnBraking_VXHAverageTime, "Settings.AddOnBraking.VXHAverageTime" },
            { JSONTag.AddOnBraking_VXHNorming, "Settings.AddOnBraking.VXHNorming" },
            { JSONTag.AddOnDelta_HunterActive, "Settings.AddOnDelta.HunterActive" },
            { JSONTag.AddOnDelta_HunterActive_SR, "Settings.AddOnDelta.HunterActive.SR" },
            { JSONTag.AddOnDelta_HunterCANResendTime, "Settings.AddOnDelta.HunterCANResendTime" },
            { JSONTag.AddOnDelta_HunterCANSourceTarget, "Settings.AddOnDelta.HunterCANSourceTarget" },
            { JSONTag.AddOnDelta_HunterDestinationIP, "Settings.AddOnDelta.HunterDestinationIP" },
            { JSONTag.AddOnDelta_HunterDestinationIP_SR, "Settings.AddOnDelta.HunterDestinationIP.SR" },
            { JSONTag.AddOnDelta_HunterDestinationPort, "Settings.AddOnDelta.HunterDestinationPort" },
            { JSONTag.AddOnDelta_HunterDestinationPort_SR, "Settings.AddOnDelta.HunterDestinationPort.SR" },
            { JSONTag.AddOnDelta_HunterFrequency, "Settings.AddOnDelta.HunterFrequency" },
            { JSONTag.AddOnDelta_HunterViaInterface, "Settings.AddOnDelta.HunterViaInterface" },
            { JSONTag.AddOnDelta_HunterViaInterface_SR, "Settings.AddOnDelta.HunterViaInterface.SR" },
            { JSONTag.AddOnDelta_HunterProtocolVersion, "Settings.AddOnDelta.HunterProtocolVersion" },
            { JSONTag.AddOnDelta_HunterProtocolVersion_SR, "Settings.AddOnDelta.HunterProtocolVersion.SR" },
            { JSONTag.AddOnDelta_HunterSourceTarget_SR, "Settings.AddOnDelta.HunterSourceTarget.SR" },
            { JSONTag.AddOnDelta_HunterSourceIP, "Settings.AddOnDelta.HunterSourceIP" },
            { JSONTag.AddOnDelta_HunterSourcePort, "Settings.AddOnDelta.HunterSourcePort" },
            { JSONTag.AddOnDelta_HunterReferencePoint, "Settings.AddOnDelta.HunterReferencePoint" },
            { JSONTag.AddOnDelta_HunterLatDistanzOffset, "Settings.AddOnDelta.HunterLatDistanzOffset" },
            { JSONTag.AddOnDelta_HunterLongDistanzOffset, "Settings.AddOnDelta.HunterLongDistanzOffset" },
            { JSONTag.AddOnDelta_HunterLatDistanzOffset_Target1, "Settings.AddOnDelta.HunterLatDistanzOffset.Target1" },
            { JSONTag.AddOnDelta_HunterLongDistanzOffset_Target1, "Settings.AddOnDelta.HunterLongDistanzOffset.Target1" },
            { JSONTag.AddOnDelta_HunterLatDistanzOffset_Target2, "Settings.AddOnDelta.HunterLatDistanzOffset.Target2" },
            { JSONTag.AddOnDelta_HunterLongDistanzOffset_Target2, "Settings.AddOnDelta.HunterLongDistanzOffset.Target2" },
            { JSONTag.AddOnDelta_HunterLatDistanzOffset_Target3, "Settings.AddOnDelta.HunterLatDistanzOffset.Target3" },
            { JSONTag.AddOnDelta_HunterLongDistanzOffset_Target3, "Settings.AddOnDelta.HunterLongDistanzOffset.Target3" },
            { JSONTag.AddOnDelta_HunterLatDistanzOffset_Target4, "Settings.AddOnDelta.HunterLatDistanzOffset.Target4" },
            { JSONTag.AddOnDelta_HunterLongDistanzOffset_Target4, "Settings.AddOnDelta.HunterLongDistanzOffset.Target4" },
            { JSONTag.AddOnDelta_HunterLatDistanzOffset_Target5, "Settings.AddOnDelta.HunterLatDistanzOffset.Target5" },
            { JSONTag.AddOnDelta_HunterLongDistanzOffset_Target5, "Settings.AddOnDelta.HunterLongDistanzOffset.Target5" },
            { JSONTag.AddOnDelta_TargetActive, "Settings.AddOnDelta.TargetActive" },
            { JSONTag.AddOnDelta_TargetDestinationIP, "Settings.AddOnDelta.TargetDestinationIP" },
            { JSONTag.AddOnDelta_TargetDestinationPort, "Settings.AddOnDelta.TargetDestinationPort" },
            { JSONTag.AddOnDelta_TargetFrequency, "Settings.AddOnDelta.TargetFrequency" },
            { JSONTag.AddOnDelta_TargetViaInterface, "Settings.AddOnDelta.TargetViaInterface" },
            { JSONTag.AddOnDelta_TargetProtocolVersion, "Settings.AddOnDelta.TargetProtocolVersion" },
            { JSONTag.AddOnDelta_TargetReferencePoint, "Settings.AddOnDelta.TargetReferencePoint" },
            { JSONTag.AddOnDelta_In_Sn_Target1, "Settings.AddOnDelta.In.Sn.Target1" },
            { JSONTag.AddOnDelta_In_Sn_Target2, "Settings.AddOnDelta.In.Sn.Target2" },
            { JSONTag.AddOnDelta_In_Sn_Target3, "Settings.AddOnDelta.In.Sn.Target3" },
            { JSONTag.AddOnDelta_In_Sn_Target4, "Settings.AddOnDelta.In.Sn.Target4" },
            { JSONTag.AddOnDelta_In_Sn_Target5, "Settings.AddOnDelta.In.Sn.Target5" },
            { JSONTag.AddOnDelta_In_IP_Target1, "Settings.AddOnDelta.In.IP.Target1" },
            { JSONTag.AddOnDelta_In_IP_Target2, "Settings.AddOnDelta.In.IP.Target2" },
            { JSONTag.AddOnDelta_In_IP_Target3, "Settings.AddOnDelta.In.IP.Target3" },
            { JSONTag.AddOnDelta_In_IP_Target4, "Settings.AddOnDelta.In.IP.Target4" },
            { JSONTag.AddOnDelta_In_IP_Target5, "Settings.AddOnDelta.In.IP.Target5" },
            { JSONTag.AddOnDelta_In_Port_Target1, "Settings.AddOnDelta.In.Port.Target1" },
            { JSONTag.AddOnDelta_In_Port_Target2, "Settings.AddOnDelta.In.Port.Target2" },
            { JSONTag.AddOnDelta_In_Port_Target3, "Settings.AddOnDelta.In.Port.Target3" },
            { JSONTag.AddOnDelta_In_Port_Target4, "Settings.AddOnDelta.In.Port.Target4" },
            { JSONTag.AddOnDelta_In_Port_Target5, "Settings.AddOnDelta.In.Port.Target5" },
            { JSONTag.AddOnDelta_In_Status_Target1, "Settings.AddOnDelta.In.Status.Target1" },
            { JSONTag.AddOnDelta_In_Status_Target2, "Settings.AddOnDelta.In.Status.Target2" },
            { JSONTag.AddOnDelta_In_Status_Target3, "Settings.AddOnDelta.In.Status.Target3" },
            { JSONTag.AddOnDelta_In_Status_Target4, "Settings.AddOnDelta.In.Status.Target4" },
            { JSONTag.AddOnDelta_In_Status_Target5, "Settings.AddOnDelta.In.Status.Target5" },
            { JSONTag.GNSSRawDataOut_Active, "Settings.GNSSRawDataOut.Active" },
            { JSONTag.GNSSRawDataOut_DestinationIP, "Settings.GNSSRawDataOut.DestinationIP" },
            { JSONTag.GNSSRawDataOut_DestinationPort, "Settings.GNSSRawDataOut.DestinationPort" },
            { JSONTag.GNSSRawDataOut_ViaInterface, "Settings.GNSSRawDataOut.ViaInterface" },
            { JSONTag.ADMAnet_Format, "Settings.ADMAnet.Format" },
            { JSONTag.ADMAnet_FormatVersion, "Settings.ADMAnet.FormatVersion" },
            { JSONTag.ADMAnet_DestinationIP, "Settings.ADMAnet.DestinationIP" },
            { JSONTag.ADMAnet_DestinationPort, "Settings.ADMAnet.DestinationPort" },
            { JSONTag.ADMAnet_DestinationIP_Stream2, "Settings.ADMAnet.DestinationIP.Stream2" },
            { JSONTag.ADMAnet_DestinationPort_Stream2, "Settings.ADMAnet.DestinationPort.Stream2" },
            { JSONTag.ADMAnet_DestinationIP_Stream3, "Settings.ADMAnet.DestinationIP.Stream3" },
            { JSONTag.ADMAnet_DestinationPort_Stream3, "Settings.ADMAnet.DestinationPort.Stream3" },
            { JSONTag.ADMAnet_DestinationIP_Stream4, "Settings.ADMAnet.DestinationIP.Stream4" },
            { JSONTag.ADMAnet_DestinationPort_Stream4, "Settings.ADMAnet.DestinationPort.Stream4" },
            { JSONTag.ADMAnet_DestinationIP_Stream5, "Settings.ADMAnet.DestinationIP.Stream5" },
            { JSONTag.ADMAnet_DestinationPort_Stream5, "Settings.ADMAnet.DestinationPort.Stream5" },
            { JSONTag.ADMAnet_DataStreams, "Settings.ADMAnet.DataStreams" },
            { JSONTag.ADMAnet_Frequency, "Settings.ADMAnet.Frequency" },
            { JSONTag.SystemBehaviour_CalcPOIAccelEnabled, "Settings.SystemBehaviour.CalcPOIAccelEnabled" },
            { JSONTag.SystemBehaviour_CoordinateSystem, "Settings.SystemBehaviour.CoordinateSystem" },
            { JSONTag.SystemBehaviour_AutostartEnabled, "Settings.SystemBehaviour.AutostartEnabled" },
            { JSONTag.SystemBehaviour_NorthseekingEnabled, "Settings.SystemBehaviour.NorthseekingEnabled" },
            { JSONTag.SystemBehaviour_PrealigmentEnabled, "Settings.SystemBehaviour.PrealigmentEnabled" },
            { JSONTag.SystemBehaviour_PrealigmentDuration, "Settings.SystemBehaviour.PrealigmentDuration" },
            { JSONTag.SteeringRobot_Active, "Settings.SteeringRobot.Active" },
            { JSONTag.SteeringRobot_DestinationIP, "Settings.SteeringRobot.DestinationIP" },
            { JSONTag.SteeringRobot_DestinationPort, "Settings.SteeringRobot.DestinationPort" },
            { JSONTag.SteeringRobot_Format, "Settings.SteeringRobot.Format" },
            { JSONTag.SteeringRobot_Frequency, "Settings.SteeringRobot.Frequency" },
            { JSONTag.SteeringRobot_ViaInterface, "Settings.SteeringRobot.ViaInterface" },
            { JSONTag.SteeringRobot_ReferencePoint, "Settings.SteeringRobot.ReferencePoint" },
            { JSONTag.AddOnLatDev_Active, "Settings.AddOnLatDev.Active" },
            { JSONTag.AddOnLatDev_DestinationIP, "Settings.AddOnLatDev.DestinationIP" },
            { JSONTag.AddOnLatDev_DestinationPort, "Settings.AddOnLatDev.DestinationPort" },
            { JSONTag.AddOnLatDev_Frequency, "Settings.AddOnLatDev.Frequency" },
            { JSONTag.AddOnLatDev_ViaInterface, "Settings.AddOnLatDev.ViaInterface" },
            { JSONTag.ETH1_DataOutEnabled, "Settings.ETH1.DataOutEnabled" },
            { JSONTag.ETH1_Gateway, "Settings.ETH1.Gateway" },
            { JSONTag.ETH1_GigBitEnabled, "Settings.ETH1.GigBitEnabled" },
            { JSONTag.ETH1_IP, "Settings.ETH1.IP" },
            { JSONTag.ETH1_MAC, "Settings.ETH1.MAC" },
            { JSONTag.ETH1_Mask, "Settings.ETH1.Mask" },
            { JSONTag.ETH1_DHCPEnabled, "Settings.ETH1.DHCPEnabled" },
            { JSONTag.ETH2_DataOutEnabled, "Settings.ETH2.DataOutEnabled" },
            { JSONTag.ETH2_DHCPEnabled, "Settings.ETH2.DHCPEnabled" },
            { JSONTag.ETH2_Gateway, "Settings.ETH2.Gateway" },
            { JSONTag.ETH2_GigBitEnabled, "Settings.ETH2.GigBitEnabled" },
            { JSONTag.ETH2_IP, "Settings.ETH2.IP" },
            { JSONTag.ETH2_MAC, "Settings.ETH2.MAC" },
            { JSONTag.ETH2_Mask, "Settings.ETH2.Mask" },
            { JSONTag.ETH3_DataOutEnabled, "Settings.ETH3.DataOutEnabled" },
            { JSONTag.ETH3_DHCPEnabled, "Settings.ETH3.DHCPEnabled" },
            { JSONTag.ETH3_Gateway, "Settings.ETH3.Gateway" },
            { JSONTag.ETH3_GigBitEnabled, "Settings.ETH3.GigBitEnabled" },
            { JSONTag.ETH3_IP, "Settings.ETH3.IP" },
            { JSONTag.ETH3_MAC, "Settings.ETH3.MAC" },
            { JSONTag.ETH3_Mask, "Settings.ETH3.Mask" },
            { JSONTag.SystemInformation_ADMAName, "Status.SystemInformation.ADMAName" },
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
            { JSONTag.SystemInformation_HWNo, "Status.SystemInformation.HWNo" },
            { JSONTag.SystemInformation_OperationgHours, "Status.SystemInformation.OperationgHours" },
            { JSONTag.SystemInformation_SerialNo, "Status.SystemInformation.SerialNo" },
            { JSONTag.SystemInformation_SystemStarts, "Status.SystemInformation.SystemStarts" },
            { JSONTag.SystemInformation_SystemType, "Status.SystemInformation.SystemType" },
            { JSONTag.SystemInformation_GNSS_FW, "Status.SystemInformation.GNSS.FW" },
            { JSONTag.SystemInformation_GNSS_HW, "Status.SystemInformation.GNSS.HW" },
            { JSONTag.SystemInformation_GNSS_Model, "Status.SystemInformation.GNSS.Model" },
            { JSONTag.SystemInformation_GNSS_PSN, "Status.SystemInformation.GNSS.PSN" },
            { JSONTag.SystemInformation_GNSS_Vendor, "Status.SystemInformation.GNSS.Vendor" },
            { JSONTag.SystemInformation_License1kHz, "Status.SystemInformation.License1kHz" },
            { JSONTag.SystemInformation_LicenseAcceleration, "Status.SystemInformation.LicenseAcceleration" },
            { JSONTag.SystemInformation_LicenseBraking, "Status.SystemInformation.LicenseBraking" },
            { JSONTag.SystemInformation_LicenseDeltaData, "Status.SystemInformation.LicenseDeltaData" },
            { JSONTag.SystemInformation_LicenseDualAnt, "Status.SystemInformation.LicenseDualAnt" },
            { JSONTag.SystemInformation_LicenseCorrectionDataViaEthernet, "Status.SystemInformation.LicenseCorrectionDataViaEthernet" },
            { JSONTag.SystemInformation_LicenseRawDataViaEthernet, "Status.SystemInformation.LicenseRawDataViaEthernet" },
            { JSONTag.SystemInformation_LicenseLateralDeviation, "Status.SystemInformation.LicenseLateralDeviation" },
            { JSONTag.SystemInformation_LicenseMultiCAN, "Status.SystemInformation.LicenseMultiCAN" },
            { JSONTag.SystemInformation_LicenseFlexAnt, "Status.SystemInformation.LicenseFlexAnt" },
            { JSONTag.SystemInformation_LicenseSpeedFullData, "Status.SystemInformation.LicenseSpeedFullData" },
            { JSONTag.SystemInformation_LicenseDebug, "Status.SystemInformation.LicenseDebug" },
            { JSONTag.SystemInformation_LicenseFilters, "Status.SystemInformation.LicenseFilters" },
            { JSONTag.SystemInformation_LicenseACOM, "Status.SystemInformation.LicenseACOM" },
            { JSONTag.SystemInformation_LicenseSmoothing, "Status.SystemInformation.LicenseSmoothing" },
            { JSONTag.MountingOffset_AngleX, "Settings.MountingOffset.AngleX" },
            { JSONTag.MountingOffset_AngleY, "Settings.MountingOffset.AngleY" },
            { JSONTag.MountingOffset_AngleZ, "Settings.MountingOffset.AngleZ" },
            { JSONTag.MountingOffset_AngleExtVelZ, "Settings.MountingOffset.AngleExtVelZ" },
            { JSONTag.MountingOffset_ExtVelX, "Settings.MountingOffset.ExtVelX" },
            { JSONTag.MountingOffset_ExtVelY, "Settings.MountingOffset.ExtVelY" },
            { JSONTag.MountingOffset_GNSS2X, "Settings.MountingOffset.GNSS2X" },
            { JSONTag.MountingOffset_GNSS2Y, "Settings.MountingOffset.GNSS2Y" },
            { JSONTag.MountingOffset_GNSS2Z, "Settings.MountingOffset.GNSS2Z" },
            { JSONTag.MountingOffset_GNSS1X, "Settings.MountingOffset.GNSS1X" },
            { JSONTag.MountingOffset_GNSS1Y, "Settings.MountingOffset.GNSS1Y" },
            { JSONTag.MountingOffset_GNSS1Z, "Settings.MountingOffset.GNSS1Z" },
            { JSONTag.POI1_Name, "Settings.POI1.Name" },
            { JSONTag.POI1_PosX, "Settings.POI1.PosX" },
            { JSONTag.POI1_PosY, "Settings.POI1.PosY" },
            { JSONTag.POI1_PosZ, "Settings.POI1.PosZ" },
            { JSONTag.POI2_Name, "Settings.POI2.Name" },
            { JSONTag.POI2_PosX, "Settings.POI2.PosX" },
            { JSONTag.POI2_PosY, "Settings.POI2.PosY" },
            { JSONTag.POI2_PosZ, "Settings.POI2.PosZ" },
            { JSONTag.POI3_Name, "Settings.POI3.Name" },
            { JSONTag.POI3_PosX, "Settings.POI3.PosX" },
            { JSONTag.POI3_PosY, "Settings.POI3.PosY" },
            { JSONTag.POI3_PosZ, "Settings.POI3.PosZ" },
            { JSONTag.POI4_Name, "Settings.POI4.Name" },
            { JSONTag.POI4_PosX, "Settings.POI4.PosX" },
            { JSONTag.POI4_PosY, "Settings.POI4.PosY" },
            { JSONTag.POI4_PosZ, "Settings.POI4.PosZ" },
            { JSONTag.POI5_Name, "Settings.POI5.Name" },
            { JSONTag.POI5_PosX, "Settings.POI5.PosX" },
            { JSONTag.POI5_PosY, "Settings.POI5.PosY" },
            { JSONTag.POI5_PosZ, "Settings.POI5.PosZ" },
            { JSONTag.POI6_Name, "Settings.POI6.Name" },
            { JSONTag.POI6_PosX, "Settings.POI6.PosX" },
            { JSONTag.POI6_PosY, "Settings.POI6.PosY" },
            { JSONTag.POI6_PosZ, "Settings.POI6.PosZ" },
            { JSONTag.POI7_Name, "Settings.POI7.Name" },
            { JSONTag.POI7_PosX, "Settings.POI7.PosX" },
            { JSONTag.POI7_PosY, "Settings.POI7.PosY" },
            { JSONTag.POI7_PosZ, "Settings.POI7.PosZ" },
            { JSONTag.POI8_Name, "Settings.POI8.Name" },
            { JSONTag.POI8_PosX, "Settings.POI8.PosX" },
            { JSONTag.POI8_PosY, "Settings.POI8.PosY" },
            { JSONTag.POI8_PosZ, "Settings.POI8.PosZ" },
            { JSONTag.SystemState, "Status.SystemState" },
        });

        #endregion

        /// <summary>Gets the JSON path.</summary>
        /// <remarks>
        /// Returns empty if not found.
        /// </remarks>
        /// <param name="tag">The tag.</param>
        /// <param name="fwVersion">The firmware version.</param>
        /// <returns>The JSON path.</returns>
        public static string GetJSONPath(JSONTag tag, Version fwVersion = null)
        {
            // This check runs before the null check on fwVersion, so the firmware-number tag
            // resolves even when fwVersion is null, which is the parameter default. A caller that
            // has no version yet can therefore still learn where to look.
            if (tag== JSONTag.SystemInformation_FWNo)
            {
                // This returns the oldest table's entry no matter what fwVersion holds. If this
                // branch moved below the null check, calls that pass no version would throw. If it
                // moved below the version chain, newer firmware would get a different path for
                // this tag.
                return GetJSONPath(tag, _v30_10_0_0_Paths);
            }

            // Every other tag needs a version to choose a table. A null fwVersion, including the
            // omitted-argument default, throws ArgumentNullException here instead of falling
            // through to the oldest table. Callers must therefore supply a version for any tag
            // other than the firmware number.
            ArgumentNullException.ThrowIfNull(fwVersion);

            if (fwVersion.CompareTo(new Version("35.3.1.6")) >= 0)
            {
                return GetJSONPath(tag, _v35_3_1_6_Paths);
            }
            if (fwVersion.CompareTo(new Version("35.3.0.14"))>=0)
            {
                // The lookup goes to this one table only. If the tag is missing, nothing falls
                // back to a newer or older table; the private overload simply returns
                // string.Empty.
                return GetJSONPath(tag, _v35_3_0_14_Paths);
            }
            if (fwVersion.CompareTo(new Version("35.3.0.10"))>=0)
            {
                // Returning here means the older checks below never run for a version at or above
                // 35.3.0.10. Each table is therefore reached only for its own version range.
                return GetJSONPath(tag, _v35_3_0_10_Paths);
            }
            if (fwVersion.CompareTo(new Version("35.2.0.0"))>=0)
            {
                return GetJSONPath(tag, _v35_2_0_0_Paths);
            }
            if (fwVersion.CompareTo(new Version("35.1.0.17"))>=0)
            {
                return GetJSONPath(tag, _v35_1_0_17_Paths);
            }
            return GetJSONPath(tag, _v30_10_0_0_Paths);
        }

        /// <summary>
        /// Gets the json path.
        /// </summary>
        /// <remarks>
        /// Returns empty if no path entry found.
        /// </remarks>
        /// <param name="tag">The tag.</param>
        /// <param name="paths">the paths dictionary.</param>
        /// <returns>the json path.</returns>
        private static string GetJSONPath(JSONTag tag, IReadOnlyDictionary<JSONTag,string> paths)
        {
            // The ContainsKey check keeps the indexer from throwing KeyNotFoundException for a tag
            // that the chosen table doesn't list, so the result becomes string.Empty instead.
            // Every caller in this class passes one of the static tables, so paths is never null
            // from here.
            if (paths.ContainsKey(tag))
            {
                // This returns the stored path exactly as written in the table, such as
                // "Settings.ETH1.IP". Nothing is trimmed or rebuilt from the tag name.
                return paths[tag];
            }
            return string.Empty;
        }
    }
}
