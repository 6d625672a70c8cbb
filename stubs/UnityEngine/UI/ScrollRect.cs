// Stand-in for Unity's UnityEngine.UI.ScrollRect (the engine is not here); only what src/ calls.
// Positions are worked out from the RectTransforms of the view (this object) and the content,
// as in Unity: a drag moves the content, then it glides on with its velocity and, unless Unrestricted, is kept
// within the view.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

        /// <summary>
        /// Unity exposes these as settable decelerationRate and elasticity with these defaults, and
        /// an inertia switch; here they are fixed and a drag always glides on.
        /// </summary>
        const float DecelerationRate = 0.135f;  // velocity kept per second after a drag
        const float Elasticity = 0.1f;          // seconds an elastic content takes to come back

        Vector2 m_Velocity;
        bool m_Dragging;
        Vector2 m_PointerStart, m_ContentStart, m_PrevPosition;
        Scrollbar m_VerticalScrollbar;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        /// <summary>Shows the vertical position, and moving it scrolls the content.</summary>
        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        /// <summary>0 shows the content's left (bottom) end, 1 its right (top) end.</summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }
        void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        /// <summary>
        /// Unity uses the viewport when one is set; here the view is always this object.
        /// </summary>
        RectTransform viewRect { get { return (RectTransform)transform; } }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            m_PointerStart = eventData.position;
            m_ContentStart = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            // The pointer's screen movement is added unchanged; Unity first maps the pointer into
            // the view's local space, so the two differ under a scaled or rotated canvas.
            Vector2 position = m_ContentStart + (eventData.position - m_PointerStart);
            // An Elastic content follows the pointer fully past its bounds here; Unity's drag
            // damps the overshoot with a rubber-band curve.
            if (movementType == MovementType.Clamped) position += Offset(position - content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            verticalScrollbar = m_VerticalScrollbar;   // listens again on a copy made by Instantiate
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (dt <= 0f) return;
            Vector2 offset = Offset(Vector2.zero);
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (movementType == MovementType.Elastic && offset[axis] != 0f)
                    {
                        // At 60 frames a second dt / 0.1 is about 0.17, so a 30-unit gap shrinks 5
                        // units a frame; Unity eases back with Mathf.SmoothDamp and keeps its
                        // speed in velocity.
                        position[axis] += offset[axis] * Mathf.Min(1f, dt / Elasticity);
                        m_Velocity[axis] = 0f;
                    }
                    else
                    {
                        m_Velocity[axis] *= Mathf.Pow(DecelerationRate, dt);
                        if (Mathf.Abs(m_Velocity[axis]) < 1f) m_Velocity[axis] = 0f;
                        position[axis] += m_Velocity[axis] * dt;
                    }
                }
                if (movementType == MovementType.Clamped) position += Offset(position - content.anchoredPosition);
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging)
            {
                Vector2 newVelocity = (content.anchoredPosition - m_PrevPosition) / dt;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, dt * 10f);
            }
            m_PrevPosition = content.anchoredPosition;
            // Unity's ScrollRect also sizes the scrollbar handle to the visible share of the
            // content; here only its value follows.
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.Set(verticalNormalizedPosition, false);
        }

        void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = content.anchoredPosition;
            if (!horizontal) position.x = current.x;
            if (!vertical) position.y = current.y;
            if (position != current) content.anchoredPosition = position;
        }

        // The view's rect and the content's, in the view's space. A content smaller than the view counts as the
        // view's size, grown around the content's pivot.
        void GetBounds(out Vector2 viewMin, out Vector2 viewSize, out Vector2 contentMin, out Vector2 contentSize)
        {
            RectTransform view = viewRect;
            Rect v = view.rect;
            viewMin = v.min;
            viewSize = v.size;
            contentMin = Vector2.zero;
            contentSize = Vector2.zero;
            if (content == null) return;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Vector3 a = view.InverseTransformPoint(corners[0]), b = view.InverseTransformPoint(corners[2]);
            contentMin = Vector2.Min(a, b);
            contentSize = Vector2.Max(a, b) - contentMin;
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = viewSize[axis] - contentSize[axis];
                if (excess <= 0f) continue;
                contentMin[axis] -= excess * content.pivot[axis];
                contentSize[axis] = viewSize[axis];
            }
        }

        // How far the content, moved by delta, must move back to stay within the view.
        Vector2 Offset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted) return offset;
            Vector2 viewMin, viewSize, contentMin, contentSize;
            GetBounds(out viewMin, out viewSize, out contentMin, out contentSize);
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical) continue;
                float min = contentMin[axis] + delta[axis], max = min + contentSize[axis];
                float minOffset = viewMin[axis] - min, maxOffset = viewMin[axis] + viewSize[axis] - max;
                if (minOffset < -0.001f) offset[axis] = minOffset;
                else if (maxOffset > 0.001f) offset[axis] = maxOffset;
            }
            return offset;
        }

        float GetNormalizedPosition(int axis)
        {
            Vector2 viewMin, viewSize, contentMin, contentSize;
            GetBounds(out viewMin, out viewSize, out contentMin, out contentSize);
            float hidden = contentSize[axis] - viewSize[axis];
            if (hidden <= 0f || Mathf.Approximately(hidden, 0f)) return viewMin[axis] > contentMin[axis] ? 1f : 0f;
            return (viewMin[axis] - contentMin[axis]) / hidden;
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (content == null) return;
            Vector2 viewMin, viewSize, contentMin, contentSize;
            GetBounds(out viewMin, out viewSize, out contentMin, out contentSize);
            float hidden = contentSize[axis] - viewSize[axis];
            float newMin = viewMin[axis] - value * hidden;
            Vector3 local = content.localPosition;
            float newLocal = local[axis] + newMin - contentMin[axis];
            if (Mathf.Abs(local[axis] - newLocal) <= 0.01f) return;
            local[axis] = newLocal;
            content.localPosition = local;
            m_Velocity[axis] = 0f;
        }
    }
}
