/*
 * Package 5033, the same number as Lat_Dist_SO1_POI1, holds SO10's IDs 5090 and 5091.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO10 {
		public const uint PackageID = 5033;

		public const uint Lat_Dist_SO10_POI1 = 5090;

		public const uint Long_Dist_SO10_POI1 = 5091;
	}
}
