namespace SelreBex.DataInterpretation.GNSS.Header;

/// <summary>
/// Header of a GNSS receiver binary log: sync AA 44 12, header length, message ID, message length.
/// The log is followed by a 32-bit CRC over header and message.
/// </summary>
public class GNSSHeader
{
    internal static readonly byte[] SYNC = { 0xAA, 0x44, 0x12 };

    public byte HeaderLength { get; }
    public NMEAMessageID MessageID { get; }
    public ushort MessageLength { get; }

    /// <summary>
    /// Reads the header of the log starting at offset.
    /// </summary>
    public GNSSHeader(byte[] data, int offset)
    {
        // Offsets count from the sync: byte 3 is the header length, bytes 4–5 the message ID and
        // bytes 8–9 the message length. Nothing here checks bounds; the caller ensures 10 bytes
        // are present.
        HeaderLength = data[offset + 3];
        MessageID = (NMEAMessageID)BitConverter.ToUInt16(data, offset + 4);
        MessageLength = BitConverter.ToUInt16(data, offset + 8);
    }
}
