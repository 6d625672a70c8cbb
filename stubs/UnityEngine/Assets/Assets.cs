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

    // No sound is held or played: a clip is a placeholder without samples, so it lasts 0 seconds.
    public sealed class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public sealed class Mesh : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
