// Stand-in for Unity's UnityEngine.UI.UIVertex, VertexHelper, BaseMeshEffect, Shadow and Outline (the engine is not here);
// only what src/ calls. A mesh effect edits the triangles of its Graphic's mesh in ModifyMesh.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    /// <summary>A mesh being built: vertices and the triangles that index them.</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        /// <summary>Every triangle's three vertices in turn.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices) stream.Add(m_Vertices[i]);
        }

        /// <summary>Adds the vertices, each three of them one triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = m_Vertices.Count;
            m_Vertices.AddRange(verts);
            for (int i = 0; i + 2 < verts.Count; i += 3)
            {
                m_Indices.Add(start + i);
                m_Indices.Add(start + i + 1);
                m_Indices.Add(start + i + 2);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Draws the mesh once more behind itself, moved by effectDistance and in effectColor.</summary>
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

        // Appends a copy of verts[start..end) and turns the originals into the shadow, so the copy draws on top.
        // The shadow's alpha is scaled by the vertex's own.
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex vt = verts[i];
                verts.Add(vt);
                vt.position = new Vector3(vt.position.x + x, vt.position.y + y, vt.position.z);
                Color32 c = color;
                c.a = (byte)(c.a * vt.color.a / 255);
                vt.color = c;
                verts[i] = vt;
            }
        }
    }

    /// <summary>A shadow at each of the four diagonal offsets, which outlines the mesh.</summary>
    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            int n = verts.Count;
            Vector2 d = effectDistance;
            ApplyShadow(verts, effectColor, 0, n, d.x, d.y);
            ApplyShadow(verts, effectColor, n, 2 * n, d.x, -d.y);
            ApplyShadow(verts, effectColor, 2 * n, 3 * n, -d.x, d.y);
            ApplyShadow(verts, effectColor, 3 * n, 4 * n, -d.x, -d.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
