/*
 * Package 3003 names the body rate IDs for X, Y and Z as 3006 to 3008.
 */
namespace ADMAnet {
	public static class Rates_body {
		public const uint PackageID = 3003;

		public const uint Rate_Body_X = 3006;

		public const uint Rate_Body_Y = 3007;

		public const uint Rate_Body_Z = 3008;
	}
}
