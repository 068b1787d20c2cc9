/*
 * Package 6011 lists the TTC lateral and longitudinal IDs at 6027 and 6028, then their Acc
 * variants at 6029 and 6030.
 */
namespace AddOnDelta {
	public static class Delta_TCC {
		public const uint PackageID = 6011;

		public const uint TTC_Lateral = 6027;

		public const uint TTC_Longitudinal = 6028;

		public const uint TTC_Lateral_Acc = 6029;

		public const uint TTC_Longitudinal_ACC = 6030;
	}
}
