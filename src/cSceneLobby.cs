/*
 * Runs the lobby scene of the multiplayer mode. Awake connects to Photon if the client has never
 * connected, requests master data, and enables the rank-match button that fits the user's rank
 * type. Start then shows either the event panel or the regular panel and fills in the stamina
 * costs. The match buttons set the mode flags on cSystem.MultiPlayMgr, fill
 * m_MultiParty.m_pRoomParam_Now, check the coin and stamina cost, and then search the Photon lobby
 * for a room to join or create one. Photon callbacks keep m_pListPlayer and the room's item
 * properties up to date. Most steps end by sending a named event to the PlayMaker state machine.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using Library.Common;
using ExitGames.Client.Photon;

/// <summary>
/// ロビー画面シーン
/// </summary>
[DisallowMultipleComponent]
public class cSceneLobby : cScene
{
	/// <summary>
	/// The five indexes are zero-based. Every lookup adds 1 before calling GetChallengeInfo, so COM
	/// reads mission id 1, FREE reads 2, RANK1 reads 3, RANK2 reads 4 and KEY reads 5. The same
	/// offset links m_nCompetition to a mission in CheckMatchmakingCost.
	/// </summary>
	const int COM_MISSION_INDEX = 0;
    const int FREE_MISSION_INDEX = 1;
    const int RANK1_MISSION_INDEX = 2;
    const int RANK2_MISSION_INDEX = 3;
    const int KEY_MISSION_INDEX = 4;
    //====================================================
    //   　UIパーツ
    //====================================================

    [Header("各ポップアップ画面関連")]
    [SerializeField, Tooltip("ErrorPopup 入室失敗")]
    private RectTransform Error_NoVacancy;
    [SerializeField, Tooltip("部屋作成確認")]
    private cMultiPartyRoomCell m_RoomConfirmPopup;
    [SerializeField, Tooltip("スタンプ")]
    private cStamp m_Stamp;
    [SerializeField, Tooltip("ヘルプ")]
    private GameObject m_HelpPopup;
    [SerializeField, Tooltip("ヘルプテキスト")]
    private UnityEngine.UI.Text m_HelpText;

    /// <summary>
    /// The regular and event button panels are alternatives. Awake and the GetPlatinumRank handler
    /// update the rank buttons in both panels, so whichever panel Start shows is already in the
    /// right state.
    /// </summary>
    [SerializeField]
    private GameObject m_MultiplayerBase;
    [SerializeField]
    private GameObject m_MultiplayerEventBase;
    /// <summary>
    /// Receives the event score and the ranking text when a GetEventInfo response arrives in
    /// Notify.
    /// </summary>
    [SerializeField]
    private GameObject m_obVSEvent;
    [SerializeField]
    private GameObject m_obGamePlayHome;

    /// <summary>
    /// The area handed to cWebViewController2 together with m_Url. OnSetWebviewURL must fill m_Url
    /// before OnWebViewOpen reads it.
    /// </summary>
    [SerializeField]
    private RectTransform m_rtWebViewTgt;
    [SerializeField]
    private GameObject m_goEventText;

    /// <summary>
    /// The password dialog for key rooms. PasswordSetting shows or hides it, InputPasswordCheck
    /// reads its text field, and its "InputError" child shows a message when the length is wrong.
    /// </summary>
    [SerializeField]
    private GameObject m_goPasswordSetting;

    /// <summary>
    /// Start overwrites both titles with the event session name when an event is running. Each
    /// OnMatchmaking*Pressed handler later sets the matching title to a label for the chosen match
    /// type.
    /// </summary>
    [Header("上部タイトル")]
    [SerializeField] 
    private UnityEngine.UI.Text m_txGamePlayHomeTitle;
    [SerializeField]
    private UnityEngine.UI.Text m_txMatchingTitle;

    /// <summary>
    /// Start replaces this controller with the one on the "TutorialArea2" child when the user's
    /// AreaType is 1.
    /// </summary>
    [Header("チュートリアル関連")]
    [SerializeField, Tooltip("操作クラス")]
    private cLobbyTutorialController m_TutorialController;
    /// <summary>
    /// Set once the lobby tutorial has been started by TutorialCheck. A later call after the
    /// tutorial is finished then sends "TRANSITION" to the controller instead of starting the
    /// tutorial again.
    /// </summary>
    private bool m_TutorialFlg = false;

    /// <summary>
    /// フォトンビュー
    /// </summary>
    private PhotonView m_PhotonView;

    /// <summary>
    /// 部屋機能
    /// </summary>
    private cMultiParty m_MultiParty;

    /// <summary>
    /// リスト登録されている部屋
    /// </summary>
    private List<RoomInfo> listRoom = new List<RoomInfo>();

    /// <summary>
    /// 入室している部屋番号
    /// </summary>
    private int m_nInRoomNo = 0;

	private GameObject		    _pfbRoomBtn;

    /// <summary>
    /// Loaded once in Awake. OnPlaySE and OnPlaySECancel make a new copy on each call and return
    /// without a sound if the load gave null.
    /// </summary>
    private GameObject _pfbSeOk;
    private GameObject _pfbSeCancel;

    /// <summary>
    /// Both come from the UpdownUI copy that Start creates, so they stay null until Start has run.
    /// SetMatchmakingBlockerUIEnabled and the stamina recovery handler depend on them.
    /// </summary>
    private cStaminaUpdate m_StaminaUpdate;
    private cUISetting m_UpdownUISettings;
    /// <summary>
    /// Set only when Start finds an event mission and a scene object named "Event". While it is
    /// null, OnTournamentActive and itemReset do nothing.
    /// </summary>
    private cEvent m_Event;

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        // ステートマシーンの取得
        _PlayMakerFSM = GetComponent<PlayMakerFSM>();

        // プレハブ読み込み
        _pfbSeOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        _pfbSeCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        base.Awake();

        // PhotonView取得
		m_PhotonView = GetComponent<PhotonView> ();
        // cMultiParty must sit on the same GameObject. Almost every matchmaking method below reads
        // m_MultiParty without a null check.
        m_MultiParty = GetComponent<cMultiParty>();
        // Connects only while the client is still in PeerCreated, meaning it has never connected,
        // so a lobby reached with a live connection keeps that connection. The connection string
        // is CVal.PhotonKeyword followed by the mission level id, the same one OnBtnConnectPhoton
        // uses.
        if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
        {
            // Photonサーバーに接続
            cSystem.MultiPlayMgr.Connect(CVal.PhotonKeyword + VELDANIA.MstMission.challenge_mission_level_id);
        }

        // プラチナランクの表示に必要な情報を取得
        if (cSystem.DatabaseMgr.GetMstCommonsCount() == 0)
        {
            // Commons are requested only when the local table is empty, but both station masters
            // are requested every time. Each reply arrives later in Notify, which passes it to
            // DatabaseMgr through ThreadMgr; these tables are the counts CheckAllData checks.
            cSystem.ServerMgr.Connect_GetMstCommons(this);
        }
        cSystem.ServerMgr.Connect_GetMstStartStaions(this);
        cSystem.ServerMgr.Connect_GetMstDestinationStations(this);
        
        // Starts from the cached rank type. A GetPlatinumRank response handled in Notify replaces
        // the value with this month's type.
        m_MultiParty.platinumRank = cSystem.PrefMgr.UserData.Basic.rank_type;

        // The order of the names matters: index 0 is compared with rankIdx below, so
        // RankMatchButton belongs to rank types up to 3 and RankMatch2Button to higher ones.
        string[] id = new string[2] { "RankMatchButton", "RankMatch2Button" };

        int rankIdx = 0;
        // Rank type 3 or lower selects index 0 and any higher type selects 1. For example,
        // rank_type 2 enables RankMatchButton and greys out RankMatch2Button, and rank_type 5 does
        // the reverse.
        if (cSystem.PrefMgr.UserData.Basic.rank_type <= 3)
        {
            rankIdx = 0;
        } else
        {
            rankIdx = 1;
        }

        // For each of the two buttons in both panels: the chosen one becomes interactable, its
        // image and EnableOverlay are shown, and DisableOverlay is hidden. The other button gets
        // the opposite. Start later also hides the unused one completely.
        for(int bi = 0; bi < 2; ++bi)
        {
            bool isVisible = (bi == rankIdx);

            GameObjectExt.GetComponentInChild<UnityEngine.UI.Button>(m_MultiplayerBase, id[bi]).interactable = isVisible;
            GameObjectExt.GetComponentInChild<UnityEngine.UI.Image>(m_MultiplayerBase, id[bi]).enabled = isVisible;
            GameObjectExt.Child(m_MultiplayerBase, id[bi] + "/EnableOverlay").SetActive(isVisible);
            GameObjectExt.Child(m_MultiplayerBase, id[bi] + "/DisableOverlay").SetActive(!isVisible);

            GameObjectExt.GetComponentInChild<UnityEngine.UI.Button>(m_MultiplayerEventBase, id[bi]).interactable = isVisible;
            GameObjectExt.GetComponentInChild<UnityEngine.UI.Image>(m_MultiplayerEventBase, id[bi]).enabled = isVisible;
            GameObjectExt.Child(m_MultiplayerEventBase, id[bi] + "/EnableOverlay").SetActive(isVisible);
            GameObjectExt.Child(m_MultiplayerEventBase, id[bi] + "/DisableOverlay").SetActive(!isVisible);
        }

        // 週全体の記録を取得
        cSystem.ServerMgr.Connect_GetUserWeekHistory(this, cSystem.PrefMgr.UserData.Basic.UserId);
    }

    /// <summary>
    /// MainTransition is set before LoadLevel so the value is already in place when the "Main"
    /// scene loads.
    /// </summary>
    public void OnBtnBack()
    {
        cSystem.MainTransition = Library.Common.cnxDefine.eMainTransition.Challenge;
        cSystem.SceneCtrl.LoadLevel("Main");
    }

    public void OnGotoCoinShop()
    {
        cSystem.SceneCtrl.LoadLevel("Coin_Shop");
    }

    public void OnSceneChangeRanking()
    {
        cSystem.SceneCtrl.LoadLevel("EventRanking");
    }

    /// <summary>
    /// Returns true and sends "TRANSITION" only when all four master tables hold at least one row.
    /// Otherwise it returns false and sends nothing, so a caller can poll it until the data has
    /// arrived.
    /// </summary>
    private bool CheckAllData()
    {
        if (cSystem.DatabaseMgr.GetMstCommonsCount() > 0
            && cSystem.DatabaseMgr.GetStartStationsCount() > 0
            && cSystem.DatabaseMgr.GetDestinationStationsCount() > 0
            && cSystem.DatabaseMgr.GetStationDataCount() > 0
            )
        {
            // データが出揃ったら、マルチルームを作成する
            TransitionFSM("TRANSITION");
            return true;
        }
        return false;
    }

    #region	Unityイベント
    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Start()
    {
        // The base class starts first. Everything below relies on Awake having fetched
        // m_MultiParty.
        base.Start();
        
        if (cSystem.PrefMgr.UserData.Basic.AreaType == 1)
        {
            m_TutorialController = transform.Find("TutorialArea2").GetComponent<cLobbyTutorialController>();
        }

        //	画面外描写するUI取得
        GameObject ins = GameObject.Instantiate((GameObject)Resources.Load("Prefab/UI/UpdownUI"));
        // The copy is renamed so its name lacks the "(Clone)" suffix. The stamina recovery handler
        // in Notify finds the stamina component by the full path
        // "UpdownUI/UpdownUI/TopUI/Stamina", which only works with this name.
        ins.name = "UpdownUI";
        
        // スタミナ関連の情報取得＆リフレクション
        m_StaminaUpdate = ins.GetComponentInChild<cStaminaUpdate>("UpdownUI/TopUI/Stamina");
        m_UpdownUISettings = ins.GetComponentInChild<cUISetting>("UpdownUI");

        // Resets the current room parameters to zeros, an empty string and the first ITURN_LIST
        // entry before any match type is chosen. The match handlers then overwrite the
        // competition, rule and password as needed.
        m_MultiParty.setNowRoomParam(0, 0, cMultiParty.ITURN_LIST[0], 0, string.Empty, 0, 0);
		_pfbRoomBtn = (GameObject)Resources.Load ("Prefab/UI/CellSearch");

        m_Stamp.setStampList();

        // A non-null result means an event mission exists for this session, level and mission id.
        // The whole event layout below depends on it.
        cServerConnectManager.cEventChallengeMissions eventMission = cSystem.DatabaseMgr.EventChallengeMissions(VELDANIA.SessionID, VELDANIA.MstMission.challenge_mission_level_id, VELDANIA.MstMission.challenge_mission_id);
        if (eventMission != null)
        {
            // Set whether or not the "Event" object exists. CheckMatchmakingCost, OnCheckEvent,
            // the match handlers, TutorialCheck and the web view all branch on VELDANIA.MstEvent
            // being non-null.
            VELDANIA.MstEvent = eventMission;
            // If no "Event" object is found, neither panel is switched here and the titles keep
            // their scene values, even though MstEvent is already set.
            if (GameObject.Find("Event") != null)
            {
                m_Event = GameObject.Find("Event").GetComponent<cEvent>();
                m_Event.SetLobbyUI();

                cServerConnectManager.cEventSessions sessions = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.SessionID);
                string eventTitle = sessions.name;
                m_txGamePlayHomeTitle.text = eventTitle;
                m_txMatchingTitle.text = eventTitle;

                m_MultiplayerBase.SetActive(false);
                m_MultiplayerEventBase.SetActive(true);

                // In an event, every match type uses the same event mission, so all five stamina
                // labels show the same cost.
                cServerConnectManager.cChallengeMissionData data = cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstEvent.challenge_mission_level_id, (int)VELDANIA.MstEvent.challenge_mission_id);

                GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerEventBase, "RankMatchButton/EnableOverlay/StaminaBase/Stamina").Text(data.mission_stamina);
                GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerEventBase, "RankMatch2Button/EnableOverlay/StaminaBase/Stamina").Text(data.mission_stamina);
                GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerEventBase, "FreeMatchButton/StaminaBase/Stamina").Text(data.mission_stamina);
                GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerEventBase, "SoloButton/StaminaBase/Stamina").Text(data.mission_stamina);
                GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerEventBase, "KeyButton/StaminaBase/Stamina").Text(data.mission_stamina);

                // When SubTypeID is 1, only the solo button is shown and the four matching buttons
                // are hidden. The rank-type choice below only runs in the other case.
                bool isSoloButtonVisible = (VELDANIA.SubTypeID == 1);
                GameObjectExt.Child(m_MultiplayerEventBase, "RankMatchButton").SetActive(!isSoloButtonVisible);
                GameObjectExt.Child(m_MultiplayerEventBase, "RankMatch2Button").SetActive(!isSoloButtonVisible);
                GameObjectExt.Child(m_MultiplayerEventBase, "FreeMatchButton").SetActive(!isSoloButtonVisible);
                GameObjectExt.Child(m_MultiplayerEventBase, "SoloButton").SetActive(isSoloButtonVisible);
                GameObjectExt.Child(m_MultiplayerEventBase, "KeyButton").SetActive(!isSoloButtonVisible);

                // The same rule as in Awake: rank type 3 or lower keeps RankMatchButton, higher
                // keeps RankMatch2Button. Here the other button is deactivated rather than greyed
                // out.
                if (!isSoloButtonVisible)
                {
                    if (cSystem.PrefMgr.UserData.Basic.rank_type <= 3)
                    {
                        GameObjectExt.Child(m_MultiplayerEventBase, "RankMatch2Button").SetActive(false);
                    }
                    else
                    {
                        GameObjectExt.Child(m_MultiplayerEventBase, "RankMatchButton").SetActive(false);
                    }
                }

                // The event branch does not send "TRANSITION" itself. The GetEventInfo reply in
                // Notify sends it, either directly or after a present distribution request.
                cSystem.ServerMgr.Connect_GetEventInfo(this, cSystem.PrefMgr.UserData.Basic.UserId); // イベントポイント取得開始とネットワーク更新
            }
        }
        else
        {
            // Without an event, the regular panel is shown and each button's stamina label is
            // filled from its own mission id (index + 1).
            m_MultiplayerBase.SetActive(true);
            m_MultiplayerEventBase.SetActive(false);

            // プレイヤーデータ初期化
            GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerBase, "RankMatchButton/EnableOverlay/StaminaBase/Stamina").text = cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, RANK2_MISSION_INDEX + 1).mission_stamina.ToString();
            GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerBase, "RankMatch2Button/EnableOverlay/StaminaBase/Stamina").text = cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, RANK1_MISSION_INDEX + 1).mission_stamina.ToString();
            GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerBase, "FreeMatchButton/StaminaBase/Stamina").text = cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, FREE_MISSION_INDEX + 1).mission_stamina.ToString();
            GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerBase, "SoloButton/StaminaBase/Stamina").text = cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, COM_MISSION_INDEX + 1).mission_stamina.ToString();
            GameObjectExt.GetComponentInChild<UnityEngine.UI.Text>(m_MultiplayerBase, "KeyButton/StaminaBase/Stamina").text = cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, KEY_MISSION_INDEX + 1).mission_stamina.ToString();

            // In the regular layout, nothing is waited for, so the state machine moves on straight
            // away.
            TransitionFSM("TRANSITION");

            // The rank button that does not fit the user's rank type is deactivated completely.
            // Awake had only greyed it out.
            if (cSystem.PrefMgr.UserData.Basic.rank_type <= 3)
            {
                GameObjectExt.Child(m_MultiplayerBase, "RankMatchButton").SetActive(true);
                GameObjectExt.Child(m_MultiplayerBase, "RankMatch2Button").SetActive(false);
            }
            else
            {
                GameObjectExt.Child(m_MultiplayerBase, "RankMatchButton").SetActive(false);
                GameObjectExt.Child(m_MultiplayerBase, "RankMatch2Button").SetActive(true);
            }
        }

        // Records a behaviour log entry with a fixed id and label every time the lobby starts.
        cSystem.SetBehaviorLog(340001, "対戦：遷移", false);
    }

    /// <summary>
    /// ユーザーデータの反映
    /// </summary>
    public void ReflectionUserInfo()
    {
        if (cSystem.PrefMgr == null ||
        cSystem.PrefMgr.UserData == null ||
        cSystem.PrefMgr.UserData.Basic == null)
        {
            return;
        }
    }

    /// <summary>
    /// Server replies come as SubjectData entries. For ConnectFinished, Argument[0] holds the
    /// request type and Argument[1] the reply object, which each case casts with "as". The result
    /// of base.Notify is always returned, including for subjects not handled here.
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // A null subject, or a subject with no SubjectData, skips both loops and goes straight to
        // base.Notify.
        if (subject && subject.SubjectData != null)
        {
            if (subject is cServerConnectManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch ( subject.SubjectData[i].Command )
                    {
                        case cnxDefine.eSendType.ConnectFinished :
                            switch ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0])
                            {
                                case cServerConnectManager.eConnectType.UserEntry:
                                    break;
                                // Login and switch-login share one handler. It stores the login
                                // data and then asks for the full user info; that reply comes back
                                // below as GetUserInfo.
                                case cServerConnectManager.eConnectType.UserLogin:
                                case cServerConnectManager.eConnectType.UserSwitchLogin:
                                    var user_login =
                                        subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveUserLogin;
                                    Debug.Log("ユーザー情報:" + user_login.result + "\n" + user_login.user_id + "\n" + user_login.user_state + "\n" + user_login.read_flag + "\n" + user_login.progress_num + "\n");
                                    cSystem.PrefMgr.UserData.InitLoginData(user_login);
                                    cSystem.ServerMgr.Connect_GetUserInfo(this, user_login.user_id);
                                    break;
                                case cServerConnectManager.eConnectType.GetUserInfo:
                                    var user_info = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetUserInfo;
                                    // The user data is replaced only when the reply and its
                                    // user_data both cast and are non-null. Otherwise the reply is
                                    // ignored without a message.
                                    if (user_info != null && user_info.user_data != null)
                                    {
                                        Debug.Log("ユーザー情報:" + user_info.result + "\n"
                                            + user_info.user_data.nickname + "\n"
                                            + user_info.user_data.user_rank + "\n"
                                            + user_info.user_data.avatar_head + "\n"
                                            + user_info.user_data.avatar_face + "\n"
                                            + user_info.user_data.mileage + "\n"
                                            + user_info.user_data.next_mileage + "\n"
                                            + user_info.user_data.prev_mileage + "\n"
                                            + user_info.user_data.stamina + "\n"
                                            + user_info.user_data.stamina_max + "\n"
                                            + user_info.user_data.stamina_end_time + "\n"
                                            + user_info.user_data.deck_id + "\n"
                                            + user_info.user_data.friend_num + "\n"
                                            + user_info.user_data.friend_max_num + "\n"
                                            + user_info.user_data.coin + "\n"
                                            + user_info.user_data.icoca + "\n"
                                            + user_info.user_data.term_id + "\n"
                                            + user_info.user_data.os_type + "\n");
                                        cSystem.PrefMgr.UserData.InitUserData(user_info.user_data);
                                    }
                                    break;
                                // This month's rank type replaces platinumRank. SortRooms and the
                                // player properties in OnSelectRoomBtn read this value later.
                                case cServerConnectManager.eConnectType.GetPlatinumRank:
                                    cServerConnectManager.cReceiveGetPlatinumRank platinumRank =
                                        subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetPlatinumRank;
                                    m_MultiParty.platinumRank = platinumRank.user_rank.this_month.type;

                                    // Only RankMatchButton is updated, in both panels. A type of 3
                                    // or lower enables it; for example, type 4 disables it and
                                    // shows its DisableOverlay.
                                    bool buttonEnabled = (m_MultiParty.platinumRank <= 3);

                                    GameObjectExt.GetComponentInChild<UnityEngine.UI.Button>(m_MultiplayerBase, "RankMatchButton").interactable = buttonEnabled;
                                    GameObjectExt.GetComponentInChild<UnityEngine.UI.Image>(m_MultiplayerBase, "RankMatchButton").enabled = buttonEnabled;
                                    GameObjectExt.Child(m_MultiplayerBase, "RankMatchButton/EnableOverlay").SetActive(buttonEnabled);
                                    GameObjectExt.Child(m_MultiplayerBase, "RankMatchButton/DisableOverlay").SetActive(!buttonEnabled);

                                    GameObjectExt.GetComponentInChild<UnityEngine.UI.Button>(m_MultiplayerEventBase, "RankMatchButton").interactable = buttonEnabled;
                                    GameObjectExt.GetComponentInChild<UnityEngine.UI.Image>(m_MultiplayerEventBase, "RankMatchButton").enabled = buttonEnabled;
                                    GameObjectExt.Child(m_MultiplayerEventBase, "RankMatchButton/EnableOverlay").SetActive(buttonEnabled);
                                    GameObjectExt.Child(m_MultiplayerEventBase, "RankMatchButton/DisableOverlay").SetActive(!buttonEnabled);

                                    break;
                                case cServerConnectManager.eConnectType.GetUserWeekHistory:
                                    break;
                                // Each station master is loaded by passing DatabaseMgr's
                                // initializer to ThreadMgr.Play. The counts CheckAllData tests
                                // grow only after that work completes.
                                case cServerConnectManager.eConnectType.GetMstStartStations:
                                    var receiveMstStartStations =
                                        subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstStartStations;
                                    Debug.Log("開始駅マスター:" + receiveMstStartStations.result + "\n");
                                    cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitStartStations(receiveMstStartStations));
                                    break;
                                case cServerConnectManager.eConnectType.GetMstDestinationStations:
                                    var receiveMstDestinationStations =
                                        subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstDestinationStations;
                                    Debug.Log("目的駅マスター:" + receiveMstDestinationStations.result + "\n");
                                    cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitDestinationStations(receiveMstDestinationStations));
                                    break;
                                // The commons master is loaded only if the cast succeeds, unlike
                                // the station handlers above, which use the result without a
                                // check.
                                case cServerConnectManager.eConnectType.GetMstCommons:
                                    var getMstCommons =
                                        subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstCommons;
                                    if (getMstCommons != null)
                                    {
                                        Debug.Log("コモンマスター:" + getMstCommons.result + "\n");
                                        cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitCommons(getMstCommons));
                                    }
                                    break;
                                case cServerConnectManager.eConnectType.GetMstStaminaExtensions:
                                    var getMstMoneteize =
                                        subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstStaminaExtensions;
                                    if (getMstMoneteize != null)
                                    {
                                        Debug.Log("マネタイズアイテムマスター:" + getMstMoneteize.result + "\n");
                                        cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitStaminaExtensionsData(getMstMoneteize));
                                    }
                                    break;
                                // This is the reply to Connect_StaminaRecoveryRun, sent from the
                                // recovery popups in CheckMatchmakingCost after
                                // VisibleConnectWithTouchNG. InvisibleConnect runs first, so the
                                // connecting state is cleared whether or not the reply is usable.
                                case cServerConnectManager.eConnectType.StaminaRecoveryRun:

                                    Debug.Log("[Info] 通信 StaminaRecoveryRun");

                                    InvisibleConnect();

                                    cServerConnectManager.cReceiveStaminaRecoveryRun recoveryResponse
                                        = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveStaminaRecoveryRun;
                                    // An empty or uncastable reply logs the error code when there
                                    // is one. It then shows a popup whose OK sends "ERROR", and
                                    // break skips the user data update.
                                    if (recoveryResponse == null || recoveryResponse.user_data == null)
                                    {
                                        Debug.LogWarning("[Info] 通信 StaminaRecoveryRun 戻り値の変換に失敗しました。 通信データを確認して下さい。");
                                        if (recoveryResponse != null)
                                        {
                                            Debug.LogWarning("[Info] 通信 StaminaRecoveryRun エラーコード:" + recoveryResponse.code);
                                        }

                                        // 仕様に存在しないが、エラーの場合は何もしない訳には行かないのでエラーポップアップを起動し直す
                                        this.CreatePopup_SingleButton("確認", "予期せぬエラーが発生しました!\nしばらくしてから再度お試しください!", "OK", delegate()
                                        {
                                            this.TransitionFSM("ERROR");
                                        });
                                        break;
                                    }
                                    // The server's user data replaces the local copy before the
                                    // stamina display is reset, so the display reads the new
                                    // values.
                                    cSystem.PrefMgr.UserData.InitUserData(recoveryResponse.user_data);

                                    cStaminaUpdate staminaUpdate = GameObject.Find("UpdownUI/UpdownUI/TopUI/Stamina").GetComponent<cStaminaUpdate>();
                                    // スタミナを完全回復させる
                                    staminaUpdate.Reset();

                                    m_StaminaUpdate.recoverMax();

                                    // 右上のUI情報を更新する
                                    if (m_UpdownUISettings != null)
                                    {
                                        m_UpdownUISettings.SetTopUI();
                                    }

                                    // The boost item id is saved before itemReset. If
                                    // EventItemReset changes VELDANIA.BoostItemId, the popup says
                                    // the booster was released because IC ran short. When m_Event
                                    // is null, itemReset does nothing, the ids stay equal and the
                                    // plain message appears. Both popups send "SWITCH_1" on OK.
                                    int boostItemId = VELDANIA.BoostItemId;
                                    this.itemReset();
                                    if (VELDANIA.BoostItemId != boostItemId)
                                    {
                                        this.CreatePopup_SingleButton("確認", "スタミナが回復しました！\nICが足りないため\nブースターαが解除されました。", "OK", delegate()
                                        {
                                            this.TransitionFSM("SWITCH_1");
                                        });
                                    }
                                    else
                                    {
                                        this.CreatePopup_SingleButton("確認", "スタミナが回復しました！", "OK", delegate()
                                        {
                                            this.TransitionFSM("SWITCH_1");
                                        });
                                    }

                                    break;
                                // The score and rank are written only when event_session_id is
                                // above 0, and "位" is appended to the rank; rank 12, for example,
                                // shows as "12位".
                                case cServerConnectManager.eConnectType.GetEventInfo:
                                    cServerConnectManager.cReceiveGetEventInfo Event =
                                        subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetEventInfo;
                                    if(Event.event_session_id > 0)
                                    {
                                        VELDANIA.EventInfo = Event;
                                        m_obVSEvent.GetComponentInChild<UnityEngine.UI.Text>("Score/ScoreNum").Text(Event.point);
                                        m_obVSEvent.GetComponentInChild<UnityEngine.UI.Text>("Ranking/RankingNum").text = Event.rank + "位";
                                    }

                                    // Event type 6 asks for a present distribution first, and that
                                    // reply's handler sends "TRANSITION". Any other type sends it
                                    // here. Either way, "TRANSITION" is sent once per reply chain.
                                    if (Event.event_type == 6)
                                    {
                                        cSystem.ServerMgr.Connect_PresentDistribution(this, cSystem.PrefMgr.UserData.Basic.UserId, Event.event_session_id);
                                    }
                                    else
                                    {
                                        TransitionFSM("TRANSITION");
                                    }
                                    break;
                                // The popup appears only when present_data has entries, and its OK
                                // does nothing. "TRANSITION" is sent right away without waiting
                                // for the popup to close.
                                case cServerConnectManager.eConnectType.PresentDistribution:
                                    var present = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceivePresentDistribution;
                                    if (present.present_data.Count() > 0)
                                    {
                                        this.CreatePopup_SingleButton("プレゼント配布", "未開封の" + cSystem.DatabaseMgr.GetMstCommons("EVENT_COLLECT_ITEM_NAME").value + "を開封しました。", "OK", delegate()
                                        {
                                        });
                                    }
                                    TransitionFSM("TRANSITION");
                                    break;
                            }
                            break;
                        // Connection errors, timeouts, server errors and master updates cause no
                        // action here; only base.Notify sees them.
                        case cnxDefine.eSendType.ConnectError :
                            break;
                        case cnxDefine.eSendType.ConnectTimeOut :
                            break;
                        case cnxDefine.eSendType.ServerError :
                            break;
                        case cnxDefine.eSendType.MasterUpdate :
                            break;
                    }
                }
            }

            if (subject is cAssetBundleManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:
                            var prefab = subject.SubjectData[i].Argument[0];

                            if (prefab != null)
                            {
                                var pfb = prefab as GameObject;
                                if (pfb != null)
                                {
                                }
                            }
                            break;
                        case cnxDefine.eSendType.ConnectFinished:
                            break;
                        case cnxDefine.eSendType.ConnectError:
                            break;
                        case cnxDefine.eSendType.ConnectTimeOut:
                            break;
                        case cnxDefine.eSendType.ServerError:
                            break;
                        case cnxDefine.eSendType.MasterUpdate:
                            break;
                    }
                }
            }
        }
        return base.Notify(subject);
    }
    #endregion

    #region 共通処理


    /// <summary>
    /// 接続ボタン押下
    /// </summary>
    public void OnBtnConnectPhoton()
    {
        // Uses the same connection string as Awake but without the PeerCreated check, so it tries
        // to connect whatever the current state is.
        cSystem.MultiPlayMgr.Connect(CVal.PhotonKeyword + VELDANIA.MstMission.challenge_mission_level_id);
    }

    #region マッチング

    /// <summary>
    /// Reopens the current room to new players, undoing the close done by the method below. Outside
    /// a room it does nothing.
    /// </summary>
    public void inMatchingOnFirst()
    {
        if(PhotonNetwork.room != null)
        {
            PhotonNetwork.room.IsOpen = true;
        }
    }

    /// <summary>
    /// The player count recorded when the room is closed, here or in OnMatchmakingStartGame.
    /// SendGameStart compares it with the current count; for example, a room closed with 3 players
    /// that drops to 2 fails with "CONNECTION_ERROR" instead of starting.
    /// </summary>
    int _fixPlayerNum = 0;
    /// <summary>
    /// Closes the room so nobody else can join, then records how many players it held at that
    /// moment.
    /// </summary>
    public void inMatchingOnButton対戦()
    {
        if(PhotonNetwork.room != null)
        {
            PhotonNetwork.room.IsOpen = false;
        }
        _fixPlayerNum = PhotonNetwork.playerList.Length;
    }

    /// <summary>
    /// With an event, sends "SWITCH_1"; otherwise "TRANSITION". The back handler below uses the
    /// same test but sends "SWITCH_2" instead.
    /// </summary>
    public void OnCheckEvent()
    {
        if(VELDANIA.MstEvent != null)
        {
            TransitionFSM("SWITCH_1");
        }else
        {
            TransitionFSM("TRANSITION");
        }
    }

    public void OnTournamentActive(bool active)
    {
        if(m_Event != null)
        {
            m_Event.EventCanvasActive(active);
        }
    }

    /// <summary>
    /// Also used by the stamina recovery handler, which compares VELDANIA.BoostItemId before and
    /// after this call to spot a released booster.
    /// </summary>
    public void itemReset()
    {
        if(m_Event != null)
        {
            m_Event.EventItemReset();
        }
    }

    public void OnBackBtnCheckEvent()
    {
        if(VELDANIA.MstEvent != null)
        {
            TransitionFSM("SWITCH_1");
        }else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    /// <summary>
    /// Passes the current room parameters, as filled in by the match handlers and the room search,
    /// to the confirmation cell.
    /// </summary>
    public void SetRoomConfirm()
    {
        m_RoomConfirmPopup.SetRoomConfirm(m_MultiParty.m_pRoomParam_Now);
    }

    /// <summary>
    /// MatchmakingPressed calls this right after sending "SWITCH_1". It checks the coins for one
    /// event level, then the stamina. If both are enough it sends "SWITCH_1". Otherwise it opens a
    /// popup whose buttons send "BACK", "SWITCH_2" (coin exchange) or "SWITCH_3" (IC charge), or
    /// request a stamina recovery from the server.
    /// </summary>
    public void CheckMatchmakingCost()
    {
        bool coin_enough = true;
        // Coins are checked only for an event whose level id is 19999, comparing host_coin with
        // the user's Coin. In every other case the coins count as enough.
        if(VELDANIA.MstEvent != null && VELDANIA.MstEvent.challenge_mission_level_id == 19999)
        {
            coin_enough = cSystem.PrefMgr.UserData.Basic.Coin >= VELDANIA.MstEvent.host_coin;
        }

        if(coin_enough)
        {
            // The cost comes from the mission numbered m_nCompetition + 1: solo 0 reads 1, free 1
            // reads 2, rank 2 and 3 read 3 and 4, and key 4 reads 5. If the mission is missing,
            // the cost stays 0 and the stamina check passes.
            int costStamina = 0;
            cServerConnectManager.cChallengeMissionData missionData = cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, m_MultiParty.m_pRoomParam_Now.m_nCompetition+1);
            if(missionData != null)
            {
                costStamina = missionData.mission_stamina;
            }

            // An event replaces the regular cost with the event mission's stamina, whatever the
            // chosen match type.
            if(VELDANIA.MstEvent != null)
            {
                cServerConnectManager.cChallengeMissionData data = cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstEvent.challenge_mission_level_id, (int)VELDANIA.MstEvent.challenge_mission_id);
                costStamina = data.mission_stamina;
            }
            
            // スタミナがなければ何も出来ない
            if(costStamina > cSystem.PrefMgr.UserData.Basic.Stamina)
            {
                // When the cost is higher than the user's maximum stamina, no recovery can help.
                // The popup has no caption (null hides it) and only returns with "BACK".
                if(costStamina > cSystem.PrefMgr.UserData.Basic.StaminaMax)
                {
                    this.CreatePopup_SingleButton(null, "スタミナが足りません！\nスタミナの最大値は\nランクを上げる事で\n増やす事が出来ます。", "OK", delegate()
                    {
                        TransitionFSM("BACK");
                    });
                }
                else
                {

                    // 回復アイテムを持っている
                    int itemCount = 0;
                    // Stamina extension entry 2 gives the id of the recovery item. The first
                    // matching entry in UserItem supplies the count. itemCount stays 0 if the
                    // entry is missing or the user owns none.
                    var data = cSystem.DatabaseMgr.GetStaminaExtensionsData(2);
                    if(data != null)
                    {
                        for(int c = 0;c < cSystem.PrefMgr.UserData.UserItem.Num;++c)
                        {
                            if(cSystem.PrefMgr.UserData.UserItem.Data[c].item_id != data.item_id) {
                                continue;
                            }
                            itemCount = cSystem.PrefMgr.UserData.UserItem.Data[c].item_num;
                            break;
                        }
                    }

                    int recoverCost = 0;
                    // Stamina extension entry 1 supplies the IC price. If the entry is missing the
                    // price stays 0, and then any IC balance of 0 or more passes the check below.
                    var data2 = cSystem.DatabaseMgr.GetStaminaExtensionsData(1);
                    if(data2 != null)
                    {
                        recoverCost = data2.cost;
                    }

                    // The order of offers is item first, then IC, then a prompt to charge IC.
                    // Confirming sends the recovery request with type 2 for the item or 1 for IC,
                    // the same numbers as the extension entries read above. The reply is handled
                    // in Notify under StaminaRecoveryRun.
                    if(itemCount > 0)
                    {
                        this.CreatePopup_TwinButton("スタミナ回復", "スタミナが足りません！\n回復薬を1個使用して\nスタミナを回復しますか？", "キャンセル", "OK", delegate()
                        {
                            TransitionFSM("BACK");
                        }, delegate()
                        {
                            this.VisibleConnectWithTouchNG();

                            // The logged counts are worked out locally before the server replies;
                            // for example, owning 3 items logs "3->2".
                            cSystem.SetBehaviorLog(724203, "ショップ回復：アイテム_item[" + itemCount + "->" + (itemCount - 1) + "]");
                            cSystem.ServerMgr.Connect_StaminaRecoveryRun(this, cSystem.PrefMgr.UserData.Basic.UserId, 2);
                        });
                    }
                    else
                    {
                        if(cSystem.PrefMgr.UserData.Basic.Icoca >= recoverCost)
                        {
                            this.CreatePopup_TwinButton("スタミナ回復", "スタミナが足りません！\nICを1枚消費して\nスタミナを回復しますか？", "キャンセル", "OK", delegate()
                            {
                                TransitionFSM("BACK");
                            }, delegate()
                            {
                                this.VisibleConnectWithTouchNG();

                                cSystem.SetBehaviorLog(724202, "ショップ回復：IC_ic[" + cSystem.PrefMgr.UserData.Basic.Icoca + "->" + (cSystem.PrefMgr.UserData.Basic.Icoca - 1) + "]", true);

                                cSystem.ServerMgr.Connect_StaminaRecoveryRun(this, cSystem.PrefMgr.UserData.Basic.UserId, 1);
                            });
                        }
                        else
                        {
                            // With no item and too little IC, OK sends "SWITCH_3" to the charge
                            // screen instead of asking for a recovery.
                            this.CreatePopup_TwinButton("スタミナ回復", "スタミナが足りません！\nICで回復できます。\nICをチャージしますか？", "キャンセル", "OK", delegate()
                            {
                                TransitionFSM("BACK");
                            }, delegate()
                            {
                                TransitionFSM("SWITCH_3");
                            });
                        }
                    }
                }
            }
            else
            {
                // Enough stamina: the state machine moves on with no popup.
                TransitionFSM("SWITCH_1");
            }
        }
        else
        {
            // The coin shortfall only applies to the one event level above. OK sends "SWITCH_2" to
            // the coin exchange and cancel sends "BACK".
            this.CreatePopup_TwinButton("コイン不足", "コインが足りません！\nICをコインに変換できます。\nコイン変換画面に移動しますか？", "キャンセル", "OK", delegate()
            {
                TransitionFSM("BACK");
            }, delegate()
            {
                TransitionFSM("SWITCH_2");
            });
        }
    }

    /// <summary>
    /// ロビーに入った時に呼ばれる処理
    /// </summary>
    public void OnJoinedLobby()
    {
        // Only logs. The room search runs in OnReceivedRoomListUpdate, started by the
        // m_IsSearchingForRoom flag.
        Debug.Log("ロビー接続成功");
    }

    /// <summary>
    /// ロビーを出た時に呼ばれる処理
    /// </summary>
    public void OnLeftLobby()
    {
        Debug.Log("ロビーを出た");
    }

    /// <summary>
    /// Room参加OK時
    /// </summary>
    public void OnJoinedRoom()
    {
        // Rebuilds m_pListPlayer from scratch on entering a room. In multi mode, each Photon
        // player becomes one entry using the "ID" custom property, which OnSelectRoomBtn sets
        // before joining. Each entry is given the local user's Rank and item ids, with AI set to
        // -1.
        Debug.Log("Room参加OK時");

        // 接続プレイヤー情報初期化
        cSystem.MultiPlayMgr.m_pListPlayer.Clear();

        // マルチプレイなら部屋に入ってきた全員を列挙
        if (cSystem.MultiPlayMgr.IsMultiMode)
        {
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                PhotonPlayer player = PhotonNetwork.playerList[i];
                cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(
                    player,
                    cSystem.PrefMgr.UserData.Basic.Rank,
                    -1,
                    (int)player.CustomProperties["ID"],
                    VELDANIA.EffectItemId,
                    VELDANIA.BoostItemId
                    ));
            }
            // The local Photon id is stored, and the Photon name is set to the user's name only
            // when the id is not -1 and the basic data exists.
            cSystem.MultiPlayMgr.MyPhotonID = PhotonNetwork.player.ID;

            if (PhotonNetwork.player.ID != -1 && cSystem.PrefMgr.UserData.Basic != null)
            {
                PhotonNetwork.playerName = cSystem.PrefMgr.UserData.Basic.Name;
            }
            // Clears all four avatar slots; m_MultiParty.pPlayer must have at least four entries.
            for (int i=0;i<4;++i)
            {
                // アバター情報も初期化する
                m_MultiParty.pPlayer[i].Avatar.SetAvatarID(-1);
            }
        }
        else
        {
            // 自分
            cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(
                null,
                cSystem.PrefMgr.UserData.Basic.Rank,
                -1,
                cSystem.PrefMgr.UserData.Basic.UserId,
                VELDANIA.EffectItemId,
                VELDANIA.BoostItemId
                ));

            // Without an event, seats 1 to 3 get COM players. The rank is Random.Range(1, 4), so 1
            // to 3, and it is also passed as the AI value, which marks the seat as replaceable in
            // OnPhotonPlayerConnected. The user id is -(r + (rank-1)*3 + 241) with r from 0 to 2.
            // For example, rank 2 gives -244 to -246, and negating it looks up the NPC's avatar.
            if (VELDANIA.MstEvent == null)
            {
                // COM
                for (int i = 1; i < 4; i++)
                {
                    int rank = UnityEngine.Random.Range(1, 4);
                    cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(null, 0, rank, -(UnityEngine.Random.Range(0, 3) + ((rank - 1) * 3) + 241), 0, 0));
                    m_MultiParty.m_pRoomParam_Now.m_Player[i - 1] = rank;

                    cServerConnectManager.cNpcUserData npcData = cSystem.DatabaseMgr.GetNPCInfo(-cSystem.MultiPlayMgr.m_pListPlayer[i].UserID);
                    cSystem.MultiPlayMgr.m_pListPlayer[i].Avatar = npcData.avatar_face_id;
                    m_MultiParty.pPlayer[i].Avatar.SetAvatarID(npcData.avatar_face_id);
                }
            }
        }

        // 入室時処理(フォトンの部屋に入った後でないといけない)
        m_MultiParty.JoinedRoom();
    }

    /// <summary>
    /// 入室失敗時
    /// </summary>
    public void OnPhotonJoinRoomFailed()
    {
        // A failed join sends "ERROR", unlike the connection failures below, which send
        // "CONNECTION_ERROR".
        Debug.Log("JoinRoom（）の呼び出しが失敗");
        TransitionFSM("ERROR");
    }

    /// <summary>
    /// 部屋を出た時に呼ばれる処理
    /// </summary>
    public void OnLeftRoom()
    {
        Debug.Log("部屋を出た");
    }


    /// <summary>
    /// フォトンサーバーから切断した後に呼び出される。
    /// </summary>
    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("フォトンサーバーから切断した後に呼び出されます。");
        // All five Photon failure callbacks send the same "CONNECTION_ERROR" event, so the state
        // machine handles every cause alike. The cause and error arguments are not inspected.
        TransitionFSM("CONNECTION_ERROR");
    }

    /// <summary>
    /// いずれかのPhoton通信が失敗した場合に、原因（DisconnectCause）付きで呼び出される。
    /// </summary>
    /// <param name="cause"></param>
    public void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("接続後にPhotonサーバーとの通信が失敗した場合に呼ばれます。");
        TransitionFSM("CONNECTION_ERROR");
    }

    /// <summary>
    /// Photonサーバーへの接続に失敗した場合に呼び出される
    /// </summary>
    /// <param name="cause"></param>
    public void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("Photonサーバーに繋げなかった場合に呼ばれます。");
        TransitionFSM("CONNECTION_ERROR");
    }

    /// <summary>
    /// 同時CCU数が最大数を超えた時に呼び出される。
    /// </summary>
    public void OnPhotonMaxCccuReached()
    {
        Debug.Log("同時接続の最大数に達した際に呼ばれます。");
        TransitionFSM("CONNECTION_ERROR");
    }

    /// <summary>
    /// カスタム認証に失敗した際に呼び出される。
    /// </summary>
    /// <param name="error"></param>
    public void OnCustomAuthenticationFailed(string error)
    {
        Debug.Log("カスタム認証が失敗した際に呼ばれます");
        TransitionFSM("CONNECTION_ERROR");
    }
    #endregion

    #region ロビー
    /// <summary>
    /// Set by OnMatchmakingInit right after joining the lobby. The next room list update clears it,
    /// so only the first list decides between joining and creating. Later updates do nothing.
    /// </summary>
    private bool m_IsSearchingForRoom;

    /// <summary>
    /// ロビーで部屋一覧が更新された時に呼ばれる処理
    /// </summary>
    public void OnReceivedRoomListUpdate()
    {
        if (m_IsSearchingForRoom)
        {
            RoomInfo foundRoom = null;
            // Key rooms are matched by their exact password. Every other match type uses
            // FilterRooms and SortRooms and takes the closest rank.
            if (m_KeyRoomFlag)
            {
                foundRoom = FindRoomKey(m_KeyRoomPass);
            }
            else
            {
                foundRoom = FindRoom();
            }

            if (foundRoom != null)
            {
                // listRoom is reduced to the one room found, which is why index 0 is passed to
                // OnSelectRoomBtn.
                listRoom.Clear();
                listRoom.Add(foundRoom);
                if (m_KeyRoomFlag)
                {
                    // A joiner in a key room is told to wait for the host. A key room's creator
                    // gets the START prompt with true, the only place besides the master-client
                    // handover where true is passed.
                    m_MultiParty.SetMatchBlockerText("ホストの開始を待っています", false);
                }

                OnSelectRoomBtn(0);
            }
            else
            {
                if (m_KeyRoomFlag)
                {
                    m_MultiParty.SetMatchBlockerText("「START」ボタン押下で対戦を開始します", true);
                }

                // No match: this client creates a room and becomes its leader in CreateRoom.
                CreateRoom();
            }

            m_IsSearchingForRoom = false;
        }
    }

    /// <summary>
    /// 他のプレイヤーが入室した時に呼ばれる処理
    /// </summary>
    /// <param name="player"></param>
    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // A newcomer first takes the lowest COM seat from index 1 on (index 0 is the local
        // player): the seat gets the Photon player and AI -1. That path returns at once, so it
        // skips the display refresh, the room item update and the leader's start check below.
        Debug.Log("他のプレイヤーが入室した際に呼ばれます");
        Debug.Log("player ID:" + player.ID + " Name:" + player.NickName);

        for (int i = 1; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; i++)
        {
            if (cSystem.MultiPlayMgr.m_pListPlayer[i].AI != -1)
            {
                cSystem.MultiPlayMgr.m_pListPlayer[i].Player = player;
                cSystem.MultiPlayMgr.m_pListPlayer[i].AI = -1;
                return;
            }
        }

        // The casts below assume the arriving player has already set ID, EffectItem and BoostItem.
        // Older clients set no BoostItem (see OnSelectRoomBtn), so a missing key is read as 0.
        cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(
            player,
            0,
            -1,
            (int)player.CustomProperties["ID"],
            (int)player.CustomProperties["EffectItem"],
            player.CustomProperties.ContainsKey("BoostItem") ? (int)player.CustomProperties["BoostItem"] : 0
            ));

        // Redraws the room, then pushes the updated item arrays to the room properties.
        // changeRoomEffectItem only does this on the client listed first.
        m_MultiParty.ShowMactingParam();

        changeRoomEffectItem();

        // Only the leader syncs the countdown and checks for a full room. The target is 4, or the
        // mission's npc_user_num when a known event session is set. For example, an npc_user_num
        // of 2 starts the game once the second entry is in the list.
        if (cSystem.MultiPlayMgr.IsMultiLeader)
        {
            m_MultiParty.SyncCountdownTimer();

            int standardPlayerNum = 4;
            if (VELDANIA.SessionID != 0)
            {
                cServerConnectManager.cEventSessions sessions = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.SessionID);
                if (sessions != null)
                {
                    standardPlayerNum = VELDANIA.MstMission.npc_user_num;
                }
            }

            if (cSystem.MultiPlayMgr.m_pListPlayer.Count == standardPlayerNum)
            {
                TransitionFSM("TRANSITION");
            }
        }
    }

    /// <summary>
    /// 他のプレイヤーが退室した時に呼ばれる処理
    /// </summary>
    /// <param name="player"></param>
    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Debug.Log("他のプレイヤーが退室した際に呼ばれます");
        Debug.Log("player ID:" + player.ID + " Name:" + player.NickName);

        // 退室したプレイヤーを抹消
        foreach (cMultiPlayManager.cMultiPlayer userData in cSystem.MultiPlayMgr.m_pListPlayer)
        {
            if (userData.Player == player)
            {
                // break is needed: removing from m_pListPlayer while the foreach keeps going would
                // make the enumerator throw on its next step.
                cSystem.MultiPlayMgr.m_pListPlayer.Remove(userData);
                break;
            }
        }

        // If this client is now the master client, for example after the host left, it takes over
        // as leader, and a key room shows its START prompt.
        if (PhotonNetwork.isMasterClient)
        {
            // サーバーが切断された際に誰かが部屋に残っていたら部屋の管理をゆずる
            cSystem.MultiPlayMgr.IsMultiLeader = true;
            if (m_KeyRoomFlag)
            {
                m_MultiParty.SetMatchBlockerText("「START」ボタン押下で対戦を開始します", true);
            }
        }

        // 自分の情報を更新
        m_MultiParty.ShowMactingParam();

        changeRoomEffectItem();

        // カウントダウンが始まってからの場合はやり直し
        if (_PlayMakerFSM.Fsm.ActiveStateName.Equals("MatchingCountdown"))
        {
            TransitionFSM("SWITCH_1");
        }
    }

    /// <summary>アイテムマッチング</summary>
    public void changeRoomEffectItem()
    {
        // Runs only inside a room and only on the client whose own Photon player is first in
        // m_pListPlayer, so one client writes the room properties.
        Room room = PhotonNetwork.room;
        if (room == null)
        {
            return;
        }
        if (0 >= cSystem.MultiPlayMgr.m_pListPlayer.Count || cSystem.MultiPlayMgr.m_pListPlayer[0].Player != PhotonNetwork.player)
        {
            return;
        }

        // Each array has four slots, indexed by list position. Seats without a Photon player, such
        // as COM seats, keep 0. EffectItem is read directly from each player's properties, while
        // BoostItem defaults to 0 when the key is missing.
        ExitGames.Client.Photon.Hashtable roomProps = room.CustomProperties;
        var array = new int[4];
        for (int i = 0; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; ++i)
        {
            if (cSystem.MultiPlayMgr.m_pListPlayer[i].Player == null)
            {
                continue;
            }
            array[i] = (int)cSystem.MultiPlayMgr.m_pListPlayer[i].Player.CustomProperties["EffectItem"];
        }
        roomProps["EffectItem"] = array;

        array = new int[4];
        for (int i = 0; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; ++i)
        {
            if (cSystem.MultiPlayMgr.m_pListPlayer[i].Player == null)
            {
                continue;
            }
            var boostProps = cSystem.MultiPlayMgr.m_pListPlayer[i].Player.CustomProperties;
            array[i] = boostProps.ContainsKey("BoostItem") ? (int)boostProps["BoostItem"] : 0;
        }
        roomProps["BoostItem"] = array;

        // BoostEffect is true when any seat has a boost above 0; for example, boosts [0, 0, 5, 0]
        // set it to true. All three keys are sent together in one SetCustomProperties call.
        roomProps["BoostEffect"] = false;
        if (array[0] > 0 || array[1] > 0 || array[2] > 0 || array[3] > 0)
        {
            roomProps["BoostEffect"] = true;
        }

        room.SetCustomProperties(roomProps);
    }

    /// <summary>
    /// カスタムプレイヤープロパティが変更された時に呼ばれます
    /// </summary>
    /// <param name="playerAndUpdatedProps"></param>
    public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        // Any player's property change just redraws the room through ShowMactingParam; the parsed
        // arguments are not used further.
        Debug.Log("カスタムプレイヤープロパティが変更された際に呼び出されます。");
        var target = playerAndUpdatedProps[0] as PhotonPlayer;
        var roomProps = playerAndUpdatedProps[1] as System.Collections.Hashtable;

        // 自部屋情報を描画
        m_MultiParty.ShowMactingParam();
    }
    #endregion

    /// <summary>
    /// マルチプレイのタイトルを押した時の処理
    /// </summary>
    public void CheckMatchType()
    {
        // フォトンサーバーに接続済み
        if (cSystem.MultiPlayMgr.IsMultiMode)
        {
            // 部屋作成インスタンスかどうか？
            if (cSystem.MultiPlayMgr.IsMultiLeader)
            {
                // A leader goes to "SWITCH_4" in an event and to "SWITCH_1" otherwise.
                if (VELDANIA.MstEvent != null)
                {
                    TransitionFSM("SWITCH_4");
                }else
                {
                    // 入室処理へ(新規ルーム作成)
                    TransitionFSM("SWITCH_1");
                }

            }
            else
            {
                // 入室処理へ
                TransitionFSM("SWITCH_2");
            }
        }
        else
        {
            // 対COMマルチへ
            TransitionFSM("SWITCH_3");
        }
    }

    /// <summary>
    /// マッチングボタンを押したときの動作
    /// </summary>
    public void JoinLobby()
    {
        Debug.Log("ロビーに入る");
		PhotonNetwork.JoinLobby ();	//ロビー接続動作完了時、 OnReceivedRoomListUpdate() が呼ばれる
    }

    /// <summary>
    /// ロビーを離脱しタイトル画面へ
    /// </summary>
    public void LeaveLobby()
    {
        Debug.Log("ロビーから出る");
        PhotonNetwork.LeaveLobby();
    }

    /// <summary>
    /// 部屋選択した時
    /// </summary>
    /// <param name="n"></param>
    public void OnSelectRoomBtn(int n)
    {
        // n indexes listRoom. The room search always passes 0 after leaving exactly one room in
        // the list.
        Debug.Log("入室する部屋を選択した。:" + n);
        m_nInRoomNo = n;
        m_MultiParty.setSelectRoomParam(listRoom[n]);

        // Builds one string per saved deck: each slot holds a user card id, which is looked up in
        // UserCard.Data to get its train_card_id, joined by "_". An empty slot or an id not found
        // writes 0, so a deck whose second card isn't owned reads like "305_0_12".
        string[] deckCard = new string[cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length];
        string cardHolding = string.Empty;
        for (int i = 0; i < cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length; ++i)
        {
            deckCard[i] = string.Empty;
            for (int j = 0; j < cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids.Length; ++j)
            {
                if (j > 0)
                {
                    deckCard[i] += "_";
                }

                int train_card_id = 0;
                if (cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j] != 0)
                {
                    int index = System.Array.FindIndex(cSystem.PrefMgr.UserData.UserCard.Data, cur =>
                        cur.user_train_card_id == cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j]);
                    if (index >= 0)
                    {
                        var userTrainCardData = cSystem.PrefMgr.UserData.UserCard.Data[index];
                        if (userTrainCardData != null)
                       {
                            train_card_id = userTrainCardData.train_card_id;
                        }
                    }
                }
                deckCard[i] += train_card_id.ToString();
            }
        }

        // cardHolding lists the train_card_id of every owned card in order, duplicates included,
        // joined by "_"; for example, "3_3_8". With no cards it stays empty.
        for(int i = 0; i < cSystem.PrefMgr.UserData.UserCard.Data.Length; ++i)
        {
            if(i > 0)
            {
                cardHolding += "_";
            }
            cardHolding += cSystem.PrefMgr.UserData.UserCard.Data[i].train_card_id.ToString();
        }

        // If the server version is at least "1.1.8", the full property set is sent, including
        // BaseRank, three deck strings, the card list and BoostItem. Otherwise only the basic keys
        // are sent. The full set reads deckCard[0] to [2], so at least three saved decks are
        // expected.
        if(cVersionCheck.CheckVersionTarget("1.1.8", cSystem.m_serverVersion) >= 0)
        {
            var playerProps = new ExitGames.Client.Photon.Hashtable() {
                { "Avatar", cSystem.PrefMgr.UserData.Basic.AvatarFace },
                { "Rank", m_MultiParty.platinumRank },
                { "BaseRank", cSystem.PrefMgr.UserData.Basic.Rank },
                { "Victory", 0 },
                { "Battle", 0 },
                { "ID", cSystem.PrefMgr.UserData.Basic.UserId },
                { "Ready", false },
                { "Start", false },
                { "EffectItem", VELDANIA.EffectItemId },
                { "Deck1", deckCard[0] },
                { "Deck2", deckCard[1] },
                { "Deck3", deckCard[2] },
                { "CardHolding", cardHolding },
            { "BoostItem", VELDANIA.BoostItemId }
            };
            // The properties are set before JoinRoom so that others reading "ID", "EffectItem" and
            // "BoostItem" in OnPhotonPlayerConnected find them when this player appears.
            PhotonNetwork.SetPlayerCustomProperties(playerProps);
        }else
        {
            var playerProps = new ExitGames.Client.Photon.Hashtable() {
                { "Avatar", cSystem.PrefMgr.UserData.Basic.AvatarFace },
                { "Rank", m_MultiParty.platinumRank },
                { "Victory", 0 },
                { "Battle", 0 },
                { "ID", cSystem.PrefMgr.UserData.Basic.UserId },
                { "Ready", false },
                { "Start", false },
                { "EffectItem", VELDANIA.EffectItemId }
            };
            PhotonNetwork.SetPlayerCustomProperties(playerProps);
        }
        // Joins by room name. Success arrives in OnJoinedRoom and failure in
        // OnPhotonJoinRoomFailed.
        PhotonNetwork.JoinRoom(listRoom[n].Name);
    }

    /// <summary>
    /// ゲーム開始へ
    /// </summary>
    public void OnChangeScene()
    {
        m_MultiParty.StartGame();
    }

    /// <summary>
    /// 開始指標送信
    /// </summary>
    public void SendGameStart()
    {
        // In multi mode, if the player count differs from the one recorded when the room closed,
        // the game does not start and "CONNECTION_ERROR" is sent. Otherwise this client moves on
        // with "TRANSITION" and then sends two RPCs. Solo play just moves on.
        if (cSystem.MultiPlayMgr.IsMultiMode)
        {
            int needPlayer = 0;
            if(VELDANIA.MstEvent != null)
            {
                needPlayer = VELDANIA.MstEvent.needed_player;
            }

            if(_fixPlayerNum != PhotonNetwork.playerList.Length)
            {
                m_MultiParty.CheckPlayerNum();

                _PlayMakerFSM.SendEvent("CONNECTION_ERROR");
            }
            else
            {   
                _PlayMakerFSM.SendEvent("TRANSITION");
                // The seed is Time.time cut to an int, for example 73.6 seconds becomes 73. It
                // goes to all clients, including this one, so everyone shares the seed. The start
                // RPC that follows goes only to the others.
                m_PhotonView.RPC("SetRandSeed", PhotonTargets.All, (int)Time.time);
                m_PhotonView.RPC("RPC_StartMutliPlayGame", PhotonTargets.Others);
            }
        }
        else
        {
            _PlayMakerFSM.SendEvent("TRANSITION");
        }
    }


    /// <summary>
    /// フェードアウト
    /// </summary>
    public void FadeOutScreen()
    {
        // Turns the child fade white before fading out.
        cFade fade = GameObjectExt.GetComponentInChild<cFade>(gameObject, "Fade/Image");
        fade.FadeColor = Color.white;
        fade.FadeOut();
    }

    /// <summary>
    /// ヘルプボタンが押された時の動作
    /// </summary>
    /// <param name="serifid"></param>
    public void OnClickHelp(int serifid)
    {
        // Ids 601, 602 and 603 each choose a help text; any other id keeps the previous text.
        switch (serifid)
        {
            case 601:
                m_HelpText.text = "フリーマッチ\n自由対戦です。マッチングの制限はありませんが、対戦における勝利数や記録はプラチナランキングのスコアにはカウントがされません。自分の旅の記録としてはカウントされます。" 
                    + "\n\nプラチナランクマッチ\nプラチナランキングの段位ランクアップのためのランクマッチです。初級、中級、上級などそれぞれのプラチナランクのステージで参加できるランクマッチが異なります。ランクマッチでの順位に応じたポイントがプラチナランキングのステージアップには重要です。プラチナランクマッチにどんどん参加して、プラチナランクポイントを獲得しましょう！" 
                    +"\n\nランクステージと順位別プラチナランクスコア：\n\n初級\n　1位：30\n　2位：15\n　3位：5\n　4位：0\n\n中級\n　1位：100\n　2位：50\n　3位：20\n　4位：5\n\n上級\n　1位：300\n　2位：100\n　3位：50\n　4位：20\n\n超級\n　1位：1000\n　2位：500\n　3位：250\n　4位：50";
                break;
            case 602:
                m_HelpText.text = "ターン数について\nスゴロク終了までのターン数を決めます。\nターンが終了するとゲーム終了です。\nゲーム終了時のスコアや状況で順位が決まります。";
                break;
            case 603:
                m_HelpText.text = "電車カード使用制限\n電車カードの使用を制限する設定です。"
                    + "\n快速カードを使用できない：快速カードの使用・デッキ使用ができなくなります。"
                    + "\n特急カードを使用できない：特急カードの使用・デッキ使用ができなくなります。"
                    + "\n新幹線カードを使用できない：新幹線カードの使用・デッキ使用ができなくなります。"
                    + "\n\nチェックイン駅の駅イベント\nチェックイン駅の良駅イベントの発生を無効にします。"
                    + "\n\nマッチング制限"
                    + "\n下位ランクのマッチングを拒否：下位のランクステージにいるプレイヤーの対戦ルーム検索一覧に出なくなります。"
                    + "\n上位ランクのマッチングを拒否：上位のランクステージにいるプレイヤーの対戦ルーム検索一覧に出なくなります。"
                    + "\n両方チェックがついている場合、同一ランクからしか検索対象になりません。";
                break;
        }
        // Scrolls the content back to the top (y = 0) before showing the popup, so a long earlier
        // text doesn't leave the new one scrolled down.
        m_HelpPopup.transform.Find("Frame/Scroll View/Viewport/Content").SetLocalPositionY(0);
        m_HelpPopup.SetActive(true);
    }

    /// <summary>
    /// ロビーに入っているかどうかのデバッグ
    /// </summary>
    void DebugIsLobby()
    {
        if (PhotonNetwork.insideLobby)
        {
            Debug.Log("ロビーに入っている");
        }
        else
        {
            Debug.Log("ロビーに入ってない");
        }
    }

    /// <summary>
    /// 部屋情報のデバッグ
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="one"></param>
    void DebugRoomInfo(int idx, RoomInfo one)
    {
        // Called for each candidate by FindRoom and FindRoomKey. EffectItem is expected to be an
        // int array of at least four entries, as changeRoomEffectItem writes it.
        int[] item = (int[])one.CustomProperties["EffectItem"];
        Debug.Log("[DebugRoomInfo] " + idx + " : " + one.Name
            + "\n最大数:" + one.MaxPlayers
            + "\n参加人数:" + one.PlayerCount
            + "\n入室可否:" + one.IsOpen
            + "\n表示:" + one.IsVisible
            + "\nルール:" + one.CustomProperties["Rule"].ToString()
            + "\n対戦形式:" + one.CustomProperties["Competition"].ToString()
            + "\nオーナー:" + one.CustomProperties["Owner"].ToString()
            + "\nターン:" + one.CustomProperties["TurnNum"].ToString()
            + "\nLimited:" + one.CustomProperties["Limited"].ToString()
            + "\nPlayerShuffle:" + one.CustomProperties["PlayerShuffle"].ToString()
            + "\nBeginner:" + one.CustomProperties["Beginner"].ToString()
            + "\nID:" + one.CustomProperties["ID"].ToString()
            + "\nRank:" + one.CustomProperties["Rank"].ToString()
            + "\nBaseRank:" + one.CustomProperties["BaseRank"].ToString()
            + "\nAdHoc:" + one.CustomProperties["Adhock"].ToString()
            + "\nEffectItem:" + item[0] + "," + item[1] + "," + item[2] + "," + item[3]
            );
    }
    #endregion

	#region	ボタンイベント
	/// <summary>
	/// ICショップへ
	/// </summary>
	public void OnNextScene_IC_Shop() {
		// フェードイベント用
		cFade m_BlackFade = null;
		// With a fade present, disconnecting and loading "IC_Shop" wait until the fade-out ends.
		// Without one, both happen at once.
		Transform blackTrans = transform.Find("Fade/Image");
		if(blackTrans != null) {
			m_BlackFade = blackTrans.GetComponent<cFade>();
		}
		
		if (m_BlackFade != null) {
			// Earlier completion handlers are removed first, so a repeated press does not stack
			// several disconnects and scene loads on one fade.
			m_BlackFade.ClearFadeOutCompleteEvent();
			m_BlackFade.AttachFadeOutCompleteEvent(delegate() {
				// Photonサーバーに接続中ならそれを切る
				if(PhotonNetwork.connectionState != ConnectionState.Disconnected) {
					PhotonNetwork.Disconnect();
				}
				cSystem.SceneCtrl.LoadLevel("IC_Shop");
			});

			m_BlackFade.FadeOut();
		}else
		{
			// Photonサーバーに接続中ならそれを切る
			if(PhotonNetwork.connectionState != ConnectionState.Disconnected) {
				PhotonNetwork.Disconnect();
			}
			cSystem.SceneCtrl.LoadLevel("IC_Shop");
		}
	}
	#endregion

    #region チュートリアル
    public void TutorialCheck()
    {
        // イベントマッチングの場合はチュートリアル無し
        if(VELDANIA.MstEvent != null)
        {
            return;
        }

        // The lobby tutorial starts only when its saved state is unfinished.
        if (cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Lobby) == false)
        {
            m_TutorialController.SafeSetActivate(true);
            m_TutorialController.TransitionNext("LOBBY");
            //　スキップボタンを常に押せるようにしてる為、スキップボタン押された時の防御の為フラグ掲げる
            m_TutorialFlg = true;
        }
        else if(m_TutorialFlg == true)
        {   
            //メニュー上のマルチボタンから来た時に元々あったボタンアニメーションを表示
            m_TutorialController.TransitionNext("TRANSITION");
        }
    }
    #endregion

    #region ポップアップ制御

    /// <summary>
    /// If CreateGeneralPurposePopup gives no popup, nothing is configured and that value is
    /// returned unchanged. A null or empty caption hides the caption bar. The action and the OK
    /// sound are attached as separate right-button events, and every earlier event is cleared first
    /// so reused popups don't fire old actions.
    /// </summary>
    public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityEngine.Events.UnityAction action)
    {
        cPopup popup = CreateGeneralPurposePopup();
        if (popup)
        {
            bool visibleCaption = !String.IsNullOrEmpty(caption);

            popup.IsManualHeightChange = false;    // キャプションのサイズ変化機能をOFFにする
            popup.PopType = cPopup.ePopType.ScaleTV;
            popup.ActivateCaption(visibleCaption);

            if (visibleCaption)
            {
                popup.SetCaptionMessage(caption);
            }
            popup.ActivateBody(true);
            popup.SetBodyMessage(body);

            // サイズ変更可能
            popup.SetBodyFontSize(28);

            popup.SetVisibleLeftButton(false);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);

            // 設定されているボタンをクリア
            popup.ClearLeftButtonEvent();
            popup.ClearRightButtonEvent();
            popup.ClearCloseButtonEvent();

            // ボタンを設定
            popup.SetRightButtonMessage(button);
            popup.SetRightButtonEvent(action);

            popup.SetRightButtonClickEvent(() => OnPlaySE());

            popup.Open();
        }
        return popup;

    }

    /// <summary>
    /// Works like the single-button version, but both buttons are visible: the left button plays
    /// the cancel sound and the right button plays the OK sound, alongside each one's own action.
    /// </summary>
    public cPopup CreatePopup_TwinButton(string caption, string body, string left_button, string right_button, UnityEngine.Events.UnityAction left_action, UnityEngine.Events.UnityAction right_action)
    {
        cPopup popup = CreateGeneralPurposePopup();
        if (popup)
        {
            bool visibleCaption = !String.IsNullOrEmpty(caption);

            popup.IsManualHeightChange = false;    // キャプションのサイズ変化機能をOFFにする
            popup.PopType = cPopup.ePopType.ScaleTV;
            popup.ActivateCaption(visibleCaption);
            if (visibleCaption)
            {
                popup.SetCaptionMessage(caption);
            }
            popup.ActivateBody(true);
            popup.SetBodyMessage(body);

            // サイズ変更可能
            popup.SetBodyFontSize(28);

            popup.SetVisibleLeftButton(true);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);

            // 設定されているボタンをクリア
            popup.ClearLeftButtonEvent();
            popup.ClearRightButtonEvent();
            popup.ClearCloseButtonEvent();

            popup.SetLeftButtonMessage(left_button);
            popup.SetRightButtonMessage(right_button);
            popup.SetLeftButtonEvent(left_action);
            popup.SetRightButtonEvent(right_action);

            popup.SetLeftButtonClickEvent(() => OnPlaySECancel());
            popup.SetRightButtonClickEvent(() => OnPlaySE());

            popup.Open();
        }
        return popup;
    }

    #endregion

    #region 再生

    public void OnPlaySE()
    {
        if (_pfbSeOk == null)
        {
            return;
        }

        // Each call makes a new copy of the loaded prefab and hands its AudioSource to AudioMgr.
        var go = GameObject.Instantiate(_pfbSeOk) as GameObject;
        AudioSource audioSource = go.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(audioSource, 0f);
    }

    public void OnPlaySECancel()
    {
        if (_pfbSeCancel == null)
        {
            return;
        }

        var go = GameObject.Instantiate(_pfbSeCancel) as GameObject;
        AudioSource audioSource = go.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(audioSource, 0f);
    }

    #endregion

    #region Webview
    /// <summary>
    /// Builds m_Url from the server domain, a fixed path and a query with the user id and event
    /// session id; for example, user 123 and event 7 give "?userid=123&amp;eventid=7". Type 0
    /// selects the notice path, type 1 the ranking path, and any other type leaves m_Url empty.
    /// VELDANIA.MstEvent must be set.
    /// </summary>
    public void OnSetWebviewURL(int type)
    {
        m_Url = string.Empty;
        switch (type)
        {
            case 0:
                m_Url = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
                m_Url += CVal.WV_EVENT_NOTICE_URL;
                m_Url += string.Format("?userid={0}&eventid={1}", cSystem.PrefMgr.UserData.Basic.UserId, VELDANIA.MstEvent.event_session_id);
                break;
            case 1:
                m_Url = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
                m_Url += CVal.WV_EV_RANKING;
                m_Url += string.Format("?userid={0}&eventid={1}", cSystem.PrefMgr.UserData.Basic.UserId, VELDANIA.MstEvent.event_session_id);
                break;
        }
    }

    public void OnWebViewOpen()
    {
        cWebViewController2.OpenWebView(m_rtWebViewTgt, m_Url);
    }

    public void OnWebViewClose()
    {
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }
    #endregion

    #region マッチング

    private string m_Url = string.Empty;
    private cMultiParty.cRoomParam SearchCondition = new cMultiParty.cRoomParam();
    /// <summary>
    /// Filled only by InputPasswordCheck after the length check. The key handler copies it into the
    /// room's m_sPassword, and FindRoomKey compares it with each room's "Password".
    /// </summary>
    private string m_KeyRoomPass = string.Empty;
    /// <summary>
    /// True only after the key match is chosen; the other three match handlers reset it. It decides
    /// the search method in OnReceivedRoomListUpdate and the prompt text in several places.
    /// </summary>
    private bool m_KeyRoomFlag = false;
    
    /// <summary>
    /// ソロ作成が完了したら通知をもらいTransitionする
    /// </summary>
    public void OnMatchmakingTransitionAddAISolo()
    {
        // Moves on only when solo mode is active; in multi mode the call is ignored.
        if (cSystem.MultiPlayMgr.IsMultiSolo)
        {
            Debug.Log("[Matchmaking] OnMatchmakingTransitionAddAISolo");
            TransitionFSM("TRANSITION");
        }
    }

    public void OnMatchmakingRankPressed(int index)
    {
        Debug.Log("[Matchmaking] OnMatchmakingRankPressed");

        // Multi mode, not leader yet, and not solo. CreateRoom makes this client leader only if no
        // matching room is found.
        cSystem.MultiPlayMgr.IsMultiMode = true;
        cSystem.MultiPlayMgr.IsMultiLeader = false;
        cSystem.MultiPlayMgr.IsMultiSolo = false;
        m_KeyRoomFlag = false;

        m_MultiParty.ShowRoomParamInit();

        if (VELDANIA.MstEvent != null)
        {
            m_MultiParty.ResetText(cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstEvent.challenge_mission_level_id, (int)VELDANIA.MstEvent.challenge_mission_id).mission_stamina.ToString());
        }
        else
        {
            // Index 0 is the upper-level rank match (mission RANK2+1, competition 3, Adhock 1).
            // Index 1 is the beginner one (RANK1+1, competition 2, Adhock 2).
            if (index == 0)
            {
                m_MultiParty.ResetText(cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, RANK2_MISSION_INDEX + 1).mission_stamina.ToString());
            }
            else if (index == 1)
            {
                m_MultiParty.ResetText(cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, RANK1_MISSION_INDEX + 1).mission_stamina.ToString());
            }
            else
            {
                // Any index other than 0 or 1 shows the beginner cost, keeps competition 3 and
                // leaves m_Adhock at its previous value.
                m_MultiParty.ResetText(cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, RANK1_MISSION_INDEX + 1).mission_stamina.ToString());
            }
        }
        
        // FilterRooms matches rank rooms on both competition and Adhock, so an upper-level player
        // only finds rooms with Adhock 1, and a beginner only finds those with Adhock 2 and
        // competition 2.
        m_MultiParty.m_pRoomParam_Now.m_nCompetition = 3;
        if (index == 0)
        {
            m_txMatchingTitle.text = "上級者マルチ";
            m_MultiParty.m_pRoomParam_Now.m_Adhock = 1;

            m_MultiParty.m_pRoomParam_Now.m_nCompetition = 3;
        }
        else if (index == 1)
        {
            m_txMatchingTitle.text = "初級者マルチ";
            m_MultiParty.m_pRoomParam_Now.m_Adhock = 2;

            m_MultiParty.m_pRoomParam_Now.m_nCompetition = 2;
        }

        MatchmakingPressed();
    }

    public void OnMatchmakingFreePressed()
    {
        Debug.Log("[Matchmaking] OnMatchmakingFreePressed");

        cSystem.MultiPlayMgr.IsMultiMode = true;
        cSystem.MultiPlayMgr.IsMultiLeader = false;
        cSystem.MultiPlayMgr.IsMultiSolo = false;
        m_KeyRoomFlag = false;


        m_MultiParty.ShowRoomParamInit();

        if (VELDANIA.MstEvent != null)
        {
            m_MultiParty.ResetText(cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstEvent.challenge_mission_level_id, (int)VELDANIA.MstEvent.challenge_mission_id).mission_stamina.ToString());
        }
        else
        {
            m_MultiParty.ResetText(cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, FREE_MISSION_INDEX + 1).mission_stamina.ToString());
        }
        // Competition 1 uses free-match room filtering, which accepts only rooms with Adhock 0
        // whatever m_Adhock holds.
        m_MultiParty.m_pRoomParam_Now.m_nCompetition = 1;

        m_txMatchingTitle.text = "だれでもマルチ";
        MatchmakingPressed();
    }

    public void OnMatchmakingSoloPressed()
    {
        Debug.Log("[Matchmaking] OnMatchmakingSoloPressed");

        // Solo is the only mode that is not multi and is leader from the start, since no Photon
        // room is involved. The cost label always uses the COM mission, even during an event.
        cSystem.MultiPlayMgr.IsMultiMode = false;
        cSystem.MultiPlayMgr.IsMultiLeader = true;
        cSystem.MultiPlayMgr.IsMultiSolo = true;
        m_KeyRoomFlag = false;

        m_MultiParty.ShowRoomParamInit();
        m_MultiParty.ResetText(cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, COM_MISSION_INDEX + 1).mission_stamina.ToString());
        m_MultiParty.m_pRoomParam_Now.m_nCompetition = 0;

        if (VELDANIA.MstEvent != null)
        {
            m_txMatchingTitle.text = "ひとりでチャレンジ";
        }
        else
        {
            m_txMatchingTitle.text = "COMマルチ";
        }

        MatchmakingPressed();
    }

    /// <summary>
    /// m_KeyRoomFlag is set to true only at the end. The password is whatever InputPasswordCheck
    /// last stored; if no password has been entered yet, the stored one is used.
    /// </summary>
    public void OnMatchmakingFreeKeyPressed()
    {
        Debug.Log("[Matchmaking] OnMatchmakingFreeKeyPressed");

        cSystem.MultiPlayMgr.IsMultiMode = true;
        cSystem.MultiPlayMgr.IsMultiLeader = false;
        cSystem.MultiPlayMgr.IsMultiSolo = false;

        m_MultiParty.ShowRoomParamInit();

        if (VELDANIA.MstEvent != null)
        {
            m_MultiParty.ResetText(cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstEvent.challenge_mission_level_id, (int)VELDANIA.MstEvent.challenge_mission_id).mission_stamina.ToString());
        }
        else
        {
            m_MultiParty.ResetText(cSystem.DatabaseMgr.GetChallengeInfo((int)VELDANIA.MstMission.challenge_mission_level_id, KEY_MISSION_INDEX + 1).mission_stamina.ToString());
        }

        m_MultiParty.m_pRoomParam_Now.m_nCompetition = 4;
        m_txMatchingTitle.text = "鍵付きルームマルチ";

        m_KeyRoomFlag = true;
        m_MultiParty.m_pRoomParam_Now.m_sPassword = m_KeyRoomPass;
        MatchmakingPressed();
    }

    public void PasswordSetting(bool flag)
    {
        cExtensions.SafeSetActivate(m_goPasswordSetting, flag);
    }

    public void InputPasswordCheck()
    {
        // The length of the displayed text decides: anything other than exactly 4 characters shows
        // InputError. For example, "12" is rejected, while "1234" closes the dialog, stores the
        // password and starts the key match.
        GameObject m_InputPass = m_goPasswordSetting.transform.Find("FrameText/InputField/Text").gameObject;
        if (m_InputPass != null)
        {
            string pass = m_InputPass.GetComponent<UnityEngine.UI.Text>().text;
            int length = pass.Length;
            if (length != 4)
            {
                cExtensions.SafeSetActivate(m_goPasswordSetting.transform.Find("InputError").gameObject, true);
            }
            else
            {
                this.PasswordSetting(false);
                m_KeyRoomPass = pass;
                OnMatchmakingFreeKeyPressed();
            }
        }
    }

    public void CloseInputError()
    {
        cExtensions.SafeSetActivate(m_goPasswordSetting.transform.Find("InputError").gameObject, false);
    }

    /// <summary>
    /// The prompt is set first: key rooms get the START text, other modes an empty one. Then the
    /// tournament canvas is hidden and "SWITCH_1" is sent before the cost check, which may send a
    /// further event or open a popup.
    /// </summary>
    private void MatchmakingPressed()
    {
        if (m_KeyRoomFlag)
        {
            m_MultiParty.SetMatchBlockerText("「START」ボタン押下で対戦を開始します", false);
        }
        else
        {
            m_MultiParty.SetMatchBlockerText(string.Empty, false);
        }
        
        OnTournamentActive(false);
        TransitionFSM("SWITCH_1");
        CheckMatchmakingCost();
    }

    public void OnMatchmakingInit()
    {
        // Solo resets the list to just the local player, picks the rule, and calls JoinedRoom
        // directly with no Photon room. Multi joins the lobby and raises the search flag, so the
        // first room list update does the search.
        Debug.Log("[Matchmaking] OnMatchmakingInit");
        
        if ( cSystem.MultiPlayMgr.IsMultiSolo)
        {
            cSystem.MultiPlayMgr.m_pListPlayer.Clear();
            cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(
                null,
                cSystem.PrefMgr.UserData.Basic.Rank,
                -1,
                cSystem.PrefMgr.UserData.Basic.UserId,
                VELDANIA.EffectItemId,
                VELDANIA.BoostItemId
                ));
            if (VELDANIA.MstEvent != null)
            {
                cServerConnectManager.cEventSessions data = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id);
                m_MultiParty.m_pRoomParam_Now.m_nRule = data.rule;
                m_MultiParty.m_pRoomParam_Now._numTurn = VELDANIA.MstMission.mission_turn;
            }else
            {
                // ★ランダムルール生成
                m_MultiParty.m_pRoomParam_Now.m_nRule = UnityEngine.Random.Range(0, cMultiParty.RULE_NAME.Length);
            }
            m_MultiParty.JoinedRoom();
        }
        else
        {
            // ロビーへ入る(部屋作成へ)
            PhotonNetwork.JoinLobby();
            m_IsSearchingForRoom = true;
        }
        // Event solo sends "SOLO"; every other case, including non-event solo, sends "MATCHING".
        if(cSystem.MultiPlayMgr.IsMultiSolo && VELDANIA.MstEvent != null)
        {
            TransitionFSM("SOLO");
        }
        else
        {
            TransitionFSM("MATCHING");
        }
    }
    public RoomInfo FindRoom()
    {
        Debug.Log("[Matchmaking] FindRoom");

        // A null room list returns null. Otherwise the rooms are filtered, sorted by rank distance
        // and logged, and the first one, the closest match, is returned, or null when none pass
        // the filter.
        RoomInfo tGetRoom = null;
        RoomInfo[] info = PhotonNetwork.GetRoomList();
        if (info != null)
        {
            info = FilterRooms(info);
            info = SortRooms(info);

            for (int i = 0; i < info.Length; i++)
            {
                DebugRoomInfo(i, info[i]);
            }

            if (info.Length > 0)
            {
                tGetRoom = info.First();
            }
        }

        return tGetRoom;
    }

    public RoomInfo FindRoomKey(string pass)
    {
        Debug.Log("[Matchmaking] FindRoomKey");

        RoomInfo tGetRoom = null;
        RoomInfo[] info = PhotonNetwork.GetRoomList();
        if(info != null)
        {
            // Keeps open rooms with the same competition and exactly the same password. There is
            // no rank sorting, so the first room in Photon's list wins.
            info = (from r in info
                    where r.IsOpen == true
                    && (int)r.CustomProperties["Competition"] == m_MultiParty.m_pRoomParam_Now.m_nCompetition
                    && (string)r.CustomProperties["Password"] == pass
                    select r).ToArray<RoomInfo>();

            for (int i = 0; i < info.Length; i++)
            {
                DebugRoomInfo(i, info[i]);
            }

            if (info.Length > 0)
            {
                tGetRoom = info.First();
            }
        }

        return tGetRoom;
    }

    public void CreateRoom()
    {
        Debug.Log("[Matchmaking] CreateRoom");

        // ★ランダムルール生成
        if (VELDANIA.MstEvent != null)
        {
            cServerConnectManager.cEventSessions data = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id);
            m_MultiParty.m_pRoomParam_Now.m_nRule = data.rule;
            m_MultiParty.m_pRoomParam_Now._numTurn = VELDANIA.MstMission.mission_turn;
        }
        else
        {
            m_MultiParty.m_pRoomParam_Now.m_nRule = UnityEngine.Random.Range(0, cMultiParty.RULE_NAME.Length);
        }

        // Leadership is set before creating the room. CreateRoomInit runs only while the client is
        // in JoinedLobby; in any other state only the leader flag and rule change.
        cSystem.MultiPlayMgr.IsMultiLeader = true;
        if (PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby)
        {
            m_MultiParty.CreateRoomInit();
        }
    }

    public void OnMatchmakingStartGame()
    {
        // Only the leader acts; for others the call does nothing. In multi mode, the room is
        // closed and hidden and the player count recorded, which SendGameStart later checks.
        if (cSystem.MultiPlayMgr.IsMultiLeader)
        {
            Debug.Log("[Matchmaking] OnMatchmakingStartGame");

            // 募集を締め切る
            if (cSystem.MultiPlayMgr.IsMultiMode)
            {
                Room room = PhotonNetwork.room;
                room.IsOpen = false;
                room.IsVisible = false;
                _fixPlayerNum = PhotonNetwork.playerList.Length;
            }

            m_MultiParty.ClearCountdownTimer();

            TransitionFSM("TRANSITION");
        }
    }
    
    public void OnMatchmakingAddAI()
    {
        if (cSystem.MultiPlayMgr.IsMultiLeader)
        {
            Debug.Log("[Matchmaking] OnMatchmakingAddAI");

            // After m_MultiParty adds a COM player, the leader uses the same target count as
            // OnPhotonPlayerConnected; reaching it starts the game through OnMatchmakingStartGame.
            m_MultiParty.OnMatchmakingAddAI();

            int standardPlayerNum = 4;
            if (VELDANIA.SessionID != 0)
            {
                cServerConnectManager.cEventSessions sessions = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.SessionID);
                if (sessions != null)
                {
                    standardPlayerNum = VELDANIA.MstMission.npc_user_num;
                }
            }

            if (cSystem.MultiPlayMgr.m_pListPlayer.Count == standardPlayerNum)
            {
                OnMatchmakingStartGame();
            }
        }
    }

    public RoomInfo[] FilterRooms(RoomInfo[] rooms)
    {
        Debug.Log("[Matchmaking] FilterRooms");

        // Rank matches (competition 2 or 3) must also match m_Adhock. Every other competition
        // needs Adhock 0. All results must be open and have an empty Password. For example, a free
        // match keeps rooms with Competition 1, Adhock 0 and no password.
        if(m_MultiParty.m_pRoomParam_Now.m_nCompetition == 2 ||
            m_MultiParty.m_pRoomParam_Now.m_nCompetition == 3)
        {
            RoomInfo[] r2 = rooms.Where(r => r.IsOpen == true
                                        && (int)r.CustomProperties["Competition"] == m_MultiParty.m_pRoomParam_Now.m_nCompetition
                                        && (int)r.CustomProperties["Adhock"] == m_MultiParty.m_pRoomParam_Now.m_Adhock
                                        && (string)r.CustomProperties["Password"] == string.Empty).ToArray<RoomInfo>();
            return r2;
        }
        return rooms.Where(r => r.IsOpen == true
                    && (int)r.CustomProperties["Competition"] == m_MultiParty.m_pRoomParam_Now.m_nCompetition
                    && (int)r.CustomProperties["Adhock"] == 0
                    && (string)r.CustomProperties["Password"] == string.Empty).ToArray<RoomInfo>();
    }
    public RoomInfo[] SortRooms(RoomInfo[] rooms)
    {
        Debug.Log("[Matchmaking] SortRooms");

        // Sorts by the distance between the platinum rank and the room's "Rank", then by the
        // distance between the base rank and its "BaseRank". For example, with platinumRank 3 and
        // Rank 18, rooms (3, 10), (3, 20) and (1, 18) give distances 0/8, 0/2 and 2/0, so the
        // order is second, first, third.
        return rooms.OrderBy(r => Mathf.Abs(m_MultiParty.platinumRank - (int)r.CustomProperties["Rank"])).ThenBy(r => Mathf.Abs(cSystem.PrefMgr.UserData.Basic.Rank - (int)r.CustomProperties["BaseRank"])).ToArray<RoomInfo>();
    }

    public void SetMatchmakingBlockerUIEnabled(bool enabled)
    {
        // The top UI buttons are turned off while the blocker is on, and back on when it is off.
        // This needs the m_UpdownUISettings that Start sets.
        m_UpdownUISettings.SetTopUIButtonsEnabled(!enabled);
        m_MultiParty.SetMatchmakingBlockerUIEnabled(enabled);
    }

    public void OnMatchmakingCancel()
    {
        // The player list is emptied before leaving the room, so later join or leave callbacks
        // start from an empty list.
        cSystem.MultiPlayMgr.m_pListPlayer.Clear();
        m_MultiParty.LeaveRoom();
    }

    #endregion
}
