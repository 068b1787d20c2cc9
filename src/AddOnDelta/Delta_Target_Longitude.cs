/*
 * Package 6000 and Target_Longitude share the value 6000, so context must tell them apart.
 */
namespace AddOnDelta {
	public static class Delta_Target_Longitude {
		public const uint PackageID = 6000;

		public const uint Target_Longitude = 6000;
	}
}
