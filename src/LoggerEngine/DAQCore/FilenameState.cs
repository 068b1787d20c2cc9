/*
 * Result of checking a file name: Valid, Existing or Conflict.
 */
namespace LoggerEngine.DAQCore
{
    public enum FilenameState
    {
        Valid,
        Existing,
        Conflict
    }
}
