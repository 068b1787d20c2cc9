/*
 * Package 3041 pairs GNSS_Lat_Abs at 3143 with GNSS_Long_Abs at 3144.
 */
namespace ADMAnet {
	public static class GNSS_Position_absolute {
		public const uint PackageID = 3041;

		public const uint GNSS_Lat_Abs = 3143;

		public const uint GNSS_Long_Abs = 3144;
	}
}
