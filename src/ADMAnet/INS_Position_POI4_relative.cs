/*
 * Package 3069 holds the POI4 relative X and Y IDs, 3217 and 3218.
 */
namespace ADMAnet {
	public static class INS_Position_POI4_relative {
		public const uint PackageID = 3069;

		public const uint INS_Pos_Rel_X_POI4 = 3217;

		public const uint INS_Pos_Rel_Y_POI4 = 3218;
	}
}
