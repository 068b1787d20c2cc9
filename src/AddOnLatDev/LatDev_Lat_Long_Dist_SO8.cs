/*
 * Package 5029 holds SO8's POI1 Lat_Dist and Long_Dist IDs, 5080 and 5081.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO8 {
		public const uint PackageID = 5029;

		public const uint Lat_Dist_SO8_POI1 = 5080;

		public const uint Long_Dist_SO8_POI1 = 5081;
	}
}
