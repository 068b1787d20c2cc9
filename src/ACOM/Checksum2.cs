/*
 * Defines package ID 8008 and the single field ID 8018 for the second checksum.
 */
namespace ACOM
{
    public static class Checksum2
    {
        public const uint PackageID = 8008;

        public const uint Checksum_2 = 8018;
    }
}
