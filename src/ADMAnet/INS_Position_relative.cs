/*
 * Package 3061 carries the INS relative X and Y IDs, 3201 and 3202.
 */
namespace ADMAnet {
	public static class INS_Position_relative {
		public const uint PackageID = 3061;

		public const uint INS_Pos_Rel_X = 3201;

		public const uint INS_Pos_Rel_Y = 3202;
	}
}
