/*
 * Writes each ADMA configuration that the device extracts while recording is armed to its own
 * "gsci" text file. StartCommand only arms the writer and stores the start time, and StopCommand
 * disarms it; no jobs are added to the shared job list. Each ADMASettingsExtracted event goes to
 * DataProcessing. While armed, it builds a file name from the armed start time plus the
 * configuration's INS timestamp. It then opens a one-off writer job, writes the settings text as
 * UTF-8, and closes the file straight away.
 */
using System;
using System.IO;
using System.Text;
using SelreBex.DataProcessing.ADMA;
using SelreBex.DataWriter;
using SelreBex.DataWriter.Generic;
using SelreBex.Logging;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;

namespace LoggerEngine.DAQCore.DataWriting.ADMA
{
    public class AdmaScheduledConfigWriter : ScheduledWriter<ExtractedADMAConfiguration>
    {
        #region fields
        /// <summary>
        /// Set by StartCommand and cleared by StopCommand; configurations that arrive while this is
        /// false are dropped.
        /// </summary>
        bool _isArmed;
        /// <summary>
        /// The start time used for every file name in the armed period, so all files from one
        /// recording share the same base name.
        /// </summary>
        DateTime _startArmedTime = DateTime.MinValue;

        #endregion

        #region Properties

        /// <summary>
        /// Reference to ADMA device.
        /// </summary>
        public AdmaDevice ADMA { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// ADMA writer constructor
        /// </summary>
        /// <param name="mainOperations"></param>
        /// <param name="adma"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public AdmaScheduledConfigWriter(MainOperations mainOperations, AdmaDevice adma) : base(mainOperations, adma)
        {
            if (adma == null)
            {
                throw new ArgumentNullException(nameof(adma));
            }
            ADMA = adma;

            // Each extracted configuration is handed to DataProcessing as soon as it is available.
            ADMA.ConfigDataProcessing.ADMASettingsExtracted += ConfigDataProcessing_ADMASettingsExtracted;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when settings or system information are missing or the path is empty.
        /// Otherwise it uses the alias, serial number, "ADMA-Config" label, "gsci" extension, event
        /// time and file counter.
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

            filepathString = filePathFactory.GetFilePathInfo(_recorderOperations.GlobalFilePathConfiguration, systemInfo.Alias, systemInfo.SerialNumber, "ADMA-Config", "gsci", eventTime, _recorderOperations.FileCounter, true).FullName;

            if (string.IsNullOrEmpty(filepathString))
            {
                return null;
            }

            return new System.IO.FileInfo(filepathString);
        }

        private void ConfigDataProcessing_ADMASettingsExtracted(object sender, ConfigExtractedDataProcessingEventArgs e)
        {
            DataProcessing(e.ADMAConfiguration);
        }


        /// <summary>
        /// Unlike the other scheduled writers, this one opens the file immediately, because each
        /// job writes only once and is then closed. The buffer size is set to 1.
        /// </summary>
        protected override WriterJob CreateWriterJob(DateTime startTime, FileInfo currentFile) 
        {
            GenericBinWriter fileWriter = new GenericBinWriter();
            fileWriter.BufferSize = 1;

            if (currentFile == null)
            {
                return null;
            }

            if (currentFile.Exists && _mainOperations.ApplicationConfiguration.OverrideBehaviour != FileOverrideBehaviour.Overwrite)
            {
                MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Filename already exists. Recorder type: Configuration writer\r\nFilename: {currentFile.FullName}", MessageType.Debug);

                return null;
            }

            // A failed SetFileName returns null without logging; DataProcessing then logs that the
            // configuration file could not be generated.
            if (!fileWriter.SetFileName(currentFile.FullName))
            {
                return null;
            }
            try
            {
                fileWriter.OpenFile(true);
            }
            catch(Exception ex)
            {
                MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can't create file:{fileWriter.CurrentFile.FullName}\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Recording is terminated due to an error.", MessageType.Error);
                // After an open failure the job is still returned. The state check in
                // DataProcessing then decides whether anything is written.
                _recorderOperations.StopRecording();
            }
            return new WriterJob(fileWriter, startTime);
        }

        protected override void DataProcessing(ExtractedADMAConfiguration data)
        {
            if (!Enabled)
            {
                return;
            }

            if (data == null)
            {
                return;
            }

            try
            {
                if (_isArmed)
                {
                    // The base name comes from the armed start time, not from the time the
                    // configuration arrived.
                    CurrentFile = CreateFilename(_startArmedTime);
                    if (CurrentFile == null)
                    {
                        return;
                    }
                    string fileNameString = CurrentFile.FullName;
                    int indexOfDot = fileNameString.LastIndexOf('.');
                    // The INS timestamp goes before the last dot, so "name.gsci" with timestamp
                    // 1234 becomes "name-1234.gsci", and each configuration gets its own file.
                    CurrentFile = new FileInfo(fileNameString.Insert(indexOfDot, $"-{data.INSTimestamp}"));
                    WriterJob writerJob = CreateWriterJob(_startArmedTime, CurrentFile);
                    if (writerJob == null)
                    {
                        MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can't generate configuration file.", MessageType.Error);
                        return;
                    }

                    try
                    {
                        // Data is written only if the open left the writer in one of these states;
                        // SampleCount counts each configuration file written.
                        if (writerJob.Writer.State == WriterState.Armed || writerJob.Writer.State == WriterState.CreateFile || writerJob.Writer.State == WriterState.Writing)
                        {
                            SampleCount++;
                            ((GenericBinWriter)writerJob.Writer).AddDataToWrite(Encoding.UTF8.GetBytes(data.SettingsAsText));
                            MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] [{data.INSTimestamp}] Configuration file written.", MessageType.Notification);
                        }

                        // The job gets a stop time of now, and the finally block closes the file
                        // whether or not the write happened.
                        writerJob.SetStopTime(DateTime.Now);
                    }
                    finally
                    {
                        // Close File
                        writerJob.Writer.CloseFile();
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure is only logged with the device serial number; unlike an open
                // failure, it does not stop the recording.
                MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can't write configuration file.\r\nADMA SN: {ADMA.SettingsInUse.SystemInformation!.SerialNumber}\r\n{ex.Message} ", MessageType.Error);
            }
        }

        /// <summary>
        /// Start command.
        /// </summary>
        /// <param name="eventTime"></param>
        protected override void StartCommand(DateTime eventTime)
        {
            // Only arms the writer and records the time; files are created later, one for each
            // extracted configuration.
            _isArmed = true;
            _startArmedTime = eventTime;
        }

        protected override void StopCommand(DateTime eventTime)
        {
            _isArmed = false;
            // Resets the start time so that no later configuration is written until the next
            // StartCommand.
            _startArmedTime = DateTime.MinValue;
        }

        #endregion
    }
}
