/*
 * Package 3001 holds Acc_Body_HR_Y at 3002 and Rate_Body_HR_Y at 3003, which is also Rates_body's
 * package number.
 */
namespace ADMAnet {
	public static class Sensors_body_Y {
		public const uint PackageID = 3001;

		public const uint Acc_Body_HR_Y = 3002;

		public const uint Rate_Body_HR_Y = 3003;
	}
}
