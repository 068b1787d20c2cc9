/*
 * Package 3068 gives the POI4 absolute Lat and Long IDs, 3215 and 3216.
 */
namespace ADMAnet {
	public static class INS_Position_POI4_absolute {
		public const uint PackageID = 3068;

		public const uint INS_Lat_Abs_POI4 = 3215;

		public const uint INS_Long_Abs_POI4 = 3216;
	}
}
