/*
 * Package 3002 holds Acc_Body_HR_Z at 3004 and Rate_Body_HR_Z at 3005, and 3004 is also
 * Rates_horizontal's package.
 */
namespace ADMAnet {
	public static class Sensors_body_Z {
		public const uint PackageID = 3002;

		public const uint Acc_Body_HR_Z = 3004;

		public const uint Rate_Body_HR_Z = 3005;
	}
}
