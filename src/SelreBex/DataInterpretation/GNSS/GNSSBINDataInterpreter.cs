using SelreBex.DataInterpretation.GNSS.Header;

namespace SelreBex.DataInterpretation.GNSS;

/// <summary>
/// Finds the complete GNSS receiver binary logs in the received datagrams. A log that continues in the next
/// datagram is kept until it is complete; a log whose CRC is wrong is dropped.
/// </summary>
public class GNSSBINDataInterpreter : DataInterpreter<GNSSDataSample>
{
    private const int MIN_HEADER_LENGTH = 10;
    private const int CRC_LENGTH = 4;

    public override void CreateMultiDataSample(ReceivedData data)
    {
        byte[] received = data.ReceivedBytes.ToArray();
        // Bytes held back from the previous datagram go first, so a log split across datagrams is
        // rebuilt.
        byte[] buffer = _rawDataBytes == null ? received : [.. _rawDataBytes, .. received];
        _rawDataBytes = null;

        int start = 0;
        while (start < buffer.Length)
        {
            int sync = findSync(buffer, start);
            if (sync < 0)
            {
                // keep a sync that may be cut at the end of the datagram
                int keep = Math.Min(GNSSHeader.SYNC.Length - 1, buffer.Length - start);
                // With 3 sync bytes, up to 2 trailing bytes are kept, because findSync never tests
                // the last 2 positions.
                _rawDataBytes = buffer[^keep..];
                return;
            }

            // 10 bytes are needed to read the message length at offsets 8 and 9.
            if (buffer.Length - sync < MIN_HEADER_LENGTH)
            {
                _rawDataBytes = buffer[sync..];
                return;
            }

            GNSSHeader header = new GNSSHeader(buffer, sync);
            int logLength = header.HeaderLength + header.MessageLength;
            // Everything from the sync on is kept until the rest of the log and its 4-byte CRC
            // arrive.
            if (buffer.Length - sync < logLength + CRC_LENGTH)
            {
                _rawDataBytes = buffer[sync..];
                return;
            }

            if (calculateCRC32(buffer, sync, logLength) != BitConverter.ToUInt32(buffer, sync + logLength))
            {
                // Resuming one byte after the sync means a sync pattern inside bad data does not
                // hide a real log that follows.
                start = sync + 1;
                continue;
            }

            // The sample gets its own copy of the log, CRC included. It is stamped with this
            // datagram's time even when the log began in an earlier one.
            _sampleQueue.Enqueue(new GNSSDataSample(header, new ReceivedData(data.TimeStamp, buffer[sync..(sync + logLength + CRC_LENGTH)])));
            start = sync + logLength + CRC_LENGTH;
        }
    }

    public override void CreateMultiDataSample(byte[] data) => CreateMultiDataSample(new ReceivedData(data));

    /// <summary>
    /// Not supported!
    /// </summary>
    public override void CreateMultiDataSample(string data) => throw new NotSupportedException();

    /// <summary>
    /// Not supported!
    /// </summary>
    public override GNSSDataSample CreateDataSample(Stream rawData) => throw new NotSupportedException();

    /// <summary>
    /// Not supported!
    /// </summary>
    public override GNSSDataSample CreateDataSample(ReceivedData data) => throw new NotSupportedException();

    /// <summary>
    /// Not supported!
    /// </summary>
    public override GNSSDataSample CreateDataSample(byte[] data) => throw new NotSupportedException();

    /// <summary>
    /// Not supported!
    /// </summary>
    public override GNSSDataSample CreateDataSample(string data) => throw new NotSupportedException();

    /// <summary>
    /// Not supported!
    /// </summary>
    public override int GetMaxPackageSize() => throw new NotSupportedException();

    private static int findSync(byte[] buffer, int start)
    {
        for (int i = start; i + GNSSHeader.SYNC.Length <= buffer.Length; i++)
        {
            if (buffer[i] == GNSSHeader.SYNC[0] && buffer[i + 1] == GNSSHeader.SYNC[1] && buffer[i + 2] == GNSSHeader.SYNC[2])
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// CRC-32 of the receiver logs (reflected polynomial 0xEDB88320, start value 0, no final inversion).
    /// </summary>
    private static uint calculateCRC32(byte[] data, int offset, int count)
    {
        uint crc = 0;
        for (int i = offset; i < offset + count; i++)
        {
            crc ^= data[i];
            for (int bit = 0; bit < 8; bit++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
        }
        return crc;
    }
}
