/*
 * Splits a uint into upper and lower 16-bit halves and joins two 16-bit values into a uint, with
 * hi in the top half.
 */
namespace ick
{
    public static class U32
    {
        public static ushort H(uint val)
        {
            return (ushort)((val >> 16) & 0xffff);
        }

        public static ushort L(uint val)
        {
            return (ushort)((val) & 0xffff);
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
