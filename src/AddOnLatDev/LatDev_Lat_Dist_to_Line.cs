/*
 * Package 5004 names the POI1 distance IDs for Line1 and Line2, 5014 and 5015.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Dist_to_Line {
		public const uint PackageID = 5004;

		public const uint Lat_Dist_Line1_POI1 = 5014;

		public const uint Lat_Dist_Line2_POI1 = 5015;
	}
}
