/*
 * Builds and owns the engine's main objects: the environment, the application configuration, an
 * optional project configuration and the DAQ operations, and it forwards logged errors and
 * warnings as events. The constructor runs a fixed order. It registers itself as a log sink, then
 * builds the configurations, then loads or writes a default configuration, then opens the global
 * log file. If auto-loading or auto-recording is on, every ADMA device goes into a shared pending
 * list and loads its settings in the background. A chain of device events (loaded, then applied)
 * drains that list, and the last device to apply its settings can start recording. Dispose tears
 * down the DAQ operations and the process-wide MessageLogger singleton.
 */
using SelreBex;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration;

using LoggerEngine.DAQCore;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

using DataWriting = LoggerEngine.DAQCore.DataWriting;

namespace LoggerEngine
{
    public sealed class MainOperations : IDisposable, ILogger<LogMessage>
    {
        /// <summary>
        /// The lock is static, so it is shared by every instance, while the list it guards belongs
        /// to one instance.
        /// </summary>
        private static readonly object lockAutoStartDevices = new object();
        /// <summary>
        /// Holds the ADMA devices that have started auto-loading but have not yet applied their
        /// settings or timed out; when it becomes empty, auto-recording may start.
        /// </summary>
        private readonly List<Device> autoStartDevices = new();
        /// <summary>
        /// Stays null until InitProgramMessageRecorder runs, which happens after the application
        /// configuration exists.
        /// </summary>
        private GlobalLogMessageWriter messageRecorder = null;
        private bool disposedValue;

        public EnviromentProperties Enviroment { get; private set; }
        public ApplicationConfiguration ApplicationConfiguration { get; private set; }
        public ConfigurationOperations ProjectConfiguration { get; private set; }
        public DAQOperations DAQOperations { get; private set; }

        /// <summary>
        /// Both events start with an empty delegate, so they are never null even when nothing
        /// subscribes.
        /// </summary>
        public event EventHandler<ProgramStateEventArgs> WarningOccured = delegate { };

        public event EventHandler<ProgramStateEventArgs> ErrorOccured = delegate { };


        /// <summary>
        /// This registration comes first so that errors and warnings logged during the rest of
        /// construction are already raised as events.
        /// </summary>
        public MainOperations(SelreBex.ApplicationType application, Version applicationVersion)
        {
            MessageLogger.Instance.Register(this);
            MessageLogger.Log("", "*****", MessageType.Debug);
            MessageLogger.Log("", "Main Operations started", MessageType.Debug);

            Enviroment = new EnviromentProperties(application, applicationVersion);

            MessageLogger.Log("", $"{Enviroment.Application} V{Enviroment.ApplicationVersion}", MessageType.Debug);
            MessageLogger.Log("", $"Logger Engine V{Enviroment.LoggerEngineVersion}", MessageType.Debug);

            // Only the ADMADataLogger keeps the DAQ setup in a separate project file.
            // InitProgramConfiguration reads ProjectConfiguration for this application, so it must
            // exist before that call.
            if (Enviroment.Application == SelreBex.ApplicationType.ADMADataLogger)
            {
                ProjectConfiguration = new ConfigurationOperations();
                // Each successful save of a project whose file exists records the path in the
                // application configuration, which GetProjectPath(0) reads back at the next start.
                ProjectConfiguration.ConfigurationSaved += (s, e) =>
                {
                    if (ProjectConfiguration.ConfigurationFile.Exists)
                    {
                        ApplicationConfiguration.SetProjectPath(ProjectConfiguration.ConfigurationFile.FullName);
                    }
                };
            }
            // DAQOperations must exist before InitProgramConfiguration, because writing the
            // defaults adds and removes devices and writers through it.
            DAQOperations = new DAQOperations(this);


            InitProgramConfiguration();

            // This runs after the configuration step, so the log writer can take
            // EnableGlobalLogFile from the loaded or default configuration.
            InitProgramMessageRecorder();

            // The devices checked here are the ones created by the loaded or default
            // configuration.
            if (ApplicationConfiguration.EnableAutoLoadDeviceSettings || ApplicationConfiguration.EnableAutoRecording)
            {
                foreach (Device device in DAQOperations.DeviceOperations.GetDevices())
                {
                    if (device.DeviceType == DeviceType.ADMA)
                    {
                        AdmaDevice adma = (AdmaDevice)device;
                        lock (lockAutoStartDevices)
                        {
                            autoStartDevices.Add(adma);
                        }

                        adma.DeviceSettingsLoaded += Adma_DeviceSettingsLoaded;
                        adma.DeviceSettingsLoadingTimeout += Adma_DeviceSettingsLoadingTimeout;
                        // The load is not awaited, so the constructor returns before any settings
                        // arrive. Completion is reported only through DeviceSettingsLoaded or
                        // DeviceSettingsLoadingTimeout.
                        Task.Run(async () =>
                        {
                            await adma.LoadSettingsOnlineAsync(SelreBex.DeviceSettingsIO.ADMA.ADMASettingGroups.AllSettings);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Implements ILogger so MessageLogger can pass every message here. Only Error and Warning
        /// raise events; every other type is dropped.
        /// </summary>
        public void Add(LogMessage data)
        {
            switch (data.Type)
            {
                case MessageType.Error:
                    OnErrorOccured(data);
                    break;

                case MessageType.Warning:
                    OnWarningOccured(data);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Before the message recorder exists, this does nothing.
        /// </summary>
        internal void SetProgramMessageWriterEnableState(bool enabled)
        {
            if (messageRecorder != null)
            {
                messageRecorder.Enabled = enabled;
            }
        }

        /// <summary>
        /// This is the second step of auto-start. It unsubscribes itself so that a later settings
        /// load does not apply again, then subscribes to the applied event, which finishes the
        /// sequence.
        /// </summary>
        private void Adma_DeviceSettingsLoaded(object sender, EventArgs e)
        {
            AdmaDevice adma = (AdmaDevice)sender;
            adma.DeviceSettingsLoaded -= Adma_DeviceSettingsLoaded;

            adma.DeviceSettingsApplied += Adma_DeviceSettingsApplied;
            if (ApplicationConfiguration.EnableAutoLoadDeviceSettings || ApplicationConfiguration.EnableAutoRecording)
            {
                adma.ApplySettings();
            }
        }

        /// <summary>
        /// A device that times out leaves the pending list without applying. This handler never
        /// starts recording, and the later check in Adma_DeviceSettingsApplied finds that device's
        /// SettingsApplied false and only logs a warning.
        /// </summary>
        private void Adma_DeviceSettingsLoadingTimeout(object sender, EventArgs e)
        {
            AdmaDevice adma = (AdmaDevice)sender;
            adma.DeviceSettingsLoaded -= Adma_DeviceSettingsLoaded;
            adma.DeviceSettingsLoadingTimeout -= Adma_DeviceSettingsLoadingTimeout;
            lock (lockAutoStartDevices)
            {
                autoStartDevices.Remove(adma);
            }
        }

        /// <summary>
        /// This is the last step of auto-start. The device is removed under the lock, and the
        /// emptiness check happens under the same lock, so only the handler that empties the list
        /// sees lastDevice as true.
        /// </summary>
        private void Adma_DeviceSettingsApplied(object sender, EventArgs e)
        {
            if (sender is Device adma)
            {
                bool lastDevice;
                lock (lockAutoStartDevices)
                {
                    autoStartDevices.Remove(adma);
                    lastDevice = autoStartDevices.Count == 0;
                }
                adma.DeviceSettingsApplied -= Adma_DeviceSettingsApplied;
                // Recording starts only if EnableAutoRecording is on and every ADMA device that
                // DeviceOperations knows reports SettingsApplied. One unapplied device blocks it
                // and gives a single warning.
                if (lastDevice && ApplicationConfiguration.EnableAutoRecording)
                {

                    bool allSettingsLoaded = true;
                    foreach (AdmaDevice device in DAQOperations.DeviceOperations.GetADMADevices())
                    {
                        if (!device.SettingsApplied)
                        {
                            allSettingsLoaded = false;
                            MessageLogger.Log("", "Not all settings are loaded correct. Could not start auto record.", MessageType.Warning);
                            break;
                        }
                    }

                    if (allSettingsLoaded)
                    {
                        DAQOperations.RecorderOperations.StartRecording();
                    }
                }
            }
        }

        /// <summary>
        /// The folder path is joined to the file names by plain concatenation, so it has to end
        /// with a directory separator.
        /// </summary>
        private void InitProgramMessageRecorder()
        {
            string logPath = Enviroment.DefaultDataFolderPath + "Log.txt";
            string log_oldPath = Enviroment.DefaultDataFolderPath + "GlobalLog.txt";


            // The null check makes this run only once per instance.
            if (messageRecorder == null)
            {
                messageRecorder = new GlobalLogMessageWriter(logPath);
                if (ApplicationConfiguration != null)
                {
                    messageRecorder.Enabled = ApplicationConfiguration.EnableGlobalLogFile;
                }

                // Before new logging starts, the previous run's Log.txt is kept as GlobalLog.txt,
                // replacing an older copy. If the move fails, the file is deleted, and if that
                // also fails, the error is ignored.
                if (new FileInfo(logPath).Exists)
                {
                    try
                    {
                        File.Move(logPath, log_oldPath, true);
                    }
                    catch
                    {
                        try
                        {
                            File.Delete(logPath);
                        }
                        catch
                        {
                        }
                    }
                }

                // The writer is created again here, after the old file has been moved or deleted,
                // and only this second writer is registered with MessageLogger.
                messageRecorder = new GlobalLogMessageWriter(logPath);
                if (ApplicationConfiguration != null)
                {
                    messageRecorder.Enabled = ApplicationConfiguration.EnableGlobalLogFile;
                }
                MessageLogger.Instance.Register(messageRecorder);
            }
        }

        /// <summary>
        /// The writer is unregistered before it is disposed, so MessageLogger does not write to a
        /// disposed writer.
        /// </summary>
        private void DeinitProgramMessageRecorder()
        {
            if (messageRecorder != null)
            {
                MessageLogger.Instance.UnRegister(messageRecorder);
                messageRecorder.Dispose();
            }
        }

        /// <summary>
        /// Sets ApplicationConfiguration and decides where the DAQ setup is stored. For
        /// EthernetLogger and ADMADataLoggerCLI it goes in the application XML file, and for
        /// ADMADataLogger it goes in a separate binary project file.
        /// </summary>
        private void InitProgramConfiguration()
        {
            // The MATLAB logger uses a configuration with no file, so nothing is loaded or saved,
            // and no defaults are written either.
            if (Enviroment.Application == SelreBex.ApplicationType.MATLABDataLogger)
            {
                ApplicationConfiguration = new ApplicationConfiguration(this);
            }
            else
            {
                ConfigurationOperations appCfgOp = new ConfigurationOperations();
                appCfgOp.SetFilePath(Enviroment.ApplicationConfigFilePath + "ApplicationConfig.xml", SelreBex.SoftwareConfiguration.ConfigurationFileType.XML);

                ApplicationConfiguration = new ApplicationConfiguration(this, appCfgOp);

                // At this point the application configuration is the only root node, so this first
                // load or save covers only application settings and not the DAQ setup.
                appCfgOp.RegisterRootNode(ApplicationConfiguration);
                bool configurationHaveBeenSet = false;
                if (ApplicationConfiguration.SaveOperations.ConfigurationFile.Exists)
                {
                    bool configLoaded = false;
                    try
                    {
                        // A load that throws is handled the same way as a load that returns false.
                        // Defaults are written and saved over the corrupt file.
                        configLoaded = ApplicationConfiguration.SaveOperations.Load();
                    }
                    catch
                    {
                    }
                    if (configLoaded == false)
                    {
                        SetDefaultconfiguration();
                        configurationHaveBeenSet = true;
                        if (ApplicationConfiguration.SaveOperations.Save(true, false) == false)
                        {
                            MessageLogger.Log("", "Save default settings failed.", MessageType.Error);
                        }
                        else
                        {
                            MessageLogger.Log("", "Configuration file corrupt. Default configuration loaded.", MessageType.Warning);
                        }

                    }
                    else
                    {
                        MessageLogger.Log("", "Application configuration loaded.", MessageType.Debug);

                    }
                }
                else
                {
                    SetDefaultconfiguration();
                    configurationHaveBeenSet = true;
                    if (ApplicationConfiguration.SaveOperations.Save(true, false) == false)
                    {
                        MessageLogger.Log("", "First save configuration file failed.", MessageType.Error);
                    }
                }

                // The DAQ operations are added as a second root node of the same XML file. If
                // defaults were just written, the file is saved again so that it includes the DAQ
                // node. If not, the file is loaded again so that the DAQ node is read from the
                // existing file.
                if ((Enviroment.Application == SelreBex.ApplicationType.EthernetLogger) ||
                    (Enviroment.Application == SelreBex.ApplicationType.ADMADataLoggerCLI))
                {
                    DAQOperations.SetConfigurationOperations(ApplicationConfiguration.SaveOperations);
                    ApplicationConfiguration.SaveOperations.RegisterRootNode(DAQOperations);

                    if (configurationHaveBeenSet)
                    {
                        ApplicationConfiguration.SaveOperations.Save(true, false);
                    }
                    else
                    {
                        ApplicationConfiguration.SaveOperations.Load();
                    }
                }
                else if (Enviroment.Application == SelreBex.ApplicationType.ADMADataLogger)
                {
                    // Index 0 holds the project path saved most recently by the ConfigurationSaved
                    // handler. An empty path means no project was recorded, so the default DAQ
                    // setup stays.
                    ProjectConfiguration.RegisterRootNode(DAQOperations);
                    DAQOperations.SetConfigurationOperations(ProjectConfiguration);

                    if (ApplicationConfiguration.EnableLoadLastProject)
                    {
                        string path = ApplicationConfiguration.GetProjectPath(0);
                        if (path != string.Empty)
                        {
                            ProjectConfiguration.SetFilePath(path, SelreBex.SoftwareConfiguration.ConfigurationFileType.Binary);
                            ProjectConfiguration.Load();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the default DAQ setup that matches the application type. An unknown type only logs
        /// an error and leaves the current devices and writers as they are.
        /// </summary>
        private void SetDefaultconfiguration()
        {
            if (Enviroment.Application == SelreBex.ApplicationType.EthernetLogger)
            {
                SetDefaultETLLegacyConfiguration();
            }
            else if (Enviroment.Application == SelreBex.ApplicationType.MATLABDataLogger)
            {
                SetDefaultMATLABConfiguration();
            }
            else if (Enviroment.Application == SelreBex.ApplicationType.ADMADataLoggerCLI)
            {
                SetDefaultETLCLIConfiguration();
            }
            else if (Enviroment.Application == SelreBex.ApplicationType.ADMADataLogger)
            {
                SetDefaultADMADataLoggerConfiguration();
            }
            else
            {
                MessageLogger.Log("", "Application is unknown. Was not possible to set default configuration.", MessageType.Error);
            }
        }

        /// <summary>
        /// Each default method first removes all devices and all writers and then builds its own
        /// setup. The file path settings control the output folders and file names: a date-and-time
        /// subfolder and a serial-and-alias subfolder, file names with a date, time, serial and
        /// alias, and a file counter.
        /// </summary>
        private void SetDefaultADMADataLoggerConfiguration()
        {
            List<Device> allDevices = DAQOperations.DeviceOperations.GetDevices();
            if (allDevices.Count > 0)
            {
                foreach (Device device in allDevices)
                {
                    _ = DAQOperations.DeviceOperations.RemoveDevice(device);
                }
            }

            List<DataWriting.ScheduledWriterBase> writerList = DAQOperations.RecorderOperations.GetAllWriter();
            foreach (DataWriting.ScheduledWriterBase writer in writerList)
            {
                DAQOperations.RecorderOperations.RemoveWriter(writer);
            }

            // The cast assumes that AddDevice with DeviceType.ADMA returns an AdmaDevice.
            AdmaDevice adma = (AdmaDevice)DAQOperations.DeviceOperations.AddDevice(DeviceType.ADMA);
            adma.DefaultIP = IPAddress.Parse("192.168.88.30");
            adma.AddOnBrakingSoundEnabled = true;

            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.BasePath = Enviroment.DefaultDataFolderPath;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.CustomFilename = string.Empty;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddTimeSubfolder = TimeDescriptionFlags.Date | TimeDescriptionFlags.Time;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionSubfolder = DeviceDescriptionFlags.SerialNumber | DeviceDescriptionFlags.Alias;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddTimeFilename = TimeDescriptionFlags.Date | TimeDescriptionFlags.Time;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionFilename = DeviceDescriptionFlags.SerialNumber | DeviceDescriptionFlags.Alias;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddFileCounter = true;

            var deviceList = DAQOperations.DeviceOperations.GetDevices();
            foreach (Device device in deviceList)
            {
                foreach (DataWriting.ScheduledWriterBase writer in device.GetStandardWriters())
                {
                    writer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Same as the ADMADataLogger defaults, except that no device description is added to paths
        /// and file names, no file counter is set, and only the ADMA binary writer is enabled while
        /// every other standard writer is disabled.
        /// </summary>
        private void SetDefaultETLLegacyConfiguration()
        {
            List<Device> allDevices = DAQOperations.DeviceOperations.GetDevices();
            if (allDevices.Count > 0)
            {
                foreach (Device device in allDevices)
                {
                    _ = DAQOperations.DeviceOperations.RemoveDevice(device);
                }
            }

            List<DataWriting.ScheduledWriterBase> writerList = DAQOperations.RecorderOperations.GetAllWriter();
            foreach (DataWriting.ScheduledWriterBase writer in writerList)
            {
                DAQOperations.RecorderOperations.RemoveWriter(writer);
            }

            AdmaDevice adma = (AdmaDevice)DAQOperations.DeviceOperations.AddDevice(DeviceType.ADMA);
            adma.DefaultIP = IPAddress.Parse("192.168.88.30");
            adma.AddOnBrakingSoundEnabled = true;

            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.BasePath = Enviroment.DefaultDataFolderPath;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.CustomFilename = string.Empty;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddTimeSubfolder = TimeDescriptionFlags.Date | TimeDescriptionFlags.Time;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddTimeFilename = TimeDescriptionFlags.Date | TimeDescriptionFlags.Time;

            foreach (DataWriting.ScheduledWriterBase writer in adma.GetStandardWriters())
            {
                if (writer is DataWriting.ADMA.AdmaScheduledBinWriter adma_writer)
                {
                    adma_writer.Enabled = true;
                }
                else
                {
                    writer.Enabled = false;
                }
            }
        }

        /// <summary>
        /// This adds no device, so the writer loop below only acts on devices that remain after the
        /// removal above. The subfolder uses only the serial number, and the file name uses only
        /// the date and time.
        /// </summary>
        private void SetDefaultETLCLIConfiguration()
        {
            List<Device> allDevices = DAQOperations.DeviceOperations.GetDevices();
            if (allDevices.Count > 0)
            {
                foreach (Device device in allDevices)
                {
                    _ = DAQOperations.DeviceOperations.RemoveDevice(device);
                }
            }

            List<DataWriting.ScheduledWriterBase> writerList = DAQOperations.RecorderOperations.GetAllWriter();
            foreach (DataWriting.ScheduledWriterBase writer in writerList)
            {
                DAQOperations.RecorderOperations.RemoveWriter(writer);
            }


            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.BasePath = Enviroment.DefaultDataFolderPath;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.CustomFilename = string.Empty;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddTimeSubfolder = TimeDescriptionFlags.Date | TimeDescriptionFlags.Time;
            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionSubfolder = DeviceDescriptionFlags.SerialNumber;

            DAQOperations.RecorderOperations.GlobalFilePathConfiguration.AddTimeFilename = TimeDescriptionFlags.Date | TimeDescriptionFlags.Time;

            var deviceList = DAQOperations.DeviceOperations.GetDevices();
            foreach (Device device in deviceList)
            {
                foreach (DataWriting.ScheduledWriterBase writer in device.GetStandardWriters())
                {
                    writer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// The MATLAB defaults only clear all devices and writers, which leaves an empty setup.
        /// </summary>
        private void SetDefaultMATLABConfiguration()
        {
            List<Device> allDevices = DAQOperations.DeviceOperations.GetDevices();
            if (allDevices.Count > 0)
            {
                foreach (Device device in allDevices)
                {
                    _ = DAQOperations.DeviceOperations.RemoveDevice(device);
                }
            }

            List<DataWriting.ScheduledWriterBase> writerList = DAQOperations.RecorderOperations.GetAllWriter();
            foreach (DataWriting.ScheduledWriterBase writer in writerList)
            {
                DAQOperations.RecorderOperations.RemoveWriter(writer);
            }
        }

        /// <summary>
        /// The handlers run on the thread pool, so a slow subscriber does not block the thread that
        /// logged the message. The result is that handlers run on another thread and may run after
        /// the message has been logged.
        /// </summary>
        private void OnErrorOccured(LogMessage message)
        {
            _ = Task.Run((() => ErrorOccured?.Invoke(this, new ProgramStateEventArgs(message))));
        }

        private void OnWarningOccured(LogMessage message)
        {
            _ = Task.Run((() => WarningOccured?.Invoke(this, new ProgramStateEventArgs(message))));
        }

        /// <summary>
        /// The disposedValue flag makes every call after the first do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The DAQ operations are disposed first, while logging is still active, and
                    // the log file is closed after that.
                    DAQOperations.Dispose();
                    DeinitProgramMessageRecorder();

                    // This clears and disposes the process-wide MessageLogger singleton, including
                    // sinks that other objects registered, so no logging goes through it after
                    // this call.
                    MessageLogger.Instance.UnRegisterAll();
                    MessageLogger.Instance.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Carries the LogMessage that raised ErrorOccured or WarningOccured. It does not derive from
    /// EventArgs, which EventHandler&lt;T&gt; allows.
    /// </summary>
    public class ProgramStateEventArgs
    {
        public ProgramStateEventArgs(LogMessage message)
        {
            Message = message;
        }

        public LogMessage Message { get; private set; }
    }
}
