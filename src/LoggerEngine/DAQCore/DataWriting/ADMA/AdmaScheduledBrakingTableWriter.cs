/*
 * Keeps a semicolon-separated table of braking test results for each recording window and rewrites
 * the whole file every time the braking results change. The constructor subscribes to three
 * AddOnBraking events. Each handler fetches the complete result list and passes it to
 * DataProcessing. For every writer job whose window covers the newest result, DataProcessing
 * closes and resets the writer, reopens the file, and writes a header row, a unit row and one row
 * per result. StartCommand creates the jobs, and their files are opened only by that rewrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SelreBex.DataInterpretation;
using SelreBex.DataWriter;
using SelreBex.DataWriter.Generic;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration.Attributes;
using LoggerEngine.DAQCore.Devices.ADMA;

namespace LoggerEngine.DAQCore.DataWriting.ADMA
{
    [SpecificObjectType("AddOnBraking Table Recorder")]
    public class AdmaScheduledBrakingTableWriter : ScheduledWriter<List<BrakingResult>>
    {
        #region Properties
        public AdmaDevice ADMA { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Braking table writer constructor.
        /// </summary>
        /// <param name="mainOperations"></param>
        /// <param name="adma"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public AdmaScheduledBrakingTableWriter(MainOperations mainOperations, AdmaDevice adma) : base(mainOperations, adma)
        {
            if (adma == null)
            {
                throw new ArgumentNullException(nameof(adma));
            }
            ADMA = adma;

            // A changed note, a changed result and a finished braking run each trigger a full
            // rewrite of the table.
            ADMA.AddOnBraking.BrakingNoteChanged += AddOnBraking_BrakingNoteChanged;
            ADMA.AddOnBraking.BrakingResultChanged += AddOnBraking_BrakingResultChanged;
            ADMA.AddOnBraking.BrakingEventOccureed += AddOnBraking_BrakingEventOccureed;

        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when settings or system information are missing or the path is empty.
        /// Otherwise the path uses the alias, serial number, "BrakingTable" label, "csv" extension,
        /// event time and file counter.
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

            filepathString = filePathFactory.GetFilePathInfo(_recorderOperations.GlobalFilePathConfiguration, systemInfo.Alias, systemInfo.SerialNumber, "BrakingTable", "csv", eventTime, _recorderOperations.FileCounter, true).FullName;

            if (string.IsNullOrEmpty(filepathString))
            {
                return null;
            }

            return new System.IO.FileInfo(filepathString);
        }

        /// <summary>
        /// Rejects a missing file name, an existing file when the application is not set to
        /// overwrite, or a failed SetFileName. Exceptions are logged and also give null. The file
        /// is not opened here.
        /// </summary>
        protected override WriterJob CreateWriterJob(DateTime startTime, FileInfo currentFile) 
        {
            GenericAsciiWriter fileWriter = new GenericAsciiWriter();

            try
            {
                if (currentFile == null)
                {
                    return null;
                }

                if (currentFile.Exists && _mainOperations.ApplicationConfiguration.OverrideBehaviour != FileOverrideBehaviour.Overwrite)
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Filename already exists. Recorder type: AddOn Braking table\r\nFilename: {currentFile.FullName}", MessageType.Debug);

                    return null;
                }

                if (!fileWriter.SetFileName(currentFile.FullName))
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can't set Filename to AddOn Braking table recorder job.", MessageType.Debug);
                    return null;
                }
            }
            catch(Exception ex)
            {
                MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can't create recorder job. Recorder type: AddOn Braking\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                
                return null;
            }

            return new WriterJob(fileWriter, startTime);
        }

        /// <summary>
        /// Receives the full result list each time, not just the newest result, so the written file
        /// always holds the complete current table.
        /// </summary>
        protected override void DataProcessing(List<BrakingResult> data)
        {
            if (!Enabled)
            {
                return;
            }

            // A null or empty list leaves the existing file untouched.
            if (data == null || data.Count == 0)
            {
                return;
            }

            lock (_lockWriterJobs)
            {
                if (_recorderOperations.Recording)
                {
                    // The count is assigned rather than incremented, because each call rewrites
                    // all results; it is only updated while recording.
                    SampleCount = data.Count;
                }

                // The last result in the list decides which jobs are refreshed; earlier results
                // are written along with it.
                DateTime currentBrakingTimeStamp = data[data.Count - 1].ResultBrakingDataSample.RawData.TimeStamp;

                foreach (WriterJob job in _writerJobs)
                {
                    // Jobs whose writer is not a GenericAsciiWriter are skipped.
                    GenericAsciiWriter asciiWriter = job.Writer as GenericAsciiWriter;

                    if (asciiWriter != null)
                    {
                        // Configuration and Armed are accepted so that a job created by
                        // StartCommand but not yet opened can be opened by this rewrite.
                        if (asciiWriter.State == WriterState.Writing || asciiWriter.State == WriterState.CreateFile || asciiWriter.State == WriterState.Configuration || asciiWriter.State == WriterState.Armed)
                        {

                            // A job is refreshed when StartTime <= timestamp < StopTime. With
                            // StopTime 10:05:00, a result stamped exactly 10:05:00 is not written
                            // to that job.
                            if (job.StartTime.CompareTo(currentBrakingTimeStamp) <= 0 && job.StopTime.CompareTo(currentBrakingTimeStamp) > 0)
                            {
                                try
                                {
                                    bool isSuccessfullyTruncated = true;

                                    // Only an open file is closed; closing drops the previous
                                    // table so that the full list can be written again from the
                                    // start.
                                    if (asciiWriter.State == WriterState.Writing || asciiWriter.State == WriterState.CreateFile)
                                    {
                                        isSuccessfullyTruncated = asciiWriter.CloseFile();
                                    }

                                    // If the file cannot be closed, an error is logged and the
                                    // method returns at once, so any remaining jobs are not
                                    // refreshed in this call.
                                    if (!isSuccessfullyTruncated)
                                    {
                                        MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can not refresh braking table file. Please close braking tabel file.", MessageType.Error);
                                        return;
                                    }

                                    // The writer is reset before reopening so the new table starts
                                    // empty.
                                    asciiWriter.ResetWriter();

                                    if (asciiWriter.State == WriterState.Configuration)
                                    {
                                        // Reopening happens only if the reset left the writer in
                                        // Configuration.
                                        asciiWriter.OpenFile(true);
                                    }


                                    // Header row with 27 semicolon-separated columns; the unit row
                                    // and each data row must keep the same column order.
                                    asciiWriter.AddDataToWrite("Braking Counter;" +
                                        "Ext Trig Main Braking Distance;" +
                                        "Windowed Main Braking Distance;" +
                                        "MFDD Brake Distance;" +
                                        "Ext Trig Interm Braking Distance;" +
                                        "Windowed Interm Braking Distance;" +
                                        "Normalized Brake Distance;" +
                                        "Ext Trig Main Braking Time;" +
                                        "Windowed Main Braking Time;" +
                                        "MFDD Brake Time;" +
                                        "Ext Trig Interm Braking Time;" +
                                        "Windowed Interm Braking Time;" +
                                        "MFDD m/s^2;" +
                                        "MFDD g;" +
                                        "Mean Deceleration Windowed m/s^2;" +
                                        "Mean Deceleration Windowed g;" +
                                        "Arming Velocity Average m/s;" +
                                        "Arming Velocity Average km/h;" +
                                        "Estimated Error;" +
                                        "VXH at Ext Trigger Start m/s;" +
                                        "VXH at Ext Trigger Start km/h;" +
                                        "VXH at Measurement Stop m/s;" +
                                        "VXH at Measurement Stop km/h;" +
                                        "Abort Reason;" +
                                        "Quality;" +
                                        "ADMA Week;" +
                                        "ADMA Time");

                                    // Unit row, one unit per header column in the same order, 27
                                    // entries.
                                    asciiWriter.AddDataToWrite("N;" +
                                        "m;" +
                                        "m;" +
                                        "m;" +
                                        "m;" +
                                        "m;" +
                                        "m;" +
                                        "s;" +
                                        "s;" +
                                        "s;" +
                                        "s;" +
                                        "s;" +
                                        "m/s^2;" +
                                        "g;" +
                                        "m/s^2;" +
                                        "g;" +
                                        "m/s;" +
                                        "km/h;" +
                                        "m;" +
                                        "m/s;" +
                                        "km/h;" +
                                        "m/s;" +
                                        "km/h;" +
                                        "N;" +
                                        "N;" +
                                        "week;" +
                                        "ms");

                                    foreach (BrakingResult result in data)
                                    {
                                        // One row per result in header order. g values divide by
                                        // 9.810, so MFDD 9.81 m/s^2 gives 1.000. The km/h columns
                                        // multiply m/s by 3.6, so 27.78 m/s gives 100.01. Only the
                                        // MFDD g and km/h columns have a fixed number of decimals.
                                        asciiWriter.AddDataToWrite($"{result.BrakingCounter};" +
                                        $"{result.ExtTriggerMainBrakingDistance};" +
                                        $"{result.WindowedMainBrakingDistance};" +
                                        $"{result.MFDDBrakingDistance};" +
                                        $"{result.ExtTrigIntermBrakingDistance};" +
                                        $"{result.WindowedIntermBrakingDistance};" +
                                        $"{result.NormalizedBrakingDistance};" +
                                        $"{result.ExtTriggerMainBrakingTime};" +
                                        $"{result.WindowedMainBrakingTime};" +
                                        $"{result.MFDDBrakingTime};" +
                                        $"{result.ExtTrigIntermBrakingTime};" +
                                        $"{result.WindowedIntermBrakingTime};" +
                                        $"{result.MFDD};" +
                                        $"{result.MFDD / 9.810m:0.000};" +
                                        $"{result.MeanDecelerationWindowed};" +
                                        $"{result.MeanDecelerationWindowed / 9.810m};" +
                                        $"{result.ArmingVelocityAverage};" +
                                        $"{result.ArmingVelocityAverage * 3.6m:0.00};" +
                                        $"{result.EstimatedBrakingDistanceError};" +
                                        $"{result.VXHAtExtTriggerStart};" +
                                        $"{result.VXHAtExtTriggerStart * 3.6m:0.00};" +
                                        $"{result.VXHAtMeasurementStop};" +
                                        $"{result.VXHAtMeasurementStop * 3.6m:0.00};" +
                                        $"{result.AbortReason};" +
                                        $"{result.BrakingQuality};" +
                                        $"{result.ADMAWeek};" +
                                        $"{result.ADMATimeMS}");
                                    }
                                }
                                catch(Exception ex)
                                {
                                    // Any failure while rewriting logs the file name and stops the
                                    // whole recording.
                                    MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Can't create file:{asciiWriter.CurrentFile.FullName}\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                                            MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Recording is terminated due to an error.", MessageType.Error);
                                    _recorderOperations.StopRecording();
                                }
                            }
                        }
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
            // Same pattern as the other scheduled writers: the file name and job are built under
            // the job lock, and a null job is logged and not added.
            lock (_lockWriterJobs)
            {
                CurrentFile = CreateFilename(eventTime);

                WriterJob newJob = CreateWriterJob(eventTime, CurrentFile);

                if (newJob == null || newJob.Writer == null)
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{this.ADMA.GetDeviceID()}] Failure generate ADMABIN recorder job.", MessageType.Error);
                    return;
                }

                _writerJobs.Add(newJob);
            }
        }

        private void AddOnBraking_BrakingEventOccureed(object sender, BrakingEventArgs e)
        {
            // Only a successful or failed braking end triggers a rewrite; other braking events are
            // ignored.
            if (e.BrakeEvent == BrakeEvent.BrakingSuccess || e.BrakeEvent == BrakeEvent.BrakingFailed)
            {
                DataProcessing(ADMA.AddOnBraking.GetBrakingResults());
            }
        }

        private void AddOnBraking_BrakingResultChanged(object sender, EventArgs e)
        {
            // Uses the device's current full result list, not data from the event arguments.
            DataProcessing(ADMA.AddOnBraking.GetBrakingResults());
        }

        private void AddOnBraking_BrakingNoteChanged(object sender, EventArgs e)
        {
            DataProcessing(ADMA.AddOnBraking.GetBrakingResults());
        }



        #endregion
    }
}
