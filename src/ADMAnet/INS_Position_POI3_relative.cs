/*
 * Package 3067 holds the POI3 relative X and Y IDs, 3213 and 3214.
 */
namespace ADMAnet {
	public static class INS_Position_POI3_relative {
		public const uint PackageID = 3067;

		public const uint INS_Pos_Rel_X_POI3 = 3213;

		public const uint INS_Pos_Rel_Y_POI3 = 3214;
	}
}
