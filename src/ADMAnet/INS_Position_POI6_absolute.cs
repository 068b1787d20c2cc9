/*
 * Package 3072 gives the POI6 absolute Lat and Long IDs, 3223 and 3224.
 */
namespace ADMAnet {
	public static class INS_Position_POI6_absolute {
		public const uint PackageID = 3072;

		public const uint INS_Lat_Abs_POI6 = 3223;

		public const uint INS_Long_Abs_POI6 = 3224;
	}
}
