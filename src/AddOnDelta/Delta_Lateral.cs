/*
 * Package 6004 names Lat_Delta_Distance at 6007 and Lat_Delta_Velocity at 6008.
 */
namespace AddOnDelta {
	public static class Delta_Lateral {
		public const uint PackageID = 6004;

		public const uint Lat_Delta_Distance = 6007;

		public const uint Lat_Delta_Velocity = 6008;
	}
}
