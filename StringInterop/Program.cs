/*
 * Fills a destination string handle from a source handle by passing the source's header address to
 * Module1.fl.
 */
using System;

namespace StringInterop
{
    /// <summary>
    /// Size 4 lets the handle be read and written as one 32-bit int.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    internal struct StringHandle
    {
        public static unsafe void GetStringBuffer(StringHandle* destination, StringHandle* source)
        {
            // The handle holds an address 16 bytes past its CStringData header, so subtracting 16
            // gives the header and adding 16 back gives the new handle.
            CStringData* newData = Module1.fl(*(int*)source - 16);
            *(int*)destination = (int)((nint)newData + 16);
        }
    }
}
