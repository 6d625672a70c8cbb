/*
 * Puts a material from the object pool manager onto the ParticleSystemRenderer on this object,
 * looked up by bundle and asset name. The first Update makes one attempt. On success the finished
 * callbacks fire and the component removes itself; on failure the error callback fires, and the
 * component stays but does nothing more. The names must therefore be set before that first Update.
 */
#region Using

using System;
using UnityEngine;
using UnityEngine.Events;
using Library.Common;

#endregion

/// 
/// 【概要】
///     Shader用のMaterialを
///     読み込ませるコンポーネントです。
/// 
[AddComponentMenu("Scripts/Behaviour/Common/Binder/ShaderMaterialPoolAutoBind")]
[RequireComponent(typeof(ParticleSystemRenderer))]
public sealed class cShaderMaterialPoolAutoBind : cMonoBehaviourEx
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
		// m_LoadEnd limits loading to one attempt; later frames return here, so a failed load is
		// not retried.
		if(m_LoadEnd) return;

		var isLoaded = SetShaderMaterial();
		if(isLoaded) {
			// 指定された読み込み完了メソッドが渡されている場合は、実行します.
			if(m_OnLoadFinishedEditor != null) {
				m_OnLoadFinishedEditor.Invoke();
			}

			// 指定された読み込み完了メソッドが渡されている場合は、実行します.
			if(m_OnLoadFinished != null) {
				m_OnLoadFinished();
			}

			// After success the component destroys itself. Destroy takes effect at the end of the
			// frame, so m_LoadEnd below still guards any call made before then.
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
	/// Materialを読み込む.
	/// </summary>
	/// <returns>true:読込成功.</returns>
	public bool SetShaderMaterial()
	{
		if(pParticle == null) return false;

		// 取得したMaterialを貼り付ける.
		pParticle.sharedMaterial = cSystem.ObjPoolMgr.GetObjectPoolData<Material>(m_AssetBundleName, m_AssetName);

		// The pool's result is assigned even when it is null, so a failed lookup leaves the
		// renderer without a shared material.
		return pParticle.sharedMaterial != null;
	}

	#endregion
}
