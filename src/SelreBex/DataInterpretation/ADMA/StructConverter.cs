/*
 * Converts between byte arrays and value-type structs through the interop marshaller, using
 * Marshal.SizeOf as the byte count in both directions.
 */
using System;
using System.Runtime.InteropServices;

namespace SelreBex.DataInterpretation.ADMA
{
 
    internal static class StructConverter  
    {
        public static S CopyByteArrayToStruct<S>(byte[] data)
        {
            Type structType = typeof(S);
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (!structType.IsValueType)
            {
                throw new ArgumentException(nameof(structType));
            }

            // Only the first structSize bytes are read and any extra bytes are ignored, e.g. a
            // struct of two ints takes 8 bytes of a 10-byte array.
            int structSize = Marshal.SizeOf(structType);
            if (data.Length < structSize)
            {
                throw new ArgumentException("array");
            }
            S str;
            // Pinning keeps the array at a fixed address while PtrToStructure reads from it; the
            // handle is freed in finally.
            GCHandle pinnedHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                str = (S)Marshal.PtrToStructure(pinnedHandle.AddrOfPinnedObject(), structType);
            }
            finally
            {
                if (pinnedHandle.IsAllocated)
                {
                    pinnedHandle.Free();
                }
            }
            return str;
        }
        public static byte[] CopyStructToByteArray<S>(S str)
        {
            int structSize = Marshal.SizeOf(str);
            byte[] byteArray = new byte[structSize];

            // The struct is marshalled into a fresh unmanaged buffer, copied out and the buffer
            // released; fDeleteOld is false because the buffer holds no earlier struct.
            IntPtr ptrMem = Marshal.AllocHGlobal(structSize);
            Marshal.StructureToPtr(str, ptrMem, false);
            Marshal.Copy(ptrMem, byteArray, 0, structSize);
            Marshal.FreeHGlobal(ptrMem);
            return byteArray;
        }
    }
}
