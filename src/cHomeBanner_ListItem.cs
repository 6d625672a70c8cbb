/*
 * Shows one home banner. At start it downloads a JSON descriptor, then the texture that descriptor
 * names. It puts the texture in _rmgBanner and reads the descriptor's action string into _actValue
 * and _actParam, which OnBannerImage_Click uses. UpdateItem, called by the list controller, stores
 * the ID and clones the suggestion image. SetSuggestEnable works only after UpdateItem has set
 * m_EnableSuggest.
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
[AddComponentMenu("Scripts/Behaviour/Object/ItemController/HomeBanner ListItem")]
public class cHomeBanner_ListItem : cMonoBehaviourEx
{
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
	}
    /// <summary>
    /// Enum.GetNames returns names in value order, so a name's index equals its ACTION value:
    /// "ToScene" is at 1.
    /// </summary>
    private static readonly string[] NMTBL_ACTION = Enum.GetNames(typeof(ACTION));

	private enum ACTION
	{
		None = 0,		// アクション無効
		ToScene	= 1,	// シーン遷移
	}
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

	/// <summary>
	/// Stays 0 (None) when the action string doesn't match, so clicks do nothing.
	/// </summary>
	private int			_actValue;
	private string		_actParam;
	#endregion
	#region method

    /// <summary>
    /// 初期化
    /// </summary>
    private IEnumerator Start()
	{
		//　ダウンロードファイル定義
		string	url_resource = CVal.URL_RESOURCE;
		// A non-empty URL_BASE_URL takes precedence over URL_RESOURCE.
		if( CVal.URL_BASE_URL.Length>0 ) {
			url_resource = CVal.URL_BASE_URL;
		}
		//　コンテンツのDL
		WWW		wwwJsn
			= new WWW(url_resource + "homebanner/hmbnrdsc.jsn?t=" + DateTime.Now.ToString("yyyyMMddHHmmss") );
		// The current time is appended as the query, so the request URL changes every second.
		yield return wwwJsn;
		string jsn = wwwJsn.text;
		// An empty response stops here and leaves the banner as the prefab set it.
		if( string.IsNullOrEmpty(jsn) ) {
			yield break;
		}
		var dsc = JsonMapper.ToObject<HomeBannerDesc>(jsn);
		var wwwTex = new WWW(url_resource + dsc.texture);
		yield return wwwTex;
		// Only on success is the banner sized to the texture, made white and made clickable
		// through raycastTarget.
		if (string.IsNullOrEmpty(wwwTex.error)) {
			_rmgBanner.texture = wwwTex.texture;
			_rmgBanner.SetNativeSize();
			_rmgBanner.raycastTarget = true;
			_rmgBanner.color = Color.white;
			//　アクション設定
			Match		m;
			// The lazy first group and the \s* around '=' split "ToScene = Gacha" into "ToScene"
			// and "Gacha".
			if( ick.Rgx.M(out m, dsc.action, @"(.+?)\s*=\s*(.+)") ) {
				var	tag0 = ick.Rgx.STR(m, @"$1");		// タグ
				var	tag1 = ick.Rgx.STR(m, @"$2");		// 内容
				// An unknown tag gives -1, which matches no ACTION, so no click action follows.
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
			var clone = Instantiate(m_SuggestBase, m_SuggestCopyTarget, false);
			cExtensions.SafeSetActivate(clone, true);
			if (clone) {
				// GetComponentInChildren checks the clone's own GameObject first, so the clone's
				// own Image is found.
				m_EnableSuggest = clone.GetComponentInChildren<Image> ();
			}
		}
		// The template is hidden after cloning so only the clone is visible.
		cExtensions.SafeSetActivate (m_SuggestBase, false);
	}

	/// <summary>
	/// 示唆イメージ有効化
	/// </summary>
	/// <param name="flag"></param>
	public void SetSuggestEnable(bool flag)
	{
		m_EnableSuggest.enabled = flag;
	}

 	/// <summary>
	/// バナークリック（設定・報酬）
	/// </summary>
	public void	OnBannerImage_Click()
	{
		// Only ToScene acts; the parameters "Gacha" and "Mission" pick the scene method, and any
		// other value is ignored.
		if( _actValue==(int)ACTION.ToScene  ) 
        {
			var	s = GameObject.Find("SceneMain").GetComponent<cSceneMain>();
			if( !s ) {
				return;
			}
			switch( _actParam ) {
			case "Gacha":
				s.OnGotoGreen();
				break;
			case "Mission":
				s.OnGotoChallenge();
				break;
			}
		}
	}
	#endregion
}
