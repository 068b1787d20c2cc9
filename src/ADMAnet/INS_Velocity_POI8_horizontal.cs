/*
 * Package 3087 holds the POI8 horizontal X, Y and Z velocity IDs, 3271 to 3273, four above POI7's.
 */
namespace ADMAnet {
	public static class INS_Velocity_POI8_horizontal {
		public const uint PackageID = 3087;

		public const uint INS_Vel_Hor_X_POI8 = 3271;

		public const uint INS_Vel_Hor_Y_POI8 = 3272;

		public const uint INS_Vel_Hor_Z_POI8 = 3273;
	}
}
