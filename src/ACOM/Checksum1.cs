/*
 * Defines package ID 8004 and the single field ID 8008 for the first checksum.
 */
namespace ACOM
{
    public static class Checksum1
    {
        public const uint PackageID = 8004;

        public const uint Checksum_1 = 8008;
    }
}
