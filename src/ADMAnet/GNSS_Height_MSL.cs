/*
 * Package 3050 carries two signal IDs, GNSS_Height at 3174 and Undulation at 3175.
 */
namespace ADMAnet {
	public static class GNSS_Height_MSL {
		public const uint PackageID = 3050;

		public const uint GNSS_Height = 3174;

		public const uint Undulation = 3175;
	}
}
