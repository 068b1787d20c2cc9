/*
 * Package 3080 gives the POI1 horizontal X, Y and Z velocity IDs, 3243 to 3245, and each following
 * POI package starts four higher.
 */
namespace ADMAnet {
	public static class INS_Velocity_POI1_horizontal {
		public const uint PackageID = 3080;

		public const uint INS_Vel_Hor_X_POI1 = 3243;

		public const uint INS_Vel_Hor_Y_POI1 = 3244;

		public const uint INS_Vel_Hor_Z_POI1 = 3245;
	}
}
