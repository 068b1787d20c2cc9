namespace SelreBex
{
    /// <summary>
    /// Exception for raw data that is invalid, with only the three standard constructors.
    /// </summary>
    public class RawDataInvalidException : Exception
    {
        public RawDataInvalidException() { }
        public RawDataInvalidException(string message) : base(message) { }
        public RawDataInvalidException(string message, Exception inner) : base(message, inner) { }
    }
}
