/*
 * Package 3086 holds the POI7 horizontal X, Y and Z velocity IDs, 3267 to 3269, four above POI6's.
 */
namespace ADMAnet {
	public static class INS_Velocity_POI7_horizontal {
		public const uint PackageID = 3086;

		public const uint INS_Vel_Hor_X_POI7 = 3267;

		public const uint INS_Vel_Hor_Y_POI7 = 3268;

		public const uint INS_Vel_Hor_Z_POI7 = 3269;
	}
}
