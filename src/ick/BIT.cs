/*
 * Bit helpers on integers: OR-combining masks, testing whether masks overlap, counting set bits by
 * summing neighbouring fields, and counting trailing zeros through a de Bruijn lookup table that
 * the static constructor builds once before any call.
 */
using UnityEngine;

namespace ick
{
    public static class BIT
    {
        static readonly int[] table;

        static BIT()
        {
            table = new int[64];

            const ulong debruijn64 = 285247320157033569;

            var bb = debruijn64;
            for (int i = 0; i < 64; i++)
            {
                // Each left shift moves a new 6-bit window into the top bits, and storing i there
                // lets NTZ turn a product's top six bits back into a shift count.
                table[bb >> 58] = i;
                bb <<= 1;
            }
        }

        /// <summary>
        /// v0にビット列v1をONする
        /// </summary>
        public static uint On(uint v0, uint v1)
        {
            return v0 | v1;
        }

        /// <summary>
        /// v0にビット列v1をONする
        /// </summary>
        public static int On(int v0, int v1)
        {
            return v0 | v1;
        }

        public static bool IsOn(uint v0, uint v1)
        {
            return (v0 & v1) != 0;
        }
        /// <summary>
        /// 1のビット数を数える
        /// </summary>
        public static int POPCNT(uint bits)
        {
            // Adds neighbouring 1-bit fields into 2-bit counts, then widens to 4, 8, 16 and 32
            // bits; e.g. 0b1011 becomes 0b0110 here, counts 1 and 2.
            bits = (bits & 0x55555555) + (bits >> 1 & 0x55555555);
            bits = (bits & 0x33333333) + (bits >> 2 & 0x33333333);
            bits = (bits & 0x0f0f0f0f) + (bits >> 4 & 0x0f0f0f0f);
            bits = (bits & 0x00ff00ff) + (bits >> 8 & 0x00ff00ff);
            bits = (bits & 0x0000ffff) + (bits >> 16 & 0x0000ffff);
            return (int)bits;
        }

        /// <summary>
        /// 10進数で返すp
        /// NTZ(9)のとき、0を1とカウントして0(10進の9は01001なので)
        /// </summary>
        public static int NTZ(long x)
        {
            // Zero has no set bit, so all 64 positions count as zeros.
            if (x == 0)
                return 64;

            const ulong debruijn64 = 285247320157033569;

            // x & -x keeps only the lowest set bit; for 9 (0b1001) that is 1, which the table maps
            // back to 0.
            ulong bb = (ulong)(x & -x);
            int idx = (int)(bb * debruijn64 >> 58);

            return table[idx];
        }
    }
}
