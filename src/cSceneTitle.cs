/*
 * Runs the title screen. Start fills the ID and version labels, starts the title music with a
 * random voice line, sends a stored memory and error report when a saved flag asks for it, and
 * fires the first TRANSITION into the scene's PlayMaker state machine. The state machine then
 * calls the public Action_ and On methods, which either move it to another state through
 * TransitionFSM or start a polling action with PlayCoroutine. Polling actions that send a request
 * do so only on their first call, guarded by m_FsmInvokeInit, then return false until Notify
 * stores a reply in m_ConnectInfo; after that they reset the mailbox and signal the next state.
 * Update asks an Android Java class once for a comeback notification and keeps the looping train
 * animation going, while other handlers run the news and help web views, account takeover by
 * password and a cache repair that deletes downloaded resources.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// m_FsmInvokeInit and m_ConnectInfo are shared by every polling action, so the state machine must
/// run those actions one after another: an action started while another has left the flag false
/// skips sending its own request.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene Title")]
//---------------------------------------------------------
// タイトル画面シーンクラス
//---------------------------------------------------------
public class cSceneTitle : cScene
{
    // API結果コード
    private const int API_USER_ERROR = 20000;// ユーザー未登録エラー
    /// <summary>
    /// Compared with the code of a user-change reply in Action_RegisstInfo; this value or
    /// API_TAKEOVER sends the state machine to SWITCH_1, and any other code sends it to SWITCH_2.
    /// </summary>
    private const int API_INPUT_ERROR = 37001;	// 引継ぎ入力エラー
    private const int API_TAKEOVER = 37002;	// 引継ぎ済みエラー

    // 通信コルーチン管理ID
    private int m_NowCoroutineId = -1;
    /// <summary>
    /// Mailbox between Notify and the polling actions: Notify writes Type, Data and IsConnect when
    /// a reply or a user-change server error arrives, and the action that accepts the reply calls
    /// Reset so the next request starts with Data null.
    /// </summary>
    private cConnectInfo m_ConnectInfo = new cConnectInfo();

    [SerializeField]
    private UnityEngine.UI.Text m_IdNomber;

    // FSM汎用パラメータ＋初期化
    private bool m_FsmInvokeInit = true;

    //プッシュ投げてなければ
    private bool m_NotificationFlag = true;

    //最初のお知らせポップアップ
    private bool m_OpenFirstNews = true;

    private float m_Alpha = 0.0f;
    private bool m_AlphaChange = false;

    //webviewObje
    private GameObject m_WavViewObj = null;
    /// <summary>
    /// Set by OnInitWebView and loaded by OnShowWebView, so they must be called in that order;
    /// otherwise the view opens whatever URL was stored last, which is null before the first
    /// OnInitWebView.
    /// </summary>
    private string m_WavViewURL = null;

    /// <summary>
    /// Selects which train object CheckTrainPos watches and TrainSet refills: false means train_b,
    /// true means train_d.
    /// </summary>
    private bool train_type = false;//falseなら左から右へ　trueなら右から左へ

    /// <summary>
    /// Holds the newest news entry's URL, or its body text when m_text_or_web is true. It stays
    /// null until SortGetDate runs on a non-empty list, and Action_GetNews uses null to decide
    /// whether to fetch.
    /// </summary>
    private string osirase_url = null;
    private string title = null;
    private string start_at = null;


    /// <summary>
    /// Copied from the newest entry in SortGetDate: a param of "1" gives true, any other value
    /// false.
    /// </summary>
    private bool m_text_or_web = false;//お知らせがtextならfalsewebならtrueで判定

    /// <summary>
    /// Copied from m_text_or_web for news in OnInitWebView and cleared for the other pages; while
    /// it is true, OnShowWebView returns at once, so text news never creates a web view.
    /// </summary>
    private bool m_webview_check = false; //お知らせを処理を使うときのみ常にfalse

    //キャッシュフォルダ名格納リスト
    private List<cServerConnectManager.cNewsSaveData> m_NewsSortList = new List<cServerConnectManager.cNewsSaveData>();
    private string m_cachePath;
    /// <summary>
    /// Records every path CacheDelete tried to remove, folders and files alike. Nothing here clears
    /// it, so a second repair in the same scene appends the same paths again, and
    /// Action_DeleteCheck checks each entry.
    /// </summary>
    private List<string> m_CachePath = new List<string>();
    [SerializeField]
    private InputField m_Code;
    [SerializeField]
    private InputField m_Pass;
    [SerializeField]
    private Text m_version;

    [SerializeField]
    // 列車オブジェクト
    private GameObject train_b;
    [SerializeField]
    private GameObject train_d;
    [SerializeField]
    private cMenuPopup m_MenuPopup;
    [SerializeField]
    private cMenuPopup m_WavViewPopup;
    /// <summary>
    /// Shows the stored takeover code or a not-registered message, as chosen by SetRegistCode.
    /// </summary>
    [SerializeField]
    private Text m_RegistCode;
    /// <summary>
    /// This field and m_PassWordReSet must both be non-empty and equal before a takeover request is
    /// sent; Connect_UserChange then receives both texts.
    /// </summary>
    [SerializeField]
    private InputField m_PassWord;
    [SerializeField]
    private InputField m_PassWordReSet;
    [SerializeField]
    private InputField m_SirialWprd;

    [SerializeField]
    private GameObject m_TitleLogoIcon;

    /// <summary>
    /// Update turns this on on any frame where the logo icon is active; nothing in this class turns
    /// it off.
    /// </summary>
    [SerializeField]
    private GameObject m_NextButton;
    [SerializeField]
    private UnityEngine.GameObject m_WebView;
    [SerializeField]
    private UnityEngine.GameObject m_TextView;
    [SerializeField]
    private UnityEngine.UI.Text m_PopText;
    /// <summary>
    /// Carries the cPaymentSwitchPopup that GetPaymentAPI fills and activates when a purchase
    /// result added currency or items.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject m_PaymentSwitchPopUp;

    protected override void Start()
    {

        base.Start();
        // The ID label is optional in the scene, so it is filled only when assigned; m_version
        // below has no such check.
        if (m_IdNomber != null)
        {
            // Login is null before any login data exists, so a fixed placeholder ID is shown
            // instead.
            if (cSystem.PrefMgr.UserData.Login != null)
            {
                m_IdNomber.text = "ID:" + cSystem.PrefMgr.UserData.Login.UserId;
            }
            else
            {
                m_IdNomber.text = "ID:5555555";
            }
        }
        m_version.text = "ver : " + cSystem.ApplicationVersion;
        // The shared BGM type keeps the title music and greeting voice from restarting when the
        // scene reloads while title music is already playing.
        if (cSystem.now_bgm_type != cSystem.eBgmType.Title)
        {
            cSystem.now_bgm_type = cSystem.eBgmType.Title;
            cSystem.AudioMgr.PlayBGM("Prefab/Audio/BGM/bgm1");
            RandomTitleCallVoice();
        }
        // Fires the state machine's first event; the states that follow call back into the public
        // methods of this class.
        TransitionFSM("TRANSITION");

        // A value of 1 under this key triggers one report of the saved peak memory and error log.
        // The key is set back to 0 and saved right away, so the same data is not reported again on
        // the next title visit.
        int isEndMainGame = PlayerPrefsWrapper.GetInt("MainGameStart", 0);

        if (isEndMainGame == 1)
        {
            float maxMemory = PlayerPrefsWrapper.GetFloat("MaxMemory", 0f);
            cSystem.SetBehaviorLog(900001, "使用メモリ=" + maxMemory, false);
            string errLog = PlayerPrefsWrapper.GetString("ErrorLog", string.Empty);
            cSystem.SetBehaviorLog(900002, errLog, true);
            PlayerPrefsWrapper.SetInt("MainGameStart", 0);
            PlayerPrefsWrapper.Save();
        }
        // Switches the shared cursor manager to single-player mode each time the title starts.
        Library.DesignPattern.cSingleton<cCursorManager>.Instance.SinglePlayerMode = true;
        // ダウンロードイベント処理の初期化
        RakutenReward.GetInstance();
    }

    private void RandomTitleCallVoice()
    {
        // Random.Range with ints excludes the upper bound, so num is 0 to 14 and always matches
        // one of the 15 cases in PlayTitleVoice.
        int num = UnityEngine.Random.Range(0, 15);
        if (num < 15)
        {
            this.PlayTitleVoice(num);
        }
    }
    private void PlayTitleVoice(int index)
    {
        // Each case appends a file suffix to this prefix; an index outside 0 to 14 leaves the bare
        // prefix, which is then passed to Play unchanged.
        string path = "Prefab/Audio/VOICE/voice_";
        switch (index)
        {
            case 0:
                path += "1485_azuma";
                break;
            case 1:
                path += "1485_barasutochan";
                break;
            case 2:
                path += "1485_haruka";
                break;
            case 3:
                path += "1485_hikari";
                break;
            case 4:
                path += "1485_inaba";
                break;
            case 5:
                path += "1485_kippukun";
                break;
            case 6:
                path += "1485_makuragikun";
                break;
            case 7:
                path += "1485_misuzu";
                break;
            case 8:
                path += "1485_mizuho_a";
                break;
            case 9:
                path += "1485_mizuho_b";
                break;
            case 10:
                path += "1485_sakura";
                break;
            case 11:
                path += "1485_usio";
                break;
            case 12:
                path += "1485_nozomi";
                break;
            case 13:
                path += "3073";
                break;
            case 14:
                path += "3074";
                break;
        }
        cSystem.AudioMgr.Play(path);
    }
    protected override void Update()
    {
        base.Update();
        // Both references are optional; the button is enabled on any frame where the logo icon is
        // active.
        if (m_TitleLogoIcon != null && m_NextButton != null && m_TitleLogoIcon.activeSelf)
        {
            m_NextButton.SetActive(true);
        }
        // The flag starts true and is cleared before the Java call, so one request is made per
        // scene instance, and a failure in the call is not retried.
        if (m_NotificationFlag)
        {
            m_NotificationFlag = false;
            AndroidJavaObject javaClass = new AndroidJavaObject("com.mineto.etbp.localNotification");
            if (javaClass != null)
            {
                int notificationId = 1;
                // 60 * 60 * 24 * 31 = 2,678,400, the number of seconds in 31 days; it is passed to
                // sendNotification together with notification ID 1.
                int delay = 60 * 60 * 24 * 31;
                javaClass.Call("sendNotification", new object[] {
                "プラトレ",
                "カムバックで豪華ボーナスがもらえるよ！",
                delay,
                notificationId
            });
            }
        }

        // Runs every frame so a train that has left the screen is respawned on the next frame.
        CheckTrainPos();

    }

    //--------------------------------------------------------------------
    // シーン遷移(メイン)
    //--------------------------------------------------------------------
    public void OnChangeScene_Main()
    {
        // Uses the same load flags as the fallback at the end of OnChangeScene_Update.
        cSystem.SceneCtrl.LoadScene("Main", true, true);
    }

    //--------------------------------------------------------------------
    // シーン遷移(アップデート)
    //--------------------------------------------------------------------
    public void OnChangeScene_Update()
    {
        //ユーザー状態が作成済みか
        if (cSystem.PrefMgr.UserData.Login.UserState != 0)
        {
            //メッセージIDが保存済みならメッセージシーンは介さない
            int message_idx = PlayerPrefsWrapper.GetInt("message_idx", 0);

            // For example, a stored message_idx of 3 with a server MessageIdx of 5 opens Message
            // first, while a stored value equal to or above the server's goes straight to Main.
            // Users with UserState 0 never see Message.
            if (message_idx < cSystem.PrefMgr.UserData.Login.MessageIdx)
            {
                cSystem.SceneCtrl.LoadLevel("Message", true);
                return;
            }
        }
        cSystem.SceneCtrl.LoadScene("Main", true, true);
    }

    //--------------------------------------------------------------------
    // シーン遷移(アップデート)
    //--------------------------------------------------------------------
    public void OnChangeScene_TitleUpdate()
    {
        // 自シーンですがロードしなおししたい
        cSystem.SceneCtrl.LoadScene("Title", true, true, true);
    }

    //--------------------------------------------------------------------
    // 内容：最初の起動チェック
    //--------------------------------------------------------------------
    private void CheckFirstStart()
    {
        // データがすでにある場合は初期化する必要はない
        if (cSystem.PrefMgr.UserData.Login != null)
        {
            // 指定されたクリアならチュートリアルフラグを折る
            if (cSystem.PrefMgr.UserData.Login.ProgressNum == 0)
            {
                // A login with ProgressNum 0 counts as a fresh start: tutorial flags and both
                // mission-end keys are cleared before going to SWITCH_1, the same state used when
                // no login exists.
                cSystem.PrefMgr.SaveData.ResetTutorialFlag();
                PlayerPrefsWrapper.SetInt("MaingameMission1End", 0);
                PlayerPrefsWrapper.SetInt("MaingameMission2End", 0);
                // 初期シーンへ
                TransitionFSM("SWITCH_1");
            }
            else
            {
                // データがある場合はチュートリアルフラグを立てて次のシーンへ
                TransitionFSM("TRANSITION");
            }

        }
        else
        {
            // データがなければ初期シーンへ
            TransitionFSM("SWITCH_1");
        }
    }

    //--------------------------------------------------------------------
    // リソース強制再ロード
    //--------------------------------------------------------------------
    public void ResourceForceRepair()
    {
        // Players at progress 0 or 1 never get a forced repair even if the server flag is set;
        // only higher progress combined with a non-zero ResourceForceRepair leads to SWITCH_1.
        if (cSystem.PrefMgr.UserData.Login.ProgressNum <= 1)
        {
            // データがある場合はチュートリアルフラグを立てて次のシーンへ
            TransitionFSM("TRANSITION");
        }
        else if (cSystem.PrefMgr.UserData.Basic.ResourceForceRepair != 0)
        {
            // リソース強制再ロード
            TransitionFSM("SWITCH_1");
        }
        else
        {
            // データがある場合はチュートリアルフラグを立てて次のシーンへ
            TransitionFSM("TRANSITION");
        }
    }

    //--------------------------------------------------------------------
    // 開始前の規約に同意しているかどうか
    //--------------------------------------------------------------------
    public void ReAgreementCheck()
    {
        // Progress 0 goes to SWITCH_9 without checking agreement. Otherwise an AgreementFlag of 0
        // leads to SWITCH_8, and any other value to SWITCH_9.
        if (cSystem.PrefMgr.UserData.Login.ProgressNum == 0)
        {
            TransitionFSM("SWITCH_9");
        }
        else if (cSystem.PrefMgr.UserData.Basic.AgreementFlag == 0)
        {
            TransitionFSM("SWITCH_8");

        }
        else
        {
            TransitionFSM("SWITCH_9");
        }
    }

    //--------------------------------------------------------------------
    // 内容：ユーザー情報設定
    //--------------------------------------------------------------------
    public void Action_ToSetUserInfo()
    {
        // Agreement is recorded locally before the coroutine starts, so Action_SetUserInfo sends 1
        // as the agreement flag in the entry request.
        cSystem.PrefMgr.UserData.Basic.AgreementFlag = 1;
        m_NowCoroutineId = PlayCoroutine(Action_SetUserInfo);
    }

    //--------------------------------------------------------------------
    // 内容：ユーザー情報更新
    //--------------------------------------------------------------------
    public void Action_ToUpdateUserInfo()
    {
        // Nothing is sent when no forced repair is pending. The flag is cleared before the save
        // request, so the saved record carries 0.
        if (cSystem.PrefMgr.UserData.Basic.ResourceForceRepair == 0)
        {
            TransitionFSM("TRANSITION");
            return;
        }

        cSystem.PrefMgr.UserData.Basic.ResourceForceRepair = 0;

        m_NowCoroutineId = PlayCoroutine(Action_UpdateUserInfo);
    }

    //--------------------------------------------------------------------
    // 内容：会員情報の更新
    //--------------------------------------------------------------------
    public bool Action_UpdateUserInfo()
    {
        // The first call after m_FsmInvokeInit is set sends the save request; later calls only
        // check the mailbox.
        if (m_FsmInvokeInit)
        {

            cSystem.ServerMgr.Connect_SaveUserInfo(this, cSystem.PrefMgr.UserData.Basic);

            m_FsmInvokeInit = false;
        }

        // Only a save-user-info reply ends the wait; a reply of another type stays in
        // m_ConnectInfo and false is returned.
        if (m_ConnectInfo.Data as cServerConnectManager.cReceiveSaveUserInfo != null)
        {
            var Data = m_ConnectInfo.Data as cServerConnectManager.cReceiveSaveUserInfo;
            m_ConnectInfo.Reset();

            // When IsFirstActionCoroutine is false for the stored ID, the ID and init flag are
            // cleared for the next action and TRANSITION fires; true is returned either way once
            // the reply is taken.
            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                TransitionFSM("TRANSITION");
            }

            return true;
        }

        return false;
    }

    //--------------------------------------------------------------------
    // 内容：会員情報の作成
    //--------------------------------------------------------------------
    public bool Action_SetUserInfo()
    {
        if (m_FsmInvokeInit)
        {
            int platform = 0;
            // Platform code sent with the entry: 2 when APPLICATION.platform is "iOS", 1 for any
            // other value.
            if (APPLICATION.platform == "iOS")
            {
                platform = 2;
            }
            else
            {
                platform = 1;
            }

            cSystem.ServerMgr.Connect_UserEntry(this,
                cSystem.PrefMgr.UserData.Basic.UserId,
                cSystem.PrefMgr.UserData.Basic.Name,
                cSystem.PrefMgr.UserData.Basic.AvatarFace,
                cSystem.PrefMgr.UserData.Basic.AvatarHead,
                platform,
                cSystem.PrefMgr.UserData.Basic.AgreementFlag,
                cSystem.PrefMgr.UserData.Basic.AreaType);

            m_FsmInvokeInit = false;
        }

        if (m_ConnectInfo.Data as cServerConnectManager.cReceiveUserEntry != null)
        {
            var Data = m_ConnectInfo.Data as cServerConnectManager.cReceiveUserEntry;
            m_ConnectInfo.Reset();

            // The registered name and avatar face are logged only after an entry reply has been
            // taken from the mailbox.
            cSystem.SetBehaviorLog(100001, "ユーザー登録_name[" + cSystem.PrefMgr.UserData.Basic.Name + "]avatar[" + cSystem.PrefMgr.UserData.Basic.AvatarFace + "]", false);

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                TransitionFSM("TRANSITION");
            }

            return true;
        }

        return false;
    }

    //--------------------------------------------------------------------
    // 内容：各ポップアップのテキスト表記部分
    //--------------------------------------------------------------------
    private void OnInitializePopup(int type)
    {

        var ImageAtlasPath = "Texture/UI/atlas/MenuAtlas";
        var Title = string.Empty;
        var Message = string.Empty;
        // Casting the int to ePOPUP_TYPE makes the enum's declaration order the contract, from 0
        // for NOTIFICATION to 9 for REAGREEMENT. DELETE, APPEND and unknown values fall through
        // with an empty title and message.
        switch ((ePOPUP_TYPE)type)
        {
            case ePOPUP_TYPE.NOTIFICATION:
                Title = "パスワード";
                Message = "プッシュ通知を\n";
                Message += "受け取る？";
                break;
            case ePOPUP_TYPE.REGISTINPUTERROR:
                Title = "パスワード";
                Message = "確認のパスワードと\n";
                Message += "一致しないよ!\n";
                Message += "\n";
                Message += "入力ミスがないか\n";
                Message += "確認しよう!";
                break;
            case ePOPUP_TYPE.REGIST:
                Title = "設定完了";
                Message = "引継ぎが完了したよ!\n";
                Message += "\n";
                Message += "アプリを再起動しよう！\n";
                break;
            case ePOPUP_TYPE.REGISTAPIERROR:
                Title = "パスワード";
                Message = "パスワードの設置失敗しました!\n";
                Message += "\n";
                Message += "通信環境が不安定なら\n";
                Message += "電波が良好な状態で\n";
                Message += "もう一度やりなおそう!";
                break;
            case ePOPUP_TYPE.SERIALINPUTERROR:
                Title = "シリアルコード";
                Message = "このシリアルコードは\n";
                Message += "無効だよ!\n";
                Message += "\n";
                Message += "入力にミスがないか\n";
                Message += "確認してね!";
                break;
            case ePOPUP_TYPE.SERIAL:
                Title = "シリアルコード";
                Message = "シリアルコードが\n";
                Message += "正しく認識されたよ!\n";
                Message += "\n";
                Message += "特典をプレゼントボックスに\n";
                Message += "贈るね!";
                break;
            case ePOPUP_TYPE.SERIALAPIERROR:
                Title = "シリアルコード";
                Message = "このシリアルコードは\n";
                Message += "すでに使用済みだよ!";
                break;
            case ePOPUP_TYPE.REAGREEMENT:
                Title = "利用規約";
                Message = "プラチナ･トレインの\n";
                Message += "利用規約が更新されました。\n\n";
                Message += "ゲームを続けるには新しい\n";
                Message += "利用規約に同意頂く必要があります。\n\n";
                Message += "必ず利用規約をご確認の上\n";
                Message += "同意頂ける場合は「同意する」\n";
                Message += "ボタンを押してください。";
                break;
            default:

                break;
        }

        // The title is written straight into the child at Title/TitleText, while the message goes
        // through SetPopupData with two empty leading arguments.
        m_MenuPopup.transform.GetComponentInChild<Text>("Title/TitleText").text = Title;

        m_MenuPopup.SetPopupData(string.Empty, string.Empty, Message);
    }

    //--------------------------------------------------------------------
    //ポップアップのテキスト変更
    //--------------------------------------------------------------------
    public void ChangePopTex(int type)
    {
        // Only 0 and 1 change the label; any other value keeps the text it already had.
        switch (type)
        {
            case 0:
                m_PopText.text = "リソースデータの削除と再取得を行います。\n※通信環境の良いところで接続してください。\n※セーブデータは削除されません。";
                break;
            case 1:
                m_PopText.text = "アプリを終了しますか?";
                break;
            default:
                break;
        }
    }

    //--------------------------------------------------------------------
    //登録コードのテキスト変更
    //--------------------------------------------------------------------
    private void SetRegistCode()
    {
        //コード情報なし
        if (string.IsNullOrEmpty(cSystem.PrefMgr.UserData.Basic.TakeoverCode))
        {
            // A null or empty takeover code shows a not-registered message instead of a blank
            // label.
            m_RegistCode.text = "パスワードが未登録です";
        }
        else
        {
            m_RegistCode.text = cSystem.PrefMgr.UserData.Basic.TakeoverCode;
        }

    }

    //--------------------------------------------------------------------
    //登録ボタンの押下
    //--------------------------------------------------------------------
    public void OnClickRegistSendButton()
    {
        // Empty fields and mismatched fields both go to SWITCH_1 without contacting the server;
        // only an exact, case-sensitive match from String.Equals starts the request.
        if (string.IsNullOrEmpty(m_PassWord.text) || string.IsNullOrEmpty(m_PassWordReSet.text))
        {
            TransitionFSM("SWITCH_1");
        }
        else
        {
            if (m_PassWord.text.Equals(m_PassWordReSet.text))
            {
                Action_ToSetRegistInfo();
            }
            else
            {
                TransitionFSM("SWITCH_1");
            }
        }
    }

    //--------------------------------------------------------------------
    //ポップアップでお知らせを選択したときの処理
    //--------------------------------------------------------------------
    public void OnInitWebView(int type)
    {
        var ImageAtlasPath = "Texture/UI/atlas/MenuAtlas";
        var Title1 = string.Empty;
        var Title2 = string.Empty;
        var url = string.Empty;

        // Type 0 shows the newest news, 1 the contact form and 2 the terms. Any other value leaves
        // the URL empty but still stores it and clears the popup title.
        switch (type)
        {
            //お知らせ
            case 0:
                Title1 = "pop_text_menu_12";
                Title2 = "ヘルプ";
                m_webview_check = m_text_or_web;

                // Web news builds its URL from the domain, the web view root and the news path,
                // with the literal token 'userid' replaced by the player's ID; a null news path
                // becomes an empty string.
                if (!m_webview_check)
                {
                    url = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
                    url += CVal.WEBVIEW_ROOT + (osirase_url ?? string.Empty).Replace("'userid'", cSystem.PrefMgr.UserData.Basic.UserId.ToString());
                    // Adds titlepage=1 with ? when the URL has no query yet and with & otherwise,
                    // so ".../a" becomes ".../a?titlepage=1" and ".../a?b=2" becomes
                    // ".../a?b=2&titlepage=1".
                    int indexof = url.IndexOf("?");
                    if (indexof == -1)
                    {
                        url += "?titlepage=1";
                    }
                    else
                    {
                        url += "&titlepage=1";
                    }
                }
                else
                {
                    // Text news shows the text panel and fills only the children that exist, then
                    // jumps to SWITCH_1 and returns, so m_WavViewURL and the popup title keep
                    // their previous values.
                    m_WebView.SetActive(false);
                    m_TextView.SetActive(true);

                    if (m_TextView.transform.Find("Text/Main") != null)
                    {
                        m_TextView.transform.Find("Text/Main").GetComponent<Text>().text = "\n" + osirase_url;
                    }
                    if (m_TextView.transform.Find("Text/start_at") != null)
                    {
                        // Keeps the date part of start_at: dashes become slashes and everything
                        // after the first space is dropped, so "1-2-3 4:5" becomes "1/2/3".
                        string start_date = start_at.Replace("-", "/").Split(' ')[0];
                        m_TextView.transform.Find("Text/start_at").GetComponent<Text>().text = start_date;
                    }
                    if (m_TextView.transform.Find("Text/Title") != null)
                    {
                        m_TextView.transform.Find("Text/Title").GetComponent<Text>().text = title;
                    }

                    TransitionFSM("SWITCH_1");
                    return;
                }
                break;
            //お問い合わせ
            case 1:
                m_WebView.SetActive(true);
                m_TextView.SetActive(false);
                m_webview_check = false;
                Title1 = "pop_text_menu_13";
                Title2 = "お問い合わせ";
                url = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
                url += CVal.WV_FORM_URL;

                var body = "ユーザーID:" + cSystem.PrefMgr.UserData.Basic.UserId
                    + "\nニックネーム：" + cSystem.PrefMgr.UserData.Basic.Name
                    + "\nバージョン:" + cSystem.ApplicationVersion
                    + "\nOS:" + SystemInfo.operatingSystem
                    + "\n機種名:" + SystemInfo.deviceModel;
                url = url + "&body=" + WWW.EscapeURL(body);


                break;
            //利用規約
            case 2:
                m_WebView.SetActive(true);
                m_TextView.SetActive(false);
                m_webview_check = false;
                // The terms page uses a taller frame and lifts the web view's bottom edge to 112
                // inside the mask; the other cases do not undo these layout changes.
                m_WavViewPopup.SetFrameH(760);

                var WebViewPos = m_WavViewPopup.transform.Child("Mask/WabView");
                var WebViewRect = WebViewPos.GetComponent<RectTransform>();
                WebViewRect.offsetMin = new Vector2(WebViewRect.offsetMin.x, 112);

                Title1 = "pop_text_menu_07";
                Title2 = string.Empty;
                url = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
                url += CVal.WV_RULE_TITLE_URL;
                break;
            default:

                break;
        }
        m_WavViewURL = url;
        m_WavViewPopup.transform.GetComponentInChild<Text>("Title/TitleText").text = Title2;
    }

    //--------------------------------------------------------------------
    //WebView表示処理
    //--------------------------------------------------------------------
    public void OnShowWebView(UnityEngine.GameObject obj)
    {
        // Text news sets this check, so no web view is created for it.
        if (m_webview_check == true)
        {
            return;
        }
        // At most one web view object exists at a time: an old one is destroyed before a new child
        // is created under obj.
        if (m_WavViewObj != null)
        {
            Destroy(m_WavViewObj);
        }
        m_WavViewObj = new GameObject(WABVIEW_POPUP_OBJECT_NAME);
        m_WavViewObj.transform.SetParent(obj.transform, false);

        var viewPosition = obj.GetComponent<RectTransform>();

        var webViewer = m_WavViewObj.AddComponent<cWebViewController2>();
        // Margins are pixel distances from the left, top, right and bottom screen edges. They come
        // from the object's world position plus its rect extents scaled by lossyScale, with the
        // position read as screen pixels counted from the bottom. For example, a 1080x1920 screen,
        // position (540, 960), rect -400..400 by -600..600 and scale 1 give margins 140, 360, 140,
        // 360.
        var margins = new Rect(
            (obj.transform.position.x + viewPosition.rect.xMin * obj.transform.lossyScale.x),
            (Screen.height - (obj.transform.position.y + viewPosition.rect.yMax * obj.transform.lossyScale.y)),
            Screen.width - (obj.transform.position.x + viewPosition.rect.xMax * obj.transform.lossyScale.x),
            (obj.transform.position.y + viewPosition.rect.yMin * obj.transform.lossyScale.y));

        webViewer.Margins = margins;
        webViewer.Show(m_WavViewURL);
    }

    //--------------------------------------------------------------------
    //WebView非表示処理
    //--------------------------------------------------------------------
    public void OnHideWabViewPopUp(UnityEngine.GameObject obj)
    {
        // Does nothing when no web view is open. Otherwise the viewer is closed before its object
        // is destroyed, and the field is cleared so OnShowWebView starts fresh.
        if (null == m_WavViewObj)
        {
            return;
        }

        cWebViewController2 webViewer = m_WavViewObj.GetComponent<cWebViewController2>();
        webViewer.Close();

        Destroy(m_WavViewObj);
        m_WavViewObj = null;
    }

    //--------------------------------------------------------------------
    //修復ポップアップで修復選択したときの処理
    //--------------------------------------------------------------------
    public void OnCacheDelete()
    {
        cSystem.SetBehaviorLog(240001, "データ修復", true);
        // Cahceフォルダ内にあるリソースデータを全削除する
        m_cachePath = cIOManager.GetCacheDirectory();
        // フォルダのみ取得
        string[] directorys = System.IO.Directory.GetDirectories(m_cachePath);
        // Known resource folders and files under the cache root are removed synchronously here;
        // Action_DeleteCheck then checks them and resets initialisation.
        CacheDelete(m_cachePath);


        m_NowCoroutineId = PlayCoroutine(Action_DeleteCheck);
    }

    //--------------------------------------------------------------------
    //キャッシュ削除（指定フォルダ）
    //--------------------------------------------------------------------
    public void CacheDelete(string path)
    {
        string cachePath = path;

        // A missing cache directory returns before anything is added to m_CachePath, so
        // Action_DeleteCheck has nothing to check.
        if (!System.IO.Directory.Exists(cachePath))
        {
            return;
        }


        // 中身を全部削除
        string[] checkPath = { "/avatar", "/maingame", "/scene", "/story", "/train", "/traincard", "/event", "/home", "/voice", "/combinemap" };

        // Each folder path is recorded and then removed recursively; CacheDirectoryDelete skips a
        // folder that does not exist.
        for (int i = 0; i < checkPath.Length; i++)
        {
            string deletePath = cachePath + checkPath[i];
            m_CachePath.Add(deletePath);

            CacheDirectoryDelete(deletePath);
        }

        // Master data file names come from the MasterFileName asset under Resources. Each one is
        // deleted as its name plus ".bytes" in the cache root.
        cExcelData_MasterFileName param = Resources.Load<cExcelData_MasterFileName>("Settings/MasterFileName");

        foreach (var Param in param.param)
        {
            m_CachePath.Add(cachePath + "/" + Param.file_name + ".bytes");
            CacheFileDelete(cachePath + "/" + Param.file_name + ".bytes");
        }

        // Both names are passed to CacheFileDelete, which deletes only when File.Exists is true
        // for the path.
        string[] androidFileCheck = { "/Android", "/manifest.bytes" };

        for (int i = 0; i < androidFileCheck.Length; i++)
        {
            string deletePath = cachePath + androidFileCheck[i];
            m_CachePath.Add(deletePath);
            CacheFileDelete(deletePath);
        }
    }

    //--------------------------------------------------------------------
    //キャッシュディレクトリ削除
    //--------------------------------------------------------------------
    public void CacheDirectoryDelete(string path)
    {
        string deletePath = path;

        // Works depth-first: files are deleted first, subfolders are emptied and removed by
        // recursion, and only then is this folder removed.
        if (!System.IO.Directory.Exists(deletePath))
        {
            return;
        }
        // ファイル取得
        string[] files = System.IO.Directory.GetFiles(deletePath);
        // フォルダのみ取得
        string[] directorys = System.IO.Directory.GetDirectories(deletePath);

        // ファイルを削除
        foreach (string filePath in files)
        {
            // 読み取り属性を無効にしてから削除する
            System.IO.File.SetAttributes(filePath, System.IO.FileAttributes.Normal);
            // Attributes are reset to Normal first, so read-only files can be deleted as well.
            System.IO.File.Delete(filePath);
        }

        // フォルダを削除
        foreach (string directoryPath in directorys)
        {
            CacheDirectoryDelete(directoryPath);
        }

        // Non-recursive Directory.Delete throws if anything is left, which is why files and
        // subfolders are removed first.
        System.IO.Directory.Delete(deletePath, false);
    }

    //--------------------------------------------------------------------
    //キャッシュファイル削除
    //--------------------------------------------------------------------
    public void CacheFileDelete(string path)
    {

        // A missing file is skipped without error, so master files that were never downloaded
        // cause no failure.
        if (!System.IO.File.Exists(path))
        {
            return;
        }

        System.IO.File.SetAttributes(path, System.IO.FileAttributes.Normal);
        System.IO.File.Delete(path);
    }

    //--------------------------------------------------------------------
    //削除フォルダの存在チェック
    //--------------------------------------------------------------------
    public bool Action_DeleteCheck()
    {

        // Checks each recorded path in turn and stays in the inner loop while File.Exists is true
        // for it; folder paths make File.Exists return false, so they pass at once.
        for (int i = 0; i < m_CachePath.Count; i++)
        {
            // 削除が終わるまで待つ
            while (System.IO.File.Exists(m_CachePath[i]))
            {
            }
        }

        // キャッシュを全部クリア
        Caching.CleanCache();

        // After Unity's asset bundle cache is cleared, fires TRANSITION and clears IsFinishedInit.
        // It returns true on its first call, so it never polls.
        TransitionFSM("TRANSITION");
        m_NowCoroutineId = -1;
        cSystem.PrefMgr.SaveData.IsFinishedInit = false;

        return true;
    }

    //--------------------------------------------------------------------
    //開始エリア選択時の処理
    //--------------------------------------------------------------------
    public void OnClickStartType(int index)
    {
        // Index 0 selects area 0 with SWITCH_1; every other index, not only 1, selects area 1 with
        // SWITCH_2. Both the shared system value and the user data get the area.
        if (index == 0)
        {
            TransitionFSM("SWITCH_1");
            cSystem.m_AreaType = 0;
            cSystem.PrefMgr.UserData.Basic.AreaType = 0;
        }
        else
        {
            TransitionFSM("SWITCH_2");
            cSystem.m_AreaType = 1;
            cSystem.PrefMgr.UserData.Basic.AreaType = 1;
        }
    }

    //--------------------------------------------------------------------
    // 内容：ゲーム初期化アプリ終了
    //--------------------------------------------------------------------
    public void OnAppEnd()
    {
        // Application.Quit ends the player on device builds and is ignored in the editor.
        Application.Quit();
    }

    //--------------------------------------------------------------------
    // 内容：通知受け取り
    //--------------------------------------------------------------------
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // サブジェクトの存在確認
        if (subject && subject.SubjectData != null)
        {
            // サブジェクトごとの切り替え
            if (subject as cServerConnectManager)
            {
                // Messages from the server manager are handled in order. Argument[0] holds the
                // connection type, and a ConnectFinished message adds the reply object at 1 and a
                // connected flag at 2.
                for (var i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case Library.Common.cnxDefine.eSendType.ConnectFinished:
                            // Every finished reply is stored in the mailbox whatever its type,
                            // which is how the polling actions get theirs; login and user-info
                            // replies are also handled here directly.
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

                            switch (m_ConnectInfo.Type)
                            {
                                case cServerConnectManager.eConnectType.UserLogin:
                                case cServerConnectManager.eConnectType.UserSwitchLogin:
                                    // A normal or switch login reply refreshes the stored login
                                    // data and at once asks for user info, so the scene moves on
                                    // only after the GetUserInfo reply below.
                                    var logindata = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveUserLogin;
                                    // 最近会員情報も取得しておく
                                    cSystem.PrefMgr.UserData.InitLoginData(logindata);

                                    //ユーザー情報を再取得
                                    cSystem.ServerMgr.Connect_GetUserInfo(this, "10");
                                    break;
                                case cServerConnectManager.eConnectType.GetUserInfo:
                                    // The user-info reply updates the stored user data, requests
                                    // the green window info and fires TRANSITION without waiting
                                    // for that second reply.
                                    var Data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetUserInfo;
                                    //ユーザー情報更新
                                    cSystem.PrefMgr.UserData.InitUserData(Data.user_data);

                                    cSystem.ServerMgr.Connect_GetGreenWindowInfo(this, 10);

                                    //ユーザー情報更新されたので遷移する
                                    TransitionFSM("TRANSITION");
                                    break;
                            }
                            break;
                        // 接続に失敗した
                        case Library.Common.cnxDefine.eSendType.ConnectError:

                            // A failed user-change request goes to SWITCH_3, and failed news and
                            // payment requests go to ERROR; other types are ignored. The
                            // _PlayMakerFSM checks keep these events from firing when the scene
                            // has no state machine.
                            switch ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0])
                            {
                                case cServerConnectManager.eConnectType.UserChange:
                                    if (_PlayMakerFSM != null)
                                    {
                                        TransitionFSM("SWITCH_3");
                                    }
                                    break;
                                case cServerConnectManager.eConnectType.GetNewsInfo:
                                    if (_PlayMakerFSM != null)
                                    {
                                        TransitionFSM("ERROR");
                                    }
                                    break;
                                case cServerConnectManager.eConnectType.PaymentProcessSwitch:
                                    if (_PlayMakerFSM != null)
                                    {
                                        TransitionFSM("ERROR");
                                    }
                                    break;
                            }
                            break;
                        // 接続タイムアウト
                        case Library.Common.cnxDefine.eSendType.ConnectTimeOut:
                            break;
                        // サーバーエラー
                        case Library.Common.cnxDefine.eSendType.ServerError:
                            // A server error on the user-change request becomes a
                            // cReceiveUserChange reply carrying the server's code, result and
                            // message. Action_RegisstInfo then compares that code with
                            // API_INPUT_ERROR and API_TAKEOVER as it would for a normal reply, and
                            // the network pause is lifted.
                            if ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.UserChange)
                            {
                                m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                                m_ConnectInfo.Data = new cServerConnectManager.cReceiveUserChange()
                                {
                                    code = (int)subject.SubjectData[i].Argument[3],
                                    result = (int)subject.SubjectData[i].Argument[2],
                                    message = (string)subject.SubjectData[i].Argument[1],
                                };
                                m_ConnectInfo.IsConnect = true;

                                cSystem.ConnectMgr.PauseNetwork = false;

                                // If IsFirstActionCoroutine is false, the coroutine ID is dropped
                                // here and SWITCH_1 fires directly. Returning true skips
                                // base.Notify and any later messages in this batch.
                                if (!IsFirstActionCoroutine(m_NowCoroutineId))
                                {
                                    m_NowCoroutineId = -1;
                                    TransitionFSM("SWITCH_1");
                                }
                                return true;
                            }
                            // A news error fires ERROR and goes on to the next message, while a
                            // payment error fires ERROR and returns at once, skipping base.Notify.
                            // Any other server error falls through to TRANSITION.
                            if ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.GetNewsInfo)
                            {
                                // FSMで回避
                                TransitionFSM("ERROR");
                                break;
                            }
                            if ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.PaymentProcessSwitch)
                            {
                                // FSMで回避
                                TransitionFSM("ERROR");
                                return true;
                            }

                            TransitionFSM("TRANSITION");

                            break;
                        // マスター更新情報
                        case Library.Common.cnxDefine.eSendType.MasterUpdate:
                            break;
                    }
                }
            }
            else if (subject as cAssetBundleManager)
            {
                for (var i = 0; i < subject.SubjectData.Count(); i++)
                {
                    var Object = subject.SubjectData[i].Argument[0] as GameObject;
                    if (Object != null)
                    {
                    }
                }
            }
        }

        // Every path that does not return early also passes the subject to the base class.
        return base.Notify(subject);
    }


    //--------------------------------------------------------------------
    // 内容：シリアルコードウィンドウを開かないように
    //--------------------------------------------------------------------
    private void OnTouchStart()
    {
        // Clears m_OpenFirstNews once the tutorial is finished or ProgressNum is 99 or more;
        // nothing in this class sets it back to true.
        if (m_OpenFirstNews)
        {
            if (cSystem.PrefMgr.SaveData.IsTutorialFinished(Library.Common.cnxDefine.eTutorialType.TutorialFinish) ||
                cSystem.PrefMgr.UserData.Login.ProgressNum >= 99)
            {
                m_OpenFirstNews = false;
            }
        }
    }

    //--------------------------------------------------------------------
    // 内容：登録情報送信
    //--------------------------------------------------------------------
    public void Action_ToSetRegistInfo()
    {
        // Repeats the empty check so a direct call also refuses blank fields. m_FsmInvokeInit is
        // forced true so the request goes out even if an earlier action left the flag false.
        if (string.IsNullOrEmpty(m_PassWord.text) || string.IsNullOrEmpty(m_PassWordReSet.text))
        {
            TransitionFSM("SWITCH_1");
            return;
        }
        cSystem.SetBehaviorLog(110001, "引継ぎ：遷移", false);
        m_FsmInvokeInit = true;
        m_NowCoroutineId = PlayCoroutine(Action_RegisstInfo);
    }

    //--------------------------------------------------------------------
    //登録情報送信アクション
    //--------------------------------------------------------------------
    public bool Action_RegisstInfo()
    {
        if (m_FsmInvokeInit)
        {
            // Without basic user data, no request is sent and TRANSITION fires, but the flag is
            // still cleared, so later polls only check the mailbox.
            if (cSystem.PrefMgr.UserData.Basic != null)
            {
                // Sends the user ID as a string together with the password and its confirmation.
                cSystem.ServerMgr.Connect_UserChange(this, "" + cSystem.PrefMgr.UserData.Basic.UserId, m_PassWord.text, m_PassWordReSet.text);
                cSystem.SetBehaviorLog(110002, "引継ぎ：コード入力", false);
            }
            else
            {
                TransitionFSM("TRANSITION");
            }
            m_FsmInvokeInit = false;
        }
        // The reply arrives either as finished data or as the reply Notify builds from a server
        // error. Codes 37001 and 37002 lead to SWITCH_1; any other code, such as 0, logs the data
        // move and leads to SWITCH_2.
        if (m_ConnectInfo.Data as cServerConnectManager.cReceiveUserChange != null)
        {
            var Data = m_ConnectInfo.Data as cServerConnectManager.cReceiveUserChange;
            // 返却値エラーだったら
            if (Data.code == API_INPUT_ERROR ||
                Data.code == API_TAKEOVER)
            {
                m_ConnectInfo.Reset();

                if (!IsFirstActionCoroutine(m_NowCoroutineId))
                {
                    m_NowCoroutineId = -1;
                    m_FsmInvokeInit = true;
                    TransitionFSM("SWITCH_1");
                }
            }
            else
            {
                m_ConnectInfo.Reset();

                if (!IsFirstActionCoroutine(m_NowCoroutineId))
                {
                    m_NowCoroutineId = -1;
                    m_FsmInvokeInit = true;
                    cSystem.SetBehaviorLog(110003, "データ移行", false);
                    TransitionFSM("SWITCH_2");
                }
            }

            return true;
        }

        return false;
    }

    //--------------------------------------------------------------------
    // ニュース取得
    //--------------------------------------------------------------------
    public void Action_GetNews()
    {
        // News is fetched only while osirase_url is null. If a fetch returns no entries it stays
        // null, and the next call fetches again.
        if (osirase_url == null)
        {
            m_NowCoroutineId = PlayCoroutine(GetNewsAPI);
        }
        else
        {
            TransitionFSM("TRANSITION");
        }
    }

    //--------------------------------------------------------------------
    //ニュース取得アクション
    //--------------------------------------------------------------------
    public bool GetNewsAPI()
    {
        if (m_FsmInvokeInit)
        {
            if (cSystem.PrefMgr.UserData.Basic != null)
            {
                // Without basic user data, no request goes out, and the action waits until another
                // reply lands in the mailbox.
                cSystem.ServerMgr.Connect_GetNewsInfo(this, cSystem.PrefMgr.UserData.Basic.UserId, 0);
            }

            m_FsmInvokeInit = false;
        }



        // Any reply ends the wait, not only a news reply: a reply of another type is dropped by
        // Reset, and the action still moves to TRANSITION.
        if (m_ConnectInfo.Data != null)
        {

            var Data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetNewsInfo;

            if (Data != null)
            {
                // Copies news_num entries from news_data; for example, news_num 3 adds indices 0
                // to 2, and SortGetDate then picks the newest. A count of 0 leaves the list and
                // the news fields unchanged.
                if (Data.news_num > 0)
                {
                    for (int i = 0; i < Data.news_num; i++)
                    {
                        m_NewsSortList.Add(Data.news_data[i]);
                    }

                    SortGetDate();
                }

            }
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                TransitionFSM("TRANSITION");

            }

            return true;


        }

        return false;
    }


    //--------------------------------------------------------------------
    // 情報取得
    //--------------------------------------------------------------------
    public void Action_GetPayment()
    {
        // Starts waiting for a payment-switch reply; this method sends no request, so the reply
        // has to reach m_ConnectInfo through Notify.
        m_NowCoroutineId = PlayCoroutine(GetPaymentAPI);
    }

    //--------------------------------------------------------------------
    // 情報取得
    //--------------------------------------------------------------------
    public bool GetPaymentAPI()
    {
        Debug.Log("[GetPaymentAPI] m_FsmInvokeInit: " + m_FsmInvokeInit);

        // While the mailbox holds nothing, or a reply of another type, the mailbox is left as is
        // and false is returned.
        if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceivePaymentProcessSwitch)
        {

            var info = m_ConnectInfo.Data as cServerConnectManager.cReceivePaymentProcessSwitch;
            bool isShowPopup = false;

            if (info != null)
            {
                // Only result 1 changes anything. For 0, 2, 3 and any other value isShowPopup
                // stays false, which leads to ERROR below.
                switch (info.result)
                {
                    case 0:
                        Debug.Log("[Info] 最終購入失敗 (And/iOS)");
                        break;

                    case 1:
                        Debug.Log("[Info] 最終購入成功 (And/iOS)");

                        // Server balances replace the local ones. The top UI is then refreshed
                        // through the UpdownUI object, found under either its plain name or its
                        // "(Clone)" name.
                        cSystem.PrefMgr.UserData.Basic.Icoca = info.point;
                        cSystem.PrefMgr.UserData.Basic.Coin = info.coin;
                        cSystem.PrefMgr.UserData.Basic.PaymentIcoca = info.icoca;
                        cSystem.PrefMgr.UserData.Basic.FreeIcoca = info.free_icoca;

                        GameObject UpdownUI = GameObject.Find("UpdownUI");
                        if (UpdownUI == null) UpdownUI = GameObject.Find("UpdownUI(Clone)");

                        if (UpdownUI != null)
                        {
                            Transform UpdownUITrans = UpdownUI.transform.Find("UpdownUI");
                            if (UpdownUITrans != null)
                            {
                                cUISetting UpdownSetting = UpdownUITrans.GetComponent<cUISetting>();
                                UpdownSetting.SetTopUI();
                            }
                        }

                        cPaymentSwitchPopup paymentSwitchPopup = m_PaymentSwitchPopUp.GetComponent<cPaymentSwitchPopup>();

                        List<int> itemId = new List<int>();
                        List<int> itemType = new List<int>();
                        List<int> itemNum = new List<int>();
                        List<string> itemName = new List<string>();
                        List<int> addItemNum = new List<int>();

                        // Builds parallel arrays, one slot per item_data entry; the added amount
                        // comes from the add_item_data entry with the same item_id, or 0. For
                        // example, item IDs 5 and 7 with add_item_data holding ID 7 with amount 2
                        // give addItemNum 0 and 2.
                        for (int i = 0; i < info.item_data.Length; i++)
                        {
                            itemId.Add(info.item_data[i].item_id);
                            itemType.Add(info.item_data[i].item_type);
                            itemNum.Add(info.item_data[i].item_num);
                            itemName.Add(info.item_data[i].item_name);

                            int idx = System.Array.FindIndex(info.add_item_data, cur => cur.item_id == info.item_data[i].item_id);
                            if (idx >= 0)
                            {
                                addItemNum.Add(info.add_item_data[idx].item_num);
                            }
                            else addItemNum.Add(0);

                        }

                        // The popup opens when any currency was added or any added item count is
                        // above zero. Its second value is add_icoca plus add_free_icoca, so 100
                        // and 50 are shown as 150.
                        if (info.add_icoca > 0 || info.add_free_icoca > 0 || info.add_coin > 0)
                        {
                            isShowPopup = true;
                        }

                        for (int i = 0; i < info.add_item_data.Length; ++i)
                        {
                            if (0 < info.add_item_data[i].item_num)
                            {
                                isShowPopup = true;
                                break;
                            }
                        }

                        if (isShowPopup == true)
                        {

                            paymentSwitchPopup.SetPopupText(
                                info.point,
                                (info.add_icoca + info.add_free_icoca),
                                info.coin,
                                info.add_coin,
                                itemId.ToArray(),
                                itemType.ToArray(),
                                itemNum.ToArray(),
                                itemName.ToArray(),
                                addItemNum.ToArray()
                                );

                            m_PaymentSwitchPopUp.SafeSetActivate(true);
                        }

                        break;
                    case 2:
                        break;

                    case 3:
                        break;

                }
            }

            // シーン遷移（処理を待たずに遷移）
            if (isShowPopup == true)
            {
                // The scene moves on without waiting for the popup to close: TRANSITION when it
                // was shown, ERROR otherwise.
                TransitionFSM("TRANSITION");
            }
            else
            {
                TransitionFSM("ERROR");
            }
            // ループを止める
            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;
            }

            // Reset runs after the transition and flag handling, so the mailbox is empty for the
            // next action.
            m_ConnectInfo.Reset();
            return true;

        }

        return false;
    }

    //--------------------------------------------------------------------
    //日付ごとにリストを並び替えて押下したボタンの日付を取得
    //--------------------------------------------------------------------
    private void SortGetDate()
    {
        // Sorts by news_start_date as strings and then reverses, so index 0 holds the greatest
        // string; for start dates in one zero-padded, year-first format that is the latest entry.
        // Entries from earlier fetches stay in the list and take part in the sort.
        m_NewsSortList.Sort(
            (mca1, mca2) => {
                return string.Compare(mca1.news_start_date, mca2.news_start_date);
            }
        );

        // 降順に変更
        m_NewsSortList.Reverse();

        osirase_url = m_NewsSortList[0].news_url;
        title = m_NewsSortList[0].news_text;
        start_at = m_NewsSortList[0].news_start_date;

        // A param of "1" marks text news: osirase_url then holds text for the text panel rather
        // than a path.
        if (m_NewsSortList[0].param == "1")
        {
            m_text_or_web = true;
        }
        else
        {
            m_text_or_web = false;
        }
    }


    //--------------------------------------------------------------------
    // 列車アニメーション用のポジション監視
    //--------------------------------------------------------------------
    private void CheckTrainPos()
    {
        // With train_type false only train_b is watched, and it is recycled once its local x drops
        // below -510; with true only train_d is watched, recycled above 650. After the train is
        // hidden, Random.Range(0, 2) picks 0 or 1 for the next direction, and TrainSet shows a
        // fresh train.
        if (train_type == false)
        {
            // 画像の左端の座標にて
            if (train_b.transform.localPosition.x < -510f)
            {
                train_b.SetActive(false);

                //再スポーンシフト
                int dir = 0;
                dir = UnityEngine.Random.Range(0, 2);

                if (dir == 0)
                {
                    train_type = false;
                }
                else
                {
                    train_type = true;
                }
                TrainSet();
            }
        }
        else
        {
            //画像の右端の座標にて
            if (train_d.transform.localPosition.x > 650f)
            {
                train_d.SetActive(false);

                //再スポーンシフト
                int dir = 0;
                dir = UnityEngine.Random.Range(0, 2);

                if (dir == 0)
                {
                    train_type = false;
                }
                else
                {
                    train_type = true;
                }
                TrainSet();
            }
        }

    }

    //--------------------------------------------------------------------
    // 列車アニメーション用の列車再配置
    //--------------------------------------------------------------------
    private void TrainSet()
    {

        if (train_type == false)
        {
            // Hides every child named train_01 to train_09 (i + 1 runs from 1 to 9), so only the
            // newly picked car is visible.
            for (int i = 0; i < 9; i++)
            {
                Transform trans = train_b.transform.Find("train_0" + (i + 1));
                if (trans != null)
                {
                    trans.SafeSetActivate(false);
                }
            }

            // 再描画指定
            int rand = 0;
            // Random.Range with ints excludes 9, so rand is 1 to 8 and names one of train_01 to
            // train_08.
            rand = UnityEngine.Random.Range(1, 9);
            Transform trans2 = train_b.transform.Find("train_0" + rand);
            if (trans2 != null)
            {
                trans2.SafeSetActivate(true);
            }

            // The parent is reactivated last; its position is not reset here.
            train_b.SetActive(true);
        }
        else
        {
            for (int i = 0; i < 9; i++)
            {
                Transform trans = train_d.transform.Find("train_0" + (i + 1));
                if (trans != null)
                {
                    trans.SafeSetActivate(false);
                }
            }

            // 再描画指定
            int rand = 0;
            rand = UnityEngine.Random.Range(1, 9);
            Transform trans2 = train_d.transform.Find("train_0" + rand);
            if (trans2 != null)
            {
                trans2.SafeSetActivate(true);
            }

            train_d.SetActive(true);
        }

    }

    //--------------------------------------------------------------------
    // ロゴに戻る
    //--------------------------------------------------------------------
    private void OnChangeLogo()
    {


        // Returns to the Logo scene through LoadLevel rather than LoadScene.
        cSystem.SceneCtrl.LoadLevel("Logo", true);

    }

    //--------------------------------------------------------------------
    //メッセージ表示用
    //--------------------------------------------------------------------
    private sealed class cConnectInfo
    {
        /// <summary>
        /// Starts with Data null and IsConnect true, the same state Reset restores, so no action
        /// mistakes the initial mailbox for a reply.
        /// </summary>
        public cConnectInfo()
        {
            Reset();
        }

        /// <summary>
        /// Notify writes Type for finished replies and for the reply it builds from a user-change
        /// server error.
        /// </summary>
        public cServerConnectManager.eConnectType Type { get; set; }
        public object Data { get; set; }
        public bool IsConnect { get; set; }

        /// <summary>
        /// Reset keeps Type.
        /// </summary>
        public void Reset()
        {
            Data = null;
            IsConnect = true;
        }
    }

    //--------------------------------------------------------------------
    //ポップアップタイプ列挙型
    //--------------------------------------------------------------------
    private enum ePOPUP_TYPE
    {
        // プッシュ通知受け取り
        NOTIFICATION,
        /// <summary>
        /// OnInitializePopup casts an int to this enum, so NOTIFICATION is 0 and each later value
        /// is one higher, up to REAGREEMENT at 9; inserting a value shifts every popup after it.
        /// </summary>
        REGISTINPUTERROR,
        REGIST,
        REGISTAPIERROR,
        SERIALINPUTERROR,
        SERIAL,
        SERIALAPIERROR,
        DELETE,
        APPEND,
        REAGREEMENT,
    }

    //--------------------------------------------------------------------
    //ウェブビューの識別生成用
    //--------------------------------------------------------------------
    private static readonly string WABVIEW_POPUP_OBJECT_NAME = "SceneMenuWabViewObject";
}
