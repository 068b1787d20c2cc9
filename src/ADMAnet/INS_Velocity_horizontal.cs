/*
 * Package 3078 lists the INS horizontal velocity IDs for X, Y and Z, 3235 to 3237.
 */
namespace ADMAnet {
	public static class INS_Velocity_horizontal {
		public const uint PackageID = 3078;

		public const uint INS_Vel_Hor_X = 3235;

		public const uint INS_Vel_Hor_Y = 3236;

		public const uint INS_Vel_Hor_Z = 3237;
	}
}
