/*
 * Lists the three commands a recording can be given.
 */
namespace LoggerEngine.DAQCore.DataWriting;

public enum RecordingCommand
{
    StartRecording,
    StopRecording,
    RestartRecording
}
