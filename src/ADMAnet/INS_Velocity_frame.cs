/*
 * Package 3079 lists the INS frame velocity IDs for X, Y and Z, 3239 to 3241.
 */
namespace ADMAnet {
	public static class INS_Velocity_frame {
		public const uint PackageID = 3079;

		public const uint INS_Vel_Frame_X = 3239;

		public const uint INS_Vel_Frame_Y = 3240;

		public const uint INS_Vel_Frame_Z = 3241;
	}
}
