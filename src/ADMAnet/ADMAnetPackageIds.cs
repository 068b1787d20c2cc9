/*
 * Named uint constants for numeric IDs. Each static class holds one PackageID plus the IDs of the
 * signals or entries that package carries, so other code can name a package or signal instead of
 * writing its number. There are no methods and no state, and every member is a compile-time
 * constant, so assemblies that use these values keep the old numbers until they are rebuilt.
 * Package IDs and signal IDs live in separate classes but share one numeric range, so a table
 * keyed by value alone cannot tell a package from a signal.
 */
namespace ADMAnet
{
    /// <summary>
    /// The eight POI body classes share one pattern. For POI n the PackageID is 3006 + n and X is
    /// 3022 + 4·(n − 1); Y and Z are the next two values, and the fourth value of each block is
    /// left unused. Example: POI3 gives PackageID 3009 and signals 3030, 3031 and 3032; 3033 is
    /// skipped and POI4 starts at 3034.
    /// </summary>
    public static class Accelerations_POI1_body
    {
        public const uint PackageID = 3007u;

        public const uint Acc_Body_X_POI1 = 3022u;
        public const uint Acc_Body_Y_POI1 = 3023u;
        public const uint Acc_Body_Z_POI1 = 3024u;
    }
    /// <summary>
    /// The horizontal classes follow the same pattern with other bases: PackageID is 3014 + n and X
    /// is 3054 + 4·(n − 1). So POI2 gives PackageID 3016 and signals 3058–3060.
    /// </summary>
    public static class Accelerations_POI1_horizontal
    {
        public const uint PackageID = 3015u;

        public const uint Acc_Hor_X_POI1 = 3054u;
        public const uint Acc_Hor_Y_POI1 = 3055u;
        public const uint Acc_Hor_Z_POI1 = 3056u;
    }
    public static class Accelerations_POI2_body
    {
        public const uint PackageID = 3008u;

        public const uint Acc_Body_X_POI2 = 3026u;
        public const uint Acc_Body_Y_POI2 = 3027u;
        public const uint Acc_Body_Z_POI2 = 3028u;
    }
    public static class Accelerations_POI2_horizontal
    {
        public const uint PackageID = 3016u;

        public const uint Acc_Hor_X_POI2 = 3058u;
        public const uint Acc_Hor_Y_POI2 = 3059u;
        public const uint Acc_Hor_Z_POI2 = 3060u;
    }
    public static class Accelerations_POI3_body
    {
        public const uint PackageID = 3009u;

        public const uint Acc_Body_X_POI3 = 3030u;
        public const uint Acc_Body_Y_POI3 = 3031u;
        public const uint Acc_Body_Z_POI3 = 3032u;
    }
    public static class Accelerations_POI3_horizontal
    {
        public const uint PackageID = 3017u;

        public const uint Acc_Hor_X_POI3 = 3062u;
        public const uint Acc_Hor_Y_POI3 = 3063u;
        public const uint Acc_Hor_Z_POI3 = 3064u;
    }
    public static class Accelerations_POI4_body
    {
        public const uint PackageID = 3010u;

        public const uint Acc_Body_X_POI4 = 3034u;
        public const uint Acc_Body_Y_POI4 = 3035u;
        public const uint Acc_Body_Z_POI4 = 3036u;
    }
    public static class Accelerations_POI4_horizontal
    {
        public const uint PackageID = 3018u;

        public const uint Acc_Hor_X_POI4 = 3066u;
        public const uint Acc_Hor_Y_POI4 = 3067u;
        public const uint Acc_Hor_Z_POI4 = 3068u;
    }
    public static class Accelerations_POI5_body
    {
        public const uint PackageID = 3011u;

        public const uint Acc_Body_X_POI5 = 3038u;
        public const uint Acc_Body_Y_POI5 = 3039u;
        public const uint Acc_Body_Z_POI5 = 3040u;
    }
    public static class Accelerations_POI5_horizontal
    {
        public const uint PackageID = 3019u;

        public const uint Acc_Hor_X_POI5 = 3070u;
        public const uint Acc_Hor_Y_POI5 = 3071u;
        public const uint Acc_Hor_Z_POI5 = 3072u;
    }
    public static class Accelerations_POI6_body
    {
        public const uint PackageID = 3012u;

        public const uint Acc_Body_X_POI6 = 3042u;
        public const uint Acc_Body_Y_POI6 = 3043u;
        public const uint Acc_Body_Z_POI6 = 3044u;
    }
    public static class Accelerations_POI6_horizontal
    {
        public const uint PackageID = 3020u;

        public const uint Acc_Hor_X_POI6 = 3074u;
        public const uint Acc_Hor_Y_POI6 = 3075u;
        public const uint Acc_Hor_Z_POI6 = 3076u;
    }
    public static class Accelerations_POI7_body
    {
        public const uint PackageID = 3013u;

        public const uint Acc_Body_X_POI7 = 3046u;
        public const uint Acc_Body_Y_POI7 = 3047u;
        public const uint Acc_Body_Z_POI7 = 3048u;
    }
    public static class Accelerations_POI7_horizontal
    {
        public const uint PackageID = 3021u;

        public const uint Acc_Hor_X_POI7 = 3078u;
        public const uint Acc_Hor_Y_POI7 = 3079u;
        public const uint Acc_Hor_Z_POI7 = 3080u;
    }
    public static class Accelerations_POI8_body
    {
        public const uint PackageID = 3014u;

        public const uint Acc_Body_X_POI8 = 3050u;
        public const uint Acc_Body_Y_POI8 = 3051u;
        public const uint Acc_Body_Z_POI8 = 3052u;
    }
    public static class Accelerations_POI8_horizontal
    {
        /// <summary>
        /// 3022 is also the value of Acc_Body_X_POI1, so this package ID and that signal ID are the
        /// same number in different roles.
        /// </summary>
        public const uint PackageID = 3022u;

        public const uint Acc_Hor_X_POI8 = 3082u;
        public const uint Acc_Hor_Y_POI8 = 3083u;
        public const uint Acc_Hor_Z_POI8 = 3084u;

    }

    /// <summary>
    /// The two classes without a POI index use packages 3005 and 3006, just below the POI packages.
    /// They use the same four-value blocks: 3014–3016, then 3018–3020, with 3017 unused. Their
    /// literals lack the u suffix but, being positive constants, convert implicitly to uint.
    /// </summary>
    public static class Accelerations_body
    {
        public const uint PackageID = 3005;

        public const uint Acc_Body_X = 3014;
        public const uint Acc_Body_Y = 3015;
        public const uint Acc_Body_Z = 3016;
    }
    public static class Accelerations_horizontal
    {
        public const uint PackageID = 3006;

        public const uint Acc_Hor_X = 3018;
        public const uint Acc_Hor_Y = 3019;
        public const uint Acc_Hor_Z = 3020;
    }
    /// <summary>
    /// PackageID 3090 equals External_Velocity_Digital_Pulses.Ext_Vel_Dig_X, another case where a
    /// package and a signal share a number.
    /// </summary>
    public static class Analog_In1
    {
        public const uint PackageID = 3090;

        public const uint AN1 = 3286;
        public const uint AN2 = 3287;
        public const uint AN3 = 3288;
        public const uint AN4 = 3289;
    }
    /// <summary>
    /// IDs come in two layers. Error_Byte_0 to Error_Byte_3 (2600–2603) name whole bytes, while the
    /// other constants (2500–2530) name single entries, grouped under those bytes only by the
    /// comments. The single-entry IDs skip 2508, 2513, 2519 and 2527, so they cannot be produced by
    /// counting up from 2500.
    /// </summary>
    public static class Error_and_Warning
    {
        public const uint PackageID = 2001;

        //ERROR BYTE 0
        public const uint Error_Byte_0 = 2600;
        public const uint Error_Hardware = 2500;
        public const uint Error_Gyro_HW = 2501;
        public const uint Error_Accel_HW = 2502;
        public const uint Error_Ext_Speed_HW = 2503;
        public const uint Error_GNSS_HW = 2504;
        public const uint Error_Misc1 = 2505;
        public const uint Error_Data_Bus_Checksum = 2506;
        public const uint Error_EEProm = 2507;
        public const uint Error_CMD = 2509;

        // ERROR BYTE 1
        public const uint Error_Byte_1 = 2601;
        public const uint Error_Misc2 = 2510;
        public const uint Error_Data_Bus = 2511;
        public const uint Error_CAN_Bus = 2512;
        public const uint Error_Num = 2514;
        public const uint Error_Misc3 = 2515;
        public const uint Error_Temp_Warning = 2516;
        public const uint Error_Reduced_Accuracy = 2517;
        public const uint Error_Range_Max = 2518;

        // ERROR BYTE 2
        public const uint Error_Byte_2 = 2602;
        public const uint Warn_GNSS = 2520;
        public const uint Warn_GNSS_no_solution = 2521;
        public const uint Warn_GNSS_Vel_ignored = 2522;
        public const uint Warn_GNSS_Pos_ignored = 2523;
        public const uint Warn_GNSS_unable_to_cfg = 2524;
        public const uint Warn_Misc1 = 2525;
        public const uint Warn_speed_off = 2526;
        public const uint Warn_GNSS_DualAnt_ignored = 2528;
        public const uint Warn_Mounting_offsets = 2530;

        // ERROR BYTE 3 (Hardware Sticky)
        public const uint Error_Byte_3 = 2603;
        /// <summary>
        /// 2529 lies between two byte-2 entries, 2528 and 2530, so numeric order does not follow
        /// the byte grouping; map entries to bytes by name, not by range.
        /// </summary>
        public const uint Error_HW_Sticky = 2529;
    }
    /// <summary>
    /// The three external velocity packages take consecutive IDs 3023–3025, with signal blocks
    /// 3086–3087, 3090–3093 and 3094–3095.
    /// </summary>
    public static class External_Velocity_Analog
    {
        public const uint PackageID = 3023;

        public const uint Ext_Vel_An_X = 3086;
        public const uint Ext_Vel_An_Y = 3087;
    }
    public static class External_Velocity_Digital_Pulses
    {
        public const uint PackageID = 3024;

        public const uint Ext_Vel_Dig_X = 3090;
        public const uint Ext_Vel_Dig_Y = 3091;
        public const uint Ext_Vel_Dig_Pulses_X = 3092;
        public const uint Ext_Vel_Dig_Pulses_Y = 3093;
    }
    public static class External_Velocity_corrected
    {
        public const uint PackageID = 3025;

        public const uint Ext_Vel_X_corrected = 3094;
        public const uint Ext_Vel_Y_corrected = 3095;
    }
    /// <summary>
    /// Each GNSS package below starts with a block of signal IDs in the 3100s, and some also carry
    /// IDs from 3360 upward.
    /// </summary>
    public static class GNSS_AuxData_1
    {
        public const uint PackageID = 3047;

        public const uint GNSS_DiffAge = 3162;
        public const uint GNSS_Sats_Used = 3163;
        public const uint GNSS_Sats_Visible = 3164;
        public const uint GNSS_Sats_DualAnt_Used = 3165;
        /// <summary>
        /// 3360, 3362 and 3363 belong here, while 3361 belongs to GNSS_DualAnt_Angle_ETE and 3365
        /// to GNSS_AuxData_2. The upper range is interleaved across packages, so a value's package
        /// cannot be told from its range.
        /// </summary>
        public const uint GNSS_Sats_DualAnt_Visible = 3360;
        public const uint GNSS_Sats_Single_Freq = 3362;
        public const uint GNSS_Sats_Multi_Freq = 3363;
    }
    public static class GNSS_AuxData_2
    {
        public const uint PackageID = 3048;

        public const uint GNSS_Log_Delay = 3166;
        public const uint GNSS_Receiver_Load = 3167;
        public const uint GNSS_BaseNr = 3168;
        public const uint GNSS_Sats_DualAnt_Multi_Freq = 3365;
    }
    public static class GNSS_DualAnt_Angle
    {
        public const uint PackageID = 3052;

        public const uint GNSS_DualAnt_Heading = 3180;
        public const uint GNSS_DualAnt_Pitch = 3181;
    }
    public static class GNSS_DualAnt_Angle_ETE
    {
        public const uint PackageID = 3053;

        public const uint GNSS_DualAnt_Stddev_Heading = 3183;
        public const uint GNSS_DualAnt_Stddev_Pitch = 3184;
        public const uint GNSS_DualAnt_Stddev_Heading_HR = 3185;
        public const uint GNSS_DualAnt_Stddev_Pitch_HR = 3361;
    }
    /// <summary>
    /// Package IDs are not declared in numeric order: 3051 comes after 3052 and 3053 and before
    /// 3043.
    /// </summary>
    public static class GNSS_DualAnt_Time_UTC
    {
        public const uint PackageID = 3051;

        public const uint GNSS_DualAnt_Time_msec = 3177;
        public const uint GNSS_DualAnt_Time_Week = 3178;
    }
    public static class GNSS_EPE_and_GNSS_ETE
    {
        public const uint PackageID = 3043;

        public const uint GNSS_Stddev_Lat = 3147;
        public const uint GNSS_Stddev_Long = 3148;
        public const uint GNSS_Stddev_Height = 3149;
        public const uint GNSS_Stddev_COG = 3150;
    }
}
