/*
 * Package 3046 names three signal IDs: GNSS_Time_msec, GNSS_Time_Week and Trigger_GNSS, at 3159 to
 * 3161.
 */
namespace ADMAnet {
	public static class GNSS_Time_UTC {
		public const uint PackageID = 3046;

		public const uint GNSS_Time_msec = 3159;

		public const uint GNSS_Time_Week = 3160;

		public const uint Trigger_GNSS = 3161;
	}
}
