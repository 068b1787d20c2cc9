/*
 * Names package 4000 and twenty-nine signal IDs in three runs: 4000 to 4022, 4025 to 4027 and 4033
 * to 4035. The IDs rise in declaration order, but the gaps mean an ID cannot be found by counting
 * from Information_Flags. Each value is a const, so callers that use these IDs have to be rebuilt
 * after a change.
 */
namespace AddOnBraking {
	public static class Braking_Status {
		public const uint PackageID = 4000;

		/// <summary>
		/// This equals PackageID, so code that gets the bare value 4000 needs context to know which
		/// one is meant.
		/// </summary>
		public const uint Information_Flags = 4000;

		public const uint VXHWithInArmingLimits = 4001;

		public const uint AXHWithInArmingLimits = 4002;

		public const uint VXHAboveArmingLimit = 4003;

		public const uint VXHWithInPostArmingLimits = 4004;

		public const uint AXHAboveAbortLimit = 4005;

		public const uint VXHWithInStandstillLimits = 4006;

		public const uint BrakeCounterResetActivated = 4007;

		public const uint BrakePedalActiv = 4008;

		public const uint PreArmingConditionsValid = 4009;

		public const uint SimpleArmingConditionsValid = 4010;

		public const uint ArmingConditionsValid = 4011;

		public const uint MeasurementAborted = 4012;

		public const uint WindowedStarted = 4013;

		public const uint TriggeredStarted = 4014;

		public const uint WindowedStopped = 4015;

		public const uint Main_TriggeredStopped = 4016;

		public const uint VxhZeroCrossingDetected = 4017;

		public const uint VelocityThreshold1 = 4018;

		public const uint VelocityThreshold2 = 4019;

		public const uint EstimatedQualityThreshold1 = 4020;

		public const uint MFDDStarted = 4021;

		public const uint MFDDStopped = 4022;

		/// <summary>
		/// The Interm1 group starts at 4025, leaving 4023 and 4024 without a constant.
		/// </summary>
		public const uint Interm1_WindowedStarted = 4025;

		public const uint Interm1_TriggeredStarted = 4026;

		public const uint Interm1_WindowedStopped = 4027;

		/// <summary>
		/// The last three IDs jump to 4033 through 4035, after the Interm1 run ends at 4027.
		/// </summary>
		public const uint Braking_State = 4033;

		public const uint Abort_Reason = 4034;

		public const uint Braking_Counter = 4035;
	}
}
