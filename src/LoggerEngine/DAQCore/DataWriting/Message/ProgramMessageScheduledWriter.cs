/*
 * Records the program's log messages for one device into a text file for each recording run. The
 * constructor registers the writer with MessageLogger, which delivers messages through Add to
 * DataProcessing. Record commands handled by the base class call StartCommand, which builds a
 * DeviceLog .txt path with FilePathFactory and adds a WriterJob holding a ProgramMessageWriter.
 * DataProcessing then writes each message to the jobs whose time window contains its timestamp.
 * _writerJobs is shared with the base class's stop and close handling, so each access here holds
 * _lockWriterJobs.
 */
using SelreBex.Logging;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;
using System;
using System.IO;

namespace LoggerEngine.DAQCore.DataWriting.Message;

public class ProgramMessageScheduledWriter : ScheduledWriter<LogMessage>, ILogger<LogMessage>
{
    public ProgramMessageScheduledWriter( MainOperations mainOperations, Device device) : base(mainOperations, device)
    {
        MessageLogger.Instance.Register(this);
    }
    public void Add(LogMessage data)
    {
        DataProcessing(data);
    }

    internal override FileInfo? CreateFilename( DateTime eventTime )
    {
        // Only ADMA devices with known system information get a path; every other case returns
        // null, which makes CreateWriterJob fail and StartCommand log an error.
        FilePathFactory pathFactory = new FilePathFactory(_mainOperations.Enviroment.OperatingSystem);
        string path;
        switch ( Device )
        {
            case AdmaDevice admaDev:
                if ( admaDev?.SettingsInUse == null || admaDev.SettingsInUse.SystemInformation == null )
                {
                    return null;
                }
                var systemInformation = admaDev.SettingsInUse.SystemInformation;
                // Uses the recorder-wide path configuration and file counter, base name DeviceLog
                // and ending txt, with the time part and the device part in separate folders.
                path = pathFactory.GetFilePathInfo(_recorderOperations.GlobalFilePathConfiguration, systemInformation.Alias, systemInformation.SerialNumber, "DeviceLog", "txt", eventTime, _recorderOperations.FileCounter, true).FullName;
                break;
            default:
                return null;
        }

        if ( string.IsNullOrEmpty( path ) )
        {
            return null;
        }
        return new FileInfo(path);
    }
    protected override WriterJob? CreateWriterJob( DateTime startTime, FileInfo? currentFile )
    {
        ProgramMessageWriter? programMessageWriter = new ProgramMessageWriter(_mainOperations, this.Device)
        {
            BufferSize = 1,
        };
        try
        {
            // A null file is turned into an exception here so that the catch below logs it and
            // returns null.
            if (currentFile == null)
                throw new ArgumentNullException("currentFile");
            // An existing file is kept unless the application is set to overwrite, and in that
            // case no job is created.
            if ( currentFile.Exists && _mainOperations.ApplicationConfiguration.OverrideBehaviour != FileOverrideBehaviour.Overwrite)
            {
                MessageLogger.Log( string.Empty, $"Filename already exists. Recorder type: Program message\r\nFilename: {currentFile.FullName}", MessageType.Debug );
                return null;
            }
            if ( !programMessageWriter.SetFileName( currentFile.FullName ) )
            {
                MessageLogger.Log( string.Empty, $"Can't set Filename to Program message recorder job.", MessageType.Debug );
                return null;
            }
        }
        catch ( Exception ex )
        {
            MessageLogger.Log( string.Empty, $"Can't create recorder job. Recorder type: Program message\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error );
            return null;
        }
        return new WriterJob( programMessageWriter, startTime );
    }
    protected override void DataProcessing(LogMessage data)
    {
        if (!Enabled)
        {
            return;
        }
        lock ( _lockWriterJobs )
        {
            bool dataWritten = false;
            foreach ( WriterJob job in _writerJobs )
            {
                if ( job.Writer is not ProgramMessageWriter programMessageWriter )
                {
                    return;
                }
                // Open jobs have StopTime MaxValue; a stopped job still accepts messages up to 5
                // ms after its stop time.
                DateTime recordStopTime = job.StopTime;
                if ( recordStopTime != DateTime.MaxValue )
                {
                    recordStopTime = recordStopTime.AddMilliseconds( 5.0 );
                }
                // The window excludes its start and includes its stop: with StartTime T and stop
                // S, a message at T is skipped, one at S+3 ms is written and one at S+6 ms is not.
                if ( job.StartTime.CompareTo( data.Timestamp ) >= 0 || recordStopTime.CompareTo( data.Timestamp ) < 0 )
                {
                    continue;
                }
                try
                {
                    // The file is opened on the first message that falls inside the job's window,
                    // not when the job is created.
                    if ( programMessageWriter.State == SelreBex.DataWriter.WriterState.Configuration )
                    {
                        programMessageWriter.OpenFile( true );
                    }
                }
                catch ( Exception ex )
                {
                    MessageLogger.Log( string.Empty, $"Can't create file:{programMessageWriter.CurrentFile.FullName}\r\nMessage: {ex.Message}\r\nInner Exception: {ex.InnerException}\r\nStack Trace: {ex.StackTrace}", MessageType.Error );
                    MessageLogger.Log( string.Empty, $"Recording is terminated due to an error.", MessageType.Error );
                    _recorderOperations.StopRecording();
                }
                
                if ( programMessageWriter.State == SelreBex.DataWriter.WriterState.Armed || programMessageWriter.State == SelreBex.DataWriter.WriterState.CreateFile || programMessageWriter.State == SelreBex.DataWriter.WriterState.Writing )
                {
                    // Messages with an empty Sender are written by every such writer; other
                    // messages only by the writer whose Device.ID, as text, matches.
                    if ( data.Sender != string.Empty )
                    {
                        if ( $"{Device.ID}" != data.Sender )
                        {
                            continue;
                        }
                    }
                    programMessageWriter.WriteProgramMessage( data );
                    dataWritten = true;
                }
            }
            // SampleCount rises once for each message written to at least one job, not once per
            // job.
            if ( dataWritten )
            {
                SampleCount++;
            }
        }
    }
    protected override void StartCommand(DateTime eventTime)
    {
        lock ( _lockWriterJobs )
        {
            // The file name and the job are built inside the lock, so a concurrent message or
            // close-timer run sees either no job or the finished one.
            CurrentFile = CreateFilename(eventTime);
            WriterJob? writeJob = CreateWriterJob( eventTime, CurrentFile );
            if ( writeJob == null || writeJob.Writer == null)
            {
                MessageLogger.Log( string.Empty, $"Failure generate Program message recorder job.", MessageType.Error );
                return;
            }
            _writerJobs.Add( writeJob );
        }
    }
}
