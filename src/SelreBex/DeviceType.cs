/*
 * Tells apart the two device kinds, ADMA and GNSS, by their ordinals 0 and 1.
 */
namespace SelreBex
{
    public enum DeviceType
    {
        ADMA,
        GNSS
    }
}
