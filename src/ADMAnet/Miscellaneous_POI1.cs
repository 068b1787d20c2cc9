/*
 * Package 3030 repeats that trio for POI1 at 3107 to 3109, three IDs above the base set.
 */
namespace ADMAnet {
	public static class Miscellaneous_POI1 {
		public const uint PackageID = 3030;

		public const uint Inv_Path_Radius_POI1 = 3107;

		public const uint Side_Slip_Angle_POI1 = 3108;

		public const uint Dist_Trav_POI1 = 3109;
	}
}
