// Stand-in for Unity's UnityEngine.UI.UIVertex, VertexHelper, BaseMeshEffect, Shadow and Outline (the engine is not here);
// only what src/ calls. A mesh effect edits the triangles of its Graphic's mesh in ModifyMesh; nothing is drawn
// here, so the engine never calls it, and Shadow and Outline only keep their settings.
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
        /// <summary>The engine calls it while it builds the graphic's mesh; no mesh is built here.</summary>
        public virtual void ModifyMesh(VertexHelper vh) { }
    }

    /// <summary>Draws the mesh once more behind itself, moved by effectDistance and in effectColor.</summary>
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    /// <summary>A shadow at each of the four diagonal offsets, which outlines the mesh.</summary>
    public class Outline : Shadow
    {
    }
}
