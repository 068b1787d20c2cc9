/*
 * Package 3057 holds the POI5 and POI6 height IDs, 3192 and 3193.
 */
namespace ADMAnet {
	public static class INS_Position_Height_POI5_and_6 {
		public const uint PackageID = 3057;

		public const uint INS_Height_POI5 = 3192;

		public const uint INS_Height_POI6 = 3193;
	}
}
