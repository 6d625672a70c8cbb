using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// グラデーション: tints a UI graphic from m_Top (highest vertex) to m_Bottom (lowest vertex) by
/// multiplying each vertex colour. cText finds it with GetComponents.
/// </summary>
[RequireComponent(typeof(Graphic))]
[AddComponentMenu("Scripts/Library/System/Gradient")]
public class cGradient : BaseMeshEffect
{
	[SerializeField]
	private Color32 m_Top = new Color32(255, 255, 255, 255);
	[SerializeField]
	private Color32 m_Bottom = new Color32(255, 255, 255, 255);

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive()) { return; }

		var verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);
		if (verts.Count == 0) { return; }

		float top = verts[0].position.y;
		float bottom = top;
		foreach (UIVertex v in verts)
		{
			top = Mathf.Max(top, v.position.y);
			bottom = Mathf.Min(bottom, v.position.y);
		}
		float height = top - bottom;

		for (int i = 0; i < verts.Count; i++)
		{
			UIVertex v = verts[i];
			// 1 at the top edge, 0 at the bottom edge.
			float t = (height > 0f) ? (v.position.y - bottom) / height : 1f;
			Color tint = Color.Lerp(m_Bottom, m_Top, t);
			Color color = v.color;
			v.color = color * tint;
			verts[i] = v;
		}

		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}
}
