// Stand-in for Unity's UnityEngine.Object (the engine is not here); only what src/ calls.
// A destroyed object compares equal to null and reads false, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        // Objects that are not GameObjects/Components (assets, ScriptableObjects) for FindObjectsOfType.
        internal static readonly List<WeakReference> s_Assets = new List<WeakReference>();

        internal int m_InstanceID;
        internal bool m_Destroyed;
        string m_Name = "";

        public Object()
        {
            m_InstanceID = s_NextId++;
            if (!(this is GameObject) && !(this is Component)) s_Assets.Add(new WeakReference(this));
        }

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }


        public int GetInstanceID() { return m_InstanceID; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !this); }
        public override int GetHashCode() { return m_InstanceID; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // Runs the destruction (OnDisable, OnDestroy, unlinking); overridden by GameObject and Component.
        internal virtual void DestroyNow() { m_Destroyed = true; }

        // ---- instantiate ----
        public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, false, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, false, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, false, position, rotation); }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = Cloning.CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = Cloning.CloneHierarchy(srcGo, map, parent, worldStays, position, rotation);
            return original is GameObject ? (Object)root : map[original];
        }

        // ---- find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindAll(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(FindAll(type)).ToArray(); }

        static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (GameObject go in GameObject.s_All.ToArray())
                {
                    if (go.m_Destroyed || !go.activeInHierarchy) continue;
                    if (type.IsInstanceOfType(go)) yield return go;
                    foreach (Component c in go.m_Components.ToArray())
                        if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
                }
            }
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) yield break;
            s_Assets.RemoveAll(w => !w.IsAlive);
            foreach (WeakReference w in s_Assets.ToArray())
                if (w.Target is Object o && !o.m_Destroyed && type.IsInstanceOfType(o)) yield return o;
        }
    }
}
