namespace SelreBex
{
    /// <summary>
    /// Names three interface families, matching the UART, ETH and CAN groups in ADMAInterface.
    /// </summary>
    public enum InterfaceType
    {
        UART,
        ETH,
        CAN
    }
}
