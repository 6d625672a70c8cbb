// The stand-in's copying for Object.Instantiate (Unity copies serialized data; the engine is not here): not a Unity API.
// Scripts from src/ get Unity's rule: public or [SerializeField] fields, lists/arrays and [Serializable] classes copied
// by value, references to objects inside the copied hierarchy pointing to the copies. Stand-in types copy all their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloning
    {
        static readonly object Skip = new object();
        static readonly Assembly s_Stubs = typeof(Object).Assembly;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Shell(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            Transform rt = root.m_Transform, st = src.m_Transform;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                if (parent.gameObject.m_IsPrefab) PlayerLoop.SetPrefabFlag(root, true);
            }
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
            else if (parent != null && worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
            PlayerLoop.RefreshActivation(root);
            return root;
        }

        static GameObject Shell(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            Transform st = src.m_Transform;
            Transform t = st is RectTransform ? go.m_Transform.ReplaceWithRect() : go.m_Transform;
            map[st] = t;
            pairs.Add(new KeyValuePair<Component, Component>(st, t));
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = PlayerLoop.CreateComponent(c.GetType(), go);
                go.AttachComponent(copy);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cg = Shell(child.gameObject, map, pairs);
                cg.m_Transform.m_Parent = t;
                t.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        internal static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            // A type with a copy constructor (Material) copies itself.
            System.Reflection.ConstructorInfo cc = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { type }, null);
            if (cc != null) return (Object)cc.Invoke(new object[] { original });
            Object copy;
            try { copy = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { copy = (Object)FormatterServices.GetUninitializedObject(type); }
            CopyFields(original, copy, null);
            return copy;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == s_Stubs;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!stub && !IsSerialized(f)) continue;
                    if (t == typeof(Transform) && f.Name == "m_Parent") continue;
                    object v = Copy(f.GetValue(src), map, 0, stub);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            if (f.IsPublic) return true;
            foreach (object a in f.GetCustomAttributes(false))
                if (a.GetType().Name == "SerializeField") return true;
            return false;
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth, bool stub)
        {
            if (v == null) return null;
            if (v is Object o)
            {
                Object r;
                return map != null && map.TryGetValue(o, out r) ? r : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 7 || v is Delegate) return Skip;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var a = (Array)v;
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map, depth + 1, stub); if (e == Skip) return Skip; r.SetValue(e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = Copy(e, map, depth + 1, stub); if (c == Skip) return Skip; r.Add(c); }
                return r;
            }
            // Other objects: a [Serializable] class of the project is copied by value; anything else keeps what the constructor made.
            if (stub || t.Assembly == s_Stubs || !t.IsSerializable || t.IsGenericType) return Skip;
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = FormatterServices.GetUninitializedObject(t); }
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || !IsSerialized(f)) continue;
                    object e = Copy(f.GetValue(v), map, depth + 1, false);
                    if (e != Skip) f.SetValue(copy, e);
                }
            return copy;
        }
    }
}
