/*
 * Defines the time package and its one field, both numbered 8000, where each numbering starts.
 */
namespace ACOM
{
    public static class BatchATime
    {
        public const uint PackageID = 8000;

        public const uint Time = 8000;
    }
}
