namespace SelreBex
{
    public enum InterfaceProtokoll
    {
        /// <summary>
        /// Names the transport protocols an interface can use, with default ordinals.
        /// </summary>
        RS232,
        TCPIPv4,
        TCPIPv6,
        UDP,
        CAN
    }
}
