/*
 * Names the receiver vendor, with None as the zero default.
 */
namespace SelreBex
{
    public enum GNSSVendor
    {
        None,
        Novatel,
        IPS
    }
}
