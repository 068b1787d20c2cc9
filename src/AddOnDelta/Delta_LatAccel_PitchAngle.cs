/*
 * Package 6009 lists the Target IDs before the Hunter IDs: lateral acceleration at 6019 and 6020,
 * pitch angle at 6021 and 6022.
 */
namespace AddOnDelta {
	public static class Delta_LatAccel_PitchAngle {
		public const uint PackageID = 6009;

		public const uint Target_Lateral_Acceleration = 6019;

		public const uint Hunter_Lateral_Acceleration = 6020;

		public const uint Target_Pitch_Angle = 6021;

		public const uint Hunter_Pitch_Angle = 6022;
	}
}
