namespace SelreBex
{
    /// <summary>
    /// Exception for raw data that is not recognised, with only the three standard constructors.
    /// </summary>
    public class RawDataUnknownException : Exception
    {
        public RawDataUnknownException() { }
        public RawDataUnknownException(string message) : base(message) { }
        public RawDataUnknownException(string message, Exception inner) : base(message, inner) { }
    }
}
