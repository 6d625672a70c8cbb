// Stand-in for Unity's UnityEngine.RectTransform (the engine is not here); only what src/ calls.
// Plain layout: rect size = sizeDelta + (anchorMax - anchorMin) * parent size; localPosition = anchor point in the parent + anchoredPosition.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);

        Vector2 ParentSize { get { RectTransform p = m_Parent as RectTransform; return p != null ? p.rect.size : Vector2.zero; } }
        Vector2 AnchorPoint
        {
            get
            {
                RectTransform p = m_Parent as RectTransform;
                if (p == null) return Vector2.zero;
                Rect pr = p.rect;
                Vector2 a = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
                return pr.position + Vector2.Scale(pr.size, a);
            }
        }

        public Vector2 anchoredPosition
        {
            // The anchored position is derived from the stored localPosition, so when the parent's
            // rect changes size a child keeps its localPosition and its anchoredPosition shifts,
            // unlike Unity, which keeps anchoredPosition and moves the child.
            get { Vector3 l = localPosition; return new Vector2(l.x, l.y) - AnchorPoint; }
            set { Vector2 p = AnchorPoint + value; localPosition = new Vector3(p.x, p.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchorMin { get { return m_AnchorMin; } set { Keep(() => m_AnchorMin = value); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Keep(() => m_AnchorMax = value); } }
        public Vector2 pivot { get { return m_Pivot; } set { Keep(() => m_Pivot = value); } }
        void Keep(System.Action change) { Vector2 a = anchoredPosition; change(); anchoredPosition = a; }

        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentSize);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
        // The lower left edge of the rect relative to its anchors.
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }

        // Corners of the rect in world space: bottom-left, top-left, top-right, bottom-right.
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
    }
}
