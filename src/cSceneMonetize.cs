/*
 * Runs the shop screen, where the player can spend IC credit to enlarge how many train cards they
 * may hold, and can jump to the IC, coin and stamina shops. Start gets the shared up/down UI,
 * resets the PlayMaker FSM's AllocationSwitcher to Home and asks the server for owned items. It
 * also requests each master table whose local count is zero. Replies arrive through Notify, which
 * records them in m_ConnectInfo, updates user data or the database, and moves the FSM on with
 * "TRANSITION", "ERROR" or "BACK". The storage-extension steps pass control through those events:
 * Extensiond_Initialize, Extensiond_ChangeLayout, Extensiond_PopupOpen, Send_ExtensionsApi, then
 * the TrainNumExtensionRun reply in Notify.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HutongGames.PlayMaker;
using Library.Common;

/// <summary>
/// モネタイズシーン.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene Main")]
public class cSceneMonetize : cScene
{
    /* Const define items --------------------------------*/

    /// <summary>
    /// アイテムの種類： ICクレジット.
    /// </summary>
    private const int ICOCA = 0;

    /// <summary>
    /// アイテムの種類： コイン.
    /// </summary>
    private const int COIN = 1;

    /// <summary>
    /// アイテムの種類： 回数券.
    /// </summary>
    private const int TICKET = 2;

    /// <summary>
    /// エラー: ICクレジットが足りなかった場合、またはIc不足とゲームサーバーからで返されず意図しないレスポンスが返ってきた場合.
    /// </summary>
    private const int ERROR_CODE_ICOCA = 38001;

    /// <summary>
    /// エラー: コインが足りなかった場合.
    /// </summary>
    private const int ERROR_CODE_COIN = 38002;

    /// <summary>
    /// エラー: アイテムが足りなかった場合.
    /// </summary>
    private const int ERROR_CODE_ITEM = 38003;

    /// <summary>
    /// エラー: コインが枠拡張に必要なIcに足りなかった場合.
    /// </summary>
    private const int ERROR_CODE_COST = 38004;

    /// <summary>
    /// 拡張マスターID：　所持枠拡張.
    /// </summary>
    private const int EXTENSION_ID = 3;

    /// <summary>
    /// 支払い方法：　ICクレジット
    /// </summary>
	private const int GOOGLE_ID = 1;

    /// <summary>
    /// スタミナ回復アイテム消費タイプ
    /// </summary>
    private enum eStaminaUseType
    {
        /// <summary>
        /// 未初期化
        /// </summary>
        None = 0,

        /// <summary>
        /// ICクレジット
        /// </summary>
        IC_Credit = 1,

        /// <summary>
        /// アイテム
        /// </summary>
        Item = 2,
    }

    /// <summary>
    /// スタミナ回復アイテムID　AP_RECOVER_ICOCA_100
    /// </summary>
    private const int ICOCASTAMINA_ID = 1;

    /// <summary>
    /// スタミナ回復アイテムID　AP_RECOVER_ITEM_20
    /// </summary>
    private const int ITEMSTAMINA_ID = 2;

    /// <summary>
    /// 拡張アイテムID　
    /// </summary>
    private const int EXATENSION_ID = 3;

    /// <summary>
    /// アロケーションの切り替え用フラグ
    /// </summary>
    private enum eAllocationType
    {
        /// <summary>
        /// ホーム
        /// </summary>
        Home = 0,

        /// <summary>
        /// ガレージ
        /// </summary>
        Garage,

        /// <summary>
        /// 砦
        /// </summary>
        Green,

        /// <summary>
        /// ミッション
        /// </summary>
        Diary,

        /// <summary>
        /// アバター
        /// </summary>
        Avatar,

        /// <summary>
        /// With no explicit values, the members count up from Home = 0, so Menu is 5 and Challenge
        /// is 6. Putting a member ahead of one shifts the number of every member after it.
        /// </summary>
        Menu,

        /// <summary>
        /// 挑戦
        /// </summary>
        Challenge,
    }

    /* Inspector-Exposed Properties ----------------------*/

    /// <summary>
    /// ICをチャージ
    /// </summary>
    [HeaderAttribute("ICをチャージする")]
    [SerializeField]
    [TooltipAttribute("ICクレジットスクロール")]
    private GameObject m_BuyScrollContents = null;

    /// <summary>
    /// スタミナを回復 所持ICクレジットの表示
    /// </summary>
    [HeaderAttribute("スタミナを回復する")]
    [SerializeField]
    [TooltipAttribute("スタミナ回復ICクレジットの所持数")]
    private Text m_UserIcocaNum = null;

    /// <summary>
    /// スタミナを回復 消費ICクレジットの表示
    /// </summary>
    [SerializeField]
    [TooltipAttribute("スタミナ回復ICクレジットの消費数")]
    private Text m_StaminaIcocaNum = null;

    /// <summary>
    /// スタミナを回復 ICクレジットで回復ボタン
    /// </summary>
    [SerializeField]
    [TooltipAttribute("スタミナ回復ICクレジットのボタン")]
    private Button m_StaminaIcocaButton = null;

    /// <summary>
    /// ICクレジットをチャージボタン
    /// </summary>
    [SerializeField]
    [TooltipAttribute("ICチャージのボタン")]
    private Button m_StaminaIcBuyButton = null;

    /// <summary>
    /// スタミナを回復 回復アイテムの所持数
    /// </summary>
    [SerializeField]
    [TooltipAttribute("スタミナ回復アイテムの所持数")]
    private Text m_UserItemNum = null;

    /// <summary>
    /// スタミナを回復 回復アイテムの消費数
    /// </summary>
    [SerializeField]
    [TooltipAttribute("スタミナ回復アイテムの消費数")]
    private Text m_StaminaItemNum = null;

    /// <summary>
    /// スタミナを回復 アイテムを使って回復ボタン
    /// </summary>
    [SerializeField]
    [TooltipAttribute("スタミナ回復アイテムのボタン")]
    private Button m_StaminaItemButton = null;

    /// <summary>
    /// 運転カード所持枠拡張
    /// </summary>
    [HeaderAttribute("運転カード所持枠拡張")]
    [SerializeField]
    [TooltipAttribute("最大枠")]
    private Text m_ExtensionMax = null;

    /// <summary>
    /// 残り枠数
    /// </summary>
    [SerializeField]
    [TooltipAttribute("残り枠")]
    private Text m_ExtensionRemaining = null;

    /// <summary>
    /// 現在の枠数
    /// </summary>
    [SerializeField]
    [TooltipAttribute("現在枠")]
    private Text m_ExtensionNow = null;

    /// <summary>
    /// 拡張数
    /// </summary>
    [SerializeField]
    [TooltipAttribute("拡張数")]
    private Text m_ExtensionPlus = null;

    /// <summary>
    /// 消費ICクレジット
    /// </summary>
    [SerializeField]
    [TooltipAttribute("消費IC")]
    private Text m_ExtensionCostCount = null;

    /// <summary>
    /// 枠拡張通常メッセージ
    /// </summary>
    [SerializeField]
    [TooltipAttribute("通常メッセージ")]
    private GameObject m_ExtensionDefaultMessage = null;

    /// <summary>
    /// 枠拡張最大メッセージ
    /// </summary>
    [SerializeField]
    [TooltipAttribute("最大拡張時のメッセージ")]
    private GameObject m_ExtensionLimitMaxMessage = null;

    /// <summary>
    /// 枠拡張ボタン
    /// </summary>
    [SerializeField]
    [TooltipAttribute("枠拡張のボタン")]
    private Button m_ExtensionButton = null;

    /// <summary>
    /// ICクレジットをチャージボタン
    /// </summary>
    [SerializeField]
    [TooltipAttribute("ICチャージのボタン")]
    private Button m_ExtensionIcBuyButton = null;

    /// <summary>
    /// ICクレジットのベース画像
    /// </summary>
    [HeaderAttribute("ICクレジットのベース画像")]
    [SerializeField]
    [TooltipAttribute("ICクレジットのベース画像")]
    private GameObject m_pIC_Credit = null;
    /// <summary>
    /// Returns the IC credit base image. The inspector field is used when set; otherwise the object
    /// is looked up under this transform and cached.
    /// </summary>
    private GameObject pIC_Credit
    {
        get
        {
            // When the child "Canvas/IC_Credit_Base" does not exist, the field stays null, so the
            // lookup runs again on every read and the getter returns null.
            if (m_pIC_Credit == null)
            {
                Transform targetTransform = transform.Find("Canvas/IC_Credit_Base");

                if (targetTransform != null)
                {
                    m_pIC_Credit = targetTransform.gameObject;
                }

            }
            return m_pIC_Credit;
        }
    }

    /* Public Variables ----------------------------------*/


    /* Private Variables ----------------------------------*/

    /// <summary>
    /// 通信情報.
    /// </summary>
    private cConnectInfo m_ConnectInfo = new cConnectInfo();

    /// <summary>
    /// 現在動作中のコルーチンのID.
    /// </summary>
    private int m_NowCoroutineId = -1;

    /// <summary>
    /// Holds the cUISetting found under the UpdownUI object in Start; Notify calls SetTopUI on it
    /// after a storage-extension reply that could be read.
    /// </summary>
    private cUISetting m_UpdownUI = null;

    /// <summary>
    /// Fsmからのパラメータ受け取り
    /// </summary>
    private FsmInt m_AllocateValue = null;

    private bool m_FsmInvokeInit = true;

    private GameObject m_Prefab = null;

    private uint m_OrderID;

    private string m_ErrorMessage;

    /// <summary>
    /// スタミナ回復アイテムの消費タイプ
    /// </summary>
    private eStaminaUseType StaminaExtensionsId;

    /// <summary>
    /// 所持アイテム数 (ゲーム内で使われるアイテムは1種類のみ)
    /// </summary>
    private int m_ItemCnt;

    /// <summary>
    /// アイテム名.
    /// </summary>
    private string m_ItemName;

    /// <summary>
    /// 最大枠数
    /// </summary>
    private int m_StorageMax;

    /// <summary>
    /// 拡張上限
    /// </summary>
    private int m_ExtensionLimitMax;

    /// <summary>
    /// 消費ICクレジット
    /// </summary>
    private int m_ExtensionCost;

    /// <summary>
    /// プラス数
    /// </summary>
    private int m_ExtensionPlusCount;

    /// <summary>
    /// WEBビュー
    /// </summary>
    private GameObject m_WebViewObj = null;

    /// <summary>
    /// 約款のURI
    /// </summary>
    private string m_WebViewURL;

    List<GameObject> SearchBtnAry = new List<GameObject>();

    /// <summary>
    /// サウンドPrefabs 決定音
    /// </summary>
    private GameObject m_SoundPrefabOk = null;

    /// <summary>
    /// サウンドPrefabs キャンセル
    /// </summary>
    private GameObject m_SoundPrefabCancel = null;

    /// <summary>
    /// WabViewPopUPのオブジェクト名 シーン毎に違う名前にして被らないようにすること！
    /// </summary>
    private static readonly string WABVIEW_POPUP_OBJECT_NAME = "SceneMenuWabViewObject";

    private List<cServerConnectManager.PaymentInfo>
        m_NewsSortList = new List<cServerConnectManager.PaymentInfo>();

    /// <summary>
    /// Callers outside the class can only set this value, because the getter is private.
    /// </summary>
    public string ProductCode { private get; set; }

    /* Public Method -------------------------------------*/

    /* Protected & Private Method ------------------------*/

    ////////////////////////////////////////
    /// <summary>
    /// 通信情報クラス.
    /// </summary>
    private sealed class cConnectInfo
    {
        /* Public Method -------------------------------------*/

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public cConnectInfo()
        {
            // Reset leaves a new instance with no data and IsConnect set to true before any reply
            // has arrived.
            Reset();
        }

        /// <summary>
        /// 通信タイプ.
        /// </summary>
        public cServerConnectManager.eConnectType Type { get; set; }

        /// <summary>
        /// 受信データ.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 通信状態.
        /// </summary>
        public bool IsConnect { get; set; }

        /// <summary>
        /// Clears the payload and marks the connection as live again; Type keeps its last value.
        /// Notify overwrites all three properties on each ConnectFinished message.
        /// </summary>
        public void Reset()
        {
            Data = null;
            IsConnect = true;
        }
    }

    ////////////////////////////////////////

    /// <summary>
    /// 開始.
    /// </summary>
    protected override void Start()
    {
        base.Start();


        // An UpdownUI object already in the scene is reused; otherwise the prefab is instantiated.
        // Either way it needs a child also named UpdownUI that carries cUISetting, because
        // GetComponent is called on the Find result without a null check.
        GameObject update_down_ui = GameObject.Find("UpdownUI");
        if(update_down_ui == null)
        {
            update_down_ui = GameObject.Instantiate((GameObject)Resources.Load("Prefab/UI/UpdownUI"));
        }
        m_UpdownUI = update_down_ui.transform.Find("UpdownUI").GetComponent<cUISetting>();

        if(_PlayMakerFSM != null)
        {
            // The FSM int is fetched only once, and only when an FSM is attached; it starts at
            // Home (0) each time this scene starts.
            if (m_AllocateValue == null)
            {
                m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");
                m_AllocateValue.Value = (int)eAllocationType.Home;
            }

        }

        // 所持アイテム取得Api
        if (cSystem.PrefMgr.UserData.Basic != null)
        {
            // The reply is handled in Notify's GetItem case, which shows the stamina item count
            // and name and then fires TRANSITION. No request goes out when Basic user data is
            // null.
            cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);
        }

        // Each master table is requested only when its local count is zero, so a table that is
        // already loaded costs no request. The replies are stored by the matching Notify cases.
        if (cSystem.DatabaseMgr.StaminaExtensionsCount() == 0)
        {
            cSystem.ServerMgr.Connect_GetMstStaminaExtensions(this);
        }

        if (cSystem.DatabaseMgr.GetItemDataCount() == 0)
        {
            cSystem.ServerMgr.Connect_GetMstItems(this);
        }

        if (cSystem.DatabaseMgr.GetShopItemDataCount() == 0)
        {
            cSystem.ServerMgr.Connect_GetMstShopItems(this);
        }

        if (cSystem.DatabaseMgr.GetMstCommonsCount() == 0)
        {
            cSystem.ServerMgr.Connect_GetMstCommons(this);
        }

        // [NOTE] アセットのロード処理
        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        // These two sound prefabs back OnPlaySE and OnPlaySECancel; if a load gives null, that
        // method returns without playing anything.
        m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        /* BGM 変更 --------------------------------------*/
        cSystem.ChangeSound(this, cSystem.eBgmType.Home);
        /*------------------------------------------------*/

        m_WebViewURL = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
        // The terms URL is the server domain followed by CVal.WV_LAWS; OnShowWebView opens it.
        m_WebViewURL += CVal.WV_LAWS;

        /* Log 送信(724001) -------------------------------------*/
        cSystem.SetBehaviorLog(724001, "ショップ：遷移");
        /*------------------------------------------------*/
    }

    /// <summary>
    /// タイトルシーンに遷移.
    /// </summary>
    public void OnSceneChangeTitle()
    {
        cSystem.SceneCtrl.LoadScene("Title", true);
    }

    /// <summary>
    /// メインゲームシーンに遷移.
    /// </summary>
    public void OnSceneChangeMainGame()
    {
        cSystem.SceneCtrl.LoadScene("Maingame", true);
    }

    /// <summary>
    /// 通知.
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Only a non-null subject that has SubjectData is examined. base.Notify is still called in
        // every case, and its result is what this method returns.
        if(subject && subject.SubjectData != null)
        {
            if(subject is cServerConnectManager)
            {
                // Messages are handled in queue order. A continue inside the inner switch skips
                // the rest of that message and moves on to the next one.
                for(int a = 0; a < subject.SubjectData.Count(); a++)
                {
                    switch(subject.SubjectData[a].Command)
                    {
                        case cnxDefine.eSendType.ConnectFinished:
                            // A ConnectFinished message carries Argument[0] = connect type,
                            // Argument[1] = payload and Argument[2] = success flag. All three are
                            // stored before the type switch.
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[a].Argument[0];
                            m_ConnectInfo.Data = subject.SubjectData[a].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[a].Argument[2];

                            switch(m_ConnectInfo.Type)
                            {
                                case cServerConnectManager.eConnectType.GetMstCommons:
                                    // The as-cast gives null when the payload is of another type;
                                    // the commons table is then left untouched.
                                    cServerConnectManager.cReceiveGetMstCommons getmstcommons = subject.SubjectData[a].Argument[1] as cServerConnectManager.cReceiveGetMstCommons;
                                    if(getmstcommons != null)
                                    {
                                        Debug.Log("コモンマスター:" + getmstcommons.result + "\n");
                                        cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitCommons(getmstcommons));
                                    }
                                    break;

                                /* 所持アイテム情報 ---------------------------------------------------------*/
                                case cServerConnectManager.eConnectType.GetItem:
                                    Debug.Log("[Info] 所持アイテム情報の更新");

                                    cServerConnectManager.cReceiveGetItem getitem = subject.SubjectData[a].Argument[1] as cServerConnectManager.cReceiveGetItem;
                                    if(getitem == null)
                                    {
                                        Debug.LogWarning("所持アイテム情報の更新に失敗しました。");
                                        // Leaving through continue also skips TransitionFSM, so
                                        // the FSM does not move on when the item list cannot be
                                        // read.
                                        continue;
                                    }

                                    cSystem.PrefMgr.UserData.InitUserItem(getitem);

                                    m_ItemCnt = 0; // 初期化

                                    m_ItemName = string.Empty;

                                    // Takes the first owned item whose item_type is 3 and stops
                                    // there. For example, items [type 1, type 3 with item_num 5]
                                    // give m_ItemCnt = 5. With no type-3 item the count stays 0
                                    // and the name stays empty.
                                    for(int k = 0; k < cSystem.PrefMgr.UserData.UserItem.Num; k++)
                                    {
                                        if (!(cSystem.PrefMgr.UserData.UserItem.Data[k].item_type == 3))
                                        {
                                            continue;
                                        }

                                        /* スタミナ回復アイテムの場合 -------------------------*/
                                        m_ItemCnt = cSystem.PrefMgr.UserData.UserItem.Data[k].item_num;

                                        // If the item master has no entry for that id, itemData is
                                        // null and the name label will show an empty string.
                                        cServerConnectManager.cItemData itemData = cSystem.DatabaseMgr.GetItemInfo(cSystem.PrefMgr.UserData.UserItem.Data[k].item_id);

                                        if(itemData != null)
                                        {
                                            m_ItemName = itemData.item_name;
                                        }

                                        break;
                                    }

                                    /* 所持アイテムの個数 ---------------------------------*/
                                    Transform userItemNum = transform.Find("Canvas/Monetize/Stamina/Button/ItemNum");

                                    if(userItemNum != null)
                                    {
                                        Text text = userItemNum.GetComponent<Text>();
                                        if(text != null)
                                        {
                                            text.Text(m_ItemCnt);
                                        }
                                    }

                                    /* アイテム名を設定 -----------------------------------*/
                                    Transform staminaItemNum = transform.Find("Canvas/Monetize/Stamina/List/ScrollView/Content/StaminaItem/Image/CostTitle");

                                    if(staminaItemNum != null)
                                    {
                                        Text text = staminaItemNum.GetComponent<Text>();

                                        if(text != null)
                                        {
                                            text.text = m_ItemName;
                                        }
                                    }

                                    // The FSM advances only after both labels have been set from
                                    // this reply.
                                    TransitionFSM("TRANSITION");

                                    break;
                                /*--------------------------------------------------------------------------*/

                                /* カードデータ取得 ----------------------------------------------*/
                                case cServerConnectManager.eConnectType.GetCard:
                                    Debug.Log("[Info] 通信完了 GetCard");

                                    cServerConnectManager.cReceiveGetCard getcard = subject.SubjectData[a].Argument[1] as cServerConnectManager.cReceiveGetCard;
                                    if(getcard == null)
                                    {
                                        Debug.LogWarning("所持カード情報の更新に失敗しました。");
                                        // A payload of another type skips InitUserCard and the
                                        // transition, so the FSM stays where it is.
                                        continue;
                                    }

                                    cSystem.PrefMgr.UserData.InitUserCard(getcard);

                                    TransitionFSM("TRANSITION");

                                    break;

                                /* アイテムマスター取得 ------------------------------------------*/
                                case cServerConnectManager.eConnectType.GetMstItems:
                                    cServerConnectManager.cReceiveGetMasterItemData getMstItems = subject.SubjectData[a].Argument[1] as cServerConnectManager.cReceiveGetMasterItemData;
                                    cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitItemData(getMstItems));
                                    break;

                                /* ショップマスター取得 ------------------------------------------*/
                                case cServerConnectManager.eConnectType.GetMstShopItems:
                                    cServerConnectManager.cReceiveGetMstShopItems getMstShopItems = subject.SubjectData[a].Argument[1] as cServerConnectManager.cReceiveGetMstShopItems;
                                    if(getMstShopItems != null)
                                    {
                                        Debug.Log("ショップマスター:" + getMstShopItems.result + "\n");
                                        cSystem.ThreadMgr.Play(cSystem.DatabaseMgr.InitShopData(getMstShopItems));
                                    }
                                    break;

                                /* 支払い情報 ------------------------------------------*/
                                case cServerConnectManager.eConnectType.GetPaymentInfo:
                                    cServerConnectManager.cReceiveGetPaymentInfo getPaymentInfo = subject.SubjectData[a].Argument[1] as cServerConnectManager.cReceiveGetPaymentInfo;
                                    // A payload of another type is null: nothing is logged and the FSM moves on.
                                    if (getPaymentInfo != null)
                                    {
                                        Debug.Log("[Info] 通信 GetPaymentInfo result:" + getPaymentInfo.result + "\n");
                                    }

                                    cSystem.PrefMgr.UserData.InitPaymentInfo(getPaymentInfo);

                                    // The transition fires whether or not the payload could be
                                    // read.
                                    TransitionFSM("TRANSITION");
                                    break;

                                /* 所持枠拡張 ------------------------------------------*/
                                case cServerConnectManager.eConnectType.TrainNumExtensionRun:

                                    Debug.Log("[Info] 通信 TrainNumExtensionRun");
                                    // Hides the connection display before the reply is examined,
                                    // so it is cleared on every path below.
                                    InvisibleConnect();

                                    // The behavior log that follows runs before InitUserData, so
                                    // Basic still holds the old StorageMax and Icoca. The log
                                    // therefore records "old->new" pairs, for example
                                    // Storage[40->45].
                                    cServerConnectManager.cReceiveTrainNumExtensionRun getStaminaExtensions = subject.SubjectData[a].Argument[1] as cServerConnectManager.cReceiveTrainNumExtensionRun;
                                    if(getStaminaExtensions == null)
                                    {
                                        Debug.LogWarning("[Info] 通信 TrainNumExtensionRun 戻り値の変換に失敗しました。 通信データを確認して下さい。");
                                        // A reply that cannot be read shows an error popup whose
                                        // OK fires ERROR. The continue skips updating user data
                                        // and SetTopUI.
                                        CreatePopup_SingleButton("確認", "予期せぬエラーが発生しました!\nしばらくしてから再度お試しください!", "OK", () => {
                                            TransitionFSM("ERROR");
                                        });
                                        continue;
                                    }

                                    /* 拡張ログ -------------------------------------------*/
                                    cSystem.SetBehaviorLog(724302, "ショップ拡張：購入" +
                                        "_Storage[" + cSystem.PrefMgr.UserData.Basic.StorageMax + "->" + getStaminaExtensions.user_data.storage_max + 
                                        "]IC[" + cSystem.PrefMgr.UserData.Basic.Icoca + "->" + getStaminaExtensions.user_data.icoca + "]", true);
                                    /*---------------------------------------------------*/

                                    // 戻り値をデーターに反映 
                                    cSystem.PrefMgr.UserData.InitUserData(getStaminaExtensions.user_data);

                                    // 消費アイテムタイプの判別
                                    if(getStaminaExtensions.code == ERROR_CODE_ICOCA || getStaminaExtensions.code == ERROR_CODE_ITEM)
                                    {
                                        // 処理失敗
                                        CreatePopup_SingleButton("確認", "[エラーコード:" + getStaminaExtensions.code +"]\n予期せぬエラーが発生しました!", "OK", () => {
                                            // Only codes 38001 and 38003 are treated as failure
                                            // here; any other code, 38002 and 38004 included,
                                            // takes the success path. User data has already been
                                            // replaced from the reply in either case.
                                            TransitionFSM("ERROR");
                                        });
                                    }
                                    else
                                    {
                                        // 処理成功
						                m_StorageMax = cSystem.PrefMgr.UserData.Basic.StorageMax;

						            	// Only the current-slot label is refreshed here; the
						            	// remaining-slot label and the button states are set only
						            	// by Extensiond_ChangeLayout.
						            	m_ExtensionNow.Text(m_StorageMax);

                                        // ポップアップ表示
                                        CreatePopup_SingleButton("確認", "列車の所持枠が" + cSystem.DatabaseMgr.GetStaminaExtensionsData(EXTENSION_ID).increase_value.ToString() + "増えました！", "OK", () => {
                                            // The success message states the master's
                                            // increase_value for extension id 3. Pressing OK fires
                                            // TRANSITION.
                                            TransitionFSM("TRANSITION");
                                        });
                                    }

                                    if(m_UpdownUI != null)
                                    {
                                        // Called for both failure codes and success, but not when
                                        // the payload could not be read.
                                        m_UpdownUI.SetTopUI();
                                    }
                                    break;
                            }
                            break;

                        case cnxDefine.eSendType.ConnectError:
                            // ConnectError, ServerError and MasterUpdate only hide the connection
                            // display; ConnectTimeOut does nothing here, and none of them fires an
                            // FSM event.
                            InvisibleConnect();
                            break;
                        case cnxDefine.eSendType.ConnectTimeOut:
                            break;
                        case cnxDefine.eSendType.ServerError:
                            InvisibleConnect();
                            break;
                        case cnxDefine.eSendType.MasterUpdate:
                            InvisibleConnect();
                            break;
                    }
                }
            }
            else if(subject is cAssetBundleManager)
            {
                for(int a = 0; a < subject.SubjectData.Count(); a++)
                {
                    switch(subject.SubjectData[a].Command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:
                            // For asset-bundle messages, Argument[0] is a loaded prefab. Messages
                            // whose prefab is missing or has no AudioSource are ignored.
                            var soundPrefab = subject.SubjectData[a].Argument[0] as GameObject;
                            var audioSource = soundPrefab ? soundPrefab.GetComponent<AudioSource>() : null;
                            if(audioSource != null)
                            {
                                // A source whose name starts with "bgm" switches to the Main
                                // snapshot, turns the listener on, is registered and starts
                                // playing as BGM. Any other source is only registered.
                                if(audioSource.name.StartsWith("bgm"))
                                {
                                    cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
                                    cSystem.AudioMgr.ActiveListener(true);
                                    cSystem.AudioMgr.RegisterDirect(audioSource);
                                    cSystem.AudioMgr.PlayBGM(audioSource.name);
                                }
                                else
                                {
                                    cSystem.AudioMgr.RegisterDirect(audioSource);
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
    /// ICクレジット詳細画面へ
    /// </summary>
    public void OnIC_ShopBtn()
    {
        // Looks for a cFade on "Fade/Image". When there is none, the IC shop scene loads at once
        // without a fade.
        cFade fade = null;

		Transform targetTransform = transform.Find("Fade/Image");

		if (targetTransform != null)
		{
			fade = targetTransform.GetComponent<cFade>();
		}

        if (fade != null)
        {
            /* フェード終了時処理を登録 */
            fade.ClearFadeOutCompleteEvent();

            // Earlier fade-out callbacks are cleared first so only this scene load runs when the
            // fade ends.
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
    /// スタミナ回復詳細画面へ
    /// </summary>
    public void OnStaminaRecoveryBtn()
    {
        // Same fade-then-load pattern as OnIC_ShopBtn, but the target is the stamina recovery
        // scene.
        cFade fade = null;

		Transform targetTransform = transform.Find("Fade/Image");

		if (targetTransform != null)
		{
			fade = targetTransform.GetComponent<cFade>();
		}

        if (fade != null)
        {
            /* フェード終了時処理を登録 */
            fade.ClearFadeOutCompleteEvent();

            fade.AttachFadeOutCompleteEvent(() =>
            {
                cSystem.SceneCtrl.LoadLevel("StaminaRecovery", true);
            });

            fade.FadeOut();
        }
        else
        {
            cSystem.SceneCtrl.LoadLevel("StaminaRecovery", true);
        }
    }

    /// <summary>
    /// 所持カードの情報アップデート
    /// </summary>
    private void Send_GetUserTrainCardApi()
    {
        // Turns on the connection display before the request is sent for the user's train cards.
        VisibleConnectWithTouchNG();
        cSystem.ServerMgr.Connect_GetUserTrainCard(this, cSystem.PrefMgr.UserData.Basic.UserId);
    }

    /// <summary>
    /// 所持枠拡張：初期化処理
    /// </summary>
    private void Extensiond_Initialize()
    {
        // データ作成
        cServerConnectManager.cStaminaExtensions data = cSystem.DatabaseMgr.GetStaminaExtensionsData(EXATENSION_ID);

        // The limit starts at 0, so a missing "EXTENSION_LIMIT_MAX" row or a value that will not
        // parse leaves it at 0. A stored value of "50" gives 50.
        m_ExtensionLimitMax = 0;
        cServerConnectManager.cMstCommons datum = cSystem.DatabaseMgr.GetMstCommons("EXTENSION_LIMIT_MAX");
        if(datum != null)
        {
            int.TryParse(datum.value, out m_ExtensionLimitMax);
        }
        if (m_ExtensionMax != null)
		{
            m_ExtensionMax.text = m_ExtensionLimitMax.ToString();
		}

        // Unlike the cost, the plus count is not reset first. When the extension master row is
        // missing it keeps its previous value, 0 on first use.
        if(data != null) m_ExtensionPlusCount = data.increase_value;
        if (m_ExtensionPlus != null)
		{
            m_ExtensionPlus.text = "+" + m_ExtensionPlusCount.ToString();
		}

        // With no master row the cost is 0, so Extensiond_ChangeLayout never takes its
        // not-enough-IC branch.
        m_ExtensionCost = 0;
        if(data != null) m_ExtensionCost = data.cost;
        if (m_ExtensionCostCount != null)
		{
            m_ExtensionCostCount.text = m_ExtensionCost.ToString();
		}

        /* 拡張ショップ遷移ログ送信(724301) -------------------------------------*/
        cSystem.SetBehaviorLog(724301, "ショップ拡張：遷移");
        /*------------------------------------------------*/

        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 所持枠拡張：レイアウト変更
    /// </summary>
    private void Extensiond_ChangeLayout()
    {
        /* 最大枠数の表示 ------------------------*/
        m_StorageMax = cSystem.PrefMgr.UserData.Basic.StorageMax;
        if (m_ExtensionNow != null)
		{
			// StorageMax comes from the cached user data and is the value the remaining-slot count
			// below is based on.
			m_ExtensionNow.Text(m_StorageMax);
		}
        /*---------------------------------------*/

        /* 残り枠数の表示 ------------------------*/
        m_ExtensionRemaining.Text(m_ExtensionLimitMax - m_StorageMax);
        /*---------------------------------------*/

        /* 現在のコインとアイテムの所持数に応じて表示を変える --*/
        // コイン数 所持コイン数より枠拡張のコスト数の方が大きい場合
        if(cSystem.PrefMgr.UserData.Basic.Icoca < m_ExtensionCost)
        {
            /* ICクレジットが足りない場合 --------------------*/
            if(m_ExtensionButton != null)
            {
                // The IC check comes before the limit check, so a player at the limit who also
                // lacks IC sees the IC-charge button and the normal message. For example, Icoca 30
                // with cost 50 lands here whatever StorageMax is.
                m_ExtensionButton.interactable = false;
            }
            if(m_ExtensionButton != null)
            {
                // The extension button is disabled and also hidden, leaving only the IC-charge
                // button.
                cExtensions.SafeSetActivate(m_ExtensionButton, false);
            }

            if(m_ExtensionIcBuyButton != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionIcBuyButton, true);
            }

            if(m_ExtensionDefaultMessage != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionDefaultMessage, true);
            }

            if(m_ExtensionLimitMaxMessage != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionLimitMaxMessage, false);
            }
            /*-----------------------------------------------*/
        }
        //  枠拡張が最大の場合
        else if(cSystem.PrefMgr.UserData.Basic.StorageMax >= m_ExtensionLimitMax)
        {
            /* ICクレジット、アイテムが足りない場合 ----------*/
            if(m_ExtensionButton != null)
            {
                // At or above the limit the button stays visible but cannot be pressed, the limit
                // message replaces the normal one, and the plus and cost labels are set to "0".
                // With limit 50, StorageMax 50 lands here; with limit 0 every StorageMax does.
                m_ExtensionButton.interactable = false;
            }
            if(m_ExtensionButton != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionButton, true);
            }

            if(m_ExtensionIcBuyButton != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionIcBuyButton, false);
            }

            if(m_ExtensionDefaultMessage != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionDefaultMessage, false);
            }

            if(m_ExtensionLimitMaxMessage != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionLimitMaxMessage, true);
            }

            if(m_ExtensionPlus != null)
            {
                m_ExtensionPlus.text = "0";
            }

            if(m_ExtensionCostCount != null)
            {
                m_ExtensionCostCount.text = "0";
            }
            /*-----------------------------------------------*/
        }
        else
        {
            /* 問題ない場合 ---------------------------------*/
            if(m_ExtensionButton != null)
            {
                // Only this branch leaves the extension button pressable: enough IC and StorageMax
                // below the limit, for example Icoca 100, cost 50, StorageMax 40, limit 50.
                m_ExtensionButton.interactable = true;
            }
            if(m_ExtensionButton != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionButton, true);
            }

            if(m_ExtensionIcBuyButton != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionIcBuyButton, false);
            }

            if(m_ExtensionDefaultMessage != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionDefaultMessage, true);
            }

            if(m_ExtensionLimitMaxMessage != null)
            {
                cExtensions.SafeSetActivate(m_ExtensionLimitMaxMessage, false);
            }
            /*-----------------------------------------------*/
        }
        /*------------------------------------------------*/
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 所持枠拡張：選択用のポップアップ表示
    /// </summary>
    private void Extensiond_PopupOpen()
    {
        // ポップアップ作成
        cPopup popup = CreatePopup_TwinButton("確認", "　　を使用して\n列車の所持枠を" + cSystem.DatabaseMgr.GetStaminaExtensionsData(EXTENSION_ID).increase_value.ToString() + "増やしますか？",
            "キャンセル", "OK",
            () => {
                // Cancel fires BACK; the left button also plays the cancel sound set up in
                // CreatePopup_TwinButton.
                TransitionFSM("BACK");
            },
            () => {
                // The limit is read again from the commons table when OK is pressed, not taken
                // from m_ExtensionLimitMax. A missing or unparsable value gives 0, which every
                // StorageMax meets, so the "at maximum" popup is shown.
                cServerConnectManager.cMstCommons lmtmax_item = cSystem.DatabaseMgr.GetMstCommons("EXTENSION_LIMIT_MAX");
                int limit_max = 0;
                if (lmtmax_item != null)
                {
                    int.TryParse(lmtmax_item.value, out limit_max);
                }

                // 列車所持枠の最大値より現在の所持枠の方が多いかイコールだった場合　もしくはクライアント側からの所持枠数に誤りが無いか
                if(cSystem.PrefMgr.UserData.Basic.StorageMax >= limit_max)
                {
                    // StorageMax 50 with limit 50 ends here and fires BACK from the popup;
                    // StorageMax 49 goes to TRANSITION instead.
                    CreatePopup_SingleButton("確認", "列車所持枠が最大です。", "OK", () => {
                        TransitionFSM("BACK");
                    });
                }
                else
                {
                    TransitionFSM("TRANSITION");
                }
            }
        );

        //  ICクレジットアニメーションの作成
        if (popup != null)
        {
            // Each popup gets its own copy of the IC credit base image. If the popup has no
            // "Frame" child, the copy is neither parented nor activated.
            GameObject IC_Credit_Anim = GameObject.Instantiate(m_pIC_Credit);
            Transform content_trans = popup.transform.Find("Frame");
            if (content_trans != null)
            {
                cExtensions.SafeSetParent(IC_Credit_Anim, content_trans);
                // Placed on the popup frame at local (-68, 52, 0), scaled to 0.3. The body text
                // starts with blank space before "を使用して".
                cExtensions.SetLocalPosition(IC_Credit_Anim, -68, 52, 0);
                cExtensions.SetLocalScale(IC_Credit_Anim, 0.3f, 0.3f, 0.3f);
                IC_Credit_Anim.SetActive(true);
            }
        }
        //------------------------------------------------------//
    }

    /// <summary>
    /// 所持枠拡張：ステータス増加用Api発行
    /// </summary>
    private void Send_ExtensionsApi()
    {
        // クレジット数がデータの拡張費用よりも下だった場合
        if(cSystem.PrefMgr.UserData.Basic.Icoca < cSystem.DatabaseMgr.GetStaminaExtensionsData(EXTENSION_ID).cost)
        {
            // The IC check uses the cached user data against the master cost for extension id 3.
            // ERROR is fired at once below and again when this popup's OK is pressed.
            CreatePopup_SingleButton("確認", "ICが不足しています!", "OK", () => {
                TransitionFSM("ERROR");
            });

            Debug.Log("[Info] ICが不足している為、所持枠を拡張する事が出来ません。");
            TransitionFSM("ERROR");
            return;
        }
        // The request goes out and the FSM advances right away, without waiting; the server's
        // answer is handled in Notify's TrainNumExtensionRun case. For example, Icoca 100 against
        // cost 50 reaches this line.
        cSystem.ServerMgr.Connect_TrainNumExtensionRun(this, cSystem.PrefMgr.UserData.Basic.UserId, EXTENSION_ID);
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// コインショップボタンON.
    /// </summary>
    public void OnCoinShopBtn()
    {
        // Same fade-then-load pattern as OnIC_ShopBtn, but the target is the coin shop scene.
        cFade fade = null;

        Transform targetTransform =  transform.Find("Fade/Image");

        if(targetTransform != null)
        {
            fade = targetTransform.GetComponent<cFade>();
        }

        if(fade != null)
        {
            /* フェード終了時処理を登録 */
            fade.ClearFadeOutCompleteEvent();

            fade.AttachFadeOutCompleteEvent(() =>
            {
                cSystem.SceneCtrl.LoadLevel("Coin_Shop",true);
            });

            fade.FadeOut();
        }
        else
        {
            cSystem.SceneCtrl.LoadLevel("Coin_Shop", true);
        }
    }


    /// <summary>
    /// 前の画面に戻る.
    /// </summary>
    public void OnBtnBack()
    {
        // Returns to Menu only when the previous scene name is exactly "Menu"; any other value
        // goes to Main.
        if(cSystem.SceneCtrl.PrevSceneName == "Menu")
        {
            cSystem.SceneCtrl.LoadLevel("Menu", true);
        }
        else
        {
            cSystem.SceneCtrl.LoadLevel("Main", true);
        }
    }

    /// <summary>
    /// WEBビューを表示する
    /// </summary>
    /// <param name="obj"></param>
    public void OnShowWebView(GameObject obj)
    {
        // プレファブから複製されているオブジェクトは全て削除
        if (m_WebViewObj)
        {
            // Any earlier web view object is destroyed first, so one scene instance holds at most
            // one at a time.
            Destroy(m_WebViewObj);
        }

        // WEBビュー用の表示箇所を作る
        m_WebViewObj = new GameObject(WABVIEW_POPUP_OBJECT_NAME);

        // WEBビューの親オブジェクトを設定
        m_WebViewObj.transform.SetParent(obj.transform, false);

        // 自身の大きさ
        RectTransform rect = obj.GetComponent<RectTransform>();

        // オブジェクトにコンポーネントを追加
        cWebViewController2 ctrl = m_WebViewObj.AddComponent<cWebViewController2>();

        // 座標
        var webViewRectArea = new Rect(
            obj.transform.position.x + (rect.rect.xMin * obj.transform.lossyScale.x),
            Screen.height - (obj.transform.position.y + (rect.rect.yMax * obj.transform.lossyScale.y)),
            Screen.width - (obj.transform.position.x + (rect.rect.xMax * obj.transform.lossyScale.x)),
            (obj.transform.position.y + (rect.rect.yMin * obj.transform.lossyScale.y))
            );

        // Margins are measured in from each screen edge, with world positions treated as screen
        // pixels. For example, obj at (540, 960), rect x from -500 to 500 and y from -800 to 800,
        // scale 1, on a 1080x1920 screen gives left 40, top 1920-(960+800)=160, right
        // 1080-(540+500)=40, bottom 960-800=160.
        ctrl.Margins = webViewRectArea;
        ctrl.Show(m_WebViewURL);
    }

    /// <summary>
    /// WEBビューを閉じる
    /// </summary>
    /// <param name="obj"></param>
    public void OnHideWabViewPopUp(GameObject obj)
    {
        // With no open web view there is nothing to close, so the call does nothing.
        if (!m_WebViewObj)
            return;
        
        cWebViewController2 webview_ctrl = m_WebViewObj.GetComponent<cWebViewController2>();
        // The controller is closed before its object is destroyed. The field is then cleared so
        // the next OnShowWebView has nothing to destroy.
        webview_ctrl.Close();
        Destroy (m_WebViewObj);
        m_WebViewObj = null;
    }

    /// <summary>
    /// ボタン１つ型ポップアップ作成
    /// </summary>
    /// <returns></returns>
    public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityAction action)
    {
        // If no popup can be created, null is returned and the action never runs; the callers here
        // do not check the result.
        cPopup result = CreateGeneralPurposePopup();

        if (result)
        {

            result.IsManualHeightChange = false;
            result.PopType = cPopup.ePopType.ScaleTV;
            // An empty or null caption hides the caption area instead of showing a blank title.
            result.ActivateCaption(!string.IsNullOrEmpty(caption));
            if (!string.IsNullOrEmpty(caption))
            {
                result.SetCaptionMessage(caption);
            }
            result.ActivateBody(true);
            result.SetBodyMessage(body);
            result.SetBodyFontSize(28);
            result.SetVisibleLeftButton(false);
            result.SetVisibleRightButton(true);
            result.SetVisibleCloseButton(false);
            // Earlier handlers on all three buttons are cleared so that only this action is
            // attached. Only the right button is visible and used.
            result.ClearLeftButtonEvent();
            result.ClearRightButtonEvent();
            result.ClearCloseButtonEvent();
            result.SetRightButtonMessage(button);
            result.SetRightButtonEvent(action);
            // The right button plays the OK sound in addition to running the given action.
            result.SetRightButtonClickEvent(OnPlaySE);
            result.Open();
        }

        return result;
    }

    /// <summary>
    /// ボタン２つ型ポップアップ
    /// </summary>
    /// <param name="caption"></param>
    /// <param name="body"></param>
    /// <param name="left_button"></param>
    /// <param name="right_button"></param>
    /// <param name="left_action"></param>
    /// <param name="right_action"></param>
    /// <returns></returns>
    public cPopup CreatePopup_TwinButton(string caption, string body, string left_button, string right_button, UnityAction left_action, UnityAction right_action)
    {
        // Built like CreatePopup_SingleButton, except that both the left and right buttons are
        // shown, each with its own label and action.
        cPopup result = CreateGeneralPurposePopup();

        if (result)
        {
            result.IsManualHeightChange = false;
            result.PopType = cPopup.ePopType.ScaleTV;
            result.ActivateCaption(!string.IsNullOrEmpty(caption));
            if (!string.IsNullOrEmpty(caption))
            {
                result.SetCaptionMessage(caption);
            }
            result.ActivateBody(true);
            result.SetBodyMessage(body);
            result.SetBodyFontSize(28);
            result.SetVisibleLeftButton(true);
            result.SetVisibleRightButton(true);
            result.SetVisibleCloseButton(false);
            result.ClearLeftButtonEvent();
            result.ClearRightButtonEvent();
            result.ClearCloseButtonEvent();
            result.SetLeftButtonMessage(left_button);
            result.SetRightButtonMessage(right_button);
            result.SetLeftButtonEvent(left_action);
            result.SetRightButtonEvent(right_action);
            // The left button plays the cancel sound and the right button the OK sound, alongside
            // their actions.
            result.SetLeftButtonClickEvent(OnPlaySECancel);
            result.SetRightButtonClickEvent(OnPlaySE);
            result.Open();
        }

        return result;
    }

    /// <summary>
    /// Each call creates a new instance of the OK sound prefab and passes its AudioSource to
    /// AudioMgr.Play. It returns silently when the prefab failed to load in Start.
    /// </summary>
    public void OnPlaySE()
    {
        if (!m_SoundPrefabOk)
            return;

        GameObject tmp = GameObject.Instantiate(m_SoundPrefabOk) as GameObject;
        AudioSource audio = tmp.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(audio);
    }

    /// <summary>
    /// Works the same way as OnPlaySE, using the cancel sound prefab.
    /// </summary>
    public void OnPlaySECancel()
    {
        if (!m_SoundPrefabCancel)
            return;

        GameObject tmp = GameObject.Instantiate(m_SoundPrefabCancel) as GameObject;
        AudioSource audio = tmp.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(audio);
    }

    ////////////////////////////////////////

} // class cSceneMonetize
