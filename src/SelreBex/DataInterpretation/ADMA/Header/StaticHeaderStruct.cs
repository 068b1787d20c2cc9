/*
 * Declares the fixed binary layouts of the static header in its versions. Every variant begins
 * with the same four 4-byte fields, ending at offset 16, and then fills the next 16 bytes
 * differently. STATIC_HEADER uses a ushort count plus seven reserved ushorts (2 + 14), V1000 and
 * V1010 use four reserved uints, and V1020 uses DataSizeInByte plus three reserved uints (4 + 12).
 * That keeps SerialNumber at offset 32 and Alias at offset 36 in all four variants, so those two
 * fields read the same whichever struct is used.
 */
using System.Runtime.InteropServices;

namespace SelreBex.DataInterpretation.ADMA.Header
{
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct STATIC_HEADER
  {
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] SelreBexID;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] HeaderVersion;
    public uint FormatID;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] FormatVersion;
    public ushort TotalByteCount;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
    public ushort[] Reserved;
    public uint SerialNumber;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] Alias;
  };

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct STATIC_HEADER_V1000
  {
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] SelreBexID;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] HeaderVersion;
    public uint FormatID;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] FormatVersion;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public uint[] Reserved;
    public uint SerialNumber;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] Alias;
  };

  [StructLayout(LayoutKind.Sequential, Pack = 1)] // 1 byte alignment! This is the anti-thesis of RAM alignment!
  internal struct STATIC_HEADER_V1010
  {
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] SelreBexID;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] HeaderVersion;
    public uint FormatID;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] FormatVersion;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public uint[] Reserved;
    public uint SerialNumber;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] Alias;
  };

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct STATIC_HEADER_V1020
  {
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] SelreBexID;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] HeaderVersion;
    public uint FormatID;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] FormatVersion;
    public uint DataSizeInByte;

    /// <summary>
    /// Reserved shrinks from four uints to three here to make room for DataSizeInByte. Adding a
    /// field in this block needs the same trade to keep SerialNumber at offset 32.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public uint[] Reserved;
    public uint SerialNumber;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public char[] Alias;
  };
}
