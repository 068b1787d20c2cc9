/*
 * Package 6008 lists the Target IDs before the Hunter IDs: forward acceleration at 6015 and 6016,
 * lateral velocity at 6017 and 6018.
 */
namespace AddOnDelta {
	public static class Delta_ForwardAccel_LatVel {
		public const uint PackageID = 6008;

		public const uint Target_Forward_Acceleration = 6015;

		public const uint Hunter_Forward_Acceleration = 6016;

		public const uint Target_Lateral_Velocity = 6017;

		public const uint Hunter_Lateral_Velocity = 6018;
	}
}
