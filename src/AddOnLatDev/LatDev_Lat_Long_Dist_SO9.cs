/*
 * Package 5031 holds SO9's POI1 Lat_Dist and Long_Dist IDs, 5085 and 5086.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO9 {
		public const uint PackageID = 5031;

		public const uint Lat_Dist_SO9_POI1 = 5085;

		public const uint Long_Dist_SO9_POI1 = 5086;
	}
}
