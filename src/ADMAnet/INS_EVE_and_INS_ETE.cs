/*
 * Package 3089 combines six INS_Stddev signal IDs from 3279 to 3284, with the three velocity axes
 * first and then roll, pitch and yaw.
 */
namespace ADMAnet {
	public static class INS_EVE_and_INS_ETE {
		public const uint PackageID = 3089;

		public const uint INS_Stddev_Vel_X = 3279;

		public const uint INS_Stddev_Vel_Y = 3280;

		public const uint INS_Stddev_Vel_Z = 3281;

		public const uint INS_Stddev_Roll = 3282;

		public const uint INS_Stddev_Pitch = 3283;

		public const uint INS_Stddev_Yaw = 3284;
	}
}
