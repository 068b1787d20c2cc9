/*
 * Package 5006 names Angle_Line1 at 5018 and Angle_Line2 at 5019.
 */
namespace AddOnLatDev {
	public static class LatDev_Angle {
		public const uint PackageID = 5006;

		public const uint Angle_Line1 = 5018;

		public const uint Angle_Line2 = 5019;
	}
}
