// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (the engine is not here); only what src/ calls.
// Evaluate really interpolates: a cubic Hermite between neighbouring keys, with their tangents.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0];
            Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
        }

        // Before the first key and after the last the curve holds their values.
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value
                + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (-2f * s3 + 3f * s2) * k1.value
                + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
