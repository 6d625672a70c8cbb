// Stand-in for Unity's UnityEngine.GameObject (the engine is not here); only what src/ calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every scene object, in creation order (prefab placeholders from Resources/AssetBundle are not here).
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool m_IsPrefab;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            m_IsPrefab = prefab;
            if (!prefab) s_All.Add(this);
            m_Transform = new Transform();
            AttachComponent(m_Transform);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any string is stored here, and null becomes "Untagged"; Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is kept in this stub; Unity accepts only layers 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// An undefined tag simply gives false in this stub, whereas Unity also logs an error that
        /// the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_Tag == tag; }

        // ---- activation ----
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_IsPrefab || !m_ActiveSelf) return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public void SetActive(bool value)
        {
            // A destroyed object is silently ignored here; Unity throws MissingReferenceException
            // when SetActive is called on a destroyed GameObject.
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            PlayerLoop.RefreshActivation(this);
        }

        [Obsolete("Use SetActive")]
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform c in m_Transform.m_Children.ToArray()) c.gameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        // ---- components ----
        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform rt) return rt;
                return m_Transform.ReplaceWithRect();
            }
            PlayerLoop.AddRequiredComponents(this, componentType);
            Component c = PlayerLoop.CreateComponent(componentType, this);
            AttachComponent(c);
            if (activeInHierarchy) PlayerLoop.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            Component[] all = GetComponentsInChildren(typeof(T), false);
            return all.Length > 0 ? (T)(object)all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                CollectInChildren(child.gameObject, type, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        static T[] Cast<T>(Component[] comps)
        {
            var r = new T[comps.Length];
            for (int i = 0; i < comps.Length; i++) r[i] = (T)(object)comps[i];
            return r;
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Messages.Call(mb, methodName, value);
        }

        // ---- find ----
        // By name, or by path "a/b" (from any object named "a"; "/a/b" from a root only); active objects only.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name[0] == '/';
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in s_All.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy || go.name != first) continue;
                if (rootOnly && go.m_Transform.m_Parent != null) continue;
                if (slash < 0) return go;
                Transform t = go.m_Transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// An undefined tag gives an empty array in this stub; Unity throws a UnityException for a
        /// tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in s_All.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }

        internal override void DestroyNow() { PlayerLoop.DestroyGameObject(this); }
    }
}
