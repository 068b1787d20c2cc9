/*
 * Package 5009 lists Lat_Acc before Lat_Vel for Line1, at 5025 and 5026, and for Line2, at 5027
 * and 5028.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Vel_Acc_to_Line {
		public const uint PackageID = 5009;

		public const uint Lat_Acc_Line1 = 5025;

		public const uint Lat_Vel_Line1 = 5026;

		public const uint Lat_Acc_Line2 = 5027;

		public const uint Lat_Vel_Line2 = 5028;
	}
}
