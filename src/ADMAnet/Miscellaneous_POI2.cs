/*
 * Package 3031 repeats the trio for POI2 at 3110 to 3112, three above POI1.
 */
namespace ADMAnet {
	public static class Miscellaneous_POI2 {
		public const uint PackageID = 3031;

		public const uint Inv_Path_Radius_POI2 = 3110;

		public const uint Side_Slip_Angle_POI2 = 3111;

		public const uint Dist_Trav_POI2 = 3112;
	}
}
