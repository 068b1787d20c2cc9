using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;

namespace SelreBex.DataInterpretation.ADMA.Header;



[Serializable]
public class ADMAHeader
{
    /// <summary>
    /// Sizes are the unmanaged struct sizes from Marshal.SizeOf, one entry per supported header
    /// layout. A new layout needs entries in all three tables and a case in each switch below.
    /// </summary>
    private static readonly Dictionary<Version, int> STATIC_HEADER_SIZES = new Dictionary<Version, int>()
    {
        {new Version(1, 0, 0, 0), Marshal.SizeOf(typeof (STATIC_HEADER_V1000))},
        {new Version(1, 0, 1, 0), Marshal.SizeOf(typeof (STATIC_HEADER_V1010))},
        {new Version(1, 0, 2, 0), Marshal.SizeOf(typeof (STATIC_HEADER_V1020))},
    };

    private static readonly Dictionary<Version, int> DYNAMIC_HEADER_SIZES = new Dictionary<Version, int>
    {
        {new Version(1, 0, 0, 0), Marshal.SizeOf(typeof (DYNAMIC_HEADER_V1000))},
        {new Version(1, 0, 1, 0), Marshal.SizeOf(typeof (DYNAMIC_HEADER_V1010))},
        {new Version(1, 0, 2, 0), Marshal.SizeOf(typeof (DYNAMIC_HEADER_V1020))},
    };

    /// <summary>
    /// Full header size per version, static plus dynamic. Its keys are also the list of versions
    /// that EqualOrHighest chooses from.
    /// </summary>
    public static readonly Dictionary<Version, int> HEADER_SIZES = new Dictionary<Version, int>
    {
        {new Version(1, 0, 0, 0), Marshal.SizeOf(typeof (STATIC_HEADER_V1000)) + Marshal.SizeOf(typeof (DYNAMIC_HEADER_V1000))},
        {new Version(1, 0, 1, 0), Marshal.SizeOf(typeof (STATIC_HEADER_V1010)) + Marshal.SizeOf(typeof (DYNAMIC_HEADER_V1010))},
        {new Version(1, 0, 2, 0), Marshal.SizeOf(typeof (STATIC_HEADER_V1020)) + Marshal.SizeOf(typeof (DYNAMIC_HEADER_V1020))},
    };



    public MessageTypeID SelreBexID { get; private set; }
    public FormatID FormatID { get; private set; }
    public uint DataSizeInByte { get; private set; }
    public uint SerialNumber { get; private set; }
    public uint ConfigId { get; private set; }
    public ConfigFormat ConfigFormat { get; private set; }
    public uint ConfigSize { get; private set; }
    public uint ByteOffset { get; private set; }
    public uint SliceSizeInByte { get; private set; }
    public uint HeaderSizeInByte { get; private set; }
    internal uint TotalByteCount { get; private set; }
    public Version HeaderVersionExpected { get; private set; } = new Version(0, 0, 0, 0);
    public Version HeaderVersionUsed { get; private set; } = new Version(0, 0, 0, 0);
    public Version FormatVersion { get; private set; } = new Version(0, 0, 0, 0);
    public string Alias { get; private set; } = string.Empty;
    public Version ConfigVersion { get; private set; } = new Version(0, 0, 0, 0);
    /// <summary>
    /// Preallocated 4-byte buffer. The dynamic-part readers copy into it instead of replacing it,
    /// so the struct's slice array must not exceed 4 bytes or CopyTo throws.
    /// </summary>
    public byte[] SliceData { get; private set; } = new byte[4];




    public ADMAHeader(ReceivedData rawData)
    {
        // The received bytes are copied into an array so the byte[] overloads can index them.
        byte[] data = new byte[rawData.ReceivedBytes.Count];
        rawData.ReceivedBytes.CopyTo(data, 0);
        try
        {
            HeaderVersionExpected = ExtractHeaderVersion(data);
            HeaderVersionUsed = HeaderVersionExpected.EqualOrHighest(HEADER_SIZES.Keys.ToList());
            ExtractProperties(data, HeaderVersionUsed);
            ExtractHeaderSize();
        }
        catch
        {
            HeaderVersionExpected = new Version(0, 0, 0, 0);
            HeaderVersionUsed = new Version(0, 0, 0, 0);
        }
    }

    public ADMAHeader(Stream rawData)
    {
        try
        {
            HeaderVersionExpected = ExtractHeaderVersion(rawData);
            HeaderVersionUsed = HeaderVersionExpected.EqualOrHighest(HEADER_SIZES.Keys.ToList());
            ExtractProperties(rawData, HeaderVersionUsed);
            ExtractHeaderSize();
        }
        catch
        {
            HeaderVersionExpected = new Version(0, 0, 0, 0);
            HeaderVersionUsed = new Version(0, 0, 0, 0);
        }
    }


    /// <summary>
    /// MemberwiseClone copies every field, which is enough for the immutable Version and string
    /// values. SliceData is a mutable array and would otherwise be shared, so it gets its own copy.
    /// </summary>
    public ADMAHeader DeepClone()
    {
        ADMAHeader clone = (ADMAHeader)MemberwiseClone();
        clone.SliceData = (byte[])SliceData.Clone();
        return clone;
    }




    /// <summary>
    /// The version occupies bytes 4–7, so at least 8 bytes are required.
    /// </summary>
    private Version ExtractHeaderVersion(byte[] rawData)
    {
        if (rawData.Length < 8)
            throw new RawDataIncompleteException();
        return VersionExtensions.Parse(new[] {rawData[4], rawData[5], rawData[6], rawData[7]});
    }

    private Version ExtractHeaderVersion(Stream rawData)
    {
        byte[] versionRaw = new byte[4];
        // Fewer than four bytes returned from the four-argument Read overload counts as incomplete
        // data.
        if (rawData.Read(versionRaw, 0, 4, 4) != 4)
            throw new RawDataIncompleteException();
        return VersionExtensions.Parse(versionRaw);
    }

    private void ExtractProperties(Stream rawData, Version headerVersionUsed)
    {
        // Each read must return exactly the requested byte count, otherwise
        // RawDataIncompleteException is thrown. The dynamic part is read only after the static
        // part has set SelreBexID.
        byte[] headerBytes = new byte[STATIC_HEADER_SIZES[headerVersionUsed]];
        if (rawData.Read(headerBytes, 0, 0, STATIC_HEADER_SIZES[headerVersionUsed]) != STATIC_HEADER_SIZES[headerVersionUsed])
            throw new RawDataIncompleteException();
        ExtractStaticProperties(headerBytes, headerVersionUsed);
        if (SelreBexID == MessageTypeID.GBIN)
        {
            byte[] dynamicHeaderBytes = new byte[DYNAMIC_HEADER_SIZES[headerVersionUsed]];
            if (rawData.Read(dynamicHeaderBytes, 0, STATIC_HEADER_SIZES[headerVersionUsed], DYNAMIC_HEADER_SIZES[headerVersionUsed]) != DYNAMIC_HEADER_SIZES[headerVersionUsed])
                throw new RawDataIncompleteException();
            ExtractDynamicProperties(dynamicHeaderBytes, headerVersionUsed);
        }
    }

    private void ExtractProperties(byte[] rawData, Version headerVersionUsed)
    {
        if (rawData.Length < STATIC_HEADER_SIZES[headerVersionUsed])
            throw new RawDataIncompleteException();
        ExtractStaticProperties(rawData, headerVersionUsed);
        if (SelreBexID == MessageTypeID.GBIN)
        {
            // For GBIN the buffer must also hold the dynamic part. Its length must reach
            // HEADER_SIZES for the version, which is the static size plus the dynamic size, and
            // the dynamic bytes are copied from the offset equal to the static size.
            if (rawData.Length < HEADER_SIZES[headerVersionUsed])
                throw new RawDataIncompleteException();
            byte[] dynamicHeaderBytes = new byte[DYNAMIC_HEADER_SIZES[headerVersionUsed]];
            Array.Copy(rawData, STATIC_HEADER_SIZES[headerVersionUsed], dynamicHeaderBytes, 0, DYNAMIC_HEADER_SIZES[headerVersionUsed]);
            ExtractDynamicProperties(dynamicHeaderBytes, headerVersionUsed);
        }
    }
    

    private void ExtractStaticProperties(byte[] rawData, Version headerVersionUsed)
    {
        // The buffer length must equal the static size of the chosen layout exactly. An
        // unsupported version falls to the default case and throws RawDataInvalidException.
        if (rawData.Length != STATIC_HEADER_SIZES[headerVersionUsed])
            throw new RawDataIncompleteException();
        switch ($"{headerVersionUsed}")
        {
            case "1.0.0.0": ExtractStaticPropertiesV1000(rawData); break;
            case "1.0.1.0": ExtractStaticPropertiesV1010(rawData); break;
            case "1.0.2.0": ExtractStaticPropertiesV1020(rawData); break;
            default: throw new RawDataInvalidException();
        }
    }

    private void ExtractStaticPropertiesV1000(byte[] headerBytes)
    {
        STATIC_HEADER_V1000 dataAsStaticHeaderV1000 = StructConverter.CopyByteArrayToStruct<STATIC_HEADER_V1000>(headerBytes);
        // The type bytes are decoded as text with Encoding.Default and parsed as an enum name.
        // Text that matches no MessageTypeID name throws, and the constructor's catch then resets
        // the versions.
        SelreBexID = (MessageTypeID) Enum.Parse(typeof(MessageTypeID), Encoding.Default.GetString(dataAsStaticHeaderV1000.SelreBexID));
        FormatID = (FormatID)Enum.Parse(typeof(FormatID), dataAsStaticHeaderV1000.FormatID.ToString());
        FormatVersion = VersionExtensions.Parse(dataAsStaticHeaderV1000.FormatVersion);
        SerialNumber = dataAsStaticHeaderV1000.SerialNumber;
        // Trailing NUL padding of the fixed-size alias field is trimmed.
        Alias = new string(dataAsStaticHeaderV1000.Alias).TrimEnd('\0');
    }

    private void ExtractStaticPropertiesV1010(byte[] headerBytes)
    {
        STATIC_HEADER_V1010 dataAsStaticHeaderV1010 = StructConverter.CopyByteArrayToStruct<STATIC_HEADER_V1010>(headerBytes);
        SelreBexID = (MessageTypeID) Enum.Parse(typeof(MessageTypeID), Encoding.Default.GetString(dataAsStaticHeaderV1010.SelreBexID));
        FormatID = (FormatID)Enum.Parse(typeof(FormatID), dataAsStaticHeaderV1010.FormatID.ToString());
        FormatVersion = VersionExtensions.Parse(dataAsStaticHeaderV1010.FormatVersion);
        SerialNumber = dataAsStaticHeaderV1010.SerialNumber;
        Alias = new string(dataAsStaticHeaderV1010.Alias).TrimEnd('\0');
    }

    private void ExtractStaticPropertiesV1020(byte[] headerBytes)
    {
        STATIC_HEADER_V1020 dataAsStaticHeaderV1020 = StructConverter.CopyByteArrayToStruct<STATIC_HEADER_V1020>(headerBytes);
        SelreBexID = (MessageTypeID) Enum.Parse(typeof(MessageTypeID), Encoding.Default.GetString(dataAsStaticHeaderV1020.SelreBexID));
        FormatID = (FormatID)Enum.Parse(typeof(FormatID), dataAsStaticHeaderV1020.FormatID.ToString());
        FormatVersion = VersionExtensions.Parse(dataAsStaticHeaderV1020.FormatVersion);
        DataSizeInByte = dataAsStaticHeaderV1020.DataSizeInByte;
        SerialNumber = dataAsStaticHeaderV1020.SerialNumber;
        Alias = new string(dataAsStaticHeaderV1020.Alias).TrimEnd('\0');
    }


    /// <summary>
    /// Same dispatch as for the static part, with an exact length check against the dynamic size.
    /// </summary>
    private void ExtractDynamicProperties(byte[] rawData, Version headerVersionUsed)
    {
        if (rawData.Length != DYNAMIC_HEADER_SIZES[headerVersionUsed])
            throw new RawDataIncompleteException();
        switch ($"{headerVersionUsed}")
        {
            case "1.0.0.0": ExtractDynamicPropertiesV1000(rawData); break;
            case "1.0.1.0": ExtractDynamicPropertiesV1010(rawData); break;
            case "1.0.2.0": ExtractDynamicPropertiesV1020(rawData); break;
            default: throw new RawDataInvalidException();
        }
    }

    private void ExtractDynamicPropertiesV1000(byte[] headerBytes)
    {
        DYNAMIC_HEADER_V1000 dataAsDynamicHeaderV1000 = StructConverter.CopyByteArrayToStruct<DYNAMIC_HEADER_V1000>(headerBytes);
        ConfigId = dataAsDynamicHeaderV1000.ConfigId;
        ConfigFormat = ConfigFormat.Binary;
        ConfigVersion = VersionExtensions.Parse(dataAsDynamicHeaderV1000.ConfigVersion);
        ConfigSize = dataAsDynamicHeaderV1000.ConfigSize;
        ByteOffset = dataAsDynamicHeaderV1000.ByteOffset;
        SliceSizeInByte = dataAsDynamicHeaderV1000.SliceSizeInByte;
        dataAsDynamicHeaderV1000.SliceData.CopyTo(SliceData, 0);
    }

    private void ExtractDynamicPropertiesV1010(byte[] headerBytes)
    {
        DYNAMIC_HEADER_V1010 dataAsDynamicHeaderV1010 = StructConverter.CopyByteArrayToStruct<DYNAMIC_HEADER_V1010>(headerBytes);
        ConfigId = dataAsDynamicHeaderV1010.ConfigId;
        ConfigFormat = (ConfigFormat)dataAsDynamicHeaderV1010.ConfigFormat;
        ConfigVersion = VersionExtensions.Parse(dataAsDynamicHeaderV1010.ConfigVersion);
        ConfigSize = dataAsDynamicHeaderV1010.ConfigSize;
        ByteOffset = dataAsDynamicHeaderV1010.ByteOffset;
        SliceSizeInByte = dataAsDynamicHeaderV1010.SliceSizeInByte;
        dataAsDynamicHeaderV1010.SliceData.CopyTo(SliceData, 0);
    }

    private void ExtractDynamicPropertiesV1020(byte[] headerBytes)
    {
        DYNAMIC_HEADER_V1020 dataAsDynamicHeaderV1020 = StructConverter.CopyByteArrayToStruct<DYNAMIC_HEADER_V1020>(headerBytes);
        ConfigId = dataAsDynamicHeaderV1020.ConfigId;
        ConfigFormat = (ConfigFormat)dataAsDynamicHeaderV1020.ConfigFormat;
        ConfigVersion = VersionExtensions.Parse(dataAsDynamicHeaderV1020.ConfigVersion);
        ConfigSize = dataAsDynamicHeaderV1020.ConfigSize;
        ByteOffset = dataAsDynamicHeaderV1020.ByteOffset;
        SliceSizeInByte = dataAsDynamicHeaderV1020.SliceSizeInByte;
        dataAsDynamicHeaderV1020.SliceData.CopyTo(SliceData, 0);
    }


    /// <summary>
    /// HeaderSizeInByte is still 0 on the first call, so the check reduces to Expected equal to
    /// Used. A version that EqualOrHighest had to substitute throws RawDataUnknownException here,
    /// after the properties were already extracted.
    /// </summary>
    private void ExtractHeaderSize()
    {
        if ((HeaderSizeInByte == 0) && HeaderVersionExpected.Equals(HeaderVersionUsed))
        {
            switch (SelreBexID)
            {
                case MessageTypeID.GRnD:
                    HeaderSizeInByte = (uint)STATIC_HEADER_SIZES[HeaderVersionUsed];
                    break;
                default:
                    HeaderSizeInByte = (uint)HEADER_SIZES[HeaderVersionUsed];
                    break;
            }
        }
        else
            throw new RawDataUnknownException();
    }
}
