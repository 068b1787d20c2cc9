/*
 * Package 3060 pairs INS_Lat_Abs at 3199 with INS_Long_Abs at 3200, and the POI variants begin at
 * package 3062.
 */
namespace ADMAnet {
	public static class INS_Position_absolute {
		public const uint PackageID = 3060;

		public const uint INS_Lat_Abs = 3199;

		public const uint INS_Long_Abs = 3200;
	}
}
