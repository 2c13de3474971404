/*
 * Extension methods on int: SetBits returns the value with the mask's bits set or cleared, and
 * GetBits reports whether the masked result is positive.
 */
namespace TALTEREX
{
    static class Bit_Operations
    {
        public static int SetBits(this int target, int bitMask, bool value)
        {
            if (value)
            {
                target |= bitMask;
            }
            else
            {
                target &= ~bitMask;
            }
            return target;
        }

        public static bool GetBits(this int target, int bitMask)
        {
            return (target & bitMask) > 0;
        }

    }
}
