/*
 * Package 3033 repeats the trio for POI4 at 3116 to 3118, three above POI3.
 */
namespace ADMAnet {
	public static class Miscellaneous_POI4 {
		public const uint PackageID = 3033;

		public const uint Inv_Path_Radius_POI4 = 3116;

		public const uint Side_Slip_Angle_POI4 = 3117;

		public const uint Dist_Trav_POI4 = 3118;
	}
}
