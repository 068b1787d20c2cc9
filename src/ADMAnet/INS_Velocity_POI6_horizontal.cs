/*
 * Package 3085 holds the POI6 horizontal X, Y and Z velocity IDs, 3263 to 3265, four above POI5's.
 */
namespace ADMAnet {
	public static class INS_Velocity_POI6_horizontal {
		public const uint PackageID = 3085;

		public const uint INS_Vel_Hor_X_POI6 = 3263;

		public const uint INS_Vel_Hor_Y_POI6 = 3264;

		public const uint INS_Vel_Hor_Z_POI6 = 3265;
	}
}
