using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ACOM;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataWriter.ACOM;
using SelreBex.DataWriter.ADMA;
using SelreBex.DeviceSettingsIO.ContentProvider;
using SelreBex.Logging;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;
using SelreBex.DeviceSettingsIO.ADMA;

namespace LoggerEngine.DAQCore.DataWriting.ADMA
{
    /// <summary>
    /// ADMA channel data writer job.
    /// </summary>
    public class AdmaScheduledAsciiWriter : ScheduledWriter<DataSample>
    {
        #region Public Propoerty

        /// <summary>
        /// Gets the data link the data callback is registered on.
        /// </summary>
        public DataLinkBase DataLink { get; private set; }

        /// <summary>
        /// Gets the data link to watch.
        /// </summary>
        public ADMADataLinkID ADMADataLinkID { get; private set; }

        /// <summary>
        /// Gets the channel key within the ADMA Data Link, where data shall be reocrded.
        /// </summary>
        public UInt32 ChannelKey { get; private set; }

        /// <summary>
        /// Gets the ADMA device from which we are reading data.
        /// </summary>
        public AdmaDevice ADMA { get; private set; }

        #endregion

        #region Private Properties

        /// <summary>
        /// <para>Disposable for the data writing data link callback.</para>
        /// </summary>
        private IDisposable _writingLinkDisposable;

        /// <summary>
        /// ADMA interpreter for creating channel ID list.
        /// </summary>
        private readonly ADMAInterpreter admaInterpreter = new ADMAInterpreter();

        /// <summary>
        /// ACOM interpreter for creating channel ID list.
        /// </summary>
        private readonly AcomInterpreter acomInterpreter = new AcomInterpreter();

        /// <summary>
        /// List with all available channel IDs at DataLink.
        /// </summary>
        private List<UInt32> availableChannelIDs = new List<UInt32>();

        /// <summary>
        /// List with all channel IDs that will be recorded.
        /// </summary>
        private List<UInt32> channelIDsToWrite = new List<uint>();

        /// <summary>
        /// List with all StartRecording time stamps.
        /// </summary>
        /// <remarks>
        /// Base on this list there will be created new recordre jobs.
        /// </remarks>
        private List<DateTime> _startTriggers = new List<DateTime>();

        #endregion

        /// <summary>
        /// Init a new instance of <see cref="AdmaScheduledAsciiWriter"/>
        /// </summary>
        /// <param name="mainOperations">MainOperations</param>
        /// <param name="adma">Source of recording ADMA</param>
        /// <param name="dataLinkID">Source of recording data link</param>
        /// <param name="channelKey">Source of recording channel key</param>
        /// <exception cref="ArgumentNullException">If parameter <paramref name="adma"/> is null.</exception>
        public AdmaScheduledAsciiWriter(MainOperations mainOperations, AdmaDevice adma, ADMADataLinkID dataLinkID, UInt32 channelKey = 0) : base(mainOperations, adma)
        {
            // The base constructor has already received adma by the time this check runs.
            if (adma == null)
            {
                throw new ArgumentNullException(nameof(adma));
            }

            ADMA = adma;
            ADMADataLinkID = dataLinkID;
            ChannelKey = channelKey;

            // Set all available channel IDs for the type.
            switch (ADMADataLinkID)
            {
                // availableChannelIDs is the whitelist that ValidateChannelIDs filters against, so
                // it has to be filled before SetChannelIDstoWrite is called below.
                case ADMADataLinkID.ACOM:
                    availableChannelIDs = acomInterpreter.GetChannelIDs().ToList();
                    break;

                case ADMADataLinkID.ADMAnet:
                    availableChannelIDs = admaInterpreter.GetChannelIDs(SelreBex.FormatID.ADMAnet).ToList();
                    break;

                case ADMADataLinkID.AddOnLatDev:
                    availableChannelIDs = admaInterpreter.GetChannelIDs(SelreBex.FormatID.AddOnLatDev).ToList();
                    break;

                case ADMADataLinkID.AddOnBraking:
                    availableChannelIDs = admaInterpreter.GetChannelIDs(SelreBex.FormatID.AddOnBraking).ToList();
                    break;

                case ADMADataLinkID.AddOnDelta:
                    availableChannelIDs = admaInterpreter.GetChannelIDs(SelreBex.FormatID.AddOnDelta).ToList();
                    break;

                case ADMADataLinkID.AddOnMultiDelta:
                    // AddOnMultiDelta uses the channel IDs of the AddOnDelta format, here and in
                    // validation.
                    availableChannelIDs = admaInterpreter.GetChannelIDs(SelreBex.FormatID.AddOnDelta).ToList();
                    break;

                case ADMADataLinkID.SRData:
                    availableChannelIDs = admaInterpreter.GetChannelIDs(SelreBex.FormatID.SRData).ToList();
                    break;

                case ADMADataLinkID.TargetData:
                    availableChannelIDs = admaInterpreter.GetChannelIDs(SelreBex.FormatID.TargetData).ToList();
                    break;

                default:
                    availableChannelIDs = new List<UInt32>();
                    break;
            }

            // Set all available channel IDs to write.
            if (AdmaDevice.StandardAsciiWriterDataLinkIDs.Contains(dataLinkID))
            {
                // Only data links in StandardAsciiWriterDataLinkIDs start with all of their
                // channels selected. Any other link starts with an empty list until channels are
                // added.
                if (dataLinkID == ADMADataLinkID.ACOM)
                {
                    SetChannelIDstoWrite(new AcomInterpreter().GetChannelIDs().ToList());
                }
                else
                {
                    SelreBex.FormatID formatID = SelreBex.FormatID.UNKNOWN;
                    try
                    {
                        // If GetFormatID throws, the format stays UNKNOWN and no channels are
                        // preselected.
                        formatID = LoggerEngineToolBox.GetFormatID(dataLinkID);
                    }
                    catch
                    {
                        // keep the unknown format ID.
                    }

                    // AddOnMultiDelta is left out of preselection and starts with an empty channel
                    // list.
                    if (formatID != SelreBex.FormatID.UNKNOWN && dataLinkID != ADMADataLinkID.AddOnMultiDelta)
                    {
                        SetChannelIDstoWrite(admaInterpreter.GetChannelIDs(formatID).ToList());
                    }
                }
            }

            // Use the channel key only if it is part of the data link filter.
            UInt32 filterChannelKey = 0;
            // A ChannelKey that ADMALinkKeys does not list for this link falls back to 0, the same
            // as the constructor default.
            if (AdmaDevice.ADMALinkKeys.ContainsKey(ADMADataLinkID) && AdmaDevice.ADMALinkKeys[ADMADataLinkID].ContainsKey(ChannelKey))
            {
                filterChannelKey = ChannelKey;
            }

            // Registering data callback.
            DataLink = adma.GetDataLink(ADMADataLinkID);
            // Registered only after every field above is set, because the callback reads them.
            _writingLinkDisposable = DataLink.RegisterDataSampleCallback((s) => DataProcessing(s), channel: filterChannelKey);
        }

        /// <summary>
        /// <para>Add specific channel ID to recorded channel IDs.</para>
        /// </summary>
        /// <param name="channelID">Channel ID to Add</param>
        /// <returns>True if the channel ID was successfully added</returns>
        public bool AddChannelID(UInt32 channelID)
        {
            // Channel ID is already within the list of channel IDs to write.
            if (ContainsChannelID(channelID))
            {
                // everything fine.
                return true;
            }

            // Add the channel ID and validate the channel list.
            channelIDsToWrite.Add(channelID);
            // Validation can drop the new ID again, so success is judged by checking afterwards.
            // For example, with available IDs [1, 2], adding 7 leaves [1, 2] and returns false.
            SetChannelIDstoWrite(channelIDsToWrite);

            // Return true if channel was successfully added
            return ContainsChannelID(channelID);
        }

        /// <summary>
        /// <para>Add specific package ID to recorded channel IDs.</para>
        /// </summary>
        /// <param name="packageID">Package ID to Add</param>
        /// <returns>True if the channel ID was successfully added</returns>
        public bool AddPackageID(UInt32 packageID)
        {
            // Null comes back for an unknown format and an empty list for a package without
            // channels. Both lead to false.
            List<UInt32> channelIDs = GetChannelIDsFromPackageID(packageID);

            if (channelIDs == null || channelIDs.Count == 0)
            {
                return false;
            }

            // Add all channel IDs to the recorder list.
            foreach (uint cID in channelIDs)
            {
                // Stops at the first failure. IDs added before it stay in the list.
                if (!AddChannelID(cID))
                {
                    // if any channel cannot be added, fail the method execution.
                    return false;
                }
            }

            // Return true if channel was successfully added
            return true;
        }

        /// <summary>
        /// <para>Removes only one specific channel ID from recorded channel IDs.</para>
        /// </summary>
        /// <param name="channelID">Channel ID to Remove</param>
        /// <returns>True if the channel ID was successfully removed</returns>
        public bool RemoveChannelID(UInt32 channelID)
        {
            // Removing an ID that is not recorded counts as success.
            if (!ContainsChannelID(channelID))
            {
                // everything fine.
                return true;
            }

            return channelIDsToWrite.Remove(channelID);
        }

        /// <summary>
        /// <para>Removes all channel IDs based on one specific package from recorded channel IDs.</para>
        /// </summary>
        /// <param name="packageID">Package ID to Remove</param>
        /// <returns>True if all channel IDs of the package were successfully removed</returns>
        public bool RemovePackageID(UInt32 packageID)
        {
            // Get all channel IDs based on package ID.
            List<UInt32> channelIDs = GetChannelIDsFromPackageID(packageID);

            if (channelIDs == null || channelIDs.Count == 0)
            {
                return false;
            }

            // Remove all channel IDs from the recorder list.
            foreach (UInt32 cID in channelIDs)
            {
                if (!RemoveChannelID(cID))
                {
                    // if any channel cannot be removed, fail the method execution.
                    return false;
                }
            }

            // Return true if channel was successfully removed
            return true;
        }

        /// <summary>
        /// <para>Evaluate if the channel ID exists</para>
        /// </summary>
        /// <param name="channelID">Channel ID to check</param>
        /// <returns>True if the channel ID is contained in the recording process</returns>
        public bool ContainsChannelID(UInt32 channelID)
        {
            // returns whether the channel ID is recorded.
            return channelIDsToWrite.Contains(channelID);
        }

        /// <summary>
        /// Override current set of channel IDs to record by param list.
        /// </summary>
        /// <param name="channelIDs">List of recorded channel IDs</param>
        public void SetChannelIDstoWrite(List<UInt32> channelIDs)
        {
            // The result follows the order of availableChannelIDs, drops unknown IDs and collapses
            // duplicates. For example, available [1, 2, 3] and input [3, 1, 1, 9] give [1, 3]. For
            // ADMAnet the caller's list is extended in place with legacy IDs.
            channelIDsToWrite = ValidateChannelIDs(channelIDs);

            // Only writers still in Configuration, which is before their file is opened, receive
            // the new list. Other writers are left unchanged.
            lock (_lockWriterJobs)
            {
                foreach (WriterJob writerJob in _writerJobs)
                {
                    // when the writer is closed.
                    if (writerJob.Writer is AdmaAsciiWriter && writerJob.Writer.State == SelreBex.DataWriter.WriterState.Configuration)
                    {
                        (writerJob.Writer as AdmaAsciiWriter).SetChannelIDsToWrite(channelIDsToWrite);
                    }
                }
            }
        }

        /// <summary>
        /// <para>Get all channel IDs that are recorded.</para>
        /// </summary>
        /// <returns>A list with all recorded channel IDs</returns>
        public List<UInt32> GetChannelIDsToWrite()
        {
            // create a new list due to protection.
            return new List<UInt32>(channelIDsToWrite);
        }

        /// <summary>
        /// Creates the next logging file, with the settings in use.
        /// </summary>
        /// <param name="eventTime">Time stamp oif the action.</param>
        /// <returns>A file instance of the next logging file.</returns>
        internal override FileInfo CreateFilename(DateTime eventTime)
        {
            var filePathFactory = new FilePathFactory(_mainOperations.Enviroment.OperatingSystem);

            string filePath = "";

            // Returns null without system information. CreateWriterJob then returns null, and
            // DataProcessing logs the failure.
            if (ADMA == null || ADMA.SettingsInUse == null || ADMA.SettingsInUse.SystemInformation == null)
            {
                return null;
            }

            ADMASystemInformation systemInfo = ADMA.SettingsInUse.SystemInformation;

            // WriteAllChannelIDs to one file.
            switch (DataLink.Configuration.DataLinkStreamType)
            {
                // Single names the file after the data link. Interlaced names it after the
                // channel. Any other stream type leaves filePath empty, and the method returns
                // null.
                case DataLinkStreamType.Single:

                    filePath = filePathFactory.GetFilePathInfo(filePathConfig: _recorderOperations.GlobalFilePathConfiguration,
                                                               alias: systemInfo.Alias,
                                                               serialNumber: systemInfo.SerialNumber,
                                                               baseName: LoggerEngineToolBox.DataLinkIDToString(ADMADataLinkID),
                                                               fileEnding: "gsda",
                                                               recordStartTime: eventTime,
                                                               fileCounter: _recorderOperations.FileCounter,
                                                               separateFolder: true).FullName;
                    break;

                case DataLinkStreamType.Interlaced:

                    filePath = filePathFactory.GetFilePathInfo(filePathConfig: _recorderOperations.GlobalFilePathConfiguration,
                                                               alias: systemInfo.Alias,
                                                               serialNumber: systemInfo.SerialNumber,
                                                               baseName: CreateSpecificFilenameBase(),
                                                               fileEnding: "gsda",
                                                               recordStartTime: eventTime,
                                                               fileCounter: _recorderOperations.FileCounter,
                                                               separateFolder: true).FullName;
                    break;
            }

            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }
            return new FileInfo(filePath);
        }

        /// <summary>
        /// the callback for writing DataSamples, that gets
        /// called during an active recording interval.
        /// </summary>
        /// <param name="data">Data buffer.</param>
        protected override void DataProcessing(DataSample data)
        {
            // A disabled writer drops samples. Queued start triggers are kept until a sample
            // arrives while enabled.
            if (!Enabled)
            {
                return;
            }

            lock (_lockWriterJobs)
            {
                // Pending start triggers become writer jobs on the next sample. Each job's file
                // name uses its own trigger time.
                foreach (DateTime jobTime in _startTriggers)
                {
                    // After the loop, CurrentFile holds the file of the last trigger processed.
                    CurrentFile = CreateFilename(jobTime);

                    WriterJob writerJob = CreateWriterJob(jobTime, CurrentFile);

                    if (writerJob == null || writerJob.Writer == null)
                    {
                        // failure; no writer job has been or cannot be created
                        MessageLogger.Log($"{ADMA.ID}", $"[{ADMA.GetDeviceID()}] Failure generate ADMA ASCII recorder job. DataLink: ({ADMADataLinkID})", MessageType.Error);
                    }
                    else
                    {
                        _writerJobs.Add(writerJob);
                    }
                }
                // Cleared even when job creation failed, so a failed trigger is not retried.
                _startTriggers.Clear();

                // determine if a recorder job is within recording time and able
                // to process the provided sample.
                bool resultWritten = false;
                foreach (WriterJob writerJob in this._writerJobs)
                {
                    // skip the job if the sample is outside its recording time.
                    if (writerJob.StartTime.CompareTo(data.RawData.TimeStamp) >= 0 || writerJob.StopTime.CompareTo(data.RawData.TimeStamp) < 0)
                    {
                        continue;
                    }

                    // in every case try to open file - if file already exists: file will be appended
                    try
                    {
                        if (writerJob.Writer.State == SelreBex.DataWriter.WriterState.Configuration)
                        {
                            writerJob.Writer.OpenFile(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageLogger.Log($"{ADMA.ID}", $"[{ADMA.GetDeviceID()}] Can't create file:{writerJob.Writer.CurrentFile.FullName}\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                        MessageLogger.Log($"{ADMA.ID}", $"[{ADMA.GetDeviceID()}] Recording is terminated due to an error.", MessageType.Error);
                        // The current sample still reaches the state check below.
                        this._recorderOperations.StopRecording();
                    }

                    // in the event of disposed or has been stopped file.
                    if (writerJob.Writer.State == SelreBex.DataWriter.WriterState.Flushing ||
                        writerJob.Writer.State == SelreBex.DataWriter.WriterState.Closed)
                    {
                        continue;
                    }

                    // A sample goes to every job whose window contains it, so overlapping jobs
                    // each write it.
                    if (data is ADMADataSample)
                    {
                        (writerJob.Writer as AdmaAsciiWriter).WriteDataSample(data as ADMADataSample);
                        resultWritten = true;
                        continue;
                    }

                    if (data is AcomDataSample)
                    {
                        (writerJob.Writer as AcomAsciiWriter).WriteDataSample(data as AcomDataSample);
                        resultWritten = true;
                        continue;
                    }
                }

                // SampleCount needs to be written.
                if (resultWritten)
                {
                    // Counts samples, not writes. A sample written by three jobs adds one.
                    SampleCount++;
                }
            }
        }

        /// <summary>
        /// the start recording command to start recording at a point in time
        /// based on this command, when the DataSample has been received a new WriterJob will
        /// be created and a file opened.
        /// </summary>
        /// <param name="eventTime">Time stamp of the start command.</param>
        protected override void StartCommand(DateTime eventTime)
        {
            lock (_lockWriterJobs)
            {
                // A repeated start time is ignored, so one trigger never creates two jobs.
                if (_startTriggers.Count != 0 && _startTriggers.Contains(eventTime))
                {
                    return;
                }

                _startTriggers.Add(eventTime);
            }
        }

        /// <summary>
        /// the stop recording command to stop a specific RecorderJob.
        /// </summary>
        /// <param name="eventTime">Time stamp of the stop command.</param>
        protected override void StopCommand(DateTime eventTime)
        {
            lock (_lockWriterJobs)
            {
                // Triggers not yet turned into jobs are dropped. A start followed by a stop before
                // any sample creates no file.
                _startTriggers.Clear();
            }

            base.StopCommand(eventTime);
        }

        /// <summary>
        /// Gets a instance, that is capable to write the provided data structure.
        /// </summary>
        /// <param name="startTime">Time stamp of recording start point</param>
        /// <param name="currentFile">Filename where recorded data is written.</param>
        /// <returns>A <see cref="WriterJob"/> instance base on <see cref="IDataWriter"/></returns>
        protected override WriterJob CreateWriterJob(DateTime startTime, FileInfo currentFile)
        {
            // Any other link yields null, which DataProcessing logs as a failed job.
            switch (ADMADataLinkID)
            {
                case ADMADataLinkID.ACOM:
                    return CreateWriterJobACOM(startTime, currentFile);

                case ADMADataLinkID.ADMAnet:
                case ADMADataLinkID.AddOnLatDev:
                case ADMADataLinkID.AddOnBraking:
                case ADMADataLinkID.AddOnDelta:
                case ADMADataLinkID.AddOnMultiDelta:
                case ADMADataLinkID.SRData:
                case ADMADataLinkID.TargetData:
                    return CreateWriterJobADMA(startTime, currentFile);

                default:
                    return null;
            }
        }

        private WriterJob CreateWriterJobADMA(DateTime startTime, FileInfo currentFile)
        {
            var admaWriter = new AdmaAsciiWriter();

            try
            {
                if (currentFile == null)
                { return null; }

                // a file instance of this name is already there and OverrideBehaviour is on 'don't override'
                if (currentFile.Exists && _mainOperations.ApplicationConfiguration.OverrideBehaviour != FileOverrideBehaviour.Overwrite)
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{ADMA.GetDeviceID()}] Filename already exists. Recorder type: ADMA ASCII\r\nDataLink: ({ADMADataLinkID})\r\nFilename: {currentFile.FullName}", MessageType.Warning);
                    return null;
                }

                admaWriter.Header.EnableWriteProgramHeader = true;
                admaWriter.Header.EnableWriteDeviceHeader = true;
                admaWriter.Header.EnableWriteDataDescriptionHeader = true;
                admaWriter.Header.EnableWriteDataHeader = true;
                admaWriter.Header.EnableWriteUnitHeader = true;
                admaWriter.Header.EnableWriteHeader = true;

                // Adjust the header to the current device settings
                // in the event of an always True statement (for Analog inputs applying settings is switch OFF) stay aware to adjust this property later
                if (ADMA.SettingsApplied)
                {
                    // fill header with intern device settings
                    admaWriter.Header.ExecutingProgram = _mainOperations.Enviroment.Application;
                    admaWriter.Header.ExecutingProgramVersion = _mainOperations.Enviroment.ApplicationVersion;
                    (admaWriter.Header as AdmaAsciiHeader).AdmaType = ADMA.SettingsInUse.SystemInformation.ADMAType;
                    (admaWriter.Header as AdmaAsciiHeader).SerialNumber = ADMA.SettingsInUse.SystemInformation.SerialNumber;
                    (admaWriter.Header as AdmaAsciiHeader).Alias = ADMA.SettingsInUse.SystemInformation.Alias;
                }

                if (!admaWriter.SetFileName(currentFile.FullName))
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{ADMA.GetDeviceID()}] Can't set Filename to ADMA ASCII recorder job. DataLink: ({ADMADataLinkID})", MessageType.Warning);
                    return null;
                }

                // Only the ADMA writer is given a channel list at creation. The ACOM writer below
                // is not given one.
                admaWriter.SetChannelIDsToWrite(channelIDsToWrite);
            }
            catch (Exception ex)
            {
                MessageLogger.Log($"{ADMA.ID}", $"[{ADMA.GetDeviceID()}] Can't create recorder job. Recorder type: ADMA ASCII\r\nDataLink: ({ADMADataLinkID})\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                return null;
            }

            return new WriterJob(admaWriter, startTime);
        }

        private WriterJob CreateWriterJobACOM(DateTime startTime, FileInfo currentFile)
        {
            var acomWriter = new AcomAsciiWriter();

            try
            {
                if (currentFile == null)
                { return null; }

                // a file instance of this name is already there and OverrideBehaviour is on 'don't override'
                if (currentFile.Exists && _mainOperations.ApplicationConfiguration.OverrideBehaviour != FileOverrideBehaviour.Overwrite)
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{ADMA.GetDeviceID()}] Filename already exists. Recorder type: ADMA ASCII\r\nDataLink: (ACOM)\r\nFilename: {currentFile.FullName}", MessageType.Warning);
                    return null;
                }

                acomWriter.Header.EnableWriteProgramHeader = true;
                acomWriter.Header.EnableWriteDeviceHeader = true;
                acomWriter.Header.EnableWriteDataDescriptionHeader = true;
                acomWriter.Header.EnableWriteDataHeader = true;
                acomWriter.Header.EnableWriteUnitHeader = true;
                acomWriter.Header.EnableWriteHeader = true;

                // Adjust the header to the current device settings
                // in the event of an always True statement (for Analog inputs applying settings is switch OFF) stay aware to adjust this property later
                if (ADMA.SettingsApplied)
                {
                    // fill header with intern device settings
                    acomWriter.Header.ExecutingProgram = _mainOperations.Enviroment.Application;
                    acomWriter.Header.ExecutingProgramVersion = _mainOperations.Enviroment.ApplicationVersion;
                    (acomWriter.Header as AcomAsciiHeader).AdmaType = ADMA.SettingsInUse.SystemInformation.ADMAType;
                    (acomWriter.Header as AcomAsciiHeader).SerialNumber = ADMA.SettingsInUse.SystemInformation.SerialNumber;
                    (acomWriter.Header as AcomAsciiHeader).Alias = ADMA.SettingsInUse.SystemInformation.Alias;
                }

                if (!acomWriter.SetFileName(currentFile.FullName))
                {
                    MessageLogger.Log($"{ADMA.ID}", $"[{ADMA.GetDeviceID()}] Can't set Filename to ADMA ASCII recorder job. DataLink: (ACOM)", MessageType.Warning);
                    return null;
                }
            }
            catch (Exception ex)
            {
                MessageLogger.Log($"{ADMA.ID}", $"[{ADMA.GetDeviceID()}] Can't create recorder job. Recorder type: ADMA ASCII\r\nDataLink: (ACOM)\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error);
                return null;
            }

            return new WriterJob(acomWriter, startTime);
        }

        /// <summary>
        /// <para>Create specific file name base with channel name extension.</para>
        /// </summary>
        /// <returns>The file name base</returns>
        private string CreateSpecificFilenameBase()
        {
            // Fallback name built from the numeric key. For example, ChannelKey 3 gives "<link
            // name> 3".
            string basename = $"{LoggerEngineToolBox.DataLinkIDToString(ADMADataLinkID)} {ChannelKey}";

            if (!LoggerEngine.DAQCore.Devices.ADMA.AdmaDevice.ADMALinkKeys.ContainsKey(ADMADataLinkID))
            {
                return basename;
            }

            string channelName = AdmaDevice.ADMALinkKeys[ADMADataLinkID].GetChannelName(ChannelKey);

            // An empty channel name keeps the numeric fallback.
            if (string.IsNullOrEmpty(channelName))
            {
                return basename;
            }

            basename = $"{LoggerEngineToolBox.DataLinkIDToString(ADMADataLinkID)} {channelName}";

            // extend file name only if the multi delta settings are applied already.
            if (ADMADataLinkID == ADMADataLinkID.AddOnMultiDelta &&
                ADMA.SettingsApplied &&
                ADMA.SettingsInUse.ResultState == ContentState.Valid)
            {
                // The " SN <compare value>" suffix is added only after the device settings are
                // applied and valid.
                basename += $" SN {DataLink.Configuration.GetChannelCompareValue(ChannelKey)}";
            }
            return basename;
        }

        /// <summary>
        /// <para>Validate all currently assigned channel IDs.</para>
        /// </summary>
        /// <remarks>
        /// Override all channel ids to write, when ADMA is in use.
        /// </remarks>
        /// <param name="channelIDs">List of channel IDs</param>
        /// <returns>List of channel IDs </returns>
        private List<uint> ValidateChannelIDs(List<uint> channelIDs)
        {
            switch (ADMADataLinkID)
            {
                case ADMADataLinkID.ACOM:
                    return ValidateACOMChannelIDs(channelIDs);

                case ADMADataLinkID.ADMAnet:
                    return ValidateADMAChannelIDs(channelIDs, SelreBex.FormatID.ADMAnet);

                case ADMADataLinkID.AddOnLatDev:
                    return ValidateADMAChannelIDs(channelIDs, SelreBex.FormatID.AddOnLatDev);

                case ADMADataLinkID.AddOnBraking:
                    return ValidateADMAChannelIDs(channelIDs, SelreBex.FormatID.AddOnBraking);

                case ADMADataLinkID.AddOnDelta:
                    return ValidateADMAChannelIDs(channelIDs, SelreBex.FormatID.AddOnDelta);

                case ADMADataLinkID.AddOnMultiDelta:
                    return ValidateADMAChannelIDs(channelIDs, SelreBex.FormatID.AddOnDelta);

                case ADMADataLinkID.SRData:
                    return ValidateADMAChannelIDs(channelIDs, SelreBex.FormatID.SRData);

                case ADMADataLinkID.TargetData:
                    return ValidateADMAChannelIDs(channelIDs, SelreBex.FormatID.TargetData);

                default:
                    return new List<uint>();
            }
        }

        /// <summary>
        /// <para>Validate all currently assigned channel IDs</para>
        /// <para>ACOM does not have data depending configuration so all channel IDs are valid.</para>
        /// </summary>
        /// <param name="channelIDs">List of channel IDs</param>
        /// <returns>List of channel IDs </returns>
        private List<uint> ValidateACOMChannelIDs(List<uint> channelIDs)
        {
            // Filtering runs over availableChannelIDs, so IDs this link doesn't know are dropped.
            return availableChannelIDs.Where(c => channelIDs.Contains(c)).ToList();
        }

        /// <summary>
        /// <para>Validate all currently assigned channel IDs.</para>
        /// <para>ADMA have filter and setting depending channel IDs.</para>
        /// </summary>
        /// <param name="channelIDs">List of channel IDs</param>
        /// <param name="formatID">Format ID of the data link</param>
        /// <returns>List of channel IDs </returns>
        private List<uint> ValidateADMAChannelIDs(List<uint> channelIDs, SelreBex.FormatID formatID)
        {
            // The current DataLink ist ADMAnet. This means we need to add the legacy package.
            if (formatID == SelreBex.FormatID.ADMAnet)
            {
                // Determine which legacy package channel IDs are missing.
                List<uint> missingLegacyChannelIDs = ADMAnet.ChannelIDCollection.LegacycyADMAPPMeasurementData.Where(c => !channelIDs.Contains(c)).ToList();

                // If the channel id list still do not contain all legacy channel IDs
                if (missingLegacyChannelIDs.Count > 0)
                {
                    // Appends to the caller's list. Because every validation adds the legacy IDs
                    // back, a removed legacy ID returns with the next AddChannelID or
                    // SetChannelIDstoWrite.
                    channelIDs.AddRange(missingLegacyChannelIDs);
                }
            }

            return availableChannelIDs.Where(c => channelIDs.Contains(c)).ToList();
        }

        /// <summary>
        /// <para>Get all channel IDs that belong to a package.</para>
        /// </summary>
        /// <param name="packageID">Package ID</param>
        /// <returns>List of channel IDs or null if the format is unknown</returns>
        private List<uint> GetChannelIDsFromPackageID(uint packageID)
        {
            if (ADMADataLinkID == ADMADataLinkID.ACOM)
            {
                return acomInterpreter.CreateDataSample().GetPackage(packageID).ChannelIDs.ToList();
            }

            SelreBex.FormatID formatID = SelreBex.FormatID.UNKNOWN;
            try
            {
                formatID = LoggerEngineToolBox.GetFormatID(ADMADataLinkID);
            }
            catch
            {
                // Any exception from GetFormatID becomes null, which callers treat as failure.
                return null;
            }

            if (formatID == SelreBex.FormatID.UNKNOWN)
            {
                return null;
            }

            return admaInterpreter.GetChannelIDsFromPackageID(formatID, packageID).ToList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The data callback is detached before the base class is disposed.
                _writingLinkDisposable?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
