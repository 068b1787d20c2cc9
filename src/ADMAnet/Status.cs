/*
 * Names package 2000 and its signal IDs: eight Status_Byte constants from 2100 to 2107, and named
 * status signals from 2000 to 2028, each declared below the byte it follows. PackageID and
 * Status_GNSS_Mode are both 2000. The KF names reuse those of Kalmanfilter_Status but with other
 * values. A number on its own therefore does not identify a signal.
 */
namespace ADMAnet {
	public static class Status {
		public const uint PackageID = 2000;

		/// <summary>
		/// The byte IDs sit above the signal IDs, and only declaration order links a signal to its
		/// byte, since no value encodes it.
		/// </summary>
		public const uint Status_Byte_0 = 2100;

		public const uint Status_GNSS_Mode = 2000;

		public const uint Status_Standstill = 2001;

		public const uint Status_Skidding = 2002;

		/// <summary>
		/// The value jumps from 2002 to 2004, and no constant uses 2003.
		/// </summary>
		public const uint Status_External_Vel_Out = 2004;

		public const uint Status_Byte_1 = 2101;

		public const uint Status_Trig_GNSS = 2005;

		public const uint Status_Signal_IN3 = 2006;

		public const uint Status_Signal_IN2 = 2007;

		public const uint Status_Signal_IN1 = 2008;

		public const uint Status_Alignment = 2009;

		public const uint Status_AHRS_INS = 2010;

		public const uint Status_Dead_reckoning = 2011;

		public const uint Status_SyncLock = 2012;

		public const uint Status_Byte_2 = 2102;

		public const uint Status_EVK_activ = 2013;

		public const uint Status_EVK_Estimates = 2014;

		public const uint Status_Heading_executed = 2015;

		public const uint Status_Config_Changed = 2016;

		public const uint Status_Tilt = 2017;

		public const uint Status_Pos = 2018;

		public const uint Status_Byte_3 = 2103;

		public const uint Status_Count = 2019;

		public const uint Status_Byte_4 = 2104;

		public const uint Status_Kalmanfilter_settled = 2020;

		public const uint Status_KF_Lat_stimulated = 2021;

		public const uint Status_KF_Long_stimulated = 2022;

		public const uint Status_KF_steady_state = 2023;

		public const uint Status_Speed = 2024;

		public const uint Status_IPS_mode = 2025;

		public const uint Status_Byte_5 = 2105;

		/// <summary>
		/// After Status_IPS_mode at 2025 this one is 2027, and 2026 is not used.
		/// </summary>
		public const uint Status_Robot = 2027;

		public const uint Status_DualAnt_Mode = 2028;

		/// <summary>
		/// Status_Byte_6 and Status_Byte_7 have no signal constants declared after them.
		/// </summary>
		public const uint Status_Byte_6 = 2106;

		public const uint Status_Byte_7 = 2107;
	}
}
