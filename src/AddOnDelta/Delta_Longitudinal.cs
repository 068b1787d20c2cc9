/*
 * Package 6003 names Long_Delta_Distance at 6005 and Long_Delta_Velocity at 6006.
 */
namespace AddOnDelta {
	public static class Delta_Longitudinal {
		public const uint PackageID = 6003;

		public const uint Long_Delta_Distance = 6005;

		public const uint Long_Delta_Velocity = 6006;
	}
}
