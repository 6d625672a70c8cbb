// Stand-in for Unity's UnityEngine.EventSystems.ExecuteEvents (the engine is not here); only what src/ calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T)) throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
            return data as T;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<ISelectHandler> selectHandler { get { return (h, d) => h.OnSelect(d); } }
        public static EventFunction<IDeselectHandler> deselectHandler { get { return (h, d) => h.OnDeselect(d); } }

        /// <summary>
        /// Calls functor on every component of target that implements T (enabled ones only, for behaviours),
        /// when target is active. An exception in one handler is logged and the others still run.
        /// Returns whether any handler was found.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = new List<T>();
            if (target != null && target.activeInHierarchy)
            {
                foreach (Component c in target.GetComponents<Component>())
                {
                    if (!(c is T)) continue;
                    var b = c as Behaviour;
                    if (b != null && !b.isActiveAndEnabled) continue;
                    handlers.Add((T)(object)c);
                }
            }
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
    }
}
