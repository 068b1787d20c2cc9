/*
 * Gathers facts about the running process once, at construction: the host operating system, the
 * application type and versions, whether debug logging was requested on the command line, and the
 * per-user data and setup folders. The order of the constructor's steps matters, because the
 * folder names are built from the OperatingSystem value found first. Missing folders are created
 * on disk.
 */
using SelreBex;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace LoggerEngine
{
    public class EnviromentProperties
    {
        public OSType OperatingSystem { get; private set; }
        public ApplicationType Application { get; private set; }
        public Version ApplicationVersion { get; private set; }
        public Version LoggerEngineVersion { get; private set; }
        public bool LogDebugMessages { get; private set; }
        public string GlobalLogFilePath { get; private set; } = string.Empty;
        public string DefaultDataFolderPath { get; private set; } = string.Empty;
        public string ApplicationConfigFilePath { get; private set; } = string.Empty;
        /// <summary>
        /// Compared against each whole command-line argument, not as a substring.
        /// </summary>
        private readonly string LOG_DEBUG_ARGU = "GRnD";

        public EnviromentProperties(ApplicationType application, Version applicationVersion)
        {
            Application = application;
            ApplicationVersion = applicationVersion;

            // Taken from the assembly that contains this class, not from the application's entry
            // assembly.
            LoggerEngineVersion = Assembly.GetExecutingAssembly().GetName().Version;

            DiscoverOperatingSystem();
            DiscoverApplicationArguments();
            DiscoverFilePaths();
        }

        private void DiscoverOperatingSystem()
        {
            // Any platform other than Windows or Linux maps to Unknown, which is still passed to
            // the folder-name helpers.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                OperatingSystem = OSType.WINDOWS;
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                OperatingSystem = OSType.LINUX;
            }
            else OperatingSystem = OSType.Unknown;
        }

        private void DiscoverApplicationArguments()
        {
            // The argument array includes the program path as its first element, and Contains
            // matches the flag exactly and case-sensitively.
            var args = Environment.GetCommandLineArgs();
            if (args != null && args.Contains(LOG_DEBUG_ARGU)) LogDebugMessages = true;
            else LogDebugMessages = false;
        }

        private void DiscoverFilePaths()
        {
            char seperationChar = Path.DirectorySeparatorChar;

            // Both paths take the form user profile, company folder, application folder, then Data
            // or Setups, joined with the platform separator and ending with one.
            DefaultDataFolderPath = $"{Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)}{seperationChar}" +
               $"{GenericDefinitions.GetCompanyFolderName(OperatingSystem)}{seperationChar}" +
               $"{GenericDefinitions.GetApplicationFolderName(Application, OperatingSystem)}{seperationChar}Data{seperationChar}";

            ApplicationConfigFilePath = $"{Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)}{seperationChar}" +
               $"{GenericDefinitions.GetCompanyFolderName(OperatingSystem)}{seperationChar}" +
               $"{GenericDefinitions.GetApplicationFolderName(Application, OperatingSystem)}{seperationChar}Setups{seperationChar}";

            // Create folder if it does not exists
            var directoryInfo = new DirectoryInfo(DefaultDataFolderPath);

            // DirectoryInfo.Create also creates missing parent folders, so the company and
            // application folders appear as needed.
            if (!directoryInfo.Exists) directoryInfo.Create();

            var informationConfigs = new DirectoryInfo(ApplicationConfigFilePath);

            if (!informationConfigs.Exists) informationConfigs.Create();
        }
    }
}
