/*
 * Package 5007 names Long_Dist_PA1_POI1 at 5021 and Long_Dist_PA2_POI1 at 5022.
 */
namespace AddOnLatDev {
	public static class LatDev_Long_dist_PA {
		public const uint PackageID = 5007;

		public const uint Long_Dist_PA1_POI1 = 5021;

		public const uint Long_Dist_PA2_POI1 = 5022;
	}
}
