/*
 * Plain data holder for the header values read from a format definition: type and format IDs,
 * version, name, and header and data sizes in bytes.
 */
using System;

namespace SelreBex.DataInterpretation.ADMA
{
    internal class MessageFormatHeaderDefinition
    {
        public MessageTypeID SelreBexID { get; internal set; }
        public FormatID FormatID { get; internal set; }
        public Version FormatVersion { get; internal set; }
        public string FormatName { get; internal set; }
        public uint HeaderSizeInByte { get; internal set; }
        public uint DataSizeInByte { get; internal set; }
    }
}
