/*
 * Splits and joins unsigned 64-bit values as 32-bit halves; S422 packs hi into the top 32 bits
 * above two 16-bit fields, and G422 or g422 read a field back by index.
 */
namespace ick
{
    public static class U64
    {
        public static uint H(ulong val)
        {
            return (uint)((val >> 32) & 0xffffffff);
        }

        public static uint L(ulong val)
        {
            return (uint)((val) & 0xffffffff);
        }

        public static int h(ulong val)
        {
            return (int)((val >> 32) & 0xffffffff);
        }

        public static int l(ulong val)
        {
            return (int)((val) & 0xffffffff);
        }

        public static ulong VAL(int hi, int low)
        {
            return ((ulong)hi << 32) + (ulong)low;
        }

        public static ulong VAL(uint hi, uint low)
        {
            return ((ulong)hi << 32) + (ulong)low;
        }

        public static ulong S422(int hi, int lwH, int lwL)
        {
            // Masking to 16 bits keeps a negative lwH or lwL from filling the higher bits once
            // widened.
            lwH &= 0xffff;
            lwL &= 0xffff;
            return (ulong)hi << 32 | (ulong)lwH << 16 | (ulong)lwL << 0;
        }

        public static uint G422(ulong val, int idx)
        {
            // Index 0 is the 32-bit field, 1 the middle 16 bits, 2 the lowest 16 bits; any other
            // index gives 0.
            if (idx == 0) return (uint)((val >> 32) & 0xffffffff);
            if (idx == 1) return (ushort)((val >> 16) & 0xffff);
            if (idx == 2) return (ushort)((val >> 0) & 0xffff);
            return 0;
        }

        public static int g422(ulong val, int idx)
        {
            if (idx == 0) return (int)((val >> 32) & 0xffffffff);
            // Casting through short restores the sign, so a field stored from -1 reads back as -1
            // here but as 65535 from G422.
            if (idx == 1) return (short)((val >> 16) & 0xffff);
            if (idx == 2) return (short)((val >> 0) & 0xffff);
            return 0;
        }
    }
}
