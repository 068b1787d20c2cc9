/*
 * Package 4003 names MFDD_Braking_Distance at 4041 and MFDD_Braking_Time at 4042.
 */
namespace AddOnBraking {
	public static class Braking_MFDD {
		public const uint PackageID = 4003;

		public const uint MFDD_Braking_Distance = 4041;

		public const uint MFDD_Braking_Time = 4042;
	}
}
