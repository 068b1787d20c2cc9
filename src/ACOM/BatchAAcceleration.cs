/*
 * Defines package ID 8001 and field IDs 8001 to 8003 for acceleration along X, Y and Z.
 */
namespace ACOM
{
    public static class BatchAAcceleration
    {
        public const uint PackageID = 8001;

        public const uint AccelerationX = 8001;

        public const uint AccelerationY = 8002;

        public const uint AccelerationZ = 8003;
    }
}
