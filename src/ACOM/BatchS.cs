/*
 * Defines package ID 8010 for a status batch and 37 field IDs, 8020 through 8056, one per status
 * value. The field numbering picks up right after the 8019 used by StatusChannel. Every value is a
 * compile-time uint constant.
 */
namespace ACOM
{
    public static class BatchS
    {
        /// <summary>
        /// This is the highest package ID among the ACOM classes, following StatusChannel's 8009 in
        /// the package sequence.
        /// </summary>
        public const uint PackageID = 8010;

        public const uint Time_since_GPS = 8020;

        public const uint Satellites_USED = 8021;

        public const uint Position_Mode = 8022;

        public const uint Velocity_Mode = 8023;

        public const uint Orientation_Mode = 8024;

        public const uint North_position_accuracy = 8025;

        public const uint East_position_accuracy = 8026;

        public const uint Down_position_accuracy = 8027;

        /// <summary>
        /// Each Age_ChNN entry follows a group of accuracy fields: 8028 comes after position, 8033
        /// after velocity, and 8038 after heading, pitch and roll.
        /// </summary>
        public const uint Age_Ch03 = 8028;

        public const uint UMAC_status = 8029;

        public const uint North_velocity_accuracy = 8030;

        public const uint East_velocity_accuracy = 8031;

        public const uint Down_velocity_accuracy = 8032;

        public const uint Age_Ch04 = 8033;

        public const uint Processing_method = 8034;

        public const uint Heading_accuracy = 8035;

        public const uint Pitch_accuracy = 8036;

        public const uint Roll_accuracy = 8037;

        public const uint Age_Ch05 = 8038;

        public const uint Valid_Ch16 = 8039;

        public const uint UTC_Time_offset = 8040;

        public const uint Software_version = 8041;

        public const uint Differential_age = 8042;

        public const uint Station_ID = 8043;

        public const uint Heading_quality = 8044;

        /// <summary>
        /// The operating system version is spread over three consecutive IDs, 8045 to 8047.
        /// </summary>
        public const uint Operating_system_version_1 = 8045;

        public const uint Operating_system_version_2 = 8046;

        public const uint Operating_system_version_3 = 8047;

        public const uint Start_up_script_version = 8048;

        public const uint Serial_number = 8049;

        public const uint Heading_misalignment_angle = 8050;

        public const uint Accuracy_Heading_mis_angle = 8051;

        public const uint Satellites_USED_position = 8052;

        public const uint Satellites_USED_velocity = 8053;

        public const uint Valid_Ch37 = 8054;

        public const uint Satellites_USED_attitude = 8055;

        public const uint ACOM_Format = 8056;
    }
}
