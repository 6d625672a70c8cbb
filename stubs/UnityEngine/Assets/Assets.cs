// Stand-in for Unity's asset classes UnityEngine.TextAsset, Font, AudioClip, Mesh and RuntimeAnimatorController
// (the engine is not here); only what src/ and the other stand-ins call.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_Text); } }

        public override string ToString() { return text; }
    }

    public class Font : Object
    {
    }

    // No sound is held or played: a clip is its sample count and rate.
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        int m_Samples;
        int m_Frequency;

        // In seconds.
        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    public sealed class Mesh : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
