/*
 * Package 3032 repeats the trio for POI3 at 3113 to 3115, three above POI2.
 */
namespace ADMAnet {
	public static class Miscellaneous_POI3 {
		public const uint PackageID = 3032;

		public const uint Inv_Path_Radius_POI3 = 3113;

		public const uint Side_Slip_Angle_POI3 = 3114;

		public const uint Dist_Trav_POI3 = 3115;
	}
}
