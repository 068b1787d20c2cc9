/*
 * Defines package ID 8007 with field IDs 8015 to 8017 for heading, pitch and roll.
 */
namespace ACOM
{
    public static class BatchBAngle
    {
        public const uint PackageID = 8007;

        public const uint Heading = 8015;

        public const uint Pitch = 8016;

        public const uint Roll = 8017;
    }
}
