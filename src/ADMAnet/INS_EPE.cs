/*
 * Package 3088 names the INS_Stddev IDs for Lat, Long and Height, 3275 to 3277.
 */
namespace ADMAnet {
	public static class INS_EPE {
		public const uint PackageID = 3088;

		public const uint INS_Stddev_Lat = 3275;

		public const uint INS_Stddev_Long = 3276;

		public const uint INS_Stddev_Height = 3277;
	}
}
