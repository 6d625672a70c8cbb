/*
 * Drives the shop menu scene. On Start it loads prefabs, requests any master tables missing from
 * the local database and asks for the user's items. Every server or asset-bundle reply comes back
 * through Notify, which stores the data in cSystem's user data or database and then advances the
 * PlayMaker FSM with events such as TRANSITION, ERROR or BACK. The private Extensiond_* and Send_*
 * steps each end by sending an FSM event, so the FSM sequences the card-slot extension flow as
 * request here, reply in Notify, event after. The item list, slot extension, station medal to IC
 * conversion and purchase-result popup share counters such as m_ItemCnt, m_StationCoinNum and
 * m_TryingIC, which the GetItem and ConvertMedal replies refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Library.Common;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

/// ---------------------------------------------------------
/// @file cSceneShopMenu.cs
/// @brief ショップメニューシーンを管理するクラス
// ----------------------------------------------------------
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene ShopMenu")]
public class cSceneShopMenu : cScene
{
	public string ProductCode { private get; set; }

	//=============================================================
	// 定数定義
	//=============================================================
	const int ICOCA = 0;
	const int COIN = 1;
	const int TICKET = 2;
	/// <summary>
	/// Compared with the code field of a TrainNumExtensionRun reply; ERROR_CODE_ICOCA and
	/// ERROR_CODE_ITEM there lead to the error popup instead of the success message.
	/// </summary>
	const int ERROR_CODE_ICOCA = 38001;
	const int ERROR_CODE_COIN = 38002;
	const int ERROR_CODE_ITEM = 38003;
	const int ERROR_CODE_COST = 38004;
	const int EXTENSION_ID = 3;	// 運転カード枠拡張
	const int GOOGLE_ID = 1;
	const int ICOCASTAMINA_ID = 1;
	const int ITEMSTAMINA_ID = 2;
	const int EXATENSION_ID = 3;

	/// < メニューの種類
	enum eAllocationType
	{
		Home = 0,
		Garage,
		Green,
		Diary,
		Avatar,
		Menu,
		Challenge,
	}

	/// < ストミナ回復するのに使用する方式
	enum eStaminaUseType
	{
		None,		// なし
		IC_Credit,	// ICクレジット
		Item,		// アイテム
	}

	/// <summary>
	/// コネクト時に渡された情報を保持する
	/// </summary>
	private sealed class cConnectInfo
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cConnectInfo()
		{
			// Reset leaves Type at its default, so a new instance starts with null Data and
			// IsConnect true.
			Reset();
		}
		//--------------------------------
		// プロパティ
		//--------------------------------
		/// <summary>コネクト種別</summary>
		public cServerConnectManager.eConnectType Type { get; set; }
		/// <summary>データ</summary>
		public object Data { get; set; }
		/// <summary>コネクトしてよいか</summary>
		public bool IsConnect { get; set; }
		//--------------------------------
		// メソッド
		//--------------------------------
		/// <summary>
		/// 情報をリセットする
		/// </summary>
		public void Reset()
		{
			// Type is not cleared here; only the reply object and the connect flag return to their
			// start values.
			Data = null;
			IsConnect = true;
		}
	}
	private cConnectInfo m_ConnectInfo = new cConnectInfo();	// 通信情報
	private int m_NowCoroutineId = -1;							// コルーチンは一つしか動かさないのでIDを持っておいて、それを実行する前に前の物をキャンセルする

	private bool m_FsmInvokeInit = true;

	[Header("ICをチャージする")]
	[SerializeField]
	[Tooltip("ICクレジットスクロール")]
	private GameObject m_BuyScrollContents;

	//スタミナ回復ボタン・上部分
	[Header("スタミナを回復する")]
	[SerializeField]
	[Tooltip("スタミナ回復ICクレジットの所持数")]
    private UnityEngine.UI.Text m_UserIcocaNum;
	[SerializeField]
	[Tooltip("スタミナ回復ICクレジットの消費数")]
	private UnityEngine.UI.Text m_StaminaIcocaNum;
	[SerializeField]
	[Tooltip("スタミナ回復ICクレジットのボタン")]
	private UnityEngine.UI.Button m_StaminaIcocaButton;
	[SerializeField]
	[Tooltip("ICチャージのボタン")]
	private UnityEngine.UI.Button m_StaminaIcBuyButton;

	[SerializeField]
	[Tooltip("スタミナ回復アイテムの所持数")]
	private UnityEngine.UI.Text m_UserItemNum;
	[SerializeField]
	[Tooltip("スタミナ回復アイテムの消費数")]
	private UnityEngine.UI.Text m_StaminaItemNum;
	[SerializeField]
	[Tooltip("スタミナ回復アイテムのボタン")]
	private UnityEngine.UI.Button m_StaminaItemButton;

	//アイテム枠拡張・上部分
	[Header("運転カード所持枠拡張")]
	[SerializeField]
	[Tooltip("最大枠")]
	private UnityEngine.UI.Text m_ExtensionMax;
	[SerializeField]
	[Tooltip("残り枠")]
	private UnityEngine.UI.Text m_ExtensionRemaining;
	[SerializeField]
	[Tooltip("現在枠")]
	private UnityEngine.UI.Text m_ExtensionNow;
	[SerializeField]
	[Tooltip("拡張数")]
	private UnityEngine.UI.Text m_ExtensionPlus;
	[SerializeField]
	[Tooltip("消費IC")]
	private UnityEngine.UI.Text m_ExtensionCostCount;
	[SerializeField]
	[Tooltip("通常メッセージ")]
	private GameObject m_ExtensionDefaultMessage;
	[SerializeField]
	[Tooltip("最大拡張時のメッセージ")]
	private GameObject m_ExtensionLimitMaxMessage;
	[SerializeField]
	[Tooltip("枠拡張のボタン")]
	private UnityEngine.UI.Button m_ExtensionButton;
	[SerializeField]
	[Tooltip("ICチャージのボタン")]
	private GameObject m_ExtensionIcBuyButton;

	//ICクレジットのベース画像
	[Header("ICクレジットのベース画像")]
	[SerializeField]
	[Tooltip("ICクレジットのベース画像")]
	private GameObject m_pIC_Credit = null;

	/// <summary>取得したprefabを拡張枠用ポップアップで使用するための処理です。</summary>
	private UnityEngine.GameObject pIC_Credit
	{
		get {
			// Falls back to the child Canvas/IC_Credit_Base when the inspector field is empty and
			// caches the hit, so the search runs at most until it succeeds; returns null if
			// neither exists.
			if (m_pIC_Credit == null) {
				Transform hTemp = this.transform.Find("Canvas/IC_Credit_Base");
				if (hTemp != null) {
					m_pIC_Credit = hTemp.gameObject;
				}
			}	
			return(	m_pIC_Credit);
		}
	}


	[Header("アイテム一覧")]
	[SerializeField]
	private ScrollRect m_ItemListScrollRect;
	[SerializeField]
	private RectTransform m_ItemListScrollRectTransform;
	[SerializeField]
	private GameObject m_ItemIcon;
	[SerializeField]
	private Text m_ItemName;
	[SerializeField]
	private Text m_ItemExplanation;
	/// <summary>
	/// Indexed by eItemListTabType values, so the button order must follow the enum: All, Improve,
	/// Recovery, Ticket.
	/// </summary>
	[SerializeField]
	private Button[] m_TabButton;
	[SerializeField]
	private Image m_Tab;
	[SerializeField]
	private GameObject m_ItemListEmptyText;

	//==================
	// チュートリアル関連
	//==================
	[Header("チュートリアル関連")]
	[Tooltip("操作クラス")]
	[SerializeField] private cLobbyTutorialController				m_TutorialController;	///< 操作クラス

	[Header("ガチャピックアップ")]
	[SerializeField]
	private GameObject m_Gacha_pickup;

	[Header("駅メダルを変換")]
	[SerializeField]
	private GameObject m_StationCoinChange;

	[SerializeField]
	private GameObject m_PaymentSwitchPopUp;
	private cUISetting m_UpdownUI;

	/// <summary>
	/// PlayMaker int variable AllocationSwitcher, looked up once in Start and set to 0 there.
	/// </summary>
	private HutongGames.PlayMaker.FsmInt m_AllocateValue;
	private GameObject m_Prefab;
	private uint m_OrderID = 0;

	private string m_ErrorMessage = null;

	//スタミナ回復方法
	eStaminaUseType StaminaExtensionsId;

	//アイテムの数
	int m_ItemCnt;
	/// <summary>
	/// Name of the first stamina-type item the user owns, paired with m_ItemCnt as its count; both
	/// are rebuilt by the GetItem and ConvertMedal replies and stay empty and 0 when the user has
	/// none.
	/// </summary>
	string m_StaminaItemName;

	// 運転カード拡張枠用変数
	int m_StorageMax;		// 現在の運転カード拡張枠
	int m_ExtensionLimitMax; // 最大枠
	int m_ExtensionCost; // ICの消費する数
	int m_ExtensionPlusCount; // 枠拡張で増える枠数

	private GameObject m_WebViewObj = null;
	private string m_WebViewURL;

	//以下、拡張枠用ポップアップで使用する変数です。
	private GameObject m_SoundPrefabOk;
	private GameObject m_SoundPrefabCancel;

	/// <summary>
	/// Position in m_SearchBtnAry of the highlighted item button, or -1 when nothing is selected.
	/// </summary>
	private int m_SelectItemIndex = 0;
	/// <summary>
	/// Current tab as an eItemListTabType value; the button at this index is kept non-interactable.
	/// </summary>
	private int m_SelectItemTab = 0;
	private List<GameObject> SearchBtnAry = new List<GameObject>();
	private GameObject m_ItemPrefab = null;
	private List<cServerConnectManager.PaymentInfo> m_NewsSortList = new List<cServerConnectManager.PaymentInfo>();
	/// <summary>
	/// Item buttons in ascending item_id order; the index passed to OnItemButton is a position in
	/// this list, not an item id.
	/// </summary>
	private List<GameObject> m_SearchBtnAry = new List<GameObject>();

	enum eItemListTabType
	{
		All = 0,
		Improve = 1,
		Recovery = 2,
		Ticket = 3,
	}
	/// <summary>
	/// Sprite names indexed by eItemListTabType, so the order must follow the enum.
	/// </summary>
	static readonly string[] m_ItemListTabAtlasName =
	{
		"menu_item_tab_02_all",
		"menu_item_tab_02_improve",
		"menu_item_tab_02_recovery",
		"menu_item_tab_02_ticket",
	};
	/// <summary>
	/// Maps an item_id, used as the index, to its tab. Example: item_id 4 gives Recovery and 9
	/// gives Ticket; ids of 12 or more have no entry and appear only under All.
	/// </summary>
	static readonly eItemListTabType[] m_ItemListTabType =
	{
		eItemListTabType.All,       //   0
		eItemListTabType.All,       //   1
		eItemListTabType.All,       //   2
		eItemListTabType.Ticket,	//   3
		eItemListTabType.Recovery,  //   4
		eItemListTabType.Improve,   //   5
		eItemListTabType.Improve,   //   6
		eItemListTabType.Improve,   //   7
		eItemListTabType.Improve,   //   8
		eItemListTabType.Ticket,    //   9
		eItemListTabType.Ticket,    //  10
		eItemListTabType.Ticket,    //  11
	};

	//==============
	// ICコイン変換
	//==============
	const int STATITON_COIN_SOURCE		= 10;	//IC:(Free)駅メダルSOURCE
	int			m_ConvertType			= 1;	//IC:(Free)駅メダル変換タイプ
	int			m_ConvertMax			= 0;	//IC:(Free)駅メダル変換最大値
	string		m_CheckConvertText		= string.Empty;
	string		m_ConvertDoneText		= string.Empty;
	int			m_StationCoinNum		= 0;	//現在の駅メダル所持数
	const int	STATION_MEDAL_ID		= 11;	//駅メダルのアイテムID
	int			m_TryingIC				= 0;	//IC:(Free)変換値

	/// <summary>
	/// Name given to the GameObject that hosts the web view built by OnShowWebView.
	/// </summary>
	private static readonly string WABVIEW_POPUP_OBJECT_NAME = "SceneMenuWabViewObject";
	// ---------------------------------------------------------
	/// @fn void Start()
	/// @brief 開始時に呼ばれます。イベントを登録するなどここで行うと良い。
	/// @param[in] なし
	/// @return なし
	/// @date 2013/07/30
	// ----------------------------------------------------------
	protected override void Start()
	{
		base.Start();
		// When AreaType is 1, the inspector's tutorial controller is replaced by the one under the
		// TutorialArea2 child.
		if(cSystem.PrefMgr.UserData.Basic.AreaType == 1) {			// イベント進行
			m_TutorialController = transform.Find("TutorialArea2").GetComponent<cLobbyTutorialController>();
		}

		// Reuses an existing UpdownUI object or instantiates the prefab, then keeps the cUISetting
		// on its child of the same name so the top bar can be refreshed after slot extensions and
		// conversions.
		var UpdownUI = GameObject.Find("UpdownUI");
		if (UpdownUI == null){
			UpdownUI = Instantiate((GameObject)UnityEngine.Resources.Load("Prefab/UI/UpdownUI"));
		}
		m_UpdownUI = UpdownUI.transform.Find("UpdownUI").GetComponent<cUISetting>();

		// The FSM variable is looked up once and its value reset to 0.
		if (_PlayMakerFSM != null && m_AllocateValue == null) {
			m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");
			m_AllocateValue.Value = 0;
		}

		// Template for each row built by CreateItemList.
		m_ItemPrefab = (GameObject)Resources.Load("Prefab/Menu/ItemListButton");

		// The reply lands in Notify's GetItem case, which fills the stamina and medal counts,
		// updates the labels and sends TRANSITION.
		if (cSystem.PrefMgr.UserData.Basic != null) {
			// アイテムの所持数
			cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);
		}

		// スタミナ回復情報のマスターチェック
		if (cSystem.DatabaseMgr.StaminaExtensionsCount() == 0) {
			cSystem.ServerMgr.Connect_GetMstStaminaExtensions(this);
		}

		if (cSystem.DatabaseMgr.GetItemDataCount() == 0) {
			cSystem.ServerMgr.Connect_GetMstItems(this);
		}

		if (cSystem.DatabaseMgr.GetShopItemDataCount() == 0) {
			cSystem.ServerMgr.Connect_GetMstShopItems(this);
		}

		if (cSystem.DatabaseMgr.GetMstCommonsCount() == 0) {
			cSystem.ServerMgr.Connect_GetMstCommons(this);
		}

		//SEのPrefabをロードしています
		m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

		//BGMをメニュー用に変更
		cSystem.ChangeSound(this, cSystem.eBgmType.Home);

		// urlを取得
		m_WebViewURL = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
		// Combines the server domain with the CVal.WV_LAWS path; OnShowWebView opens this address.
		m_WebViewURL += CVal.WV_LAWS;

		// ガチャ画像の差し替え（内部でボタン押して画像が差し変わらないように）
		if(cSystem.DatabaseMgr.GetMstCommonsCount() != 0){
			cServerConnectManager.cMstCommons msCommons = cSystem.DatabaseMgr.GetMstCommons("SHOP_GACHA_BANNER_ID");
			int id = int.Parse(msCommons.value);

			var gachaPickup = cGraphicAutoBind.Create(m_Gacha_pickup, "gacha/pickup/" + id.ToString("D4"), "gacha_pickup_" + id.ToString("D4"));
			// Once the image has loaded, the Graphic is resized to the sprite's native size.
			gachaPickup.OnLoadFinished = () =>
			{
				m_Gacha_pickup.GetComponent<Graphic>().SetNativeSize();
			};
		}

		cSystem.SetBehaviorLog(724001, "ショップ：遷移");
	}

	// ---------------------------------------------------------
	/// @fn public void OnSceneChangeTitle()
	/// @brief タイトルシーンに遷移する
	/// @param[in] なし
	/// @return なし
	/// @date 2013/07/30
	// ----------------------------------------------------------
	public void OnSceneChangeTitle()
	{
		cSystem.SceneCtrl.LoadScene("Title", true, true, false);
	}

	// ---------------------------------------------------------
	/// @fn public void OnSceneChangeMainGame()
	/// @brief ゲームスタートシーンに遷移する
	/// @param[in] なし
	/// @return なし
	/// @date 2013/07/30
	// ----------------------------------------------------------
	public void OnSceneChangeMainGame()
	{	
		cSystem.SceneCtrl.LoadScene("Maingame", true, true, false);
	}

	// ---------------------------------------------------------
	/// @fn public void OnSceneChangeGacha()
	/// @brief ガチャシーンに遷移する
	/// @param[in] なし
	/// @return なし
	/// @date 2013/07/30
	// ----------------------------------------------------------
	public void OnSceneChangeGacha()
	{
		cSystem.SceneCtrl.LoadLevel("ReGacha", true);
	}

	// ---------------------------------------------------------
	/// @fn public void OnGotoHome()
	/// @brief ショップメニューシーンからホームシーンに遷移する
	/// @param[in] なし
	/// @return なし
	/// @date 2013/07/30
	// ----------------------------------------------------------
	public void OnGotoHome()
	{
		cSystem.SceneCtrl.LoadLevel("Main", true);
	}

	public void OnOpen()
	{
		// The tutorial guide is shown only while the login progress number is below 99.
		if(cSystem.PrefMgr.UserData.Login.ProgressNum < 99){
			m_TutorialController.SafeSetActivate( true );
		}
	}

	/// <summary>
	/// Same request as in Start; the reply refreshes the counts and labels through Notify.
	/// </summary>
	public void GetUserItem()
	{
		if (cSystem.PrefMgr.UserData.Basic != null) {
			// アイテムの所持数
			cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);
		}
	}

	private void OnInitCreditCheckPopup(GameObject obj)
	{
		// Writes the paid and free counts, each with the 枚 suffix, into the PayNum and FreeNum
		// texts under Mask/Image of the given popup; both paths must exist under obj.
		GameObject OBJ_PayNum = obj.transform.Find("Mask/Image/PayNum").gameObject;
		OBJ_PayNum.GetComponent<Text>().text = cSystem.PrefMgr.UserData.Basic.PaymentIcoca.ToString() + "枚";

		GameObject OBJ_FreeNum = obj.transform.Find("Mask/Image/FreeNum").gameObject;
		OBJ_FreeNum.GetComponent<Text>().text = cSystem.PrefMgr.UserData.Basic.FreeIcoca.ToString() + "枚";
	}

	// ---------------------------------------------------------
	/// @fn public override bool Notify(cMonoBehaviourEx subject)
	/// @brief サーバーからの通知
	/// @param[in] cMonoBehaviourEx subject メッセージの送信者
	/// @return 通知を受け取ったらtrue
	/// @date 2013/07/30
	// ----------------------------------------------------------
	public override bool Notify(cMonoBehaviourEx subject)
	{
		// The subject test uses Unity's object truth check, so a destroyed sender skips all
		// handling and only base.Notify runs.
		if (subject && subject.SubjectData != null)
		{
			if (subject is cServerConnectManager)
			{
				// One notification can carry several entries, handled in turn; a continue inside a
				// case skips to the next entry.
				for (int i = 0; i < subject.SubjectData.Count(); i++)
				{
					switch (subject.SubjectData[i].Command)
					{
						case cnxDefine.eSendType.ConnectFinished: //Connectを呼び出した時用
							// 接続できた時に呼ばれる
							m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
							m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
							m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];
								switch (m_ConnectInfo.Type)
								{
									case cServerConnectManager.eConnectType.GetMstCommons:
										{
											// マスターデータを取得した時の処理
											var getMaster = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstCommons;
											if (getMaster != null)
											{
												Debug.Log("コモンマスター:" + getMaster.result + "\n");
												// DB格納
												cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitCommons(getMaster));
											}		
										}
										break;
									case cServerConnectManager.eConnectType.GetItem:
										Debug.Log("[Info] 所持アイテム情報の更新");
										var getItemData = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetItem;
										if (getItemData == null)
										{
											Debug.LogWarning("所持アイテム情報の更新に失敗しました。");
											// continue moves to the next entry, so no TRANSITION
											// is sent when the item reply has the wrong type.
											continue;
										}
										cSystem.PrefMgr.UserData.InitUserItem(getItemData);

										// Reset before the scan so a user without a stamina item
										// shows 0 and an empty name.
										m_ItemCnt = 0;
										m_StaminaItemName = string.Empty;
										// Only the first stamina-type item counts; its name stays
										// empty if the item master has no entry for its id.
										for(int j = 0; j < cSystem.PrefMgr.UserData.UserItem.Num; j++)
										{
											if(cSystem.PrefMgr.UserData.UserItem.Data[j].item_type != (int)TYPE.ITEM.STAMINA)
											{
												continue;
											}
											m_ItemCnt = cSystem.PrefMgr.UserData.UserItem.Data[j].item_num;
											var itemData = cSystem.DatabaseMgr.GetItemInfo(cSystem.PrefMgr.UserData.UserItem.Data[j].item_id);
											if( itemData != null ){
												m_StaminaItemName = itemData.item_name;
											}
											break;
										}

										// 駅メダルの所持数
										bool existsStation = false;
										// Finds the station medal entry by STATION_MEDAL_ID;
										// SetStationCoinConvert later divides this count by the
										// medal unit.
										for(int j = 0; j < cSystem.PrefMgr.UserData.UserItem.Num; j++)
										{
											if(cSystem.PrefMgr.UserData.UserItem.Data[j].item_id != STATION_MEDAL_ID)
											{
												continue;
											}
											m_StationCoinNum = cSystem.PrefMgr.UserData.UserItem.Data[j].item_num;
											existsStation = true;
											break;
										}
										if(existsStation == false)
										{
											m_StationCoinNum = 0;
										}

										// UI objects are found by hard-coded paths; a missing
										// object or Text is skipped, not reported.
										Transform itemNum = transform.Find("Canvas/Monetize/Stamina/Button/ItemNum");
										if(itemNum != null)
										{
											Text txt = itemNum.GetComponent<Text>();
											if(txt != null)
											{
												txt.Text(m_ItemCnt);
											}
										}
										Transform costTitle = transform.Find("Canvas/Monetize/Stamina/List/ScrollView/Content/StaminaItem/Image/CostTitle");
										if(costTitle != null)
										{
											Text txt = costTitle.GetComponent<Text>();
											if(txt != null)
											{
												txt.text = m_StaminaItemName;
											}
										}

										// The FSM moves on only after the counts and labels above
										// are refreshed.
										_PlayMakerFSM.SendEvent("TRANSITION");
										break;
									case cServerConnectManager.eConnectType.GetCard:
										Debug.Log("[Info] 通信完了 GetCard");
										var getCardData = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetCard;
										if (getCardData == null)
										{
											Debug.LogWarning("所持カード情報の更新に失敗しました。");
											continue;
										}
										// Cards are replaced before the FSM moves, so the next
										// state reads the new data.
										cSystem.PrefMgr.UserData.InitUserCard(getCardData);
										TransitionFSM("TRANSITION");
										break;
									case cServerConnectManager.eConnectType.GetMstItems:
									{
										var msItems = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMasterItemData;
										// DBにマスター格納
										cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitItemData(msItems));
									}
									break;
									case cServerConnectManager.eConnectType.GetMstShopItems:
										{
											// マスターデータを取得した時の処理
											var getMaster = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstShopItems;
											if (getMaster != null) {
												Debug.Log("ショップマスター:" + getMaster.result + "\n");
												// DB格納
												cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitShopData(getMaster));
											}		
										}

										break;
									case cServerConnectManager.eConnectType.GetPaymentInfo:
									{
										var getInfo = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetPaymentInfo;
										// A null reply skips the log; InitPaymentInfo ignores it and the FSM still moves on.
										if (getInfo != null) {
											Debug.Log("[Info] 通信 GetPaymentInfo result:" + getInfo.result + "\n");
										}
										cSystem.PrefMgr.UserData.InitPaymentInfo(getInfo);
										TransitionFSM("TRANSITION");
									}
									break;
									case cServerConnectManager.eConnectType.PaymentProcessSwitch:
									{
										// The connecting indicator is hidden before the result is
										// processed.
										InvisibleConnect();
										var getInfo = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceivePaymentProcessSwitch;
										if(getInfo != null)
										{
											// The result is logged only when the reply has the expected type.
											Debug.Log("[Info] 通信 PaymentProcessSwitch result:" + getInfo.result + "\n");
											// Result 1 is the only branch that changes balances; 0
											// is just logged, 2 and 3 do nothing, and every path,
											// including a reply of the wrong type, ends with
											// TRANSITION below.
											switch(getInfo.result){
												case 0:{
													Debug.Log("[Info] 最終購入失敗 (And/iOS)");
												}break;
												case 1:{
													Debug.Log("[Info] 最終購入成功 (And/iOS)");
													// Balances are replaced with the server's totals,
													// not added to.
													cSystem.PrefMgr.UserData.Basic.Icoca = getInfo.point;
													cSystem.PrefMgr.UserData.Basic.Coin = getInfo.coin;
													cSystem.PrefMgr.UserData.Basic.PaymentIcoca = getInfo.icoca;
													cSystem.PrefMgr.UserData.Basic.FreeIcoca = getInfo.free_icoca;
													// Looks for the top bar under both its scene name
													// and the name a runtime instance gets.
													var UpdownUI = GameObject.Find("UpdownUI");
													if (UpdownUI == null) {
														UpdownUI = GameObject.Find("UpdownUI(Clone)");
													}
													if (UpdownUI != null) {
														Transform trans = UpdownUI.transform;
														if (trans != null) {
															cUISetting updownSetting = trans.GetComponent<cUISetting>();
															updownSetting.SetTopUI();
														}
													}
													cPaymentSwitchPopup popup = m_PaymentSwitchPopUp.GetComponent<cPaymentSwitchPopup>();
													List<int> itemIdArg = new List<int>();
													List<int> itemTypeArg = new List<int>();
													List<int> itemNumArg = new List<int>();
													List<string> itemNameArg = new List<string>();
													List<int> itemAddedArg = new List<int>();
													// Builds parallel per-item lists; the added amount
													// is looked up by item_id in add_item_data and is 0
													// when absent. Example: item_data ids 5 and 6 with
													// add_item_data holding only id 6 with num 3 give
													// itemAddedArg [0, 3].
													for(int j = 0; j < getInfo.item_data.Length; j++)
													{
														itemIdArg.Add( getInfo.item_data[j].item_id );
														itemTypeArg.Add( getInfo.item_data[j].item_type );
														itemNumArg.Add( getInfo.item_data[j].item_num );
														itemNameArg.Add( getInfo.item_data[j].item_name );
														int idx = Array.FindIndex(getInfo.add_item_data, cur => cur.item_id == getInfo.item_data[j].item_id);
														if( idx >= 0 ) {
															itemAddedArg.Add( getInfo.add_item_data[idx].item_num );
														} else {
															itemAddedArg.Add( 0 );
														}
													}

													// The result popup opens only if something was
													// granted. Example: add_icoca 0, add_free_icoca 10
													// and add_coin 0 open it and show 10 as the IC gain,
													// since paid and free gains are summed.
													bool resultPopupOpen = false;
													if( 0 < getInfo.add_icoca || 0 < getInfo.add_free_icoca || 0 < getInfo.add_coin ) {
														resultPopupOpen = true;
													}
													for(int j = 0; j < getInfo.add_item_data.Length; j++)
													{
														if(0 < getInfo.add_item_data[j].item_num) {
															resultPopupOpen = true;
															break;
														}
													}
													if(resultPopupOpen){
														popup.SetPopupText(getInfo.point, getInfo.add_icoca + getInfo.add_free_icoca, getInfo.coin, getInfo.add_coin, itemIdArg.ToArray(), itemTypeArg.ToArray(), itemNumArg.ToArray(), itemNameArg.ToArray(), itemAddedArg.ToArray());
														m_PaymentSwitchPopUp.SafeSetActivate( true );
													}
												} break;
												case 2:{
												}break;
												case 3:{
												}break;
											}
										}

										TransitionFSM("TRANSITION");
									}
									break;

									case cServerConnectManager.eConnectType.TrainNumExtensionRun:
										Debug.Log("[Info] 通信 TrainNumExtensionRun");
										InvisibleConnect();
										var extRetData = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveTrainNumExtensionRun;
										if(extRetData == null)
										{
											Debug.LogWarning("[Info] 通信 TrainNumExtensionRun 戻り値の変換に失敗しました。 通信データを確認して下さい。");
											CreatePopup_SingleButton("確認", "予期せぬエラーが発生しました!\nしばらくしてから再度お試しください!", "OK", delegate {
												TransitionFSM("ERROR");
											});
											continue;
										}
										// The log records before and after values; the user data
										// is then overwritten from the reply in every case,
										// including the error codes.
										cSystem.SetBehaviorLog(724302, "ショップ拡張：購入_Storage[" + cSystem.PrefMgr.UserData.Basic.StorageMax + "->" + extRetData.user_data.storage_max + "]IC[" + cSystem.PrefMgr.UserData.Basic.Icoca + "->" + extRetData.user_data.icoca + "]", true);
										cSystem.PrefMgr.UserData.InitUserData(extRetData.user_data);
										// Only these two codes show the error popup; any other
										// code counts as success, refreshes m_StorageMax and
										// reports the increase from the master data.
										if(extRetData.code == ERROR_CODE_ICOCA || extRetData.code == ERROR_CODE_ITEM)
										{
											CreatePopup_SingleButton("確認", "[エラーコード:" + extRetData.code + "]\n予期せぬエラーが発生しました!", "OK", delegate {TransitionFSM("ERROR");});
										}
										else
										{
											m_StorageMax = cSystem.PrefMgr.UserData.Basic.StorageMax;
											m_ExtensionNow.Text(m_StorageMax);
											CreatePopup_SingleButton("確認", "列車の所持枠が" + cSystem.DatabaseMgr.GetStaminaExtensionsData((int)CVal.eStaminaExtension.Card).increase_value.ToString() + "増えました！", "OK", delegate {TransitionFSM("TRANSITION"); });			
										}
										// The top bar is refreshed after both outcomes because the
										// user data was just replaced.
										if (m_UpdownUI != null) {
											m_UpdownUI.SetTopUI();
										}
										break;
									
									case cServerConnectManager.eConnectType.GetGreenWindowInfo:
										var stResult = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetGreenWindowInfo;
										cServerConnectManager.cGachaData stGachaDat = null;
										// Picks the gacha for the banner: a type 2 entry wins at
										// once, otherwise the last type 0 entry. Example: types
										// [0, 0] pick the second, [0, 2, 0] pick the type 2.
										foreach (var gachaDat in stResult.green_window_data)
										{
											//コモンガチャだった場合
											if (gachaDat.gacha_type == 0) {
												stGachaDat = gachaDat;
											}
											else if (gachaDat.gacha_type == 2) {
												stGachaDat = gachaDat;
												break;
											}
										}

										//ガチャ画像の再読み込み
										var gachaImage = cGraphicAutoBind.Create(m_Gacha_pickup, "gacha/pickup/" + stGachaDat.pickup_card_id_1.ToString("D4"), "gacha_pickup_" + stGachaDat.pickup_card_id_1.ToString("D4"));
										// TRANSITION waits until the new banner image has finished
										// loading.
										gachaImage.OnLoadFinished = () =>
										{
											TransitionFSM("TRANSITION");
										};
										break;

									case cServerConnectManager.eConnectType.ConvertMedal:
							 			// Items are rebuilt from the reply's list and count, then
							 			// user data and the top bar, before the counts below are
							 			// recomputed.
							 			var RetData = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveConvartMedal;
							 			cSystem.PrefMgr.UserData.InitUserItem(RetData.item_data, RetData.item_num);
							 			cSystem.PrefMgr.UserData.InitUserData(RetData.user_data);
										m_UpdownUI.SetTopUI();

							 			// Same scans as the GetItem case, so the stamina and medal
							 			// counts reflect the totals after conversion.
							 			m_ItemCnt = 0;
							 			m_StaminaItemName = string.Empty;
							 			for(int j = 0; j < cSystem.PrefMgr.UserData.UserItem.Num; j++)
							 			{
							 				if(cSystem.PrefMgr.UserData.UserItem.Data[j].item_type != (int)TYPE.ITEM.STAMINA)
							 				{
							 					continue;
							 				}
							 				m_ItemCnt = cSystem.PrefMgr.UserData.UserItem.Data[j].item_num;
							 				var itemData = cSystem.DatabaseMgr.GetItemInfo(cSystem.PrefMgr.UserData.UserItem.Data[j].item_id);
							 				if( itemData != null ){
							 					m_StaminaItemName = itemData.item_name;
							 				}
							 				break;
							 			}

							 			// 駅メダルの所持数
							 			bool existsStationMEdal = false;
							 			for(int j = 0; j < cSystem.PrefMgr.UserData.UserItem.Num; j++)
							 			{
							 				if(cSystem.PrefMgr.UserData.UserItem.Data[j].item_id != STATION_MEDAL_ID)
							 				{
							 					continue;
							 				}
							 				m_StationCoinNum = cSystem.PrefMgr.UserData.UserItem.Data[j].item_num;
							 				existsStationMEdal = true;
							 				break;
							 			}
							 			if(existsStationMEdal == false)
							 			{
							 				m_StationCoinNum = 0;
							 			}

							 			Transform convertItemNum = transform.Find("Canvas/Monetize/Stamina/Button/ItemNum");
							 			if(convertItemNum != null)
							 			{
							 				Text txt = convertItemNum.GetComponent<Text>();
							 				if(txt != null)
							 				{
							 					txt.Text(m_ItemCnt);
							 				}
							 			}
							 			Transform convertCostTitle = transform.Find("Canvas/Monetize/Stamina/List/ScrollView/Content/StaminaItem/Image/CostTitle");
							 			if(convertCostTitle != null)
							 			{
							 				Text txt = convertCostTitle.GetComponent<Text>();
							 				if(txt != null)
							 				{
							 					txt.text = m_StaminaItemName;
							 				}
							 			}

										// m_ConvertDoneText was built by SetStationCoinConvert for
										// the amount chosen before the request was sent.
										CreatePopup_SingleButton("確認", m_ConvertDoneText, "OK", delegate { TransitionFSM("TRANSITION"); });
							 			break;

								}
							break;
						// After hiding the indicator, ERROR goes to the FSM only for
						// purchase-result and item requests; other types are left where they are.
						case cnxDefine.eSendType.ConnectError:
							InvisibleConnect();
							if((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.PaymentProcessSwitch && _PlayMakerFSM != null) {
								_PlayMakerFSM.SendEvent("ERROR");
							}

							if((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.GetItem && _PlayMakerFSM != null) {
								_PlayMakerFSM.SendEvent("ERROR");
							}

							break;
						case cnxDefine.eSendType.ConnectTimeOut:
							// A time-out entry changes nothing here and falls through to
							// base.Notify.
							break;
						case cnxDefine.eSendType.ServerError:
							InvisibleConnect();
							// A server error on the purchase result returns at once, skipping the
							// remaining entries and base.Notify.
							if ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.PaymentProcessSwitch) {
								TransitionFSM( "ERROR" );
								return true;
							}

							if ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.GetItem && _PlayMakerFSM != null) {
								_PlayMakerFSM.SendEvent("ERROR");
							}

							break;
						case cnxDefine.eSendType.MasterUpdate: // マスターデータの更新があった場合はこれが呼ばれる
							InvisibleConnect();
							break;
					}
				}
			}
			else if (subject is cAssetBundleManager)
			{
				for (int i = 0; i < subject.SubjectData.Count(); i++)
				{
					switch (subject.SubjectData[i].Command)
					{
						case cnxDefine.eSendType.GetAssetBundle:
							// レシーバーは一個しかないので０固定
							var UpdownUIObj = subject.SubjectData[i].Argument[0] as GameObject;
							var source = (UpdownUIObj ? UpdownUIObj.GetComponent<AudioSource>() : null);
							if (source != null)
							{
								// A source whose name starts with bgm switches the mixer snapshot,
								// enables the listener and plays as BGM; any other source is only
								// registered.
								if (source.name.StartsWith("bgm"))
								{
									cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
									cSystem.AudioMgr.ActiveListener(true);
									cSystem.AudioMgr.RegisterDirect(source);
									cSystem.AudioMgr.PlayBGM(source.name, 0.0f, 0.0f);
								} else
								{
									cSystem.AudioMgr.RegisterDirect(source);
								}
							}
							break;
					}
				}
			}
		}
		// Every path except the purchase-result server error also lets the base class handle the
		// notification.
		return base.Notify(subject);
	}
	#region アイテム情報
	public void OnItemListInit()
	{
		CreateItemList();
	}

	public void CreateItemList()
	{
		// Old rows are destroyed; Destroy takes effect at the end of the frame, while the new rows
		// are parented right away.
		foreach(Transform trans in m_ItemListScrollRectTransform)
		{
			GameObject.Destroy(trans.gameObject);
		}

		// Sorting a copy leaves UserItem.Data in its stored order; subtracting ids orders the rows
		// by ascending item_id.
		List<cServerConnectManager.cReceiveGetItem.cGetItemData> cloneList = new List<cServerConnectManager.cReceiveGetItem.cGetItemData>( cSystem.PrefMgr.UserData.UserItem.Data );
		cloneList.Sort(delegate(cServerConnectManager.cReceiveGetItem.cGetItemData a, cServerConnectManager.cReceiveGetItem.cGetItemData b) {
			return ( a.item_id - b.item_id);
		});

		m_SelectItemIndex = -1;
		// The previous tab's button is re-enabled before the tab is reset to All, which
		// OnChangeTab then disables.
		m_TabButton[m_SelectItemTab].interactable = true;
		m_SelectItemTab = (int)eItemListTabType.All;
		m_SearchBtnAry.Clear();

		cServerConnectManager.cItemData itemData;
		cMenuItemButton button;
		int itemId;
		for(int i = 0; i < cloneList.Count; i++)
		{
			// Each lambda captures its own copy of the index; capturing i would give every button
			// the value i has after the loop.
			int cntTemp = i;
			GameObject obj = GameObject.Instantiate(m_ItemPrefab);
			itemId = cloneList[ i ].item_id;
			itemData = cSystem.DatabaseMgr.GetItemInfo( itemId );
			button = obj.GetComponent<cMenuItemButton>();
			// GetItemInfo must return master data for every owned id, as item_icon is read from it
			// directly.
			button.SetItemInfo( itemId, itemData.item_icon, cloneList[ i ].item_num );
			button.EnableSelectDisp( false );

			Button btn = obj.gameObject.GetComponent<Button>();
			btn.onClick.AddListener(() => {OnItemButton(cntTemp);});
			btn.onClick.AddListener(OnPlaySE);
			m_SearchBtnAry.Add(obj);
			m_SearchBtnAry[i].transform.SetParent(m_ItemListScrollRectTransform, false);
		}

		// Clears the detail panel, then applies the All filter, which also builds the empty-list
		// state.
		OnItemButton(m_SelectItemIndex);
		OnChangeTab((int)eItemListTabType.All);
	}

	public void OnChangeTab(int select)
	{
		// All sprites in the menu atlas are loaded on each tab change and the one named for the
		// tab is picked; if none matches, the Image is left without a sprite.
		Sprite[] itemCategoryAtlasSprites = Resources.LoadAll<Sprite>("Texture/UI/atlas/MenuAtlas");
		Sprite tab = System.Array.Find(itemCategoryAtlasSprites, (sprite) => sprite.name.Equals(m_ItemListTabAtlasName[(int)select])); //タブ画像を変更
		m_Tab.sprite = tab;

		// Re-enables the old tab's button and disables the chosen one, so the active tab cannot be
		// pressed again.
		m_TabButton[m_SelectItemTab].interactable = true;
		m_TabButton[select].interactable = false;
		m_SelectItemTab = select;

		cMenuItemButton button;
		int item_id;
		// Starts true and turns false once any row is shown, so the empty-list text appears only
		// when the filter hides every row. Example: on Recovery with only item ids 9 and 10 owned,
		// both rows hide and the text shows.
		bool isAnyExist = true;
		for(int i = 0; i < m_SearchBtnAry.Count; i++)
		{
			button = m_SearchBtnAry[i].GetComponent<cMenuItemButton>();
			item_id = button.GetItemId();
			// All shows every row; any other tab shows a row only when its item_id has an entry in
			// m_ItemListTabType equal to that tab.
			if(m_SelectItemTab == 0 || (m_ItemListTabType.Length > item_id && m_SelectItemTab == (int)m_ItemListTabType[ item_id ]))
			{
				isAnyExist = false;
				m_SearchBtnAry[i].SetActive(true);
			}
			else
			{
				m_SearchBtnAry[i].SetActive(false);
			}
		}
		m_ItemListEmptyText.SetActive(isAnyExist);
		// Any selection is cleared after filtering, as the selected row may now be hidden.
		OnItemButton(-1);
	}

	public void OnItemButton(int index)
	{
		// Removes the highlight from the previous row before the new choice is applied.
		if(m_SelectItemIndex != -1)
		{
			m_SearchBtnAry[m_SelectItemIndex].GetComponent<cMenuItemButton>().EnableSelectDisp( false );
		}

		// An index of -1 clears the name, explanation and icon, and leaves nothing selected.
		if(index == -1)
		{
			m_ItemName.text = string.Empty;
			m_ItemExplanation.text = string.Empty;
			m_SelectItemIndex = -1;
			m_ItemIcon.SetActive( false );
		}
		else
		{
			cMenuItemButton button = m_SearchBtnAry[index].GetComponent<cMenuItemButton>();
			int itemId = button.GetItemId();
			button.EnableSelectDisp( true );

			var itemData = cSystem.DatabaseMgr.GetItemInfo( itemId );
			m_ItemName.text = itemData.item_name;
			m_ItemExplanation.text = itemData.item_description;
			// The icon sprite is loaded from Resources by the item's icon name.
			m_ItemIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>( "Texture/Item/item_" + itemData.item_icon );
			m_ItemIcon.SetActive( true );
			m_SelectItemIndex = index;
		}
	}

	#endregion
	#region ICクレジット
	public void OnIC_ShopBtn()
	{
		cFade fade = null;
		// Fades out before switching to IC_Shop when a cFade exists at Fade/Image; without one the
		// scene loads at once.
		Transform fadeTrans = transform.Find("Fade/Image");
		if(fadeTrans != null)
		{
			fade = fadeTrans.GetComponent<cFade>();
		}

		if(fade != null)
		{
			// Old fade-out handlers are cleared so this fade triggers only this scene load.
			fade.ClearFadeOutCompleteEvent();
			fade.AttachFadeOutCompleteEvent(delegate() {
				cSystem.SceneCtrl.LoadLevel("IC_Shop", true);
			} );
			fade.FadeOut();
		} else
		{
			cSystem.SceneCtrl.LoadLevel("IC_Shop", true);
		}
	}

	public void CheckPayment()
	{
	}
	#endregion

	// ---------------------------------------------------------
	/// @fn public void OnStaminaRecoveryBtn()
	/// @brief スタミナ回復方法選択シーンに遷移する
	/// @param[in] なし
	/// @return なし
	/// @date 2013/07/30
	// ----------------------------------------------------------
	public void OnStaminaRecoveryBtn()
	{
		// Same fade-then-load pattern as OnIC_ShopBtn, going to StaminaRecovery.
		cFade fade = null;
		Transform fadeTrans = transform.Find("Fade/Image");
		if(fadeTrans != null)
		{
			fade = fadeTrans.GetComponent<cFade>();
		}

		if(fade != null)
		{
			fade.ClearFadeOutCompleteEvent();
			fade.AttachFadeOutCompleteEvent(delegate() {
				cSystem.SceneCtrl.LoadLevel("StaminaRecovery", true);
			} );
			fade.FadeOut();
		} else
		{
			cSystem.SceneCtrl.LoadLevel("StaminaRecovery", true);
		}
	}

	//運転カード情報を受け取れるように
	private void Send_GetUserTrainCardApi()
	{
		// Shows the connecting indicator with touches blocked; the GetCard reply in Notify stores
		// the cards and sends TRANSITION.
		VisibleConnectWithTouchNG();
		cSystem.ServerMgr.Connect_GetUserTrainCard(this, cSystem.PrefMgr.UserData.Basic.UserId);
	}

	//イベント：入った時
	private void Extensiond_Initialize()
	{
		// Reads the card-slot extension master; if it is missing, the cost stays 0 and the
		// increase keeps its previous value.
		cServerConnectManager.cStaminaExtensions ExtensionData = cSystem.DatabaseMgr.GetStaminaExtensionsData((int)CVal.eStaminaExtension.Card);

		m_ExtensionLimitMax = 0;
		// The cap comes from the commons value EXTENSION_LIMIT_MAX; a missing row or a non-numeric
		// value leaves it 0.
		cServerConnectManager.cMstCommons table = cSystem.DatabaseMgr.GetMstCommons("EXTENSION_LIMIT_MAX");
		if(table != null)
		{
			int.TryParse(table.value, out m_ExtensionLimitMax);
		}
		if (m_ExtensionMax != null) {
			m_ExtensionMax.text = m_ExtensionLimitMax.ToString();
		}
		if(ExtensionData != null)
		{
			m_ExtensionPlusCount = ExtensionData.increase_value;
		}
		if(m_ExtensionPlus != null)
		{
			m_ExtensionPlus.text = "+" + m_ExtensionPlusCount.ToString();
		}

		m_ExtensionCost = 0;
		if(ExtensionData != null)
		{
			m_ExtensionCost = ExtensionData.cost;
		}
		if(m_ExtensionCostCount != null)
		{
			m_ExtensionCostCount.text = m_ExtensionCost.ToString();
		}

		cSystem.SetBehaviorLog(724301, "ショップ拡張：遷移");
		TransitionFSM("TRANSITION");
	}

	//イベント：変更時
	private void Extensiond_ChangeLayout()
	{
		m_StorageMax = cSystem.PrefMgr.UserData.Basic.StorageMax;
		if(m_ExtensionNow != null)
		{
			m_ExtensionNow.Text(m_StorageMax);
		}
		// Remaining slots are the cap minus the current size. Example: cap 300 and size 250 show
		// 50.
		m_ExtensionRemaining.Text(m_ExtensionLimitMax - m_StorageMax);

		// Checked in order: too little IC hides the extend button and shows the IC purchase button
		// even when the cap is reached; next, a full cap shows the limit message with 0 increase
		// and 0 cost; otherwise the button is enabled. Example: IC 50 against a cost of 100 takes
		// the first branch.
		if(cSystem.PrefMgr.UserData.Basic.Icoca < m_ExtensionCost)
		{
			if (m_ExtensionButton != null) {m_ExtensionButton.interactable = false;}						//拡張ボタンを押せないように変更
			if (m_ExtensionButton != null) {m_ExtensionButton.SafeSetActivate( false );}					//拡張ボタンを見えなくする
			if (m_ExtensionIcBuyButton != null) {m_ExtensionIcBuyButton.SafeSetActivate( true );}			//IC購入ボタンを変更
			if (m_ExtensionDefaultMessage != null) {m_ExtensionDefaultMessage.SafeSetActivate( true );}		//通常の拡張用メッセージを表示
			if (m_ExtensionLimitMaxMessage != null) {m_ExtensionLimitMaxMessage.SafeSetActivate( false );}	//最大枠に達してた時のメッセージを非表示
		}
		else if(cSystem.PrefMgr.UserData.Basic.StorageMax >= m_ExtensionLimitMax)
		{
			if (m_ExtensionButton != null) {m_ExtensionButton.interactable = false;}						//拡張ボタンを押せないように変更
			if (m_ExtensionButton != null) {m_ExtensionButton.SafeSetActivate( true );}						//拡張ボタンを見せる
			if (m_ExtensionIcBuyButton != null) {m_ExtensionIcBuyButton.SafeSetActivate( false );}			//IC購入ボタンを見えなくする
			if (m_ExtensionDefaultMessage != null) {m_ExtensionDefaultMessage.SafeSetActivate( false );}		//通常の拡張用メッセージを非表示
			if (m_ExtensionLimitMaxMessage != null) {m_ExtensionLimitMaxMessage.SafeSetActivate( true );}		//最大枠に達してた時のメッセージを表示
			if (m_ExtensionPlus != null) {m_ExtensionPlus.text = "0";}										//拡張数テキストの変更
			if (m_ExtensionCostCount != null) {m_ExtensionCostCount.text = "0";}							//ICの消費数テキストの変更
		}
		else
		{
			if (m_ExtensionButton != null) {m_ExtensionButton.interactable = true;}							//拡張ボタンを押せるように変更
			if (m_ExtensionButton != null) {m_ExtensionButton.SafeSetActivate( true );}						//拡張ボタンを見せる
			if (m_ExtensionIcBuyButton != null) {m_ExtensionIcBuyButton.SafeSetActivate( false );}			//IC購入ボタンを見えなくする
			if (m_ExtensionDefaultMessage != null) {m_ExtensionDefaultMessage.SafeSetActivate( true );}		//通常の拡張用メッセージを表示
			if (m_ExtensionLimitMaxMessage != null) {m_ExtensionLimitMaxMessage.SafeSetActivate( false );}	//最大枠に達してた時のメッセージを非表示
		}

		TransitionFSM("TRANSITION");
	}

	//イベント：ポップアップ開いた時
	private void Extensiond_PopupOpen()
	{
		// Cancel sends BACK. The OK handler re-reads the cap from the commons table when pressed
		// instead of using m_ExtensionLimitMax, then sends BACK through a popup at the cap or
		// TRANSITION otherwise.
		var popup = CreatePopup_TwinButton("確認", "\u3000\u3000を使用して\n列車の所持枠を" + cSystem.DatabaseMgr.GetStaminaExtensionsData((int)CVal.eStaminaExtension.Card).increase_value.ToString() + "増やしますか？", "キャンセル", "OK", delegate { TransitionFSM("BACK"); }, delegate ()
		{
			//所持枠が最大に達しているか確認する処理
			cServerConnectManager.cMstCommons table = cSystem.DatabaseMgr.GetMstCommons("EXTENSION_LIMIT_MAX");
			int extMax = 0;
			if (table != null) {
				int.TryParse(table.value, out extMax);
			}
			if (cSystem.PrefMgr.UserData.Basic.StorageMax >= extMax)
			{
				CreatePopup_SingleButton("確認", "列車所持枠が最大です。", "OK", delegate { TransitionFSM("BACK"); });
			}
			else
			{
				TransitionFSM("TRANSITION");
			}
		});

		if (popup != null)
		{
			// This uses the pIC_Credit lookup, so the serialized field may be left empty in the
			// inspector.
			GameObject ICObj = GameObject.Instantiate(pIC_Credit);

			// The copy is parented to the popup's Frame at a fixed local offset and 0.3 scale,
			// then shown.
			Transform frame = popup.transform.Find("Frame");
			if (frame != null)
			{
				ICObj.SafeSetParent(frame);
				ICObj.SetLocalPosition(-68, 52, 0);
				ICObj.SetLocalScale(0.3f, 0.3f, 0.3f);
				ICObj.SetActive(true);
			}
		}
	}

	//イベント：枠拡張を行おうとした時
	private void Send_ExtensionsApi()
	{
		//ICが必要数足りたら処理
		if (cSystem.PrefMgr.UserData.Basic.Icoca >= cSystem.DatabaseMgr.GetStaminaExtensionsData((int)CVal.eStaminaExtension.Card).cost)
		{
			// The request is sent and the FSM advances at once; the outcome arrives later in
			// Notify's TrainNumExtensionRun case.
			cSystem.ServerMgr.Connect_TrainNumExtensionRun(this, cSystem.PrefMgr.UserData.Basic.UserId, (int)CVal.eStaminaExtension.Card);
			TransitionFSM("TRANSITION");
		}
		//Icが足りない時 ErrorPopupを出す
		else
		{
			CreatePopup_SingleButton("確認", "ICが不足しています!", "OK", delegate {TransitionFSM("ERROR");});
			Debug.Log("[Info] ICが不足している為、所持枠を拡張する事が出来ません。");
			TransitionFSM("ERROR");	//押した前の状態にもどる
		}
	}

	#region 駅メダルIC変換
	/// <summary>
	/// No clamp here; SetStationCoinConvert disables Up at m_ConvertMax and Down at 0, which keeps
	/// m_TryingIC in range while the buttons are the only callers.
	/// </summary>
	public void OnTryingIC_UP()
	{
		m_TryingIC++;
		SetStationCoinConvert();
	}

	/// <summary>
	/// Enlarges a pressed Up or Down button to 1.5, except when the button has no effect: Down at 0
	/// or Up at the maximum. ScaleDown restores the scale to 1.
	/// </summary>
	public void ScaleUp( GameObject obj )
	{
		if( obj.name == "Down" && m_TryingIC == 0 ){
			return;
		}
		if( obj.name == "Up" && m_TryingIC >= m_ConvertMax ){
			return;
		}
		obj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
	}
	public void ScaleDown(GameObject obj)
	{
		obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	public void OnTryingIC_Down()
	{
		m_TryingIC--;
		SetStationCoinConvert();
	}

	public void OnTryingMax()
	{
		// Sets the amount to the largest whole number of units that the current medals allow.
		m_TryingIC = m_ConvertMax;
		SetStationCoinConvert();
	}

	public void SetConvertPopup()
	{
		// Cancel sends SWITCH_1; OK sends the conversion with the current number of units and
		// advances the FSM, and the ConvertMedal reply then refreshes the counts.
		CreatePopup_TwinButton("確認", m_CheckConvertText, "キャンセル", "OK", delegate{TransitionFSM("SWITCH_1");}, delegate() {
			cSystem.ServerMgr.Connect_ConvertStationMedal(this, cSystem.PrefMgr.UserData.Basic.UserId, m_ConvertType, m_TryingIC);
			TransitionFSM("TRANSITION");
		});
	}

	public void InitStationMedalConvert()
	{
		// Clears the previous amount and texts, then recomputes them from the latest medal count.
		m_TryingIC = 0;
		m_ConvertMax = 0;
		m_CheckConvertText = string.Empty;
		m_ConvertDoneText = string.Empty;
		SetStationCoinConvert();
	}

	public void SetStationCoinConvert()
	{
		var data = cSystem.DatabaseMgr.GetConvertStationMedal( m_ConvertType );
		// Integer division gives whole units. Example: 250 medals with a unit of 100 medals give a
		// maximum of 2; at 2 units the texts show 50 held, 200 used and twice free_icoca as IC.
		m_ConvertMax = m_StationCoinNum / data.medal;
		m_StationCoinChange.GetComponentInChild<Text>("Change/DescriptionText").text = string.Format("駅メダル{0:#,0}枚をIC{1:#,0}枚に変換できます。", data.medal, data.free_icoca);
		m_StationCoinChange.GetComponentInChild<Text>("Change/StationCoinChange/PossessionText").text = string.Format("所持：{0:#,0}枚", m_StationCoinNum - ( data.medal * m_TryingIC ) );
		m_StationCoinChange.GetComponentInChild<Text>("Change/StationCoinChange/ConsumptionText").text = string.Format("消費：{0:#,0}枚", data.medal * m_TryingIC);

		// The confirm button is usable only when at least one unit is chosen.
		m_StationCoinChange.GetComponentInChild<Button>("Change/RightButton").interactable = m_TryingIC == 0 ? false : true;

		GameObject icoObj = m_StationCoinChange.Child("Change/StationCoinChange/Change");
		icoObj.GetComponentInChild<Text>("ChangeNum").text = string.Format("{0}枚", data.free_icoca * m_TryingIC);
		icoObj.GetComponentInChild<Button>("Up").interactable = m_TryingIC >= m_ConvertMax ? false : true;
		icoObj.GetComponentInChild<Button>("Down").interactable = m_TryingIC == 0 ? false : true;

		// Both popup texts are rebuilt on every call, so they match the amount set by the last
		// change.
		m_CheckConvertText = string.Format("駅メダル{0:#,0}枚を\nIC{1:#,0}枚に変換しますか？", data.medal * m_TryingIC, data.free_icoca * m_TryingIC);
		m_ConvertDoneText = string.Format("IC{0:#,0}枚に変換しました。", data.free_icoca * m_TryingIC);
	}
	#endregion

	public void OnCoinShopBtn()
	{
		cFade fade = null;
		Transform fadeTrans = transform.Find("Fade/Image");
		if(fadeTrans != null)
		{
			fade = fadeTrans.GetComponent<cFade>();
		}

		if(fade != null)
		{
			fade.ClearFadeOutCompleteEvent();
			fade.AttachFadeOutCompleteEvent(delegate() {
				cSystem.SceneCtrl.LoadLevel("Coin_Shop", true);
			} );
			fade.FadeOut();
		} else
		{
			cSystem.SceneCtrl.LoadLevel("Coin_Shop", true);
		}
	}

	public void OnBtnBack()
	{
		// 今回の効果はメニュー画面からこのシーンに遷移してきた場合には
		// メニュー画面に遷移し、
		// ホーム画面からこのシーンに遷移してきた場合は
		// 対応したホーム画面に遷移するという条件とする。

		//メニューから遷移してきた場合
		if (cSystem.SceneCtrl.PrevSceneName == "Menu")
		{
			cSystem.SceneCtrl.LoadLevel("Menu", true);
		}
		//それ以外
		else
		{
			cSystem.SceneCtrl.LoadLevel("Main", true);
		}
	}

	#region WebView
	/* ==========================================
	 * 指定オブジェクトの範囲にWebViewを起動する
	 * ========================================== */
	public void OnShowWebView(GameObject obj)
	{
		// Any earlier web view host is destroyed first, so only one exists at a time.
		if(m_WebViewObj != null) {
			Destroy( m_WebViewObj );
		}
		m_WebViewObj = new GameObject( WABVIEW_POPUP_OBJECT_NAME );
		m_WebViewObj.transform.SetParent( obj.transform, false );
		RectTransform rcTrans = obj.GetComponent<RectTransform>();
		cWebViewController2 web = m_WebViewObj.AddComponent<cWebViewController2>();
		// Margins are distances in pixels from each screen edge, taken from the object's position
		// plus its rect scaled by lossyScale, with y flipped for the top margin. Example: position
		// x 100, xMin -50 and scale 1 give a left margin of 50.
		var margin = new UnityEngine.Rect( obj.transform.position.x + rcTrans.rect.xMin * obj.transform.lossyScale.x, Screen.height - (obj.transform.position.y + rcTrans.rect.yMax * obj.transform.lossyScale.y) , Screen.width-(obj.transform.position.x + rcTrans.rect.xMax * obj.transform.lossyScale.x),  obj.transform.position.y + rcTrans.rect.yMin * obj.transform.lossyScale.y);
		web.Margins = margin;
		web.Show( m_WebViewURL );
	}

	public void OnHideWabViewPopUp(GameObject obj)
	{
		if(m_WebViewObj == null){ return; }
		// The controller is closed before its host is destroyed, and the field is cleared so a
		// later OnShowWebView does not destroy it again.
		cWebViewController2 web = m_WebViewObj.GetComponent<cWebViewController2>();
		web.Close();
		UnityEngine.GameObject.Destroy( m_WebViewObj );
		m_WebViewObj = null;
	}
	#endregion

	#region ボタン効果音
	public void OnPlaySE()
	{
		// A new instance of the sound prefab is made for each press and handed to AudioMgr to
		// play.
		if (m_SoundPrefabOk)
		{
			// SoundPrefabｰのインスタンス作成
			GameObject Obj = GameObject.Instantiate(m_SoundPrefabOk);
			AudioSource Source = Obj.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(Source, 0.0f);
		}
	}

	public void OnPlaySECancel()
	{
		if (m_SoundPrefabCancel)
		{
			// SoundPrefabｰのインスタンス作成
			GameObject Obj = GameObject.Instantiate(m_SoundPrefabCancel);
			AudioSource Source = Obj.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(Source, 0.0f);
		}
	}
	#endregion

	public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityEngine.Events.UnityAction action)
	{
		// If CreateGeneralPurposePopup yields nothing, no setup happens and the caller gets that
		// value back, so callers that use the popup must check it.
		var popup = CreateGeneralPurposePopup();
		if (popup)
		{
			popup.IsManualHeightChange = false;
			popup.PopType = cPopup.ePopType.ScaleTV;
			popup.ActivateCaption(!string.IsNullOrEmpty(caption));
			if (!string.IsNullOrEmpty(caption))
			{
				popup.SetCaptionMessage(caption);
			}
			popup.ActivateBody(true);
			popup.SetBodyMessage(body);
			popup.SetBodyFontSize(28);

			popup.SetVisibleLeftButton(false);
			popup.SetVisibleRightButton(true);
			popup.SetVisibleCloseButton(false);

			// Old handlers are cleared first so only the action passed in runs; the OK sound is
			// attached as a separate click event.
			popup.ClearLeftButtonEvent();
			popup.ClearRightButtonEvent();
			popup.ClearCloseButtonEvent();

			popup.SetRightButtonMessage(button);
			popup.SetRightButtonEvent( action );
			popup.SetRightButtonClickEvent( OnPlaySE );

			popup.Open();
		}
		return popup;
	}

	public cPopup CreatePopup_TwinButton(string caption, string body, string left_button, string right_button, UnityEngine.Events.UnityAction left_action, UnityEngine.Events.UnityAction right_action )
	{
		var popup = CreateGeneralPurposePopup();
		if (popup)
		{
			popup.IsManualHeightChange = false;
			popup.PopType = cPopup.ePopType.ScaleTV;
			popup.ActivateCaption(!string.IsNullOrEmpty(caption));
			if (!string.IsNullOrEmpty(caption))
			{
				popup.SetCaptionMessage(caption);
			}
			popup.ActivateBody(true);
			popup.SetBodyMessage(body);
			popup.SetBodyFontSize(28);

			// Both buttons are shown; the left one plays the cancel sound and the right one the OK
			// sound, besides running their actions.
			popup.SetVisibleLeftButton(true);
			popup.SetVisibleRightButton(true);
			popup.SetVisibleCloseButton(false);

			popup.ClearLeftButtonEvent();
			popup.ClearRightButtonEvent();
			popup.ClearCloseButtonEvent();

			popup.SetLeftButtonMessage(left_button);
			popup.SetRightButtonMessage(right_button);

			popup.SetLeftButtonEvent( left_action );
			popup.SetRightButtonEvent( right_action );

			popup.SetLeftButtonClickEvent( OnPlaySECancel );
			popup.SetRightButtonClickEvent( OnPlaySE );

			popup.Open();
		}
		return popup;
	}


	public void PlayMakerSendEventSwitch(){
		// Wraps TransitionFSM so that a UI event with no argument can send SWITCH_0.
		TransitionFSM("SWITCH_0");
	}
}
