/*
 * Runs a two-step remodel screen for train cards. The player first picks a target card from an
 * icon grid, then picks a material card from a grid of five-wide rows, and each accepted pick
 * sends a PlayMaker FSM event that opens a confirmation popup. Card order lives in the shared
 * cSystem.CardSortList. SortGetDate, SortType and the sort handlers rewrite that list in place,
 * SetCardList and the three material builders read it, and every button or slot stores its index
 * into it. cSystem.RemoingStateFlag is set once a valid target is chosen, and it decides whether a
 * re-sort rebuilds the target grid or the material grid and which popup event TouchPopup sends.
 * While ShowCardListState is in effect, Update blinks the route names recorded by the material
 * builders and refreshes lock marks on the target icons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class cRemodeling : cMonoBehaviourEx
{
	public const int TOUCH_DECISION_COUNT = 30;

    /// <summary>
    /// Awake replaces whatever the inspector assigned with the FSM on the object named SceneMain.
    /// OnClickCardIcon reads its RemodelMode variable, and the selection handlers send their events
    /// to it.
    /// </summary>
    [SerializeField]
	private PlayMakerFSM m_PmFsm;                    //!< 演出用FSM

	private const float CARD_WIDTH_INTERVAL = 10;   //カードとカードの間
    private const float CARD_HIGHT_INTERVAL = 0.5f;

    /// <summary>
    /// Cards per row in the material grid. Card index i goes to row i / 5 and slot DeckImage(i %
    /// 5), so index 12 lands in the third row, slot 2.
    /// </summary>
    private const int CARD_WIDTH_MAX = 5;
	/// <summary>
	/// Starting value for m_ObjCount, so the first row created at card index 0 makes it 0.
	/// </summary>
	private const int COUNT_INITIALIZE = -1;
	/// <summary>
	/// A target whose str_step equals this value is refused by OnSelectCradBtn, which neither sets
	/// the remodel flag nor sends an event.
	/// </summary>
	private const int RANK_MAX = 5;
	/// <summary>
	/// SetMaterialCardList compares this and CARD_ALLSELECT with the target's str_card_type and
	/// str_card_id to choose which material grid to build.
	/// </summary>
	private const int NOMAL_CARD_TYPE = 1;
    private const int CARD_ALLSELECT = 0;
    private const int CARD_SELECT_TYPE = 1;
    private const int CARD_OBJ_MAX = 10;

    /// <summary>
    /// These state values are passed to OnSelectMaterialBtn. State 1 adds no extra check, state 2
    /// requires the material's card_type to match the target's, and state 3 requires the target's
    /// str_card_id to equal the material's card_id.
    /// </summary>
    private const int ALLSELECT_STATE = 1;
    private const int TYPESELECT_STATE = 2;
    public const int CARDID_STATE = 3;

    private const string NoImageCard = "train_frame_unit_empty";
    /// <summary>
    /// Icon asset names are this prefix plus the master card_id padded to four digits. card_id 12
    /// gives train_card_icon_0012, loaded from traincard/traincard_icon_list/train_card_icon_0012.
    /// </summary>
    private const string CARD_ICON_INITIAL = "train_card_icon_";
    private const string CARD_ICON_FOLDER = "traincard/traincard_icon_list";
    /// <summary>
    /// Alpha change per second for the route-name blink. Fading from 1 to 0 takes about a third of
    /// a second.
    /// </summary>
    private const int FADE_TIME = 3;

    /// <summary>
    /// Material-grid row objects indexed by card position, so one row appears once for each card it
    /// holds. Each material builder clears it before rebuilding.
    /// </summary>
    private List<GameObject> SearchBtnAry = new List<GameObject>();
    /// <summary>
    /// One entry per material card whose master record was found. It holds the text object and the
    /// route names that TrainCardSectionStationName cycles through.
    /// </summary>
    private List<CardSectionInfo> m_FadeText = new List<CardSectionInfo>();
    /// <summary>
    /// Ring of the last ten row objects, indexed by m_ObjCount % 10. Past 50 cards, row 11
    /// (m_ObjCount 10) reuses slot 0. The earlier row stays in the hierarchy, but this array no
    /// longer refers to it.
    /// </summary>
    private GameObject[] m_obj = new GameObject[CARD_OBJ_MAX];
    /// <summary>
    /// Index of the row being filled; it goes up by one every fifth card.
    /// </summary>
    private int m_ObjCount = COUNT_INITIALIZE;
    /// <summary>
    /// A single alpha shared by every blinking text, so all route names fade and switch together.
    /// </summary>
    private float m_Alfa = 1.0f;
    private List<cServerConnectManager.cTrainCardData> m_MuseumMstList = new List<cServerConnectManager.cTrainCardData>();
    private List<cServerConnectManager.cTrainCardData> m_MuseumUserCardSortList = new List<cServerConnectManager.cTrainCardData>();
    /// <summary>
    /// Target-grid icons built by SetCardList. Update calls UpdateLock on each of them while the
    /// list flag is on.
    /// </summary>
    private List<GameObject> m_SearchBtnAry = new List<GameObject>();

    /// <summary>
    /// The DeckImage slot currently being filled. The icon graphic for the matched master card is
    /// bound to it.
    /// </summary>
    private GameObject m_AssetObj;

    //並べ替え後カードを押下したかを判断する処理
    private bool m_bFadeFlag = false;
    /// <summary>
    /// Set by ShowCardListState and cleared by HideCardListState. The blink and lock refresh in
    /// Update run only while it is true.
    /// </summary>
    private bool m_bListFlag = false;
    /// <summary>
    /// Set when OnSelectMaterialBtn accepts a material; InitState clears it.
    /// </summary>
    private bool m_bStateFlag = false;

    /// <summary>
    /// User data of the chosen target card. The material colouring and OnSelectMaterialBtn compare
    /// against it so the target cannot be used as its own material.
    /// </summary>
    private cServerConnectManager.cReceiveGetCard.cTrainCardGetData m_AfterTrainData;
    /// <summary>
    /// Master record of the target's next step. It is only replaced when next_str_step is non-zero,
    /// so otherwise it keeps its earlier value.
    /// </summary>
    private cServerConnectManager.cTrainCardData m_MstNextTrainData;
    private cServerConnectManager.cTrainCardData m_MstSelectTrainData;
    /// <summary>
    /// Master record of the tapped material, used for the type and id checks and for the material
    /// popup text.
    /// </summary>
    private cServerConnectManager.cTrainCardData m_MstMarialTrainData;

    /// <summary>
    /// The cast in OnClickCardIcon means the FSM's RemodelMode integer must follow this order: 1
    /// for SelectList and 3 for MaterialList. The other values make card icon clicks do nothing.
    /// </summary>
    private enum eRemodelMode {
		None,
		SelectList,	// 改造対象リスト（改造前編成カード選択リスト）
		Confirm1,	// 確認ポップアップ
		MaterialList,	// 確認リスト（改造素材リスト）
		Confirm2,	// 確認ポップアップ
		Effect,	// 演出中
	};

	[SerializeField]
    private cTinyPopup m_PopupConfirmation;           // 確認ポップアップ

    [SerializeField]
	private UnityEngine.UI.Button m_OkButton;         // okボタン

	[SerializeField]
	private cGaragePopup m_GaragePopup;

	private GameObject prefabObj;

    //並び替えをするためのもの
    public enum eConditions
    {
        SortGetDate,
        SortCard,
    }

    /// <summary>
    /// Current sort choice. Listing and MatirialListing switch on it, and other values fall through
    /// to no rebuild.
    /// </summary>
    private int m_SortType = (int)eConditions.SortGetDate;

    /// <summary>
    /// Write-only setters let other code supply the master records that the popups, colouring and
    /// checks read.
    /// </summary>
    public cServerConnectManager.cTrainCardData SelectedBasicTrainData
    {
        set { m_MstSelectTrainData = value; }
    }

    public cServerConnectManager.cTrainCardData SelectedNextTrainData
    {
        set { m_MstNextTrainData = value; }
    }

    public cServerConnectManager.cTrainCardData SelectedMaterialTrainData
    {
        set { m_MstMarialTrainData = value; }
    }

    /// <summary>
    /// Index into cSystem.CardSortList for the card shown in the detail view. OnSetCard reads it
    /// and its prev/next callbacks step it.
    /// </summary>
    public int SelectedLongPressTrainID
    {
        private get;
        set;
    }

	private void Awake()
	{
	    // Looks the FSM up by object name each time the component wakes. If no SceneMain object
	    // exists, GetComponent is called on null and throws.
	    m_PmFsm = GameObject.Find("SceneMain").GetComponent<PlayMakerFSM>();
	}

	private void Start()
	{
	    // Row prefab for the material grid. The builders expect children DeckImage0 to DeckImage4,
	    // each with a Button, a cSetCardId, an Image, and children Image_Frame and
	    // TrainSectionName.
	    prefabObj = Resources.Load("Prefab/UI/RemodeingCellDeck") as GameObject;
		// Icon prefab for the target grid. SetCardList needs a Button, a cCardIcon and optionally
		// a LayoutElement on it.
		m_CardIconPrefab = Resources.Load("Prefab/Garage/GarageTrainIcon") as GameObject;
	}

	private void SetPopUpData()
	{
        // Fills the first confirmation popup from the target and next-step records. Both must
        // already be set by OnSelectCradBtn or the setters.
        m_PopupConfirmation.SetRemoningText(m_MstSelectTrainData, m_MstNextTrainData);
		//行動ログ取得
		cSystem.SetBehaviorLog((int)cSystem.eBehaviorLogType.TRAIN_REMODEL_TARGET, "改造：対象選択_train[" + m_MstSelectTrainData.card_id + "]", false);

		// The OK button starts disabled here, and enabling it again requires a separate call to
		// SetOkButtonInteractable(true).
		SetOkButtonInteractable(false);
	}

	private void SetMaterialPopUpData()
	{
		//行動ログ取得
		cSystem.SetBehaviorLog((int)cSystem.eBehaviorLogType.TRAIN_REMODEL_MATERIAL,
			"改造：素材選択_train[" + m_MstMarialTrainData.card_id+ "]" + "trainlevel[" + m_MstMarialTrainData.str_step + "]", false);

		// Requires m_MstMarialTrainData to be set, normally by OnSelectMaterialBtn. The log line
		// above already dereferences it.
		m_PopupConfirmation.SetRemoningMateiralText(m_MstMarialTrainData);
	}

	/// <summary>
	/// Checks coins first, then the required item. A shortage opens the garage popup whose only
	/// button goes BACK, and passing both checks sends TRANSITION.
	/// </summary>
	private void OnPopupRemodelingCheckCoin()
	{
		cSceneGarage sceneGarage = cSystem.SceneCtrl.GetScene<cSceneGarage>();
		// With a coin cost of 500 and 300 owned coins this branch runs and the popup shows x300.
		// During a tutorial, or when no cSceneGarage is found, neither shortage check fires and
		// the flow goes straight to TRANSITION.
		if (m_MstSelectTrainData.str_coin_quantity > cSystem.PrefMgr.UserData.Basic.Coin && sceneGarage != null && !sceneGarage.IsPlayingTutorial())
		{
			m_GaragePopup.gameObject.SetActive(true);
			m_GaragePopup.SetPopupData(string.Empty, string.Empty, "コインが足りません。\n\n\n");

			// The popup's title, icon and count are set by hand because SetPopupData here only
			// supplies the body text.
			TransformExt.GetComponentInChild<Text>(m_GaragePopup.transform, "Title/TitleText").text = "確認";

			var itemIconObj = m_GaragePopup.transform.Find("Image/ItemIcon").gameObject;
			itemIconObj.SetActive(true);
			var itemImage = itemIconObj.transform.Find("Item").GetComponent<Image>();
			itemImage.sprite = Resources.Load<Sprite>("Texture/Item/item_2");
			var itemNum = itemIconObj.transform.Find("Text").GetComponent<Text>();
			itemNum.text = "x" + cSystem.PrefMgr.UserData.Basic.Coin.ToString();

			// Hiding the icon before going BACK keeps it from showing the next time this shared
			// popup opens for another message.
			m_GaragePopup.SetRightButtonInfo(true, () =>
			{
				itemIconObj.SetActive(false);
				cSystem.SceneCtrl.Scene.TransitionFSM("BACK");
			});
			// The left button is turned off, so BACK through the right button is the only way out.
			m_GaragePopup.SetLeftButtonInfo(false, null);
		}
		else
		{
			// An item the user has never owned has no entry, so its count is treated as 0.
			int nowItemNum = 0;

			var item = cSystem.PrefMgr.UserData.GetUserItemInfo(m_MstSelectTrainData.str_item_id);
			if (item != null)
			{
				nowItemNum = item.item_num;
			}

			if (m_MstSelectTrainData.str_item_quantity > nowItemNum && sceneGarage != null && !sceneGarage.IsPlayingTutorial())
			{
				m_GaragePopup.gameObject.SetActive(true);
				m_GaragePopup.SetPopupData(string.Empty, string.Empty, "必要素材が足りません。\n\n\n");

				TransformExt.GetComponentInChild<Text>(m_GaragePopup.transform, "Title/TitleText").text = "確認";

				var itemIconObj = m_GaragePopup.transform.Find("Image/ItemIcon").gameObject;
				itemIconObj.SetActive(true);
				var itemImage = itemIconObj.transform.Find("Item").GetComponent<Image>();
				// The item's icon number comes from the item database. That differs from the coin
				// case, which loads a fixed sprite.
				var itemInfo = cSystem.DatabaseMgr.GetItemInfo(m_MstSelectTrainData.str_item_id);
				itemImage.sprite = Resources.Load<Sprite>("Texture/Item/item_" + itemInfo.item_icon);
				var itemNum = itemIconObj.transform.Find("Text").GetComponent<Text>();
				itemNum.text = "x" + nowItemNum.ToString();

				m_GaragePopup.SetRightButtonInfo(true, () =>
				{
					itemIconObj.SetActive(false);
					cSystem.SceneCtrl.Scene.TransitionFSM("BACK");
				});
				m_GaragePopup.SetLeftButtonInfo(false, null);
			}
			else
			{
				// Both checks passed, so the garage FSM moves on to the remodel step.
				cSystem.SceneCtrl.Scene.TransitionFSM(eGarageTransitionFSMEvent.TRANSITION.ToString());
			}
		}
	}

    private void SetCheckPopUpData()
    {
        m_PopupConfirmation.SetRemoningCheckText(m_MstSelectTrainData, m_MstNextTrainData);
    }

    /// <summary>
    /// Returns both the shared and the local state to the target-selection step. After this,
    /// sorting rebuilds the target grid again.
    /// </summary>
    private void InitState()
    {
        cSystem.RemoingStateFlag = false; //Staticクラスにしたいため静的に値を持たせています
        m_bStateFlag = false;
    }

    /// <summary>
    /// Empties the shared lists. The next SetCardList then finds CardSortList empty and refills it
    /// and SortData from the user's cards.
    /// </summary>
    private void InitList()
    {
        cSystem.CardSortList.Clear();
        cSystem.CardIdList.Clear();
        cSystem.SortData.Clear();
    }

    private void SetOkButtonColor()
    {
    }

    /// <summary>
    /// Enables or disables the OK button and recolours its children to match. Nothing happens if no
    /// button is assigned.
    /// </summary>
    public void SetOkButtonInteractable( bool flag )
    {
		if( m_OkButton == null )
        {
            return;
        }

        m_OkButton.interactable = flag;
		Graphic[] graphics = m_OkButton.GetComponentsInChildren<Graphic>();
        foreach (var me in graphics)
        {
            // Skips the button's own graphic so its Selectable transition colours still apply.
            // Only the child graphics are tinted.
            if (me == m_OkButton.GetComponent<Graphic>())
            {
                continue;
            }
            var co = me.color;
			if (flag)
			{
				// Enabled children get a mid green and disabled ones a darker green. Any colour
				// set in the prefab is overwritten.
				co = new Color(0, 0.5f, 0);
			}
			else
			{
				co = new Color(0, 0.196078431f, 0);
			}
			me.color = co;
        }

		// Shadows follow the button's own normal or disabled colour, so outline text tracks the
		// button state.
		Shadow[] shadows = m_OkButton.GetComponentsInChildren<Shadow>();
		foreach (var me in shadows)
		{
			var co = me.effectColor;
			if (flag)
			{
				co = m_OkButton.colors.normalColor;
			}
			else
			{
				co = m_OkButton.colors.disabledColor;
			}
			me.effectColor = co;
		}
    }

    /// <summary>
    ///  編成に入っているカードを除いた 編成カード一覧作成
    /// </summary>
    private void SetDeckCardList()
    {
        // Fills cSystem.CardIdList with the user card id of every non-empty deck slot whose id
        // also appears in the user's card data. The material builders and OnSelectMaterialBtn
        // treat membership in this list as being in a deck.
        cSystem.CardIdList.Clear();

        for( int i = 0; i < cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length; ++i )
        {
            for( int j = 0; j < cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids.Length; ++j )
            {
                // A slot value of 0 means the slot is empty and is skipped.
                if( cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j] != 0 )
                {
                    int userID = cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j];

                    // A card placed in several decks is added once per slot. Readers only test
                    // membership, so duplicates do no harm.
                    for( int l = 0; l < cSystem.PrefMgr.UserData.UserCard.Data.Length; ++l )
                    {
                        if( cSystem.PrefMgr.UserData.UserCard.Data[l].user_train_card_id == userID )
                        {
                            cSystem.CardIdList.Add( cSystem.PrefMgr.UserData.UserCard.Data[l].user_train_card_id );
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the target-selection grid from cSystem.CardSortList. It seeds the list from the
    /// user's cards when the list is empty and wires each icon to OnClickCardIcon with its list
    /// index.
    /// </summary>
    private void SetCardList()
    {
        GameObject obj = GameObject.Find("ChallengeDetailButtonAll");
        m_SearchBtnAry.Clear();
        // m_SearchBtnAry is cleared along with the old children, so Update never calls UpdateLock
        // on destroyed icons.
        DestroyChildObject( obj.transform );

        // Seeding runs only on an empty list, so a list already re-sorted by Listing keeps its
        // order.
        if (cSystem.CardSortList == null || cSystem.CardSortList.Count == 0)
        {
            for (int i = 0; i < cSystem.PrefMgr.UserData.UserCard.Data.Length; ++i)
            {
                cSystem.CardSortList.Add(cSystem.PrefMgr.UserData.UserCard.Data[i]);
                // Reading CardSortList[i] right after Add relies on the list having started empty,
                // so index i is the card just added. The master card_type and id go into SortData
                // for SortType.
                cServerConnectManager.cTrainCardData tccObj = cSystem.DatabaseMgr.GetTrainInfo(cSystem.CardSortList[i].train_card_id);

                var SortDataAry = new cSortData();
                SortDataAry.UserCardID = cSystem.CardSortList[i].user_train_card_id;
                SortDataAry.Type = tccObj.card_type;
                SortDataAry.Id = tccObj.id;
                cSystem.SortData.Add(SortDataAry);
            }
            SortGetDate();
        }
		
		for (int j = 0; j < cSystem.CardSortList.Count; ++j)
		{
			var card = Object.Instantiate(m_CardIconPrefab);
			var card2 = cSystem.CardSortList[j];
			// C# shares one loop variable across iterations of a for loop. Without this
			// per-iteration copy every listener would see the final value of j.
			var j2 = j;
			card.GetComponent<Button>().onClick.AddListener(() => OnClickCardIcon(j2));
			// Stores the list index on the icon so TouchPopup can read it back from the clicked
			// object.
			card.AddComponent<cSetCardId>().CardIdx = j;
			card.GetComponent<cCardIcon>().SetCardData(card2, false);

			// Passing false keeps the prefab's local layout instead of preserving its world
			// position under the new parent.
			card.transform.SetParent(obj.transform, false);
			var rectTransform = card.GetComponent<LayoutElement>();
			if (rectTransform == null)
			{
				rectTransform = card.AddComponent<LayoutElement>();
			}
			// Forces a 140 by 140 cell whether or not the prefab already had a LayoutElement.
			rectTransform.preferredHeight = rectTransform.minHeight = 140;
			rectTransform.preferredWidth = rectTransform.minWidth = 140;
			m_SearchBtnAry.Add(card);
		}
    }

    public void OnClickCardIcon(int idx)
    {
		if (m_PmFsm == null)
		{
			return;
		}
		// Clicks are routed by the FSM's current mode. In modes other than SelectList and
		// MaterialList the click is ignored.
		int remodelMode = m_PmFsm.FsmVariables.GetFsmInt("RemodelMode").Value;
		switch ((eRemodelMode)remodelMode)
		{
		case eRemodelMode.SelectList:
			OnSelectCradBtn(idx);
			break;
		case eRemodelMode.MaterialList:
			// In the material mode, clicks on these icons always use the strict card-id check,
			// whatever rule SetMaterialCardList would have chosen.
			OnSelectMaterialBtn(idx, CARDID_STATE);
			break;
		}
    }

    private void HideCardListState()
    {
        m_bListFlag = false;
    }
    public void ShowCardListState()
    {
        m_bListFlag = true;
    }

    /// <summary>
    /// Chooses the material grid from the target record. With str_card_type 1 and str_card_id 0
    /// every card is allowed. With str_card_type 1 and another id only matching card_type is
    /// allowed. Any other type, or no target at all, requires a card_id match.
    /// </summary>
    public void SetMaterialCardList()
    {
        if (m_MstSelectTrainData != null)
        {
            if (m_MstSelectTrainData.str_card_type == NOMAL_CARD_TYPE)
            {
                if (m_MstSelectTrainData.str_card_id == CARD_ALLSELECT)
                {
                    AllSelectOk();
                }
                else
                {
                    SelectCardType();
                }
            }
            else {
                SelectCardId();
            }
        }
        else {
            SelectCardId();
        }
    }

    /// <summary>
    /// Builds the material grid in rows of five, where every card can be tapped as material. Only
    /// the target card and deck cards are greyed, and deck cards also show a badge.
    /// </summary>
    private void AllSelectOk()
    {
        GameObject obj = GameObject.Find("ChallengeDetailButtonAll");
        SearchBtnAry.Clear();
        m_FadeText.Clear();
        // Resetting to -1 makes the ring index start again at slot 0 for the first row.
        m_ObjCount = COUNT_INITIALIZE;

        if (obj != null)
        {
            DestroyChildObject(obj.transform);
        }

        int countNum = 0;

        for (int i = 0; i < cSystem.CardSortList.Count; ++i)
        {
            //配列に新しく入れる
            if (i % CARD_WIDTH_MAX == 0)
            {
                // A new row prefab is created for each group of five cards: m_ObjCount goes 0 at
                // index 0, 1 at index 5, and so on.
                m_ObjCount++;
                m_obj[m_ObjCount % CARD_OBJ_MAX] = null; // Reset.
                m_obj[m_ObjCount % CARD_OBJ_MAX] = GameObject.Instantiate(prefabObj) as GameObject;
            }

            cServerConnectManager.cReceiveGetCard.cTrainCardGetData User = cSystem.CardSortList[i];
            //クロージャで使うため
            int l = i;

            // Column slot for this card. It always equals countNum below, so the button, frame and
            // tinted image all refer to the same DeckImage child.
            int target = i % 5;

            //ボタンイベント登録
            var button = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).gameObject.GetComponent<Button>();
            // Passes state 1, so OnSelectMaterialBtn applies only its deck and same-card
            // rejections.
            button.onClick.AddListener(() => OnSelectMaterialBtn(l, 1));

            var objImageFrame = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).Find("Image_Frame").gameObject;
            m_AssetObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).gameObject;
            // The deck badge frame starts hidden; SetAllSelectImageColor shows it for deck cards.
            objImageFrame.SetActive(false);

            //カードにidを割り当て
            m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).gameObject.GetComponent<cSetCardId>().CardIdx = i;

            
            // The row is added once per card, keeping SearchBtnAry[i] aligned with card index i.
            SearchBtnAry.Add(m_obj[m_ObjCount % CARD_OBJ_MAX]);

            RectTransform rtc = SearchBtnAry[i].GetComponent<RectTransform>();
            Vector2 rtPos = rtc.anchoredPosition;
            if (i % CARD_WIDTH_MAX == 0)
            {
                // The row is placed from the card index rather than the row number. With a row
                // height of 100, card 5 starts the second row at y = 500.
                rtPos.y = rtc.sizeDelta.y * i;
                rtc.localPosition = new Vector2(0, rtPos.y);

                // The first card of each row resets the column counter; later cards in the row
                // increment it in the else branch.
                countNum = 0;
                
                var buffNum = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).gameObject.GetComponent<Image>();

                for (int j = 1; j <= cSystem.DatabaseMgr.GetTrainCardCount(); ++j) {
                    //Tttraincardと照合
                    //一致したIDのオブジェクトへ代入しSpriteの上書き
                    cServerConnectManager.cTrainCardData testCord = cSystem.DatabaseMgr.GetTrainInfo(j);

                    // Looks up the master record by scanning ids 1 through GetTrainCardCount. In
                    // this builder the scan continues after a match, whereas the type and id
                    // builders stop at the first match.
                    if (testCord.id == cSystem.CardSortList[i].train_card_id)
                    {
                        CardSectionInfo newSection = new CardSectionInfo();

                        newSection.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).Find("TrainSectionName").gameObject;
                        // The first column gets the longer three-name rotation and later columns
                        // get the two-name rotation.
                        newSection.Num = (int)cSystem.TRAIN_SECTION_NAME.META_NAME;
                        newSection.ShowIdx = 0;
                        newSection.StationName = new string[newSection.Num];
                        for (int l2 = 0; l2 < (int)cSystem.TRAIN_SECTION_NAME.META_NAME; l2++)
                        {
                            if (l2 == (int)cSystem.TRAIN_SECTION_NAME.OSAKA_LOOP)
                            {
                                newSection.StationName[l2] = "環状線";
                            }
                            else if (l2 == (int)cSystem.TRAIN_SECTION_NAME.OSAKA)
                            {
                                newSection.StationName[l2] = "大阪";
                            }
                            else {
                                newSection.StationName[l2] = "博多";
                            }
                        }

                        m_FadeText.Add(newSection);

                        // Binds the card's icon into the current DeckImage slot through
                        // cGraphicAutoBind, using the folder and prefix constants.
                        string assetName = CARD_ICON_INITIAL + testCord.card_id.ToString("D4");

                        cGraphicAutoBind.Create(m_AssetObj, CARD_ICON_FOLDER + "/" + assetName, assetName,null, true);
                    }
                }

                // Colouring runs once per card, even if no master record matched.
                SetAllSelectImageColor(m_obj[m_ObjCount % CARD_OBJ_MAX], User, target, objImageFrame, buffNum);
            }
            else
            {
                // Advances to the next column in the current row; it matches target, which is i %
                // 5.
                countNum++;
                var buffObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).gameObject.GetComponent<Image>();

                for (int j = 1; j <= cSystem.DatabaseMgr.GetTrainCardCount(); ++j)
                {
                    //Tttraincardと照合
                    //一致したIDのオブジェクトへ代入しSpriteの上書き
                    cServerConnectManager.cTrainCardData testCord = cSystem.DatabaseMgr.GetTrainInfo(j);

                    if (testCord.id == cSystem.CardSortList[i].train_card_id)
                    {
                        CardSectionInfo newSection = new CardSectionInfo();

                        newSection.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).Find("TrainSectionName").gameObject;
                        newSection.Num = (int)cSystem.TRAIN_SECTION_NAME.BROTHER_ARY;
                        newSection.ShowIdx = 0;
                        newSection.StationName = new string[newSection.Num];
                        for (int l2 = 0; l2 < (int)cSystem.TRAIN_SECTION_NAME.BROTHER_ARY; l2++)
                        {
                            if (l2 == (int)cSystem.TRAIN_SECTION_NAME.OSAKA_LOOP)
                            {
                                newSection.StationName[l2] = "東西線";
                            }
                            else
                            {
                                newSection.StationName[l2] = "北陸線";
                            }
                        }

                        m_FadeText.Add(newSection);

                        string assetName = CARD_ICON_INITIAL + testCord.card_id.ToString("D4");
                        cGraphicAutoBind.Create(m_AssetObj, CARD_ICON_FOLDER + "/" + assetName, assetName,null, true);
                    }
                }

                SetAllSelectImageColor(m_obj[m_ObjCount % CARD_OBJ_MAX], User, target, objImageFrame, buffObj);
            }

            // Parenting is repeated for each card in a row. The repeat calls leave the same row
            // under the same parent.
            if (obj != null)
            {
                SearchBtnAry[i].transform.SetParent(obj.transform, false);
            }
        }
        // After the loop countNum becomes one past the last filled slot, and the remaining slots
        // of the last row are hidden. With 7 cards it ends at 2, so DeckImage2 to DeckImage4 of
        // the second row are hidden. With 10 cards it reaches 5 and nothing is hidden.
        countNum++;
        if (countNum != CARD_WIDTH_MAX)
        {
            for (int i = countNum; i < CARD_WIDTH_MAX; ++i)
            {
                var imageObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + i).gameObject;
                imageObj.SetActive(false);
            }
        }
    }

    /// <summary>
    ///  素材選択時の全体色変更処理
    /// </summary>
    private void SetAllSelectImageColor(GameObject obj, cServerConnectManager.cReceiveGetCard.cTrainCardGetData card, int idx, GameObject objImageFrame, Image image)
    {
        //選んだカードじゃなかったら暗くする
        if (m_AfterTrainData.user_train_card_id == card.user_train_card_id)
        {
            // The target card cannot be its own material, so it is always greyed. It also gets the
            // deck badge if CardIdList holds it.
            image.color = new Color32(100, 100, 100, 255);
            //編成かどうか
            for (int l = 0; l < cSystem.CardIdList.Count; ++l)
            {
                if (cSystem.CardIdList[l] == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else {
            // Every other card is greyed and badged only when it sits in a deck, which matches the
            // rejection OnSelectMaterialBtn applies in every state.
            for (int l = 0; l < cSystem.CardIdList.Count; ++l)
            {
                if (cSystem.CardIdList[l] == card.user_train_card_id)
                {
                    image.color = new Color32(100, 100, 100, 255);
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 種類を選択
    /// </summary>
    private void SelectCardType()
    {
        // Same row-building as AllSelectOk, except buttons pass state 2 and cards whose card_type
        // differs from the target's are also greyed. Colouring runs only for cards whose master
        // record is found.
        GameObject obj = GameObject.Find("ChallengeDetailButtonAll");
        SearchBtnAry.Clear();
        m_FadeText.Clear();
        m_ObjCount = COUNT_INITIALIZE;

        if (obj != null)
        {
            DestroyChildObject(obj.transform);
        }

        int countNum = 0;

        for (int i = 0; i < cSystem.CardSortList.Count; ++i)
        {
            //配列に新しく入れる
            if (i % CARD_WIDTH_MAX == 0)
            {
                m_ObjCount++;
                m_obj[m_ObjCount % CARD_OBJ_MAX] = null; // Reset.
                m_obj[m_ObjCount % CARD_OBJ_MAX] = GameObject.Instantiate(prefabObj) as GameObject;
            }

            cServerConnectManager.cReceiveGetCard.cTrainCardGetData User = cSystem.CardSortList[i];
            //クロージャで使うため
            int l = i;
            int target = i % CARD_WIDTH_MAX;
            //ボタンイベント登録
            var button = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).gameObject.GetComponent<Button>();
            // State 2 makes OnSelectMaterialBtn refuse materials whose card_type differs from the
            // target's.
            button.onClick.AddListener(() => OnSelectMaterialBtn(l, 2));

            var objImageFrame = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).Find("Image_Frame").gameObject;
            m_AssetObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).gameObject;
            objImageFrame.SetActive(false);
            
            //カードにidを割り当て
            m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).gameObject.GetComponent<cSetCardId>().CardIdx = i;
            
            SearchBtnAry.Add(m_obj[m_ObjCount % CARD_OBJ_MAX]);

            RectTransform rtc = SearchBtnAry[i].GetComponent<RectTransform>();
            Vector2 rtPos = rtc.anchoredPosition;
            if (i % CARD_WIDTH_MAX == 0)
            {
                rtPos.y = rtc.sizeDelta.y * i;
                rtc.localPosition = new Vector2(0, rtPos.y);

                countNum = 0;
                
                var buffNum = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).gameObject.GetComponent<Image>();

                for (int j = 1; j <= cSystem.DatabaseMgr.GetTrainCardCount(); ++j)
                {
                    //Tttraincardと照合
                    //一致したIDのオブジェクトへ代入しSpriteの上書き
                    cServerConnectManager.cTrainCardData testCord = cSystem.DatabaseMgr.GetTrainInfo(j);

                    if (testCord.id == cSystem.CardSortList[i].train_card_id)
                    {
                        CardSectionInfo newSection = new CardSectionInfo();

                        newSection.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).Find("TrainSectionName").gameObject;
                        newSection.Num = (int)cSystem.TRAIN_SECTION_NAME.META_NAME;
                        newSection.ShowIdx = 0;
                        newSection.StationName = new string[newSection.Num];
                        for (int l2 = 0; l2 < (int)cSystem.TRAIN_SECTION_NAME.META_NAME; l2++)
                        {
                            if (l2 == (int)cSystem.TRAIN_SECTION_NAME.OSAKA_LOOP)
                            {
                                newSection.StationName[l2] = "環状線";
                            }
                            else if (l2 == (int)cSystem.TRAIN_SECTION_NAME.OSAKA)
                            {
                                newSection.StationName[l2] = "大阪";
                            }
                            else {
                                newSection.StationName[l2] = "博多";
                            }
                        }

                        m_FadeText.Add(newSection);

                        string assetName = CARD_ICON_INITIAL + testCord.card_id.ToString("D4");

                        cGraphicAutoBind.Create(m_AssetObj, CARD_ICON_FOLDER + "/" + assetName, assetName, null,true);

                        // Colouring here receives the matched master record, which
                        // SetSelectTypeImageColor needs to compare card types.
                        SetSelectTypeImageColor(testCord, buffNum, User, m_obj[m_ObjCount % CARD_OBJ_MAX], target, objImageFrame);
                        break;
                    }
                }
            }
            else
            {
                countNum++;
                var buffObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).gameObject.GetComponent<Image>();

                for (int j = 1; j <= cSystem.DatabaseMgr.GetTrainCardCount(); ++j)
                {
                    //Tttraincardと照合
                    //一致したIDのオブジェクトへ代入しSpriteの上書き
                    cServerConnectManager.cTrainCardData testCord = cSystem.DatabaseMgr.GetTrainInfo(j);

                    if (testCord.id == cSystem.CardSortList[i].train_card_id)
                    {
                        CardSectionInfo newSection = new CardSectionInfo();

                        newSection.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).Find("TrainSectionName").gameObject;
                        newSection.Num = (int)cSystem.TRAIN_SECTION_NAME.BROTHER_ARY;
                        newSection.ShowIdx = 0;
                        newSection.StationName = new string[newSection.Num];
                        for (int l2 = 0; l2 < (int)cSystem.TRAIN_SECTION_NAME.BROTHER_ARY; l2++)
                        {
                            if (l2 == (int)cSystem.TRAIN_SECTION_NAME.OSAKA_LOOP)
                            {
                                newSection.StationName[l2] = "東西線";
                            }
                            else
                            {
                                newSection.StationName[l2] = "北陸線";
                            }
                        }

                        m_FadeText.Add(newSection);

                        string assetName = CARD_ICON_INITIAL + testCord.card_id.ToString("D4");
                        cGraphicAutoBind.Create(m_AssetObj, CARD_ICON_FOLDER + "/" + assetName, assetName, null,true);

                        SetSelectTypeImageColor(testCord, buffObj, User, m_obj[m_ObjCount % CARD_OBJ_MAX], target, objImageFrame);
                        break;
                    }
                }
            }

            if (obj != null)
            {
                SearchBtnAry[i].transform.SetParent(obj.transform, false);
            }
        }
        countNum++;

        if (countNum != CARD_WIDTH_MAX)
        {
            for (int i = countNum; i < CARD_WIDTH_MAX; ++i)
            {
                var imageObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + i).gameObject;
                imageObj.SetActive(false);
            }
        }
    }

    /// <summary>
    ///  素材選択時の種類選択時の色付けの処理
    /// </summary>
    private void SetSelectTypeImageColor(cServerConnectManager.cTrainCardData data, Image imageCard, cServerConnectManager.cReceiveGetCard.cTrainCardGetData card, GameObject obj, int idx, GameObject objImageFrame)
    {
        // The target card is always greyed, and badged if it is in a deck.
        if (m_AfterTrainData.user_train_card_id == card.user_train_card_id)
        {
            imageCard.color = new Color32(100, 100, 100, 255);
            for (int l = 0; l < cSystem.CardIdList.Count; ++l)
            {
                if (cSystem.CardIdList[l] == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else if (m_MstSelectTrainData.card_type != data.card_type)
        {
            imageCard.color = new Color32(100, 100, 100, 255);
            for (int l = 0; l < cSystem.CardIdList.Count; ++l)
            {
                if (cSystem.CardIdList[l] == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else {
            // A card of the same type is greyed only when it is in a deck, since
            // OnSelectMaterialBtn rejects deck cards.
            for (int l = 0; l < cSystem.CardIdList.Count; ++l)
            {
                if (cSystem.CardIdList[l] == card.user_train_card_id)
                {
                    imageCard.color = new Color32(100, 100, 100, 255);
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 特定のカード見せるメソッド
    /// </summary>
    private void SelectCardId()
    {
        // Same row-building as AllSelectOk, except buttons pass state 3 and cards whose master
        // card_id differs from the target's str_card_id are greyed.
        GameObject obj = GameObject.Find("ChallengeDetailButtonAll");
        SearchBtnAry.Clear();
        m_FadeText.Clear();
        m_ObjCount = COUNT_INITIALIZE;

        if (obj != null)
        {
            DestroyChildObject(obj.transform);
        }

        int countNum = 0;

        for (int i = 0; i < cSystem.CardSortList.Count; ++i)
        {
            //配列に新しく入れる
            if (i % CARD_WIDTH_MAX == 0)
            {
                m_ObjCount++;
                m_obj[m_ObjCount % CARD_OBJ_MAX] = null; // Reset.
                m_obj[m_ObjCount % CARD_OBJ_MAX] = GameObject.Instantiate(prefabObj) as GameObject;
            }

            cServerConnectManager.cReceiveGetCard.cTrainCardGetData User = cSystem.CardSortList[i];
            //クロージャで使うため
            int l = i;

            int target = i % CARD_WIDTH_MAX;
            //ボタンイベント登録
            var button = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).gameObject.GetComponent<Button>();
            // State 3 makes OnSelectMaterialBtn refuse materials whose card_id differs from the
            // target's str_card_id.
            button.onClick.AddListener(() => OnSelectMaterialBtn(l, CARDID_STATE));

            var objImageFrame = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).Find("Image_Frame").gameObject;
            m_AssetObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).gameObject;
            objImageFrame.SetActive(false);

            //カードにidを割り当て
            m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + target).gameObject.GetComponent<cSetCardId>().CardIdx = i;
            
            SearchBtnAry.Add(m_obj[m_ObjCount % CARD_OBJ_MAX]);

            RectTransform rtc = SearchBtnAry[i].GetComponent<RectTransform>();
            Vector2 rtPos = rtc.anchoredPosition;
            if (i % CARD_WIDTH_MAX == 0)
            {
                rtPos.y = rtc.sizeDelta.y * i;
                rtc.localPosition = new Vector2(0, rtPos.y);

                countNum = 0;
                
                var buffNum = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).gameObject.GetComponent<Image>();

                for (int j = 1; j <= cSystem.DatabaseMgr.GetTrainCardCount(); ++j)
                {
                    //Tttraincardと照合
                    //一致したIDのオブジェクトへ代入しSpriteの上書き
                    cServerConnectManager.cTrainCardData testCord = cSystem.DatabaseMgr.GetTrainInfo(j);

                    if (testCord.id == cSystem.CardSortList[i].train_card_id)
                    {
                        CardSectionInfo newSection = new CardSectionInfo();

                        newSection.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).Find("TrainSectionName").gameObject;
                        newSection.Num = (int)cSystem.TRAIN_SECTION_NAME.META_NAME;
                        newSection.ShowIdx = 0;
                        newSection.StationName = new string[newSection.Num];
                        for (int l2 = 0; l2 < (int)cSystem.TRAIN_SECTION_NAME.META_NAME; l2++)
                        {
                            if (l2 == (int)cSystem.TRAIN_SECTION_NAME.OSAKA_LOOP)
                            {
                                newSection.StationName[l2] = "環状線";
                            }
                            else if (l2 == (int)cSystem.TRAIN_SECTION_NAME.OSAKA)
                            {
                                newSection.StationName[l2] = "大阪";
                            }
                            else {
                                newSection.StationName[l2] = "博多";
                            }
                        }

                        m_FadeText.Add(newSection);

                        string assetName = CARD_ICON_INITIAL + testCord.card_id.ToString("D4");

                        cGraphicAutoBind.Create(m_AssetObj, CARD_ICON_FOLDER + "/" + assetName, assetName, null,true);

                        SetSelectIdImageColor(testCord, buffNum, User, m_obj[m_ObjCount % CARD_OBJ_MAX], target, objImageFrame);
                        break;
                    }
                }
            }
            else
            {
                countNum++;
                var buffObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).gameObject.GetComponent<Image>();

                for (int j = 1; j <= cSystem.DatabaseMgr.GetTrainCardCount(); ++j)
                {
                    //Tttraincardと照合
                    //一致したIDのオブジェクトへ代入しSpriteの上書き
                    cServerConnectManager.cTrainCardData testCord = cSystem.DatabaseMgr.GetTrainInfo(j);

                    if (testCord.id == cSystem.CardSortList[i].train_card_id)
                    {
                        CardSectionInfo newSection = new CardSectionInfo();

                        newSection.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + countNum).Find("TrainSectionName").gameObject;
                        newSection.Num = (int)cSystem.TRAIN_SECTION_NAME.BROTHER_ARY;
                        newSection.ShowIdx = 0;
                        newSection.StationName = new string[newSection.Num];
                        for (int l2 = 0; l2 < (int)cSystem.TRAIN_SECTION_NAME.BROTHER_ARY; l2++)
                        {
                            if (l2 == (int)cSystem.TRAIN_SECTION_NAME.OSAKA_LOOP)
                            {
                                newSection.StationName[l2] = "東西線";
                            }
                            else
                            {
                                newSection.StationName[l2] = "北陸線";
                            }
                        }

                        m_FadeText.Add(newSection);
                        string assetName = CARD_ICON_INITIAL + testCord.card_id.ToString("D4");
                        cGraphicAutoBind.Create(m_AssetObj, CARD_ICON_FOLDER + "/" + assetName, assetName, null,true);

                        SetSelectIdImageColor(testCord, buffObj, User, m_obj[m_ObjCount % CARD_OBJ_MAX], target, objImageFrame);
                        break;
                    }
                }
            }

            if (obj != null)
            {
                SearchBtnAry[i].transform.SetParent(obj.transform, false);
            }
        }
        countNum++;

        if (countNum != CARD_WIDTH_MAX)
        {
            for (int i = countNum; i < CARD_WIDTH_MAX; ++i)
            {
                var imageObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + i).gameObject;
                imageObj.SetActive(false);
            }
        }
    }

    /// <summary>
    ///  特定カード表示時の色付けの処理
    /// </summary>
    private void SetSelectIdImageColor(cServerConnectManager.cTrainCardData data, Image imageCard, cServerConnectManager.cReceiveGetCard.cTrainCardGetData card, GameObject obj, int idx, GameObject objImageFrame)
    {
        // The target card is always greyed, and badged if it is in a deck.
        if (m_AfterTrainData.user_train_card_id == card.user_train_card_id)
        {
            imageCard.color = new Color32(100, 100, 100, 255);
            for (int l = 0; l < cSystem.CardIdList.Count; ++l)
            {
                if (cSystem.CardIdList[l] == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else if (m_MstSelectTrainData != null && m_MstSelectTrainData.str_card_id != data.card_id)
        {
            // When a target exists and its required str_card_id differs from this card's card_id,
            // the card is greyed. With no target, every card falls through to the deck-only rule
            // below.
            imageCard.color = new Color32(100, 100, 100, 255);
            for (int l = 0; l < cSystem.CardIdList.Count; ++l)
            {
                if (cSystem.CardIdList[l] == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else {
            // A matching card is greyed only when it is in a deck.
            for (int l = 0; l < cSystem.CardIdList.Count; ++l)
            {
                if (cSystem.CardIdList[l] == card.user_train_card_id)
                {
                    imageCard.color = new Color32(100, 100, 100, 255);
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
    }

    public void OnSelectCradBtn(int idx, bool is_transition = true )
    {
        // Stores the tapped card's user card id in the shared field, although TouchPopup stores a
        // list index in the same field.
        cSystem.TouchCardListId = cSystem.CardSortList [idx].user_train_card_id;

        //ボタン押下したカードの情報
        m_AfterTrainData = cSystem.CardSortList [idx];
        //強化前のカード
        cServerConnectManager.cTrainCardData selectCard = cSystem.DatabaseMgr.GetTrainInfo( m_AfterTrainData.train_card_id);
        // A card missing from the master data leaves m_MstSelectTrainData and
        // cSystem.MstSelectData as they were.
        if( selectCard != null )
        {
            //強化前を更新
            m_MstSelectTrainData = selectCard;

			//static値を更新しておく必要がある
			cSystem.MstSelectData = selectCard;

            // A next_str_step of 0 leaves m_MstNextTrainData unchanged, so it may still hold the
            // previous target's next step.
            if (m_MstSelectTrainData.next_str_step != 0)
            {
                //強化後を更新
                m_MstNextTrainData = cSystem.DatabaseMgr.GetTrainInfo(m_MstSelectTrainData.next_str_step);
            }
        }

        //レアリティMaxだったら
        if (m_MstSelectTrainData != null)
        {
            // A target already at step 5 stops here, before the remodel flag is set.
            if (m_MstSelectTrainData.str_step == RANK_MAX)
            {
                return;
            }
            //化身だったら
            if (m_MstSelectTrainData.card_type == (int)TRAIN.CardType.Local)
            {
                // Cards of the Local type are refused in the same way.
                return;
            }
        }

        // From here on, sorting rebuilds the material grid and TouchPopup sends the second popup
        // event.
        cSystem.RemoingStateFlag = true;

        // Callers can pass false to record the selection without moving the FSM.
        if (is_transition)
		{
        	m_PmFsm.SendEvent("REMONING");
        }
    }

    public void OnSelectMaterialBtn(int idx, int state)
    {
        // The tapped card is recorded before any check, so a rejected tap still updates
        // MaterialTouchIdx.
        cSystem.MaterialTouchIdx = cSystem.CardSortList[idx].user_train_card_id;

        // Scans every master id. If none matches, m_MstMarialTrainData keeps the previous
        // material's record, and the checks below use that record.
        for(int i = 1; i <= cSystem.DatabaseMgr.GetTrainCardCount();++i)
        {
            cServerConnectManager.cTrainCardData selectCard = cSystem.DatabaseMgr.GetTrainInfo(i);

            if (selectCard != null)
            {
                if (selectCard.id == cSystem.CardSortList[idx].train_card_id)
                {
                    m_MstMarialTrainData = selectCard;
                }
            }

        }
        //編成に入ってたら
        for(int i = 0;i < cSystem.CardIdList.Count;++i)
        {
            //編成に使っているのでで選べなくする
            if (cSystem.CardIdList[i] == cSystem.CardSortList[idx].user_train_card_id)
            {
                // Cards in a deck cannot be used as material, in every state.
                return;
            }
        }
        //同じカードを選択できなくする
        if (m_AfterTrainData.user_train_card_id == cSystem.CardSortList[idx].user_train_card_id)
        {
            // The target card itself cannot be its own material.
            return;
        }

        if (m_MstMarialTrainData != null)
        {

            // State 1 passes straight through; only states 2 and 3 add a match rule.
            if (state == TYPESELECT_STATE)
            {
                if (m_MstSelectTrainData.card_type != m_MstMarialTrainData.card_type)
                {
                    return;
                }
            }
            else if(state == CARDID_STATE){
                
                // With no target record the id rule is skipped and the material is accepted.
                if(m_MstSelectTrainData != null && m_MstSelectTrainData.str_card_id != m_MstMarialTrainData.card_id)
                {
                    return;
                }

            }
        }

        // The material passed every check; the FSM opens the material confirmation popup.
        m_bStateFlag = true;
        m_PmFsm.SendEvent("REMONIGPOPUPPARTS");
    }

    /// <summary>
    ///  左上の数字書いてあるやつを表示するためのもの
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="DeckID"></param>
    /// <param name="idx"></param>
    /// <param name="objImageFrame"></param>
    public void ShowListStatus(GameObject obj,int DeckID,int idx,GameObject objImageFrame)
    {
        // Shows the deck badge frame and picks the sprite from the deck number. Values other than
        // 1, 2 or 3 show the frame with whatever sprite it already had.
        objImageFrame.SetActive(true);
        Image imageFrame = objImageFrame.transform.Find("Image").gameObject.GetComponent<Image>();

        switch (DeckID)
        {
            case 1:

                imageFrame.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_01");

                break;
            case 2:

                imageFrame.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_02");

                break;
            case 3:

                imageFrame.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_03");

                break;
        }

    }

    /// <summary>
    /// 次の画面へいくものの分岐点
    /// 理由 :サウンドの理由、サウンド発生場所がFSMの外なのに遷移チェックをいろいろ書かなければいけないため
    /// </summary>
    public void TouchPopup(GameObject obj)
    {
        // Reads the list index stored on the clicked object by cSetCardId.
        cSystem.TouchCardListId = obj.GetComponent<cSetCardId>().CardIdx;

        // The shared flag chooses the popup: before a target is accepted it opens the target
        // popup, and afterwards it opens the material popup. The decide sound plays in both cases.
        if (!cSystem.RemoingStateFlag)
        {
            cSystem.SceneCtrl.Scene.OnEmitSound_Decide();
            m_PmFsm.SendEvent( "REMODEINGPOPUP" );
        }
        else
        {
            cSystem.SceneCtrl.Scene.OnEmitSound_Decide();
            m_PmFsm.SendEvent( "REMONINGPOUUP2" );
        }
    }
    /// <summary>
    /// Shows the detail card for index SelectedLongPressTrainID. The prev and next callbacks wrap
    /// the index around the list and call this method again.
    /// </summary>
    private void OnSetCard()
    {
        // Out-of-range indices, including any index when the list is empty, leave the detail view
        // unchanged.
        if (SelectedLongPressTrainID < 0 || SelectedLongPressTrainID >= cSystem.CardSortList.Count)
        {
            return;
        }

        var userData = cSystem.CardSortList[SelectedLongPressTrainID];
        var data = new cServerConnectManager.cTrainCardData();
        if (userData != null)
        {
            data = cSystem.DatabaseMgr.GetTrainInfo(userData.train_card_id);
            if (data == null)
            {
                return;
            }
        }
        else
        {
            return;
        }

        // The front face is reset only when the card view was inactive, so paging while it is open
        // keeps its current face.
        if (!GameObjectExtensions.GetActive(m_TrainCard))
        {
            m_TrainCard.GetComponent<cTrainCard>().ShowFront();
        }

        m_TrainCard.GetComponent<cTrainCard>().Setup(data, userData, null, null,
            () =>
            {
                // Wraps around the list. With 8 cards, stepping back from 0 gives -1, then 7.
                SelectedLongPressTrainID--;
                while (SelectedLongPressTrainID < 0)
                {
                    SelectedLongPressTrainID += cSystem.CardSortList.Count;
                }
                OnSetCard();
            },
            () =>
            {
                // With 8 cards, stepping forward from 7 gives 8, then 0.
                SelectedLongPressTrainID++;
                while (SelectedLongPressTrainID >= cSystem.CardSortList.Count)
                {
                    SelectedLongPressTrainID -= cSystem.CardSortList.Count;
                }
                OnSetCard();
            },
            false
            );
    }

    /// <summary>
    /// Dropdown version of the sort handler. It takes the value straight from the Dropdown and,
    /// unlike the int overload, does not touch the FSM or the button label.
    /// </summary>
    public void OnClickDropdown( GameObject go )
    {
        m_SortType = go.GetComponent<Dropdown>().value;

        // Rebuilds whichever grid matches the current step.
        if (!cSystem.RemoingStateFlag)
        {
            Listing();
        }
        else
        {
            MatirialListing();
        }
    }

    private static readonly string CARD_FRONT_ASSET_BUNDLE_NAME = "traincard/traincard/";
    private static readonly string CARD_FRONT_ASSET_INITIAL = "train_card_";
    private static readonly string CARD_BACK_ASSET_BUNDLE_NAME = "traincard/traincard_back/";
    private static readonly string CARD_BACK_ASSET_INITIAL = "train_card_back_";
    private static readonly string CARD_LEVEL_ASSET_BUNDLE_NAME = "traincard/traincard_list";
    private static readonly string CARD_LEVEL_ASSET_INITIAL = "train_card_level_";
    private static readonly int TRAIN_LIST_SERIF_DATA_ID = 131;

    /// <summary>
    /// Labels indexed by sort type. OnSortButton matches the button text against them, and the int
    /// overload of OnClickDropdown writes them back.
    /// </summary>
    private static readonly string[] m_SortButtonName = new string[]
    {
        "入手順",
        "カード順",
    };

    /// <summary>
    /// Opens the sort popup with the current choice preselected. That choice is found by matching
    /// the sort button's label text against m_SortButtonName.
    /// </summary>
    public void OnSortButton()
    {
        GameObject Obj;

        // Whichever list is open provides the sort button. If neither list exists nothing happens.
        if (GameObject.Find("RemodeingTrainList") != null)
        {
            Obj = GameObject.Find("RemodeingTrainList/SortButton");
        }
        else if (GameObject.Find("RemodeingMaterialTrainList") != null)
        {
            Obj = GameObject.Find("RemodeingMaterialTrainList/SortButton");
        }
        else
        {
            return;
        }

        var buttonText = Obj.transform.Find("text_sort_type").gameObject;

        var text = buttonText.gameObject.GetComponent<Text>();

        // If the label matches neither name, no popup opens.
        for (int i = 0; i < cRemodeling.m_SortButtonName.Length; i++)
        {
            if (text.text == cRemodeling.m_SortButtonName[i])
            {
                // The int overload of OnClickDropdown is passed as the popup's callback.
                this.gameObject.GetComponent<cGrageOrganization2>().pSortPopup.Open(i, "ならべかえの設定", OnClickDropdown, cRemodeling.m_SortButtonName);
                break;
            }
        }
    }

    /// <summary>
    /// Popup callback that stores the choice, mirrors it into the FSM, rebuilds the current grid
    /// and updates the button label. sortType must be 0 or 1 to index m_SortButtonName.
    /// </summary>
    public void OnClickDropdown(int sortType,long type = 0)
    {
        m_SortType = sortType;

        if (m_PmFsm)
        {
            // Keeps the FSM's ListSortType variable in step with the component.
            m_PmFsm.FsmVariables.GetFsmInt("ListSortType").Value = m_SortType;
        }

        if (!cSystem.RemoingStateFlag)
        {
            Listing();
        }
        else
        {
            MatirialListing();
        }

        // The label update runs after the rebuild and is skipped when neither list object can be
        // found.
        GameObject Obj;

        if (GameObject.Find("RemodeingTrainList") != null)
        {
            Obj = GameObject.Find("RemodeingTrainList/SortButton");
        }
        else if (GameObject.Find("RemodeingMaterialTrainList") != null)
        {
            Obj = GameObject.Find("RemodeingMaterialTrainList/SortButton");
        }
        else
        {
            return;
        }
        var buttonText = Obj.transform.Find("text_sort_type").gameObject;
        var text = buttonText.gameObject.GetComponent<Text>();
        text.text = m_SortButtonName[sortType];
    }

    /// <summary>
    /// Both sort types call SortGetDate. SortCard then orders the cards by train card id. Both
    /// build the target list.
    /// </summary>
    private void Listing()
    {
        switch (m_SortType)
        {
            case (int)eConditions.SortGetDate:
                SortGetDate();
                SetCardList();
                break;
            case (int)eConditions.SortCard:
                SortGetDate();
                // LINQ OrderBy is a stable sort, so cards with the same train_card_id keep the
                // newest-first order SortGetDate just produced.
                var byCard = cSystem.CardSortList.OrderBy(c => c.train_card_id).ToList();
                // The shared list is refilled in place rather than replaced, because other code
                // holds cSystem.CardSortList.
                cSystem.CardSortList.Clear();
                cSystem.CardSortList.AddRange(byCard);
                SetCardList();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Works like Listing, but rebuilds the material grid through SetMaterialCardList, so the
    /// material rows follow the same shared order.
    /// </summary>
    private void MatirialListing()
    {
        switch (m_SortType)
        {
            case (int)eConditions.SortGetDate:
                SortGetDate();
                SetMaterialCardList();
                break;
            case (int)eConditions.SortCard:
                SortGetDate();
                var byCard = cSystem.CardSortList.OrderBy(c => c.train_card_id).ToList();
                cSystem.CardSortList.Clear();
                cSystem.CardSortList.AddRange(byCard);
                SetMaterialCardList();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sorts the shared card list newest first. It sorts by user card id, then by get_date compared
    /// as text, then reverses the list. Because get_date is compared as text, its format must sort
    /// in date order: "2020-01-02" comes before "2020-01-10", but a format without zero padding
    /// would not. Listing and MatirialListing run this for both sort types; card order then sorts
    /// by train card id.
    /// </summary>
    private void SortGetDate()
    {
        cSystem.CardSortList.Sort(delegate(cServerConnectManager.cReceiveGetCard.cTrainCardGetData a, cServerConnectManager.cReceiveGetCard.cTrainCardGetData b)
        {
            return a.user_train_card_id - b.user_train_card_id;
        });

        cSystem.CardSortList.Sort(delegate(cServerConnectManager.cReceiveGetCard.cTrainCardGetData mca1, cServerConnectManager.cReceiveGetCard.cTrainCardGetData mca2)
        {
            return string.Compare(mca1.get_date, mca2.get_date);
        });

        cSystem.CardSortList.Reverse();
    }

    /// <summary>
    /// Moves cards whose master card_type equals id to the front and leaves the others in card_type
    /// order. With types 1, 2 and 3 and id 2, the order becomes type 2, then 1, then 3.
    /// CardSortList is then rebuilt to follow that order.
    /// </summary>
    private void SortType(int id)
    {
        SortGetDate();

        cSystem.SortData.Sort(delegate (cSortData a, cSortData b)
        {
            return a.Id - b.Id;
        });

        // SortData is ordered by Id first and then by Type, so the partition below sees entries
        // grouped by type.
        cSystem.SortData.Sort(delegate (cSortData a, cSortData b)
        {
            return a.Type - b.Type;
        });

        List<cSortData> buffIdSort = new List<cSortData>();
        List<cSortData> buffTypeSort = new List<cSortData>();

        // Splits SortData into a block of matching types followed by the rest, keeping each
        // block's current order.
        for (int i = 0; i < cSystem.SortData.Count; ++i)
        {
            if (cSystem.SortData[i].Type == id)
            {
                buffIdSort.Add(cSystem.SortData[i]);
            }
            else {
                buffTypeSort.Add(cSystem.SortData[i]);
            }
        }

		cSystem.SortData.Clear();
		cSystem.SortData.AddRange(buffIdSort);
		cSystem.SortData.AddRange(buffTypeSort);

		List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> SortBuff = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();

        // Looks each SortData entry up by user card id. Cards with no SortData entry are left out
        // of the rebuilt list.
        for (int i = 0; i < cSystem.SortData.Count; ++i)
        {
            for (int j = 0; j < cSystem.CardSortList.Count; ++j)
            {
                if (cSystem.SortData[i].UserCardID == cSystem.CardSortList[j].user_train_card_id)
                {
                    SortBuff.Add(cSystem.CardSortList[j]);
                    break;
                }
            }
        }

		// Replaces the shared list's contents in place with the reordered cards.
		cSystem.CardSortList.Clear();
		cSystem.CardSortList.AddRange(SortBuff);
    }

    void Update()
    {
        // Runs every frame, but does nothing while the list flag is off.
        TrainCardSectionStationName();
    }

    /// <summary>
    ///  路線名の点滅
    /// </summary>
    private void TrainCardSectionStationName()
    {
       //路線名が複数あり、更新画面だったら
        if( m_bListFlag )
        {
            // Alternates between fading out and fading in. One flag and one alpha drive every
            // entry in m_FadeText.
            if (!m_bFadeFlag)
            {
                m_Alfa -= Time.deltaTime * FADE_TIME;
                for (int j = 0; j < m_FadeText.Count; ++j)
                {
                    var fadeText = m_FadeText[j].Obj;
                    if( fadeText != null )
                    {
                        var text = fadeText.GetComponent<Text>();
                        text.color = new Color(255, 0, 0, m_Alfa);

                        // When alpha reaches 0, each entry moves to its next route name, wrapping
                        // at Num. An entry with Num 2 shows 0, 1, 0 and so on.
                        if (m_Alfa <= 0.0f)
                        {
                            m_FadeText[j].ShowIdx++;
                            if (m_FadeText[j].ShowIdx >= m_FadeText[j].Num)
                            {
                                m_FadeText[j].ShowIdx = 0;
                            }

                            text.text = m_FadeText[j].StationName[m_FadeText[j].ShowIdx];
                            // Switching to the fade-in phase here means the name swap happens only
                            // on the frame alpha crosses 0.
                            m_bFadeFlag = true;
                        }
                    }
                }
            }
            else
            {
                // The fade-in steps by the fixed timestep rather than the frame time.
                m_Alfa += Time.fixedDeltaTime * FADE_TIME;
                for (int j = 0; j < m_FadeText.Count; ++j)
                {
                    var fadeText = m_FadeText[j].Obj;
                    if (fadeText != null)
                    {
                        var text = fadeText.GetComponent<Text>();
                        text.color = new Color(255, 0, 0, m_Alfa);

                        // Once alpha reaches 1 the next frame starts fading out again. With no
                        // text entries the flag never changes.
                        if (m_Alfa >= 1.0f)
                        {
                            m_bFadeFlag = false;
                        }
                    }
                }
            }

            // Refreshes lock marks on the target-grid icons each frame while the list is shown.
            foreach (var trainCard in m_SearchBtnAry)
            {
                var cardIcon = trainCard.GetComponent<cCardIcon>();
                if (cardIcon != null)
                {
                    cardIcon.UpdateLock();
                }
            }
        }
    }

    /// <summary>
    /// 特定のオブジェクトを消さない場合、1フレーム削除を回避するため、オブジェクトをずらすためのメソッド
    /// </summary>
    /// <param name="parentTransform"></param>
    private void DestroyChildObject(Transform parentTransform)
    {
        // Children are copied to a list first, because destroying them while iterating the
        // Transform would change the collection being enumerated.
        List<GameObject> childObjectList = new List<GameObject>();
        foreach (Transform transform in parentTransform)
        {
            childObjectList.Add(transform.gameObject);
        }
        for (int i = 0; i < childObjectList.Count; ++i)
        {
            // DestroyImmediate removes the children at once, instead of at the end of the frame as
            // Destroy does. The old cells are gone before the new ones are added in the same
            // frame.
            GameObject.DestroyImmediate(childObjectList[i]);
        }
    }
	/// <summary>
	/// Icon prefab for the target grid, loaded in Start.
	/// </summary>
	private GameObject m_CardIconPrefab;

	/// <summary>
	/// Detail card view used by OnSetCard; it must have a cTrainCard component.
	/// </summary>
	[Space(20)]
	[SerializeField]
	private GameObject m_TrainCard;

    /// <summary>
    /// Blink state for one material card's route name: the text object, the number of names, the
    /// names, and the index currently shown.
    /// </summary>
    private class CardSectionInfo
    {
        public CardSectionInfo()
        {
            Reset();
        }

        public GameObject Obj { get; set; }
        public int Num { get; set; }
        public string[] StationName { get; set; }
        public int ShowIdx { get; set; }

        /// <summary>
        /// Clears everything. The builders then set Obj, Num and StationName before adding the
        /// entry to m_FadeText.
        /// </summary>
        public void Reset()
        {
            Obj = null;
            Num = 0;
            StationName = null;
            ShowIdx = 0;
        }
    }
}
