/*
 * Package 3029 holds the Inv_Path_Radius, Side_Slip_Angle and Dist_Trav IDs, 3104 to 3106.
 */
namespace ADMAnet {
	public static class Miscellaneous {
		public const uint PackageID = 3029;

		public const uint Inv_Path_Radius = 3104;

		public const uint Side_Slip_Angle = 3105;

		public const uint Dist_Trav = 3106;
	}
}
