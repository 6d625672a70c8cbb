// Stand-in for Unity's UnityEngine.Animator and AnimatorStateInfo (the engine is not here); only what src/ calls.
// No animation clips are here: a state entered by Play runs as if one second long,
// so normalizedTime counts up from 0 by speed x seconds. Parameters are set on no controller: none runs here to read them.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        string m_State = "";
        int m_Hash;
        float m_StateTime;       // normalized time gathered before the last speed change
        float m_StateSince = Time.time;      // Time.time of the last speed change or Play
        float m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed
        {
            get { return m_Speed; }
            set { m_StateTime = Elapsed(); m_StateSince = Time.time; m_Speed = value; }
        }
        float Elapsed() { return m_StateTime + (Time.time - m_StateSince) * m_Speed; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                if (name != null && !name.StartsWith("Base Layer.")) { s_Names[h] = name; s_Names[StringToHash("Base Layer." + name)] = name; }
                return h;
            }
        }

        // A state is known by its short name or "Base Layer." path; both hashes lead to it.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string n;
            m_State = s_Names.TryGetValue(stateNameHash, out n) ? n : null;
            m_Hash = stateNameHash;
            m_StateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_StateSince = Time.time;
        }

        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetTrigger(string name) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_State, m_Hash = m_Hash, normalizedTime = Elapsed() };
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;  // null when the state was entered by an unknown hash
        internal int m_Hash;
        public float normalizedTime { get; internal set; }
        public bool loop { get { return false; } }
        public int shortNameHash { get { return m_Name != null ? Animator.StringToHash(m_Name) : m_Hash; } }
        public int fullPathHash { get { return m_Name != null ? Animator.StringToHash("Base Layer." + m_Name) : m_Hash; } }
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == shortNameHash || h == fullPathHash;
        }
    }
}
