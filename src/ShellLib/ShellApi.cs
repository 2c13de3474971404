using System;
using System.Runtime.InteropServices;

namespace ShellLib
{
    public class ShellApi
    {
        /// <summary>
        /// The shell's STRRET: uType says which member of the union at offset 4 holds the name
        /// (0 = pOleStr, 1 = uOffset into the item ID, 2 = cStr).
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 264)]
        public struct STRRET
        {
            [FieldOffset(0)]
            public uint uType;
            [FieldOffset(4)]
            public IntPtr pOleStr;
            [FieldOffset(4)]
            public uint uOffset;
        }
    }
}
