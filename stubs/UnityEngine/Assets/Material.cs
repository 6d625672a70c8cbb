// Stand-in for Unity's UnityEngine.Material and Shader (the engine is not here); only what src/ calls.
// No shader code runs here: a material keeps the values set on it by property name, and they read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader(string name) { this.name = name; }

        // There are no shader files here: every name stands for a shader, one object per name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s) || !s)
                {
                    s = new Shader(name);
                    s_Shaders[name] = s;
                }
                return s;
            }
        }
    }

    public class Material : Object
    {
        const string MainTex = "_MainTex";

        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        // Given no shader, the material takes Unity's error shader.
        public Material(Shader shader)
        {
            this.shader = shader ?? Shader.Find("Hidden/InternalErrorShader");
            m_Colors["_Color"] = Color.white;
        }

        // A copy of source with all its values.
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
            foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
            foreach (var kv in source.m_Offsets) m_Offsets[kv.Key] = kv.Value;
            foreach (var kv in source.m_Scales) m_Scales[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture
        {
            get { Texture t; return m_Textures.TryGetValue(MainTex, out t) ? t : null; }
            set { SetTexture(MainTex, value); }
        }

        public Vector2 mainTextureOffset
        {
            get { Vector2 v; return m_Offsets.TryGetValue(MainTex, out v) ? v : Vector2.zero; }
            set { m_Offsets[MainTex] = value; }
        }

        public Vector2 mainTextureScale
        {
            get { Vector2 v; return m_Scales.TryGetValue(MainTex, out v) ? v : Vector2.one; }
            set { m_Scales[MainTex] = value; }
        }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f); }

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
    }
}
