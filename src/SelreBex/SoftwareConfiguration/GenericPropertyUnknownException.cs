using System;

namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// An unknown GenericProperty.
    /// </summary>
    public class GenericPropertyUnknownException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericPropertyUnknownException"/> class.
        /// </summary>
        public GenericPropertyUnknownException() : base()
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericPropertyUnknownException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public GenericPropertyUnknownException(string message) : base(message) 
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericPropertyUnknownException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public GenericPropertyUnknownException(string message, Exception inner) : base(message, inner) 
        {

        }
    }
}
