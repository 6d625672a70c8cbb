/*
 * Runs the game's main (home) scene as a Unity component that a PlayMaker state machine drives.
 * FSM states call the public Action_ and On methods, and the class answers by sending event names
 * back through TransitionFSM. Server work follows one pattern: a polling method sends its request
 * once while m_FsmInvokeInit is true, and Notify stores each finished reply in the shared
 * m_ConnectInfo slot. The next poll recognises the reply by its runtime type, consumes it, resets
 * the slot and fires the next FSM event. Start loads user data, sound, tutorial art and the Event
 * object, and Update watches the back key, the login-bonus animation, menu banners and the trip
 * timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Library.Common;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// シーン管理クラス　メインシーン
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene Main")]
public class cSceneMain : cScene {

	/* 定数・列挙子 */
   public const int TRAIN_INFO_MAX = 5;
   public const int API_ERROR = 23000;


   //セレクト画面用値
   private HutongGames.PlayMaker.FsmInt m_AllocateValue = null;

    /// <summary>
    /// Each cStringSetting turns a stored profile number, given as a string or int key, into the
    /// text shown for it. FirstProfileSet and SetRagionButton read their labels from these.
    /// </summary>
    [SerializeField]
    private cStringSetting m_SexData;
    [SerializeField]
    private cStringSetting m_AgeData;
    [SerializeField]
    private cStringSetting m_RagionData;
    /*プロフィール用--*/

    [SerializeField]
	private GameObject TopUI;   //上部UIのパネルプレハブ


	/// <summary>
	/// Values that ProcGotoEvent writes into the FSM's AllocationSwitcher variable before it sends
	/// GOTO, so the FSM can branch on the destination. The numbers start at 0 and follow
	/// declaration order, so reordering members changes what the FSM sees.
	/// </summary>
	private enum eAllocationType
	{
		Home = 0,      //ホーム画面
		Challenge,     //ミッションシーン移行
		Garage,        //車庫
		Green,         //ガチャ
		Avatar,        //アバター
		Diary,         //日記
        StationMaster, //駅長チャレンジ
        Multi,         //協力プレイ

    }


    //サウンド
    public enum eBgmType
    {
        /// <summary>
        /// ChangeSound compares this value with cSystem.now_bgm_type by int and casts it to
        /// cSystem.eBgmType, so the members must keep the same order as that enum. Title has no
        /// case in ChangeSound, so it only records the type and requests no asset.
        /// </summary>
        Title,
        Home,
        Game,
        Result,
        BulletTrain,
        LimitedExpress,
        RapidExpress,
        StationMaster,
        Gatya,
    }

	private enum eItemType
	{
		COIN = 1,
		IC = 2,
		ITEM = 3,
		CARD = 4,
		AVATAR = 5,
	}

	private enum eURLType
	{
		/// <summary>
		/// OnURLChange switches on the same numbers 0, 1 and 2 as plain ints rather than through
		/// this enum.
		/// </summary>
		KOIYAMA = 0,
		FILEGET = 1,
		LOGIN = 2,
	}

	/// <summary>
	/// FSM event names sent by TransitionFSM; the member name is the event, so only the names matter.
	/// </summary>
	private enum eFSM_EventName
	{
		BACK,
		ERROR,
		SWITCH_1,
		SWITCH_2,
		SWITCH_4,
		SWITCH_5,
		SWITCH_9,
		TOUR,
		TRANSITION,
		WEB_VIEW,
	}


	/// <summary>
	/// Retry popup that Notify opens on connection errors, timeouts and server errors. Its second
	/// callback retries the last request and its third sends TRANSITION.
	/// </summary>
	[SerializeField]
	private cTinyPopup popup;
	/*----------------タイトル登場時の処理-------------------------*/
	// 機関車のホーム
	[SerializeField]
    private GameObject m_HomeTrain;

	/// <summary>
	/// Distance added to the current train's local Z on every TrainMove call; m_MoveStop adds up
	/// these steps.
	/// </summary>
	[SerializeField]
	private float m_MoveSpeed;

	[SerializeField]
	private Animator anim;

	/// <summary>
	/// Distance the current train has travelled. Once it reaches 10, TrainMove puts that train back
	/// at Z 0 and picks another index.
	/// </summary>
	private float m_MoveStop = 0.0f;
	private int login_bonus_id = 0;
	/// <summary>
	/// Set by SetLoginPop. While it is true, Update polls the login-bonus Animator and sends
	/// SWITCH_1 once layer 0 reaches normalized time 1, then clears the flag so the event fires
	/// once.
	/// </summary>
	private bool login_bonus_animation = false;


    [SerializeField]
    cUISetting m_UISetting = null;

    [SerializeField]
    private GameObject m_Present = null;
    [SerializeField]
    private GameObject m_News = null;
    [SerializeField]
    private GameObject m_Friend = null;
    [SerializeField]
    private GameObject m_Daily = null;

    [SerializeField]
    private GameObject m_TitleHonor = null;
    [SerializeField]
    private GameObject m_HomeBanner = null;

    [SerializeField]
    private GameObject m_Sonar = null;


    [SerializeField]
    private GameObject m_BackButton = null;
    [SerializeField]
    private GameObject m_DmButton = null;
	/// <summary>
	/// Index into m_train of the train now moving; Random.Range with the int maximum TRAIN_INFO_MAX
	/// gives 0 to 4.
	/// </summary>
	int m_train_random = 0;
	GameObject[] m_train = new GameObject[TRAIN_INFO_MAX];

    /// <summary>
    /// Request guard shared by every polling Action_ method. While it is true, the next poll sends
    /// its server request and clears it; the method sets it back to true once its reply is
    /// consumed, so the next action sends its own request. A step that leaves it false makes the
    /// following polling step wait without sending anything.
    /// </summary>
    bool m_FsmInvokeInit = true;
    /// <summary>
    /// One slot holding the latest server reply from Notify. Polling methods tell replies apart by
    /// the runtime type of Data, and Reset empties the slot so the same reply is not consumed
    /// twice.
    /// </summary>
    private cConnectInfo m_ConnectInfo = new cConnectInfo();


	//プレハブ
	private GameObject m_SoundPrefabOk = null;
	/// <summary>
	/// Both SE prefabs are loaded from Resources in Start. OnPlaySE and OnPlaySECancel make a fresh
	/// copy per click and play nothing while the prefab is null.
	/// </summary>
	private GameObject m_SoundPrefabCancel = null;
    [SerializeField]
    private GameObject m_LoginPop = null;
	//カード確認用
	bool m_bDeckApiConection = true;

	/// <summary>
	/// cEvent component of the scene object named Event. Start creates or finds it only once
	/// tutorial progress is 99 or more, and Update keeps searching by name while it is null.
	/// </summary>
	private cEvent m_Event = null;

	/// <summary>
	/// Seconds shown by OnCountDownStart, which lowers it once per second. The text runs 10, 9 … 0,
	/// -1, and the counter is hidden after -1 is shown.
	/// </summary>
	int login_count_down = 10;

	//タイトル名
	[Header("称号")]
	[SerializeField, Tooltip("称号画像")]
	private Image m_TitleHonorImage = null;
	[SerializeField, Tooltip("称号名")]
	private cText m_TitleHonorText = null;
	[SerializeField, Tooltip("未受取称号")]
	private GameObject m_TitleHonorReceive = null;
	[SerializeField, Tooltip("未受取称号数")]
	private cNumber m_TitleHonorReceiveNumber = null;


	//チュートリアル関連
	[Header("チュートリアル関連")]
	[SerializeField, Tooltip("操作クラス")]
	private cLobbyTutorialController m_TutorialController = null;
	/// <summary>
	/// Start replaces both tutorial controllers with the TutorialArea2 and TourTutorialArea2
	/// children when AreaType is 1.
	/// </summary>
	[SerializeField]
	private cLobbyTutorialController m_TourTutorialController = null;
	[SerializeField]
	private GameObject m_goTutorialArea = null;
	[SerializeField]
	private GameObject m_goTutorialSkip_pop = null;


	//HomeModel
	[Header("ホームモデル")]
	[SerializeField]
	private GameObject Stage = null;


	//ライト
	[Header("ライト")]
	[SerializeField]
	private GameObject m_Light = null;


	//template
	[Header("チャレンジリスト")]
	[SerializeField]
	private ScrollRect m_challengeScroll = null;


	[Header("EXチャレンジ")]
	[SerializeField]
	private GameObject m_ExChallenge = null;


	/// <summary>
	/// Parents for the banners made by SetPLTRMenu: group_id 1, 2 and 3 go under m_PLTR_Menu,
	/// m_PLTR_Menu_ex and m_PLTR_Menu_ev, in that order.
	/// </summary>
	[Header("プラトレメニュー")]
	[SerializeField]
	private GameObject m_PLTR_Menu = null;
	[SerializeField]
	private GameObject m_PLTR_Menu_ex = null;
	[SerializeField]
	private GameObject m_PLTR_Menu_ev = null;

	[Header("ストーリー")]
	[SerializeField]
	private GameObject m_Story = null;

	//マルチイベ
	[Header("マルチイベント")]
	[SerializeField]
	private GameObject m_goVSEventBnr = null;


	[Header("イベントミッション")]
	[SerializeField]
	private GameObject m_goEventMissionBnr = null;


	//トーナメント
	[Header("トーナメント")]
	[SerializeField]
	private GameObject m_goTournamentBnr = null;

	


	//プロフィール関係
	[Header("プロフィール関係")]
	[SerializeField]
	private GameObject m_RagionButton = null;
	[SerializeField]
	private Transform m_RagionContent = null;
	[SerializeField]
	private Transform m_ProfileUserInfo = null;
	[SerializeField]
	private Transform m_SexProfile = null;
	[SerializeField]
	private Transform m_AgeProfile = null;
	[SerializeField]
	private GameObject m_GetICPop = null;
	/// <summary>
	/// Profile choices as numbers. Action_GetProfileInfo fills them and Action_ProfileUpdate sends
	/// them, and 0 means nothing chosen. Sex is 1 or 2, age is a decade (AgeProfileClick turns
	/// Age_30 into 3), and region is 1 to 47.
	/// </summary>
	private int m_SexNum = 0;
	private int m_AgeNum = 0;
	private int m_RegionNum = 0;
	

    
    //--------プロフィールおためし用
    [SerializeField]
    private GameObject m_change_sexButton = null;
    [SerializeField]
    private GameObject m_change_ageButton = null;
    [SerializeField]
    private GameObject m_change_regionButton = null;
    [SerializeField]
    private GameObject m_change_messageButton = null;
    [SerializeField]
    private GameObject m_change_Button = null;
    [SerializeField]
    private GameObject m_profilemassageText = null;

    [Header("webview")]
    [SerializeField]
    private RectTransform m_rtWebViewTgt = null;
    [SerializeField]
    private Text m_txWebViewTitle = null;

    /// <summary>
    /// URL opened by OnWebViewOpen. SetWebViewURL, OnDMView, ad banner clicks and OnURLChange set
    /// it, and it stays null until one of them runs.
    /// </summary>
    private string m_URL = null;



    //キャンペーン管理用
    [Header("キャンペーン")]
	[SerializeField]
	private GameObject[] m_Campaign = null;
	/// <summary>
	/// Pair of campaign images cross-faded by SetCanpegn. FadeComplete swaps their roles, so the
	/// loop alternates between the two.
	/// </summary>
	private GameObject preObj = null;
	private GameObject nextObj = null;


	//ログイン
	[Header("新ログインボーナス")]
	[SerializeField]
	private CanvasGroup m_cgNewLoginPop = null;
	[SerializeField]
	private Transform m_tfNewLoginPop = null;
	[SerializeField]
	private Transform m_tfNewGetItem = null;
	/// <summary>
	/// Chosen box login button, parsed from its name. While it is above 0, OnClickLoginButton
	/// ignores further clicks; LoginButtonDelete sets it back to 0.
	/// </summary>
	private int m_LoginButtonNum = 0;

	[SerializeField]
	private GameObject m_PFB_SellectButton = null;

    [SerializeField]
    private GameObject m_goGoldTicket = null;


    //Ad
    [Header("広告バナー")]
	[SerializeField]
	private GameObject m_AdBana = null;
	/// <summary>
	/// Ad banner copies built from the AdvertisingGet reply. Only one is active at a time, and
	/// m_ad_cnt holds its index.
	/// </summary>
	private List<GameObject> m_adBnrs = new List<GameObject>();
	private int m_ad_cnt = 0;
	/// <summary>
	/// Makes sure the fade-in and fade-out rotation is started only once, since each step of that
	/// cycle schedules the next through Invoke.
	/// </summary>
	private bool init_adFade = false;

	[Header("出張運転ボタン")]
	[SerializeField]
	private GameObject m_TourButton = null;
	[SerializeField]
	private GameObject m_TourResultButton = null;
	/// <summary>
	/// Deck number sent with the trip start request, 1 to 3. The left and right buttons keep it
	/// equal to m_deckId + 1.
	/// </summary>
	private int m_TripDeckNum = 1;

	/// <summary>
	/// End of the running trip in server time. Update counts down to it while m_TourFlag is true.
	/// </summary>
	private DateTime m_TourEndTime;
	private bool m_TourFlag = false;

	private GameObject m_TourResultTextObj = null;

	/// <summary>
	/// Reward rows made by Action_TourResult. They are destroyed at the start of the next result so
	/// rows do not pile up.
	/// </summary>
	private	List<GameObject> m_ItemGameObject = new List<GameObject>();

	/// <summary>
	/// Five train card icons. Start fills them from the scene's Icon_TrainCard1 to Icon_TrainCard5,
	/// and setGarageStatus points them at the trip popup's icons instead.
	/// </summary>
	private cIcon_TrainCard[] m_cTrainCard = new cIcon_TrainCard[5];

	/// <summary>
	/// first_flag from the profile reply. When it is 1, Action_ProfileUpdate sends BACK instead of
	/// TRANSITION and then sets it to 0.
	/// </summary>
	private int m_FirstFlag = 1;
	/// <summary>
	/// Destination scene and scenario used by StoryReadCheck and the GetStoryInfo reply. When the
	/// scenario is unread, the story is played before this scene.
	/// </summary>
	private string m_Next_scene = string.Empty;      //next scene
    private int m_Scenario_id = 0;              //scenario id
    /// <summary>
    /// Counts banners made by SetPLTRMenu. On the next frame Update sends BANA_CREATE_DONE when it
    /// is above zero and clears both counters.
    /// </summary>
    private int m_BanaCreateCnt = 0;
    private int m_BanaDoneCnt = 0;
    /// <summary>
    /// Set when StoryReadCheck had to fetch the story data first; the GetStoryInfo reply then runs
    /// StoryReadCheck(true) again.
    /// </summary>
    private bool m_getStoryFlag = false;
    private bool m_bMapLoading = false;
    /// <summary>
    /// Set by the StoryRead reply. The following GetStoryInfo reply then starts the story scene and
    /// clears it.
    /// </summary>
    private bool m_bStroyRead = false;

	/// <summary>
	/// Deck index 0 to 2 into DeckSaveData, cycled by the left and right buttons.
	/// </summary>
	private int m_deckId = 0;

	private string m_ProfileComment = string.Empty;
	/// <summary>
	/// Id that PlayCoroutine returned for the polling step now running, or -1 for none. A server
	/// error on ProfileUpdate stops that step through this id.
	/// </summary>
	private int m_NowCoroutineId = -1;

	public void SetWebViewURL( string url )
	{
		m_URL = url;
	}

	protected override void Start()
	{

		base.Start();

		// 通知を全て取消
		CancelNotification();
		// Reset to 0 so GetNokoriTime schedules a new notification the next time a trip with any
		// time left is started.
		cSystem.m_NotifiTime = 0;


		//タイトルに渡したものを、セレクト処理のFSMに渡す
		if (cSystem.PrefMgr.UserData.Basic.AreaType == 1)
		{
			// AreaType 1 is the landscape layout, as the tutorial-train code below shows. The
			// landscape tutorial controllers replace the serialized ones before anything uses
			// them.
			m_TutorialController = transform.Find("TutorialArea2").GetComponent<cLobbyTutorialController>();
			m_TourTutorialController = transform.Find("TourTutorialArea2").GetComponent<cLobbyTutorialController>();
		}



		if ((_PlayMakerFSM != null) && (m_AllocateValue == null))
		{
			// The FSM int AllocationSwitcher is cached once and set to 0, which is
			// eAllocationType.Home. ProcGotoEvent later writes the destination into it.
			m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");
			m_AllocateValue.Value = 0;
		}

		//情報取得
		if (cSystem.PrefMgr.UserData.Basic != null)
		{
			// Both replies come back through Notify. GetItem stores the items and either fetches
			// the stamina master or sends TRANSITION; GetUserInfo refreshes user data and the top
			// UI.
			cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);
			cSystem.ServerMgr.Connect_GetUserInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
		}

		// Common master values are fetched only when none are loaded. Many lines below read values
		// from them and parse them with int.Parse.
		if (cSystem.DatabaseMgr.GetMstCommonsCount() == 0)
		{
			cSystem.ServerMgr.Connect_GetMstCommons(this);
		}

		//サウンド初期化
        ChangeSound(eBgmType.Home);

        // Resources.Load returns null for a missing path, and the SE methods then play nothing.
        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;


		//puton log out here
		if (PhotonNetwork.inRoom == true || PhotonNetwork.connectionState == ConnectionState.Connected || PhotonNetwork.connectionState == ConnectionState.Connecting)
		{
			// Leaves any Photon room or connection so the scene starts offline, and clears the
			// multiplayer flags, room parameters and player list to match.
			PhotonNetwork.Disconnect();
		}

		cSystem.MultiPlayMgr.IsMultiMode = false;
		cSystem.MultiPlayMgr.IsMultiLeader = false;
		cSystem.MultiPlayMgr.IsMultiSolo = false;
		cSystem.MultiPlayMgr.roomParam = new cMultiParty.cRoomParam();
		cSystem.MultiPlayMgr.m_pListPlayer.Clear();

		if (m_Light != null)
		{
			// Fixed light direction of 62, 240, 0 degrees for this scene.
			m_Light.SetAngle(new Vector3(62, 240, 0));
		}

		// チュートリアル中の列車生成
		if (cSystem.PrefMgr.UserData.Login.ProgressNum < 99)
		{
			// Progress below 99 means the tutorial is still running. Its present card id comes as
			// a string from the common master, and int.Parse throws on a value that is not a
			// number.
			string tutorial_train_id = cSystem.DatabaseMgr.GetMstCommons("TUTRIAL_PRESENT_CARD_ID").value;
			cServerConnectManager.cTrainCardData train = cSystem.DatabaseMgr.GetTrainInfo(int.Parse(tutorial_train_id));

			// 縦画面
			if (cSystem.PrefMgr.UserData.Basic.AreaType == 0)
			{
				// The art path uses the card id padded to four digits, so card_id 7 gives
				// train_card_0007.
				Transform parent = transform.Child("TutorialArea/Unique/Train/Back/Front");
				cGraphicAutoBind prefabBind2 = cGraphicAutoBind.Create(
					parent,
					"traincard/traincard/train_card_" + train.card_id.ToString("D4"),
					"train_card_" + train.card_id.ToString("D4"));
			}
			// 横画面
			else
			{
				Transform parent = transform.Child("TutorialArea2/Unique/Train/Back/Front");
				cGraphicAutoBind prefabBind2 = cGraphicAutoBind.Create(
					parent,
					"traincard/traincard/train_card_" + train.card_id.ToString("D4"),
					"train_card_" + train.card_id.ToString("D4"));
			}
		}


		/****************************
		 * 称号
		 ****************************/
		if (cSystem.PrefMgr != null && cSystem.PrefMgr.UserData != null && cSystem.PrefMgr.UserData.Basic != null)
		{
			// Shows the title honor name; no text is set when no master record matches the user's
			// title id.
			var titleHonorData = cSystem.DatabaseMgr.GetTitleHonorData(cSystem.PrefMgr.UserData.Basic.TitleHonorId);
			if (titleHonorData != null && m_TitleHonorText != null)
			{
				m_TitleHonorText.SetMessage(titleHonorData.name);
			}
		}


		// イベント情報
		if (cSystem.PrefMgr.UserData.Login.ProgressNum >= 99)
		{
			// Keeps a single Event object. One is made from the prefab and named Event only when
			// none exists; otherwise the existing one has its UI reset.
			if (GameObject.Find("Event") == null)
			{
				GameObject event_obj = Instantiate(Resources.Load("Prefab/Event/Event")) as GameObject;
				event_obj.name = "Event";
                event_obj.SetActive(true);
				m_Event = event_obj.GetComponent<cEvent>();
			}
			else
			{
				m_Event = GameObject.Find("Event").GetComponent<cEvent>();
				m_Event.UIReset();
			}
		}

		cSystem.EditMapCameraMgr.DisposeAll();


		// 白幕から遷移するか
		if (cSystem.SceneCtrl.WhiteTransitionFlag)
		{
			// The white fade colour is applied and the flag is cleared right away, so it affects
			// this entry only.
			cFade cFade = transform.GetComponentInChild<cFade>("Fade/Image");
			if( cFade != null )
			{
				cFade.FadeColor = Color.white;
			}
			cSystem.SceneCtrl.WhiteTransitionFlag = false;
		}

        // SONARリライト対応
        bool sonarButton_SW = false;
        // Feature switches from the common master: the value 1 shows the button, and any other
        // number hides it.
        if (int.Parse(cSystem.DatabaseMgr.GetMstCommons("HOME_TO_SONAR_ACTIVE").value) == 1) { sonarButton_SW = true; }
        m_Sonar.SetActive(sonarButton_SW);

        bool dmButton_SW = false;
        if(int.Parse(cSystem.DatabaseMgr.GetMstCommons("HOME_TO_DM_ACTIVE").value) == 1) { dmButton_SW = true; }
        m_DmButton.SetActive(dmButton_SW);

        // Icons are found by child name under this object, so the prefab must keep these names.
        m_cTrainCard[0] = Library.Common.cUtility.GetChild(this.transform, "Icon_TrainCard1").GetComponent<cIcon_TrainCard>();
		m_cTrainCard[1] = Library.Common.cUtility.GetChild(this.transform, "Icon_TrainCard2").GetComponent<cIcon_TrainCard>();
		m_cTrainCard[2] = Library.Common.cUtility.GetChild(this.transform, "Icon_TrainCard3").GetComponent<cIcon_TrainCard>();
		m_cTrainCard[3] = Library.Common.cUtility.GetChild(this.transform, "Icon_TrainCard4").GetComponent<cIcon_TrainCard>();
		m_cTrainCard[4] = Library.Common.cUtility.GetChild(this.transform, "Icon_TrainCard5").GetComponent<cIcon_TrainCard>();

		// Text under the trip result button, rewritten by UpdateTourResultButton on every frame
		// while a trip runs.
		m_TourResultTextObj = this.transform.Find("Canvas/Home/HomeMain/Bottom/TourResultButton/TimeText").gameObject;

		// Asks for running trips. Notify's TripGet branch either shows the rewards or starts the
		// countdown.
		cSystem.ServerMgr.Connect_TripGet(this, cSystem.PrefMgr.UserData.Basic.UserId);

	}

	protected override void Update()
	{
		base.Update();

		// GetKeyDown is true only on the frame the key goes down, so BACK is sent once per press
		// however long the key is held.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			TransitionFSM(eFSM_EventName.BACK.ToString());
		}
		if (login_bonus_animation)
		{
			// The Animator is looked up every frame while the flag is set. normalizedTime reaches
			// 1 at the end of the first play of the current state on layer 0.
			Animator animator = m_LoginPop.GetComponentInChild<Animator>("LoginBonus/LoginBonus");
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
			{
				login_bonus_animation = false;
				TransitionFSM(eFSM_EventName.SWITCH_1.ToString());
			}
		}
		if (m_Event == null)
		{
			// Keeps looking for an object named Event, frame by frame, until one exists.
			if (GameObject.Find("Event") != null)
			{
				m_Event = GameObject.Find("Event").GetComponent<cEvent>();
			}
		}


		if (m_BanaCreateCnt > 0)
		{
			// SetPLTRMenu only counts banners, so this fires on the frame after banners were made,
			// without waiting for their art.
			TransitionFSM("BANA_CREATE_DONE");
			m_BanaDoneCnt = 0;
			m_BanaCreateCnt = 0;

		}

		if(m_TourFlag)
		{
			// The start and result buttons swap each frame according to m_TourFlag. TripGet and
			// Action_TourStart set the flag, and Action_TourResult clears it.
			m_TourButton.SetActive(false);
			m_TourResultButton.SetActive(true);

			UpdateTourResultButton();
		}
		else
		{
			m_TourButton.SetActive(true);
			m_TourResultButton.SetActive(false);
		}

		// m_TourDone is set when TripGet returns rewards. TOUR_RESULT is held back until the FSM
		// is in HomeRun, and then it is sent once.
		if (m_TourDone && _PlayMakerFSM.ActiveStateName == "HomeRun")
		{
			TransitionFSM("TOUR_RESULT");
			m_TourDone = false;

		}
	}

	//通知処理キャンセル
	public void CancelNotification()
	{
		// Calls the Java class's cancelNotification with 2. UpdateTourResultButton cancels 3 the
		// same way.
		AndroidJavaObject andCls = new AndroidJavaObject("com.mineto.etbp.localNotification");
		if (andCls != null)
		{
			andCls.Call("cancelNotification",2);
		}
	}

	/// <summary>
	/// 機関車移動処理
	/// </summary>
	public void TrainMove()
	{
		// Moves one of up to five trains forward per call. After it has gone 10 units, the train
		// is put back at Z 0 and a random index is picked. With m_MoveSpeed 2.5, four calls bring
		// m_MoveStop to 10; the fifth resets, switches, then moves the new train 2.5. A null slot
		// stops all movement, since the index only changes inside this check.
		if (m_train[m_train_random] != null)
		{
			if (m_MoveStop >= 10)
			{
				m_MoveStop = 0;
				m_train[m_train_random].SetPositionZ(0.0f);
				m_train_random = UnityEngine.Random.Range(0, TRAIN_INFO_MAX);
			}
			m_train[m_train_random].AddLocalPositionZ(m_MoveSpeed);
			m_MoveStop += m_MoveSpeed;
		}
	}


	/// <summary>
	/// BMG切り替え
	/// </summary>
	/// <param name="bgm"></param>
	public void ChangeSound(eBgmType bgm)
	{
		// Returns early when this type is already playing, so repeated calls do not reload. The
		// check compares the two enums by int value.
		if ((int)cSystem.now_bgm_type == (int)bgm) return;

		string asset_bundle_name = "scene/s_l_init";
		cDatabaseManager.cAssetBundleDataInfo asset_info = cSystem.DatabaseMgr.GetAssetBundleInfo(asset_bundle_name);
		// Without the bundle info nothing changes, not even cSystem.now_bgm_type, so a later call
		// tries again.
		if (asset_info == null)
		{
			return;
		}

		// The type is recorded before the load finishes. The AudioSource arrives later through
		// Notify's GetAssetBundle branch, which plays it as BGM because its name starts with bgm.
		cSystem.now_bgm_type = (cSystem.eBgmType)bgm;
		switch (bgm)
		{
			case eBgmType.Home:
				cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, asset_bundle_name, "bgm2", asset_info.Hash, asset_info.CRC);
				break;

			case eBgmType.Game:
				cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, asset_bundle_name, "bgm3", asset_info.Hash, asset_info.CRC);
				break;

			case eBgmType.Result:
				cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, asset_bundle_name, "bgm4", asset_info.Hash, asset_info.CRC);
				break;

			case eBgmType.BulletTrain:
				cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, asset_bundle_name, "bgm5", asset_info.Hash, asset_info.CRC);
				break;

			case eBgmType.LimitedExpress:
				cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, asset_bundle_name, "bgm6", asset_info.Hash, asset_info.CRC);
				break;

			case eBgmType.RapidExpress:
				cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, asset_bundle_name, "bgm7", asset_info.Hash, asset_info.CRC);
				break;
			case eBgmType.StationMaster:
				cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, asset_bundle_name, "bgm8", asset_info.Hash, asset_info.CRC);
				break;
			case eBgmType.Gatya:
				cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, asset_bundle_name, "bgm9", asset_info.Hash, asset_info.CRC);
				break;
		}
	}

	///
	/// Animator ブリッジ
	///
	IEnumerator Action_WaitTutorial(params UnityAction[] call)
	{
		// チュートリアル中は終了を待つ
		if (m_TutorialController != null)
		{
			// Yields one frame at a time while the tutorial controller is playing, then runs each
			// non-null action in order. With no controller, or one not playing, the actions run at
			// once inside the StartCoroutine call.
			while (m_TutorialController.IsPlaying())
			{
				yield return null;
			}
		}

		// 決められた処理を呼ぶ
		if (call != null)
		{
			foreach (UnityAction action in call)
			{
				if (action != null)
				{
					action();
				}
			}
		}
	}

    //-----------------序盤----------------------
    public void OnSceneChangeMain() //extPlayMakerFSM bridge
	{
		// Most scene changes below go through Action_WaitTutorial, so a running tutorial finishes
		// before the scene loads.
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadScene("Main", true); }
		));
	}
    public void OnSceneChangeTitle() // extPlayMakerFSM bridge
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadScene("Title", true); }
		));
	}
    public void OnSceneChangeMainGame() // extPlayMakerFSM bridge
    {
        // Looks up the chosen challenge. A positive before_scenario_id goes through
        // StoryReadCheck(false), which plays the story now if it is unread and otherwise loads
        // Maingame with LoadScene. This path does not wait for the tutorial.
        VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(cSystem.PrefMgr.GameData.ChallengeInput.ChallengeInputLevel,
														   cSystem.PrefMgr.GameData.ChallengeInput.ChallengeInputNum);
        if (VELDANIA.MstMission.before_scenario_id > 0)
        {
            m_Next_scene = "Maingame";
            m_Scenario_id = VELDANIA.MstMission.before_scenario_id;
            StoryReadCheck(false);
        }
        else
        {
            cSystem.SceneCtrl.LoadScene("Maingame", true);
        }
    }
    public void OnSceneChangeGarage() // extPlayMakerFSM bridge
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadScene("Garage", true); }
		));
	}

	/// <summary>
	/// ホームに必要な３Dモデルをロードする処理
	/// </summary>
	public void ToActionHomeLoad()
	{
		// The polled step's id is kept so later code can tell which step runs or stop it.
		m_NowCoroutineId = PlayCoroutine(Action_HomeModelLoad);
	}
	/// <summary>
	/// ホームに必要な３Dモデルをロードする処理
	/// </summary>
	public bool Action_HomeModelLoad()
	{

		// Returns false until the map camera manager reports the map as loaded; then it fades in
		// once, sends TRANSITION and returns true.
		bool b_loaded_finish1 = cSystem.EditMapCameraMgr.m_finish_loading_map;
		if (b_loaded_finish1 == false)
		{
			return false;
		}

		cFade cFade = null;
		Transform trs_cfade = transform.Find("Fade/Image");
		if (trs_cfade != null)
		{
			cFade = trs_cfade.GetComponent<cFade>();
		}
		if (cFade != null)
		{
			cFade.ClearFadeInCompleteEvent();
			// Earlier fade-in callbacks are cleared and an empty one is attached, so no stale
			// callback runs when the fade ends.
			cFade.AttachFadeInCompleteEvent(delegate { });
			cFade.FadeIn();
		}
		TransitionFSM(string.Format(eFSM_EventName.TRANSITION.ToString()));


		return true;
	}



	/// <summary>
	/// チャレンジリスト初期化処理
	/// </summary>
	public void Action_ToSetupMission()
	{
		// Mission and story data are reset before the challenge list is fetched again.
		VELDANIA.ResetMission();
		//StoryData
		STORY.RESET();

		m_NowCoroutineId = PlayCoroutine(Action_SetupMission);
	}
	/// <summary>
	/// チャレンジリスト初期化処理
	/// </summary>
	public bool Action_SetupMission()
	{

		// The first poll sends the request and clears the guard. Later polls return false until
		// Notify stores a reply of the matching type in m_ConnectInfo.
		if (m_FsmInvokeInit)
		{
			cSystem.ServerMgr.Connect_GetChallengeMissionInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
			m_FsmInvokeInit = false;
		}

		if (m_ConnectInfo.Data is cServerConnectManager.cReceiveGetChallengeMissionInfo)
		{
			var an_recv = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetChallengeMissionInfo;
			// The reply fills the challenge list and the slot is emptied before the FSM moves on,
			// so the next step starts with an empty slot.
			cSystem.PrefMgr.GameData.InitChallengeList(an_recv);
			m_ConnectInfo.Reset();
			// The id and guard are reset only when IsFirstActionCoroutine reports false, but
			// TRANSITION is sent in both cases.
			if (!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;
			}

			TransitionFSM(string.Format(eFSM_EventName.TRANSITION.ToString()));
			return true;
		}
		return false;

	}

	/// <summary>
	/// チャレンジスタートの回線取得
	/// </summary>
	public bool Action_ChallengeStart()
	{
		if (m_FsmInvokeInit)
		{
			cSystem.ServerMgr.Connect_StartChallengeMissionInfo(this,
				cSystem.PrefMgr.UserData.Basic.UserId,
				cSystem.PrefMgr.GameData.ChallengeInput.ChallengeInputNum,
				cSystem.PrefMgr.GameData.ChallengeInput.ChallengeInputLevel,
				1,
				0,
				0);
			m_FsmInvokeInit = false;


		}

		if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveStartChallengeMissionInfo)
		{
			var recv_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveStartChallengeMissionInfo;

			// Stamina and its refill time come from the reply, and the top-bar stamina display is
			// reset to show them.
			cSystem.PrefMgr.UserData.Basic.Stamina = recv_data.stamina;
			cSystem.PrefMgr.UserData.Basic.StaminaEndTime = recv_data.stamina_end_time;

			var script = GameObject.Find("UpdownUI/UpdownUI/TopUI/Stamina").GetComponent<cStaminaUpdate>();
			script.Reset();

			m_ConnectInfo.Reset();
			// Unlike in Action_SetupMission, TRANSITION is sent here only when
			// IsFirstActionCoroutine reports false.
			if (!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;

				TransitionFSM(string.Format(eFSM_EventName.TRANSITION.ToString()));

			}
			return true;
		}
		return false;

	}

	public void SetTopButtonCount(GameObject go, int count)
	{
		// Shows the count badge with the number when count is positive and hides it at zero or
		// below; 3 shows 3, and 0 hides it. The button needs a child named count that has a Text
		// child named Text.
		if ( count > 0 )
		{
			GameObject Count = go.Child("count");
			Count.SetActive(true);

			var text = Count.transform.Find("Text").GetComponent<Text>();
			text.text = string.Empty + count;
		}
		else
		{
			GameObject Count = go.Child("count");
			Count.SetActive(false);
		}
	}

	/// <summary>
	/// MyPage情報取得
	/// </summary>
	public bool Action_MyPageInfo()
	{
		if (m_FsmInvokeInit)
		{
			cSystem.ServerMgr.Connect_GetMyPageInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
			m_FsmInvokeInit = false;
		}

		if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveGetMyPageInfo)
		{
			var recv_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetMyPageInfo;
			m_ConnectInfo.Reset();
			// Each flag from the reply is used as the count on its top-button badge.
			SetTopButtonCount(m_Present, recv_data.present_flag);
			SetTopButtonCount(m_News, recv_data.news_flag);
			SetTopButtonCount(m_Friend, recv_data.friend_flag);
			SetTopButtonCount(m_Daily, recv_data.daily_flag);
            SetTopButtonCount(m_DmButton, recv_data.dm_flag);

            //ゴールドチケットが配布されていないかチェックする
            if (recv_data.gold_ticket_flag >0)
            {
                // The gold ticket object is only switched on here; a zero flag leaves it as it
                // was.
                m_goGoldTicket.SetActive(true);
            }
            



			if (!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				// Chains straight into Action_TitleHonorReceiveCount with the guard set back to
				// true, so that step sends its own request; that step, not this one, sends
				// TRANSITION.
				m_NowCoroutineId = PlayCoroutine(Action_TitleHonorReceiveCount);
				m_FsmInvokeInit = true;
			}

			return true;
		}
		return false;
	}
    //ホーム->ログインボーナス
    public bool Action_SetPageInfo()
    {
        // Same request and badge update as Action_MyPageInfo, but the step ends here: no title
        // step follows, no TRANSITION is sent, and m_NowCoroutineId stays as it was.
        if (m_FsmInvokeInit)
        {
            cSystem.ServerMgr.Connect_GetMyPageInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
            m_FsmInvokeInit = false;
        }

        if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveGetMyPageInfo)
        {
            var recv_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetMyPageInfo;
            m_ConnectInfo.Reset();
            SetTopButtonCount(m_Present, recv_data.present_flag);
            SetTopButtonCount(m_News, recv_data.news_flag);
            SetTopButtonCount(m_Friend, recv_data.friend_flag);
            SetTopButtonCount(m_Daily, recv_data.daily_flag);
            SetTopButtonCount(m_DmButton, recv_data.dm_flag);

            //ゴールドチケットが配布されていないかチェックする
            if (recv_data.gold_ticket_flag > 0)
            {
                m_goGoldTicket.SetActive(true);
            }


            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_FsmInvokeInit = true;
            }

            return true;
        }
        return false;
    }
    private bool Action_TitleHonorReceiveCount()
	{
		if (m_FsmInvokeInit)
		{
			cSystem.ServerMgr.Connect_GetTitleHonorList(this, cSystem.PrefMgr.UserData.Basic.UserId, 2, 0, cSystem.DatabaseMgr.TitleHonorCount);
			m_FsmInvokeInit = false;
		}

		if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveTitleHonorList)
		{
			var recv_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveTitleHonorList;
			m_ConnectInfo.Reset();
			if (m_TitleHonorReceiveNumber != null && recv_data.title_data != null)
			{
				// Counts titles that are cleared (clear_flag not 0) but not yet received (empty
				// received_date). The badge shows the count clamped to 0 to 99, so 120 unclaimed
				// titles show 99, and the badge is hidden at 0.
				int receiveCount = 0;
				foreach (var titleHonor in recv_data.title_data)
				{
					receiveCount += (titleHonor.clear_flag != 0 && string.IsNullOrEmpty(titleHonor.received_date)) ? 1 : 0;
				}
				cNumber.Create(ref m_TitleHonorReceiveNumber, Mathf.Min(99, Mathf.Max(receiveCount, 0)));
				m_TitleHonorReceive.SafeSetActivate(receiveCount > 0);
			}
			if (!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;
				// Also starts the story-read fetch, whose reply fills STORY.READ_DATA through
				// Notify's GetStoryInfo branch before StoryReadCheck needs it.
				cSystem.ServerMgr.Connect_GetStoryInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
				TransitionFSM(string.Format(eFSM_EventName.TRANSITION.ToString()));

			}

			return true;
		}
		return false;

	}

	/// <summary>
	/// ログインボーナスの情報を見に行く
	/// </summary>
	/// <returns></returns>
	public bool Action_Login()
	{
		if (m_FsmInvokeInit)
		{
			cSystem.ServerMgr.Connect_GetLoginBonusInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
			m_FsmInvokeInit = false;
		}

		if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveGetLoginBonusInfo)
		{
			var recv_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetLoginBonusInfo;

			// The id and type are kept in cSystem for SetLoginPop and OnCheckLoginBonus to read
			// later.
			cSystem.LoginBonusID = recv_data.login_bonus_id;
			cSystem.LoginBonusType = recv_data.login_bonus_type;

			m_ConnectInfo.Reset();
			if (!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;

				// A bonus id of 0 goes straight to TRANSITION. Any other id logs the visit and
				// chains into Action_LoginBonusReceive, with the guard already back at true.
				if (cSystem.LoginBonusID == 0)
				{
					TransitionFSM(string.Format(eFSM_EventName.TRANSITION.ToString()));
				}
				else
				{
					//ビヘイビアログ：ログインボーナス
					cSystem.SetBehaviorLog((int)cServerConnectManager.eBhavior.Login, "ログインボーナス：遷移", false);
					m_NowCoroutineId = PlayCoroutine(Action_LoginBonusReceive);
				}
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// ログインボーナスの情報を見に行く
	/// </summary>
	/// <returns></returns>
	public bool Action_BoxLogin()
	{
		if (m_FsmInvokeInit)
		{
			cSystem.ServerMgr.Connect_GetBoxLoginBonusInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
			m_FsmInvokeInit = false;
		}

		if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveBoxLoginBonusInfo)
		{
			var recv_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveBoxLoginBonusInfo;

			// The remaining count and the won items are kept in cSystem. SetNewLoginPop later
			// builds one button more than the remaining count and then clears both.
			cSystem.LoginBonusRemainNum = recv_data.login_bonus_remain_num;
			cSystem.BoxLoginBonusGetItems = recv_data.login_bonus_data;

            m_ConnectInfo.Reset();
			if (!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;
				//ビヘイビアログ：ログインボーナス
				cSystem.SetBehaviorLog((int)cServerConnectManager.eBhavior.Login, "ログインボーナス：遷移", false);

				// The my-page step starts before TRANSITION so the top badges refresh after the
				// bonus; it overwrites m_NowCoroutineId.
				Action_ToGetMyPage();
				TransitionFSM(string.Format(eFSM_EventName.TRANSITION.ToString()));
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// ログインボーナスに必要な情報を見に行く
	/// </summary>
	/// <returns></returns>
	public bool Action_LoginBonusReceive()
	{
		if (m_FsmInvokeInit)
		{
			cSystem.ServerMgr.Connect_LoginBonusReceive(this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.LoginBonusID, cSystem.LoginBonusType);
			m_FsmInvokeInit = false;
		}

		if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveLoginBonusReceive)
		{
			// The reply's contents are not read; its arrival alone completes the step.
			m_ConnectInfo.Reset();
			if (!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;
				//ビヘイビアログ：ログインボーナス受け取り
				cSystem.SetBehaviorLog((int)cServerConnectManager.eBhavior.Login + 1, "ログインボーナス受け取り_item[]", false);

				Action_ToGetMyPage();
				TransitionFSM(string.Format(eFSM_EventName.TRANSITION.ToString()));

			}
			return true;
		}
		return false;
	}


	/// <summary>
	/// MyPage取得処理
	/// </summary>
	public void Action_ToGetMyPage()
	{
		m_NowCoroutineId = PlayCoroutine(Action_MyPageInfo);
	}
	/// <summary>
	/// ログイン情報取得コルーチン状態移移行インターフェース
	/// </summary>
	public void Action_ToLogin()
	{
		// LOGIN_BONUS_VERSION picks the flow: 1 runs Action_Login, 2 runs Action_BoxLogin, and any
		// other number starts nothing, leaving the FSM where it is.
		int bonus_type = int.Parse(cSystem.DatabaseMgr.GetMstCommons("LOGIN_BONUS_VERSION").value);

		// 新規
		if (bonus_type == 1)
		{
			m_NowCoroutineId = PlayCoroutine(Action_Login);
		}
		// レガシー
		else if (bonus_type == 2)
		{
			m_NowCoroutineId = PlayCoroutine(Action_BoxLogin);
		}

	}



	/******************************
	 * イベント
	 */
	//イベント画面かどうか
	public void OnEventCheck()
	{
		// During the tutorial the event check is skipped and EVENT_CHECK_DONE is sent at once.
		if(cSystem.PrefMgr.UserData.Login.ProgressNum <99)
		{
			TransitionFSM("EVENT_CHECK_DONE");
		}
		else
		{
			m_NowCoroutineId = PlayCoroutine(ActionEventCheck);
		}
	}
	public bool ActionEventCheck()
	{
		bool check = false;

		// Returns false until the Event object's own PlayMaker FSM is in its Main state; with no
		// Event object the check passes at once. In both passing cases m_NowCoroutineId is cleared
		// before EVENT_CHECK_DONE is sent.
		if (GameObject.Find("Event") != null)
		{
			var GameObj = GameObject.Find("Event");
			var script = GameObj.GetComponent<PlayMakerFSM>();

			if (script.ActiveStateName == "Main")
			{
				check = true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			check = true;
		}

		if (check)
		{
			m_NowCoroutineId = -1;
			TransitionFSM("EVENT_CHECK_DONE");
			return true;
		}
		return false;
	}

	/// <summary>
	/// はじめてならプロフィール変更へ
	/// </summary>
	public void CheckFirstProfile()
	{
		TransitionFSM(eFSM_EventName.SWITCH_2.ToString());
	}




    //プロフィール
    public void Action_ToGetProfileInfo()
	{
		// The guard is forced to true so the profile request is sent even if an earlier step left
		// it false.
		m_FsmInvokeInit = true;
		m_NowCoroutineId = PlayCoroutine(Action_GetProfileInfo);
	}

	public void Action_ToProfileUpdate()
	{
		// Shows the event canvas again before the FSM leaves the profile screen;
		// Action_GetProfileInfo hides it.
		if (m_Event != null)
		{
			m_Event.EventCanvasActive(true);
		}
		TransitionFSM(eFSM_EventName.TRANSITION.ToString());
	}

	public void Action_ToUpdateProfileInfo()
	{
		m_NowCoroutineId = PlayCoroutine(Action_ProfileUpdate);
	}

	/// <summary>
	/// プロフィール情報取得
	/// </summary>
	public bool Action_GetProfileInfo()
	{
		if (m_FsmInvokeInit)
		{
			cSystem.ServerMgr.Connect_GetProfileInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
			m_FsmInvokeInit = false;
		}

		if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveGetProfileInfo)
		{
			var recv_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetProfileInfo;

            // Stores the server's profile values, shows the edit buttons, then fills the profile
            // panel from those values. The event canvas is hidden while the profile is shown.
            m_FirstFlag = recv_data.first_flag;
            m_AgeNum = recv_data.age;
            m_SexNum = recv_data.gender;
            m_RegionNum = recv_data.location;

            m_ProfileComment = recv_data.profile_comment;

			changeProfileButton();

			FirstProfileSet();
			m_ConnectInfo.Reset();

			if (m_Event != null)
			{
				m_Event.EventCanvasActive(false);
			}

			if (!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;

				TransitionFSM(string.Format(eFSM_EventName.TRANSITION.ToString()));

			}
			return true;
		}
		return false;
	}

    private void changeProfileButton()
    {
        // Shows the four edit buttons and relabels the change button OK; that button needs a child
        // named Text.
        m_change_sexButton.SetActive(true);
        m_change_ageButton.SetActive(true);
        m_change_regionButton.SetActive(true);
        m_change_messageButton.SetActive(true);
        GameObjectExt.Child(m_change_Button, "Text").GetComponent<Text>().text = "OK";
    }

    public bool Action_ProfileUpdate()
	{
		if (m_FsmInvokeInit)
		{
			// Sends the edited sex, age, region and comment together with the stored name and
			// avatar parts, so fields not edited here are sent again unchanged.
			cSystem.ServerMgr.Connect_ProfileUpdate(this, 
													cSystem.PrefMgr.UserData.Basic.UserId,
													cSystem.PrefMgr.UserData.Basic.Name,
													cSystem.PrefMgr.UserData.Basic.AvatarHead, 
													cSystem.PrefMgr.UserData.Basic.AvatarFace,
													m_SexNum, m_AgeNum, m_RegionNum,
													m_ProfileComment);
			m_FsmInvokeInit = false;
		}

		// Any non-null reply completes this step, whatever its type.
		if (m_ConnectInfo.Data != null)
		{
			m_ConnectInfo.Reset();

            // For a first-time profile, BACK is sent and the flag drops to 0, so later updates
            // send TRANSITION instead.
            if (m_FirstFlag == 1)
            {
                //キャンセルボタンのない状態へ
                TransitionFSM(eFSM_EventName.BACK.ToString());
                m_FirstFlag = 0;
            }
            else
            {
                TransitionFSM(eFSM_EventName.TRANSITION.ToString());
            }



            if (!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;
			}

			return true;
		}
		return false;
	}



	/// <summary>
	/// チャレンジスタート
	/// </summary>
	public void Action_ToChallengeStart()
	{
		// The stamina cost of the chosen challenge decides the path. Enough stamina starts
		// Action_ChallengeStart; otherwise a popup offers a recovery item, IC or the shop. With
		// cost 10, stamina 4 and StaminaMax 20, the recovery checks run; with cost 30 and a
		// maximum of 20, only the not-enough popup is shown.
		int cost = cSystem.DatabaseMgr.GetChallengeInfo(cSystem.PrefMgr.GameData.ChallengeInput.ChallengeInputLevel,
																 cSystem.PrefMgr.GameData.ChallengeInput.ChallengeInputNum)
																 .mission_stamina;


		// スタミナチェック
		if (cost > cSystem.PrefMgr.UserData.Basic.Stamina)
		{
			// スタミナMAX表示を超えた場合
			if (cost > cSystem.PrefMgr.UserData.Basic.StaminaMax)
			{
				// 万一ゲーム内のスタミナ表示最大値を超えた場合 ( ミッション実装の初期にありうる話)
				CreatePopup_SingleButton( "スタミナ不足","スタミナが足りません！\nスタミナの最大値は\nランクを上げる事で\n増やす事が出来ます。","OK", delegate
				{
					// ポップ閉じてね処理
					TransitionFSM(eFSM_EventName.BACK.ToString());
				});
			}
			else
			{
				// 回復薬チェックスタミナ回復薬が何個もっているか
				int itemCount = 0;
				// Finds how many medium recovery items the user holds. The first match in UserItem
				// ends the search, and a missing master entry leaves the count at 0.
				cServerConnectManager.cStaminaExtensions staminaExtensionsData = cSystem.DatabaseMgr.GetStaminaExtensionsData((int)cServerConnectManager.StaminaExtension.RecoverMedium);
				if (staminaExtensionsData != null)
				{
					for (int i = 0; i < cSystem.PrefMgr.UserData.UserItem.Num; ++i)
					{
						if (cSystem.PrefMgr.UserData.UserItem.Data[i].item_id == staminaExtensionsData.item_id)
						{
							itemCount = cSystem.PrefMgr.UserData.UserItem.Data[i].item_num;
							break;
						}
					}
				}

				// マネタイズの単価
				cServerConnectManager.cStaminaExtensions staminaExtensionsDataIc = cSystem.DatabaseMgr.GetStaminaExtensionsData((int)cServerConnectManager.StaminaExtension.InstantFullMedium);

				// IC price of an instant full recovery, or 0 when the master entry is missing, in
				// which case any IC balance is enough.
				int needIc = 0;
				if (staminaExtensionsDataIc != null)
				{
					needIc = staminaExtensionsDataIc.cost;
				}


				// 回復薬が１個でも持っている
				if (itemCount > 0)
				{
					CreatePopup_TwinButton( "スタミナ回復", "スタミナが足りません！\n回復薬を1個使用して\nスタミナを回復しますか？", "キャンセル", "OK",
						delegate
						{
							// ポップアップ消してね処理h
							TransitionFSM(eFSM_EventName.BACK.ToString());
						},
						delegate
						{


							// Touch is blocked while the recovery request runs. Notify's
							// StaminaRecoveryRun branch hides the connect display and opens the
							// result popup.
							VisibleConnectWithTouchNG();
							// スタミナ回復薬を使用する
							cSystem.SetBehaviorLog( (int)cServerConnectManager.eBhavior.ShopRecovery,"ショップ回復：アイテム_item[" + itemCount + "->" + (itemCount - 1) + "]", false);
							cSystem.ServerMgr.Connect_StaminaRecoveryRun(this, cSystem.PrefMgr.UserData.Basic.UserId, (int)cServerConnectManager.StaminaExtension.RecoverMedium);
						}
						);
				}
				// 使用して回復できるアイテムがないなら、ICで回復するかきいてくる。
				else
				{
					// icで回復できる　
					if (cSystem.PrefMgr.UserData.Basic.Icoca >= needIc)
					{
						CreatePopup_TwinButton("スタミナ回復","スタミナが足りません！\nICを1枚消費して\nスタミナを回復しますか？", "キャンセル", "OK",
							delegate
							{
								// ポップアップ消してね処理
								TransitionFSM(eFSM_EventName.BACK.ToString());
							},
							delegate
							{
								VisibleConnectWithTouchNG();
								// ICを使用して回復する
								cSystem.SetBehaviorLog((int)cServerConnectManager.eBhavior.ShopRecoveryIc,"ショップ回復：IC_ic[" + cSystem.PrefMgr.UserData.Basic.Icoca + "->" + (cSystem.PrefMgr.UserData.Basic.Icoca - 1) + "]", true);
								cSystem.ServerMgr.Connect_StaminaRecoveryRun(this, cSystem.PrefMgr.UserData.Basic.UserId, (int)cServerConnectManager.StaminaExtension.InstantFullMedium);

							}
							);
					}
					// icを持っていないで、回復できない。
					else
					{
						// With too little IC, OK sends SWITCH_1 toward the shop instead of
						// spending anything.
						CreatePopup_TwinButton( "スタミナ回復","スタミナが足りません！\nICで回復できます。\nICをチャージしますか？", "キャンセル", "OK",
							delegate
							{
								// ポップアップ消してね処理
								TransitionFSM(eFSM_EventName.BACK.ToString());
							},
							delegate
							{
								// ショップへ遷移する
								TransitionFSM(eFSM_EventName.SWITCH_1.ToString());
							});
					}
				}
			}
		}
		else
		{
			// The guard is forced to true so the start request goes out on the first poll.
			m_FsmInvokeInit = true;
			m_NowCoroutineId = PlayCoroutine(Action_ChallengeStart);
		}
	}



	//フェードアウト処理、切り替え予約

	public void FadeOut_LoadLevel(string name)
	{
		// Loads the level once the fade-out ends, by attaching the load to the fade-out callback
		// after clearing older ones; without a cFade under Fade/Image it loads at once.
		cFade cFade = null;
		Transform trs_cfade = transform.Find("Fade/Image");
		if (trs_cfade != null)
		{
			cFade = trs_cfade.GetComponent<cFade>();
		}
		if (cFade != null)
		{
			cFade.ClearFadeOutCompleteEvent();
			cFade.AttachFadeOutCompleteEvent(delegate { cSystem.SceneCtrl.LoadLevel(name, true); });
			cFade.FadeOut();
		}
		else
		{
			cSystem.SceneCtrl.LoadLevel(name, true);
		}
	}

	/// <summary>
	/// カードボタンから遷移
	/// </summary>

	public void OnNextScene_IC_Shop() // extPlayMakerFSM bridge
	{
		StartCoroutine(Action_WaitTutorial(
			() => { FadeOut_LoadLevel("IC_Shop"); }
		));
	}
	/// <summary>
	/// カードボタンから遷移
	/// </summary>
	/// 
	public void OnNextScene_StaminaRecovery() // extPlayMakerFSM bridge
	{
		// Loads straight away, without waiting for a tutorial.
		FadeOut_LoadLevel("StaminaRecovery");
	}


	/**
	 * ボタン遷移
	 */
    //----------決定して進むボタン---------------

    private void ProcGotoEvent(eAllocationType type)
	{
		// Writes the destination into the FSM's AllocationSwitcher and sends GOTO. It does nothing
		// when the FSM or the cached variable is missing, as happens when Start found no FSM.
		if (!_PlayMakerFSM || m_AllocateValue == null) return;
		m_AllocateValue.Value = (int)type;
		_PlayMakerFSM.SendEvent("GOTO");
	}


	// extPlayMakerFSM bridge
	public void StartTransition()
	{
		// Reads the transition requested before this scene loaded, which OnGotoHome and
		// OnLoadChallenge set. None and any other value fall to the Home case through default. The
		// request is cleared afterwards, so a later load with no request starts at Home.
		switch (cSystem.MainTransition)
		{
			case cnxDefine.eMainTransition.Home:
			default:
				ProcGotoEvent(eAllocationType.Home);
				if (m_Event != null)
				{
					m_Event.EventCanvasActive(true);
				}
				break;
			case cnxDefine.eMainTransition.Challenge:
				// 戦場へ
				ProcGotoEvent(eAllocationType.Challenge);
				if (m_Event != null)
				{
					m_Event.EventCanvasActive(false);
				}
				// Needs a cSceneEditMap on this same object; it is disabled while the challenge
				// view is shown.
				GetComponent<cSceneEditMap>().enabled = false;

				break;
		}

		cSystem.MainTransition = cnxDefine.eMainTransition.None;
	}


	// extPlayMakerFSM bridge
	public void OnGotoHome()
	{
        // Reloads this scene with Home requested, which StartTransition then reads.
        cSystem.MainTransition = cnxDefine.eMainTransition.Home;
		cSystem.SceneCtrl.LoadLevel("Main", true);
	}

    // extPlayMakerFSM bridge
    public void OnGotoChallenge()
	{
        m_UISetting.OnGotoChallenge();
    }

    // extPlayMakerFSM bridge
    public void OnGotoGarage()
	{
		ProcGotoEvent(eAllocationType.Garage);
	}

	// extPlayMakerFSM bridge
	public void OnGotoGreen()
	{
		ProcGotoEvent(eAllocationType.Green);
	}


	// extPlayMakerFSM bridge
	public void OnChangeDiary()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("TravelDiary", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnChangeGarage()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("Garage", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnChangeGreen()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("ReGacha", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnChangeAvatar()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("Avatar", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnChangeStationMaster()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("MasterChallenge", true); }
		));
	}
	// extPlayMakerFSM bridge
	public void OnChangeMulti()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("Lobby", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnGotoEventCheck()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("EventCheck", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnGotoVSEvent()
	{
		StartCoroutine(Action_WaitTutorial(
			() =>
			{
				// Level 19999, number 1 is looked up as the mission here and in
				// OnGotoEventMission, before the Lobby loads.
				cSystem.MainTransition = cnxDefine.eMainTransition.VSEvent;
				VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(19999, 1);
				cSystem.SceneCtrl.LoadLevel("Lobby", true);
			}
		));
	}

	// extPlayMakerFSM bridge
	public void OnGotoEventMission()
	{
		cSystem.ChallengeType = cSystem.eChallengeType.Event;
		VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(19999, 1);
		cSystem.SceneCtrl.LoadLevel("EventMission", true);
	}
	

	// extPlayMakerFSM bridge
	public void OnGotoTournament()
	{
		// Clears the story routing first so a scenario from an earlier banner is not reused.
		m_Scenario_id = 0;
		m_Next_scene = string.Empty;

		VELDANIA.SessionID = m_Event.session_id; //早いので、ここで先にいれておく
		VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(VELDANIA.MissionLevelID, VELDANIA.MissionID);

		//idを使わないので-1 設定
		if (VELDANIA.SubTypeID == -1)
		{
			// A SubTypeID of -1 is replaced by HOME_EVENT_BANNER_SUBTYPE; TryParse leaves 0 when
			// that value is not a number.
			int sub_type = 0;
			int.TryParse(cSystem.DatabaseMgr.GetMstCommons("HOME_EVENT_BANNER_SUBTYPE").value, out sub_type);
			VELDANIA.SubTypeID = sub_type;
		}

		// The menu for this session gives the scenario. A positive id hides the event canvas and
		// goes through StoryReadCheck(true) before the Lobby; otherwise the Lobby loads after a
		// fade.
		cServerConnectManager.cChallengeMissionMenus baseMenu = cSystem.DatabaseMgr.GetMenuSessionNum(m_Event.session_id);
		m_Scenario_id = baseMenu.scenario_id;

		if (m_Scenario_id>0)
		{
			m_Event.EventCanvasActive(false); //来たときの表示と合わせるために非表示
			m_Next_scene = "Lobby";
			StoryReadCheck(true);
		}
		else
		{

			FadeOut_LoadLevel("Lobby");
		}



	}

	//**※もう使ってない
	public void OnGotoStoryList()
	{
		cSystem.SceneCtrl.LoadLevel("StoryList", true);
	}

	// extPlayMakerFSM bridge
	public void OnGotoMenu()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("Menu", true); }
		));
	}
	// extPlayMakerFSM bridge
	public void OnGotoFriend()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("Friend", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnGotoMasterChallnege()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("MasterChallenge", true); }
		));
	}


	// extPlayMakerFSM bridge
	public void OnGotoLobby()
	{
		StartCoroutine(Action_WaitTutorial(
			() =>
			{
				// Level 9999, number 1 is set as the mission before the Lobby loads.
				VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(9999, 1);
				cSystem.SceneCtrl.LoadLevel("Lobby", true);
			}
		));
	}
	// extPlayMakerFSM bridge
	public void OnGotoNews()
	{
		StartCoroutine(Action_WaitTutorial(
			() =>
			{
				// The event canvas is hidden before the News scene loads.
				if (m_Event != null)
				{
					m_Event.EventCanvasActive(false);
				}
				cSystem.SceneCtrl.LoadLevel("News", true);
			}
		));
	}

	// extPlayMakerFSM bridge
	public void OnGotoPresent()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("Present", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnGotoDeilyMission()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("DailyMission", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnGotoEditMap()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("EditMap", true); }
		));
	}


	// extPlayMakerFSM bridge
	public void ObGotoMailBox()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("MailBox", true); }
		));
	}

	public void OnGotoMonetize()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("Monetize", true); }
		));
	}

	// extPlayMakerFSM bridge
	public void OnLoadChallenge()
	{
		StartCoroutine(Action_WaitTutorial(
			() =>
			{
				// Reloads Main with Challenge requested; StartTransition then sends GOTO with the
				// Challenge allocation.
				cSystem.MainTransition = cnxDefine.eMainTransition.Challenge;
				cSystem.SceneCtrl.LoadLevel("Main", true);
			}
		));
	}
	#region===クリック===
	//extPlayMakerFSM bridge
	public void OnChallenge()
	{
		// Clears the boost and effect item ids and marks a normal challenge; no FSM event is sent.
		VELDANIA.BoostItemId = 0;
		VELDANIA.EffectItemId = 0;
		cSystem.ChallengeType = cSystem.eChallengeType.Challenge;
	}
	// extPlayMakerFSM bridge
	public void OnExChallenge(int category)
	{
		// category is the banner number from CheckEXChallenge, stored as the menu before SWITCH_5
		// is sent.
		MISSION.Menu = category;
        cSystem.ChallengeType = cSystem.eChallengeType.EXChallenge;

		this.TransitionFSM(eFSM_EventName.SWITCH_5.ToString());
	}

	// extPlayMakerFSM bridge
	public void OnStory(int category)
	{
		MISSION.Menu = category;
		TransitionFSM(eFSM_EventName.SWITCH_9.ToString());
	}
	#endregion


	private void OnGotoTitleHonor()
	{
		StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("TitleHonor", true); }
		));
	}
	private void OnGotoSonar() //extPlayMakerFSM birdge
	{
        StartCoroutine(Action_WaitTutorial(
			() => { cSystem.SceneCtrl.LoadLevel("Sonar", true); }
		));
	}
    
	//戻るボタン
	public void OnBtnBack() // extPlayMakerFSM bridge
	{
		cSystem.SceneCtrl.LoadLevel("Title", true);
	}


	//*************************************************
	//****チャレンジ画面でプラトレセレクト画面生成
	//*************************************************

	public void SetPLTRMenu()
	{
		// Clears the story routing, then builds a banner for each challenge menu that is open now
		// and unlocked by tutorial progress.
		m_Scenario_id = 0;
		m_Next_scene = string.Empty;
		int EventBnrCount = 0;

		List<cServerConnectManager.cChallengeMissionMenus> Menulist = new List<cServerConnectManager.cChallengeMissionMenus>();
		var baseMenus = cSystem.DatabaseMgr.GetChallengeMissionMenus();

		foreach (var menu in baseMenus)
		{
			// A menu is kept when start_at <= now < end_at and its progress_num does not exceed
			// the user's. With start 100 and end 200, a now of 200 is left out because the end is
			// exclusive.
			DateTime start_at = cUnixTimeUtility.ConvertToDateTime(menu.start_at);
			DateTime end_at = cUnixTimeUtility.ConvertToDateTime(menu.end_at);
			DateTime now = cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);

			int start_check = now.CompareTo(start_at);
			if (start_check > 0 || start_check == 0)
			{
				int end_check = now.CompareTo(end_at);
				if (end_check < 0)
				{
					if (menu.progress_num > cSystem.PrefMgr.UserData.Login.ProgressNum)
					{
						continue;
					}
					Menulist.Add(menu);
				}
			}
		}

		// Sorts by display_order, highest first, so orders 3, 1, 2 become 3, 2, 1.
		Menulist.Sort((a, b) => b.display_order - a.display_order);

		for (int i = 0; i < Menulist.Count; ++i)
		{
			// Counted so that Update sends BANA_CREATE_DONE on the next frame.
			m_BanaCreateCnt++;
			GameObject obbanner = Instantiate(Resources.Load("Prefab/UI/ChallengeList/ExChallenge")) as GameObject;
			//初期化と他との差異
			obbanner.name = string.Empty + Menulist[i].id;

			// group_new_1:regular new, group_new_2:ex, group_new_3:event num
			if (Menulist[i].group_id == 1)
			{
				// group_id picks the parent list. A banner with any other group id is left without
				// a parent at the scene root.
				obbanner.transform.SetParent(m_PLTR_Menu.transform, false);
			}
			else if (Menulist[i].group_id == 2)
			{
				obbanner.transform.SetParent(m_PLTR_Menu_ex.transform, false);
			}
			else if (Menulist[i].group_id == 3)
			{
				obbanner.transform.SetParent(m_PLTR_Menu_ev.transform, false);
				EventBnrCount++;
			}

			// Menus above the user's rank stay visible, with the lock label shown and the button
			// disabled.
			if (Menulist[i].required_rank > cSystem.PrefMgr.UserData.Basic.Rank)
			{
				GameObject lock_obj = obbanner.Child("RankLock");
				lock_obj.SetActive(true);
				lock_obj.GetComponent<Text>().text = string.Format("Rank{0}からプレイできます。", Menulist[i].required_rank);

				obbanner.GetComponent<Button>().interactable = false;
			}

			// Art is bound by banner_id, and the graphic is resized to its native size once the
			// art loads.
			cGraphicAutoBind b1 = cGraphicAutoBind.Create(
				obbanner,
				"pltrbnr/pltrmenubnr/menu_bana_" + Menulist[i].banner_id,
				"menu_bana_" + Menulist[i].banner_id,
				null,
				true);
			b1.OnLoadFinished = delegate
			{
				obbanner.GetComponent<Graphic>().SetNativeSize();
			};

			Button btn = obbanner.GetComponent<Button>();
			// The click reads the GameObject name, which holds the menu id, so renaming the banner
			// changes the id passed to OnBannerClick.
			btn.onClick.AddListener(() =>
			{
				OnBannerClick(int.Parse(obbanner.name));
			});

		}

		//イベントのバナーが一個もなければ、Interアクティブ
		GameObject Button_menu = transform.Find("Canvas/Home/GamePlay/GamePlayMenu/mission_menu03").gameObject;
		// The event menu button is enabled only when at least one group 3 banner was made.
		if (Button_menu != null)
		{
			Button Event_btn = Button_menu.GetComponent<Button>();
			if (EventBnrCount == 0)
			{
				Event_btn.interactable = false;
			}
			else
			{
				Event_btn.interactable = true;
			}
		}
	}

	/// <summary>
	/// バナークリック
	/// </summary>
	public void OnBannerClick(int id)
	{
		// Looks up the clicked menu and routes it by type: 1 and 4 open ChallengeList, 2 sets the
		// sonar mission and goes to the Lobby, and 3 checks the event group and then goes to the
		// Lobby. NextSceneCheck plays an unread scenario first. Any other type only plays the
		// sound and stores the scenario.
		OnPlaySE();
		cServerConnectManager.cChallengeMissionMenus menu = cSystem.DatabaseMgr.GetChallengeMissionMenu(id);
		m_Scenario_id = menu.scenario_id;

		//type1:通常
		//type2:ダウンロード
		//type3:イベント
		//type4:ストーリー
		switch (menu.type)
		{
			case 1:
			case 4:
				MISSION.Menu = menu.id;
				m_Next_scene = "ChallengeList";
				NextSceneCheck();
				break;
			case 2:
				int missionLevel = (int)cSystem.eChallengeLevel.SonarMission;
				/* 一回ダウンロードしてそれを使っている */
				VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(missionLevel, 1);
				TransitionFSM(eFSM_EventName.SWITCH_4.ToString());
				m_Next_scene = "Lobby";
				NextSceneCheck();
				break;
			case 3:
				// An event that needs a group, while no group is set on the Event object, asks the
				// user to go home and set one.
				if (cSystem.DatabaseMgr.GetEventSessions(menu.event_session_id).group_flg == 1 && m_Event.group_id == 0)
				{
					CreatePopup_TwinButton("イベント設定", "グループが設定されていません。\nホーム画面のイベントバナーから\nグループを設定してください。\n\nホーム画面に戻りますが？", "キャンセル", "OK"
					,delegate
					{
						// キャンセル
						TransitionFSM(eFSM_EventName.BACK.ToString());
					}
					,delegate
					{
						// OK
						OnGotoHome();
					});
				}
				else
				{
					cServerConnectManager.cEventSessions sessionsData = cSystem.DatabaseMgr.GetEventSessions(menu.event_session_id);

					VELDANIA.SessionID = menu.event_session_id;
					VELDANIA.SubTypeID = menu.sub_type;

					VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(VELDANIA.MissionLevelID, VELDANIA.MissionID);

					if (m_Event != null)
					{
						m_Event.EventCanvasActive(false); //来たときの表示と合わせるために非表示
					}

					TransitionFSM(eFSM_EventName.SWITCH_4.ToString());
					m_Next_scene = "Lobby";
					NextSceneCheck();
				}

				break;
		}
	}



	//**************************************
	//※ストーリーを見たかどうかのチェック
	//******************************

	public void NextSceneCheck()
	{
		// A positive m_Scenario_id goes through StoryReadCheck(true), which marks an unread
		// scenario as read on the server before playing it; otherwise m_Next_scene loads at once.
		if (m_Scenario_id > 0)
		{
			if (m_Event != null)
			{
				m_Event.EventCanvasActive(false); //来たときの表示と合わせるために非表示
			}
			StoryReadCheck(true);

		}
		else
		{
			cSystem.SceneCtrl.LoadLevel(m_Next_scene, true);
		}
	}


	/// <summary>
	/// ストーリー読んだかどうかのストーリーをさがして、それを見る
	/// 未読があれば取得順で、未読チェック
	/// </summary>
	public void CheckStory()
	{
		// Does nothing during the tutorial.
		if (cSystem.PrefMgr.UserData.Login.ProgressNum < 99)
		{
			return;
		}
		System.Collections.Generic.List<cServerConnectManager.cChallengeMissionLevelData> Menulist = new System.Collections.Generic.List<cServerConnectManager.cChallengeMissionLevelData>();
		Menulist.AddRange(cSystem.DatabaseMgr.GetChallengeLevelList((int)cSystem.eChallengeLevel.Scenario));

		//カテゴリ順
		System.Collections.Generic.List<int> SortedList = new System.Collections.Generic.List<int>();

		bool mission_Test = false;

		// Collects each mission_category of scenario levels that are open now. A category already
		// in the list is skipped, so the list holds each category once.
		foreach (var menu in Menulist)
		{

			//すでに追加しているOKなら何もしないで帰る (必要な情報はカテゴリだけなので)
			bool check = false;

			for (int i = 0; i < SortedList.Count; ++i)
			{
				if (SortedList[i] == menu.mission_category)
				{
					check = true;
				}
			}
			if (check)
			{
				continue;
			}

			DateTime start_at = cUnixTimeUtility.ConvertToDateTime(menu.start_at);
			DateTime end_at = cUnixTimeUtility.ConvertToDateTime(menu.end_at);
			DateTime now = cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);

			int start_check = now.CompareTo(start_at);
			if (start_check > 0 || start_check == 0)
			{
				int end_check = now.CompareTo(end_at);
				if( end_check < 0 )
				{
					SortedList.Add(menu.mission_category);
				}
			}
		}

		//表示用は逆順で
		SortedList.Sort((a, b) => a - b);
		// An ascending sort followed by Reverse puts the highest category first, so 2, 5, 3 become
		// 5, 3, 2.
		SortedList.Reverse();
		for (int i = 0; i < SortedList.Count; ++i)
		{
			GameObject obbanner = Instantiate(Resources.Load("Prefab/UI/ChallengeList/ExChallenge")) as GameObject;
			// The banner name holds the category so the click handler can parse it back for
			// OnStory.
			obbanner.name = string.Empty + SortedList[i];
			obbanner.transform.SetParent(m_Story.transform, false);

			cGraphicAutoBind b1 = cGraphicAutoBind.Create(
				obbanner,
				"pltrbnr/pltrmenubnr/quest_top_bana_" + SortedList[i],
				"quest_top_bana_" + SortedList[i],
				null,
				true);
			b1.OnLoadFinished = delegate
			{
				obbanner.GetComponent<Graphic>().SetNativeSize();
			};

			Button btn = obbanner.GetComponent<Button>();
			btn.onClick.AddListener(() =>
			{
				OnStory(int.Parse(obbanner.name));
			});

		}
	}

	//EXチャレンジ
	//**************************************
	//※EXチャレンジを見たかどうかのチェック
	//******************************

	public void CheckEXChallenge()
	{
		if (cSystem.PrefMgr.UserData.Login.ProgressNum < 99)
		{
			return;
		}

		System.Collections.Generic.List<cServerConnectManager.cChallengeMissionLevelData> Menulist = new System.Collections.Generic.List<cServerConnectManager.cChallengeMissionLevelData>();
		// Gathers event, weekly and monthly challenge levels, then keeps one entry per open
		// category, as CheckStory does.
		Menulist.AddRange(cSystem.DatabaseMgr.GetChallengeLevelList((int)cSystem.eChallengeLevel.EventChallenge));
		Menulist.AddRange(cSystem.DatabaseMgr.GetChallengeLevelList((int)cSystem.eChallengeLevel.WeekMission));
		Menulist.AddRange(cSystem.DatabaseMgr.GetChallengeLevelList((int)cSystem.eChallengeLevel.MonthMission));


		//カテゴリ順
		System.Collections.Generic.List<int> SortedList = new System.Collections.Generic.List<int>();

		bool mission_Test = false;

		foreach (var menu in Menulist)
		{
			//すでに追加しているOKなら何もしないで帰る (必要な情報はカテゴリだけなので)
			bool check = false;

			for (int i = 0; i < SortedList.Count; ++i)
			{
				if( SortedList[i] == menu.mission_category )
				{
					check = true;
				}
			}
			if( check )
			{
				continue;
			}

			DateTime start_at = cUnixTimeUtility.ConvertToDateTime(menu.start_at);
			DateTime end_at = cUnixTimeUtility.ConvertToDateTime(menu.end_at);
			DateTime now = cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);



			//毎週ミッションの時刻チェック(この週だけ有効で次週は違うチャレンジを配信するので表示させない)
			if (menu.id > 2000 && menu.id < 2999)
			{
				// Ids 2001 to 2998 count as weekly and are kept only when week_flag equals
				// cSystem.m_DayType.
				if (menu.week_flag != cSystem.m_DayType)
				{
					continue;
				}
			}
			
			//毎月ミッションの時刻チェック(この月だけ有効で次月は違うチャレンジを配信するので表示させない)
			if (menu.id > 3000 && menu.id < 3999)
			{
				// Ids 3001 to 3998 count as monthly. m_nowtime is split on '-', ' ' and ':', and
				// for a year-month-day hour:minute:second string the third part is the day, which
				// must equal month_day.
				string[] dates = cSystem.m_nowtime.Split(new[] { '-', ' ', ':' });

				if (menu.month_day != int.Parse(dates[2]))
				{
					continue;
				}
			}

			int start_check = now.CompareTo(start_at);
			if (start_check > 0 || start_check == 0)
			{
				int end_check = now.CompareTo(end_at);
				if (end_check < 0)
				{
					SortedList.Add(menu.mission_category);
				}
			}
		}

		//表示用は逆順で
		SortedList.Sort((a, b) => a - b);
		SortedList.Reverse();
		for (int i = 0; i < SortedList.Count; ++i)
		{
			GameObject obbanner = Instantiate(Resources.Load("Prefab/UI/ChallengeList/ExChallenge")) as GameObject;
			obbanner.name = string.Empty + SortedList[i];
			obbanner.transform.SetParent(m_ExChallenge.transform, false);

			cGraphicAutoBind b1 = cGraphicAutoBind.Create(
				obbanner,
				"pltrbnr/pltrmenubnr/quest_top_bana_" + SortedList[i],
				"quest_top_bana_" + SortedList[i],
				null,
				true);
			b1.OnLoadFinished = delegate
			{
				obbanner.GetComponent<Graphic>().SetNativeSize();
			};

			Button btn = obbanner.GetComponent<Button>();
			btn.onClick.AddListener(() =>
			{
				// A click passes the category, parsed back from the name, to OnExChallenge.
				OnExChallenge(int.Parse(obbanner.name));
			});

		}
	}

	//トーナメントエントリーボードを表示するかチェックする
	public void TournamentCheck()
	{
		// An event with entry 0 and type 3 hides the score board, opens the entry popup and sends
		// SWITCH_1. Anything else, or no Event object, sends SWITCH_2.
		if (m_Event != null && m_Event.entry == 0 && m_Event.type == 3)
		{
			m_Event.EventScoreBoardActive(false);
			m_Event.TournamentEntryBoard(false);
			m_Event.OnEntryPopup();
			TransitionFSM(eFSM_EventName.SWITCH_1.ToString());
		}
		else
		{
			TransitionFSM(eFSM_EventName.SWITCH_2.ToString());
		}
	}
	//チュートリアルの進み次第で飛ばしたいから
	public void TutoCheck(int tutorial_num)
	{
		// Sends SWITCH_1 only when progress equals tutorial_num exactly; otherwise no event is
		// sent.
		if (cSystem.PrefMgr.UserData.Login.ProgressNum == tutorial_num)
		{
			TransitionFSM(eFSM_EventName.SWITCH_1.ToString());
		}
	}









	//チュートリアル
	public void SetNextTutorial()
	{
		// Saves the current progress number as it stands. SetNextTutorial and NextTutoChange send
		// the same request.
		cSystem.ServerMgr.Connect_SaveTutorialProgress(this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.PrefMgr.UserData.Login.ProgressNum);
	}

	public void NextTutoChange()
	{
		cSystem.ServerMgr.Connect_SaveTutorialProgress(this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.PrefMgr.UserData.Login.ProgressNum);
	}




	//チュートリアルのテキストを埋め込む
	public void SetTutorialText(GameObject go, int self_id)
	{
        var target = go.transform.GetComponent<Text>();
        // Regex.Unescape turns escape sequences stored in the serif body, such as \n, into real
        // characters before they are shown.
        string str = System.Text.RegularExpressions.Regex.Unescape(cSystem.DatabaseMgr.GetSerifData(self_id).serif_body);
        target.text = str;
	}

	public void TransitionTutorial()
	{
		// Forwarded only while a tutorial is playing; otherwise the call has no effect.
		if (m_TutorialController != null && m_TutorialController.IsPlaying())
		{
			m_TutorialController.TransitionNext("TRANSITION", true);
		}
	}

	public void TransitionTutorial(string transition_name)
	{
		if (m_TutorialController != null && m_TutorialController.IsPlaying())
		{
			m_TutorialController.TransitionNext(transition_name, true);
		}
	}

	private void OnCheckTutorial()
	{
		if (m_TutorialController != null)
		{
			// Takes the first tutorial stage not marked finished in the save data and plays its
			// transition, so the stages run in this fixed order. When every checked stage is
			// finished, nothing is activated.
			string transition = null;

			// チュートリアルの継続処理
			if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Firstcheck | 
					cnxDefine.eTutorialType.HomeToChallenge | 
					cnxDefine.eTutorialType.Mission1))
			{
				//最初のチュートリアルの途中
				transition = "HOMEFIRSTTUTO";
			}
			else if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Present | 
						cnxDefine.eTutorialType.HomeToPresent))
			{
				// ホーム →　プレゼント
				transition = "GOTOPRESENT";
			}
			else if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Equip | 
						cnxDefine.eTutorialType.HomePressentToGarage))
			{
				// プレゼント→　装備
				transition = "PRESENTTOCHALLENGE";
			}
			else if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.ScondChallenge | 
					cnxDefine.eTutorialType.HomeGarageToChallenge | cnxDefine.eTutorialType.Mission2))
			{
				// 装備　→　ホーム　→　さいごのチャレンジ
				transition = "GARAGETOCHALLENGE";
			}
			else if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Lot | cnxDefine.eTutorialType.HomeResultToShop))
			{
				// 最後のチャレンジ →　ホーム　→　ショップ
				transition = "GOTOSHOP";
			}
			else if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.TutorialFinish))
			{
				transition = "TUTORIALFINISH";
			}

			// 進むものがあれば
			if (!string.IsNullOrEmpty(transition))
			{
				m_TutorialController.SafeSetActivate(true);
				m_TutorialController.TransitionNext(transition, false);
			}
		}
	}

	//2ループ目のチュートリアル
	private void OnCheckChallengeTutorial()
	{
		if (m_TutorialController != null)
		{
			// Same search over two stages: if the first group is unfinished the challenge tutorial
			// restarts from the beginning; otherwise the second challenge stage plays.
			string transition = null;

			// フルコンと緑TBは終わってる必要がある
			if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Firstcheck | 
						cnxDefine.eTutorialType.HomeToChallenge | cnxDefine.eTutorialType.Mission1))
			{
				//最初からチュートリアルやり直し
				transition = "FIRSTCHALLENGE";
			}
			else if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.ScondChallenge | 
						cnxDefine.eTutorialType.HomeGarageToChallenge | cnxDefine.eTutorialType.Mission2))
			{
				// 装備　→　ホーム　→　最後のチャレンジ
				transition = "SECONDCHALLENGE";
			}

			// 進むものがあれば
			if (!string.IsNullOrEmpty(transition))
			{
				m_TutorialController.SafeSetActivate(true);
				m_TutorialController.TransitionNext(transition, false);
			}
		}
	}

	/// <summary>
	/// チュートリアルスキップ
	/// </summary>
	public void TutorialSkip()
	{
		// The skip request and the hiding of the tutorial area run only from the popup's third
		// callback. Notify's TutorialSkip branch then records progress and reloads Main.
		m_goTutorialSkip_pop.GetComponent<cSelnoriaPopup>()
		.Open(null, null
			, () =>
			{
				cSystem.ServerMgr.Connect_TutorialSkip(this, cSystem.PrefMgr.UserData.Basic.UserId);

				// 縦画面
				if (cSystem.PrefMgr.UserData.Basic.AreaType == 0)
				{
					m_goTutorialArea.SetActive(false);
				}
				// 横画面
				else
				{
					transform.Find("TutorialArea2").SafeSetActivate(false);
				}
			}
			, null
			, "チュートリアルをスキップします。\n\nチュートリアル中で本来得られる\n報酬は自動配布され、チュートリアル\n終了時点のものとなります。\n\nゲーム内の詳しい操作方法は\nメニュー内ヘルプをご覧ください。"
		);
	}

	/// <summary>
	/// 出張運転開始
	/// </summary>
	public void TourTutorial()
	{
		// Plays the trip tutorial only until the Tour flag is saved as finished.
		if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Tour))
		{
			m_TourTutorialController.SafeSetActivate(true);
			m_TourTutorialController.TransitionNext("TOUR", false);
		}
	}

	/// <summary>
	/// チュートリアル中かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsPlayingTutorial()
	{
		// Unity's bool conversion makes this false when no controller is set or it was destroyed.
		return m_TutorialController ? m_TutorialController.IsPlaying() : false;
	}


	/// <summary>
	/// ログインボーナス設定
	/// </summary>
	/// <param name="id"></param>

	public static void SetupLoginBonusOne(RawImage rmg, Text txt,int os_type, int bonus_id,int bonus_type)
	{
		// ログインボーナス配布 マスター取得
		int present_id = cSystem.DatabaseMgr.GetLoginBonus(os_type, bonus_id,bonus_type).present_id;
		// プレゼント受け取り マスター取得
		cServerConnectManager.cPresentData present = cSystem.DatabaseMgr.GetPresentInfo(present_id);

		// Resolves one bonus slot in a chain: the login bonus master gives a present, the present
		// gives an item, and the item gives the icon, shown with x and the quantity (3 shows x3).
		// Heal presents show the default stamina item's icon instead of their own item.
		int item_id = 0;

		// アイテムタイプがスタミナ回復薬だったら、アイテムIDを変更する。
		if (present.item_type == (int)cnxDefine.eItemType.Heal)
		{
			item_id = (int)cnxDefine.eDefaultItem.Stamina;
		}
		else
		{
			item_id = present.item_id;
		}

		int icon_id = cSystem.DatabaseMgr.GetItemInfo(item_id).item_icon;

		rmg.texture = Resources.Load<Texture2D>("Texture/Item/item_" + icon_id); 
		txt.text = "x" + present.item_quantity;
	}

	public void SetLoginPop()
	{
		m_LoginPop.SetActive(true);
		// The Animator's Day parameter takes the bonus id.
		anim.SetInteger("Day", cSystem.LoginBonusID);
		// Fills the ten day frames, with frame i+1 showing bonus i+1 of the current type, so
		// frames 1 to 10 show days 1 to 10.
		for (int i = 0; i < 10; i++)
		{
			int type = i + cSystem.LoginBonusType;
			int day = i + 1;
			SetupLoginBonusOne(
				m_LoginPop.GetComponentInChild<RawImage>("LoginBonus/LoginBonus/Popup/Frame/ItemFlame/Frame" + day + "/Item"),
				m_LoginPop.GetComponentInChild<Text>("LoginBonus/LoginBonus/Popup/Frame/ItemFlame/Frame" + day + "/NumberFrame/Number"),
				cSystem.PrefMgr.UserData.Basic.OsType,
				day,
				cSystem.LoginBonusType);
		}
		// The received-item panel uses the actual bonus id.
		SetupLoginBonusOne(
				m_LoginPop.GetComponentInChild<RawImage>("LoginBonus/getitem/item_frame/item"),
				m_LoginPop.GetComponentInChild<Text>("LoginBonus/getitem/item_frame/NumberFrame/Number"),
				cSystem.PrefMgr.UserData.Basic.OsType,
				cSystem.LoginBonusID,
				cSystem.LoginBonusType);
		// 特別タグ
		if (cSystem.LoginBonusType != 1 && cSystem.LoginBonusType != 0)
		{
			// イベントバナー
			GameObject bonus_event_bnr = m_LoginPop.Child("BonusEventBnr");
			// Bonus types other than 0 and 1 add a special banner and title art named after the
			// type number, so type 5 loads login_bonus_bnr_5.
			bonus_event_bnr.SetActive(true);
			cGraphicAutoBind prefabBind = cGraphicAutoBind.Create(
				bonus_event_bnr,
				"event/bonus_bnr/login_bonus_bnr_" + cSystem.LoginBonusType,
				"login_bonus_bnr_" + cSystem.LoginBonusType,
				null,
				true
				);
			prefabBind.OnLoadFinished = delegate
			{
				bonus_event_bnr.GetComponent<Graphic>().SetNativeSize();
			};
			// イベントタイトル
			GameObject bonus_event_title = m_LoginPop.Child("LoginBonus/LoginBonus/Popup/Title/TitleText");
			cGraphicAutoBind prefabBind2 = cGraphicAutoBind.Create(
				bonus_event_title,
				"event/bonus_title/login_bonus_title_" + cSystem.LoginBonusType,
				"login_bonus_title_" + cSystem.LoginBonusType,
				null,
				true
				);
			prefabBind2.OnLoadFinished = delegate
			{
				bonus_event_title.GetComponent<Graphic>().SetNativeSize();
			};
		}
		anim.SetTrigger("IsAnimation");

		// The id and type are cleared after the popup is built, so OnCheckLoginBonus does not show
		// the bonus again. The flag lets Update send SWITCH_1 when the animation ends.
		cSystem.LoginBonusID = 0;
		cSystem.LoginBonusType = 0;
		login_bonus_animation = true;
	}
	/************************
	 * ログイン
	 */

	public void SetNewLoginPop()
	{
		// Creates remaining + 1 buttons, each delayed 0.02 s times its index. With 2 remaining,
		// buttons 0, 1 and 2 appear at 0, 0.02 and 0.04 s.
		var remain = cSystem.LoginBonusRemainNum + 1;
		m_tfNewLoginPop.SafeSetActivate(true);
		for (int i = 0; i < remain; i++)
		{
			StartCoroutine(
				this.DelayMethod(0.02f * i, LoginButtonCreate, i)
				);
		}

		// Every won item rewrites the same panel, so with several items the last one's text and
		// image stay.
		if (cSystem.BoxLoginBonusGetItems.Length > 0)
		{
			bool NextGacha = false;

			foreach (var data in cSystem.BoxLoginBonusGetItems)
			{
				// Cards show the card icon and name; avatars hide the card image and show the
				// avatar panel; other items use their item icon.
				if (data.item_type == (int)cnxDefine.eItemType.Card)
				{
					//　ゲットカード
					var trainInfo = cSystem.DatabaseMgr.GetTrainInfo(data.item_id);
					var itemTr = m_tfNewGetItem.Child("Item");
					string icon_path = "train_card_icon_" + trainInfo.card_id.ToString("D4");
					cGraphicAutoBind pref = cGraphicAutoBind.Create(itemTr, "traincard/traincard_icon_list/" + icon_path, icon_path);
					pref.OnLoadFinished = delegate
					{
					};

					//情報
					string str_get_message = string.Format("「{0}」\nが当たったよ！\n明日はなにがあたるかな?",
						 trainInfo.card_name_kana + string.Empty + trainInfo.card_name);
					m_tfNewGetItem.GetComponentInChild<Text>("TextFrame/Text").text = str_get_message;
				}
				else if (data.item_type == (int)cnxDefine.eItemType.Avatar)
				{
					//アバターの場合

					//カードの表示パネルを消す
					m_tfNewGetItem.Child("Item").SafeSetActivate(false);

					////アバター表示のパネルを出す
					var avatarInfo = cSystem.DatabaseMgr.GetAvatarInfo(data.item_id);
					var itemTr = m_tfNewGetItem.Child("Avatar");
					itemTr.SafeSetActivate(true);
					cGraphicAutoBind pref = cGraphicAutoBind.Create(itemTr, "avatar/avatar_all_02", avatarInfo.avatar_filename + ".png");
					pref.OnLoadFinished = delegate
					{
						return;
					};

					//情報
					string str_get_message = string.Format("アバター「{0}」\nが当たったよ！\n明日はなにがあたるかな?",
						avatarInfo.avatar_name);
					m_tfNewGetItem.GetComponentInChild<Text>("TextFrame/Text").text = str_get_message;
				}
				else
				{
					cServerConnectManager.cItemData item = cSystem.DatabaseMgr.GetItemInfo(data.item_id);

					string str_get_message = string.Empty;

					// Item id 12 gets its own message and switches on the NextGacha marker.
					if( data.item_id == 12 )
					{
						NextGacha = true;
						str_get_message = string.Format("「{0}」\nが当たったよ！\n今すぐ発券機へ行こう!", item.item_name);
					}
					else
					{
						str_get_message = string.Format("「{0}」\nが当たったよ！\n明日はなにがあたるかな？", item.item_name);

					}
					m_tfNewGetItem.GetComponentInChild<Image>("Item").sprite = Resources.Load<Sprite>("Texture/Item/item_" + item.item_icon);
					//情報
					m_tfNewGetItem.GetComponentInChild<Text>("TextFrame/Text").text = str_get_message;

					m_tfNewGetItem.Child("NextGacha").SafeSetActivate(NextGacha);
				}
            }
        }
        // Cleared after use; OnCheckLoginBonus treats null as no box bonus.
        cSystem.BoxLoginBonusGetItems = null;
		cSystem.LoginBonusRemainNum = 0;

		TransitionFSM(eFSM_EventName.TRANSITION.ToString());
	}

	public void LoginButtonCreate(int num)
	{
		Transform trans = m_tfNewLoginPop.Child("Buttons");
		// Random x from -150 to 149, since Random.Range with ints excludes the maximum. The name
		// is the index, which OnClickLoginButton and LoginButtonDelete parse back.
		int x = UnityEngine.Random.Range(-150, 150);

		GameObject _btn = Instantiate<GameObject>(m_PFB_SellectButton);
		_btn.SetActive(true);
		_btn.name = num.ToString();
		_btn.SafeSetParent(trans);
		_btn.transform.SetLocalPositionX(x);
		_btn.transform.SetLocalScale(0.65f);

	}

	public void OnCheckLoginBonus()
	{
		// During the tutorial only TRANSITION is sent. Otherwise version 1 sends SWITCH_1 when a
		// bonus id is stored, and version 2 sends SWITCH_2 when won items exist; those cases send
		// TRANSITION when there is nothing to show. Any other version sends nothing.
		if (cSystem.PrefMgr.UserData.Login.ProgressNum < 99)
		{
			TransitionFSM(eFSM_EventName.TRANSITION.ToString());
			return;
		}

		int bonus_type = int.Parse(cSystem.DatabaseMgr.GetMstCommons("LOGIN_BONUS_VERSION").value);

		// 新規
		if (bonus_type == 1)
		{
			if (cSystem.LoginBonusID > 0)
			{
				TransitionFSM(eFSM_EventName.SWITCH_1.ToString());
			}
			else
			{
				TransitionFSM(eFSM_EventName.TRANSITION.ToString());
			}
		}
		// レガシー
		else if (bonus_type == 2)
		{
			if (cSystem.BoxLoginBonusGetItems != null)
			{
				if (cSystem.BoxLoginBonusGetItems.Length > 0)
				{
					TransitionFSM(eFSM_EventName.SWITCH_2.ToString());
				}
				else
				{
					TransitionFSM(eFSM_EventName.TRANSITION.ToString());
				}
			}
			else
			{
				TransitionFSM(eFSM_EventName.TRANSITION.ToString());
			}
		}
	}

	public void OnClickLoginButton(GameObject go)
	{
		// Only the first choice counts while m_LoginButtonNum is above 0. The chosen button then
		// plays its alpha and scale tweens.
		if (m_LoginButtonNum > 0) return;
		m_LoginButtonNum = int.Parse(go.name);
		TransitionFSM(eFSM_EventName.SWITCH_2.ToString());

		go.GetComponent<cTweenAlpha>().enabled = true;
		go.GetComponent<cTweenScale>().enabled = true;
	}

	public void OnCGAlphaTween()
	{
		// iTween calls SetAlpha on this object on each update, with values going from 1 to 0 over
		// 0.5 s.
		iTween.ValueTo(base.gameObject, iTween.Hash(
			"from", 1.0f,
			"to", 0f,
			"time", 0.5f,
			"onupdate", "SetAlpha"
			));
	}

	public void SetAlpha(float alpha)
	{
		m_cgNewLoginPop.alpha = alpha;
	}

	public void OnCountDownStart()
	{
		// Shows the current value, then either hides the counter once it is below 0 or lowers it
		// and calls itself again after 1 second.
		TransformExt.GetComponentInChild<Text>(m_tfNewLoginPop, "CountBG/Text").text = "" + login_count_down;
		if (login_count_down < 0)
		{
			m_tfNewLoginPop.Child("CountBG").SafeSetActivate(false);
			return;
		}
		else
		{
			login_count_down--;
			StartCoroutine(this.DelayMethod(1, OnCountDownStart));
		}
	}

	public void OnLoginButtonSelect()
	{
		Transform trans = m_tfNewLoginPop.Child("Buttons");
		Transform childTrans = trans.Child("0");
		// Reading the name 0 first sets m_LoginButtonNum to 0, so OnClickLoginButton's guard lets
		// this automatic choice through even after an earlier one.
		m_LoginButtonNum = int.Parse(childTrans.name);

		OnClickLoginButton(childTrans.gameObject);
	}

	public void LoginButtonDelete()
	{
		Transform trans = m_tfNewLoginPop.Child("Buttons");
		// Destroys the chosen button, found by its name, and resets the choice so another click is
		// accepted.
		Transform childTrans = trans.Child(m_LoginButtonNum.ToString());

		Destroy(childTrans.gameObject);

		m_LoginButtonNum = 0;

		TransitionFSM(eFSM_EventName.TRANSITION.ToString());
	}

	public void OnLongTap()
	{

	}

	public void TweenAdBannerFadeIn()
	{
		// With two or more banners the cycle reschedules itself: fade in, fade out after 5 s, then
		// 2 s later switch banner and fade in again, so a new fade-in starts every 7 s.
		if (m_adBnrs.Count > 1)
		{
			Invoke("TweenAdBannerFadeOut", 5.0f);
		}
		var tween_alpha = m_AdBana.GetComponent<cTweenAlpha>();
		tween_alpha.ResetToBeginning();
		tween_alpha.SetStartToEnd(0.0f, 1.0f);
		tween_alpha.Play(true);
	}
	public void TweenAdBannerFadeOut()
	{
		Invoke("BannerChange", 2.0f);
		Invoke("TweenAdBannerFadeIn", 2.0f);
		var tween_alpha = m_AdBana.GetComponent<cTweenAlpha>();
		tween_alpha.ResetToBeginning();
		tween_alpha.SetStartToEnd(1.0f, 0.0f);
		tween_alpha.Play(true);
	}
	private void BannerChange()
	{
		// Hides the current banner and shows the next one, wrapping to 0, so with 3 banners the
		// index runs 0, 1, 2, 0.
		if (m_adBnrs.Count <= 0) return;

		m_adBnrs[m_ad_cnt].SetActive(false);
		m_ad_cnt++;
		if (m_ad_cnt > m_adBnrs.Count - 1)
		{
			m_ad_cnt = 0;
		}
		m_adBnrs[m_ad_cnt].SetActive(true);
	}


	public void OnClickGroupSet(int index)
	{
		// index picks the region image from the atlas and must be 1 to 6; index 0 maps to an empty
		// name.
		string[] str_regions = { string.Empty, "1_hokkaido_area", "2_higashinihon_area", "3_tokai_area", "4_nishinihon_area", "5_shikoku_area", "6_kyushu_area" };

		m_Event.group_id = index;

		transform.Find("Popup/RivalryPopup/Frame").SafeSetActivate(false);
		var go = transform.Find("Popup/RivalryPopup/Frame2").gameObject;
		go.Child("Image").GetComponent<Image>().sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/RivalrySelect", str_regions[index]);
		go.SafeSetActivate(true);
	}
	public void OnClickGroupBack()
	{
		m_Event.group_id = 0;
		transform.Find("Popup/RivalryPopup/Frame2").SafeSetActivate(false);
		transform.Find("Popup/RivalryPopup/Frame").SafeSetActivate(true);
	}
	public void OnClickGroupSend()
	{
		// Notify's EventGroupEntry branch handles the reply. It stores the group id and hides the
		// group select button when entry is not 0.
		cSystem.ServerMgr.Connect_EventGroupEntry(this, cSystem.PrefMgr.UserData.Basic.UserId, m_Event.session_id, m_Event.group_id);
	}

	public void OnAdListGet()
	{
		if (cSystem.PrefMgr.UserData.Login.ProgressNum >= 99)
		{
			cSystem.ServerMgr.Connect_Advertising(this, cSystem.PrefMgr.UserData.Basic.UserId);
		}
	}
	//ダイアリーメッセージ
	public void OnDMView()
	{
		// Builds the domain, then CVal.WV_DM_URL, then ?userid= and the user id, and opens it
		// through the WEB_VIEW event.
		string url_top = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
		url_top += CVal.WV_DM_URL;
		url_top = url_top + "?userid=" + cSystem.PrefMgr.UserData.Basic.UserId;
		SetWebViewURL(url_top);
		TransitionFSM(eFSM_EventName.WEB_VIEW.ToString());
	}

	public void SetAdItem(int count, GameObject go, int ad_id)
	{
		// Builds the ad page URL with the user id and the ad id as query parameters.
		string url_top = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
		url_top += CVal.WV_ADVERTISING;
		url_top = url_top + "?userid=" + cSystem.PrefMgr.UserData.Basic.UserId;
		url_top = url_top + "&adid=" + (int)ad_id;

		Button btn = go.GetComponentInChild<Button>("Image");
		btn.onClick.AddListener(() =>
		{
			// Two listeners are added: the first sets the URL, and the second sends the FSM into
			// WEB_VIEW, as OnDMView does.
			SetWebViewURL(url_top);
		});
		btn.onClick.AddListener(() =>
		{
			_PlayMakerFSM.SendEvent(eFSM_EventName.WEB_VIEW.ToString());
		});
		// The button's RawImage gets the downloaded banner when the download succeeds.
		RawImage rmg = btn.transform.GetComponent<RawImage>();
		StartCoroutine(DownloadTexture(rmg, ad_id));
	}

	private IEnumerator DownloadTexture(RawImage _rmgBanner,int ad_id)
	{
		string url_resource = CVal.URL_RESOURCE;

		// URL_BASE_URL replaces URL_RESOURCE when it is not empty; the image is HomeAdBanner/<ad
		// id>.png under that base.
		if (CVal.URL_BASE_URL.Length > 0)
		{
			url_resource = CVal.URL_BASE_URL;
		}
		WWW wwwTex = new WWW(url_resource + "HomeAdBanner/" + ad_id + ".png");
		yield return wwwTex;

		//テクスチャが取得できた場合は差し替える
		if (String.IsNullOrEmpty(wwwTex.error))
		{
			// On an error nothing changes, so the copy keeps the template's image, colour and
			// raycast setting.
			_rmgBanner.texture = wwwTex.texture;
			_rmgBanner.SetNativeSize();
			_rmgBanner.raycastTarget = true;
			_rmgBanner.color = Color.white;
		}
	}

	public void SetHomeGachaBanner()
	{
		string file_name = "home_banner";

		// A binder is created only when the banner has none, so repeated calls do not stack
		// binders.
		if (m_HomeBanner.GetComponent<cGraphicAutoBind>() == null)
		{
			cGraphicAutoBind prefabBind2 = cGraphicAutoBind.Create(
				m_HomeBanner,
				"home/banner/" + file_name,
				file_name,
				null,
				true);
			prefabBind2.OnLoadFinished = delegate
			{
				m_HomeBanner.GetComponent<Graphic>().SetNativeSize();
			};
		}

	}



	/// <summary>
	/// 通知受け取る
	/// </summary>
	/// <param name="subject"></param>
	/// <returns></returns>
	public override bool Notify(cMonoBehaviourEx subject)
	{
		// Handles messages from three kinds of subject. SubjectData entries are read in order, and
		// each Command picks a branch.
		if (subject != null && subject.SubjectData != null)
		{
			// シーン
			if (subject is cSceneMain)
			{
				// Messages from this scene carry loaded audio: names starting with bgm switch the
				// snapshot and play as background music at once, and others are only registered.
				for (int i = 0; i < subject.SubjectData.Count(); i++)
				{
					switch (subject.SubjectData[i].Command)
					{
						case cnxDefine.eSendType.GetAssetBundle:

							object obj = subject.SubjectData[i].Argument[0];
							if (obj != null)
							{
								GameObject go = obj as GameObject;
								if (go != null && go.GetComponent<AudioSource>() != null)
								{
									AudioSource source = go.GetComponent<AudioSource>();
									if (source.name.StartsWith("bgm"))
									{
										cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0.0f);
										cSystem.AudioMgr.ActiveListener(true);
										cSystem.AudioMgr.RegisterDirect(source);
										cSystem.AudioMgr.PlayBGM(source.name, 0.0f, 0.0f);
									}
									else
									{
										cSystem.AudioMgr.RegisterDirect(source);
									}
								}
							}
							break;
					}
				}
			}

			// サーバーコネクト
			if (subject is cServerConnectManager)
			{
				for (int i = 0; i < subject.SubjectData.Count(); i++)
				{
					switch (subject.SubjectData[i].Command)
					{
						case cnxDefine.eSendType.ConnectFinished:
							// Every finished request fills the shared slot (type, data, connect
							// flag) before the type-specific handling. Polling Action_ methods see
							// Data on their next call unless a branch below resets it.
							m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
							m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
							m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

							switch (m_ConnectInfo.Type)
							{
								case cServerConnectManager.eConnectType.GetCard:
									var card_recv = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetCard;
									// Stores the user's cards, then asks for the card master,
									// whose reply is handled in the GetMstCards case.
									cSystem.PrefMgr.UserData.InitUserCard(card_recv);

									cSystem.ServerMgr.Connect_GetMstCards(this);
									break;

								case cServerConnectManager.eConnectType.GetItem:
									cServerConnectManager.cReceiveGetItem item_recv = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetItem;
									cSystem.PrefMgr.UserData.InitUserItem(item_recv);

									// Fetches the stamina master when it is empty, and its reply
									// sends TRANSITION; otherwise TRANSITION is sent now. Either
									// way one TRANSITION follows the item reply.
									if (cSystem.DatabaseMgr.StaminaExtensionsCount() == 0)
									{
										cSystem.ServerMgr.Connect_GetMstStaminaExtensions(this);
									}
									else
									{
										TransitionFSM(eFSM_EventName.TRANSITION.ToString());
									}
									break;

								case cServerConnectManager.eConnectType.GetMstCards:
									var card_recv2 = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetMasterTrainCardData;
									cSystem.DatabaseMgr.InitTrain(card_recv2);
									break;
								case cServerConnectManager.eConnectType.GetMstCommons:
         							cServerConnectManager.cReceiveGetMstCommons ccm3 = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstCommons;
									
									
									if( ccm3 != null )
                        			{
										Debug.Log("コモンマスター:" + ccm3.result + "\n");
										// The commons reply is read straight from the message
										// argument and handed to InitCommons through ThreadMgr.
										cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitCommons(ccm3));
                       				}
									
									break;

								case cServerConnectManager.eConnectType.BehaviorLog:
									cServerConnectManager.cReceiveBehaviorLog behavior_recv = m_ConnectInfo.Data as cServerConnectManager.cReceiveBehaviorLog;
									break;

								// マネタイズアイテムマスター
								case cServerConnectManager.eConnectType.GetMstStaminaExtensions:
									cServerConnectManager.cReceiveGetMstStaminaExtensions cmx = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstStaminaExtensions;

									if( cmx != null )
									{
										Debug.Log( "マネタイズアイテムマスター:" + cmx.result + "\n" );
										cSystem.ThreadMgr.Play( cSystem.DatabaseMgr.InitStaminaExtensionsData( cmx ) );
									}

									TransitionFSM( eFSM_EventName.TRANSITION.ToString() );
									break;

								// スタミナ回復実行結果
								case cServerConnectManager.eConnectType.StaminaRecoveryRun:
									Debug.Log( "[Info] 通信 StaminaRecoveryRun" );
									// The connect display shown by VisibleConnectWithTouchNG is
									// hidden first, whatever the result.
									InvisibleConnect();
									// スタミナ回復受領!

									cServerConnectManager.cReceiveStaminaRecoveryRun cMt = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveStaminaRecoveryRun;
						
									// 万一のエラー想定
									if (cMt == null || cMt.user_data == null)
									{
										// A missing reply or missing user data shows an error
										// popup that sends ERROR; continue moves on to the next
										// SubjectData entry.
										Debug.LogWarning( "[Info] 通信 StaminaRecoveryRun 戻り値の変換に失敗しました。 通信データを確認して下さい。" );
										if(cMt != null )
										{
											Debug.LogWarning( "[Info] 通信 StaminaRecoveryRun エラーコード:" + cMt.code );
										}
										CreatePopup_SingleButton("確認", "予期せぬエラーが発生しました!\nしばらくしてから再度お試しください!", "OK", delegate { TransitionFSM(eFSM_EventName.ERROR.ToString()); });
										continue;
									}


									// ユーザーデータのリセット
									cSystem.PrefMgr.UserData.InitUserData(cMt.user_data);

									// マネギミック消す
									var stminaText = GameObject.Find("UpdownUI/UpdownUI/TopUI/Stamina").GetComponent<cStaminaUpdate>();
									// After user data and the stamina display are refreshed, the
									// popup's OK restarts Action_ChallengeStart with the guard
									// set, so the challenge starts with the new stamina.
									stminaText.Reset();
									CreatePopup_SingleButton( "確認", "スタミナが回復しました！", "OK", delegate
									{
										// チャレンジスタート
										m_FsmInvokeInit = true;
										m_NowCoroutineId = PlayCoroutine(Action_ChallengeStart);
									});

									// 上部情報リセット
									Transform uiTr = transform.Find("UpdownUI/UpdownUI");
									if (uiTr != null)
									{
										cUISetting ui = uiTr.GetComponent<cUISetting>();
										if (ui != null)
										{
											ui.SetTopUI();
										}
									}
									break;

								//イベント情報
								case cServerConnectManager.eConnectType.GetEventInfo:
									cServerConnectManager.cReceiveGetEventInfo GEI = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetEventInfo;
									// A positive session id stores the event info and shows the VS
									// event banner; otherwise nothing changes.
									if (GEI.event_session_id > 0)
									{
										VELDANIA.EventInfo = GEI;
										m_goVSEventBnr.SetActive(true);
									}
									break;
								//緑表示情報		
								case cServerConnectManager.eConnectType.GetGreenWindowInfo:
									cServerConnectManager.cReceiveGetGreenWindowInfo GGWI = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetGreenWindowInfo;
									for (int j = 0; j < GGWI.green_window_data.Length; j++)
									{
										// Stops at the first window with gacha_type 2 and sets
										// both PLTREV flags; this branch never clears them.
										if (GGWI.green_window_data[j].gacha_type == 2)
										{
											PLTREV.NOW_GACHA_POP = true;
											PLTREV.NOW_GACHA_POP_CHECK = true;
											break;
										}
									}
									break;

								/*******************************
								 * チュートリアル
								 * 
								 */


								case cServerConnectManager.eConnectType.TutorialSkip:
									// ホーム画面に遷移
									cServerConnectManager.cReceiveTutorialSkip TutorialSkip_recv = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveTutorialSkip;
									// Skipping sets progress to 13, marks each listed tutorial
									// stage as done, saves, and reloads Main after a fade.
									// Progress 13 is still below 99, so code gated on 99 still
									// treats the tutorial as running.
									cSystem.PrefMgr.UserData.Login.ProgressNum = 13;
									cSystem.PrefMgr.SaveData.AddTutorialFlag(
										cnxDefine.eTutorialType.Equip |
										cnxDefine.eTutorialType.Firstcheck |
										cnxDefine.eTutorialType.HomeToChallenge |
										cnxDefine.eTutorialType.HomeToGarage |
										cnxDefine.eTutorialType.Present |
										cnxDefine.eTutorialType.Result01 |
										cnxDefine.eTutorialType.Result02 |
										cnxDefine.eTutorialType.HomeToPresent |
										cnxDefine.eTutorialType.ScondChallenge |
										cnxDefine.eTutorialType.HomePressentToGarage |
										cnxDefine.eTutorialType.HomeGarageToChallenge |
										cnxDefine.eTutorialType.Mission1 |
										cnxDefine.eTutorialType.Mission2
										);

									cSystem.PrefMgr.Save(null);

									FadeOut_LoadLevel("Main");
									break;

								/*********************************
								* ストーリービューグッズ
								* 何を見ているか
								*/
								case cServerConnectManager.eConnectType.GetStoryInfo:
									var story_info_recv = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetStoryInfo;
									// Stores the story read data, then may run two follow-ups: a
									// StoryReadCheck that was waiting for this data, and the story
									// scene after a StoryRead reply.
									STORY.READ_DATA = story_info_recv;
									m_ConnectInfo.Reset();

									if (m_getStoryFlag)
									{
										StoryReadCheck(true);
									}
									if (m_bStroyRead)
									{
										STORY.NEXT_STORY_SCENE(m_Next_scene, m_Scenario_id);
										m_bStroyRead = false;
									}

									break;

								case cServerConnectManager.eConnectType.StoryRead:
									// A StoryRead reply starts a fresh GetStoryInfo; that reply,
									// with m_bStroyRead set, starts the story scene.
									m_bStroyRead = true;
									cSystem.ServerMgr.Connect_GetStoryInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
									break;

								/****************************************/

								//UserInfoの取得
								case cServerConnectManager.eConnectType.GetUserInfo:
									// Refreshes user data, then the top UI and the stamina
									// display.
									var user_info2 = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetUserInfo;
									cSystem.PrefMgr.UserData.InitUserData(user_info2.user_data);

									//上部情報リセット
									Transform trs = transform.Find("UpdownUI/UpdownUI");
									if (trs != null)
									{
										cUISetting setting = trs.GetComponent<cUISetting>();
										if (setting != null)
										{
											setting.SetTopUI();
										}
										var script = trs.GetComponentInChild<cStaminaUpdate>("TopUI/Stamina");
										script.Reset();
									}

									break;
								//
								case cServerConnectManager.eConnectType.AdvertisingGet:
									var ad_info = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveAdvertisingGet;
									// Clears the list and destroys every banner except the
									// ItemBase template, then rebuilds copies from ads whose
									// once_flag is 1. The first copy stays active and later ones
									// start hidden.
									m_adBnrs.Clear();
									for (int j = 0; j < m_AdBana.transform.childCount; j++)
									{
										Transform _trt = m_AdBana.transform.GetChild(j);
										if (_trt.name != "ItemBase")
										{
											Destroy(_trt.gameObject);
										}
									}

									//表示させるバナー
									if (ad_info.advertising_num > 0)
									{
										// The parent scroll component is turned off whenever at
										// least one ad is listed.
										cScrollRectFixed _scroll = m_AdBana.transform.parent.GetComponent<cScrollRectFixed>();
										_scroll.enabled = false;

										List<cServerConnectManager.cAdvertisingData> itemList = new List<cServerConnectManager.cAdvertisingData>();
										foreach (var item in ad_info.advertising_data)
										{
											if (item.once_flag == 1)
											{
												itemList.Add(item);
											}
										}
										if (itemList.Count > 0)
										{
											List<cServerConnectManager.cAdvertisingData> fixedData = new List<cServerConnectManager.cAdvertisingData>(itemList);

											//バナー個数がわからないのでインデックスで取得
											for (int i1 = 0; i1 < fixedData.Count; ++i1)
											{
												int j = i1;

												//広告情報
												cServerConnectManager.cAdvertisingData addData = fixedData[j];
												GameObject obj_base = m_AdBana.Child("ItemBase");

												GameObject banner = Instantiate(obj_base);
												banner.SetActive(true);
												banner.name = addData.advertising_id.ToString();
												banner.SafeSetParent(m_AdBana.transform);

												if (j > 0)
												{
													banner.SetActive(false);
												}

												m_adBnrs.Add(banner);
												SetAdItem(j, banner, addData.advertising_id);
											}
											m_AdBana.SetActive(true);

											// Rotation starts only with more than one banner, and
											// only once, guarded by init_adFade.
											if (itemList.Count != 1 && init_adFade == false)
											{
												init_adFade = true;
												this.TweenAdBannerFadeIn();
											}
										}
									}
									break;

								/************************
								 * 計画出張情報
								 */
								case cServerConnectManager.eConnectType.TripGet:
									var tg_recv = m_ConnectInfo.Data as cServerConnectManager.cReceiveTripGet;
									m_ConnectInfo.Reset();

									//報酬受け取り
									List<cServerConnectManager.citem_data> citmdata = new List<cServerConnectManager.citem_data>();
									// Gathers every reward item from every trip into one list.
									for (int i1 = 0; i1 < tg_recv.trip_list.Length; ++i1)
									{
										if (tg_recv.trip_list[i1].reward_item_data != null && tg_recv.trip_list[i1].reward_item_data.Length > 0)
										{
											//全アイテムデータを見ていく
											for (int i2 = 0; i2 < tg_recv.trip_list[i1].reward_item_data.Length; ++i2)
											{
												citmdata.Add(tg_recv.trip_list[i1].reward_item_data[i2]);
											}
										}
									}
									// When rewards exist, they are kept for Action_TourResult,
									// which starts now, and m_TourDone makes Update send
									// TOUR_RESULT once the FSM is in HomeRun. With no rewards but
									// a trip listed, the first trip's end time starts the
									// countdown without scheduling a notification.
									if (citmdata.Count > 0)
									{
										m_TourItemData = citmdata.ToArray();
										m_TourDone = true;
										m_NowCoroutineId = PlayCoroutine(Action_TourResult);
									}
									else if(tg_recv.trip_list.Length>0)
									{
										m_TourEndTime = cUnixTimeUtility.ConvertToDateTime(tg_recv.trip_list[0].trip_end_at);
										m_TourFlag = true;
										GetNokoriTime(m_TourEndTime, false);
									}
									break;
								/******************
								 * イベント関係
								 */
								case cServerConnectManager.eConnectType.EventGroupEntry:
									cServerConnectManager.cReceiveEventGroupEntry rege = m_ConnectInfo.Data as cServerConnectManager.cReceiveEventGroupEntry;

									// An entry value of 0 leaves everything as it is.
									if (rege.entry == 0)
									{
									}
									else
									{
										if (m_Event != null)
										{
											m_Event.SetEventGroupId(m_Event.group_id);
											GameObject selbtn = m_Event.GetEventGroupObj();
											if (selbtn != null)
											{
												selbtn.SafeSetActivate(false);
											}
										}
									}
									break;
							}
							break;

						// 接続エラー
						case cnxDefine.eSendType.ConnectError:
							// On errors, and on timeouts below, the slot gets the type and data. A
							// failed profile fetch sends BACK, then the retry popup offers a retry
							// or TRANSITION.
							m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
							m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];

							if (m_ConnectInfo.Type == cServerConnectManager.eConnectType.GetProfileInfo)
							{
								TransitionFSM(eFSM_EventName.BACK.ToString());
							}


							if (popup != null)
							{
								popup.Open(null, delegate
								{
									cSystem.ServerMgr.RetryLastConnect();
								}
								, delegate { TransitionFSM(eFSM_EventName.TRANSITION.ToString()); }
								, null
								);
							}
							break;

						// タイムアウト
						case cnxDefine.eSendType.ConnectTimeOut:
							m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
							m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];

							if (m_ConnectInfo.Type == cServerConnectManager.eConnectType.GetProfileInfo)
							{
								TransitionFSM(eFSM_EventName.BACK.ToString());
							}


							if (popup != null)
							{
								popup.Open(null, delegate
								{
									cSystem.ServerMgr.RetryLastConnect();
								}
								, delegate { TransitionFSM(eFSM_EventName.TRANSITION.ToString()); }
								, null
								);
							}
							break;

						// サーバーエラー
						case cnxDefine.eSendType.ServerError:
							// A server error on ProfileUpdate stops Action_ProfileUpdate by its id
							// and resets the guard, so the next request can be sent.
							if (((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0]) == cServerConnectManager.eConnectType.GetProfileInfo)
							{
								TransitionFSM(eFSM_EventName.BACK.ToString());
							}
							if (((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0]) == cServerConnectManager.eConnectType.ProfileUpdate)
							{
								StopCoroutine(m_NowCoroutineId);
								m_NowCoroutineId = -1;
								m_FsmInvokeInit = true;
								TransitionFSM(eFSM_EventName.TRANSITION.ToString());
							}

							if (popup != null)
							{
								popup.Open(null, delegate
								{
									cSystem.ServerMgr.RetryLastConnect();
								}
								, delegate { TransitionFSM(eFSM_EventName.TRANSITION.ToString()); }
							   , null
							   );
							}
							break;

						// マスターアップデート
						case cnxDefine.eSendType.MasterUpdate:
							break;
					}
				}
			}

			if (subject is cAssetBundleManager)
			{

				// Asset bundle loads requested by ChangeSound arrive here and are handled as in
				// the scene branch above.
				for (int i = 0; i < subject.SubjectData.Count(); i++)
				{
					switch (subject.SubjectData[i].Command)
					{
						case cnxDefine.eSendType.GetAssetBundle:

							object obj = subject.SubjectData[i].Argument[0];
							if (obj != null)
							{
								var go = obj as GameObject;
								if (go != null && go.GetComponent<AudioSource>())
								{
									AudioSource source = go.GetComponent<AudioSource>();
									if (source.name.StartsWith("bgm"))
									{
										cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0.0f);
										cSystem.AudioMgr.ActiveListener(true);
										cSystem.AudioMgr.RegisterDirect(source);
										cSystem.AudioMgr.PlayBGM(source.name, 0.0f, 0.0f);
									}
									else
									{
										cSystem.AudioMgr.RegisterDirect(source);
									}
								}
							}
							break;
					}
				}
			}
		}

		// The base class receives every message as well.
		return base.Notify(subject);
	}


	/// <summary>
	/// ストーリー読んだかどうかのストーリーをさがして、それを見る
	/// </summary>
	/// <param name="scenario_id"></param>
	public void StoryReadCheck(bool read_flag = false)
	{
		// Without read data it fetches the data first and sets m_getStoryFlag; the GetStoryInfo
		// reply then calls this again with true.
		if (STORY.READ_DATA == null)
		{
			cSystem.ServerMgr.Connect_GetStoryInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
			m_getStoryFlag = true;
			return;
		}


		bool read = false;
		// Scans the read list for m_Scenario_id.
		for(int i=0; i<STORY.READ_DATA.scenario_num; ++i)
		{
			if( STORY.READ_DATA.scenario_id_list[i] == m_Scenario_id )
			{
				read = true;
			}
		}

		if (!read && read_flag)
		{
			// Unread with read_flag set: the scenario is marked read on the server, and the
			// StoryRead and GetStoryInfo chain plays it later. Unread without the flag: the story
			// plays now. Already read: m_Next_scene loads, with LoadScene for Maingame and a fade
			// for any other scene.
			cSystem.ServerMgr.Connect_StoryRead(this, cSystem.PrefMgr.UserData.Basic.UserId, m_Scenario_id);
		}
		else
		{
			if (!read)
			{
				STORY.NEXT_STORY_SCENE(m_Next_scene, m_Scenario_id);
			}
			else
			{
				if (m_Next_scene == "Maingame")
				{
					cSystem.SceneCtrl.LoadScene(m_Next_scene, true);
				}
				else
				{
					FadeOut_LoadLevel(m_Next_scene);
				}
			}
		}
		// Cleared on every path except the fetch path, which returns above.
		m_getStoryFlag = false;
	}
	/// <summary>
	/// サウンドの再生
	/// </summary>
	/// <param name="name"></param>

	public void PlaySound(string name)
	{
		cSystem.AudioMgr.Play(name);
	}


	/// <summary>
	/// モデルの生成
	/// </summary>
	private void CreateModel(string asset_bundle_name, string asset_name, GameObject target)
	{
		// Adds a model binder to target. When the model loads, its angle and scale are applied on
		// top of the target's and the scene fades in. Nothing happens for a null bundle name or
		// target.
		if (asset_bundle_name != null)
		{
			if (target != null)
			{
				var go = target;
				var binder = go.AddComponent<cModelAutoBind>();
				binder.AssetBundleName = asset_bundle_name;
				binder.AssetName = asset_name;
				binder.IsResetTransform = true;

				binder.OnLoadFinished = delegate
				{
					go.AddLocalAngle(binder.LoadedLocalEulerAngle);
					go.MulLocalScale(binder.LoadedLocalScale);

					// ロード完了待ち
					cFade cFade = null;
					Transform trs_cfade = transform.Find("Fade/Image");
					if (trs_cfade != null)
					{
						cFade = trs_cfade.GetComponent<cFade>();
					}
					if (cFade != null)
					{
						cFade.ClearFadeInCompleteEvent();
						cFade.AttachFadeInCompleteEvent(
							delegate { });
						cFade.FadeIn();
					}
				};
			}
		}
	}

	public void OnClickTourButton()
	{

		// Opens the trip popup, fills it with the current deck, and starts the trip tutorial if it
		// is not finished.
		TransitionFSM(eFSM_EventName.TOUR.ToString());

		setGarageStatus();
		TourTutorial();

	}
	public void OnClickTourResultButton()
	{
		// Fetches the trips again; the TripGet branch shows results when rewards are ready.
		cSystem.ServerMgr.Connect_TripGet(this, cSystem.PrefMgr.UserData.Basic.UserId);
	}


	public void setGarageStatus()
	{

		GameObject popup = this.transform.Find("Popup/TourPopup").gameObject;



		// Points the icon array at the popup's five icons and clears cSystem.UserTrainCardList
		// before refilling it from the chosen deck.
		m_cTrainCard[0] = popup.GetComponentInChild<cIcon_TrainCard>("Team/Icon_TrainCard1");
		m_cTrainCard[1] = popup.GetComponentInChild<cIcon_TrainCard>("Team/Icon_TrainCard2");
		m_cTrainCard[2] = popup.GetComponentInChild<cIcon_TrainCard>("Team/Icon_TrainCard3");
		m_cTrainCard[3] = popup.GetComponentInChild<cIcon_TrainCard>("Team/Icon_TrainCard4");
		m_cTrainCard[4] = popup.GetComponentInChild<cIcon_TrainCard>("Team/Icon_TrainCard5");
		cSystem.UserTrainCardList.Clear();


		int timeTotal = 0;

		int trainCount = 0;
		//各　カードIDをもとに、情報表示
		for (int j = 0; j < cSystem.PrefMgr.UserData.Deck.DeckSaveData[m_deckId].train_card_ids.Length; j++)
		{
			// Each slot is reset first (rank 0, empty station texts). m_cTrainCard has five
			// entries, so the deck must hold at most five ids.
			m_cTrainCard[j].SetRank(0);

			var target = popup.Child("Team/Icon_TrainCard" + (j + 1));
			target.GetComponentInChild<Text>("StationSE/Start/StationStart").text = string.Empty;
			target.GetComponentInChild<Text>("StationSE/End/StationEnd").text = string.Empty;
			//ゲットされているか
			if (cSystem.PrefMgr.UserData.Deck.DeckSaveData[m_deckId].train_card_ids[j] != 0)
			{
				// Deck entries hold user card ids. The matching user card gives the master card id
				// used for art, stations and trip time.
				int getCardId = cSystem.PrefMgr.UserData.Deck.DeckSaveData[m_deckId].train_card_ids[j];
				for (int i = 0; i < cSystem.PrefMgr.UserData.UserCard.Data.Length; ++i)
				{
					//ゲットされている場合
					if (cSystem.PrefMgr.UserData.UserCard.Data[i].user_train_card_id == getCardId)
					{
						getCardId = cSystem.PrefMgr.UserData.UserCard.Data[i].train_card_id;

						var data = cSystem.DatabaseMgr.GetTrainInfo(getCardId);

						//カードデータなかった場合
						if (data == null)
						{
							continue;
						}
						/******
						 * ここから、セットしていく
						 */
						if (data.id == getCardId)
						{
							// Each found card adds its type's required_time in seconds to the
							// total, so 600 + 900 shows 00:25:00.
							timeTotal += cSystem.DatabaseMgr.GetTrip(data.card_type).required_time;
							cSystem.UserTrainCardList.Add(cSystem.PrefMgr.UserData.UserCard.Data[i]);

							//画像セット
							string icon_path = "train_card_icon_" + data.card_id.ToString("D4");

							cGraphicAutoBind pref = cGraphicAutoBind.Create(m_cTrainCard[j], "traincard/traincard_icon_list/" + icon_path, icon_path);

							//出場地点、到着地点


							var StationStart = cSystem.DatabaseMgr.GetStationInfo(data.from_station_id);
							var StationEnd = cSystem.DatabaseMgr.GetStationInfo(data.to_station_id);
							if (StationStart != null)
							{
								target.GetComponentInChild<Text>("StationSE/Start/StationStart").text = StationStart.station_name;
								target.GetComponentInChild<Text>("StationSE/End/StationEnd").text = StationEnd.station_name;
								//ルーレット数
								m_cTrainCard[j].setTrainRouletNumber(data.roulette_max_value.ToString());

							}
							// 星
							GameObject star = target.Child("star");
							if (star != null)
							{
								star.SafeSetActivate(true);
								star.GetComponentInChild<Text>("TextLv").text = "Lv" + cSystem.PrefMgr.UserData.UserCard.Data[i].rank;
								star.GetComponentInChild<Text>("TextLv2").text = "Lv" + cSystem.PrefMgr.UserData.UserCard.Data[i].rank;
							}
							//イベントカードかどうかチェック
							cServerConnectManager.cEventSpecialCards espc = cSystem.DatabaseMgr.EventSpecialCards(data.card_id);
							target.GetComponentInChild<Transform>("Special").SafeSetActivate(espc != null);

							trainCount++;
							break;
						}
					}
				}
			}
			else
			{
				// Empty slots get the empty frame sprite, and their list, star, frame and special
				// marks are hidden.
				m_cTrainCard[j].SetDataShowChange();
				Image getimg = m_cTrainCard[j].gameObject.GetComponent<Image>();
				if(getimg!=null)
				{
					getimg.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Frame/png/avatar_frame");
				}

				Transform trs = m_cTrainCard[j].transform.Find("List");
				if (trs != null)
				{
					trs.SafeSetActivate(false);
				}

				trs = m_cTrainCard[j].transform.Find("star");
				if (trs != null)
				{
					trs.SafeSetActivate(false);
				}

				trs = m_cTrainCard[j].transform.Find("CardFrame");
				if (trs != null)
				{
					trs.SafeSetActivate(false);
				}

				m_cTrainCard[j].transform.GetComponentInChild<Transform>("Special").SafeSetActivate(false);
			}
		}

		//トータル時間
		TimeSpan dt = new TimeSpan(0, 0, timeTotal);//時刻を取得。
		// Only the Hours part is shown, so the total wraps at 24 hours: 90000 seconds shows
		// 01:00:00. OK is enabled only when at least one card was found.
		popup.GetComponentInChild<Text>("YosouTime").text = String.Format("{0:00}:{1:00}:{2:00}", dt.Hours, dt.Minutes, dt.Seconds); //表示

		//トレイン情報がなければ、infoを終了ボタンにしたい
		popup.GetComponentInChild<Button>("Button_OK").interactable = trainCount > 0;
	}

	public void onClickLeftButton()
	{

		int num = 1;

		// Cycles the deck backwards, 0 to 2 to 1 to 0, keeping num one above the index for the
		// label and the trip request.
		switch (m_deckId)
		{
			case 0:
				m_deckId = 2;
				num = 3;

				break;
			case 1:
				m_deckId = 0;
				num = 1;

				break;
			case 2:
				m_deckId = 1;
				num = 2;

				break;
		}

		GameObject go = this.transform.Find("Popup/TourPopup/Team/Image_Train_Frame/Image").gameObject;
		var image = go.GetComponent<Image>();
		// The label sprite is deck_num_ plus num padded to two digits, so 3 gives deck_num_03.
		image.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_" + string.Format("{0:00}", num));

		m_TripDeckNum = num;

		setGarageStatus();

		OnPlaySE();
	}

	public void onClickRightButton()
	{

		int num = 1;

		// Cycles the deck forwards, 0 to 1 to 2 to 0, with num again one above the index.
		switch (m_deckId)
		{
			case 0:
				m_deckId = 1;
				num = 2;

				break;
			case 1:
				m_deckId = 2;
				num = 3;

				break;
			case 2:
				m_deckId = 0;
				num = 1;

				break;
		}

		GameObject go = this.transform.Find("Popup/TourPopup/Team/Image_Train_Frame/Image").gameObject;
		var image = go.GetComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_" + string.Format("{0:00}", num));
		m_TripDeckNum = num;
		setGarageStatus();
		OnPlaySE();
	}


	public void onClickTourOKButton()
	{

		// In TourStart, OK sends SWITCH_1 and starts Action_TourStart; in TourResult it only sends
		// SWITCH_1; in any other state it does nothing.
		if ( _PlayMakerFSM.Fsm.ActiveStateName == "TourStart")
		{
			
			TransitionFSM(eFSM_EventName.SWITCH_1.ToString());
			m_NowCoroutineId = PlayCoroutine(Action_TourStart);
			OnPlaySE();
		}
		else if ( _PlayMakerFSM.Fsm.ActiveStateName == "TourResult")
		{
			TransitionFSM(eFSM_EventName.SWITCH_1.ToString());
			OnPlaySE();
		}
	}

	public void onClickTourNGButton()
	{
		if( _PlayMakerFSM.Fsm.ActiveStateName== "TourStart")
		{
			TransitionFSM(eFSM_EventName.TRANSITION.ToString());
			OnPlaySECancel();
		}
	}


	public bool Action_TourStart()
	{

		// The request is sent while the FSM is in TourStartConnect, and TRANSITION right after
		// moves the FSM on from that state.
		if (_PlayMakerFSM.Fsm.ActiveStateName == "TourStartConnect")
		{
			cSystem.ServerMgr.Connect_TripStart(this, cSystem.PrefMgr.UserData.Basic.UserId, m_TripDeckNum);
			TransitionFSM(eFSM_EventName.TRANSITION.ToString());
		}



		if (m_ConnectInfo.Data != null)
		{
			var recv_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveTripStart;

			if( recv_data!=null)
			{
				

				m_TourEndTime = cUnixTimeUtility.ConvertToDateTime(recv_data.trip_end_at);
				// Starts the countdown and, through GetNokoriTime with notifi_flag set, may
				// schedule the return notification.
				GetNokoriTime(m_TourEndTime, true);
				m_TourFlag = true;

				// A reply of any other type stays in the slot, and the step keeps returning false.
				m_ConnectInfo.Reset();
				if( !IsFirstActionCoroutine(m_NowCoroutineId))
				{
					m_NowCoroutineId = -1;
					m_FsmInvokeInit = true;
				}
				return true;
			}
		}
		return false;
	}

	public bool Action_TourResult()
	{
		// Destroys the previous reward rows, then builds one row per reward from the ItemBase
		// template.
		for( int i=0; i<m_ItemGameObject.Count; ++i)
		{
			Destroy(m_ItemGameObject[i]);
		}
		m_ItemGameObject.Clear();


		for ( int i = 0; i < m_TourItemData.Length; ++i)
		{
			int itemid = GetItemId(m_TourItemData[i].item_id);

			// type takes item_id and num takes item_type; num decides card versus item below.
			int type = m_TourItemData[i].item_id;
			int num = m_TourItemData[i].item_type;

			GameObject obj_base = this.transform.Find("Popup/TourResultPopup/GetItemFrame/panel/list").gameObject;
			GameObject banner = Instantiate( obj_base.transform.Find("ItemBase").gameObject);

			RawImage raw = banner.GetComponent<RawImage>();
			// Non-card items use the icon number from the item master, 0 when unknown; cards are
			// bound to their card icon art.
			if ( num != (int)cnxDefine.eItemType.Card )
			{
				Texture2D tex = Resources.Load<Texture2D>("Texture/Item/item_" + itemid);
				if( tex != null )
				{
					raw.texture = tex as Texture;
				}
			
			}
			else
			{
				cServerConnectManager.cTrainCardData pdata = cSystem.DatabaseMgr.GetTrainInfo( m_TourItemData[i].item_id);
				if( pdata != null )
				{
					string icon_path = "train_card_icon_" + pdata.card_id.ToString( "D4" );
					cGraphicAutoBind pref = cGraphicAutoBind.Create( raw, "traincard/traincard_icon_list/" + icon_path, icon_path );
				}
			}
			banner.GetComponentInChild<Text>("Text").text = "x" + m_TourItemData[i].item_num;
			banner.SafeSetParent(obj_base);
			banner.SetActive(true);

			m_ItemGameObject.Add( banner );
		}

		// Clears the data and m_TourFlag so Update shows the start button again.
		m_TourItemData = null;
		m_TourFlag = false;
		return true;

	}

	public void UpdateTourResultButton()
	{
		// Seconds left until the trip ends, by server time. At 0 or below the button becomes
		// active with the done text, and notification 3 is cancelled on every frame while
		// m_TourFlag stays true.
		var time = (m_TourEndTime - cSystem.GetServerDate()).TotalSeconds;
		if ( time <= 0)
		{
			m_TourResultTextObj.GetComponent<Text>().text = "出張完了";
			m_TourResultButton.GetComponent<Button>().interactable = true;

			AndroidJavaObject andCls = new AndroidJavaObject("com.mineto.etbp.localNotification");
			if (andCls != null)
			{
				andCls.Call("cancelNotification", 3);
			}
		}
		else
		{
			m_TourResultButton.GetComponent<Button>().interactable = false;
			// While time remains, the button stays disabled and shows the hh:mm:ss left.
			m_TourResultTextObj.GetComponent<Text>().text = GetNokoriTime(m_TourEndTime);
		}
	}

	private cServerConnectManager.citem_data[] m_TourItemData = null;
	private bool m_TourDone = false;

	public string GetNokoriTime( DateTime dtime, bool notifi_flag = false )
	{
		// Returns the time left as hh:mm:ss with days dropped. A past end time gives negative
		// parts, so 5 seconds late shows 00:00:-05.
		TimeSpan ts = dtime - cSystem.GetServerDate();

		var total_sec = ts.TotalSeconds;


		//新規通知のタイミング
		if ( cSystem.m_NotifiTime < total_sec && notifi_flag )
		{
			// Schedules a notification only when asked and when the time left exceeds the last
			// scheduled time. With m_NotifiTime at 3600, a new 1800 s trip schedules nothing until
			// Start resets it to 0.
			SetNotification((int)total_sec);
			cSystem.m_NotifiTime = total_sec;
		}
		return String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
	}

	//
	public void SetNotification( int ttime ) {
		AndroidJavaObject andCls = new AndroidJavaObject("com.mineto.etbp.localNotification");
		if (andCls != null)
		{
			// Passes the title, message, time in seconds and the NEXT_TRIP number to the Java
			// method.
			int i1 = (int)eNotificationType.NEXT_TRIP;
			andCls.Call("sendNotification","プラトレ","出張運転から帰ってきました！", ttime, i1 );
		}
	}

	private static int GetItemId(int id)
	{
		// Returns the item's icon number, not its id, or 0 when the item is unknown.
		cServerConnectManager.cItemData item = cSystem.DatabaseMgr.GetItemInfo(id);

		if (item != null)
		{
			return item.item_icon;
		}

		return 0;
	}

	public void SetCanpegn(GameObject pre, GameObject next)
	{
		// Shows both images and fades pre out and next in over 1 s. FadeComplete hides pre and, 4
		// s later, calls this again with the roles swapped, so the two images keep alternating.
		preObj = pre;
		nextObj = next;

		preObj.SetActive(true);
		nextObj.SetActive(true);

		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0f, "time", 1.0f, "easetype", "easeOutCubic", "onUpdate", "FadeUpdate", "oncomplete", "FadeComplete"));
	}
	private void FadeUpdate( float alpha)
	{
		preObj.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, alpha);
		nextObj.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f-alpha);
	}
	private void FadeComplete()
	{
		preObj.SetActive(false);
		StartCoroutine(this.DelayMethod<GameObject, GameObject>(4, SetCanpegn, nextObj, preObj));
	}
	/// <summary>
	/// プロフィール画面
	/// </summary>
	/// 

	public void FirstProfileSet()
	{
        // Fills the profile panel from user data and the stored choices; the title text is copied
        // from the home title label.
        m_ProfileUserInfo.GetComponentInChild<Text>("user/id").text = string.Empty + cSystem.PrefMgr.UserData.Login.UserId;
        m_ProfileUserInfo.GetComponentInChild<Text>("user/name").text = cSystem.PrefMgr.UserData.Basic.Name;
        m_ProfileUserInfo.GetComponentInChild<Text>("user/rank").text = string.Empty + cSystem.PrefMgr.UserData.Basic.Rank;
        m_ProfileUserInfo.GetComponentInChild<Text>("user/title").text = m_TitleHonorText.GetComponent<Text>().text;


        // A stored number is looked up as a string key, so sex 2 reads key "2"; 0 shows the
        // not-selected text.
        if (m_SexNum != 0)
        {
            m_ProfileUserInfo.GetComponentInChild<Text>("profile/sex").text = m_SexData.GetValue(string.Empty + m_SexNum);
        }
        else
        {
            m_ProfileUserInfo.GetComponentInChild<Text>("profile/sex").text = "選択していません";
        }

        if (m_AgeNum != 0)
        {
            m_ProfileUserInfo.GetComponentInChild<Text>("profile/age").text = m_AgeData.GetValue(string.Empty + m_AgeNum);
        }
        else
        {
            m_ProfileUserInfo.GetComponentInChild<Text>("profile/age").text = "選択していません";
        }

        if (m_RegionNum != 0)
        {
            m_ProfileUserInfo.GetComponentInChild<Text>("profile/region").text = m_RagionData.GetValue(string.Empty + m_RegionNum);
        }
        else
        {
            m_ProfileUserInfo.GetComponentInChild<Text>("profile/region").text = "選択していません";
        }

        if (m_ProfileComment != null)
        {
            m_ProfileUserInfo.GetComponentInChild<Text>("profile/message").text = m_ProfileComment;
        }
        else
        {
            m_ProfileUserInfo.GetComponentInChild<Text>("profile/message").text = string.Empty;
        }

        //ICアバター処理
        GameObject avatarObj = GameObjectExt.Child(gameObject, "Canvas/Home/HomeMain/profile/Frame/FirstProfile/AvatarImage/Avatar");

        // The avatar face art is loaded from the avatar atlas by the face's file name.
        cServerConnectManager.cAvatarData avatar = cSystem.DatabaseMgr.GetAvatarInfo(cSystem.PrefMgr.UserData.Basic.AvatarFace);
		string file_path = "avatar/avatar_all_02";
		cGraphicAutoBind pref = cGraphicAutoBind.Create(avatarObj, file_path, avatar.avatar_filename, null, true);
		pref.OnLoadFinished = delegate
		{
			return;
		};

	}



	public void SetSexProfile()
	{
        // Gives the chosen button the btn_l_g sprite and the other one btn_l_y. 0 gives both
        // btn_l_y, and other numbers change nothing.
        if (m_SexNum == 0)
		{
			m_SexProfile.GetComponentInChild<Image>("man").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_y");
			m_SexProfile.GetComponentInChild<Image>("uman").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_y");
		}
		else if (m_SexNum == 1)
		{
			m_SexProfile.GetComponentInChild<Image>("man").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_g");
			m_SexProfile.GetComponentInChild<Image>("uman").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_y");
		}
		else if (m_SexNum == 2)
		{
			m_SexProfile.GetComponentInChild<Image>("man").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_y");
			m_SexProfile.GetComponentInChild<Image>("uman").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_g");
		}
	}

	public void SexProfileButtonClick(GameObject go_btn)
	{
        // The button's name decides the value: man gives 1, uman gives 2, and any other name
        // leaves the value but still sends TRANSITION.
        if (go_btn.name == "man")
		{
			m_SexNum = 1;
			m_SexProfile.GetComponentInChild<Image>("man").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_g");
			m_SexProfile.GetComponentInChild<Image>("uman").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_y");
		}
		else if (go_btn.name == "uman")
		{
			m_SexNum = 2;
			m_SexProfile.GetComponentInChild<Image>("man").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_y");
			m_SexProfile.GetComponentInChild<Image>("uman").sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_g");
		}

		TransitionFSM(eFSM_EventName.TRANSITION.ToString());
	}

	public void SetAgeProfile()
	{
        // Resets buttons Age_10 to Age_50 to the unselected sprite, then marks Age_<m_AgeNum *
        // 10>, so 3 marks Age_30.
        for (int i = 1; i <= 5; i++)
		{
			m_AgeProfile.GetComponentInChild<Image>("Age_" + i * 10).sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_y");
		}

		if (m_AgeNum != 0)
		{
			m_AgeProfile.GetComponentInChild<Image>("Age_" + m_AgeNum * 10).sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_g");
		}
	}
	public void AgeProfileClick(GameObject age_btn)
	{
		// Age_40 splits to 40, and dividing by 10 gives 4.
		int age = int.Parse(age_btn.name.Split('_')[1]) / 10;

		if (m_AgeNum != 0 )
		{
			m_AgeProfile.GetComponentInChild<Image>("Age_" + m_AgeNum * 10).sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_y");
		}
		m_AgeNum = age;
		m_AgeProfile.GetComponentInChild<Image>("Age_" + age * 10).sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_g");

		TransitionFSM(eFSM_EventName.TRANSITION.ToString());
	}

	public void SetRagionButton()
	{
        
		//削除
		if (m_RagionContent.Find("Ragion_1") != null)
		{
			// When Ragion_1 exists, the old buttons are destroyed first, so a second call rebuilds
			// the 47 buttons instead of adding more.
			for (int i = 0; i < 47; i++)
			{
				int j = i + 1;
				Transform Button = m_RagionContent.Find("Ragion_" + j);
				if (Button != null)
				{
					Destroy(Button.gameObject);
				}
			}
		}

		for (int i = 0; i < 47; i++)
		{
			int j = i + 1;

			GameObject button = Instantiate(m_RagionButton);
			button.SetActive(true);
			button.transform.SetParent(m_RagionContent, false);
			button.name = "Ragion_" + j;

			// Labels come from m_RagionData keyed by the number 1 to 47, and the stored region's
			// button gets the selected sprite.
			button.transform.GetComponentInChild<Text>("Text").text = m_RagionData.GetValue(j);
			Button btn = button.GetComponent<Button>();
			btn.onClick.AddListener(() =>
			{
				// The click parses the number back from the name, so Ragion_12 calls
				// RegionButtonClick(12).
				RegionButtonClick(int.Parse(button.name.Split('_')[1]));
			});

			if ( j == m_RegionNum )
			{
				button.GetComponent<Image>().sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_g");
			}
        }
	}
	public void RegionButtonClick(int index)
	{
		// Unmarks the previous region's button if one was set, marks the new one, stores it and
		// sends TRANSITION.
		if ( m_RegionNum != 0 )
		{
			m_RagionContent.GetComponentInChild<Image>("Ragion_" + m_RegionNum).sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_y");
		}
		m_RagionContent.GetComponentInChild<Image>("Ragion_" + index).sprite = RESOURCES.LoadSub<Sprite>("Texture/UI/atlas/PopUpButton", "btn_l_g");
		m_RegionNum = index;

		TransitionFSM(eFSM_EventName.TRANSITION.ToString());
	}

	public void MessageButtonClick()
	{
		m_ProfileComment = m_profilemassageText.GetComponent<InputField>().text;
		TransitionFSM(eFSM_EventName.TRANSITION.ToString());
	}


	/// <summary>
	/// １ボタンのシンプルなポップアップ表示
	/// </summary>
	/// <param name="caption">表示文言</param>
	/// <param name="body">表示文言</param>
	/// <param name="button">表示文言</param>
	/// <param name="action">表示文言</param>
	public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityAction action )
	{
		// Builds a general-purpose popup with only the right button, which runs action and plays
		// the OK sound. Returns whatever CreateGeneralPurposePopup gave; when that tests false,
		// nothing is shown.
		cPopup popup = CreateGeneralPurposePopup();
		if( popup )
		{
			popup.IsManualHeightChange = false;
			popup.PopType = cPopup.ePopType.ScaleTV;

			popup.ActivateCaption(!string.IsNullOrEmpty(caption));
			if( !string.IsNullOrEmpty( caption))
			{
				popup.SetCaptionMessage(caption);
			}
			popup.ActivateBody(true);
			popup.SetBodyMessage(body);
			popup.SetBodyFontSize(28);
			popup.SetVisibleLeftButton(false);
			popup.SetVisibleRightButton(true);
			popup.SetVisibleCloseButton(false);
			popup.ClearRightButtonEvent();


			popup.SetRightButtonMessage(button);
			popup.SetRightButtonEvent(action);
			popup.SetRightButtonClickEvent(OnPlaySE);

			popup.Open();
		}
		return popup;
	}



	/// <summary>
	/// ２ボタンのシンプルなポップアップ表示
	/// </summary>
	/// <param name="caption">表示文言</param>
	/// <param name="body">表示文言</param>
	/// <param name="lefr_button">表示文言</param>
	/// <param name="right_button">表示文言</param>
	/// <param name="left_action">表示文言</param>
	/// <param name="right_action">表示文言</param>
	public cPopup CreatePopup_TwinButton(string caption, string body, string left_button, string right_button, UnityAction left_action, UnityAction right_action)
	{
		// Left runs left_action with the cancel sound and right runs right_action with the OK
		// sound. All three button events are cleared first so earlier handlers do not fire.
		cPopup popup = CreateGeneralPurposePopup();
		if( popup )
		{
			popup.IsManualHeightChange = false;
			popup.PopType = cPopup.ePopType.ScaleTV;

			popup.ActivateCaption(!string.IsNullOrEmpty(caption));
			if( !string.IsNullOrEmpty( caption))
			{
				popup.SetCaptionMessage(caption);
			}
			popup.ActivateBody(true);
			popup.SetBodyMessage(body);
			popup.SetBodyFontSize(28);
			popup.SetVisibleLeftButton(true);
			popup.SetVisibleRightButton(true);
			popup.SetVisibleCloseButton(false);
			popup.ClearLeftButtonEvent();
			popup.ClearRightButtonEvent();
			popup.ClearCloseButtonEvent();

			popup.SetLeftButtonMessage(left_button);
			popup.SetRightButtonMessage(right_button);
			popup.SetLeftButtonEvent(left_action);
			popup.SetRightButtonEvent(right_action);
			popup.SetLeftButtonClickEvent(OnPlaySECancel);
			popup.SetRightButtonClickEvent(OnPlaySE);


			popup.Open();
		}
		return popup;
	}






	/// <summary>
	/// OK・キャンセルSEを再生
	/// </summary>
	public void OnPlaySE()
	{
		if (m_SoundPrefabOk != null)
		{
			// Each call makes a new copy of the SE prefab and hands its AudioSource to the audio
			// manager.
			GameObject se = Instantiate(m_SoundPrefabOk);

			AudioSource audioSource = se.GetComponent<AudioSource>();

			cSystem.AudioMgr.Play(audioSource);
		}
	}

	public void OnPlaySECancel()
	{
		if (m_SoundPrefabCancel != null)
		{
			GameObject se = Instantiate(m_SoundPrefabCancel);

			AudioSource audioSource = se.GetComponent<AudioSource>();

			cSystem.AudioMgr.Play(audioSource);
		}
	}


	public void FadeBGM( float time, float volume )
	{
		cSystem.AudioMgr.FadeBGM( time, volume );

	}

	public void OnURLChange( int num )
	{
        // Chooses the web view page by number: 0 and 1 are event pages, and 2 is the login bonus
        // page with the escaped user id. Other numbers leave m_URL and the title as they were.
        switch ( num )
        {
            case 0:
                m_txWebViewTitle.text = "イベント";
                m_URL = cSystem.ServerMgr.GetDomain( cServerConnectManager.eUrlType.Domain );
                m_URL += CVal.WV_KOIYAMAGATA_URL;
                break;
            case 1:
                m_txWebViewTitle.text = "イベント";
                m_URL = cSystem.ServerMgr.GetDomain( cServerConnectManager.eUrlType.Domain );
                m_URL += CVal.WV_FILEGET_URL;
                break;
            case 2:
                m_txWebViewTitle.text = "ログインボーナス";
                m_URL = cSystem.ServerMgr.GetDomain( cServerConnectManager.eUrlType.Domain );
                m_URL += CVal.WV_LOGINBONUS_URL;
                m_URL += "?userid=" + WWW.EscapeURL( cSystem.PrefMgr.UserData.Basic.UserId.ToString() );
                break;
        }
    }
    public void OnWebViewOpen()
    {
        // Opens m_URL inside m_rtWebViewTgt, so one of the URL setters must run first.
        cWebViewController2.OpenWebView(m_rtWebViewTgt, m_URL);
    }
    public void OnWebViewClose()
	{
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }

    /// <summary>
    /// Holds one server reply. Reset clears Data and sets IsConnect back to true but leaves Type as
    /// it was, and the constructor starts the object reset.
    /// </summary>
    private class cConnectInfo
	{
		public cConnectInfo()
		{
			Reset();
		}
		public cServerConnectManager.eConnectType Type { get; set; }
		public object Data { get; set; }
		public bool IsConnect { get; set; }
		public void Reset()
		{
			Data = null;
			IsConnect = true;
		}
	}
}
