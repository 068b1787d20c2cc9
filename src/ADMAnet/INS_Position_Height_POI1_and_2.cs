/*
 * Package 3055 holds the INS height IDs for POI1 and POI2, 3188 and 3189.
 */
namespace ADMAnet {
	public static class INS_Position_Height_POI1_and_2 {
		public const uint PackageID = 3055;

		public const uint INS_Height_POI1 = 3188;

		public const uint INS_Height_POI2 = 3189;
	}
}
