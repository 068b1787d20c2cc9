/*
 * Package 5017 holds SO2's IDs 5050 and 5051, and from here each SO adds 2 to the package and 5 to
 * the IDs.
 */
namespace AddOnLatDev {
	public static class LatDev_Lat_Long_Dist_SO2 {
		public const uint PackageID = 5017;

		public const uint Lat_Dist_SO2_POI1 = 5050;

		public const uint Long_Dist_SO2_POI1 = 5051;
	}
}
