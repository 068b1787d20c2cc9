/*
 * Holds a built recording path: full path, directory part and file name.
 */
namespace LoggerEngine.DAQCore.DataWriting;

public class FilePathInfo
{
    public string FullName { get; internal set; }
    public string Directory { get; internal set; }
    public string FileName { get; internal set; }
}
