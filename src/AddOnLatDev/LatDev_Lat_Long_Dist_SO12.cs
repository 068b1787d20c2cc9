/*
 * Package 5037 holds SO12's POI1 Lat_Dist and Long_Dist IDs, 5100 and 5101.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO12 {
		public const uint PackageID = 5037;

		public const uint Lat_Dist_SO12_POI1 = 5100;

		public const uint Long_Dist_SO12_POI1 = 5101;
	}
}
