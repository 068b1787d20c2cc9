/*
 * Package 3062 gives the POI1 absolute Lat and Long IDs, 3203 and 3204.
 */
namespace ADMAnet {
	public static class INS_Position_POI1_absolute {
		public const uint PackageID = 3062;

		public const uint INS_Lat_Abs_POI1 = 3203;

		public const uint INS_Long_Abs_POI1 = 3204;
	}
}
