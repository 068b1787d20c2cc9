/*
 * Package 3058 closes the height run with POI7 at 3194 and POI8 at 3195.
 */
namespace ADMAnet {
	public static class INS_Position_Height_POI7_and_8 {
		public const uint PackageID = 3058;

		public const uint INS_Height_POI7 = 3194;

		public const uint INS_Height_POI8 = 3195;
	}
}
