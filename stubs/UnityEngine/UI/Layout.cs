// Stand-in for Unity's UnityEngine.UI layout components: LayoutElement, LayoutGroup, HorizontalLayoutGroup,
// VerticalLayoutGroup, GridLayoutGroup and ContentSizeFitter (the engine is not here); only what src/ calls.
// They keep their settings, and a row or column reports its preferred size; the engine's layout pass that moves
// and sizes the children is not here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        // -1 means "not set".
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();

        // The size of a child along an axis: its LayoutElement's preferred (or else min) size when set,
        // a nested group's preferred size, else the size of its rect.
        internal static float ChildSize(RectTransform child, int axis)
        {
            var le = child.GetComponent<LayoutElement>();
            if (le != null && le.enabled)
            {
                float preferred = axis == 0 ? le.preferredWidth : le.preferredHeight;
                float min = axis == 0 ? le.minWidth : le.minHeight;
                if (preferred >= 0f || min >= 0f) return Mathf.Max(preferred, min);
            }
            var group = child.GetComponent<HorizontalOrVerticalLayoutGroup>();
            if (group != null && group.enabled) return group.Preferred(axis);
            return child.rect.size[axis];
        }
    }

    /// <summary>Lays its active children out in a row (axis 0) or a column (axis 1), without spacing.</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        internal abstract int LayoutAxis { get; }

        public float preferredWidth { get { return Preferred(0); } }
        public float preferredHeight { get { return Preferred(1); } }

        // Along the layout axis the children's sizes add up; across it the largest counts. Padding comes on top.
        internal float Preferred(int axis)
        {
            float size = 0f;
            foreach (Transform t in transform)
            {
                var child = t as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy) continue;
                float s = ChildSize(child, axis);
                size = axis == LayoutAxis ? size + s : Mathf.Max(size, s);
            }
            return size + (axis == 0 ? padding.horizontal : padding.vertical);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override int LayoutAxis { get { return 0; } }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override int LayoutAxis { get { return 1; } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained = 0 }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }
}
