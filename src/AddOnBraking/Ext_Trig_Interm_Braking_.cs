/*
 * Package 4006 names Ext_Trig_Interm_Braking_Distance at 4050 and Ext_Trig_Interm_Braking_Time at
 * 4051.
 */
namespace AddOnBraking {
	public static class Ext_Trig_Interm_Braking_ {
		public const uint PackageID = 4006;

		public const uint Ext_Trig_Interm_Braking_Distance = 4050;

		public const uint Ext_Trig_Interm_Braking_Time = 4051;
	}
}
