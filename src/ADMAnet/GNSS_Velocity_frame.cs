/*
 * Package 3044 holds the X, Y and Z frame-velocity IDs 3151 to 3153, plus GNSS_Vel_Latency at
 * 3154.
 */
namespace ADMAnet {
	public static class GNSS_Velocity_frame {
		public const uint PackageID = 3044;

		public const uint GNSS_Vel_Frame_X = 3151;

		public const uint GNSS_Vel_Frame_Y = 3152;

		public const uint GNSS_Vel_Frame_Z = 3153;

		public const uint GNSS_Vel_Latency = 3154;
	}
}
