/*
 * Defines package ID 8005 with field IDs 8009 to 8011 for latitude, longitude and altitude.
 */
namespace ACOM
{
    public static class BatchBPosition
    {
        public const uint PackageID = 8005;

        public const uint Latitude = 8009;

        public const uint Longitude = 8010;

        public const uint Altitude = 8011;
    }
}
