using System;
using System.Runtime;

namespace TALTEREX
{
    class Conversions
    {
        /// <summary>
        /// Convert a byte array to a float array, four bytes per value.
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="floatArray"></param>
        unsafe public static void ConvertByteArrayToFloatArray(ref Byte[] byteArray, ref float[] floatArray)
        {
            byte[] four_byte_word = new byte[4];

                fixed (byte* pData = byteArray)    //pins current array so that it doesn't get moved by teh garbage collector while unsafe code is run
                {
                    byte* pCurrentPt = pData;

                    // Reads byteArray.Length / 4 values, so trailing bytes are ignored; 10 bytes
                    // give 2 floats. floatArray needs at least that many elements. Byte order
                    // follows the machine, which is little-endian on x86.
                    for (int i = 0; i < byteArray.Length / 4; i++)
                    {
                        four_byte_word[0] = *pCurrentPt++;
                        four_byte_word[1] = *pCurrentPt++;
                        four_byte_word[2] = *pCurrentPt++;
                        four_byte_word[3] = *pCurrentPt++;
                        floatArray[i] = BitConverter.ToSingle(four_byte_word, 0);
                    }
                }  
        }

    }
}
