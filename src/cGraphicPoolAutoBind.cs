/*
 * Fills the Image or RawImage on this object with a sprite or texture taken from the object pool
 * manager, looked up by bundle, asset and sprite name. Initialize records the graphic's alpha and
 * can hide an empty graphic until the load succeeds. The first Update makes exactly one Load
 * attempt. Success restores the recorded alpha and fires the finished callbacks, while failure
 * fires the error callback and can hand the same names to cGraphicAutoBind.Create. The static
 * Create overloads replace any binder already on a GameObject and initialize the new one at once.
 */
#region Using

using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Library.Common;

#endregion

/// 
/// 【概要】
///     UIのプール済みTextureやSpriteを
///     読み込ませるコンポーネントです。
/// 
[AddComponentMenu("Scripts/Behaviour/Common/Binder/GraphicPoolAutoBind")]
[RequireComponent(typeof(Graphic))]
public sealed class cGraphicPoolAutoBind : cMonoBehaviourEx
{
	#region Enum

	/// <summary>
	/// Error covers a Graphic that is neither an Image nor a RawImage, and Load then fails.
	/// </summary>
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

	private Graphic m_Graphic;

	#region Inspector

	[SerializeField]
	private string m_AssetBundleName = string.Empty;

	[SerializeField]
	private string m_AssetName = string.Empty;

	[SerializeField]
	private string m_SpriteName = string.Empty;

	[SerializeField]
	private bool m_ForceAwakeAlphaOFF = true;

	[SerializeField]
	private bool m_FailureAutoBind = true;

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
	/// Alpha captured by Initialize before any hiding; Restore writes it back after a successful
	/// load or when Create replaces this binder.
	/// </summary>
	public float FinishedAlpha
	{
		private get;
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
	/// SpriteName
	/// </summary>
	public string SpriteName
	{
		get { return m_SpriteName; }
		set { m_SpriteName = value; }
	}

	/// <summary>
	/// awake時にalpha値を0にしておくならtrue.
	/// </summary>
	public bool ForceAwakeAlphaOff
	{
		private get { return m_ForceAwakeAlphaOFF; }
		set { m_ForceAwakeAlphaOFF = value; }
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
	/// Graphicを取得.
	/// </summary>
	public Graphic pGraphic
	{
		get
		{
			if(m_Graphic == null) {
				m_Graphic = GetComponent<Graphic>();
			}
			return m_Graphic;
		}
	}

	#endregion

	#region Method

	/// <summary>
	/// APIから呼ばれます.
	/// </summary>
	private void Start()
	{
		Initialize();
	}

	/// <summary>
	/// 毎フレーム呼ばれます.
	/// </summary>
	private void Update()
	{
		// m_LoadEnd limits loading to one attempt, so a failed load is not retried even if the
		// pool gains the asset later. Start has already run Initialize by the first Update, so
		// FinishedAlpha is set.
		if(m_LoadEnd) return;

		var isLoaded = Load();
		if(isLoaded) {
			// 指定された読み込み完了メソッドが渡されている場合は、実行します.
			if(m_OnLoadFinishedEditor != null) {
				m_OnLoadFinishedEditor.Invoke();
			}

			// 指定された読み込み完了メソッドが渡されている場合は、実行します.
			if(m_OnLoadFinished != null) {
				m_OnLoadFinished();
			}
		} else {
			// 指定された読み込みエラーメソッドが渡されている場合は、実行します.
			if(m_OnLoadError != null) {
				m_OnLoadError();
			}

			// The fallback receives the same bundle, asset and sprite names.
			if(m_FailureAutoBind) {
				// 対象が無い場合は、他のAutoBindを設定しておく.
				cGraphicAutoBind.Create(this, AssetBundleName, AssetName, SpriteName);
			}
		}

		m_LoadEnd = true;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
	{
		// The guard matters because Create calls Initialize before Start does. A second run after
		// Transmission had zeroed the alpha would record 0 as FinishedAlpha, and a later Restore
		// would then keep the graphic invisible.
		if(IsInit) return;
		IsInit = true;

		FinishedAlpha = pGraphic.color.a;

		// Example: an Image with no sprite and alpha 0.8 stores 0.8, is made transparent, and
		// shows at 0.8 again once Load succeeds.
		if(m_ForceAwakeAlphaOFF) {
			Transmission();
		}
	}

	/// <summary>
	/// 読み込みを開始.
	/// </summary>
	public bool Load()
	{
		bool ret = false;

		// 対象のImageを取得.
		var loadType = GetLoadObjectType();
		// GetLoadObjectType checks Image first, so an object carrying both an Image and a RawImage
		// loads a sprite.
		switch(loadType) {
			case eLoadType.Sprite:
				ret = SetImage();
				break;
			case eLoadType.Texture:
				ret = SetRawImage();
				break;
			default:
				break;
		}

		// Only a successful load brings the alpha back; on failure, a graphic hidden by
		// Transmission stays transparent.
		if(ret) {
			Restore();
		}

		return ret;
	}

	/// <summary>
	/// alpha値を0にし、見えないようにする.
	/// </summary>
	public void Transmission()
	{
		// Only an Image without a sprite or a RawImage without a texture is made transparent. A
		// graphic that already shows something, or any other Graphic type, keeps its alpha.
		var c = pGraphic.color;

		// spriteを持っていない場合は、透明にしてください.
		if(pGraphic is Image && (pGraphic as Image).sprite == null
			|| pGraphic is RawImage && (pGraphic as RawImage).texture == null) {
			c.a = 0;
		}

		pGraphic.color = c;
	}

	/// <summary>
	/// AlphaをもとのAlpha値に戻す.
	/// </summary>
	public void Restore()
	{
		var c = pGraphic.color;
		c.a = FinishedAlpha;
		pGraphic.color = c;
	}

	/// <summary>
	/// Imageを読み込む.
	/// </summary>
	/// <returns>true:読込成功.</returns>
	public bool SetImage()
	{
		var img = GetComponent<Image>();
		if(img == null) return false;

		// 取得したSpriteを貼り付ける.
		img.sprite = cSystem.ObjPoolMgr.GetSprite(m_AssetBundleName, m_AssetName, m_SpriteName);

		// The pool's result is assigned before the check, so a null lookup leaves the Image with
		// no sprite.
		return img.sprite != null;
	}

	/// <summary>
	/// RawImageを読み込む.
	/// </summary>
	/// <returns>true:読込成功</returns>
	public bool SetRawImage()
	{
		var img = GetComponent<RawImage>();
		if(img == null) return false;

		// 取得したtextureをセット.
		img.texture = cSystem.ObjPoolMgr.GetObjectPoolData<Texture>(m_AssetBundleName, m_AssetName);

		return img.texture != null;
	}

	/// <summary>
	/// 対象のGraphicの種類を調べます.
	/// </summary>
	/// <returns>読み込みの種類.</returns>
	private eLoadType GetLoadObjectType()
	{
		// Image型か.
		var image = GetComponent<Image>();
		if(image != null) return eLoadType.Sprite;

		// RawImage型か.
		var rimg = GetComponent<RawImage>();
		if(rimg != null) return eLoadType.Texture;

		return eLoadType.Error;
	}

	#endregion

	#region Static Method

	/// <summary>
	/// cGraphicPoolAutoBindを生成.
	/// </summary>
	/// <param name="info">リソース情報.</param>
	/// <returns>生成したcGraphicPoolAutoBind.</returns>
	public static cGraphicPoolAutoBind Create(Component cmp, cnxDefine.cAssetBundleInfo info)
	{
		// A null info gives null; the sprite name is not passed, so it stays empty.
		return info != null ? Create(cmp, info.AssetBundle, info.Asset) : null;
	}

	/// <summary>
	/// cGraphicPoolAutoBindを生成.
	/// </summary>
	/// <param name="cmp">GameObject.</param>
	/// <param name="info">リソース情報.</param>
	/// <returns>生成したcGraphicPoolAutoBind.</returns>
	public static cGraphicPoolAutoBind Create(GameObject cmp, cnxDefine.cAssetBundleInfo info)
	{
		return info != null ? Create(cmp, info.AssetBundle, info.Asset) : null;
	}

	/// <summary>
	/// cGraphicPoolAutoBindを生成.
	/// </summary>
	/// <param name="cmp">Component.</param>
	/// <param name="asset_bundle_name">AssetBundles名.</param>
	/// <param name="asset_name">Asset名.</param>
	/// <param name="sprite_name">Sprite名.</param>
	/// <returns>生成したcGraphicPoolAutoBind.</returns>
	public static cGraphicPoolAutoBind Create(Component cmp, string asset_bundle_name, string asset_name, string sprite_name = null)
	{
		return cmp != null ? Create(cmp.gameObject, asset_bundle_name, asset_name, sprite_name) : null;
	}

	/// <summary>
	/// cGraphicPoolAutoBindを生成.
	/// </summary>
	/// <param name="go">GameObject.</param>
	/// <param name="asset_bundle_name">AssetBundles名.</param>
	/// <param name="asset_name">Asset名.</param>
	/// <param name="sprite_name">Sprite名.</param>
	/// <returns>生成したcGraphicPoolAutoBind.</returns>
	public static cGraphicPoolAutoBind Create(GameObject go, string asset_bundle_name, string asset_name, string sprite_name = null)
	{
		if(go == null) return null;

		var inst = go.GetComponent<cGraphicPoolAutoBind>();
		// An existing binder first has its recorded alpha restored and is then destroyed. Destroy
		// takes effect at the end of the frame, so both components briefly sit on the object.
		if(inst != null) {
			// ReLoadを可能にする為、もとのサイズに戻す.
			if(inst.IsInit) inst.Restore();
			// 登録されていたcGraphicPoolAutoBindを破棄.
			Destroy(inst);
		}

		// An empty bundle name only clears. The old binder, if any, re-hides a graphic that has no
		// sprite or texture, and no new binder is added.
		if(string.IsNullOrEmpty(asset_bundle_name)) {
			if(inst != null) {
				inst.Transmission();
			}
			inst = null;

			return null;
		}

		// 読み込みリクエストをしているかの判別に使用する為追加.
		inst = go.AddComponent<cGraphicPoolAutoBind>();
		// paramを格納.
		inst.AssetBundleName = asset_bundle_name;
		inst.AssetName = asset_name;

		// An empty sprite name leaves the field at string.Empty.
		if(!string.IsNullOrEmpty(sprite_name)) {
			inst.SpriteName = sprite_name;
		}

		// 初期化.
		inst.Initialize();

		// The new instance is already initialized, so its own Start returns early and its first
		// Update performs the load.
		return inst;
	}

	#endregion
}
