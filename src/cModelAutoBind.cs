/*
 * Loads a prefab from an asset bundle, instantiates it under this object, and tears it down again
 * when this object goes away. LoadObject first defers to the base class. On its first call it then
 * requests the bundle from the asset bundle manager with this component as receiver, or logs a
 * warning and ends loading when the bundle is not listed. The manager reports back through Notify,
 * which builds the instance, records its transform, attaches this component as an observer of it,
 * and fires the finished callbacks.
 */
#region Using

using UnityEngine;
using Library.Common;

#endregion

/// 
/// 【概要】
///     モデルを読み込ませます。
/// 
[AddComponentMenu("Scripts/Behaviour/Common/Binder/ModelAutoBind")]
public class cModelAutoBind : cAutoBind
{
	#region Parameter

	[SerializeField]
	private bool m_InterruptLoad;

	private GameObject m_ModelIns;

	/// <summary>
	/// Stays true unless an observed subject reports OnDestroy; OnDestroy below then leaves the
	/// model instance alone.
	/// </summary>
	private bool m_DestroyModel = true;

	#endregion

	#region Method

	#region Get Function

	public string AssetName
	{
		get { return m_AssetName; }
		set { m_AssetName = value; }
	}

	public bool InterruptLoad
	{
		set { m_InterruptLoad = value; }
	}

	public bool IsResetTransform
	{
		private get;
		set;
	}

	public Vector3 LoadedLocalPosition
	{
		get;
		private set;
	}

	public Vector3 LoadedLocalEulerAngle
	{
		get;
		private set;
	}

	public Vector3 LoadedLocalScale
	{
		get;
		private set;
	}

	#endregion

	/// <summary>
	/// 読み込みを開始します。
	/// </summary>
	protected override bool LoadObject()
	{
		if(base.LoadObject()) return true;

		// AssetBundleを取得していない場合.
		if(!m_RequestObject) {
			cDatabaseManager.cAssetBundleDataInfo info = cSystem.DatabaseMgr.GetAssetBundleInfo(m_AssetBundleName);
			if(info != null) {
				// The hash and CRC passed here come from the database entry for the bundle.
				cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, m_AssetBundleName, m_AssetName, info.Hash, info.CRC, false, false, -1, m_InterruptLoad);
			}
			else {
				Debug.LogWarning("指定されたAssetBundleが「manifest.bytes」に記述されていません。\n" +
								 "読み込みに失敗したAssetBundle: " + m_AssetBundleName);

				IsLoadFinished = true;
			}

			// Set on both branches, so the request or the warning happens at most once.
			m_RequestObject = true;
		}

		if(IsLoadFinished) return true;
		return false;
	}

	/// <summary>
	/// 対象のリソースが消える時に呼ばれます。
	/// </summary>
	protected override void OnDestroy()
	{
		// 参照カウントが1以下なら実体が無くなるので後片付けをします.
		if(cSystem.AssetBundleMgr.GetReferenceCount(m_AssetBundleName) == 1) {
			// モデルを構成するmaterialを走査.
			var rendereres = GetComponentsInChildren<Renderer>(true);
			// Runs only when the bundle's reference count is exactly 1. Inactive renderers are
			// included, and the main texture of each shared material is destroyed together with
			// its asset.
			foreach(var rendere in rendereres) {
				foreach(var mat in rendere.sharedMaterials) {
					if(mat == null) continue;
					if(mat.mainTexture == null) continue;

					// 使ったテクスチャを確実にクリアします.
					DestroyImmediate(mat.mainTexture, true);
				}
			}
		}

		base.OnDestroy();

		// モデルが生成されている場合は、削除します.
		if(m_ModelIns && m_DestroyModel) {
			DestroyImmediate(m_ModelIns);
		}
	}

	/// <summary>
	/// 通知を受け取った時の処理を定義してください。
	/// </summary>
	/// <param name="subject">通知を送りつけてきた者.</param>
	public override bool Notify(cMonoBehaviourEx subject)
	{
		// Unity's overloaded equality makes a destroyed binder compare equal to null, so late
		// notifications are ignored.
		if(this == null) return false;
		// manager.
		if(subject && subject.SubjectData != null) {
			// AssetBundleから情報を受け取る場合.
			if(subject is cAssetBundleManager) {
				for(int i = 0; i < subject.SubjectData.Count(); i++) {
					// 通知の種類.
					switch(subject.SubjectData[i].Command) {
						case cnxDefine.eSendType.GetAssetBundle:
							// 渡された引数.
							var arg = subject.SubjectData[i].Argument[0];
							if(arg != null) {
								var o = subject.SubjectData[i].Argument[0] as GameObject;
								if(o != null) {
									// プレハブからインスタンスを生成して格納.
									m_ModelIns = cSystem.PrefabFty.Create(o);
									if(m_ModelIns) {
										var monoex = m_ModelIns.AddComponent<cMonoBehaviourEx>();
										monoex.AttachObserver(this);
									}

									// 初期値を保存.
									LoadedLocalPosition = m_ModelIns.transform.localPosition;
									LoadedLocalEulerAngle = m_ModelIns.transform.localEulerAngles;
									LoadedLocalScale = m_ModelIns.transform.localScale;

									// Assigning transform.parent keeps the instance's world
									// position, rotation and scale; the Loaded values above hold
									// its local values from before parenting.
									if(!IsResetTransform) {
										// 読込元の情報を子オブジェクトとして自身に付与.
										m_ModelIns.transform.parent = transform;
									} else {
										m_ModelIns.SafeSetParent(transform);
									}

									// 読み込み完了をマーク.
									IsLoadFinished = true;

									// 読み込み完了時に外部から実行したいメソッドが登録されている場合は、呼び出します.
									if(m_OnLoadFinished != null) {
										// The code delegate runs before the Inspector event here.
										m_OnLoadFinished();
									}

									// 読み込み完了時に外部から実行したいメソッドが登録されている場合は、呼び出します(エディタ上から設定可能な物).
									if(m_OnLoadFinishedEditor != null) {
										m_OnLoadFinishedEditor.Invoke();
									}
								}
								else {
									Debug.LogWarning("[WARNING] ModelAutoBind => モデル情報が異なっています。(" +
													 subject.SubjectData[i].Argument[0].GetType() + 
													 ")");
								}
							}
							break;

						default:
							break;
					}
				}
			}
			else if(subject != null) {
				for(int i = 0; i < subject.SubjectData.Count(); i++) {
					switch(subject.SubjectData[i].Command) {
					// m_DestroyModel is cleared before this GameObject is destroyed, so OnDestroy
					// does not try to destroy the model instance again.
					case cnxDefine.eSendType.OnDestroy:
						m_DestroyModel = false;
						GameObject.Destroy(gameObject);
						break;
					default:
						break;
					}
				}
			}
		}

		// The base class also receives every notification, including those handled above.
		return base.Notify(subject);
	}

	#endregion
}
