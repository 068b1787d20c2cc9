/*
 * Package 3081 holds the POI2 horizontal X, Y and Z velocity IDs, 3247 to 3249, four above POI1's.
 */
namespace ADMAnet {
	public static class INS_Velocity_POI2_horizontal {
		public const uint PackageID = 3081;

		public const uint INS_Vel_Hor_X_POI2 = 3247;

		public const uint INS_Vel_Hor_Y_POI2 = 3248;

		public const uint INS_Vel_Hor_Z_POI2 = 3249;
	}
}
