/*
 * Package 5011 gives SO1's POI1 Lat_Dist and Long_Dist IDs, 5033 and 5034.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO1 {
		public const uint PackageID = 5011;

		public const uint Lat_Dist_SO1_POI1 = 5033;

		public const uint Long_Dist_SO1_POI1 = 5034;
	}
}
