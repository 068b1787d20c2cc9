/*
 * Defines package ID 8002 and field IDs 8004 to 8006 for the three angular rate axes.
 */
namespace ACOM
{
    public static class BatchAAngularRate
    {
        public const uint PackageID = 8002;

        public const uint AngularRateX = 8004;

        public const uint AngularRateY = 8005;

        public const uint AngularRateZ = 8006;
    }
}
