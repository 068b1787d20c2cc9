/*
 * Exception for an invalid XML definition, with only the three standard Exception constructors.
 */
namespace SelreBex
{
    public class XmlDefinitionInvalidException : Exception
    {
        public XmlDefinitionInvalidException() { }
        public XmlDefinitionInvalidException(string message) : base(message) { }
        public XmlDefinitionInvalidException(string message, Exception inner) : base(message, inner) { }
    }
}
