/*
 * Package 5043 holds SO15's POI1 Lat_Dist and Long_Dist IDs, 5115 and 5116.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO15 {
		public const uint PackageID = 5043;

		public const uint Lat_Dist_SO15_POI1 = 5115;

		public const uint Long_Dist_SO15_POI1 = 5116;
	}
}
