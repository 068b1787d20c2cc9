/*
 * Defines package ID 8006 with field IDs 8012 to 8014 for north, east and down velocity.
 */
namespace ACOM
{
    public static class BatchBVelocity
    {
        public const uint PackageID = 8006;

        public const uint North_Velocity = 8012;

        public const uint East_Velocity = 8013;

        public const uint Down_Velocity = 8014;
    }
}
