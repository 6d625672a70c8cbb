// The stand-in's own frame runner (Unity's engine loop is not here): not a Unity API.
// PlayerLoop.RunFrame(deltaTime) runs one frame: pending Start calls, FixedUpdate (at Time.fixedDeltaTime steps),
// Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, deferred Destroy and scene loads.
// PlayerLoop.Quit() sends OnApplicationQuit and saves PlayerPrefs. The start (examples/Start) calls these.
// The rest of this file is the stand-in's runtime: component life cycle, messages by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // Awoken, not destroyed MonoBehaviours in creation order.
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> s_TimedDestroys = new List<KeyValuePair<float, Object>>();
        internal static bool s_InFrame;
        // Set by Application.Quit; the start stops running frames when it is true.
        public static bool quitRequested { get; internal set; }
        static float s_FixedAccumulator;

        public static void RunFrame(float deltaTime)
        {
            s_InFrame = true;
            try
            {
                Time.BeginFrame(deltaTime);
                RunStarts();
                s_FixedAccumulator += Time.deltaTime;
                // Every whole fixed step owed is run with no cap, whereas Unity limits the
                // catch-up per frame through Time.maximumDeltaTime; here a deltaTime of 1 with a
                // fixedDeltaTime of 0.02 runs FixedUpdate 50 times in one frame.
                while (Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    CallAll("FixedUpdate");
                }
                CallAll("Update");
                Invokes.Run();
                Coroutines.Run(false);
                CallAll("LateUpdate");
                Coroutines.Run(true);
                RunDestroys();
            }
            finally { s_InFrame = false; }
            SceneManagement.SceneManager.RunPendingLoad();
        }

        // What the player does when it closes: OnApplicationQuit on every behaviour, PlayerPrefs written.
        public static void Quit()
        {
            // Only OnApplicationQuit is sent here, whereas when Unity's player closes it also
            // unloads the scene, so OnDisable and OnDestroy follow there but not in this stub.
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) Messages.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // Unloads everything, DontDestroyOnLoad objects too, as a fresh player start would have it (for tests).
        public static void Reset()
        {
            DestroyRoots(false);
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            quitRequested = false;
            Input.s_Location = new LocationService();
            Input.s_MousePosition = Vector3.zero;
            Input.s_TapFrame = -1;
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_Live || mb.m_Destroyed) continue;
                    mb.m_Started = true; any = true;
                    object r = Messages.Call(mb, "Start");
                    if (r is IEnumerator e && mb.m_Live) mb.StartCoroutine(e);
                }
                if (!any) return;
            }
        }

        /// <summary>
        /// Behaviours get each message in the order they were awoken, so Unity's script execution
        /// order settings and [DefaultExecutionOrder] have no effect in this stub.
        /// </summary>
        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_Live && !mb.m_Destroyed) Messages.Call(mb, message);
        }

        // ---- life cycle ----
        internal static Component CreateComponent(Type type, GameObject go)
        {
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("AddComponent: '" + type + "' is not a component type that can be added");
            GameObject prev = Component.s_Constructing;
            Component.s_Constructing = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { Component.s_Constructing = prev; }
            Cloning.FillDefaults(c);
            return c;
        }

        // [RequireComponent] types are added first.
        internal static void AddRequiredComponents(GameObject go, Type type)
        {
            // Only the first two types of each [RequireComponent] are read, whereas Unity's
            // attribute can name up to three required types.
            foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { a.m_Type0, a.m_Type1 })
                    if (t != null && go.GetComponent(t) == null && !t.IsAbstract) go.AddComponent(t);
        }

        internal static void Awaken(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.m_Awoken || b.m_Destroyed) return;
            b.m_Awoken = true;
            var mb = b as MonoBehaviour;
            if (mb != null)
            {
                s_Behaviours.Add(mb);
                Messages.Call(mb, "Awake");
            }
            UpdateLive(b);
        }

        // OnEnable when the behaviour becomes awake, enabled and active in the hierarchy; OnDisable when it stops being so.
        internal static void UpdateLive(Behaviour b)
        {
            bool live = b.m_Awoken && !b.m_Destroyed && b.m_Enabled && b.gameObject != null && b.gameObject.activeInHierarchy;
            if (live == b.m_Live) return;
            b.m_Live = live;
            if (b is MonoBehaviour mb) Messages.Call(mb, live ? "OnEnable" : "OnDisable");
        }

        internal static void RefreshActivation(GameObject go)
        {
            if (go.m_Destroyed || go.m_IsPrefab) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is Behaviour b)) continue;
                if (active && !b.m_Awoken) Awaken(b);
                else UpdateLive(b);
                if (!active && b is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) RefreshActivation(child.gameObject);
        }

        internal static void SetPrefabFlag(GameObject go, bool prefab)
        {
            go.m_IsPrefab = prefab;
            if (prefab) GameObject.s_All.Remove(go);
            else if (!GameObject.s_All.Contains(go)) GameObject.s_All.Add(go);
            foreach (Transform c in go.m_Transform.m_Children) SetPrefabFlag(c.gameObject, prefab);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) s_TimedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        static void RunDestroys()
        {
            foreach (var kv in s_TimedDestroys.ToArray())
                if (kv.Key <= Time.time) { s_TimedDestroys.Remove(kv); s_DestroyQueue.Add(kv.Value); }
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch) if (!o.m_Destroyed) o.DestroyNow();
            }
        }

        // Destroys the scene's root objects (and so all objects), but those kept by DontDestroyOnLoad when keepPersistent.
        internal static void DestroyRoots(bool keepPersistent)
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null && !(keepPersistent && go.m_DontDestroyOnLoad)) Object.DestroyImmediate(go);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            var all = new List<GameObject>();
            Collect(go, all);
            // OnDisable on the whole hierarchy first, then OnDestroy, as Unity does.
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is Behaviour b && !c.m_Destroyed) Disable(b);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnDestroy");
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components) ForgetComponent(c);
                g.m_Destroyed = true;
                GameObject.s_All.Remove(g);
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform c in go.m_Transform.m_Children.ToArray()) Collect(c.gameObject, all);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (c is Behaviour b)
            {
                Disable(b);
                if (b is MonoBehaviour mb && mb.m_Awoken) Messages.Call(mb, "OnDestroy");
            }
            c.m_GameObject?.m_Components.Remove(c);
            ForgetComponent(c);
        }

        // OnDisable for a live behaviour that is being destroyed.
        static void Disable(Behaviour b)
        {
            if (!b.m_Live) return;
            b.m_Live = false;
            if (b is MonoBehaviour m) Messages.Call(m, "OnDisable");
        }

        static void ForgetComponent(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Remove(mb);
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb);
            }
        }
    }

    // Finds message methods by name on the class and its bases (any visibility, as Unity does) and calls them,
    // logging an exception thrown inside so that the frame goes on.
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> map;
            if (!s_Cache.TryGetValue(type, out map)) s_Cache[type] = map = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (map.TryGetValue(name, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition && (m == null || mi.GetParameters().Length < m.GetParameters().Length)) m = mi;
            map[name] = m;
            return m;
        }

        internal static object Call(Object mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) return m.Invoke(mb, null);
                Type pt = ps[0].ParameterType;
                if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                return m.Invoke(mb, new[] { arg });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
            catch (ArgumentException e) { Debug.LogException(e, mb); }
            return null;
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static bool s_InEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.m_Destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); ResumeWaiters(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                if (y is Coroutine other && other.m_Done) continue;
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount + (s_InEndOfFrame && y is WaitForEndOfFrame ? 1 : 0);
                if (y is WaitForSeconds ws) co.m_WaitTime = Time.time + ws.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= co.m_WaitFrame;
            if (endOfFrame) return false;
            if (w is Coroutine c) return c.m_Done;
            if (Time.frameCount <= co.m_WaitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_WaitTime;
            return true;
        }

        internal static void Run(bool endOfFrame)
        {
            s_InEndOfFrame = endOfFrame;
            try
            {
                foreach (Coroutine co in s_Running.ToArray())
                {
                    if (co.m_Done) continue;
                    if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
                    if (Ready(co, endOfFrame)) Step(co);
                }
            }
            finally { s_InEndOfFrame = false; }
        }

        static void Finish(Coroutine co) { co.m_Done = true; s_Running.Remove(co); }

        // A routine that waits on a finished coroutine goes on in the same frame, as in Unity.
        static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (!c.m_Done && c.m_Wait == finished && !c.m_Owner.m_Destroyed) Step(c);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (c.m_Owner == (object)owner && (co != null ? c == co : routine != null && c.m_Routine == routine))
                    Finish(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray()) if (c.m_Owner == (object)owner) Finish(c);
        }
    }

    internal static class Invokes
    {
        sealed class Entry { public MonoBehaviour Owner; public string Name; public float Due; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour mb, string name, float time)
        {
            if (Messages.Find(mb.GetType(), name) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            s_Entries.Add(new Entry { Owner = mb, Name = name, Due = Time.time + time });
        }

        internal static void Cancel(MonoBehaviour mb) { s_Entries.RemoveAll(e => e.Owner == (object)mb); }

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (!s_Entries.Contains(e) || e.Due > Time.time) continue;
                s_Entries.Remove(e);
                if (!e.Owner.m_Destroyed) Messages.Call(e.Owner, e.Name);
            }
        }
    }
}
