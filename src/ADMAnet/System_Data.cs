/*
 * Package 3040 lists System_Ta, System_Temp, System_TimeSinceInit and System_DSP_Load as 3139 to
 * 3142.
 */
namespace ADMAnet {
	public static class System_Data {
		public const uint PackageID = 3040;

		public const uint System_Ta = 3139;

		public const uint System_Temp = 3140;

		public const uint System_TimeSinceInit = 3141;

		public const uint System_DSP_Load = 3142;
	}
}
