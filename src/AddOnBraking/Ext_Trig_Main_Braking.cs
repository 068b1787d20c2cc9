/*
 * Package 4001 names the main braking distance and time IDs, 4037 and 4038.
 */
namespace AddOnBraking {
	public static class Ext_Trig_Main_Braking {
		public const uint PackageID = 4001;

		public const uint Ext_Trig_Main_Braking_Distance = 4037;

		public const uint Ext_Trig_Main_Braking_Time = 4038;
	}
}
