namespace SelreBex
{
    /// <summary>
    /// Lists serial line rates, but the enum values are ordinals 0 to 11, not the rates themselves.
    /// </summary>
    public enum UARTBaudrates
    {
        Bps_300,
        Bps_600,
        Bps_1200,
        Bps_2400,
        Bps_4800,
        Bps_9600,
        Bps_19200,
        Bps_38400,
        Bps_57600,
        Bps_115200,
        Bps_230400,
        Bps_460800,

    }
}
