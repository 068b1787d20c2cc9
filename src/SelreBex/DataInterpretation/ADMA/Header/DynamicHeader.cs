using System.Runtime.InteropServices;

namespace SelreBex.DataInterpretation.ADMA.Header;



public class DynamicHeader
{
    /// <summary>
    /// A version not listed here makes the indexer throw KeyNotFoundException in either
    /// constructor, and each key needs a matching case in extractProperties.
    /// </summary>
    public static readonly Dictionary<Version, int> DYNAMIC_HEADER_SIZES = new Dictionary<Version, int>()
    {
        {new Version("1.0.0.0"), Marshal.SizeOf(typeof (HEADER_DYNAMIC1000))},
        {new Version("1.0.1.0"), Marshal.SizeOf(typeof (HEADER_DYNAMIC1010))},
    };

    private byte[] _sliceData;


    public uint ConfigId { get; private set; }
    public ConfigFormat ConfigFormat { get; private set; }
    public uint ConfigSize { get; private set; }
    public uint ByteOffset { get; private set; }
    public uint SliceSizeInByte { get; private set; }

    public byte[] SliceData
    {
        // Returns a copy on every call so callers cannot change the stored slice bytes.
        get { return (byte[]) _sliceData.Clone(); }
    }

    public Version DynamicHeaderVersion { get; private set; } = new Version(0, 0, 0, 0);
    public Version ConfigVersion { get; private set; } = new Version(0, 0, 0, 0);


    internal DynamicHeader(Version headerVersion, ReceivedData rawData)
    {
        DynamicHeaderVersion = headerVersion;

        if (rawData.ReceivedBytes.Count >= StaticHeader.STATIC_HEADER_SIZE + DYNAMIC_HEADER_SIZES[DynamicHeaderVersion])
        {
            byte[] bytesHeaderDynamic = copyDynamicHeaderBytes(rawData);
            extractProperties(bytesHeaderDynamic);
        }
        else
            throw new RawDataIncompleteException();
    }

    internal DynamicHeader(Version headerVersion, MemoryStream rawData)
    {
        DynamicHeaderVersion = headerVersion;

        if ((rawData.Length - rawData.Position) >= StaticHeader.STATIC_HEADER_SIZE + DYNAMIC_HEADER_SIZES[DynamicHeaderVersion])
        {
            byte[] bytesHeaderDynamic = new byte[DYNAMIC_HEADER_SIZES[DynamicHeaderVersion]];
            // Skips the static part, reads the dynamic part, then moves back by both amounts
            // before the count check, so the stream is at its starting position even on failure.
            // For example, starting at 100 with a 40-byte static part and 20 bytes read, Position
            // goes to 140, then 160, then back to 100.
            rawData.Position += StaticHeader.STATIC_HEADER_SIZE;
            int readBytes = rawData.Read(bytesHeaderDynamic, 0, DYNAMIC_HEADER_SIZES[DynamicHeaderVersion]);
            rawData.Position -= StaticHeader.STATIC_HEADER_SIZE + readBytes; //back to beginning of Header
            if (readBytes != DYNAMIC_HEADER_SIZES[DynamicHeaderVersion])
                throw new RawDataIncompleteException();
            extractProperties(bytesHeaderDynamic);
        }
        else
            throw new RawDataIncompleteException();
    }


    private byte[] copyDynamicHeaderBytes(ReceivedData rawData)
    {
        byte[] bytesRawData = new byte[rawData.ReceivedBytes.Count];
        rawData.ReceivedBytes.CopyTo(bytesRawData, 0);
        // The whole received buffer is copied first, and the dynamic bytes are then taken from
        // offset STATIC_HEADER_SIZE.
        var bytesHeaderDynamic = new byte[DYNAMIC_HEADER_SIZES[DynamicHeaderVersion]];
        Buffer.BlockCopy(bytesRawData, StaticHeader.STATIC_HEADER_SIZE, bytesHeaderDynamic, 0, DYNAMIC_HEADER_SIZES[DynamicHeaderVersion]);
        return bytesHeaderDynamic;
    }

    private void extractProperties(byte[] bytesHeaderDynamic)
    {
        switch ($"{DynamicHeaderVersion}")
        {
            case "1.0.0.0":
            {
                HEADER_DYNAMIC1000 dStruct = StructConverter.CopyByteArrayToStruct<HEADER_DYNAMIC1000>(bytesHeaderDynamic);
                ConfigId = dStruct.ConfigId;
                ConfigFormat = ConfigFormat.Binary;
                // Version bytes are stored least significant part first, so index 3 becomes Major;
                // bytes 0, 2, 1, 1 give 1.1.2.0.
                ConfigVersion = new Version(dStruct.ConfigVersion[3], dStruct.ConfigVersion[2], dStruct.ConfigVersion[1], dStruct.ConfigVersion[0]);
                ConfigSize = dStruct.ConfigSize;
                ByteOffset = dStruct.ByteOffset;
                SliceSizeInByte = dStruct.SliceSizeInByte;
                _sliceData = dStruct.SliceData;
                break;
            }

            case "1.0.1.0":
            {
                HEADER_DYNAMIC1010 dStruct = StructConverter.CopyByteArrayToStruct<HEADER_DYNAMIC1010>(bytesHeaderDynamic);
                ConfigId = dStruct.ConfigId;
                ConfigFormat = (ConfigFormat)dStruct.ConfigFormat;
                ConfigVersion = new Version(dStruct.ConfigVersion[3], dStruct.ConfigVersion[2], dStruct.ConfigVersion[1], dStruct.ConfigVersion[0]);
                ConfigSize = dStruct.ConfigSize;
                ByteOffset = dStruct.ByteOffset;
                SliceSizeInByte = dStruct.SliceSizeInByte;
                _sliceData = dStruct.SliceData;
                break;
            }
        }
    }
}
