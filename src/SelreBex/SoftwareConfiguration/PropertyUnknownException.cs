using System;

namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// An unknown property
    /// </summary>
    public class PropertyUnknownException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyUnknownException"/> class.
        /// </summary>
        public PropertyUnknownException() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyUnknownException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public PropertyUnknownException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyUnknownException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public PropertyUnknownException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
