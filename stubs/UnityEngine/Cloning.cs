// The stand-in's copying for Object.Instantiate (Unity copies serialized data; the engine is not here), and the defaults
// Unity's serializer gives a new script's serialized fields (FillDefaults): not a Unity API.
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
            foreach (var p in pairs) { CopyFields(p.Key, p.Value, map); FillDefaults(p.Value); }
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

        // Unity's serializer leaves no serialized field of a script null once it creates the script (AddComponent, a scene's
        // object, Instantiate, ScriptableObject.CreateInstance): a string is "", an array or List<T> empty, a [Serializable]
        // class or struct a new instance filled alike (to Unity's depth limit of 10); UnityEngine.Object references stay null.
        // Only nulls are filled: what field initialisers set stays.
        internal static void FillDefaults(object obj) { FillFields(obj, 0); }

        static void FillFields(object obj, int depth)
        {
            for (Type t = obj.GetType(); t != null && t != typeof(object) && t.Assembly != s_Stubs; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || !IsSerialized(f) || !IsSerializable(f.FieldType, true)) continue;
                    object v = f.GetValue(obj), filled = Fill(v, f.FieldType, depth);
                    if (filled != v || f.FieldType.IsValueType) f.SetValue(obj, filled);
                }
        }

        static object Fill(object v, Type type, int depth)
        {
            if (type == typeof(string)) return v ?? "";
            bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || list)
            {
                if (v == null) return type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type);
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = (IList)v;
                if (et == typeof(string) || IsCustom(et))
                    for (int i = 0; i < items.Count; i++) items[i] = Fill(items[i], et, depth + 1);
                return v;
            }
            if (!IsCustom(type) || depth >= 10) return v;
            if (v == null)
            {
                if (type.Assembly == s_Stubs) { try { return Activator.CreateInstance(type, true); } catch (MissingMethodException) { return null; } }
                try { v = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { v = FormatterServices.GetUninitializedObject(type); }
            }
            if (type.Assembly != s_Stubs) FillFields(v, depth + 1);
            return v;
        }

        // A type Unity serializes: primitive, enum, string, UnityEngine.Object, a [Serializable] class or struct,
        // and (as a field, not nested) a one-dimensional array or List<T> of those.
        static bool IsSerializable(Type t, bool field)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return field && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return field && IsSerializable(t.GetGenericArguments()[0], false);
            return IsCustom(t);
        }

        static bool IsCustom(Type t)
        {
            return t.IsSerializable && !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System.") && t.Assembly != typeof(object).Assembly;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            // A private field marked only [SerializeReference], which Unity serializes, is neither
            // copied nor filled here.
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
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
            // A struct is copied as one value, so a List, array or class inside a project struct
            // stays shared with the original, and references in it are not remapped to the copies;
            // Unity's serializer copies those by value as well.
            if (t.IsValueType || v is string) return v;
            // Data nested past depth 7 is not copied: the field or list holding it keeps what
            // construction gave it, where Unity's serializer goes to depth 10.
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
            // The copy has the value's own runtime type, so a subclass held in a field declared as
            // its base stays a subclass here; Unity's serializer, without [SerializeReference],
            // stores it as the declared type.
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
