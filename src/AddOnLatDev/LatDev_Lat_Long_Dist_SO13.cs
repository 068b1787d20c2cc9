/*
 * Package 5039, also Lat_Dist_LineNr_POI2's value, holds SO13's IDs 5105 and 5106.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO13 {
		public const uint PackageID = 5039;

		public const uint Lat_Dist_SO13_POI1 = 5105;

		public const uint Long_Dist_SO13_POI1 = 5106;
	}
}
