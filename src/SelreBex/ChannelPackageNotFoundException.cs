/*
 * Exception for a channel package that was not found, with only the three standard constructors.
 */
namespace SelreBex
{
    public class ChannelPackageNotFoundException : Exception
    {
        public ChannelPackageNotFoundException() { }
        public ChannelPackageNotFoundException(string message) : base(message) { }
        public ChannelPackageNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
}
