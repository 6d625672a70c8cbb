// Stand-in for Unity's UnityEngine.Camera, Renderer, MeshRenderer, SpriteRenderer, ParticleSystem, ParticleSystemRenderer
// and TextMesh (the engine is not here; nothing is drawn); only what src/ calls.
// A camera still projects plainly (perspective or orthographic) over Screen.width x Screen.height.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        // Nothing renders here, so the camera that would be drawing is the main one.
        public static Camera current { get { return main; } }

        // Half the view's height at distance z in front of the camera.
        float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 p = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeight(p.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(0.5f + p.x / (2f * h * aspect), 0.5f + p.y / (2f * h), p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        bool m_Instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
            set { if (m_Shared.Length == 0) m_Shared = new Material[1]; m_Shared[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Shared.Clone(); } set { m_Shared = (Material[])(value ?? new Material[0]).Clone(); m_Instanced = false; } }

        // As in Unity, reading material(s) gives this renderer its own copies of the shared materials.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Shared.Clone(); }
            set { sharedMaterials = value; m_Instanced = true; }
        }
        void Instance()
        {
            if (m_Instanced) return;
            if (m_Shared.Length == 0) m_Shared = new[] { new Material(Shader.Find("Standard")) };
            for (int i = 0; i < m_Shared.Length; i++)
                if (m_Shared[i] != null) m_Shared[i] = new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" };
            m_Instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
    }

    // Particles are not simulated; a system plays from the start (as playOnAwake) until Stop, which stops its children too.
    public sealed class ParticleSystem : Component
    {
        bool m_Playing = true;
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = false; }
        // Alive while it or a child plays.
        public bool IsAlive()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p.m_Playing) return true;
            return false;
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
    }
}
