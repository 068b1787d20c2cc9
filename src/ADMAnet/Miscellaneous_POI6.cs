/*
 * Package 3035 repeats the trio for POI6 at 3122 to 3124, three above POI5.
 */
namespace ADMAnet {
	public static class Miscellaneous_POI6 {
		public const uint PackageID = 3035;

		public const uint Inv_Path_Radius_POI6 = 3122;

		public const uint Side_Slip_Angle_POI6 = 3123;

		public const uint Dist_Trav_POI6 = 3124;
	}
}
