using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;
using Library.Common;
using System;
using System.Collections;

/// <summary>
/// Infinite-scroll controller for ad tiles. Each tile opens a web view for its ad id.
/// </summary>
[RequireComponent(typeof(cInfiniteScroll))]
[AddComponentMenu("Scripts/Behaviour/Object/ItemController/ItemController AdvertisingList")]
public class cItemControllerAdvertisingList : UIBehaviour, IInfiniteScrollSetup {

	#region enum
	/// <summary>
	/// 示唆表示用(Image.sprite)
	/// </summary>
	private enum eSuggestType {
		Base = 0,	//!< 基本
		On	//!< 示唆用
	}

	#endregion

	#region field

	[SerializeField]
	private GameObject m_Scene;

	private PlayMakerFSM m_pmFsm;
	private cSceneMain m_scene_main;

	/// <summary>
	/// This must be set through SetAdList before items are updated, because OnUpdateItem reads it.
	/// </summary>
	private cServerConnectManager.cAdvertisingData[] m_AdList;

	#endregion
	#region method

	/// <summary>
	/// 広告フィルタセット
	/// </summary>
	public void SetAdList(cServerConnectManager.cAdvertisingData[] adlist)
    {
		m_AdList = adlist;
	}
		
	/// <summary>
	/// アイテム生成前呼び出し
	/// </summary>
	public void OnForwardSetupItems()
	{
		// The FSM and the main scene are cached here because the click listeners use them later.
		m_pmFsm = m_Scene.GetComponent<PlayMakerFSM>();
		m_scene_main = m_Scene.GetComponent<cSceneMain>();
	}

	/// <summary>
	/// アイテム生成後呼び出し
	/// </summary>
	public void OnPostSetupItems()
	{
	}

	/// <summary>
	/// リストアイテムが有効になった時
	/// </summary>
	/// <param name="count">No.</param>
	/// <param name="go">リストアイテムのGameObject</param>
	public void OnUpdateItem(int count, GameObject go) {

		// Mathf.Repeat keeps the scroll's index within [0, Length), so the ads go round; with 2 ads
		// the counts -1,0,1,2 map to 1,0,1,0.
		count = (int)Mathf.Repeat (count, m_AdList.Length);
		int ad_id = m_AdList[count].advertising_id;

		// For user 10 and ad 5, the URL is domain + WV_ADVERTISING + "?userid=10&adid=5".
		string urlWebView =		cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
		urlWebView += CVal.WV_ADVERTISING;
		urlWebView += "?userid=" + cSystem.PrefMgr.UserData.Basic.UserId;
		urlWebView += "&adid=" + ad_id;

		Button button = go.GetComponentInChild<Button>("Image");
		// Listeners run in the order added: the URL is handed to the scene first, then the FSM gets
		// WEB_VIEW.
		button.onClick.RemoveAllListeners();
		button.onClick
			.AddListener(() =>
				{
					m_scene_main.SetWebViewURL(urlWebView);
				});
		button.onClick
			.AddListener(() =>
				{
					m_pmFsm.SendEvent("WEB_VIEW");
				});
		
		//画像表示
		RawImage _rmgBanner = button.transform.GetComponent<RawImage> ();
		StartCoroutine (DownloadTexture (_rmgBanner, ad_id));
	}

	/// <summary>
	/// インデックスが変わった時
	/// </summary>
	/// <param name="go">自分のゲームオブジェクト</param>
	public void OnCenterChanged(GameObject go) {
	}

	/// <summary>
	/// 広告バナー作成用コルーチン
	/// </summary>
	/// <returns>The texture.</returns>
	private IEnumerator DownloadTexture(RawImage _rmgBanner, int ad_id)
	{
		//　ダウンロードファイル定義
		string	url_resource = CVal.URL_RESOURCE;
		if( CVal.URL_BASE_URL.Length>0 ) {
			url_resource = CVal.URL_BASE_URL;
		}

		// Each ad's picture is named by its id, for example "HomeAdBanner/5.png".
		var	wwwTex = new WWW(url_resource + "HomeAdBanner/"+ad_id+".png");
		yield return wwwTex;
		// On a download error the tile keeps its placeholder look.
		if(string.IsNullOrEmpty(wwwTex.error)) {
			_rmgBanner.texture = wwwTex.texture;
			_rmgBanner.SetNativeSize();
			_rmgBanner.raycastTarget = true;
			_rmgBanner.color = Color.white;
		}
	}
	#endregion
}
