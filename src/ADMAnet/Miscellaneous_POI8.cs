/*
 * Package 3037 repeats the trio for POI8 at 3128 to 3130, three above POI7.
 */
namespace ADMAnet {
	public static class Miscellaneous_POI8 {
		public const uint PackageID = 3037;

		public const uint Inv_Path_Radius_POI8 = 3128;

		public const uint Side_Slip_Angle_POI8 = 3129;

		public const uint Dist_Trav_POI8 = 3130;
	}
}
