/*
 * Package 6006 carries a single signal ID, Angle_of_Orientation at 6011.
 */
namespace AddOnDelta {
	public static class Delta_Angle {
		public const uint PackageID = 6006;

		public const uint Angle_of_Orientation = 6011;
	}
}
