/*
 * A root instance, on Start, gives each Renderer object under it a non-root copy of itself. Each
 * copy destroys its renderer's materials when it is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// マテリアルの自動破棄スクリプト
/// 配下にRendererがついてるオブジェクトが生成された時に一度だけつける
/// (更に子にも付け、更に子にも…となるので子に付くスクリプトのインスタンスは全て非ルート)
/// </summary>
[AddComponentMenu("Scripts/Unique/Main/AutoDestroy/AutoDestroyMaterials")]
public class cAutoDestroyMaterials : MonoBehaviour
{
	[System.NonSerialized]
	public bool IsRoot = true;

	protected void Start()
	{
		// The added copies have IsRoot false, so their Start skips this scan and adds no further
		// copies.
		if (IsRoot)
		{
			var renderers = GetComponentsInChildren<Renderer>();
			foreach (var node in renderers)
			{
				node.gameObject.AddComponent<cAutoDestroyMaterials>().IsRoot = false;
			}
		}
	}

	private void OnDestroy()
	{
		var ren = GetComponent<Renderer>();
		if (ren != null && ren.materials != null)
		{
			foreach (var mat in ren.materials)
			{
				if (mat == null)
				{
					continue;
				}
				DestroyImmediate(mat);
			}
		}
	}
}
