/*
 * Package 3000 shares its number with Acc_Body_HR_X, so a bare 3000 cannot tell a package from a
 * signal.
 */
namespace ADMAnet {
	public static class Sensors_body_X {
		public const uint PackageID = 3000;

		public const uint Acc_Body_HR_X = 3000;

		public const uint Rate_Body_HR_X = 3001;
	}
}
