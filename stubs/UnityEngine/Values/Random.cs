// Stand-in for Unity's UnityEngine.Random (the engine is not here); only what src/ calls.
// A xorshift128 generator: the same seed gives the same numbers on every machine.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static int m_Seed;

        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            m_Seed = seed;
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        public static int seed { get { return m_Seed; } set { InitState(value); } }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // 0 to 1, both ends included.
        public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

        // min included, max excluded (with min > max: max excluded, min included).
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return min + (int)(Next() % (uint)((long)max - min));
            return min - (int)(Next() % (uint)((long)min - max));
        }
    }
}
