/*
 * Runs the friend screen: it fetches the friend list, splits it into friends, incoming requests
 * and outgoing requests, and covers search, approve, reject, cancel and remove, plus invitation
 * codes and their rewards. Most steps end by firing an event on the scene's PlayMaker state
 * machine through TransitionFSM, which decides what runs next. Friend operations share one
 * pattern. An Action*_Connection method starts a polled coroutine, which sends its request once,
 * guarded by m_bSceneFriendApiConection. The coroutine then returns false until Notify stores the
 * server reply in m_ConnectInfo. Lists are sorted by a saved sort choice and drawn 50 rows per
 * page as prefab instances, whose buttons store an absolute row index in m_SelectListIndex for the
 * later confirm, request and result-popup steps. Invitation and reward replies are handled
 * directly inside Notify instead of by a polling coroutine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Library.Common;
using HutongGames.PlayMaker;
using Switch;

/// <summary>
/// フレンドシーン
/// </summary>
[AddComponentMenu("Scripts/Scene/Scene dialymission")]
[DisallowMultipleComponent]
public class cSceneFriend : cScene
{
    /// <summary>
    /// フレンドCommonData_tableデータ ステータス_なし
    /// </summary>
    public static readonly int FRIEND_STATE_NONE = 0;

    /// <summary>
    /// フレンドCommonData_tableデータ ステータス_フレンド
    /// </summary>
    public static readonly int FRIEND_STATE_FRIEND = 1;

    /// <summary>
    /// フレンドCommonData_tableデータ ステータス_申請者
    /// </summary>
    public static readonly int FRIEND_STATE_REQUEST = 2;

    /// <summary>
    /// フレンドCommonData_tableデータ ステータス_承認待
    /// </summary>
    public static readonly int FRIEND_STATE_AGREE = 3;

    /// <summary>
    /// ボタン選択状態
    /// </summary>
    private static readonly int SELECT_BUTTON_AGREE = 0;
    /// <summary>
    /// SELECT_BUTTON_AGREE (0) and SELECT_BUTTON_REQUEST (1) are the only values
    /// m_SelectAgreeRequestWindow is given here. AgreeRequestListUpdate reads it to choose between
    /// m_AgreeList and m_RequestList, the row type, the header text and the empty-list message.
    /// </summary>
    private static readonly int SELECT_BUTTON_REQUEST = 1;

    /// <summary>
    /// FriendSearchAPI sends the search type to the server unchanged, together with
    /// m_FindFriendWord. Name and ID searches send the typed text, while rank and free searches
    /// send an empty word. FIND_TYPE_ID also switches FindResultListUpdate into its "already a
    /// friend" empty-list check.
    /// </summary>
    private static readonly int FIND_TYPE_NONE = 0;
    private static readonly int FIND_TYPE_NAME = 1;
    private static readonly int FIND_TYPE_ID = 2;
    private static readonly int FIND_TYPE_RANK = 3;
    private static readonly int FIND_TYPE_FREE = 4;

    /// <summary>
    /// フレンドリストの空欄表示データID
    /// </summary>
    private static readonly int FRIEND_LIST_SERIF_DATA_ID = 191;

    /// <summary>
    /// フレンド承認の空欄表示データID
    /// </summary>
    private static readonly int FRIEND_AGREE_SERIF_DATA_ID = 192;

    /// <summary>
    /// フレンド申請の空欄表示データID
    /// </summary>
    private static readonly int FRIEND_REQUEST_SERIF_DATA_ID = 193;

    /// <summary>
    /// フレンド検索の空欄表示データID
    /// </summary>
    private static readonly int FRIEND_FIND_SERIF_DATA_ID = 194;

    /// <summary>
    /// フレンド検索ID完全一致の空欄表示データID
    /// </summary>
    private static readonly int FRIEND_FIND_ID_SERIF_DATA_ID = 194;

    /// <summary>
    /// ソートボタンテキスト
    /// </summary>
    private static readonly string[] m_SortButtonName =
    {
        "50音順",
        "ログイン順",
        "同ランク帯",
    };

    /// <summary>
    /// ソート種類
    /// </summary>
    private const int SORT_TYPE_ORDER = 0;
    /// <summary>
    /// These values are indexes into m_SortButtonName and match the literal cases in SortList: 0
    /// sorts by name, 1 by most recent login, 2 by rank band. OnClickDropdown receives one of them
    /// from the sort popup and stores it per list view.
    /// </summary>
    private const int SORT_TYPE_LOGIN = 1;
    private const int SORT_TYPE_RANK = 2;

    /// <summary>
    /// 振り分けスイッチ
    /// </summary>
    private FsmInt m_AllocateValue;

    /// <summary>
    /// 振り分け種類
    /// </summary>
    private enum eAllocationType
    {
        /// <summary>
        /// Start sets the AllocationSwitcher FSM integer to 0, which matches Home in this enum.
        /// </summary>
        Home = 0,
        Garage = 1,
        Green = 2,
        Diary = 3,
        Avatar = 4,
        Menu = 5,
        Challenge = 6,
    }

    /// <summary>
    /// 接続管理
    /// </summary>
    private cConnectInfo m_ConnectInfo = new cConnectInfo();

    /// <summary>
    /// フレンド通信種類
    /// </summary>
    private enum eFriendConnectType
    {
        /// <summary>
        /// m_friendConnectType records which friend operation the last Action*_Connection call
        /// started. The reject and cancel actions both store Reject, because both use the same
        /// server reject request.
        /// </summary>
        None,
        Request,
        Agree,
        Reject,
        Remove,
        Search,
    }

    /// <summary>
    /// 接続管理クラス
    /// </summary>
    private sealed class cConnectInfo
    {
        /// <summary>
        /// The constructor calls Reset so that Data starts as null, which the polling API methods
        /// read as "no reply yet".
        /// </summary>
        public cConnectInfo()
        {
            this.Reset();
        }

        /// <summary>
        /// リクエスト中タイプ
        /// </summary>
        public cServerConnectManager.eConnectType Type
        {
            // Notify writes Type from the first reply argument. Reset does not touch it, so it
            // keeps the type of the most recent reply.
            get;
            set;
        }

        /// <summary>
        /// リクエスト中データ
        /// </summary>
        public object Data
        {
            // Data holds either the typed reply object from a finished connection or a boxed int
            // error code stored by Notify on a server error. The polling methods treat null as
            // "still waiting" and test the runtime type to choose their success or error path.
            get;
            set;
        }

        /// <summary>
        /// 接続中か
        /// </summary>
        public bool IsConnect
        {
            get;
            set;
        }

        /// <summary>
        /// 設定初期化
        /// </summary>
        public void Reset()
        {
            // Clearing Data after each handled reply makes the next polled request wait for its
            // own reply instead of processing the previous one again.
            this.Data = null;
            this.IsConnect = true;
        }
    }

    /// <summary>
    /// ページ処理 Coroutine簡易管理番号
    /// </summary>
    private int m_NowCoroutineId = -1;

    /// <summary>
    /// フレンド通信判定
    /// </summary>
    private bool m_bSceneFriendApiConection = true;

    /// <summary>
    /// リスト選択項目
    /// </summary>
    private int m_SelectListIndex = -1;

    /// <summary>
    /// フレンドリスト種類
    /// </summary>
    private enum eListType
    {
        /// <summary>
        /// Each list-drawing method sets m_ViewingListType. OnSortButton and OnClickDropdown read
        /// it to decide which list, label and saved sort type to change. NONE is the field's
        /// default, so before any list is drawn the sort button does nothing.
        /// </summary>
        NONE,
        FRIEND,
        REQUEST,
        AGREE,
        FIND,
    }

    /// <summary>
    /// 表示中のリスト種類
    /// </summary>
    private eListType m_ViewingListType;

    /// <summary>
    /// The approve/request screen starts on the approval view. UpdateAgreeRequestBtn and
    /// OnAgreeRequestBtn overwrite this value later.
    /// </summary>
    private int m_SelectAgreeRequestWindow = SELECT_BUTTON_AGREE;

    /// <summary>
    /// フレンド検索種類
    /// </summary>
    private int m_FindFriendType = FIND_TYPE_NONE;

    /// <summary>
    /// フレンド検索ニックネーム情報を格納
    /// </summary>
    private string m_FindFriendWord = string.Empty;

    /// <summary>
    /// フレンド検索ユーザーID情報を格納
    /// </summary>
    private int m_FindFriendID;

    /// <summary>
    /// フレンド申請の絞り込み基準
    /// </summary>
    private int m_RequestFriendNum;

    /// <summary>
    /// フレンド承認待ちの絞り込み基準
    /// </summary>
    private int m_AgreeFriendNum;

    /// <summary>
    /// フレンドの絞り込み基準
    /// </summary>
    private int m_FriendNum;

    /// <summary>
    /// フレンド ボタンオブジェクト
    /// </summary>
    private List<GameObject> m_FriendListBtnAry = new List<GameObject>();

    /// <summary>
    /// フレンド承認待ち ボタンオブジェクト
    /// </summary>
    private List<GameObject> m_AgreeRequestListBtnAry = new List<GameObject>();

    /// <summary>
    /// フレンド情報格納
    /// </summary>
    private List<cServerConnectManager.cFriendData> m_FriendList = new List<cServerConnectManager.cFriendData>();

    /// <summary>
    /// フレンド承認待ち情報格納
    /// </summary>
    private List<cServerConnectManager.cFriendData> m_AgreeList = new List<cServerConnectManager.cFriendData>();

    /// <summary>
    /// フレンド申請中情報格納
    /// </summary>
    private List<cServerConnectManager.cFriendData> m_RequestList = new List<cServerConnectManager.cFriendData>();

    /// <summary>
    /// フレンド検索 検索結果格納
    /// </summary>
    private List<cServerConnectManager.cFriendData> m_FindResultList = new List<cServerConnectManager.cFriendData>();

    /// <summary>
    /// 申請結果取得用 情報格納
    /// </summary>
    private cServerConnectManager.cFriendData m_TempFriendData = new cServerConnectManager.cFriendData();

    /// <summary>
    /// ソートポップ格納
    /// </summary>
    private cSortPopup m_SortPopup;

    /// <summary>
    /// フレンドリスト で点けられていたソート
    /// </summary>
    private int m_FriendListSortType;

    /// <summary>
    /// フレンド承認待ち、申請中 で点けられていたソート
    /// </summary>
    private int m_AgreeRequestListSortType;

    /// <summary>
    /// フレンド検索 で点けられていたソート
    /// </summary>
    private int m_FindListSortType;

    /// <summary>
    /// OK音
    /// </summary>
    private GameObject m_OkSE;

    /// <summary>
    /// NG音
    /// </summary>
    private GameObject m_NgSE;

    /// <summary>
    /// 絵文字リスト
    /// </summary>
    private cExcelData_EmojiCode m_EmojiCodeSetting;

    /// <summary>
    /// 絵文字リスト unicode
    /// </summary>
    private Dictionary<ulong, ulong[]> m_EmojiCodeData = new Dictionary<ulong, ulong[]>();

    /// <summary>
    /// 招待報酬を参照するのに使用
    /// </summary>
    private eFriendConnectType m_friendConnectType = eFriendConnectType.None;

    #region フレンド一覧

    /// <summary>
    /// フレンド一覧 空欄表示
    /// </summary>
    [Header("フレンド一覧")]
    [SerializeField]
    [Tooltip("空欄表示")]
    private UnityEngine.UI.Text m_FriendListEmptyText;

    /// <summary>
    /// フレンド一覧 リスト
    /// </summary>
    [SerializeField]
    [Tooltip("リスト")]
    private UnityEngine.GameObject m_FriendListContents;

    /// <summary>
    /// フレンド一覧 リストアイテム
    /// </summary>
    [SerializeField]
    [Tooltip("リストアイテム")]
    private UnityEngine.GameObject m_PrefabFriendList;

    /// <summary>
    /// フレンド一覧 フレンド人数
    /// </summary>
    [SerializeField]
    [Tooltip("フレンド人数")]
    private UnityEngine.UI.Text m_FriendNumText;

    /// <summary>
    /// フレンド一覧 フレンド承認待ち人数
    /// </summary>
    [SerializeField]
    [Tooltip("フレンド承認待ち人数")]
    private UnityEngine.UI.Text m_FriendWaitNumText;

    /// <summary>
    /// フレンド一覧 フレンド申請人数
    /// </summary>
    [SerializeField]
    [Tooltip("フレンド申請人数")]
    private UnityEngine.UI.Text m_FriendReqNumText;

    /// <summary>
    /// フレンド一覧 ソートテキスト
    /// </summary>
    [SerializeField]
    [Tooltip("ソートテキスト")]
    private UnityEngine.UI.Text m_FriendSortText;

    #endregion フレンド一覧

    #region フレンド承認・申請

    /// <summary>
    /// フレンド承認・申請 空欄表示
    /// </summary>
    [Header("フレンド承認・申請")]
    [SerializeField]
    [Tooltip("空欄表示")]
    private UnityEngine.UI.Text m_AgreeRequestListEmptyText;

    /// <summary>
    /// フレンド承認・申請 リスト
    /// </summary>
    [SerializeField]
    [Tooltip("リスト")]
    private UnityEngine.GameObject m_AgreeRequestListContents;

    /// <summary>
    /// フレンド承認・申請 フレンド人数
    /// </summary>
    [SerializeField]
    [Tooltip("フレンド人数")]
    private UnityEngine.UI.Text m_AgreeRequestFriendNumText;

    /// <summary>
    /// フレンド承認・申請 承認人数
    /// </summary>
    [SerializeField]
    [Tooltip("承認人数")]
    private UnityEngine.UI.Text m_AgreeRequestNumText;

    /// <summary>
    /// フレンド承認・申請 申請人数
    /// </summary>
    [SerializeField]
    [Tooltip("申請人数")]
    private UnityEngine.UI.Text m_AgreeReqNumText;

    /// <summary>
    /// フレンド承認・申請 ソートテキスト
    /// </summary>
    [SerializeField]
    [Tooltip("ソートテキスト")]
    private UnityEngine.UI.Text m_AgreeRequestSortText;

    /// <summary>
    /// フレンド承認・申請 ボタン群
    /// </summary>
    [SerializeField]
    [Tooltip("ボタン群")]
    private UnityEngine.GameObject m_goAgreeBtns;

    #endregion フレンド承認・申請

    #region フレンド検索

    /// <summary>
    /// フレンド検索 空欄表示
    /// </summary>
    [Header("フレンド検索")]
    [SerializeField]
    [Tooltip("空欄表示")]
    private UnityEngine.UI.Text m_FindListEmptyText;

    /// <summary>
    /// フレンド検索 リスト
    /// </summary>
    [SerializeField]
    [Tooltip("リスト")]
    private UnityEngine.GameObject m_FindListContents;

    /// <summary>
    /// フレンド検索 フレンド人数
    /// </summary>
    [SerializeField]
    [Tooltip("フレンド人数")]
    private UnityEngine.UI.Text m_FindFriendNumText;

    /// <summary>
    /// フレンド検索 申請人数
    /// </summary>
    [SerializeField]
    [Tooltip("申請人数")]
    private UnityEngine.UI.Text m_FindRequestNumText;

    /// <summary>
    /// フレンド検索 ニックネーム検索欄
    /// </summary>
    [SerializeField]
    [Tooltip("ニックネーム検索欄")]
    private UnityEngine.UI.InputField m_FindInputNameField;

    /// <summary>
    /// フレンド検索 ニックネーム検索ボタン
    /// </summary>
    [SerializeField]
    [Tooltip("ニックネーム検索ボタン")]
    private UnityEngine.UI.Button m_FindInputNameButton;

    /// <summary>
    /// フレンド検索 フレンドID検索欄
    /// </summary>
    [SerializeField]
    [Tooltip("フレンドID検索欄")]
    private UnityEngine.UI.InputField m_FindInputIDField;

    /// <summary>
    /// フレンド検索 フレンドID検索ボタン
    /// </summary>
    [SerializeField]
    [Tooltip("フレンドID検索ボタン")]
    private UnityEngine.UI.Button m_FindInputIDButton;

    /// <summary>
    /// フレンド検索 ソートテキスト
    /// </summary>
    [SerializeField]
    [Tooltip("ソートテキスト")]
    private UnityEngine.UI.Text m_FindSortText;

    #endregion フレンド検索

    #region フレンド招待

    /// <summary>
    /// フレンド招待 招待コード表示パネル　タイトル
    /// </summary>
    [Header("フレンド招待")]
    [SerializeField]
    [Tooltip("招待コード表示パネル　タイトル")]
    private UnityEngine.UI.Text m_MyCodeTitleText;

    /// <summary>
    /// フレンド招待 招待コード表示パネル　コード
    /// </summary>
    [SerializeField]
    [Tooltip("招待コード表示パネル　コード")]
    private UnityEngine.UI.Text m_MyCodeCodeText;

    /// <summary>
    /// フレンド招待 招待人数表示パネル
    /// </summary>
    [SerializeField]
    [Tooltip("招待人数表示パネル")]
    private UnityEngine.GameObject m_InvitationNumDrawObject;

    /// <summary>
    /// フレンド招待 招待人数表示パネル　人数
    /// </summary>
    [SerializeField]
    [Tooltip("招待人数表示パネル　人数")]
    private UnityEngine.UI.Text m_InvitationNumText;

    /// <summary>
    /// フレンド招待 招待コード入力
    /// </summary>
    [SerializeField]
    [Tooltip("招待コード入力")]
    private UnityEngine.GameObject m_InvitationCoceInputButtonObject;

    /// <summary>
    /// フレンド招待 招待ノルマ
    /// </summary>
    [SerializeField]
    [Tooltip("招待ノルマ")]
    private UnityEngine.UI.Text m_QuotaText;

    /// <summary>
    /// フレンド招待 招待コード入力
    /// </summary>
    [SerializeField]
    [Tooltip("招待コード入力")]
    private UnityEngine.UI.InputField m_InvitationCodeInputText;

    /// <summary>
    /// フレンド招待 フレンド人数
    /// </summary>
    [SerializeField]
    [Tooltip("フレンド人数")]
    private UnityEngine.UI.Text m_MyCodeFriendNumText;

    /// <summary>
    /// フレンド招待 フレンド承認待ち人数
    /// </summary>
    [SerializeField]
    [Tooltip("フレンド承認待ち人数")]
    private UnityEngine.UI.Text m_MyCodeFriendWaitNumText;

    /// <summary>
    /// フレンド招待 フレンド申請人数
    /// </summary>
    [SerializeField]
    [Tooltip("フレンド申請人数")]
    private UnityEngine.UI.Text m_MyCodeFriendReqNumText;

    /// <summary>
    /// 招待ミッションクリア
    /// </summary>
    private bool m_InvitationMissionClear;

    #endregion フレンド招待

    /// <summary>
    /// リストデータ最大数
    /// </summary>
    private const int PageMax = 200;

    /// <summary>
    /// 1リストビューの表示件数
    /// </summary>
    private const int nowPageMax = 50;

    /// <summary>
    /// ページシステムの実装
    /// </summary>
    private int nowPage = 1;

    /// <summary>
    /// 最大ページ数
    /// (範囲内に表示するもの数 / 1ページ内の表示件数)+1 切り上げ
    /// </summary>
    private int VIEW_TOTAL_PAGE
    {
        // Takes the ceiling of the search result count divided by 50, with a minimum of 1. For
        // example, 120 results give 120 / 50 = 2 with remainder 20, so 3 pages, and 0 results give
        // 1 page. The End buttons of all three list views read it, and the friend and
        // approve/request redraws afterwards clamp nowPage down to their own page count.
        get
        {
            int page = (m_FindResultList.Count / nowPageMax);
            if ((m_FindResultList.Count % nowPageMax) != 0)
            {
                // 最大ページ数＋=1
                page++;
            }

            // An empty list gives 0 pages. Raising the result to 1 keeps page 1 valid, so clamping
            // nowPage to this value never sets it to 0.
            if (page < 1)
            {
                page++;
            }

            return page;
        }
    }

    #region ページング

    /// <summary>
    /// ページング
    /// </summary>
    [Header("ページング")]
    [SerializeField]
    private UnityEngine.GameObject m_goFriendPage;

    /// <summary>
    /// ページング
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject m_goPage;

    /// <summary>
    /// ページング
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject m_goAgreePage;

    #endregion ページング

    #region その他

    /// <summary>
    /// 汎用ポップアップ
    /// </summary>
    [Header("その他")]
    [SerializeField]
    [Tooltip("汎用ポップアップ")]
    private cFriendPopup m_CommonMessagePopup;

    #endregion その他

    #region フレンドホームポップアップ関連

    /// <summary>
    /// フレンドホームポップアップ関連
    /// </summary>
    [Header("フレンドホームポップアップ関連")]
    [SerializeField]
    private UnityEngine.GameObject m_goFriendHomePopup;

    #endregion

    /// <summary>
    /// 開始処理
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // 振り分けスイッチ初期化
        if (_PlayMakerFSM != null && m_AllocateValue == null)
        {
            // The FSM integer is looked up once by name. Because of the null check on
            // m_AllocateValue, a later Start on the same instance neither looks it up again nor
            // resets it to 0.
            m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");
            m_AllocateValue.Value = 0;
        }

        // The invitation count panel and the code-entry button are switched on every time the
        // scene starts.
        m_InvitationNumDrawObject.SetActive(true);
        m_InvitationCoceInputButtonObject.SetActive(true);

        // ソートポップアップ生成
        GameObject goSortPopup = UnityEngine.Object.Instantiate<GameObject>((GameObject)Resources.Load("Prefab/UI/SortPopup"));
        // The sort popup is created from a Resources prefab and parented under
        // Friend/SceneFriend/Popup with worldPositionStays false, so it keeps its prefab-local
        // layout. It stays hidden until OnSortButton opens it. The parent path must exist when
        // Start runs, because Find returning null would throw here.
        goSortPopup.transform.SetParent(UnityEngine.GameObject.Find("Friend/SceneFriend/Popup").transform, false);
        goSortPopup.SetActive(false);
        m_SortPopup = goSortPopup.GetComponent<cSortPopup>();

        // An UpdownUI object is created only when none is active in the scene. The reference is
        // not kept after Start.
        GameObject goUpdownUI = UnityEngine.GameObject.Find("UpdownUI");
        if (goUpdownUI == null)
        {
            goUpdownUI = UnityEngine.Object.Instantiate<GameObject>((GameObject)Resources.Load("Prefab/UI/UpdownUI"));
        }

        // SE読み込み
        m_OkSE = (GameObject)Resources.Load("Prefab/Audio/SE/se1");
        // The sound prefabs are only loaded here, not instantiated. OnClickPlaySeOk and
        // OnClickPlaySeNg create a copy per click and return early when a load returned null.
        m_NgSE = (GameObject)Resources.Load("Prefab/Audio/SE/se2");

        // 絵文字リスト読み込み
        m_EmojiCodeSetting = Resources.Load<cExcelData_EmojiCode>("Settings/EmojiCode");
        // The Unity object check skips the whole table when the asset is missing. m_EmojiCodeData
        // then stays empty, and the name field's validator accepts every character.
        if (m_EmojiCodeSetting)
        {
            foreach (cExcelData_EmojiCode.Param param in m_EmojiCodeSetting.param)
            {
                ulong unicode;
                // A value that fails to parse becomes 0. Rows are keyed by the utf16 value, and a
                // later row with the same key replaces the earlier one.
                ulong.TryParse(param.unicode, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.CurrentInfo, out unicode);
                ulong utf8;
                ulong.TryParse(param.utf8, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.CurrentInfo, out utf8);
                ulong utf16;
                ulong.TryParse(param.utf16, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.CurrentInfo, out utf16);

                // Each entry holds the three parsed columns in the order unicode, utf8, utf16.
                // Only the dictionary key is read later, by OnInputNameValidate.
                ulong[] codes = new ulong[] { unicode, utf8, utf16 };
                if (m_EmojiCodeData.ContainsKey(utf16))
                {
                    m_EmojiCodeData[utf16] = codes;
                }
                else
                {
                    m_EmojiCodeData.Add(utf16, codes);
                }
            }
        }

        // ニックネーム入力の絵文字制御
        if (m_FindInputNameField)
        {
            // The handler ignores the current text and caret index and judges each added char on
            // its own. A char is one UTF-16 code unit, so only table keys from 0 to 0xFFFF can
            // ever match a typed character.
            m_FindInputNameField.onValidateInput += (string input, int charIndex, char addedChar) => OnInputNameValidate(addedChar);
        }

        // フレンドホームからの戻り
        if (cSystem.EditMapCameraMgr.beforeFriendMode == cSceneEditMap.FriendBeforeMode.FriendList)
        {
            // A return from the friend home through either the friend list or the search list
            // fires START_FRIENDLIST. Any other entry into the scene fires TRANSITION.
            TransitionFSM("START_FRIENDLIST");
        }
        else if (cSystem.EditMapCameraMgr.beforeFriendMode == cSceneEditMap.FriendBeforeMode.FriendSearch)
        {
            TransitionFSM("START_FRIENDLIST");
        }
        else
        {
            TransitionFSM("TRANSITION");
        }

        // The return marker is cleared as soon as it is used, so a later entry into this scene
        // from anywhere else takes the TRANSITION path.
        cSystem.EditMapCameraMgr.beforeFriendMode = cSceneEditMap.FriendBeforeMode.None;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // 戻るキー
        if (Input.GetKey(KeyCode.Escape))
        {
            // Input.GetKey is true on every frame the key is held, so BACK is fired on each Update
            // while Escape stays down.
            TransitionFSM("BACK");
        }
    }

    /// <summary>
    /// デイリーミッションクリア判定
    /// </summary>
    public void CheckDailyMission()
    {
        // Fires SWITCH_2 when the daily mission is cleared and SWITCH_1 otherwise, so the state
        // machine branches on that result.
        if (cSystem.IsDailyMissionClear())
        {
            TransitionFSM("SWITCH_2");
        }
        else
        {
            TransitionFSM("SWITCH_1");
        }
    }

    /// <summary>
    /// 接続開始
    /// </summary>
    public void ActionGetFriendInfo_Connection()
    {
        // コルーチン開始
        m_NowCoroutineId = base.PlayCoroutine(GetFriendInfoAPI);
    }

    /// <summary>
    /// 接続開始
    /// </summary>
    public void ActionFriendRequest_Connection()
    {
        // コルーチン開始
        m_friendConnectType = eFriendConnectType.Request;
        // The operation type is recorded before the coroutine starts. PlayCoroutine returns an id,
        // which is kept in m_NowCoroutineId and later passed by the API method to
        // IsFirstActionCoroutine.
        m_NowCoroutineId = base.PlayCoroutine(FriendRequestAPI);
    }

    /// <summary>
    /// 接続開始
    /// </summary>
    public void ActionFriendAgree_Connection()
    {
        // コルーチン開始
        m_friendConnectType = eFriendConnectType.Agree;
        m_NowCoroutineId = base.PlayCoroutine(FriendAgreeAPI);
    }

    /// <summary>
    /// 接続開始
    /// </summary>
    public void ActionFriendReject_Connection()
    {
        // コルーチン開始
        m_friendConnectType = eFriendConnectType.Reject;
        m_NowCoroutineId = base.PlayCoroutine(FriendRejectAPI);
    }

    /// <summary>
    /// 接続開始
    /// </summary>
    public void ActionFriendRelease_Connection()
    {
        // コルーチン開始
        m_friendConnectType = eFriendConnectType.Remove;
        m_NowCoroutineId = base.PlayCoroutine(FriendReleaseAPI);
    }

    /// <summary>
    /// 接続開始
    /// </summary>
    public void ActionFriendCancel_Connection()
    {
        // コルーチン開始
        m_friendConnectType = eFriendConnectType.Reject;
        // Cancel stores the Reject type. FriendCancelAPI sends the same Connect_FriendReject
        // request as rejection, and differs only in reading its target from m_RequestList instead
        // of m_AgreeList.
        m_NowCoroutineId = base.PlayCoroutine(FriendCancelAPI);
    }

    /// <summary>
    /// 接続開始
    /// </summary>
    public void ActionFriendSearch_Connection()
    {
        // コルーチン開始
        m_friendConnectType = eFriendConnectType.Search;
        // The search uses whatever m_FindFriendType and m_FindFriendWord the last OnFind*Btn
        // handler stored, so one of those handlers must run before this action.
        m_NowCoroutineId = base.PlayCoroutine(FriendSearchAPI);
    }

    /// <summary>
    /// 接続開始
    /// </summary>
    public void ActionFriendUpdateFlag_Connection()
    {
        // コルーチン開始
        m_NowCoroutineId = base.PlayCoroutine(FriendUpdateFlagAPI);
    }

    /// <summary>
    /// フレンド情報取得
    /// </summary>
    /// <returns>取得完了したか</returns>
    public bool GetFriendInfoAPI()
    {
        // フレンド問い合わせ実行
        if (m_bSceneFriendApiConection == true)
        {
            // サーバーに対してフレンド情報取得要求
            cSystem.ServerMgr.Connect_GetFriendInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
            // The coroutine polls this method repeatedly. The first call sends the request and
            // clears the flag, so later calls only check for the reply. The method returns false
            // until a GetFriendInfo reply sits in m_ConnectInfo.Data.
            m_bSceneFriendApiConection = false;
        }

        // フレンド情報取得完了
        if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveGetFriendInfo)
        {
            cServerConnectManager.cReceiveGetFriendInfo getFriendInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetFriendInfo;

            // The reply is stored into the user data first. The three lists are then rebuilt from
            // that stored copy, through UserFriend.Num and UserFriend.Data, rather than from the
            // reply object itself.
            cSystem.PrefMgr.UserData.InitUserFriend(getFriendInfo);

            //フレンド状態でリストを分ける
            m_FriendList.Clear();
            // All three lists are cleared before refilling, so a repeated fetch replaces the old
            // entries instead of adding to them. Entries whose friend_state is not 1, 2 or 3 go
            // into no list.
            m_RequestList.Clear();
            m_AgreeList.Clear();
            for (int i = 0; i < cSystem.PrefMgr.UserData.UserFriend.Num; i++)
            {
                if (cSystem.PrefMgr.UserData.UserFriend.Data[i].friend_state == FRIEND_STATE_FRIEND)
                {
                    // State 1 entries become friends, state 2 entries go to m_RequestList and
                    // state 3 entries go to m_AgreeList. Each list keeps the stored order until
                    // the sorts below.
                    m_FriendList.Add(cSystem.PrefMgr.UserData.UserFriend.Data[i]);
                }
                else if (cSystem.PrefMgr.UserData.UserFriend.Data[i].friend_state == FRIEND_STATE_REQUEST)
                {
                    m_RequestList.Add(cSystem.PrefMgr.UserData.UserFriend.Data[i]);
                }
                else if (cSystem.PrefMgr.UserData.UserFriend.Data[i].friend_state == FRIEND_STATE_AGREE)
                {
                    m_AgreeList.Add(cSystem.PrefMgr.UserData.UserFriend.Data[i]);
                }
            }

            // The counters start as the list sizes here. The request, agree, reject, cancel and
            // release handlers then adjust them with ++ and --, so the header texts change without
            // a new fetch.
            m_FriendNum = m_FriendList.Count;
            m_RequestFriendNum = m_RequestList.Count;
            m_AgreeFriendNum = m_AgreeList.Count;

            // The saved sort choices are applied again, so a refresh keeps the order the user
            // picked. Requests and approvals share one saved choice. Before any choice is made,
            // the fields are 0, so the lists start in name order.
            SortList(this.m_FriendListSortType, ref this.m_FriendList);
            SortList(this.m_AgreeRequestListSortType, ref this.m_RequestList);
            SortList(this.m_AgreeRequestListSortType, ref this.m_AgreeList);

            // Reset clears Data before the branch below, so this reply cannot be processed a
            // second time on the next poll.
            m_ConnectInfo.Reset();

            // The coroutine id is cleared, the send flag re-armed and TRANSITION fired only when
            // IsFirstActionCoroutine returns false. Otherwise the method still returns true but
            // leaves the flag cleared.
            if (base.IsFirstActionCoroutine(m_NowCoroutineId) == false)
            {
                m_NowCoroutineId = -1;

                m_bSceneFriendApiConection = true;

                TransitionFSM("TRANSITION");
            }

            // Returning true reports that this step has finished. Returning false, as below, keeps
            // the coroutine polling.
            return true;
        }

        return false;
    }

    /// <summary>
    /// フレンド申請
    /// </summary>
    /// <returns>フレンド申請済みか</returns>
    public bool FriendRequestAPI()
    {
        // フレンド申請 問い合わせ実行
        if (m_bSceneFriendApiConection == true)
        {
            // サーバーに対してフレンド申請要求
            cSystem.ServerMgr.Connect_FriendRequest(this, cSystem.PrefMgr.UserData.Basic.UserId, m_FindResultList[m_SelectListIndex].friend_user_id);
            // The target is the search result at m_SelectListIndex, which
            // OnSelectResultListRequestBtn stored as an absolute row index. The same index is read
            // again when the reply is handled, so m_FindResultList must not change while the
            // request is pending.
            m_bSceneFriendApiConection = false;
        }

        // A reply arrives in one of two forms: the typed reply object from a finished connection,
        // or a boxed int error code that Notify stores for server errors.
        if (m_ConnectInfo.Data != null)
        {
            // フレンド申請 問い合わせ結果
            if (m_ConnectInfo.Data is cServerConnectManager.cReceiveFriendRequest)
            {
                cServerConnectManager.cReceiveFriendRequest friendRequestInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendRequest;

                // フレンド申請 終了
                m_ConnectInfo.Reset();

                // フレンド申請した相手情報を格納
                m_TempFriendData = m_FindResultList[m_SelectListIndex];
                // The person is copied to m_TempFriendData and removed from the results before the
                // reply code is checked. The row therefore leaves the list even when the code is
                // nonzero. For example, choosing row 3 of 5 leaves 4 rows, and
                // SetupEndRequestPopup shows the copy.
                m_FindResultList.RemoveAt(m_SelectListIndex);

                if (base.IsFirstActionCoroutine(m_NowCoroutineId) == false)
                {
                    m_NowCoroutineId = -1;

                    m_bSceneFriendApiConection = true;

                    // A nonzero code goes to SetupErrorPopup. A zero code raises the
                    // outgoing-request counter by one and fires TRANSITION.
                    if (friendRequestInfo.code != 0)
                    {
                        SetupErrorPopup(friendRequestInfo.code);
                    }
                    else
                    {
                        m_RequestFriendNum++;
                        TransitionFSM("TRANSITION");
                    }
                }

                return true;
            }
            else if (m_ConnectInfo.Data is int)
            {
                // This error path clears the id and re-arms the flag without checking
                // IsFirstActionCoroutine. It shows the mapped popup and then clears Data. The
                // search results are left as they were.
                m_NowCoroutineId = -1;

                m_bSceneFriendApiConection = true;

                SetupErrorPopup((int)m_ConnectInfo.Data);
                m_ConnectInfo.Reset();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// フレンド承認
    /// </summary>
    /// <returns>フレンド承認済みか</returns>
    public bool FriendAgreeAPI()
    {
        // フレンド承認 問い合わせ実行
        if (m_bSceneFriendApiConection == true)
        {
            // サーバーに対してフレンド承認要求
            cSystem.ServerMgr.Connect_FriendAgree(this, cSystem.PrefMgr.UserData.Basic.UserId, m_AgreeList[m_SelectListIndex].friend_user_id);
            // The target is the incoming request at m_SelectListIndex, stored by
            // OnSelectAgreeListAgreeBtn from the row's captured absolute index.
            m_bSceneFriendApiConection = false;
        }

        if (m_ConnectInfo.Data != null)
        {
            // フレンド承認 問い合わせ結果
            if (m_ConnectInfo.Data is cServerConnectManager.cReceiveFriendAgree)
            {
                cServerConnectManager.cReceiveFriendAgree friendAgreeInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendAgree;

                // フレンド承認 終了
                m_ConnectInfo.Reset();

                // フレンド承認した相手情報を格納
                m_TempFriendData = m_AgreeList[m_SelectListIndex];
                // The accepted person is removed from m_AgreeList but not added to m_FriendList.
                // Only the counters move, so the friend rows show the new friend after the next
                // GetFriendInfoAPI rebuild.
                m_AgreeList.RemoveAt(m_SelectListIndex);

                if (base.IsFirstActionCoroutine(m_NowCoroutineId) == false)
                {
                    m_NowCoroutineId = -1;

                    m_bSceneFriendApiConection = true;

                    if (friendAgreeInfo.code != 0)
                    {
                        SetupErrorPopup(friendAgreeInfo.code);
                    }
                    else
                    {
                        cSystem.SetBehaviorLog(221002, "フレンド承認待ち：承認_friend[" + m_TempFriendData.friend_user_id + "]", false);
                        // For example, with 3 pending and 10 friends, a successful approval shows
                        // 2 pending and 11 friends in the headers.
                        m_AgreeFriendNum--;
                        m_FriendNum++;
                        TransitionFSM("TRANSITION");
                    }
                }

                return true;
            }
            else if (m_ConnectInfo.Data is int)
            {
                m_NowCoroutineId = -1;

                m_bSceneFriendApiConection = true;

                SetupErrorPopup((int)m_ConnectInfo.Data);
                m_ConnectInfo.Reset();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// フレンド拒否
    /// </summary>
    /// <returns>フレンド拒否済みか</returns>
    public bool FriendRejectAPI()
    {
        // フレンド拒否 問い合わせ実行
        if (m_bSceneFriendApiConection == true)
        {
            // サーバーに対してフレンド拒否要求
            cSystem.ServerMgr.Connect_FriendReject(this, cSystem.PrefMgr.UserData.Basic.UserId, m_AgreeList[m_SelectListIndex].friend_user_id);
            // Rejection reads its target from m_AgreeList at the index stored by
            // OnSelectAgreeListRejectBtn.
            m_bSceneFriendApiConection = false;
        }

        if (m_ConnectInfo.Data != null)
        {
            // フレンド拒否 問い合わせ結果
            if (m_ConnectInfo.Data is cServerConnectManager.cReceiveFriendReject)
            {
                cServerConnectManager.cReceiveFriendReject friendRejectInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendReject;

                // フレンド拒否 終了
                m_ConnectInfo.Reset();

                // フレンド拒否した相手情報を格納
                m_TempFriendData = m_AgreeList[m_SelectListIndex];
                // The rejected row is removed before the reply code is checked, so the row is gone
                // even when the reply carries an error code.
                m_AgreeList.RemoveAt(m_SelectListIndex);

                if (base.IsFirstActionCoroutine(m_NowCoroutineId) == false)
                {
                    m_NowCoroutineId = -1;

                    m_bSceneFriendApiConection = true;

                    if (friendRejectInfo.code != 0)
                    {
                        SetupErrorPopup(friendRejectInfo.code);
                    }
                    else
                    {
                        cSystem.SetBehaviorLog(221003, "フレンド承認待ち：拒否_friend[" + m_TempFriendData.friend_user_id + "]", false);
                        m_AgreeFriendNum--;
                        TransitionFSM("TRANSITION");
                    }
                }

                return true;
            }
            else if (m_ConnectInfo.Data is int)
            {
                m_NowCoroutineId = -1;

                m_bSceneFriendApiConection = true;

                SetupErrorPopup((int)m_ConnectInfo.Data);
                m_ConnectInfo.Reset();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// フレンド申請中キャンセル
    /// </summary>
    /// <returns>フレンド申請中キャンセルしたか</returns>
    public bool FriendCancelAPI()
    {
        // フレンド申請キャンセル 問い合わせ実行
        if (m_bSceneFriendApiConection == true)
        {
            // サーバーに対してフレンド申請取り消し要求
            cSystem.ServerMgr.Connect_FriendReject(this, cSystem.PrefMgr.UserData.Basic.UserId, m_RequestList[m_SelectListIndex].friend_user_id);
            // Cancelling an outgoing request sends the same reject request, but for the entry at
            // m_SelectListIndex in m_RequestList. Its reply is therefore a cReceiveFriendReject.
            m_bSceneFriendApiConection = false;
        }

        if (m_ConnectInfo.Data != null)
        {
            // フレンド申請キャンセル 問い合わせ結果
            if (m_ConnectInfo.Data is cServerConnectManager.cReceiveFriendReject)
            {
                cServerConnectManager.cReceiveFriendReject friendRejectInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendReject;

                // フレンド申請キャンセル 終了
                m_ConnectInfo.Reset();

                // フレンド申請キャンセルした相手情報を格納
                m_TempFriendData = m_RequestList[m_SelectListIndex];
                // The entry is copied to m_TempFriendData for SetupEndCancelPopup before it is
                // removed from m_RequestList.
                m_RequestList.RemoveAt(m_SelectListIndex);

                if (base.IsFirstActionCoroutine(m_NowCoroutineId) == false)
                {
                    m_NowCoroutineId = -1;

                    m_bSceneFriendApiConection = true;

                    if (friendRejectInfo.code != 0)
                    {
                        SetupErrorPopup(friendRejectInfo.code);
                    }
                    else
                    {
                        cSystem.SetBehaviorLog(222001, "フレンド申請中：取り消し_friend[" + m_TempFriendData.friend_user_id + "]", false);
                        m_RequestFriendNum--;
                        TransitionFSM("TRANSITION");
                    }
                }

                return true;
            }
            else if (m_ConnectInfo.Data is int)
            {
                m_NowCoroutineId = -1;

                m_bSceneFriendApiConection = true;

                SetupErrorPopup((int)m_ConnectInfo.Data);
                m_ConnectInfo.Reset();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// フレンド解除
    /// </summary>
    /// <returns>フレンド解除済みか</returns>
    public bool FriendReleaseAPI()
    {
        // フレンド解除 問い合わせ実行
        if (m_bSceneFriendApiConection == true)
        {
            // サーバーに対してフレンド解除要求
            cSystem.ServerMgr.Connect_FriendRelease(this, cSystem.PrefMgr.UserData.Basic.UserId, m_FriendList[m_SelectListIndex].friend_user_id);
            // Removal targets m_FriendList at the index stored by OnSelectFriendListReleaseBtn.
            // The confirm popup filled by SetupCheckReleasePopup reads the same index.
            m_bSceneFriendApiConection = false;
        }

        if (m_ConnectInfo.Data != null)
        {
            // フレンド解除 問い合わせ結果
            if (m_ConnectInfo.Data is cServerConnectManager.cReceiveFriendRelease)
            {
                cServerConnectManager.cReceiveFriendRelease friendReleaseInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendRelease;

                // フレンド解除 終了
                m_ConnectInfo.Reset();

                // フレンド解除した相手情報を格納
                m_TempFriendData = m_FriendList[m_SelectListIndex];
                // The removed friend stays available through m_TempFriendData, which
                // SetupEndReleasePopup reads after the row has left m_FriendList.
                m_FriendList.RemoveAt(m_SelectListIndex);

                if (base.IsFirstActionCoroutine(m_NowCoroutineId) == false)
                {
                    m_NowCoroutineId = -1;

                    m_bSceneFriendApiConection = true;

                    if (friendReleaseInfo.code != 0)
                    {
                        SetupErrorPopup(friendReleaseInfo.code);
                    }
                    else
                    {
                        cSystem.SetBehaviorLog(220002, "フレンド一覧：解除_friend[" + m_TempFriendData.friend_user_id + "]", false);
                        m_FriendNum--;
                        TransitionFSM("TRANSITION");
                    }
                }

                return true;
            }
            else if (m_ConnectInfo.Data is int)
            {
                m_NowCoroutineId = -1;

                m_bSceneFriendApiConection = true;

                SetupErrorPopup((int)m_ConnectInfo.Data);
                m_ConnectInfo.Reset();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// フレンド検索
    /// </summary>
    /// <returns>検索終わったか</returns>
    public bool FriendSearchAPI()
    {
        // フレンド検索 問い合わせ実行
        if (m_bSceneFriendApiConection == true)
        {
            // サーバーに対してフレンド検索要求
            cSystem.ServerMgr.Connect_FriendSearch(this, cSystem.PrefMgr.UserData.Basic.UserId, m_FindFriendType, m_FindFriendWord);
            // For an ID search the word is the normalized number text, such as "7" for the input
            // "007". When parsing failed or gave 0, the word is still the raw text, because
            // OnFindUserIdBtn only clears the input field in that case.
            m_bSceneFriendApiConection = false;
        }

        if (m_ConnectInfo.Data != null)
        {
            // フレンド検索 問い合わせ結果
            if (m_ConnectInfo.Data is cServerConnectManager.cReceiveFriendSearch)
            {
                cServerConnectManager.cReceiveFriendSearch friendSearchInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendSearch;

                // フレンド検索 終了
                m_ConnectInfo.Reset();

                // フレンド検索結果のリストを作成
                m_FindResultList.Clear();
                // A result is kept only when its friend_user_id matches no stored UserFriend entry
                // in any state. Existing friends and people in either request direction are
                // therefore dropped. For example, 3 results, one of which is already pending,
                // produce 2 rows.
                for (int i = 0; i < friendSearchInfo.friend_num; i++)
                {
                    int check = 0;
                    for (int j = 0; j < cSystem.PrefMgr.UserData.UserFriend.Num; j++)
                    {
                        if (cSystem.PrefMgr.UserData.UserFriend.Data[j].friend_user_id == friendSearchInfo.friend_data[i].friend_user_id)
                        {
                            check = 1;
                            break;
                        }
                    }
                    if (check == 0)
                    {
                        m_FindResultList.Add(friendSearchInfo.friend_data[i]);
                    }
                }

                // The filtered results are put in the sort order last chosen on the search view,
                // which is name order when none has been chosen.
                SortList(this.m_FindListSortType, ref this.m_FindResultList);

                if (base.IsFirstActionCoroutine(m_NowCoroutineId) == false)
                {
                    m_NowCoroutineId = -1;

                    m_bSceneFriendApiConection = true;

                    // Code 25009 is handled like 0: the results view is reached through TRANSITION
                    // instead of an error popup.
                    if (friendSearchInfo.code != 0 && friendSearchInfo.code != 25009)
                    {
                        SetupErrorPopup(friendSearchInfo.code);
                    }
                    else
                    {
                        TransitionFSM("TRANSITION");
                    }
                }

                return true;
            }
            else if (m_ConnectInfo.Data is int)
            {
                m_NowCoroutineId = -1;

                m_bSceneFriendApiConection = true;

                // On a server error the results are cleared, so the next draw shows the empty
                // message. SetupErrorPopup runs before TRANSITION, so a mapped code fires
                // CONNECT_ERROR first.
                m_FindResultList.Clear();
                SetupErrorPopup((int)m_ConnectInfo.Data);
                m_ConnectInfo.Reset();
                TransitionFSM("TRANSITION");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 絵文字制御
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    private char OnInputNameValidate(char e)
    {
        //1文字に「絵文字」含まれてるかどうか確認
        ulong utf8chr = System.Convert.ToUInt64(e);
        // The input char's UTF-16 code unit value is looked up against the keys built from the
        // utf16 column in Start. Returning char.MinValue makes the InputField drop the character.
        if (m_EmojiCodeData.ContainsKey(utf8chr))
        {
            return (System.Char.MinValue);
        }
        return e;
    }

    /// <summary>
    /// フレンド申請・承認の人数更新
    /// </summary>
    /// <returns></returns>
    public bool FriendUpdateFlagAPI()
    {
        // フレンド承認・申請人数更新 問い合わせ実行
        if (m_bSceneFriendApiConection == true)
        {
            // サーバーに対して更新要求
            cSystem.ServerMgr.Connect_FriendUpdateFlag(this, cSystem.PrefMgr.UserData.Basic.UserId);
            // This request only waits for its typed reply and then fires TRANSITION. The reply's
            // fields are not read here, and the local counters stay unchanged.
            m_bSceneFriendApiConection = false;
        }

        if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveFriendUpdateFlag)
        {
            cServerConnectManager.cReceiveFriendUpdateFlag cReceive = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendUpdateFlag;

            m_ConnectInfo.Reset();

            if (base.IsFirstActionCoroutine(m_NowCoroutineId) == false)
            {
                m_NowCoroutineId = -1;
                m_bSceneFriendApiConection = true;

                TransitionFSM("TRANSITION");
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// ボタンクリックSE 再生
    /// </summary>
    public void OnClickPlaySeOk()
    {
        // Returns without sound when the prefab failed to load in Start.
        if (m_OkSE == null)
        {
            return;
        }

        // Each click creates a new instance of the prefab and passes its AudioSource to
        // AudioMgr.Play.
        GameObject seObj = UnityEngine.GameObject.Instantiate(m_OkSE) as GameObject;
        AudioSource seSource = seObj.GetComponent<UnityEngine.AudioSource>();

        cSystem.AudioMgr.Play( seSource, 0.0f );
    }

    /// <summary>
    /// ボタンクリックSE 再生
    /// </summary>
    public void OnClickPlaySeNg()
    {
        if (m_NgSE == null)
        {
            return;
        }

        GameObject seObj = UnityEngine.GameObject.Instantiate(m_NgSE) as GameObject;
        AudioSource seSource = seObj.GetComponent<UnityEngine.AudioSource>();

        cSystem.AudioMgr.Play(seSource, 0.0f);
    }

    /// <summary>
    /// 各ボタン共通 フレンドホーム遷移ボタン処理
    /// </summary>
    /// <param name="dataType"></param>
    /// <param name="index"></param>
    public void OnSelectHomeBtn(eFriendItemTextType dataType, int index)
    {
        // The index is the absolute list index captured when the row was built, page offset
        // included. It points at the right person only while the list is unchanged since that
        // redraw.
        cServerConnectManager.cFriendData friendData = null;

        switch (dataType)
        {
            case eFriendItemTextType.FRIEND:
                friendData = m_FriendList[index];
                break;

            case eFriendItemTextType.REQUEST:
                friendData = m_RequestList[index];
                break;

            case eFriendItemTextType.AGREE:
                friendData = m_AgreeList[index];
                break;

            case eFriendItemTextType.FIND:
                friendData = m_FindResultList[index];
                break;
        }

        // The chosen person's fields are copied into the static m_friendhome_data of
        // cSceneFriendHome, where they stay after this scene is left. The name is masked before it
        // is stored.
        cSceneFriendHome.m_friendhome_data.friend_user_id = friendData.friend_user_id;
        cSceneFriendHome.m_friendhome_data.friend_name = friendData.friend_name.MaskProfanityWordsInText();
        cSceneFriendHome.m_friendhome_data.friend_rank = friendData.friend_rank;
        cSceneFriendHome.m_friendhome_data.avatar_face = friendData.avatar_face;
        cSceneFriendHome.m_friendhome_data.avatar_head = friendData.avatar_head;
        cSceneFriendHome.m_friendhome_data.new_flag = friendData.new_flag;
        cSceneFriendHome.m_friendhome_data.last_login_date = friendData.last_login_date;

        // フレンドホーム遷移先を識別するための参照データ/変数
        switch (dataType)
        {
            // Friend, outgoing and incoming rows record FriendList as the return marker, and
            // search rows record FriendSearch. Start fires START_FRIENDLIST for both markers on
            // the way back.
            case eFriendItemTextType.FRIEND:
                cSystem.EditMapCameraMgr.beforeFriendMode = cSceneEditMap.FriendBeforeMode.FriendList;
                break;

            case eFriendItemTextType.REQUEST:
                cSystem.EditMapCameraMgr.beforeFriendMode = cSceneEditMap.FriendBeforeMode.FriendList;
                break;

            case eFriendItemTextType.AGREE:
                cSystem.EditMapCameraMgr.beforeFriendMode = cSceneEditMap.FriendBeforeMode.FriendList;
                break;

            case eFriendItemTextType.FIND:
                cSystem.EditMapCameraMgr.beforeFriendMode = cSceneEditMap.FriendBeforeMode.FriendSearch;
                break;
        }

        // フレンドホーム遷移確認ポップアップ表示
        OnFriendHomeCheck();
    }

    /// <summary>
    /// フレンドホーム遷移確認ポップアップ
    /// </summary>
    public void OnFriendHomeCheck()
    {
        // The second delegate clears the return marker and plays the NG sound. The third plays the
        // OK sound and fires ALLSELL. The message shows the stored name after masking it again.
        m_goFriendHomePopup.GetComponent<cSelnoriaPopup>().Open(
            null,
            delegate
            {
                // フレンドホーム遷移配列参照データ/変数の初期化
                cSystem.EditMapCameraMgr.beforeFriendMode = cSceneEditMap.FriendBeforeMode.None;

                OnClickPlaySeNg();
            },
            delegate
            {
                OnClickPlaySeOk();
                TransitionFSM("ALLSELL");
            },
            null,
            "ユーザー「" + cSceneFriendHome.m_friendhome_data.friend_name.MaskProfanityWordsInText() + "」\nのホームタウンへ行きますか？"
            );
    }

    /// <summary>
    /// AutoMode フレンドホームへ遷移
    /// </summary>
    public void OnGoFriendHome()
    {
        // Loads the friend home scene. The data stored by OnSelectHomeBtn stays available because
        // it is held in a static field.
        cSystem.SceneCtrl.LoadLevel("FriendHome", true);
    }

    /// <summary>
    /// フレンドポイント表示
    /// </summary>
    public void OnShowFriendPoint()
    {
        // The point label is found by a fixed child path under this object, so that path must
        // exist when this runs.
        UnityEngine.UI.Text pointText = GameObjectExt.Child(base.gameObject, "Canvas/Menu/MenuMain/friendPoint/num").GetComponent<UnityEngine.UI.Text>();
        pointText.text = "フレンドポイント：" + cSystem.PrefMgr.UserData.Basic.FriendPoint;
    }

    #region フレンド一覧
    /// <summary>
    /// /ページング 初期化
    /// </summary>
    public void OnInitNowPage()
    {
        // nowPage is shared by the friend, approve/request and search views. Without this reset, a
        // new view opens on the page number left over from the previous one, clamped to its own
        // page count.
        nowPage = 1;
    }

    /// <summary>
    /// フレンド一覧 先頭ページ
    /// </summary>
    public void OnFriendListFirst()
    {
        nowPage = 1;
        FriendListUpdate();
    }

    /// <summary>
    /// フレンド一覧 最終ページ
    /// </summary>
    public void OnFriendListEnd()
    {
        // The last page comes from VIEW_TOTAL_PAGE, which counts search results. FriendListUpdate
        // then clamps it down to the friend list's own page count when it is larger.
        nowPage = this.VIEW_TOTAL_PAGE;
        FriendListUpdate();
    }

    /// <summary>
    /// フレンド一覧 次ページ
    /// </summary>
    public void OnFriendListNext()
    {
        // There is no upper check here. FriendListUpdate clamps nowPage to the last page when it
        // goes past it.
        nowPage++;
        FriendListUpdate();
    }

    /// <summary>
    /// フレンド一覧 前ページ
    /// </summary>
    public void OnFriendListPrev()
    {
        nowPage--;
        FriendListUpdate();
    }

    /// <summary>
    /// フレンド一覧 更新表示実行
    /// </summary>
    public void FriendListUpdate()
    {
        // Rebuilds the whole visible page on every call: it logs the visit, removes the old rows,
        // clamps nowPage, creates up to 50 rows and refreshes the counts and the empty message.
        cSystem.SetBehaviorLog(220001, "フレンド一覧：遷移", false);

        m_ViewingListType = eListType.FRIEND;

        // コンテンツの取得
        GameObject goContents = this.m_FriendListContents;
        // Unity's Destroy is deferred to the end of the frame. Destroying children while iterating
        // the transform is therefore allowed, and the old rows still exist until then.
        m_FriendListBtnAry.Clear();

        // 生成されているオブジェクトをリストから削除
        if (goContents != null)
        {
            foreach (Transform t in goContents.transform)
            {
                Destroy(t.gameObject);
            }
        }

        // 最大ページ数判定
        int page = (m_FriendList.Count / nowPageMax);
        // The page count is the same ceiling as VIEW_TOTAL_PAGE, but over m_FriendList. For
        // example, 101 friends give 101 / 50 = 2 with remainder 1, so 3 pages.
        if ((m_FriendList.Count % nowPageMax) != 0)
        {
            page++;
        }
        if (page < 1)
        {
            page++;
        }

        // 現在ページから表示するもの場所を判定
        if (nowPage > page)
        {
            // Only a page past the end is corrected here. For example, page 4 with 3 pages becomes
            // page 3.
            nowPage = page;
        }

        // リストアイテム作成処理
        for (int i = 0; i < nowPageMax; i++)
        {
            // The row index is the offset within the page plus 50 per earlier page. On page 3 of
            // 101 friends, i = 0 gives 100, and i = 1 gives 101, which stops the loop.
            int index = i + nowPageMax * (nowPage - 1);

            // 存在してないのに作成する場合は抜ける
            if (m_FriendList.Count <= index)
            {
                break;
            }

            // リストアイテムオブジェクトの作成
            GameObject obj = UnityEngine.GameObject.Instantiate(m_PrefabFriendList);

            // リストアイテムオブジェクトのテキスト情報を更新
            SetTextFileld(eFriendItemTextType.FRIEND, obj, m_FriendList[index]);

            #region 各ボタン動作追加

            // オブジェクトの取得
            GameObject goBtnRelease = obj.transform.Find("btn_release").gameObject;
            UnityEngine.UI.Button btn = goBtnRelease.gameObject.GetComponent<Button>();

            // Copying the index into a new local on each pass gives every lambda its own row value
            // instead of the loop's changing one.
            int capture = index;
            // The release button stores the row index and fires TRANSITION. The sound listener is
            // added after it, so it runs second.
            btn.onClick.AddListener(() => OnSelectFriendListReleaseBtn(capture));
            btn.onClick.AddListener(() => OnClickPlaySeOk()); // SE

            #endregion 各ボタン動作追加

            // コンテンツに追加
            m_FriendListBtnAry.Add(obj);

            // リストアイテム位置決定
            RectTransform objRect = m_FriendListBtnAry[i].GetComponent<RectTransform>();
            Vector2 anchoredPosition = objRect.anchoredPosition;
            // The row's local y is its height times its position within the page. For example,
            // rows 100 units tall put the third row at y = 200. SetParent below uses
            // worldPositionStays false, so this local position is kept.
            anchoredPosition = new Vector2(0, objRect.sizeDelta.y * i); // リストアイテムの位置決定
            objRect.localPosition = new Vector2(0, anchoredPosition.y);

            #region ホームボタン動作追加

            GameObject goBtnHome = obj.transform.Find("btn_Home").gameObject;
            UnityEngine.UI.Button btnHome = goBtnHome.gameObject.GetComponent<Button>();

            // The home button receives the FRIEND type together with the same captured absolute
            // index as the release button.
            eFriendItemTextType argItemType = eFriendItemTextType.FRIEND;
            btnHome.onClick.AddListener(() => OnSelectHomeBtn(argItemType, capture));
            btnHome.onClick.AddListener(() => OnClickPlaySeOk()); // SE

            #endregion ホームボタン動作追加

            // リストアイテム、コンテンツ関係づけ
            if (goContents != null)
            {
                // m_FriendListBtnAry[i] is this iteration's obj, because the list was cleared
                // above and one item is added on each pass.
                m_FriendListBtnAry[i].transform.SetParent(goContents.transform, false);
            }

            // リストアイテムを描画
            obj.SetActive(true);
        }

        // The header uses the maintained counters rather than the list sizes, against the user's
        // maximum friend count.
        this.m_FriendNumText.text = ("フレンド " + m_FriendNum + "/" + cSystem.PrefMgr.UserData.Basic.FriendMaxNum);
        this.m_FriendWaitNumText.text = "フレンド 承認待ち " + m_AgreeFriendNum + "人";

        // 空欄表示
        if (m_FriendList.Count == 0)
        {
            // The empty message is serif data FRIEND_LIST_SERIF_DATA_ID, with Regex.Unescape
            // turning escapes such as \n into real characters. When the lookup returns null, the
            // label keeps its previous text.
            this.m_FriendListEmptyText.gameObject.SetActive(true);

            cServerConnectManager.cSerifData emptyTextData = cSystem.DatabaseMgr.GetSerifData(FRIEND_LIST_SERIF_DATA_ID);
            if (emptyTextData != null)
            {
                m_FriendListEmptyText.text = System.Text.RegularExpressions.Regex.Unescape(emptyTextData.serif_body);
            }
        }
        else
        {
            this.m_FriendListEmptyText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// フレンド一覧 解除ボタン押下
    /// </summary>
    /// <param name="n"></param>
    public void OnSelectFriendListReleaseBtn(int n)
    {
        // The index is stored before TRANSITION, so the following confirm step and
        // FriendReleaseAPI both read this row.
        m_SelectListIndex = n;
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// フレンド一覧 解除確認ポップアップ情報格納
    /// </summary>
    /// <param name="obj"></param>
    public void SetupCheckReleasePopup(GameObject obj)
    {
        // Fills the given popup object with the selected friend, using the same field-setting code
        // as a list row.
        SetTextFileld(eFriendItemTextType.FRIEND, obj, m_FriendList[m_SelectListIndex]);
    }

    /// <summary>
    /// フレンド一覧 解除完了ポップアップ情報格納
    /// </summary>
    /// <param name="obj"></param>
    public void SetupEndReleasePopup(GameObject obj)
    {
        // Shows the person just removed, using the copy stored before removal.
        SetTextFileld(cSceneFriend.eFriendItemTextType.FRIEND, obj, m_TempFriendData);
    }

    /// <summary>
    /// 共通 エラーポップアップ制御
    /// </summary>
    /// <param name="code"></param>
    private void SetupErrorPopup(int code)
    {
        // Every mapped message shares one atlas and sprite; only the text differs by code.
        string atlasPath = "Texture/UI/atlas/OtherAtlas";
        string spriteName = "pop_text_other_01";
        string text = string.Empty;

        switch (code)
        {
            case 20003:
                text = "禁止語句がふくまれているので\n別の名前を入力してください。";
                break;

            case 25000:
                text = "自分のフレンド数がいっぱいです。";
                break;

            case 25001:
                text = "相手のフレンド数がいっぱいです。";
                break;

            case 25002:
                text = "もう友達になってました。";
                break;

            case 25003:
                text = "申請中でした。";
                break;

            case 25004:
                text = "承認待ちでした。";
                break;

            case 25005:
                text = "申請してなかったです。";
                break;

            case 25006:
                text = "申請されてませんでした。";
                break;

            case 25007:
                text = "友達になってました。";
                break;

            case 25008:
                text = "友達じゃなかったです。";
                break;

            case 25010:
                text = "あなたのIDです。";
                break;

            default:
                // A code missing from this switch returns here. No popup data is set and
                // CONNECT_ERROR is not fired, so no state-machine event comes from this method for
                // that code.
                return;
        }

        m_CommonMessagePopup.SetPopupData(atlasPath, spriteName, text);

        // The popup data is set before the event fires, so the error state finds its text ready.
        TransitionFSM("CONNECT_ERROR");
    }

    /// <summary>
    /// ポップアップOKボタン
    /// </summary>
    public void OnClickCheckPopupOk()
    {
        // The popup's OK fires SWITCH_1 and its cancel fires SWITCH_2. Which step follows is
        // decided by the state machine.
        TransitionFSM("SWITCH_1");
    }

    /// <summary>
    /// ポップアップキャンセルボタン
    /// </summary>
    public void OnClickCheckPopupCancel()
    {
        TransitionFSM("SWITCH_2");
    }
    #endregion フレンド一覧

    #region ソート機能
    /// <summary>
    /// ソート タイプ 音順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private static int SortTypeOrder(cServerConnectManager.cFriendData a, cServerConnectManager.cFriendData b)
    {
        // Orders ascending by name under the current thread culture. Hiragana and katakana compare
        // equal (IgnoreKanaType), and letter case is ignored.
        return string.Compare(a.friend_name, b.friend_name, System.Threading.Thread.CurrentThread.CurrentCulture, System.Globalization.CompareOptions.IgnoreKanaType | System.Globalization.CompareOptions.IgnoreCase);
    }

    /// <summary>
    /// ソート タイプ ログイン
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private static int SortTypeLogin(cServerConnectManager.cFriendData a, cServerConnectManager.cFriendData b)
    {
        // Both dates are parsed with the current culture's rules, so the server's date text must
        // be in a format DateTime.Parse accepts.
        DateTime adt = System.DateTime.Parse(a.last_login_date);
        DateTime bdt = System.DateTime.Parse(b.last_login_date);

        TimeSpan ts = bdt - adt;

        // The components of a TimeSpan all share its sign, so the weighted sum is positive when b
        // logged in later by at least a second. That puts more recent logins first. For example, b
        // being 2 days and 3 minutes later gives 2 + 0 + 3 × 3600 = 10802. Gaps under one second
        // give 0.
        return (int)(ts.Days + ts.Hours * 24 + ts.Minutes * 3600 + ts.Seconds * 86400);
    }

    /// <summary>
    /// ソート タイプ ランク
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private static int SortTypeRank(cServerConnectManager.cFriendData a, cServerConnectManager.cFriendData b)
    {
        //自分ランクとの差の絶対値計算
        int asub = Mathf.Abs(a.friend_rank - cSystem.PrefMgr.UserData.Basic.Rank);
        // Each side's distance from the player's own rank is compared, and the smaller distance
        // sorts first. For example, with own rank 30, ranks 28 and 35 give distances 2 and 5, so
        // the comparison returns -3 and rank 28 comes first.
        int bsub = Mathf.Abs(b.friend_rank - cSystem.PrefMgr.UserData.Basic.Rank);

        //自分ランクとの差の少ない方が前へ
        return (asub - bsub);
    }

    /// <summary>
    /// ランク±５で仕分ける処理
    /// </summary>
    /// <param name="list">ソート対象リスト</param>
    private void ListSortTypeRank(ref List<cServerConnectManager.cFriendData> list)
    {
        // Splits the list into players within 5 ranks of the player, both ends included, and the
        // rest. Each group is sorted by distance, and the in-band group is placed first. For
        // example, with own rank 20, ranks 15 to 25 fall in the band.
        List<cServerConnectManager.cFriendData> listSort = new List<cServerConnectManager.cFriendData>();
        List<cServerConnectManager.cFriendData> listOut = new List<cServerConnectManager.cFriendData>();

        //自分のランク情報をバックアップ
        int selfRank = cSystem.PrefMgr.UserData.Basic.Rank;
        //所属するランク帯に移動
        for (int i = 0; i < list.Count; i++)
        {
            if ((selfRank - 5) <= list[i].friend_rank &&
                list[i].friend_rank <= (selfRank + 5))
            {
                listSort.Add(list[i]);
            }
            else
            {
                listOut.Add(list[i]);
            }
        }

        //仕分けたリスト内をそれぞれ並べ替える
        listSort.Sort(cSceneFriend.SortTypeRank);
        listOut.Sort(cSceneFriend.SortTypeRank);

        // Clear empties the caller's original list object. The ref parameter is then pointed at
        // listSort, and the out-of-band entries are appended. A field passed by ref therefore ends
        // up holding this new list, and any other reference to the old one sees it empty.
        list.Clear();
        list = listSort;
        list.AddRange(listOut); // listOutを追加して　最初にあったリストに戻ってくる
    }

    /// <summary>
    /// ソートボタンイベント
    /// </summary>
    public void OnSortButton()
    {
        // The label is chosen by the current view. The NONE view returns before the popup is
        // opened.
        UnityEngine.UI.Text targetText = null;

        switch (m_ViewingListType)
        {
            case eListType.FRIEND:
                targetText = m_FriendSortText;
                break;

            case eListType.REQUEST:
            case eListType.AGREE:
                targetText = m_AgreeRequestSortText;
                break;

            case eListType.FIND:
                targetText = m_FindSortText;
                break;

            default:
                return;
        }

        // The popup opens with the entry whose name equals the label's current text already
        // selected. When the label matches none of the three names, no popup opens.
        for (int i = 0; i < m_SortButtonName.Length; ++i)
        {
            if (targetText.text != m_SortButtonName[i])
            {
                continue;
            }

            m_SortPopup.Open(i, "ならべかえの設定", OnClickDropdown, m_SortButtonName);
            break;
        }
    }

    /// <summary>
    /// ドロップダウンからソートタイプを選択
    /// </summary>
    /// <param name="sortType">選択されたソートの種類</param>
    public void OnClickDropdown(int sortType)
    {
        // Each branch sorts, redraws the view, and then updates the label and the saved sort type.
        // sortType is used as an index into m_SortButtonName, so it must be 0, 1 or 2.
        switch (m_ViewingListType)
        {
            case eListType.FRIEND:
                SortList(sortType, ref this.m_FriendList);
                this.FriendListUpdate();
                m_FriendSortText.text = m_SortButtonName[sortType];
                m_FriendListSortType = sortType;
                break;

            case eListType.REQUEST:
            case eListType.AGREE:
                // Approvals and requests are both sorted because they share one label and one
                // saved sort type. The view that is not shown is in the new order when the user
                // switches to it.
                SortList(sortType, ref this.m_AgreeList);
                SortList(sortType, ref this.m_RequestList);
                AgreeRequestListUpdate();
                m_AgreeRequestSortText.text = m_SortButtonName[sortType];
                m_AgreeRequestListSortType = sortType;
                break;

            case eListType.FIND:
                SortList(sortType, ref this.m_FindResultList);
                FindResultListUpdate();
                m_FindSortText.text = m_SortButtonName[sortType];
                m_FindListSortType = sortType;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// List内でソートを解決する
    /// </summary>
    /// <param name="sortType"></param>
    /// <param name="list"></param>
    private void SortList(int sortType, ref List<cServerConnectManager.cFriendData> list)
    {
        // A value other than 0, 1 or 2 leaves the list as it was. Case 2 may replace the list
        // object through ref.
        switch (sortType)
        {
            case 1:
                list.Sort(cSceneFriend.SortTypeLogin); //ログイン順
                break;

            case 2:
                this.ListSortTypeRank(ref list); //ランク順
                break;

            case 0:
                list.Sort(cSceneFriend.SortTypeOrder); // 50音順
                break;
        }
    }
    #endregion ソート機能

    #region フレンド承認・申請
    /// <summary>
    /// フレンド承認・申請 情報格納
    /// </summary>
    /// <param name="obj"></param>
    public void SetupCheckAgreePopup(GameObject obj)
    {
        // Fills the given popup with the incoming request at m_SelectListIndex before the approval
        // is sent.
        SetTextFileld(eFriendItemTextType.AGREE, obj, m_AgreeList[m_SelectListIndex]);
    }

    /// <summary>
    /// フレンド承認・申請 格納情報削除
    /// </summary>
    public void SetupEndAgreePopup()
    {
        // GameObject.Find returns only active objects with this name, so the FriendList popup must
        // be active when this runs. It is filled from m_TempFriendData, the copy kept after the
        // row was removed.
        GameObject goContents = UnityEngine.GameObject.Find("FriendList");
        SetTextFileld(eFriendItemTextType.AGREE, goContents, m_TempFriendData);
    }

    /// <summary>
    /// フレンド承認・申請 情報格納
    /// </summary>
    public void SetupCheckRejectPopup()
    {
        // The reject confirm reads the live incoming-request row, while the end popup below reads
        // the copy taken before removal.
        GameObject goContents = UnityEngine.GameObject.Find("FriendList");
        SetTextFileld(eFriendItemTextType.AGREE, goContents, m_AgreeList[m_SelectListIndex]);
    }

    /// <summary>
    /// フレンド承認・申請 格納情報削除
    /// </summary>
    public void SetupEndRejectPopup()
    {
        GameObject goContents = UnityEngine.GameObject.Find("FriendList");
        SetTextFileld(cSceneFriend.eFriendItemTextType.AGREE, goContents, m_TempFriendData);
    }

    /// <summary>
    /// フレンド承認・申請 情報格納
    /// </summary>
    public void SetupCheckCancelPopup()
    {
        // Cancel uses the REQUEST row type, so SetTextFileld shows the cancel button and hides
        // agree, reject, release and request.
        GameObject goContents = UnityEngine.GameObject.Find("FriendList");
        SetTextFileld(eFriendItemTextType.REQUEST, goContents, m_RequestList[m_SelectListIndex]);
    }

    /// <summary>
    /// フレンド承認・申請 格納情報削除
    /// </summary>
    public void SetupEndCancelPopup()
    {
        GameObject goContents = UnityEngine.GameObject.Find("FriendList");
        SetTextFileld(eFriendItemTextType.REQUEST, goContents, m_TempFriendData);
    }

    /// <summary>
    /// フレンド承認・申請　承認ボタン押下 
    /// </summary>
    /// <param name="n"></param>
    public void OnSelectAgreeListAgreeBtn(int n)
    {
        // Approve, reject and cancel each fire a different event (SWITCH_1, SWITCH_2, SWITCH_3),
        // which tells the state machine which confirm flow to start for the stored index.
        m_SelectListIndex = n;
        TransitionFSM("SWITCH_1");
    }

    /// <summary>
    /// フレンド承認・申請　拒否ボタン押下 
    /// </summary>
    /// <param name="n"></param>
    public void OnSelectAgreeListRejectBtn(int n)
    {
        m_SelectListIndex = n;
        TransitionFSM("SWITCH_2");
    }

    /// <summary>
    /// フレンド承認・申請　キャンセルボタン押下
    /// </summary>
    /// <param name="n"></param>
    public void OnSelectRequestListCancelBtn(int n)
    {
        m_SelectListIndex = n;
        TransitionFSM("SWITCH_3");
    }

    /// <summary>
    /// 承認・申請切り替え
    /// </summary>
    public void OnAgreeRequestBtn()
    {
        // Only the stored selection flips. The tab buttons and the list are not redrawn here.
        if (m_SelectAgreeRequestWindow == SELECT_BUTTON_REQUEST)
        {
            m_SelectAgreeRequestWindow = SELECT_BUTTON_AGREE;
        }
        else
        {
            m_SelectAgreeRequestWindow = SELECT_BUTTON_REQUEST;
        }
    }

    /// <summary>
    /// ページング 先頭ページ
    /// </summary>
    public void OnAgreeListFirst()
    {
        nowPage = 1;
        AgreeRequestListUpdate();
    }

    /// <summary>
    /// ページング 最終ページ
    /// </summary>
    public void OnAgreeListEnd()
    {
        // The last page again comes from the search result count. AgreeRequestListUpdate clamps it
        // to the shown list's page count.
        nowPage = this.VIEW_TOTAL_PAGE;
        AgreeRequestListUpdate();
    }

    /// <summary>
    /// ページング 次ページ
    /// </summary>
    public void OnAgreeListNext()
    {
        nowPage++;
        AgreeRequestListUpdate();
    }

    /// <summary>
    /// ページング 前ページ
    /// </summary>
    public void OnAgreeListPrev()
    {
        nowPage--;
        AgreeRequestListUpdate();
    }

    /// <summary>
    /// フレンド承認・申請　リスト表示情報更新
    /// </summary>
    public void AgreeRequestListUpdate()
    {
        // Redraws the approve/request page, using whichever list the current tab selects, with the
        // same paging and row-building steps as the friend list.
        cSystem.SetBehaviorLog(221001, "フレンド承認申請：遷移", false);
        GameObject goContents = m_AgreeRequestListContents;

        // The new list made here is replaced on both branches. refAgreeList then refers to the
        // member list itself, not a copy.
        List<cServerConnectManager.cFriendData> refAgreeList = new List<cServerConnectManager.cFriendData>();
        eFriendItemTextType textType = eFriendItemTextType.REQUEST;

        // The tab value decides three things at once: the list drawn, the row type passed to
        // SetTextFileld and the home buttons, and the view type used by sorting.
        if (m_SelectAgreeRequestWindow == SELECT_BUTTON_AGREE)
        {
            refAgreeList = m_AgreeList;
            textType = eFriendItemTextType.AGREE;
            m_ViewingListType = eListType.AGREE;
        }
        else
        {
            refAgreeList = m_RequestList;
            textType = eFriendItemTextType.REQUEST;
            m_ViewingListType = eListType.REQUEST;
        }

        // コンテンツの取得
        m_AgreeRequestListBtnAry.Clear();

        // 生成されているオブジェクトをリストから削除
        if (goContents != null)
        {
            foreach (Transform t in goContents.transform)
            {
                Destroy(t.gameObject);
            }
        }

        // 最大ページ数判定
        int page = (refAgreeList.Count / nowPageMax);
        // Same ceiling as before, over the shown list. For example, 50 entries give exactly 1
        // page, and 51 give 2.
        if ((refAgreeList.Count % nowPageMax) != 0)
        {
            page++;
        }
        if (page < 1)
        {
            page++;
        }

        // 現在ページから表示するもの場所を判定
        if (nowPage > page)
        {
            nowPage = page;
        }

        // リストアイテム作成処理
        for (int i = 0; i < nowPageMax; i++)
        {
            // The row index is absolute, so the buttons below pass the position in the whole list,
            // not the position on the page.
            int index = i + nowPageMax * (nowPage - 1);

            // 存在してないのに作成する場合は抜ける
            if (refAgreeList.Count <= index)
            {
                break;
            }

            // リストアイテムオブジェクトの作成
            GameObject obj = UnityEngine.GameObject.Instantiate(m_PrefabFriendList);

            // リストアイテムオブジェクトのテキスト情報を更新
            SetTextFileld(textType, obj, refAgreeList[index]);

            #region 各ボタン動作追加

            int capture = index;

            // オブジェクトの取得
            if (m_SelectAgreeRequestWindow == SELECT_BUTTON_AGREE)
            {
                // Approval rows get reject (NG sound) and agree (OK sound) listeners, and request
                // rows get a cancel listener. Whether each button is visible is decided by
                // SetTextFileld from the row type.
                GameObject goBtnReject = obj.transform.Find("btn_reject").gameObject;
                UnityEngine.UI.Button btnReject = goBtnReject.gameObject.GetComponent<Button>();

                btnReject.onClick.AddListener(() => OnSelectAgreeListRejectBtn(capture));
                btnReject.onClick.AddListener(() => OnClickPlaySeNg()); // SE

                // オブジェクトの取得
                GameObject goBtnAgree = obj.transform.Find("btn_agree").gameObject;
                UnityEngine.UI.Button btnAgree = goBtnAgree.gameObject.GetComponent<Button>();

                btnAgree.onClick.AddListener(() => OnSelectAgreeListAgreeBtn(capture));
                btnAgree.onClick.AddListener(() => OnClickPlaySeOk()); // SE
            }
            else
            {
                GameObject goBtnCancel = obj.transform.Find("btn_cancel").gameObject;
                UnityEngine.UI.Button btnCancel = goBtnCancel.gameObject.GetComponent<Button>();

                btnCancel.onClick.AddListener(() => OnSelectRequestListCancelBtn(capture));
                btnCancel.onClick.AddListener(() => OnClickPlaySeOk()); // SE
            }

            #endregion 各ボタン動作追加

            // コンテンツに追加
            m_AgreeRequestListBtnAry.Add(obj);

            #region ホームボタン動作追加

            GameObject goBtnHome = obj.transform.Find("btn_Home").gameObject;

            // Only on this screen is the home button moved to local x 102. The same prefab is used
            // for friend and search rows, where the button stays at the prefab's position.
            TransformExt.SetLocalPositionX(goBtnHome.transform, 102f);

            UnityEngine.UI.Button btnHome = goBtnHome.gameObject.GetComponent<Button>();

            eFriendItemTextType argItemType = textType;
            btnHome.onClick.AddListener(() => OnSelectHomeBtn(argItemType, capture));
            btnHome.onClick.AddListener(() => OnClickPlaySeOk()); // SE

            #endregion ホームボタン動作追加

            // リストアイテム、コンテンツ関係づけ
            if (goContents != null)
            {
                // m_AgreeRequestListBtnAry[i] is this pass's obj, because the list was cleared
                // before the loop.
                m_AgreeRequestListBtnAry[i].transform.SetParent(goContents.transform, false);
            }

            // リストアイテムを描画
            obj.SetActive(true);
        }

        // Calling it with the current value re-syncs the tab buttons and cursors after a redraw.
        // It finds those objects by name, so they must be active.
        this.UpdateAgreeRequestBtn(m_SelectAgreeRequestWindow);

        // フレンド情報表記
        this.m_AgreeRequestFriendNumText.text = ("フレンド " + m_FriendNum + "/" + cSystem.PrefMgr.UserData.Basic.FriendMaxNum);
        // The second header line shows the approval count on the approval tab and the outgoing
        // request count on the request tab.
        if (m_SelectAgreeRequestWindow == SELECT_BUTTON_AGREE)
        {
            this.m_AgreeRequestNumText.text = "フレンド 承認待ち " + m_AgreeFriendNum + "人";
        }
        else
        {
            this.m_AgreeRequestNumText.text = "フレンド 申請中 " + m_RequestFriendNum + "人";
        }

        // 空欄表示
        if (refAgreeList.Count == 0)
        {
            // FRIEND_AGREE_SERIF_DATA_ID or FRIEND_REQUEST_SERIF_DATA_ID is chosen by tab. Unlike
            // the friend list, a null lookup here falls back to a fixed message.
            int serifDataId = FRIEND_AGREE_SERIF_DATA_ID;
            if (m_SelectAgreeRequestWindow == SELECT_BUTTON_AGREE)
            {
                serifDataId = FRIEND_AGREE_SERIF_DATA_ID;
            }
            else
            {
                serifDataId = FRIEND_REQUEST_SERIF_DATA_ID;
            }

            this.m_AgreeRequestListEmptyText.gameObject.SetActive(true);
            cServerConnectManager.cSerifData emptyTextData = cSystem.DatabaseMgr.GetSerifData(serifDataId);
            if (emptyTextData == null)
            {
                if (m_SelectAgreeRequestWindow == SELECT_BUTTON_AGREE)
                {
                    m_AgreeRequestListEmptyText.text = "フレンド承認待ちの相手がいません。\nスゴロクを一緒に遊んで\n知り合いになりましょう。";
                }
                else
                {
                    m_AgreeRequestListEmptyText.text = "フレンド申請中の相手がいません。\nスゴロクを一緒に遊んで\n知り合いになりましょう。";
                }
            }
            else
            {
                m_AgreeRequestListEmptyText.text = System.Text.RegularExpressions.Regex.Unescape(emptyTextData.serif_body);
            }
        }
        else
        {
            this.m_AgreeRequestListEmptyText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ボタン選択時のカーソル処理
    /// </summary>
    /// <param name="btnType"></param>
    public void UpdateAgreeRequestBtn(int btnType)
    {
        //選択ウインドウ状態の更新
        m_SelectAgreeRequestWindow = btnType;

        // GameObject.Find searches by name among active objects only. A missing button or cursor
        // leaves null and makes the GetComponent calls throw.
        GameObject goBtnAgree = UnityEngine.GameObject.Find("AgreeBtn");
        UnityEngine.UI.Button btnAgree = goBtnAgree.gameObject.GetComponent<Button>();
        GameObject goCursolAgree = UnityEngine.GameObject.Find("cursol_agree");

        GameObject goBtnRequest = UnityEngine.GameObject.Find("RequestBtn");
        UnityEngine.UI.Button btnRequest = goBtnRequest.gameObject.GetComponent<Button>();
        GameObject goCursolRequest = UnityEngine.GameObject.Find("cursol_request");

        // The selected tab's button is made non-interactable and its cursor opaque white. The
        // other cursor gets alpha 0. Any value other than SELECT_BUTTON_REQUEST is shown as the
        // approval tab.
        if (btnType == SELECT_BUTTON_REQUEST)
        {
            btnAgree.interactable = true;
            btnRequest.interactable = false;

            goCursolAgree.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
            goCursolRequest.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1);
        }
        else
        {
            btnAgree.interactable = false;
            btnRequest.interactable = true;

            goCursolAgree.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1);
            goCursolRequest.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
        }
    }

    /// <summary>
    /// 承認ボタン
    /// </summary>
    public void OnAgreeBtn()
    {
        // Does nothing when the approval tab is already selected. Otherwise it switches and
        // redraws, keeping the current nowPage, which the redraw then clamps.
        if (m_SelectAgreeRequestWindow != SELECT_BUTTON_AGREE)
        {
            UpdateAgreeRequestBtn(SELECT_BUTTON_AGREE);
            AgreeRequestListUpdate();
        }
    }

    /// <summary>
    /// 申請ボタン
    /// </summary>
    public void OnRequestBtn()
    {
        // The request tab works the same way: it switches and redraws only when it is not already
        // selected.
        if (m_SelectAgreeRequestWindow != SELECT_BUTTON_REQUEST)
        {
            UpdateAgreeRequestBtn(SELECT_BUTTON_REQUEST);
            AgreeRequestListUpdate();
        }
    }
    #endregion フレンド承認・申請

    #region フレンド検索
    /// <summary>
    /// ページング 先頭ページ
    /// </summary>
    public void OnRankingListFirst()
    {
        nowPage = 1;
        FindResultListUpdate();
    }

    /// <summary>
    /// ページング 最終ページ
    /// </summary>
    public void OnRankingListEnd()
    {
        // The search view's last page is VIEW_TOTAL_PAGE, which is computed from this same list.
        nowPage = this.VIEW_TOTAL_PAGE;
        FindResultListUpdate();
    }

    /// <summary>
    /// ページング 次ページ
    /// </summary>
    public void OnRankingListNext()
    {
        // There is no upper check here. The Next button's interactable state, set in
        // FindResultListUpdate, is what limits this.
        nowPage++;
        FindResultListUpdate();
    }

    /// <summary>
    /// ページング 前ページ
    /// </summary>
    public void OnRankingListPrev()
    {
        nowPage--;
        FindResultListUpdate();
    }

    /// <summary>
    ///  フレンド検索 リスト表示情報更新
    /// </summary>
    public void FindResultListUpdate()
    {
        // Rows are tracked in m_FriendListBtnAry, the same list the friend view uses, which is
        // cleared here before rebuilding.
        m_ViewingListType = eListType.FIND;

        // コンテンツの取得
        GameObject goContents = this.m_FindListContents;
        m_FriendListBtnAry.Clear();

        // 生成されているオブジェクトをリストから削除
        if (goContents != null)
        {
            foreach (Transform t in goContents.transform)
            {
                Destroy(t.gameObject);
            }
        }

        // ページング 表示
        m_goPage.GetComponentInChild<UnityEngine.UI.Button>("First").interactable = !(nowPage == 1);
        // First and Prev are disabled on page 1, and Next and End on the last page. These states
        // and the "page/total" label use nowPage as it stands before the clamp below.
        m_goPage.GetComponentInChild<UnityEngine.UI.Button>("Prev").interactable = !(nowPage == 1);
        m_goPage.GetComponentInChild<UnityEngine.UI.Button>("Next").interactable = !(nowPage == VIEW_TOTAL_PAGE);
        m_goPage.GetComponentInChild<UnityEngine.UI.Button>("End").interactable = !(nowPage == VIEW_TOTAL_PAGE);

        // GetComponentInChild takes a child path relative to the paging object, here the page
        // number text.
        m_goPage.GetComponentInChild<UnityEngine.UI.Text>("Image/PageNum").text = "" + nowPage + "/" + VIEW_TOTAL_PAGE;

        // ページング 表示ページ補正
        if (nowPage > VIEW_TOTAL_PAGE)
        {
            nowPage = VIEW_TOTAL_PAGE;
        }

        // リストアイテム作成処理
        for (int i = 0; i < nowPageMax; i++)
        {
            // The row index is the absolute index into m_FindResultList. Rows pass newFlag 1 to
            // SetTextFileld, and the new icon is hidden for search rows in any case.
            int row = i + nowPageMax * (nowPage - 1);

            // 存在してないのに作成する場合は抜ける
            if (m_FindResultList.Count <= row)
            {
                break;
            }

            // リストアイテムオブジェクトの作成
            GameObject obj = UnityEngine.GameObject.Instantiate(m_PrefabFriendList);

            // リストアイテムオブジェクトのテキスト情報を更新
            SetTextFileld(
                eFriendItemTextType.FIND,
                obj,
                m_FindResultList[row].avatar_face,
                m_FindResultList[row].friend_rank,
                m_FindResultList[row].friend_name,
                m_FindResultList[row].last_login_date,
                1);

            #region 各ボタン動作追加

            // オブジェクトの取得
            GameObject goBtnRqeuest = obj.transform.Find("btn_request").gameObject;
            UnityEngine.UI.Button btn = goBtnRqeuest.gameObject.GetComponent<Button>();

            int capture = row;
            // The request button stores the absolute row, which SetupCheckRequestPopup and
            // FriendRequestAPI both read afterwards.
            btn.onClick.AddListener(() => OnSelectResultListRequestBtn(capture));
            btn.onClick.AddListener(() => OnClickPlaySeOk()); // SE

            #endregion 各ボタン動作追加

            // リストアイテムをリストに追加
            this.m_FriendListBtnAry.Add(obj);

            #region ホームボタン動作追加

            GameObject goBtnHome = obj.transform.Find("btn_Home").gameObject;
            UnityEngine.UI.Button btnHome = goBtnHome.gameObject.GetComponent<Button>();

            eFriendItemTextType argItemType = eFriendItemTextType.FIND;
            btnHome.onClick.AddListener(() => OnSelectHomeBtn(argItemType, capture));
            btnHome.onClick.AddListener(() => OnClickPlaySeOk()); // SE

            #endregion ホームボタン動作追加

            // リストアイテム、コンテンツ関係づけ
            if (goContents != null)
            {
                this.m_FriendListBtnAry[i].transform.SetParent(goContents.transform, false);
            }

            // リストアイテム描画
            obj.SetActive(true);
        }

        // The search header shows the friend count against the maximum, and the outgoing request
        // count.
        this.m_FindFriendNumText.text = ("フレンド " + m_FriendNum + "/" + cSystem.PrefMgr.UserData.Basic.FriendMaxNum);
        this.m_FindRequestNumText.text = "フレンド 申請中 " + m_RequestFriendNum + "人";

        // 空欄表示
        if (m_FindResultList.Count == 0)
        {
            this.m_FindListEmptyText.gameObject.SetActive(true);
            // For an ID search with no results, the typed ID is compared against m_FriendList
            // only. A match shows a fixed "already a friend" message, and otherwise the normal
            // empty message is used.
            if (m_FindFriendType == FIND_TYPE_ID)
            {
                bool result = false;
                for (int i = 0; i < m_FriendList.Count; i++)
                {
                    if (m_FriendList[i].friend_user_id == m_FindFriendID)
                    {
                        result = true;
                        break;
                    }
                }

                if (result)
                {
                    // Either outcome of this lookup sets the same fixed message.
                    cServerConnectManager.cSerifData emptyTextData = cSystem.DatabaseMgr.GetSerifData(FRIEND_FIND_ID_SERIF_DATA_ID);
                    if (emptyTextData == null)
                    {
                        m_FindListEmptyText.text = "検索したユーザーはすでにフレンドです。";
                    }
                    else
                    {
                        m_FindListEmptyText.text = "検索したユーザーはすでにフレンドです。";
                    }
                }
                else
                {
                    cServerConnectManager.cSerifData emptyTextData = cSystem.DatabaseMgr.GetSerifData(FRIEND_FIND_SERIF_DATA_ID);
                    if (emptyTextData == null)
                    {
                        m_FindListEmptyText.text = "この条件では相手が見つかりませんでした。\n条件を変えて検索してみましょう。";
                    }
                    else
                    {
                        m_FindListEmptyText.text = System.Text.RegularExpressions.Regex.Unescape(emptyTextData.serif_body);
                    }
                }
            }
            else
            {
                // Other search types always use FRIEND_FIND_SERIF_DATA_ID, with a fixed fallback
                // when the lookup returns null.
                cServerConnectManager.cSerifData emptyTextData = cSystem.DatabaseMgr.GetSerifData(FRIEND_FIND_SERIF_DATA_ID);
                if (emptyTextData == null)
                {
                    m_FindListEmptyText.text = "この条件では相手が見つかりませんでした。\n条件を変えて検索してみましょう。";
                }
                else
                {
                    m_FindListEmptyText.text = System.Text.RegularExpressions.Regex.Unescape(emptyTextData.serif_body);
                }
            }
        }
        else
        {
            this.m_FindListEmptyText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// フレンド検索 名前検索 検索ボタン
    /// </summary>
    public void OnFindNickNameBtn()
    {
        // The name text is taken as typed. CheckNickNameInputField keeps the button disabled while
        // the field is empty.
        m_FindFriendType = FIND_TYPE_NAME;
        m_FindFriendWord = m_FindInputNameField.text;

        cSystem.SetBehaviorLog(223002, "フレンド検索：名前_search[" + m_FindFriendWord + "]", false);
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// フレンド検索 ID完全一致検索 検索ボタン
    /// </summary>
    public void OnFindUserIdBtn()
    {
        m_FindFriendType = FIND_TYPE_ID;
        m_FindFriendWord = m_FindInputIDField.text;

        // int.TryParse writes the field directly. For example, "007" becomes 7 and the word "7".
        // For "abc", the ID becomes 0 and the input field is cleared, while the word stays "abc".
        // For "0", only the field is cleared. TRANSITION fires in every case.
        if (int.TryParse(m_FindFriendWord, out m_FindFriendID))
        {
            if (m_FindFriendID == 0)
            {
                m_FindInputIDField.text = string.Empty;
            }
            else
            {
                m_FindFriendWord = m_FindFriendID.ToString();
                cSystem.SetBehaviorLog(223002, "フレンド検索：ID_search[" + m_FindFriendWord + "]", false);
            }
        }
        else
        {
            m_FindInputIDField.text = string.Empty;
        }

        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// フレンド検索 ランク検索 検索ボタン
    /// </summary>
    public void OnFindRankBtn()
    {
        // Rank and free searches send only the type, with an empty word.
        m_FindFriendType = FIND_TYPE_RANK;
        m_FindFriendWord = string.Empty;
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// フレンド検索 フリー検索 検索ボタン
    /// </summary>
    public void OnFindFreeBtn()
    {
        m_FindFriendType = FIND_TYPE_FREE;
        m_FindFriendWord = string.Empty;
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// フレンド検索 フレンド申請ボタン クリック
    /// </summary>
    /// <param name="n"></param>
    public void OnSelectResultListRequestBtn(int n)
    {
        // Stores the absolute result row before TRANSITION, so the confirm popup and the request
        // read the same entry.
        m_SelectListIndex = n;
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// フレンド申請確認ポップアップ 情報格納
    /// </summary>
    public void SetupCheckRequestPopup()
    {
        GameObject goContents = UnityEngine.GameObject.Find("FriendList");
        // The confirm popup is filled field by field with newFlag 1, in the same way search rows
        // are filled.
        SetTextFileld(
            eFriendItemTextType.FIND,
            goContents,
            m_FindResultList[m_SelectListIndex].avatar_face,
            m_FindResultList[m_SelectListIndex].friend_rank,
            m_FindResultList[m_SelectListIndex].friend_name,
            m_FindResultList[m_SelectListIndex].last_login_date,
            1);
    }

    /// <summary>
    /// フレンド申請完了ポップアップ 情報格納
    /// </summary>
    public void SetupEndRequestPopup()
    {
        GameObject goContents = UnityEngine.GameObject.Find("FriendList");
        // Reads m_TempFriendData, because FriendRequestAPI has already removed the person from
        // m_FindResultList.
        SetTextFileld(eFriendItemTextType.FIND, goContents, m_TempFriendData);
    }
    #endregion フレンド検索

    #region フレンド招待
    /// <summary>
    /// フレンド検索 ニックネーム検索欄 入力情報の監視
    /// </summary>
    /// <param name="input"></param>
    public void CheckNickNameInputField(string input)
    {
        // Only a completely empty string disables the button. Text made of spaces counts as input.
        if (input == string.Empty)
        {
            this.m_FindInputNameButton.interactable = false;
        }
        else
        {
            this.m_FindInputNameButton.interactable = true;
        }
    }

    /// <summary>
    /// フレンド検索 ユーザーID検索欄 入力情報の監視
    /// </summary>
    /// <param name="input"></param>
    public void CheckUserIdInputField(string input)
    {
        // The ID search button likewise stays enabled for any non-empty text, including text that
        // will not parse as a number.
        if (input == string.Empty)
        {
            this.m_FindInputIDButton.interactable = false;
        }
        else
        {
            this.m_FindInputIDButton.interactable = true;
        }
    }

    /// <summary>
    /// フレンド招待 初期化
    /// </summary>
    public void OnInvitationInitialize()
    {
        cSystem.SetBehaviorLog(224001, "フレンド招待：遷移", false);
        // The flag is reset before the reward check is sent. Notify's RewardCheck branch sets it
        // to true when rewards are pending. This request is not polled; its reply is handled in
        // Notify.
        m_InvitationMissionClear = false;
        cSystem.ServerMgr.Connect_RewardCheck(this, cSystem.PrefMgr.UserData.Basic.UserId);
    }

    /// <summary>
    /// フレンド招待 ミッションクリアしているか判定
    /// </summary>
    public void OnInvitationMissionCheck()
    {
        // Call this after the reward check has been handled. Before that, the flag is still false
        // and SWITCH_2 fires.
        if (m_InvitationMissionClear)
        {
            TransitionFSM("SWITCH_1");
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }

    }

    /// <summary>
    /// フレンド招待 クリップボードにコピー
    /// </summary>
    public void OnClipBoard()
    {
        // Copies whatever the code label holds. After a RewardCheck reply that is the invitation
        // code.
        CClipBoard.SetText(m_MyCodeCodeText.text);
    }

    /// <summary>
    /// フレンド招待 SNS遷移
    /// </summary>
    public void OnSNSConnect()
    {
        cSystem.SetBehaviorLog(224002, "フレンド招待：SNS", false);
        string text = string.Empty;
        // ゲーム名
        text = "新感覚鉄道スゴロク【プラチナ・トレイン】を遊んでいます！\n";
        text += "フレンドになってもらえませんか？\n";
        text += "招待コードを送らせていただきます！（フレンド招待コード:" + this.m_MyCodeCodeText.text + "）\n";
        text += "よろしくお願いします！\n";
        // The message includes the invitation code from the label. TRANSITION fires right after
        // Share returns.
        SocialConnector.Share(text, string.Empty, null);

        this.TransitionFSM("TRANSITION");
        return;
    }

    /// <summary>
    /// フレンド招待 メール遷移
    /// </summary>
    public void OnMailConnect()
    {
        cSystem.SetBehaviorLog(224002, "フレンド招待：メール", false);
        string mailto = string.Empty; // 宛名
        // ゲーム名
        string subject = "新感覚鉄道スゴロク【プラチナ・トレイン】を遊んでいます！";
        // 本文
        string body = "本文を入力";
        body = "フレンドになってもらえませんか？\n";
        body += "招待コードを送らせていただきます！（フレンド招待コード:" + this.m_MyCodeCodeText.text + "）\n";
        body += "よろしくお願いします！\n";
        // EscapeDataString percent-encodes the text, so newlines become %0A and Japanese text
        // becomes UTF-8 percent sequences, as a mailto query requires. The recipient stays empty.
        body = System.Uri.EscapeDataString(body);
        subject = System.Uri.EscapeDataString(subject);
        Application.OpenURL("mailto:" + mailto + "?subject=" + subject + "&body=" + body);

        this.TransitionFSM("TRANSITION");
        return;
    }

    /// <summary>
    /// フレンド招待 招待コード入力遷移
    /// </summary>
    public void OnCodeInput()
    {
        TransitionFSM("SWITCH_1");
    }

    /// <summary>
    /// フレンド招待 招待コード入力送信
    /// </summary>
    public void OnCodeInputCheck()
    {
        // The raw code is logged and sent, and then the field is cleared. The reply arrives in
        // Notify's RewardEntry branch, which fires SWITCH_1 for code 0 and SWITCH_2 for any other
        // code.
        cSystem.SetBehaviorLog(224004, "フレンド招待：入力_code[" + m_InvitationCodeInputText.text + "]", false);
        cSystem.ServerMgr.Connect_RewardEntry(this, cSystem.PrefMgr.UserData.Basic.UserId, m_InvitationCodeInputText.text);
        m_InvitationCodeInputText.text = string.Empty;  // 値を初期化
    }

    #endregion フレンド招待

    /// <summary>
    /// 監視対象オブジェクト通知
    /// </summary>
    /// <param name="subject">監視対象オブジェクトインスタンス</param>
    /// <returns>受けいったか</returns>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Only server-manager notifications are handled here. Each entry in SubjectData is
        // processed in order.
        if (subject != null && subject.SubjectData != null)
        {
            if (subject is cServerConnectManager)
            {
                // データ分割
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    // 通知種類判定
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.ConnectFinished:
                            {
                                // 通信（基本処理）

                                // 通信の要求結果保存
                                m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                                // For a finished connection the arguments are [0] connect type,
                                // [1] reply object and [2] bool. Storing the reply in Data is what
                                // ends the wait in the polling API methods.
                                m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                                m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

                                // The friend connection types need nothing more here, because
                                // their coroutines pick up Data. The reward types are handled
                                // immediately below.
                                switch (m_ConnectInfo.Type)
                                {
                                    case cServerConnectManager.eConnectType.GetFriendInfo:
                                        break;
                                    case cServerConnectManager.eConnectType.FriendRequest:
                                        break;
                                    case cServerConnectManager.eConnectType.FriendAgree:
                                        break;
                                    case cServerConnectManager.eConnectType.FriendReject:
                                        break;
                                    case cServerConnectManager.eConnectType.FriendRelease:
                                        break;
                                    case cServerConnectManager.eConnectType.FriendSearch:
                                        break;
                                    case cServerConnectManager.eConnectType.FriendUpdateFlag:
                                        break;
                                    case cServerConnectManager.eConnectType.RewardCheck:
                                        {
                                            cServerConnectManager.cReceiveRewardCheck recv = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveRewardCheck;

                                            // 招待コード、人数を格納
                                            this.m_MyCodeTitleText.text = "あなたの招待コード";
                                            this.m_MyCodeCodeText.text = recv.invitation_code;
                                            this.m_InvitationNumText.text = "招待人数 " + recv.invitation_success_num.ToString() + "人";

                                            // あと〇人でIC獲得
                                            int count = recv.invitation_next_num - recv.invitation_success_num;
                                            if (count < 0)
                                            {
                                                count = 0;
                                            }
                                            this.m_QuotaText.text = "あと" + count + "人でIC獲得";

                                            // 報酬付与かどうか判定
                                            if (recv.reward_num != 0)
                                            {
                                                // 報酬付与
                                                m_InvitationMissionClear = true;

                                                // 報酬の配布を行う
                                                List<int> rewards = new List<int>();
                                                // Reads the first reward_num entries of reward_data,
                                                // so the array must hold at least that many. The
                                                // TRANSITION for this path comes later, from the
                                                // RewardReceive reply.
                                                for (int loop = 0; loop < recv.reward_num; ++loop)
                                                {
                                                    rewards.Add(recv.reward_data[loop].reward_id);
                                                }
                                                int[] rewardArray = rewards.ToArray();
                                                cSystem.ServerMgr.Connect_RewardReceive(this, cSystem.PrefMgr.UserData.Basic.UserId, rewardArray.Length, rewardArray);
                                            }
                                            else
                                            {
                                                // With no rewards pending, TRANSITION fires at once.
                                                // The state machine then takes the not-cleared
                                                // branch of OnInvitationMissionCheck.
                                                m_InvitationMissionClear = false;
                                                TransitionFSM("TRANSITION");
                                            }
                                        }
                                        break;

                                    case cServerConnectManager.eConnectType.RewardReceive:
                                        {
                                            // 報酬取得
                                            cServerConnectManager.cReceiveRewardReceive recv = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveRewardReceive;

                                            // The receive result is only logged. TRANSITION
                                            // follows whatever the result is.
                                            Debug.Log("招待報酬配布:" + recv.result + "\n");

                                            TransitionFSM("TRANSITION");
                                        }
                                        break;

                                    case cServerConnectManager.eConnectType.RewardEntry:
                                        {
                                            cServerConnectManager.cReceiveRewardEntry recv = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveRewardEntry;

                                            switch (recv.code)
                                            {
                                                case 0:
                                                    {
                                                        TransitionFSM("SWITCH_1");
                                                    }
                                                    break;

                                                default:
                                                    {
                                                        TransitionFSM("SWITCH_2");
                                                    }
                                                    break;
                                            }

                                        }
                                        break;
                                }

                                break;
                            }
                        // Nothing is stored for connection errors or timeouts, so
                        // m_ConnectInfo.Data keeps its current value.
                        case cnxDefine.eSendType.ConnectError:
                            {
                            } break;

                        case cnxDefine.eSendType.ConnectTimeOut:
                            {
                            } break;

                        case cnxDefine.eSendType.ServerError:
                            {
                                // 通信（サーバー返却エラー対応）

                                // 通信の要求結果保存
                                m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];

                                switch (m_ConnectInfo.Type)
                                {
                                    case cServerConnectManager.eConnectType.FriendRequest:
                                    case cServerConnectManager.eConnectType.FriendAgree:
                                    case cServerConnectManager.eConnectType.FriendReject:
                                    case cServerConnectManager.eConnectType.FriendRelease:
                                    case cServerConnectManager.eConnectType.FriendSearch:

                                        // For these five friend types the server error number in
                                        // Argument[3] is stored as a boxed int, which the API
                                        // methods detect with `is int`. GetFriendInfo and
                                        // UpdateFlag are not listed, so their pollers only accept
                                        // their typed replies.
                                        m_ConnectInfo.Data = (int)subject.SubjectData[i].Argument[3]; //サーバーエラー番号
                                        m_ConnectInfo.IsConnect = true;

                                        // The network pause is lifted, and the method returns at
                                        // once. Any remaining entries in SubjectData are skipped,
                                        // and base.Notify is not called for this notification.
                                        cSystem.ConnectMgr.PauseNetwork = false;
                                        return true;
                                }
                            } break;

                        case cnxDefine.eSendType.MasterUpdate:
                            {
                            }
                            break;
                    }
                }
            }
            else if (subject is cAssetBundleManager)
            {
                // データ分割
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    // 非同期でロードしたAssetBundleのロードが完了している
                    GameObject goAssetDataLoad = subject.SubjectData[i].Argument[0] as GameObject;
                    if (goAssetDataLoad != null)
                    {
                    }
                }
            }
        }

        // All other notifications, and server-manager notifications that did not return early,
        // also reach the base class handler.
        return base.Notify(subject);
    }

    /// <summary>
    /// AutoMode メインメニューへ遷移
    /// </summary>
    public void OnBtnToMainMenu()
    {
        // Loading the main scene here leaves the scene through the scene controller.
        cSystem.SceneCtrl.LoadLevel("Main", true);
    }

    /// <summary>
    /// AutoMode デイリーミッションへ遷移
    /// </summary>
    public void OnGotoDailyMission()
    {
        cSystem.SceneCtrl.LoadLevel("DailyMission", true);
    }

    #region 表示設定

    /// <summary>
    /// オブジェクトにテキスト情報を反映
    /// </summary>
    /// <param name="textType"></param>
    /// <param name="obj"></param>
    /// <param name="dataType"></param>
    public void SetTextFileld(eFriendItemTextType textType, GameObject obj, eFriendItemDataType dataType)
    {        
        // 参照対象
        cServerConnectManager.cFriendData data = null;
        // Chooses the record by kind. Every kind except TEMP indexes its list with
        // m_SelectListIndex, so that index must be valid for the chosen list.
        switch (dataType)
        {
            case eFriendItemDataType.FRIEND:
                data = m_FriendList[m_SelectListIndex];
                break;
            case eFriendItemDataType.REQUEST:
                data = m_RequestList[m_SelectListIndex];
                break;
            case eFriendItemDataType.AGREE:
                data = m_AgreeList[m_SelectListIndex];
                break;
            case eFriendItemDataType.FIND:
                data = m_FindResultList[m_SelectListIndex];
                break;
            case eFriendItemDataType.TEMP:
                data = m_TempFriendData;
                break;
        }

        // 情報を格納
        if (data != null)
        {
            this.SetTextFileld(textType, obj, data);
        }
    }

    /// <summary>
    /// オブジェクトにテキスト情報を反映
    /// </summary>
    /// <param name="textType"></param>
    /// <param name="obj"></param>
    /// <param name="frienddata"></param>
    private void SetTextFileld(eFriendItemTextType textType, GameObject obj, cServerConnectManager.cFriendData frienddata)
    {
        // Unpacks the record, including its own new_flag, into the field-by-field overload.
        this.SetTextFileld(
            textType,
            obj,
            frienddata.avatar_face,
            frienddata.friend_rank, 
            frienddata.friend_name, 
            frienddata.last_login_date, 
            frienddata.new_flag);
    }

    /// <summary>
    /// オブジェクトにテキスト情報を反映
    /// </summary>
    /// <param name="textType"></param>
    /// <param name="obj"></param>
    /// <param name="faceIcon"></param>
    /// <param name="rankNum"></param>
    /// <param name="userName"></param>
    /// <param name="lastLogin"></param>
    /// <param name="newFlag"></param>
    private void SetTextFileld(eFriendItemTextType textType, GameObject obj, int faceIcon, int rankNum, string userName, string lastLogin, int newFlag)
    {
        // アバターアイコン確認
        var item_avatar_face = obj.transform.Find("avatar_sample");
        // The avatar, name and last-login children are looked up by fixed names, and a missing one
        // makes the following line throw. Every button and the new icon are checked for null
        // first.
        GameObject goAvatarIcon = item_avatar_face.gameObject;

        cAvatarIcon iconAvatar = goAvatarIcon.gameObject.GetComponent<cAvatarIcon>();
        iconAvatar.SetAvatarID(faceIcon, true);

        // ユーザー名表示
        var item_rank = obj.transform.Find("text_name");
        GameObject goTextRankNum = item_rank.gameObject;
        UnityEngine.UI.Text rank = goTextRankNum.gameObject.GetComponent<UnityEngine.UI.Text>();
        // Names are masked for profanity before they are shown.
        rank.text = userName.MaskProfanityWordsInText();

        // 最終ログイン表示
        var item_live = obj.transform.Find("text_last_login");
        GameObject goTextLastLogin = item_live.gameObject;
        UnityEngine.UI.Text live = goTextLastLogin.gameObject.GetComponent<UnityEngine.UI.Text>();
        string day;
        System.DateTime now = System.DateTime.Now;
        // The stored login text is parsed and compared with local time. For example, 1 day 2 hours
        // ago shows "1日前", 3 hours 40 minutes shows "3時間前", and 45 seconds shows "0分前".
        System.DateTime last = System.DateTime.Parse(lastLogin);
        System.TimeSpan diff = now - last;

        if (diff.Days > 0)
        {
            day = diff.Days + "日前";
        }
        else if (diff.Hours > 0)
        {
            day = diff.Hours + "時間前";
        }
        else
        {
            day = diff.Minutes + "分前";
        }

        live.text = "" + day;

        // 新着アイコン確認
        if (obj.transform.Find("icon_new") != null)
        {
            var item_new = obj.transform.Find("icon_new");
            GameObject goIconNew = item_new.gameObject;

            // The new icon shows only on friend rows, and only when newFlag is 0. Callers that
            // pass 1 therefore always hide it.
            if (textType != eFriendItemTextType.FRIEND)
            {
                goIconNew.SetActive(false);
            }
            else
            {
                goIconNew.SetActive(newFlag == 0);
            }
        }

        // 拒否ボタン確認
        if (obj.transform.Find("btn_reject") != null)
        {
            var item_reject = obj.transform.Find("btn_reject");
            GameObject goBtnReject = item_reject.gameObject;
            // Reject and agree are shown only on approval rows. Cancel appears only on request
            // rows, release only on friend rows, and request only on search rows.
            // SetActiveRecursively sets the object and all its children.
            if (textType == eFriendItemTextType.FRIEND || textType == eFriendItemTextType.REQUEST || textType == eFriendItemTextType.FIND)
            {
                goBtnReject.SetActiveRecursively(false);
            }
            else
            {
                goBtnReject.SetActiveRecursively(true);
            }
        }

        // 承認ボタン確認
        if (obj.transform.Find("btn_agree") != null)
        {
            var item_agree = obj.transform.Find("btn_agree");
            GameObject goBtnAgree = item_agree.gameObject;
            if (textType == eFriendItemTextType.FRIEND || textType == eFriendItemTextType.REQUEST || textType == eFriendItemTextType.FIND)
            {
                goBtnAgree.SetActiveRecursively(false);
            }
            else
            {
                goBtnAgree.SetActiveRecursively(true);
                // Approval is blocked once m_FriendNum reaches the user's maximum. For example, at
                // 50 of 50 the agree button is disabled and its label turned mid-grey (0.5).
                if (m_FriendNum >= cSystem.PrefMgr.UserData.Basic.FriendMaxNum)
                {
                    UnityEngine.UI.Button btnAgree = goBtnAgree.gameObject.GetComponent<Button>();
                    btnAgree.interactable = false;

                    // 承認テキストをグレー表示
                    var item_text_agree = obj.transform.Find("btn_agree/text_agree");
                    GameObject goTextAgree = item_text_agree.gameObject;
                    UnityEngine.UI.Text agree = goTextAgree.gameObject.GetComponent<UnityEngine.UI.Text>();
                    agree.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                }
            }
        }

        // キャンセルボタン確認
        if (obj.transform.Find("btn_cancel") != null)
        {
            var item_cancel = obj.transform.Find("btn_cancel");
            GameObject goBtnCancel = item_cancel.gameObject;
            // The cancel button is shown only for REQUEST rows, the outgoing requests that
            // FriendCancelAPI withdraws.
            if (textType == eFriendItemTextType.FRIEND || textType == eFriendItemTextType.AGREE || textType == eFriendItemTextType.FIND)
            {
                goBtnCancel.SetActiveRecursively(false);
            }
            else
            {
                goBtnCancel.SetActiveRecursively(true);
            }
        }

        // 解除ボタン確認
        if (obj.transform.Find("btn_release") != null)
        {
            var item_release = obj.transform.Find("btn_release");
            GameObject goBtnRelease = item_release.gameObject;
            // The release button is shown only for FRIEND rows, which is where FriendListUpdate
            // attaches its listener.
            if (textType == eFriendItemTextType.REQUEST || textType == eFriendItemTextType.AGREE || textType == eFriendItemTextType.FIND)
            {
                goBtnRelease.SetActiveRecursively(false);
            }
            else
            {
                goBtnRelease.SetActiveRecursively(true);
            }
        }

        // フレンド申請ボタン確認
        if (obj.transform.Find("btn_request") != null)
        {
            var item_request = obj.transform.Find("btn_request");
            GameObject goBtnRequest = item_request.gameObject;
            // The request button is shown only on search rows, where FindResultListUpdate wires it
            // to OnSelectResultListRequestBtn.
            if (textType != eFriendItemTextType.FIND)
            {
                goBtnRequest.SetActiveRecursively(false);
            }
            else
            {
                goBtnRequest.SetActiveRecursively(true);
            }
        }
    }

    /// <summary>
    /// フレンド表示データ参照先
    /// </summary>
    public enum eFriendItemDataType
    {
        /// <summary>
        /// フレンド一覧
        /// </summary>
        FRIEND,

        /// <summary>
        /// フレンド申請中
        /// </summary>
        REQUEST,

        /// <summary>
        /// フレンド承認待ち
        /// </summary>
        AGREE,

        /// <summary>
        /// フレンド検索
        /// </summary>
        FIND,

        /// <summary>
        /// 申請成功時の相手情報
        /// </summary>
        TEMP
    }

    /// <summary>
    /// フレンド表示種類
    /// </summary>
    public enum eFriendItemTextType
    {
        /// <summary>
        /// フレンド一覧
        /// </summary>
        FRIEND,

        /// <summary>
        /// フレンド申請中
        /// </summary>
        REQUEST,

        /// <summary>
        /// フレンド承認待ち
        /// </summary>
        AGREE,

        /// <summary>
        /// フレンド検索
        /// </summary>
        FIND,
    }
    #endregion
}
