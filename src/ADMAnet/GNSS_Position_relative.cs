/*
 * Package 3042 lists the two relative-position signal IDs, X at 3145 and Y at 3146.
 */
namespace ADMAnet {
	public static class GNSS_Position_relative {
		public const uint PackageID = 3042;

		public const uint GNSS_Pos_Rel_X = 3145;

		public const uint GNSS_Pos_Rel_Y = 3146;
	}
}
