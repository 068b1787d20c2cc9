/*
 * Package 6001 carries one signal ID, Target_Latitude at 6003.
 */
namespace AddOnDelta {
	public static class Delta_Target_Latitude {
		public const uint PackageID = 6001;

		public const uint Target_Latitude = 6003;
	}
}
