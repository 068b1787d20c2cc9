/*
 * Package 3084 holds the POI5 horizontal X, Y and Z velocity IDs, 3259 to 3261, four above POI4's.
 */
namespace ADMAnet {
	public static class INS_Velocity_POI5_horizontal {
		public const uint PackageID = 3084;

		public const uint INS_Vel_Hor_X_POI5 = 3259;

		public const uint INS_Vel_Hor_Y_POI5 = 3260;

		public const uint INS_Vel_Hor_Z_POI5 = 3261;
	}
}
