using System;

namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// A missing ConfigurationAttribute
    /// </summary>
    public class RootAttributeMissingException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RootAttributeMissingException"/> class.
        /// </summary>
        public RootAttributeMissingException() : base()
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RootAttributeMissingException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public RootAttributeMissingException(string message) : base(message)
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RootAttributeMissingException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public RootAttributeMissingException(string message, Exception inner) : base(message, inner) 
        {

        }
    }
}
