/*
 * Package 5021 holds SO4's POI1 Lat_Dist and Long_Dist IDs, 5060 and 5061.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO4 {
		public const uint PackageID = 5021;

		public const uint Lat_Dist_SO4_POI1 = 5060;

		public const uint Long_Dist_SO4_POI1 = 5061;
	}
}
