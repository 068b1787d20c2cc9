/*
 * Records the GNSS raw data stream of an ADMA device into binary files on a schedule. The
 * constructor subscribes to the device's GNSS raw-data link, and every incoming sample goes to
 * DataProcessing, which writes it into each writer job whose start and stop times enclose the
 * sample's timestamp, opening the file on the first such sample. A start command builds a file
 * name from the device's system information and adds a new job under the same lock DataProcessing
 * holds, so adding a job and writing a sample cannot run at the same time. The status properties
 * and the NMEA counter read the most recently added job's writer.
 */
using SelreBex.DataInterpretation.GNSS;
using SelreBex.DataWriter.GNSS;
using SelreBex.DeviceSettingsIO.ADMA;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration;
using System;
using System.IO;

using LoggerEngine.DAQCore.Devices.ADMA;
using LoggerEngine.DAQCore.Devices.GNSS;
using SelreBex.DataInterpretation.GNSS.Header;
using SelreBex.DataWriter.SampleWriter;
using SelreBex.DataWriter;
using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Interfaces;

namespace LoggerEngine.DAQCore.DataWriting.ADMA
{
    [SpecificObjectType("GNSS Binary Recorder")]
    public class AdmaScheduledGnssBinWriter : ScheduledWriter<GNSSDataSample>
    {
        private readonly GnssDataLink _dataLink;  
        private IDisposable _writingLinkDisposable;
        public AdmaDevice ADMA { get; private set; }
        /// <summary>
        /// Reports the last job's writer flag, and false when there are no jobs or the last writer
        /// cannot be read as a GnssBinWriter; the three properties below follow the same pattern.
        /// </summary>
        public bool GPSRawDataUsable
        {
            get
            {
                if (_writerJobs.Count == 0) return false;

                try
                {
                    var lastWriter = _writerJobs[_writerJobs.Count - 1].Writer as GnssBinWriter;
                    return lastWriter.GPSRawDataUsable;
                }
                catch { return false; }
            }
        }
        public bool GLORawDataUsable
        {
            get
            {
                if (_writerJobs.Count == 0) return false;

                try
                {
                    var lastWriter = _writerJobs[_writerJobs.Count - 1].Writer as GnssBinWriter;
                    return lastWriter.GLORawDataUsable;
                }
                catch { return false; }
            }
        }
        public bool BDSRawDataUsable
        {
            get
            {
                if (_writerJobs.Count == 0) return false;

                try
                {
                    var lastWriter = _writerJobs[_writerJobs.Count - 1].Writer as GnssBinWriter;
                    return lastWriter.BDSRawDataUsable;
                }
                catch { return false; }
            }
        }
        public bool GALRawDataUsable
        {
            get
            {
                if (_writerJobs.Count == 0) return false;

                try
                {
                    var lastWriter = _writerJobs[_writerJobs.Count - 1].Writer as GnssBinWriter;
                    return lastWriter.GALRawDataUsable;
                }
                catch { return false; }
            }
        }

        /// <summary>
        /// Throws when the device is null or has no GNSS raw-data link of the GnssDataLink type;
        /// the returned disposable is kept so that Dispose can end the subscription.
        /// </summary>
        public AdmaScheduledGnssBinWriter(MainOperations mainOperations, AdmaDevice adma) : base(mainOperations, adma)
        {
            if (adma == null)
                throw new ArgumentNullException(nameof(adma));
            this.ADMA = adma;
            _dataLink = this.ADMA.GetDataLink(ADMADataLinkID.GNSSRawData) as GnssDataLink;
            if (_dataLink == null)
                throw new ArgumentNullException($"{_dataLink}");            
            _writingLinkDisposable = _dataLink.RegisterDataSampleCallback((s) => DataProcessing(s as GNSSDataSample), 0);
        }

        /// <summary>
        /// Returns 0 when there is no job or the last writer cannot be read as a GnssBinWriter.
        /// </summary>
        public uint GetNMEACounter(NMEAMessageID message)
        {
            if (_writerJobs.Count == 0) return 0;
            try
            {
                var lastWriter = _writerJobs[_writerJobs.Count - 1].Writer as GnssBinWriter;
                return lastWriter.GetNMEACounter(message);
            }
            catch { return 0; }
        }

        /// <summary>
        /// Returns null when the device, its settings in use or their system information is
        /// missing, or when the built path is empty; otherwise the path combines the global path
        /// configuration, the device alias and serial number, the event time and the recorder's
        /// file counter.
        /// </summary>
        internal override FileInfo CreateFilename(DateTime eventTime)
        {
            FilePathFactory filePathFactory = new FilePathFactory(_mainOperations.Enviroment.OperatingSystem);
            if (this.ADMA == null || this.ADMA.SettingsInUse == null || this.ADMA.SettingsInUse.SystemInformation == null)
                return null;

            ADMASystemInformation sysInfo = this.ADMA.SettingsInUse.SystemInformation;
            string fname = filePathFactory.GetFilePathInfo(_recorderOperations.GlobalFilePathConfiguration,
                sysInfo.Alias, sysInfo.SerialNumber, "GNSSBinary", "gps", eventTime, _recorderOperations.FileCounter, true).FullName;

            if (string.IsNullOrEmpty(fname))
                return null;

            return new FileInfo(fname);
        }

        /// <summary>
        /// Returns null, after logging, when the file is null, already exists while the override
        /// behaviour is not Overwrite, or cannot be set on the writer; the null case reaches the
        /// catch through ThrowIfNull and is logged as an error.
        /// </summary>
        protected override WriterJob CreateWriterJob(DateTime startTime, FileInfo currentFile)
        {
            GnssBinWriter writer = new GnssBinWriter();
            try
            {
                ArgumentNullException.ThrowIfNull(currentFile, nameof(currentFile));
                if (currentFile.Exists && _mainOperations.ApplicationConfiguration.OverrideBehaviour != FileOverrideBehaviour.Overwrite)
                {
                    MessageLogger.Log(string.Empty, "Filename already exists. Recorder type: GNSS BIN\r\nFilename: " + currentFile.FullName, MessageType.Debug);
                    return null;
                }
                if (!writer.SetFileName(currentFile.FullName))
                {
                    MessageLogger.Log(string.Empty, "Can't set Filename to GNSS BIN recorder job.", MessageType.Debug);
                    return null;
                }
            }
            catch (Exception ex)
            {
                MessageLogger.Log(string.Empty, $"Can't create recorder job. Recorder type: GNSS BIN\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                return null;
            }
            return new WriterJob(writer, startTime);
        }

        /// <summary>
        /// Writes one sample into every job whose window contains its timestamp, and counts the
        /// sample once however many jobs took it.
        /// </summary>
        protected override void DataProcessing(GNSSDataSample data)
        {
            if (Enabled == false)
                return;
            if (data == null)
                return;
            lock (_lockWriterJobs)
            {
                bool wasDataWritten = false;
                {
                    foreach (var writerJob in _writerJobs)
                    {
                        GnssBinWriter writer = writerJob.Writer as GnssBinWriter;
                        // A writer of another type ends the whole call, so later jobs do not get
                        // this sample either.
                        if (writer == null)
                            return;

                        // The window is open at the start and closed at the stop: with start
                        // 10:00:00 and stop 10:05:00, a sample stamped 10:00:00 is skipped and one
                        // stamped 10:05:00 is written.
                        if (writerJob.StartTime.CompareTo(data.RawData.TimeStamp) >= 0
                            || writerJob.StopTime.CompareTo(data.RawData.TimeStamp) < 0)
                            continue;

                        try
                        {
                            // The file is opened only when the first sample arrives inside the
                            // window; if opening fails, recording is stopped, and the writer's
                            // state then decides whether this sample is still written.
                            if (writer.State == WriterState.Configuration)
                                writer.OpenFile(true);
                        }
                        catch (Exception ex)
                        {
                            MessageLogger.Log(string.Empty, $"Can't create file:{writer.CurrentFile.FullName}\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                            MessageLogger.Log(string.Empty, "Recording is terminated due to an error.", MessageType.Error);
                            _recorderOperations.StopRecording();
                        }

                        if (writer.State == WriterState.Armed || writer.State == WriterState.CreateFile || writer.State == WriterState.Writing)
                        {
                            (writerJob.Writer as DataSampleBinWriter).WriteDataSample(data);
                            wasDataWritten = true;
                        }
                    }

                    // SampleCount rises by at most one per sample, and only if some job wrote it.
                    if (wasDataWritten)
                        SampleCount++;
                }
            }
        }

        /// <summary>
        /// CurrentFile is replaced even when the job cannot be created; a failed job is logged and
        /// not added.
        /// </summary>
        protected override void StartCommand(DateTime eventTime)
        {
            lock (_lockWriterJobs)
            {
                CurrentFile = CreateFilename(eventTime);
                var writerJob = this.CreateWriterJob(eventTime, CurrentFile);
                if (writerJob == null || writerJob.Writer == null)
                {
                    MessageLogger.Log(string.Empty, "Failure generate GNSS BIN recorder job.", MessageType.Error);
                    return;
                }
                else
                {
                    _writerJobs.Add(writerJob);
                }
            }
        }

        /// <summary>
        /// Releases the data link subscription before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _writingLinkDisposable?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
