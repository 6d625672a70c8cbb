/*
 * Runs the present-box scene. It fetches the user's presents and card inventory from the server,
 * shows unclaimed presents and claim history as pages of up to 50 rows, and handles single claims,
 * bulk claims and bulk retirement of cards. Each server exchange works the same way: a polled
 * method passed to PlayCoroutine sends the request on its first pass, Notify stores the response
 * in m_ConnectInfo, and the polled method returns true once a response of the expected type
 * arrives. It then updates PrefMgr data and fires PlayMaker FSM events. A successful claim or
 * retirement ends with a user-info request, and Notify uses m_PresentLocalCardAllSellFlg to choose
 * which result popup to open. m_PresentList, m_PageNow and m_PageMax are shared by the list
 * builder, the page buttons, the sort handlers and the claim handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine.UI;
using Library.Common;

/// <summary>
/// プレゼントシーン
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene present")]
public partial class cScenePresent : cScene
{
	private const int PRESENT_INIT = 0;			// プレゼント初期処理
	/// <summary>
	/// Page size. SetPresentBoxNum uses it to count pages, and both list builders use it to slice
	/// out the rows of the current page.
	/// </summary>
	private const int PRESENT_DISPLAY_MAX = 50;	// プレゼントの表示最大数 

	//=========================================================
	private const int PRESENT_STATE_BUTTON_NEXT = 0;			// 次へボタン
	/// <summary>
	/// These codes are the state values OnPageChange switches on, so the page buttons must pass
	/// exactly these numbers.
	/// </summary>
	private const int PRESENT_STATE_BUTTON_BACK = 1;			// 戻るボタン
	private const int PRESENT_STATE_BUTTON_FIRST = 2;			// 最初のリストへボタン
	private const int PRESENT_STATE_BUTTON_END = 3;			// 最後のリストへボタン
	//=========================================================

	//=========================================================
	private const int PRESENT_STATE_GET		= 1;				// 受け取る
	/// <summary>
	/// These are the same 1 and 2 values that m_bPresentShowFlag, OnTabChange, OnSortButton and
	/// SetPresentBoxNum compare against as literals.
	/// </summary>
	private const int PRESENT_STATE_HISTORY	= 2;			// 履歴
	//=========================================================

	/// <summary>
	/// 並び替え条件
	/// </summary>
	public enum eConditions
	{
		/// <summary>
		/// The order matches m_SortType (0 = by acquisition, 1 = by kind) and the order of
		/// m_SortButtonName. The sort switches use the raw integers, so the order must not change.
		/// </summary>
		SortGetDate = 0,	// 入手順
		SortPrefecture		// 種別順　
	};

	/// <summary>
	/// 遷移先の種類
	/// </summary>
	private enum eAllocationType
	{
		/// <summary>
		/// ProcGotoEvent casts these values to int and writes them into the FSM's
		/// AllocationSwitcher. Start sets that variable to 0, so Home counts as already selected
		/// when the scene opens.
		/// </summary>
		Home = 0,
		Garage,
		Green,
		Diary,
		Avatar,
		Menu,
		Challenge
	};

	/// <summary>
	/// 接続情報
	/// </summary>
	private sealed class cConnectInfo
	{
		/// <summary>
		/// Calls Reset so that a new instance starts with no response data and IsConnect true.
		/// </summary>
		public cConnectInfo()
		{
			Reset();
		}

		public cServerConnectManager.eConnectType Type { get; set; }

		/// <summary>
		/// Notify writes the last response object here. The polling methods test its runtime type,
		/// so a response to one request is not consumed by a method waiting for another.
		/// </summary>
		public object Data { get; set; }

		public bool IsConnect { get; set; }

		/// <summary>
		/// Called after a response has been consumed so that the next poll does not handle it
		/// again. Type keeps its last value.
		/// </summary>
		public void Reset()
		{
			Data = null;
			IsConnect = true;
		}
	}
	
	//=========================================================

	private void ProcGotoEvent( eAllocationType type )
	{
		// Does nothing until Start has cached the FSM variable, and does nothing at all if there
		// is no FSM.
		if( ( _PlayMakerFSM == null ) ||
			( m_AllocateValue == null ) )
		{
			return;
		}

		// Skips the GOTO event when the destination is already selected. Example: Start sets 0
		// (Home), so OnGotoHome returns here at once and only the direct scene load runs.
		if( m_AllocateValue.Value == (int)type )
		{
			return;
		}

		// CheckDeckType is reset to 0 and the destination written before GOTO is sent, so the FSM
		// reads both new values when it handles the event.
		this.SetValueFSM( "CheckDeckType", 0 );
		m_AllocateValue.Value = (int)type;

		_PlayMakerFSM.SendEvent( "GOTO" );		
	}
	
	//================================
	// Public定数
	//================================
	private const int API_USER_ERROR = 20000;	// API仕様書のエラー項目[エラー番号:0019 エラー名]
	/// <summary>
	/// The claim and retirement handlers compare these codes against the code or result field of a
	/// response to choose the error path.
	/// </summary>
	private const int API_PRESENT_ERROR = 30000;	// API仕様書のエラー項目[エラー番号:0019 エラー名]
	private const int API_PRESENT_CARD_NUM_OVER = 30003;	// API仕様書のエラー項目[エラー番号:0019 エラー名]
	private const int API_PRESENT_NO_MASTER = 28001;	// マスターデータが無い

	private const int PRESENT_REWARD_TYPE_TRAIN = 10;		// プレゼントタイプ[10はTrain]

	/// <summary>
	/// 遷移先切り替え値
	/// </summary>
	private FsmInt m_AllocateValue;

	private int login_bonus_id;

	//======================================
	// SerializeFieldが付いているのは外部参照または外部設定用
	//======================================
	//! 必ず参照するReference型に付ける
	[SerializeField] GameObject m_Prefab;			
	/// <summary>
	/// Row templates. The list builders instantiate one copy per row: m_Prefab for unclaimed
	/// presents, m_HistoryPrefab for history.
	/// </summary>
	[SerializeField] GameObject m_HistoryPrefab;		

	/// <summary>
	/// プレゼント情報ポップアッププレハブ
	/// </summary>
	private GameObject m_GetPresentPrefab;

	/// <summary>
	/// アップダウン用
	/// </summary>
	private cUISetting m_UpdownUI;

	/// <summary>
	/// 並び替え用フラグ
	/// </summary>
	private int m_SortType;

	/// <summary>
	/// プレゼント送信時のプレゼントのリストID
	/// </summary>
	private int m_PresentSendIdx;
	
	/// <summary>
	/// カードの総数
	/// </summary>
	private int m_NowCardNum;
	
	/// <summary>
	/// 計算用の総カード数
	/// </summary>
	private int m_TempCardNum;

	/// <summary>
	/// プレゼント受け取り押した中フラグ
	/// </summary>
	private bool m_IsOnClickReceive;

	/// <summary>
	/// リストアイテム長押し中フラグ
	/// </summary>
	private bool m_IsOnLongPress;

	/// <summary>
	/// チュートリアル中フラグ
	/// </summary>
	private bool m_TutorialFlg;

	/// <summary>
	/// The item entries of the bulk-claim behaviour log, built anew for each bulk claim.
	/// </summary>
	private string log;

	/// <summary>
	/// プレゼント一括引退フラグ
	/// </summary>
	private bool m_PresentLocalCardAllSellFlg;

	/// <summary>
	/// OKSEプレハブ
	/// </summary>
	private GameObject m_OkSE;

	/// <summary>
	/// NGSEプレハブ
	/// </summary>
	private GameObject m_NgSE;

	/// <summary>
	/// フレームUI用(最大)
	/// </summary>
	[SerializeField][Tooltip("")]
	Text m_PresentMax;

	/// <summary>
	/// フレームUI用(ページ位置)
	/// </summary>
	[SerializeField][Tooltip("")]
	Text m_PresentNum;

	/// <summary>
	/// 最初のリストへボタン
	/// </summary>
	[SerializeField] GameObject m_First;
	/// <summary>
	/// 次へボタン
	/// </summary>
	[SerializeField] GameObject m_Next;
	/// <summary>
	/// 戻るボタン
	/// </summary>
	[SerializeField] GameObject m_Back;
	/// <summary>
	/// 最後のリストへボタン
	/// </summary>
	[SerializeField] GameObject m_End;

	/// <summary>
	/// コインカードの一括売却ボタン
	/// </summary>
	[SerializeField]UnityEngine.UI.Button m_AllButton;

	/// <summary>
	/// 普通運転カードの一括選択、一括選択解除
	/// </summary>
	[SerializeField] UnityEngine.UI.Button m_LocalTrainSell;

	/// <summary>
	///プレゼントの受け取りがありませんタグ 
	/// </summary>
	[SerializeField] GameObject m_NoneText;
	
	/// <summary>
	/// リスト
	/// </summary>
	[SerializeField] UnityEngine.UI.ScrollRect m_PresentListPanel; 

	/// <summary>
	/// リストの中身
	/// </summary>
	[SerializeField] GameObject m_PresentListContents;

	/// <summary>
	/// 履歴リスト
	/// </summary>
	[SerializeField] UnityEngine.UI.ScrollRect m_PresentHistoryPanel;
	
	/// <summary>
	/// リストの中身
	/// </summary>
	[SerializeField] GameObject m_PresentHistoryContents;

	/// <summary>
	/// 普通運転カードの一括選択スカラ
	/// </summary>
	[SerializeField] GameObject m_LocalTrainSellEmpty;

	/// <summary>
	/// ソート用テキスト
	/// </summary>
	[SerializeField][Tooltip("")]
	Text m_SortTypeText;
	/// <summary>
	/// 並び替えポップアップ
	/// </summary>
	[SerializeField] [Tooltip("")]
	cSortPopup m_SortPopup;
	
	/// <summary>
	/// These four labels are rewritten by setLocalButtonText. Each one takes an entry from
	/// m_LocalSellButtonName or m_LocalSellTextName depending on whether any card is checked.
	/// </summary>
	[SerializeField] [Tooltip("")] Text m_LocalSellHeaderText;
	[SerializeField] [Tooltip("")] Text m_LocalSellHooterText;
	[SerializeField][Tooltip("")] Text m_LocalSellTitleText;
	[SerializeField][Tooltip("")] Text m_LocalSellTextText;

	//! チュートリアル関連
	[Header("チュートリアル関連")]
	/// <summary>
	/// 操作クラス
	/// </summary>
	[SerializeField]
	[Tooltip("操作クラス")]
	cLobbyTutorialController m_TutorialController;


	/// <summary>
	/// Entry order matches m_SortType. OnSortButton finds the current index by comparing
	/// m_SortTypeText.text with these entries, so the label must equal one entry exactly or the
	/// sort popup will not open.
	/// </summary>
	private static readonly string[] m_SortButtonName = new string[]
	{
		"入手順",
		"種別順"
	};

	/// <summary>
	/// setLocalButtonText reads these in pairs: entries 0 and 1 when no card is checked, entries 2
	/// and 3 when at least one is.
	/// </summary>
	private static readonly string[] m_LocalSellButtonName = new string[]
	{
		"普通運転カード",
		"一括引退",
		"チェックしたカード",
		"一括引退"
	};

	/// <summary>
	/// Paired the same way as the button names. The last entry is empty, so the second text line is
	/// cleared in checked-card mode.
	/// </summary>
	private static readonly string[] m_LocalSellTextName = new string[]
	{
		"プレゼントボックス内の普通運転カードを\n全て引退させます。よろしいでしょうか？",
		"※デッキに編成できる普通運転カードは\n除きます。",
		"プレゼントボックス内でチェックした\n運転カードを全て引退させます。\nよろしいでしょうか？",
		string.Empty
	};

	//==================
	// 構想
	//==================
	/// <summary>
	/// プレゼント用ステータス
	/// </summary>
	private List<GameObject> SearchBtnAry = new List<GameObject>();

	/// <summary>
	/// プレゼント受け取りシーンフラグ 1がリスト、2が履歴
	/// </summary>
	private int m_bPresentShowFlag = 1; 
	
	/// <summary>
	/// プレゼントページの最大数
	/// </summary>
	private int m_PageMax = 1; 

	/// <summary>
	/// 現在のプレゼントページ
	/// </summary>
	private int m_PageNow = 1; 

	/// <summary>
	/// プレゼント取得フラグ
	/// </summary>
	private int m_ReceiveFlag = 2; 

	/// <summary>
	/// プレゼントリスト
	/// </summary>
	private List<cServerConnectManager.cPresentSaveData> m_PresentList = new List<cServerConnectManager.cPresentSaveData>();
	
	/// <summary>
	/// プレゼント履歴リスト
	/// </summary>
	private List<cServerConnectManager.cPresentSaveData> m_PresentHistoryList = new List<cServerConnectManager.cPresentSaveData>();

	/// <summary>
	/// プレゼント受け取りポップアップ用のデータ
	/// </summary>
	private List<cServerConnectManager.cPresentSaveData> m_GetPresentList = new List<cServerConnectManager.cPresentSaveData>();

	/// <summary>
	/// プレゼント一括引退用のデータ
	/// </summary>
	private List<cServerConnectManager.cPresentSaveData> m_GetPresentLocalSellList = new List<cServerConnectManager.cPresentSaveData>();

	/// <summary>
	/// Web表示用
	/// </summary>
	[Header("webview")]
	[SerializeField]
	RectTransform m_rtWebViewTgt;

	[SerializeField]
	Text m_WebViewTitle;

	/// <summary>
	/// OnWebViewTitle builds this URL and OnWebViewOpen reads it later, so the title step must run
	/// before the view is opened.
	/// </summary>
	string m_WebURL;

	//================================
	// コネクト関係
	//================================
	/// <summary>
	/// 接続情報
	/// </summary>
	private cConnectInfo m_ConnectInfo = new cConnectInfo();

	/// <summary>
	/// コネクトコルーチンID
	/// </summary>
	private int m_NowCoroutineId = -1;
   
	/// <summary>
	/// 接続中フラグ
	/// </summary>
	private bool m_bDeckApiConection = true;

	/// <summary>
	/// FSM初期化フラグ
	/// </summary>
	private bool m_FsmInvokeInit = true;

	/// <summary>
	/// 売却用リスト
	/// </summary>
	private List<cServerConnectManager.cPresentSaveData> m_SellList = new List<cServerConnectManager.cPresentSaveData>();

	/// <summary>
	/// Start
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// For the east area, the serialized tutorial controller is replaced by the one on the
		// child TutorialArea2. That child must exist, because its lookup result is dereferenced
		// directly.
		if( cSystem.PrefMgr.UserData.Basic.AreaType == (int)cnEast_West.cnEast_West_Define.EAST )
		{		
			m_TutorialController = this.transform.Find( "TutorialArea2" ).GetComponent<cLobbyTutorialController>();
		}

		// Reuses an UpdownUI object already in the scene, or instantiates the prefab. In both
		// cases the cUISetting component is taken from a child also named UpdownUI.
		GameObject obj = GameObject.Find( "UpdownUI" );
		if( obj == null )
		{
			obj = Instantiate( Resources.Load( "Prefab/UI/UpdownUI" ) ) as GameObject;
		}
		m_UpdownUI = obj.transform.Find( "UpdownUI" ).GetComponent<cUISetting>();

		// Caches the FSM int only once and sets it to Home (0). ProcGotoEvent depends on this
		// value to suppress a redundant GOTO.
		if( ( _PlayMakerFSM != null ) &&
			( m_AllocateValue == null ) )
		{
			m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt( "AllocationSwitcher" );
			m_AllocateValue.Value = 0;
		}

		// The popup row prefab is shared by GetPresentList and GetPresentLocalSellList. The SE
		// prefabs may fail to load, and OnClickPlaySe* checks for that.
		m_GetPresentPrefab = Resources.Load( "Prefab/UI/GetPresentList" ) as GameObject;
		m_OkSE = Resources.Load( "Prefab/Audio/SE/se1" ) as GameObject;
		m_NgSE = Resources.Load( "Prefab/Audio/SE/se2" ) as GameObject;

		// The FSM is entered only after every cached reference above has been set, so FSM actions
		// that call back into this class find them ready.
		TransitionFSM( "MAIN" );
		cSystem.SetBehaviorLog( (int)eBehaviorLog.PRESENT_CHANGE, "プレゼント：遷移" );

	}

	/// <summary>
	/// Update
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// GetKey is true on every frame the key is held, so BACK is sent once per frame for as
		// long as Escape stays down.
		if( Input.GetKey( KeyCode.Escape ) )
		{
			TransitionFSM( "BACK" );
		}
	}

	/// <summary>
	/// デイリーミッションへの遷移チェック
	/// </summary>
	public void CheckDailyMission()
	{
		// Chooses the next FSM branch: SWITCH_2 when the daily mission is cleared, otherwise
		// SWITCH_1.
		if( cSystem.IsDailyMissionClear() )
		{
			TransitionFSM( "SWITCH_2" );
		}
		else
		{
			TransitionFSM( "SWITCH_1" );
		}
	}

	/// <summary>
	/// 接続API
	/// </summary>
	public bool GetPresentAPI()
	{
		// 初回接続
		if( m_bDeckApiConection )
		{
			// On the first poll, sends the request with m_ReceiveFlag (0 from Action_Connection, 1
			// from Action_ConnectionHistory). The flag is then cleared so later polls only wait
			// for the response.
			cSystem.ServerMgr.Connect_GetPresentInfo(
				this,
				cSystem.PrefMgr.UserData.Basic.UserId,
				m_ReceiveFlag
			);

			m_bDeckApiConection = false;
		}

		// レスポンスを受け取った場合
		if( m_ConnectInfo.Data != null &&
			m_ConnectInfo.Data is cServerConnectManager.cReceiveGetPresentInfo )
		{
			var data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetPresentInfo;

			// Stores the full response in user data. The cached lists are then cleared, because
			// the list builders refill from PrefMgr only when a list is empty.
			cSystem.PrefMgr.UserData.InitPresentData( data );
			m_ConnectInfo.Reset();

			//コルーチンが実行中でなければ
			if( !IsFirstActionCoroutine( m_NowCoroutineId ) )
			{
				m_NowCoroutineId = -1;
				m_bDeckApiConection = true;

				m_PresentList.Clear();
				m_PresentHistoryList.Clear();

				TransitionFSM( "TRANSITION" );
			}

			// Returns true as soon as the response has been consumed, which ends polling even if
			// the transition above was skipped.
			return true;
		}

		return false;
	}

	//================
	// Action系
	//================
	/// <summary>
	/// プレゼントアクセス用関数
	/// </summary>
	public void Action_Connection()
	{	
		// Value 0 requests unclaimed presents. The connecting overlay shown here is hidden again
		// by Notify when the server replies.
		m_ReceiveFlag = 0;

		VisibleConnectWithTouchNG();

		m_NowCoroutineId = PlayCoroutine( GetPresentAPI );
	}

	/// <summary>
	/// プレゼント履歴アクセス用関数
	/// </summary>
	public void Action_ConnectionHistory()
	{
		m_ReceiveFlag = 1;
		VisibleConnectWithTouchNG();

		m_NowCoroutineId = PlayCoroutine( GetPresentAPI );
	}

	//======================================
	// Public関数
	//======================================
	/// <summary>
	/// 接続API
	/// </summary>
	public bool GetUserTrainCardAPI()
	{
		// 初回接続
		if( m_bDeckApiConection )
		{
			// Follows the same pattern as GetPresentAPI and shares m_bDeckApiConection with it. If
			// the two were polled at the same time, only the first would send its request.
			cSystem.ServerMgr.Connect_GetUserTrainCard(
				this,
				cSystem.PrefMgr.UserData.Basic.UserId
				);

			m_bDeckApiConection = false;
		}
		
		// レスポンスを受け取った場合
		if( m_ConnectInfo.Data != null &&
			m_ConnectInfo.Data is cServerConnectManager.cReceiveGetCard )
		{
			// 情報設定
			var data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetCard;
			cSystem.PrefMgr.UserData.InitUserCard( data );
			// Both counters start from the number of cards the user owns. m_NowCardNum is the
			// baseline for the storage-limit checks in the claim methods.
			m_TempCardNum = m_NowCardNum = cSystem.PrefMgr.UserData.UserCard.Data.Length;

			m_ConnectInfo.Reset();

			//コルーチンが実行中でなければ
			if( !IsFirstActionCoroutine( m_NowCoroutineId ) )
			{
				m_NowCoroutineId = -1;
				m_bDeckApiConection = true;
				
				TransitionFSM( "TRANSITION" );
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// プレゼントアクセス用関数
	/// </summary>
	public void ActionGetUserTrainCard_Connection()
	{
		// Unlike Action_Connection, no connecting overlay is shown before this request.
		m_NowCoroutineId = PlayCoroutine( GetUserTrainCardAPI );
	}

	//======================================
	// NGUIのイベント通知
	//======================================
	/// <summary>
	/// サーバ情報
	/// </summary>
	/// <param name="subject">Subject.</param>
	public override bool Notify( cMonoBehaviourEx subject )
	{
		if( subject != null && subject.SubjectData != null )
		{
			if( subject is cServerConnectManager )
			{
				//! 通信中表示を非表示
				InvisibleConnect();

				// Handles every queued entry. For ConnectFinished, Argument[0] is the connect
				// type, Argument[1] the response object and Argument[2] the connect flag; the
				// polling methods then pick up the response.
				for( int i = 0; i < subject.SubjectData.Count(); ++i )
				{
					switch( subject.SubjectData[i].Command )
					{
						// データがあり契約中の場合
						case cnxDefine.eSendType.ConnectFinished:
						{
							m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
							m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
							m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

							switch( m_ConnectInfo.Type )
							{
								// Only the user-info reply is handled here directly. It is the
								// last request in the claim and retirement chains, so it refreshes
								// the top UI and opens the result popup that the flag selects.
								case cServerConnectManager.eConnectType.GetUserInfo:
									var data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetUserInfo;

									cSystem.PrefMgr.UserData.InitUserData( data.user_data );
									m_UpdownUI.SetTopUI();
									if (!m_PresentLocalCardAllSellFlg)
									{
										_PlayMakerFSM.SendEvent("PRESENTPOPUP");
									}
									else
									{
										_PlayMakerFSM.SendEvent("PRESENTLOCALSELLPOPUP");
									}
									break;
							}
							break;
						}

						// エラーの場合
						case cnxDefine.eSendType.ConnectError:
						// Error replies leave m_ConnectInfo.Data unchanged, so any method still
						// polling keeps returning false.
						case cnxDefine.eSendType.ConnectTimeOut:
						case cnxDefine.eSendType.ServerError:
							{
								break;
							}

						// マスターのダウンロードが必要
						case cnxDefine.eSendType.MasterUpdate:
							{
								break;
							}
					}

				}
			}

			// アセットバンドル
			else if( subject is cAssetBundleManager )
			{
				for( int i = 0; i < subject.SubjectData.Count(); ++i )
				{
					// ダウンロード完了
					GameObject prefab = subject.SubjectData[i].Argument[0] as GameObject;
					if( prefab != null )
					{
					}
				}
			}
		}

		// The base class always receives the notification, whichever subject sent it.
		return base.Notify( subject );
	}

	public void Action_ToSetPresentInfo()
	{
		// False makes Notify open the claim popup after the user-info reply, not the retirement
		// popup.
		m_PresentLocalCardAllSellFlg = false;
		m_NowCoroutineId = PlayCoroutine(Action_PresentInfo);
	}

	public void Action_ToSetPresentAllInfo()
	{
		m_PresentLocalCardAllSellFlg = false;
		m_NowCoroutineId = PlayCoroutine(Action_PresentAllInfo);
	}

	public void Action_ToSetPresentAllSell()
	{
		// True makes Notify open the retirement result popup after the user-info reply.
		m_PresentLocalCardAllSellFlg = true;
		m_NowCoroutineId = PlayCoroutine( Action_PresentAllSell );
	}

	public bool Action_PresentInfo(){	

		// m_FsmInvokeInit ensures the request is built and sent once per claim. It is set back to
		// true on every path that ends the claim, so the next claim can start.
		if(m_FsmInvokeInit){
			if( cSystem.PrefMgr.UserData.Present != null )
			{
				// カード上限チェック
				m_TempCardNum = m_NowCardNum;
				// Card presents (type 4) must fit in storage. Example: StorageMax 100 and 100
				// cards owned sends ERROR and returns without a request; with 99 owned, the
				// temporary count becomes 100 and the claim is sent.
				if( m_PresentList[ m_PresentSendIdx ].present_item_type == 4 )
				{
					if( m_TempCardNum >= cSystem.PrefMgr.UserData.Basic.StorageMax )
					{
						m_FsmInvokeInit = true;

						// カード上限のポップアップ表示
						_PlayMakerFSM.SendEvent( "ERROR" );

						return true;
					}
					else
					{
						m_TempCardNum++;
					}
				}

				// A single-claim request carries exactly one box id, taken from the row index
				// OnSelectList stored.
				int[] box_id_array = { m_PresentList[ m_PresentSendIdx ].present_box_id };

				cSystem.ServerMgr.Connect_PresentReceive(
				this,
				cSystem.PrefMgr.UserData.Basic.UserId,
				box_id_array
				);
			}
			else
			{
				TransitionFSM( "TRANSITION" );
			}
			m_FsmInvokeInit = false;
		}

		// Waits for a present-receive response. Any other data, or none, returns false so that
		// polling continues.
		if( m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceivePresentReceive){
			var data = m_ConnectInfo.Data as cServerConnectManager.cReceivePresentReceive;

			// エラー時エラーが発生した場合はポップアップ表示後接続フラグを破棄
			if( data.code == API_USER_ERROR ||
				data.code == API_PRESENT_ERROR ||
				data.code == API_PRESENT_CARD_NUM_OVER )
			{
				m_NowCoroutineId = -1;

				m_FsmInvokeInit = true;

				// エラーのポップアップ表示
				_PlayMakerFSM.SendEvent( "ERROR" );
			}
			else
			{
				// Logs the claimed item's type, id and count before the entry is removed from the
				// list.
				cSystem.SetBehaviorLog( (int)eBehaviorLog.PRESENT_RECEIVE, "プレゼント受取_item[" + m_PresentList[ m_PresentSendIdx ].present_item_type + "、" + m_PresentList[ m_PresentSendIdx ].present_item_id + "、" + m_PresentList[ m_PresentSendIdx ].present_item_num + "]" );
				m_ConnectInfo.Reset();

				//コルーチンが実行中でなければ
				if( !IsFirstActionCoroutine( m_NowCoroutineId ) )
				{
					m_NowCoroutineId = -1;

					m_FsmInvokeInit = true;

					// The entry is read at m_PresentSendIdx before RemoveAt shifts the list. The
					// remaining list replaces PrefMgr's present data, and the reserved card count
					// becomes the real count.
					m_GetPresentList.Add( m_PresentList[ m_PresentSendIdx ] );
					m_PresentList.RemoveAt( m_PresentSendIdx );
					
					//INIT
					cSystem.PrefMgr.UserData.InitPresentData( m_PresentList.ToArray() );
					m_NowCardNum = m_TempCardNum;
					
					// ユーザー情報取得API
					cSystem.ServerMgr.Connect_GetUserInfo( this, cSystem.PrefMgr.UserData.Login.UserId );
				}
			}
			return true;
		}
		return false;	
	}

	
	/// <summary>
	/// Claims every present that fits. Card presents that would exceed storage are skipped, and
	/// every other kind is always included.
	/// </summary>
	public bool Action_PresentAllInfo(){	

		List<int> box_id_list = new List<int>();

		if( m_FsmInvokeInit )
		{
			if( cSystem.PrefMgr.UserData.Present != null )
			{
				// カード上限チェック
				m_TempCardNum = m_NowCardNum;
				log = string.Empty;
				// Example: StorageMax 100, 98 cards owned, and three card presents plus one item.
				// The first two cards raise the count to 99 and then 100, the third card is
				// skipped, and the item is kept, so three ids are sent.
				for( int i = 0; i < m_PresentList.Count; i++ )
				{
					if( m_PresentList[ i ].present_item_type == 4 )
					{
						if( m_TempCardNum >= cSystem.PrefMgr.UserData.Basic.StorageMax )
						{
							continue;
						}
					}
					log = log + "item[" + m_PresentList[ i ].present_item_type + "、" + m_PresentList[ i ].present_item_id + "、" + m_PresentList[ i ].present_item_num + "]";
					box_id_list.Add( m_PresentList[ i ].present_box_id );
					m_GetPresentList.Add( m_PresentList[ i ] );
					if( m_PresentList[ i ].present_item_type == 4 ){
						m_TempCardNum++;
					}
				}
				
				int[] box_id_array = new int[ box_id_list.Count ];
				for( int i = 0; i < box_id_list.Count; i++ )
				{
					box_id_array[ i ] = box_id_list[ i ];
				}
				
				// Nothing claimable (for example, every present is a card and storage is full)
				// shows ERROR without a request.
				if( box_id_list.Count == 0 )
				{
					m_FsmInvokeInit = true;
					_PlayMakerFSM.SendEvent( "ERROR" );
					return true;
				}

				m_FsmInvokeInit = false;
				cSystem.ServerMgr.Connect_PresentReceive(
				this,
				cSystem.PrefMgr.UserData.Basic.UserId,
				box_id_array
				);
			}
			else
			{
				m_FsmInvokeInit = false;
				TransitionFSM( "TRANSITION" );
			}
		}

		// The bulk response is tested on its result field, and only the user and present error
		// codes take the error path.
		if( m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceivePresentReceive){
			var data = m_ConnectInfo.Data as cServerConnectManager.cReceivePresentReceive;

			// エラー時エラーが発生した場合はポップアップ表示後接続フラグを破棄
			if( data.result == API_USER_ERROR ||
				data.result == API_PRESENT_ERROR )
			{
				// On error, the tutorial is moved to its SWITCH_1 branch if it is playing, and the
				// error popup is shown.
				TransitionSwitchTutorial();

				// エラーのポップアップ表示
				_PlayMakerFSM.SendEvent( "ERROR" );
			}
			else
			{

				m_ConnectInfo.Reset();
				cSystem.SetBehaviorLog( (int)eBehaviorLog.PRESENT_BULKRECEIVE, "プレゼント受取_" + log );

				//コルーチンが実行中でなければ
				if( !IsFirstActionCoroutine( m_NowCoroutineId ) )
				{
					// On success, the tutorial is advanced. Each claimed entry is removed by
					// reference, the remaining list is saved to PrefMgr, and user info is
					// requested so that Notify opens the popup. m_GetPresentList is kept for
					// GetPresentList to draw.
					TransitionTutorial();

					m_NowCoroutineId = -1;
					m_NowCardNum = m_TempCardNum;
					foreach( cServerConnectManager.cPresentSaveData element in m_GetPresentList )
					{
						m_PresentList.Remove( element );
					}						
					

					//INIT
					cSystem.PrefMgr.UserData.InitPresentData( m_PresentList.ToArray() );
					
					// ユーザー情報取得API
					cSystem.ServerMgr.Connect_GetUserInfo( this, cSystem.PrefMgr.UserData.Login.UserId );
				}
			}

			// Re-armed on both the error and success paths, so a later bulk claim sends a new
			// request.
			m_FsmInvokeInit = true;
			return true;
		}
		return false;	
	}

	/// <summary>
	/// Sends ALLSELL to the FSM and re-arms m_FsmInvokeInit. The retirement request itself is sent
	/// by Action_PresentAllSellGo, which OnClickAllSellButtonGo starts.
	/// </summary>
	public bool Action_PresentAllSell()
	{

		m_FsmInvokeInit = true;
		this._PlayMakerFSM.SendEvent("ALLSELL");

		return true;
	}

	public bool Action_PresentAllSellGo()
	{
		if(m_FsmInvokeInit){
			if( cSystem.PrefMgr.UserData.Present != null )
			{			
				// プレゼントボックスIDをリストに入れる
				List<int> box_id_list = new List<int>();

				bool addFlg;
				addFlg = false;

				// Chooses the mode. If any row is checked, only checked rows are sent and the mode
				// argument is 1. Otherwise, every card present whose master card_type is Local is
				// sent with 0.
				for( int i = 0; i < m_PresentList.Count; i++ )
				{
					// チェックボックス付きが1つ以上あるか
					if( m_PresentList[ i ].presentList_onToggle == true ){
						addFlg = true;
						break;
					}
				}

				// Example: three card presents, none checked, two of them Local, gives two box ids
				// and mode 0. If any one row is checked, only the checked rows go.
				for( int i = 0; i < m_PresentList.Count; i++ )
				{
					if( addFlg == false )
					{
						// 種別「カード」かつ
						if( m_PresentList[ i ].present_item_type == 4 )
						{
							// 普通運転カード
							if( cSystem.DatabaseMgr.GetTrainInfo(m_PresentList[ i ].present_item_id).card_type == (int)TRAIN.CardType.Local ){
								box_id_list.Add(m_PresentList[i].present_box_id);
								// m_SellList records the entries sent, so that the same objects
								// can be removed from m_PresentList after the reply.
								m_SellList.Add(m_PresentList[ i ]);
							}
						}
					}
					else
					{
						if( m_PresentList[ i ].presentList_onToggle == true )
						{
							box_id_list.Add(m_PresentList[i].present_box_id);
							m_SellList.Add(m_PresentList[i]);
						}
					}
				}

				int[] box_id_array = new int[ box_id_list.Count ];
				for( int i = 0; i < box_id_list.Count; i++ )
				{
					box_id_array[ i ] = box_id_list[ i ];
				}

				m_FsmInvokeInit = false;
				cSystem.ServerMgr.Connect_PresentLocalCardAllSell(
				this,
				cSystem.PrefMgr.UserData.Basic.UserId,
				box_id_array,
				addFlg ? 1 : 0
				);
			}
			else
			{
				TransitionFSM( "TRANSITION" );
				ClearOnClickReceiveFlag();
			}
		}

		// 売却後の処理
		if( m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveLocalCardAllSell )
		{
			var data = m_ConnectInfo.Data as cServerConnectManager.cReceiveLocalCardAllSell;

			//エラーの場合、ポップアップ表示
			if( data.result == API_USER_ERROR )
			{
				TransitionSwitchTutorial();
				_PlayMakerFSM.SendEvent( "ERROR" );
			}
			else
			{
				m_ConnectInfo.Reset();

				// For each card id the server reports as retired, the first matching card present
				// is copied for the result popup. The break keeps this to one row per id, and it
				// runs before removal so the entries still exist.
				for ( int i = 0; i < data.sale_card_ids.Length; i++ ) 
				{
					for ( int j = 0; j < m_PresentList.Count; j++ ) 
					{
						if (m_PresentList[j].present_item_type == 4
							&& m_PresentList[j].present_item_id == data.sale_card_ids[i])
						{
							m_GetPresentLocalSellList.Add(m_PresentList[ j ]);
							break;
						}
					}
				}

				// Removal is by reference, using the entries recorded when the request was built.
				// Clearing m_SellList afterwards makes the next retirement start empty.
				foreach( cServerConnectManager.cPresentSaveData element in m_SellList )
				{
					m_PresentList.Remove( element );
				}

				m_SellList.Clear();

				cSystem.PrefMgr.UserData.InitPresentData( m_PresentList.ToArray() );

				// ユーザー情報取得API
				cSystem.ServerMgr.Connect_GetUserInfo( this, cSystem.PrefMgr.UserData.Login.UserId );
			}

			m_FsmInvokeInit = true;
			// Re-enables the claim and retire buttons, which OnClickAllSellButton blocked via
			// m_IsOnClickReceive.
			ClearOnClickReceiveFlag();
			return true;
		}
		return false;	
	}
	
	/// <summary>
	/// ホームへ行く
	/// </summary>
	public void OnGotoHome()
	{
		ProcGotoEvent( eAllocationType.Home );
		// The Main scene is loaded directly, whether or not the FSM GOTO was sent.
		Application.LoadLevel( "Main" );
	}

	public void OnGotoGarage()
	{
		ProcGotoEvent( eAllocationType.Garage );
		
	}

	public void OnGotoGreen()
	{		
		ProcGotoEvent( eAllocationType.Green );
	}

	public void OnGotoDiary()
	{
		ProcGotoEvent( eAllocationType.Diary );
	}

	public void OnGotoAvatar()
	{
		ProcGotoEvent( eAllocationType.Avatar );
	}

	public void OnGotoMenu()
	{
		ProcGotoEvent( eAllocationType.Menu );
	}

	public void OnGotoChallenge()
	{
		ProcGotoEvent( eAllocationType.Challenge );
	}

	public void OnGotoDailyMission()
	{
		// Loads the DailyMission scene through SceneCtrl and does not use the FSM destination
		// variable.
		cSystem.SceneCtrl.LoadLevel( "DailyMission", true );
	}
	
	/// <summary>
	/// NGUI設定
	/// </summary>
	public void SetTopUI(){

		// Each label is looked up by its path under Canvas/TopUI and skipped if the object or its
		// Text component is missing.
		Transform nameObj = this.gameObject.transform.Find( "Canvas/TopUI/Name" );
		if( nameObj != null )
		{
			Text label = nameObj.GetComponent<Text>() as Text;
			if( label != null &&
				cSystem.PrefMgr.UserData.Basic != null )
			{
				string nameLabel = cSystem.PrefMgr.UserData.Basic.Name;
				label.text = nameLabel;
			}
		}
		Transform levelObj = this.gameObject.transform.Find( "Canvas/TopUI/Level" );
		if( levelObj != null )
		{
			Text label = levelObj.GetComponent<Text>() as Text;
			if( label != null )
			{
				int levelLabel = cSystem.PrefMgr.UserData.Basic.Rank;
				label.text = "" + levelLabel;
			}
		}

		Transform coinObj = this.gameObject.transform.Find( "Canvas/TopUI/Coin/CoinText" );
		if( coinObj != null )
		{
			Text label = coinObj.GetComponent<Text>() as Text;
			if( label != null )
			{
				int coinLabel = cSystem.PrefMgr.UserData.Basic.Coin;
				label.text = "" + coinLabel;
			}
		}
		Transform icocaObj = this.gameObject.transform.Find( "Canvas/TopUI/Icoca/IcocaText" );
		if( icocaObj != null )
		{
			Text label = icocaObj.GetComponent<Text>() as Text;
			if( label != null )
			{
				int icocaLabel = cSystem.PrefMgr.UserData.Basic.Icoca;
				label.text = "" + icocaLabel;
			}
		}

		Transform staminaObj = this.gameObject.transform.Find( "Canvas/TopUI/Stamina/StaminaNext" );
		if( staminaObj != null )
		{
			Text label = staminaObj.GetComponent<Text>() as Text;
			if(label != null)
			{
				int staminaLabel = cSystem.PrefMgr.UserData.Basic.Stamina;
				int staminaMaxLabel = cSystem.PrefMgr.UserData.Basic.StaminaMax;
				label.text = "" + staminaLabel + "/" + staminaMaxLabel;
			}
		}
		// Unlike the labels, the bar object is dereferenced right after the lookup, so StaminaBar
		// must exist under this path.
		var staminaBarObj = this.gameObject.transform.Find( "Canvas/TopUI/Stamina/StaminaBar" ).GetComponent<RectTransform>() as RectTransform;
		if( staminaBarObj != null )
		{
			var staminaLabel = cSystem.PrefMgr.UserData.Basic.Stamina;
			var staminaMaxLabel = cSystem.PrefMgr.UserData.Basic.StaminaMax;
			// The bar's X scale is the stamina fraction. Example: stamina 30 of a maximum 60 gives
			// a scale of 0.5.
			var staminaR = (float)staminaLabel / (float)staminaMaxLabel;
			staminaBarObj.SetLocalScaleX( staminaR );
		}

		Transform distanceObj = this.gameObject.transform.Find( "Canvas/TopUI/Mileage/MileageNext" );
		if( distanceObj != null )
		{
			Text label = distanceObj.GetComponent<Text>() as Text;
			if(label != null)
			{
				int now = cSystem.PrefMgr.UserData.Basic.Mileage;
				int prev = cSystem.PrefMgr.UserData.Basic.PrevMileage;
				int next = cSystem.PrefMgr.UserData.Basic.NextMileage;
				// Shows the distance still needed. Example: NextMileage 1200 and Mileage 1000
				// shows 200.
				int distanceLabel = next - now;
				label.text = "あと" + distanceLabel + "km";
			}
		}
		var distanceBarObj = this.gameObject.transform.Find( "Canvas/TopUI/Mileage/MileageBar" ).GetComponent<RectTransform>() as RectTransform;
		if( distanceBarObj != null )
		{
			var now = cSystem.PrefMgr.UserData.Basic.Mileage;
			var prev = cSystem.PrefMgr.UserData.Basic.PrevMileage;
			var next = cSystem.PrefMgr.UserData.Basic.NextMileage;

			// Example: PrevMileage 0, Mileage 500, NextMileage 1000 gives an X scale of 0.5. The
			// float cast on next keeps the division from truncating.
			var distanceR = ( prev + now ) / (float)next;
			distanceBarObj.SetLocalScaleX( distanceR );

		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	private void InitState(){
		// Empties all four lists so that the next list build refills from PrefMgr, and resets the
		// popup mode to claim.
		m_PresentList.Clear();
		m_PresentHistoryList.Clear();
		m_GetPresentList.Clear();
		m_GetPresentLocalSellList.Clear();
		m_PresentLocalCardAllSellFlg = false;
	}
	
	/// <summary>
	/// プレゼントリストの生成
	/// </summary>
	public void PresentListUpdate()
	{
		int i = 0;

		SearchBtnAry.Clear();

		// Child objects are collected first and destroyed afterwards, because destroying while
		// enumerating the transform would change the enumeration. Immediate destruction keeps old
		// rows out of this frame's layout.
		if( m_PresentListContents != null )
		{
			List<GameObject> ct = new List<GameObject>();
			foreach(Transform n in m_PresentListContents.transform) 
			{ 
				ct.Add(n.gameObject);
			}
			for (i = 0; i < ct.Count; i++ )
			{
				UnityEngine.Object.DestroyImmediate(ct[i]);
			}
		}

		// 変なものが入っていたら解決
		if( m_PresentList.Count == 0 || m_PresentList == null )
		{
			// push Present List
			for( i = 0;
					i < cSystem.PrefMgr.UserData.Present.PresentData.Length;
				i++ )
			{
				// The list is refilled only when it is empty. Only unclaimed presents
				// (receive_flag 0) are taken, their check marks are reset, and they are sorted by
				// m_SortType. Claim handlers therefore edit the list themselves.
				if ( cSystem.PrefMgr.UserData.Present.PresentData[ i ].receive_flag == 0 )
				{
					m_PresentList.Add(
						cSystem.PrefMgr.UserData.Present.PresentData[ i ]
					);
					m_PresentList[ m_PresentList.Count - 1 ].presentList_onToggle = false;
				}
			}

			// ソート 入手順、種別順
			switch( m_SortType )
			{
				case 0:
				{
					PresentListSortGetDate();
					break;
				}
				case 1:
				{
					SortPrefecture();
					break;
				}
			}
		}

		if (m_AllButton != null)
		{
			// The bulk button is disabled when there are no presents to claim.
			m_AllButton.interactable = (m_PresentList.Count != 0);
		}

		// テキストの設定
		setLocalButtonText();

		// ページ設定
		SetPresentBoxNum( 1 );

		// m_PresentListから表示するプレゼントデータを取り出す
		int index = ( m_PageNow - 1 ) * PRESENT_DISPLAY_MAX;
		// Slices out the current page. Example: page 3 starts at index 100 and shows rows 100 to
		// 149, or fewer if the list ends sooner.
		for( i = index; i < m_PresentList.Count && i < index + PRESENT_DISPLAY_MAX; i++  ) 
		{
			var btn_obj = GameObject.Instantiate( m_Prefab ) as GameObject;
			btn_obj.SetActive( true );
			// データ設定
			SetTextFileld(btn_obj, m_PresentList[i], 1);

			GameObject btnBGObj = btn_obj.transform.Find( "BG" ).gameObject as GameObject;
			UnityEngine.UI.Button button = btnBGObj.gameObject.GetComponent<UnityEngine.UI.Button>();
			// Copies the loop index so that each click closure keeps its own row index. The index
			// refers to m_PresentList as it is now, which stays valid until the next rebuild.
			int _n = i;
			button.onClick.AddListener( ( ) => OnSelectList( _n ) );		

			if( null != m_PresentListContents )
			{
				btn_obj.transform.SetParent( m_PresentListContents.transform, false );
			}

			// 普通運転カードチェックボタン.
			// チェックボタン設定
			GameObject toggleObj = btn_obj.transform.Find( "Toggle" ).gameObject as GameObject;
			UnityEngine.UI.Toggle toggle = toggleObj.gameObject.GetComponent<UnityEngine.UI.Toggle>();
			// The toggle is cleared and then restored from presentList_onToggle, so check marks
			// survive page changes and re-sorts.
			toggle.isOn = false;
			
			// 種別カード＝4
			if(m_PresentList[i].present_item_type == 4)
			{
				// チェックボタン表示
				cExtensions.SafeSetActivate( toggle, true );

				if( m_PresentList[i].presentList_onToggle )
				{
					toggle.isOn = true;
					if(m_LocalTrainSell != null)
					{
						setLocalButtonText();
					}
				}
				

				// プレゼント詳細ページ
				cLongPress longPress = btnBGObj.GetComponent<cLongPress>();	
				int index2 = i;
				// When a long press completes, it sets m_IsOnLongPress and opens the card's web
				// detail. OnSelectList then ignores the click that ends the long press. A new
				// press clears the flag.
				longPress.AddEvent( cLongPress.eCallBackType.Complete, ( ) => { 
					m_IsOnLongPress = true;

					OnWebViewTitle (m_PresentList [index2].present_item_id);
				} );
				longPress.AddEvent( cLongPress.eCallBackType.Start, ( ) => { 
					m_IsOnLongPress = false;
				} );
			}
			else
			{
				// チェックボタン非表示
				cExtensions.SafeSetActivate( toggle, false );
			}	

			//チェックボタンを押した場合の配列にIDを住まわせておきましょう
			int __n = i; //unity 5 に必要らしい
			// The listener is added after isOn was set above, so restoring the check state does
			// not call toggleChange.
			toggle.onValueChanged.AddListener( ( bool value ) => toggleChange(value, __n ) );
			SearchBtnAry.Add(  btn_obj );
		}
		
		// ページ位置　表示駆動
		SetButtonColor();
		
		// スクロールビューの高さ設定
		m_PresentListPanel.verticalNormalizedPosition = 1.0f;
	}

	// プレゼントリストでトグル処理が変更
	private void toggleChange( bool flag, int i )
	{
		// Stores the check state on the present entry itself, then lets setLocalButtonText rescan
		// every entry to choose the retirement labels.
		m_PresentList [i].presentList_onToggle = flag;
		bool b = false;

		// 普通運転カードが一つでもチェックされていればtrue
		if( flag )
		{
			b = true;
		}
		else{
			for( int k = 0; k < m_PresentList.Count; k++ )
			{
				if( m_PresentList[ k ].presentList_onToggle )
				{
					b = true;
					break;
				}
			}
		}

		setLocalButtonText();
	}

	/// <summary>
	/// プレゼントリストの生成
	/// </summary>
	public void PresentHistoryListUpdate()
	{
		int i = 0;

		SearchBtnAry.Clear();

		if( m_PresentHistoryContents != null )
		{
			List<GameObject> ct = new List<GameObject>();
			foreach(Transform n in m_PresentHistoryContents.transform) 
			{ 
				ct.Add(n.gameObject);
			}
			for (i = 0; i < ct.Count; i++ )
			{
				UnityEngine.Object.DestroyImmediate(ct[i]);
			}
		}

		// 変なものが入っていたら解決
		if( m_PresentHistoryList.Count == 0 || m_PresentHistoryList == null )
		{
			// push Present List
			for( i = 0;
				i < cSystem.PrefMgr.UserData.Present.PresentData.Length;
				i++ )
			{
				// The history list is refilled only when empty, from presents with receive_flag 1.
				// History rows get no click, long-press or toggle handlers.
				if ( cSystem.PrefMgr.UserData.Present.PresentData[ i ].receive_flag == 1 )
				{
					m_PresentHistoryList.Add(
					cSystem.PrefMgr.UserData.Present.PresentData[ i ]
					);
				}
			}

			// ソート 入手順、種別順
			switch( m_SortType )
			{
				case 0:
				{
					HistorySortGetDate();
					break;
				}
				case 1:
				{
					HistorySortPrefecture();
					break;
				}
			}
		}

		// ページ設定
		SetPresentBoxNum( 2 );

		// Uses the same page slicing as the unclaimed list, with page counts from
		// SetPresentBoxNum(2).
		int index = ( m_PageNow - 1 ) * PRESENT_DISPLAY_MAX;
		// m_PresentHistoryListから表示するプレゼントデータを取り出す
		for( i = index; i < m_PresentHistoryList.Count && i < index + PRESENT_DISPLAY_MAX; i++  ) 
		{
			var btn_obj = GameObject.Instantiate( m_HistoryPrefab ) as GameObject;
			btn_obj.SetActive( true );
			// データ設定
			SetTextFileld(btn_obj, m_PresentHistoryList[i], 2);

			if( null != m_PresentHistoryContents )
			{
				btn_obj.transform.SetParent( m_PresentHistoryContents.transform, false );
			}
			SearchBtnAry.Add(  btn_obj );
		}
		
		// ページ位置　表示駆動
		SetButtonColor();
		
		// スクロールビューの高さ設定
		m_PresentHistoryPanel.verticalNormalizedPosition = 1.0f;
	}
	
	
	/// <summary>
	/// プレゼントポップアップリストの生成
	/// </summary>
	private void GetPresentList()
	{
		int i = 0;
		// The popup container is found by name in the scene. If it is absent, rows are still
		// created but are not parented to it.
		GameObject obj = GameObject.Find( "GetPresentList" );
		
		SearchBtnAry.Clear();

		if( obj != null )
		{
			List<GameObject> ct = new List<GameObject>();
			foreach(Transform n in obj.transform) { 
				ct.Add(n.gameObject);
			}
			for (i = 0; i < ct.Count; i++ )
			{
				UnityEngine.Object.DestroyImmediate(ct[i]);
			}
		}

		for( i = 0; i < m_GetPresentList.Count; i++ )
		{
			if( m_GetPresentList[ i ] == null ){
				continue;
			}			
			var btn_obj = GameObject.Instantiate( m_GetPresentPrefab ) as GameObject;
			SetPopupTextFileld(btn_obj, m_GetPresentList[ i ]);
			SearchBtnAry.Add(  btn_obj );
			
			// 絶対位置を調整
			RectTransform rectTransformComponent = SearchBtnAry[ i ].GetComponent<RectTransform>() ;
			Vector2 position = rectTransformComponent.anchoredPosition ;
			// Rows are stacked by index. Example: with a row height of 80, the third row (i = 2)
			// is placed at y = 160.
			position.y = rectTransformComponent.sizeDelta.y * i ;
			rectTransformComponent.localPosition = new Vector2 (0, position.y );

			if( null != obj )
			{
				SearchBtnAry[ i ].transform.SetParent( obj.transform, false );
			}
		}
		// Cleared after drawing, so the next claim popup shows only the items from that claim.
		m_GetPresentList.Clear();
	}

	/// <summary>
	/// プレゼントリストの生成
	/// </summary>
	private void SetPopupTextFileld( GameObject obj, cServerConnectManager.cPresentSaveData data ){
		if( obj == null )
		{
			return;
		}
		if( data == null )
		{
			return;
		}
		// タイトル
		GameObject labelObjTitle = obj.transform.Find( "Title" ).gameObject as GameObject;
		UnityEngine.UI.Text textTitle = labelObjTitle.gameObject.GetComponent<UnityEngine.UI.Text>();
		
		// 個数
		GameObject labelObjNum = obj.transform.Find( "Num" ).gameObject as GameObject;
		UnityEngine.UI.Text textNum = labelObjNum.gameObject.GetComponent<UnityEngine.UI.Text>();

		// タイトル情報
		GameObject labelObjTitleInfo = obj.transform.Find( "Space" ).gameObject as GameObject;
		UnityEngine.UI.Text textTitleInfo = labelObjTitleInfo.gameObject.GetComponent<UnityEngine.UI.Text>();

		// プレゼントのデータ取得
		//   1:ガチャチケ
		//   2:スピンドル
		//   3:アイテム
		//   4:運転カード
		//   5:アバター衣装
		int item_id = data.present_item_id;
		// Types 1 and 2 use the fixed item-master ids 1 and 2 for the name lookup. All other types
		// look up their own present_item_id.
		switch( data.present_item_type ) {
			case 1: item_id = 1; break;// ガチャチケ
			case 2: item_id = 2; break;// スピンドル
			case 4: break;// カード
			case 5: break;// アバター衣装
		}

		// データ設定
		if( data.present_item_type == 4 )
		{
			textTitle.text = GetTrainName( item_id );
		}
		else if( data.present_item_type == 5 )
		{	// アバター衣装
			cServerConnectManager.cAvatarData wk = cSystem.DatabaseMgr.GetAvatarInfo( item_id );
			if( wk != null ) {
				textTitle.text = wk.avatar_name;
			}
		}
		else if( data.present_item_type == 6 )
		{	// ANDON
			cServerConnectManager.cItemData wk = cSystem.DatabaseMgr.GetItemInfo( (int)eItemId.itemANDON );
			if( wk != null ) {
				textTitle.text = wk.item_name;
			}
		}
		else if( data.present_item_type == 7 )
		{	// レイアウトパーツ
			cServerConnectManager.cHomeLayoutParts wk = cSystem.DatabaseMgr.GetHomeLayoutParts( item_id );
			if( wk != null ) {
				textTitle.text = wk.name;
			}
		}
		else
		{
			cServerConnectManager.cItemData wk = cSystem.DatabaseMgr.GetItemInfo( item_id );
			if( wk != null ) {
				textTitle.text = wk.item_name;
			}
		}
		// In claim mode, the row shows the quantity. In retirement mode, the quantity is blanked
		// and the card's sale price is shown in the Space label.
		if( !m_PresentLocalCardAllSellFlg )
		{
			textNum.text = "" + data.present_item_num;
		}
		else
		{
			textNum.text = "";
			textTitleInfo.text = GetTrainSellCoin( item_id ) + "コイン";
		}
	}

	/// <summary>
	/// プレゼントリストの生成
	/// </summary>
	private void SetTextFileld( GameObject obj, cServerConnectManager.cPresentSaveData data , int logFlag)
	{
		if( data == null )
		{
			return;
		}

		// itemid and itemidType drive both the icon and the title. itemid may be replaced by a
		// fixed id for types 1 and 2.
		int itemid = data.present_item_id;
		int itemidType = data.present_item_type;

		// アイコン
		GameObject imageObj = obj.transform.Find( "PresentImage/Icon" ).gameObject as GameObject;
		GameObject imageavtObj = obj.transform.Find( "PresentImage/Icon2" ).gameObject as GameObject;
		cExtensions.SafeSetActivate( imageObj, true );
		cExtensions.SafeSetActivate( imageavtObj, false );
		bool flg = false;
		int iconID = 0;


		// プレゼントのデータ取得
		//   1:ガチャチケ
		//   2:スピンドル
		//   3:アイテム
		//   4:運転カード
		//   5:アバター衣装
		//   6:ANDON
		//   7:レイアウトパーツ
		switch( itemidType )
		{
			// When flg is set, an item sprite or an avatar icon is used. Type 4 and unknown types
			// leave flg false and get a train-card icon instead.
			case 1: // ガチャチケ
			{
				flg = true;
				itemid = 1;
				iconID = (int)eItemIconId.GachaTicket_03;
				break;
			}
			case 2: // スピンドル
			{
				flg = true;
				itemid = 2;
				iconID = (int)eItemIconId.CoinL;
				break;
			}

			case 3: // アイテム
			{
				flg = true;
				cServerConnectManager.cItemData m_CardInfoData;
				// The item master entry is dereferenced without a check, so it must exist for any
				// present of type 3, 6 or 7.
				m_CardInfoData = cSystem.DatabaseMgr.GetItemInfo(itemid);
				iconID = m_CardInfoData.item_icon;
				break;
			}

			case 4: // カード
			{
				iconID = GetTrainId( itemid );
				break;
			}

			case 5: // アバター衣装
			{
				flg = true;
				cExtensions.SafeSetActivate( imageObj, false );
				cExtensions.SafeSetActivate( imageavtObj, true );
				break;
			}

			case 6: // ANDON
			{
				flg = true;
				cServerConnectManager.cItemData m_CardInfoData;
				m_CardInfoData = cSystem.DatabaseMgr.GetItemInfo((int)eItemId.itemANDON);
				iconID = m_CardInfoData.item_icon;
				break;
			}

			case 7: // レイアウトパーツ
			{
				flg = true;
				cServerConnectManager.cItemData m_CardInfoData;
				m_CardInfoData = cSystem.DatabaseMgr.GetItemInfo((int)eItemId.itemLAYOUTPARTS);
				iconID = m_CardInfoData.item_icon;
				break;
			}
		}

		// データ設定
		if( flg )
		{
			Image icon = imageObj.GetComponent<Image>();
			if(itemidType == 5){
				imageavtObj.GetComponent<cAvatarIcon>().SetAvatarID(itemid,true);
				imageavtObj.SetLocalScale(0.56f);
			}
			else
			{
				// The item sprite is loaded from Resources by icon number under Texture/Item.
				icon.sprite = Resources.Load<Sprite>("Texture/Item/item_"+ iconID );
			}
		}
		else
		{
			// アイコン
			string icon_name = "train_card_icon_" + iconID.ToString("D4");
			cGraphicAutoBind graphAutoBind = cGraphicAutoBind.Create( imageObj, "traincard/traincard_icon_list/" + icon_name, icon_name );
			int strStep = GetTrainStrStep( itemid ); 
			GameObject _star = imageObj.Child("star");
			if(_star != null)
			{
				_star.SafeSetActivate( true );
				// Both star labels show the card's str_step, and an unknown card shows level 0.
				_star.GetComponentInChild<Text>("TextLv").text = "Lv" + strStep.ToString();
				_star.GetComponentInChild<Text>("TextLv2").text = "Lv" + strStep.ToString();
			}
		}
		
		// タイトル
		GameObject labelObjTitle = obj.transform.Find( "Title" ).gameObject as GameObject;
		UnityEngine.UI.Text textTitle = labelObjTitle.gameObject.GetComponent<UnityEngine.UI.Text>();
		
		// 個数
		GameObject labelObjNum = obj.transform.Find( "Num" ).gameObject as GameObject;
		UnityEngine.UI.Text textNum = labelObjNum.gameObject.GetComponent<UnityEngine.UI.Text>();

		// 日付
		GameObject labelObjDailyNum = obj.transform.Find( "DailyNum" ).gameObject as GameObject;
		UnityEngine.UI.Text textDailyNum = labelObjDailyNum.gameObject.GetComponent<UnityEngine.UI.Text>();

		if( itemidType == 4 )
		{
			textTitle.text = GetTrainName( itemid );
		}
		else if( itemidType == 5 )
		{	// アバター衣装
			cServerConnectManager.cAvatarData wk = cSystem.DatabaseMgr.GetAvatarInfo( itemid );
			if( wk != null ) {
				textTitle.text = wk.avatar_name;
			}
			itemid = 100;
		}
		else if( itemidType == 6 )
		{	// ANDON
			cServerConnectManager.cItemData wk = cSystem.DatabaseMgr.GetItemInfo( (int)eItemId.itemANDON );
			if( wk != null ) {
				textTitle.text = wk.item_name;
			}
		}
		else if( itemidType == 7 )
		{	// レイアウトパーツ
			cServerConnectManager.cHomeLayoutParts wk = cSystem.DatabaseMgr.GetHomeLayoutParts( itemid );
			if( wk != null ) {
				textTitle.text = wk.name;
			}
		}
		else
		{
			cServerConnectManager.cItemData wk = cSystem.DatabaseMgr.GetItemInfo( itemid );
			if( wk != null ) {
				textTitle.text = wk.item_name;
			}
		}
		// The quantity suffix depends on the type; see CreateItemText.
		CreateItemText( itemidType, "" + data.present_item_num, textNum );

		// メッセージ
		GameObject labelObjTitleInfo2 = obj.transform.Find( "TitleInfo" ).gameObject as GameObject;
		UnityEngine.UI.Text textTitleInfo2 = labelObjTitleInfo2.gameObject.GetComponent<UnityEngine.UI.Text>();
		cServerConnectManager.cPresentMessageData wk2 = cSystem.DatabaseMgr.GetPresentMessageInfo( data.present_message_id );

		if( wk2 != null ) {
			textTitleInfo2.text = wk2.message_body.ToString();
		}

		// The unclaimed list (1) shows the expiry date and history (2) shows the receive date,
		// with hyphens turned into slashes. A null date shows the fixed no-limit text.
		if( logFlag == 1 )
		{
			if( data.expire_date != null )
			{
				textDailyNum.text = data.expire_date.Replace("-", "/");
			}
			else
			{
				textDailyNum.text = "期限なし";
			}
		}
		else if( logFlag == 2 )
		{
			if( data.receive_date != null )
			{
				textDailyNum.text = data.receive_date.Replace("-", "/");
			}
			else
			{
				textDailyNum.text = "期限なし";
			}
		}
	}

	/// <summary>
	/// Returns the card_id from the train master, or 0 if the card is unknown. This value picks the
	/// icon and the web-detail page.
	/// </summary>
	private int GetTrainId(int id)
	{
		cServerConnectManager.cTrainCardData wk = cSystem.DatabaseMgr.GetTrainInfo( id );
		if( wk != null ) {
			return wk.card_id;
		}

		return 0;
	}

	/// <summary>
	/// Joins the kana reading and the card name with a space, or returns an empty string for an
	/// unknown card.
	/// </summary>
	private string GetTrainName( int id ){
		cServerConnectManager.cTrainCardData wk = cSystem.DatabaseMgr.GetTrainInfo( id );
		if( wk != null ) {
			return wk.card_name_kana + " " + wk.card_name;
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns the sale price as text for the retirement popup, or an empty string for an unknown
	/// card.
	/// </summary>
	private string GetTrainSellCoin( int id ){
		cServerConnectManager.cTrainCardData wk = cSystem.DatabaseMgr.GetTrainInfo( id );
		if( wk != null ) {
			return wk.sale_price.ToString();
		}
		
		return string.Empty;
	}

	/// <summary>
	/// ストラクチャーステップ
	/// </summary>
	/// <param name="id">Identifier.</param>
	private int GetTrainStrStep( int id ){
		cServerConnectManager.cTrainCardData wk = cSystem.DatabaseMgr.GetTrainInfo( id );
		if( wk != null ) {
			return wk.str_step;
		}

		return 0;
	}

	/// <summary>
	/// アイテムによる文章設定
	/// </summary>
	/// <param name="itemidType">Item type.</param>
	/// <param name="inStr">String.</param>
	/// <param name="outStr">Text.</param>
	public void CreateItemText( int itemidType, string inStr, UnityEngine.UI.Text outStr ){
		// Type 1 takes a count suffix after the number. Every other type, including unknown ones,
		// is prefixed with a multiplication sign.
		switch( itemidType ) {
		case 1: // ガチャチケ
			outStr.text = inStr + "枚"; 
			break;
		case 2: // スピンドル
			outStr.text = "× " + inStr;
			break;
		case 3: // アイテム
			outStr.text = "× " + inStr;
			break;
		default:
			outStr.text = "× " + inStr;
			break;
		}
	}

	// プレゼント一括引退リストの生成
	private void GetPresentLocalSellList(){
		int i = 0;
		GameObject obj = GameObject.Find( "GetPresentList" );

		SearchBtnAry.Clear();

		if( obj != null )
		{
			List<GameObject> ct = new List<GameObject>();
			foreach(Transform n in obj.transform) { 
				ct.Add(n.gameObject);
			}
			for (i = 0; i < ct.Count; i++ )
			{
				UnityEngine.Object.DestroyImmediate(ct[i]);
			}
		}

		// The empty marker is shown when the server reported no retired cards, and hidden
		// otherwise.
		if( m_GetPresentLocalSellList.Count == 0 ){
			m_LocalTrainSellEmpty.SetActive( true );
		} else {
			m_LocalTrainSellEmpty.SetActive( false );
		}

		// Builds the retirement popup rows the same way GetPresentList builds claim rows. Because
		// m_PresentLocalCardAllSellFlg is true here, each row shows a sale price.
		for( i = 0; i < m_GetPresentLocalSellList.Count; i++ )
		{
			if( m_GetPresentLocalSellList[ i ] == null ){
				continue;
			}			
			var btn_obj = GameObject.Instantiate( m_GetPresentPrefab ) as GameObject;
			SetPopupTextFileld( btn_obj, m_GetPresentLocalSellList[ i ] );
			SearchBtnAry.Add(  btn_obj );
			
			// 絶対位置を調整
			RectTransform rectTransformComponent = SearchBtnAry[ i ].GetComponent<RectTransform>() ;
			Vector2 position = rectTransformComponent.anchoredPosition ;
			position.y = rectTransformComponent.sizeDelta.y * i ;
			rectTransformComponent.localPosition = new Vector2 (0, position.y );

			if( null != obj )
			{
				SearchBtnAry[ i ].transform.SetParent( obj.transform, false );
			}
		}
		// Cleared after drawing, so the next retirement popup starts empty.
		m_GetPresentLocalSellList.Clear();
	}
	
	
	/// <summary>
	/// プレゼントボックスのページ設定
	/// </summary>
	private void SetPresentBoxNum( int state )
	{
		switch( state ){
		case 1:
		{
			// Ceiling division. 120 entries give 2 + 1 = 3 pages, 100 give 2, and 0 still gives
			// one page. m_PageNow is then clamped so that a shrunken list never leaves the current
			// page past the end.
			if( m_PresentList.Count == 0 )
			{
				m_PageMax = 1;
			}
			else if( m_PresentList.Count % PRESENT_DISPLAY_MAX == 0 )
			{
				m_PageMax = m_PresentList.Count / PRESENT_DISPLAY_MAX;
			}
			else
			{
				m_PageMax = m_PresentList.Count / PRESENT_DISPLAY_MAX + 1;
			}
			m_PresentMax.text = "" + m_PageMax;
			
			// ページ数が規定を超えたら
			if( m_PageNow > m_PageMax )
			{
				m_PageNow = m_PageMax ;
			}
			m_PresentNum.text = "" + m_PageNow;
			break;
		}
		default:
		{
			// Any state other than 1 counts history pages.
			if( m_PresentHistoryList.Count == 0 )
			{
				m_PageMax = 1;
			}
			else if( m_PresentHistoryList.Count % PRESENT_DISPLAY_MAX == 0 )
			{
				m_PageMax = m_PresentHistoryList.Count / PRESENT_DISPLAY_MAX;
			}
			else
			{
				m_PageMax = m_PresentHistoryList.Count / PRESENT_DISPLAY_MAX + 1;
			}
			m_PresentMax.text = "" + m_PageMax;
			
			// ページ数が規定を超えたら
			if( m_PageNow > m_PageMax )
			{
				m_PageNow = m_PageMax ;
			}
			m_PresentNum.text = "" + m_PageNow;
			break;
		}
		}
		
	}
	
	/// <summary>
	/// ボタンの色
	/// </summary>
	private void SetButtonColor()
	{		
		// First and back are enabled from page 2 onward, and next and end while below the last
		// page. Example: page 1 of 1 disables all four.
		bool firstFlag = m_PageNow >= 2 ;
		bool backFerg = m_PageNow >= 2 ;
		bool nextFerg = m_PageNow < m_PageMax ;
		bool endFerg = m_PageNow < m_PageMax;
		
		SetButtonColor( firstFlag, backFerg, nextFerg, endFerg );
		
	}
	
	
	/// <summary>
	/// ボタンの色
	/// </summary>
	private void SetButtonColor( bool firstflag, bool backflag, bool nextflag, bool endflag )
	{
		m_First.GetComponent<UnityEngine.UI.Button>().interactable = firstflag;
		m_Back.GetComponent<UnityEngine.UI.Button>().interactable = backflag;
		
		m_Next.GetComponent<UnityEngine.UI.Button>().interactable = nextflag;
		m_End.GetComponent<UnityEngine.UI.Button>().interactable = endflag;
	}
	
	//=========================================================
	// 受け取るプレゼント選択リストボタン用
	//=========================================================
	/// <summary>
	/// 受け取るプレゼント選択リストボタン用
	/// </summary>
	public void OnSelectList( int n )
	{
		// Swallows the click that comes right after a completed long press, so holding a row opens
		// its detail without claiming it.
		if ( m_IsOnLongPress )
		{
			m_IsOnLongPress = false;
			return;
		}
		// Only one claim can start at a time. The block lasts until ClearOnClickReceiveFlag runs.
		if( !m_IsOnClickReceive )
		{
			// The index must be stored before the coroutine starts, because Action_PresentInfo
			// reads it on its first poll.
			m_PresentSendIdx = n;
			Action_ToSetPresentInfo();
			m_IsOnClickReceive = true;
		}
		
	}
	
	/// <summary>
	/// BulkButton? 
	/// </summary>
	public void OnClickBulkButton()
	{		
		// Shares the same guard as single claims, so a bulk claim cannot overlap a single one.
		if( !m_IsOnClickReceive )
		{
			TransitionTutorial();
			Action_ToSetPresentAllInfo();				
			m_IsOnClickReceive = true;
		}
	}

	public void OnClickAllSellButton()
	{
		if( !m_IsOnClickReceive )
		{
			TransitionTutorial();
			Action_ToSetPresentAllSell();
			m_IsOnClickReceive = true;
		}
	}
	
	public void OnClickAllSellButtonGo()
	{
		// Starts the polled retirement request that Action_PresentAllSell prepared.
		m_NowCoroutineId = PlayCoroutine( Action_PresentAllSellGo );
	}
	
	/// <summary>
	/// ページ切り替え
	/// </summary>
	/// <param name="state">State.</param>
	public void OnPageChange( int state )
	{		
		switch( state ){
		case PRESENT_STATE_BUTTON_NEXT:			// 次へボタン
			m_PageNow++;
			break;
		case PRESENT_STATE_BUTTON_BACK:			// 戻るボタン
			m_PageNow--;
			break;
		case PRESENT_STATE_BUTTON_FIRST:			// 最初のリストへボタン
			m_PageNow = 1;
			break;
		case PRESENT_STATE_BUTTON_END:			// 最後のリストへボタン
			m_PageNow = m_PageMax;
			break;
		}
		
		// Clamps after any change. Example: on page 3 of 3, NEXT gives 4, which is clamped back to
		// 3, and the current tab is rebuilt.
		if( m_PageNow < 1 )
		{
			m_PageNow = 1;
		}
		if( m_PageNow > m_PageMax ){
			m_PageNow = m_PageMax;
		}
		
		switch( m_bPresentShowFlag ){
		case 1:	// リスト
			PresentListUpdate();
			break;
		case 2:	// 履歴
			PresentHistoryListUpdate();
			break;
		}
	}
	
	/// <summary>
	/// ボタン変更
	/// </summary>
	/// <param name="state">State.</param>
	public void OnTabChange( int state )
	{
		// フラグ修正
		m_bPresentShowFlag = state;	
		// Switching tabs always returns to page 1, and the chosen list is re-sorted with the
		// current m_SortType before it is rebuilt.
		m_PageNow = 1;
		
		switch( m_bPresentShowFlag ){
		case 1:	// リスト
			// ソート条件で切り替え
			switch( m_SortType )
			{
				case 0:
				{
					PresentListSortGetDate();
					break;
				}
				case 1:
				{
					SortPrefecture();
					break;
				}
			}
			PresentListUpdate();
			break;
		case 2:	// 履歴
			// ソート条件で切り替え
			switch( m_SortType )
			{
				case 0:
				{ 
					HistorySortGetDate();
					break;
				}
				case 1:
				{
					HistorySortPrefecture();
					break;
				}
			}
			PresentHistoryListUpdate();
			break;
		}
	}
	
	/// <summary>
	/// リストの表示された項目のボタンが押された事についてのリアクション実行
	/// </summary>
	
	//!!! DropDownUIでプレゼントリスト表示方法を変えるための項目を変更したいときはココを弄らないとダメです
	public void OnSortButton()
	{		
		for (int i = 0; i < m_SortButtonName.Length; i++)
		{
			// The popup opens with the index whose name matches the current label. The callback
			// depends on which tab is shown.
			if (m_SortTypeText.text == m_SortButtonName[i])
			{
				if( 1 == this.m_bPresentShowFlag )
				{
					m_SortPopup.Open( i, "ならべかえの設定", OnClickDropdown, m_SortButtonName );
				}
				else if( 2 == this.m_bPresentShowFlag )
				{
					m_SortPopup.Open( i, "ならべかえの設定", OnClickHistoryDropdown, m_SortButtonName );
				}
				
				break;
			} 
		}
	}
	
	/// <summary>
	/// リスト　ドロップダウンのボタンが押されたときのアクションだゾ
	/// </summary>
	/// <param name="sortType">Sort type.</param>
	public void OnClickDropdown( int sortType)
	{
		// The new sort is applied and the list rebuilt before the label is updated. sortType must
		// be 0 or 1 to index m_SortButtonName.
		m_SortType = sortType;
		
		Listing();
		//プレゼントリストの項目名表示に活かす
		m_SortTypeText.text = m_SortButtonName[sortType];
	}
	public void OnClickDropdown( GameObject go )
	{
		// ソート条件のフラグを生成
		m_SortType = go.GetComponent< UnityEngine.UI.Dropdown >().value;
		Listing();
	}
	
	/// <summary>
	/// リスト　ドロップダウンのボタンが押されたときのアクションだゾ
	/// </summary>
	/// <param name="sortType">Sort type.</param>
	public void OnClickHistoryDropdown( int sortType)
	{
		m_SortType = sortType;
		
		// ソート条件のフラグを生成
		HistoryListing();
		m_SortTypeText.text = m_SortButtonName[sortType];
	}
	public void OnClickHistoryDropdown( GameObject go )
	{
		// ソート条件のフラグを生成
		m_SortType = go.GetComponent< UnityEngine.UI.Dropdown >().value;
		HistoryListing();
	}

	//! 受け取りリストの順序設定
	private void Listing()
	{
		switch( m_SortType ){
		case 0:	// 入手順
		{
			PresentListSortGetDate();
			PresentListUpdate();
			break;
		}
		case 1:	// 種別順
		{
			SortPrefecture();
			PresentListUpdate();
			break;
		}
		default:
			break;
		}
	}

	//! 履歴リストの順序設定
	private void HistoryListing()
	{
		switch( m_SortType )
		{
			case 0:	// 入手順
			{
				HistorySortGetDate();
				PresentHistoryListUpdate();
				break;
			}
			case 1:	// 種別順
			{
				HistorySortPrefecture();
				PresentHistoryListUpdate();
				break;
			}
			default:
				break;
		}
	}
	
	//=========================================================
	// 並び替え用メソッド
	//=========================================================
	/// <summary>
	/// 並び替え比較メソッド(種別順ベース）
	///   プレゼントの種別 > プレゼントの種類ＩＤ > プレゼントボックスＩＤ
	/// </summary>
	private static int SortGetDateBase( cServerConnectManager.cPresentSaveData a, cServerConnectManager.cPresentSaveData b )
	{
		// Orders by type, then item id, then box id, each by subtraction. Example: type 2 against
		// type 4 returns -2, so type 2 comes first.
		if( a.present_item_type == b.present_item_type )		//種別判定
		{
			if( a.present_item_id == b.present_item_id )		// 種類ＩＤ判定
			{
				// 受け取りIDしか差がない
				return a.present_box_id - b.present_box_id;		// idによる判定
			}
			return a.present_item_id - b.present_item_id;		// 種類ＩＤ判定
		}
		return a.present_item_type - b.present_item_type;		// 種別判定
		
	}
	private static int SortGetDateBaseReceive( cServerConnectManager.cPresentSaveData a, cServerConnectManager.cPresentSaveData b )
	{
		if( a.present_item_type == b.present_item_type )		//種別判定
		{
			if( a.present_item_id == b.present_item_id )		// 種類ＩＤ判定
			{
				// 受け取り日しか差がない
				return string.Compare(b.receive_date, a.receive_date);	// 受け取り日による判定
			}
			return a.present_item_id - b.present_item_id;		// 種類ＩＤ判定
		}
		return a.present_item_type - b.present_item_type;		// 種別判定
		
	}
	
	/// <summary>
	/// ソート処理　入手順
	/// </summary>
	private void PresentListSortGetDate(){
		// sortで並び直し
		m_PresentList.Sort(delegate(cServerConnectManager.cPresentSaveData mca1, cServerConnectManager.cPresentSaveData mca2){
			// Sorts ascending by box id, and the reverse then puts the highest box id first.
			return( mca1.present_box_id - mca2.present_box_id );
		});
		m_PresentList.Reverse();
	}
	
	/// <summary>
	/// ソート処理　種別順
	/// </summary>
	private void SortPrefecture(){
		m_PresentList.Sort( SortGetDateBase );
	}
	
	
	/// <summary>
	/// ソート処理　入手順
	/// </summary>
	private void HistorySortGetDate(){
		// sortで並び直し
		m_PresentHistoryList.Sort(delegate(cServerConnectManager.cPresentSaveData mca1, cServerConnectManager.cPresentSaveData mca2){
			// Compares receive_date strings ascending, then reverses, so the greatest date string
			// comes first.
			return( string.Compare(mca1.receive_date, mca2.receive_date) );
		});
		m_PresentHistoryList.Reverse();
	}
	
	/// <summary>
	/// ソート処理　種別順
	/// </summary>
	private void HistorySortPrefecture(){
		// sortで並び直し
		m_PresentHistoryList.Sort( SortGetDateBaseReceive );
	}
	
	/// <summary>
	/// アップダウン設定
	/// </summary>
	private void UpdateTopUI()
	{
		// Refreshes the shared top bar with the current user data.
		m_UpdownUI.SetTopUI();
	}

	/// <summary>
	/// プレゼント受け取りボタン押したフラグ破棄
	/// </summary>
	public void ClearOnClickReceiveFlag(){
		m_IsOnClickReceive = false;
	}

	/// <summary>
	///  プレゼントチュートリアル
	/// </summary>
	private void OnCheckTutorial(){
		// The tutorial runs only when it is unfinished and a controller is assigned. The popup OK
		// button's existing handlers are replaced, and the back button gets an extra handler, both
		// of which advance the tutorial.
		if( !cSystem.PrefMgr.SaveData.IsTutorialFinished( cnxDefine.eTutorialType.Present ) &&
			m_TutorialController )
		{
			m_TutorialController.SafeSetActivate( true );

			m_TutorialController.TransitionNext( "PRESENT", false );
			
			Transform obj = this.transform.Find( "Popup/GetPopUp/frame/Ok" );
			if( obj != null ){
				Button btn = obj.GetComponent<UnityEngine.UI.Button>();
				if( btn != null ){
					btn.onClick.RemoveAllListeners();
					btn.onClick.AddListener( ( ) => m_TutorialController.TransitionNext( "TRANSITION", false ) );
				}
			}
			obj = this.transform.Find( "Canvas/Present/BackButton" );
			if( obj != null ){
				Button btn = obj.GetComponent<UnityEngine.UI.Button>();
				if( btn != null ){
					btn.onClick.AddListener( ( ) => m_TutorialController.TransitionNext( "TRANSITION", false ) );
				}
			}
			
			// Remembers that this scene started the tutorial, so later calls only advance it with
			// TRANSITION.
			m_TutorialFlg = true;
		}
		else if( m_TutorialFlg )
		{
			m_TutorialController.TransitionNext( "TRANSITION", false );
		}
	}

	/// <summary>
	/// チュートリアル中なら次へ
	/// </summary>
	public void TransitionTutorial()
	{
		// TransitionTutorial advances the normal path. The method below sends SWITCH_1, which the
		// error paths use instead.
		if( m_TutorialController && m_TutorialController.IsPlaying() )
		{
			m_TutorialController.TransitionNext( "TRANSITION", false );
		}
	}
	public void TransitionSwitchTutorial()
	{
		if( m_TutorialController && m_TutorialController.IsPlaying() )
		{
			m_TutorialController.TransitionNext( "SWITCH_1", false );
		}
	}

	/// <summary>
	/// OKSE出力
	/// </summary>
	public void OnClickPlaySeOk()
	{
		if( m_OkSE != null )
		{
			// Each click instantiates a new SE object and plays its AudioSource through AudioMgr.
			var _obj = GameObject.Instantiate( m_OkSE ) as GameObject;
			var _sound = _obj.GetComponent<AudioSource>() as AudioSource;
			cSystem.AudioMgr.Play( _sound, 0.0f );
		}
	}

			/// <summary>
		/// NGSE出力
		/// </summary>
		public void OnClickPlaySeNg()
		{
			if( m_NgSE != null )
			{
				var _obj = GameObject.Instantiate( m_NgSE ) as GameObject;
				var _sound = _obj.GetComponent<AudioSource>() as AudioSource;
				cSystem.AudioMgr.Play( _sound, 0.0f );
			}
		}

	/// <summary>
	///  普通運転カードのボタンの状態に合わせて、テキストを返す。
	/// </summary>
	private bool setLocalButtonText(){
		//トグルなければ０、一つでもあれば１ 0が一括引退、１がチェックしたカード一括引退
		int i = 0;
		// i becomes 1 if any present is checked, and stays 0 otherwise. It selects the label pair
		// at i * 2 and i * 2 + 1.
		for( int k = 0; k < m_PresentList.Count; k++ ) {
			if( m_PresentList[ k ].presentList_onToggle ){
				i = 1;
				break;
			}
		}

		m_LocalSellHeaderText.text = m_LocalSellButtonName[ i * 2 ];
		m_LocalSellHooterText.text = m_LocalSellButtonName[ i * 2 + 1 ];
		m_LocalSellTitleText.text = m_LocalSellTextName[ i * 2 ];
		m_LocalSellTextText.text = m_LocalSellTextName[ i * 2 + 1 ];
		
		// The title is top-aligned in all-Local mode, where a second note line is shown, and
		// centred in checked mode, where that line is empty.
		if (i == 0)
		{
			m_LocalSellTitleText.alignment = TextAnchor.UpperCenter;
		}
		else
		{
			m_LocalSellTitleText.alignment = TextAnchor.MiddleCenter;
		}

		// Returns true when any row is checked, which matches the mode Action_PresentAllSellGo
		// chooses.
		return i != 0;
	}

	/// <summary>
	/// WebViewを立ち上げ
	/// </summary>
	public void OnWebViewTitle(int id)
	{
		// The URL is the server domain, then CVal.WV_PRESENT_TRAIN, then the card_id from the
		// master (0 if unknown). The view itself opens later in OnWebViewOpen.
		m_WebURL = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);

		int trainID = GetTrainId (id);
		m_WebURL = m_WebURL + CVal.WV_PRESENT_TRAIN + trainID.ToString ();
		m_WebViewTitle.text = "車両詳細";

		TransitionFSM( "SWITCH_3" );
	}
	public void OnWebViewOpen()
	{
		// Opens the web view inside m_rtWebViewTgt using the URL stored by OnWebViewTitle.
		cWebViewController2.OpenWebView (m_rtWebViewTgt, m_WebURL);
	}

	public void OnWebViewClose()
	{
		// Closes the web view that was attached to the same target rect.
		cWebViewController2.CloseWebView ( m_rtWebViewTgt);
	}
}
