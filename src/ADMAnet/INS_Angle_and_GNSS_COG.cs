/*
 * Package 3049 puts the INS roll, pitch and yaw IDs, 3170 to 3172, together with GNSS_COG at 3173.
 */
namespace ADMAnet {
	public static class INS_Angle_and_GNSS_COG {
		public const uint PackageID = 3049;

		public const uint INS_Roll = 3170;

		public const uint INS_Pitch = 3171;

		public const uint INS_Yaw = 3172;

		public const uint GNSS_COG = 3173;
	}
}
