// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour (the engine is not here); only what src/ calls.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        // Set while the runtime constructs a component, so that gameObject is known in field initialisers and constructors.
        [ThreadStatic] internal static GameObject s_Constructing;

        internal GameObject m_GameObject;

        public Component() { m_GameObject = s_Constructing; }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.m_Transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }

        internal override void DestroyNow() { PlayerLoop.DestroyComponent(this); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;     // Awake has run
        internal bool m_Live;       // OnEnable has run and OnDisable not since

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && !m_Destroyed) PlayerLoop.UpdateLive(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_Live; } }
    }
}
