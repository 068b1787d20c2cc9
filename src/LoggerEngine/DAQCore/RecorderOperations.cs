/*
 * Controls starting, stopping and restarting a recording across each device's standard writers and
 * a separate list of added scheduled writers. A start is refused unless every device has its
 * settings applied and at least one writer is enabled. The start then checks the planned file
 * names and may switch the global path configuration to add date, time and serial number. Start,
 * stop and restart are announced through two events: internal handlers run synchronously and
 * public handlers each run on their own task. In the ADMA CLI application, standard writers are
 * enabled from RecorderConfiguration when a device is added and when configuration is loaded.
 */
using System;
using SelreBex.DataInterpretation.GNSS;
using SelreBex.DataInterpretation;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration;
using System.Threading;
using SelreBex.HWInterfaceTracing;
using Device = LoggerEngine.DAQCore.Devices.Device;
using System.IO;
using SelreBex.DataWriter;
using SelreBex.DataWriter.ACOM;
using SelreBex.DataWriter.ADMA;
using SelreBex.DataInterpretation.ADMA;
using System.Threading.Tasks;
using SelreBex.SoftwareConfiguration.Attributes;
using System.Linq;
using System.Collections.Generic;
using SelreBex.SoftwareConfiguration.Items;
using LoggerEngine.DAQCore.DataWriting;
using SelreBex;
using LoggerEngine.DAQCore.DataWriting.ADMA;
using LoggerEngine.DAQCore.DataWriting.Message;
using LoggerEngine.DAQCore.Devices.ADMA;
using LoggerEngine.DAQCore.Devices.ACOM;
using System.Runtime.CompilerServices;
using LoggerEngine.DAQCore.Devices.GNSS;

namespace LoggerEngine.DAQCore
{
    public class RecorderOperations : IDisposable
    {
        /// <summary>
        /// Milliseconds added to the current time by the parameterless start and stop overloads.
        /// </summary>
        const double STARTDELAY = 100;
        const double STOPDELAY = 100;
        readonly MainOperations _mainOperations;      
        readonly DeviceOperations _daqDeviceOperations;
        /// <summary>
        /// Both events start with an empty handler, so they are never null and GetInvocationList
        /// always has an entry.
        /// </summary>
        internal event EventHandler<RecordCommandEventArgs> InternalRecordCommandOccured = (c, d) => { };
        public event EventHandler<RecordCommandEventArgs> RecordCommandOccured = (c, d) => { };
        readonly List<ScheduledWriterBase> additionalWriters = new List<ScheduledWriterBase>();

        public bool Recording { get; private set; }
        public DateTime RecordStartTime { get; private set; } = DateTime.MinValue;
        public DateTime RecordStopTime { get; private set; } = DateTime.MinValue;
        /// <summary>
        /// Starts at 1 and is incremented by every stop and by every restart.
        /// </summary>
        public int FileCounter { get; private set; } = 1;
        /// <summary>
        /// True only if at least one device exists and some writer is enabled, either a device's
        /// standard writer or an added one. With zero devices this is false even when added writers
        /// are enabled. Any exception while enumerating also yields false.
        /// </summary>
        public bool RecorderEnabled
        {
            get
            {
                try
                {
                    if(this._daqDeviceOperations.DeviceCount == 0)
                    {
                        return false;
                    }

                    foreach (var device in _daqDeviceOperations.GetDevices())
                    {
                        foreach (var writer in device.GetStandardWriters())
                        {
                            if(writer.Enabled)
                            {
                                return true;
                            }
                        }
                    }

                    foreach(var writer in additionalWriters)
                    {
                        if (writer.Enabled)
                        {
                            return true;
                        }
                    }

                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        [ObjectPropertyAttribute("Path Configuration", false, false)]
        public FilePathConfiguration GlobalFilePathConfiguration { get; private set; }     

        public RecorderOperations(MainOperations mainOperations, DAQOperations daqOperations)
        {
            GlobalFilePathConfiguration = new FilePathConfiguration();

            this._mainOperations = mainOperations;                       
            this._daqDeviceOperations = daqOperations.DeviceOperations;          

            // In the CLI application every newly added device triggers a re-enable of standard
            // writers from RecorderConfiguration, followed by the automatic config/message writer
            // decision.
            if(this._mainOperations.Enviroment.Application == ApplicationType.ADMADataLoggerCLI)
            {
                this._daqDeviceOperations.DeviceAdded += (s, e) =>
                {
                    EnableAllStandardWriters();
                    EnableAutomatedRecorder();
                };
            }
        }       

        public void StartRecording()
        {
            this.StartRecording(DateTime.Now.AddMilliseconds(STARTDELAY));  
        }

        public void StopRecording()
        {
            this.StopRecording(DateTime.Now.AddMilliseconds(STOPDELAY));                        
        }

        /// <summary>
        /// Changes to the added-writer list are refused while recording. A writer already in the
        /// list is not added twice and gives false.
        /// </summary>
        public bool AddWriter(ScheduledWriterBase writer)
        {
            if (Recording)
                return false;

            if (!additionalWriters.Contains(writer))
            {
                additionalWriters.Add(writer);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The writer is disposed before it leaves the list, so a removed writer cannot be reused.
        /// </summary>
        public bool RemoveWriter(ScheduledWriterBase writer)
        {
            if (Recording)
                return false;

            if (additionalWriters.Contains(writer))
            {
                writer.Dispose();
                additionalWriters.Remove(writer);
                return true;
            }

            return false;
        }

        public List<ScheduledWriterBase> GetAllWriter(Device device)
        {
            return additionalWriters.Where(w => w.Device == device).ToList();
        }

        public List<ScheduledWriterBase> GetAllWriter()
        {
            return additionalWriters.ToList();
        }

        /// <summary>
        /// All names are built from one shared timestamp, so every writer names its file for the
        /// same moment. Existing is returned at the first file that already exists, before
        /// duplicates are checked. Conflict means two writers produced equal names. Added writers
        /// are checked whether enabled or not; standard writers only when enabled.
        /// </summary>
        public FilenameState VerifyRecorderFilenames()
        {
            var time = DateTime.Now;
            List<string> filenames = new List<string>();

            foreach(var writer in additionalWriters)
            {
                FileInfo filename = writer.CreateFilename(time);

                if(filename.Exists)
                {
                    return FilenameState.Existing;
                }

                filenames.Add(filename.FullName);
            }

            foreach(var device in this._daqDeviceOperations.GetDevices())
            {
                foreach (var writer in device.GetStandardWriters().Where(w => w.Enabled))
                {
                    FileInfo filename = writer.CreateFilename(time);

                    if (filename.Exists)
                    {
                        return FilenameState.Existing;
                    }

                    filenames.Add(filename.FullName);
                }
            }

            if (filenames.ToArray().ContainsEqualStrings())
            {
                return FilenameState.Conflict;                
            }

            return FilenameState.Valid;                       
        }

        public void SetObjectProperties(ObjectProperty objectProperty, Version configVersion)
        {
            GlobalFilePathConfiguration.SetObjectProperties(
                objectProperty.GetObjectProperty(AttributHelper.GetPropertyName(this, nameof(GlobalFilePathConfiguration))), 
                configVersion);
            // Only the CLI application reads the recorder section, and it then applies it straight
            // to the standard writers.
            if(this._mainOperations.Enviroment.Application == ApplicationType.ADMADataLoggerCLI)
            {
                RecorderConfiguration.Instance.SetObjectProperties(objectProperty.GetObjectProperty("Recorder Configuration"));
                this.EnableAllStandardWriters();
            }
                
        }

        /// <summary>
        /// Recording is set before the checks and reset on each early return. A second start
        /// therefore sees true and is denied with a warning.
        /// </summary>
        internal void StartRecording(DateTime StartTime)
        {
            if (Recording)
            {
                MessageLogger.Log(string.Empty, "Recording is already in progress. Re-start was denied.", MessageType.Warning);
                return;
            }

            Recording = true;

            foreach (var device in _daqDeviceOperations.GetDevices())
            {
                if(device.SettingsLoading || !device.SettingsApplied)
                {
                    MessageLogger.Log(string.Empty, "Not all device settings has been loaded. Record has not been started.", MessageType.Warning);
                    Recording = false;
                    return;
                }
            }

            if (!RecorderEnabled)
            {
                MessageLogger.Log(string.Empty, "No Recorder enabled. Abort start recording.", MessageType.Warning);
                Recording = false;
                return;
            }

            MessageLogger.Log(string.Empty, "Check filename conflicts", MessageType.Debug);

            bool addFilenameInfos = false;

            // Valid leaves the path configuration unchanged. Existing adds time and serial details
            // only when the override behaviour is AddDateTime or Ask, and otherwise logs that
            // files are overwritten. Conflict always adds them.
            switch (VerifyRecorderFilenames())
            {
                case FilenameState.Existing:
                    if(_mainOperations.ApplicationConfiguration.OverrideBehaviour == FileOverrideBehaviour.AddDateTime ||
                        _mainOperations.ApplicationConfiguration.OverrideBehaviour == FileOverrideBehaviour.Ask)
                    {
                        addFilenameInfos = true;
                        MessageLogger.Log(string.Empty, "Files existing. Adding date, time and serialnumber to filename.", MessageType.Warning);
                    }
                    else
                    {
                        MessageLogger.Log(string.Empty, "Files existing. Override files.", MessageType.Warning);
                    }
                    break;
                case FilenameState.Conflict:
                    MessageLogger.Log(string.Empty, "Filename conflict. Adding date, time and serialnumber to filename.", MessageType.Warning);
                    addFilenameInfos = true;
                    break;
            }

            if(addFilenameInfos)
            {
                // Date and time go into both subfolder and filename, and the serial number flag is
                // OR-ed onto the existing device description flags, so the other flags are kept.
                GlobalFilePathConfiguration.AddTimeSubfolder = TimeDescriptionFlags.Date | TimeDescriptionFlags.Time;
                GlobalFilePathConfiguration.AddTimeFilename = TimeDescriptionFlags.Date | TimeDescriptionFlags.Time;
                GlobalFilePathConfiguration.AddDeviceDescriptionFilename = GlobalFilePathConfiguration.AddDeviceDescriptionFilename | 
                                                                           DeviceDescriptionFlags.SerialNumber;
            }
            else if(_mainOperations.ApplicationConfiguration.OverrideBehaviour != FileOverrideBehaviour.Overwrite)
            {
                MessageLogger.Log(string.Empty, "No filename conflicts", MessageType.Debug);
            }

            // The event carries the scheduled start time, which for the public overload is 100 ms
            // after the call.
            this.RecordStartTime = StartTime;
            OnRecordCommandOccured(new RecordCommandEventArgs(RecordingCommand.StartRecording, RecordStartTime));            
            // Blocks the caller for 105 ms, slightly longer than STARTDELAY. With the public
            // overload, the method therefore returns only after the announced start time has
            // passed.
            Thread.Sleep(105);

            MessageLogger.Log(string.Empty, "Start recording", MessageType.Event);
            MessageLogger.Log(string.Empty, $"{_mainOperations.Enviroment.Application} V{_mainOperations.Enviroment.ApplicationVersion}", MessageType.Notification);
            MessageLogger.Log(string.Empty, $"Logger Engine V{_mainOperations.Enviroment.LoggerEngineVersion}", MessageType.Notification);
        }

        /// <summary>
        /// Stop is refused with a warning when not recording. Otherwise the flag is cleared before
        /// the event is raised, so handlers already see Recording as false.
        /// </summary>
        internal void StopRecording(DateTime StopTime)
        {
            if (!Recording)
            {
                MessageLogger.Log(string.Empty, "Recording not in progress. Stop recording was denied.", MessageType.Warning);
                return;
            }

            Recording = false;
            this.RecordStopTime = StopTime;

            MessageLogger.Log(string.Empty, "Stop recording", MessageType.Event);
            // Hours are printed from TotalHours and minutes, seconds and milliseconds from the
            // TimeSpan parts. For example, 10:00:00.000 to 11:02:03.456 logs "01:02:03.456", and
            // 25 hours stay "25" rather than wrapping.
            MessageLogger.Log(string.Empty, $"Record duration: {(int)(RecordStopTime - RecordStartTime).TotalHours:00}:{RecordStopTime - RecordStartTime:mm\\:ss\\.fff}", MessageType.Event);
            OnRecordCommandOccured(new RecordCommandEventArgs(RecordingCommand.StopRecording, RecordStopTime));
            FileCounter++;
        }

        /// <summary>
        /// Works only while recording and silently does nothing otherwise. The restart time becomes
        /// both the new start time and the stop time, the counter advances, and a single
        /// RestartRecording event replaces a separate stop and start.
        /// </summary>
        internal void RestartRecording(DateTime RestartTime)
        {
            if (Recording)
            {
                MessageLogger.Log(string.Empty, "Stop recording", MessageType.Event);
                MessageLogger.Log(string.Empty, $"Record duration: {(int)(RestartTime - RecordStartTime).TotalHours:00}:{RestartTime - RecordStartTime:mm\\:ss\\.fff}", MessageType.Event);
                this.RecordStartTime = RestartTime;
                RecordStopTime = RestartTime;
                FileCounter++;
                OnRecordCommandOccured(new RecordCommandEventArgs(RecordingCommand.RestartRecording, RestartTime));
                MessageLogger.Log(string.Empty, "Start recording", MessageType.Event);
            }
        }

        /// <summary>
        /// Copies each RecorderConfiguration flag onto the matching writer of every ADMA device.
        /// Every MultiDelta channel writer shares the AddOnDeltaASCII flag with the single Delta
        /// writer.
        /// </summary>
        internal void EnableAllStandardWriters()
        {
            if (this._mainOperations.Enviroment.Application != ApplicationType.ADMADataLoggerCLI)
                return;

            foreach (var device in this._mainOperations.DAQOperations.DeviceOperations.GetADMADevices())
            {
                device.GetStandardASCIIWriter(ADMADataLinkID.ADMAnet).Enabled = RecorderConfiguration.Instance.ADMAnetASCII;
                device.GetStandardASCIIWriter(ADMADataLinkID.AddOnBraking).Enabled = RecorderConfiguration.Instance.AddOnBrakingASCII;
                device.GetBrakingTableWriter().Enabled = RecorderConfiguration.Instance.AddOnBrakingTable;
                device.GetStandardASCIIWriter(ADMADataLinkID.AddOnDelta).Enabled = RecorderConfiguration.Instance.AddOnDeltaASCII;

                foreach(var channelKey in AdmaDevice.ADMALinkKeys[ADMADataLinkID.AddOnMultiDelta].GetChannelKeys())
                {
                    device.GetStandardASCIIWriter(ADMADataLinkID.AddOnMultiDelta, channelKey).Enabled = RecorderConfiguration.Instance.AddOnDeltaASCII;
                }

                device.GetStandardASCIIWriter(ADMADataLinkID.AddOnLatDev).Enabled = RecorderConfiguration.Instance.AddOnLatDevASCII;
                device.GetStandardASCIIWriter(ADMADataLinkID.TargetData).Enabled = RecorderConfiguration.Instance.TargetDataASCII;
                device.GetStandardASCIIWriter(ADMADataLinkID.SRData).Enabled = RecorderConfiguration.Instance.SrASCII;
                device.GetAdmaBinWriter().Enabled = RecorderConfiguration.Instance.ADMABinary;
                device.GetGnssBinWriter().Enabled = RecorderConfiguration.Instance.GNSSBinary;
            }
        }

        /// <summary>
        /// The config writer and the program message writer are switched on only when some other
        /// standard writer on any ADMA device is enabled. Example: only the binary writer enabled
        /// gives true; nothing else enabled turns both off. The search stops at the first hit.
        /// </summary>
        internal void EnableAutomatedRecorder()
        {
            bool enable = false;

            foreach (var device in _daqDeviceOperations.GetADMADevices())
            {
                foreach(var writer in device.GetStandardWriters())
                {
                    if (!(writer is AdmaScheduledConfigWriter) && !(writer is ProgramMessageScheduledWriter) && writer.Enabled )
                    {
                        enable = true;
                        break;
                    }
                }

                if (enable)
                    break;
            }

            foreach (var device in _daqDeviceOperations.GetADMADevices())
            {
                device.GetConfigWriter().Enabled = enable;
                device.GetProgramMessageWriter().Enabled = enable;
            }
        }

        /// <summary>
        /// Internal handlers run synchronously before this returns. Each public handler is started
        /// on its own Task.Run, so a slow handler does not delay recording, no order among them is
        /// kept, and their exceptions stay in their tasks.
        /// </summary>
        protected void OnRecordCommandOccured(RecordCommandEventArgs e)
        {
            InternalRecordCommandOccured?.Invoke(this, e);

            foreach (Delegate singleHandler in RecordCommandOccured.GetInvocationList())
            {
                if (singleHandler is EventHandler<RecordCommandEventArgs> evtHandler)
                {
                    Task.Run(() => evtHandler.Invoke(this, e));
                }
            }
        }

        #region IDisposable Support

        bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Recording is stopped first because RemoveWriter refuses while recording. GetAllWriter
        /// returns a copy, so removing entries does not change the list being enumerated.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Recording)
                    {
                        StopRecording();
                    }

                    foreach(var item in GetAllWriter())
                    {
                        RemoveWriter(item);
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
