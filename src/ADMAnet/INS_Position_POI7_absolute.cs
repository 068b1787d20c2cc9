/*
 * Package 3074 gives the POI7 absolute Lat and Long IDs, 3227 and 3228.
 */
namespace ADMAnet {
	public static class INS_Position_POI7_absolute {
		public const uint PackageID = 3074;

		public const uint INS_Lat_Abs_POI7 = 3227;

		public const uint INS_Long_Abs_POI7 = 3228;
	}
}
