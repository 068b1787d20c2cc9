/*
 * Package 5041 holds SO14's POI1 Lat_Dist and Long_Dist IDs, 5110 and 5111.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO14 {
		public const uint PackageID = 5041;

		public const uint Lat_Dist_SO14_POI1 = 5110;

		public const uint Long_Dist_SO14_POI1 = 5111;
	}
}
