/*
 * Bit operations addressed by zero-based position: set, clear and test one bit in int or uint
 * values, ref variants that also store the result, and byte-array forms that treat the array as a
 * bit string where position idx lives in byte idx/8 at bit idx%8.
 */
namespace ick
{
    /// <summary>
    /// bitを0オリジンで操作するクラス
    /// </summary>
    public static class BITIDX
    {
        public static uint On(uint v0, int idx)
        {
            // C# keeps only the low five bits of a 32-bit shift count, so idx 32 acts like idx 0.
            return v0 | 1u << idx;
        }
        public static int On(int v0, int idx)
        {
            return v0 | (1 << idx);
        }

        /// <summary>
        /// Writes the new value back through the ref and also returns it.
        /// </summary>
        public static uint OnDir(ref uint v0, int idx)
        {
            v0 = On(v0, idx);
            return v0;
        }
        public static int OnDir(ref int v0, int idx)
        {
            v0 = On(v0, idx);
            return v0;
        }

        public static uint Off(uint v0, int idx)
        {
            return v0 & ~(1u << idx);
        }

        public static int Off(int v0, int idx)
        {
            return v0 & ~(1 << idx);
        }

        public static bool IsOn(uint v0, int idx)
        {
            return ((ulong)v0 & (1u << idx)) != 0;
        }

        public static bool IsOn(int v0, int idx)
        {
            return (v0 & (1 << idx)) != 0;
        }

        /// <summary>
        /// IsON()の!
        /// </summary>
        public static bool IsOff(uint v0, int idx)
        {
            return !IsOn(v0, idx);
        }
        public static bool IsOff(int v0, int idx)
        {
            return !IsOn(v0, idx);
        }



        public static void On(byte[] v0, int idx)
        {
            var idx0 = idx / 8;
            var idx_ = idx % 8;
            // idx/8 must lie inside the array or the indexer throws; e.g. idx 10 touches byte 1,
            // bit 2.
            v0[idx0] = (byte)On(v0[idx0], idx_);
        }
        public static void Off(byte[] v0, int idx)
        {
            var idx0 = idx / 8;
            var idx_ = idx % 8;
            v0[idx0] = (byte)Off(v0[idx0], idx_);
        }

        public static bool IsOn(byte[] v0, int idx)
        {
            var idx0 = idx / 8;
            var idx_ = idx % 8;
            // Positions past the end of the array read as off rather than throwing.
            if (v0.Length <= idx0) return false;
            return IsOn(v0[idx0], idx_);
        }

        public static bool IsOff(byte[] v0, int idx)
        {
            var idx0 = idx / 8;
            var idx_ = idx % 8;
            // Past the end IsOff reports true, which keeps it the opposite of IsOn.
            if (v0.Length <= idx0) return true;
            return IsOff(v0[idx0], idx_);
        }
    }
}
