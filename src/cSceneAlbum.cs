/*
 * Drives the album screen. On start it requests the user's story info from the server. When the
 * reply reaches Notify, it splits the scenario indices into story entries (chapter category 1) and
 * event entries, then builds one page of buttons with setStoryList. The paging handlers move
 * m_AlbumListNowPage and rebuild the page, choosing the list by whether the all-story tab button
 * is interactable, a state that OnMyTabClick and OnAllTabClick toggle. Selecting a button plays a
 * sound and hands the scenario id to the story scene, while audio delivered by asset bundles is
 * registered and BGM clips are played.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Library.Common;


//--------------------------------------------------------
//  cSceneAlbumクラス
//  アルバム画面
//--------------------------------------------------------
public class cSceneAlbum : cScene
{
	/// <summary>
	/// Holds the fields of the latest server notification, and only Notify writes it. The
	/// constructor calls Reset, so a fresh instance starts with code 0, no data, an empty message,
	/// request 0 and IsConnect true.
	/// </summary>
	private sealed class cConnectInfo
	{
		public cConnectInfo() { Reset(); }
		public cServerConnectManager.eConnectType Type { get; set; }
		public object Data { get; set; }
		public bool IsConnect { get; set; }
		public int Code { get; set; }
		public string Message { get; set; }
		public int Request { get; set; }

		public void Reset()
		{
			Code      = 0;
			Data      = null;
			IsConnect = true;
			Request   = 0;
			Message   = string.Empty;
		}
	}
	//---------------------------------------------
	//  【public enum】
	//
	//---------------------------------------------
	public enum TAB_PAGE
	{
		/// <summary>
		/// setStoryList reads m_storynum for TAB_STORY and m_eventnum for any other value.
		/// </summary>
		TAB_STORY = 0,
		TAB_EVENT,
	}

	//---------------------------------------------
	//  【private readonly】
	//
	//---------------------------------------------
	static readonly int ALBUM_LIST_MAXNUM = 20;		//アルバムリスト：１ページ内に生成するボタンの最大数
    static readonly int ALBUM_LIST_PAGE_MAXNUM = 200;
	
	//-------------------------------------------------
	//  【private 変数】
	//
	//-------------------------------------------------
	private GameObject m_SoundPrefabOk;
	private GameObject m_SoundPrefabCancel;
	
	[UnityEngine.Header("リスト表示用")]
	[SerializeField]
	private Transform      m_tsChallengeDetailButtonAll;
	[SerializeField]
	private GameObject m_goAlbumButton;			//アルバムボタン

	[UnityEngine.Header("下部ボタン")]
	[SerializeField]
	private Button         m_AlbumPagePrev;			//前へボタン
	[SerializeField]
	private Button         m_AlbumPageNext;			//次へボタン
	[SerializeField]
	private Button         m_AlbumPageFirst;		//最初へボタン
	[SerializeField]
	private Button         m_AlbumPageEnd;			//最後へボタン

	[UnityEngine.Header("ページ数")]
	[SerializeField]
	private Text		   m_AlbumPageNum;			//ページ数

	[UnityEngine.Header("上部タブ")]
	[SerializeField]
	private Transform      m_tfMyTab;				//マイストーリータブ
	[SerializeField]
	private Transform      m_tfAllTab;				//全ストーリータブ

	[UnityEngine.Header("webview")]
	[SerializeField]
	private RectTransform  m_rtWebViewTgt;			//WebView対象

	[UnityEngine.Header("No Story Text")]
	[SerializeField]
	private GameObject m_ListEmptyTextObj;			//ストーリーがないときのテキストの親オブジェクト
	/// <summary>
	/// Zero-based index of the last page, not a page count: 45 entries give 2, which the label
	/// shows as 3.
	/// </summary>
	private int m_AlbumListTotalPage = 0;				//アルバムリストの総ページ数
	/// <summary>
	/// Zero-based current page. setStoryList starts reading at ALBUM_LIST_MAXNUM times this value,
	/// so callers set it before each call.
	/// </summary>
	private int m_AlbumListNowPage = 0;				//アルバムリストの	現在のページ
	/// <summary>
	/// Positions in storyData.scenario_id_list (not scenario ids) whose chapter category is 1. The
	/// list is rebuilt on each GetStoryInfo reply.
	/// </summary>
	private List<int> m_storynum = new List<int> ();	//  ストーリーの件数
	/// <summary>
	/// Positions in the same list for every chapter category other than 1.
	/// </summary>
	private List<int> m_eventnum = new List<int> ();	//  イベントストーリーの件数


	cConnectInfo m_ConnectInfo = new cConnectInfo();

	/// <summary>
	/// Last GetStoryInfo reply. setStoryList maps the stored positions back to scenario ids through
	/// it, so the index lists only make sense against this reply.
	/// </summary>
	private cServerConnectManager.cReceiveGetStoryInfo storyData;

	//---------------------------------------------
	//  【private プロパティ】
	//
	//---------------------------------------------
	private int VIEW_TOTAL_PAGE{
		// Returns the same value as m_AlbumListTotalPage and is read when enabling the next and
		// last buttons.
		get{ return m_AlbumListTotalPage; }
	}

	//=========================================================
	//  【MonoBehaviour関数】
	//---------------------------------------------------------
	//	初期化
	//---------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		// Reuses an UpdownUI object that is already in the scene, creating one from the prefab
		// only when none is found by name.
		GameObject kUpdownUI = GameObject.Find("UpdownUI");
		if( kUpdownUI == null ){
			kUpdownUI = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/UI/UpdownUI"));
		}

    	cSystem.ChangeSound(this, cSystem.eBgmType.Home);

		// The cast yields null if a prefab is missing, and the sound methods skip playing in that
		// case.
		m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

		// The reply is not returned here; it arrives later through Notify as a ConnectFinished or
		// ServerError entry.
		cSystem.ServerMgr.Connect_GetStoryInfo( this, cSystem.PrefMgr.UserData.Basic.UserId );

		TransitionFSM("TRANSITION");
	}

	//---------------------------------------------------------
	//  ページ遷移前処理
	//---------------------------------------------------------
	public void OnBackScene()
	{
		cSystem.SceneCtrl.LoadPrevLevel();
	}

	//=========================================================
	//  【イベント処理】
	//
	//---------------------------------------------------------
	//	監視処理
	//---------------------------------------------------------
	public override bool Notify(cMonoBehaviourEx subject)
	{
		bool bDone = false;
		if(subject != null && subject.SubjectData != null) {
			if( subject is cServerConnectManager )
			{
				// Each queued entry is handled in turn. ConnectFinished and ServerError share a
				// case so that both fill m_ConnectInfo first.
				for( int i = 0; i < subject.SubjectData.Count(); i++ )
				{
					switch( subject.SubjectData[i].Command )
					{
						case Library.Common.cnxDefine.eSendType.ConnectFinished:
						case Library.Common.cnxDefine.eSendType.ServerError:
							// A finished call carries the type, payload and connection flag in
							// Argument 0 to 2, and its code is forced to 0.
							if( subject.SubjectData[i].Command == Library.Common.cnxDefine.eSendType.ConnectFinished ) {
								m_ConnectInfo.Type      = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
								m_ConnectInfo.Code      = 0;
								m_ConnectInfo.Data      = subject.SubjectData[i].Argument[1];
								m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];
								m_ConnectInfo.Message   = string.Empty;
							}
							else if( subject.SubjectData[i].Command == Library.Common.cnxDefine.eSendType.ServerError ) {
								// A server error carries the type, message, request and code in
								// Argument 0 to 3, and the data is cleared.
								m_ConnectInfo.Type      = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
								m_ConnectInfo.Message   = (string)subject.SubjectData[i].Argument[1];
								m_ConnectInfo.Request   = (int)subject.SubjectData[i].Argument[2];
								m_ConnectInfo.Code      = (int)subject.SubjectData[i].Argument[3];
								m_ConnectInfo.Data      = null;

								switch(m_ConnectInfo.Code)
								{
								// Only code 20000 moves the state machine to CONNECT_ERROR; other
								// codes are recorded and cause no transition.
								case 20000:
									bDone = true;
									break;
								default:
									break;
								}
								if( bDone ){
									TransitionFSM("CONNECT_ERROR");
									bDone = false;
								}
								// This break leaves the command switch, so an error entry never
								// reaches the reply handling below.
								break;
							}
							switch( m_ConnectInfo.Type )
							{
							case cServerConnectManager.eConnectType.GetStoryInfo:
								// Argument 1 is the same payload that was stored in
								// m_ConnectInfo.Data.
								storyData = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetStoryInfo;
								// Both lists are cleared first so that a repeated reply does not
								// append duplicate positions.
								m_storynum.Clear();
								m_eventnum.Clear();
								// Every id in the reply must resolve to a scenario and a chapter,
								// since both lookups are used directly.
								for(int num=0;num<storyData.scenario_num;num++){
									cServerConnectManager.cScenarios scenario = cSystem.DatabaseMgr.GetScenarios(storyData.scenario_id_list[num]);
									cServerConnectManager.cChapters chapter = cSystem.DatabaseMgr.GetChapters(scenario.chapter_id);
									// Example: ids whose chapters have categories 1, 2 and 1 give
									// m_storynum [0, 2] and m_eventnum [1].
									if(chapter.chapter_category==1){
										m_storynum.Add(num);
									}else{
										m_eventnum.Add(num);
									}
								}
								// The story list is shown when at least one story exists, and also
								// when both lists are empty so that the empty-list text appears.
								// The event list is chosen only when events exist but stories do
								// not.
								if (m_storynum.Count>0 || (m_storynum.Count == 0 && m_eventnum.Count == 0)) {
									//ストーリーを表示
									setStoryList (TAB_PAGE.TAB_STORY);
								} else {
									//イベントを表示
									OnMyTabClick();
									// OnMyTabClick runs first so the all-story tab button becomes
									// interactable, which makes the later paging calls read the
									// event list too.
									setStoryList (TAB_PAGE.TAB_EVENT);
								}
								break;
							default :
								break;
							}
							break;

						case Library.Common.cnxDefine.eSendType.ConnectError:
							break;
						case Library.Common.cnxDefine.eSendType.ConnectTimeOut:
							break;

						case Library.Common.cnxDefine.eSendType.MasterUpdate:
							break;
					}
				}
			}
			else if( subject is cAssetBundleManager )
			{
				for( int i = 0; i < subject.SubjectData.Count(); i++ )
				{
					cnxDefine.eSendType command = subject.SubjectData[i].Command;
					switch( command )
					{
					case Library.Common.cnxDefine.eSendType.GetAssetBundle:
						{
							System.Object ao = subject.SubjectData[i].Argument[0];
							// Only GameObject payloads that carry an AudioSource are handled; any
							// other payload passes through untouched.
							if( ao != null && ao is GameObject )
							{
								GameObject goResource = ao as GameObject;

								//非同期通信で受け取ったBGMは ここで消える(音が止まる)
								if( goResource != null && goResource.GetComponent<AudioSource>() )  //サウンド
								{
									AudioSource source = goResource.GetComponent<AudioSource>();

									// Sources whose name begins with bgm switch the mixer
									// snapshot, enable the listener and play as BGM; every other
									// source is only registered.
									if(source.name.StartsWith("bgm")){
										cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
										cSystem.AudioMgr.ActiveListener(true);

										cSystem.AudioMgr.RegisterDirect(source);
										cSystem.AudioMgr.PlayBGM(source.name);
									}
									else
									{
										cSystem.AudioMgr.RegisterDirect(source);
									}
								}
							}
						}
						break;
					}
				}
			}
		}
		return base.Notify(subject);
	}

	//
	public void setStoryList (TAB_PAGE tab)
	{
		// Rebuilds the visible page: it removes the old buttons, picks the list for the given tab,
		// then creates at most ALBUM_LIST_MAXNUM buttons starting at the current page offset.
		int nowCnt = 0;												//ボタンの数
		List<int> storynums = new List<int>();										//storyのみか,eventのみか
		// Old buttons are removed first so the container holds only this page's buttons.
		DestroyChildObject( m_tsChallengeDetailButtonAll );									//ボタンを削除
		if ((int)tab == (int)TAB_PAGE.TAB_STORY) {
			storynums = m_storynum;
		} else {
			storynums = m_eventnum;
		}
		// Example: with 45 entries, page 2 starts at 40 and creates 5 buttons, while page 0 stops
		// after 20. A page index past the end creates no buttons.
		for (int listcnt = ALBUM_LIST_MAXNUM * m_AlbumListNowPage; listcnt < storynums.Count; listcnt++) {
			cServerConnectManager.cScenarios scenarios = cSystem.DatabaseMgr.GetScenarios (storyData.scenario_id_list [storynums [listcnt]]);
			GameObject	addletter	= (GameObject)UnityEngine.Object.Instantiate(m_goAlbumButton);
			addletter.SetActive (true);
			addletter.transform.SetParent(m_tsChallengeDetailButtonAll, false);
			addletter.GetComponentInChild<Text> ("Title_text").text = scenarios.name;	//タイトル変更
			addletter.GetComponentInChild<Text> ("text").text = scenarios.description;			//内容変更
			Button mButton = addletter.GetComponent<Button>();
			// Each listener captures its own scenario, so every button opens the entry it
			// displays.
			cServerConnectManager.cScenarios tmpVal = scenarios;
			mButton.onClick.AddListener(() => OnSelectAlbumBtn(tmpVal));
			nowCnt++;
			if (nowCnt >= ALBUM_LIST_MAXNUM) {
				break;	//20件以上は表示させない
			}
		}

		// The empty text depends on the whole chosen list, not on whether the current page alone
		// is empty.
		if (storynums.Count == 0) {
			m_ListEmptyTextObj.SetActive (true);
			Text emptyText = m_ListEmptyTextObj.gameObject.GetComponent<Text> ();
			emptyText.text = "ストーリーがありません。";
		} else {
			m_ListEmptyTextObj.SetActive (false);
		}
		//ページのトータル数
		m_AlbumListTotalPage = (storynums.Count - 1) / ALBUM_LIST_MAXNUM;
		// Integer division gives the last page index: 20 entries give 0, 21 give 1, and 0 entries
		// also give 0, because -1 / 20 truncates to 0.
		if (m_AlbumListTotalPage < 0) {
			m_AlbumListTotalPage = 0;
		}
		//最後なら次へを押せなくしておく
		m_AlbumPagePrev.interactable	= (m_AlbumListNowPage != 0);
		// The total is recomputed above before these flags read it. On the last page, next and
		// last are disabled; on the first page, prev and first are disabled; with a single page,
		// all four are off.
		m_AlbumPageNext.interactable	= (m_AlbumListNowPage != VIEW_TOTAL_PAGE);
		m_AlbumPageFirst.interactable	= (m_AlbumListNowPage != 0);
		m_AlbumPageEnd.interactable	= (m_AlbumListNowPage != VIEW_TOTAL_PAGE);
		// Shows one-based numbers; for example, page index 0 with last index 2 reads 1/3.
		m_AlbumPageNum.text = (m_AlbumListNowPage + 1) + "/" + (m_AlbumListTotalPage + 1);	//現在のページ数/総ページ数
	}

	//アイテム選択時
	public void OnSelectAlbumBtn (cServerConnectManager.cScenarios scenario)
	{
		// The sound plays before the story scene is requested with the Album origin and the
		// scenario id.
		OnPlaySEOK();

		STORY.NEXT_STORY_SCENE ("Album", scenario.id);
	}

	//---------------------------------------------
	//	メインに戻る処理
	public void OnGotoMenu()
	{
		cSystem.SceneCtrl.LoadLevel("Menu");
	}

	//---------------------------------------------
	//	次のページに行く処理
	public void OnAlbumListNext()
	{	
		// The page is clamped to the last index, then rebuilt for the tab given by the all-story
		// button: interactable means the event list.
		m_AlbumListNowPage ++;
		if (m_AlbumListNowPage > m_AlbumListTotalPage) {
			m_AlbumListNowPage	= m_AlbumListTotalPage;
		}
		setStoryList (m_tfAllTab.GetComponent<Button> ().interactable ? TAB_PAGE.TAB_EVENT : TAB_PAGE.TAB_STORY);	//ストーリーがイベントを選ぶ
	}

	//---------------------------------------------
	//	前のページに戻る処理
	public void OnAlbumListPrev()
	{
		// The page is clamped at 0, so pressing prev on the first page just redraws page 0.
		m_AlbumListNowPage --;
		if (m_AlbumListNowPage < 0) {
			m_AlbumListNowPage	= 0;
		}
		setStoryList (m_tfAllTab.GetComponent<Button> ().interactable ? TAB_PAGE.TAB_EVENT : TAB_PAGE.TAB_STORY);	//ストーリーがイベントを選ぶ
	}

	public void OnAlbumListFirst()
	{
		m_AlbumListNowPage = 0;
		setStoryList (m_tfAllTab.GetComponent<Button> ().interactable ? TAB_PAGE.TAB_EVENT : TAB_PAGE.TAB_STORY);	//ストーリーがイベントを選ぶ
	}

	public void OnAlbumListEnd()
	{
		// Uses the total from the last setStoryList call, which belongs to the list currently
		// shown.
		m_AlbumListNowPage = m_AlbumListTotalPage;
		setStoryList (m_tfAllTab.GetComponent<Button> ().interactable ? TAB_PAGE.TAB_EVENT : TAB_PAGE.TAB_STORY);	//ストーリーがイベントを選ぶ
	}

	//---------------------------------------------
	//	全ストーリータブを押した時の処理
	public void OnAllTabClick()
	{
		// Resets to page 0 but does not rebuild the list; a setStoryList call is still needed, as
		// OnGetStoryList does for the story list. Afterwards the paging handlers read the story
		// list.
		m_tfAllTab.SetAsLastSibling ();											//表示順序を一番下にする
		m_tfAllTab.GetComponent<Button> ().interactable = false;					//全ストーリーボタンは反応しない
		m_tfAllTab.GetComponent<Image> ().raycastTarget = false;					//全ストーリーボタンのタッチはしない
		m_tfMyTab.GetComponent<Button> ().interactable = true;						//マイストーリーボタンは反応する
		m_tfMyTab.GetComponent<Image> ().raycastTarget = true;						//マイストーリーボタンのタッチはする
		m_AlbumListNowPage = 0;
	}

	//---------------------------------------------
	//	マイストーリータブを押した時の処理
	public void OnMyTabClick()
	{
		// Makes the all-story button interactable, which the paging handlers read as the event
		// tab. Unlike OnAllTabClick, it keeps the current page unless it is zero or below.
		m_tfMyTab.SetAsLastSibling ();											//表示順序を一番下にする
		m_tfMyTab.GetComponent<Button> ().interactable = false;					//マイストーリーボタンは反応しない
		m_tfMyTab.GetComponent<Image> ().raycastTarget = false;					//マイストーリーボタンのタッチはしない
		m_tfAllTab.GetComponent<Button> ().interactable = true;					//全ストーリーボタンは反応する
		m_tfAllTab.GetComponent<Image> ().raycastTarget = true;					//全ストーリーボタンのタッチはする
		if (m_AlbumListNowPage <= 0) {
			m_AlbumListNowPage = 0;
		}
	}

	public void OnGetStoryList ()
	{
		// Returns to page 0 and shows the story list.
		m_AlbumListNowPage = 0;
		setStoryList (TAB_PAGE.TAB_STORY);
		TransitionFSM("TRANSITION");
	}

	public void OnEventCheck()
	{
		// Returns to page 0 and shows the event list.
		m_AlbumListNowPage = 0;
		setStoryList (TAB_PAGE.TAB_EVENT);
		TransitionFSM("TRANSITION");
	}

	//---------------------------------------------
	//	指定したオブジェクトの子オブジェクトを削除する処理
	private static void DestroyChildObject (Transform parentTransform)
	{
		//指定したオブジェクトの配下にある子オブジェクトのリストを作成
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in parentTransform) {
			children.Add(child.gameObject);
		}

		//リスト作成途中だと他の処理が走る可能性があるので、リストを作った後で削除
		for (int i = 0; i < children.Count; i++) {
			// DestroyImmediate removes each child at once rather than at the end of the frame, so
			// the buttons added right after are the only children.
			UnityEngine.Object.DestroyImmediate(children[i]);
		}
	}

	//----------------------------------
	//ランキング・ボーナス画面へのリンクWebViewを表示
	public void OnWebViewOpen()
	{
		// The URL is the domain plus the ranking path, with the user id and the event session id
		// appended as query parameters.
		string url = cSystem.ServerMgr.GetDomain(
			cServerConnectManager.eUrlType.Domain)
			+CVal.WV_RANKING_BONUS_URL;
		url += string.Format("?userid={0}&eventid={1}&noback=1", 
			cSystem.PrefMgr.UserData.Basic.UserId, 
			VELDANIA.MstEvent.event_session_id);
		// Opens over m_rtWebViewTgt, and OnWebViewClose closes that same target.
		cWebViewController2.OpenWebView( m_rtWebViewTgt, url );
	}

	//WebViewを閉じる
	public void OnWebViewClose()
	{
		cWebViewController2.CloseWebView (m_rtWebViewTgt);
	}

	//--------------------------------------------------------
	//	ポップアップ
	public cPopup CreatePopup_SingleButton( string caption, string body, string button, UnityAction action)
	{
		// When no popup can be created, nothing is configured and null is returned, so callers
		// check the result.
		cPopup popup = CreateGeneralPurposePopup();
		if ( popup ){
			// A null or empty caption hides the caption area.
			bool bCaption = !string.IsNullOrEmpty(caption);

			popup.IsManualHeightChange = false;
			popup.PopType		= cPopup.ePopType.ScaleTV;
			popup.ActivateCaption( bCaption );
			if ( bCaption ) popup.SetCaptionMessage( caption );
			popup.ActivateBody( true );
			popup.SetBodyMessage( body );
			popup.SetBodyFontSize( 28 );
			popup.SetVisibleLeftButton( false );
			popup.SetVisibleRightButton( true );
			popup.SetVisibleCloseButton( false );
			// All three button events are cleared before the action is attached, so the single
			// visible right button runs only that action.
			popup.ClearLeftButtonEvent();
			popup.ClearRightButtonEvent();
			popup.ClearCloseButtonEvent();
			popup.SetRightButtonMessage( button );
			popup.SetRightButtonEvent( action );
			popup.Open();
		}
		return popup;
	}

	//----------------------------------
	//選択音を鳴らす
	public void OnPlaySEOK()
	{
		//SEの再生
		if(m_SoundPrefabOk) {
			// A new instance of the prefab is created for each play, and its AudioSource is handed
			// to the audio manager.
			GameObject	goSource = (GameObject)UnityEngine.Object.Instantiate(m_SoundPrefabOk);
			AudioSource	as_se = goSource.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(as_se);
		}
	}

	//キャンセル音を鳴らす
	public void OnPlaySECancel()
	{
		//SEの再生
		if(m_SoundPrefabCancel) {
			GameObject	goSource = (GameObject)UnityEngine.Object.Instantiate(m_SoundPrefabCancel);
			AudioSource	as_se = goSource.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(as_se);
		}
	}
} // class cSceneAlbum
