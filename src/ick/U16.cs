/*
 * H and L return the upper and lower 8 bits of a ushort, and VAL joins two 16-bit values into a
 * uint.
 */
namespace ick
{
    public static class U16
    {
        public static ushort H(ushort val)
        {
            return (ushort)((val >> 8) & 0x00ff);
        }

        public static ushort L(ushort val)
        {
            return (ushort)((val) & 0x00ff);
        }

        public static uint VAL(short hi, short low)
        {
            return (uint)(hi << 16 | low);
        }

        public static uint VAL(ushort hi, ushort low)
        {
            return (uint)(hi << 16 | low);
        }
    }
}
