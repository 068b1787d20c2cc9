/*
 * Package 3039 continues the same rising and falling pattern for triggers 3 and 4, with IDs 3135
 * to 3138.
 */
namespace ADMAnet {
	public static class Triggers_3_and_4 {
		public const uint PackageID = 3039;

		public const uint Trig_Rising_3 = 3135;

		public const uint Trig_Falling_3 = 3136;

		public const uint Trig_Rising_4 = 3137;

		public const uint Trig_Falling_4 = 3138;
	}
}
