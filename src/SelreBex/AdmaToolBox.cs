/*
 * Turns device types, serial numbers and format identifiers into display strings.
 */
namespace SelreBex
{
    public static class AdmaToolBox
    {
        /// <summary>
        /// A value without a case, such as Unknown or an undefined number cast to ADMAType, gives
        /// "ADMA N/A".
        /// </summary>
        public static string AdmaTypeToString(ADMAType type)
        {
            switch (type)
            {

                case ADMAType.ADMA:
                    return "ADMA";
                case ADMAType.ADMA_G_Pro_P:
                    return "ADMA G Pro+";
                case ADMAType.ADMA_EL_P:
                    return "ADMA EL+";
                case ADMAType.ADMA_EL:
                    return "ADMA EL";
                case ADMAType.ADMA_SSA:
                    return "ADMA SSA";
                case ADMAType.ADMA_ADIS:
                    return "ADMA ADIS";
                case ADMAType.ADMA_ADIS_HSR:
                    return "ADMA ADIS HSR";
                case ADMAType.ADMA_ECO:
                    return "ADMA ECO";
                case ADMAType.ADMA_ECO_P:
                    return "ADMA ECO+";
                case ADMAType.ADMA_SPEED:
                    return "ADMA SPEED";
                case ADMAType.ADMA_SLIM:
                    return "ADMA SLIM";
                case ADMAType.ADMA_MICRO:
                    return "ADMA MICRO";

                default:
                    return "ADMA N/A";

            }
        }

        /// <summary>
        /// Numbers from 21000 upward get a hyphen after the second digit, so 21345 becomes
        /// "21-345". Smaller numbers such as 20999 are printed as they are.
        /// </summary>
        public static string AdmaSNToString(this uint serialNumber) => serialNumber >= 21000 ? serialNumber.ToString().Insert(2, "-") : $"{serialNumber}";

        /// <summary>
        /// ADMA_ErrorDataFormat, ADMA_LogMessage, ADMA_LogMessageExtended and UNAV have no case of
        /// their own. Like UNKNOWN, they fall through to "UNKNOWN".
        /// </summary>
        public static string FormatIDToString(FormatID formatID)
        {
            switch (formatID)
            {
                case FormatID.ADMAnet:
                    return "ADMAnet";
                case FormatID.AddOnLatDev:
                    return "AddOn LatDev";
                case FormatID.AddOnBraking:
                    return "AddOn Braking";
                case FormatID.AddOnDelta:
                    return "AddOn Delta";
                case FormatID.TargetData:
                    return "Target";
                case FormatID.SRData:
                    return "SR";
                case FormatID.ADMADebug:
                    return "DEBUG";
                case FormatID.UNKNOWN:
                default:
                    return "UNKNOWN";
            }
        }
    }
}
