/*
 * Package 3034 repeats the trio for POI5 at 3119 to 3121, three above POI4.
 */
namespace ADMAnet {
	public static class Miscellaneous_POI5 {
		public const uint PackageID = 3034;

		public const uint Inv_Path_Radius_POI5 = 3119;

		public const uint Side_Slip_Angle_POI5 = 3120;

		public const uint Dist_Trav_POI5 = 3121;
	}
}
