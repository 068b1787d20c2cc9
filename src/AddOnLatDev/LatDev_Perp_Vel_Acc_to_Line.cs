/*
 * Package 5010 lists Perp_Acc before Perp_Vel for Line1, at 5029 and 5030, and for Line2, at 5031
 * and 5032.
 */
namespace AddOnLatDev {
	public static class LatDev_Perp_Vel_Acc_to_Line {
		public const uint PackageID = 5010;

		public const uint Perp_Acc_Line1 = 5029;

		public const uint Perp_Vel_Line1 = 5030;

		public const uint Perp_Acc_Line2 = 5031;

		public const uint Perp_Vel_Line2 = 5032;
	}
}
