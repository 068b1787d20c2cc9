/*
 * Package 3071 holds the POI5 relative X and Y IDs, 3221 and 3222.
 */
namespace ADMAnet {
	public static class INS_Position_POI5_relative {
		public const uint PackageID = 3071;

		public const uint INS_Pos_Rel_X_POI5 = 3221;

		public const uint INS_Pos_Rel_Y_POI5 = 3222;
	}
}
