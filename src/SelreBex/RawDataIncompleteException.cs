/*
 * Exception for incomplete raw data that can also carry the package size that was expected.
 */
namespace SelreBex
{
    public class RawDataIncompleteException : Exception
    {
        /// <summary>
        /// Stays 0 when one of the constructors without expectedPackageSize is used.
        /// </summary>
        public uint ExpectedPackageSize { get; private set; }
        public RawDataIncompleteException() { }
        public RawDataIncompleteException(string message) : base(message) { }
        public RawDataIncompleteException(string message, Exception inner) : base(message, inner) { }
        public RawDataIncompleteException(string message, uint expectedPackageSize) : base(message)
        {
            ExpectedPackageSize = expectedPackageSize;
        }

        public RawDataIncompleteException(uint expectedPackageSize)
        {
            ExpectedPackageSize = expectedPackageSize;
        }
    }
}
