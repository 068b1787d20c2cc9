/*
 * Package 3091 names KF IDs 3290 to 3292, while Status uses different IDs, 2021 to 2023, for the
 * same names.
 */
namespace ADMAnet {
	public static class Kalmanfilter_Status {
		public const uint PackageID = 3091;

		public const uint KF_Lat_stimulated = 3290;

		public const uint KF_Long_stimulated = 3291;

		public const uint KF_steady_state = 3292;
	}
}
