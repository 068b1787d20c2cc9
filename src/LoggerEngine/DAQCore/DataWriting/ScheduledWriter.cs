/*
 * Provides the base for writers that follow the recorder's start, stop and restart commands and
 * keep one WriterJob per recording run. The constructor subscribes to the recorder's
 * InternalRecordCommandOccured event: start calls the subclass's StartCommand, stop marks open
 * jobs with a stop time, and restart does both. After a stop or restart, a 500 ms timer fires once
 * and closes and removes jobs whose stop time is more than 200 ms old. Subclasses add jobs and
 * write data under _lockWriterJobs, which the stop, close and dispose paths also take.
 */
using SelreBex.DataProcessing;
using SelreBex.DeviceSettingsIO.ADMA;
using SelreBex.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;
using SelreBex;
using SelreBex.DataWriter;
using SelreBex.DataWriter.Generic;
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Items;

namespace LoggerEngine.DAQCore.DataWriting;

/// <summary>
/// Carries a recording command and the time it takes effect to each ScheduledWriterBase.
/// </summary>
public class RecordCommandEventArgs : EventArgs
{
    public RecordCommandEventArgs(RecordingCommand command, DateTime eventTime)
    {
        EventTime = eventTime;
        Command = command;
    }
    public DateTime EventTime { get; }
    public RecordingCommand Command { get; }
}
public abstract class ScheduledWriter<D> : ScheduledWriterBase
{
    protected ScheduledWriter(MainOperations mainOperations, Device device) : base(mainOperations, device)
    { }
    /// <summary>
    /// Typed entry point for incoming data; each implementation decides which jobs receive it.
    /// </summary>
    protected abstract void DataProcessing(D data);
}
public abstract class ScheduledWriterBase : IDisposable
{
    /// <summary>
    /// One-shot close timer: stop and restart enable it, and each run disables it again at its
    /// start.
    /// </summary>
    private readonly System.Timers.Timer _closeTimer = new();
    private bool enabled = true;
    protected MainOperations _mainOperations;
    protected RecorderOperations _recorderOperations;
    protected readonly object _lockWriterJobs = new( );
    protected List<WriterJob> _writerJobs = new( );

    public Device Device { get; private set; }
    [GenericProperty( "Enabled", GenericDataType.BOOL, false, false )]
    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            if ( value != enabled )
            {
                // Changes are ignored while a recording runs, so a writer cannot be switched on or
                // off in the middle of a run.
                if ( !_recorderOperations.Recording )
                {
                    enabled = value;
                }
            }
        }
    }
    public int SampleCount { get; protected set; }
    public FileInfo CurrentFile { get; protected set; }
    public string Description { get; protected set; } = string.Empty;

    /// <summary>
    /// Throws for a null device; mainOperations must already provide
    /// DAQOperations.RecorderOperations, because the event subscription happens here.
    /// </summary>
    protected ScheduledWriterBase(MainOperations mainOperations, Device device)
    {
        if ( device is null )
        {
            throw new ArgumentNullException( nameof(device) );
        }
        this._mainOperations = mainOperations;
        _recorderOperations = mainOperations.DAQOperations.RecorderOperations;
        _recorderOperations.InternalRecordCommandOccured += RecorderOperations_RecordCommandOccured;
        Device = device;
        _closeTimer.Interval = 500.0;
        _closeTimer.Enabled = false;
        _closeTimer.Elapsed += CloseTimer_Elapsed;
    }
    private void RecorderOperations_RecordCommandOccured( object sender, RecordCommandEventArgs e )
    {
        switch (e.Command)
        {
            case RecordingCommand.StartRecording:
                StartCommand(e.EventTime);
                break;
            case RecordingCommand.StopRecording:
                StopCommand(e.EventTime);
                _closeTimer.Enabled = true;
                break;
            case RecordingCommand.RestartRecording:
                RestartCommand(e.EventTime);
                _closeTimer.Enabled = true;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// ProgramMessageScheduledWriter returns null here when no path can be built.
    /// </summary>
    internal abstract FileInfo CreateFilename(DateTime eventTime);
    protected virtual void StopCommand(DateTime eventTime)
    {
        lock ( _lockWriterJobs )
        {
            // Only open jobs (StopTime MaxValue) are stopped; jobs that were already stopped keep
            // their earlier stop time.
            _writerJobs.Where( job => job.StopTime == DateTime.MaxValue ).ToList().ForEach( job =>
            {
                job.SetStopTime( eventTime );
            } );
        }
    }
    protected virtual void RestartCommand(DateTime eventTime)
    {
        // Stop runs first, so the old job ends at eventTime before the new one starts there; a
        // message stamped exactly eventTime goes to the old job only, because the new job's start
        // is exclusive.
        StopCommand(eventTime);
        StartCommand(eventTime);
    }
    protected abstract void StartCommand(DateTime eventTime);
    protected abstract WriterJob CreateWriterJob(DateTime startTime, FileInfo currentFile);
    private void CloseTimer_Elapsed( object sender, System.Timers.ElapsedEventArgs e )
    {
        // Disabled first so the timer fires only once per stop or restart.
        _closeTimer.Enabled = false;
        try
        {
            DateTime currentTime = DateTime.Now;
            lock ( _lockWriterJobs )
            {
                // The ToList copy lets jobs be removed from _writerJobs during the loop.
                foreach ( WriterJob job in _writerJobs.Where( job =>
                {
                    if ( job.StopTime == DateTime.MaxValue )
                        return false;
                    // When eventTime is close to the stop command, the 500 ms timer delay is
                    // already past this 200 ms age test.
                    return (currentTime - job.StopTime).TotalMilliseconds > 200.0;
                } ).ToList() )
                {
                    MessageLogger.Log( string.Empty, $"Close writer job ({job.Writer.Description})", MessageType.Debug );
                    _writerJobs.Remove( job );
                    job.Writer.CloseFile( );
                }
                // SampleCount is reset on every timer run, whether or not a job was closed.
                SampleCount = 0;
            }
        }
        catch ( Exception ex )
        {
            MessageLogger.Log( string.Empty, "Failure close writer job:\r\nMessage: " + ex.Message + "\r\nInner Exception: " + ex.InnerException + "\r\nStack Trace: " + ex.StackTrace, MessageType.Error );
            return;
        }
    }
    private bool disposedValue;
    protected virtual void Dispose( bool disposing )
    {
        if ( !disposedValue )
        {
            if ( disposing )
            {
                // Unsubscribes first so that no new command can add or stop jobs while the
                // remaining files are closed.
                _recorderOperations.InternalRecordCommandOccured -= RecorderOperations_RecordCommandOccured;
                _closeTimer.Enabled = false;
                _closeTimer.Dispose( );
                lock ( _lockWriterJobs )
                {
                    foreach ( WriterJob job in _writerJobs )
                    {
                        job.Writer.CloseFile( );
                    }
                    _writerJobs.Clear( );
                }
            }
            disposedValue = true;
        }
    }
    public void Dispose( )
    {
        Dispose( true );
        GC.SuppressFinalize( this );
    }
}
/// <summary>
/// One writer and its recording time window; StopTime MaxValue marks a job that is still open.
/// </summary>
public class WriterJob
{
    public GenericWriterBase Writer { get; private set; }
    public DateTime StartTime { get; private set; }
    public DateTime StopTime { get; private set; }
    
    public WriterJob(GenericWriterBase writer, DateTime startTime)
    {
        Writer = writer;
        StartTime = startTime;
        StopTime = DateTime.MaxValue;
    }
    public void SetStartTime(DateTime startTime)
    {
        // A new start time is accepted only while StartTime is still MinValue.
        if (StartTime == DateTime.MinValue)
        {
            StartTime = startTime;
        }
    }
    public void SetStopTime( DateTime stopTime )
    {
        // Only the first stop time counts; later calls leave it unchanged.
        if ( StopTime == DateTime.MaxValue )
        {
            StopTime = stopTime;
        }
    }
}
