/*
 * Exception for a data format that is not recognised, with only the three standard constructors.
 */
namespace SelreBex
{
    public class DataFormatUnknownException : Exception
    {
        public DataFormatUnknownException() { }
        public DataFormatUnknownException(string message) : base(message) { }
        public DataFormatUnknownException(string message, Exception inner) : base(message, inner) { }
    }
}
