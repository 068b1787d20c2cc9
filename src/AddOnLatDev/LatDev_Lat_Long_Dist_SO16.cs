/*
 * Package 5045, also Lat_Dist_LineNr_POI3's value, holds SO16's IDs 5120 and 5121.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO16 {
		public const uint PackageID = 5045;

		public const uint Lat_Dist_SO16_POI1 = 5120;

		public const uint Long_Dist_SO16_POI1 = 5121;
	}
}
