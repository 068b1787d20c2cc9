/*
 * Package 5025 holds SO6's POI1 Lat_Dist and Long_Dist IDs, 5070 and 5071.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO6 {
		public const uint PackageID = 5025;

		public const uint Lat_Dist_SO6_POI1 = 5070;

		public const uint Long_Dist_SO6_POI1 = 5071;
	}
}
