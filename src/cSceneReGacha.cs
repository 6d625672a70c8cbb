/*
 * Drives a gacha screen. It requests the user's items, then the list of purchase windows, and
 * builds one scrolling panel per window with a rendered pickup model and purchase buttons laid out
 * in pairs. A button opens a confirmation popup that stores the chosen window and buy type in
 * fields; OnErrorCheck then checks the balance, and OnConnectLot starts a chain of server calls
 * (museum data, then the draw itself) that Notify handles. The draw response updates balances and
 * result cards and requests a draw effect asset, whose cLotEffect events advance the PlayMaker
 * state machine. Steps move on through TransitionFSM, so the public handlers run as FSM states or
 * UI events fire them.
 */
using Library.Common;
using Library.DesignPattern;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// ガチャ画面.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene Main")]
public class cSceneReGacha : cScene
{
    /// <summary>ガチャ選択肢グループ.</summary>
    [SerializeField]
    private Transform m_GachaContents;

    /// <summary>ガチャ選択肢プレハブ.</summary>
    [SerializeField]
    private GameObject m_PB_GachaType;

    /// <summary>スクロールビュー.</summary>
    [SerializeField]
    private ScrollRect m_Scroll;

    /// <summary>上矢印.</summary>
    [SerializeField]
    private GameObject m_Up;

    /// <summary>下矢印.</summary>
    [SerializeField]
    private GameObject m_Down;

    /// <summary>排出演出1回.</summary>
    [SerializeField]
    [Tooltip("単発リトライ演出")]
    private GameObject[] m_ResultOnceEffect = new GameObject[System.Enum.GetNames(typeof(eConditionType)).Length];
    /// <summary>排出演出11回.</summary>
    [SerializeField]
    [Tooltip("11連リトライ演出")]
    private GameObject[] m_ResultMultiEffect = new GameObject[System.Enum.GetNames(typeof(eConditionType)).Length];

    /// <summary>ICポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyIcoca = null;
    /// <summary>有償型ポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyPlatinum = null;
    /// <summary>コインポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyCoin = null;
    /// <summary>パスチケットポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyTicket = null;
    /// <summary>ゴールドチケットポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyLimit = null;
    /// <summary>フレンドポイントポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyFriend = null;

    /// <summary>ICポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyErrorIcoca = null;
    /// <summary>有償型ポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyErrorPlatinum = null;
    /// <summary>コインポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyErrorCoin = null;
    /// <summary>パスチケットポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyErrorTicket = null;
    /// <summary>ゴールドチケットポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyErrorGoldTicket;
    /// <summary>フレンドポイントポップアップ.</summary>
    [SerializeField]
    private GameObject m_BuyErrorFriend;

    /// <summary>
    /// Result screens for 1-, 11- and 33-card draws. Notify picks one by the number of cards
    /// returned and clones its Buttons/Retry child into a retry button.
    /// </summary>
    [SerializeField]
    private GameObject m_ComeOut1;
    [SerializeField]
    private GameObject m_ComeOut11;
    [SerializeField]
    private GameObject m_ComeOut33;

    /// <summary>
    /// Template holding a Camera and TrainModel/Model. SetGachaUI clones both for every window that
    /// has pickup cards, so each panel gets its own camera rendering into its own texture.
    /// </summary>
    [SerializeField]
    private GameObject m_Pickup_model;

    /// <summary>
    /// Receives the single card of a 1-card draw and is the only entry in m_CurrentResultData in
    /// that case.
    /// </summary>
    [SerializeField]
    [Tooltip("単発ガチャ結果")]
    private cLotResultCardItem_Main m_ResultOnce;
    /// <summary>
    /// Takes the last card of an 11-card draw. Notify appends it after m_ResultMultiIcons, so card
    /// 11 lands here only when the icon list holds exactly ten entries.
    /// </summary>
    [SerializeField]
    [Tooltip("11連ガチャ結果(11連目)")]
    private cLotResultCardItem_Main m_ResultMultiEleven;

    /// <summary>
    /// A concrete, non-generic subclass, so that Unity can serialize the reorderable list in the
    /// inspector.
    /// </summary>
    [System.Serializable]
    private sealed class cResultMultiIconList : cReorderableList<cLotResultCardItem_Icon> { }
    [SerializeField]
    [ReorderableList]
    private cResultMultiIconList m_ResultMultiIcons;
    /// <summary>
    /// Icons for a 33-card draw. Notify indexes this list by card position, so it needs at least 33
    /// entries.
    /// </summary>
    [SerializeField]
    [ReorderableList]
    private cResultMultiIconList m_Result33Icons;

    /// <summary>
    /// Rect that the odds web view is opened into and closed from.
    /// </summary>
    [HeaderAttribute("webview")]
    [SerializeField]
    private RectTransform m_rtWebViewTgt;

    /// <summary>コロセウムガチャで使用するカード情報.</summary>
    private cServerConnectManager.cGachaCardData[] m_LotData;

    /// <summary>1回のガチャ結果.</summary>
    private List<cLotResultCardBase> m_CurrentResultData = new List<cLotResultCardBase>();

    /// <summary>チュートリアル時の操作.</summary>
    [HeaderAttribute("チュートリアル関連")]
    [SerializeField]
    [Tooltip("操作クラス")]
    private cLobbyTutorialController m_TutorialController = null;
    /// <summary>演出データ.</summary>
    private cLotEffect[] m_EffectModel = new cLotEffect[System.Enum.GetNames(typeof(eNewOld)).Length];

    /// <summary>選択ガチャ情報.</summary>
    private cServerConnectManager.cBuyTypeData m_Buytype;
    /// <summary>
    /// Window data of the current selection. Notify reads its limit_num and gacha_count to decide
    /// whether a retry button is offered, and the retry button passes it back to OnPopupOpen.
    /// </summary>
    private cServerConnectManager.cReGachaData m_Green_window_data;

    /// <summary>選択した結果演出種.</summary>
    private eConditionType m_ResultEffectType;

    /// <summary>編成とかのUI.</summary>
    private cUISetting m_UpdownUI;

    /// <summary>選択したガチャのgreen_window_id. </summary>
    private int m_Green_window_id;

    /// <summary>ガチャに選択する組み合わせ情報.</summary>
    private int m_Buytype_id;
    /// <summary>消費量.</summary>
    private int m_Required_num;

    /// <summary>
    /// Count of the item whose item_type is 3. It is read from the GetItem response and replaced by
    /// the returned point value after a Ticket draw. It is shown next to ticket windows and
    /// compared against m_Required_num in OnErrorCheck.
    /// </summary>
    private int m_PossessedTicketCount;

    /// <summary>
    /// Retry button cloned after a draw; DestroyRetry removes it.
    /// </summary>
    private GameObject m_Retry;

    /// <summary>
    /// Set when the current window can take no further draw: its limit is reached, it was paid with
    /// a gold ticket, or the gold ticket expired. OnLimitCheck then reloads the scene so the window
    /// list is rebuilt.
    /// </summary>
    bool m_LimitFlag;

    /// <summary>期間限定チケットの残り時間格納先.</summary>
    private System.DateTime m_EndTime;

    /// <summary>
    /// Text components of the balance counters that SetGachaUI creates on each panel. They are kept
    /// so the draw response can rewrite them with new balances without rebuilding the panels.
    /// </summary>
    private List<Text> m_txNowTicketView = new List<Text>();
    private List<Text> m_txNowFriendView = new List<Text>();
    private List<Text> m_txNowPlatinumView = new List<Text>();


    /*サーバーにわたすパラメータ類など*/
    int LotId_serv = 2;
    /// <summary>
    /// Payment type and card count of the current selection. OnPopupOpen overwrites both from the
    /// chosen buy type, and LotCount also decides which retry effect OnResult_Delay shows.
    /// </summary>
    int PaymentType = (int)ePaymentType.IcCard;
    int LotCount = 11;

    /// <summary>
    /// Built in OnPopupOpen but sent as a behavior log only when the draw response arrives.
    /// </summary>
    string m_BehaviorLog = string.Empty;
    /// <summary>
    /// Id that the audio manager reports for the voice now playing. -1 means none, and playVoice
    /// stops the previous id before starting another.
    /// </summary>
    private int m_SoundResult = -1;

    /// <summary>
    /// Index of the panel the arrow buttons scroll to; 0 is the top.
    /// </summary>
    private int m_CurrentScrollItem;

    /// <summary>
    /// 開始.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Users with AreaType 1 use the controller under the TutorialArea2 child in place of the
        // serialized one, so the tutorial start below and TransitionTutorial act on that
        // controller.
        if (cSystem.PrefMgr.UserData.Basic.AreaType == 1)
        {
            m_TutorialController = this.transform.Find("TutorialArea2").GetComponent<cLobbyTutorialController>();
        }
        // Starts the load chain. The GetItem response in Notify sets the ticket count and then
        // requests the window list, whose response builds the panels through SetGachaUI.
        cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);

        cSystem.ChangeSound(this, cSystem.eBgmType.Gatya);
        cSystem.SetBehaviorLog(600001, "ガチャ：遷移", false);

        // The shared top and bottom UI is reused when an object named UpdownUI already exists and
        // is loaded from Resources otherwise; in both cases the cUISetting sits on a child of the
        // same name.
        GameObject updownUI = GameObject.Find("UpdownUI");
        if (updownUI == null)
        {
            updownUI = GameObject.Instantiate(Resources.Load("Prefab/UI/UpdownUI")) as GameObject;
        }
        m_UpdownUI = updownUI.transform.Find("UpdownUI").GetComponent<cUISetting>();

        // The counter lists are emptied before SetGachaUI refills them from the window list
        // response.
        m_txNowTicketView.Clear();
        m_txNowFriendView.Clear();
        m_txNowPlatinumView.Clear();

        //チュートリアルの場合の処理
        if (cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Lot) == false)
        {
            // While the draw tutorial is unfinished, the controller is activated and moved to its
            // LOT step. SetGachaUI also hides every window whose gacha_type is not 1 in that
            // state.
            if (m_TutorialController)
            {
                m_TutorialController.SafeSetActivate(true);
                m_TutorialController.TransitionNext("LOT");
            }
        }
        // Moves the scene FSM on once the setup requests are sent; the server responses arrive
        // later through Notify.
        TransitionFSM("TRANSITION");

    }

    /// <summary>
    /// Runs every frame, so the arrows follow both manual drags and the eased scrolling started by
    /// the arrow buttons.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        SetScrollSuggestion();
    }

    /// <summary>
    /// Sets the arrows from the vertical normalized position, where 1 is the top and 0 the bottom.
    /// At the top only the down arrow shows, at the bottom only the up arrow, and in between both.
    /// </summary>
    public void SetScrollSuggestion()
    {
        if (m_Scroll.verticalNormalizedPosition >= 1.0f)
        {
            m_Up.SetActive(false);
            m_Down.SetActive(true);
        }
        else if (m_Scroll.verticalNormalizedPosition <= 0.0f)
        {
            m_Up.SetActive(true);
            m_Down.SetActive(false);
        }
        else
        {
            m_Up.SetActive(true);
            m_Down.SetActive(true);
        }
    }

    /// <summary>
    /// Writes the time left until m_EndTime into the given text and schedules itself again after
    /// one second through DelayMethod. For example, 1 day, 2 hours, 3 minutes and 4 seconds left
    /// gives "残り 26:03:04".
    /// </summary>
    public void SetRemainingTime(Text tex)
    {

        System.DateTime nowtime = cSystem.GetServerDate();
        System.TimeSpan time = m_EndTime - nowtime;
        // Whole days count in the hours shown; the countdown re-runs every second until no time is
        // left.
        tex.text = string.Format("残り {0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
        // Once no component of the span is positive, the recursion stops and the text keeps its
        // last value.
        if (time.Days <= 0 && time.Hours <= 0 && time.Minutes <= 0 && time.Seconds <= 0)
        {
            return;
        }
        StartCoroutine(this.DelayMethod(1.0f, SetRemainingTime, tex));
    }
    /// <summary>
    /// Builds one panel for each window the user may still use. It reads m_PossessedTicketCount and
    /// the user's item list, so it runs only after the GetItem response. Each panel gets its own
    /// render texture, and the loop index i spaces the cloned camera and model apart in the shared
    /// pickup scene.
    /// </summary>
    public void SetGachaUI(cServerConnectManager.cReceiveReGetGreenWindowInfo info)
    {
        // Vertical spacing per window for the cloned camera and model. Window i is shifted by 5 *
        // i, so window 3 moves by 15 units and each camera frames its own model.
        int reseterSortOrder = 5;
        // Side length of each square render texture, which is created with a 16-bit depth buffer.
        int renderTestureSize = 512;

        for (int i = 0; i < info.green_window_num; i++)
        {
            cServerConnectManager.cReGachaData greenWindowData = info.green_window_data[i];

            if (cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Lot) == false && greenWindowData.gacha_type != 1)
            {
                continue;//チュートリアルは無料チケットのみ
            }

            // A window is skipped when its limit_num is positive and already used up; limit_num 0
            // means no limit. For example, limit 3 with count 3 hides the window, while count 2
            // keeps it.
            if (greenWindowData.limit_num > 0 && greenWindowData.limit_num <= greenWindowData.gacha_count)
            {
                continue;
            }

            //期間限定チケットがない、または期限切れなら
            if (greenWindowData.gacha_type == 4)
            {

                // Windows with gacha_type 4 appear only if an item with id 12 has an expiry no
                // earlier than the current time. That expiry is kept in m_EndTime for the
                // countdown and for OnErrorCheck.
                var flag = false;
                for (int j = 0; j < cSystem.PrefMgr.UserData.UserItem.Num; j++)
                {
                    var item = cSystem.PrefMgr.UserData.UserItem.Data[j];
                    if (item.item_id == 12) //期間限定チケット
                    {
                        m_EndTime = cUnixTimeUtility.ConvertToDateTime(item.expired_date);
                        var nowTime = cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);
                        int result = nowTime.CompareTo(m_EndTime);
                        // CompareTo returns 0 or less when the current time is at or before the
                        // expiry; the first such item ends the search.
                        if (result < 0 || result == 0)
                        {
                            flag = true;
                            break;
                        }
                    }
                }
                if (flag == false)
                {
                    continue;
                }
            }

            // A new texture for each panel. The panel's RawImage shows it, and when the window has
            // cards a cloned camera renders into it.
            var rendertex = new RenderTexture(renderTestureSize, renderTestureSize, 16, RenderTextureFormat.ARGB32);
            rendertex.Create();


            GameObject gachaType = GameObject.Instantiate(m_PB_GachaType) as GameObject;
            gachaType.SafeSetParent(m_GachaContents);
            gachaType.SetActive(true);
            // Each new panel becomes the first child, so panels show in reverse of the data order:
            // windows A, B, C are listed C, B, A.
            gachaType.transform.SetAsFirstSibling();

            var renimage = gachaType.GetComponentInChild<RawImage>("Contents/PickupCard/PickupModel");
            renimage.texture = rendertex;

            gachaType.GetComponentInChild<Text>("Contents/Title/Text").text = greenWindowData.gacha_name;
            GameObject title_ber = gachaType.Child("Content/Title/title_ber");

            // Asset names use the id padded to four digits. For example, id 7 gives bundle
            // gacha/title/0007 and asset gacha_title_0007, which are applied to both the left and
            // right bars.
            string titleBarPath = "gacha/title/" + greenWindowData.id.ToString("D4");
            string titleBarName = "gacha_title_" + greenWindowData.id.ToString("D4");

            SetTitleBarBackground(gachaType.Child("left"), titleBarPath, titleBarName);
            SetTitleBarBackground(gachaType.Child("right"), titleBarPath, titleBarName);

            string idMaker = greenWindowData.id.ToString("D4");

            GameObject banner_frame = gachaType.Child("Contents/PickUpBanner");
            // The banner loads by the same padded id, and its graphic is resized to native size
            // once the load finishes.
            var bg_image = cGraphicAutoBind.Create(banner_frame, "gacha/pickup/" + idMaker, "gacha_pickup_" + idMaker);

            bg_image.OnLoadFinished = () =>
            {
                banner_frame.GetComponent<Graphic>().SetNativeSize();
            };

            if (greenWindowData.card_data.Length > 0)
            {
                var camera = m_Pickup_model.GetComponentInChild<Camera>("Camera");

                var base_train = m_Pickup_model.Child("TrainModel");

                // The template model and camera are cloned. The model's local position is read
                // before reparenting, shifted by 5 * i below, and applied in the load callback.
                var instant_model = GameObject.Instantiate(base_train.Child("Model"));
                var pos = instant_model.transform.localPosition;
                instant_model.SafeSetParent(base_train);
                instant_model.SetActive(true);

                var instant_camera = GameObject.Instantiate(camera);
                instant_camera.transform.SafeSetActivate(true);
                // The camera moves by the same offset as the model, so it frames this window's
                // clone.
                instant_camera.transform.AddLocalPositionY((reseterSortOrder * i));
                instant_camera.targetTexture = rendertex;


                // Picks a random card to display. Random.Range with ints excludes the upper bound,
                // so any index from 0 to Length - 1 may come up, and a new pick happens each time
                // the panels are built.
                int train_rand_id = Random.Range(0, greenWindowData.card_data.Length);

                var select_card_data = greenWindowData.card_data[train_rand_id];

                var train_param = cSystem.DatabaseMgr.GetTrainInfo(select_card_data.id);

                pos.y += reseterSortOrder * i;

                // When the card has no train info, the cloned model gets no asset binding and the
                // pickup texts keep the prefab's values.
                if (train_param != null)
                {
                    // The model asset is loaded from the lowercase model name under
                    // train/train_list; the load callback then places the model at the shifted
                    // position.
                    var train_model = instant_model.AddComponent<cModelAutoBind>();
                    train_model.AssetBundleName = "train/train_list/" + train_param.model_name.ToLower();
                    train_model.AssetName = train_param.model_name;
                    train_model.IsResetTransform = false;
                    train_model.OnLoadFinished = () =>
                    {
                        instant_model.transform.SetLocalPosition(pos);
                        instant_model.SafeSetActivate(true);
                    };

                    var train_detail = gachaType.Child("Contents/PickupCard");

                    train_detail.GetComponentInChild<Text>("train_name").text = select_card_data.name;
                    train_detail.GetComponentInChild<Text>("train_item").text = select_card_data.title;
                    train_detail.GetComponentInChild<Text>("train_description").text = select_card_data.description;
                }
            }
            else
            {
                // Windows without pickup cards hide the pickup area and switch the panel
                // background to a sprite from Resources.
                gachaType.Child("Contents/PickupCard").SetActive(false);
                gachaType.GetComponentInChild<Image>("Contents").sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Gacha/Gacha_bg_muryo");
            }
            if (greenWindowData.buytype_data != null)
            {
                var ticket_flag = false;
                var free_ticket_flag = false;
                var go_ticket_flag = false;
                var create_button_group = default(GameObject);
                // Gacha1 is the button template and the Buttons object is the row template; both
                // are cloned, not used directly.
                var sample_button = gachaType.Child("Contents/Buttons/Gacha1");
                for (int j = 0; j < greenWindowData.buytype_data.Length; j++)
                {
                    var aBuyData = greenWindowData.buytype_data[j];

                    // Buttons are laid out two per row, and each even index starts a new row. For
                    // example, three buy types give two rows, with one button in the second.
                    if (j % 2 == 0)
                    {
                        create_button_group = null;
                    }

                    if (create_button_group == null)
                    {
                        create_button_group = GameObject.Instantiate(gachaType.Child("Contents/Buttons"));
                        create_button_group.SetActive(true);
                        create_button_group.transform.SafeSetParent(gachaType.Child("Contents"));

                    }

                    var createObject = GameObject.Instantiate(sample_button);
                    // The button name carries the window id, which the click handler parses back
                    // for OnPopupOpen. aBuyData and greenWindowData are declared inside the loop,
                    // so each handler keeps its own values.
                    createObject.name = "" + greenWindowData.id;
                    createObject.SetActive(true);
                    createObject.transform.SafeSetParent(create_button_group.transform);
                    // description_flag 0 hides the price block; the gold ticket case below turns
                    // it back on.
                    if (aBuyData.description_flag == 0)
                    {
                        createObject.Child("Value").SetActive(false);
                    }
                    createObject.GetComponentInChild<Image>("Value/Image").sprite = Resources.Load<Sprite>(GetPaymentTypeTextStr(aBuyData.money_type));
                    string symbol = "枚";
                    if (aBuyData.money_type == (int)ePaymentType.FriendPoint)
                    {
                        symbol = "pt";
                    }
                    // Price label. For example, 300 coins gives "x300枚" and 50 friend points gives
                    // "x50pt".
                    createObject.GetComponentInChild<Text>("Value/CountArea/Count").text = string.Format("x{0}{1}", aBuyData.required_num, symbol);

                    var button = createObject.GetComponent<Button>();

                    button.onClick.AddListener(() =>
                    {
                        OnPopupOpen(aBuyData, greenWindowData, int.Parse(createObject.name));

                    });
                    //お得バルーン
                    if (aBuyData.popup_image_id > 0)
                    {
                        createObject.Child("otoku").SetActive(true);
                        createObject.GetComponentInChild<Image>("otoku").sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Gacha/gacha_balloon_" + aBuyData.popup_image_id.ToString("D2"));
                    }

                    GameObject dd = createObject;

                    string idmaker = aBuyData.image_id.ToString("D2");

                    // The button art loads by the buy type's two-digit image_id and is resized to
                    // native size once loaded.
                    var image = cGraphicAutoBind.Create(createObject, "gacha/btn/" + idmaker, "gacha_btn_" + idmaker);

                    image.OnLoadFinished = () =>
                    {
                        dd.GetComponent<Graphic>().SetNativeSize();
                    };

                    // The three flags record which payment kinds this panel offers, so each
                    // counter below is shown once per panel however many buttons use that payment.
                    if (aBuyData.money_type == (int)ePaymentType.Ticket)
                    {
                        ticket_flag = true;
                    }
                    if (aBuyData.money_type == (int)ePaymentType.FriendPoint)
                    {
                        free_ticket_flag = true;
                    }

                    if (aBuyData.money_type == (int)ePaymentType.PlatinumIcCard)
                    {
                        go_ticket_flag = true;
                    }

                    if (aBuyData.money_type == (int)ePaymentType.GoldTicket)
                    {
                        // For gold ticket buttons, the price block is forced visible without its
                        // icon and raised to y 21, and its count text becomes the countdown driven
                        // by SetRemainingTime.
                        createObject.Child("Value").SetActive(true);
                        createObject.Child("Value/Image").SetActive(false);
                        createObject.Child("Value").transform.SetLocalPositionY(21f);
                        SetRemainingTime(createObject.GetComponentInChild<Text>("Value/CountArea/Count"));
                    }
                }

                // Each counter shows the current balance and moves to the end of the panel's
                // children. Its text is stored so the draw response can refresh it.
                if (ticket_flag)
                {
                    var shortCutButtonTransform = gachaType.Child("Contents/Ticket");
                    shortCutButtonTransform.SetActive(true);
                    shortCutButtonTransform.GetComponentInChild<Text>("Text").text = string.Format("x{0}枚", m_PossessedTicketCount);
                    shortCutButtonTransform.transform.SetAsLastSibling();
                    m_txNowTicketView.Add(shortCutButtonTransform.GetComponentInChild<Text>("Text"));

                }

                if (free_ticket_flag)
                {
                    var freeTicketShortCutButtonTransform = gachaType.Child("Contents/FPoint");
                    freeTicketShortCutButtonTransform.SetActive(true);
                    freeTicketShortCutButtonTransform.GetComponentInChild<Text>("Text").text = string.Format("x{0}pt", cSystem.PrefMgr.UserData.Basic.FriendPoint);
                    freeTicketShortCutButtonTransform.transform.SetAsLastSibling();
                    m_txNowFriendView.Add(freeTicketShortCutButtonTransform.GetComponentInChild<Text>("Text"));

                }

                if (go_ticket_flag)
                {
                    var shortFPointCutButtonTransform = gachaType.Child("Contents/PIcCard");
                    shortFPointCutButtonTransform.SetActive(true);
                    shortFPointCutButtonTransform.GetComponentInChild<Text>("Text").text = string.Format("所持購入済ICx{0}枚", cSystem.PrefMgr.UserData.Basic.PaymentIcoca);
                    shortFPointCutButtonTransform.transform.SetAsLastSibling();
                    m_txNowPlatinumView.Add(shortFPointCutButtonTransform.GetComponentInChild<Text>("Text"));
                }
            }
        }
    }

    /// <summary>
    /// Loads a title bar image into the given object and sizes the object to that image once the
    /// load finishes.
    /// </summary>
    private void SetTitleBarBackground(GameObject gameobject, string assetbundle, string asset)
    {
        var trans = cGraphicAutoBind.Create(gameobject, assetbundle, asset);

        trans.OnLoadFinished = () =>
        {
            gameobject.GetComponent<Graphic>().SetNativeSize();
        };

    }
    /// <summary>
    /// ポップアップを開くメソッド.
    /// </summary>
    public void OnPopupOpen(cServerConnectManager.cBuyTypeData buytype, cServerConnectManager.cReGachaData green_window_data, int green_window_id)
    {
        // Stores the selection in fields that OnErrorCheck, OnConnectLot and Notify read later,
        // then shows a confirmation popup and advances the FSM. The retry button calls this again
        // with the same values.
        m_Buytype = buytype;
        m_Green_window_data = green_window_data;
        m_Green_window_id = green_window_id;
        m_Buytype_id = buytype.id;
        m_Required_num = buytype.required_num;
        LotCount = buytype.buy_num;
        LotId_serv = green_window_id;
        PaymentType = buytype.money_type;

        // When limit_num is 0, the popup is chosen by payment type. Any type not listed here,
        // Ticket included, uses m_BuyTicket.
        if (green_window_data.limit_num == 0)
        {
            GameObject target_button = null;
            if (buytype.money_type == (int)ePaymentType.IcCard)
            {
                target_button = m_BuyIcoca;
            }
            else if (buytype.money_type == (int)ePaymentType.Coin)
            {
                target_button = m_BuyCoin;
            }
            else if (buytype.money_type == (int)ePaymentType.GoldTicket)
            {
                target_button = m_BuyLimit;
            }

            else if (buytype.money_type == (int)ePaymentType.FriendPoint)
            {
                target_button = m_BuyFriend;
            }

            else if (buytype.money_type == (int)ePaymentType.PlatinumIcCard)
            {
                target_button = m_BuyPlatinum;
            }

            else
            {
                target_button = m_BuyTicket;
            }

            string message1 = string.Empty;
            string message2 = string.Empty;

            // Except for gold tickets, the two lines give the price and then the card count. For
            // example, 300 coins for 11 cards gives "x300枚で" and "運転カード11枚を購入しますか？". The paid-IC
            // popup adds a third line with the paid IC amount.
            if (buytype.money_type != (int)ePaymentType.GoldTicket)
            {
                string symbol = "枚";
                if (buytype.money_type == (int)ePaymentType.FriendPoint)
                {
                    symbol = "pt";
                }
                message1 = string.Format("x{0}{1}で", buytype.required_num, symbol);
                message2 = string.Format("運転カード{0}枚を購入しますか？", buytype.buy_num);

                target_button.GetComponentInChild<Text>("Frame/TextLine/Line1/TextOffset/Text").text = message1;
                target_button.GetComponentInChild<Text>("Frame/TextLine/Line2/Text").text = message2;

                if (buytype.money_type == (int)ePaymentType.PlatinumIcCard)
                {
                    target_button.GetComponentInChild<Text>("Frame/TextLine/Line0/Text").text = string.Format("購入済IC x{0}枚", buytype.required_num);
                }
            }
            else
            {
                // The gold ticket popup has a single text field, so both parts are joined with a
                // line break.
                message1 = string.Format("ゴールドチケットx{0}枚で\n", buytype.required_num);
                message2 = string.Format("運転カード{0}枚を購入しますか？", buytype.buy_num);
                target_button.GetComponentInChild<Text>("Frame/Text").text = message1 + message2;
            }

            target_button.SetActive(true);
        }

        else
        {
            // Limited windows always use m_BuyLimit and state how many draws are left: limit 5
            // with 2 used gives "あと3回". A required_num of 0 is labelled free whatever the payment
            // type.
            GameObject target_button = m_BuyLimit;

            string money_string = string.Empty;

            if (buytype.required_num == 0)
            {
                money_string = "無料";
            }

            else if (buytype.money_type == (int)ePaymentType.IcCard)
            {
                money_string = "ICx" + buytype.required_num + "枚";
            }
            else if (buytype.money_type == (int)ePaymentType.Coin)
            {
                money_string = "コインx" + buytype.required_num + "枚";
            }
            else if (buytype.money_type == (int)ePaymentType.GoldTicket)
            {
                money_string = "ゴールドチケットx" + buytype.required_num + "枚";
            }
            else if (buytype.money_type == (int)ePaymentType.PlatinumIcCard)
            {
                money_string = "購入済ICx" + buytype.required_num + "枚";
            }
            else
            {
                money_string = "無料チケットx" + buytype.required_num + "枚";
            }
            target_button.GetComponentInChild<Text>("Frame/Text").text = string.Format("あと{0}回、{1}で\n運転カードが{2}枚購入できます。\n購入しますか？", (green_window_data.limit_num - green_window_data.gacha_count), money_string, buytype.buy_num);
            target_button.SetActive(true);
        }
        // This text is sent only once the draw response arrives.
        m_BehaviorLog = string.Format("ガチャ実行 gacha_id:{0} buy_type:{1} buy_num:{2}", green_window_id, buytype.id, buytype.buy_num);
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 支払いに必要な所持数を確認.
    /// </summary>
    public void OnErrorCheck()
    {
        // Checks the stored payment type against the user's balance. Enough balance advances the
        // FSM; otherwise the matching error popup opens and the FSM stays where it is. Normal IC
        // counts free plus paid IC, while paid IC counts only paid. For example, 100 free and 200
        // paid IC cover a 250 IC cost but not a 250 paid-IC cost.
        if (PaymentType == (int)ePaymentType.IcCard)
        {
            if (cSystem.PrefMgr.UserData.Basic.FreeIcoca + cSystem.PrefMgr.UserData.Basic.PaymentIcoca >= m_Required_num)
            {
                TransitionFSM("TRANSITION");
            }
            else
            {
                m_BuyErrorIcoca.SetActive(true);
            }
        }
        else if (PaymentType == (int)ePaymentType.PlatinumIcCard)
        {
            if (cSystem.PrefMgr.UserData.Basic.PaymentIcoca >= m_Required_num)
            {
                TransitionFSM("TRANSITION");
            }
            else
            {
                m_BuyErrorPlatinum.SetActive(true);
            }
        }
        else if (PaymentType == (int)ePaymentType.Coin)
        {
            if (cSystem.PrefMgr.UserData.Basic.Coin >= m_Required_num)
            {
                TransitionFSM("TRANSITION");
            }
            else
            {
                m_BuyErrorCoin.SetActive(true);
            }
        }
        else if (PaymentType == (int)ePaymentType.GoldTicket)
        {
            // Gold tickets are not counted. The check passes while any time remains before
            // m_EndTime, and an expired ticket also sets m_LimitFlag so OnLimitCheck reloads the
            // scene.
            var nowtime = cSystem.GetServerDate();
            var time = m_EndTime - nowtime;
            if (time.Days > 0 || time.Hours > 0 || time.Minutes > 0 || time.Seconds > 0)
            {
                TransitionFSM("TRANSITION");
            }
            else
            {
                m_BuyErrorGoldTicket.SetActive(true);
                m_LimitFlag = true;
            }
        }
        else if (PaymentType == (int)ePaymentType.FriendPoint)
        {
            if (cSystem.PrefMgr.UserData.Basic.FriendPoint >= m_Required_num)
            {
                TransitionFSM("TRANSITION");
            }
            else
            {
                m_BuyErrorFriend.SetActive(true);
            }
        }
        else
        {
            // Ticket and any other type compare against the item count loaded from the GetItem
            // response.
            if (m_PossessedTicketCount >= m_Required_num)
            {
                TransitionFSM("TRANSITION");
            }
            else
            {
                m_BuyErrorTicket.SetActive(true);
            }
        }
    }

    /// <summary>SWITCH_1のステートへ移行.</summary>
    public void OnSwitch1()
    {
        TransitionFSM("SWITCH_1");
    }
    /// <summary>SWITCH_2のステートへ移行.</summary>
    public void OnSwitch2()
    {
        TransitionFSM("SWITCH_2");
    }

    /// <summary>チュートリアルを次へ進めます.</summary>
    public void TransitionTutorial()
    {
        // Advances the tutorial only while its controller exists and is playing, so the call does
        // nothing outside the tutorial.
        if (m_TutorialController && m_TutorialController.IsPlaying())
            m_TutorialController.TransitionNext("TRANSITION", true);
    }

    /// <summary>ガチャ実行のための通信を開始するメソッド.</summary>
    public void OnConnectLot()
    {
        // Starts the draw chain. Notify stores the museum response, then sends the
        // GreenWindowStart request with the window and buy type ids saved by OnPopupOpen. A
        // leftover effect from an earlier multi-card draw is destroyed first, and the FSM variable
        // LotCount gets the selected card count.
        VisibleConnectWithTouchNG();
        if (m_EffectModel[0] != null && m_EffectModel[0].LotCount > 1)
        {
            m_EffectModel[0].DestroyData();
        }
        SetValueFSM("LotCount", LotCount);
        cSystem.ServerMgr.Connect_GetMuseum(this, cSystem.PrefMgr.UserData.Basic.UserId);
    }

    /// <summary>
    /// Decides where to go after a draw. With the tutorial controller active, the game loads Main.
    /// Otherwise, m_LimitFlag reloads this scene so the panels are rebuilt, and the FSM advances in
    /// either case.
    /// </summary>
    public void OnLimitCheck()
    {

        if (m_TutorialController.gameObject.GetActive())
        {
            cSystem.SceneCtrl.LoadLevel("Main");
        }
        else
        {
            if (m_LimitFlag)
            {
                cSystem.SceneCtrl.LoadLevel("ReGacha");
            }
            TransitionFSM("TRANSITION");
        }
    }

    /// <summary>ホーム画面へ遷移します.</summary>
    public void OnGotoHome()
    {
        // Sets the Home transition before loading Main, so the main scene opens on its home view.
        cSystem.MainTransition = cnxDefine.eMainTransition.Home;
        cSystem.SceneCtrl.LoadLevel("Main");
    }

    public void OnGotoMonetize()
    {
        // Sets the same Home transition before loading the IC shop scene.
        cSystem.MainTransition = cnxDefine.eMainTransition.Home;
        cSystem.SceneCtrl.LoadLevel("IC_Shop");
    }

    /// <summary>更新処理を遅延させます.</summary>
    private void OnResult_Delay()
    {
        // Steps the effect and refreshes each result card's possession and special icons, playing
        // voice 1530 only for the first non-null card. It then shows one retry effect for
        // m_ResultEffectType from the single or eleven array, matching LotCount, and hides all
        // others. For example, LotCount 11 with Express enables only m_ResultMultiEffect[1], and a
        // 33-card draw hides them all.
        m_EffectModel[0].Step();

        bool isFirstVoice = false;
        if (m_CurrentResultData != null)
        {
            foreach (var resultData in m_CurrentResultData)
            {
                if (resultData != null)
                {
                    resultData.SyncPossessedSuggest();
                    resultData.SyncSpecialIcon();

                    if (!isFirstVoice)
                    {
                        isFirstVoice = true;
                        playVoice(1530); //ボイス1530

                    }
                }
            }
        }
        for (int i = 0; i < System.Enum.GetNames(typeof(eConditionType)).Length; i++)
        {
            if (m_ResultOnceEffect != null && m_ResultOnceEffect[i] != null)
            {
                m_ResultOnceEffect[i].SafeSetActivate((LotCount == 1 && (int)m_ResultEffectType == i));
            }

            if (m_ResultMultiEffect != null && m_ResultMultiEffect[i] != null)
            {
                m_ResultMultiEffect[i].SafeSetActivate((LotCount == 11 && (int)m_ResultEffectType == i));
            }
        }
    }

    /// <summary>演出終了時の処理.</summary>
    /// <param name="active">表示するかどうか.</param>
    public void OnEffect(bool active)
    {
        // Shows or hides the top and bottom bars of the shared UpdownUI together.
        m_UpdownUI.transform.Child("TopUI").SafeSetActivate(active);
        m_UpdownUI.transform.Child("UnderUI").SafeSetActivate(active);
    }

    /// <summary>リトライ削除.</summary>
    public void DestroyRetry()
    {
        // The field is cleared in any case, so a second call does nothing.
        if (m_Retry != null)
        {
            Destroy(m_Retry);
        }

        m_Retry = null;
    }

    /// <summary>通知受信.</summary>
    /// <param name="subject">発生源.</param>
    /// <returns>受理したか.</returns>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Handles every queued message from the sending manager, then passes the subject on to
        // base.Notify and returns its result.
        if (subject && subject.SubjectData != null)
        {
            if (subject is cServerConnectManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    cSubjectData.cData aData = subject.SubjectData[i];
                    switch (aData.Command)
                    {
                        case cnxDefine.eSendType.ConnectFinished:

                            switch ((cServerConnectManager.eConnectType)aData.Argument[0])
                            {
                                case cServerConnectManager.eConnectType.GetUserInfo:
                                    break;


                                case cServerConnectManager.eConnectType.GetGreenWindowInfo:
                                    var info = aData.Argument[1] as cServerConnectManager.cReceiveReGetGreenWindowInfo;

                                    SetGachaUI(info);

                                    break;

                                // Stores the items and takes the count of the item whose item_type
                                // is 3, using the last one if there are several. Negative counts
                                // are clamped to 0, and then the window list is requested. With no
                                // such item, the count keeps its earlier value.
                                case cServerConnectManager.eConnectType.GetItem:
                                    var getItemData = aData.Argument[1] as cServerConnectManager.cReceiveGetItem;
                                    cSystem.PrefMgr.UserData.InitUserItem(getItemData);
                                    for (int j = 0; j < cSystem.PrefMgr.UserData.UserItem.Num; j++)
                                    {
                                        if (cSystem.PrefMgr.UserData.UserItem.Data[j].item_type == 3)
                                        {
                                            m_PossessedTicketCount = cSystem.PrefMgr.UserData.UserItem.Data[j].item_num;
                                            
                                        }
                                    }

                                    m_PossessedTicketCount = Mathf.Max(0, m_PossessedTicketCount);

                                    cSystem.ServerMgr.Connect_GetGreenWindowInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
                                    break;

                                case cServerConnectManager.eConnectType.GetCard:
                                    break;
                                case cServerConnectManager.eConnectType.GetMuseum:
                                    // Stores the museum data, then sends the draw request with the
                                    // ids saved by OnPopupOpen.
                                    var museumData = aData.Argument[1] as cServerConnectManager.cReceiveGetMuseum;
                                    cSystem.PrefMgr.UserData.MusiumData = museumData;
                                    cSystem.ServerMgr.Connect_GreenWindowStart(this, cSystem.PrefMgr.UserData.Basic.UserId, m_Green_window_id, m_Buytype_id);
                                    break;
                                case cServerConnectManager.eConnectType.GreenWindowStart:
                                    var aData1 = aData.Argument[1] as cServerConnectManager.cReceiveGreenWindowStart;

                                    if (aData1 != null)
                                    {
                                        // Writes the new balance back by payment type: point holds
                                        // the new amount, and IC draws also update the paid and
                                        // free IC split. Gold ticket draws change nothing here.
                                        switch ((ePaymentType)aData1.money_type)
                                        {
                                            case ePaymentType.Coin:
                                                cSystem.PrefMgr.UserData.Basic.Coin = aData1.point;
                                                break;
                                            case ePaymentType.IcCard:
                                            case ePaymentType.PlatinumIcCard:
                                                cSystem.PrefMgr.UserData.Basic.Icoca = aData1.point;
                                                cSystem.PrefMgr.UserData.Basic.PaymentIcoca = aData1.icoca;
                                                cSystem.PrefMgr.UserData.Basic.FreeIcoca = aData1.free_icoca;
                                                break;
                                            case ePaymentType.Ticket:
                                                m_PossessedTicketCount = aData1.point;
                                                break;
                                            case ePaymentType.GoldTicket:
                                                break;
                                            case ePaymentType.FriendPoint:
                                                cSystem.PrefMgr.UserData.Basic.FriendPoint = aData1.point;
                                                break;
                                            default:
                                                Debug.LogError("[WARNING] cSceneGacha => 不明な購入種別です(" + aData1.money_type + ")");
                                                break;
                                        }
                                        cSystem.SetBehaviorLog(650001, m_BehaviorLog, true);
                                        if (m_UpdownUI)
                                        {
                                            m_UpdownUI.SetTopUI();
                                        }

                                        // Counter texts on every panel are rewritten with the new
                                        // balances.
                                        foreach (var text in m_txNowTicketView)
                                        {
                                            text.text = string.Format("x{0}枚", m_PossessedTicketCount);
                                        }
                                        foreach (var text in m_txNowFriendView)
                                        {
                                            text.text = string.Format("x{0}pt", cSystem.PrefMgr.UserData.Basic.FriendPoint);
                                        }
                                        foreach (var text in m_txNowPlatinumView)
                                        {
                                            text.text = string.Format("所持購入済ICx{0}枚", cSystem.PrefMgr.UserData.Basic.PaymentIcoca);
                                        }

                                        m_LotData = aData1.train_card_data;
                                        m_CurrentResultData.Clear();

                                        // The single-card item uses multi-line station text for
                                        // any multi-card draw, while the eleventh item uses it
                                        // only for 11-card draws.
                                        m_ResultOnce.IsFirstEndStationTextMultiLine = aData1.train_card_num > 1;
                                        m_ResultMultiEleven.IsFirstEndStationTextMultiLine = aData1.train_card_num == 11;

                                        // Result slots are listed in card order: one item for a
                                        // single draw, ten icons plus the large item for eleven,
                                        // and the 33 icon list for 33. Any other count leaves the
                                        // list empty.
                                        if (aData1.train_card_num == 1)
                                        {
                                            m_CurrentResultData.Add(m_ResultOnce);
                                        }
                                        else if (aData1.train_card_num == 11)
                                        {
                                            m_CurrentResultData.AddRange(m_ResultMultiIcons.Value.ToArray());
                                            m_CurrentResultData.Add(m_ResultMultiEleven);
                                        }
                                        else if (aData1.train_card_num == 33)
                                        {
                                            m_CurrentResultData.AddRange(m_Result33Icons.Value.ToArray());
                                            
                                        }

                                        if (m_LotData != null)
                                        {
                                            string cardStr = null;
                                            List<int> aListSameCard = new List<int>();
                                            // Each card goes to the slot with the same index and
                                            // is flagged as a duplicate when its card id already
                                            // appeared in this draw. For example, ids 5, 7, 5 give
                                            // false, false, true and the log text "5 7 ".
                                            for (int j = 0; j < m_LotData.Length; j++)
                                            {
                                                if (j < m_LotData.Length)
                                                {
                                                    bool isSameCard = aListSameCard.Contains(m_LotData[j].card_id);
                                                    m_CurrentResultData[j].Set(m_LotData[j], isSameCard);
                                                    if (!isSameCard)
                                                    {
                                                        aListSameCard.Add(m_LotData[j].card_id);
                                                        cardStr += m_LotData[j].card_id + " ";
                                                    }
                                                }
                                            }

                                            cSystem.SetBehaviorLog(640001, "ガチャ：結果_train[" + cardStr + "]", true);
                                            // The last card's master card_type minus 1 selects the
                                            // retry effect, so card_type 4 gives SuperExpress.
                                            var trainMasterData = cSystem.DatabaseMgr.GetTrainInfo(m_LotData[(m_LotData.Length - 1)].card_id);
                                            m_ResultEffectType = (eConditionType)(trainMasterData.card_type - 1);
                                        }

                                        // Requests the draw effect asset named by card count, for
                                        // example gacha_11ren for eleven cards; the
                                        // cAssetBundleManager branch below receives it.
                                        string assetBundlePath = "scene/s_l_init";
                                        var assetBundleInfo = cSystem.DatabaseMgr.GetAssetBundleInfo(assetBundlePath);
                                        if (assetBundleInfo != null)
                                        {
                                            var config = cAssetBundleManager.tagRequestConfig.Create(assetBundleInfo.Hash, assetBundleInfo.CRC);
                                            config.Interrupt = cAssetBundleManager.eInterruptMode.NextConnect;
                                            string assetName = "gacha_" + aData1.train_card_num + "ren";
                                            cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, assetBundlePath, assetName, config);
                                        }

                                        cSystem.PrefMgr.UserData.AddUserCard(aData1.train_card_data);
                                        cSystem.PrefMgr.UserData.UserCard.Remove(0);

                                        var gara_obj = default(GameObject);
                                        var retry_obj = default(GameObject);

                                        // Picks the result screen by card count; its Buttons/Retry
                                        // child is the template for the retry button.
                                        if (aData1.train_card_num == 11)
                                        {
                                            gara_obj = m_ComeOut11;
                                        }
                                        else if (aData1.train_card_num == 1)
                                        {
                                            gara_obj = m_ComeOut1;
                                        }
                                        else if (aData1.train_card_num == 33)
                                        {
                                            gara_obj = m_ComeOut33;
                                        }
                                        retry_obj = gara_obj.Child("Buttons/Retry");
                                        // If this draw uses the last allowed count or was paid
                                        // with a gold ticket, m_LimitFlag is set and break leaves
                                        // the handler before any retry button is built. For
                                        // example, limit 3 with gacha_count 2 gives 2 + 1 >= 3.
                                        if (m_Green_window_data.limit_num > 0)
                                        {
                                            if (m_Green_window_data.gacha_count + 1 >= m_Green_window_data.limit_num)
                                            {
                                                m_LimitFlag = true;
                                                break;
                                            }

                                        }
                                        if (aData1.money_type == (int)ePaymentType.GoldTicket)
                                        {
                                            m_LimitFlag = true;
                                            break;
                                        }

                                        // The retry clone is placed beside its template and copies
                                        // the chosen buy type's price, icon and button art.
                                        m_Retry = GameObject.Instantiate(retry_obj);
                                        m_Retry.SafeSetParent(gara_obj.Child("Buttons"));
                                        m_Retry.SetActive(true);

                                        if (m_Buytype.description_flag == 0)
                                        {
                                            m_Retry.Child("Value").SetActive(false);
                                        }

                                        string symbol = "枚";
                                        if (PaymentType == (int)ePaymentType.FriendPoint)
                                        {
                                            symbol = "pt";
                                        }
                                        m_Retry.GetComponentInChild<Text>("Value/CountArea/Count").text = string.Format("x{0}{1}", m_Required_num, symbol);
                                        string rebuttonName = string.Empty;

                                        m_Retry.GetComponentInChild<Image>("Value/Image").sprite = Resources.Load<Sprite>(GetPaymentTypeTextStr(PaymentType));

                                        string idmaker = m_Buytype.image_id.ToString("D2");

                                        var image = cGraphicAutoBind.Create(m_Retry, "gacha/btn/" + idmaker, "gacha_btn_" + idmaker);

                                        image.OnLoadFinished = () =>
                                        {
                                            m_Retry.GetComponent<Graphic>().SetNativeSize();
                                        };

                                        // Retry reopens the confirmation popup with the same
                                        // selection, restarting the flow from OnPopupOpen.
                                        m_Retry.GetComponent<Button>().onClick.AddListener(() =>
                                        {
                                            OnPopupOpen(m_Buytype, m_Green_window_data, m_Green_window_id);

                                        });
                                    }
                                    break;
                            }
                            break;
                        case cnxDefine.eSendType.ServerError:
                            var error = (cServerConnectManager.eConnectType)aData.Argument[0];
                            // A failed draw request shows an error popup whose OK reloads this
                            // scene; failures of other requests fall through unhandled here.
                            if (error == cServerConnectManager.eConnectType.GreenWindowStart)
                            {
                                CreatePopup_SingleButton("通信エラー", aData.Argument[1].ToString(), "OK", () =>
                                {
                                    cSystem.SceneCtrl.LoadLevel("ReGacha");
                                });
                                break;
                            }

                            break;
                    }
                }
            }
            else if (subject is cAssetBundleManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    cSubjectData.cData aData = subject.SubjectData[i];
                    switch (aData.Command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:
                            {
                                // Loaded assets are sorted by component. Audio whose name starts
                                // with bgm switches the snapshot and plays as BGM, other audio is
                                // only registered, and a cLotEffect object becomes the draw
                                // effect.
                                var obj_0 = aData.Argument[0] as GameObject;
                                if (obj_0)
                                {
                                    if (obj_0.GetComponent<AudioSource>())
                                    {
                                        var aSound = obj_0.GetComponent<AudioSource>();
                                        if (aSound.name.StartsWith("bgm"))
                                        {
                                            cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0.0f);
                                            cSystem.AudioMgr.ActiveListener(true);
                                            cSystem.AudioMgr.RegisterDirect(aSound);
                                            cSystem.AudioMgr.PlayBGM(aSound.name);
                                        }
                                        else
                                        {
                                            cSystem.AudioMgr.RegisterDirect(aSound);
                                        }
                                    }
                                    else if (obj_0.GetComponent<cLotEffect>())
                                    {
                                        // The current effect moves to slot 1 and the new clone
                                        // takes slot 0; the Pause handler destroys slot 1.
                                        m_EffectModel[1] = m_EffectModel[0];
                                        obj_0 = GameObject.Instantiate(obj_0);
                                        cUtility.ReattachRendererShader(obj_0, true, true);
                                        m_EffectModel[0] = obj_0.GetComponent<cLotEffect>();
                                        m_EffectModel[0].LotCount = LotCount;
                                        m_EffectModel[0].Set(m_LotData);
                                        m_EffectModel[0].SetEvent(cLotEffect.ePlayState.Init, () =>
                                        {
                                            // The effect waits at Init until every result slot has
                                            // finished loading. While the summed RemainLoadCount
                                            // is above 0, the handler returns without stepping.
                                            int sumRemainLoadCount = 0;
                                            foreach (var resultData in m_CurrentResultData)
                                            {
                                                sumRemainLoadCount += resultData.RemainLoadCount;
                                            }
                                            if (0 < sumRemainLoadCount)
                                            {
                                                return;
                                            }
                                            m_EffectModel[0].Step();

                                            TransitionFSM("TRANSITION");
                                        });
                                        m_EffectModel[0].SetEvent(cLotEffect.ePlayState.Pause, () =>
                                        {
                                            // When its check passes, for example while the FSM is
                                            // in the Effect state, the Pause handler removes the
                                            // previous effect, starts every result slot, steps the
                                            // effect and plays voice 1529.
                                            if (m_EffectModel == null || m_EffectModel[0] == null || _PlayMakerFSM.ActiveStateName.Equals("Effect"))
                                            {
                                                if (m_EffectModel[1])
                                                {
                                                    DestroyImmediate(m_EffectModel[1].gameObject);
                                                }
                                                if (m_CurrentResultData != null)
                                                {
                                                    foreach (var resultData in m_CurrentResultData)
                                                    {
                                                        if (resultData)
                                                        {
                                                            resultData.Play();
                                                        }
                                                    }
                                                }
                                                m_EffectModel[0].Step();
                                                InvisibleConnect();
                                                playVoice(1529); //ボイス1529
                                            }
                                        });

                                        m_EffectModel[0].SetEvent(cLotEffect.ePlayState.Finished, () =>
                                        {
                                            // When the effect finishes, the FSM moves on to the
                                            // result state.
                                            TransitionFSM("TRANSITION");
                                        });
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
    /// Maps a payment type to a Resources sprite path. Both IC types share one icon, and None or
    /// unlisted types return an empty string.
    /// </summary>
    private string GetPaymentTypeTextStr(int type)
    {
        string icon = string.Empty;
        switch (type)
        {
            case (int)ePaymentType.IcCard:
            case (int)ePaymentType.PlatinumIcCard:
                icon = "Texture/Item/item_1";
                break;
            case (int)ePaymentType.Coin:
                icon = "Texture/Item/item_2";
                break;
            case (int)ePaymentType.Ticket:
                icon = "Texture/Item/item_3";
                break;
            case (int)ePaymentType.GoldTicket:
                icon = "Texture/Item/item_14";
                break;
            case (int)ePaymentType.FriendPoint:
                icon = "Texture/Item/shop_icon_credit_05";
                break;

        }
        return icon;
    }

    #region webview
    /// <summary>
    /// Builds the odds page URL from the server domain, a path constant and a userid query, then
    /// opens it inside m_rtWebViewTgt.
    /// </summary>
    public void OnWebViewOpen()
    {
        string url = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
        url += CVal.WV_GACHA_ODDS_URL;
        url += "?userid=" + cSystem.PrefMgr.UserData.Basic.UserId;
        cWebViewController2.OpenWebView(m_rtWebViewTgt, url);
    }

    public void OnWebViewClose()
    {
        // Closes the web view opened into the same target rect.
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }

    /// <summary>
    /// Builds a popup with a single right-hand button and hides the caption when it is empty. If
    /// CreateGeneralPurposePopup returns nothing, nothing is configured and that result is
    /// returned.
    /// </summary>
    public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityAction action)
    {
        cPopup aPopup = CreateGeneralPurposePopup();
        if (aPopup)
        {
            aPopup.IsManualHeightChange = false;
            aPopup.PopType = cPopup.ePopType.ScaleTV;
            aPopup.ActivateCaption(!string.IsNullOrEmpty(caption));
            if (!string.IsNullOrEmpty(caption))
            {
                aPopup.SetCaptionMessage(caption);
            }
            aPopup.ActivateBody(true);
            aPopup.SetBodyMessage(body);
            aPopup.SetBodyFontSize(28);
            aPopup.SetVisibleLeftButton(false);
            aPopup.SetVisibleRightButton(true);
            aPopup.SetVisibleCloseButton(false);
            aPopup.ClearRightButtonEvent();
            aPopup.SetRightButtonMessage(button);
            aPopup.SetRightButtonEvent(action);
            aPopup.Open();
        }
        return aPopup;
    }
    #endregion

    private static readonly float SWITCH_FREE_CARD_COIN_BUTTON_Y = -51f;
    private static readonly float SWITCH_FREE_CARD_PASS_BUTTON_Y = 82f;
    private static readonly float SWITCH_FRIEND_CARD_BUTTON_Y = 19f;

    private static readonly Vector2 SWITCH_GOLD_TICKET_TEXT_POS = new Vector2(-11f, -22f);
    private static readonly Vector2 SWITCH_TUTORIAL_CARD_BUTTON = new Vector2(327f, -144f);

    /// <summary>
    /// Seconds that one arrow-button scroll takes.
    /// </summary>
    private static readonly float SWITCH_SCROLL_DURATION = 0.5f;

    public void OnScrollUp()
    {
        // Moves the target index one panel up, stopping at 0, and restarts the animation so a new
        // press replaces an unfinished one.
        if (m_CurrentScrollItem == 0)
        {
            return;
        }
        m_CurrentScrollItem--;

        if (m_UpdateScrollEnumerator != null)
        {
            StopCoroutine(m_UpdateScrollEnumerator);
        }

        m_UpdateScrollEnumerator = UpdateScrollToCurrentItem();
        StartCoroutine(m_UpdateScrollEnumerator);
    }

    public void OnScrollDown()
    {
        // The index stops at childCount - 2, the same count that UpdateScrollToCurrentItem divides
        // by.
        if (m_CurrentScrollItem >= m_Scroll.content.childCount - 2)
        {
            return;
        }
        m_CurrentScrollItem++;

        if (m_UpdateScrollEnumerator != null)
        {
            StopCoroutine(m_UpdateScrollEnumerator);
        }

        m_UpdateScrollEnumerator = UpdateScrollToCurrentItem();
        StartCoroutine(m_UpdateScrollEnumerator);
    }

    private IEnumerator m_UpdateScrollEnumerator = null;
    /// <summary>
    /// Eases verticalNormalizedPosition from its current value to (count - index) / count with a
    /// cubic ease-out. For example, with 6 children count is 4, so index 0 scrolls to 1 (the top)
    /// and index 1 scrolls to 0.75.
    /// </summary>
    private IEnumerator UpdateScrollToCurrentItem()
    {
        int count = m_Scroll.content.childCount - 2;
        float itemheight = 1f / count;
        float start = m_Scroll.verticalNormalizedPosition;
        float end = (count - m_CurrentScrollItem) * itemheight;

        float rate = 0;
        while (rate < SWITCH_SCROLL_DURATION)
        {
            rate += Time.deltaTime;
            float pos = iTween.easeOutCubic(start, end, (rate / SWITCH_SCROLL_DURATION));
            m_Scroll.verticalNormalizedPosition = pos;
            yield return null;
        }
    }

    /// <summary>
    /// Plays a voice as a one-shot object at half volume that destroys itself when done, stopping
    /// the previous voice first. AreaType 1 shifts the id, so 1530 becomes 3072, and both the
    /// bundle name and the sound name change with it.
    /// </summary>
    private void playVoice(int _id, int delay=0)
    {
        const float volume = 0.5f;

        //AreaTypeごとにVoice番号を変更する場合に使用
        if (cSystem.PrefMgr.UserData.Basic.AreaType == 1)
        {
            _id += 1542;

        }

        string voiceBundlePath = "voice/voice_" + _id;
        string voiceSoundName = "voice_" + _id;
        const bool isLoop = false;
        int pitch = 0;

        if (m_SoundResult != -1)
        {
            cSystem.AudioMgr.Stop(m_SoundResult);
        }

        m_SoundResult = -1;
        GameObject gObj = new GameObject("Sound_Voice");

        var aSound = gObj.AddComponent<cPlaySound>();

        aSound.AssetBundleName = voiceBundlePath;
        aSound.SoundName = voiceSoundName;
        aSound.RegisterPitch = 1f;

        aSound.IsRegisterLoop = isLoop;
        aSound.IsFinishedDestroy = true;
        aSound.RegisterVolume = volume;
        aSound.Delay = delay;

        // The id reported by the play event is kept so that the next call can stop this voice.
        aSound.AddPlayEvent(new UnityAction<int>((nID) =>
        {
            m_SoundResult = nID;
        }));

        aSound.Play();
        return;


    }

    /// <summary>結果演出種.</summary>
    private enum eConditionType
    {
        /// <summary>
        /// Kinds of result effect. Their values index m_ResultOnceEffect and m_ResultMultiEffect
        /// and come from card_type - 1.
        /// </summary>
        [LabeledEnum("普通")]
        Normal = 0,
        [LabeledEnum("快速")]
        Express = 1,
        [LabeledEnum("特急")]
        LimitedExpress = 2,
        [LabeledEnum("新幹線")]
        SuperExpress = 3,
    }

    /// <summary>演出データの新旧.</summary>
    private enum eNewOld
    {
        /// <summary>
        /// Index into m_EffectModel: 0 holds the current effect and 1 the previous one.
        /// </summary>
        New = 0,
        Old = 1,
    }

    /// <summary>購入種別.</summary>
    private enum ePaymentType
    {
        /// <summary>
        /// These values are compared against the money_type integers in the server data.
        /// </summary>
        [LabeledEnum("")]
        None = 0,
        [LabeledEnum("IC")]
        IcCard = 1,
        [LabeledEnum("コイン")]
        Coin = 2,
        [LabeledEnum("パスチケット")]
        Ticket = 3,
        [LabeledEnum("ゴールドチケット")]
        GoldTicket = 4,
        [LabeledEnum("フレンドポイント")]
        FriendPoint = 5,
        [LabeledEnum("内部使用")]
        XXXPoint = 6,
        [LabeledEnum("有償IC")]
        PlatinumIcCard = 7,
    }
}
