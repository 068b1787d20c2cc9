/*
 * Package 4004 groups MFDD, Mean_Deceleration_Windowed, Arming_Velocity_Average and
 * VXH_at_Ext_Trigger_Start as IDs 4043 to 4046.
 */
namespace AddOnBraking {
	public static class Braking_Misc_1 {
		public const uint PackageID = 4004;

		public const uint MFDD = 4043;

		public const uint Mean_Deceleration_Windowed = 4044;

		public const uint Arming_Velocity_Average = 4045;

		public const uint VXH_at_Ext_Trigger_Start = 4046;
	}
}
