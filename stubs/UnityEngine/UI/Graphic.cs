// Stand-in for Unity's UnityEngine.UI.Graphic, Text, Image and RawImage (the engine is not here); only what src/ calls.
// They keep what is set on them; nothing is drawn here, so no mesh is built.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultGraphicMaterial;

        Material m_Material;

        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;

        /// <summary>The material set on the graphic, else the shared default UI material.</summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }
        public static Material defaultGraphicMaterial
        {
            get { return s_DefaultGraphicMaterial ?? (s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Asks the renderer to rebuild the mesh; there is no renderer here.</summary>
        public virtual void SetVerticesDirty() { }

        /// <summary>Sizes the rect to the graphic's content; a plain graphic has no native size.</summary>
        public virtual void SetNativeSize() { }

        /// <summary>Fades the rendered alpha (not color); nothing is rendered here, so nothing changes.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }

        // Makes the anchors a point and the rect the given size, as SetNativeSize does.
        protected void SetSize(float width, float height)
        {
            RectTransform rt = rectTransform;
            if (rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(width, height);
        }
    }

    public class Text : Graphic
    {
        string m_Text = string.Empty;

        /// <summary>Never null: setting null gives "".</summary>
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class Image : Graphic
    {
        public enum Type { Simple = 0, Filled = 3 }

        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        /// <summary>How much of a Filled image shows, from 0 to 1.</summary>
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>The sprite's size in pixels, at the default 100 pixels per unit of a canvas.</summary>
        public override void SetNativeSize()
        {
            if (sprite == null) return;
            float ratio = sprite.pixelsPerUnit > 0f ? 100f / sprite.pixelsPerUnit : 1f;
            SetSize(sprite.rect.width * ratio, sprite.rect.height * ratio);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        /// <summary>The part of the texture shown, in 0..1 texture coordinates.</summary>
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public override void SetNativeSize()
        {
            if (texture == null) return;
            SetSize(Mathf.Round(texture.width * uvRect.width), Mathf.Round(texture.height * uvRect.height));
        }
    }
}
