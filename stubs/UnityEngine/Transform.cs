// Stand-in for Unity's UnityEngine.Transform (the engine is not here); only what src/ calls.
// World values compose the parents plainly: position = parent.position + parent.rotation * (parent.lossyScale x localPosition).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        // ---- hierarchy ----
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: the new parent is a child of this transform"); return; }
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
                // A child of a prefab placeholder becomes part of it; a prefab's child moved into the scene joins the scene.
                if (gameObject.m_IsPrefab != p.gameObject.m_IsPrefab) PlayerLoop.SetPrefabFlag(gameObject, p.gameObject.m_IsPrefab);
            }
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            PlayerLoop.RefreshActivation(gameObject);
        }
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        /// <summary>
        /// Enumerates a copy of the children, so adding or reparenting children inside the loop
        /// does not change it; Unity's enumerator reads the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true;
            return false;
        }
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                if (part == "..") found = t.m_Parent;
                else foreach (Transform c in t.m_Children) if (!c.m_Destroyed && c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public int GetSiblingIndex() { return m_Parent != null ? m_Parent.m_Children.IndexOf(this) : RootSiblings().IndexOf(gameObject); }
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, while Unity reorders it among the scene's
            // root objects.
            if (m_Parent == null) return;
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        List<GameObject> RootSiblings() { return GameObject.s_All.FindAll(g => g.m_Transform.m_Parent == null); }

        // ---- local values ----
        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        // ---- world values ----
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // Unity turns a Transform into a RectTransform when one is added; the hierarchy and local values carry over.
        internal RectTransform ReplaceWithRect()
        {
            var rt = new RectTransform();
            rt.m_Parent = m_Parent; rt.m_LocalPosition = m_LocalPosition; rt.m_LocalRotation = m_LocalRotation; rt.m_LocalScale = m_LocalScale;
            rt.m_Children.AddRange(m_Children);
            foreach (Transform c in m_Children) c.m_Parent = rt;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rt;
            GameObject go = gameObject;
            rt.m_GameObject = go;
            go.m_Components[go.m_Components.IndexOf(this)] = rt;
            go.m_Transform = rt;
            m_Destroyed = true;
            return rt;
        }
    }
}
