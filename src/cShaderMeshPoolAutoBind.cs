/*
 * Puts a mesh from the object pool manager onto the ParticleSystemRenderer on this object, looked
 * up by bundle and asset name. The first Update makes one attempt. On success the finished
 * callbacks fire and the component removes itself; on failure the error callback fires and it
 * stays idle. The static Create overloads replace any binder already on a GameObject and store the
 * names on the new one, which loads on its first Update.
 */
#region Using

using System;
using UnityEngine;
using UnityEngine.Events;
using Library.Common;

#endregion

/// 
/// 【概要】
///     Shader用のMeshを
///     読み込ませるコンポーネントです。
/// 
[AddComponentMenu("Scripts/Behaviour/Common/Binder/ShaderMeshPoolAutoBind")]
[RequireComponent(typeof(ParticleSystemRenderer))]
public sealed class cShaderMeshPoolAutoBind : cMonoBehaviourEx
{
	#region Enum

	private enum eLoadType
	{
		Error = 0,
		Sprite,
		Texture,
	}

	#endregion

	#region Parameter

	[SerializeField]
	private UnityEngine.Events.UnityEvent m_OnLoadFinishedEditor;

	/// <summary>
	/// 読み込み完了後に呼ばれる処理を外部から登録するデリゲートです。
	/// </summary>
	private System.Action m_OnLoadFinished;

	/// <summary>
	/// エラー時に呼ばれる処理を外部から登録するデリゲートです。
	/// </summary>
	private System.Action m_OnLoadError;

	/// <summary>
	/// Load()を完了していることを意味するフラグです。
	/// </summary>
	private bool m_LoadEnd;

	private ParticleSystemRenderer m_Particle;

	#region Inspector

	[SerializeField]
	private string m_AssetBundleName = string.Empty;

	[SerializeField]
	private string m_AssetName = string.Empty;

	#endregion

	#endregion

	#region Get/Set

	/// <summary>
	/// Initializeが完了しているか.
	/// </summary>
	public bool IsInit
	{
		get;
		set;
	}

	/// <summary>
	/// AssetBundle名を取得・設定.
	/// </summary>
	public string AssetBundleName
	{
		get { return m_AssetBundleName; }
		set { m_AssetBundleName = value; }
	}

	/// <summary>
	/// AssetName
	/// </summary>
	public string AssetName
	{
		get { return m_AssetName; }
		set { m_AssetName = value; }
	}

	/// <summary>
	/// 読み込みが完了した時に呼ばれる処理を登録.
	/// </summary>
	public System.Action OnLoadFinished
	{
		set { m_OnLoadFinished = value; }
	}

	/// <summary>
	/// 読み込みエラー時に、呼ばれる処理を登録.
	/// </summary>
	public System.Action OnLoadError
	{
		set { m_OnLoadError = value; }
	}

	/// <summary>
	/// ParticleSystemRendererを取得.
	/// </summary>
	public ParticleSystemRenderer pParticle
	{
		get
		{
			if(m_Particle == null) {
				m_Particle = GetComponent<ParticleSystemRenderer>();
			}
			return m_Particle;
		}
	}

	#endregion

	#region Method

	/// <summary>
	/// 毎フレーム呼ばれます.
	/// </summary>
	private void Update()
	{
		// One attempt only; later frames return here, so a failed load is not retried even if the
		// pool gains the mesh.
		if(m_LoadEnd) return;

		var isLoaded = SetShaderMesh();
		if(isLoaded) {
			// 指定された読み込み完了メソッドが渡されている場合は、実行します.
			if(m_OnLoadFinishedEditor != null) {
				m_OnLoadFinishedEditor.Invoke();
			}

			// 指定された読み込み完了メソッドが渡されている場合は、実行します.
			if(m_OnLoadFinished != null) {
				m_OnLoadFinished();
			}

			// On success the binder removes itself; Destroy takes effect at the end of the frame,
			// after m_LoadEnd below is set.
			Destroy(this);
		} else {
			// 指定された読み込みエラーメソッドが渡されている場合は、実行します.
			if(m_OnLoadError != null) {
				m_OnLoadError();
			}
		}

		m_LoadEnd = true;
	}

	/// <summary>
	/// Meshを読み込む.
	/// </summary>
	/// <returns>true:読込成功.</returns>
	public bool SetShaderMesh()
	{
		if(pParticle == null) return false;

		// 取得したMeshを貼り付ける.
		pParticle.mesh = cSystem.ObjPoolMgr.GetObjectPoolData<Mesh>(m_AssetBundleName, m_AssetName);

		// A null result from the pool is still assigned, so a failed lookup clears the renderer's
		// mesh.
		return pParticle.mesh != null;
	}

	#endregion

	#region Static Method

	/// <summary>
	/// cShaderMeshPoolAutoBindを生成.
	/// </summary>
	/// <param name="info">リソース情報.</param>
	/// <returns>生成したcShaderMeshPoolAutoBind.</returns>
	public static cShaderMeshPoolAutoBind Create(Component cmp, cnxDefine.cAssetBundleInfo info)
	{
		// A null info gives null without touching the object.
		return info != null ? Create(cmp, info.AssetBundle, info.Asset) : null;
	}

	/// <summary>
	/// cShaderMeshPoolAutoBindを生成.
	/// </summary>
	/// <param name="cmp">GameObject.</param>
	/// <param name="info">リソース情報.</param>
	/// <returns>生成したcShaderMeshPoolAutoBind.</returns>
	public static cShaderMeshPoolAutoBind Create(GameObject cmp, cnxDefine.cAssetBundleInfo info)
	{
		return info != null ? Create(cmp, info.AssetBundle, info.Asset) : null;
	}

	/// <summary>
	/// cShaderMeshPoolAutoBindを生成.
	/// </summary>
	/// <param name="cmp">Component.</param>
	/// <param name="asset_bundle_name">AssetBundles名.</param>
	/// <param name="asset_name">Asset名.</param>
	/// <returns>生成したcShaderMeshPoolAutoBind.</returns>
	public static cShaderMeshPoolAutoBind Create(Component cmp, string asset_bundle_name, string asset_name)
	{
		return cmp != null ? Create(cmp.gameObject, asset_bundle_name, asset_name) : null;
	}

	/// <summary>
	/// cShaderMeshPoolAutoBindを生成.
	/// </summary>
	/// <param name="go">GameObject.</param>
	/// <param name="asset_bundle_name">AssetBundles名.</param>
	/// <param name="asset_name">Asset名.</param>
	/// <returns>生成したcShaderMeshPoolAutoBind.</returns>
	public static cShaderMeshPoolAutoBind Create(GameObject go, string asset_bundle_name, string asset_name)
	{
		// A null GameObject yields null without touching anything.
		if(go == null) return null;

		var inst = go.GetComponent<cShaderMeshPoolAutoBind>();
		// Any binder already here is destroyed at the end of the frame. Nothing on the renderer is
		// reset, so a mesh set by the old binder stays.
		if(inst != null) {
			// 登録されていたcShaderMeshPoolAutoBindを破棄.
			Destroy(inst);
		}

		// An empty bundle name only removes the old binder, and the renderer keeps whatever mesh
		// it has.
		if(string.IsNullOrEmpty(asset_bundle_name)) {
			inst = null;
		} else {
			// 読み込みリクエストをしているかの判別に使用する為追加.
			inst = go.AddComponent<cShaderMeshPoolAutoBind>();
			// paramを格納.
			inst.AssetBundleName = asset_bundle_name;
			// Names are stored right after AddComponent, before the new binder's first Update
			// reads them in SetShaderMesh.
			inst.AssetName = asset_name;
		}

		// Null for an empty bundle name, otherwise the new binder.
		return inst;
	}

	#endregion
}
