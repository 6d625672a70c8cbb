// Stand-in for Unity's UnityEngine.Object (the engine is not here); only what src/ calls.
// A destroyed object compares equal to null and reads false, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;

        internal int m_InstanceID;
        internal bool m_Destroyed;
        string m_Name = "";

        public Object() { m_InstanceID = s_NextId++; }

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }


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
        /// <summary>
        /// allowDestroyingAssets is ignored, so any object is destroyed at once; Unity refuses,
        /// with an error, to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here the root of the hierarchy is marked even when the target is a child; Unity
            // marks only root objects and logs a warning for any other.
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // Runs the destruction (OnDisable, OnDestroy, unlinking); overridden by GameObject and Component.
        internal virtual void DestroyNow() { m_Destroyed = true; }

        // ---- instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, position, rotation); }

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
        // The components of active scene objects (the callers ask for components only).
        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (T o in FindAll<T>()) return o;
            return null;
        }
        /// <summary>
        /// This stub accepts only Component types for T, unlike Unity, which finds objects of any
        /// Object type.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component { return new List<T>(FindAll<T>()).ToArray(); }

        static IEnumerable<T> FindAll<T>() where T : Component
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is T t && !c.m_Destroyed) yield return t;
            }
        }
    }
}
