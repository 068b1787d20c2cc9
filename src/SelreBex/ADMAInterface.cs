/*
 * Bit flags for the device interfaces, so several can be combined with | and tested bitwise. The
 * All members are ready-made groups of the single flags.
 */
namespace SelreBex
{
    [Flags]
    public enum ADMAInterface
    {
        /// <summary>
        /// NONE has its own bit (value 1), so it counts as a set flag rather than as the empty
        /// combination.
        /// </summary>
        NONE       = 0b0000_0000_0001,
        COM        = 0b0000_0000_0010,
        Modem      = 0b0000_0000_0100,
        Aux        = 0b0000_0000_1000,
        CAN1       = 0b0000_0001_0000,
        CAN2       = 0b0000_0010_0000,
        CAN3       = 0b0000_0100_0000,
        CAN4       = 0b0000_1000_0000,
        CAN5       = 0b0001_0000_0000,
        ETH1       = 0b0010_0000_0000,
        ETH2       = 0b0100_0000_0000,
        ETH3       = 0b1000_0000_0000,

        AllUART = COM | Modem | Aux,
        AllCAN = CAN1 | CAN2 | CAN3 | CAN4 | CAN5,
        AllETH = ETH1 | ETH2 | ETH3,



    }
}
