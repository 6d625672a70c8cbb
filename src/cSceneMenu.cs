/*
 * Runs the menu scene: option toggles, the account-transfer password, serial codes, the owned-item
 * list, web pages and the reward-portal badge. Start loads prefabs, sets each toggle from saved
 * preferences and asks the server for the user's items. Server replies reach Notify, which copies
 * them into m_ConnectInfo. Polling methods started through PlayCoroutine send one request while
 * m_FsmInvokeInit or m_bDailyMissionApiConection is true, then return false until
 * m_ConnectInfo.Data holds their reply type. They then reset it and send a PlayMaker event.
 * m_NowCoroutineId and those flags are shared, so one request is handled at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Library.Common;
using System;

///==================================================================================================
///
[AddComponentMenu("Scripts/Scene/Scene dialymission")]
[DisallowMultipleComponent]
public class cSceneMenu : cScene
{
    /// <summary>
    /// Name of the GameObject that OnShowWebView creates to hold the web view controller; it is
    /// destroyed before each new one is made.
    /// </summary>
    private static readonly string WABVIEW_POPUP_OBJECT_NAME = "SceneMenuWabViewObject";

    private const int API_USER_ERROR = 20000;
    /// <summary>
    /// Compared with the result of the transfer-registration reply; only this value counts as a
    /// failed registration.
    /// </summary>
    private const int API_INPUT_ERROR = 37000;

    /// <summary>
    /// Serial code reply codes: any of these six values (30000 to 30004 and 35000) makes
    /// Action_SerialCodeInfo take the failure path, and any other code counts as success.
    /// </summary>
    private const int API_NOT_SERIAL = 30000;
    private const int API_NOT_EXPIRATION = 30001;
    private const int API_NOT_USE = 30002;
    private const int API_NOT_MST = 30003;
    private const int API_DUBULE = 30004;
    private const int ERROR = 35000;


    //コールバック関数に渡すデータ
    private sealed class cConnectInfo
    {
        /// <summary>
        /// The constructor calls Reset, so a new instance starts with null Data and IsConnect true;
        /// the polling methods treat null Data as "no reply yet" and call Reset to consume a reply.
        /// </summary>
        public cConnectInfo() { Reset(); }

        ///
        public cServerConnectManager.eConnectType Type { get; set; }

        ///
        public object Data { get; set; }

        ///
        public bool IsConnect { get; set; }

        ///
        public void Reset() { Data = null; IsConnect = true; }
    }

    /// <summary>
    /// Values written into the FSM int "AllocationSwitcher"; Start sets Home, and ProcGotoEvent
    /// writes another value before sending GOTO.
    /// </summary>
    private enum eAllocationType
    {
        Home,
        Garage,
        Green,
        Diary,
        Avatar,
        Menu,
        Challenge,
    };
    /// <summary>
    /// The label of each value is the key that GetDefineString looks up in the scene and global
    /// define tables.
    /// </summary>
    private enum eDefineList
    {
        [LabeledEnum("Next")]   Next
    };

    /// <summary>
    /// The tab order is also the index into m_ItemListTabAtlasName and m_TabButton, and OnChangeTab
    /// receives it as an int.
    /// </summary>
    private enum eItemListTabType
    {
        All,
        Improve,
        Recovery,
        Ticket,
    }
    /// <summary>
    /// Sprite names in the MenuAtlas atlas, one per tab, indexed by the eItemListTabType value.
    /// </summary>
    private static readonly string[] m_ItemListTabAtlasName = 
    {
        "menu_item_tab_02_all",
        "menu_item_tab_02_improve",
        "menu_item_tab_02_recovery",
        "menu_item_tab_02_ticket",
    };
    /// <summary>
    /// Indexed by item id, giving the tab an item belongs to; for example id 3 maps to Ticket, so
    /// it shows under All and Ticket. Ids of 10 or more are past the end and show only under All.
    /// </summary>
    private static readonly eItemListTabType[] m_ItemListTabType =
    {
        eItemListTabType.All,
        eItemListTabType.All,
        eItemListTabType.All,
        eItemListTabType.Ticket,
        eItemListTabType.Recovery,
        eItemListTabType.Improve,
        eItemListTabType.Improve,
        eItemListTabType.Improve,
        eItemListTabType.Improve,
        eItemListTabType.Ticket,		
    };

	/// <summary>
	/// OnInitializePopup casts its int argument to this enum to choose the popup text.
	/// </summary>
	private enum ePOPUP_TYPE {
		NOTIFICATION,
		REGISTINPUTERROR, // 引き継ぎ設定入力エラー
		REGIST,	          // 引き継ぎ設定
		REGISTAPIERROR,   // 登録エラー
		SERIALINPUTERROR,  // シリアルコード入力エラー
		SERIAL,            // シリアルコード
		SERIALAPIERROR,   // シリアルコードエラー
	};


	/// select menu allocate object
    private FsmInt m_AllocateValue = null;

    /// call Coroutine id
    private int m_NowCoroutineId = -1;

    /// call Coroutine  FsmInitialize flag
    private bool m_FsmInvokeInit = true;

    /// Ckeck List
    private List<GameObject> SearchBtnAry = new List<GameObject>();

    /// アイテムボタンのリスト
    private List<GameObject> m_SearchBtnAry = new List<GameObject>();

    // シリアルコードのインデックス
    private int m_SerialIdx = 0;

	/// 生成するPrefab
    private GameObject m_Prefab;
    private GameObject m_ItemPrefab;

	// Web
	private GameObject m_WavViewObj = null;
    /// <summary>
    /// Set by OnInitWebView and read by OnShowWebView, so the init call must come first or the
    /// previous page's URL is shown.
    /// </summary>
    private string m_WavViewURL;

    // サウンド
    private GameObject m_SoundPrefabOk;
    /// <summary>
    /// Both sound prefabs are loaded in Start; OnPlaySEOK and OnPlaySECancel play nothing while
    /// they are null.
    /// </summary>
    private GameObject m_SoundPrefabCancel;

    /// 非同期通信で取得したデータ
    private cConnectInfo m_ConnectInfo = new cConnectInfo();

	/// News API 接続フラグ
	private bool m_bDailyMissionApiConection = true;

    /// 他シーンから遷移してきた際に、オプションを開く指定
    private bool m_OptionInit = false;

    /// <summary>
    /// Shows the takeover code or a placeholder line; SetRegistCode writes it.
    /// </summary>
    [SerializeField]  
    private Text m_RegistCode;      // 登録コードテキスト

    /// <summary>
    /// Must be exactly characterLimit characters long and equal to m_PassWordReSet before
    /// OnClickRegistSendButton sends it.
    /// </summary>
    [SerializeField]  
    private InputField m_PassWord;      // パスワード入力

    [SerializeField]
    private InputField m_PassWordReSet; // 確認用パスワード入力

    /// <summary>
    /// Serial code text sent with m_SerialIdx; empty text is refused before any request.
    /// </summary>
    [SerializeField]
    private InputField m_SirialWprd; // シリアルコード入力

	/// コード入力を行ったときに表示するポップアップ
	[SerializeField]  
	private cMenuPopup m_MenuPopup;

	/// <summary>
	/// Popup around the web view; OnInitWebView writes its title.
	/// </summary>
	[SerializeField]  
	private cMenuPopup m_WavViewPopup;

    ///
    /// <summary>
    /// populateされたItemList
    /// </summary>
    [SerializeField]
    private ScrollRect m_ItemListScrollRect;

    ///
    /// <summary>
    /// ItemList配置領域のRectTransform
    /// </summary>
    [SerializeField]
    private RectTransform m_ItemListScrollRectTransform;

    /// <summary>
    /// 選択されたアイテムのアイコン
    /// </summary>
    [SerializeField]
    private GameObject m_ItemIcon;

    /// <summary>
    /// 選択されたアイテムの名前
    /// </summary>
    [SerializeField]
    private Text m_ItemName;

    /// <summary>
    /// 選択されたアイテムの説明文
    /// </summary>
    [SerializeField]
    private Text m_ItemExplanation;

    ///
    /// <summary>
    /// アイテムタブ設定ボタン
    /// </summary>
    [SerializeField]
    private Button[] m_TabButton;

    /// <summary>
    /// アイテムリストのタブ
    /// </summary>
    [SerializeField]
    private Image m_Tab;

    /// <summary>
    /// アイテム無し文字
    /// </summary>
    [SerializeField]
    private GameObject m_ItemListEmptyText;

    /// <summary>
    /// Index into m_SearchBtnAry of the highlighted item, or -1 when no item is selected.
    /// </summary>
    private int m_SelectItemIndex = 0;
    /// <summary>
    /// Index of the current tab; that tab's button is kept non-interactable.
    /// </summary>
    private int m_SelectItemTab = 0;

	// Reward Potal
	private int re_potal_count = 0;
	/// <summary>
	/// While true, Update counts frames and then rereads the portal's unclaimed count; OnRakutenBtn
	/// turns it on.
	/// </summary>
	private bool potal_flag = false;
	/// <summary>
	/// Frame counter for that recheck; OnRakutenBtn starts polling only when it is 0.
	/// </summary>
	private int _cnt = 0;
	[SerializeField]  
	private GameObject m_RakutenCount;
	/// <summary>
	/// Last unclaimed count seen, used to detect a change after the portal is opened.
	/// </summary>
	private int potal_cnt = 0;
    /// <summary>
    /// Moved and resized in Start when the reward feature is switched off in the master commons.
    /// </summary>
    [SerializeField]
    private RectTransform m_MenuMainImage;

    #region チュートリアル関連.

    /// <summary>
    /// チュートリアル操作クラス.
    /// </summary>
    [HeaderAttribute("チュートリアル関連")]
    [SerializeField]
    [TooltipAttribute("操作クラス")]
    private cLobbyTutorialController m_TutorialController = null;

    #endregion

    #region MonoBehaviour methods

    ///
    protected override void Start()
    {
        // Base start-up runs first, so anything it sets up, such as the PlayMaker FSM, is in place
        // for the code below.
        base.Start();

        // エリア2はチュートリアルが違うので対策.
        if (cSystem.PrefMgr.UserData.Basic.AreaType == (int)cnEast_West.cnEast_West_Define.EAST)
        {
            // In the EAST area the child "TutorialArea2" supplies the tutorial controller instead
            // of the serialized one.
            m_TutorialController = transform.Find("TutorialArea2").GetComponent<cLobbyTutorialController>();
        }

        // The FSM variable is fetched only once, and the menu starts on Home.
        if (_PlayMakerFSM != null && m_AllocateValue == null)
        {
            m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");
            m_AllocateValue.Value = (int)eAllocationType.Home;
        }

        // プレハブデータの読み込み
        m_Prefab = (GameObject)Resources.Load("Prefab/UI/SerialCodeList");
        // Row prefabs for the serial code list and the item list; SerialListUpdate and
        // CreateItemList instantiate them.
        m_ItemPrefab = (GameObject)Resources.Load("Prefab/Menu/ItemListButton");

        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

		// The up-down UI is created only if no object of that name is in the scene, so there is
		// one copy across scene loads.
		GameObject lUpDownUI = GameObject.Find("UpdownUI");

		if (lUpDownUI == null)
		{
   			GameObject.Instantiate(Resources.Load("Prefab/UI/UpdownUI"));
		}

		// オプションのトグルの反転
        SetToggleSound();
        // Each SetToggle call reads saved preferences into a toggle's on state before the menu is
        // shown.
        SetToggleBuilding();
	    SetToggleVibration();
		// The Option3 image shows the current area; OnSetChangeVoice swaps it when the area is
		// flipped.
		Transform lWest_East = transform.Find ("Canvas/Menu/MenuMain/Option/Option3/ButtunImage");
		if ( cSystem.PrefMgr.UserData.Basic.AreaType == (int)cnEast_West.cnEast_West_Define.WEST ) {
			lWest_East.GetComponent<Image>().sprite = RESOURCES.LoadSub<Sprite> ("Texture/UI/atlas/MenuUI", "menu_option_west");
		} else {
			lWest_East.GetComponent<Image>().sprite = RESOURCES.LoadSub<Sprite> ("Texture/UI/atlas/MenuUI", "menu_option_east");
		}

        // The reply arrives in Notify as GetItem, which stores the items in UserData and sends
        // TRANSITION; CreateItemList reads that data later.
        cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);

        cSystem.SetBehaviorLog(720001, "メニュー：遷移");

		// The badge appears only for a count above 0, but the count is always kept in potal_cnt as
		// the baseline for Update.
		int total_num = RakutenReward.GetInstance().GetUnclaimedCount();

		if (total_num > 0) {
			m_RakutenCount.SetActive(true);
			m_RakutenCount.GetComponentInChild<Text> ("Text").text = total_num.ToString ();
		}
		potal_cnt = total_num;

        // A commons value of exactly "0" moves the main image to y 155 and sets its height to 338;
        // any other value leaves the layout alone.
        string activeFlg = cSystem.DatabaseMgr.GetMstCommons("RAKUTEN_REWARD_ACTIVE").value;
        if(activeFlg == "0")
        {
            m_MenuMainImage.SetLocalPositionY(155);
            m_MenuMainImage.SetSizeDeltaY(338);
        }
    }

    ///
    protected override void Update()
    {
        base.Update();

        // GetKey is true on every frame the key is held, so BACK is sent on each of those frames.
        if (Input.GetKey(KeyCode.Escape)){
            TransitionFSM("BACK");
        }

		// ポイント取得チェック
		if (potal_flag) {
			// The first recheck comes 30 frames after polling starts. If the count is unchanged
			// and nonzero, polling goes on without resetting _cnt, so up to two more checks follow
			// on the next frames before the counters are cleared. If the count changed, for
			// example from 2 to 1, potal_cnt becomes 1, _cnt returns to 0 and polling stops. If it
			// dropped to 0, _cnt stays at 30 or more.
			_cnt++;
			if (_cnt >= 30) {
			int total_num = RakutenReward.GetInstance().GetUnclaimedCount();
			m_RakutenCount.SetActive(total_num > 0);
			m_RakutenCount.GetComponentInChild<Text> ("Text").text = total_num.ToString ();
            potal_flag = false;
            if (potal_cnt != 0 && potal_cnt == total_num) {
                potal_flag = true;
                re_potal_count++;
                if (re_potal_count >= 3) {
                    potal_flag = false;
                    re_potal_count = 0;
                    _cnt = 0;
                }
            } else if (potal_cnt != total_num) {
                potal_cnt = total_num;
                if (total_num != 0) {
                    _cnt = 0;
                }
            }
			}
		}
    }

    ///
    public void OnOpen(){

        // チュートリアル未読の時は動かします.
        if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(Library.Common.cnxDefine.eTutorialType.Menu) && m_TutorialController)
        {
            // The tutorial starts only when the Menu tutorial is not yet finished and a controller
            // exists.
            m_TutorialController.SafeSetActivate(true);
        }
    }

    #endregion

    #region CommonMethods

    ///
    private string GetDefineString(eDefineList define_type)
    {
        // The scene define table is tried first. The global table is used when the scene value is
        // null or empty, and null comes back if neither has the key.
        string key = LabeledEnumAttribute.GetLabel(define_type);
        string value = null;

        if (cSystem.SceneDefine){
            value = cSystem.SceneDefine.GetValue(key);
        }

        if (string.IsNullOrEmpty(value) && cSystem.GlobalDefine){
            value = cSystem.GlobalDefine.GetValue(key);
        }

        return value;
    }
    #endregion

    #region cMonoBehaviourEx.Notify

    ///
    /// <summary>
    /// ゴール地点へ移動を試みる
    /// </summary>
    private void ProcGotoEvent(eAllocationType type)
    {
        // Does nothing without an FSM or its allocation variable, and nothing when the target is
        // already selected, so GOTO is sent only on a real change.
        if (!_PlayMakerFSM || m_AllocateValue == null)
        {
            return;
        }

        if (m_AllocateValue.Value == (int)type)
        {
            return;
        }

        // CheckDeckType is cleared before the new allocation is written and GOTO is sent.
        SetValueFSM("CheckDeckType", 0);
        m_AllocateValue.Value = (int)type;
        _PlayMakerFSM.SendEvent("GOTO");
    }

    ///
	public bool GetNewsAPI()
    {
        // The request goes out once; the flag stays down until the reply is consumed, so repeated
        // polls do not send again.
        if (m_bDailyMissionApiConection == true)
        {
            cSystem.ServerMgr.Connect_GetNewsInfo(this, cSystem.PrefMgr.UserData.Basic.UserId, 0);

            // 重複して接続しないようにフラグを下げます。
            m_bDailyMissionApiConection = false;
        }

        // 結果待ち
        if (m_ConnectInfo.Data != null &&
            m_ConnectInfo.Data is cServerConnectManager.cReceiveGetNewsInfo)
        {

            // Only a news reply ends this wait; replies of other types stay in m_ConnectInfo for
            // their own poll.
            var connectInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetNewsInfo;

            cSystem.PrefMgr.UserData.InitNewsData(connectInfo);
            m_ConnectInfo.Reset();

            // The id is cleared, the flag raised and TRANSITION sent only when
            // IsFirstActionCoroutine returns false. Otherwise the reply is used but the flag stays
            // down, so the next call sends nothing.
            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;

                // 再度フラグを起こします。
                m_bDailyMissionApiConection = true;

                TransitionFSM("TRANSITION");
            }

            // Returning true tells the polling loop that the reply has been handled; false keeps
            // it waiting.
            return true;
        }

        return false;
    }

    ///
    public void Action_Connection()
    {
        // Starts polling GetNewsAPI and keeps its id so a server error can stop it.
        m_NowCoroutineId = PlayCoroutine(GetNewsAPI);
    }

    ///
    public override bool Notify(cMonoBehaviourEx subject)
    {
        if (subject && subject.SubjectData != null)
        {

            if (subject is cServerConnectManager)
            {
                // Each notification may hold several commands; ConnectFinished is acted on, a server
                // error ends the wait of a refused transfer or serial code, and other errors or timeouts
                // are ignored here.
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.ConnectFinished:
            
                        	// サーバ通信からの戻り値を取得
                        	m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                        	// Argument layout is [0] connect type, [1] reply data, [2] connected
                        	// flag. Each ConnectFinished overwrites m_ConnectInfo, so a reply its
                        	// poll has not yet read is replaced by the next.
                        	m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                        	m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];
                        	switch (m_ConnectInfo.Type)
	                        	{
								// The item reply is handled here directly rather than by a poll,
								// which is how Start's item request completes.
								case cServerConnectManager.eConnectType.GetItem:

									var item = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetItem;
			                        // サーバーから取得したデータを設定
									cSystem.PrefMgr.UserData.InitUserItem(item);
									TransitionFSM("TRANSITION");
									break;
								
								default:
									break;
									
		                        }                                
	                        break;
                        case cnxDefine.eSendType.ConnectError:
                            break;
                        case cnxDefine.eSendType.ConnectTimeOut:
                            break;
                        case cnxDefine.eSendType.ServerError:
                            // A refused request comes as a server error, not as its reply: its wait ends and
                            // the next send goes out again.
                            if ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.UserChangeEntry ||
                                (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.SerialCodeReceive)
                            {
                                StopCoroutine(m_NowCoroutineId);
                                m_NowCoroutineId = -1;
                                m_FsmInvokeInit = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // The base handler always runs after this one, whether or not the subject carried data.
        return base.Notify(subject);
    }

    #endregion

    #region Settingメソッド

    ///
    /// <summary>
    /// アカウント連携画面にて処理を始める
    /// </summary>
    public void Action_ToSetRegistInfo()
    {
        // Starts polling Action_RegisstInfo and keeps its id so a refused request can stop it in
        // Notify.
        m_NowCoroutineId = PlayCoroutine(Action_RegisstInfo);
    }

    ///
    public bool Action_RegisstInfo()
    {
        // m_FsmInvokeInit makes the request go out only on the first poll; it is set back to true
        // after the reply or the server's refusal.
        if (m_FsmInvokeInit)
        {
            // The device's unique id and the password are the two values sent to register the
            // transfer.
            cSystem.ServerMgr.Connect_UserChangeEntry(this, SystemInfo.deviceUniqueIdentifier, m_PassWord.text);
            m_FsmInvokeInit = false;
        }

        // 結果待ち
        if (m_ConnectInfo.Data != null &&
            m_ConnectInfo.Data is cServerConnectManager.cReceiveUserChangeEntry)
        {

            var connectInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveUserChangeEntry;

            // 登録失敗してたらここで終わり.
            if (connectInfo.result == API_INPUT_ERROR)
            {
                // After a failed registration the reply is consumed and the send flag raised, so
                // the next attempt sends again; SWITCH_3 leads the FSM to the error state.
                m_ConnectInfo.Reset();
                m_FsmInvokeInit = true;
                _PlayMakerFSM.SendEvent("SWITCH_3");
            }
            // 成功してたら.
            else
            {
                // Any result other than API_INPUT_ERROR is taken as success. The new takeover code
                // is stored in UserData and shown by SetRegistCode, and SWITCH_2 is sent.
                m_ConnectInfo.Reset();

                if (!IsFirstActionCoroutine(m_NowCoroutineId))
                {
                    m_NowCoroutineId = -1;

                    m_FsmInvokeInit = true;

                    cSystem.PrefMgr.UserData.Basic.TakeoverCode = connectInfo.takeover_code;

                    SetRegistCode();
 
                    _PlayMakerFSM.SendEvent("SWITCH_2");
                }

            }          

            return true;
        }

        return false;
    }

    #endregion

    #region SirialCodeメソッド

    /// 
	public void Action_ToSetSerialCodeInfo()
    {
        m_NowCoroutineId = PlayCoroutine(Action_SerialCodeInfo);
    }

    ///
    public bool Action_SerialCodeInfo()
    {
        // When Basic user data is null no request is sent and TRANSITION is sent instead; the flag
        // is still lowered, so this poll keeps returning false.
        if (m_FsmInvokeInit)
        {

            if (cSystem.PrefMgr.UserData.Basic != null)
            {

                // m_SerialIdx is the campaign id chosen in OnSelectList, or 0 when none was
                // chosen.
                cSystem.ServerMgr.Connect_SerialCodeReceive(this, cSystem.PrefMgr.UserData.Basic.UserId, m_SirialWprd.text, m_SerialIdx);

            }
			else
			{
				TransitionFSM("TRANSITION");
			}

            m_FsmInvokeInit = false;
        }

        // 結果待ち
        if (m_ConnectInfo.Data != null &&
            m_ConnectInfo.Data is cServerConnectManager.cReceiveSerialCodeReceive)
        {

            var connectInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveSerialCodeReceive;

            // 失敗してたらここで終わり.
			if (connectInfo.code == API_NOT_SERIAL ||
				connectInfo.code == API_NOT_EXPIRATION ||
				connectInfo.code == API_NOT_USE ||
				connectInfo.code == API_NOT_MST ||
				connectInfo.code == API_DUBULE ||
				connectInfo.code == ERROR)
            {
                // A failure code consumes the reply and re-arms sending, so the user can enter
                // another code; SWITCH_1 leads to the error state.
                m_ConnectInfo.Reset();
                m_FsmInvokeInit = true;
                _PlayMakerFSM.SendEvent("SWITCH_1");
			}
			// 成功してたら.
            else{
                // Success consumes the reply; the id is cleared and SWITCH_2 sent only when
                // IsFirstActionCoroutine returns false.
                m_ConnectInfo.Reset();

                if (!IsFirstActionCoroutine(m_NowCoroutineId)){
                    m_NowCoroutineId = -1;

                    m_FsmInvokeInit = true;

					_PlayMakerFSM.SendEvent("SWITCH_2");


                }

            }          

            return true;
        }

        return false;
    }

    /// BGMのトグル
    private void SetToggleSound()
    {
        // The toggle and its image share the ButtunImage object under Option1.
        Transform lObj = transform.Find("Canvas/Menu/MenuMain/Option/Option1/ButtunImage");
        Toggle lToggle = lObj.GetComponent<Toggle>();
        Image  lImage = lObj.GetComponent<Image>();

        Sprite[] lSprites = Resources.LoadAll<Sprite>("Texture/UI/atlas/MenuUI");

		// On means sound is playing, so it is the inverse of the saved MuteMaster flag.
		lToggle.isOn = !(cSystem.PrefMgr.SaveData.MuteMaster);

        cSystem.SetBehaviorLog(721002,"sound[" + lToggle.isOn + "]");
    }

    /// 思い出の建物のトグル
    private void SetToggleBuilding()
    {
        Transform lObj = transform.Find("Canvas/Menu/MenuMain/Option/Option2/ButtunImage");
        Toggle lToggle = lObj.gameObject.GetComponent<Toggle>();
        Image lImage = lObj.GetComponent<Image>();
        
        Sprite[] lSprites = Resources.LoadAll<Sprite>("Texture/UI/atlas/MenuUI");        

		// High turns the toggle on and Low turns it off; any other map type leaves the toggle as
		// it is.
		if (cSystem.PrefMgr.SaveData.MapType == cnxDefine.eMapType.High)
		{
			lToggle.isOn = true;
		}
        else if (cSystem.PrefMgr.SaveData.MapType == cnxDefine.eMapType.Low)
		{
			lToggle.isOn = false;
        }

		cSystem.SetBehaviorLog(721002,"building[" + lToggle.isOn + "]");

    }

    private void SetToggleVibration()
    {
		Transform lObj = transform.Find("Canvas/Menu/MenuMain/Option/OptionVibration/ButtunImage");
		// The vibration option is looked up but may be missing; without it nothing is set.
		if ( lObj != null ) {
	        Toggle lToggle = lObj.gameObject.GetComponent<Toggle>();
	        
	        lToggle.isOn = Library.DesignPattern.cSingleton<cVibrationManager>.Instance.IsEnabled();
		}
    }

    /// BGMボタン
    public void OnSetToggleSound(GameObject obj)
    {
        
        // SetToggle swaps the on/off sprite and plays the OK or cancel sound before the setting is
        // applied.
        SetToggle(obj);

        Toggle lToggle = obj.gameObject.GetComponent<Toggle>();

        if (lToggle == null)
        {
            return;
        }
        
        if (lToggle.isOn)
        {
            cSystem.PrefMgr.SaveData.MuteMaster = false;
            // The saved flag and the live Master mute change together, and Save writes preferences
            // to storage.
            cSystem.AudioMgr.ResumeMute(cAudioManager.eSoundType.Master);
        }
        else
        {
            cSystem.PrefMgr.SaveData.MuteMaster = true;
            cSystem.AudioMgr.SetMute(cAudioManager.eSoundType.Master);
        }

        cSystem.PrefMgr.Save();
    }

	/// 方面ボタン
	public void OnSetChangeVoice( GameObject obj ) {
		// Flips between WEST and EAST: any value other than WEST becomes WEST. Both UserData and
		// cSystem.m_AreaType are set, and the new area is then sent to the server.
		if ( cSystem.PrefMgr.UserData.Basic.AreaType == (int)cnEast_West.cnEast_West_Define.WEST ) {
			cSystem.PrefMgr.UserData.Basic.AreaType = (int)cnEast_West.cnEast_West_Define.EAST;
			cSystem.m_AreaType = (int)cnEast_West.cnEast_West_Define.EAST;
			obj.GetComponent<Image>().sprite = RESOURCES.LoadSub<Sprite> ("Texture/UI/atlas/MenuUI", "menu_option_east");
		} else { 
			cSystem.PrefMgr.UserData.Basic.AreaType = (int)cnEast_West.cnEast_West_Define.WEST;
			cSystem.m_AreaType = (int)cnEast_West.cnEast_West_Define.WEST;
			obj.GetComponent<Image>().sprite = RESOURCES.LoadSub<Sprite> ("Texture/UI/atlas/MenuUI", "menu_option_west");
		}
        OnPlaySEOK();
        // サーバーへ格納.
        cSystem.ServerMgr.Connect_SaveUserInfo(this, cSystem.PrefMgr.UserData.Basic);
	}
	 

    /// 思い出の建物ボタン
    public void OnSetToggleBuilding(GameObject obj)
    {
        SetToggle(obj);

        Toggle lToggle = obj.gameObject.GetComponent<Toggle>();

        if (lToggle == null)
        {
            return;
        }
        
        // On selects the High map type and off selects Low, and Save writes the choice to
        // preferences.
        if (lToggle.isOn)
        {
            cSystem.PrefMgr.SaveData.MapType = cnxDefine.eMapType.High;
        }
        else
        {
            cSystem.PrefMgr.SaveData.MapType = cnxDefine.eMapType.Low;
        }

        cSystem.PrefMgr.Save();
    }

    /// バイブレーションボタン
    public void OnSetToggleVibration(GameObject obj)
    {
        SetToggle(obj);
        Toggle lToggle = obj.gameObject.GetComponent<Toggle>();

        if (lToggle != null)
        {
			// The on state goes straight to the vibration manager; nothing is written to PrefMgr
			// here.
			Library.DesignPattern.cSingleton<cVibrationManager>.Instance.SetEnabled(lToggle.isOn);
        }
    }

    /// プッシュ通知ボタン
    public void OnSetTogglePushNotification(GameObject obj)
    {
        // This handler and the next two only swap the sprite and play a sound; no setting is
        // stored.
        SetToggle(obj);
    }

    /// 生産完了プッシュボタン
    public void OnSetTogglePushProduction(GameObject obj)
    {
        SetToggle(obj);
    }

    /// 急加速プッシュボタン
    public void OnSetTogglePushGameSpeed(GameObject obj)
    {
        SetToggle(obj);
    }

    /// トグルの画像 on_off
    private void SetToggle(GameObject obj)
    {
        Toggle lToggle = obj.gameObject.GetComponent<Toggle>();
        Image lImage = obj.GetComponent<Image>();
        
        // All MenuUI sprites are loaded and searched by name. If no sprite matches, Array.Find
        // returns null and the image is left with no sprite.
        Sprite[] lSprites = Resources.LoadAll<Sprite>("Texture/UI/atlas/MenuUI");        
        Sprite lSprite;

        // Turning on plays the OK sound and turning off plays the cancel sound.
        if (lToggle.isOn)
        {
            lSprite = Array.Find(lSprites, (sprite) => sprite.name.Equals("menu_option_on"));
            OnPlaySEOK();
        }
        else
        {
            lSprite = Array.Find(lSprites, (sprite) => sprite.name.Equals("menu_option_off"));
            OnPlaySECancel();
        }
        
        lImage.sprite = lSprite;
    }

    /// 登録コードを示した時のテキストを入力
    private void SetRegistCode()
    {
        // A null or empty takeover code shows a fixed placeholder line instead of a code.
        if (cSystem.PrefMgr.UserData.Basic.TakeoverCode == null || cSystem.PrefMgr.UserData.Basic.TakeoverCode == string.Empty)
        {
            m_RegistCode.text = "　パスワードが未登録です。";
        }
        else
        {
            m_RegistCode.text = cSystem.PrefMgr.UserData.Basic.TakeoverCode;
        }

        // Both password fields are cleared after each display, so an old entry is never sent
        // again.
        m_PassWord.text = string.Empty;
        m_PassWordReSet.text = string.Empty;

        cSystem.SetBehaviorLog(722001,"引き継ぎ：遷移");
    }

    /// 
    /// <summary>
    /// 登録ボタンを押したときInputチェック
    /// </summary>
    public void OnClickRegistSendButton()
    {
        cSystem.SetBehaviorLog(722002,"引継ぎ：パスワード");

		// Each field must be exactly characterLimit long; with a limit of 8, "1234567" is refused.
		// Any refusal sends SWITCH_1 and no request is made.
		if (m_PassWord.text == string.Empty || m_PassWord.text == null || m_PassWord.text.Length != m_PassWord.characterLimit ||
            m_PassWordReSet.text == string.Empty || m_PassWordReSet.text == null || m_PassWordReSet.text.Length != m_PassWordReSet.characterLimit)
        {
            _PlayMakerFSM.SendEvent("SWITCH_1");
            return;
        }
		// The two entries must be equal; a mismatch takes the same SWITCH_1 path as a bad length.
		if (!m_PassWord.text.Equals( m_PassWordReSet.text )) {
			_PlayMakerFSM.SendEvent("SWITCH_1");
			return;
		}

        Action_ToSetRegistInfo();
    }

    #endregion

    #region 更新情報メソッド

    // WebViewで表示する
    public void OnInitWebView(int type)
    {
        string atlas_respath = "Texture/UI/atlas/MenuAtlas";
		string url_name = "";
        // The server domain is the base, and each type appends its own path; a type other than 0,
        // 1 or 2 leaves the bare domain and an empty title.
        string baseUrl = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
		string title_name = "";
		switch (type)
		{
			case 0: //Help
			{
                cSystem.SetBehaviorLog(723001,"ヘルプ：遷移");

                url_name = "pop_text_menu_12";
				title_name = "ヘルプ";
				baseUrl += CVal.WV_HELP_URL;
			}
			break;

			case 1: //form
			{
                cSystem.SetBehaviorLog(725001,"お問い合わせ：遷移");

				url_name = "pop_text_menu_13";
				title_name = "お問い合わせ";
				baseUrl += CVal.WV_FORM_URL;
                string body = "ユーザーID:" + cSystem.PrefMgr.UserData.Basic.UserId + "\nニックネーム：" + cSystem.PrefMgr.UserData.Basic.Name + "\nバージョン:" + cSystem.ApplicationVersion + "\nOS:" + SystemInfo.operatingSystem + "\n機種名:" + SystemInfo.deviceModel;
	            baseUrl = baseUrl + "&body=" + WWW.EscapeURL(body);
			}
			break;
            
            case 2: //rule
            {
                cSystem.SetBehaviorLog(726001,"利用規約；遷移");

                url_name = "pop_text_menu_07";
                title_name = "利用規約";
                baseUrl += CVal.WV_RULE_URL;
            }
            break;
		}
        m_WavViewURL = baseUrl;

		// タイトル名
        m_WavViewPopup.transform.GetComponentInChild<Text>("Title/TitleText").text = title_name;
    }
	public void OnShowWebView(GameObject obj)
	{
	    // Any earlier web view object is destroyed first, so at most one web view is attached.
	    if (m_WavViewObj != null){
	        Destroy(m_WavViewObj);
	    }

	    m_WavViewObj = new GameObject(WABVIEW_POPUP_OBJECT_NAME);
	    m_WavViewObj.transform.SetParent(obj.transform, false);

        RectTransform objRect = obj.GetComponent<RectTransform>();
        cWebViewController2 WebViewController = m_WavViewObj.AddComponent<cWebViewController2>();
        // The margins run from obj's edges to the screen edges, as left, top, right, bottom. For a
        // 1080x1920 screen, obj at (540, 960), rect x from -400 to 400, y from -600 to 600 and
        // scale 1, they are 140, 360, 140 and 360.
        Rect margins = new Rect(
            obj.transform.position.x + objRect.rect.xMin * obj.transform.lossyScale.x,
            UnityEngine.Screen.height - (obj.transform.position.y + objRect.rect.yMax * obj.transform.lossyScale.y),
            UnityEngine.Screen.width - (obj.transform.position.x + objRect.rect.xMax * obj.transform.lossyScale.x),
            obj.transform.position.y + objRect.rect.yMin * obj.transform.lossyScale.y
            );
        WebViewController.Margins = margins;
        WebViewController.Show(m_WavViewURL);
	}

    public void OnHideWabViewPopUp(GameObject obj)
    {
        // Nothing happens when no web view is open.
        if (m_WavViewObj == null) {
            return;
        }
        cWebViewController2 WebViewController = m_WavViewObj.GetComponent<cWebViewController2>();
        // The controller is closed before its object is destroyed, and the field is cleared so the
        // next show does not destroy it again.
        WebViewController.Close();
        Destroy(m_WavViewObj);
        m_WavViewObj = null;
    }

    #endregion

    #region SerialCode Methods
    
    // シリアルコード受け取りの画面
    public void SerialListUpdate()
    {
        // The parent is found by name each time, and the old rows are destroyed before the list is
        // rebuilt.
        GameObject parent = GameObject.Find("SerialCodeList");
        SearchBtnAry.Clear();

        // 子の削除(親から)
        foreach (Transform child in parent.transform)
        {
            Destroy(child.gameObject);
        }
          
        // One row per saved serial code. lIndex is a fresh copy for each row, so each click looks
        // up its own entry. The lookup uses lIndex + 1, so the data is read from 1, and it happens
        // at click time.
        for (int i = 0 ; i < cSystem.DatabaseMgr.SerialcodeDataCount() ; i++)
        {
            // シリアルコード一覧
            GameObject obj = Instantiate(m_Prefab);
            Button btn = obj.transform.Find("Button").gameObject.GetComponent<Button>();
            int lIndex = i;
            btn.onClick.AddListener(() =>  OnSelectList(cSystem.DatabaseMgr.GetSerialcodeSaveData(lIndex + 1).campaign_id));
            btn.onClick.AddListener(OnPlaySEOK);
            SearchBtnAry.Add(obj);
            SearchBtnAry[i].transform.SetParent(parent.transform, false);

        }

        cSystem.SetBehaviorLog(727001,"シリアルコード：遷移");

    }

    public void OnSelectList(int n)
    {
        // Stores the chosen campaign id for the next serial request and sends SWITCH_1.
        m_SerialIdx = n;
        _PlayMakerFSM.SendEvent("SWITCH_1");
    }
    public void OnClickSerialSendButton()
    {

		// Empty text sends SWITCH_1 without a request; otherwise the request poll starts.
		if (m_SirialWprd.text == string.Empty || m_SirialWprd.text == null)
        {
            _PlayMakerFSM.SendEvent("SWITCH_1");
            return;
        }
        Action_ToSetSerialCodeInfo();
    }
    private void InitData()
    {
        // Clears the serial code field.
        m_SirialWprd.text = string.Empty;
    }
    public void OnItemListInit()
    {
        // Create List    
        CreateItemList();
    }

    /// <summary>
    /// アイテムリスト構築処理.
    /// </summary>
    public void CreateItemList()
    {
        // 子の削除(親から)
        foreach (Transform child in m_ItemListScrollRectTransform)
        {
            // Old buttons are destroyed before new ones are added under the same content
            // transform.
            Destroy(child.gameObject);
        }
        

        // The item data is copied so that sorting does not reorder UserData; the sort is by item
        // id, lowest first.
        var listData = new List<cServerConnectManager.cReceiveGetItem.cGetItemData> (cSystem.PrefMgr.UserData.UserItem.Data);
        listData.Sort((a,b) => a.item_id - b.item_id);

        // A rebuild resets the selection to none and the tab to 0 (All).
        m_SelectItemIndex = -1;
        m_SelectItemTab = 0;

        m_SearchBtnAry.Clear();
        for (int i = 0; i < listData.Count; i++)
        {
            // lIndex is a fresh copy for each button, so each click handler passes its own list
            // position.
            int lIndex = i;
            // アイテムボタン
            GameObject lObj = Instantiate(m_ItemPrefab);
            int itemId = listData [i].item_id;
            // Master data supplies the icon; the count comes from the user's item entry.
            cServerConnectManager.cItemData itemData = cSystem.DatabaseMgr.GetItemInfo (itemId);
            cMenuItemButton lButton = lObj.GetComponent<cMenuItemButton>();
            lButton.SetItemInfo (itemId, itemData.item_icon, listData [i].item_num);
            lButton.EnableSelectDisp(false);
            Button btn = lObj.gameObject.GetComponent<Button>();
            btn.onClick.AddListener(() => OnItemButton(lIndex));
            btn.onClick.AddListener(OnPlaySEOK);
            m_SearchBtnAry.Add(lObj);
            m_SearchBtnAry[i].transform.SetParent(m_ItemListScrollRectTransform, false);
        }

        // OnItemButton(-1) clears the detail panel, and OnChangeTab(0) applies the All filter and
        // disables the All button.
        OnItemButton(m_SelectItemIndex);
        OnChangeTab(m_SelectItemTab);
    }

    /// <summary>
    /// アイテムリスト機能 : リストのタブ変更時に処理.
    /// </summary>
    /// <param name="select"></param>
    public void OnChangeTab(int select)
    {
        // タブ
        Sprite[] tabAtlas = Resources.LoadAll<Sprite>("Texture/UI/atlas/MenuAtlas");
        // The tab image is found by name in MenuAtlas; a missing name leaves it with no sprite.
        Sprite lSprite = Array.Find<Sprite>(tabAtlas, (sprite) => sprite.name.Equals(m_ItemListTabAtlasName[select]));
        m_Tab.sprite = lSprite;

        // The previous tab is enabled before the new one is disabled, so picking the same tab
        // again leaves it disabled.
        m_TabButton[m_SelectItemTab].interactable = true;
        m_TabButton[select].interactable = false;

        m_SelectItemTab = select;

        bool IsEmptyText = true;
        for (int i = 0; i < m_SearchBtnAry.Count; i++)
        {
            cMenuItemButton lScript = m_SearchBtnAry[i].GetComponent<cMenuItemButton>();
            int lItemId = lScript.GetItemId();

            // 科目が一致するものを表示
            if (m_SelectItemTab == (int)eItemListTabType.All ||
                 ( m_ItemListTabType.Length > lItemId &&
                    m_SelectItemTab == (int)m_ItemListTabType[lItemId]))
            {
                IsEmptyText = false;
                m_SearchBtnAry[i].SetActive(true);
            }
            else
            {
                m_SearchBtnAry[i].SetActive(false);
            }

        }

        // テキスト表示
        m_ItemListEmptyText.SetActive(IsEmptyText);

        // アイテムをクリアする
        OnItemButton(-1);
    }

    /// <summary>
    /// アイテムのボタンを選んだときに行う処理.
    /// </summary>
    /// <param name="index">リストのインデックス</param>
    public void OnItemButton(int index)
    {
        // 選んだ状態の物は解除する
        if (m_SelectItemIndex != -1){
            // The previous highlight is removed before a new selection or a clear.
            m_SearchBtnAry[m_SelectItemIndex].GetComponent<cMenuItemButton>().EnableSelectDisp(false);
        }

        // indexが-1の場合は非選択扱い
        if (index == -1){
            // 説明文の反映
            m_ItemName.text = string.Empty;
            // Index -1 empties the name and description and hides the icon.
            m_ItemExplanation.text = string.Empty;
            m_SelectItemIndex = -1;
            m_ItemIcon.SetActive(false);
            return;
        }

        // The index is a position in m_SearchBtnAry, which matches the sorted order built in
        // CreateItemList.
        cMenuItemButton lScript = m_SearchBtnAry[index].GetComponent<cMenuItemButton>();
        int lItemId = lScript.GetItemId();
        lScript.EnableSelectDisp(true);
 
        // 名前文の反映            
        cServerConnectManager.cItemData item = cSystem.DatabaseMgr.GetItemInfo(lItemId);
        m_ItemName.text = item.item_name;

        // 説明文の反映
        m_ItemExplanation.text = item.item_description;

        // アイコンの反映
        m_ItemIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Item/item_" + item.item_icon);

        // The icon sprite comes from "Texture/Item/item_" plus the item's icon value, and the icon
        // is shown once it is set.
        m_ItemIcon.SetActive(true);

        m_SelectItemIndex = index;
    }

    /// <summary>
    /// アイテムリストでHOMEが押されたとき.
    /// ゲームのホームへ戻る
    /// </summary>
	public void OnGotoHome()
	{
		// This handler and the next three each load one named scene through the scene controller.
		cSystem.SceneCtrl.LoadLevel("Main", true);
    }

    /// <summary>
    /// アイテムリストでMonetizeが押されたとき.
    /// ゲームのモネタイズへ戻る
    /// </summary>
	public void OnGotoMonetize()
	{
		cSystem.SceneCtrl.LoadLevel("Monetize", true);
    }

    /// <summary>
    /// アイテムリストでAvatarが押されたとき.
    /// ゲームののアバターへ戻る
    /// </summary>
	public void OnGotoAvatar()
	{
		cSystem.SceneCtrl.LoadLevel("Avatar", true);
    }

    /// <summary>
    /// アイテムリストでAlbumが押されたとき.
    /// ゲームののアルバムへ戻る
    /// </summary>
	public void OnGotoAlbum()
	{
		cSystem.SceneCtrl.LoadLevel("Album", true);
    }

	// ポイントOKが押されたとき

	public void OnRakutenBtn()
	{
		// Polling of the unclaimed count starts only when _cnt is 0, so a running count is not
		// restarted.
		RakutenReward.GetInstance().OpenPortal();
		if (_cnt == 0) {
			potal_flag = true;
		}
	}

    #endregion // Methods
    #region PopUp
	/// ポップアップ初期化
	private void OnInitializePopup( int type ) {
		string atlas_respath = "Texture/UI/atlas/MenuAtlas";
		string title_text = "";
		string detail_text = "";
		// The int from the FSM is cast to ePOPUP_TYPE; an unknown value leaves the title and text
		// empty.
		switch( (ePOPUP_TYPE)type ) {
		// プッシュ通知設定時
		case ePOPUP_TYPE.NOTIFICATION:
			title_text = "パスワード";
			detail_text = "プッシュ通知を\n";
			detail_text += "受け取る？";
			break;
		// 引き継ぎインプットエラー
		case ePOPUP_TYPE.REGISTINPUTERROR:
			title_text = "パスワード";
			detail_text = "確認のパスワードと\n";
			detail_text += "一致しません。\n";
			detail_text += "\n";
			detail_text += "入力ミスがないか\n";
			detail_text += "確認してください。";
			break;
		// 引き継ぎ設定完了
		case ePOPUP_TYPE.REGIST:
			title_text = "設定完了";
			detail_text = "パスワード設定が完了しました。\n";
			detail_text += "引継ぎコードが発行されました。\n";
			detail_text += "忘れずにメモしてください。\n";
			detail_text += "機種変更の際はタイトル画面\n";
			detail_text += "「引継ぎ」から引継ぎコードと\n";
			detail_text += "パスワードを入力してください。";
			break;
		// 引き継ぎApiError
		case ePOPUP_TYPE.REGISTAPIERROR:
			title_text = "パスワード";
			detail_text = "パスワードの設定に失敗しました。\n";
			detail_text += "\n";
			detail_text += "通信環境の良いところで\n";
			detail_text += "再度お試しください。";
			break;
		// シリアルコードインプットエラー
		case ePOPUP_TYPE.SERIALINPUTERROR:
			title_text = "シリアルコード";
			detail_text = "このシリアルコードは\n";
			detail_text += "無効だよ!\n";
			detail_text += "\n";
			detail_text += "入力にミスがないか\n";
			detail_text += "確認してね!";
			break;
		// シリアルコード設定完了
		case ePOPUP_TYPE.SERIAL:
			title_text = "シリアルコード";
			detail_text = "シリアルコードが\n";
			detail_text += "正しく認識されたよ!\n";
			detail_text += "\n";
			detail_text += "特典をプレゼントボックスに\n";
			detail_text += "贈るね!";
			break;
		// シリアルコードError
		case ePOPUP_TYPE.SERIALAPIERROR:
			title_text = "シリアルコード";
			detail_text = "このシリアルコードは\n";
			detail_text += "すでに使用済みだよ!";
			break;
		}
		// The title goes to the child text directly, and the detail text goes through SetPopupData
		// with two empty leading arguments.
		m_MenuPopup.transform.GetComponentInChild<Text>("Title/TitleText").text = title_text;
		m_MenuPopup.SetPopupData("", "", detail_text);
	}

    /// OKでVに遷移するとき置き換え
    private void OnInitCreditCheckPopup(GameObject obj)
    {
        // 過去の支払い回数を確認して表示の切り替え
        // 生成されているもの
        GameObject lPayNum = obj.transform.Find("Mask/Image/PayNum").gameObject;
        // The paid and free counts from Basic user data are written to these two child texts, each
        // with a unit suffix.
        GameObject lFreeNum = obj.transform.Find("Mask/Image/FreeNum").gameObject;

        Text lPayText = lPayNum.gameObject.GetComponent<Text>();
        Text lFreeText = lFreeNum.gameObject.GetComponent<Text>();

        lPayText.text = cSystem.PrefMgr.UserData.Basic.PaymentIcoca.ToString() + "枚";
        lFreeText.text = cSystem.PrefMgr.UserData.Basic.FreeIcoca.ToString() + "枚";
    }
	
	// チュートリアルのテキスト設定
	public void SetTutorialText(GameObject go, int self_id)
	{
		// ウィンドウテキスト部分取得
		var go_text = go.transform.GetComponent<Text>();
		// Regex.Unescape turns escape sequences stored in the data, such as \n, into real
		// characters before display.
		string text = Regex.Unescape(cSystem.DatabaseMgr.GetSerifData(self_id).serif_body);
		go_text.text = text;
	}

    #endregion

    /// TUTORIAL FLAGの確認
    public void TutorialCheck()
    {

		// Tests the 4096 bit of ProgressNum: set sends SWITCH_1, clear sends SWITCH_2.
		if ((cSystem.PrefMgr.UserData.Login.ProgressNum & 4096) != 0)
		{
			TransitionFSM("SWITCH_1");
		}
		else
		{
			TransitionFSM("SWITCH_2");
		}

    }

    // チュートリアルが見てあった場合のフラグ数値化
    public void SetTutorialFlag()
    {
		// Adding 4096 to a value with that bit clear sets it; 3 becomes 4099, and 4099 & 4096 is
		// nonzero. The new value is sent to the server.
		cSystem.PrefMgr.UserData.Login.ProgressNum += 4096;
		cSystem.ServerMgr.Connect_SaveTutorialProgress(this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.PrefMgr.UserData.Login.ProgressNum);
    }
    /// レビュー上でオプション開いたかどうか
    public void OnOptionLog()
    {
        cSystem.SetBehaviorLog(721001, "オプション：遷移");
    }
    /// <summary>
    /// Each call instantiates a fresh sound object and plays its AudioSource through the audio
    /// manager.
    /// </summary>
    public void OnPlaySEOK()
    {
        if (m_SoundPrefabOk)
        {
            GameObject obj = Instantiate(m_SoundPrefabOk);
            AudioSource lSeAudioSource = obj.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(lSeAudioSource, 0.0f);
        }
    }
    /// <summary>
    /// Same as OnPlaySEOK but with the cancel sound, used when a toggle turns off.
    /// </summary>
    public void OnPlaySECancel()
    {
        if (m_SoundPrefabCancel)
        {
            GameObject obj = Instantiate(m_SoundPrefabCancel);
            AudioSource lSeAudioSource = obj.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(lSeAudioSource, 0.0f);
        }
    }
}
