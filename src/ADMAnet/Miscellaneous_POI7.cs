/*
 * Package 3036 repeats the trio for POI7 at 3125 to 3127, three above POI6.
 */
namespace ADMAnet {
	public static class Miscellaneous_POI7 {
		public const uint PackageID = 3036;

		public const uint Inv_Path_Radius_POI7 = 3125;

		public const uint Side_Slip_Angle_POI7 = 3126;

		public const uint Dist_Trav_POI7 = 3127;
	}
}
