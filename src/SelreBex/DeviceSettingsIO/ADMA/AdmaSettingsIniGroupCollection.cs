/*
 * Maps each GroupKey value to the fixed text of its ini section name through a single static
 * dictionary. GetGroup is the only entry point and simply indexes that table, so the table is the
 * only shared state; it is built once when the class is first used, and no call order is required.
 */
using System.Collections.Generic;

namespace SelreBex.DeviceSettingsIO.ADMA
{
    /// <summary>
    /// Static and stateless apart from the lookup table, so GetGroup can be called from anywhere
    /// without setup.
    /// </summary>
    public static class AdmaSettingsIniGroupCollection
    {
        /// <summary>
        /// Returns the ini section name that belongs to the given group key.
        /// </summary>
        /// <param name="tag">The group key to look up.</param>
        /// <returns>The section name as it appears in the ini file.</returns>
        public static string GetGroup(GroupKey tag)
        {
            // The indexer throws KeyNotFoundException for a GroupKey value that has no entry
            // below, such as an integer cast to GroupKey, rather than returning null. Names are
            // not derived from the enum text: AUX_SYSTEM_PORT gives "Aux-System-Port" while
            // ADDON_BRAKING gives "AddOn Braking".
            return _groups[tag];
        }

        /// <summary>
        /// The collection initializer calls Add for each pair, so a duplicated key would throw
        /// during type initialization and make every GetGroup call fail. The strings are returned
        /// exactly as written, so spacing, hyphens and case here are what callers receive.
        /// </summary>
        private static Dictionary<GroupKey, string> _groups = new Dictionary<GroupKey, string>()
        {
            { GroupKey.INI_FILE, "Ini File" },
            { GroupKey.ADMA_SERIAL_NUMBER, "ADMA Serial Number" },
            { GroupKey.ADMA_SYSTEM_TYPE, "ADMA System Type" },
            { GroupKey.ADMA_HARDWARE_VERSION, "ADMA Hardware Version" },
            { GroupKey.ADMA_FIRMWARE_VERSION, "ADMA Firmware Version" },
            { GroupKey.ADMA_NAME, "ADMA Name" },
            { GroupKey.ADMA_LICENSE_INFO, "ADMA License Info" },
            { GroupKey.OPERATION_TIME, "Operation Time" },
            { GroupKey.GPS_RECEIVER_INFO, "GPS Receiver Info" },
            { GroupKey.DATA_LINK, "Data Link" },
            { GroupKey.COM1, "Com1" },
            { GroupKey.CAN1, "Can1" },
            { GroupKey.CAN2, "Can2" },
            { GroupKey.CAN3, "Can3" },
            { GroupKey.CAN4, "Can4" },
            { GroupKey.CAN5, "Can5" },
            { GroupKey.ETH1, "Eth1" },
            { GroupKey.ETH2, "Eth2" },
            { GroupKey.ETH3, "Eth3" },
            { GroupKey.DATA, "Data" },
            { GroupKey.DATAV2, "DataV2" },
            { GroupKey.DATAV3, "DataV3" },
            { GroupKey.DELTA_DATA_OUTPUT, "Delta Data Output" },
            { GroupKey.DELTA_EGO_DATA_OUTPUT, "Delta Ego Data Output" },
            { GroupKey.STEERINGROBOT_DATA_OUTPUT, "SteeringRobot Data Output" },
            { GroupKey.COORDINATES, "Coordinates" },
            { GroupKey.PREALIGNMENT, "Prealignment" },
            { GroupKey.UPDATE_FREQUENCY, "Update Frequency" },
            { GroupKey.SIGNALIN1, "SignalIn1" },
            { GroupKey.SIGNALIN2, "SignalIn2" },
            { GroupKey.SIGNALIN3, "SignalIn3" },
            { GroupKey.SIGNALIN4, "SignalIn4" },
            { GroupKey.SIGNALOUT1, "SignalOut1" },
            { GroupKey.SIGNALOUT2, "SignalOut2" },
            { GroupKey.SIGNALOUT3, "SignalOut3" },
            { GroupKey.SIGNALOUT4, "SignalOut4" },
            { GroupKey.GPS, "GPS" },
            { GroupKey.MODEM_PORT, "Modem Port" },
            { GroupKey.AUX_SYSTEM_PORT, "Aux-System-Port" },
            { GroupKey.GPS_RAW_DATA_OUTPUT, "GPS Raw Data Output" },
            { GroupKey.GPRMC_OUTPUT, "GPRMC Output" },
            { GroupKey.DGPS_CORRECTION_DATA, "DGPS Correction Data" },
            { GroupKey.EXTERNAL_VELOCITY, "External Velocity" },
            { GroupKey.MOUNTING_OFFSETS, "Mounting Offsets" },
            { GroupKey.POIS, "POIs" },
            { GroupKey.PARAMETERS, "Parameters" },
            { GroupKey.POSITION_QUALITY, "Position Quality" },
            { GroupKey.SPEED_QUALITY, "Speed Quality" },
            { GroupKey.TILT_QUALITY, "Tilt Quality" },
            { GroupKey.ADDON_BRAKING, "AddOn Braking" },
            { GroupKey.ADDON_FILTERS, "AddOn Filters" },
            { GroupKey.LANGUAGE, "Language" },
            { GroupKey.CHECKSUM, "Checksum" }
        };
    }
}
