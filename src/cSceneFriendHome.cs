/*
 * Runs the screen shown while visiting another user's home. It plays confirm and cancel sounds,
 * asks for confirmation before sending a Good or a friend request, and sends those requests
 * through cSystem.ServerMgr with this component as the receiver. Server replies come back through
 * Notify. Notify copies the connection type and payload into m_ConnectInfo, lowers the static Good
 * counter or hides the friend-add button, and opens result or error popups. Most finished actions
 * end by firing the "TRANSITION" event on the scene's state machine, while leaving loads the
 * "Main" scene or, for visits begun from the friend list, the "Friend" scene.
 */
using UnityEngine;
using Library.Common;

//--------------------------------------------------------------
//LayoutUseScene
//フレンドホーム画面制御
//--------------------------------------------------------------
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene Friend Home")]
public class cSceneFriendHome : cScene
{
    //---------------------------------------
    //フレンドホーム情報
    //---------------------------------------
    public class cFriendHomeData
    {
        /// <summary>
        /// This id is the target of both the Good and the friend request server calls, and it also
        /// appears in the Good behaviour log text.
        /// </summary>
        public int friend_user_id;          //ユーザーコード
        public string friend_name;          //ユーザー名
        public int friend_rank;             //ユーザーランク
        public int avatar_face;             //顔ID
        public int avatar_head;             //髪ID
        public int friend_state;            //フレンド状態
        public int new_flag;                //新着フラグ
        public string last_login_date;      //ログイン日
    }
    
    //---------------------------------------
    //接続管理用構造体
    //---------------------------------------
    private sealed class cConnectInfo
    {
        //------------------------
        //ﾌﾟﾛﾊﾟﾃｨ
        //------------------------
        public cServerConnectManager.eConnectType Type { get; set; }
        /// <summary>
        /// Holds Argument[1] of the last reply and is cast in Notify to the receive class that
        /// matches Type; IsConnect is taken from Argument[2], but only for ConnectFinished events.
        /// </summary>
        public object Data { get; set; }
        public bool IsConnect { get; set; }

        //------------------------
        //ﾒｿｯﾄﾞ
        //------------------------
        public cConnectInfo()
        {
            // Calling Reset here makes a new instance start with null Data and IsConnect true,
            // while Type keeps the enum's default value.
            Reset();
        }
        /// <summary>
        /// Clears only the payload and the connect flag; Type is left untouched.
        /// </summary>
        public void Reset()
        {
            Data = null;
            IsConnect = true;
        }
    }

    /// <summary>
    /// m_GoodJob_pop is the yes/no confirmation for both the Good and the friend request,
    /// m_common_pop shows informational messages, and popup is the retry dialog for connection
    /// failures.
    /// </summary>
    [Header("ポップアップ関連")]
    [SerializeField]
    private GameObject m_GoodJob_pop;
    [SerializeField]
    private GameObject m_common_pop;
    [SerializeField]
    private cTinyPopup popup;
    //---------------------------------------
    //変数
    //---------------------------------------
    public static cFriendHomeData m_friendhome_data = new cFriendHomeData();

    /// <summary>
    /// These statics live as long as the application rather than this component. Here
    /// m_friendhome_data and m_friend_user_data are only read, and m_good_quantity is only
    /// decremented after an accepted Good.
    /// </summary>
    public static cServerConnectManager.cFriendLayoutItemData[] m_layout_item_data;
    public static cServerConnectManager.cFriendLayoutUserData m_friend_user_data;
    /// <summary>
    /// Number of Goods still allowed; a value of 0 or less makes OnGoodJobCheck refuse without
    /// contacting the server.
    /// </summary>
    public static int m_good_quantity = 0;
    //誰かのフレンドのデッキ情報
    public static int[] m_friend_user_deck;
    //フレンドフレンド数
    public static int m_friend = 0;
    /// <summary>
    /// Overwritten by every ConnectFinished, ConnectError and ConnectTimeOut event; ServerError
    /// events leave it unchanged.
    /// </summary>
    private cConnectInfo m_ConnectInfo = new cConnectInfo();

    private GameObject m_OkSE;
    private GameObject m_NgSE;

    //---------------------------------------
    //関数
    //---------------------------------------

    protected override void Start()
    {
        //==============================
        //基本処理
        //==============================
        base.Start();
        // Resources.Load returns null when the prefab is missing, and both sound methods then
        // return without playing anything.
        m_OkSE = (GameObject)Resources.Load("Prefab/Audio/SE/se1");
        m_NgSE = (GameObject)Resources.Load("Prefab/Audio/SE/se2");

        //==============================
        //システムログ：行動履歴
        //==============================
        //行動ログ（フレンドホーム処理）
        cSystem.SetBehaviorLog(225001, "フレンドホーム；訪問", false);

    }

    //*************************
    //強制遷移呼び出し
    //*************************
    private void Update()
    {
        base.Update();
    }

    /// <summary>
    /// ◆帰宅の確認◆
    /// </summary>
    public void OnCheckGoHome()
    {
        // Only fires the state machine event; unlike OnGoHome, no scene is loaded here.
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// ◆フレンド一覧画面から来てたら戻る◆
    /// </summary>
    public void OnCheckFriendBefore()
    {
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// ◆フレンド一覧に戻る◆
    /// </summary>
    public void OnGoFriend()
    {

        //どの画面から開いていたか判定
        cSceneEditMap.FriendBeforeMode moveScene = cSystem.EditMapCameraMgr.beforeFriendMode;
        
        // Only the FriendList mode is handled, so for any other beforeFriendMode this method does
        // nothing.
        switch (moveScene)
        {
            //フレンド一覧から
            case cSceneEditMap.FriendBeforeMode.FriendList:
                //フレンド一覧に戻る
                cSystem.SceneCtrl.LoadLevel("Friend", true);
            break;
        };
    }


    /// <summary>
    /// ◆フレンドホームから本来のホームに戻る◆
    /// </summary>
    //************************************
    //フレンドホームから本来のホームに戻る
    //************************************

    public void OnGoHome()
    {
        //本来のホームに帰宅
        cSystem.SceneCtrl.LoadLevel("Main", true);
    }

    /// <summary>
    /// Good送信の確認
    /// </summary>
    public void OnGoodJobCheck()
    {
        // Example: with m_good_quantity at 2 the confirmation opens; at 0 the refusal message
        // shows and the state machine moves on at once.
        if (m_good_quantity > 0)
        {
            // Following the existing markers, the second callback is the "no" action, the third is
            // the "yes" action, and the fifth argument is the body text; the friend name is masked
            // for profanity before display.
            m_GoodJob_pop.GetComponent<cSelnoriaPopup>().Open(null, () => {
                //============================
                //いいえの処理
                //============================
                OnClickPlaySeNg();
                TransitionFSM("TRANSITION");
            }, () => {
                //============================
                //はいの処理
                //============================
                OnClickPlaySeOk();
                //行動ログ（フレンドホーム処理）GoodインしているフレンドID
                cSystem.SetBehaviorLog(225002, "フレンドホーム；Good!_friend[" + m_friendhome_data.friend_user_id + "]", false);
                // The count is not changed here; the FriendGood reply handled in Notify decides
                // whether it drops.
                cSystem.ServerMgr.Connect_LayoutFriendGood(this, cSystem.PrefMgr.UserData.Basic.UserId, m_friendhome_data.friend_user_id);
            }, null, 
                "ユーザー「" + Switch.NGC.MaskProfanityWordsInText(m_friendhome_data.friend_name) + "」に\nGoodを送信しますか？");
        }
        else
        {
            // The refusal message opens and TRANSITION fires in the same call, without waiting for
            // the popup to close.
            OnCommonPopupOpen("本日はユーザー「" + Switch.NGC.MaskProfanityWordsInText(m_friendhome_data.friend_name) + "」に\nこれ以上Goodを送信することが\n出来ません。");
            TransitionFSM("TRANSITION");
        }
    }

    /// <summary>
    /// フレンド申請の確認
    /// </summary>
    public void OnFriendAddCheck()
    {
        // This reuses the Good confirmation popup object; the "yes" action sends the request and
        // leaves the outcome to Notify.
        m_GoodJob_pop.GetComponent<cSelnoriaPopup>().Open(null, () => {
            //============================
            //いいえの処理
            //============================
            OnClickPlaySeNg();
            TransitionFSM("TRANSITION");
        }, () => {
            //============================
            //はいの処理
            //============================
            OnClickPlaySeOk();
            // The reply comes back through Notify as a FriendRequest connect type.
            cSystem.ServerMgr.Connect_FriendRequest(this, cSystem.PrefMgr.UserData.Basic.UserId, m_friendhome_data.friend_user_id);
        }, null, 
                    "ユーザー「" + Switch.NGC.MaskProfanityWordsInText(m_friend_user_data.friend_name) + "」さんに\nフレンド申請しますか？");
    }

    /// <summary>
    /// ◆共通のポップアップを開く◆
    /// </summary>
    public void OnCommonPopupOpen(string str)
    {
        // Both callbacks only play the OK sound, so this popup never triggers further actions;
        // callers fire TRANSITION themselves.
        m_common_pop.GetComponent<cSelnoriaPopup>().Open(null, () => {
            //============================
            //いいえの処理
            //============================
            OnClickPlaySeOk();
        }, () => {
            //============================
            //はいの処理
            //============================
            OnClickPlaySeOk();
        }, null, str);
    }

    /// <summary>
    /// ◆通信◆
    /// 概要：通信状態になった際、受信したソケットデータ（EventData）を利用し、
    ///       データの理解、どのような通信結果かを判断します。
    /// [args]
    /// subject：受信した情報を保持しているソース
    /// </summary>
    /// <returns></returns>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // A null subject, null SubjectData, or a subject that is not the server manager skips all
        // handling and goes straight to base.Notify.
        if (subject)
        {
            if (subject.SubjectData != null)
            {
                if (subject is cServerConnectManager)
                {
                    // Queued events are processed in order, so a later event in the same batch
                    // overwrites m_ConnectInfo from an earlier one.
                    for (int i = 0; i < subject.SubjectData.Count(); ++i)
                    {
                        switch (subject.SubjectData[i].Command)
                        {
                            case cnxDefine.eSendType.ConnectFinished:
                                // Argument layout for a finished connection: [0] the connect type,
                                // [1] the reply object, [2] the success flag.
                                m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                                m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                                m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];
                                switch (m_ConnectInfo.Type)
                                {
                                    // Example of a success: m_good_quantity 3 becomes 2 and the
                                    // message reports 2 more sends; 1 becomes 0 and only the sent
                                    // message appears.
                                    case cServerConnectManager.eConnectType.FriendGood:
                                        //--------------------
                                        //通信結果保持クラス
                                        //--------------------
                                        cServerConnectManager.cReceiveFriendGood friend_good_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendGood;
                                        // The count is lowered locally only when the reply code
                                        // is 0; any other code shows the matching error instead.
                                        if (friend_good_data.code != 0)
                                        {
                                            SetupErrorPopup(friend_good_data.code);
                                            // This break leaves only the inner switch; any
                                            // transition on error comes from SetupErrorPopup,
                                            // which fires it only for codes it knows.
                                            break;
                                        }
                                        // The counter is lowered only here, after the server
                                        // accepts the Good, so a rejected or failed send keeps the
                                        // allowance.
                                        m_good_quantity--;
                                        if (m_good_quantity > 0)
                                        {
                                            OnCommonPopupOpen("Goodを送信しました。\nあと" + m_good_quantity + "回Goodを送信出来ます。");
                                        }else{
                                            OnCommonPopupOpen("Goodを送信しました。");
                                        }
                                        // Fires right after the result popup opens, as in the
                                        // other success paths.
                                        TransitionFSM("TRANSITION");
                                        break;
                                    case cServerConnectManager.eConnectType.FriendRequest:
                                        //--------------------
                                        //通信結果保持クラス
                                        //--------------------
                                        cServerConnectManager.cReceiveFriendRequest friend_request_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendRequest;
                                        // On a non-zero code the friend-add button stays visible,
                                        // and the transition depends on SetupErrorPopup
                                        // recognising the code.
                                        if (friend_request_data.code != 0)
                                        {
                                            SetupErrorPopup(friend_request_data.code);
                                        }else{
                                            // Looked up by its path under this scene object;
                                            // hiding it after a successful request removes the add
                                            // entry point for the rest of this visit.
                                            GameObject FriendAdd_Obj = GameObjectExt.Child(this.gameObject, "Canvas/Home/BottomUI/Item/FriendAdd");
                                            FriendAdd_Obj.SetActive(false);

                                            OnCommonPopupOpen("フレンド申請しました。");
                                            TransitionFSM("TRANSITION");
                                        }
                                        break;
                                }
                                break;
                            //------------
                            //通信エラー
                            //------------
                            case cnxDefine.eSendType.ConnectError:
                                m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                                m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];

                                // When popup is not assigned, the error shows nothing and no
                                // transition fires from this branch.
                                if (popup != null)
                                {
                                    // The second callback retries the last server call, which
                                    // leads to another Notify; the third gives up and fires
                                    // TRANSITION.
                                    popup.Open(null,
                                        () =>
                                        {
                                            cSystem.ServerMgr.RetryLastConnect();
                                        },
                                        () =>
                                        {
                                            TransitionFSM("TRANSITION");
                                        },
                                        null
                                    );
                                }
                                break;
                            //------------
                            //タイムアウト
                            //------------
                            case cnxDefine.eSendType.ConnectTimeOut:
                                // Same handling as a connection error: record type and payload,
                                // then offer retry or give up.
                                m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                                m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];

                                if (popup != null)
                                {
                                    popup.Open(null,
                                        () =>
                                        {
                                            cSystem.ServerMgr.RetryLastConnect();
                                        },
                                        () =>
                                        {
                                            TransitionFSM("TRANSITION");
                                        },
                                        null
                                    );
                                }
                                break;
                            //--------------------
                            //サーバー結果エラー
                            //--------------------
                            case cnxDefine.eSendType.ServerError:
                                // Unlike the other error cases, a server error does not read its
                                // arguments, so m_ConnectInfo keeps whatever the previous event
                                // stored.
                                if (popup != null)
                                {
                                    popup.Open(null,
                                        () =>
                                        {
                                            cSystem.ServerMgr.RetryLastConnect();
                                        },
                                        () =>
                                        {
                                            TransitionFSM("TRANSITION");
                                        },
                                        null
                                    );
                                }
                                break;
                        }
                    }
                }
            }
        }

        // base.Notify runs for every subject, handled or not, and its result is what this method
        // returns.
        return base.Notify(subject);
    }

    /// <summary>
    /// ◆申請結果エラーの取得◆
    /// 概要：コードから見合ったエラー文字列作成
    /// </summary>
    /// <param name="code"> 送られてきたコード </param>
    private void SetupErrorPopup(int code)
    {
        // The message stays empty only on the default path, which returns before it is used.
        string msg = string.Empty;

        // Example: 25001 selects the "partner's friend list is full" text, then the common popup
        // opens and TRANSITION fires. A code not listed, such as 25009, returns with no popup and
        // no transition.
        switch (code)
        {
            // 20003 is the only code here outside the 25000 friend range, and it maps to the
            // banned-word message.
            case 20003:
                msg = "禁止語句がふくまれているので\n別の名前を入力してください。";
                break;

            //---------------------
            //失敗リプライ（フレンド編）
            //---------------------
            case 25000:
                msg = "自分のフレンド数がいっぱいです。";
                break;
            case 25001:
                msg = "相手のフレンド数がいっぱいです。";
                break;
            case 25002:
                msg = "もう友達になってました。";
                break;
            case 25003:
                msg = "申請中でした。";
                break;
            case 25004:
                msg = "承認待ちでした。";
                break;
            case 25005:
                msg = "申請してなかったです。";
                break;
            case 25006:
                msg = "申請されてませんでした。";
                break;
            case 25007:
                msg = "友達になってました。";
                break;
            case 25008:
                msg = "友達じゃなかったです。";
                break;
            case 25010:
                msg = "あなたのIDです。";
                break;
            default:
                return;
        }

        // Opening the message and firing the transition happen together for every recognised code.
        OnCommonPopupOpen(msg);
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 決定SE：Se1ボタンを押した時の音を再生
    /// </summary>
    public void OnClickPlaySeOk()
    {
        // A null prefab from Start leaves the button silent rather than failing at Instantiate.
        if (m_OkSE == null)
        {
            return;
        }

        //現在のオブジェクトを取得してきて値に格納します。
        GameObject soundobject = Instantiate(m_OkSE) as GameObject;
        //サウンドオブジェクトからAudioScorceへアクセス
        AudioSource audioSource = soundobject.GetComponent<AudioSource>();

        //放置する事！何故か再生終了後止まるからdestroyしない！

        //SE再生
        cSystem.AudioMgr.Play(audioSource, 0.0f);
    }

    /// <summary>
    /// 戻る・キャンセルSE：Se2ボタンを押した時の音を再生
    /// </summary>
    public void OnClickPlaySeNg()
    {
        // Same early exit as the OK sound when the cancel prefab failed to load.
        if (m_NgSE == null)
        {
            return;
        }
        //現在のオブジェクトを取得してきて値に格納します。
        GameObject soundobject = Instantiate(m_NgSE) as GameObject;
             //サウンドオブジェクトからAudioScorceへアクセス
        AudioSource audioSource = soundobject.GetComponent<AudioSource>();

        //放置する事！何故か再生終了後止まるからdestroyしない！

        //SE再生
        cSystem.AudioMgr.Play(audioSource, 0.0f);
    }


    /// <summary>
    /// Builds and opens a popup with one button on the right whose click runs action; the caption
    /// is shown only when it is non-empty.
    /// </summary>
    public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityEngine.Events.UnityAction action)
    {
        // The result may be null, and the popup check below skips all setup in that case.
        cPopup popup = CreateGeneralPurposePopup();

        // When creation fails, the null popup is returned without being configured or opened.
        if (popup) {

            //----------------------------
            //ポップアップのスタイルを変更
            //----------------------------
            popup.IsManualHeightChange = false;                                      // 高さの手動調整 >> しない
            popup.PopType = cPopup.ePopType.ScaleTV;                                // 登場演出の指定 >> スケールインポップアップ

            //----------------------------
            //ポップアップの内部の要素を整える
            //----------------------------
            popup.ActivateCaption(!string.IsNullOrEmpty(caption));                  // キャプションの表示切替
            // The caption text is set only when the caption is shown, so an empty caption leaves
            // whatever text the popup already had.
            if (!string.IsNullOrEmpty(caption)) {

                popup.SetCaptionMessage(caption);                                       // キャプションのテキスト
            }
            
            popup.ActivateBody(true);                                               // ボディを表示
            popup.SetBodyMessage(body);                                             // ボディのテキスト
            popup.SetBodyFontSize(28);                                             // ボディの表示フォントサイズ

            // Only the right button stays visible, so the popup's one exit is the supplied action.
            popup.SetVisibleLeftButton(false);                                      // 左ボタンを非表示
            popup.SetVisibleRightButton(true);                                     // 右ボタンを表示
            popup.SetVisibleCloseButton(false);                                      // 閉じるボタンを非表示

            // All three button events are cleared before the right one is set, so only action is
            // bound and the hidden buttons carry no handlers.
            popup.ClearLeftButtonEvent();
            popup.ClearRightButtonEvent();
            popup.ClearCloseButtonEvent();

            popup.SetRightButtonMessage(button);
            popup.SetRightButtonEvent(action);

            // The popup opens only after its style, text and events are set.
            popup.Open();
        }

        // The popup is returned so callers can refer to it after it opens, or check for null when
        // creation failed.
        return popup;
    }
}
