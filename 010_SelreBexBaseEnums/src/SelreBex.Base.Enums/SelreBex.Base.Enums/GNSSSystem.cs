namespace SelreBex
{
    [Flags]
    public enum GNSSSystem
    {
        GPS = 0b0000_0001,
        GLO = 0b0000_0010,
        GAL = 0b0000_0100,
        BDS = 0b0000_1000,
    }
}
