/*
 * Defines the enumerations used by ADMA settings. The first is a bit-flag set of setting groups
 * that can be OR-combined; the rest are plain value enums for sensors, GNSS, signal inputs and
 * outputs, INI group keys and file format. Members without explicit values are numbered from zero
 * in declaration order, so reordering or inserting a member changes the numbers stored for all
 * later members.
 */
using System;

namespace SelreBex.DeviceSettingsIO.ADMA
{
    /// <summary>
    /// Each named single group has its own bit, 28 in all from 0x1 to 0x08000000, so combinations
    /// are tested with bitwise AND; for example, POI1 | CAN2 is 0x00080400.
    /// </summary>
    [Flags]
    public enum ADMASettingGroups
    {
        None = 0x00,
        ADMAnet = 0x00000001,
        AddOnBraking = 0x00000002,
        DeltaData = 0x00000004,
        DeltaData15 = 0x00000008,
        DeltaDataTarget = 0x00000010,
        GNSSRawData = 0x00000020,
        SteeringRobotData = 0x00000040,
        AddOnLatDev = 0x00000080,
        AllDataPackages = ADMAnet | AddOnBraking | DeltaData | DeltaData15 | DeltaDataTarget | GNSSRawData | SteeringRobotData | AddOnLatDev,

        /// <summary>
        /// These two use the bits above ETH3, while GNSSReceiverInformation and MountingOffsets sit
        /// at 0x100 and 0x200, between the data packages and the POIs, so the system-information
        /// bits are not contiguous.
        /// </summary>
        SystemBehaviour = 0x04000000,
        SystemInformation = 0x08000000,
        GNSSReceiverInformation = 0x00000100,
        MountingOffsets = 0x00000200,
        AllSystemInformations = SystemBehaviour | SystemInformation | GNSSReceiverInformation | MountingOffsets,

        POI1 = 0x00000400,
        POI2 = 0x00000800,
        POI3 = 0x00001000,
        POI4 = 0x00002000,
        POI5 = 0x00004000,
        POI6 = 0x00008000,
        POI7 = 0x00010000,
        POI8 = 0x00020000,
        AllPOI = POI1 | POI2 | POI3 | POI4 | POI5 | POI6 | POI7 | POI8,

        CAN1 = 0x00040000,
        CAN2 = 0x00080000,
        CAN3 = 0x00100000,
        CAN4 = 0x00200000,
        CAN5 = 0x00400000,
        AllCAN = CAN1 | CAN2 | CAN3 | CAN4 | CAN5,

        ETH1 = 0x00800000,
        ETH2 = 0x01000000,
        ETH3 = 0x02000000,
        AllEthernet = ETH1 | ETH2 | ETH3,

        /// <summary>
        /// Covers every bit from 0x1 through 0x08000000, which is 0x0FFFFFFF.
        /// </summary>
        AllSettings = AllDataPackages | AllSystemInformations | AllPOI | AllCAN | AllEthernet
    }

    public enum AccelRange { G2, G2_5, G4, G5, G10, G15 }

    public enum AccelType { SERVO_ACCELEROMETER, A1, MEMS_ACCELEROMETERS_2, MEMS_ACCELEROMETERS_3, SERVO_ACCELEROMETERS, NAB_SERVO_ACCELEROMETER }

    public enum AnalogInActiveType { HIGH, LOW }

    public enum AnalogInMode { ANALOG_DIGITAL }

    public enum CorrectionDataForwardingInterface { ETHERNET1, ETHERNET2, ETHERNET3 }

    public enum DigitalOutFrequency
    {
        /// <summary>
        /// Each value equals its frequency in hertz, so casting a member to int gives the rate
        /// directly; for example, HZ1K is 1000.
        /// </summary>
        HZ1 = 1, HZ10 = 10, HZ50 = 50, HZ100 = 100, HZ200 = 200, HZ250 = 250, HZ400 = 400, HZ500 = 500, HZ1K = 1000, HZ2K = 2000, HZ4K = 4000, HZ8K = 8000, HZ10K = 10000, HZ20K = 20000, HZ50K = 50000, HZ100K = 100000
    }

    public enum DigitalOutMode { SYNCOUT, FREQUENCY, GPS_PPS, STATUS, DISTANCE }

    public enum DigitalOutStatusType { ERROR }

    public enum DualAntennaMode { OFF, INITIAL, ALWAYS }

    public enum EvelKFState { OFF, ONCE, ON }

    public enum EvelSource { NONE, ANAOG, DIGITAL }

    public enum FrequencyEdge { RISING, FALLING }

    public enum GPSActiveType { NONE, INTERNAL_GNSS_RECEIVER, EXTERNAL_IPS_RECEIVER }

    public enum GPSCorrectionDataFormat { NOVATEL, NOVATEL_AUTO, CMR_CMRV3_CMRPLUS, RTCA, RTCM, RTCMV3 }

    public enum GPSCorrectionDataSource { NONE, MODEM_PORT, ETHERNET_PORT, SBAS_WAAS, SBAS_EGNOS, SBAS_MSAS, SBAS_AUTO, SBAS_ANY, SBAS_GAGAN, SBAS_QZSS }

    /// <summary>
    /// Values run from 0 to 4 implicitly, then jump to 6 and 10, so no member has the value 5 or 7
    /// to 9, and casting such a number gives an unnamed value.
    /// </summary>
    public enum GPSPreset { OFF, USER_DEFINDED, SELREBEX_BASE_RADIO_MODEM, SELREBEX_BASE_GSM_MODEM, SELREBEX_ADMA_ETHERNET, NETWORK_SERVICE_NTRIP_BOX = 6, SBAS_SYSTEMS_AUTO = 10 }

    public enum GroupKey
    {
        INI_FILE,
        ADMA_SERIAL_NUMBER,
        ADMA_SYSTEM_TYPE,
        ADMA_HARDWARE_VERSION,
        ADMA_FIRMWARE_VERSION,
        ADMA_NAME,
        ADMA_LICENSE_INFO,
        OPERATION_TIME,
        GPS_RECEIVER_INFO,
        DATA_LINK,
        COM1,
        CAN1,
        CAN2,
        CAN3,
        CAN4,
        CAN5,
        ETH1,
        ETH2,
        ETH3,
        DATA,
        DATAV2,
        DATAV3,
        DELTA_DATA_OUTPUT,
        DELTA_EGO_DATA_OUTPUT,
        STEERINGROBOT_DATA_OUTPUT,
        COORDINATES,
        PREALIGNMENT,
        UPDATE_FREQUENCY,
        SIGNALIN1,
        SIGNALIN2,
        SIGNALIN3,
        SIGNALIN4,
        SIGNALOUT1,
        SIGNALOUT2,
        SIGNALOUT3,
        SIGNALOUT4,
        GPS,
        MODEM_PORT,
        AUX_SYSTEM_PORT,
        GPS_RAW_DATA_OUTPUT,
        GPRMC_OUTPUT,
        DGPS_CORRECTION_DATA,
        EXTERNAL_VELOCITY,
        MOUNTING_OFFSETS,
        POIS,
        PARAMETERS,
        POSITION_QUALITY,
        SPEED_QUALITY,
        TILT_QUALITY,
        ADDON_BRAKING,
        ADDON_FILTERS,
        LANGUAGE,
        CHECKSUM
    }

    public enum GyroType { FIBER_OPTIC_0, MEMS, FIBER_OPTIC_MEMS, FIBER_OPTIC_4, FIBER_OPTIC_5 }

    /// <summary>
    /// JSON is 0, so it is the default value of an uninitialized SettingsFormat.
    /// </summary>
    public enum SettingsFormat { JSON, INI }
}
