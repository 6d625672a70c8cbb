/*
 * Shows one home item image and places it from a downloaded descriptor. At start it fetches a JSON
 * descriptor with texture, action and position fields, then the texture it names. It shows the
 * texture in _rmgBanner, moves it by the position value and parses the action into _actValue and
 * _actParam for OnBannerImage_Click. UpdateItem stores the ID and clones the suggestion image, and
 * SetSuggestEnable needs the m_EnableSuggest that UpdateItem sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Library.Common;
using LitJson;

[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Behaviour/Object/ItemController/HomeItem TexLoad")]
public class cHomeItem_TexLoad : cMonoBehaviourEx {

	#region const & inner class

	/// <summary>
	/// 表示するイベント種別
	/// </summary>
	public enum eClickType {
		Reward = 0,		//　リワード
		Setting,		// 設定
	}

	public class HomeBannerDesc
	{
		//% 画像ファイルの場所
		public string	texture;

		//% 呼び出す機能
		public string	action;		

		//% 描画位置
		public string	position;		
	}

	private enum ACTION
	{
		None = 0,		// アクション無効
		ToScene	= 1,	// シーン遷移
	}

    /// <summary>
    /// The names come in value order, so Array.IndexOf on a tag gives its ACTION value, and an
    /// unknown tag gives -1.
    /// </summary>
    private static readonly string[] NMTBL_ACTION = Enum.GetNames(typeof(ACTION));

	#endregion

	#region property

	/// <summary>指定されているユニーク番号
	/// </summary>
	public int UniqueID { get; private set; }

	#endregion

	#region field member

	//!< 示唆
	[Header("示唆")]
	[SerializeField]
	private	Image		m_SuggestBase	= null;		//  ベースイメージ
	[SerializeField]
	private RectTransform	m_SuggestCopyTarget = null;		// 複製先
	
	//!< バナー
	[Header("バナー")]
	private Image		m_EnableSuggest	= null;		// 示唆ON時のイメージ
	[SerializeField]
	private RawImage	_rmgBanner	= null;
	private Texture2D	_texBnr;

	private int			_actValue;
	private string		_actParam;
	#endregion
	#region method

	/// <summary>
	/// 初期化
	/// </summary>
	private IEnumerator	Start()
	{
		//　ダウンロードファイル定義
		string	url_resource = CVal.URL_RESOURCE;
		// A non-empty URL_BASE_URL replaces URL_RESOURCE as the download root.
		if( CVal.URL_BASE_URL.Length>0 ) {
			url_resource = CVal.URL_BASE_URL;
		}
		//　コンテンツのDL
		WWW		wwwJsn
			= new WWW(url_resource + "homeItem/hmitmdsc.jsn?t=" + DateTime.Now.ToString("yyyyMMddHHmmss") );
		// The timestamp query makes each request URL differ from one taken a second or more
		// earlier.
		yield return wwwJsn;
		var jsn = wwwJsn.text;
		if( string.IsNullOrEmpty(jsn) ) {
			yield break;
		}
		// LitJson fills texture, action and position by field name.
		var dsc = JsonMapper.ToObject<HomeBannerDesc>(jsn);
		//　IMGの描画位置を記憶
		var pos = dsc.position;
		// A descriptor without a texture stops before any image request.
		if( string.IsNullOrEmpty(dsc.texture) ) {
			yield break;
		}
		var wwwTex = new WWW(url_resource + dsc.texture);
		yield return wwwTex;
		// The image is applied only when the download reports no error; otherwise the prefab state
		// stays.
		if (string.IsNullOrEmpty(wwwTex.error)) {
			_rmgBanner.texture = wwwTex.texture;
			_rmgBanner.SetNativeSize();
			_rmgBanner.raycastTarget = true;
			_rmgBanner.color = Color.white;
			//　画像表示位置の変更
			switch( pos ) {
			case "Left":
				// All positions share y -306; other position values keep the prefab's local
				// position.
				_rmgBanner.transform.SetLocalPosition( new Vector3( -207,-306,0) );
				break;
			case "Center":
				_rmgBanner.transform.SetLocalPosition( new Vector3( 0,-306,0) );
				break;
			case "Righit":
				_rmgBanner.transform.SetLocalPosition( new Vector3( 207,-306,0) );
				break;
			}
			//　アクション設定
			Match		m;
			// "ToScene = IC_Shop" splits into the tag "ToScene" and the content "IC_Shop"; without
			// a match _actValue stays 0 (None).
			if( ick.Rgx.M(out m, dsc.action, @"(.+?)\s*=\s*(.+)") ) {
				var	tag0 = ick.Rgx.STR(m, @"$1");		// タグ
				var	tag1 = ick.Rgx.STR(m, @"$2");		// 内容
				_actValue = Array.IndexOf(NMTBL_ACTION, tag0);
				_actParam = tag1;
			}
		}
	}

	/// <summary>
	/// ユニーク番号を設定し、アセットバンドルがnullでなければイメージを設定します
	/// </summary>
	/// <param name="unique_id">ユニーク番号</param>
	/// <param name="asset_bundle_info">アセットバンドル情報</param>
	public void UpdateItem( int unique_id, cnxDefine.cAssetBundleInfo asset_bundle_info)
	{
		//示唆
		this.UniqueID = unique_id;

		if (this._rmgBanner && asset_bundle_info != null) {
			cGraphicAutoBind.Create (_rmgBanner, asset_bundle_info);
		}

		if (m_SuggestBase && m_SuggestCopyTarget) {
			var clone = Instantiate(m_SuggestBase);
			// Passing false keeps the clone's local layout values under the new parent.
			clone.transform.SetParent(m_SuggestCopyTarget, false);
			cExtensions.SafeSetActivate(clone, true);
			if (clone) {
				// The clone's own Image is returned, because its GameObject is searched before its
				// children.
				m_EnableSuggest = clone.GetComponentInChildren<Image> ();
			}
		}
		// The template is hidden so only the clone shows.
		cExtensions.SafeSetActivate (m_SuggestBase, false);
	}

	/// <summary>
	/// 示唆イメージ有効化
	/// </summary>
	/// <param name="flag"></param>
	public void SetSuggestEnable(bool flag)
	{
		// Throws if UpdateItem has not cloned the image yet.
		m_EnableSuggest.enabled = flag;
	}

 	/// <summary>
	/// バナークリック（設定・報酬）
	/// </summary>
	public void	OnBannerImage_Click()
	{
		// Only the ToScene action with "IC_Shop" or "StoryList" leads anywhere; other parameters
		// do nothing.
		if( _actValue==(int)ACTION.ToScene  ) 
		{
			var	s = cSystem.SceneCtrl.GetScene<cSceneMain>();
			if( s == null ) 
			{
				return;
			}
			switch( _actParam ) 
			{
				case "IC_Shop":
					s.OnNextScene_IC_Shop();
					break;
				case "StoryList":
					s.OnBannerClick(3001);
					break;
				default:
					break;
			}
		}
	}
	#endregion
}
