/*
 * Package 5035 holds SO11's POI1 Lat_Dist and Long_Dist IDs, 5095 and 5096.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO11 {
		public const uint PackageID = 5035;

		public const uint Lat_Dist_SO11_POI1 = 5095;

		public const uint Long_Dist_SO11_POI1 = 5096;
	}
}
