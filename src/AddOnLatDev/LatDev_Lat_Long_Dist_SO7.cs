/*
 * Package 5027 holds SO7's POI1 Lat_Dist and Long_Dist IDs, 5075 and 5076.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO7 {
		public const uint PackageID = 5027;

		public const uint Lat_Dist_SO7_POI1 = 5075;

		public const uint Long_Dist_SO7_POI1 = 5076;
	}
}
