/*
 * Drives a news screen: it fetches the user's news from the server, lists it twenty rows per page,
 * and opens a chosen item in a text view or a web view. Server replies reach the class through
 * Notify, which copies a finished connection's payload into m_ConnectInfo. GetNewsAPI and
 * Action_NewsInfo are started through PlayCoroutine; each sends its request once, then returns
 * false until that payload appears. NewsListUpdate and PageChangaUpdate rebuild the row objects
 * from m_NewsSortList, the sorted working copy that paging, sorting and selection all index into.
 * Navigation and view changes are handed to the PlayMaker FSM as events such as TRANSITION, GOTO,
 * TEXTVIEW and WEBVIEW.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Library.Common;
using UnityEngine.UI;
using System;

[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene news")]

/// <summary>
/// お知らせシーン制御
/// </summary>
public class cSceneNews : cScene
{
    private const int NEWS_INIT = 0;
    /// <summary>
    /// Rows shown per page. Page p covers list indices p*20 up to p*20+19.
    /// </summary>
    private const int NEWS_DISPLAY_MAX = 20;
    /// <summary>
    /// The four button states are the values OnPageChange passes to PageChangaUpdate. Any value
    /// other than 0, 1 or 2 is handled like END and jumps to the last page.
    /// </summary>
    private const int NEWS_STATE_BUTTON_NEXT = 0;    //次へ
    private const int NEWS_STATE_BUTTON_BACK = 1;    //戻る
    private const int NEWS_STATE_BUTTON_FIRST = 2;    //最初へ
    private const int NEWS_STATE_BUTTON_END = 3;    //最後へ
    private const string WEBVIEW_POPUPNAME = "WebViewPopUp";
    private const int NEWS_SHOW_NEWIMAGE = 0;
    private FsmInt m_AllocateValue;
    private GameObject m_Prefab;//お知らせ情報
    private int login_bonus_id;
    /// <summary>
    /// Zero-based page index. The page text shows it plus one.
    /// </summary>
    private int m_PageIdx;//ページ
    private int m_PageIdxMax;//ページの最大数
    private int m_PageState;
    private int m_SortType;
    private int m_ReallyIdx;
    /// <summary>
    /// Index into m_NewsSortList of the selected row. Action_NewsInfo, ShowPopUp and SetTextView
    /// all read it, so it must be set by OnSelectList before they run.
    /// </summary>
    private int m_ApiSendId;
    private bool m_MaxFlag;
    /// <summary>
    /// While true, OnSelectList ignores taps. Only OnCloseButton and OnCloseButtonTextView clear
    /// it.
    /// </summary>
    private bool m_IsDrawWebVeiwFlag;
    // SE変数
    private GameObject m_OkSE;
    private GameObject m_NgSE;
    //WebView用
    [SerializeField]
    GameObject m_Popup;
    [SerializeField]
    Text m_ViewText;
    [SerializeField]
    Text m_TitleText;
    [SerializeField]
    Text m_StartAt;
    //UIオブジェクト
    [SerializeField]
    private GameObject m_First;
    [SerializeField]
    private GameObject m_Next;
    [SerializeField]
    private GameObject m_Back;
    [SerializeField]
    private GameObject m_End;

    //ページの最大数
    [SerializeField, Tooltip("")]
    Text m_NewsMax;

    //現在のページ数
    [SerializeField, Tooltip("")]
    Text m_NewsNum;

    //並び替え分類
    [SerializeField, Tooltip("")]
    Text m_SortTypeText;

    [SerializeField, Tooltip("")]
    private cSortPopup m_SortPopup;

    //お知らせ情報リスト
    private List<GameObject> SearchBtnAry = new List<GameObject>();

    //お知らせのソートリスト
    private List<cServerConnectManager.cNewsSaveData> m_NewsSortList = new List<cServerConnectManager.cNewsSaveData>();

    public enum eConditions
    {
        SortGetDate = 0,
        SortPrefecture,
    }

    // APIで使用する管理
    sealed class cConnectInfo
    {
        /// <summary>
        /// A non-null Data means a reply has arrived and not yet been consumed. Reset clears Data
        /// and sets IsConnect back to true, so the next poll waits for a new reply.
        /// </summary>
        public cConnectInfo() { Reset(); }
        public cServerConnectManager.eConnectType Type { get; set; }
        public object Data { get; set; }
        public bool IsConnect { get; set; }
        public void Reset() { Data = null; IsConnect = true; }
    }
    cConnectInfo m_ConnectInfo = new cConnectInfo();

    /// <summary>
    /// Id of the running request coroutine, or -1 when none is tracked.
    /// </summary>
    private int m_NowCoroutineId = -1;

    /// <summary>
    /// When true, the next Action_NewsInfo call sends the read-mark request. It is set false right
    /// after sending and restored once the reply is handled.
    /// </summary>
    private bool m_FsmInvokeInit = true;

    private static readonly string[] m_SortButtonName =
    {
        "日時順",
        "種類順",
    };

    //アロケーションのタイプ
    enum eAllocationType
    {
        Home,
        Garage,
        Green,
        Diary,
        Avatar,
        Menu,
        Challenge,
    }

    protected override void Start()
    {
        base.Start();

        // 共通UIを作成する
        GameObject Updown = GameObject.Find("UpdownUI");
        if (Updown == null)
        {
            // The shared Updown UI is created only when none exists in the scene, so re-entering
            // the scene does not duplicate it.
            Updown = Instantiate((GameObject)Resources.Load("Prefab/UI/UpdownUI"));
        }

        if ((UnityEngine.Object)_PlayMakerFSM != null && m_AllocateValue == null)
        {
            m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");
            // AllocationSwitcher starts at 0, which is eAllocationType.Home. A later
            // ProcGotoEvent(Home) therefore returns without firing GOTO.
            m_AllocateValue.Value = 0;
        }

        // The row prefab and both sound-effect prefabs are loaded once here and reused by the list
        // builders and the click handlers.
        m_Prefab = (GameObject)Resources.Load("Prefab/UI/NewsList");
        m_OkSE = (GameObject)Resources.Load("Prefab/Audio/SE/se1");
        m_NgSE = (GameObject)Resources.Load("Prefab/Audio/SE/se2");

        cSystem.SetBehaviorLog(210001, "お知らせ：遷移", false);
    }

    /// <summary>
    /// 遷移先の切り替え
    /// </summary>
    private void ProcGotoEvent(eAllocationType type)
    {
        // Does nothing when the FSM or its AllocationSwitcher variable is missing, or when the
        // target is already selected. Otherwise it zeroes CheckDeckType, stores the enum value
        // (Home 0 through Challenge 6) and fires GOTO.
        if ((UnityEngine.Object)_PlayMakerFSM == null || m_AllocateValue == null)
        {
            return;
        }
        if (m_AllocateValue.Value == (int)type)
        {
            return;
        }
        SetValueFSM("CheckDeckType", 0);
        m_AllocateValue.Value = (int)type;
        _PlayMakerFSM.SendEvent("GOTO");
    }

    private bool m_bNewsApiConection = true;
    /// <summary>
    /// Returns false while waiting and true once the reply has been stored. The connection flag
    /// makes repeated calls send only one request.
    /// </summary>
    public bool GetNewsAPI()
    {
        // ニュース情報の取得
        if (m_bNewsApiConection)
        {
            // With no basic user data no request is sent, and the flag is still cleared, so this
            // keeps waiting for a reply from elsewhere.
            if (cSystem.PrefMgr.UserData.Basic != null)
            {
                cSystem.ServerMgr.Connect_GetNewsInfo(this, cSystem.PrefMgr.UserData.Basic.UserId, NEWS_INIT);
            }
            m_bNewsApiConection = false;
        }
        //ニュース情報の確認
        if (m_ConnectInfo.Data != null)
        {
            cServerConnectManager.cReceiveGetNewsInfo recv = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetNewsInfo;

            //ニュース情報の保存
            cSystem.PrefMgr.UserData.InitNewsData(recv);
            m_ConnectInfo.Reset();

            // When IsFirstActionCoroutine is false for the current id, the id and the send flag
            // are reset, so a later Action_Connection starts a fresh request, and the FSM is
            // advanced.
            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_bNewsApiConection = true;
                TransitionFSM("TRANSITION");
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 接続開始
    /// </summary>
    public void Action_Connection()
    {
        m_NowCoroutineId = PlayCoroutine(GetNewsAPI);
    }

    /// <summary>
    /// 外部への通知
    /// </summary>
    /// <param name="subject"></param>
    /// <returns></returns>
    /// <remarks>
    /// 外部からの問い合わせには、ここを基点に返す
    /// </remarks>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Only payloads from cServerConnectManager are kept. For ConnectFinished, arguments 0, 1
        // and 2 are the connection type, the reply object and the connect flag, which fill
        // m_ConnectInfo for the polling methods. The call always falls through to base.Notify.
        if ((UnityEngine.Object)subject != null && subject.SubjectData != null)
        {
            if (subject is cServerConnectManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.ConnectFinished:
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];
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
            else if (subject is cAssetBundleManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    GameObject tex = subject.SubjectData[i].Argument[0] as GameObject;
                    if (tex != null)
                    {
                    }
                }
            }
        }
        return base.Notify(subject);
    }

    public void Action_ToSetNewsInfo()
    {
        m_NowCoroutineId = PlayCoroutine(Action_NewsInfo);
    }

    public bool Action_NewsInfo()
    {
        // The request carries only the id of the selected entry, as a one-element array.
        int[] recv_list = { m_NewsSortList[m_ApiSendId].news_id };
        // ニュースの確認情報の登録
        if (m_FsmInvokeInit)
        {
            // Without news data no request is sent and the FSM is advanced at once.
            // m_FsmInvokeInit is still cleared in both cases.
            if (cSystem.PrefMgr.UserData.News != null)
            {
                cSystem.ServerMgr.Connect_SendSaveNewsInfo(this, cSystem.PrefMgr.UserData.Basic.UserId, recv_list);
            }
            else
            {
                TransitionFSM("TRANSITION");
            }
            m_FsmInvokeInit = false;
        }
        //ニュースの登録情報の確認
        if (m_ConnectInfo.Data != null)
        {
            // Any other reply type left in Data is not consumed, so this keeps returning false.
            if (m_ConnectInfo.Data is cServerConnectManager.cReceiveSaveNewsInfo)
            {
                cServerConnectManager.cReceiveSaveNewsInfo recv = (cServerConnectManager.cReceiveSaveNewsInfo)m_ConnectInfo.Data;
                m_ConnectInfo.Reset();

                if (!IsFirstActionCoroutine(m_NowCoroutineId))
                {
                    // 開いたと言う情報をセットする
                    m_NewsSortList[m_ApiSendId].read_flag = 1;

                    m_NowCoroutineId = -1;
                    m_FsmInvokeInit = true;
                    cSystem.SetBehaviorLog(210002, "お知らせ：確認", false);
                    // A param of "1" routes to the text view; every other value, including null,
                    // routes to the web view.
                    if (m_NewsSortList[m_ApiSendId].param == "1")
                    {
                        _PlayMakerFSM.SendEvent("TEXTVIEW");
                    }
                    else
                    {
                        _PlayMakerFSM.SendEvent("WEBVIEW");
                    }
                }

                // The list is non-empty here, so the rebuild keeps the current sort order and
                // page.
                NewsListUpdate();
                return true;
            }
        }
        return false;
    }

    // ==History==　ボタンを押して、ホームに戻る
    public void OnGotoHome()
    {
        // With AllocationSwitcher still at its Start value of 0, this call returns early, and the
        // scene load below does the move.
        ProcGotoEvent(eAllocationType.Home);

        //現状はタイトルに戻る
        cSystem.SceneCtrl.LoadLevel("Main", true);
    }

    // ==History==　ボタンを押して、ガレージに移動
    public void OnGotoGarage()
    {
        ProcGotoEvent(eAllocationType.Garage);
    }

    // ==History==　ボタンを押して、緑化に移動
    public void OnGotoGreen()
    {
        ProcGotoEvent(eAllocationType.Green);
    }

    // ==History==　ボタンを押して、おでかけ日誌に移動
    public void OnGotoDiary()
    {
        ProcGotoEvent(eAllocationType.Diary);
    }

    // ==History==　ボタンを押して、アバターに移動
    public void OnGotoAvatar()
    {
        ProcGotoEvent(eAllocationType.Avatar);
    }

    // ==History==　ボタンを押して、メニューに移動
    public void OnGotoMenu()
    {
        ProcGotoEvent(eAllocationType.Menu);
    }

    // ==History==　ボタンを押して　チャレンジに移動
    public void OnGotoChallenge()
    {
        ProcGotoEvent(eAllocationType.Challenge);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void InitData()
    {
        //登録されたリストをクリアする
        m_NewsSortList.Clear();
    }

    /// <summary>
    /// お知らせリスト表示のアップデート
    /// </summary>
    public void NewsListUpdate()
    {
        // お知らせ情報リストを更新する
        GameObject MasterMail = GameObject.Find("NewsList");

        //子オブジェクトを全破棄
        SearchBtnAry.Clear();
        // Rows are destroyed and rebuilt on every call. SearchBtnAry only ever holds the rows of
        // the current page.
        m_MaxFlag = false;
        if (MasterMail != null)
        {
            foreach (Transform child in MasterMail.transform)
            {
                Destroy(child.gameObject);
            }
        }

        //リストが登録が無ければ
        if ((m_NewsSortList == null) || (m_NewsSortList.Count == 0))
        {
            // ニュースリストの保存
            for (int i = 0; i < cSystem.PrefMgr.UserData.News.NewsDataNum; i++)
            {
                // The working list is filled from user data only when it is empty, then sorted
                // newest first. Later calls keep whatever order the sort dropdown set.
                m_NewsSortList.Add(cSystem.PrefMgr.UserData.News.NewsData[i]);
            }

            SortGetDate();//ソートする
        }

        // 最大表示数の分だけ動作
        int i_num = 0;
        // The loop starts at the first index of the current page and stops after 20 rows or at the
        // end of the list. For example, 45 items on page 2 gives indices 40 to 44, which is 5
        // rows.
        for (int i = m_PageIdx * NEWS_DISPLAY_MAX; i < m_NewsSortList.Count; i++)
        {
            GameObject obj = Instantiate(m_Prefab) as GameObject;
            if (m_NewsSortList[i].read_flag == 0)
            {
                // SetTextFileld itself checks read_flag to pick the row background, so both
                // branches share the same call.
                SetTextFileld(obj, m_NewsSortList[i]);
            }
            else
            {
                SetTextFileld(obj, m_NewsSortList[i]);
            }

            //ボタンの設置
            GameObject up_ = obj.transform.Find("BG").gameObject;
            Button btn = up_.GetComponent<Button>();
            // Copying the index into num gives each listener its own value. The for variable is a
            // single variable shared by every closure and would read as its final value.
            int num = i;
            btn.onClick.AddListener(() => OnSelectList(obj, num));
            btn.onClick.AddListener(() => OnClickPlaySeOk());

            // ボタンを加算
            SearchBtnAry.Add(obj);

            RectTransform rt = SearchBtnAry[i_num].GetComponent<RectTransform>();
            Vector2 pos = rt.anchoredPosition;
            // Each row is offset by its own height times its slot. With 100-unit rows, slot 2 sits
            // at y 200. SetParent with false keeps this local position.
            pos.y = rt.sizeDelta.y * i_num;
            rt.localPosition = new Vector2(0, pos.y);

            //親を設定する
            if (MasterMail != null)
            {
                SearchBtnAry[i_num].transform.SetParent(MasterMail.transform, false);
            }
            i_num++;

            //最大以上で抜ける
            if (i_num >= NEWS_DISPLAY_MAX)
            {
                break;
            }
        }

        bool back_ = true;
        bool first_ = true;

        //ページの最大数
        if (m_PageIdx >= (m_NewsSortList.Count - 1 < 0? 0:(m_NewsSortList.Count - 1)) / NEWS_DISPLAY_MAX)
        {
            // This flag enables the next and end buttons. It is false on the last page, where
            // lastPage is (count-1)/20, clamped to 0 for an empty list. For example, 45 items
            // gives last page 2.
            first_ = false;
        }

        //戻るボタンのアクティブの切り替え
        if (m_PageIdx <= 0)
        {
            back_ = false;
        }

        // First and back are enabled together when not on page 0. Next and end are enabled
        // together when not on the last page.
        SetButtonColor(back_, back_, first_, first_);

        //現在と総のページ数▼
        SetPresentBoxNum();
    }

    /// <summary>
    /// ページボックスの数だけセットする
    /// </summary>
    private void SetPresentBoxNum()
    {
        // Total pages is (count-1)/20+1, so 20 items gives 1 and 21 gives 2. An empty list shows 0
        // while the current page still shows 1.
        m_NewsMax.text = "" + (m_NewsSortList.Count - 1 < 0 ? 0 : (m_NewsSortList.Count - 1) / NEWS_DISPLAY_MAX + 1);
        m_NewsNum.text = "" + (m_PageIdx + 1);
    }

    /// <summary>
    /// 各テキスト項目のセット
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="data"></param>
    private void SetTextFileld(GameObject obj, cServerConnectManager.cNewsSaveData data)
    {
        if (data.read_flag == 1)
        {
            //背景の設定
            GameObject item_BG = obj.Child("BG");
            // Read items get a different background sprite. Unread rows keep the prefab's own
            // background.
            item_BG.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/UI/Common/btn_list_01");
        }

        // アイコンの設置
        GameObject tes_article = obj.transform.Find("NewsImage").gameObject;
        Image tes_image = tes_article.gameObject.GetComponent<Image>();
        // Categories 1 to 5 each pick an icon sprite. Any other value leaves the prefab's image
        // unchanged.
        switch (data.news_category)
        {
            case 1: //重要なお知らせ
                tes_image.sprite = Resources.Load<Sprite>("Texture/News/news_title_important");
                break;
            case 2: //メンテナンス
                tes_image.sprite = Resources.Load<Sprite>("Texture/News/news_title_maintenance");
                break;
            case 3: //アップデート
                tes_image .sprite = Resources.Load<Sprite>("Texture/News/news_title_update");
                break;
            case 4: //キャンペーン
                tes_image.sprite = Resources.Load<Sprite>("Texture/News/news_title_event");
                break;
            case 5: //その他のお知らせ
                tes_image.sprite = Resources.Load<Sprite>("Texture/News/news_title_other");
                break;
            default:
                break;
        }

        //<Title>の読み込み
        GameObject txt_info_title = obj.transform.Find("Title").gameObject;
        Text title = txt_info_title.gameObject.GetComponent<Text>();
        title.text = data.news_text;

        //<DailyNum>開催日 //日時データを分割して日付を出す
        GameObject txt_info_Date = obj.transform.Find("DailyNum").gameObject;
        Text dAt = txt_info_Date.gameObject.GetComponent<Text>();
        // Dashes become slashes and everything from the first space on is dropped, so a date-time
        // string shows only its date part.
        string dailyNum = data.news_start_date.Replace("-", "/").Split(' ')[0];  //　 "-"→"/"に替える。
        dAt.text = dailyNum;
    }

    /// <summary>
    /// ページボタンを押して、リストの配置が変わったときにアップデート
    /// </summary>
    public void PageChangaUpdate(int pushState)
    {
        //子オブジェクトを全破棄
        SearchBtnAry.Clear();
        GameObject base_Info = GameObject.Find("NewsList");
        if (base_Info != null)
        {
            foreach (Transform child in base_Info.transform)
            {
                Destroy(child.gameObject);
            }
        }

        // Same last-page formula as in NewsListUpdate. The new index below is clamped to
        // 0..lastPage.
        int lastPage = (m_NewsSortList.Count - 1 < 0 ? 0 : (m_NewsSortList.Count - 1)) / NEWS_DISPLAY_MAX;

        if (pushState == NEWS_STATE_BUTTON_NEXT)
        {
            m_PageIdx++;
            if (m_PageIdx >= lastPage)
            {
                m_PageIdx = lastPage;
            }
        }
        else if (pushState == NEWS_STATE_BUTTON_BACK)
        {
            m_PageIdx--;
            if (m_PageIdx <= 0)
            {
                m_PageIdx = 0;
            }
        }
        else if (pushState == NEWS_STATE_BUTTON_FIRST)
        {
            m_PageIdx = 0;
        }
        else
        {
            m_PageIdx = lastPage;
        }

        int i_num = 0;
        // Rebuilds the page exactly as NewsListUpdate does, but this method never refills or
        // re-sorts the list.
        for (int i = m_PageIdx * NEWS_DISPLAY_MAX; i < m_NewsSortList.Count; i++)
        {
            GameObject obj = Instantiate(m_Prefab) as GameObject;

            if (m_NewsSortList[i].read_flag == 0)
            {
                SetTextFileld(obj, m_NewsSortList[i]);
            }
            else
            {
                SetTextFileld(obj, m_NewsSortList[i]);
            }

            //ボタンの設置
            GameObject up_ = obj.transform.Find("BG").gameObject;
            Button btn = up_.GetComponent<Button>();
            int num = i;
            btn.onClick.AddListener(() => OnSelectList(obj, num));
            btn.onClick.AddListener(() => OnClickPlaySeOk());

            // ボタンを追加
            SearchBtnAry.Add(obj);

            RectTransform rt = SearchBtnAry[i_num].GetComponent<RectTransform>();

            Vector2 pos = rt.anchoredPosition;
            pos.y = rt.sizeDelta.y * i_num;
            rt.localPosition = new Vector2(0, pos.y);

            //親を設定する
            if (base_Info != null)
            {
                SearchBtnAry[i_num].transform.SetParent(base_Info.transform, false);
            }

            //配列番号加算
            i_num++;

            //最大以上で抜ける
            if (i_num >= NEWS_DISPLAY_MAX)
            {
                break;
            }
        }

        //前へ、戻るボタンを消したり、表示させたりする処理
        bool back_ = true;
        bool last_ = true;

        //ページの最大数
        if (m_PageIdx >= (m_NewsSortList.Count - 1 < 0 ? 0:(m_NewsSortList.Count - 1)) / NEWS_DISPLAY_MAX)
        {
            last_ = false;
        }

        //戻るボタンのアクティブの切り替え
        if (m_PageIdx <= 0)
        {
            back_ = false;
        }

        // Same button rule as in NewsListUpdate: back-side buttons need a page above 0, and
        // forward-side buttons need a page below the last.
        SetButtonColor(back_, back_, last_, last_);

        //現在と総のページ数▼
        SetPresentBoxNum();
    }

    /// <summary>
    /// ボタンの進退判定
    /// </summary>
    private void SetButtonColor(bool firstflag, bool backflag, bool nextflag, bool endflag)
    {
        m_First.GetComponent<Button>().interactable = firstflag;
        m_Back.GetComponent<Button>().interactable = backflag;
        m_Next.GetComponent<Button>().interactable = nextflag;
        m_End.GetComponent<Button>().interactable = endflag;
    }

    public void OnSelectList(GameObject obj, int n)
    {
        if (!m_IsDrawWebVeiwFlag)
        {
            // The index is stored before the request starts, because Action_NewsInfo reads it on
            // its first call.
            m_ApiSendId = n;
            Action_ToSetNewsInfo();

            m_IsDrawWebVeiwFlag = true;
        }
    }

    // WebViewで開いたメッセージの表示
    public void ShowPopUp()
    {
        // ビューレクトの設定
        GameObject Rect_obj = m_Popup.transform.Find("Mask/ViewRect").gameObject;
        // The margins below turn the ViewRect's world-space edges into distances from the left,
        // top, right and bottom of the screen. This matches the view only when its world positions
        // are in screen pixels.
        RectTransform rt = Rect_obj.GetComponent<RectTransform>();
        cWebViewController2 webView = Rect_obj.GetComponent<cWebViewController2>();
        if (webView == null)
        {
            webView = Rect_obj.AddComponent<cWebViewController2>();
        }
        //マージンを取得
        Rect margins = new Rect(
            Rect_obj.transform.position.x + rt.rect.xMin * Rect_obj.transform.lossyScale.x,
            Screen.height - (Rect_obj.transform.position.y + rt.rect.yMax * Rect_obj.transform.lossyScale.y),
            Screen.width - (Rect_obj.transform.position.x + rt.rect.xMax * Rect_obj.transform.lossyScale.x),
            Rect_obj.transform.position.y + rt.rect.yMin * Rect_obj.transform.lossyScale.y
            );
        //マージンをセット
        webView.Margins = margins;

        string url = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
        // The address is domain + WEBVIEW_ROOT + news_url, with the literal 'userid' placeholder
        // in news_url replaced by the user's id.
        url = url + CVal.WEBVIEW_ROOT + m_NewsSortList[m_ApiSendId].news_url.Replace("'userid'", cSystem.PrefMgr.UserData.Basic.UserId.ToString());

        //もしニュースのurlが空かったら
        if (m_NewsSortList[m_ApiSendId].news_url.Equals(string.Empty))
        {
            webView.Show("http://exsample.com");
        }
        else
        {
            webView.Show(url);
        }
    }

    // お知らせの表示を押したら表示切替し、WebViewを閉じる
    public void OnCloseButton()
    {
        GameObject Rect_obj = m_Popup.transform.Find("Mask/ViewRect").gameObject;
        cWebViewController2 webView = Rect_obj.GetComponent<cWebViewController2>();
        // Closes the web view found on the same ViewRect that ShowPopUp set up, then re-enables
        // row selection.
        webView.Close();

        m_IsDrawWebVeiwFlag = false;
    }

    // テキスト表示を閉じたとき
    public void OnCloseButtonTextView()
    {
        m_IsDrawWebVeiwFlag = false;
    }

    //TextView
    private void SetTextView()
    {
        // Fills the text view from the selected entry: news_url becomes the body after a leading
        // newline, and the date is cut to its date part as in SetTextFileld.
        m_ViewText.text = "\n" + m_NewsSortList[m_ApiSendId].news_url;
        m_TitleText.text = m_NewsSortList[m_ApiSendId].news_text;
        string dailyNum = m_NewsSortList[m_ApiSendId].news_start_date.Replace("-", "/").Split(' ')[0];  //"-"→"/"に替える。
        m_StartAt.text = dailyNum;
    }

    // 前へ・戻るを押したとき
    public void OnPageChange(int state)
    {
        PageChangaUpdate(state);
    }

    // 並び替えボタンを押したとき
    public void OnSortButton()
    {
        for (int i=0; i<m_SortButtonName.Length; i++)
        {
            // The popup opens preselected on the entry whose label matches the current sort text.
            // If the text matches neither label, nothing opens.
            if (m_SortTypeText.text == m_SortButtonName[i])
            {
                m_SortPopup.Open(i, "ならべかえの設定", OnClickDropdown, m_SortButtonName);
                break;
            }
        }
    }

    // 並び替えのドロップダウンの項目を押したとき
    public void OnClickDropdown(int sortType)
    {
        // The index maps to eConditions: 0 sorts by date, 1 by category. The list is re-sorted and
        // redrawn on the current page.
        m_SortType = sortType;
        Listing();

        // テキストの更新
        m_SortTypeText.text = m_SortButtonName[sortType];
    }

    private void Listing()//リスト表示
    {
        switch (m_SortType)
        {
            case (int)eConditions.SortGetDate:
                SortGetDate();
                NewsListUpdate();
                break;
            case (int)eConditions.SortPrefecture:
                SortCategory();
                NewsListUpdate();
                break;
            default:
                break;
        }
    }

    //日付順に並び替え
    private void SortGetDate()
    {
        //年月日も比較条件にいれる
        m_NewsSortList.Sort((mca1, mca2) => string.Compare(mca1.news_start_date, mca2.news_start_date));
        // An ascending text comparison of news_start_date followed by Reverse puts the latest
        // start date first.
        m_NewsSortList.Reverse();//逆転させる

    }

    // 種類毎に並び替え→新しい順
    private void SortCategory()
    {
        // Lower category numbers come first; within a category, b before a makes later start dates
        // come first. For example, categories 3, 1, 1 order as 1, 1, 3.
        m_NewsSortList.Sort((a, b) =>
        {
            int i = a.news_category - b.news_category;
            return i != 0 ? i : string.Compare(b.news_start_date, a.news_start_date);
        });
    }

    /// <summary>
    /// ボタンを押した SE再生
    /// </summary>
    public void OnClickPlaySeOk()
    {
        // The click listener stays harmless if the sound prefab failed to load in Start.
        if (m_OkSE == null)
        {
            return;
        }
        
        // Each click spawns a new copy of the sound prefab and plays its AudioSource through the
        // audio manager.
        GameObject se = Instantiate(m_OkSE) as GameObject;
        AudioSource audio = se.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(audio,0);
    }

    public void OnClickPlaySeNg()
    {
        if (m_NgSE == null)
        {
            return;
        }
        // Same as OnClickPlaySeOk, but with the NG sound.
        GameObject se = Instantiate(m_NgSE) as GameObject;
        AudioSource audio = se.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(audio, 0);
    }
}
