/*
 * Writes log messages to a size-capped text file through a dataflow pipeline. Add filters messages
 * by type and posts them to a transform block that turns each one into timestamped lines. A batch
 * block groups those lines twenty at a time, and a one-shot timer, restarted with every message,
 * flushes a smaller batch once WriteCycleTime passes without new messages. An action block writes
 * each batch in order and halves the file when the next line would exceed MaxFileSizeInBytes;
 * Dispose drains the pipeline before releasing the timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using SelreBex.Logging;

namespace LoggerEngine
{
    internal class GlobalLogMessageWriter : ILogger<LogMessage>
    {
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private readonly TransformManyBlock<LogMessage, string> queueBlock;
        private readonly ActionBlock<IEnumerable<string>> writerBlock;
        private readonly Timer triggerBatchTimer;
        private bool disposedValue;

        public bool Enabled { get; set; } = true;

        public IEnumerable<MessageType> Whitelist { get; set; }

        public string Path { get; set; } = string.Empty;

        public int MaxFileSizeInBytes { get; set; } = 1024 * 1024;

        public TimeSpan WriteCycleTime { get; set; } = TimeSpan.FromSeconds(3);

        public GlobalLogMessageWriter(string path)
        {
            Path = path;
            var batchBlock = new BatchBlock<string>(20);

            // Created without a due time, so the timer stays idle until the first message arms it.
            triggerBatchTimer = new Timer(t => batchBlock.TriggerBatch());

            queueBlock = new TransformManyBlock<LogMessage, string>(m =>
            {
                // A period of -1 disables repeats, so each message pushes the single flush back by
                // WriteCycleTime.
                triggerBatchTimer.Change((int)WriteCycleTime.TotalMilliseconds, -1);

                return FormatMessage(m);
            });
            writerBlock = new ActionBlock<IEnumerable<string>>(lines => WriteLines(lines, cts.Token));

            queueBlock.LinkTo(batchBlock, new DataflowLinkOptions { PropagateCompletion = true });
            batchBlock.LinkTo(writerBlock, new DataflowLinkOptions { PropagateCompletion = true });
        }

        public void Add(LogMessage data)
        {
            // A null Whitelist accepts every message type.
            if (Whitelist == null || Whitelist.Contains(data.Type)) queueBlock.Post(data);
        }

        private IEnumerable<string> FormatMessage(LogMessage message)
        {
            var linesToWrite = message.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            for (int idx = 0; idx < linesToWrite.Length; idx++)
            {
                var entryMessage = $"{message.Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{message.Type}] : ";
                // Continuation lines get spaces as wide as the prefix, so a two-line text becomes
                // one stamped line followed by one aligned, unstamped line.
                if (idx > 0) entryMessage = new string(' ', entryMessage.Length);
                yield return entryMessage + linesToWrite[idx];
            }
        }

        private string GetStartEntry()
        {
            return $"Start: {DateTime.Now:yyyy-MM-dd HH:mm:ss:fff}\r\n";
        }

        /// <summary>
        /// Removes the older half of the lines, rounding up: a 5-line file loses its first 3 lines
        /// and keeps the last 2.
        /// </summary>
        private void CutLogFile(string path)
        {
            //copy text to the list
            var tempTextList = File.ReadAllLines(path).ToList();

            //cut the list
            tempTextList.RemoveRange(0, (tempTextList.Count + 1) / 2);

            //copy cuted text to the file
            File.WriteAllLines(path, tempTextList);
        }

        private void WriteLines(IEnumerable<string> lines, CancellationToken token)
        {
            // While the writer is disabled, batches that reach it are discarded, not held back.
            if (!Enabled) return;

            var enumerator = lines.GetEnumerator();

            while (enumerator.MoveNext())
            {
                try
                {
                    bool bufferRestartRequired;

                    do
                    {
                        bufferRestartRequired = false;
                        var path = Path;

                        FileStream stream = null;
                        try
                        {
                            stream = File.Open(path, FileMode.Append);
                            using (var writer = new StreamWriter(stream))
                            {
                                // The writer now owns the stream. Clearing the local keeps the
                                // finally block from disposing it a second time, while a failure
                                // before this point still closes it.
                                stream = null;

                                do
                                {
                                    // Flushing first makes BaseStream.Length count everything
                                    // written so far. With the 1,048,576-byte default, a file at
                                    // 1,048,500 bytes and a 100-byte line exceed the limit, so the
                                    // file is cut, reopened and the still-current line is tried
                                    // again.
                                    var len = writer.Encoding.GetByteCount(enumerator.Current + writer.NewLine);
                                    writer.Flush();

                                    if (writer.BaseStream.Length + len > MaxFileSizeInBytes)
                                    {
                                        bufferRestartRequired = true;

                                        // The break happens only when the line plus a start entry
                                        // would fit within the limit; a line too long for that is
                                        // written anyway.
                                        if (len + writer.Encoding.GetByteCount(GetStartEntry()) < MaxFileSizeInBytes)
                                        {
                                            break;
                                        }
                                    }

                                    writer.WriteLine(enumerator.Current);
                                } while (enumerator.MoveNext());
                            }
                        }
                        finally
                        {
                            stream?.Dispose();
                        }

                        if(bufferRestartRequired) { CutLogFile(path); }
                    } while (bufferRestartRequired);
                }
                catch (Exception e)
                {
                    // After an I/O failure the current line is not retried. The loop waits
                    // WriteCycleTime, or less if disposal cancels the token, then moves on to the
                    // next line.
                    MessageLogger.Log(string.Empty, "Can't write Logger File: " + e.Message, MessageType.Error);
                    token.WaitHandle.WaitOne(WriteCycleTime);
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Completion flows through the batch block, which passes on any partial batch,
                    // to the writer. Cancelling first only cuts error waits short, so pending
                    // lines are still written before Wait returns.
                    queueBlock.Complete();
                    cts.Cancel();
                    writerBlock.Completion.Wait();
                    triggerBatchTimer.Dispose();
                    cts.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
