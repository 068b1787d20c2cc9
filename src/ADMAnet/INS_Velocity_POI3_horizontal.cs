/*
 * Package 3082 holds the POI3 horizontal X, Y and Z velocity IDs, 3251 to 3253, four above POI2's.
 */
namespace ADMAnet {
	public static class INS_Velocity_POI3_horizontal {
		public const uint PackageID = 3082;

		public const uint INS_Vel_Hor_X_POI3 = 3251;

		public const uint INS_Vel_Hor_Y_POI3 = 3252;

		public const uint INS_Vel_Hor_Z_POI3 = 3253;
	}
}
