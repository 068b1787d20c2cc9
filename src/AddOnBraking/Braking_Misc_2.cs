/*
 * Package 4005 groups Normalized_Braking_Distance, Estimated_Braking_Distance_Error and
 * VXH_at_Measurement_Stop as 4047 to 4049.
 */
namespace AddOnBraking {
	public static class Braking_Misc_2 {
		public const uint PackageID = 4005;

		public const uint Normalized_Braking_Distance = 4047;

		public const uint Estimated_Braking_Distance_Error = 4048;

		public const uint VXH_at_Measurement_Stop = 4049;
	}
}
