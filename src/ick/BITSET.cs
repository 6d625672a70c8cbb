/*
 * Fixed-size bit set stored in uint words of 32 bits each; every operation passes word idx/32 and
 * bit idx%32 to BITIDX.
 */
namespace ick
{
    public class BITSET
    {
        public BITSET(int bits)
        {
            // A size below one becomes one bit, and the word count rounds up, so 33 bits give
            // 32/32+1 = 2 words.
            if (bits < 1) bits = 1;

            vs = new uint[(bits - 1) / 32 + 1];
        }


        public uint[] vs { get; private set; }
        public void On(int idx) { vs[idx / 32] = BITIDX.On(vs[idx / 32], idx % 32); }
        public void Off(int idx) { vs[idx / 32] = BITIDX.Off(vs[idx / 32], idx % 32); }
        public bool IsOn(int idx) { return BITIDX.IsOn(vs[idx / 32], idx % 32); }
        public bool IsOff(int idx) { return BITIDX.IsOff(vs[idx / 32], idx % 32); }

        /// <summary>
        /// 全ビットを0にする
        /// </summary>
        public void Clear()
        {
            // Zeroes each word in place; the array keeps its length.
            for (int i = 0; i < vs.Length; ++i)
            {
                vs[i] = 0;
            }
        }
    }
}
