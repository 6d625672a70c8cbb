/*
 * Runs the gacha screen as a component whose PlayMaker FSM calls its private On* handlers. To know
 * which lot, card count and payment are active, it reads the FSM variables LotType, LotCount and
 * PaymentType. Start requests the lot list, and Notify chains the server replies (lot list, then
 * items, then train cards) until Action_Initialize builds per-lot drop odds and fires the first
 * FSM transition. A GreenWindowStart reply updates balances, fills the result card slots and
 * requests an effect prefab; when that prefab loads, its Init, Pause and Finished events are wired
 * back into FSM transitions. Nested classes hold per-lot costs and banners and the rounded odds,
 * and the limited-time lot counts its draws against a server limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CielaSpike;
using HutongGames.PlayMaker;
using Library.Common;
using static Library.Common.cnxDefine;
using Library.DesignPattern;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The screen is driven from outside: the FSM invokes the private handlers by name, and the server
/// and asset-bundle managers report back through Notify, so most methods run in whatever order the
/// FSM states dictate.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene Main")]
public class cSceneGacha : cScene
{
#region メンバ

    #region ユーザーインターフェース関連

    [Header("ユーザーインターフェース関連")]
    [SerializeField]
    private cNormalLotInfo m_NormalUI;// 通常ガチャUI情報
    [SerializeField]
    private cLimitLotInfo m_GoldUI;// 課金ガチャUI情報
    [SerializeField]
    private cLimitLotInfo m_MemorialUI;// 記念ガチャUI情報
    [SerializeField, TooltipAttribute("単発リトライ演出")]
    private GameObject[] m_ResultOnceEffect = new GameObject[Enum.GetNames(typeof(eConditionType)).Length]; // 単発リトライ演出
    [SerializeField, TooltipAttribute("11連リトライ演出")]
    private GameObject[] m_ResultMultiEffect = new GameObject[Enum.GetNames(typeof(eConditionType)).Length];// 11連リトライ演出

    [Space(10)]
    [SerializeField, TooltipAttribute("IC")]
    private PlayMakerFSM m_PopupIcCredit;
    [SerializeField, TooltipAttribute("コイン")]
    private PlayMakerFSM m_PopupCoin;
    [SerializeField, TooltipAttribute("チケット")]
    private PlayMakerFSM m_PopupTicket;
    /// <summary>
    /// Only checked for presence in OnLot_Odds; a missing reference makes that handler do nothing.
    /// </summary>
    [SerializeField, TooltipAttribute("提供割合")]
    private PlayMakerFSM m_PopupOdds;

    [Space(10)]
    [SerializeField, TooltipAttribute("単発ガチャ結果")]
    private cLotResultCardItem_Main m_ResultOnce;
    [SerializeField, TooltipAttribute("単発ガチャリトライコスト画像")]
    private Image m_ResultOnceCostImage;
    [SerializeField, TooltipAttribute("単発ガチャリトライコスト数")]
    private cNumber m_ResultOnceCostCount;
    [Space(5)]
    [SerializeField, TooltipAttribute("11連ガチャ結果(11連目)")]
    private cLotResultCardItem_Main m_ResultMultiEleven;
    [SerializeField, ReorderableList]
    private cResultMultiIconList m_ResultMultiIcons;
    [SerializeField, TooltipAttribute("11連ガチャリトライコスト画像")]
    private Image m_ResultMultiCostImage;
    [SerializeField, TooltipAttribute("11連ガチャリトライコスト数")]
    private cNumber m_ResultMultiCostCount;

    [Header("保留項目 (後にAssetBundle化？)")]
    [SerializeField, TooltipAttribute("IC")]
    private Sprite m_SpriteIcCredit = null;
    [SerializeField, TooltipAttribute("コイン")]
    private Sprite m_SpriteCoin = null;
    [SerializeField, TooltipAttribute("パスチケット")]
    private Sprite m_SpritePassTicket = null;

    #endregion

    #region チュートリアル関連
    
    [Header("チュートリアル関連")]
    [SerializeField, TooltipAttribute("操作クラス")]
    private cLobbyTutorialController m_TutorialController = null;

    #endregion

    [Header("webview")]
    [SerializeField]
    private RectTransform m_rtWebViewTgt = null;

    // ヘッダー/フッタ
    private GameObject m_UpdownObject = null;
    /// <summary>
    /// Cached in Start from the header/footer object; stays null if that object has no cUISetting,
    /// and every use checks it.
    /// </summary>
    private cUISetting m_UpdownSetting = null;
	
    /// <summary>
    /// Set to "TRANSITION" in Start and cleared by Action_Initialize after firing it. Only the
    /// first GetCard reply therefore starts the initialization coroutine.
    /// </summary>
    private string m_InitAfterTransitionName = string.Empty;// 初期化終了後の遷移先名(初期化が終わるなにもしない)
    /// <summary>
    /// -1 until the first GetItem reply, which clamps it to at least 0. A ticket draw then replaces
    /// it with the server's remaining point value.
    /// </summary>
    private int m_PossessedTicketCount = -1;// 現在所持しているチケットの枚数(演出イベントのために保持しておく)

    /// <summary>
    /// Last lot list from the server. Every gacha_data entry in it was already applied to the lot
    /// settings when the reply arrived.
    /// </summary>
    private cServerConnectManager.cReceiveGetGreenWindowInfo m_GreenWindowInfo = null;// 提供割合
    /// <summary>
    /// Cards of the latest draw in server order; the effect prefab and the result slots are both
    /// filled from this array.
    /// </summary>
    private cServerConnectManager.cGachaCardData[] m_LotData = null;// ガチャ結果
    /// <summary>
    /// Two slots indexed by eNewOld. New is the effect being prepared or played; Old is the
    /// previous one, kept alive until the new one reaches its Pause event.
    /// </summary>
    private cLotEffect[] m_EffectModel = new cLotEffect[Enum.GetNames(typeof(eNewOld)).Length];// 演出ON/OFF
    /// <summary>
    /// Result card slots for the current draw in card order, rebuilt on every GreenWindowStart
    /// reply. The Init event waits until all of them finish loading.
    /// </summary>
    private List<cLotResultCardBase> m_CurrentResultData = new List<cLotResultCardBase>();
    /// <summary>
    /// Condition of the last card in the latest draw, used to pick which retry effect object is
    /// shown.
    /// </summary>
    private eConditionType m_ResultEffectType = eConditionType.Normal;

    // 行動ログ
    private int m_BehaviorID;
    /// <summary>
    /// Log id and text set by the IC and coin OnLot_* handlers. The GreenWindowStart reply appends
    /// the old and new balance to this text, so ticket draws log with whatever values were set
    /// before.
    /// </summary>
    private string m_BehaviorLog;
	
    /// <summary>
    /// Lot id → condition → rounded odds. Action_Initialize rebuilds it from the three configured
    /// lots, and OnLot_Odds looks it up.
    /// </summary>
    private Dictionary<int, Dictionary<eConditionType, cOddInfo>> m_OddsData = new Dictionary<int, Dictionary<eConditionType, cOddInfo>>();
    #region 期間限定ガチャに必要な変数
    [Header("期間限定ガチャ")]
    [SerializeField]
    private GameObject m_goLimitGacha;
    [SerializeField]
    private GameObject m_goRetryBtn;
    [SerializeField]
    private Text m_txBuyLimitText;

    /// <summary>
    /// Server-given maximum of limited draws. The checks here treat 0 as no limit.
    /// </summary>
    private int m_Limit;
    /// <summary>
    /// Limited draws already made. The server sets the starting value and OnLimitedEnd increments
    /// it after each finished draw.
    /// </summary>
    private int m_gacha_cnt;
    /// <summary>
    /// Server id of the limited lot; OnConnectLot uses it when LotType is LimitedMulti.
    /// </summary>
    private int m_LimitLotId;
    /// <summary>
    /// Cards per limited draw. The LotCount getter pushes this value into the FSM while LotType is
    /// LimitedMulti.
    /// </summary>
    private int m_BuyNum;
    /// <summary>
    /// True while the limited lot may still be shown. It becomes false once m_gacha_cnt reaches a
    /// nonzero m_Limit.
    /// </summary>
    private bool m_LimitActive;
    /// <summary>
    /// Tab index recorded by OnLimitedOldState; OnLimitedBack maps 0, 1 and 2 to the SWITCH_1 to
    /// SWITCH_3 transitions.
    /// </summary>
    private int m_OldLotType;

    /// <summary>
    /// Lot id whose odds OnLot_Odds last found. It stays -1 until then and is sent as the gachaid
    /// query value by OnWebViewOpen.
    /// </summary>
    private int _LotId = -1;
    /// <summary>
    /// Lot id resolved by OnConnectLot for the lot being drawn; -1 until that handler runs.
    /// </summary>
    private int LotId_serv = -1;
    #endregion

    /// <summary>
    /// ガチャ種類を取得する
    /// </summary>
    private int LotType
    {
        // Reads the FSM int variable named by the enum label. Callers cast it to eLotConnectType,
        // so the FSM must store those numeric values (0 for None up to 9 for LimitedMulti).
        get { return this.GetIntFSM(LabeledEnumAttribute.GetLabel<eFsmVariableName>(eFsmVariableName.LotType)); }
    }

    /// <summary>
    /// 回数を取得する
    /// </summary>
    private int LotCount
    {
        // Reading this has a side effect for the limited lot, shown below.
        get 
        {
            // 期間限定ガチャだったら
            if(this.LotType == (int)eLotConnectType.LimitedMulti)
            {
                // For LimitedMulti, m_BuyNum is written into the FSM first, so the returned count
                // is always the limited lot's card number and never a value the FSM set earlier.
                this.SetValueFSM(LabeledEnumAttribute.GetLabel<eFsmVariableName>(eFsmVariableName.LotCount), m_BuyNum);
            }
            return this.GetIntFSM(LabeledEnumAttribute.GetLabel<eFsmVariableName>(eFsmVariableName.LotCount));
        }
    }

    /// <summary>
    /// 支払い種別を取得する
    /// </summary>
    private int PaymentType
    {
        // FSM int cast to ePaymentType by SetResultCostValue: 1 is IC, 2 is coin, 3 is ticket, and
        // anything else leaves the cost sprite unchanged.
        get { return this.GetIntFSM(LabeledEnumAttribute.GetLabel<eFsmVariableName>(eFsmVariableName.PaymentType)); }
    }

#endregion



    // 初期化(コンポーネント取得)
    protected override void Start()
    {
        // Base initialization runs before anything here, so any FSM and define access below
        // depends on what the base Start prepared.
        base.Start();

        //////////////////////
        // ヘッダー/フッタ
        //////////////////////
        {
            // The header/footer prefab path comes from the scene or global defines. Its file name
            // without extension is the object name searched for first, so an existing instance is
            // reused.
            string resource_path = GetDefineString(eDefineList.UpdownResourcesPath);
                
            // 作成済みのものを探す
            this.m_UpdownObject = GameObject.Find(Path.GetFileNameWithoutExtension(resource_path));
            // Only instantiates when no object with that name exists. If the resource load fails,
            // the cast yields null and the setting lookup below is skipped.
            if (!this.m_UpdownObject)
            {
                // 無ければ新規作成する
                this.m_UpdownObject = UnityEngine.Object.Instantiate(Resources.Load(resource_path)) as GameObject;
            }
            
            // 見つかったら内容を反映/取得する
            if (this.m_UpdownObject)
            {
                // Searches children as well, so cUISetting may sit anywhere under the
                // header/footer root.
                this.m_UpdownSetting = this.m_UpdownObject.GetComponentInChildren<cUISetting>();
            }
        }

        // 初期化後の遷移先
        m_InitAfterTransitionName = "TRANSITION";

        //////////////////////
        // データ要求
        //////////////////////
        VisibleConnectWithTouchNG();
        // Starts the reply chain handled in Notify: GetGreenWindowInfo, then GetUserItem, then
        // GetUserTrainCard, then Action_Initialize. The touch-blocking connect overlay shown just
        // before stays up until the lot list reply calls InvisibleConnect.
        cSystem.ServerMgr.Connect_GetGreenWindowInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);

        // 効果音を再生する
        cSystem.ChangeSound(this, cSystem.eBgmType.Gatya);

        cSystem.SetBehaviorLog(600001, "ガチャ：遷移", false);
    }

    // 操作クラスからガチャ画面への遷移命令（チュートリアル用）
    public void TransitionTutorial()
    {
        // Forwards the transition only while the tutorial controller exists and is playing;
        // otherwise the call does nothing.
        if(m_TutorialController && m_TutorialController.IsPlaying())
        {
            m_TutorialController.TransitionNext("TRANSITION", true);
        }
    }

    // 値を設定する
    private void SetPopupNumber(PlayMakerFSM fsm, ePopupGameObjectFsmName fsm_variable_type, int count)
    {
        // Silently skips when the popup FSM, the named variable or that variable's GameObject is
        // missing, so an incompletely set-up popup shows stale numbers and does not throw.
        if(fsm == null)
        {
            return;
        }
        // Several ePopupGameObjectFsmName members share the label "LotCount", so the IC, coin and
        // ticket draw counts all resolve to a variable of that same name in their own popup FSM.
        FsmGameObject v = fsm.FsmVariables.GetFsmGameObject(LabeledEnumAttribute.GetLabel<ePopupGameObjectFsmName>(fsm_variable_type));
        if(v == null || !v.Value)
        {
            return;
        }
        cNumber num = v.Value.GetComponent<cNumber>();
        // The cNumber found on the variable's GameObject is passed by ref together with the count
        // to display.
        cNumber.Create(ref num, count);
    }

    // ボタンのコスト値を設定する
    private void SetResultCostValue(Image cost_image, cNumber cost_count, int[] cost_count_value)
    {
        // Fills a result screen's retry price and currency icon. The cost array must be ordered
        // memorial, gold, normal coin, normal ticket, as OnResult_Once and OnResult_Multi build
        // it, and the current LotType selects one entry.
        ePaymentType paytype = (ePaymentType)this.PaymentType;

        // 課金額調整
        int lot_value = -1;
        // Single and multi variants of a lot share one index, because the caller already passes
        // the single or multi cost set. For example, GoldMulti reads index 1 of the multi array.
        switch((eLotConnectType)this.LotType)
        {
        case eLotConnectType.MemorialOnce:
        case eLotConnectType.MemorialMulti:
            lot_value = cost_count_value[0];
            break;
        case eLotConnectType.GoldOnce:
        case eLotConnectType.GoldMulti:
            lot_value = cost_count_value[1];
            break;
        case eLotConnectType.NormalCoinOnce:
        case eLotConnectType.NormalCoinMulti:
            lot_value = cost_count_value[2];
            break;
        case eLotConnectType.NormalTicketOnce:
        case eLotConnectType.NormalTicketMulti:
            lot_value = cost_count_value[3];
            break;
        default:
            //////////////////////////////
            // 何もしない
            //////////////////////////////
            break;
        }

        // Reached for None and LimitedMulti, which have no entry here. The counter is still
        // created with -1 after the warning.
        if(lot_value == -1)
        {
            Debug.LogWarning("[WARNING] cSceneGacha => リトライに必要なコスト額がみつかりませんでした。");
        }

        // The number is shown as "x" followed by the value and "枚"; the coin case below removes
        // the footer again.
        cNumber.Create(ref cost_count, lot_value);
        if(cost_count)
        {
            cost_count.__Header = "x";
        }
        if(cost_count)
        {
            cost_count.__Footer = "枚";
        }

        if(cost_image)
        {
            // Width and height stay empty when PaymentType matches no case. The parse below then
            // fails and the layout size is left as it was.
            string w = string.Empty;
            string h = string.Empty;
            // 課金の種類を取る
            switch(paytype)
            {
            case ePaymentType.Ticket:
                cost_image.sprite = this.m_SpritePassTicket;
                w = GetDefineString(eDefineList.BuyCostImageSize_TicketW);
                h = GetDefineString(eDefineList.BuyCostImageSize_TicketH);
                break;
            case ePaymentType.Coin:
                cost_image.sprite = this.m_SpriteCoin;
                w = GetDefineString(eDefineList.BuyCostImageSize_CoinW);
                h = GetDefineString(eDefineList.BuyCostImageSize_CoinH);
                if(cost_count) { cost_count.__Footer = string.Empty; }
                break;
            case ePaymentType.IcCard:
                cost_image.sprite = this.m_SpriteIcCredit;
                w = GetDefineString(eDefineList.BuyCostImageSize_IcCreditW);
                h = GetDefineString(eDefineList.BuyCostImageSize_IcCreditH);
                break;
            }

            // オートレイアウトがあったらサイズを変更する
            LayoutElement element = cost_image.GetComponent<LayoutElement>();
            // Only resized when the image has a LayoutElement; plain images keep their sprite
            // change but not the configured size.
            if(element)
            {
                float colculation = 0.0f;
                // Each dimension is applied only if its define parses as a float, so one
                // unparseable value does not block the other.
                if(float.TryParse(w, out colculation))
                {
                    element.preferredWidth  = colculation;
                }
                if(float.TryParse(h, out colculation))
                {
                    element.preferredHeight = colculation;
                }
            }
        }
    }

    // 定義から文字を取得する
    private string GetDefineString(eDefineList define_type)
    {
        // Looks up the enum member's label as the define key.
        string key = LabeledEnumAttribute.GetLabel<eDefineList>(define_type);

        string value = null;
        if(cSystem.SceneDefine)
        {
            value = cSystem.SceneDefine.GetValue(key);
        }
        // The scene's define wins. The global define is consulted when the scene has no define
        // object or returns null or an empty string, and the result is null when neither yields a
        // value.
        if(string.IsNullOrEmpty(value) && cSystem.GlobalDefine)
        {
            value = cSystem.GlobalDefine.GetValue(key);
        }
        return value;
    }

    // 演出系を順番に動かす(C#コルーチン)
    IEnumerator Action_Initialize()
    {
        // ----------------
        // ガチャ提供割合  ※ここから
        // ----------------
        List<cServerConnectManager.cGachaOddsData> oddsList = new List<cServerConnectManager.cGachaOddsData>();
        // Collects the odds rows of all three configured lots into one list. A lot whose settings
        // object is null contributes nothing, and lots sharing an id add their rows twice.
        if(m_MemorialUI!=null) oddsList.AddRange( cSystem.DatabaseMgr.GetGachaOddsDataByLotID(m_MemorialUI.LotID) );
        if(m_GoldUI!=null) oddsList.AddRange( cSystem.DatabaseMgr.GetGachaOddsDataByLotID(m_GoldUI.LotID) );
        if(m_NormalUI!=null) oddsList.AddRange( cSystem.DatabaseMgr.GetGachaOddsDataByLotID(m_NormalUI.LotID) );

        // prob sums weights per lot and condition, total sums weights per lot, and train keeps
        // each card's [card id, weight] pair per lot and condition for the per-card lines.
        Dictionary<int, Dictionary<eConditionType, int>> prob = new Dictionary<int, Dictionary<eConditionType, int>>();
        Dictionary<int, int> total = new Dictionary<int, int>();
        Dictionary<int, Dictionary<eConditionType, List<int[]>>>train = new Dictionary<int, Dictionary<eConditionType, List<int[]>>>();

        foreach(var v in oddsList)
        {
            int lotid = v.gacha_id;
            int trainid = v.card_id;
            var trainData = cSystem.DatabaseMgr.GetTrainInfo(trainid);
            // Rows whose card is missing from the train database are skipped entirely, so they
            // count neither in a condition's weight nor in the lot total.
            if(trainData == null)
            {
                continue;
            }
            // card_type is 1-based while eConditionType starts at 0. For example, card_type 3 maps
            // to LimitedExpress.
            eConditionType condition = (eConditionType)(trainData.card_type-1);

            if(!prob.ContainsKey(lotid))
            {
                prob.Add(lotid, new Dictionary<eConditionType, int>());
            }
            if(!total.ContainsKey(lotid))
            {
                total.Add(lotid, 0);
            }
            if(!train.ContainsKey(lotid))
            {
                train.Add(lotid, new Dictionary<eConditionType, List<int[]>>());
            }
            if(!prob[lotid].ContainsKey(condition))
            {
                prob[lotid].Add(condition, 0);
            }
            if(!train[lotid].ContainsKey(condition))
            {
                train[lotid].Add(condition, new List<int[]>());
            }

            // The same weight goes into the condition sum, the lot total and the card list, so
            // condition weights always add up to the lot total.
            prob[lotid][condition] += v.probability;
            total[lotid] += v.probability;
            train[lotid][condition].Add(new int[]{ trainid, v.probability });
        }

        // Rebuilt from scratch on each run, so lots no longer configured disappear.
        m_OddsData.Clear();
        foreach( KeyValuePair<int, Dictionary<eConditionType, int>> lot in prob)
        {
            int lot_key = lot.Key;
            if(!m_OddsData.ContainsKey(lot.Key))
            {
                m_OddsData.Add(lot_key, new Dictionary<eConditionType, cOddInfo>());
            }
            // Every condition gets an entry even when the lot has no cards of that kind; such
            // entries keep the default Probability of 0.
            foreach(eConditionType t in Enum.GetValues(typeof(eConditionType)))
            {
                if(!m_OddsData[lot_key].ContainsKey(t))
                {
                    m_OddsData[lot_key].Add(t, new cOddInfo());
                }
                // add condition probability
                if(prob[lot_key].ContainsKey(t))
                {
                    // 三桁目を四捨五入する
                    float percent_f = 1.0f;
                    // The display scale is PercentPowValue raised to the scene's point count,
                    // times Percent. If Percent were 100, PercentPowValue 10 and the point count
                    // 2, the scale is 10^2 × 100 = 10000.
                    float percent_pow_value_f = 1.0f;
                    float point_count_f = 1.0f;
                    float.TryParse(cSystem.GlobalDefine.GetValue(LabeledEnumAttribute.GetLabel<eDefineList>(eDefineList.Percent)), out percent_f);
                    float.TryParse(cSystem.GlobalDefine.GetValue(LabeledEnumAttribute.GetLabel<eDefineList>(eDefineList.PercentPowValue)), out percent_pow_value_f);
                    if(float.TryParse(cSystem.SceneDefine.GetValue(LabeledEnumAttribute.GetLabel<eDefineList>(eDefineList.ProbabilityContentPointCount)), out point_count_f))
                    {
                        point_count_f = Mathf.Pow(percent_pow_value_f, point_count_f) * percent_f;
                    }
                    // Rounds the condition's share of the lot total on that scale. With a scale of
                    // 10000 and weights 37 of 300, 0.12333 × 10000 rounds to 1233, stored as
                    // 0.1233. Probability is a fraction of 1, not a percent.
                    m_OddsData[lot_key][t].Probability = (float)(Mathf.RoundToInt((float)prob[lot_key][t] / total[lot_key] * point_count_f) / point_count_f);

                }
                // add train probability
                if(train[lot_key].ContainsKey(t))
                {
                    // The odds object needs the define lookup before SetTrainData, because
                    // SetTrainData reads its rounding and format defines through it.
                    m_OddsData[lot_key][t].FnGetDefineString = new Func<eDefineList, string>(this.GetDefineString);
                    // Passes the lot total, so each card's share is computed against the whole lot
                    // and not against its condition.
                    m_OddsData[lot_key][t].SetTrainData(total[lot_key], train[lot_key][t].ToArray());
                }
            }

            // 補足100%
            float revision_percent = 1.0f;
            // Subtracts every condition's rounded share from 1. Iteration order does not matter
            // here because only the sum is used.
            for(int i = Enum.GetNames(typeof(eConditionType)).Length -1; i >= 0; i--)
            {
                if(m_OddsData != null && m_OddsData.ContainsKey(lot_key) && m_OddsData[lot_key].ContainsKey((eConditionType)i))
                {
                    revision_percent-=m_OddsData[lot_key][(eConditionType)i].Probability;
                }
            }
            // Rounding can leave a small remainder. With three equal conditions at 0.3333 each,
            // the sum is 0.9999 and 0.0001 remains.
            if(revision_percent != 0.0f) // ぴったりだったらやらない
            {
                foreach(eConditionType t in Enum.GetValues(typeof(eConditionType)))
                {
                    if(m_OddsData == null)
                    {
                        continue;
                    }
                    if(!m_OddsData.ContainsKey(lot_key))
                    {
                        continue;
                    }
                    if(!m_OddsData[lot_key].ContainsKey(t))
                    {
                        continue;
                    }
                    // Conditions with no share are skipped, so the remainder never turns an empty
                    // condition into a visible one.
                    if(m_OddsData[lot_key][t].Probability <= 0.0f)  // パーセント差し込めない
                    {
                        continue;
                    }
                    // Only the first condition in enum order with a positive share absorbs the
                    // remainder, so Normal becomes 0.3334 in the example above.
                    m_OddsData[lot_key][t].Probability += revision_percent;
                    break;
                }
            }
        }
        // --------------------
        // ガチャ提供割合ここまで
        // --------------------

        ////////////////////
        yield return Ninja.JumpToUnity;
        ////////////////////

        if(!string.IsNullOrEmpty(m_InitAfterTransitionName))
        {
            // Runs after Ninja.JumpToUnity, which moves the coroutine to Unity's main thread,
            // because FSM transitions must be made there; the odds work above runs before that
            // jump.
            this.TransitionFSM(m_InitAfterTransitionName);
        }

        // Clearing the name makes later GetCard replies skip starting this coroutine again.
        this.m_InitAfterTransitionName = string.Empty;
        
        ////////////////////
        yield return Ninja.JumpBack;
        ////////////////////
    }

    // イベントを受け取るメソッド
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Each queued entry of the reporting subject is handled in order. base.Notify runs for
        // every call, including subjects other than the two handled here.
        if(subject && subject.SubjectData != null)
        {
            //////////////////////
            // サーバーコネクト
            //////////////////////
            if(subject is cServerConnectManager)
            {
                // For server replies, Argument[0] holds the connect type and Argument[1] the typed
                // payload, cast with as, so a payload of another type becomes null.
                for(int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    cSubjectData.cData sub = subject.SubjectData[i];
                    switch(sub.Command)
                    {
                    //////////////////////
                    // データの更新
                    //////////////////////
                    case cnxDefine.eSendType.ConnectFinished:
                        switch((cServerConnectManager.eConnectType)sub.Argument[0])
                        {
                        //////////////////////
                        // ユーザーデータ
                        //////////////////////
                        case cServerConnectManager.eConnectType.GetUserInfo:
                            {
                                cServerConnectManager.cReceiveGetUserInfo data = sub.Argument[1] as cServerConnectManager.cReceiveGetUserInfo;
                                // Refreshes the user record, then redraws the header so balances
                                // shown there match.
                                cSystem.PrefMgr.UserData.InitUserData(data.user_data);

                                // ヘッダー/フッタ
                                if(this.m_UpdownSetting)
                                {
                                    // Header refresh is optional and skipped when no cUISetting
                                    // was found.
                                    m_UpdownSetting.SetTopUI();
                                }
                            }
                            break;

                        //////////////////////
                        // 緑ウィンドウ情報が更新された
                        //////////////////////
                        case cServerConnectManager.eConnectType.GetGreenWindowInfo:
                            {
                                // 緑ウィンドウ情報を複製しておいますよ
                                this.m_GreenWindowInfo = sub.Argument[1] as cServerConnectManager.cReceiveGetGreenWindowInfo;
        
                                ///////////////////////////
                                // 所持チケットを取得する
                                ///////////////////////////
                                cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);

                                ///////////////////////////////////////////
                                // 起動時にガチャの種類を降ってくるステータスにする
                                ///////////////////////////////////////////
                                cLotInfoBase[] lotinfo = new cLotInfoBase[]{ this.m_NormalUI, this.m_GoldUI, this.m_MemorialUI };
                                // All three tabs are hidden first and shown again only by Set for
                                // lots present in the reply. Each lot gets the define lookup
                                // before Set needs it for pickup and banner names.
                                foreach(cLotInfoBase lot in lotinfo)
                                {
                                    lot.DeactiveTabButton();
                                    lot.FnGetDefineString = new Func<eDefineList, string>(GetDefineString);
                                }

                                ///////////////////////////////////////////
                                // ガチャ情報を更新します
                                ///////////////////////////////////////////
                                foreach(cServerConnectManager.cGachaData v in this.m_GreenWindowInfo.green_window_data)
                                {
                                    // Each server entry goes to the first lot whose configured
                                    // LotType matches. Type 3 is handled as the limited lot, and
                                    // unmatched types are ignored.
                                    if(v.gacha_type == m_NormalUI.LotType )
                                    {
                                        m_NormalUI.Set(v);
                                    }
                                    else if(v.gacha_type == m_GoldUI.LotType)
                                    {
                                        m_GoldUI.Set(v);
                                    }
                                    else if(v.gacha_type == m_MemorialUI.LotType)
                                    {
                                        m_MemorialUI.Set(v);
                                        // Once ProgressNum is at least 99, the memorial single
                                        // draw becomes the FSM's selected lot type.
                                        if(cSystem.PrefMgr.UserData.Login.ProgressNum >= 99)
                                        {
                                            SetValueFSM(LabeledEnumAttribute.GetLabel<eFsmVariableName>(eFsmVariableName.LotType), (int)eLotConnectType.MemorialOnce);
                                        }
                                    }
                                    else if(v.gacha_type == 3)
                                    {
                                        // 最後まで到達してない場合は期間限定のガチャは始めから存在しない
                                        if(cSystem.PrefMgr.UserData.Login.ProgressNum < 99)
                                        {
                                            // Below that progress the limited lot is never shown.
                                            continue;
                                        }
                                        // 最大回数と、購入回数が同じだったら、始めから存在しない
                                        if(v.limit_num != 0 && v.limit_num <= v.gacha_count)
                                        {
                                            // A limited lot with a nonzero limit already used up
                                            // is hidden. For example, limit 5 with 5 draws is
                                            // skipped, while limit 0 is never skipped here.
                                            continue;
                                        }
                                        m_goLimitGacha.SetActive(true);
                                        this.m_Limit		= v.limit_num;
                                        this.m_gacha_cnt	= v.gacha_count;
                                        this.m_LimitLotId	= v.id;
                                        this.m_BuyNum		= v.buy_num;
                                        // From here on, OnLimitedActive and OnLimitedEnd may
                                        // toggle the limited entry.
                                        this.m_LimitActive	= true;

                                        // The limited entry must contain children named
                                        // "PickUpBanner" and "Gacha11", which receive the graphics
                                        // below.
                                        GameObject pick_up_baner = this.m_goLimitGacha.Child("PickUpBanner");
                                        GameObject gacha_11      = this.m_goLimitGacha.Child("Gacha11");

                                        cGraphicAutoBind pick_up_graphic = cGraphicAutoBind.Create(pick_up_baner,  "gacha/pickup/limit"    , "gacha_pickup_limit");
                                        // Native size is applied only after the asset has loaded,
                                        // because the sprite is not present until then.
                                        pick_up_graphic.OnLoadFinished = () => { pick_up_baner.GetComponent<Graphic>().SetNativeSize(); };

                                        cGraphicAutoBind normal_btn_graphic = cGraphicAutoBind.Create(gacha_11,       "gacha/pickup/limit_btn", "btn_limit_gacha");
                                        normal_btn_graphic.OnLoadFinished = () => { gacha_11.GetComponent<Graphic>().SetNativeSize(); };

                                        // Shows remaining draws and cards per draw. With limit 5,
                                        // count 2 and buy_num 11, it reads 3 remaining draws of 11
                                        // cards.
                                        m_txBuyLimitText.text = string.Format("あと{0}回無料で、\n運転カードが{1}枚購入できます。\n購入しますか？", v.limit_num - v.gacha_count, v.buy_num); 
                                    }

                                }
        
                                // PlayMaker の遷移条件を明示的に通信終了とする
                                InvisibleConnect();
                            }
                            break;

                        //////////////////////
                        // アイテムデータが送られてきた
                        //////////////////////
                        case cServerConnectManager.eConnectType.GetItem:
                            {
                                cServerConnectManager.cReceiveGetItem data = sub.Argument[1] as cServerConnectManager.cReceiveGetItem;
                                // The item list is stored before the train cards are requested,
                                // which continues the startup reply chain.
                                cSystem.PrefMgr.UserData.InitUserItem(data);

                                cSystem.ServerMgr.Connect_GetUserTrainCard(this, cSystem.PrefMgr.UserData.Basic.UserId);
                                
                                // 所持チケットを確定する
                                for(int item_index = 0; item_index < cSystem.PrefMgr.UserData.UserItem.Num; item_index++)
                                {
                                    // The item with item_type 3 supplies the ticket count. If
                                    // several match, the last one wins, and if none match the
                                    // value stays -1 until the clamp below.
                                    if(cSystem.PrefMgr.UserData.UserItem.Data[item_index].item_type == 3)
                                    {
                                        m_PossessedTicketCount = cSystem.PrefMgr.UserData.UserItem.Data[item_index].item_num;
                                    }
                                }
                                // Turns the -1 "not yet known" value into 0, so the ticket popup
                                // and OnCheckTicket never see a negative count.
                                m_PossessedTicketCount = Mathf.Max(0, m_PossessedTicketCount);

                                // 所持チケットを表示する
                                if(this.m_NormalUI != null)
                                {
                                    // Updates the owned-ticket counter on the normal lot tab.
                                    m_NormalUI.SetPossessedTicket(m_PossessedTicketCount);
                                }
                            }
                            break;

                        //////////////////////
                        // 運転カード情報が送られてきた
                        //////////////////////
                        case cServerConnectManager.eConnectType.GetCard:
                            {
                                // 運転カードをセットする
                                cServerConnectManager.cReceiveGetCard data = sub.Argument[1] as cServerConnectManager.cReceiveGetCard;
                                // The card collection is replaced before initialization, so the
                                // collection is in place when Action_Initialize runs.
                                cSystem.PrefMgr.UserData.InitUserCard(data);

                                // データ確定
                                if(!string.IsNullOrEmpty(m_InitAfterTransitionName))
                                {
                                    // Only the first GetCard reply after Start starts
                                    // initialization, because Action_Initialize clears the
                                    // transition name.
                                    cSystem.ThreadMgr.Play(Action_Initialize());
                                }
                            }
                            break;

                        case cServerConnectManager.eConnectType.GetMuseum:
                            {
                                var data = sub.Argument[1] as cServerConnectManager.cReceiveGetMuseum;
                                // The museum reply only stores its data here; it arrives after
                                // OnConnectLot requests it.
                                cSystem.PrefMgr.UserData.MusiumData = data;
                            }
                            break;
                        //////////////////////
                        // 緑ウィンドウ開始
                        //////////////////////
                        case cServerConnectManager.eConnectType.GreenWindowStart:
                            {
                                var data = sub.Argument[1] as cServerConnectManager.cReceiveGreenWindowStart;
                                // A reply of the wrong type yields null, and the whole result
                                // handling is skipped.
                                if(data != null)
                                {
                                    // 残高更新をする
                                    switch((ePaymentType)data.money_type)
                                    {
                                    case ePaymentType.Coin:
                                        // The log is written before the assignment so that it
                                        // captures the old balance and the new one. For example,
                                        // it records a change from 1200 to 900.
                                        cSystem.SetBehaviorLog(m_BehaviorID, m_BehaviorLog + "_coin[" + cSystem.PrefMgr.UserData.Basic.Coin + " -> " + data.point + "]", true);
                                        cSystem.PrefMgr.UserData.Basic.Coin = data.point;
                                        break;
                                    case ePaymentType.IcCard:
                                        cSystem.SetBehaviorLog(m_BehaviorID, m_BehaviorLog + "_IC[" + cSystem.PrefMgr.UserData.Basic.Icoca + " -> " + data.point + "]", true);
                                        cSystem.PrefMgr.UserData.Basic.Icoca        = data.point;
                                        // An IC draw returns the total and its paid and free
                                        // parts, and all three replace the stored values.
                                        cSystem.PrefMgr.UserData.Basic.PaymentIcoca = data.icoca;
                                        cSystem.PrefMgr.UserData.Basic.FreeIcoca    = data.free_icoca;
                                        break;
                                    case ePaymentType.Ticket:
                                        // For tickets, point is the remaining ticket count, which
                                        // the popup and OnCheckTicket use next.
                                        m_PossessedTicketCount = data.point;
                                        break;
                                    default:
                                        // Unknown money types still fall through to the result
                                        // handling below.
                                        Debug.LogError("[WARNING] cSceneGacha => 不明な購入種別です(" + data.money_type + ")");
                                        break;
                                    }

                                    if(this.m_UpdownSetting)
                                    {
                                        m_UpdownSetting.SetTopUI();
                                    }

                                    // ガチャリトライ、所持枚数の制御
                                    if(this.m_NormalUI != null)
                                    {
                                        m_NormalUI.SetPossessedTicket(m_PossessedTicketCount);
                                    }

                                    // ガチャ結果をセットする
                                    this.m_LotData = data.train_card_data;

                                    // Slots are rebuilt on every draw, so a single draw after a
                                    // multi draw does not keep the multi slots.
                                    this.m_CurrentResultData.Clear();

                                    // Both slot kinds get the same flag, based on whether the draw
                                    // has more than one card.
                                    this.m_ResultOnce.IsFirstEndStationTextMultiLine     = data.train_card_num > 1;
                                    this.m_ResultMultiEleven.IsFirstEndStationTextMultiLine = data.train_card_num > 1;

                                    // The slot layout follows train_card_num. For one card only
                                    // m_ResultOnce is used; otherwise the icon list plus the
                                    // eleventh slot, e.g. 10 icons and 1 for an 11-card draw.
                                    if(data.train_card_num == 1)
                                    {
                                        // 単発
                                        this.m_CurrentResultData.Add(this.m_ResultOnce);                // 単発0枚目
                                    }
                                    else
                                    {
                                        // 複数
                                        this.m_CurrentResultData.AddRange(this.m_ResultMultiIcons.Value.ToArray());         // 11連0枚~9枚目
                                        this.m_CurrentResultData.Add(this.m_ResultMultiEleven);         // 11連10枚目
                                    }

                                    if(this.m_LotData != null)
                                    {
                                        
                                        // Starts as null; string concatenation in C# treats null
                                        // as empty, so the first id appends cleanly.
                                        string lotIdText = null;
                                        List<int> overlap_id_list = new List<int>();
										
                                        for(int card_index = 0; card_index < this.m_LotData.Length; card_index++)
                                        {
                                            if( card_index < this.m_LotData.Length)
                                            {
                                                // A card counts as duplicate when its id appeared
                                                // earlier in this same draw. For ids 5, 7, 5, only
                                                // the third is marked.
                                                bool is_duplicate = overlap_id_list.Contains(this.m_LotData[card_index].card_id);
                                                // Card i goes to slot i. This relies on the reply
                                                // holding no more cards than the slots built above.
                                                this.m_CurrentResultData[card_index].Set(this.m_LotData[card_index], is_duplicate);
                                                if(!is_duplicate)
                                                {
                                                    overlap_id_list.Add(this.m_LotData[card_index].card_id);// 被りチェック用
                                                    // Only the first occurrence of each id is written to
                                                    // the log text.
                                                    lotIdText += this.m_LotData[card_index].card_id + " ";
                                                }
                                            }
                                        }

                                        cSystem.SetBehaviorLog(640001, "ガチャ：結果_train["+lotIdText+"]", true);
                                        // The last card of the draw (the eleventh in an 11-card
                                        // draw) decides m_ResultEffectType, again mapping
                                        // card_type 1 to Normal.
                                        cServerConnectManager.cTrainCardData cardData = cSystem.DatabaseMgr.GetTrainInfo(this.m_LotData[this.m_LotData.Length -1].card_id);
                                        this.m_ResultEffectType = (eConditionType)(cardData.card_type-1);
                                    }

                                    ///////////////////////////////
                                    // 演出系を取得する
                                    ///////////////////////////////
                                    {
                                        // 演出
                                        {
                                            // The effect prefab comes from this asset bundle;
                                            // without a database entry for it, no effect is
                                            // requested and the Init and Pause events never fire.
                                            const string assetBundleName = "scene/s_l_init";
                                            cDatabaseManager.cAssetBundleDataInfo info = cSystem.DatabaseMgr.GetAssetBundleInfo(assetBundleName);
                                            if(info != null)
                                            {
                                                cAssetBundleManager.tagRequestConfig config = cAssetBundleManager.tagRequestConfig.Create(info.Hash, info.CRC);
                                                // Sets the request config's interrupt mode to
                                                // NextConnect.
                                                config.Interrupt = cAssetBundleManager.eInterruptMode.NextConnect;

                                                // The prefab name embeds the card count, so single
                                                // and multi draws load different prefabs. For
                                                // example, the header, then 11, then the footer.
                                                string asset_name = GetDefineString(eDefineList.LotModelAssetName_Header) + data.train_card_num + GetDefineString(eDefineList.LotModelAssetName_Footer);
                                                cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, assetBundleName, asset_name, config);
                                            }
                                        }
                                    }

                                    // ユーザデータも更新しておこう
                                    cSystem.PrefMgr.UserData.AddUserCard(data.train_card_data);
                                }
                            }
                            break;
                        }
                        break;
                        
                    case cnxDefine.eSendType.ServerError:
                        {
                            // Only a failed GreenWindowStart is handled here; other server errors
                            // pass through without a popup.
                            cServerConnectManager.eConnectType connect_type = (cServerConnectManager.eConnectType)sub.Argument[0];
                            switch(connect_type)
                            {
                            case cServerConnectManager.eConnectType.GreenWindowStart:   // 緑ウィンドウが開始したエラー
                                {
                                    // The popup shows the server's message, and its only button
                                    // reloads the scene named "ReGacha".
                                    this.CreatePopup_SingleButton(
                                        "通信エラー",
                                        sub.Argument[1].ToString(),
                                        "OK",
                                        ()=>{
                                            cSystem.SceneCtrl.LoadLevel("ReGacha");
                                        }
                                    );
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            //////////////////////
            // アセットバンドルのロード
            //////////////////////
            else if(subject is cAssetBundleManager)
            {
                for(int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    cSubjectData.cData sub = subject.SubjectData[i];
                    switch(sub.Command)
                    {
                    case cnxDefine.eSendType.GetAssetBundle:
                        {
                            // The loaded asset is expected in Argument[0]; non-GameObject results
                            // are ignored.
                            GameObject obj = sub.Argument[0] as GameObject; // ロードしたゲームオブジェクトのメンバを取る
                            if(obj)
                            {
                                if(obj.GetComponent<AudioSource>())
                                {
                                    AudioSource audio = obj.GetComponent<AudioSource>();
                                    // Sources named with a "bgm" prefix switch the audio snapshot
                                    // and start as background music; any other source is only
                                    // registered.
                                    if(audio.name.StartsWith("bgm"))
                                    {
                                        cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
                                        cSystem.AudioMgr.ActiveListener(true);
                                        cSystem.AudioMgr.RegisterDirect(audio);
                                        cSystem.AudioMgr.PlayBGM(audio.name);
                                    }
                                    else
                                    {
                                        cSystem.AudioMgr.RegisterDirect(audio);
                                    }
                                }
                                else if(obj.GetComponent<cLotEffect>())
                                {
                                    // 現在の演出を古い演出として退避する
                                    m_EffectModel[(int)eNewOld.Old] = m_EffectModel[(int)eNewOld.New];
									
                                    // The loaded asset is copied into the scene before use. Its
                                    // renderer shaders are reattached, and the component is read
                                    // from the copy.
                                    obj = UnityEngine.Object.Instantiate(obj);
                                    cUtility.ReattachRendererShader(obj);
                                    m_EffectModel[(int)eNewOld.New] = obj.GetComponent<cLotEffect>();
                                    // LotCount is read from the FSM here; for the limited lot that
                                    // is m_BuyNum, written by the getter.
                                    m_EffectModel[(int)eNewOld.New].LotCount = this.LotCount;
                                    // The effect receives the same card array that filled the
                                    // result slots.
                                    m_EffectModel[(int)eNewOld.New].Set(this.m_LotData);

                                    // 初期化が終わったら実行
                                    m_EffectModel[(int)eNewOld.New].SetEvent(cLotEffect.ePlayState.Init, ()=>{
                                        // Sums what every result slot still has to load. Stepping
                                        // past Init is held back until that sum is 0.
                                        int remain_res_total = 0;
                                        foreach(var content in m_CurrentResultData)
                                        {
                                            remain_res_total += content.RemainLoadCount;
                                        }
                                        if(remain_res_total > 0)
                                        {
                                            return;
                                        }
                                        // Stepping the effect and firing "TRANSITION" happen
                                        // together, so the FSM advances only when the effect does.
                                        this.m_EffectModel[(int)eNewOld.New].Step();
                                        TransitionFSM("TRANSITION");
                                    });

                                    // 一時停止なので次の始まり位置が決まる
                                    m_EffectModel[(int)eNewOld.New].SetEvent(cLotEffect.ePlayState.Pause, ()=>{
                                        // 現在作られていてる演出はこれから始まるもの、  古い演出はこれまで再生されてきたもの
                                        if(this._PlayMakerFSM == null || this._PlayMakerFSM.ActiveStateName.Equals(GetDefineString(eDefineList.LotModelAnimationPlayTestStateName)))
                                        {
                                            // The previous effect lives until this point, so the
                                            // screen is not left without an effect between draws.
                                            if(this.m_EffectModel[(int)eNewOld.Old])
                                            {
                                                // 残っている演出は破棄する
                                                UnityEngine.Object.DestroyImmediate(this.m_EffectModel[(int)eNewOld.Old].gameObject);
                                            }
                                            // 結果カード再生する
                                            foreach(var content in this.m_CurrentResultData)
                                            {
                                                // Result cards start playing at the pause point; the
                                                // check skips destroyed slots.
                                                if(content)
                                                {
                                                    content.Play();
                                                }
                                            }

                                            // InvisibleConnect follows the step, ending the
                                            // connect overlay begun in OnConnectLot.
                                            this.m_EffectModel[(int)eNewOld.New].Step();

                                            // データ受信完了と演出開始で終わったことをしっかり教えてあげる
                                            InvisibleConnect();
                                        }
                                    });

                                    // 再生が終わったら次の状態に移行させる 
                                    m_EffectModel[(int)eNewOld.New].SetEvent(cLotEffect.ePlayState.Finished, ()=>{
                                        // The end of the effect advances the FSM to the result
                                        // state.
                                        TransitionFSM("TRANSITION");
                                    });
                                }
                            }
                        }
                        break;

                    default:
                        break;
                    }
                }
            }
        }

        // Base handling runs for every subject, after the handling above.
        return base.Notify(subject);
    }
    
    /// <summary>
    /// Runs when inspector values change. It lets each lot keep its cost arrays at two entries and
    /// resizes the effect arrays to the condition count.
    /// </summary>
    private void OnValidate()
    {
        if(m_NormalUI != null)
        {
            m_NormalUI.OnValidate();
        }
        if(m_GoldUI != null)
        {
            m_GoldUI.OnValidate();
        }
        if(m_MemorialUI != null)
        {
            m_MemorialUI.OnValidate();
        }
        cUtility.FixedArray<GameObject>(ref this.m_ResultOnceEffect, Enum.GetNames(typeof(eConditionType)).Length);
        cUtility.FixedArray<GameObject>(ref this.m_ResultMultiEffect, Enum.GetNames(typeof(eConditionType)).Length);
    }

    private void OnOpen()
    {
        //////////////////////
        // ヘッダー/フッタ
        //////////////////////
        {
            // Repeats Start's lookup-or-create, because the header/footer object may have been
            // removed or recreated since then.
            string resource_path = GetDefineString(eDefineList.UpdownResourcesPath);
                
            // 作成済みのものを探す
            this.m_UpdownObject = GameObject.Find(Path.GetFileNameWithoutExtension(resource_path));
            if(!this.m_UpdownObject)
            {
                // 無ければ新規作成する
                this.m_UpdownObject = UnityEngine.Object.Instantiate(Resources.Load(resource_path)) as GameObject;
            }
        }

        // FSM 動かしつつ、画面遷移制御させる
        if(!cSystem.PrefMgr.SaveData.IsTutorialFinished(eTutorialType.Lot))
        {
            // Tutorial start is requested only while the lot tutorial is unfinished and a
            // controller is assigned.
            if(m_TutorialController)
            {
                m_TutorialController.SafeSetActivate(true);
                // The first transition name comes from the defines, so the tutorial's entry point
                // can change without code changes.
                m_TutorialController.TransitionNext(GetDefineString(eDefineList.TutorialStartFsmTransition), false);
            }
        }
    }

    // 付け替える前に終わらせておきたい実行内容
    private void OnAllocationToTop()
    {
        // 開放する
        if(m_EffectModel != null)
        {
            // Both the new and the old effect are destroyed immediately, so no effect object
            // outlives the screen.
            for(int i = m_EffectModel.Length-1; i >= 0; i--)
            {
                if(m_EffectModel[i])
                {
                    UnityEngine.Object.DestroyImmediate(m_EffectModel[i].gameObject);
                }
            }
        }

        // 画面遷移前に消しておかないと変なところに行ってしまうので先に消しておく
        this.m_UpdownObject.SafeSetActivate(true);
        // The header's FSM receives "TRANSITION" only while it sits in the configured start state;
        // in other states nothing is sent.
        if(this.m_UpdownSetting)
        {
            PlayMakerFSM fsm = m_UpdownSetting.GetComponent<PlayMakerFSM>();
            if(fsm && fsm.ActiveStateName.Equals(GetDefineString(eDefineList.UpdownStartStateName)))
            {
                fsm.SendEvent("TRANSITION");
            }
        }
    }

    // トップに行く
    public void OnGotoHome()
    {
        // Sets the transition target before loading "Main".
        cSystem.MainTransition = eMainTransition.Home;
        cSystem.SceneCtrl.LoadLevel("Main");   // ホーム画面に戻る
    }

    // ICショップに行く
    public void OnGotoMonetize()
    {
        cSystem.MainTransition = eMainTransition.Home;
        cSystem.SceneCtrl.LoadLevel("IC_Shop");   // ICショップ画面へ
    }

    // 戻る
    public void OnBackPage()
    {
        // Returns to whichever scene the scene controller recorded as previous.
        cSystem.SceneCtrl.LoadPrevLevel();
    }

    // 期間限定ガチャへ
    public void OnLimitedGacha()
    {
        // Sends the transition through the current scene's FSM via the scene controller, not
        // through this component directly.
        cSystem.SceneCtrl.Scene.TransitionFSM("LIMITED_TIME");
    }

    // 期間限定ガチャの表示非表示
    public void OnLimitedActive(bool active)
    {
        // 最大回数に行ってなかったら表示非表示はする
        if(m_LimitActive)
        {
            // Ignored after the limit has been reached, so the FSM cannot show a used-up limited
            // entry again.
            m_goLimitGacha.SetActive(active);
        }
    }

    // 通常状態に戻る
    public void OnLimitedEnd()
    {
        // FSM で実行されてる時だけ
        if(LotType == (int)eLotConnectType.LimitedMulti && m_LimitActive)
        {
            // Counts the finished draw first, then checks the limit. With limit 3 and count 2, the
            // count becomes 3, 3 > 3 is false, and the entry is hidden.
            m_gacha_cnt ++;
            bool active = m_Limit == 0 || m_Limit > m_gacha_cnt;
            m_LimitActive = active;
            m_goLimitGacha.SetActive(active);
            // Switches the FSM lot type back to GoldMulti, so later reads of LotCount no longer
            // force m_BuyNum.
            SetValueFSM(LabeledEnumAttribute.GetLabel<eFsmVariableName>(eFsmVariableName.LotType), (int)eLotConnectType.GoldMulti);
        }
        // Always advances, even when the limited lot was not active.
        this.TransitionFSM("TRANSITION");
    }

    public void OnLimitedOldState(int top_num)
    {
        // Stores the tab index the FSM passes, for OnLimitedBack to read.
        m_OldLotType = top_num;
    }

    public void OnLimitedSetType()
    {
        // Once this is set, the LotCount getter reports m_BuyNum.
        SetValueFSM(LabeledEnumAttribute.GetLabel<eFsmVariableName>(eFsmVariableName.LotType), (int)eLotConnectType.LimitedMulti);
    }

    public void OnLimitedBack()
    {
        // Values outside 0 to 2 trigger no transition.
        switch(m_OldLotType)
        {
        case 0:
            TransitionFSM("SWITCH_1");
            break;
        case 1:
            TransitionFSM("SWITCH_2");
            break;
        case 2:
            TransitionFSM("SWITCH_3");
            break;
        }
    }

    // リザルトのボタンアクティブの切り替え
    public void OnResultBtnActive(bool action)
    {
        // 期間限定ガチャの時だけ表示を切り替える
        if(LotType == (int)eLotConnectType.LimitedMulti)
        {
            // During a limited draw the FSM decides visibility; for every other lot type the retry
            // button is forced visible.
            m_goRetryBtn.SetActive(action);
        }
        else
        {
            m_goRetryBtn.SetActive(true);
        }
    }
    
    // ガチャ結果のリザルト画面に到達した事をサーバーに通知してリザルト画面のガチャリトライなどの制御をさせる
    private void OnConnectLot()
    {
        // Resolves the lot id of the current FSM lot type. Single and multi variants of one lot
        // share an id, and the limited lot uses its server id.
        int LotId = -1;
        switch((eLotConnectType)LotType)
        {
        case eLotConnectType.NormalTicketOnce:
        case eLotConnectType.NormalTicketMulti:
        case eLotConnectType.NormalCoinOnce:
        case eLotConnectType.NormalCoinMulti:
            LotId = m_NormalUI.LotID;
            break;
        case eLotConnectType.GoldOnce:
        case eLotConnectType.GoldMulti:
            LotId = m_GoldUI.LotID;
            break;
        case eLotConnectType.MemorialOnce:
        case eLotConnectType.MemorialMulti:
            LotId = m_MemorialUI.LotID;
            break;
        case eLotConnectType.LimitedMulti:
            LotId = m_LimitLotId;
            break;
        default:
            // An unknown type logs an error but continues with an id of -1.
            Debug.LogError("[ERROR] cSceneGacha => 不明なガチャ種です (" + (eLotConnectType)LotType + ")");
            break;
        }

        // cGrassHopperだと隠してくれないのでこいつを使う
        VisibleConnectWithTouchNG();
        
        // 開放する
        if(m_EffectModel[(int)eNewOld.New] != null && m_EffectModel[(int)eNewOld.New].LotCount > 1)
        {
            // Frees the current effect's data only after multi draws.
            m_EffectModel[(int)eNewOld.New].DestroyData();
        }

        // The resolved id is stored before the museum request.
        LotId_serv = LotId;
        cSystem.ServerMgr.Connect_GetMuseum(this, cSystem.PrefMgr.UserData.Basic.UserId);
    }

    private void OnEffect()
    {
        // Hides the header/footer while the draw effect plays; OnAllocationToTop shows it again.
        this.m_UpdownObject.SafeSetActivate(false);
    }

    private void OnResult_Delay()
    {
        // Steps the current effect; this assumes a loaded effect, since the New slot is not
        // checked.
        this.m_EffectModel[(int)eNewOld.New].Step();

        // 登録する
        if(this.m_CurrentResultData != null)
        {
            foreach(var content in this.m_CurrentResultData)
            {
                if(content != null)
                {
                    // Lets each result slot refresh its possession hint after the cards have been
                    // added to the user's collection.
                    content.SyncPossessedSuggest();
                }
            }
        }
        
        // アニメーションの再生を登録する
        for(int i = 0; i < Enum.GetNames(typeof(eConditionType)).Length; i++)
        {
            if(m_ResultOnceEffect != null && m_ResultOnceEffect[i] != null )
            {
                // Exactly one effect object is active afterwards: the one of the result's
                // condition, in the single or multi array by LotCount. For an 11-card SuperExpress
                // result, only multi slot 3 stays on.
                m_ResultOnceEffect[i].SafeSetActivate(this.LotCount == 1 && (int)m_ResultEffectType == i);
            }
            if(m_ResultMultiEffect != null && m_ResultMultiEffect[i] != null)
            {
                m_ResultMultiEffect[i].SafeSetActivate(this.LotCount > 1 && (int)m_ResultEffectType == i);
            }
        }
    }

    private void OnResult_Once()
    {
        // Array order must match SetResultCostValue's index table. A missing lot settings object
        // yields -1 for that entry.
        SetResultCostValue(m_ResultOnceCostImage, m_ResultOnceCostCount, 
            new int[]{
                m_MemorialUI!=null?m_MemorialUI.OnceCost:-1,
                m_GoldUI!=null?m_GoldUI.OnceCost:-1,
                m_NormalUI!=null?m_NormalUI.CoinOnceCost:-1,
                m_NormalUI!=null?m_NormalUI.TicketOnceCost:-1
            }
        );
    }

    private void OnResult_Multi()
    {
        // Multi costs in the same memorial, gold, coin, ticket order.
        SetResultCostValue(m_ResultMultiCostImage, m_ResultMultiCostCount, 
            new int[]{
                m_MemorialUI!=null?m_MemorialUI.MultiCost:-1,
                m_GoldUI!=null?m_GoldUI.MultiCost:-1,
                m_NormalUI!=null?m_NormalUI.CoinMultiCost:-1,
                m_NormalUI!=null?m_NormalUI.TicketMultiCost:-1
            }
        );
    }

    // ガチャ排出率画面の情報を更新する
    private void OnLot_Odds()
    {
        if(m_PopupOdds)
        {
            // Picks the odds of the lot the FSM is on and remembers that lot's id for the web
            // view.
            Dictionary<eConditionType, cOddInfo> info = null;
            switch((eLotConnectType)this.LotType)
            {
            case eLotConnectType.MemorialOnce:
            case eLotConnectType.MemorialMulti:
                if(m_MemorialUI != null && m_OddsData.ContainsKey(m_MemorialUI.LotID))
                {
                    info = m_OddsData[m_MemorialUI.LotID];
                    _LotId = m_MemorialUI.LotID;
                }
                break;
            case eLotConnectType.GoldOnce:
            case eLotConnectType.GoldMulti:
            // Types not listed elsewhere, including None and LimitedMulti, use the gold lot's odds
            // and id.
            default:
                if(m_GoldUI != null && m_OddsData.ContainsKey(m_GoldUI.LotID))
                {
                    info = m_OddsData[m_GoldUI.LotID];
                    _LotId = m_GoldUI.LotID;
                }
                break;
            case eLotConnectType.NormalTicketOnce:
            case eLotConnectType.NormalTicketMulti:
            case eLotConnectType.NormalCoinOnce:
            case eLotConnectType.NormalCoinMulti:
                if(m_NormalUI != null && m_OddsData.ContainsKey(m_NormalUI.LotID))
                {
                    info = m_OddsData[m_NormalUI.LotID];
                    _LotId = m_NormalUI.LotID;
                }
                break;
            }
        }
    }

    // メモリーIC 単発
    private void OnLot_MemorialOnce()
    {
        if(m_MemorialUI != null)
        {
            // Cost is set only when memorial settings exist, but the draw count and log fields are
            // set regardless.
            this.SetPopupNumber(m_PopupIcCredit, ePopupGameObjectFsmName.IcCreditCostCount, m_MemorialUI.OnceCost);
        }
        this.SetPopupNumber(m_PopupIcCredit, ePopupGameObjectFsmName.IcCreditLotCount, this.LotCount);
        // These two fields are read when the GreenWindowStart reply logs the balance change.
        m_BehaviorID = 610001;
        m_BehaviorLog = "ガチャイベント:単発";
    }

    // メモリーIC 複数
    private void OnLot_MemorialMulti()
    {
        if(m_MemorialUI != null)
        {
            // Memorial multi variant: shows the multi cost in the IC popup.
            this.SetPopupNumber(m_PopupIcCredit, ePopupGameObjectFsmName.IcCreditCostCount, m_MemorialUI.MultiCost);
        }
        this.SetPopupNumber(m_PopupIcCredit, ePopupGameObjectFsmName.IcCreditLotCount, this.LotCount);
        m_BehaviorID = 610002;
        m_BehaviorLog = "ガチャイベント:11連";
    }

    // 課金 単発
    private void OnLot_GoldOnce()
    {
        if(m_GoldUI != null)
        {
            // Gold lots share the IC popup with memorial lots and differ only in the cost source
            // and log.
            this.SetPopupNumber(m_PopupIcCredit, ePopupGameObjectFsmName.IcCreditCostCount, m_GoldUI.OnceCost);
        }
        this.SetPopupNumber(m_PopupIcCredit, ePopupGameObjectFsmName.IcCreditLotCount, this.LotCount);
        m_BehaviorID = 620001;
        m_BehaviorLog = "ガチャ課金:単発";
    }

    // 課金 複数
    private void OnLot_GoldMulti()
    {
        if(m_GoldUI != null)
        {
            this.SetPopupNumber(m_PopupIcCredit, ePopupGameObjectFsmName.IcCreditCostCount, m_GoldUI.MultiCost);
        }
        this.SetPopupNumber(m_PopupIcCredit, ePopupGameObjectFsmName.IcCreditLotCount, this.LotCount);
        m_BehaviorID = 620002;
        m_BehaviorLog = "ガチャ課金:11連";
    }

    // パスチケットの単発 ※<NormalGachaUI>
    private void OnLot_NormalOnceT()
    {
        if(m_NormalUI != null)
        {
            // Ticket popups also show owned tickets, which can be -1 before the first GetItem
            // reply.
            this.SetPopupNumber(m_PopupTicket, ePopupGameObjectFsmName.TicketCostCount, m_NormalUI.TicketOnceCost);
        }
        this.SetPopupNumber(m_PopupTicket, ePopupGameObjectFsmName.TicketLotCount, this.LotCount);
        // Ticket handlers leave the behavior log fields unchanged.
        this.SetPopupNumber(m_PopupTicket, ePopupGameObjectFsmName.TicketPossessedCount, m_PossessedTicketCount);
    }

    // パスチケットの複数 ※<NormalGachaUI>
    private void OnLot_NormalMultiT()
    {
        if(m_NormalUI != null)
        {
            this.SetPopupNumber(m_PopupTicket, ePopupGameObjectFsmName.TicketCostCount, m_NormalUI.TicketMultiCost);
        }
        this.SetPopupNumber(m_PopupTicket, ePopupGameObjectFsmName.TicketLotCount, this.LotCount);
        this.SetPopupNumber(m_PopupTicket, ePopupGameObjectFsmName.TicketPossessedCount, m_PossessedTicketCount);
    }

    // コインの単発 ※<NormalGachaUI>
    private void OnLot_NormalOnceC()
    {
        if(m_NormalUI != null)
        {
            // Coin popup variant, with the coin cost from the normal lot.
            this.SetPopupNumber(m_PopupCoin, ePopupGameObjectFsmName.CoinCostCount, m_NormalUI.CoinOnceCost);
        }
        this.SetPopupNumber(m_PopupCoin, ePopupGameObjectFsmName.CoinLotCount, this.LotCount);
        m_BehaviorID = 630001;
        m_BehaviorLog = "ガチャコイン:単発";
    }

    // コインの複数 ※<NormalGachaUI>
    private void OnLot_NormalMultiC()
    {
        if(m_NormalUI != null)
        {
            this.SetPopupNumber(m_PopupCoin, ePopupGameObjectFsmName.CoinCostCount, m_NormalUI.CoinMultiCost);
        }
        this.SetPopupNumber(m_PopupCoin, ePopupGameObjectFsmName.CoinLotCount, this.LotCount);
        m_BehaviorID = 630002;
        m_BehaviorLog = "ガチャコイン:11連";
    }

    // Icが使えるかどうかの判定 ※<Credit_message>内
    private void OnCheckIcCard()
    {
        int lot_value = -1;
        switch((eLotConnectType)this.LotType)
        {
        case eLotConnectType.MemorialOnce:
            // Only the memorial and gold types get a price; other types keep -1 and always lead to
            // "BACK".
            lot_value = m_MemorialUI != null? m_MemorialUI.OnceCost : -1;
            break;
        case eLotConnectType.MemorialMulti:
            lot_value = m_MemorialUI != null? m_MemorialUI.MultiCost : -1;
            break;
        case eLotConnectType.GoldOnce:
            lot_value = m_GoldUI != null? m_GoldUI.OnceCost : -1;
            break;
        case eLotConnectType.GoldMulti:
            lot_value = m_GoldUI != null? m_GoldUI.MultiCost : -1;
            break;
        default:
            //////////////////////////////
            // 何もしない
            //////////////////////////////
            break;
        }
        // For example, an IC balance of 500 against a cost of 300 sends "TRANSITION", while 200
        // sends "BACK".
        this.TransitionFSM(((lot_value != -1) && (cSystem.PrefMgr.UserData.Basic.Icoca >= lot_value)) ? "TRANSITION" : "BACK");
    }

    // Coinが使えるかどうかの判定 ※<Coin_message>内
    private void OnCheckCoin()
    {
        int lot_value = -1;
        switch((eLotConnectType)this.LotType)
        {
        case eLotConnectType.NormalCoinOnce:
            lot_value = m_NormalUI != null? m_NormalUI.CoinOnceCost : -1;
            break;
        case eLotConnectType.NormalCoinMulti:
            lot_value = m_NormalUI != null? m_NormalUI.CoinMultiCost : -1;
            break;
        default:
            //////////////////////////////
            // 何もしない
            //////////////////////////////
            break;
        }
        // Same rule against the coin balance; the cost falls back to -1 and then "BACK" when the
        // normal lot settings are missing.
        this.TransitionFSM(((lot_value != -1) && (cSystem.PrefMgr.UserData.Basic.Coin >= lot_value)) ? "TRANSITION" : "BACK");
    }

    // Ticketが使えるかどうかの判定 ※<Ticket_message>内
    private void OnCheckTicket()
    {
        int lot_value = -1;
        switch((eLotConnectType)this.LotType)
        {
        case eLotConnectType.NormalTicketOnce:
            lot_value = m_NormalUI != null? m_NormalUI.TicketOnceCost : -1;
            break;
        case eLotConnectType.NormalTicketMulti:
            lot_value = m_NormalUI != null? m_NormalUI.TicketMultiCost : -1;
            break;
        default:
            //////////////////////////////
            // 何もしない
            //////////////////////////////
            break;
        }
        // Uses the locally tracked ticket count, not the stored user record, so it reflects the
        // last draw reply.
        this.TransitionFSM(((lot_value != -1) && this.m_PossessedTicketCount >= lot_value) ? "TRANSITION" : "BACK");
    }

    // WebView起動
    public void OnWebViewOpen()
    {
        // The URL is the server domain plus the odds page path plus the gachaid query; with no
        // odds found yet, the query carries -1.
        string url = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
        url += CVal.WV_GACHA_ODDS_URL;
        url += "?gachaid=" +  _LotId;
        cWebViewController2.OpenWebView(m_rtWebViewTgt, url);
    }
    
    // WebView閉じる
    public void OnWebViewClose()
    {
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }

    /// <summary>
    /// 汎用ポップアップを表示する
    /// </summary>
    public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityAction action)
    {
        // Configures a popup with only the right button visible and no close button. The caption
        // area is hidden when the caption is empty, and the popup returned can be null.
        cPopup popup = CreateGeneralPurposePopup();
        if(popup)
        {
            popup.IsManualHeightChange = false;
            popup.PopType   = cPopup.ePopType.ScaleTV;
            popup.ActivateCaption(!string.IsNullOrEmpty(caption));
            if(! string.IsNullOrEmpty(caption)) { popup.SetCaptionMessage(caption); }
            popup.ActivateBody(true);
            popup.SetBodyMessage(body);
            popup.SetBodyFontSize(28);
            popup.SetVisibleLeftButton(false);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);
            // Clears earlier listeners before adding the new one, so a reused popup does not run
            // old actions.
            popup.ClearRightButtonEvent();
            popup.SetRightButtonMessage(button);
            popup.SetRightButtonEvent(action);
            popup.Open();
        }
        return popup;
    }

#region 列挙型

    /// <summary>
    /// The order is load-bearing: a value equals card_type minus 1 and indexes the retry effect
    /// arrays and the odds loops. The labels are the condition names shown in the odds list.
    /// </summary>
    private enum eConditionType
    {
        [LabeledEnum("普通")]
        Normal,
        [LabeledEnum("快速")]
        Express,
        [LabeledEnum("特急")]
        LimitedExpress,
        [LabeledEnum("新幹線")]
        SuperExpress,
    }

    /// <summary>
    /// Only its member count is used, sizing the three pickup resources in cLotInfoBase.Set.
    /// </summary>
    private enum ePickUpLoadOrder
    {
        Gold,
        Normal,
        Memorial,
    }
		
	/// <summary>
	/// Numeric values must match the FSM's PaymentType and the server's money_type: None is 0,
	/// IcCard 1, Coin 2, Ticket 3.
	/// </summary>
	private enum ePaymentType
	{
		[LabeledEnum("")]
        None,
		[LabeledEnum("IC")]
        IcCard,
		[LabeledEnum("コイン")]
        Coin,
		[LabeledEnum("パスチケット")]
        Ticket,
	}
		
	/// <summary>
	/// Its member count, 2, sizes the cost arrays; index 0 is the single draw and index 1 the multi
	/// draw.
	/// </summary>
	private enum eCostType
	{
        Once,
        Multi,
	}

    /// <summary>
    /// Numeric values are shared with the FSM's LotType variable, so reordering members changes
    /// which lot every handler treats as selected.
    /// </summary>
    private enum eLotConnectType
    {
        None,
        // ガチャ番号
        MemorialOnce,
        MemorialMulti,
        GoldOnce,
        GoldMulti,
        NormalTicketOnce,
        NormalTicketMulti,
        NormalCoinOnce,
        NormalCoinMulti,
        LimitedMulti,
    }
		
    /// <summary>
    /// Each label is a key looked up by GetDefineString, first in the scene defines and then in the
    /// global defines.
    /// </summary>
    private enum eDefineList
    {
        [LabeledEnum("UI_UPDOWN_UI_NAME")]
        UpdownUIName,
        [LabeledEnum("UI_UPDOWN_RESOURCES_PATH")]
        UpdownResourcesPath,

        [LabeledEnum("GACHA_MODEL_ASSET_NAME_HEADER")]
        LotModelAssetName_Header,
        [LabeledEnum("GACHA_MODEL_ASSET_NAME_FOOTER")]
        LotModelAssetName_Footer,
        [LabeledEnum("GACHA_MODEL_ANIMATION_PLAY_TEST_STATE_NAME")]
        LotModelAnimationPlayTestStateName,

        [LabeledEnum("BGM_NAME_HEADER")]
        BGMName_Header,
        
        [LabeledEnum("TUTORIAL_START_FSM_TRANSITION")]
        TutorialStartFsmTransition,
        
        [LabeledEnum("UI_UPDOWN_START_STATE_NAME")]
        UpdownStartStateName,
        
        [LabeledEnum("FSM_VARIABLE_NAME_CONDITION_PERCENT")]
        FsmVariableName_ConditionPercent,
        [LabeledEnum("FSM_VARIABLE_NAME_TRAIN_CONDITION")]
        FsmVariableName_TrainCondition,
        [LabeledEnum("FSM_VARIABLE_NAME_TRAIN_TYPE")]
        FsmVariableName_TrainType,
        [LabeledEnum("FSM_VARIABLE_NAME_TRAIN_NAME")]
        FsmVariableName_TrainName,
        [LabeledEnum("FSM_VARIABLE_NAME_TRAIN_PERCENT")]
        FsmVariableName_TrainPercent,
        
        [LabeledEnum("BUY_COST_IMAGE_SIZE_COIN_W")]
        BuyCostImageSize_CoinW,
        [LabeledEnum("BUY_COST_IMAGE_SIZE_COIN_H")]
        BuyCostImageSize_CoinH,
        [LabeledEnum("BUY_COST_IMAGE_SIZE_TICKET_W")]
        BuyCostImageSize_TicketW,
        [LabeledEnum("BUY_COST_IMAGE_SIZE_TICKET_H")]
        BuyCostImageSize_TicketH,
        [LabeledEnum("BUY_COST_IMAGE_SIZE_ICCREDIT_W")]
        BuyCostImageSize_IcCreditW,
        [LabeledEnum("BUY_COST_IMAGE_SIZE_ICCREDIT_H")]
        BuyCostImageSize_IcCreditH,
    
        [LabeledEnum("PROBABILITY_CONTENT_FORMAT")]
        ProbabilityContentFormat,
        [LabeledEnum("PROBABILITY_TRAIN_FORMAT")]
        ProbabilityTrainFormat,
        
        [LabeledEnum("PROBABILITY_CONTENT_POINT_COUNT")]
        ProbabilityContentPointCount,
        [LabeledEnum("PROBABILITY_TRAIN_POINT_COUNT")]
        ProbabilityTrainPointCount,

        [LabeledEnum("PERCENT")]
        Percent,
        [LabeledEnum("PERCENT_POW_VALUE")]
        PercentPowValue,

        [LabeledEnum("GACHA_PICK_UP_ASSET_BUNDLE_NAME_HEADER")]
        PickUp_AssetBundleName_Header,
        [LabeledEnum("GACHA_PICK_UP_ASSET_NAME_HEADER")]
        PickUp_AssetName_Header,
        [LabeledEnum("GACHA_PICK_UP_SUB_ASSET_NAME_HEADER")]
        PickUp_SubAssetName_Header,
        [LabeledEnum("GACHA_PICK_UP_FORMAT")]
        PickUp_Format,

        [LabeledEnum("GACHA_BANNER_ASSET_BUNDLE_NAME_HEADER")]
        Banner_AssetBundleName_Header,
        [LabeledEnum("GACHA_BANNER_ASSET_NAME_HEADER")]
        Banner_AssetName_Header,
        [LabeledEnum("GACHA_BANNER_SUB_ASSET_NAME_HEADER")]
        Banner_SubAssetName_Header,
        [LabeledEnum("GACHA_BANNER_FORMAT")]
        Banner_Format,
    }
	
    /// <summary>
    /// Labels are the FSM variable names read and written by the LotType, LotCount and PaymentType
    /// accessors.
    /// </summary>
    private enum eFsmVariableName
    {
        [LabeledEnum("LotType")]
        LotType,
        [LabeledEnum("LotCount")]
        LotCount,
        [LabeledEnum("PaymentType")]
        PaymentType,
    }

    /// <summary>
    /// Indexes m_EffectModel; its two members size that array.
    /// </summary>
    private enum eNewOld
    { 
        New, Old
    };
		
    /// <summary>
    /// Labels name GameObject variables in the popup FSMs; the three LotCount members share one
    /// name across different popups.
    /// </summary>
    private enum ePopupGameObjectFsmName
    {
        [LabeledEnum("IcCreditCount")]
        IcCreditCostCount,
        [LabeledEnum("LotCount")]
        IcCreditLotCount,
        [LabeledEnum("CoinCount")]
        CoinCostCount,
        [LabeledEnum("LotCount")]
        CoinLotCount,
        [LabeledEnum("TicketCount")]
        TicketCostCount,
        [LabeledEnum("LotCount")]
        TicketLotCount,
        [LabeledEnum("PossessedCount")]
        TicketPossessedCount,
    }

    /// <summary>
    /// Names the positions in each [card id, weight] pair built by Action_Initialize, which
    /// cOddInfo reads as v[0] and v[1].
    /// </summary>
    private enum eOddsIndex
    {
        TrainId,
        Probability,
    }

#endregion

#region クラス

#region ガチャ結果複数枚分の進化カード - [cResultMultiIconList]

    /// <summary>
    /// Concrete serializable list type so the inspector can hold the multi-result icon slots.
    /// </summary>
    [Serializable]
    private sealed class cResultMultiIconList : cReorderableList<cLotResultCardItem_Icon>{}

#endregion

#region データ

    /// <summary>
    /// Holds one condition's rounded share of a lot plus a per-card list of display strings, built
    /// from the weights that Action_Initialize gathers.
    /// </summary>
    private sealed class cOddInfo : cGetDefineStringBase
    {
        public struct tagTrainInfo
        {
            public string Condition;
            public string Type;
            public string Name;
            public string Percent;
        }

        /// <summary>
        /// One entry per card that is found in the train database, in the order the pairs were
        /// passed.
        /// </summary>
        private List<tagTrainInfo> m_TrainData = new List<tagTrainInfo>();

        /// <summary>
        /// Fraction of the lot total after rounding and, for one condition per lot, after adding
        /// the remainder.
        /// </summary>
        public float Probability { get; set; }

        public int TrainCount { get { return m_TrainData.Count; } }

        /// <summary>
        /// Rebuilds the card list from [card id, weight] pairs. A null array leaves the list empty,
        /// and cards unknown to the database are skipped.
        /// </summary>
        public void SetTrainData(int total_probability, params int[][] card_id)
        {
            m_TrainData.Clear();
            if(card_id == null)
            {
                return;
            }
            foreach(int[] v in card_id)
            {
                // 提供割合クラスに計算した数値をセットする
                cServerConnectManager.cTrainCardData  train_data = cSystem.DatabaseMgr.GetTrainInfo(v[0]);
                if(train_data == null)
                {
                    continue;
                }
                
                // 三桁目を四捨五入する
                float percent_f = 1.0f;
                float percent_pow_value_f = 1.0f;
                float point_count_f = 1.0f;
                // The scale uses the per-card point count define instead of the per-condition one,
                // so card lines can round to a different precision than condition totals.
                float.TryParse(this.FnGetDefineString ==null ? string.Empty: this.FnGetDefineString(eDefineList.Percent), out percent_f);
                float.TryParse(this.FnGetDefineString ==null ? string.Empty: this.FnGetDefineString(eDefineList.PercentPowValue), out percent_pow_value_f);
                if(float.TryParse(this.FnGetDefineString ==null ? string.Empty: this.FnGetDefineString(eDefineList.ProbabilityTrainPointCount), out point_count_f))
                {
                    point_count_f = Mathf.Pow(percent_pow_value_f, point_count_f) * percent_f;
                }
                // Each line stores the condition's label, the kana and display names, and the
                // rounded share against the lot total, formatted with the per-card format define.
                // With a scale of 10000, a weight of 7 of 300 gives 0.0233.
                this.m_TrainData.Add(new tagTrainInfo(){
                    Type = train_data.card_name_kana,
                    Condition = LabeledEnumAttribute.GetLabel<eConditionType>((eConditionType)(train_data.card_type-1)),
                    Name = train_data.card_name,
                    Percent = ((float)(Mathf.RoundToInt((float)v[1] / total_probability * point_count_f) / point_count_f)).ToString(this.FnGetDefineString ==null ? string.Empty: this.FnGetDefineString(eDefineList.ProbabilityTrainFormat))
                });
            }
        }

        public string GetTrainCondition(int index)
        {
            // Out-of-range indexes return an empty string instead of throwing, so callers can
            // index up to a fixed row count.
            if(index < 0 || index >= m_TrainData.Count)
            {
                return string.Empty;
            }
            return m_TrainData[index].Condition;
        }

        public string GetTrainType(int index)
        {
            if(index < 0 || index >= m_TrainData.Count)
            {
                return string.Empty;
            }
            return m_TrainData[index].Type;
        }

        public string GetTrainName(int index)
        {
            if(index < 0 || index >= m_TrainData.Count)
            {
                return string.Empty;
            }
            return m_TrainData[index].Name;
        }

        public string GetTrainPercent(int index)
        {
            if(index < 0 || index >= m_TrainData.Count)
            {
                return string.Empty;
            }
            return m_TrainData[index].Percent;
        }
    }

#endregion

#region ガチャ設定

    /// <summary>
    /// Lets nested settings and odds classes read defines through a function supplied by the
    /// screen.
    /// </summary>
    [Serializable]
    private abstract class cGetDefineStringBase
    {
        /// <summary>
        /// Set from outside, readable only by subclasses; every read here checks for null first.
        /// </summary>
        public Func<eDefineList, string> FnGetDefineString { protected get; set; }
    }

    /// <summary>
    /// Shared per-lot settings. Its type is matched against server gacha types, its id is taken
    /// from the server, and its pickups, banner and tab are filled in Set.
    /// </summary>
    [Serializable]
    private abstract class cLotInfoBase : cGetDefineStringBase
    {

    #region 列挙型
    
        public enum ePickUpType
        {
            First, Second, Third
        }

    #endregion

        [SerializeField, TooltipAttribute("ガチャタイプ")]
        private int m_LotType;// ガチャタイプ
        [SerializeField, TooltipAttribute("ピックアップリスト")]
        private cItemControllerLotPickUpList m_PickUp = null;// ピックアップサムネ表示用
        [SerializeField, TooltipAttribute("バナー画像")]
        private Image m_BannerImage = null;// バナー画動的差し込み用
        [SerializeField, TooltipAttribute("タブボタン")]
        private GameObject m_TabButton = null;// タブボタン
        
        // ガチャタイプ
        public int LotType { get { return m_LotType; } }
        // ガチャID
        public int LotID { get; private set; }
        
        // ガチャ選択タブボタンを消す
        public void DeactiveTabButton()
        {
            // Hides the tab; only Set shows it again, so lots absent from the reply stay hidden.
            m_TabButton.SafeSetActivate(false);
        }

        // 変数の初期化 ※ サーバー通信でしか行えない
        public virtual void Set(cServerConnectManager.cGachaData from)
        {
            // A null entry leaves every field, including LotID, unchanged.
            if(from == null)
            {
                return;
            }

            // LotID is the server's id for this lot; Action_Initialize and OnConnectLot read it.
            this.LotID = from.id;
            {
                if(m_PickUp)
                {
                    // プレハブ名と、使用場所を教える必要がある
                    string format = this.FnGetDefineString != null ? this.FnGetDefineString(eDefineList.PickUp_Format) : string.Empty;
                    // Each pickup card id is formatted with the define's format string and
                    // appended to the bundle and asset name headers, one resource per pickup.
                    string first_id = from.pickup_card_id_1.ToString(format);
                    string second_id = from.pickup_card_id_2.ToString(format);
                    string third_id = from.pickup_card_id_3.ToString(format);
                    // 一致する上記リストのsprite_nameを使って識別する 
                    string n_assetbundle_name = this.FnGetDefineString != null ? this.FnGetDefineString(eDefineList.PickUp_AssetBundleName_Header) : string.Empty;
                    string n_asset_name = this.FnGetDefineString != null ? this.FnGetDefineString(eDefineList.PickUp_AssetName_Header) : string.Empty;
                    string n_sub_asset_name = this.FnGetDefineString != null ? this.FnGetDefineString(eDefineList.Banner_SubAssetName_Header) : string.Empty;
                    // Three resources in the order first, second, third, matching the three pickup
                    // ids from the server.
                    cAssetBundleInfo[] resources = new cAssetBundleInfo[Enum.GetNames(typeof(ePickUpLoadOrder)).Length];
                    resources[0] = new cAssetBundleInfo( n_assetbundle_name + first_id, n_asset_name + first_id);
                    resources[1] = new cAssetBundleInfo( n_assetbundle_name + second_id, n_asset_name + second_id);
                    resources[2] = new cAssetBundleInfo( n_assetbundle_name + third_id, n_asset_name + third_id);
                    m_PickUp.SetAssetBundleInfo(resources);
                }
            }
            {
                if(m_BannerImage)
                {
                    // AssetBundle から差し込みられない画像を取得する
                    cGraphicAutoBind graphic_bind = m_BannerImage.GetComponent<cGraphicAutoBind>();
                    // An existing binding is kept. The banner is only bound on the first Set, and
                    // later lot ids do not change it.
                    if(!graphic_bind)
                    {
                        // プレハブ名と、使用場所を教える必要がある
                        string format = this.FnGetDefineString != null ? this.FnGetDefineString(eDefineList.Banner_Format) : string.Empty;
                        // The banner name is the lot id in the banner format, shared by the bundle
                        // and asset names.
                        string banner_name = from.id.ToString(format);// requestに対する書式を作る
                        cAssetBundleInfo info = new cAssetBundleInfo(
                            (this.FnGetDefineString != null ? this.FnGetDefineString(eDefineList.Banner_AssetBundleName_Header) : string.Empty) + banner_name,
                            (this.FnGetDefineString != null ? this.FnGetDefineString(eDefineList.Banner_AssetName_Header) : string.Empty) + banner_name
                        );
                        graphic_bind = cGraphicAutoBind.Create(m_BannerImage, info);
                    }
                }
            }
            // Shows the tab again, undoing DeactiveTabButton for lots present in the reply.
            m_TabButton.SafeSetActivate(true);
            if(m_TabButton)
            {
                // タブボタンに文字を当てはめる
                cText[] texts = m_TabButton.GetComponentsInChildren<cText>(true);
                if(texts != null)
                {
                    foreach(cText t in texts)
                    {
                        if(t)
                        {
                            t.SetMessage(from.gacha_name);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each subclass resizes its own cost arrays from the inspector.
        /// </summary>
        public abstract void OnValidate();
    }
    
    [Serializable]
    private sealed class cNormalLotInfo : cLotInfoBase
    {
        /// <summary>
        /// Counter that SetPossessedTicket updates with the owned-ticket count.
        /// </summary>
        [SerializeField, TooltipAttribute("所持チケット数")]
        private cNumber m_PossessedTicket = null;// 所持チケットの枚数
        [SerializeField, TooltipAttribute("チケット\nElement 0: 単発\nElement 1: 複数")]
        private cNumber[] m_TicketCost = new cNumber[Enum.GetNames(typeof(eCostType)).Length];// チケット
        [SerializeField, TooltipAttribute("コスト\nElement 0: 単発\nElement 1: 複数")]
        private cNumber[] m_CoinCost = new cNumber[Enum.GetNames(typeof(eCostType)).Length];// コスト

        public int TicketOnceCost
        {
            // Costs are read back from the counters, which yields 0 when a counter slot is
            // missing. Set fills these counters from the server.
            get { return m_TicketCost != null && m_TicketCost[0] != null ? m_TicketCost[0].Data : 0; }
        }
        public int TicketMultiCost
        {
            get { return m_TicketCost != null && m_TicketCost[1] != null ? m_TicketCost[1].Data : 0; }
        }
        public int CoinOnceCost
        {
            get { return m_CoinCost != null && m_CoinCost[0] != null ? m_CoinCost[0].Data : 0; }
        }
        public int CoinMultiCost
        {
            get { return m_CoinCost != null && m_CoinCost[1] != null ? m_CoinCost[1].Data : 0; }
        }

        // 最終変数を送る用
        public override void Set(cServerConnectManager.cGachaData from)
        {
            base.Set(from);
            // Server costs go into the inspector counters after the shared setup, index 0 for
            // single and 1 for multi.
            cNumber.Create(ref m_TicketCost[0], from.ticket_cost_1);
            cNumber.Create(ref m_TicketCost[1], from.ticket_cost_11);
            cNumber.Create(ref m_CoinCost[0], from.coin_cost_1);
            cNumber.Create(ref m_CoinCost[1], from.coin_cost_11);
        }

        // 所持チケット枚数を置いておく
        public void SetPossessedTicket(int count)
        {
            // Shows the owned-ticket count on this lot's counter.
            cNumber.Create(ref m_PossessedTicket, count);
        }

        public override void OnValidate()
        {
            // Keeps both cost arrays at the eCostType count so the index 0 and 1 reads stay valid.
            cUtility.FixedArray<cNumber>(ref this.m_TicketCost, Enum.GetNames(typeof(eCostType)).Length);
            cUtility.FixedArray<cNumber>(ref this.m_CoinCost, Enum.GetNames(typeof(eCostType)).Length);
        }
    }
    
    // ICコストをつけている状態でガチャの種類が通常ガチャの状態
    [Serializable]
    private sealed class cLimitLotInfo : cLotInfoBase
    {
        /// <summary>
        /// IC cost counters for one lot, index 0 single and index 1 multi.
        /// </summary>
        [SerializeField, TooltipAttribute("IC\nElement 0: 単発\nElement 1: 複数")]
        private cNumber[] m_Cost = new cNumber[Enum.GetNames(typeof(eCostType)).Length];// IC/チケット
        
        public int OnceCost
        {
            // Reads the counter value, or 0 when missing, so an unset cost does not block the IC
            // check.
            get { return m_Cost != null && m_Cost[0] != null ? m_Cost[0].Data : 0; }
        }
        public int MultiCost
        {
            get { return m_Cost != null && m_Cost[1] != null ? m_Cost[1].Data : 0; }
        }

        // ガチャデータをセットする ※ ターゲットへの差し込みは継承先で管理する
        public override void Set(cServerConnectManager.cGachaData from)
        {
            base.Set(from);
            if(from == null)
            {
                return;
            }
            // Costs are written only for a non-null entry, after the shared setup.
            cNumber.Create(ref m_Cost[0], from.icoca_cost_1);
            cNumber.Create(ref m_Cost[1], from.icoca_cost_11);
        }

        public override void OnValidate()
        {
            // Keeps the cost array at two entries, like the normal lot's arrays.
            cUtility.FixedArray<cNumber>(ref this.m_Cost, Enum.GetNames(typeof(eCostType)).Length);
        }
    }

#endregion

#endregion
}
