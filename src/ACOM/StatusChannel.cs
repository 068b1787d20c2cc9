/*
 * Defines package ID 8009 and the single field ID 8019 for the status channel.
 */
namespace ACOM
{
    public static class StatusChannel
    {
        public const uint PackageID = 8009;

        public const uint Status_Channel = 8019;
    }
}
