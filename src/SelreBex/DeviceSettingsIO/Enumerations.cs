/*
 * CAN, coordinate-system and output-rate enumerations; each numbers its members from zero, so
 * Hz_50 is 0 and Hz_1000 is 6.
 */
namespace SelreBex.DeviceSettingsIO
{
    public enum CANBaudrates { UserDefined, kBps_125, kBps_250, kBps_500, kBps_1000 }

    public enum CANIndentifier { Standard, Extended }

    public enum CoordinateSystems { Navigation, DIN70000 }

    public enum ADMADataRates { Hz_50, Hz_100, Hz_200, Hz_250, Hz_400, Hz_500, Hz_1000 }
}
