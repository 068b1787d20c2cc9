/*
 * Package 6002 declares Target_SN at 6025 before Code_version at 6004, so declaration order here
 * does not follow value.
 */
namespace AddOnDelta {
	public static class Delta_Version {
		public const uint PackageID = 6002;

		public const uint Target_SN = 6025;

		public const uint Code_version = 6004;
	}
}
