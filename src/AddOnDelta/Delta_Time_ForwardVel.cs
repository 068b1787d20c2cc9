/*
 * Package 6007 names Delta_Time at 6012 plus the Target and Hunter forward velocity IDs at 6013
 * and 6014.
 */
namespace AddOnDelta {
	public static class Delta_Time_ForwardVel {
		public const uint PackageID = 6007;

		public const uint Delta_Time = 6012;

		public const uint Target_Forward_Velocity = 6013;

		public const uint Hunter_Forward_Velocity = 6014;
	}
}
