/*
 * Uses the same values as ADMAnet.INS_Time_UTC, 3059 and 3196 to 3198, declared again for this
 * namespace.
 */
namespace AddOnLatDev {
	public static class INS_Time_UTC {
		public const uint PackageID = 3059;

		public const uint INS_Time_msec = 3196;

		public const uint INS_Time_Week = 3197;

		public const uint Leap_Seconds = 3198;
	}
}
