/*
 * Draws a UI outline by copying the graphic's triangles m_Quality times, each copy shifted in a
 * different direction and tinted with effectColor. ModifyMesh reads the vertex stream,
 * ModifyVertices adds the copies, and then the mesh is rebuilt. OnValidate keeps the quality at 4
 * or above and asks the graphic to regenerate its mesh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 輪郭
/// </summary>
[RequireComponent(typeof(Graphic))]
[AddComponentMenu("Scripts/Library/System/Outline")]
public class cOutline : Outline
{
	private static readonly int QUALITY_MIN = 4;

	private Graphic m_Graphic = null;

	[SerializeField]
	private int m_Quality = 8;

	/// <summary>
	/// 輪郭情報を設定
	/// </summary>
	/// <param name="vh"></param>
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive()) { return; }

		var verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);

		ModifyVertices(verts);

		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}

	/// <summary>
	/// 輪郭の描画設定
	/// </summary>
	/// <param name="verts"></param>
	public void ModifyVertices(List<UIVertex> verts)
	{
		if (!IsActive ()
			|| (verts == null)
			|| (verts.Count == 0)) {
			return;
		}

		int start = 0;
		int end = verts.Count;
		// Directions are evenly spaced on an ellipse scaled by effectDistance: with quality 4, i=0
		// gives (0, y), then (x, 0), (0, -y) and (-x, 0). Each pass recolors and offsets the slots
		// in [start, end) and appends unchanged copies. As a result, outline vertices come first
		// and the original glyphs end up last and draw on top. For N vertices and quality 8, the
		// stream finishes with 9N vertices.
		for (int i = 0; i < m_Quality ; i++)
		{
			float x = Mathf.Sin(2 * Mathf.PI * i / m_Quality) * effectDistance.x;
			float y = Mathf.Cos(2 * Mathf.PI * i / m_Quality) * effectDistance.y;
			ApplyShadowCustom(verts, effectColor, start, verts.Count, x, y);
			start = end;
			end = verts.Count;
		}
	}

	/// <summary>
	/// 指定した座標へ輪郭を描画
	/// </summary>
	/// <param name="verts"></param>
	/// <param name="color"></param>
	/// <param name="start"></param>
	/// <param name="end"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	private void ApplyShadowCustom(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
	{
		// 基本の + 輪郭の分（vertsの数 × 2）
		int capacity = verts.Count * 2;

		if( verts.Capacity < capacity ) {
			verts.Capacity = capacity;
		}

		for (int i = start; i < end; ++i)
		{
			var vt = verts [i];
			verts.Add(vt);	// 輪郭を追加

			Vector3 v = vt.position;
			v.x += x;
			v.y += y;
			vt.position = v;	// 輪郭の座標を変更
			vt.color = color;	// 輪郭の色を変更
			verts [i] = vt;
		}
	}

	/// <summary>
	/// 描画を再度行う
	/// </summary>
	public void Reflesh()
	{
		if (m_Graphic == null)
		{
			m_Graphic = GetComponent<Graphic>();
		}

		if (m_Graphic != null)
		{
			// 再描画
			m_Graphic.SetVerticesDirty();
		}
	}

	/// <summary>
	/// Monoplyバリデータ
	/// </summary>
	public void OnValidate()
	{
		// Values below 4 are raised to 4, and the refresh that follows makes the change visible in
		// the editor.
		if (m_Quality <= QUALITY_MIN)
		{
			m_Quality = QUALITY_MIN;
		}

		Reflesh();
	}
}
