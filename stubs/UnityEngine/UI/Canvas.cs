// Stand-in for Unity's Canvas, CanvasGroup and ICanvasRaycastFilter (namespace UnityEngine) and
// UnityEngine.UI.CanvasScaler (the engine is not here); only what src/ calls. Nothing is drawn here.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;

        /// <summary>Opacity multiplied into every graphic below this object.</summary>
        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
    }

    /// <summary>Lets a component decide whether a point on its graphic can be hit.</summary>
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        /// <summary>The screen size the canvas layout was made for.</summary>
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }
}
