/*
 * Package 3083 holds the POI4 horizontal X, Y and Z velocity IDs, 3255 to 3257, four above POI3's.
 */
namespace ADMAnet {
	public static class INS_Velocity_POI4_horizontal {
		public const uint PackageID = 3083;

		public const uint INS_Vel_Hor_X_POI4 = 3255;

		public const uint INS_Vel_Hor_Y_POI4 = 3256;

		public const uint INS_Vel_Hor_Z_POI4 = 3257;
	}
}
