/*
 * Package 3063, one above POI1's absolute package, holds the POI1 relative X and Y IDs, 3205 and
 * 3206.
 */
namespace ADMAnet {
	public static class INS_Position_POI1_relative {
		public const uint PackageID = 3063;

		public const uint INS_Pos_Rel_X_POI1 = 3205;

		public const uint INS_Pos_Rel_Y_POI1 = 3206;
	}
}
