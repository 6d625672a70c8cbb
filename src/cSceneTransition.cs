/*
 * Drives a Unity loading scene that sits between other scenes. On start it reads the next and
 * previous scene names from the scene controller and sends one named event to a state machine
 * through TransitionFSM, which picks the route: update, login, title, main, game, first start,
 * garage, result or error. The fields hold the state that route shares, such as load counts and
 * usage ratios for the gauge, per-master download flags, asset bundle manifests, download time and
 * size totals, timeout values and the tips rotation. The pool lookup, the first-run window, the
 * tips image and the master file name settings are set up only after the event has been sent.
 * OnLevelWasLoaded separately sets the high frame rate again each time a level loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Library.Common;
[AddComponentMenu("Scripts/Scene/Scene Transition")]
[DisallowMultipleComponent]
public partial class cSceneTransition : cScene

{
    /// <summary>
    /// Name passed to GameObject.Find in Start. The result is kept in AssetDataLoadPool, or null
    /// when no active object has this name.
    /// </summary>
    const string ASSET_DATA_LOAD_POOL = "AssetDataLoadPool";

    /// <summary>
    /// m_ServerConnectValue and m_PrevLoadingValue both start at -1, so any other value in them
    /// shows that one has since been stored.
    /// </summary>
    const float NO_SERVER_CONNECT = -1;     // 無通信フラグ

    [SerializeField] cTinyPopup popup;                          // ポップアップ
    [SerializeField, Tooltip("読込状態示唆表示先")]cTransitionLoading m_Loading;               // 読込状態示唆表示先

    [Header("初回関連")]
    [SerializeField, Tooltip("ウィンドウ")] GameObject m_FirstWindow;           // ウィンドウ
    [SerializeField, Tooltip("キャプション")] cText m_FirstCaption;              // キャプション
    [SerializeField, Tooltip("パーセンテージ")] cNumber m_FirstPercent;             // パーセンテージ
    [SerializeField, Tooltip("読込ゲージ表示先")] Image m_FirstGauge;                             // 読込ゲージ表示先
    [SerializeField, Tooltip("ダウンロード数")] cNumber m_FirstDownloadCount;                    // ダウンロード数
    [SerializeField, Tooltip("")] cText m_FirstDownloadTime;

    [SerializeField, Tooltip("Tips")] GameObject m_TipsImage;
    [SerializeField, Tooltip("Tips2")] GameObject m_TipsImage2;

    [SerializeField, Tooltip("Logo")] GameObject m_Logos;

    [Header("ロード")]
    [SerializeField, Range(0f, 1f)] float m_UsageFirstAwake = 0.7f;             // 初回起動時に読み込むアセットの使用率	// ※設定値が小さくなるほど、ブロック（ゲージ）が前後の表示に押し出されて細くなる
    [SerializeField, Range(0f, 1f)] float m_UsageAssetBundle = 0.9f;            // アセットバンドル読込で使用するロード全体に対する使用率


    string m_sTransitionScene = string.Empty;           // 遷移するシーン情報

    /// <summary>
    /// These defaults are what Start passes to InitTransitionSetting on the route to Main. The
    /// inspector fields m_UsageFirstAwake and m_UsageAssetBundle, which default to 0.7 and 0.9, are
    /// not what Start passes.
    /// </summary>
    readonly float DEFAULT_USAGE_FIRST_AWAKE = 0.5f;
    readonly float DEFAULT_USAGE_ASSET_BUNDLE = 0.9f;

    int m_nLocalLoadCount = 0;
    int m_nPoolLoadCount = 0;
    bool m_bReserveTransition = false;
    GameObject AssetDataLoadPool;

    float m_LoadCount;            // 現在のロード数
    float m_LoadCountOld;         // 古いロード数
    float m_LoadCountMax;         // ロード最大値

    

    bool m_IsLoadedFinished;      // ロード終了フラグ
    cSceneTransition.eNextMaster m_NextMaster;         // 次へ移行する条件
    cSceneTransition.eFirstLoadType m_FirstLoadType;   // ロード文字列

    // ------=== ダウンロード処理 ===------
    private readonly int UPDATE_MASTER_COUNT =
        System.Enum.GetNames(typeof(eNextMaster)).Length - 2;
    int m_ResourceDownloadCount;            // リソースのDL数
    int m_MasterDownloadCount;              // マスターデータのDL数（クライアント用）

    float m_ResourceDownloadValue;           // リソースのDL進捗値
    cConnectInfo m_ConnectInfo = new cConnectInfo();// 接続情報

    cExcelData_MasterFileName _MasterFilenames = null;
    private readonly string DOWNLOAD_REMAIN_TIME_HEADER = "ダウンロード完了まで推定あと";
    bool m_StoreFocus = false;

    /// <summary>
    /// Holds one flag per name in eNextMaster, so the array grows with the enum, and all flags
    /// start false; an enum with 10 names gives 10 flags.
    /// </summary>
    bool[] m_IsLoadMasterData = new bool[  Enum.GetNames(typeof(cSceneTransition.eNextMaster)).Length ];
    bool m_CheckedMasterVersion = false;

    cDatabaseManager.cAssetBundleManifestInfo m_CurManifest;              
    cDatabaseManager.cAssetBundleManifestInfo m_ConnectManifest;        

    readonly Dictionary< cServerConnectManager.eConnectType, cSceneTransition.eNextMaster > DOWNLOAD_MASTER_CONNECT_TYPE =
        new Dictionary< cServerConnectManager.eConnectType, cSceneTransition.eNextMaster >{
        { cServerConnectManager.eConnectType.GetMstChallengeMissionLevels, cSceneTransition.eNextMaster.ChallengeLevel },
        { cServerConnectManager.eConnectType.GetMstChallengeMissions,    cSceneTransition.eNextMaster.Challenge },
        { cServerConnectManager.eConnectType.GetMstStations, cSceneTransition.eNextMaster.Station },
        { cServerConnectManager.eConnectType.GetMstRoutes, cSceneTransition.eNextMaster.RouteInfo },
        { cServerConnectManager.eConnectType.GetMstEvents, cSceneTransition.eNextMaster.StationEvent },
        { cServerConnectManager.eConnectType.GetMstCards, cSceneTransition.eNextMaster.Train },
        { cServerConnectManager.eConnectType.GetMstAvatars, cSceneTransition.eNextMaster.Avator },
        { cServerConnectManager.eConnectType.GetMstGachas, cSceneTransition.eNextMaster.Gacha },
        { cServerConnectManager.eConnectType.GetMstGachaOdds, cSceneTransition.eNextMaster.GachaOdds },
        { cServerConnectManager.eConnectType.GetMstSerialcodes, cSceneTransition.eNextMaster.Serialcode },
        { cServerConnectManager.eConnectType.GetMstItems, cSceneTransition.eNextMaster.Item },
        { cServerConnectManager.eConnectType.GetMstPresents, cSceneTransition.eNextMaster.Present },
        { cServerConnectManager.eConnectType.GetMstPresentMessage, cSceneTransition.eNextMaster.PresentMessage },
        { cServerConnectManager.eConnectType.GetMstAppPurchaseProducts, cSceneTransition.eNextMaster.AppPurchase },
        { cServerConnectManager.eConnectType.GetMstDailyMissions , cSceneTransition.eNextMaster.DailyMission },
        { cServerConnectManager.eConnectType.GetMstNpcUsers, cSceneTransition.eNextMaster.NpcUser },
        { cServerConnectManager.eConnectType.GetMstNpcUserDecks, cSceneTransition.eNextMaster.NpcDeck },
        { cServerConnectManager.eConnectType.GetMstSerifs, cSceneTransition.eNextMaster.Serif },
        { cServerConnectManager.eConnectType.GetMstMaterials, cSceneTransition.eNextMaster.Materials },
        { cServerConnectManager.eConnectType.GetMstStamps, cSceneTransition.eNextMaster.Stamps },
        { cServerConnectManager.eConnectType.GetMstLoginBonuses, cSceneTransition.eNextMaster.LoginBonus },
        { cServerConnectManager.eConnectType.GetMstRankingRewards, cSceneTransition.eNextMaster.RankingRewards },
        { cServerConnectManager.eConnectType.GetMstModels, cSceneTransition.eNextMaster.Models },
        { cServerConnectManager.eConnectType.GetMstTitleHonor, cSceneTransition.eNextMaster.TitleHonor },
        { cServerConnectManager.eConnectType.GetMstRankMatchRewards, cSceneTransition.eNextMaster.RankMatchRewards },
        { cServerConnectManager.eConnectType.GetMstConvertCurrencies, cSceneTransition.eNextMaster.ConvertCurrencies },
        { cServerConnectManager.eConnectType.GetMstEventSessions, cSceneTransition.eNextMaster.EventSessions },
        { cServerConnectManager.eConnectType.GetMstEventChallengeMissions, cSceneTransition.eNextMaster.EventChallengeMissions },
        { cServerConnectManager.eConnectType.GetMstEventSpecialCards, cSceneTransition.eNextMaster.EventSpecialCards },
        { cServerConnectManager.eConnectType.GetMstEffectItems, cSceneTransition.eNextMaster.EffectItems },
        { cServerConnectManager.eConnectType.GetMstScenarios, cSceneTransition.eNextMaster.Scenarios },
        { cServerConnectManager.eConnectType.GetMstChapters, cSceneTransition.eNextMaster.Chapters },
        { cServerConnectManager.eConnectType.GetMstScenarioResouces, cSceneTransition.eNextMaster.ScenarioResouces },
        { cServerConnectManager.eConnectType.GetMstScoreBoostItem, cSceneTransition.eNextMaster.ScoreBoostItem },
        { cServerConnectManager.eConnectType.GetMstChallengeMissionMenus, cSceneTransition.eNextMaster.ChallengeMissionMenus },
        { cServerConnectManager.eConnectType.GetMstConvertStationMedals, cSceneTransition.eNextMaster.ConvertStationMedals },
        { cServerConnectManager.eConnectType.GetMstCardSkills, cSceneTransition.eNextMaster.CardSkills },
        { cServerConnectManager.eConnectType.GetMstEventRarities, cSceneTransition.eNextMaster.EventRarities },
        { cServerConnectManager.eConnectType.GetMstCommons, cSceneTransition.eNextMaster.Commons },
        { cServerConnectManager.eConnectType.GetMstEventMissions, cSceneTransition.eNextMaster.EventMissions },
        { cServerConnectManager.eConnectType.GetMstPartsShops, cSceneTransition.eNextMaster.PartsShops },
        { cServerConnectManager.eConnectType.GetMstHomeLayoutParts, cSceneTransition.eNextMaster.HomeLayoutParts },
        { cServerConnectManager.eConnectType.GetMstHomeLayoutPartsTypes, cSceneTransition.eNextMaster.HomeLayoutPartsTypes },
        { cServerConnectManager.eConnectType.GetMstCardEvolutions, cSceneTransition.eNextMaster.CardEvolutions },
        { cServerConnectManager.eConnectType.GetMstSonarGroupPoints, cSceneTransition.eNextMaster.SonarGroupPoints },
        { cServerConnectManager.eConnectType.GetMstSonarGroups, cSceneTransition.eNextMaster.SonarGroups },
        { cServerConnectManager.eConnectType.GetMstSonarMenus, cSceneTransition.eNextMaster.SonarMenus },
        { cServerConnectManager.eConnectType.GetMstSonarPoints, cSceneTransition.eNextMaster.SonarPoints },
        { cServerConnectManager.eConnectType.GetMstEventBaits, cSceneTransition.eNextMaster.EventBaits},
        { cServerConnectManager.eConnectType.GetMstSonarEvents, cSceneTransition.eNextMaster.SonarEvents},
        { cServerConnectManager.eConnectType.GetMstTargetItemRarities, cSceneTransition.eNextMaster.TargetItemRarities},
        { cServerConnectManager.eConnectType.GetMstChallengeMissionStations, cSceneTransition.eNextMaster.ChallengeMissionStations},
        { cServerConnectManager.eConnectType.GetMstChallengeMissionAreas, cSceneTransition.eNextMaster.ChallengeMissionAreas},
        { cServerConnectManager.eConnectType.GetMstTrips, cSceneTransition.eNextMaster.Trips},
    };


    int m_NowCoroutineId = -1;
    bool m_FsmInvokeInit = true;


    string m_DownloadAssetBundleManifestPath;

    float m_UsageFirstAwakePerth = 8.0f;
    float m_ServerConnectValue = NO_SERVER_CONNECT;
    float m_PrevLoadingValue = NO_SERVER_CONNECT;
    List<cDatabaseManager.cAssetBundleDataInfo> m_LoadInfos = new List<cDatabaseManager.cAssetBundleDataInfo>();
    
    double m_DownloadTotalTime = 0.0d;                                                              // DL経過時間
    Dictionary<string, cDownloadInfo> m_DownloadRemainTimeList = new Dictionary<string, cDownloadInfo>();
    long m_DownloadTotalSize = 0L;                                                                  // DLサイズ

    TimeSpan m_DownloadRemainTime = TimeSpan.Zero;
    float m_fTimeOutCount = 0;
    float m_fTimeOutTime = 300.0f;                                                                  // ダウンロード開始時のタイムアウト設定時間

    Dictionary<eNextMaster, bool> m_DownloadMasterFile = new Dictionary<eNextMaster, bool>();
    string m_StoreURL = string.Empty;

    int m_AssetBundleCount = 0;
    int m_MasterCount = 0;

    bool m_TitleUpdate = false;

    Timer m_TipsTimer = new Timer();
    eTips m_NowTips = eTips.Image1;
    int m_TipsIndex = 0;
    int m_TipsCount = 0;
    bool m_LoadFinishTipsImage1 = true;
    bool m_LoadFinishTipsImage2 = true;
    
    /// <summary>
    /// Not allocated here, so it stays null until another method assigns it.
    /// </summary>
    int[] m_RandomTips;
    const int m_TipsLocalMax = 7;
    bool m_MstDownload = false;
    List<string> m_dlFiles = new List< string >();

    string chace_pass = string.Empty;
    bool m_DownloadPopCheck = false;
    const int MAP_MAX = 120;




    //───────────────────────────────────────
    protected override void OnLevelWasLoaded(  int level  )
    {
        // Logs the target scene name on every level load, before any other handling.
        Debug.Log(" ------=== Transition : " + cSystem.SceneCtrl.NextSceneName + " ===------");

        // Base level-load handling runs first and the frame rate call follows it, so that call is
        // the last rate set by this method.
        base.OnLevelWasLoaded( level );

        //─────────────────────────────────
        //   再起動等してFPSが変更になっていることを考え
        //   遷移時に設定しなおす。
        //─────────────────────────────────
        cSystem.SceneCtrl.SetFrameRate( cnxDefine.HI_SPEED_FPS );
    }

    //───────────────────────────────────────
    // Use this for initialization
    //───────────────────────────────────────
    protected override void Start()
    {
        // base.Start runs before the fields below are reset. The flag is cleared and
        // IsManualNotify is turned off before a route is chosen, so the state machine starts from
        // these values on every visit.
        base.Start();
        m_MstDownload = false;
        cSystem.ServerMgr.IsManualNotify = false;

        // Sends exactly one FSM event, chosen from the target scene name and, for Main and Title,
        // also from the previous scene. The string cases match exact text only, so "main" would
        // fall to the default branch.
        switch( cSystem.SceneCtrl.NextSceneName )
        {
        case "Main":                             // トップへの遷移

            // 「初期登録 or ゲスト引継ぎ」の場合、既にDL済みなので再度行う必要なし
            if(  cSystem.SceneCtrl.PrevSceneName.Equals( "Title" ) ||
                   cSystem.SceneCtrl.PrevSceneName.Equals( "Message" )  ) {

                // Coming from Title or Message, InitTransitionSetting is skipped and the update
                // route replaces TO_MAIN.
                TransitionFSM( "TO_UPDATE" );
            }
            else {
                // From any other previous scene, for example Result, the usage values 0.5 and 0.9
                // and the target Main are set before TO_MAIN is sent.
                InitTransitionSetting( DEFAULT_USAGE_FIRST_AWAKE, DEFAULT_USAGE_ASSET_BUNDLE, cSystem.SceneCtrl.NextSceneName );
                TransitionFSM( "TO_MAIN" );                                                                 // トップ
            }

            break;

        case "Title":                            // タイトルシーンへの遷移

            // Title reached again from Title takes the update route and marks m_TitleUpdate. The
            // flag is set only after the event has been sent.
            if( cSystem.SceneCtrl.PrevSceneName == "Title" )
            {
                TransitionFSM( "TO_UPDATE" );
                m_TitleUpdate = true;
            }
            else
            {
                // From Logo the login route runs; from any other previous scene, for example Main,
                // the title route runs.
                if(cSystem.SceneCtrl.PrevSceneName == "Logo")
                    TransitionFSM("TO_LOGIN");
                else
                    TransitionFSM("TO_TITLE");    // タイトル呼び出し
            }

            break;

        case "Maingame":                            // メイン画面への遷移
            TransitionFSM( "TO_MAINGAME" );          // メイン画面呼び出し
            break;

        case "FirstStart":                            // はじめての人用画面への遷移
            TransitionFSM("TO_FIRSTSTART");          // 初心者用ルート画面呼び出し
            break;

        case "Garage":                            // メンテナンスルームへの遷移
            TransitionFSM( "TO_GARAGE" );            // メンテナンスルーム呼び出し
            break;

        case "Result":                            // リザルト画面への遷移
            TransitionFSM( "TO_RESULT" );            // リザルト画面呼び出し
            break;

        default:
            // Any scene name not listed above logs an error and sends ERROR, so each Start still
            // sends one event.
            Debug.LogError( "不明な遷移です！" );

            TransitionFSM( "ERROR" );
            break;
        }

        // This lookup runs after the FSM event has been sent, not before.
        AssetDataLoadPool = GameObject.Find(ASSET_DATA_LOAD_POOL);

        // b is true only when the previous scene is exactly Title. The first-run window gets true
        // only when save data says setup is not finished and b is true. For example, from Title
        // with IsFinishedInit false it is shown, while from Logo it is passed false.
        bool b = cSystem.SceneCtrl.PrevSceneName.Equals( "Title" );

        // ---===  初回処理だった場合 ===---
        if( m_FirstWindow ) { m_FirstWindow.SafeSetActivate( !cSystem.PrefMgr.SaveData.IsFinishedInit && b ); }
        if( m_FirstCaption )
        {
            // The caption shows the label of m_FirstLoadType as the field stands when Start runs.
            m_FirstCaption.SetMessage(  m_FirstLoadType.GetLabel()  );
        }

        // Tips image 2 is activated and SetTipsImage runs only when the reference is assigned;
        // m_TipsImage is not touched here.
        if (m_TipsImage2)
        {
            // The image object is activated before SetTipsImage is called.
            m_TipsImage2.SafeSetActivate(true);
            SetTipsImage();
        }

        // Resources.Load returns null when no cExcelData_MasterFileName asset sits at this path,
        // and then _MasterFilenames stays null.
        _MasterFilenames = Resources.Load<cExcelData_MasterFileName>("Settings/MasterFileName");
    }
}
