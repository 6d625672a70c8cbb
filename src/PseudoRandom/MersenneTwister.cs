namespace PseudoRandom
{
	/// <summary>
	/// Mersenne Twister MT19937-64 (Matsumoto and Nishimura): a 64-bit generator seeded with a ulong.
	/// A generator made without a seed uses the reference default seed 5489.
	/// </summary>
	public sealed class MersenneTwister
	{
		private const int NN = 312;
		private const int MM = 156;
		private const ulong MATRIX_A = 0xB5026F5AA96619E9UL;
		private const ulong UM = 0xFFFFFFFF80000000UL;	// upper 33 bits
		private const ulong LM = 0x7FFFFFFFUL;			// lower 31 bits
		private const ulong DEFAULT_SEED = 5489UL;

		private readonly ulong[] m_State = new ulong[NN];
		private int m_Index;

		public MersenneTwister() : this(DEFAULT_SEED) { }

		public MersenneTwister(ulong seed)
		{
			SetSeed(seed);
		}

		/// <summary>
		/// Restarts the sequence from seed; the same seed gives the same sequence.
		/// </summary>
		public void SetSeed(ulong seed)
		{
			m_State[0] = seed;
			for (int i = 1; i < NN; i++)
			{
				m_State[i] = 6364136223846793005UL * (m_State[i - 1] ^ (m_State[i - 1] >> 62)) + (ulong)i;
			}
			m_Index = NN;
		}

		/// <summary>
		/// The next number on [0, 2^64-1].
		/// </summary>
		public ulong GetRand_int64()
		{
			if (m_Index >= NN)
			{
				Generate();
			}

			ulong x = m_State[m_Index++];
			x ^= (x >> 29) & 0x5555555555555555UL;
			x ^= (x << 17) & 0x71D67FFFEDA60000UL;
			x ^= (x << 37) & 0xFFF7EEE000000000UL;
			x ^= (x >> 43);
			return x;
		}

		/// <summary>
		/// A number on [0, n); 0 when n is not positive.
		/// </summary>
		public int GetRand_N(int n)
		{
			if (n <= 0) { return 0; }
			// Numbers at or past the last whole multiple of n are drawn again, so every result is
			// equally likely.
			ulong range = (ulong)n;
			ulong limit = ulong.MaxValue - (ulong.MaxValue % range);
			ulong r;
			do
			{
				r = GetRand_int64();
			} while (r >= limit);
			return (int)(r % range);
		}

		/// <summary>
		/// A real number on [0, 1) with 53-bit resolution.
		/// </summary>
		public double GetRand_real2()
		{
			return (GetRand_int64() >> 11) * (1.0 / 9007199254740992.0);
		}

		private void Generate()
		{
			int i;
			ulong x;
			for (i = 0; i < NN - MM; i++)
			{
				x = (m_State[i] & UM) | (m_State[i + 1] & LM);
				m_State[i] = m_State[i + MM] ^ (x >> 1) ^ ((x & 1UL) != 0 ? MATRIX_A : 0UL);
			}
			for (; i < NN - 1; i++)
			{
				x = (m_State[i] & UM) | (m_State[i + 1] & LM);
				m_State[i] = m_State[i + (MM - NN)] ^ (x >> 1) ^ ((x & 1UL) != 0 ? MATRIX_A : 0UL);
			}
			x = (m_State[NN - 1] & UM) | (m_State[0] & LM);
			m_State[NN - 1] = m_State[MM - 1] ^ (x >> 1) ^ ((x & 1UL) != 0 ? MATRIX_A : 0UL);
			m_Index = 0;
		}
	}
}
