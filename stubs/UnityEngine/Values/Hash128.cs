// Stand-in for Unity's UnityEngine.Hash128 (the engine is not here); only what src/ calls.
// 128 bits in two halves; ToString writes 32 hex digits.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128
    {
        ulong m_Hi;
        ulong m_Lo;

        public override string ToString() { return m_Hi.ToString("x16") + m_Lo.ToString("x16"); }
    }
}
