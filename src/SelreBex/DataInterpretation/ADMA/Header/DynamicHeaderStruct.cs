/*
 * Declares fixed binary layouts for the dynamic header versions. Sequential layout with Pack = 1
 * keeps the fields in declaration order with no padding. ByValArray with SizeConst makes each
 * array an inline block of exactly that many elements, so the arrays must hold that length when a
 * struct is marshaled to memory. Structs with the same field list share one layout, such as
 * HEADER_DYNAMIC1010 and DYNAMIC_HEADER_V1010.
 */
using System.Runtime.InteropServices;

namespace SelreBex.DataInterpretation.ADMA.Header
{
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct HEADER_DYNAMIC1000
  {
    public uint ConfigId;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public char[] ConfigVersion;
    public uint ConfigSize;
    public uint ByteOffset;
    public uint SliceSizeInByte;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] SliceData;
  };

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct DYNAMIC_HEADER_V1000
  {
    public uint ConfigId;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public char[] ConfigVersion;
    public uint ConfigSize;
    public uint ByteOffset;
    public uint SliceSizeInByte;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] SliceData;
  };

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct HEADER_DYNAMIC1010
  {
    public uint ConfigId;
    /// <summary>
    /// ConfigFormat is the field added after version 1000. Placing it second moves ConfigVersion
    /// from offset 4 to 8 and shifts every later field by four bytes, so reading one version's
    /// bytes with another version's struct misaligns everything after ConfigId.
    /// </summary>
    public uint ConfigFormat;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public char[] ConfigVersion;
    public uint ConfigSize;
    public uint ByteOffset;
    public uint SliceSizeInByte;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] SliceData;
  };

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct DYNAMIC_HEADER_V1010
  {
    public uint ConfigId;
    public uint ConfigFormat;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public char[] ConfigVersion;
    public uint ConfigSize;
    public uint ByteOffset;
    public uint SliceSizeInByte;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] SliceData;
  };

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct DYNAMIC_HEADER_V1020
  {
    public uint ConfigId;
    public uint ConfigFormat;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public char[] ConfigVersion;
    public uint ConfigSize;
    public uint ByteOffset;
    public uint SliceSizeInByte;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] SliceData;
  };
}
