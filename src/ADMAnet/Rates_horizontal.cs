/*
 * Package 3004 names the horizontal rate IDs 3010 to 3012, skipping 3009.
 */
namespace ADMAnet {
	public static class Rates_horizontal {
		public const uint PackageID = 3004;

		public const uint Rate_Hor_X = 3010;

		public const uint Rate_Hor_Y = 3011;

		public const uint Rate_Hor_Z = 3012;
	}
}
