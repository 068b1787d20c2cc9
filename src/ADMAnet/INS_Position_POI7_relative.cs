/*
 * Package 3075 holds the POI7 relative X and Y IDs, 3229 and 3230.
 */
namespace ADMAnet {
	public static class INS_Position_POI7_relative {
		public const uint PackageID = 3075;

		public const uint INS_Pos_Rel_X_POI7 = 3229;

		public const uint INS_Pos_Rel_Y_POI7 = 3230;
	}
}
