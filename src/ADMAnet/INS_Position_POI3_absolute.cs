/*
 * Package 3066 gives the POI3 absolute Lat and Long IDs, 3211 and 3212.
 */
namespace ADMAnet {
	public static class INS_Position_POI3_absolute {
		public const uint PackageID = 3066;

		public const uint INS_Lat_Abs_POI3 = 3211;

		public const uint INS_Long_Abs_POI3 = 3212;
	}
}
