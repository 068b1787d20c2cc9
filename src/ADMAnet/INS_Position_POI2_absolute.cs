/*
 * Package 3064 gives the POI2 absolute Lat and Long IDs, four above POI1's: 3207 and 3208.
 */
namespace ADMAnet {
	public static class INS_Position_POI2_absolute {
		public const uint PackageID = 3064;

		public const uint INS_Lat_Abs_POI2 = 3207;

		public const uint INS_Long_Abs_POI2 = 3208;
	}
}
