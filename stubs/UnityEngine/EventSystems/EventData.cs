// Stand-in for Unity's UnityEngine.EventSystems event data (BaseEventData, PointerEventData, AxisEventData) and
// RaycastResult (the engine is not here); only what src/ calls.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>Screen position of the pointer, in pixels.</summary>
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        /// <summary>The object that receives the drag events of this pointer.</summary>
        public GameObject pointerDrag { get; set; }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    /// <summary>One hit of a raycaster.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
    }
}
