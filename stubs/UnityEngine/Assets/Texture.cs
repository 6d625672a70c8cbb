// Stand-in for Unity's UnityEngine.Texture, Texture2D, RenderTexture and Sprite (the engine is not here); only what src/ calls.
// No image is held or drawn: a texture is its size.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
    }

    public class RenderTexture : Texture
    {
        // There is no graphics card here: depth and format change nothing.
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
        }

        public bool Create() { return true; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        // The part of texture it shows, in pixels.
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // pivot (0 to 1 across rect) only places the sprite in the world, which nothing here draws.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            var s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pixelsPerUnit = 100f;
            return s;
        }
    }
}
