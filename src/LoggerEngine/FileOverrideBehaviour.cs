/*
 * How an existing target file is handled: AddDateTime, Ask or Overwrite.
 */
namespace LoggerEngine
{
    public enum FileOverrideBehaviour
    {
        AddDateTime,
        Ask,
        Overwrite
    }
}
