/*
 * Package 6010 names Target_Status at 6023, Hunter_Status at 6024 and Target_ID at 6026, while
 * 6025 is Delta_Version's Target_SN.
 */
namespace AddOnDelta {
	public static class Delta_Status_and_Target_ID {
		public const uint PackageID = 6010;

		public const uint Target_Status = 6023;

		public const uint Hunter_Status = 6024;

		public const uint Target_ID = 6026;
	}
}
