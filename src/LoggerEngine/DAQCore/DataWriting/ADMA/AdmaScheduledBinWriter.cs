/*
 * Records raw ADMA and ACOM packets into a binary "gsdb" file for each scheduled recording window.
 * The constructor registers a sample callback on each of a fixed set of ADMA data links. Every
 * incoming sample goes to DataProcessing, which appends the packet bytes to each writer job whose
 * time window covers the sample. StartCommand builds a file name and a writer job and adds the job
 * to the shared job list. The file itself is opened lazily when the first matching sample arrives.
 * Dispose releases the callback registrations so the device stops calling into a disposed writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ACOM;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataWriter;
using SelreBex.DataWriter.Generic;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration.Attributes;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;

namespace LoggerEngine.DAQCore.DataWriting.ADMA
{
    [SpecificObjectType("ADMA Binary Recorder")]
    public class AdmaScheduledBinWriter : ScheduledWriter<DataSample>
    {
        #region Properties

        /// <summary>
        /// Reference to ADMA device.
        /// </summary>
        public AdmaDevice ADMA { get; private set; }
        /// <summary>
        /// Static, so one lock is shared by every instance of this writer, and DataProcessing runs
        /// one sample at a time across all ADMA bin writers.
        /// </summary>
        static readonly object _lockDataSamples = new object();
        /// <summary>
        /// The data links whose samples are recorded; the constructor subscribes to each one in
        /// this order.
        /// </summary>
        readonly List<ADMADataLinkID> _writingLinks = new List<ADMADataLinkID>
        {
            ADMADataLinkID.ADMAnet,
            ADMADataLinkID.AddOnLatDev,
            ADMADataLinkID.AddOnBraking,
            ADMADataLinkID.AddOnDelta,
            ADMADataLinkID.AddOnMultiDelta,
            ADMADataLinkID.SRData,
            ADMADataLinkID.TargetData,
            ADMADataLinkID.ADMADebug,
            ADMADataLinkID.ACOM
        };
        /// <summary>
        /// Registered callback disposables for all channels
        /// </summary>
        readonly List<IDisposable> _linkDisposables = new List<IDisposable>();

        #endregion

        #region Constructor

        /// <summary>
        /// ADMA writer constructor
        /// </summary>
        /// <param name="mainOperations"></param>
        /// <param name="adma"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public AdmaScheduledBinWriter(MainOperations mainOperations, AdmaDevice adma) : base(mainOperations, adma)
        {
            // Checked before the loop below, which dereferences ADMA for every link lookup.
            if (adma == null)
            {
                throw new ArgumentNullException(nameof(adma));
            }
            ADMA = adma;

            foreach (ADMADataLinkID linkID in _writingLinks)
            {
                // Each link's stream type decides how many callbacks are registered for it.
                DataLinkBase dataLink = ADMA.GetDataLink(linkID);
                if (dataLink.Configuration.DataLinkStreamType == DataLinkStreamType.Single)
                {
                    // A single-stream link carries one channel, so one callback under channel key
                    // 0 is enough.
                    _linkDisposables.Add(dataLink.RegisterDataSampleCallback(s => DataProcessing(s), 0u));
                }
                else if (dataLink.Configuration.DataLinkStreamType == DataLinkStreamType.Interlaced)
                {
                    // An interlaced link delivers each channel separately, so one callback is
                    // registered per channel key. Every key's samples then reach DataProcessing,
                    // and each registration is kept for disposal.
                    foreach (uint channelKey in dataLink.Configuration.ChannelKeys.GetChannelKeys())
                    {
                        _linkDisposables.Add(dataLink.RegisterDataSampleCallback(s =>
                        {
                            DataProcessing(s);
                        }, channelKey));
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when the device settings or system information are missing or the factory
        /// yields an empty path; StartCommand then gets a null job and adds nothing.
        /// </summary>
        internal override FileInfo CreateFilename(DateTime eventTime)
        {
            FilePathFactory filePathFactory = new FilePathFactory(_mainOperations.Enviroment.OperatingSystem);
            string filepathString = string.Empty;

            if (ADMA == null ||
                ADMA.SettingsInUse == null ||
                ADMA.SettingsInUse.SystemInformation == null)
            {
                return null;
            }

            var systemInfo = ADMA.SettingsInUse.SystemInformation;

            // The path is built from the device alias and serial number, the "ADMA" label, the
            // "gsdb" extension, the event time and the recorder's file counter.
            filepathString = filePathFactory.GetFilePathInfo(_recorderOperations.GlobalFilePathConfiguration, systemInfo.Alias, systemInfo.SerialNumber, "ADMA", "gsdb", eventTime, _recorderOperations.FileCounter, true).FullName;

            if (string.IsNullOrEmpty(filepathString))
            {
                return null;
            }

            return new System.IO.FileInfo(filepathString);
        }

        /// <summary>
        /// Process data from real-time interface
        /// </summary>
        /// <param name="data">Extracted <see cref="ADMADataSample"/> data sample.</param>
        protected override void DataProcessing(DataSample data)
        {
            if (!Enabled)
            {
                return;
            }

            // The type filter runs inside the static lock; samples of other types return without
            // touching the job list.
            lock (_lockDataSamples)
            {
                if ((!(data is ADMADataSample)) && (!(data is AcomDataSample)))
                {
                    return;
                }

                lock (_lockWriterJobs)
                {
                    var writeData = false;
                    // One sample can be written to several jobs whose windows overlap.
                    foreach (var job in _writerJobs)
                    {
                        // A job takes a sample only when StartTime < timestamp <= StopTime. With
                        // StartTime 10:00:00, a sample stamped exactly 10:00:00 is skipped and one
                        // at 10:00:01 is written.
                        if ((job.StartTime.CompareTo(data.RawData.TimeStamp) >= 0) || (job.StopTime.CompareTo(data.RawData.TimeStamp) < 0))
                        {
                            continue;
                        }

                        try
                        {
                            // The file is opened on the first sample that falls inside the job's
                            // window, not when the job is created.
                            if (job.Writer.State == WriterState.Configuration)
                            {
                                job.Writer.OpenFile(true);
                            }
                        }
                        catch(Exception ex)
                        {
                            MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can't create file:{job.Writer.CurrentFile.FullName}\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                            MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Recording is terminated due to an error.", MessageType.Error);
                            // An open failure logs the file name and stops the whole recording
                            // through the recorder operations.
                            _recorderOperations.StopRecording();
                        }
                        // Only writers in these states accept data; a writer still in
                        // Configuration after a failed open gets nothing.
                        if (job.Writer.State == WriterState.Armed || job.Writer.State == WriterState.CreateFile || job.Writer.State == WriterState.Writing)
                        {
                            
                            // The received bytes are copied into a new array for each job before
                            // being queued on its writer.
                            byte [] rawData = new byte[data.RawData.ReceivedBytes.Count];
                            data.RawData.ReceivedBytes.CopyTo(rawData,0);
                            ((GenericBinWriter)job.Writer).AddDataToWrite(rawData);                                
                            writeData = true;
                        }
                    }
                    // SampleCount counts samples, not writes: a sample sent to three jobs adds
                    // one.
                    if (writeData)
                    { 
                        SampleCount++; 
                    }
                }
            }
        }

        /// <summary>
        /// Start command.
        /// </summary>
        /// <param name="eventTime"></param>
        protected override void StartCommand(DateTime eventTime)
        {
            // Building the file name and the job under the job lock keeps DataProcessing from
            // iterating the list while it is changed.
            lock (_lockWriterJobs)
            {
                CurrentFile = CreateFilename(eventTime);

                WriterJob newJob = CreateWriterJob(eventTime, CurrentFile);

                // A null job means no file name, an existing file, or a failed SetFileName; the
                // error is logged and nothing is added.
                if (newJob == null || newJob.Writer == null)
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Failure generate ADMA BIN recorder job.", MessageType.Error);
                    return;
                }

                _writerJobs.Add(newJob);
            }
        }

        /// <summary>
        /// Checks the target and assigns the file name, but does not open the file; DataProcessing
        /// opens it later.
        /// </summary>
        protected override WriterJob CreateWriterJob(DateTime startTime, FileInfo currentFile) 
        {
            GenericBinWriter fileWriter = new GenericBinWriter();

            try
            {
                if (currentFile == null)
                {
                    return null;
                }

                // An existing file blocks the job unless the application is set to overwrite.
                if (currentFile.Exists && _mainOperations.ApplicationConfiguration.OverrideBehaviour != FileOverrideBehaviour.Overwrite)
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Filename already exists. Recorder type: ADMA BIN\r\nFilename: {currentFile.FullName}", MessageType.Debug);

                    return null;
                }

                if (!fileWriter.SetFileName(currentFile.FullName))
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can't set Filename to ADMA BIN recorder job", MessageType.Debug);
                    return null;
                }
            }
            catch(Exception ex)
            {
                MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can't create recorder job. Recorder type: ADMA BIN\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                
                return null;
            }

            return new WriterJob(fileWriter, startTime);
        }

        /// <summary>
        /// The callback registrations are released only on explicit disposal, before the base class
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _linkDisposables.ForEach(link => link?.Dispose());
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
