/*
 * Package 5019 holds SO3's POI1 Lat_Dist and Long_Dist IDs, 5055 and 5056.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO3 {
		public const uint PackageID = 5019;

		public const uint Lat_Dist_SO3_POI1 = 5055;

		public const uint Long_Dist_SO3_POI1 = 5056;
	}
}
