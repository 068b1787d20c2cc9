/*
 * Package 3077 holds the POI8 relative X and Y IDs, 3233 and 3234, which end the POI position run.
 */
namespace ADMAnet {
	public static class INS_Position_POI8_relative {
		public const uint PackageID = 3077;

		public const uint INS_Pos_Rel_X_POI8 = 3233;

		public const uint INS_Pos_Rel_Y_POI8 = 3234;
	}
}
