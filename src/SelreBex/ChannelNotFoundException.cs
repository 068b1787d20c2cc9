/*
 * Exception for a channel that was not found, with only the three standard constructors.
 */
namespace SelreBex
{
    public class ChannelNotFoundException : Exception
    {
        public ChannelNotFoundException() { }
        public ChannelNotFoundException(string message) : base(message) { }
        public ChannelNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
}
