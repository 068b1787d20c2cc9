/*
 * Package 5013 names Lat_Dist_LineLeft_POI2 at 5038 and Lat_Dist_LineNr_POI2 at 5039.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Dist_Line_Left {
		public const uint PackageID = 5013;

		public const uint Lat_Dist_LineLeft_POI2 = 5038;

		public const uint Lat_Dist_LineNr_POI2 = 5039;
	}
}
