/*
 * Splits a signed 64-bit value into upper and lower 32-bit halves, as uint or int, and joins two
 * halves back.
 */
namespace ick
{
    public static class S64
    {
        public static uint H(long val)
        {
            return (uint)((val >> 32) & 0xffffffff);
        }

        public static uint L(long val)
        {
            return (uint)((val) & 0xffffffff);
        }

        public static int h(long val)
        {
            return (int)((val >> 32) & 0xffffffff);
        }

        public static int l(long val)
        {
            return (int)((val) & 0xffffffff);
        }

        public static long VAL(int hi, int low)
        {
            // low is widened and added, so a negative low carries its sign into the high half;
            // e.g. VAL(1, -1) gives 0xFFFFFFFF.
            return ((long)hi << 32) + low;
        }

        public static long VAL(uint hi, uint low)
        {
            return ((long)hi << 32) + low;
        }

    }
}
