/*
 * Package 6005 names Resultant_Distance at 6009 and Resultant_Velocity at 6010.
 */
namespace AddOnDelta {
	public static class Delta_Resultant {
		public const uint PackageID = 6005;

		public const uint Resultant_Distance = 6009;

		public const uint Resultant_Velocity = 6010;
	}
}
