// Stand-in for Unity's UnityEngine.EventSystems.EventSystem and BaseRaycaster (the engine is not here); only what src/ calls.
// No input module runs here: pointer and key events reach handlers only where src/ sends them (ExecuteEvents).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        GameObject m_CurrentSelected;
        bool m_SelectionGuard;

        /// <summary>The first enabled event system; null when none is enabled.</summary>
        public static EventSystem current { get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; } }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        /// <summary>Sends OnDeselect to the old selection and OnSelect to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_SelectionGuard = false; }
        }

        /// <summary>Asks every active raycaster for its hits, front-most first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster module in BaseRaycaster.s_Raycasters.ToArray())
            {
                if (module == null || !module.IsActive()) continue;
                module.Raycast(eventData, raycastResults);
            }
            raycastResults.Sort(CompareHits);
        }

        static int CompareHits(RaycastResult a, RaycastResult b)
        {
            if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
            if (a.depth != b.depth) return b.depth.CompareTo(a.depth);
            if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
            return a.index.CompareTo(b.index);
        }
    }

    /// <summary>A source of hits for EventSystem.RaycastAll; it takes part while it is enabled.</summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        public abstract Camera eventCamera { get; }
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            s_Raycasters.Remove(this);
            base.OnDisable();
        }
    }
}
