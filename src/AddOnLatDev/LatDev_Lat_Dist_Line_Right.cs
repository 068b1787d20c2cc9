/*
 * Package 5015 names Lat_Dist_LineRight_POI3 at 5044 and Lat_Dist_LineNr_POI3 at 5045.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Dist_Line_Right {
		public const uint PackageID = 5015;

		public const uint Lat_Dist_LineRight_POI3 = 5044;

		public const uint Lat_Dist_LineNr_POI3 = 5045;
	}
}
