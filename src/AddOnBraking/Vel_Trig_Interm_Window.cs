/*
 * Package 4007 names Windowed_Interm_Braking_Distance at 4052 and Windowed_Interm_Braking_Time at
 * 4053.
 */
namespace AddOnBraking {
	public static class Vel_Trig_Interm_Window {
		public const uint PackageID = 4007;

		public const uint Windowed_Interm_Braking_Distance = 4052;

		public const uint Windowed_Interm_Braking_Time = 4053;
	}
}
