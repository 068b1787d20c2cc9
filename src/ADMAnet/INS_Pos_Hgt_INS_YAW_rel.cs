/*
 * Package 3054 carries INS_Height at 3186 and INS_Yaw_Rel at 3187.
 */
namespace ADMAnet {
	public static class INS_Pos_Hgt_INS_YAW_rel {
		public const uint PackageID = 3054;

		public const uint INS_Height = 3186;

		public const uint INS_Yaw_Rel = 3187;
	}
}
