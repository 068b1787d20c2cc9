/*
 * Package 5023 holds SO5's POI1 Lat_Dist and Long_Dist IDs, 5065 and 5066.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO5 {
		public const uint PackageID = 5023;

		public const uint Lat_Dist_SO5_POI1 = 5065;

		public const uint Long_Dist_SO5_POI1 = 5066;
	}
}
