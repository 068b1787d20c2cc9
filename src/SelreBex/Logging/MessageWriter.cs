using System.IO.Compression;
using System.Threading.Tasks.Dataflow;

namespace SelreBex.Logging;

/// <summary>
/// The class <see cref="MessageWriter"/> is a thread safe message writer, that
/// captures <see cref="LogMessage"/> added and then writes it to a specified file through a
/// <see cref="StreamWriter"/>. The behavior can be controlled using the <see cref="MaxFileSizeInBytes"/>
/// property and the <see cref="Whitelist"/> property.
/// </summary>
public class MessageWriter : ILogger<LogMessage>, IDisposable
{
    // used to split message text into separate lines
    private static readonly string[] separator = ["\r\n", "\n"];

    // splits incoming messages into formatted lines
    private readonly TransformManyBlock<LogMessage, string> queueBlock;

    // used to cancel retries when disposing
    private readonly CancellationTokenSource cts = new();

    // consumes batches of messages and writes them to the file
    private readonly ActionBlock<IEnumerable<string>> writerBlock;
    private readonly Timer triggerBatchTimer;
    private bool isDisposed;
    private MessageType[] whitelist = [];

    public MessageWriter(string path)
    {
        // create the directory if it doesn't exist
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));

        // remember this path for use later by the writer
        TargetFileName = path;


        // we batch up writes, as opening and writing can be slow with fast, short log messages 
        var batchBlock = new BatchBlock<string>(20);

        // a quiet time may mean it never gets filled to 20
        // send whatever is waiting after 3 seconds by timer, and at .Dispose.
        triggerBatchTimer = new Timer(t => batchBlock.TriggerBatch());

        // splits log messages into one or more lines, based on any returns '\r\n'
        queueBlock = new TransformManyBlock<LogMessage, string>(m =>
        {
            // Each message restarts a one-shot timer, so a partial batch is flushed WriteCycleTime
            // after the last message, not the first. With the default 3 seconds, messages at 0 s
            // and 2 s with fewer than 20 lines pending are written at about 5 s.
            triggerBatchTimer.Change((int)WriteCycleTime.TotalMilliseconds, Timeout.Infinite);
            return FormatMessage(m);
        });

        // One consumer, in order, keeps the lines in arrival order and means only one thread ever
        // opens the target file.
        var writerOptions = new ExecutionDataflowBlockOptions { EnsureOrdered = true, MaxDegreeOfParallelism = 1 };
        writerBlock = new ActionBlock<IEnumerable<string>>(lines => WriteLines(lines, cts.Token), writerOptions);

        // Completing queueBlock flows through to writerBlock. BatchBlock emits any remaining
        // partial batch on completion, which Dispose relies on when it waits for writerBlock.
        queueBlock.LinkTo(batchBlock, new DataflowLinkOptions { PropagateCompletion = true });
        batchBlock.LinkTo(writerBlock, new DataflowLinkOptions { PropagateCompletion = true });
    }

    /// <summary>
    /// Filepath to which the <see cref="MessageWriter"/> writes incoming logging
    /// messages from <see cref="Add"/>.
    /// </summary>
    public string TargetFileName { get; set; }

    /// <summary>
    /// Limits the file to be this size. When exceeded
    /// a copy of the messages is zipped to a monthly archive beside the file and then the 
    /// original file is restarted with a start entry.
    /// </summary>
    public int MaxFileSizeInBytes { get; set; } = 5 * 1024 * 1024;

    public TimeSpan WriteCycleTime { get; set; } = TimeSpan.FromSeconds(3);

    /// <summary>
    /// If the <see cref="MessageWriter"/>'s whitelist has any <see cref="LogMessage.Type"/> then only listed types
    /// can be passed to <see cref="Add"/>. Types not named in the whitelist are ignored when
    /// <see cref="Add"/> is called.
    /// </summary>
    public IEnumerable<MessageType> Whitelist
    {
        get => whitelist;
        // The sequence is copied, so later changes to the caller's collection do not change the
        // filtering.
        set => whitelist = [.. value];
    }

    public string Name => nameof(MessageWriter);

    /// <summary>
    /// Queues the message for writing to the file if its type passes the whitelist.
    /// </summary>
    public void Add(LogMessage data)
    {
        // An empty whitelist accepts every type. Once queueBlock is completed by Dispose, Post
        // declines the message and it is dropped.
        if (whitelist.Length == 0 || whitelist.Contains(data.Type))
            queueBlock.Post(data);
    }

    private static IEnumerable<string> FormatMessage(LogMessage message)
    {
        // "\r\n" is listed before "\n" so a CRLF does not yield an extra empty line. Empty lines
        // are kept: "a\n\nb" gives three lines, each with the same prefix.
        var lines = message.Text.Split(separator, StringSplitOptions.None);
        var prefix = $"{message.Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{message.Type}] {message.Sender}: ";
        foreach (var line in lines)
            yield return prefix + line;
    }

    private static string StartEntry => $"Start: {DateTime.Now:yyyy-MM-dd HH:mm:ss:fff}\r\n";

    // zips a file to a zip archive, with a creation timestamp in the entry; tries once more each write cycle until disposed
    private bool CopyFileToArchive(string path, CancellationToken token)
    {
        // On the first attempt the most recently written archive for this month is reused. After
        // each failure a new numbered name is tried: "_1", then "_2", and so on.
        var count = 0;
        do
            try
            {
                var fileName = Path.GetFileName(path);
                var directory = Path.GetDirectoryName(path);
                var pattern = $"{DateTime.Now:yyyy_MM}";

                string archivePath = null;
                if (count == 0)
                {
                    // The wildcard also matches the numbered archives, so the newest of them is
                    // reused on the next archiving.
                    var exist = Directory.GetFiles(directory, $"{pattern} ({fileName})*.zip");
                    if (exist.Length == 0)
                    {
                        archivePath = Path.Join(directory, $"{pattern} ({fileName}).zip");
                    }
                    else
                        archivePath = exist
                            .Select(f => new FileInfo(f))
                            .OrderBy(i => i.LastWriteTime)
                            .Last()
                            .FullName;
                }
                else
                {
                    archivePath = Path.Join(directory, $"{pattern} ({fileName})_{count}.zip");
                }

                FileStream archiveStream = null;
                try
                {
                    archiveStream = File.Open(archivePath, FileMode.OpenOrCreate);
                    using (var archive = new ZipArchive(archiveStream, ZipArchiveMode.Update, false))
                    {
                        // The ZipArchive now owns the stream and closes it. The local is cleared
                        // so the finally below only closes the stream when the ZipArchive
                        // constructor threw.
                        archiveStream = null;
                        var i = 0;
                        String entryName = null;
                        // Entry names only go down to the minute, so the counter is raised until
                        // the name is unused within the archive.
                        do
                        {
                            entryName = $"{DateTime.Now:yyyy-MM-dd-HH-mm}-{i++}-{fileName}";
                        } while (archive.GetEntry(entryName) != null);

                        using (var entryStream = archive.CreateEntry(entryName, CompressionLevel.Optimal).Open())
                        using (var messageStream = File.Open(path, FileMode.Open))
                            messageStream.CopyTo(entryStream);
                    }
                }
                finally
                {
                    if (archiveStream != null)
                        archiveStream.Flush();
                    if (archiveStream != null)
                        archiveStream.Close();
                    if (archiveStream != null)
                        archiveStream.Dispose();
                }

                return true;
            }
            catch (Exception e)
            {
                // This message goes through this writer's own queue and is written after the
                // current batch, not immediately.
                Add(new LogMessage("Writer", "Unable to zip because: " + e.Message));
                ++count;
            }
            finally
            {
                Add(new LogMessage("Writer", "Zip completed, stream closed."));
            }
        while (!token.WaitHandle.WaitOne(WriteCycleTime));
        return false;
    }

    private void WriteLines(IEnumerable<string> lines, CancellationToken token)
    {
        // The inner loop and the outer loop share one enumerator. After a file switch or an
        // exception, writing resumes from the line that is current.
        var lineEnumerator = lines.GetEnumerator();
        while (lineEnumerator.MoveNext())
            try
            {
                var switchingFiles = false;
                do
                {
                    switchingFiles = false;

                    var fileName = TargetFileName;
                    FileStream fileStream = null;
                    try
                    {
                        fileStream = File.Open(fileName, FileMode.Append);
                        using var writeFileStream = new StreamWriter(fileStream);
                        // The StreamWriter now owns the stream. The local is cleared so the
                        // finally only disposes it when the StreamWriter constructor failed.
                        fileStream = null;

                        do
                        {
                            var bytes = writeFileStream.Encoding.GetByteCount(lineEnumerator.Current);
                            // The file is opened in append mode, so Length starts at the size of
                            // the existing file.
                            if (writeFileStream.BaseStream.Length + bytes > MaxFileSizeInBytes)
                            {
                                switchingFiles = true;
                                Add(new LogMessage("Writer", "Archive full... prepare to zip"));
                                // If the line plus a start entry fits in a fresh file, the loop
                                // breaks without writing the line, and the outer loop writes it
                                // after archiving. A line too long even for a fresh file is
                                // written to the current file anyway.
                                if (bytes + writeFileStream.Encoding.GetByteCount(StartEntry) < MaxFileSizeInBytes)
                                    break;
                            }

                            writeFileStream.WriteLine(lineEnumerator.Current);
                        } while (lineEnumerator.MoveNext());
                    }
                    finally
                    {
                        if (fileStream != null)
                            fileStream.Dispose();
                    }

                    if (switchingFiles)
                    {
                        // perform these operations on the same thread to avoid file handle conflicts; keep the file if it is not archived
                        if (!CopyFileToArchive(fileName, token))
                            return;
                        Add(new LogMessage("Writer", "Zipped to archive, starting new File"));
                        // This overwrites the file with only the start entry. The outer loop then
                        // reopens it and continues with the current line.
                        File.WriteAllText(fileName, StartEntry);
                    }
                } while (switchingFiles);
            }
            catch (Exception e)
            {
                MessageLogger.Log(Name, "Unable to write to file: " + e.Message, MessageType.Error);
                // The writer waits one write cycle before the next line is tried. On cancellation
                // it stops and the remaining lines are not written.
                if (token.IsCancellationRequested || token.WaitHandle.WaitOne(WriteCycleTime))
                    break;
            }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (isDisposed) return;

        if (disposing)
        {
            // The order matters. Input is closed first, then cancellation ends any retry wait,
            // then queued batches drain. Only then are the timer and token source disposed, once
            // the writer no longer uses them.
            queueBlock.Complete();
            cts.Cancel();
            writerBlock.Completion.Wait();
            triggerBatchTimer.Dispose();
            cts.Dispose();
        }

        isDisposed = true;
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
