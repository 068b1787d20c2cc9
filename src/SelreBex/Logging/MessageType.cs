/*
 * Kinds of log entry, numbered from None = 0 through Debug = 5 in declared order.
 */
namespace SelreBex.Logging;

public enum MessageType
{
    None,
    Error,
    Warning,
    Notification,
    Event,
    Debug
}
