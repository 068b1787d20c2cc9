/*
 * Bit flags for satellite systems and solution attributes; Firewall uses the ninth bit.
 */
namespace SelreBex
{
    [Flags]
    public enum GNSSSystem
    {
        GPS = 0b0000_0001,
        GLO = 0b0000_0010,
        GAL = 0b0000_0100,
        BDS = 0b0000_1000,
        Dgps = 0b0001_0000,
        Wbs = 0b0010_0000,
        Psr = 0b0100_0000,
        Combined = 0b1000_0000,
        Firewall = 0b1_0000_0000,
    }
}
