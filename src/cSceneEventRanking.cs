/*
 * Shows the paged event ranking list, the player's own score and rank, and a web view for ranking
 * bonuses. Start requests one page of 50 entries at offset m_RankingListNowPage × 50 and fills the
 * score and rank texts from VELDANIA.EventInfo. Replies come through Notify into m_ConnectInfo. A
 * ranking reply rebuilds the rows through RankingListUpdate, which also recomputes the page count,
 * enables the paging buttons and writes the page label. Paging and tab handlers only change
 * m_RankingListNowPage, and OnGetRankingList sends the request for that page. Asset bundle notices
 * register loaded audio sources and play those named "bgm" as background music.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

using static Library.Common.cnxDefine;
using UnityEngine.Events;

////Scene制御////


/// <summary>
/// 総力戦ランキングシーン
/// </summary>
public class cSceneEventRanking : cScene
{
    //ランキングリスト一画面分のbutton数
    static readonly int RANKING_LIST_MAXNUM = 50;
    //ランキングリスト最大page数
    static readonly int RANKING_LIST_PAGE_MAXNUM = 200;

    //接続情報
    private readonly cConnectInfo m_ConnectInfo = new cConnectInfo();

    // Listを表示するオブジェクトの親
    [Header("リスト表示用")]
    [SerializeField] private Transform m_tsChallengeDetailButtonAll;
    //各ボタンのpre-fab
    [SerializeField] private GameObject m_goRankingButton;

    //評価値
    [Header("自分のスコア、ランキング")]
    [SerializeField] private Text m_txMyScore;
    //ランキング
    [SerializeField] private Text m_txMyRanking;

    //最初のボタン
    [Header("下部ボタン")]
    [SerializeField] private UnityEngine.UI.Button m_RankingPageFirst;
    //最後のボタン
    [SerializeField] private UnityEngine.UI.Button m_RankingPageEnd;
    //戻るボタン
    [SerializeField] private UnityEngine.UI.Button m_RankingPagePrev;
    //進むボタン
    [SerializeField] private UnityEngine.UI.Button m_RankingPageNext;

    //今のページ数
    [Header("ページ数")]
    [SerializeField] private Text m_txPageNum;
    
    //自分タブ
    [Header("上部タブ")]
    [SerializeField] private Transform m_tfMyTab;
    //全体タブ
    [SerializeField] private Transform m_tfAllTab;

    //webview
    [Header("webview")]
    [SerializeField] private RectTransform m_rtWebViewTgt;
    
    //ランキング最大ページ
    private int m_RankingListTotalPage;
    //ランキングの今のページ(最新ページは0)
    private int m_RankingListNowPage;
    //ランキングの最終ページ(0始まり)
    private int VIEW_TOTAL_PAGE { get { return m_RankingListTotalPage - 1; } }
    //ランキング情報更新用
    private bool m_RankingMyRankUpdate;
    //ランキングリストの親
    private GameObject m_RankingListParent;
    //空表示時のテキストオブジェクト
    private GameObject m_ListEmptyTextObj;

    /// <summary>
    ///  1. スタート
    /// </summary>
    protected override void Start()
    {
        base.Start();
        //アップダウンUI
        if (GameObject.Find("UpdownUI") == null)
        {
            // The prefab is spawned only if no object named exactly "UpdownUI" exists. The mission
            // scene gives its copy that name, but a clone made here keeps the "(Clone)" suffix.
            GameObject.Instantiate(Resources.Load<GameObject>("Prefab/UI/UpdownUI"));
        }

        cSystem.ChangeSound(this, cSystem.eBgmType.Home);

        //総力戦ランキング取得
        cSystem.ServerMgr.Connect_GetEventRanking(this, cSystem.PrefMgr.UserData.Basic.UserId, VELDANIA.MstEvent.event_session_id,
            m_RankingListNowPage * RANKING_LIST_MAXNUM, RANKING_LIST_MAXNUM);


        // VELDANIA.EventInfo is set by the mission scene when its event info reply has a positive
        // session id.
        m_txMyScore.text = VELDANIA.EventInfo.point.ToString ();
        m_txMyRanking.text = VELDANIA.EventInfo.rank + "位";

        // The FSM advances without waiting for the ranking reply. The rows are filled later, when
        // Notify receives that reply.
        TransitionFSM("TRANSITION");

    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void OnBackScene()
    {
        cSystem.SceneCtrl.LoadPrevLevel();
    }

    /// <summary>
    /// 通知を受信したときの処理を記述可能  
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // ac3 is set only by the out-of-period error code, and it is cleared right after its
        // transition fires.
        bool ac3 = false;

        if ((subject != null) && (subject.SubjectData != null))
        {
            if (subject is cServerConnectManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch (subject.SubjectData[i].Command)
                    {

                    // ServerError and ConnectFinished share this block. m_ConnectInfo is filled
                    // first, and then the connect-type switch below runs for either command.
                    case eSendType.ServerError:
                    case eSendType.ConnectFinished:
                            {
                                switch (subject.SubjectData[i].Command)
                                {
                                    case eSendType.ConnectFinished:
                                        // The inner switch tells a reply from a server error; an
                                        // error leaves Data null, which the ranking case below
                                        // treats as an API error.
                                        m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                                        // For a finished connection, Argument[1] is the reply
                                        // object and Argument[2] the connected flag. Code and
                                        // Message are cleared so values from an earlier error do
                                        // not carry over. Request is not touched, so it keeps the
                                        // last error's value.
                                        m_ConnectInfo.Code = 0;
                                        m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                                        m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];
                                        m_ConnectInfo.Message = string.Empty;
                                        break;
                                                    
                                    case eSendType.ServerError:
                                        // For a server error, Argument[1] is the message,
                                        // Argument[2] the request value and Argument[3] the
                                        // numeric error code that the switch below tests.
                                        m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                                        m_ConnectInfo.Message = (string)subject.SubjectData[i].Argument[1];
                                        m_ConnectInfo.Request = (int)subject.SubjectData[i].Argument[2];
                                        m_ConnectInfo.Code = (int)subject.SubjectData[i].Argument[3];
                                        m_ConnectInfo.Data = null;

                                        switch (m_ConnectInfo.Code)
                                        {
                                                        
                                                // This code, outside the event period, sends the
                                                // FSM to CONNECT_ERROR at once.
                                                case 46003:	//term range error イベント期間外エラー
                                            ac3 = true;
                                            break;
                                        }

                                        if (ac3)
                                        {
                                            TransitionFSM("CONNECT_ERROR");
                                            ac3 = false;
                                        }
                                        break;
                                }


                                //内容を格納する
                                cServerConnectManager.eConnectType type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];

                                // Only GetEventRanking is handled. For other connect types,
                                // m_ConnectInfo is updated but nothing on screen changes.
                                switch (type)
                                {

                                    //総力戦ランキング取得
                                    case cServerConnectManager.eConnectType.GetEventRanking:
                                        {
                                            //受け取りデータ
                                            cServerConnectManager.cReceiveGetEventRanking ranking_info = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetEventRanking;

                                            //データがからだったり、接続不良だったらAPIエラー
                                            if (ranking_info == null)
                                            {
                                                TransitionFSM("CONNECT_ERROR");
                                                // This break leaves the case, so the rows are not
                                                // rebuilt and TRANSITION is not fired.
                                                break;
                                            }


                                            //リスト作成
                                            RankingListUpdate(ranking_info);

                                            TransitionFSM("TRANSITION");

                                       }
                                        break;
                                }
                            }
                            break;

                        // Connection errors, timeouts and master updates do nothing here, and only
                        // the base Notify sees them.
                        case eSendType.ConnectError:
                            {
                            }
                            break;

                        case eSendType.ConnectTimeOut:
                            {
                            }
                            break;

                        case eSendType.MasterUpdate:
                            {
                            }
                            break;
                    }
                }
            }
            else if (subject is cAssetBundleManager)
            {
                // Each GetAssetBundle entry carries the loaded object in Argument[0]. Only
                // GameObjects that have an AudioSource are used.
                for (int i = 0; i < subject.SubjectData.Count(); i++) {
                    eSendType command = subject.SubjectData[i].Command;
                    switch (command)
                    {
                        case eSendType.GetAssetBundle:
                        {
                            var ob = subject.SubjectData[i].Argument[0];
                            if (ob != null && ob is GameObject)
                            {
                                GameObject _loaded_object = ob as GameObject;
                                if (_loaded_object != null && _loaded_object.GetComponent<AudioSource>())
                                {
                                    AudioSource _audio = _loaded_object.GetComponent<AudioSource>();
                                    // Component.name is the owning GameObject's name. A source
                                    // whose name starts with "bgm" switches the mixer snapshot to
                                    // Main, enables the listener, is registered and is played as
                                    // background music by that name. Any other source is only
                                    // registered.
                                    if (_audio.name.StartsWith ("bgm")) {
                                        cSystem.AudioMgr.ChangeSnapshot (cAudioManager.eSnapshot.Main);
                                        cSystem.AudioMgr.ActiveListener (true);
                                        cSystem.AudioMgr.RegisterDirect (_audio);
                                        cSystem.AudioMgr.PlayBGM (_audio.name);
                                    } else {
                                        cSystem.AudioMgr.RegisterDirect (_audio);
                                    }
                                }
                            }
                        }
                            break;
                    }
                }
            }
        }

        // The base Notify is called for every subject, whether or not it was handled above.
        return base.Notify(subject);
    }

    /// <summary>
    /// ロビーに戻る
    /// </summary>
    public void OnGotoLobby()
    {
        cSystem.SceneCtrl.LoadLevel("Lobby", true);
    }

    /// <summary>
    /// ランキング最初のボタン
    /// </summary>
    public void OnRankingListFirst()
    {
        //先頭ページを表示する
        m_RankingListNowPage = 0;
    }

    /// <summary>
    /// ランキング最後のボタン
    /// </summary>
    public void OnRankingListEnd()
    {
        //最後のページを表示する
        m_RankingListNowPage = VIEW_TOTAL_PAGE;
    }

    /// <summary>
    /// ランキング進むボタン
    /// </summary>
    public void OnRankingListNext()
    {
        // The index is not clamped here. RankingListUpdate disables Next and End on the last page
        // and First and Prev on page 0. The shown rows change only after OnGetRankingList sends a
        // request for the new page.
        m_RankingListNowPage++;
    }

    /// <summary>
    /// ランキング戻るボタン
    /// </summary>
    public void OnRankingListPrev()
    {
        m_RankingListNowPage--;
    }
    /// <summary>
    /// 全体タブ
    /// </summary>
    public void OnAllTabClick()
    {
        //先に描画されるようにしています。
        m_tfAllTab.SetAsLastSibling();

        // The chosen tab is moved last among its siblings so it draws on top. Both its Button and
        // its Image raycast are turned off, so it cannot be clicked again until the other tab is
        // picked.
        m_tfAllTab.GetComponent<Button>().interactable = false;
        m_tfAllTab.GetComponent<Image>().raycastTarget = false;


        m_tfMyTab.GetComponent<Button>().interactable = true;
        m_tfMyTab.GetComponent<Image>().raycastTarget = true;

        //先頭ページを表示する
        m_RankingListNowPage = 0;
    }

    /// <summary>
    /// 自身の詳細タブ
    /// </summary>
    public void OnMyTabClick()
    {
        //先に描画されるようにしています。
        m_tfMyTab.SetAsLastSibling();

        // The same toggling as OnAllTabClick, with the roles of the two tabs swapped.
        m_tfMyTab.GetComponent<Button>().interactable = false;
        m_tfMyTab.GetComponent<Image>().raycastTarget = false;

        m_tfAllTab.GetComponent<Button>().interactable = true;
        m_tfAllTab.GetComponent<Image>().raycastTarget = true;

        //自分の位置に表示する
        m_RankingListNowPage = (VELDANIA.EventInfo.rank - 1) / RANKING_LIST_MAXNUM;

        //一番上のページ以下になった場合一番上のページで固定
        if (m_RankingListNowPage <= 0)
        {
            // For example, rank 120 gives (120 − 1) / 50 = 2, which is the third page, covering
            // ranks 101–150. Rank 1 to 50 gives 0. Rank 0 gives −1 / 50, which C# truncates to 0,
            // so the clamp changes the result only for ranks of −49 or lower.
            m_RankingListNowPage = 0;
        }
    }

    /// <summary>
    /// ランキング情報取得
    /// </summary>
    public void OnGetRankingList()
    {
        //総力戦ランキング取得
        cSystem.ServerMgr.Connect_GetEventRanking(this, cSystem.PrefMgr.UserData.Basic.UserId, VELDANIA.MstEvent.event_session_id,
            m_RankingListNowPage * RANKING_LIST_MAXNUM, RANKING_LIST_MAXNUM);
    }

    /// <summary>
    /// ランキング情報を調べられるかチェック
    /// </summary>
    public void OnMyRankingCheck()
    {
        //ランキング情報をアクティブ時に更新する
        if (VELDANIA.EventInfo.rank == 0)
        {
            //ランキングが無いとき
            CreatePopup_SingleButton("確認", "ランキングがありません。", "OK", delegate()
            {
                //エラーなので遷移しない
                TransitionFSM("BACK");
            });
        }
        else
        {
            TransitionFSM("TRANSITION");
        }
    }

    /// <summary>
    /// ランキングリストの更新
    /// </summary>
    public void RankingListUpdate(cServerConnectManager.cReceiveGetEventRanking ranking_info)
    {
        //ランキングリスト生成前に消しておけば、見た目がおかしくならない
        DestroyChildObject(m_tsChallengeDetailButtonAll);

        //ランキングリスト生成

        //もらった情報のリスト数だけ回す
        for (int i_num = 0; i_num < ranking_info.ranking_num; i_num++)
        {
            //リストの中身を加工する
            cServerConnectManager.cRankingData ranking_data = ranking_info.ranking_data[i_num];

            //ランキングボタンの生成
            GameObject Shopselect_go = GameObject.Instantiate(m_goRankingButton) as GameObject;

            // ranking_num decides how many entries of ranking_data are read, so ranking_data must
            // hold at least that many. SetActive(true) shows each clone even when the template
            // object itself is inactive.
            Shopselect_go.SetActive(true);

            //親付け
            //リストの順番は変わらないので、常に一番下の階層に追加する。SetSiblingIndex不要
            Shopselect_go.transform.SetParent(m_tsChallengeDetailButtonAll, false);

            //ランキング
            Shopselect_go.GetComponentInChild<Text>("Acce/Num").text = ranking_data.rank + "位";
            //ネーム
            Shopselect_go.GetComponentInChild<Text>("Rank/Name").text = ranking_data.name;
            //所持ポイント
            Shopselect_go.GetComponentInChild<Text>("Rank/WinNum").text = "イベントポイント：" + ranking_data.point;
            //ランク
            Shopselect_go.GetComponentInChild<Text>("Rank/Rank").text = ranking_data.TitleHonor.name;

            //アイコン
            cAvatarIcon icon = Shopselect_go.GetComponentInChild<cAvatarIcon>("Avatar_Back/Image");
            // The avatar face id goes to the icon found at Avatar_Back/Image in the row.
            icon.SetAvatarID(ranking_data.avatar_face, true);

            // Ranks 1 to 3 also turn on the child under Number whose name is that rank, such as
            // "Number/2". Rows with any other rank leave those children as the prefab has them.
            if (1 <= ranking_data.rank && ranking_data.rank <= 3)
            {
                Shopselect_go.transform.Find("Number/" + ranking_data.rank).gameObject.SetActive(true);
            }
        }

        //トータルページ数更新
        m_RankingListTotalPage = ranking_info.ranking_total / RANKING_LIST_MAXNUM;
        
        //余りが出た場合、一つページを追加して、余りページ対応する
        if (ranking_info.ranking_total % RANKING_LIST_MAXNUM != 0 || m_RankingListTotalPage == 0)
        {
            // The page count rounds up and is at least 1. For example, 120 entries give 120 / 50 =
            // 2 with 20 left over, so 3 pages. 100 entries give exactly 2 pages. 0 entries give 0,
            // which the second test raises to 1, so the label never reads "1/0".
            m_RankingListTotalPage++;
        }

        //ランキング最大page数の方が低い場合
        if (m_RankingListTotalPage > RANKING_LIST_PAGE_MAXNUM)
        {
            // For example, 20,000 entries give 400 pages, which is cut to 200, so only ranks up to
            // 10,000 can be paged to. The buttons below compare the current index with 0 and
            // VIEW_TOTAL_PAGE. With a single page, all four buttons end up disabled. The label
            // adds 1 to the index, so index 2 of 3 pages reads "3/3".
            m_RankingListTotalPage = RANKING_LIST_PAGE_MAXNUM;
        }

        //一番最初に戻るボタン
        m_RankingPageFirst.interactable = !(m_RankingListNowPage == 0);
        //一つ前にあるボタン
        m_RankingPagePrev.interactable = !(m_RankingListNowPage == 0);
        
        //一番最後に飛ぶボタン
        m_RankingPageEnd.interactable = !(m_RankingListNowPage == VIEW_TOTAL_PAGE);
        //一つ次に進むボタン
        m_RankingPageNext.interactable = !(m_RankingListNowPage == VIEW_TOTAL_PAGE);


        //ページ数表示
        m_txPageNum.text = (m_RankingListNowPage + 1) + "/" + m_RankingListTotalPage;
    }

    /// <summary>
    /// 子オブジェクト全削除
    /// </summary>
    static void DestroyChildObject(Transform parentTransform)
    {
        //一回リストにいれておく。
        List<GameObject> child_list = new List<GameObject>();
        // The children are first copied into a list, because DestroyImmediate detaches each child
        // at once and would otherwise change the transform's children while the foreach is walking
        // them.
        foreach (Transform transform in parentTransform)
        {
            child_list.Add(transform.gameObject);
        }

        for (int i = 0; i < child_list.Count; i++)
        {
            // DestroyImmediate removes the old rows in this frame, before RankingListUpdate
            // parents the new rows under the same transform.
            GameObject.DestroyImmediate(child_list[i]);
        }
    }


    /// <summary>
    /// webView開く
    /// </summary>
    public void OnWebViewOpen()
    {
        string domain = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);

        domain += CVal.WV_RANKING_BONUS_URL;
        // Unlike the mission scene's notice URL, this query also carries noback=1.
        domain += string.Format("?userid={0}&eventid={1}&noback=1", cSystem.PrefMgr.UserData.Basic.UserId, VELDANIA.MstEvent.event_session_id);

        cWebViewController2.OpenWebView(m_rtWebViewTgt, domain);
    }
    /// <summary>
    /// webView閉じる
    /// </summary>
    public void OnWebViewClose()
    {
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }

    /// <summary>
    /// Builds and opens a popup that has only the right button, with a caption shown only when
    /// caption is non-empty and a body font size of 28. All three button handlers are cleared
    /// before action is bound, so the right button runs only this callback. If
    /// CreateGeneralPurposePopup yields nothing usable, nothing is set up, and that same value is
    /// returned.
    /// </summary>
    public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityAction action)
    {
        //汎用ポップアップの生成
        cPopup _popup = CreateGeneralPurposePopup();

        if (_popup)
        {
            bool b_caption = !string.IsNullOrEmpty(caption);

            _popup.IsManualHeightChange = false;
            _popup.PopType = cPopup.ePopType.ScaleTV;

            _popup.ActivateCaption(b_caption);
            if (b_caption) { _popup.SetCaptionMessage(caption); }
            _popup.ActivateBody(true);
            _popup.SetBodyMessage(body);
            _popup.SetBodyFontSize(28);

            _popup.SetVisibleLeftButton(false);
            _popup.SetVisibleRightButton(true);
            _popup.SetVisibleCloseButton(false);

            _popup.ClearLeftButtonEvent();
            _popup.ClearRightButtonEvent();
            _popup.ClearCloseButtonEvent();

            _popup.SetRightButtonMessage(button);
            _popup.SetRightButtonEvent(action);

            _popup.Open();
        }

        return _popup;
    }

    /// <summary>
    /// 接続情報
    /// </summary>
    private sealed class cConnectInfo
    {
        /// <summary>
        /// Holds the latest server notice for Notify: the connect type, the reply object (or null
        /// after a server error), the connected flag, and the error's request, code and message.
        /// The constructor calls Reset, so IsConnect starts true and Message starts empty rather
        /// than null.
        /// </summary>
        public cConnectInfo()
        {
            Reset();
        }

        public cServerConnectManager.eConnectType Type { get; set; }
        public object Data { get; set; }
        public bool IsConnect { get; set; }
        public int Request { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Reset leaves Type unchanged. In the shown code it is called only from the constructor.
        /// </summary>
        public void Reset()
        {
            Code = 0;
            Data = null;
            IsConnect = true;
            Request = 0;
            Message = string.Empty;
        }
    }
}
