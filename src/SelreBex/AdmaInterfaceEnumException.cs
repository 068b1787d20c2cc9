/*
 * Exception for interface enum problems; it has only the three standard Exception constructors.
 */
namespace SelreBex
{
    public class AdmaInterfaceEnumException : Exception
    {
        public AdmaInterfaceEnumException() { }
        public AdmaInterfaceEnumException(string message) : base(message) { }
        public AdmaInterfaceEnumException(string message, Exception inner) : base(message, inner) { }
    }
}
