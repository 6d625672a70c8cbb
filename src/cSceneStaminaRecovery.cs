/*
 * A scene component for recovering stamina, either by spending IC credit or by using a held
 * recovery item, and for the shared top-menu navigation. Start finds or creates the shared
 * UpdownUI, sets up the FSM integer that drives menu routing, and requests user items plus any
 * master table that is still empty in the local database. Notify takes each server reply: it
 * records the reply in m_ConnectInfo for the polling challenge actions, stores master data,
 * refreshes the item count and labels, and applies a recovery result before showing a popup whose
 * OK button advances the FSM. OnBtnStaminaExtensions must run before Send_StaminaApi, because it
 * sets StaminaExtensionsId, which decides both the balance check and the value sent to the server.
 * m_ItemCnt is written by the GetItem reply, by a recovery reply and by Stamina_Initialize, and
 * m_ItemCntInitFlag decides whether Stamina_Initialize rescans it.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Library.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// シーンスタミナ回復.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/SceneStaminaRecovery")]
public class cSceneStaminaRecovery : cScene
{
    /// <summary>
    /// The numeric values line up with the IDs below (IC_Credit = 1 = ICOCASTAMINA_ID, Item = 2 =
    /// ITEMSTAMINA_ID), and Send_StaminaApi sends (int)StaminaExtensionsId to the server, so
    /// reordering these members changes the request.
    /// </summary>
    private enum eStaminaUseType
    {
        None = 0,
        IC_Credit,                  // IC credit.
        Item,                       // Item.
    }

    // 定数.
    private const int ERROR_CODE_ICOCA			= 38001;	// IC credit error code.
    /// <summary>
    /// Notify treats a StaminaRecoveryRun reply carrying any of these four codes as a failure and
    /// shows an error popup with the code instead of the success popup.
    /// </summary>
    private const int ERROR_CODE_COIN			= 38002;	// Coin error code.
    private const int ERROR_CODE_ITEM			= 38003;	// Item error code.
    private const int ERROR_CODE_COST			= 38004;	// Cost error.

    /// <summary>
    /// These IDs key the GetStaminaExtensionsData lookups that give each recovery method its cost
    /// and item_id, and OnBtnStaminaExtensions receives the same integers from the buttons.
    /// </summary>
    private const int ICOCASTAMINA_ID = 1;	    // IC credit stamina ID.
    private const int ITEMSTAMINA_ID = 2;       // Item stamina ID.

    /// <summary>
    /// 通信情報.
    /// </summary>
    private sealed class cConnectInfo
    {
        /// <summary>
        /// Starts with the same values that Reset gives.
        /// </summary>
        public cConnectInfo()
        {
            Reset();
        }

        /// <summary>
        /// Set in Notify from Argument[0] of each ConnectFinished entry.
        /// </summary>
        public cServerConnectManager.eConnectType Type { get; set; }// 通信の種類.
        public object Data { get; set; }                            // 通信データ.
        /// <summary>
        /// Reset sets this to true, and each ConnectFinished entry overwrites it with the bool in
        /// Argument[2].
        /// </summary>
        public bool IsConnect { get; set; }                         // 通信が行われたか.

        /// <summary>
        /// Clearing Data is what tells the polling actions that no reply is pending, so it must
        /// happen after a reply has been used; otherwise the same reply would be handled again on
        /// the next poll.
        /// </summary>
        public void Reset()
        {
            Data = null;
            IsConnect = true;
        }
    }

    //----- << シーン項目 >> -----
    [Header("スタミナを回復する")]

    // 表示UI.
    [SerializeField]
    [Tooltip("スタミナ回復ICクレジットの所持数")]
    private Text            m_UserIcocaNum  = null;
    [SerializeField]
    [Tooltip("スタミナ回復ICクレジットの消費数")]
    private Text            m_StaminaIcocaNum = null;
    [SerializeField]
    [Tooltip("スタミナ回復ICクレジットのボタン")]
    private Button          m_StaminaIcocaButton = null;
    /// <summary>
    /// Stamina_Initialize shows this button in place of the IC recovery button only when stamina is
    /// below the maximum and the IC balance is below the IC cost.
    /// </summary>
    [SerializeField]
    [Tooltip("ICチャージのボタン")]
    private Button          m_StaminaIcBuyButton = null;

    [SerializeField]
    [Tooltip("スタミナ回復アイテムの所持数")]
    private Text            m_UserItemNum = null;
    [SerializeField]
    [Tooltip("スタミナ回復アイテムの消費数")]
    private Text            m_StaminaItemNum = null;
    [SerializeField]
    [Tooltip("スタミナ回復アイテムのボタン")]
    private Button          m_StaminaItemButton = null;

    /// <summary>
    /// When left unassigned in the Inspector, the pIC_Credit property fills it by a child lookup.
    /// </summary>
    [Header("ICクレジットのベース画像")]
    [SerializeField]
    [Tooltip("ICクレジットのベース画像")]
    private GameObject	    m_pIC_Credit			= null;

    // WakuserトップUI.
    private cUISetting      m_UpdownUI				= null;		// 上下UI.

    // 割り振りの値.
    private FsmInt			m_AllocateValue			= null;

    // スタミナ回復ID.
    private eStaminaUseType StaminaExtensionsId     = 0;

    // 所持アイテム数.
    private int             m_ItemCnt;
    /// <summary>
    /// Filled from the item master for the ITEMSTAMINA_ID item and placed in the item confirmation
    /// popup and the cost title label; it is empty when the master has no matching entry.
    /// </summary>
    private string          m_ItemName;
    /// <summary>
    /// When true, Stamina_Initialize keeps the current m_ItemCnt instead of rescanning the user's
    /// items. Start and the GetItem reply clear it, and the first Stamina_Initialize scan that
    /// finds the item extension sets it.
    /// </summary>
    private bool            m_ItemCntInitFlag;

    // 音再生.
    private GameObject m_SoundPrefabOk;
    /// <summary>
    /// Both SE prefabs are loaded in GetUserData; until then, OnPlaySE and OnPlaySECancel return
    /// without playing anything.
    /// </summary>
    private GameObject m_SoundPrefabCancel;

    // 列挙用データ.
    // WakuMenu上部ボタンイベント割り振り用.
    private enum eAllocationType
    {
        /// <summary>
        /// These values are written into the FSM int AllocationSwitcher. Start sets it to Home (0),
        /// so a later OnGotoHome is ignored until some other target has been chosen.
        /// </summary>
        Home = 0,
        Garage,
        Green,
        Diary,
        Avatar,
        Menu,
        Challenge,
    }

    // サブウィンドウのオブジェクト名.
    static readonly string WABVIEW_POPUP_OBJECT_NAME    = "SceneMenuWabViewObject";

    // 記憶用.
    private cConnectInfo    m_ConnectInfo       = new cConnectInfo();

    // コルーチン用.
    private int             m_NowCoroutineId    = -1;

    // ステートマシン用だよ.
    private bool            m_FsmInvokeInit     = true;

    //----- << プロパティ >> -----

    private GameObject pIC_Credit
    {
        // Looks the child up lazily and caches it. If "Canvas/IC_Credit_Base" is missing, the
        // property returns null and searches again on every access.
        get
        {
            if (m_pIC_Credit == null)
            {
                // ICクレジットのベース画像を取得.
                Transform trans = transform.Find("Canvas/IC_Credit_Base");
                if (trans != null)
                {
                    m_pIC_Credit = trans.gameObject;
                }
            }

            return m_pIC_Credit;
        }
    }

    //----- << Unity関数 >> -----

    /// <summary>
    /// このスクリプトがインスタンス化された際に1度だけ呼ばれる関数.
    /// </summary>
    protected override void Start()
    {
        // The base scene setup runs before this scene's UI and FSM lookups.
        base.Start();

        // Reuses an UpdownUI already present in the hierarchy, so the top UI is instantiated only
        // when none exists.
        GameObject UICanvas = GameObject.Find("UpdownUI");
        if (UICanvas == null)
        {
            UICanvas = GameObject.Instantiate(Resources.Load("Prefab/UI/UpdownUI")) as GameObject;
        }

        // Instantiate names the copy with a "(Clone)" suffix. Renaming it keeps name-based lookups
        // working, such as the "UpdownUI/UpdownUI/TopUI/Stamina" path used in Notify.
        UICanvas.name = "UpdownUI";

        // トップUI.
        m_UpdownUI = UICanvas.GetComponentInChild<cUISetting>("UpdownUI");

        // 割り振りを初期化.
        if (_PlayMakerFSM != null)
        {
            // The FSM variable is fetched and reset to Home only on the first setup, so a second
            // Start call keeps the current routing value.
            if (m_AllocateValue == null)
            {
                m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");
                m_AllocateValue.Value = (int)eAllocationType.Home;
            }
        }

        // Cleared so that the next Stamina_Initialize scans the freshly loaded user items instead
        // of keeping an old count.
        m_ItemCntInitFlag = false;

        // ユーザーデータ取得.
        GetUserData();
    }

    /// <summary>
    /// ユーザーデータ取得.
    /// </summary>
    public void GetUserData()
    {
        // The item request needs the user ID, so it is skipped when no basic user data is loaded
        // yet; the GetItem reply then never arrives for this scene.
        if (cSystem.PrefMgr.UserData.Basic != null)
        {
            // アイテム取得.
            cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);
        }

        // Each master table is requested only when its local count is zero; Notify stores the
        // replies through DatabaseMgr.
        if (cSystem.DatabaseMgr.StaminaExtensionsCount() == 0)
        {
            cSystem.ServerMgr.Connect_GetMstStaminaExtensions(this);
        }

        // マスターデータの取得.
        if (cSystem.DatabaseMgr.GetItemDataCount() == 0)
        {
            // アイテム.
            cSystem.ServerMgr.Connect_GetMstItems(this);
        }
        if (cSystem.DatabaseMgr.GetShopItemDataCount() == 0)
        {
            // ショップ.
            cSystem.ServerMgr.Connect_GetMstShopItems(this);
        }
        if (cSystem.DatabaseMgr.GetMstCommonsCount() == 0)
        {
            // コモン.
            cSystem.ServerMgr.Connect_GetMstCommons(this);
        }


        // SEのPrefab.
        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        // The OK and cancel sounds are played by the popup button click handlers.
        m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        // 行動ログ.
        cSystem.SetBehaviorLog(724201, "ショップ回復：遷移", false);

        // 音.
        cSystem.ChangeSound(this, cSystem.eBgmType.Home);
    }


    /// <summary>
    /// 毎フレーム呼ばれる関数.
    /// </summary>
    protected override void Update()
    {
        // Base per-frame work runs first, then the full-stamina lock is applied.
        base.Update();

        // スタミナが満タン領域.
        if (_PlayMakerFSM.ActiveStateName == "Stamina_Select" &&
            cSystem.PrefMgr.UserData.Basic.Stamina >= cSystem.PrefMgr.UserData.Basic.StaminaMax)
        {
            // While the FSM sits in "Stamina_Select" with stamina at or above the maximum, this
            // runs every frame: the IC buy shortcut is hidden, the IC button is shown but
            // disabled, and the item button is disabled. Any state enabled elsewhere during that
            // time is overridden on the next frame.
            if (m_StaminaIcBuyButton != null)
            {
                m_StaminaIcBuyButton.SafeSetActivate(false);			// クイックOFF.
            }

            if (m_StaminaIcocaButton != null)
            {
                m_StaminaIcocaButton.SafeSetActivate(true);
                m_StaminaIcocaButton.interactable = false;
            }

            if (m_StaminaItemButton != null)
            {
                m_StaminaItemButton.interactable = false;
            }
        }
    }
    //------------------------

    //------------------------
    // イベントシステム.
    //------------------------

    /// <summary>
    /// タイトル遷移.
    /// </summary>
    public void OnSceneChangeTitle()
    {
        // Both handlers only hand a scene name and fixed flags to SceneCtrl.LoadScene.
        cSystem.SceneCtrl.LoadScene("Title", true, true, false);
    }
    /// <summary>
    /// ゲームメイン遷移
    /// </summary>
    public void OnSceneChangeMainGame()
    {
        cSystem.SceneCtrl.LoadScene("Maingame", true, true, false);
    }
    /// <summary>
    /// 遷移のトリガーを送る.
    /// </summary>
    private void ProcGotoEvent(eAllocationType type)
    {
        // Without an FSM, or before Start has bound AllocationSwitcher, navigation requests are
        // dropped.
        if (_PlayMakerFSM == null || m_AllocateValue == null)
        {
            return;
        }

        //----------------------------
        // 連続で同じ呼ばれ方をした場合に失敗させる.
        //----------------------------

        if (m_AllocateValue.Value == (int)type)
        {
            // A request for the target already stored is ignored. For example, after Start stores
            // Home (0), OnGotoHome returns here, while OnGotoGarage stores 1 and fires "GOTO".
            return;
        }

        // デッキ種類をチェックしない様にフラグを渡す.
        SetValueFSM("CheckDeckType", 0);

        // 遷移フラグを立てる.
        m_AllocateValue.Value = (int)type;
        // The FSM reads AllocationSwitcher after receiving "GOTO", so the value is written before
        // the event is sent.
        TransitionFSM("GOTO");
    }

    /// <summary>
    /// チャレンジデータ取得.
    /// </summary>
    public bool Action_GetChallenge()
    {
        // 初回実行.
        if (m_FsmInvokeInit)
        {
            //----------------------------
            // チャレンジミッションデータ取得.
            //----------------------------
            cSystem.ServerMgr.Connect_GetChallengeMissionInfo(this,12);

            // 初回宣言.
            m_FsmInvokeInit = false;
        }

        //--------------------
        // 通信が返ってくるまで.
        //--------------------
        if (m_ConnectInfo.Data != null)
        {
            // The first call, while m_FsmInvokeInit is true, sends the challenge request. Every
            // call returns false until Notify stores a reply in m_ConnectInfo.Data. A stored reply
            // of another type stays in place and also yields false.
            if (m_ConnectInfo.Data is cServerConnectManager.cReceiveGetChallengeMissionInfo)
            {
                cServerConnectManager.cReceiveGetChallengeMissionInfo param = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetChallengeMissionInfo;
                // The challenge list is rebuilt from the reply before the stored reply is cleared.
                cSystem.PrefMgr.GameData.InitChallengeList(param);

                //--------------------
                // 次の動作へ.
                //--------------------
                // 記憶初期化.
                m_ConnectInfo.Reset();
                // When the running coroutine is not the first action coroutine, the id is dropped,
                // m_FsmInvokeInit is re-armed for the next run and TRANSITION is fired. Either
                // way, true is returned once the reply has been used.
                if (!IsFirstActionCoroutine(m_NowCoroutineId))
                {
                    m_NowCoroutineId = -1;

                    m_FsmInvokeInit = true;
                    TransitionFSM(cFsmParam.TRANSITION);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// チャレンジデータ取得.
    /// </summary>
    public bool Action_ChallengeStart()
    {
        // 初回実行.
        if (m_FsmInvokeInit)
        {
            //----------------------------
            // チャレンジミッションデータ取得.
            //----------------------------
            cSystem.ServerMgr.Connect_GetChallengeMissionInfo(this,12);

            // 初回宣言.
            m_FsmInvokeInit = false;
        }

        //--------------------
        // 通信が返ってくるまで.
        //--------------------
        if (m_ConnectInfo.Data != null)
        {
            // Follows the same request-then-poll steps as Action_GetChallenge and shares
            // m_FsmInvokeInit, m_ConnectInfo and m_NowCoroutineId with it, so the two must not be
            // active at the same time.
            if (m_ConnectInfo.Data is cServerConnectManager.cReceiveGetChallengeMissionInfo)
            {
                cServerConnectManager.cReceiveGetChallengeMissionInfo param = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetChallengeMissionInfo;
                cSystem.PrefMgr.GameData.InitChallengeList(param);

                //--------------------
                // 次の動作へ.
                //--------------------
                // 記憶初期化.
                m_ConnectInfo.Reset();
                if (!IsFirstActionCoroutine(m_NowCoroutineId))
                {
                    m_NowCoroutineId = -1;

                    m_FsmInvokeInit = true;
                    TransitionFSM(cFsmParam.TRANSITION);
                }
                return true;
            }
        }
        return false;
    }

    public void Action_ToGetChallenge()
    {
        // Action_GetChallenge is written to be polled, returning false until the reply arrives.
        // The returned id is kept so that the completion check can compare it with
        // IsFirstActionCoroutine.
        m_NowCoroutineId = PlayCoroutine(new Func<bool>(Action_GetChallenge));
    }
    //--------------------

    /// <summary>
    /// ホームへ遷移
    /// </summary>
    public void OnGotoHome()
    {
        // Each OnGoto handler only selects its eAllocationType; ProcGotoEvent decides whether a
        // transition happens.
        ProcGotoEvent(eAllocationType.Home);
    }
    /// <summary>
    /// ガレージへ遷移
    /// </summary>
    public void OnGotoGarage()
    {
        ProcGotoEvent(eAllocationType.Garage);
    }
    /// <summary>
    /// 広場へ遷移
    /// </summary>
    public void OnGotoGreen()
    {
        ProcGotoEvent(eAllocationType.Green);
    }
    /// <summary>
    /// 図鑑へ遷移
    /// </summary>
    public void OnGotoDiary()
    {
        ProcGotoEvent(eAllocationType.Diary);
    }
    /// <summary>
    /// アバターへ遷移
    /// </summary>
    public void OnGotoAvatar()
    {
        ProcGotoEvent(eAllocationType.Avatar);
    }
    /// <summary>
    /// メニューへ遷移
    /// </summary>
    public void OnGotoMenu()
    {
        ProcGotoEvent(eAllocationType.Menu);
    }

    /// <summary>
    /// チャレンジへ遷移
    /// </summary>
    public void OnGotoChallenge()
    {
        ProcGotoEvent(eAllocationType.Challenge);
    }

    /// <summary>
    /// 通信情報のコールバック.
    /// </summary>
    /// <param name="subject">Subject.</param>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Entries are handled only when the subject is present and carries SubjectData;
        // base.Notify at the end runs in every case.
        if (subject && subject.SubjectData != null)
        {
            if (subject is cServerConnectManager)
            {
                // Every entry in the batch is processed in order, so when several ConnectFinished
                // entries arrive together, m_ConnectInfo ends up holding the last one.
                for (int i = 0; i < subject.SubjectData.Count(); ++i)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.ConnectFinished:
                            // The arguments are read by position: [0] is the connect type, [1] is
                            // the reply object and [2] is a bool, and the casts expect exactly
                            // those types.
                            m_ConnectInfo.Type          = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            m_ConnectInfo.Data          = subject.SubjectData[i].Argument[1];
                            m_ConnectInfo.IsConnect     = (bool)subject.SubjectData[i].Argument[2];

                            switch (m_ConnectInfo.Type)
                            {
                                // Master replies are passed to DatabaseMgr through ThreadMgr.Play,
                                // which fills the tables that GetUserData checks by count.
                                case cServerConnectManager.eConnectType.GetMstCommons:
                                // コモンマスター
                                {
                                    cServerConnectManager.cReceiveGetMstCommons param = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstCommons;
                                    if (param != null)
                                    {
                                        Debug.Log("コモンマスター:" + param.result + "\n");
                                        // コモンマスターをDBに保存.
                                        cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitCommons(param));
                                    }
                                }
                                break;

                                case cServerConnectManager.eConnectType.GetItem:
                                // アイテム事由
                                Debug.Log("[Info] 所持アイテム情報の更新");
                                {
                                    // After the user items are reloaded, the count, name and init
                                    // flag are reset. The item_id from the item extension is then
                                    // matched against the owned items, and the first match gives
                                    // the count. For example, with item_id 5 and owned items (3, 2
                                    // units) and (5, 4 units), m_ItemCnt becomes 4.
                                    cServerConnectManager.cReceiveGetItem param = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetItem;
                                    if (param == null)
                                    {
                                        Debug.LogWarning("所持アイテム情報の更新に失敗しました。");
                                        // This break leaves the type switch, so a failed
                                        // conversion skips the label update and the TRANSITION
                                        // below.
                                        break;
                                    }

                                    // 所持アイテム.
                                    cSystem.PrefMgr.UserData.InitUserItem(param);
                                    m_ItemCnt = 0;
                                    m_ItemName = string.Empty;
                                    // With the flag cleared, the next Stamina_Initialize rescans
                                    // and gets the same value from the reloaded items.
                                    m_ItemCntInitFlag = false;

                                    cServerConnectManager.cStaminaExtensions extensions = cSystem.DatabaseMgr.GetStaminaExtensionsData(ITEMSTAMINA_ID);
                                    if (extensions != null)
                                    {
                                        cServerConnectManager.cItemData itemData = cSystem.DatabaseMgr.GetItemInfo(extensions.item_id);
                                        if (itemData != null)
                                        {
                                            // The name taken from the master is replaced below by
                                            // the matching owned item's name, which is looked up
                                            // with the same item_id.
                                            m_ItemName = itemData.item_name;
                                        }

                                        // アイテムの所持数を取得.
                                        if (extensions != null)
                                        {
                                            for (int ii = 0; ii < cSystem.PrefMgr.UserData.UserItem.Num; ++ii)
                                            {
                                                if (cSystem.PrefMgr.UserData.UserItem.Data[ii].item_id == extensions.item_id)
                                                {
                                                    m_ItemCnt = cSystem.PrefMgr.UserData.UserItem.Data[ii].item_num;

                                                    cServerConnectManager.cItemData item = cSystem.DatabaseMgr.GetItemInfo(cSystem.PrefMgr.UserData.UserItem.Data[ii].item_id);
                                                    if (item != null)
                                                    {
                                                        m_ItemName = item.item_name;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // アイテム所持数.
                                    Transform _numTrans = transform.Find("Canvas/Monetize/Stamina/Button/ItemNum");
                                    // The count label is found by path here rather than through
                                    // m_UserItemNum, so it is updated only if that child path
                                    // exists.
                                    if (_numTrans != null)
                                    {
                                        Text _text = _numTrans.GetComponent<Text>();
                                        if (_text != null)
                                        {
                                            _text.Text(m_ItemCnt);
                                        }
                                    }

                                    // アイテムの名前（人参）.
                                    Transform _trans = transform.Find("Canvas/Monetize/Stamina/List/ScrollView/Content/StaminaItem/Image/CostTitle");
                                    // The cost title shows the item name; the FSM is then advanced
                                    // whether or not either label was found.
                                    if (_trans != null)
                                    {
                                        Text _text = _trans.GetComponent<Text>();
                                        if (_text != null)
                                        {
                                            _text.text = m_ItemName;
                                        }
                                    }

                                    // 遷移.
                                    TransitionFSM(cFsmParam.TRANSITION);

                                }
                                break;

                                case cServerConnectManager.eConnectType.GetCard:
                                // カード一覧
                                Debug.Log("[Info] 通信完了 GetCard");
                                {
                                    cServerConnectManager.cReceiveGetCard param = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetCard;
                                    if (param == null)
                                    {
                                        Debug.LogWarning("所持カード情報の更新に失敗しました。");
                                        break;
                                    }
                                    // The card data is stored, and the FSM is advanced only when
                                    // the reply converted to cReceiveGetCard.
                                    cSystem.PrefMgr.UserData.InitUserCard(param);

                                    TransitionFSM(cFsmParam.TRANSITION);
                                }
                                break;

                                case cServerConnectManager.eConnectType.GetMstItems:
                                // アイテムマスター
                                {
                                    // The reply is cast to cReceiveGetMasterItemData and passed
                                    // straight to InitItemData, with no null check.
                                    cServerConnectManager.cReceiveGetMasterItemData param = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMasterItemData;
                                    // アイテムデータをDBに保存
                                    cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitItemData(param));
                                }
                                break;

                                case cServerConnectManager.eConnectType.GetMstShopItems:
                                // ショップマスター
                                {
                                    cServerConnectManager.cReceiveGetMstShopItems param = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstShopItems;
                                    if (param != null)
                                    {
                                        Debug.Log("ショップマスター:" + param.result + "\n");
                                        // ショップマスターをDBに保存.
                                        cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitShopData(param));
                                    }
                                }
                                break;

                                case cServerConnectManager.eConnectType.GetMstStaminaExtensions:
                                // マネタイズアイテムマスター
                                {
                                    // The stamina extension master supplies the cost and item_id
                                    // used by Stamina_Initialize and Send_StaminaApi.
                                    cServerConnectManager.cReceiveGetMstStaminaExtensions param = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetMstStaminaExtensions;
                                    if (param != null)
                                    {
                                        Debug.Log("マネタイズアイテムマスター:" + param.result + "\n");
                                        // スタミナ拡張マスターをDBに保存.
                                        cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitStaminaExtensionsData(param));
                                    }
                                }
                                break;

                                case cServerConnectManager.eConnectType.StaminaRecoveryRun:
                                // スタミナ回復実行
                                Debug.Log("[Info] 通信 StaminaRecoveryRun");
                                {
                                    // Hides the connection display that Send_StaminaApi showed. It
                                    // runs before any check, so it happens for failed replies too.
                                    InvisibleConnect();

                                    // 通信終了.
                                    cServerConnectManager.cReceiveStaminaRecoveryRun param = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveStaminaRecoveryRun;
                                    // When the reply or its user_data is missing, a generic popup
                                    // whose OK button fires "ERROR" is shown. The break then
                                    // leaves the type switch, so SetTopUI below does not run.
                                    if (param == null || param.user_data == null)
                                    {
                                        Debug.LogWarning("[Info] 通信 StaminaRecoveryRun 戻り値の変換に失敗しました。 通信データを確認して下さい。");
                                        if (param != null)
                                        {
                                            Debug.LogWarning("[Info] 通信 StaminaRecoveryRun エラーコード:" + param.code);
                                        }

                                        // ポップアップ生成
                                        CreatePopup_SingleButton(
                                            "確認",
                                            "予期せぬエラーが発生しました!\nしばらくしてから再度お試しください!",
                                            "OK",
                                            () =>
                                            {
                                                TransitionFSM("ERROR");
                                            }
                                            );
                                        break;
                                    }
                                    else
                                    {
                                        // User data, including stamina and the IC balance, is
                                        // applied before the code is checked, so even an error
                                        // reply refreshes these values and the stamina display.
                                        cSystem.PrefMgr.UserData.InitUserData(param.user_data);
                                        // Depends on the UpdownUI object created or renamed in
                                        // Start; the path must match that hierarchy.
                                        cStaminaUpdate _data = GameObject.Find("UpdownUI/UpdownUI/TopUI/Stamina").GetComponent<cStaminaUpdate>();
                                        _data.Reset();

                                        // エラー処理.
                                        if (param.code == ERROR_CODE_ICOCA || param.code == ERROR_CODE_COIN || param.code == ERROR_CODE_ITEM || param.code == ERROR_CODE_COST)
                                        {
                                            // ポップアップ生成.
                                            CreatePopup_SingleButton(
                                                "確認",
                                                "[エラーコード:" + param.code + "]\n予期せぬエラーが発生しました!",
                                                "OK",
                                                () =>
                                                {
                                                    TransitionFSM("ERROR");
                                                }
                                                );
                                        }
                                        else
                                        {
                                            // Only when money_type equals 3 does the reply's point
                                            // value replace m_ItemCnt and the owned-item label.
                                            // Because m_ItemCntInitFlag is not cleared here, a
                                            // later Stamina_Initialize keeps this value.
                                            if (param.money_type == 3)
                                            {
                                                m_ItemCnt = param.point;

                                                if (m_UserItemNum != null)
                                                {
                                                    m_UserItemNum.Text(m_ItemCnt);
                                                }
                                            }

                                            // The IC balance label is refreshed from the user data
                                            // applied above.
                                            if (m_UserIcocaNum != null)
                                            {
                                                m_UserIcocaNum.Text(cSystem.PrefMgr.UserData.Basic.Icoca);
                                            }

                                            // ポップアップ生成.
                                            CreatePopup_SingleButton(
                                                "確認",
                                                "スタミナが回復しました！",
                                                "OK",
                                                () =>
                                                {
                                                    // On success, the FSM is advanced only after the
                                                    // player closes the popup.
                                                    TransitionFSM(cFsmParam.TRANSITION);
                                                }
                                                );
                                        }
                                    }
                                    // The top UI is refreshed after either a coded error or a
                                    // success.
                                    if (m_UpdownUI != null)
                                    {
                                        m_UpdownUI.SetTopUI();
                                    }
                                }
                                break;
                            }
                            break;

                        // Timeouts change nothing here, so a polling action keeps returning false.
                        case cnxDefine.eSendType.ConnectTimeOut:
                            break;

                        case cnxDefine.eSendType.ConnectError:
                        case cnxDefine.eSendType.ServerError:
                        case cnxDefine.eSendType.MasterUpdate:
                            // These cases only hide the connection display and leave m_ConnectInfo
                            // unchanged, so no reply reaches the polling actions.
                            InvisibleConnect();
                            break;
                    }
                }
            }//system
            else if (subject is cSceneAvatar)
            {
                // Asset bundle entries from the avatar scene carry a GameObject in Argument[0]. A
                // source whose name starts with "bgm" switches the snapshot, enables the listener,
                // is registered and played as BGM; any other source is only registered.
                for (int i = 0; i < subject.SubjectData.Count(); ++i)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:
                            GameObject _bgm = subject.SubjectData[i].Argument[0] as GameObject;
                            if (_bgm != null)
                            {
                                AudioSource _src = _bgm.GetComponent<AudioSource>();
                                if (_src)
                                {
                                    // BGM.
                                    if (_src.name.StartsWith("bgm"))
                                    {
                                        cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
                                        cSystem.AudioMgr.ActiveListener(true);
                                        cSystem.AudioMgr.RegisterDirect(_src);

                                        cSystem.AudioMgr.PlayBGM(_src.name);
                                    }
                                    else
                                    // SE.
                                    {
                                        cSystem.AudioMgr.RegisterDirect(_src);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else if (subject is cAssetBundleManager)
            {
                // Applies the same "bgm" prefix split to asset bundles reported by the asset
                // bundle manager, with an explicit GameObject type check first.
                for (int i = 0; i < subject.SubjectData.Count(); ++i)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:
                            var _bgm = subject.SubjectData[i].Argument[0];
                            if (_bgm != null && _bgm is GameObject)
                            {
                                GameObject _lobject = _bgm as GameObject;
                                if (_lobject != null && _lobject.GetComponent<AudioSource>())
                                {
                                    AudioSource _src = _lobject.GetComponent<AudioSource>();
                                    // BGM.
                                    if (_src.name.StartsWith("bgm"))
                                    {
                                        cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
                                        cSystem.AudioMgr.ActiveListener(true);
                                        cSystem.AudioMgr.RegisterDirect(_src);

                                        cSystem.AudioMgr.PlayBGM(_src.name);
                                    }
                                    else
                                    // SE.
                                    {
                                        cSystem.AudioMgr.RegisterDirect(_src);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
        return base.Notify(subject);
    }

    /// <summary>
    /// スタミナ初期化処理
    /// </summary>
    private void Stamina_Initialize()
    {
        // A count set earlier is kept while the flag is true. For example, after a recovery reply
        // with money_type 3 has written point into m_ItemCnt, that value survives here instead of
        // being reread from the user items.
        if (!m_ItemCntInitFlag)
        {
            m_ItemCnt = 0;
        }
        // The name is always rebuilt, and stays empty when the item extension or its item master
        // entry is missing.
        m_ItemName = string.Empty;

        // The item extension's cost is written to the cost label, and its item_id selects which
        // owned item is counted.
        cServerConnectManager.cStaminaExtensions extensions = cSystem.DatabaseMgr.GetStaminaExtensionsData(ITEMSTAMINA_ID);
        if (extensions != null)
        {
            cServerConnectManager.cItemData itemData = cSystem.DatabaseMgr.GetItemInfo(extensions.item_id);
            if (itemData != null)
            {
                m_ItemName = itemData.item_name;
            }

            if (extensions != null)
            {
                if (m_StaminaItemNum != null)
                {
                    m_StaminaItemNum.text = extensions.cost.ToString();
                }

                // The scan runs at most once per flag reset; the first match wins, and no match
                // leaves the count at 0.
                if (!m_ItemCntInitFlag)
                {
                    // 持っているアイテムの個数.
                    for (int ii=0; ii<cSystem.PrefMgr.UserData.UserItem.Num; ++ii)
                    {
                        if (cSystem.PrefMgr.UserData.UserItem.Data[ii].item_id == extensions.item_id)
                        {
                            m_ItemCnt = cSystem.PrefMgr.UserData.UserItem.Data[ii].item_num;
                            break;
                        }
                    }
                    m_ItemCntInitFlag = true;
                }

            }
        }
        // Shows the count, either scanned or kept, even when no item extension exists.
        if (m_UserItemNum != null)
        {
            m_UserItemNum.text = m_ItemCnt.ToString();
        }

        if (extensions != null && m_StaminaItemButton != null)
        {
            // The item button is locked when fewer items are owned than the cost, or when stamina
            // is at or above the maximum. For example, with cost 1 and 0 items owned it is locked;
            // with 3 owned at 80 of 100 stamina it is enabled.
            if (m_ItemCnt < extensions.cost || cSystem.PrefMgr.UserData.Basic.Stamina >= cSystem.PrefMgr.UserData.Basic.StaminaMax)
            {
                m_StaminaItemButton.interactable = false;
            }
            else
            {
                m_StaminaItemButton.interactable = true;
            }
        }

        // The IC extension chooses one of three button layouts. At full stamina, the IC button is
        // shown but disabled and the buy shortcut is hidden. When the balance is below cost, the
        // IC button is hidden and the buy shortcut shown. Otherwise, the IC button is enabled. For
        // example, with cost 10, balance 5 and stamina 20 of 100, the buy shortcut appears.
        cServerConnectManager.cStaminaExtensions extension = cSystem.DatabaseMgr.GetStaminaExtensionsData(ICOCASTAMINA_ID);
        if (extension != null)
        {
            if (m_UserIcocaNum != null)
            {
                m_UserIcocaNum.text = cSystem.PrefMgr.UserData.Basic.Icoca.ToString();
            }
            if (m_StaminaIcocaNum != null)
            {
                m_StaminaIcocaNum.text = extension.cost.ToString();
            }
            else
            {
                // A missing cost label is logged, and the remaining button setup still runs.
                Debug.LogWarning("必要枚数を記載するオブジェクトがInspectorに設定されていません。");
            }

            // スタミナが満タン領域.
            if (cSystem.PrefMgr.UserData.Basic.Stamina >= cSystem.PrefMgr.UserData.Basic.StaminaMax)
            {
                if (m_StaminaIcocaButton != null)
                {
                    m_StaminaIcocaButton.SafeSetActivate(true);
                    m_StaminaIcocaButton.interactable = false;
                }

                if (m_StaminaIcBuyButton != null)
                {
                    m_StaminaIcBuyButton.SafeSetActivate(false);			// クイックOFF.
                }
            }
            else
            if (cSystem.PrefMgr.UserData.Basic.Icoca < extension.cost)
            {
                // ICが足りていない時は、ICショップボタンを出す.
                if (m_StaminaIcocaButton != null)
                {
                    // Hidden and disabled together, so the IC button cannot be used while the buy
                    // shortcut stands in for it.
                    m_StaminaIcocaButton.SafeSetActivate(false);
                    m_StaminaIcocaButton.interactable = false;
                }

                if (m_StaminaIcBuyButton != null)
                {
                    m_StaminaIcBuyButton.SafeSetActivate(true);			// クイックON.
                }
            }
            else
            {
                if (m_StaminaIcocaButton != null)
                {
                    m_StaminaIcocaButton.SafeSetActivate(true);
                    m_StaminaIcocaButton.interactable = true;
                }

                if (m_StaminaIcBuyButton != null)
                {
                    m_StaminaIcBuyButton.SafeSetActivate(false);			// クイックOFF.
                }
            }
        }
        // The FSM advances even when neither extension is in the database, which leaves the
        // buttons as they were.
        TransitionFSM(cFsmParam.TRANSITION);
    }

    /// <summary>
    /// スタミナ回復ボタン.
    /// </summary>
    /// <param name="id"></param>
    public void OnBtnStaminaExtensions(int id)
    {
        // Turns the button's integer into the recovery type. Any value other than 1 or 2 becomes
        // None, which opens no popup and makes Send_StaminaApi send 0 without a balance check.
        switch (id)
        {
            case ICOCASTAMINA_ID:
                StaminaExtensionsId = eStaminaUseType.IC_Credit;
                break;
            case ITEMSTAMINA_ID:
                StaminaExtensionsId = eStaminaUseType.Item;
                break;
            default:
                StaminaExtensionsId = eStaminaUseType.None;
                break;
        }

        // Both popups use the same flow: cancel only closes with its sound, and OK fires
        // TRANSITION, after which the FSM leads on to sending the request. The item popup places
        // m_ItemName in the question.
        switch (StaminaExtensionsId)
        {
            case eStaminaUseType.IC_Credit:
                CreatePopup_TwinButton(
                    "確認"
                    , "スタミナを回復しますか?"
                    , "キャンセル"
                    , "OK"
                    , () =>
                    {
                        return;
                    }
                    , () =>
                    {
                        TransitionFSM(cFsmParam.TRANSITION);
                    }
                );
                break;
            case eStaminaUseType.Item:
                CreatePopup_TwinButton(
                    "確認"
                    , m_ItemName + "を使用して\nスタミナを回復しますか？"
                    , "キャンセル"
                    , "OK"
                    , () =>
                    {
                        return;
                    }
                    , () =>
                    {
                        TransitionFSM(cFsmParam.TRANSITION);
                    }
                );
                break;
            default:
                Debug.LogWarning("存在しないタイプの消費IDが指定されました。");
                break;
        }
    }

    /// <summary>
    /// スタミナ回復の送信API.
    /// </summary>
    private void Send_StaminaApi()
    {
        // StaminaExtensionsId must already have been set by OnBtnStaminaExtensions. The balance is
        // checked locally before the request, so a shortfall shows a popup and sends "ERROR"
        // instead of contacting the server.
        switch (StaminaExtensionsId)
        {
            case eStaminaUseType.IC_Credit:
                cServerConnectManager.cStaminaExtensions _cost = cSystem.DatabaseMgr.GetStaminaExtensionsData(ICOCASTAMINA_ID);
                // Compares the IC balance with the cost from the IC extension. For example, a
                // balance of 3 against a cost of 5 stops here with the "not enough IC" popup.
                if (cSystem.PrefMgr.UserData.Basic.Icoca < _cost.cost)
                {
                    // ポップアップ生成.
                    CreatePopup_SingleButton(
                        "確認",
                        "ICが不足しています!",
                        "OK",
                        () =>
                        {
                            TransitionFSM("ERROR");
                        }
                        );

                    Debug.Log("[Info] ICが不足している為、回復する事が出来ません。");
                    TransitionFSM("ERROR");
                    return; // return.
                }
                break;
            case eStaminaUseType.Item:
                // The item path requires m_ItemCnt to be at least 1, using the count kept by
                // Notify or Stamina_Initialize.
                if (m_ItemCnt <= 0)
                {
                    // ポップアップ生成.
                    CreatePopup_SingleButton(
                        "確認",
                        "回復アイテムを所持していません!",
                        "OK",
                        () =>
                        {
                            TransitionFSM("ERROR");
                        }
                        );

                    Debug.Log("[Info] アイテム数が不足している為、回復する事が出来ません。");
                    TransitionFSM("ERROR");
                    return; // return.
                }
                break;
        }

        // The connection display shown here, with touch blocked, is hidden in Notify when the
        // StaminaRecoveryRun reply or a connection error arrives. The request sends the user ID
        // and the recovery type as 1 or 2.
        VisibleConnectWithTouchNG();
        cSystem.ServerMgr.Connect_StaminaRecoveryRun(this, cSystem.PrefMgr.UserData.Basic.UserId, (int)StaminaExtensionsId);

        // 遷移.
        TransitionFSM(cFsmParam.TRANSITION);
    }

    /// <summary>
    /// ICチャージのイベント.
    /// </summary>
    public void OnIC_ShopBtn()
    {
        // When a cFade exists under "Fade/Image", the IC shop loads only after the fade-out
        // completes; otherwise it loads at once.
        cFade fade = null;
        Transform trans = transform.Find("Fade/Image");
        if (trans != null)
        {
            fade = trans.GetComponent<cFade>();
        }

        if (fade != null)
        {
            // Existing fade-out handlers are cleared before attaching, so only this load is
            // registered on the fade when it completes.
            fade.ClearFadeOutCompleteEvent();
            fade.AttachFadeOutCompleteEvent(() =>
            {
                cSystem.SceneCtrl.LoadLevel("IC_Shop", true);
            });
            fade.FadeOut();
        }
        else
        {
            cSystem.SceneCtrl.LoadLevel("IC_Shop", true);
        }
    }

    /// <summary>
    /// 戻るボタン.
    /// </summary>
    public void OnBtnBack()
    {
        // Goes back through SceneCtrl's previous-level handling rather than naming a scene.
        cSystem.SceneCtrl.LoadPrevLevel();
    }

    //------------------------

    //------------------------
    // 共通更新.
    //------------------------

    /// <summary>
    /// ポップアップ生成 (単ボタン).
    /// </summary>
    /// <param name="caption"></param>
    /// <param name="body"></param>
    /// <param name="button"></param>
    /// <param name="action"></param>
    public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityAction action)
    {
        // When the general-purpose popup cannot be created, nothing is configured and null is
        // returned; every caller in this scene ignores the return value.
        var _pop = CreateGeneralPurposePopup();
        if (_pop)
        {
            _pop.IsManualHeightChange = false;
            _pop.PopType = cPopup.ePopType.ScaleTV;
            // The caption area is shown only when a caption is given, so an empty or null caption
            // hides it.
            _pop.ActivateCaption(!string.IsNullOrEmpty(caption));
            if (!string.IsNullOrEmpty(caption))
            {
                _pop.SetCaptionMessage(caption);
            }
            _pop.ActivateBody(true);
            _pop.SetBodyMessage(body);
            _pop.SetBodyFontSize(28);
            _pop.SetVisibleLeftButton(false);
            _pop.SetVisibleRightButton(true);
            _pop.SetVisibleCloseButton(false);
            // All button events are cleared before new ones are set, so a reused popup does not
            // keep handlers from an earlier use.
            _pop.ClearLeftButtonEvent();
            _pop.ClearRightButtonEvent();
            _pop.ClearCloseButtonEvent();
            _pop.SetRightButtonMessage(button);
            _pop.SetRightButtonEvent(action);
            // The right button both runs the given action and plays the OK sound through a
            // separate click handler.
            _pop.SetRightButtonClickEvent(OnPlaySE);
            _pop.Open();
        }
        return (_pop);
    }

    /// <summary>
    /// ポップアップ生成 (双ボタン).
    /// </summary>
    /// <param name="caption"></param>
    /// <param name="body"></param>
    /// <param name="left_button"></param>
    /// <param name="right_button"></param>
    /// <param name="left_action"></param>
    /// <param name="right_action"></param>
    public cPopup CreatePopup_TwinButton(string caption, string body, string left_button, string right_button, UnityAction left_action, UnityAction right_action)
    {
        // Uses the same setup as the single-button popup but shows both buttons: the left one
        // plays the cancel sound and the right one the OK sound, each alongside its action.
        var _pop = CreateGeneralPurposePopup();
        if (_pop)
        {
            _pop.IsManualHeightChange = false;
            _pop.PopType = cPopup.ePopType.ScaleTV;
            _pop.ActivateCaption(!string.IsNullOrEmpty(caption));
            if (!string.IsNullOrEmpty(caption))
            {
                _pop.SetCaptionMessage(caption);
            }
            _pop.ActivateBody(true);
            _pop.SetBodyMessage(body);
            _pop.SetBodyFontSize(28);
            _pop.SetVisibleLeftButton(true);
            _pop.SetVisibleRightButton(true);
            _pop.SetVisibleCloseButton(false);
            _pop.ClearLeftButtonEvent();
            _pop.ClearRightButtonEvent();
            _pop.ClearCloseButtonEvent();
            _pop.SetLeftButtonMessage(left_button);
            _pop.SetRightButtonMessage(right_button);
            _pop.SetLeftButtonEvent(left_action);
            _pop.SetRightButtonEvent(right_action);
            _pop.SetLeftButtonClickEvent(OnPlaySECancel);
            _pop.SetRightButtonClickEvent(OnPlaySE);
            _pop.Open();
        }
        return (_pop);
    }


    /// <summary>
    /// SE再生
    /// </summary>
    public void OnPlaySE()
    {
        // Does nothing until GetUserData has loaded the prefab.
        if (m_SoundPrefabOk == null)
        {
            return;
        }

        // Each click instantiates a new copy of the sound prefab and plays its AudioSource through
        // AudioMgr.
        GameObject _obj = GameObject.Instantiate(m_SoundPrefabOk) as GameObject;
        AudioSource _aud = _obj.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(_aud);
    }

    /// <summary>
    /// SE再生
    /// </summary>
    public void OnPlaySECancel()
    {
        // Same as OnPlaySE, but uses the cancel prefab loaded in GetUserData.
        if (m_SoundPrefabCancel == null)
        {
            return;
        }

        GameObject _obj = GameObject.Instantiate(m_SoundPrefabCancel) as GameObject;
        AudioSource _aud = _obj.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(_aud);
    }
}
