/*
 * Decodes the fixed-size static header at the start of a message, using one struct layout of
 * STATIC_HEADER_SIZE bytes. It yields message type, header version, format id and version, total
 * byte count, serial number and alias. It reads from received bytes or from a MemoryStream, or is
 * built directly from type, format and format version.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace SelreBex.DataInterpretation.ADMA.Header;



internal class StaticHeader
{
    public static readonly int STATIC_HEADER_SIZE = Marshal.SizeOf(typeof(STATIC_HEADER));



    public MessageTypeID SelreBexID { get; private set; }

    public Version HeaderVersion { get; private set; }

    public FormatID FormatID { get; private set; }

    public Version FormatVersion { get; private set; }

    public uint TotalByteCount { get; private set; }

    public uint SerialNumber { get; private set; }

    public string Alias { get; private set; }




    internal StaticHeader(ReceivedData rawData)
    {
        if (rawData.ReceivedBytes.Count >= STATIC_HEADER_SIZE)
        {
            STATIC_HEADER dataAsStaticHeader = copyBytesToStruct(rawData);
            fillProperties(dataAsStaticHeader);
        }
        else
            throw new RawDataIncompleteException();
    }

    internal StaticHeader(MemoryStream rawData)
    {
        // Too little remaining data throws RawDataInvalidException here, whereas the ReceivedData
        // constructor throws RawDataIncompleteException for the same case.
        if ((rawData.Length - rawData.Position) >= STATIC_HEADER_SIZE)
        {
            byte[] bytesStaticHeader = new byte[STATIC_HEADER_SIZE];
            // The position is restored before the count check, so a short read still leaves the
            // stream where it started.
            int countRead = rawData.Read(bytesStaticHeader, 0, STATIC_HEADER_SIZE);
            rawData.Position -= countRead; // backwards to beginning of the Header
            if (countRead != STATIC_HEADER_SIZE)
                throw new RawDataIncompleteException();
            STATIC_HEADER dataAsStaticHeader = StructConverter.CopyByteArrayToStruct<STATIC_HEADER>(bytesStaticHeader);
            fillProperties(dataAsStaticHeader);
        }
        else
            throw new RawDataInvalidException();
    }

    /// <summary>
    /// Only the three given values are set; HeaderVersion and Alias stay null and the numeric
    /// properties stay 0.
    /// </summary>
    internal StaticHeader(MessageTypeID selreBexID, FormatID formatID, Version formatVersion)
    {
        SelreBexID = selreBexID;
        FormatID = formatID;
        FormatVersion = formatVersion;
    }




    private STATIC_HEADER copyBytesToStruct(ReceivedData rawData)
    {
        byte[] rawBytes = new byte[rawData.ReceivedBytes.Count];
        // The whole received buffer, which may be longer than the header, is handed to the struct
        // converter.
        rawData.ReceivedBytes.CopyTo(rawBytes, 0);
        return StructConverter.CopyByteArrayToStruct<STATIC_HEADER>(rawBytes);
    }

    private void fillProperties(STATIC_HEADER staticHeaderStruct)
    {
        // Type bytes are decoded as text and parsed as an enum name, which throws for text
        // matching no MessageTypeID name.
        SelreBexID = (MessageTypeID)Enum.Parse(typeof(MessageTypeID), Encoding.Default.GetString(staticHeaderStruct.SelreBexID));
        // Version bytes are reversed, with index 3 as Major and index 0 as Revision, the same
        // order as for FormatVersion.
        HeaderVersion = new Version(staticHeaderStruct.HeaderVersion[3], staticHeaderStruct.HeaderVersion[2], 
                                    staticHeaderStruct.HeaderVersion[1], staticHeaderStruct.HeaderVersion[0]);
        FormatID = (FormatID)Enum.Parse(typeof(FormatID), staticHeaderStruct.FormatID.ToString());  
        FormatVersion = new Version(staticHeaderStruct.FormatVersion[3], staticHeaderStruct.FormatVersion[2], 
                                    staticHeaderStruct.FormatVersion[1], staticHeaderStruct.FormatVersion[0]);
        TotalByteCount = staticHeaderStruct.TotalByteCount;
        SerialNumber = staticHeaderStruct.SerialNumber;
        Alias = new string(staticHeaderStruct.Alias).TrimEnd('\0'); // trim of empty bytes
    }
}
