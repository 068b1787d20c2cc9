/*
 * Immutable log entry holding the sender, text, type and the time it was created.
 */
namespace SelreBex.Logging;

public readonly struct LogMessage
{
    private LogMessage(string sender, string text, MessageType type, DateTime timestamp)
    {
        Sender = sender;
        Text = text;
        Type = type;
        Timestamp = timestamp;
    }

    /// <summary>
    /// Stamps the entry with HiResDateTime.Now; the type defaults to Notification.
    /// </summary>
    public LogMessage(string sender, string text, MessageType type = MessageType.Notification)
        : this(sender, text, type, HiResDateTime.Now)
    {
    }

    public DateTime Timestamp { get; }

    public string Text { get; }

    public MessageType Type { get; }

    public string Sender { get; }
}
