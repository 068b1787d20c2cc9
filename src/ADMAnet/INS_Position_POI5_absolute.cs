/*
 * Package 3070 gives the POI5 absolute Lat and Long IDs, 3219 and 3220.
 */
namespace ADMAnet {
	public static class INS_Position_POI5_absolute {
		public const uint PackageID = 3070;

		public const uint INS_Lat_Abs_POI5 = 3219;

		public const uint INS_Long_Abs_POI5 = 3220;
	}
}
