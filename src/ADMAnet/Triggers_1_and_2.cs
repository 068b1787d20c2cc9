/*
 * Package 3038 gives the rising and falling IDs for triggers 1 and 2, 3131 to 3134, alternating by
 * edge.
 */
namespace ADMAnet {
	public static class Triggers_1_and_2 {
		public const uint PackageID = 3038;

		public const uint Trig_Rising_1 = 3131;

		public const uint Trig_Falling_1 = 3132;

		public const uint Trig_Rising_2 = 3133;

		public const uint Trig_Falling_2 = 3134;
	}
}
