/*
 * Holds the fixed company name and per-application names, and picks folder names by operating
 * system. WINDOWS uses the company name and the display names. LINUX uses a fixed lowercase
 * company folder and a second name table. Any other operating system gets an empty string.
 */
namespace SelreBex
{
    public static class GenericDefinitions
    {
        public static string CompanyName { get; } = "SelreBex Elektronik GmbH";
        /// <summary>
        /// Used both as display names and as the WINDOWS folder names. It has an entry for each of
        /// the seven ApplicationType values.
        /// </summary>
        public static Dictionary<ApplicationType, string> ApplicationNames = new Dictionary<ApplicationType, string>()
        {
            {ApplicationType.EthernetLogger, "Ethernet Logger" },
            {ApplicationType.ADMADataLoggerCLI, "ADMA Data Logger CLI" },
            {ApplicationType.ADMADataLogger, "ADMA Data Logger" },
            {ApplicationType.ADMAPP,  "ADMA PP" },
            {ApplicationType.ADMADataConverter,  "ADMA Data Converter" },
            {ApplicationType.MATLABDataLogger,  "MATLAB Data Logger" },
            {ApplicationType.Unknown,  "Unkown" },
        };

        /// <summary>
        /// Used only for LINUX, and it holds the same seven keys as ApplicationNames.
        /// </summary>
        public static Dictionary<ApplicationType, string> linuxApplicationFolderName = new Dictionary<ApplicationType, string>()
        {
            {ApplicationType.EthernetLogger, "ethernet-logger" },
            {ApplicationType.ADMADataLoggerCLI, "adma-data-logger-CLI" },
            {ApplicationType.ADMADataLogger, "adma-data-logger" },
            {ApplicationType.ADMAPP,  "adma-pp" },
            {ApplicationType.ADMADataConverter,  "adma-data-converter" },
            {ApplicationType.MATLABDataLogger,  "MATLAB-data-logger" },
            {ApplicationType.Unknown,  "Unkown" },
        };

        public static string GetCompanyFolderName(OSType oS = OSType.WINDOWS)
        {
            switch (oS)
            {
                case OSType.WINDOWS:
                    return CompanyName;
                case OSType.LINUX:
                    return "selrebex";
                // Android has no case of its own and also ends up here, so it returns an empty
                // string.
                case OSType.Unknown:
                default:
                    return string.Empty;
            }
        }

        public static string GetApplicationFolderName(ApplicationType application, OSType oS = OSType.WINDOWS)
        {
            switch (oS)
            {
                case OSType.WINDOWS:
                    // Every defined ApplicationType has a key, so the empty result only occurs for
                    // an undefined number cast to ApplicationType.
                    if (ApplicationNames.ContainsKey(application))
                    {
                        return ApplicationNames[application];
                    }
                    else
                    {
                        return string.Empty;
                    }
                case OSType.LINUX:

                    if (linuxApplicationFolderName.ContainsKey(application))
                    {
                        return linuxApplicationFolderName[application];
                    }
                    else
                    {
                        return string.Empty;
                    }
                case OSType.Unknown:
                default:
                    return string.Empty;
            }
        }

    
    }
}
