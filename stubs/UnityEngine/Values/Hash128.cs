// Stand-in for Unity's UnityEngine.Hash128 (the engine is not here); only what src/ calls.
// 128 bits in two halves; Parse reads and ToString writes 32 hex digits.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        ulong m_Hi;
        ulong m_Lo;

        // Reads up to 32 hex digits; a shorter string is padded with zeros on the right, anything not hex gives the zero hash.
        public static Hash128 Parse(string hashString)
        {
            var h = new Hash128();
            if (string.IsNullOrEmpty(hashString)) return h;
            string s = hashString.Length > 32 ? hashString.Substring(0, 32) : hashString.PadRight(32, '0');
            ulong hi, lo;
            if (!ulong.TryParse(s.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hi)
                || !ulong.TryParse(s.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lo))
                return h;
            h.m_Hi = hi;
            h.m_Lo = lo;
            return h;
        }

        public override string ToString() { return m_Hi.ToString("x16") + m_Lo.ToString("x16"); }

        public static bool operator ==(Hash128 a, Hash128 b) { return a.m_Hi == b.m_Hi && a.m_Lo == b.m_Lo; }
        public static bool operator !=(Hash128 a, Hash128 b) { return !(a == b); }
        public bool Equals(Hash128 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Hash128 && this == (Hash128)obj; }
        public override int GetHashCode() { return m_Hi.GetHashCode() ^ (m_Lo.GetHashCode() * 31); }
    }
}
