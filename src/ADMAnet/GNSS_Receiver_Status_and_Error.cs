/*
 * Maps package 3092 to forty-six uint signal IDs from 3294 to 3359, named for receiver errors,
 * status and warning flags, and software details. The IDs rise in declaration order but skip
 * values: 3298, 3301 and 3303 have no constant, and there are larger jumps further on. Because of
 * these gaps, no ID can be worked out from a neighbour by adding an offset. Each value is a const,
 * so it is compiled into the code that reads it, and changing one here means rebuilding those
 * callers.
 */
namespace ADMAnet {
	public static class GNSS_Receiver_Status_and_Error {
		public const uint PackageID = 3092;

		/// <summary>
		/// The error-named constants run from here to GNSS_Hardware_failure at 3326, and
		/// status-named ones begin at 3327.
		/// </summary>
		public const uint GNSS_Receiver_Error = 3294;

		public const uint GNSS_DRAM_failure = 3295;

		public const uint GNSS_Invalid_Firmware = 3296;

		public const uint GNSS_ROM_error = 3297;

		public const uint GNSS_ESN_error = 3299;

		public const uint GNSS_Auth_code_error = 3300;

		public const uint GNSS_Supply_voltage_error = 3302;

		public const uint GNSS_Temp_error = 3304;

		public const uint GNSS_MINOS_error = 3305;

		public const uint GNSS_PLL_RF_error = 3306;

		public const uint GNSS_NVM_error = 3310;

		public const uint GNSS_Softw_error = 3311;

		public const uint GNSS_Model_invalid = 3312;

		public const uint GNSS_Remote_loading = 3315;

		public const uint GNSS_Export_restriction = 3316;

		public const uint GNSS_Safe_mode = 3317;

		public const uint GNSS_Hardware_failure = 3326;

		public const uint GNSS_Receiver_Status = 3327;

		public const uint GNSS_Error_flag = 3328;

		public const uint GNSS_Temp_warning = 3329;

		public const uint GNSS_Voltage_supply = 3330;

		public const uint GNSS_PrimAnt_power = 3331;

		public const uint GNSS_LNA_Failure = 3332;

		public const uint GNSS_PrimAnt_open = 3333;

		public const uint GNSS_PrimAnt_short_circuit = 3334;

		public const uint GNSS_CPU_Overload = 3335;

		public const uint GNSS_COM_overrun = 3336;

		public const uint GNSS_Link_overrun = 3339;

		public const uint GNSS_Input_overrun = 3340;

		public const uint GNSS_Aux_overrun = 3341;

		public const uint GNSS_Ant_Gain_out_of_range = 3342;

		public const uint GNSS_Jammer_Detected = 3343;

		public const uint GNSS_Almanac_invalid = 3346;

		public const uint GNSS_Solution_invalid = 3347;

		public const uint GNSS_Position_fixed = 3348;

		public const uint GNSS_Clock_steering = 3349;

		public const uint GNSS_Clock_Model = 3350;

		public const uint GNSS_Ext_oscillator = 3351;

		public const uint GNSS_Softw_status = 3352;

		/// <summary>
		/// GNSS_Version_0 and GNSS_Version_1 are two separate signals with adjacent IDs, 3353 and
		/// 3354.
		/// </summary>
		public const uint GNSS_Version_0 = 3353;

		public const uint GNSS_Version_1 = 3354;

		public const uint GNSS_Tracking_mode = 3355;

		public const uint GNSS_Dig_Filtering = 3356;

		/// <summary>
		/// The three Aux_status constants are declared with their names counting down from 3 to 1
		/// while their IDs count up from 3357 to 3359.
		/// </summary>
		public const uint GNSS_Aux_status_3 = 3357;

		public const uint GNSS_Aux_status_2 = 3358;

		public const uint GNSS_Aux_status_1 = 3359;
	}
}
