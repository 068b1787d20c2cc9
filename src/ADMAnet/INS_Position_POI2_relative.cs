/*
 * Package 3065 holds the POI2 relative X and Y IDs, 3209 and 3210.
 */
namespace ADMAnet {
	public static class INS_Position_POI2_relative {
		public const uint PackageID = 3065;

		public const uint INS_Pos_Rel_X_POI2 = 3209;

		public const uint INS_Pos_Rel_Y_POI2 = 3210;
	}
}
