/*
 * Constants only: package 3045 and the X, Y and Z GNSS_Stddev_Vel signal IDs, 3155 to 3157.
 */
namespace ADMAnet {
	public static class GNSS_EVE {
		public const uint PackageID = 3045;

		public const uint GNSS_Stddev_Vel_X = 3155;

		public const uint GNSS_Stddev_Vel_Y = 3156;

		public const uint GNSS_Stddev_Vel_Z = 3157;
	}
}
