/*
 * Package 4002 names the windowed main braking distance and time IDs, 4039 and 4040.
 */
namespace AddOnBraking {
	public static class Vel_Trig_Main_Window {
		public const uint PackageID = 4002;

		public const uint Windowed_Main_Braking_Distance = 4039;

		public const uint Windowed_Main_Braking_Time = 4040;
	}
}
