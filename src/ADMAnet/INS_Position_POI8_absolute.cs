/*
 * Package 3076 gives the POI8 absolute Lat and Long IDs, 3231 and 3232.
 */
namespace ADMAnet {
	public static class INS_Position_POI8_absolute {
		public const uint PackageID = 3076;

		public const uint INS_Lat_Abs_POI8 = 3231;

		public const uint INS_Long_Abs_POI8 = 3232;
	}
}
