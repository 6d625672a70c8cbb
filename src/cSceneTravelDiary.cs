/*
 * Runs a Unity travel-diary scene with four views: a platinum-rank board and monthly graph, a
 * route and stopped-station browser, weekly record graphs with totals, and paged normal and
 * platinum rankings. Start loads prefabs and requests the user's stop stations. Notify then chains
 * the server replies (stop stations, travelled routes, platinum rank) and builds the first screens
 * once, guarded by m_Initialize. After that, FSM events call the public handlers, which set shared
 * fields such as record type, ranking type and page, then send server requests. The replies come
 * back through Notify to the renderers. Nested enums and small classes carry types, graph points
 * and connection results.
 */
using System.Collections.Generic;
using Switch;
using Library.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 旅日記画面
/// 【概要】
/// 停車駅・ランキング・記録の表示を行うクラス
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene tra")]
public class cSceneTravelDiary : cScene
{
    /// <summary>初期化したか</summary>
    private bool m_Initialize = false;
    /// <summary>
    /// Prefab for one route button in the area route list. Start loads it and
    /// OnRoutesSelectListUpdate clones it once per route id.
    /// </summary>
    private GameObject m_SelectRoutePrefab;
    /// <summary>
    /// Prefab for one station button. OnStopStationSelectListUpdate clones it once per station on
    /// the chosen route.
    /// </summary>
    private GameObject m_SelectStationPrefab;
    /// <summary>
    /// Graph prefabs used by UpdateRecodeGraph: a line segment joining two points, a marker for the
    /// last point, and a day label under each point.
    /// </summary>
    private GameObject m_GraphLinePrefab;
    private GameObject m_GraphEndPointPrefab;
    private GameObject m_GraphDayTextPrefab;
    /// <summary>
    /// Sound-effect prefabs. OnPlaySE and OnPlaySECancel return silently when loading left them
    /// null.
    /// </summary>
    private GameObject m_SoundPrefabOk;
    private GameObject m_SoundPrefabCancel;
    /// <summary>記録画面から来たか</summary>
    private bool m_IsRecode;
    /// <summary>
    /// Platinum-rank reply. Notify replaces a null reply with an empty object so SetPRBoard and
    /// SetPRankGraph can still run. OnRankingListUpdate treats null here as a signal to fetch it
    /// before asking for a platinum ranking page.
    /// </summary>
    private cServerConnectManager.cReceiveGetPlatinumRank m_MyPlatinumRankInfo;
    /// <summary>
    /// Travelled-route reply, stored in Notify before SetRouteList runs. SetRouteList, SetStation
    /// and OnRoutesSelectListUpdate read route_num and route_data from it, so it must be set before
    /// any of them is called.
    /// </summary>
    private cServerConnectManager.cReceiveGetTravelledRoute m_TravelledRouteInfo;
    /// <summary>
    /// Last platinum ranking page, cached by UpdateRankingListPla. When a later platinum-rank reply
    /// arrives, Notify redraws from this cache instead of requesting the page again.
    /// </summary>
    private cServerConnectManager.cReceiveGetRankingInfo m_Ranking_data;
    /// <summary>
    /// Sprite cache, filled on the first SetAtlasData call and reused afterwards.
    /// </summary>
    private Sprite[] m_atlasTravelLog;
    /// <summary>
    /// Rows built by whichever list builder ran last (ranking rows, route buttons or station
    /// buttons). Each builder clears it before filling it, and UpdateRankingList uses its count to
    /// decide whether to show the empty-list text.
    /// </summary>
    private List<GameObject> m_SearchBtnAry = new List<GameObject>();

    #region inspector
    /// <summary>
    /// Station detail popup. OnSelectList fills it with the route image id and the station data.
    /// </summary>
    [SerializeField] private cTravelDiaryPopup m_PopupConfirmation;
    //ランキング画面用---------------------------------
    [Header("ランキング画面用")]
    [SerializeField] private GameObject m_ChallengeDetailButtonAllObject;
    [SerializeField] private GameObject m_RankingItem;
    [SerializeField] private Text m_MyRankingText;
    [SerializeField] private Text m_MyRankingTextNum;
    [SerializeField] private Text m_RankingRankText;
    [SerializeField] private Text m_RankingPageText;
    [SerializeField] private Button m_RankingPageFirst;
    [SerializeField] private Button m_RankingPageEnd;
    [SerializeField] private Button m_RankingPagePrev;
    [SerializeField] private Button m_RankingPageNext;
    [SerializeField] private Button m_RankingSortButton;
    [SerializeField] private GameObject m_RankingListEmptyTextObj;
    [SerializeField] private Button m_RankingTotalButtonObj;
    [SerializeField] private Button m_RankingMonthButtonObj;
    //ランキング順位報酬-------------------------------
    [SerializeField] private GameObject m_RankingRewardPopupListObj;
    [SerializeField] private GameObject m_RankingRewardPopupListItem;
    [SerializeField] private GameObject m_RankingRewardPopupListEmptyTextObj;

    //プラチナランキング画面用-------------------------
    [Header("プラチナランキング画面用")]
    [SerializeField] private GameObject m_PlaChallengeDetailButtonAllObject;
    [SerializeField] private Image m_PlaRankingMyPlatinumRankImage;
    [SerializeField] private Text m_PlaRankingMyPlatinumRankText;
    [SerializeField] private Text m_PlaRankingPeriod;
    [SerializeField] private Text m_PlaRankingPageText;
    [SerializeField] private Button m_PlaRankingPageFirst;
    [SerializeField] private Button m_PlaRankingPageEnd;
    [SerializeField] private Button m_PlaRankingPagePrev;
    [SerializeField] private Button m_PlaRankingPageNext;
    [SerializeField] private Button m_PlaRankingSortButton;
    [SerializeField] private GameObject m_PlaRankingListEmptyTextObj;

    //プレイ中に停止した駅画面用------------------
    [Header("プレイ中に停止した駅画面用")]
    [SerializeField]
    private int m_MapMaxPosX;           //地図の移動幅X
    /// <summary>
    /// The map limits are symmetric. OnLeft and OnRight clamp the local x to between -m_MapMaxPosX
    /// and m_MapMaxPosX, and OnUp and OnDown clamp y the same way. Each call moves the map by
    /// m_MoveSpeed.
    /// </summary>
    [SerializeField]
    private int m_MapMaxPosY;           //地図の移動幅Y
    [SerializeField]
    private int m_MoveSpeed;			//移動スピード
    [SerializeField]
    private RectTransform m_MapRectTransform; // map全体のRectTransform
    /// <summary>
    /// Area map. OnSelectList turns off a prefecture's new badge through it and skips that step
    /// when it is unassigned.
    /// </summary>
    [SerializeField]
    private cTravelDiaryMapButton m_FieldMap;
    [SerializeField]
    private Text m_AllMapStopStationNum;
    [SerializeField]
    private Text m_AreaName;
    [SerializeField]
    private ScrollRect m_RoutesScrollRect;
    [SerializeField]
    private RectTransform m_RoutesScrollRectTransform;
    [SerializeField]
    private Text m_RouteCompleteNum;
    [SerializeField]
    private Text m_RouteName;
    [SerializeField]
    private ScrollRect m_StationScrollRect;
    [SerializeField]
    private RectTransform m_StationScrollRectTransform;
    [SerializeField]
    private Text m_RouteStopStationNum;

	//一週間の記録画面用--------------------
    [Header("一週間の記録画面用")]
    [SerializeField]
    private Text m_RecordTitle;
    [SerializeField]
    private GameObject m_RecodeScrollBaseObject;
    [SerializeField]
    private Text m_RecordPeriod;
    [SerializeField]
    private Text m_RecordWeakTitle;
    /// <summary>
    /// Record group objects and buttons, kept as inspector arrays for the weekly record screen.
    /// </summary>
    [SerializeField]
    private GameObject[] m_RecodeGroupObj;
    [SerializeField]
    private Button[] m_RecodeGroupButton;
    /// <summary>
    /// UpdateRecodeGraph indexes this array by (int)eRECODE_TYPE, so its elements must follow the
    /// enum order, and each needs a "SelectFrame" child.
    /// </summary>
    [SerializeField]
    private Button[] m_RecordTypeButton;
    [SerializeField]
    private GameObject m_GraphLineRender;
    /// <summary>
    /// Three axis labels: top, middle and bottom. UpdateRecodeGraph fills only the middle one when
    /// the score range is flat, and only the top and bottom ones otherwise.
    /// </summary>
    [SerializeField]
    private Text[] m_GraphScoreText;
    /// <summary>
    /// One total-record panel per record type, in eRECODE_TYPE order. ReceiveRecodeListInit expects
    /// each panel to have "Acce/Num" and "MyRank/Rank" text children.
    /// </summary>
    [SerializeField]
    private GameObject[] m_TotalRecodeScoreObject;
    #endregion
    /// <summary>ソートポップアップ</summary>
    private cSortPopup m_SortPopup;
    /// <summary>現在選択中の実績タイプのボタン</summary>
    private Button m_NowSelectRecordTypeButton;
    /// <summary>実績グループ</summary>
    private eRECODE_GROUP m_RecodeGroup = eRECODE_GROUP.TOTAL;
    /// <summary>都道府県ID(エリア)</summary>
    private int m_PrefectureId = 0;
    /// <summary>ルートリストのindex</summary>
    private int m_RouteIdIndex = 0;
    /// <summary>ルートidの配列</summary>
    private int[] m_RouteIdArray;
    /// <summary>ランキングの実績タイプ</summary>
    private eRECODE_TYPE m_RankingListRecodeType = eRECODE_TYPE.PLAY;
    /// <summary>ランキングタイプ 累計か月間か</summary>
    private eRANKING_TYPE m_RankingListType = eRANKING_TYPE.TOTAL;
    /// <summary>ランキングのソートタイプ</summary>
    private int m_RankingSortType = 0;
    /// <summary>順位表示をリセットかどうか</summary>
    private bool m_RankingMyRankUpdate = false;
    /// <summary>スクロールビューに追加するヒエラルキーの親</summary>
    private GameObject m_RankingListParent;
    /// <summary>ランキングのリスト内要素がない場合に表示するテキストオブジェクト</summary>
    private GameObject m_ListEmptyTextObj;
    /// <summary>グラフの期間</summary>
    private string[] m_GraphDataPeriod = new string[System.Enum.GetNames(typeof(eRECODE_TYPE)).Length];
    /// <summary>グラフのデータ</summary>
    private cGraphData[,] m_GraphData
        = new cGraphData[System.Enum.GetNames(typeof(eRECODE_TYPE)).Length, GRAPH_DAYS];
    /// <summary>累計の記録</summary>
    private int[] m_TotalRecodeValue
        = new int[System.Enum.GetNames(typeof(eRECODE_TYPE)).Length];
    /// <summary>累計の記録から出す順位</summary>
    private int[] m_TotalRecodeRank
        = new int[System.Enum.GetNames(typeof(eRECODE_TYPE)).Length];
    /// <summary>フレンドの記録から出す順位</summary>
    private int[] m_TotalRecodeFriendRank
        = new int[System.Enum.GetNames(typeof(eRECODE_TYPE)).Length];
    /// <summary>
    /// Rows per ranking page. The server offset is (page - 1) * 20, and page counts round
    /// ranking_total up to multiples of 20.
    /// </summary>
    private static readonly int RANKING_LIST_MAXNUM = 20;
    /// <summary>
    /// Cap on the number of ranking pages. Together with 20 rows per page it makes 4000 the highest
    /// rank shown by number; larger ranks display as "4000位圏外".
    /// </summary>
    private static readonly int RANKING_LIST_PAGE_MAXNUM = 200;
    /// <summary>駅の発見番号と発見状態のリスト Key = 駅のID, Value = 0:まだ見たことがないか隠れている,1:新規,2:保有</summary>
    private Dictionary<int, int> m_StationNewDictionary = new Dictionary<int, int>();
    /// <summary>県の新規発見している数のリスト Key = 都道府県のタイプ, Value = 発見してない数</summary>
    private Dictionary<int, int> m_PrefectureNewDictionary = new Dictionary<int, int>();
    /// <summary>表示用のソートボタンの名前</summary>
    private static readonly string[] m_SortButtonName = { "勝利数", "自分付近" };
    /// <summary>実績の名前onlyテキストでやりくり</summary>
    private static readonly string[] m_RecodeTypeName 
        = { "対戦した回数", "優勝した回数", "2位になった回数", "3位になった回数", "4位になった回数",
            "目的地１位になった回数", "目的地２位になった回数", "目的地３位になった回数","目的地４位になった回数", 
            "チャレンジミッションの達成数", "デイリーミッションの達成数", "運行距離","停車した駅の数",
            "踏破した路線の数", "獲得したコインの数", "獲得したカードの数" };
    /// <summary>
    /// Unit suffixes indexed by eRECODE_TYPE, in the same order as m_RecodeTypeName. Both arrays
    /// have 16 entries, PLAY through CARD, so the platinum rank types have no entry and
    /// GetRecodeString never indexes them.
    /// </summary>
    private static readonly string[] m_RecodeSignName 
        = { "回", "回", "回", "回", "回", "回", "回", "回","回", string.Empty, string.Empty, "km", "駅", string.Empty, "枚", "枚" };
    /// <summary>
    /// Screen titles indexed by eRECODE_GROUP: 0 TOTAL, 1 WEAK.
    /// </summary>
    private static readonly string[] m_RecodeTitleName = { "各種ランキング", "運転の記録" };
    /// <summary>グラフの表示日数</summary>
    private static readonly int GRAPH_DAYS = 7;
    /// <summary>DBのプラチナランクからクライアントのプラチナランクへの変換</summary>
    private static readonly ePLATINUM_TYPE[] m_DBPlatinumRankToCliantPlatinumRank
        = { ePLATINUM_TYPE.NONE, ePLATINUM_TYPE.G, ePLATINUM_TYPE.S, ePLATINUM_TYPE.A, ePLATINUM_TYPE.B, ePLATINUM_TYPE.C, ePLATINUM_TYPE.N };
    /// <summary>クライアントのプラチナランクからDBのプラチナランクへの変換</summary>
    private static readonly int[] s_CliantPlatinumRankToDBPlatinumRank = { 0, 6, 5, 4, 3, 2, 1 };
    /// <summary>ランキングが空の場合に表示するセリフのID</summary>
    private static readonly int RANKING_LIST_SERIF_DATA_ID = 171;
    /// <summary>
    /// Page count and 1-based current page, shared by the normal and platinum rankings. For
    /// example, page 3 requests rows starting at offset (3 - 1) * 20 = 40.
    /// </summary>
    private int m_RankingListTotalPage = 1;
    private int m_RankingListNowPage = 1;

////////////////////新\
    #region inspector新
    [Header("新　メイン画面")]
    [SerializeField]
    private GameObject m_goPRGraphp;

    /// <summary>
    /// Template for one month column of the platinum graph. SetPRankGraph clones it 12 times into
    /// the graph content.
    /// </summary>
    [SerializeField]
    private GameObject m_goLine;
    /// <summary>
    /// Board that SetPRBoard fills with this month's points and ranks, last month's ranks and the
    /// yearly result.
    /// </summary>
    [SerializeField]
    private GameObject m_goPRPointBoard;
    /// <summary>
    /// Own-rank panel on the platinum ranking screen, filled by UpdateRankingListPla.
    /// </summary>
    [SerializeField]
    private Transform m_tfPRMyRanking;

    [Header("新　停車駅画面")]
    [SerializeField]
    private Transform m_tfRouteSelectButton;
    /// <summary>
    /// Parent of the route buttons. SetRouteList highlights its child named "1" at startup.
    /// </summary>
    [SerializeField]
    private Transform m_tfSelectRouteList;

    /// <summary>
    /// Route header showing the name and the completion icon. SetStation updates both.
    /// </summary>
    [SerializeField]
    private GameObject m_goRoute;
    /// <summary>
    /// Parent of the station cells. SetStation destroys its children and refills it for each route.
    /// </summary>
    [SerializeField]
    private GameObject m_goStationList;
    /// <summary>
    /// Template for one station cell. It needs "Text", "Button" and "Line" children.
    /// </summary>
    [SerializeField]
    private GameObject m_goStopStation;

    /// <summary>
    /// Route-select panel whose "Succeed/NumBG/Num" text shows completed routes over total routes.
    /// </summary>
    [SerializeField]
    private Transform m_tfSelectRoute;
    /// <summary>
    /// Station detail popup root, activated by OnSelectList.
    /// </summary>
    [SerializeField]
    private Transform m_tfSelectPop;

    [Header("webview")]
    [SerializeField]
    private RectTransform m_rtWebViewTgt = null;
    [SerializeField]
    private UnityEngine.UI.Text m_WebViewTitle;

    /// <summary>
    /// Tutorial controller. Start replaces it with the controller on the "TutorialArea2" child when
    /// the user's area type is EAST, and OnOpen skips it when it is null.
    /// </summary>
    [Header("チュートリアル関連")]
    [Tooltip("操作クラス")]
    [SerializeField]
    private cLobbyTutorialController m_TutorialController;

    [Header("フレンドホームポップアップ関連")]
    [SerializeField]
    private GameObject m_goFriendHomePopup;

    /// <summary>
    /// UpdateRankingList indexes m_PRSprite by each row's platinum type, so it needs one sprite for
    /// every type value the server returns.
    /// </summary>
    [Header("プラチナランク画像")]
    [SerializeField]
    private Sprite[] m_PRSprite;
    /// <summary>
    /// Platinum graph scroll view. GraphPrevSet writes its horizontal position, where 0 is the left
    /// end and 1 the right end.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.ScrollRect m_graph_rect;

    /// <summary>
    /// Tab images for "all" and "around me" on both ranking screens. OnRankingInit and
    /// OnClickTabButton swap their sprites between on and off.
    /// </summary>
    [SerializeField]
    private GameObject m_PRRankingTabAll;
    [SerializeField]
    private GameObject m_PRRankingTabMy;
    [SerializeField]
    private GameObject m_RankingTabAll;
    [SerializeField]
    private GameObject m_RankingTabMy;

    /// <summary>
    /// 0 after OnRankingInit (no tab chosen yet), 1 for the whole ranking, 2 for the rows around
    /// the user.
    /// </summary>
    private int m_tabSelect = 0;    //タブ選択
    /// <summary>
    /// Set by OnSetRankingType. 1 sends PLATINUMRANKING from OnClickTabButton; any other value
    /// sends RANKING.
    /// </summary>
    private int m_rankingType = 0;  //ランキングタイプ
    /// <summary>
    /// Holder reused for every server notification in Notify. Each entry overwrites its fields.
    /// </summary>
    private cSceneTravelDiary.cConnectInfo m_ConnectInfo = new cSceneTravelDiary.cConnectInfo();

    #endregion
    /// <summary>
    /// Route button that is currently highlighted. SelectRoute resets its sprite when another route
    /// is chosen.
    /// </summary>
    private Transform m_tfSelectNow;
    /// <summary>
    /// URL composed by OnWebViewTitle and opened by OnWebViewOpen.
    /// </summary>
    private string m_WebURL; // 設定されたURLをここの変数に保存


    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Start()
    {
        // The base start runs first, before this scene loads its own prefabs and issues requests.
        base.Start();

        //チュートリアル
        if (cSystem.PrefMgr.UserData.Basic.AreaType == (int) cnEast_West.cnEast_West_Define.EAST)
        {
            // In the EAST area, the tutorial controller comes from the "TutorialArea2" child and
            // replaces the inspector value.
            m_TutorialController= transform.Find("TutorialArea2").GetComponent<cLobbyTutorialController>();
        }

        //プレハブを読み込む
        m_SelectRoutePrefab = Resources.Load("Prefab/TravelDiary/TravelSelectRoureList") as GameObject;
        m_SelectStationPrefab = Resources.Load("Prefab/TravelDiary/TravelSelectStationList") as GameObject;
        
        m_SoundPrefabOk = Resources.Load<GameObject>("Prefab/Audio/SE/se1");
        m_SoundPrefabCancel = Resources.Load<GameObject>("Prefab/Audio/SE/se2");

        // UpdownUI is created from Resources only when no object with that name is found.
        GameObject updownUI = GameObject.Find("UpdownUI");
        if (updownUI == null)
        {
            updownUI = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/UI/UpdownUI"));
        }

        m_GraphLinePrefab = Resources.Load("Prefab/TravelDiary/GraphLine") as GameObject;
        m_GraphEndPointPrefab = Resources.Load("Prefab/TravelDiary/GraphEndPoint") as GameObject;
        m_GraphDayTextPrefab = Resources.Load("Prefab/TravelDiary/GraphDay") as GameObject;

        // The sort popup is placed under PopupCanvas with worldPositionStays false, so its layout
        // values stay as authored. It stays hidden until OnSortButton opens it. PopupCanvas must
        // exist, or reading .transform from the failed Find throws.
        GameObject sortPopup = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/UI/SortPopup"));
        sortPopup.transform.SetParent(GameObject.Find("PopupCanvas").transform, false);
        sortPopup.SetActive(false);
        m_SortPopup = sortPopup.GetComponent<cSortPopup>();

        //データベースから情報を受信開始
        cSystem.ServerMgr.Connect_GetUserStopStation(this, cSystem.PrefMgr.UserData.Basic.UserId);

        //行動ログ登録
        cSystem.SetBehaviorLog( 700001, "旅日記：遷移", false);

        // The stop-station request issued just above starts the reply chain that Notify continues:
        // stop stations, then travelled routes, then platinum rank, after which the first screens
        // are built.
        cSystem.ChangeSound(this, cSystem.eBgmType.Home);
    }


    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // GraphUpdate runs every frame, so the platinum graph connector lines are recomputed from
        // the current marker positions while the scroll view moves.
        GraphUpdate();
    }

////////////新\
    public void SetTutorialText(GameObject go, int self_id)
    {
        // Regex.Unescape turns escape sequences stored in the serif body, such as a backslash-n,
        // into real characters before the text is shown.
        Text text = go.gameObject.transform.GetComponent<Text>();
        text.text = System.Text.RegularExpressions.Regex.Unescape(cSystem.DatabaseMgr.GetSerifData(self_id).serif_body);
    }

    //チュートリアル表示チェック
    public void TutorialCheck(int tutorial)
    {
        // Tutorials 1, 2 and 3 map to the single bits 512, 1024 and 2048 of ProgressNum. A set bit
        // sends TRANSITION. Any other tutorial number leaves the flag at 0, so the test is always
        // false and SWITCH_2 is sent.
        int flag = 0;
        switch (tutorial)
        {
        case 1:
            flag = 512;//フラグ
            break;
        case 2:
            flag = 1024;//フラグ
            break;
        case 3:
            flag = 2048;//フラグ
            break;
        }

        //フラグ
        if ((cSystem.PrefMgr.UserData.Login.ProgressNum & flag) != 0)
        {
            //遷移
            TransitionFSM("TRANSITION");
        }
        else
        {
            //遷移
            TransitionFSM("SWITCH_2");
        }
    }

    //チュートリアルフラグ
    public void SetTutorialFlag(int tutorial)
    {
        // Uses the same bit mapping as TutorialCheck. It adds the bit to the local ProgressNum and
        // sends the whole value to the server; with 512 already set, tutorial 2 gives 512 + 1024 =
        // 1536. Adding only equals setting the bit while that bit is clear.
        int flag = 0;
        switch (tutorial)
        {
        case 1:
            flag = 512;//フラグ
            break;
        case 2:
            flag = 1024;//フラグ
            break;
        case 3:
            flag = 2048;//フラグ
            break;
        }
        //localチュートフラグ
        cSystem.PrefMgr.UserData.Login.ProgressNum += flag;

        //サーバへ送り
        cSystem.ServerMgr.Connect_SaveTutorialProgress(this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.PrefMgr.UserData.Login.ProgressNum);
    }

    /// <summary>
    /// チュートリアルオープン
    /// </summary>
    public void OnOpen()
    {
        //チュートリアル操作クラス未定義チェックを追加
        if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.TravelDiary) && m_TutorialController)
        {
            // The tutorial opens only while the TravelDiary tutorial is unfinished and a
            // controller exists.
            m_TutorialController.SafeSetActivate(true);
        }
    }


    /// <summary>
    /// 通知を受け取る
    /// </summary>
    /// <param name="subject"></param>
    /// <returns></returns>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        //エラー表示のポップアップトリガーかどうかのフラグ
        bool IsErrorPopup = true;

        // Notifications are dispatched on the sender type: server replies, this scene's own asset
        // notifications, and asset-bundle manager notifications. A null subject or null data skips
        // straight to the final base call.
        if (subject != null && subject.SubjectData != null)
        {
            if (subject is cServerConnectManager)
            {
                // Entries are handled in order. IsErrorPopup is set once for the whole call, so a
                // suppressed or shown error in one entry affects the return value.
                for (int loop = 0; loop < subject.SubjectData.Count(); loop++)
                {
                    switch (subject.SubjectData[loop].Command)
                    {
                    case cnxDefine.eSendType.ConnectFinished:
                    case cnxDefine.eSendType.ServerError:
                        // サーバからのメッセージを保管
                        if (subject.SubjectData[loop].Command == cnxDefine.eSendType.ConnectFinished)
                        {
                            // ConnectFinished arguments are [0] the connect type, [1] the reply
                            // object and [2] the connection flag. Code is reset to 0 so a value
                            // from an earlier error does not remain.
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[loop].Argument[0];
                            m_ConnectInfo.Code = 0;
                            m_ConnectInfo.Data = subject.SubjectData[loop].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[loop].Argument[2];
                            m_ConnectInfo.Message = string.Empty;
                        }
                        else if (subject.SubjectData[loop].Command == cnxDefine.eSendType.ServerError)
                        {
                            // ServerError arguments are [0] the connect type, [1] the message, [2]
                            // the request and [3] the error code. Data is cleared, so the type
                            // handlers below see a null reply.
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[loop].Argument[0];
                            m_ConnectInfo.Message = (string)subject.SubjectData[loop].Argument[1];
                            m_ConnectInfo.Request = (int)subject.SubjectData[loop].Argument[2];
                            m_ConnectInfo.Code = (int)subject.SubjectData[loop].Argument[3];
                            m_ConnectInfo.Data = null;

                            // 特定の通信エラーならポップアップを表示しない
                            switch (m_ConnectInfo.Code)
                            {
                            // These codes, and any code not listed, keep IsErrorPopup true and
                            // lead to CONNECT_ERROR below.
                            case 20012:
                            case 20014:
                            case 20016:
                            case 20000:
                                // 元々のエラーコードに戻しているので処理無し
                                break;
                            // These three codes clear IsErrorPopup and continue into the type
                            // switch with null Data. Ranking replies then render an empty list and
                            // platinum rank gets an empty object, while stop-station,
                            // travelled-route and week-history replies still send CONNECT_ERROR.
                            case 20013:
                            case 20015:
                            case 20017:
                                // 上記の場合はエラーポップアップを表示しない
                                IsErrorPopup = false;
                                break;
                            default:
                                // ここは通らない
                                break;
                            }

                            // This break leaves the Command switch and skips the type handlers for
                            // this entry. Because IsErrorPopup is now false, Notify returns true
                            // without calling base.Notify.
                            if (IsErrorPopup)
                            {
                                //エラーを無情に
                                TransitionFSM("CONNECT_ERROR");
                                IsErrorPopup = false;
                                break;
                            }
                        }

                        // The type dispatch handles both finished connections and suppressed
                        // errors. A finished reply whose Data has the wrong type ends up as null
                        // and is handled like a failed one.
                        switch (m_ConnectInfo.Type)
                        {
                        // First step of the startup chain.
                        case cServerConnectManager.eConnectType.GetUserStopStation :
                            cServerConnectManager.cReceiveGetUserStopStation stopStation = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetUserStopStation;

                            if (stopStation == null)
                            {
                                TransitionFSM("CONNECT_ERROR");
                            }
                            else
                            {
                                // ユーザーの停車駅情報を初期化
                                cSystem.PrefMgr.UserData.InitUserStopStation(stopStation);
                                // InitUserStopStation must run before InitTravelDiary, which reads
                                // UserStopStation from the same preference data. The request that
                                // follows continues the chain.
                                cSystem.ServerMgr.Connect_GetTravelledRoute(this, cSystem.PrefMgr.UserData.Basic.UserId);
                            }
                            break;

                        case cServerConnectManager.eConnectType.GetTravelledRoute :
                            // The travelled-route data must exist before SetRouteList runs in the
                            // platinum-rank step; the platinum-rank request comes next.
                            m_TravelledRouteInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetTravelledRoute;
                            if (m_TravelledRouteInfo == null)
                            {
                                TransitionFSM("CONNECT_ERROR");
                            }
                            else
                            {
                                cSystem.ServerMgr.Connect_GetPlatinumRank(this, cSystem.PrefMgr.UserData.Basic.UserId);
                            }
                            break;

                        case cServerConnectManager.eConnectType.GetPlatinumRank:
                            // A missing reply becomes an empty object with null ranking_list and
                            // user_rank, which SetPRBoard and SetPRankGraph accept.
                            m_MyPlatinumRankInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetPlatinumRank;
                            if (m_MyPlatinumRankInfo == null)
                            {
                                m_MyPlatinumRankInfo = new cServerConnectManager.cReceiveGetPlatinumRank();
                            }
                            SetPRBoard();
                            SetPRankGraph();

                            // The first arrival builds the dictionaries, the route list and the
                            // station strip once. Later arrivals, such as when OnRankingListUpdate
                            // fetches the rank first, take the else branch.
                            if (!m_Initialize)
                            {
                                // 初期化
                                InitTravelDiary();
                                SetRouteList();
                                TransitionFSM("TRANSITION");
                            }
                            else
                            {
                                // With no cached platinum page, the current page is requested, for
                                // example offset 0 for page 1. Otherwise the cached page is
                                // redrawn so the own-rank panel picks up the new rank info.
                                if (m_Ranking_data == null)
                                {
                                    cSystem.ServerMgr.Connect_GetPlatinumRankingInfo(this,
                                        cSystem.PrefMgr.UserData.Basic.UserId, (m_RankingListNowPage - 1) * RANKING_LIST_MAXNUM, RANKING_LIST_MAXNUM);
                                }
                                else
                                {
                                    UpdateRankingListPla(m_Ranking_data);
                                }
                                TransitionFSM("TRANSITION");
                            }
                            break;
                        case cServerConnectManager.eConnectType.GetHistoryRankingInfo:
	                        // getHistoryRankingInfoとgetHistoryMonthRankingInfo,getPlatinumRankingInfo取得に変更
                        case cServerConnectManager.eConnectType.GetHistoryMonthRankingInfo:
                        case cServerConnectManager.eConnectType.GetPlatinumRankingInfo:
                            // All three ranking replies share one shape, so one null check and one
                            // fallback cover them.
                            cServerConnectManager.cReceiveGetRankingInfo info = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetRankingInfo;

                            if (info == null)
                            {
                                // A finished connection with an unusable reply still has
                                // IsErrorPopup true and goes to CONNECT_ERROR. For suppressed
                                // error codes an empty reply is rendered instead, so the screen
                                // shows the empty-list text.
                                if (IsErrorPopup)
                                {
                                    // エラーを無情に
                                    TransitionFSM("CONNECT_ERROR");
                                    break;
                                }

                                // 下記、通信エラーは処理無し(オフライン対応)
                                info = new cServerConnectManager.cReceiveGetRankingInfo();
                            }

                            // ランキングリスト更新
                            if(m_ConnectInfo.Type != cServerConnectManager.eConnectType.GetPlatinumRankingInfo)
                            {
                                UpdateRankingListAll(info);
                            }
                            else
                            {
                                UpdateRankingListPla(info);
                            }

                            TransitionFSM("TRANSITION");
                            // The own-page jump requested by a tab or sort choice is cleared after
                            // one rendered reply, so later paging keeps the page the user picks.
                            m_RankingMyRankUpdate = false;
                            break;


                        // The week-history reply fills the graphs and totals through
                        // ReceiveRecodeListInit.
                        case cServerConnectManager.eConnectType.GetUserWeekHistory:
                            cServerConnectManager.cReceiveGetUserWeekHistory weekHistory = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetUserWeekHistory;
                            if (weekHistory == null)
                            {
                                TransitionFSM("CONNECT_ERROR");
                            }
                            else
                            {
                                ReceiveRecodeListInit(weekHistory);
                                TransitionFSM("TRANSITION");
                            }
                            break;
                        }

                        break;
                    }
                }
            }

            else if (subject is cSceneTravelDiary)
            {
                // Own GetAssetBundle notifications carry a GameObject in Argument[0]. Only objects
                // that have an AudioSource are used.
                for (int loop = 0; loop < subject.SubjectData.Count(); loop++)
                {
                    switch (subject.SubjectData[loop].Command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:
                            // バッファを取得
                            GameObject buffer = (subject.SubjectData[loop].Argument[0]) as GameObject;
                            if (buffer != null)
                            {
                                AudioSource sourceBuffer = buffer.GetComponent<AudioSource>();
                                if (sourceBuffer != null)
                                {
                                    // BGMファイルならサウンドマネージャで管理する。
                                    // voice_(num).mp3はボイスファイルなので同様に管理する。
                                    if (sourceBuffer.name.StartsWith("bgm"))
                                    {
                                        // Sources whose name starts with "bgm" become the main
                                        // BGM: the snapshot and listener are switched on before
                                        // the source is registered and played with zero timing
                                        // values. Other audio is only registered.
                                        cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0.0f);
                                        cSystem.AudioMgr.ActiveListener(true);
                                        cSystem.AudioMgr.RegisterDirect(sourceBuffer);
                                        cSystem.AudioMgr.PlayBGM(sourceBuffer.name, 0.0f, 0.0f);
                                    }
                                    else
                                    {
                                        cSystem.AudioMgr.RegisterDirect(sourceBuffer);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            /*------------------------------------*/
            /* AssetBundleManager通知              */
            /*------------------------------------*/
            else if (subject is cAssetBundleManager)
            {
                // The asset-bundle manager's GetAssetBundle notifications get the same audio
                // handling as the scene's own.
                for (int loop = 0; loop < subject.SubjectData.Count(); loop++)
                {
                    switch (subject.SubjectData[loop].Command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:

                            // バッファを取得
                            GameObject buffer = (subject.SubjectData[loop].Argument[0]) as GameObject;
                            if (buffer != null)
                            {
                                AudioSource sourceBuffer = buffer.GetComponent<AudioSource>();
                                // ここではAudioSource以外を反映できない
                                if (sourceBuffer)
                                {
                                    // BGMファイルならサウンドマネージャで管理する。
                                    // voice_(num).mp3はボイスファイルなので同様に管理する。
                                    if (sourceBuffer.name.StartsWith("bgm"))
                                    {
                                        cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0.0f);
                                        cSystem.AudioMgr.ActiveListener(true);
                                        cSystem.AudioMgr.RegisterDirect(sourceBuffer);
                                        cSystem.AudioMgr.PlayBGM(sourceBuffer.name, 0.0f, 0.0f);
                                    }
                                    else
                                    {
                                        cSystem.AudioMgr.RegisterDirect(sourceBuffer);
                                    }
                                }
                            }

                            break;
                    }
                }
            }
        }


        // エラーポップアップを表示するなら
        if (IsErrorPopup)
        {
            // 以下の処理ははcScene.csの親クラス処理
            return base.Notify(subject);
        }
        // Reached when IsErrorPopup is false, after CONNECT_ERROR was already sent or a code was
        // suppressed; in that case base.Notify is skipped.
        return true;
    }

    /// <summary>
    /// 配列からの中から最大値の数値を返す
    /// </summary>
    /// <param name="nums">配列</param>
    /// <returns></returns>
    public int Max(params int[] nums)
    {
        // An empty argument list returns 0. Otherwise the largest value wins, for example Max(3,
        // 9, 4) = 9.
        if (nums.Length == 0)
        {
            return 0;
        }
        int numMax = nums[0];
        for (int i = 1; i < nums.Length; i++)
        {
            numMax = (numMax > nums[i]) ? numMax : nums[i];
        }

        return numMax;

    }
    /// <summary>
    /// Mirrors Max: an empty list returns 0. Because SetPRankGraph pads its columns with zero
    /// ranks, Min there is 0 whenever a padded column exists.
    /// </summary>
    public int Min(params int[] nums)
    {
        if (nums.Length == 0)
        {
            return 0;
        }
        int numMin = nums[0];
        for (int i = 1; i < nums.Length; i++)
        {
            numMin = (numMin < nums[i]) ? numMin : nums[i];
        }
        return numMin;

    }

    //-------------------------------
    // プラチナグラフ作成
    //-------------------------------
    public void SetPRankGraph()
    {
        // level is indexed by the platinum type as the server sends it: 0 for no rank, 1 through 6
        // for the ranked classes. LG maps the same type to the two-digit number in the
        // "travellog_graph_crass" sprite names, so type 1 uses 06 and type 6 uses 01.
        string[] level = { "-", "神", "S", "A", "B", "C", "初" };
        int[] LG = { 0, 6, 5, 4, 3, 2, 1 };

        List<cPRGraph> list = new List<cPRGraph>();

        //旅日記表示時間を１２ヶ月の範囲から探す
        int cnt = 0;
        int cnt2 = 0;
        // Walks back one month at a time from cSystem.m_NowTime, for up to 12 months, looking for
        // a ranking_list entry whose aggregate_date year and month match. cnt2 ends as that
        // entry's index, or -1 after 12 misses. aggregate_date must begin with numeric year and
        // month parts separated by '-', or int.Parse throws.
        while (true)
        {
            cnt++;
            if (cnt == 13) {
                cnt2 = -1;
                break;
            }

            System.DateTime dt = cSystem.m_NowTime();

            dt = dt.AddMonths(-cnt);
            int year = dt.Year;
            int month = dt.Month;
            bool finFlg = false;
            
            if (m_MyPlatinumRankInfo.ranking_list != null)
            {
                for (int i = 0; i < m_MyPlatinumRankInfo.ranking_list.Length; i++)
                {
                    var val = m_MyPlatinumRankInfo.ranking_list[i];
                    string[] aryDate = val.aggregate_date.Split('-');
                    int year2 = int.Parse(aryDate[0]);
                    int month2 = int.Parse(aryDate[1]);
                    if (year == year2 && month == month2)
                    {
                        //一致した場合は抜ける
                        cnt2 = i;
                        finFlg = true;
                        break;
                    }
                }
            }
            if (finFlg) {
                break;
            }
        }

        // There are always 12 columns. Entries beyond ranking_list (or all 12 when it is null)
        // become placeholders with type 0 and rank 0, so only real entries get rank markers.
        for (int i = 0; i < 12; i++)
        {
            if (m_MyPlatinumRankInfo.ranking_list != null &&
                i < m_MyPlatinumRankInfo.ranking_list.Length)
            {
                var val = m_MyPlatinumRankInfo.ranking_list[i];
                list.Add(new cPRGraph(val.type, val.rank, val.aggregate_date, val.whole_rank));
            }
            else
            {
                list.Add(new cPRGraph(0, 0, string.Empty, 0));
            }
        }


        if (cnt2 <= 0)
        {
            cnt2 = 1;
        }

        //初期データ
        Transform tfScroll = m_goPRGraphp.Child("Viewport/Content").transform;
        //ランKが大きい位置を特定する
        List<int> lRank = new List<int>();
        foreach (cPRGraph g in list)
        {
            lRank.Add(g.m_Ranking);
        }
        int MaxPRank = Max(lRank.ToArray());
        int MinPRank = Min(lRank.ToArray());
        float sabun = MaxPRank - MinPRank;

        //元の位置
        int y = 250;
        // Layout values: y (250) scales the marker height, y2 (0) is the lowest allowed height,
        // and sabun2 (30) is added to every marker.
        int y2 = 0;
        int sabun2 = 30;

        foreach (cPRGraph g in list)
        {
            // One column per month, parented under the graph content in list order. Its
            // "TextFrame/Text" shows the aggregate date string.
            GameObject lobj = Instantiate(m_goLine);
            lobj.SetActive(true);
            lobj.SafeSetParent(tfScroll);

            lobj.GetComponentInChild<Text>("TextFrame/Text").text = g.m_Date;

            //プラチナランクがあったらラインを追加
            if (g.m_PRank > 0)
            {
                // Ranked columns show the marker, a label such as "S級\n12位" built from level and
                // m_Ranking, and the class sprite.
                lobj.Child("PRank").SetActive(true);
                lobj.GetComponentInChild<Text>("PRank/Text").text = string.Format("{0}級\n{1}位", level[g.m_PRank], g.m_Ranking);
                lobj.GetComponentInChild<Image>("PRank").sprite = SetAtlasData("travellog_graph_crass" + LG[g.m_PRank].ToString("D2"));

                // Height: wNum = sabun - whole_rank, raised to 1 if it is not positive, then x =
                // 250 / sabun * wNum, floored at 0, and the anchored y is x + 30. For example,
                // column ranks spanning 0..50 give sabun 50; a whole_rank of 10 gives wNum 40, x =
                // 5 * 40 = 200 and y 230. A smaller whole_rank places the marker higher.
                float gNum = g.m_Whole_rank;
                float wNum = sabun - gNum;
                //最大値が０の場合は１を入れて最大値を０から１に変更する
                if (wNum <= 0) { wNum = 1; }
                float x = 0;

                //差額※100%（１が一番悪い）の場合の位置を算出する
                x = y / (float)sabun;
                //差額 ×100％
                x = x * wNum;
                if(x < y2) { x = y2; }
                
                //ｘy座標セット
                lobj.GetComponentInChild<RectTransform>("PRank").SetAnchoredPositionY(x + sabun2);
            }
        }
    }
    /// <summary>
    /// Positions the graph scroll horizontally, from 0 at the left end to 1 at the right end.
    /// </summary>
    public void GraphPrevSet(float grap_pos)
    {
        m_graph_rect.horizontalNormalizedPosition = grap_pos;
    }
    /// <summary>
    /// Works from the last column back to the second. Each column's "PRank/Line" is stretched and
    /// rotated toward the previous column's marker using world positions. The walk returns at index
    /// 0 because the first column has no predecessor.
    /// </summary>
    public void GraphUpdate()
    {
        GameObject tfScroll = m_goPRGraphp.Child("Viewport/Content");
        for (int i = tfScroll.transform.childCount - 1; i >= 0; i--)
        {
            if(i == 0)
            {
                return;
            }

            Transform child = tfScroll.transform.GetChild(i);
            //ラインを伸ばす
            Vector3 pos = child.GetComponentInChild<RectTransform>("PRank").position;

            Vector3 xy = tfScroll.transform.GetChild(i - 1).GetComponentInChild<RectTransform>("PRank").position;

            // When the previous column has no active marker, this column's line is hidden.
            if (!tfScroll.transform.GetChild(i - 1).Child("PRank").gameObject.activeSelf)
            {
                child.GetComponentInChild<RectTransform>("PRank/Line").SafeSetActivate(false);
            }

            //距離を算出　三平方の定理
            float base_a = pos.x - xy.x;
            float base_b = pos.y - xy.y;
            // Pythagoras on the world offset. An offset of (30, 40) gives length 50, a line width
            // of 50 * 1.35 = 67.5 at height 3, and atan2(40, 30) ≈ 53.13 degrees.
            float lenght = Mathf.Sqrt(Mathf.Pow(base_a, 2) + Mathf.Pow(base_b, 2));
            child.GetComponentInChild<RectTransform>("PRank/Line").sizeDelta = new Vector2(lenght * 1.35f, 3);
            //角度を算出
            float rad = Mathf.Atan2(base_b, base_a);
            float degree = rad * Mathf.Rad2Deg;
            //角度修正
            child.Child("PRank/Line").eulerAngles = new Vector3(0, 0, degree);

            child.Child("PRank/Line").SafeSetActivate(false);
        }
    }
    //-------------------------------
    // プラチナ情報更新
    //-------------------------------
    public void SetPRBoard()
    {
        string[] level = { "-", "神", "S", "A", "B", "C", "初" };

        cServerConnectManager.cRankData thisMonth = new cServerConnectManager.cRankData();
        cServerConnectManager.cRankData lastMonth = new cServerConnectManager.cRankData();
        cServerConnectManager.cRankData yearlyPR = new cServerConnectManager.cRankData();
        // Default cRankData objects stand in when the rank info or user_rank is missing, so the
        // texts below still format. level[type] requires each type to be between 0 and 6.
        if (m_MyPlatinumRankInfo != null && m_MyPlatinumRankInfo.user_rank != null)
        {
            thisMonth = m_MyPlatinumRankInfo.user_rank.this_month;
            lastMonth = m_MyPlatinumRankInfo.user_rank.past_month;
            yearlyPR = m_MyPlatinumRankInfo.user_rank.year_rank;
        }

        //本月
        m_goPRPointBoard.GetComponentInChild<Text>("ThisMonth").text = string.Format("{0:#,0}pt", thisMonth.point);
        // The points line above uses {0:#,0}, which adds group separators, so 12345 points show as
        // "12,345pt". The rank lines show the overall rank, the class name from level and the rank
        // within the class.
        m_goPRPointBoard.GetComponentInChild<Text>("ThisMonthRank").text
            = string.Format("全体　{0}位／{1}級　{2}位", thisMonth.whole_rank, level[thisMonth.type], thisMonth.rank);
        //先月
        m_goPRPointBoard.GetComponentInChild<Text>("LastMonth").text
            = string.Format("全体　{0}位／{1}級　{2}位", lastMonth.whole_rank, level[lastMonth.type], lastMonth.rank);

        //年間
        m_goPRPointBoard.GetComponentInChild<Text>("YearlyPR").text
            = string.Format("{0}pt／{1}位", yearlyPR.point, yearlyPR.rank);
    }

    //-------------------------------
    // 停車駅および路線リスト更新
    //-------------------------------
    public void SetRouteList()
    {
        //全停車駅と路線を生成
        //停車した駅・停車してない駅
        //route
        //  Button Route
        int[] routeId = cSystem.DatabaseMgr.GetRouteId2();
        // Builds one button per route in GetRouteId2 order. The stopped count comes from the
        // travelled entry's station_ids and the total from the route's stop_station_ids, shown as,
        // for example, "停車した駅数：3/12".
        foreach (int id in routeId)
        {
            cServerConnectManager.cRouteData route = cSystem.DatabaseMgr.GetRouteInfo(id);
            string[] stationId = route.stop_station_ids.Split('_');
            int cnt = 0;
            int trIndex = -1;
            // If a route id appears more than once in the travelled data, the last matching index
            // wins.
            for (int i = 0; i < m_TravelledRouteInfo.route_num; i++)
            {
                if (m_TravelledRouteInfo.route_data[i].route_id == id)
                {
                    trIndex = i;
                }
            }
            if (trIndex >= 0)
            {
                string[] trainStationId = m_TravelledRouteInfo.route_data[trIndex].station_ids.Split('_');
                cnt = trainStationId.Length;
            }
            else
            {
                cnt = 0;
            }

            //作成
            Transform select_button = Instantiate(m_tfRouteSelectButton);
            select_button.name = "" + route.id;
            select_button.SafeSetActivate(true);
            select_button.SafeSetParent(m_tfSelectRouteList);
            select_button.GetComponentInChild<Text>("Text").text = route.route_name;
            select_button.GetComponentInChild<Text>("StopStation").text = string.Format("停車した駅数：{0}/{1}", cnt, stationId.Length);

            //踏破したか
            if(trIndex >= 0 && m_TravelledRouteInfo.route_data[trIndex].travelled_flag == 1)
            {
                // travelled_flag 1 marks a completed route and switches its icon.
                select_button.GetComponentInChild<Image>("Image").sprite = SetAtlasData("travellog_listicon02");
            }


            Button but = select_button.GetComponent<Button>();
            // Each click first redraws the station strip for the route, then moves the highlight
            // onto this button.
            but.onClick.AddListener(() => SetStation(int.Parse(select_button.name)));
            but.onClick.AddListener(() => SelectRoute(select_button));
            
        }

        // Counts completed routes over all travelled entries and shows them against the number of
        // route ids, for example "4/30".
        int num = 0;
        for (int i = 0; i < m_TravelledRouteInfo.route_num; i++)
        {
            if (m_TravelledRouteInfo.route_data[i].travelled_flag == 1)
            {
                num++;
            }
        }

        //数値セット
        m_tfSelectRoute.GetComponentInChild<Text>("Succeed/NumBG/Num").text = string.Format("{0}/{1}", num, routeId.Length);

        //初期表示
        SelectRoute(m_tfSelectRouteList.Child("1"));

        // The strip starts on the first route id from GetRouteId2, so that list must be non-empty
        // or indexing throws.
        SetStation(routeId[0]);
    }

    //-------------------------------
    // 路線選択
    //-------------------------------
    public void SelectRoute(Transform tf)
    {       
        //選択を切り替え
        if (m_tfSelectNow != null) {
            // The previous button gets the unselected sprite back before the new one gets the
            // selected sprite. m_tfSelectNow is null only before the first call.
            m_tfSelectNow.GetComponent<Image>().sprite = SetAtlasData("travellog_listbase_s01");
        }
        tf.GetComponent<Image>().sprite = SetAtlasData("travellog_listbase_s02");

        m_tfSelectNow = tf;
    }

    public Sprite SetAtlasData(string SpriteName)
    {
        // The atlas is loaded on first use and reused afterwards. Array.Find returns null when no
        // sprite has the given name, which leaves the target image without a sprite.
        if(m_atlasTravelLog == null)
        {
            m_atlasTravelLog = Resources.LoadAll<Sprite>("Texture/UI/atlas/TravelLogAtls");
        }
        return System.Array.Find(m_atlasTravelLog, sprite => sprite.name.Equals(SpriteName));
    }


    //-------------------------------
    // 停車駅一覧ポップアップ
    //-------------------------------
    public void SetStation(int id)
    {
        //リストを削除
        for (int i = 0; i < m_goStationList.transform.childCount; i++)
        {
            // Destroy removes objects only at the end of the frame, so childCount and GetChild(i)
            // stay stable while this loop runs over the old cells.
            Destroy(m_goStationList.transform.GetChild(i).gameObject);
        }

        int trIndex = -1;
        for (int i = 0; i < m_TravelledRouteInfo.route_num; i++)
        {
            if (m_TravelledRouteInfo.route_data[i].route_id == id)
            {
                trIndex = i;
            }
        }

        // The route definition's stop_station_ids are split on '_' and each part is parsed as an
        // int, so every part must be numeric.
        cServerConnectManager.cRouteData route = cSystem.DatabaseMgr.GetRouteInfo(id);
        string[] stationId = route.stop_station_ids.Split('_');


        //駅名
        m_goRoute.GetComponentInChild<Text>("Name").text = route.route_name;

        //駅リスト
        int num = 0;
        for (int i = 0; i < stationId.Length; i++)
        {
            int stId = int.Parse(stationId[i]);
            cServerConnectManager.cStationData station = cSystem.DatabaseMgr.GetStationInfo(stId);
            string stName = station.station_name;
            GameObject lobj = Instantiate(m_goStopStation);
            lobj.SetActive(true);
            lobj.SafeSetParent(m_goStationList);

            // A station counts as stopped only when its id string appears exactly in the travelled
            // station_ids; string comparison means "07" and "7" do not match. Stopped cells get
            // the stop icon and a button that opens OnSelectList, while all others show "？？？".
            if (trIndex >= 0)
            {
                string[] trainStationId = m_TravelledRouteInfo.route_data[trIndex].station_ids.Split('_');
                if (System.Array.IndexOf(trainStationId, stationId[i]) >= 0){
                    lobj.GetComponent<Image>().sprite = SetAtlasData("travellog_stoplisticon02");
                    num++;

                    //押されたら詳細表示    
                    Button lbutton = lobj.GetComponentInChild<Button>("Button");
                    lbutton.interactable = true;
                    // stId is declared inside the loop, so each listener keeps its own station id.
                    lbutton.onClick.AddListener(() => OnSelectList(stId, id));
                }
                else
                {
                    //表示を？？？に変える
                    stName = "？？？";
                }
            }
            else
            {
                //表示を？？？に変える
                stName = "？？？";
            }
            
            // Builds vertical text one character per line. "ー" becomes "l", and text stops at the
            // first "(". For example, "あいー(う)" becomes "あ\nい\nl\n".
            string tategaki = string.Empty;
            for (int loop = 0; loop < stName.Length; loop++)
            {
                if (stName[loop].ToString() == "ー")
                {
                    tategaki += "l" + "\n";
                }
                else
                {
                    if (stName[loop].ToString() == "(")
                    {
                        break;
                    }
                    else
                    {
                        tategaki += stName[loop] + "\n";
                    }
                }
            }
            lobj.GetComponentInChild<Text>("Text").text = tategaki;

            //終わりなら、ラインを消す
            if (i == stationId.Length-1) {
                // The last station has no following connector, so its "Line" child is hidden.
                lobj.Child("Line").SetActive(false);
            }
        }

        // The header uses the completed icon only when the route's travelled_flag is 1; an
        // untravelled or unlisted route gets the default icon.
        if (trIndex >= 0)
        {
            //踏破したら色変を変える
            if (m_TravelledRouteInfo.route_data[trIndex].travelled_flag == 1)
            {
                m_goRoute.GetComponent<Image>().sprite = SetAtlasData("travellog_listicon02");
            }
            else
            {
                m_goRoute.GetComponent<Image>().sprite = SetAtlasData("travellog_listicon01");
            }
        }
        else
        {
            m_goRoute.GetComponent<Image>().sprite = SetAtlasData("travellog_listicon01");
        }
    }


    /// <summary>
    /// ランキング画面初期化
    /// 特殊処理あり
    /// </summary>
    public void OnRankingInit()
    {
        // Tab 0 means none is selected, so the first OnClickTabButton call with 1 or 2 is not
        // ignored. Both screens' "all" tabs are shown as on.
        m_tabSelect = 0;
        m_rankingType = 0;
        //ボタン初期化
        m_PRRankingTabAll.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_on");
        m_RankingTabAll.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_on");
        m_PRRankingTabMy.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_off");
        m_RankingTabMy.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_off");
	   // フレンドホームでランキングの方から戻ってきたら自分付近タブに切り替え
	   if(cSystem.EditMapCameraMgr.beforeFriendMode == cSceneEditMap.FriendBeforeMode.Ranking)
	   {
		   // On return from a friend home that OnGoFriendHome opened from the ranking, the mode is
		   // cleared and the platinum ranking reopens with the id saved by OnRankingPratinumInit.
		   cSystem.EditMapCameraMgr.beforeFriendMode = cSceneEditMap.FriendBeforeMode.None;
		   OnRankingPratinumInit(cSystem.EditMapCameraMgr.prutinumRankingID);
	   }
    }

    public void OnSetRankingType(int num)
    {
        // 1 selects the platinum ranking for OnClickTabButton; any other value selects the normal
        // one.
        m_rankingType = num;
    }

    /// <summary>
    /// タブボタンを押した場合
    /// </summary>
    /// <param name="num"></param>
    public void OnClickTabButton(int num)
    {
        // Clicking the current tab does nothing. Both tabs reset the page to 1. Tab 2 also sets
        // m_RankingMyRankUpdate, so the next OnRankingListUpdate jumps to the page that holds the
        // user's own rank.
        if(m_tabSelect == num)
        {
            return;
        }
        m_tabSelect = num;

        if (m_tabSelect == 1)
        {
            m_PRRankingTabAll.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_on");
            m_RankingTabAll.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_on");
            m_PRRankingTabMy.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_off");
            m_RankingTabMy.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_off");
            m_RankingListNowPage = 1;

            if (m_rankingType == 1)
            {
                // The FSM event is chosen by m_rankingType, not by the tab number.
                _PlayMakerFSM.SendEvent("PLATINUMRANKING");
            }
            else
            {
                _PlayMakerFSM.SendEvent("RANKING");
            }
        }
        else if (m_tabSelect == 2)
        {
            m_PRRankingTabAll.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_off");
            m_RankingTabAll.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_off");
            m_PRRankingTabMy.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_on");
            m_RankingTabMy.GetComponent<Image>().sprite = SetAtlasData("travellog_tab_on");
            m_RankingListNowPage = 1;
            m_RankingMyRankUpdate = true;


            //ランキング
            if (m_rankingType == 1)
            {
                _PlayMakerFSM.SendEvent("PLATINUMRANKING");
            }
            else
            {
                _PlayMakerFSM.SendEvent("RANKING");
            }
        }
    }

    /// <summary>
    /// 一週間の記録へ
     /// </summary>
    public void OnTopInit()
    {
        // With m_IsRecode false, OnCheckRankingBack returns through SWITCH instead of SWITCH2.
        m_IsRecode = false;
    }
    /// <summary>
    /// 初期化
    /// 特殊処理あり
    /// </summary>
    /// <param name="group">記録のグループ</param>
    public void OnRecodeListInit(int group)
    {
        // Stores the group and the came-from-records flag, then requests week history.
        // ReceiveRecodeListInit runs from Notify when the reply arrives. A vertical position of 1
        // puts the scroll view at its top.
        m_RecodeGroup = (eRECODE_GROUP)group;
        m_IsRecode = true;
        cSystem.ServerMgr.Connect_GetUserWeekHistory(this, cSystem.PrefMgr.UserData.Basic.UserId);

        m_RecodeScrollBaseObject.transform.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// グラフの情報を更新
    /// </summary>
    /// <param name="data">サーバから受け取ったデータ</param>
    private void ReceiveRecodeListInit(cServerConnectManager.cReceiveGetUserWeekHistory data)
    {
        // Per record type: indexCnt is the next free graph slot, forevar the first date seen and
        // backward the last one seen.
        int[] indexCnt = new int[System.Enum.GetNames(typeof(eRECODE_TYPE)).Length];
        string[] forevar = new string[System.Enum.GetNames(typeof(eRECODE_TYPE)).Length];
        string[] backward = new string[System.Enum.GetNames(typeof(eRECODE_TYPE)).Length];

        for (int i = 0; i < data.user_week_history_num; i++)
        {
            var val = data.user_week_history_data[i];
            string[] dataStr = val.created_at.Split('-');
            // created_at must split into exactly three parts on '-', or the entry is skipped.
            if (dataStr.Length != 3)
            {
                continue;
            }

            // Server types are 1-based, so the enum index is type - 1. Types at or beyond the enum
            // count are skipped.
            int recodeCnt = val.type - 1;
            if (recodeCnt >= System.Enum.GetNames(typeof(eRECODE_TYPE)).Length)
            {
                continue;
            }

            // Entries fill slots in server order. The day label is the second and third date
            // parts, so a created_at of "A-B-C" is labelled "B/C". A type can hold at most
            // GRAPH_DAYS entries.
            m_GraphData[recodeCnt, indexCnt[recodeCnt]] = new cGraphData(val.value, dataStr[1] + "/" + dataStr[2]);
            if (indexCnt[recodeCnt] == 0)
            {
                forevar[recodeCnt] = dataStr[0] + "/" + dataStr[1] + "/" + dataStr[2];
            }
            else
            {
                backward[recodeCnt] = dataStr[0] + "/" + dataStr[1] + "/" + dataStr[2];
            }

            indexCnt[recodeCnt]++;
        }

        // The period is "first～last", just the first date when only one entry exists, or
        // "データがありません" when the type has no entries.
        for (int i = 0; i < m_GraphDataPeriod.Length; i++)
        {
            if (forevar[i] != null && forevar[i] != string.Empty)
            {
                m_GraphDataPeriod[i] = forevar[i];
                if (backward[i] != null && backward[i] != string.Empty)
                {
                    m_GraphDataPeriod[i] += "～" + backward[i];
                }
            }
            else
            {
                m_GraphDataPeriod[i] = "データがありません";
            }
        }

        // Totals are cleared first, so types missing from the reply show 0 and "-位".
        for (int i = 0; i < m_TotalRecodeValue.Length; i++)
        {
            m_TotalRecodeValue[i] = 0;
            m_TotalRecodeRank[i] = 0;
            m_TotalRecodeFriendRank[i] = 0;
        }

        for (int i = 0; i < data.user_total_history_num; i++)
        {
            int recodeCnt = data.user_total_history_data[i].type - 1;
            if (recodeCnt >= m_TotalRecodeValue.Length)
            {
                continue;
            }

            m_TotalRecodeValue[recodeCnt] = data.user_total_history_data[i].value;
            m_TotalRecodeRank[recodeCnt] = data.user_total_history_data[i].rank;
            m_TotalRecodeFriendRank[recodeCnt] = data.user_total_history_data[i].friend_rank;
        }

        // Each panel shows its value with a unit. The rank shows as a number up to 4000 and as
        // "4000位圏外" above that, so 3999 gives "3999位" and 4500 gives "4000位圏外". A value of 0 shows
        // "-位" whatever the rank is.
        for (int i = 0; i < m_TotalRecodeScoreObject.Length; i++)
        {
            if (m_TotalRecodeValue[i] != 0)
            {
                m_TotalRecodeScoreObject[i].transform.Find("Acce/Num").GetComponent<Text>().text = GetRecodeString((eRECODE_TYPE)i, m_TotalRecodeValue[i]);

                if (m_TotalRecodeRank[i] <= RANKING_LIST_MAXNUM*RANKING_LIST_PAGE_MAXNUM)
                {
                    m_TotalRecodeScoreObject[i].transform.Find("MyRank/Rank").GetComponent<Text>().text = m_TotalRecodeRank[i].ToString() + "位";
                }
                else
                {
                    m_TotalRecodeScoreObject[i].transform.Find("MyRank/Rank").GetComponent<Text>().text = RANKING_LIST_MAXNUM*RANKING_LIST_PAGE_MAXNUM + "位圏外";
                }
            }
            else
            {
                m_TotalRecodeScoreObject[i].transform.Find("Acce/Num").GetComponent<Text>().text = GetRecodeString((eRECODE_TYPE)i, 0);
                m_TotalRecodeScoreObject[i].transform.Find("MyRank/Rank").GetComponent<Text>().text = "-位";
            }
           
        }
    }

    /// <summary>
    /// 実績グループを変更
    /// </summary>
    /// <param name="nextGroup">次に表示するグループ</param>
    private void ChangeRecodeGroup(int nextGroup)
    {
       
        // Logs the transition for group 0 or 1 and sets the title. Only 0 and 1 index
        // m_RecodeTitleName.
        eRECODE_GROUP presentGroup = m_RecodeGroup;
        m_RecodeGroup = (eRECODE_GROUP)nextGroup;
        //行動ログ登録
        if (nextGroup == 0)
        {
            cSystem.SetBehaviorLog(  702001, "ランキング：遷移", false);
        }
        else if (nextGroup == 1)
        {
            cSystem.SetBehaviorLog(  701001, "1週間の記録：遷移", false);
        }
        
        if (m_RecordTitle != null)
        {
            m_RecordTitle.text = m_RecodeTitleName[(int)m_RecodeGroup];
        }
    }

    /// <summary>
    /// グラフの切り替えボタン達
    /// </summary>
    public void OnRecodeListUpdatePlay() { UpdateRecodeGraph(eRECODE_TYPE.PLAY); }
    public void OnRecodeListUpdateWin() { UpdateRecodeGraph(eRECODE_TYPE.WIN); }
    public void OnRecodeListUpdateCallenge() { UpdateRecodeGraph(eRECODE_TYPE.CALLENGE); }
    public void OnRecodeListUpdateDaily() { UpdateRecodeGraph(eRECODE_TYPE.DAILY); }
    public void OnRecodeListUpdateMileage() { UpdateRecodeGraph(eRECODE_TYPE.MILEAGE); }
    public void OnRecodeListUpdateStopStation() { UpdateRecodeGraph(eRECODE_TYPE.STOPSTATION); }
    public void OnRecodeListUpdateCoin() { UpdateRecodeGraph(eRECODE_TYPE.COIN); }
    public void OnRecodeListUpdateCard() { UpdateRecodeGraph(eRECODE_TYPE.CARD); }
    public void OnRecodeListUpdateRoutes() { UpdateRecodeGraph(eRECODE_TYPE.ROUTES); }
    public void OnRecodeListUpdateSecond() { UpdateRecodeGraph(eRECODE_TYPE.SECOND); }
    public void OnRecodeListUpdateThird() { UpdateRecodeGraph(eRECODE_TYPE.THIRD); }
    public void OnRecodeListUpdateFourth() { UpdateRecodeGraph(eRECODE_TYPE.FOURTH); }
    public void OnRecodeListUpdatePointFirst() { UpdateRecodeGraph(eRECODE_TYPE.POINT_FIRST); }
    public void OnRecodeListUpdatePointSecond() { UpdateRecodeGraph(eRECODE_TYPE.POINT_SECOND); }
    public void OnRecodeListUpdatePointThird() { UpdateRecodeGraph(eRECODE_TYPE.POINT_THIRD); }
    public void OnRecodeListUpdatePointFourth() { UpdateRecodeGraph(eRECODE_TYPE.POINT_FOURTH); }

    /// <summary>
    /// グラフを更新
    /// </summary>
    /// <param name="type">実績の種類</param>
    private void UpdateRecodeGraph(eRECODE_TYPE type)
    {
        // The previously selected type button is re-enabled and its frame hidden before the new
        // graph is drawn.
        if (m_NowSelectRecordTypeButton != null)
        {
            m_NowSelectRecordTypeButton.interactable = true;
            m_NowSelectRecordTypeButton.transform.Find("SelectFrame").gameObject.SetActive(false);
        }
        Vector2 grahSize = m_GraphLineRender.GetComponent<RectTransform>().sizeDelta;
        m_RecordWeakTitle.text = m_RecodeTypeName[(int)type];
        m_RecordPeriod.text = m_GraphDataPeriod[(int)type];

        // Old lines and labels are removed at once, so the children added below do not mix with
        // them.
        DestroyChildObject(m_GraphLineRender.transform);

        GameObject lineLocal;
        GameObject dayTextLocal;
        float posXA;
        float posYA;
        float posXB;
        float posYB;
        float angle;

        // Both limits start at 0, so 0 is always inside the range and the limits only widen. The
        // flat case, with equal limits, therefore happens only when every score is 0 or there is
        // no data.
        int scoreUpperLimit = 0;
        int scoreLowerLimit = 0;

        if (m_GraphData[(int)type, 0] != null)
        {
            scoreUpperLimit = scoreLowerLimit = 0;
        }

        // The first null slot ends the data, so only a contiguous prefix of slots is read.
        for (int i = 0; i < GRAPH_DAYS; i++)
        {
            if (m_GraphData[(int)type, i] == null)
            {
                break;
            }
            int local =m_GraphData[(int)type, i].score;
            if (scoreUpperLimit < local)
            {
                scoreUpperLimit = local;
            }
            else if (scoreLowerLimit > local)
            {
                scoreLowerLimit = local;
            }
        }

        for (int i = 0; i < GRAPH_DAYS; i++)
        {
            if (m_GraphData[(int)type, i] == null)
            {
                break;
            }

            // x = width * i / 6, so seven points span the full width. y is scaled between the
            // limits: a 600x300 graph with scores 0, 5, 10 gives points (0,0), (100,150) and
            // (200,300).
            posXA = grahSize.x * i / (float)(GRAPH_DAYS - 1);
            if (scoreUpperLimit == scoreLowerLimit)
            {
                posYA = grahSize.y / 2.0f;
            }
            else
            {
                posYA = grahSize.y * (m_GraphData[(int)type, i].score - scoreLowerLimit) / (float)(scoreUpperLimit - scoreLowerLimit);
            }

            // The last point gets the end marker. Every other point gets a segment toward the next
            // point: from (0,0) to (100,150) the segment is about 180.3 long and rotated about
            // 56.3 degrees.
            if (i == GRAPH_DAYS - 1 || m_GraphData[(int)type, i + 1] == null)
            {
                lineLocal = Instantiate(m_GraphEndPointPrefab);
                RectTransform lRectLocal = lineLocal.GetComponent<RectTransform>();
                lRectLocal.localPosition = new Vector3(posXA, posYA, 0);
            }
            else
            {
                lineLocal = Instantiate(m_GraphLinePrefab);
                RectTransform lRectLocal = lineLocal.GetComponent<RectTransform>();
                lRectLocal.localPosition = new Vector3(posXA, posYA, 0);
                posXB = grahSize.x * (i + 1) / (float)(GRAPH_DAYS - 1);
                if (scoreUpperLimit == scoreLowerLimit)
                {
                    posYB = posYA;
                }
                else
                {
                    posYB = grahSize.y*(m_GraphData[(int)type, i + 1].score - scoreLowerLimit)/(float)(scoreUpperLimit - scoreLowerLimit);
                }
                lRectLocal.sizeDelta = new Vector2(Vector2.Distance(new Vector2(posXA, posYA), new Vector2(posXB, posYB)), lRectLocal.sizeDelta.y);
                angle = Mathf.Atan2(posYB - posYA, posXB - posXA) * Mathf.Rad2Deg;
                lRectLocal.localRotation = Quaternion.Euler(0, 0, angle);
            }

            // Each day label sits under its point, keeping the prefab's own y.
            dayTextLocal = Instantiate(m_GraphDayTextPrefab);
            dayTextLocal.GetComponent<RectTransform>().localPosition
                = new Vector3(posXA, dayTextLocal.GetComponent<RectTransform>().localPosition.y, 0);
            dayTextLocal.GetComponent<Text>().text = m_GraphData[(int)type, i].dayText;
            // SetParent with false keeps the local positions set above, now relative to
            // m_GraphLineRender.
            dayTextLocal.transform.SetParent(m_GraphLineRender.transform, false);
            lineLocal.transform.SetParent(m_GraphLineRender.transform, false);
        }

        // A flat graph shows only the middle label, which is 0. Otherwise the top label shows the
        // upper limit and the bottom label the lower one.
        if (scoreUpperLimit == scoreLowerLimit)
        {
            m_GraphScoreText[0].text = string.Empty;
            m_GraphScoreText[1].text = scoreLowerLimit.ToString();
            m_GraphScoreText[2].text = string.Empty;
        }
        else
        {
            m_GraphScoreText[0].text = scoreUpperLimit.ToString();
            m_GraphScoreText[1].text = string.Empty;
            m_GraphScoreText[2].text = scoreLowerLimit.ToString();
        }

        // The selected type button becomes non-interactive and shows its frame until another type
        // is chosen.
        m_NowSelectRecordTypeButton = m_RecordTypeButton[(int)type];
        m_NowSelectRecordTypeButton.interactable = false;
        m_NowSelectRecordTypeButton.transform.Find("SelectFrame").gameObject.SetActive(true);
    }

    /// <summary>
    /// ランキング初期化
    /// 特殊処理あり
    /// </summary>
    public void OnRankingInitPlay() { InitRanking(eRECODE_TYPE.PLAY); }
    
    public void OnRankingInitWin() { InitRanking(eRECODE_TYPE.WIN); }
    public void OnRankingInitSecond() { InitRanking(eRECODE_TYPE.SECOND); }
    public void OnRankingInitThird() { InitRanking(eRECODE_TYPE.THIRD); }
    public void OnRankingInitFourth() { InitRanking(eRECODE_TYPE.FOURTH); }
    public void OnRankingInitPointFirst() { InitRanking(eRECODE_TYPE.POINT_FIRST); }
    public void OnRankingInitPointSecond() { InitRanking(eRECODE_TYPE.POINT_SECOND); }
    public void OnRankingInitPointThird() { InitRanking(eRECODE_TYPE.POINT_THIRD); }
    public void OnRankingInitPointFourth() { InitRanking(eRECODE_TYPE.POINT_FOURTH); }
    public void OnRankingInitChallenge() { InitRanking(eRECODE_TYPE.CALLENGE); }
    public void OnRankingInitDaily() { InitRanking(eRECODE_TYPE.DAILY); }
    public void OnRankingInitMileage() { InitRanking(eRECODE_TYPE.MILEAGE); }
    public void OnRankingInitStopStation() { InitRanking(eRECODE_TYPE.STOPSTATION); }
    public void OnRankingInitRoutes() { InitRanking(eRECODE_TYPE.ROUTES); }
    public void OnRankingInitCoin() { InitRanking(eRECODE_TYPE.COIN); }
    public void OnRankingInitCard() { InitRanking(eRECODE_TYPE.CARD); }

    /// <summary>
    /// ランキングの初期化
    /// </summary>
    /// <param name="type"></param>
    private void InitRanking(eRECODE_TYPE type)
    {
        // A new type always starts at the all-time ranking, page 1.
        m_RankingListRecodeType = type;
        m_RankingListType = eRANKING_TYPE.TOTAL;
        m_RankingListNowPage = 1;

        // The reward list is rebuilt from rewards whose ranking_type equals the enum value + 1,
        // sorted by from_rank ascending. A missing present or message becomes 0 or empty text, and
        // the empty text object shows when no reward matches.
        DestroyChildObject(m_RankingRewardPopupListObj.transform);
        List<cServerConnectManager.cRankingRewardData> rewardlist = cSystem.DatabaseMgr.GetRankingRewards();
        List<cServerConnectManager.cRankingRewardData> rankingData = new List<cServerConnectManager.cRankingRewardData>();
        for (int i = 0; i < rewardlist.Count; i++)
        {
            if ((int)m_RankingListRecodeType + 1 == rewardlist[i].ranking_type)
            {
                rankingData.Add(rewardlist[i]);
            }
        }
        if (rankingData.Count != 0)
        {
            rankingData.Sort((a, b) => { return (a.from_rank - b.from_rank); });
            for (int i = 0; i < rankingData.Count; i++)
            {
                GameObject lItem = Instantiate(m_RankingRewardPopupListItem);
                lItem.transform.SetParent(m_RankingRewardPopupListObj.transform, false);
                cRankingRewardButton rewardBtn = lItem.GetComponent<cRankingRewardButton>();
                cServerConnectManager.cPresentData present = cSystem.DatabaseMgr.GetPresentInfo(rankingData[i].present_id);
                cServerConnectManager.cPresentMessageData message = cSystem.DatabaseMgr.GetPresentMessageInfo(rankingData[i].present_message_id);
                rewardBtn.Initialize(rankingData[i].from_rank, rankingData[i].to_rank,
                    present != null ? present.item_type : 0, present != null ? present.item_id : 0, present != null ? present.item_quantity : 0,
                    message != null ? message.message_body : string.Empty);
                lItem.SetActive(true);
            }
            m_RankingRewardPopupListEmptyTextObj.SetActive(false);
        }
        else
        {
            m_RankingRewardPopupListEmptyTextObj.SetActive(true);
        }


        TransitionFSM("RANKING");
    }

    public void OnRankingPratinumInit(int id)
    {
	   // The id is saved so that a return from a friend home can reopen the same list.
	   cSystem.EditMapCameraMgr.prutinumRankingID = id;

        // id + 1 indexes the client-to-server table, and the server platinum type is added to
        // DUMMYRANK. id 0 maps to 6, giving NRANK; id 5 maps to 1, giving GRANK. Valid ids range
        // from -1 to 5.
        m_RankingListRecodeType = (eRECODE_TYPE)(eRECODE_TYPE.DUMMYRANK + s_CliantPlatinumRankToDBPlatinumRank[id + 1]);
        m_RankingListNowPage = 1;

        TransitionFSM("PLATINUMRANKING");       
    }

    /// <summary>
    /// ランキングのリストを更新
    /// </summary>
    public void OnRankingListUpdate()
    {
        // Values below DUMMYRANK are history rankings; DUMMYRANK and above are platinum rankings.
        if (m_RankingListRecodeType < eRECODE_TYPE.DUMMYRANK)
        {
            // 自分の順位表示が切り替わった場合は該当ページを再計算する（セリフを表示しない）
            if (m_RankingMyRankUpdate)
            {
                // The own page is the total rank from week history divided by 20, rounded up, with
                // a minimum of 1. Rank 45 gives page 3, rank 40 gives page 2, and rank 0 gives
                // page 1.
                m_RankingListNowPage = m_TotalRecodeRank[(int)m_RankingListRecodeType] / RANKING_LIST_MAXNUM;
                if (m_TotalRecodeRank[(int)m_RankingListRecodeType] % RANKING_LIST_MAXNUM != 0 || m_RankingListNowPage == 0)
                {
                    m_RankingListNowPage++;
                }
            }
	        // サーバーで始まりが0スタートなので、1減らしている
	        // getHistoryRankingInfoとgetHistoryMonthRankingInfo取得に変更
            switch (m_RankingListType)
            {
            case eRANKING_TYPE.TOTAL:
                // The server type is the enum value + 1. Page 2 asks for 20 rows starting at
                // offset 20.
                cSystem.ServerMgr.Connect_GetHistoryRankingInfo(this, cSystem.PrefMgr.UserData.Basic.UserId, (int) m_RankingListRecodeType + 1, (m_RankingListNowPage - 1) * RANKING_LIST_MAXNUM, RANKING_LIST_MAXNUM);
                break;

            case eRANKING_TYPE.MONTH:
                cSystem.ServerMgr.Connect_GetHistoryMonthRankingInfo(this, cSystem.PrefMgr.UserData.Basic.UserId, (int)m_RankingListRecodeType + 1, (m_RankingListNowPage - 1) * RANKING_LIST_MAXNUM, RANKING_LIST_MAXNUM);
                break;
            }

            // UpdateRankingList reads these two fields to choose where the rows go and which
            // empty-text object to show.
            m_RankingListParent = m_ChallengeDetailButtonAllObject;
            m_ListEmptyTextObj = m_RankingListEmptyTextObj;
        }
        else
        {
            // Without platinum info, the rank is fetched first; the GetPlatinumRank handler in
            // Notify then requests the ranking page.
            if (m_MyPlatinumRankInfo == null)
            {
                cSystem.ServerMgr.Connect_GetPlatinumRank(this, cSystem.PrefMgr.UserData.Basic.UserId);
            }
            else
            {
                // 自分の順位表示が切り替わった場合は該当ページを再計算する（セリフを表示しない）
                if (m_RankingMyRankUpdate && m_MyPlatinumRankInfo.user_rank != null)
                {
                    // The own page uses this month's whole_rank with the same rounding; for
                    // example, whole_rank 61 gives page 4.
                    int myRank = m_MyPlatinumRankInfo.user_rank.this_month.whole_rank;
                    m_RankingListNowPage = myRank / RANKING_LIST_MAXNUM;
                    if (myRank % RANKING_LIST_MAXNUM != 0 || m_RankingListNowPage == 0)
                    {
                        m_RankingListNowPage++;
                    }
                }

                cSystem.ServerMgr.Connect_GetPlatinumRankingInfo(this,
                    cSystem.PrefMgr.UserData.Basic.UserId, (m_RankingListNowPage - 1) * RANKING_LIST_MAXNUM, RANKING_LIST_MAXNUM);
            }
            
            m_RankingListParent = m_PlaChallengeDetailButtonAllObject;
            m_ListEmptyTextObj = m_PlaRankingListEmptyTextObj;
        }
    }

    /// <summary>
    /// ランキングのリストを更新
    /// </summary>
    /// <param name="info">サーバから受け取ったデータ</param>
    private void UpdateRankingListAll(cServerConnectManager.cReceiveGetRankingInfo info)
    {
        // TOTAL shows the user's own total value from m_TotalRecodeValue (filled by week history)
        // and the rank from the reply. A rank of 0 or above 4000 shows as "4000位圏外".
        switch (m_RankingListType)
        {
        case eRANKING_TYPE.TOTAL:
            m_MyRankingText.text = m_RecodeTypeName[(int)m_RankingListRecodeType] + "：";
            m_MyRankingTextNum.text = GetRecodeString(m_RankingListRecodeType, m_TotalRecodeValue[(int)m_RankingListRecodeType]);

            m_RankingRankText.text = string.Empty;
            if (info.user_rank != 0 && info.user_rank <= RANKING_LIST_MAXNUM * RANKING_LIST_PAGE_MAXNUM)
            {
                m_RankingRankText.text = "" + info.user_rank + "位";
            }
            else
            {
                m_RankingRankText.text = RANKING_LIST_MAXNUM * RANKING_LIST_PAGE_MAXNUM + "位圏外";
            }


            m_RankingTotalButtonObj.interactable = false;
            m_RankingTotalButtonObj.transform.Find("SelectFrame").gameObject.SetActive(true);
            m_RankingMonthButtonObj.interactable = true;
            m_RankingMonthButtonObj.transform.Find("SelectFrame").gameObject.SetActive(false);
            break;
        case eRANKING_TYPE.MONTH:
            // MONTH appends the user's rank to the label and shows the ranking period as red rich
            // text, or a no-data message when ranking_start is null.
            m_MyRankingText.text = "あなたの順位：";

            if (info.user_rank != 0 && info.user_rank <= RANKING_LIST_MAXNUM * RANKING_LIST_PAGE_MAXNUM)
            {
                m_MyRankingText.text += "" + info.user_rank + "位";
            }
            else
            {
                m_MyRankingText.text += RANKING_LIST_MAXNUM * RANKING_LIST_PAGE_MAXNUM + "位圏外";
            }

            if (info.ranking_start != null)
            {
                m_RankingRankText.text = "<color=#FF0000>" + info.ranking_start + "～" + info.ranking_end + "</color>";
            }
            else
            {
                m_RankingRankText.text = "<color=#FF0000>データがありません。</color>";
            }

            m_RankingTotalButtonObj.interactable = true;
            m_RankingTotalButtonObj.transform.Find("SelectFrame").gameObject.SetActive(false);
            m_RankingMonthButtonObj.interactable = false;
            m_RankingMonthButtonObj.transform.Find("SelectFrame").gameObject.SetActive(true);
            break;
        }

        // The page count is ranking_total divided by 20, rounded up, and at least 1, as for the
        // platinum list.
        m_RankingListTotalPage = info.ranking_total / RANKING_LIST_MAXNUM;
        // 返って来た配列がちょっとでも超えている場合は一つページを増やす
        if (info.ranking_total % RANKING_LIST_MAXNUM != 0 || m_RankingListTotalPage == 0)
        {
            m_RankingListTotalPage++;
        }

        // ページングを200までに設定
        if (m_RankingListTotalPage > RANKING_LIST_PAGE_MAXNUM)
        {
            // At most 200 pages are offered, matching the 4000-rank display limit.
            m_RankingListTotalPage = RANKING_LIST_PAGE_MAXNUM;
        }

        // On page 1 of 5 with a full 20-row reply, First and Prev are off and Next and End are on.
        // A reply with fewer than 20 rows disables Next and End even before the last page.
        m_RankingPageFirst.interactable = m_RankingListNowPage == 1 ? false : true;
        m_RankingPagePrev.interactable = m_RankingListNowPage == 1 ? false : true;
        m_RankingPageEnd.interactable = m_RankingListNowPage != m_RankingListTotalPage && info.ranking_num == RANKING_LIST_MAXNUM ? true : false;
        m_RankingPageNext.interactable = m_RankingListNowPage != m_RankingListTotalPage && info.ranking_num == RANKING_LIST_MAXNUM ? true : false;
        m_RankingPageText.text = "" + m_RankingListNowPage + "/" + m_RankingListTotalPage;

        UpdateRankingList(info);
    }

    /// <summary>
    /// ランキングのリストを更新
    /// </summary>
    /// <param name="info">サーバから受け取ったデータ</param>
    private void UpdateRankingListPla(cServerConnectManager.cReceiveGetRankingInfo info)
    {
        // Cached so that a later platinum-rank reply can redraw this page without a new request.
        m_Ranking_data = info;

        string[] level = { "-", "神", "S", "A", "B", "C", "初" };

        cServerConnectManager.cRankData thisMonth = new cServerConnectManager.cRankData();
        cServerConnectManager.cRankData lastMonth = new cServerConnectManager.cRankData();
        cServerConnectManager.cRankData yearlyPR = new cServerConnectManager.cRankData();
        if(m_MyPlatinumRankInfo != null && m_MyPlatinumRankInfo.user_rank != null)
        {
            thisMonth = m_MyPlatinumRankInfo.user_rank.this_month;
            lastMonth = m_MyPlatinumRankInfo.user_rank.past_month;
            yearlyPR = m_MyPlatinumRankInfo.user_rank.year_rank;
        }

        // The own-rank panel shows this month's points and ranks and last month's points and rank.
        // Default rank data is used when user_rank is missing.
        m_tfPRMyRanking.GetComponentInChild<Text>("this_month").text = string.Format("{0:#,0}pt", thisMonth.point);
        m_tfPRMyRanking.GetComponentInChild<Text>("this_month_rank").text
            = string.Format("全体　{0}位／{1}級　{2}位", thisMonth.whole_rank, level[thisMonth.type], thisMonth.rank);
        m_tfPRMyRanking.GetComponentInChild<Text>("prev_month").text
            = string.Format("全体　{0}pt／{1}級　{2}位", lastMonth.point, level[lastMonth.type], lastMonth.rank);


        m_RankingListTotalPage = info.ranking_total / RANKING_LIST_MAXNUM;
        // 返って来た配列がちょっとでも超えている場合は一つページを増やす
        if (info.ranking_total % RANKING_LIST_MAXNUM != 0 || m_RankingListTotalPage == 0)
        {
            m_RankingListTotalPage++;
        }

        // ページングを200までに設定
        if (m_RankingListTotalPage > RANKING_LIST_PAGE_MAXNUM)
        {
            m_RankingListTotalPage = RANKING_LIST_PAGE_MAXNUM;
        }

        m_PlaRankingPageFirst.interactable = m_RankingListNowPage == 1 ? false : true;
        m_PlaRankingPagePrev.interactable = m_RankingListNowPage == 1 ? false : true;
        // Unlike the normal list, End and Next depend only on whether this is the last page.
        m_PlaRankingPageEnd.interactable = m_RankingListNowPage == m_RankingListTotalPage ? false : true;
        m_PlaRankingPageNext.interactable = m_RankingListNowPage == m_RankingListTotalPage ? false : true;
        m_PlaRankingPageText.text = "" + m_RankingListNowPage + "/" + m_RankingListTotalPage;

        UpdateRankingList(info, true);
    }

    /// <summary>
    /// ランキングリストにアイテムを追加
    /// 実際はリストが最大で使われるので、
    /// そのリストを使って書き換え
    /// </summary>
    /// <param name="info">サーバから受け取ったデータ</param>
    private void UpdateRankingList(cServerConnectManager.cReceiveGetRankingInfo info, bool PRflag=false)
    {
        // The shared row list and the old rows are cleared before rebuilding.
        m_SearchBtnAry.Clear();

        if (m_RankingListParent != null)
        {
            DestroyChildObject(m_RankingListParent.transform);
        }

        if (info != null)
        {
            // プラチナランキング
            if (PRflag)
            {
                // Platinum rows stop at 20 or at the length of ranking_data, whichever comes
                // first. Normal rows run to ranking_num, which must not exceed the length of
                // ranking_data.
                for (int i = 0; i < RANKING_LIST_MAXNUM; i++)
                {
                    int local = (m_RankingListNowPage - 1) * RANKING_LIST_MAXNUM;
                    if (i > info.ranking_data.Length - 1)
                    {
                        break;
                    }
                    int org_ranking = info.ranking_data[i].rank;

                    GameObject lItem = Instantiate(m_RankingItem);
                    lItem.GetComponentInChild<Text>("Acce/Num").text = org_ranking + "位";
                    lItem.GetComponentInChild<Text>("Rank/RankNum").text = info.ranking_data[i].user_rank.ToString();
                    // Player names are passed through the profanity mask before display.
                    lItem.GetComponentInChild<Text>("Rank/Name").text = NGC.MaskProfanityWordsInText(info.ranking_data[i].name, NGC.ePatternFlags.USER_NAME, false, false);
                    lItem.GetComponentInChild<Text>("Rank/WinNum").text = GetRecodeString(m_RankingListRecodeType, info.ranking_data[i].point);

                    // The row sprite is chosen by the row's platinum type; "PrankTex" shows only
                    // on platinum rows.
                    lItem.GetComponentInChild<Image>("PRank").sprite = m_PRSprite[info.ranking_data[i].type];
                    lItem.Child("Rank/PrankTex").SetActive(PRflag);

                    Button lBtn = lItem.GetComponent<Button>();

                    // A for loop's i is shared by every closure, so copying it into index keeps
                    // each Gohome button bound to its own row.
                    int index = i;
                    cServerConnectManager.cReceiveGetRankingInfo infoData = info;
                    lBtn.transform.GetComponentInChild<Button>("Gohome").onClick.AddListener(() => OnSelectRankingBtn(info, index));
                    lBtn.transform.GetComponentInChild<Button>("Gohome").interactable = true;
                    // The user's own row cannot open a friend home.
                    if (info.ranking_data[i].user_id == cSystem.PrefMgr.UserData.Basic.UserId)
                    {
                        lBtn.transform.GetComponentInChild<Button>("Gohome").interactable = false;
                    }
                    var parts = lItem.transform.Find("Avatar_Back/Image").GetComponent<cAvatarIcon>();//顔
                    parts.SetAvatarID(info.ranking_data[i].avatar_face, true);

                    // Ranks 1 to 3 show the "Number/1" to "Number/3" child and hide the numeric
                    // rank text.
                    if (1 <= org_ranking && org_ranking <= 3)
                    {
                        lItem.Child("Number/" + org_ranking).SetActive(true);
                        lItem.Child("Acce/Num").SetActive(false);
                    }
                    Transform lRank = lItem.transform.Find("Rank/Rank");
                    if (lRank)
                    {
                        Text lText = lRank.GetComponent<Text>();
                        if (lText)
                        {
                            // When the row has a title honor, its name replaces the "Rank/Rank"
                            // text.
                            cServerConnectManager.cTitleHonorData data = info.ranking_data[i].TitleHonor;
                            if (data != null)
                            {
                                lText.text = data.name;
                            }
                        }
                    }

                    m_SearchBtnAry.Add(lItem);
                    if (m_RankingListParent != null)
                    {
                        // SetParent with false keeps the prefab's local layout under the list
                        // parent.
                        m_SearchBtnAry[i].transform.SetParent(m_RankingListParent.transform, false);
                    }
                    lItem.SetActive(true);
                }
            }
            // 通常ランキング
            else
            {
                // Normal rows are built the same way as platinum rows, except that the row count
                // comes from ranking_num and "PrankTex" stays hidden.
                for (int i = 0; i < info.ranking_num; i++)
                {
                    int org_ranking = info.ranking_data[i].rank;

                    GameObject lItem = Instantiate(m_RankingItem);
                    lItem.GetComponentInChild<Text>("Acce/Num").text = org_ranking + "位";
                    lItem.GetComponentInChild<Text>("Rank/RankNum").text = info.ranking_data[i].user_rank.ToString();
                    lItem.GetComponentInChild<Text>("Rank/Name").text = NGC.MaskProfanityWordsInText(info.ranking_data[i].name, NGC.ePatternFlags.USER_NAME, false, false);
                    lItem.GetComponentInChild<Text>("Rank/WinNum").text = GetRecodeString(m_RankingListRecodeType, info.ranking_data[i].point);

                    lItem.GetComponentInChild<Image>("PRank").sprite = m_PRSprite[info.ranking_data[i].type];
                    lItem.Child("Rank/PrankTex").SetActive(PRflag);

                    Button lBtn = lItem.GetComponent<Button>();

                    int index = i;
                    cServerConnectManager.cReceiveGetRankingInfo infoData = info;
                    lBtn.transform.GetComponentInChild<Button>("Gohome").onClick.AddListener(() => OnSelectRankingBtn(info, index));
                    lBtn.transform.GetComponentInChild<Button>("Gohome").interactable = true;
                    if (info.ranking_data[i].user_id == cSystem.PrefMgr.UserData.Basic.UserId)
                    {
                        lBtn.transform.GetComponentInChild<Button>("Gohome").interactable = false;
                    }
                    var parts = lItem.transform.Find("Avatar_Back/Image").GetComponent<cAvatarIcon>();//顔
                    parts.SetAvatarID(info.ranking_data[i].avatar_face, true);

                    if (1 <= org_ranking && org_ranking <= 3)
                    {
                        lItem.Child("Number/" + org_ranking).SetActive(true);
                        lItem.Child("Acce/Num").SetActive(false);
                    }
                    Transform lRank = lItem.transform.Find("Rank/Rank");
                    if (lRank)
                    {
                        Text lText = lRank.GetComponent<Text>();
                        if (lText)
                        {
                            cServerConnectManager.cTitleHonorData data = info.ranking_data[i].TitleHonor;
                            if(data != null)
                            {
                                lText.text = data.name;
                            }
                        }
                    }

                    m_SearchBtnAry.Add(lItem);

                    if (m_RankingListParent != null)
                    {
                        m_SearchBtnAry[i].transform.SetParent(m_RankingListParent.transform, false);
                    }
                    lItem.SetActive(true);
                }
            }
        }

        // 空欄なら表示
        if (m_SearchBtnAry.Count == 0)
        {
            // An empty list shows serif 171 (unescaped), or a fallback text naming the id when
            // that serif is missing.
            m_ListEmptyTextObj.SetActive(true);
            Text lText = m_ListEmptyTextObj.gameObject.GetComponent<Text>();
            cServerConnectManager.cSerifData serifData = cSystem.DatabaseMgr.GetSerifData(RANKING_LIST_SERIF_DATA_ID);
            if (serifData == null)
            {
                lText.text = "ID" + RANKING_LIST_SERIF_DATA_ID + "のテキストがありません";
            }
            else
            {
                lText.text = System.Text.RegularExpressions.Regex.Unescape(serifData.serif_body);
            }
        }
        else
        {
            m_ListEmptyTextObj.SetActive(false);
        }

        // The list scrolls back to the top. This requires m_RankingListParent to be set and its
        // parent to carry a ScrollRect.
        m_RankingListParent.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }

    public void OnSelectRankingBtn(cServerConnectManager.cReceiveGetRankingInfo info, int index)
    {
        // Copies the row's user id, masked name, rank and avatar parts into the static
        // cSceneFriendHome.m_friendhome_data, moves the FSM, and opens the confirm popup, whose
        // message reads friend_name.
        cSceneFriendHome.m_friendhome_data.friend_user_id = info.ranking_data[index].user_id;
        cSceneFriendHome.m_friendhome_data.friend_name = NGC.MaskProfanityWordsInText(info.ranking_data[index].name, NGC.ePatternFlags.USER_NAME, false, false);
        cSceneFriendHome.m_friendhome_data.friend_rank = info.ranking_data[index].rank;
        cSceneFriendHome.m_friendhome_data.avatar_face = info.ranking_data[index].avatar_face;
        cSceneFriendHome.m_friendhome_data.avatar_head = info.ranking_data[index].avatar_head;

        TransitionFSM("FRIEND_HOME");

        OnFriendHomeCheck();
    }

    /// <summary>
    /// ランキングのリストの一番最初へ
    /// </summary>
    public void OnRankingListFirst()
    {
        // The paging handlers only change the page number; OnRankingListUpdate turns it into the
        // server offset.
        m_RankingListNowPage = 1;
    }

    /// <summary>
    /// ランキングのリストの一番最後へ
    /// </summary>
    public void OnRankingListEnd()
    {
        // Jumps to the page count from the last rendered reply, so it must run after a reply has
        // been rendered.
        m_RankingListNowPage = m_RankingListTotalPage;
    }

    /// <summary>
    /// ランキングのリストの次へ
    /// </summary>
    public void OnRankingListNext()
    {
        // There is no upper bound here; the Next button is disabled on the last page by the
        // renderers.
        m_RankingListNowPage++;
    }

    /// <summary>
    /// ランキングのリストの前へ
    /// </summary>
    public void OnRankingListPrev()
    {
        // There is no lower bound here; the Prev button is disabled on page 1 by
        // UpdateRankingListAll and UpdateRankingListPla.
        m_RankingListNowPage--;
    }

    /// <summary>
    /// ランキングタイプを通算に変更
    /// </summary>
    public void OnRankingListTotal()
    {
        // The ranking type takes effect at the next OnRankingListUpdate.
        m_RankingListType = eRANKING_TYPE.TOTAL;
    }

    /// <summary>
    /// ランキングタイプを月間に変更
    /// </summary>
    public void OnRankingListMonth()
    {
        m_RankingListType = eRANKING_TYPE.MONTH;
    }

    /// <summary>
    /// ソートポップアップを表示
    /// </summary>
    public void OnSortButton()
    {
        // Opens with the current sort index and the names; the popup calls OnRankingDropDown with
        // the chosen index.
        m_SortPopup.Open(m_RankingSortType, "ならべかえの設定", OnRankingDropDown, m_SortButtonName);
    }

    /// <summary>
    /// ソートドロップダウン選択時
    /// </summary>
    /// <param name="type">ドロップダウンの種類</param>
    public void OnRankingDropDown(int type)
    {
        // 既存のソートが選択された
        if (m_RankingSortType == type && m_RankingSortType != 1)
        {
            // Choosing the current sort again is ignored, except for 1 (around me), which runs
            // again so the list re-centres on the user's rank.
            return;
        }

        // Choosing 1 also sets m_RankingMyRankUpdate; Notify clears it after the next ranking
        // reply.
        m_RankingSortButton.transform.Find("Label").gameObject.GetComponent<Text>().text = m_SortButtonName[type];
        // ページをリセット
        switch (type)
        {
        case 0:
            m_RankingListNowPage = 1;
            break;
        case 1:
            m_RankingListNowPage = 1;
            m_RankingMyRankUpdate = true;
            break;
        }
        m_RankingSortType = type;

        TransitionFSM("RANKING");
    }


    /// <summary>
    /// ランキング画面から戻る場合の処理
    /// </summary>
    public void OnCheckRankingBack()
    {
        // The way back depends on whether the ranking was entered from the records screen
        // (OnRecodeListInit) or the top screen (OnTopInit).
        if(!m_IsRecode){
            TransitionFSM("SWITCH");
            return;
        }
        TransitionFSM("SWITCH2");
    }

    /// <summary>
    /// 右に移動
    /// </summary>
    public void OnRight()
    {
        // Moving right shifts the map left. With a limit of 500 and a speed of 100, x = -450
        // becomes -550 and is clamped to -500.
        Vector3 pos = m_MapRectTransform.localPosition;

        pos.x -= m_MoveSpeed;

        if (pos.x < -m_MapMaxPosX)
        {
            pos.x = -m_MapMaxPosX;
        }

        m_MapRectTransform.localPosition = pos;
    }

    /// <summary>
    /// 左に移動
    /// </summary>
    public void OnLeft()
    {
        // Moving left shifts the map right, capped at +m_MapMaxPosX.
        Vector3 pos = m_MapRectTransform.localPosition;

        pos.x += m_MoveSpeed;

        if (pos.x > m_MapMaxPosX)
        {
            pos.x = m_MapMaxPosX;
        }

        m_MapRectTransform.localPosition = pos;
    }

    //上に移動
    public void OnUp()
    {
        // OnUp lowers the map's y, clamped at -m_MapMaxPosY.
        Vector3 pos = m_MapRectTransform.localPosition;

        pos.y -= m_MoveSpeed;

        if (pos.y < -m_MapMaxPosY)
        {
            pos.y = -1 * m_MapMaxPosY;
        }

        m_MapRectTransform.localPosition = pos;
    }

    //下に移動
    public void OnDown()
    {
        // OnDown raises the map's y, clamped at +m_MapMaxPosY.
        Vector3 pos = m_MapRectTransform.localPosition;
        
        pos.y += m_MoveSpeed;

        if (pos.y > m_MapMaxPosY)
        {
            pos.y = m_MapMaxPosY;
        }

        m_MapRectTransform.localPosition = pos;
    }

    /// <summary>
    /// 駅と路線の情報を初期化
    /// </summary>
    private void InitTravelDiary()
    {
        // ユーザ停止駅処理ここから
        m_RouteIdIndex = 0;

        // There is one counter per ePREFECTURE value, each starting at 0, so the later increments
        // never miss a key for known prefecture ids.
        m_PrefectureNewDictionary.Clear();

        // 都道府県の新規情報リストを初期化
        for (int i = 0; i < System.Enum.GetNames(typeof(cTravelDiaryMapButton.ePREFECTURE)).Length; i++)
        {
            m_PrefectureNewDictionary.Add(i, 0);
        }

        cPreferenceManager.cUserDataInfo.cUserStopStation userStopStation = cSystem.PrefMgr.UserData.UserStopStation;

        // Station states: not stopped gives 0; stopped and new gives 1 and increments the
        // prefecture's counter; stopped and not new gives 2. Other flag values add no entry.
        // Dictionary.Add throws on a repeated station id, and m_Initialize keeps this to one run.
        for (int i = 0; i < userStopStation.Num; i++)
        {
            cServerConnectManager.cReceiveGetUserStopStation.cGetUserStopStation local = userStopStation.Data[i];
            if (local.travelled_flag == (int)cnxDefine.eFirstTravelledFlag.NotStop)
            {
                // 未停車
                m_StationNewDictionary.Add(local.station_id, 0);
            }
            else if (local.new_flag == (int)cnxDefine.eNewFlag.Yes)
            {
                // 最新
                m_StationNewDictionary.Add(local.station_id,1);

                // A station missing from the database is kept in the dictionary but does not
                // increment any prefecture counter.
                cServerConnectManager.cStationData stationLocal = cSystem.DatabaseMgr.GetStationInfo(local.station_id);
                if (stationLocal != null)
                {
                    m_PrefectureNewDictionary[stationLocal.prefecture_id]++;
                }
            }
            else if (local.new_flag == (int)cnxDefine.eNewFlag.No)
            {
                // 最新じやない
                m_StationNewDictionary.Add(local.station_id, 2);
            }
        }
        // ユーザ停止駅処理ここまで
        m_Initialize = true;
    }

    /// <summary>
    /// 県ボタンが押された時
    /// 処理あり
    /// </summary>
    /// <param name="prefectureId">押した県名</param>
    public void OnAreaButton(int prefectureId)
    {
        m_PrefectureId = prefectureId;

        // Prefecture 0 means all routes and logs the transition; any other id takes that
        // prefecture's route table.
        if (m_PrefectureId == 0)
        {
            cSystem.SetBehaviorLog( 703001, "停車した駅：遷移", false);
            
            m_RouteIdArray = cSystem.DatabaseMgr.GetRouteId2();
        }
        else
        {
            m_RouteIdArray = cTravelDiaryMapButton.GetRoutesTable(m_PrefectureId);
        }

        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 停車路線リストを更新
    /// </summary>
    public void OnRoutesSelectListUpdate()
    {
        // The area name is set only for a specific prefecture; for 0 the existing text stays.
        DestroyChildObject(m_RoutesScrollRectTransform);

        int route_complete_num = 0;

        if (m_PrefectureId != 0)
        {
            m_AreaName.text = cTravelDiaryMapButton.GetPrefectureName(m_PrefectureId);
        }

        m_SearchBtnAry.Clear();

        for (int i = 0; i < m_RouteIdArray.Length; i++)
        {
            // index is copied per iteration because the for loop's i is shared by every closure.
            int index = i;
            // A route counts as complete when its first matching travelled entry has
            // travelled_flag 1.
            for (int j = 0; j < m_TravelledRouteInfo.route_num; j++)
            {
                if (m_TravelledRouteInfo.route_data[j].route_id == m_RouteIdArray[index])
                {
                    if (m_TravelledRouteInfo.route_data[j].travelled_flag == 1)
                    {
                        route_complete_num++;
                    }

                    break;
                }
            }

            cServerConnectManager.cRouteData data = cSystem.DatabaseMgr.GetRouteInfo(m_RouteIdArray[index]);

            GameObject lButton = Instantiate(m_SelectRoutePrefab);
            lButton.transform.Find("Text").GetComponent<Text>().text = data.route_name;

            Button lBtn = lButton.gameObject.GetComponent<Button>();

            lBtn.onClick.AddListener(() => OnRouteButton(index));
            lBtn.onClick.AddListener(new UnityAction(() => OnPlaySE()));

            m_SearchBtnAry.Add(lButton);

            m_SearchBtnAry[i].transform.SetParent(m_RoutesScrollRectTransform, false);
        }

        // Shows completed routes in red over the route count, for example "3/8".
        m_RouteCompleteNum.text = "<color=red>" + route_complete_num + "</color>/" + m_RouteIdArray.Length;

        m_RoutesScrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 路線が押された時
    /// 処理あり
    /// </summary>
    /// <param name="routeIdx">押下するボタン(ルートリストボタン)のインデックス</param>
    public void OnRouteButton(int routeIdx)
    {
        // The index refers to m_RouteIdArray, which OnStopStationSelectListUpdate reads after the
        // transition.
        m_RouteIdIndex = routeIdx;

        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 次の県へ
    /// </summary>
    public void OnNextArea()
    {
        // Moving to the next or previous prefecture rebuilds the list directly, without an FSM
        // transition.
        m_PrefectureId = cTravelDiaryMapButton.GetNextPrefecture(m_PrefectureId);
        m_RouteIdArray = cTravelDiaryMapButton.GetRoutesTable(m_PrefectureId);

        OnRoutesSelectListUpdate();
    }

    /// <summary>
    /// 前の県へ
    /// </summary>
    public void OnPrevArea()
    {
        m_PrefectureId = cTravelDiaryMapButton.GetPrevPrefecture(m_PrefectureId);
        m_RouteIdArray = cTravelDiaryMapButton.GetRoutesTable(m_PrefectureId);

        OnRoutesSelectListUpdate();
    }

    /// <summary>
    /// 停止した駅一覧を更新
    /// </summary>
    public void OnStopStationSelectListUpdate()
    {
        DestroyChildObject(m_StationScrollRectTransform);

        // The route comes from m_RouteIdArray at m_RouteIdIndex, set by OnAreaButton and
        // OnRouteButton.
        cServerConnectManager.cRouteData route = cSystem.DatabaseMgr.GetRouteInfo(m_RouteIdArray[m_RouteIdIndex]);

        string org_station_ids = route.stop_station_ids;
        string[] org_station_id = null;
        int length = 2;

        //行動ログ登録
        cSystem.SetBehaviorLog(703002, "停車した駅：エリア_are[" + route.route_name + "]", false);

        // The list keeps the split's length, but its ends are replaced by start_station_id and
        // stop_station_id. "a_b_c_d" gives [start, b, c, stop]. A null id string gives just
        // [start, stop].
        if (org_station_ids != null)
        {
            org_station_id = org_station_ids.Split('_');
            length = org_station_id.Length;
        }

        int[] new_station_id = new int[length];
        new_station_id[0] = route.start_station_id;
        new_station_id[length - 1] = route.stop_station_id;

        if (org_station_id != null)
        {
            for (int i = 1; i < length - 1; i++)
            {
                new_station_id[i] = System.Convert.ToInt32(org_station_id[i]);
            }
        }

        m_RouteName.text = route.route_name;

        m_SearchBtnAry.Clear();

        int local = 0;
        for (int i = 0; i < length; i++)
        {
            int index = i;

            GameObject localPrefab = Instantiate(m_SelectStationPrefab);

            // 0:未発見, 1:新規, 2:発見済み
            int stationNewId;
            // A station missing from the dictionary counts as undiscovered (0).
            if (!m_StationNewDictionary.TryGetValue(new_station_id[i], out stationNewId))
            {
                stationNewId = 0;
            }

            if (stationNewId != 0)
            {
                local++;
            }

            cTravelDiaryListButton buttonLocal = localPrefab.GetComponent<cTravelDiaryListButton>();
            // Each button gets its state, its id and its neighbours' ids, with -1 at either end of
            // the route.
            buttonLocal.Initialize(stationNewId, new_station_id[i], i == 0 ? -1 : new_station_id[i - 1], i == length - 1 ? -1 : new_station_id[i + 1]);

            Button lBtn = localPrefab.gameObject.GetComponent<Button>();
            lBtn.onClick.AddListener(new UnityAction(() => OnPlaySE()));

            m_SearchBtnAry.Add(localPrefab);

            m_SearchBtnAry[i].transform.SetParent(m_StationScrollRectTransform, false);
        }

        // Shows discovered stations (state 1 or 2) in red over the total, for example "5/9".
        m_RouteStopStationNum.text = "<color=red>" + local + "</color>/" + m_SearchBtnAry.Count;

        m_StationScrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 次の路線
    /// </summary>
    public void OnNextRoutes()
    {
        // Wraps around: with 5 routes, index 4 moves to 0.
        m_RouteIdIndex = (m_RouteIdIndex + 1) % m_RouteIdArray.Length;

        OnStopStationSelectListUpdate();
    }

    /// <summary>
    /// 前の路線
    /// </summary>
    public void OnPrevRoutes()
    {
        // Wraps backwards: index 0 moves to the last route.
        if (m_RouteIdIndex == 0)
        {
            m_RouteIdIndex = m_RouteIdArray.Length - 1;
        }
        else
        {
            m_RouteIdIndex--;
        }

        OnStopStationSelectListUpdate();
    }

    /// <summary>
    /// 旅の記録のポップアップを開く
    /// </summary>
    /// <param name="stationId">ポップアップを表示したい駅</param>
    public void OnSelectList(int stationId,int routeId)
    {
        // The popup opens with the route image and the station data.
        m_tfSelectPop.SafeSetActivate(true);

        cServerConnectManager.cStationData stationData = cSystem.DatabaseMgr.GetStationInfo(stationId);
        cServerConnectManager.cRouteData routeData = cSystem.DatabaseMgr.GetRouteInfo(routeId);

        m_PopupConfirmation.SetTravelData(routeData.route_image_id, stationData);
        
        // newフラグに変更があるかチェック(1:新規 → 2:発見済み)
        if (m_StationNewDictionary[stationId] == 1)
        {
            // The first view of a new station changes its state from 1 to 2, decrements its
            // prefecture counter and turns off that prefecture's map badge. stationId must be a
            // key in m_StationNewDictionary, or the indexer throws.
            m_StationNewDictionary[stationId] = 2;
            
            stationData = cSystem.DatabaseMgr.GetStationInfo(stationId);
            
            m_PrefectureNewDictionary[stationData.prefecture_id]--;
            
            if (m_FieldMap != null)
            {
                m_FieldMap.EnableNewDisp(stationData.prefecture_id, false);
            }
        }
    }
    
    public void OnGotoMainMenu()
    {
        cSystem.SceneCtrl.LoadLevel("Main", true);
    }

    /// <summary>
    /// 記録の値に単位をつける処理
    /// </summary>
    /// <param name="type">記録の種類</param>
    /// <param name="num">記録の数字</param>
    /// <returns>記録の数字に単位をつけた結果</returns>
    private string GetRecodeString(eRECODE_TYPE type, int num)
    {
        // Record types get their unit suffix, so MILEAGE 120 becomes "120km". Platinum rank types
        // and any other value return the bare number.
        string str = num.ToString();

        switch (type)
        {
        case eRECODE_TYPE.PLAY:
        case eRECODE_TYPE.WIN:
        case eRECODE_TYPE.SECOND:
        case eRECODE_TYPE.THIRD:
        case eRECODE_TYPE.FOURTH:
        case eRECODE_TYPE.POINT_FIRST:
        case eRECODE_TYPE.POINT_SECOND:
        case eRECODE_TYPE.POINT_THIRD:
        case eRECODE_TYPE.POINT_FOURTH:
        case eRECODE_TYPE.CALLENGE:
        case eRECODE_TYPE.DAILY:
        case eRECODE_TYPE.MILEAGE:
        case eRECODE_TYPE.STOPSTATION:
        case eRECODE_TYPE.ROUTES:
        case eRECODE_TYPE.COIN:
        case eRECODE_TYPE.CARD:
            str += m_RecodeSignName[(int)type];
            break;
        case eRECODE_TYPE.DUMMYRANK:
        case eRECODE_TYPE.GRANK:
        case eRECODE_TYPE.SRANK:
        case eRECODE_TYPE.ARANK:
        case eRECODE_TYPE.BRANK:
        case eRECODE_TYPE.CRANK:
        case eRECODE_TYPE.NRANK:
            break;
        default:
            break;
        }

        return str;
    }
    
    public void OnPlaySE()
    {
        // Each call creates a new instance of the sound prefab and plays its AudioSource through
        // the audio manager.
        if (null == m_SoundPrefabOk)
        {
            return;
        }
        
        // ＳＥを再生する。
        GameObject buffer = Instantiate(m_SoundPrefabOk);
        AudioSource source = buffer.GetComponent<AudioSource>();

        cSystem.AudioMgr.Play(source);
    }

    /// <summary>
    /// キャンセルボタンSEを再生
    /// </summary>
    public void OnPlaySECancel()
    {
        if (m_SoundPrefabCancel == null)
        {
            return;
        }

        // ＳＥを再生する。
        GameObject buffer = Instantiate(m_SoundPrefabCancel);
        AudioSource source = buffer.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(source);

    }
    /// <summary>
    /// Transformから子を削除
    /// </summary>
    /// <param name="parentTransform"></param>
    private static void DestroyChildObject(Transform parentTransform)
    {
        // The children are collected first because DestroyImmediate removes them at once, which
        // would change the transform enumeration while it runs.
        List<GameObject> childObjectList = new List<GameObject>();
        foreach (Transform childTransform in parentTransform)
        {
            childObjectList.Add(childTransform.gameObject);
        }

        for (int i = 0; i < childObjectList.Count; i++)
        {
            DestroyImmediate(childObjectList[i]);
        }
    }

    /// <summary>
    /// WebViewのタイトルとURLを設定
    /// </summary>
    public void OnWebViewTitle(int type)
    {
        // The URL is the server domain plus a path chosen by type. Type 2 also appends the user id
        // as a query. Any other type leaves the URL as the bare domain and the title unchanged.
        m_WebURL = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
        switch (type)
        {
        case 0:
            m_WebViewTitle.text = "プラチナランクとは？";
            m_WebURL += CVal.WV_RANKING_EXPLAIN;

            break;

        case 1:
            m_WebViewTitle.text = "今月の報酬";

            m_WebURL += CVal.WV_RANKINGBONUS_URL;
            break;
        case 2:
            m_WebViewTitle.text = "イベントの記録";
            m_WebURL += CVal.WV_EVENTRANKING;
            m_WebURL += "?userid=" + cSystem.PrefMgr.UserData.Basic.UserId;
            break;

        case 3:
            m_WebViewTitle.text = "プラチナランク";

            m_WebURL += CVal.WV_HELP_PLATINUM_RANK;
            break;
        }
    }

    // WebViewを開く
    public void OnWebViewOpen()
    {
        // Opens m_WebURL, so OnWebViewTitle must run first.
        cWebViewController2.OpenWebView(m_rtWebViewTgt, m_WebURL);
    }
    public void OnWebViewClose()
    {
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }

	/// <summary>
	/// フレンドホームに行けるかポップアップ
	/// </summary>
	public void OnFriendHomeCheck()
	{
		// Cancel sends BACK and OK sends TRANSITION. The message shows the masked name stored by
		// OnSelectRankingBtn.
		m_goFriendHomePopup.GetComponent<cSelnoriaPopup>().Open(null, //ボタン無し
															() => { TransitionFSM("BACK"); }, //キャンセルボタンのアクション
															() => { TransitionFSM("TRANSITION"); }, //OKボタンのアクション
															null, //3つ目ボタン押した時のアクション
															"ユーザー「"+NGC.MaskProfanityWordsInText(cSceneFriendHome.m_friendhome_data.friend_name, NGC.ePatternFlags.USER_NAME, false, false) +"」\nのホームタウンへ行きますか？");
	}

	/// <summary>
	/// フレンドホームに行く
	/// </summary>
	public void OnGoFriendHome()
	{
	 	// Marking the mode as Ranking makes OnRankingInit reopen the saved platinum ranking on
	 	// return.
	 	cSystem.EditMapCameraMgr.beforeFriendMode = cSceneEditMap.FriendBeforeMode.Ranking;
		cSystem.SceneCtrl.LoadLevel("FriendHome", true);
	}
    /// <summary>
    /// プラチナランクタイプ
    /// </summary>
    private enum ePLATINUM_TYPE
    {
        /// <summary>
        /// The client order runs from N (1) up to G (6), the reverse of the server order, where 1
        /// is G. The two conversion tables translate between them.
        /// </summary>
        NONE=0,
        N=1,
        C,
        B,
        A,
        S,
        G
    }

    /// <summary>
    /// ランキングのタイプ
    /// </summary>
    private enum eRANKING_TYPE
    {
        /// <summary>
        /// Selects which history request OnRankingListUpdate sends and how UpdateRankingListAll
        /// labels the screen.
        /// </summary>
        TOTAL,
        MONTH
    }

   

    /// <summary>
    /// 実績のタイプ(DBのタイプとは違うので注意)
    /// </summary>
    private enum eRECODE_TYPE
    {
        /// <summary>
        /// Server record type = enum value + 1. Values after DUMMYRANK are DUMMYRANK plus the
        /// server platinum type 1 to 6, from GRANK to NRANK.
        /// </summary>
        PLAY,           // 対戦回数(ここから累計)
        WIN,            // 優勝回数
        SECOND,         // 2位回数
        THIRD,          // 3位回数
        FOURTH,         // 4位回数
        POINT_FIRST,    // 一位の目的地へ行った回数
        POINT_SECOND,   // 二位の目的地へ行った回数
        POINT_THIRD,    // 三位の目的地へ行った回数
        POINT_FOURTH,   // 四位の目的地へ行った回数
        CALLENGE,       // チャレンジミッションをクリアした数
        DAILY,          // デイリーミッションをクリアした数
        MILEAGE,        // 運行距離
        STOPSTATION,    // 停止した駅数
        ROUTES,         // 踏破した線路数
        COIN,           // 獲得したコイン
        CARD,           // 獲得したカード
        DUMMYRANK,      // プラチナランク(DB今のところ使われてないのでDummyを入れる

        GRANK,           // Gランク
        SRANK,           // Sランク
        ARANK,           // Aランク
        BRANK,           // Bランク
        CRANK,           // Cランク
        NRANK,           // Nランク
    }

    /// <summary>
    /// 実績のグループ
    /// </summary>
    [System.Serializable]
    private enum eRECODE_GROUP
    {
        /// <summary>
        /// Indexes m_RecodeTitleName.
        /// </summary>
        TOTAL,      // トータル実績
        WEAK        // 1週間の実績
    }

    //--------
    // サーバ通信関連構造体
    //--------

    /// <summary>
    /// サーバ通信用構造体
    /// </summary>
    private sealed class cConnectInfo
    {
        /// <summary>
        /// New instances start from Reset. Type is never reset and keeps the last value written.
        /// </summary>
        public cConnectInfo()
        {
            this.Reset();
        }

        public cServerConnectManager.eConnectType Type
        {
            get;
            set;
        }

        public object Data
        {
            get;
            set;
        }

        public bool IsConnect
        {
            get;
            set;
        }

        public int Request
        {
            get;
            set;
        }

        public int Code
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            this.Code = 0;
            this.Data = null;
            // IsConnect defaults to true until a ConnectFinished entry sets it.
            this.IsConnect = true;
            this.Request = 0;
            this.Message = string.Empty;
        }
    }

    /// <summary>
    /// グラフ用データ
    /// </summary>
    private sealed class cGraphData
    {
        /// <summary>
        /// One graph point: the day's score and its "month/day" label.
        /// </summary>
        public int score;
        public string dayText;

        public cGraphData(int score, string dayText)
        {
            this.score = score;
            this.dayText = dayText;
        }
    }

    /// <summary>
    /// プラチナ用データ
    /// </summary>
    public sealed class cPRGraph
    {
        /// <summary>
        /// One platinum graph column: the server platinum type (0 for no rank), the rank within the
        /// class, the aggregate date string and the overall rank.
        /// </summary>
        public cPRGraph(int PRank, int Ranking, string Date, int Whole_rank)
        {
            m_PRank = PRank;
            m_Ranking = Ranking;
            m_Date = Date;
            m_Whole_rank = Whole_rank;
        }

        public int m_PRank { get; private set; }
        public int m_Ranking { get; private set; }
        public string m_Date { get; private set; }
        public int m_Whole_rank { get; private set; }
    }
}
