/*
 * Defines package ID 8003 and the single field ID 8007 for navigation status.
 */
namespace ACOM
{
    public static class NavigationStatus
    {
        public const uint PackageID = 8003;

        public const uint Nav_status = 8007;
    }
}
