/*
 * Package 3073 holds the POI6 relative X and Y IDs, 3225 and 3226.
 */
namespace ADMAnet {
	public static class INS_Position_POI6_relative {
		public const uint PackageID = 3073;

		public const uint INS_Pos_Rel_X_POI6 = 3225;

		public const uint INS_Pos_Rel_Y_POI6 = 3226;
	}
}
