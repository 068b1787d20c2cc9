/*
 * Package 3056 follows 3055, and its POI3 and POI4 height IDs are 3190 and 3191.
 */
namespace ADMAnet {
	public static class INS_Position_Height_POI3_and_4 {
		public const uint PackageID = 3056;

		public const uint INS_Height_POI3 = 3190;

		public const uint INS_Height_POI4 = 3191;
	}
}
