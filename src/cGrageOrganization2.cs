/*
 * Runs the garage deck-organization screen: it keeps an editable copy of the user's decks, shows
 * the five slots of one deck at a time, and lists the user's cards in filtered, sorted pages of
 * fifteen. Start builds the drag icon and one drop field per slot. OnInitGarageOrganization must
 * then run: it copies the deck data, fills the slots with SetGarageDeckStatus, and builds the list
 * through InitCardList, OnClickDropdown, Listing and UpdateCardList. A card reaches a slot by drag
 * and drop or by selection, and PlaceCardInDeck writes it into the copy and redraws the slot. The
 * m_IsOrganization flag records unsaved changes, and PlayMaker FSM events open the confirmation
 * and card popups.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 車両デッキ編成
/// </summary>
public class cGrageOrganization2 : cMonoBehaviourEx
{
	/// <summary>
	/// 定数
	/// </summary>
	public static readonly int TRAIN_LIST_SERIF_DATA_ID = 131;
	/// <summary>
	/// Number of card icons on one list page; a list index is the page number times this value plus
	/// the position on the page.
	/// </summary>
	public static readonly int TRAIN_LIST_DRAW_NUM = 15;
	/// <summary>
	/// Slots per deck, which is also the number of drop fields that Start creates. OnDeckCardSelect
	/// and OnDeckCardLongPress multiply by it to get a flat slot index.
	/// </summary>
	public static readonly int DECK_SIZE = 5;
	/// <summary>
	/// Deck count that the left and right buttons wrap around, so deck ids run from 0 to 2.
	/// </summary>
	public static readonly int DECK_COUNT = 3;
	public static readonly float DECK_POSITION_OFFSET = 738.0f;
	public static readonly float DECK_TRANSITION_DURATION = 0.7f;

	/// <summary>
	/// Values of m_SortType that Listing dispatches on; they are also indexes into
	/// m_SortButtonName.
	/// </summary>
	private enum eConditions
	{
		SortGetDate = 0,
		SortCard = 1,
		SortStartStation = 2,
	};

	enum eGarageMode
	{
		None = 0,
		Organize = 1,
		Remodel = 2,
		Retire = 3,
		Museum = 4,
	};

	enum eRemodelMode
	{
		None = 0,
		SelectList,		//!< カードリストモード
		Confirm1,		//!< 再建する確認画面
		MaterialList,	//!< 素材カードリストモード
		Confirm2,		//!< 素材カード一覧確認
		Effect,			//!< 再建演出
	};
	
	/// <summary>
	/// Labels for the sort button, indexed like eConditions. OnSortButton finds the current sort by
	/// matching the button's text against this array.
	/// </summary>
	static readonly string[] m_SortButtonName = { "入手順", "カード順", "始発駅" };
	/// <summary>
	/// Maps the id passed to SortType to the card type that SortType moves to the front; index 5
	/// maps back to type 1.
	/// </summary>
	static readonly int[] m_SortCardType = { 0, 1, 2, 3, 4, 1 };

	/// <summary>
	/// Sound effect numbers, indexed by eSEType, so the order here must match that enum.
	/// </summary>
	static readonly int[] m_SENo =
	{
		1,		// se1:OK,確定 
		2,		// se2:キャンセル
		34,		// se34:カード選択
		35,		// se35:カードセット
	};

	enum eSEType
	{
		Ok = 0,
		Cancel,
		SelectCard,
		SetDeckCard,
	};

	[SerializeField]
	private PlayMakerFSM m_PmFsm = null;

	[SerializeField]
	private GameObject[] m_cTrainCard = null;

	[SerializeField]
	private GameObject m_ListEmptyText = null;

	[SerializeField]
	private Image[] m_Navi = null;

	[SerializeField]
	private Image m_ImageDeckNum = null;

	[SerializeField]
	private cGarageSwipeProc m_SwipeProc = null;

	[SerializeField]
	private GameObject m_FormationChangeObject = null;

	[SerializeField]
	private GameObject m_TrainCard = null;

	[SerializeField]
	private Button m_ChangeButton = null;

	[SerializeField]
	private cGaragePopup m_GaragePopup = null;

	[SerializeField]
	private Text m_CardListPageNum = null;

	[SerializeField]
	private GameObject m_CardListRightArrow = null;

	[SerializeField]
	private GameObject m_CardListLeftArrow = null;

	[SerializeField]
	private EventSystem m_EventSystem = null;

	[SerializeField]
	private RectTransform m_DeckBaseTransform = null;

	[SerializeField]
	private CanvasGroup[] m_DeckCanvasGroup = null;

	[SerializeField]
	private GameObject m_UIMaskCanvas = null;

	[SerializeField]
	private Button m_ButtonDeckLeft = null;
	[SerializeField]
	private Button m_ButtonDeckRight = null;

	/// <summary>
	/// Index of the deck being shown and edited, from 0 to DECK_COUNT - 1, and also the index into
	/// m_DeckSaveData.
	/// </summary>
	public int m_DeckId
	{
		get;
		private set;
	}

	/// <summary>
	/// Returns the working deck array itself rather than a copy, so callers see the edits made on
	/// this screen.
	/// </summary>
	public cServerConnectManager.cDeckSaveData[] DeckSaveData
	{
		get { return m_DeckSaveData; }
	}

	public cSortPopup2 pSortPopup
	{
		get { return m_SortPopup; }
	}

	/// <summary>
	/// Reads the FSM integer GarageMode and casts it to eGarageMode. It gives None when no FSM is
	/// assigned, and caches the FsmInt after the first lookup.
	/// </summary>
	private eGarageMode GarageMode
	{
		get
		{
			if (m_PmFsm == null) { return eGarageMode.None; }

			if (m_GarageMode == null)
			{
				m_GarageMode = m_PmFsm.FsmVariables.GetFsmInt("GarageMode");
			}
			return (eGarageMode)m_GarageMode.Value;
		}
	}


	/// <summary>
	/// Bitmask filter that InitCardList tests against both a card's prefecture bits and its
	/// card-type bit. The start value sets all low 32 bits, so every bit in that range passes.
	/// </summary>
	long						m_AreaType = 0xffffffff;
	/// <summary>
	/// Filter value from before the last OnClickDropdown; Listing compares it with m_AreaType to
	/// decide whether the list must be rebuilt.
	/// </summary>
	long						m_AreaTypePre = 0;

	/// <summary>
	/// Working copy of every deck: each entry holds slot ids, and 0 marks an empty slot.
	/// </summary>
	cServerConnectManager.cDeckSaveData[]	m_DeckSaveData = null;
	/// <summary>
	/// Icons on the current list page, in display order; index i matches list index m_ListPageNum *
	/// TRAIN_LIST_DRAW_NUM + i.
	/// </summary>
	List<GameObject>						m_SearchBtnAry = new List<GameObject>();

	GameObject					m_CardIconPrefab = null;
	GameObject					m_DragCardIconObj = null;

	private cSortPopup2			m_SortPopup = null;		//!< ソートポップアップ
	private int					m_SortType = 0;			//!< ソートタイプ番号
	
	HutongGames.PlayMaker.FsmInt m_GarageMode = null;

	/// <summary>
	/// Cards that passed the filter, in display order. The icons store indexes into this list, so
	/// it must not be reordered between UpdateCardList and a drop.
	/// </summary>
	List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>	m_CardSortList = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();
	/// <summary>
	/// Sort keys built next to m_CardSortList, one per card and matched by UserCardID. The sort
	/// methods order this list and then rebuild m_CardSortList from it.
	/// </summary>
	List<cSortData>												m_SortData = new List<cSortData>();
	/// <summary>
	/// Set to true by PlaceCardInDeck. When OnSelectCardIconDragEnd finds it still false, the drop
	/// missed a slot and it plays the cancel sound.
	/// </summary>
	bool														m_DropIconTarget = false;
	/// <summary>
	/// True while the drag icon follows a drag. Deck switching and card popups are ignored while it
	/// is set.
	/// </summary>
	bool														m_IsDrag = false;
	/// <summary>
	/// Index into m_CardSortList of the card whose popup OnSetCard shows. The popup's previous and
	/// next callbacks step it.
	/// </summary>
	int															m_SelectCardIdx = 0;
	/// <summary>
	/// True for the whole slide animation in ChangeDeckUpdate; it blocks further deck switches.
	/// </summary>
	bool														m_IsSwipe = false;
	/// <summary>
	/// Resolved card data per deck and slot, rebuilt by SetGarageDeckStatus; null marks an empty or
	/// unresolved slot.
	/// </summary>
	cServerConnectManager.cReceiveGetCard.cTrainCardGetData[][]	m_UserTrainCardList = null;
	
	int		m_ListPageMax = 1;			// ページ数
	int		m_ListPageNum = 0;			// ページ番号
	/// <summary>
	/// Unsaved-change flag. It enables the change button and the mask canvas, and makes
	/// OnCheckOrganization send SWITCH_2.
	/// </summary>
	bool	m_IsOrganization = false;


	/// <summary>
	/// List index of the card being removed, set by OnConfirmation only when the card is in the
	/// filtered list.
	/// </summary>
	int		m_ConfirmationCardSortListIdx;
	/// <summary>
	/// X position that ChangeDeckUpdate slides the old deck to, and the start X for the new deck;
	/// the left and right buttons set them to ±800.
	/// </summary>
	int		m_ConfirmationDeckSwipeOutEnd;
	int		m_ConfirmationDeckSwipeInStart;
	/// <summary>
	/// Card removed by OnConfirmation, which OnOrganizationPopup displays; it is null when no user
	/// card matched.
	/// </summary>
	cServerConnectManager.cReceiveGetCard.cTrainCardGetData m_ConfirmationCardData = null;

	/// <summary>
	/// One prefab slot per eSEType, sized from the enum so it lines up with m_SENo.
	/// </summary>
	GameObject[] m_SE = new GameObject[System.Enum.GetValues(typeof(eSEType)).Length];

	/// <summary>
	/// List icon picked for tap placement; while it is set, tapping a slot places this card instead
	/// of toggling the slot marker.
	/// </summary>
	public GameObject m_SelectedCardIcon = null;
	/// <summary>
	/// Slot index whose selection marker is lit, or -1 when no slot is selected.
	/// </summary>
	public int m_SelectedDeckCardIndex = -1;
	const string CARD_ASSETBUNDLENAME = "traincard/traincard_list";
	const string CARD_LEVEL_ASSET_INITIAL = "train_card_level_";
	const string CARD_BACK_ASSETBUNDLENAME = "traincard/traincard_list";
	const string CARD_ICON_INITIAL = "train_card_icon_";
	/// <summary>
	/// Name of the child object that marks a selected slot or icon.
	/// </summary>
	const string CARD_SELECTION_MARKER_NAME = "SelectionMarker";

	// Use this for initialization
	void Start()
	{
		{
			// Template for every card icon on this screen: list icons, slot icons, the drag icon
			// and the popup icon.
			m_CardIconPrefab = (GameObject)Resources.Load("Prefab/Garage/GarageTrainIcon");
		}

		// Only se1 and se2 are preloaded as prefabs. The other entries stay null, so PlaySE plays
		// them through cPlaySound from an asset bundle instead.
		for (int i = 0; i < m_SE.Length; i++)
		{
			if (m_SENo[i] == 1 || m_SENo[i] == 2)
			{
				m_SE[i] = (GameObject)Resources.Load("Prefab/Audio/SE/se" + m_SENo[i].ToString());
			}
			else
			{
				m_SE[i] = null;
			}
		}

		// The sort popup is created only when this canvas exists; otherwise m_SortPopup stays
		// null.
		GameObject targetObj = GameObject.Find("SceneMain/PopupCanvas");
		if (targetObj)
		{
			//ソートポップアップの作成
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/UI/SortPopup2"));
			m_SortPopup = obj.GetComponent<cSortPopup2>();
			obj.transform.SetParent(targetObj.transform, false);
			obj.SetActive(false);
		}

		// Set Swipe Proc 
		// スワイプ検知系を紐付く
		if(m_SwipeProc != null)
		{
			// A swipe to the left or right switches decks exactly like the arrow buttons, with the
			// same drag and swipe guards.
			m_SwipeProc.SetSwipeCallback(OnClickLeftButton, OnClickRightButton);
		}

		// A single shared drag icon follows the finger; it is hidden until OnSelectCardIcon shows
		// it.
		if (m_DragCardIconObj == null)
		{
			m_DragCardIconObj = (GameObject)Instantiate(m_CardIconPrefab);
			m_DragCardIconObj.name = "DragIcon";
			m_DragCardIconObj.SetActive(false);
			cDragObjIcon drag = m_DragCardIconObj.AddComponent<cDragObjIcon>();
			m_DragCardIconObj.transform.SetParent(m_FormationChangeObject.transform,false);
			m_IsDrag = false;
		}
		
		// One drop field per deck slot. Its cSetCardId.CardIdx holds the slot index that
		// OnSelectCardIconDrop passes to PlaceCardInDeck.
		GameObject obj1 = Resources.Load<GameObject>("Prefab/MasterChallenge/DropField");
		for (var i = 0; i < DECK_SIZE; i++)
		{
			var obj = (GameObject)Instantiate(obj1);
			obj.GetComponent<cDrop>().CallbackDrop = OnSelectCardIconDrop;
			obj.GetComponent<cSetCardId>().CardIdx = i;
			// Copies the loop counter so that each long-press closure keeps its own slot index.
			var local_i = i;
			var longPress = obj.GetComponent<cLongPress>();
			if (longPress)
			{
				longPress.AddEvent(cLongPress.eCallBackType.Complete, () =>
				{
					// A long press on an empty slot does nothing. Otherwise the slot's card is
					// looked up in the filtered list, and its popup opens only if the card is
					// listed there.
					if (m_DeckSaveData[m_DeckId].train_card_ids[local_i] == 0) { return; }

					for (var j = 0; j < m_CardSortList.Count; j++)
					{
						if (m_CardSortList[j].user_train_card_id == m_DeckSaveData[m_DeckId].train_card_ids[local_i])
						{
							OnClickCardIcon(j);
							break;
						}
					}
				});
			}
					
			RectTransform rectTransform = obj.GetComponent<RectTransform>();

			
			GameObject canvas = transform.Find("Canvas").gameObject;
			RectTransform rtrans = canvas.GetComponent<RectTransform>();
			CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();

			// Each drop field takes the x of its slot card and a fixed y of -340, anchored to the
			// top center.
			Vector3 pos = m_cTrainCard[i].transform.localPosition;
			pos.y = -340;
			
			rectTransform.anchorMax = new Vector2(0.5f, 1.0f);
			rectTransform.anchorMin = new Vector2(0.5f, 1.0f);
			//座標の設定
			rectTransform.SetPosition(pos);

			obj.transform.SetParent(m_FormationChangeObject.transform, false);

		}
		
	}
	
	// 初期化
	public void OnInitGarageOrganization()
	{
		// Every init starts at the first deck with no unsaved changes.
		m_DeckId = 0;
		m_IsOrganization = false;
		m_ChangeButton.interactable = false;

		m_UIMaskCanvas.SetActive(false);
		
		// Copies the decks element by element into new arrays, so edits here change only this copy
		// and not cSystem.PrefMgr's deck data.
		m_DeckSaveData = new cServerConnectManager.cDeckSaveData[cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length];
		for (int i = 0; i < m_DeckSaveData.Length; i++)
		{
			m_DeckSaveData[i] = new cServerConnectManager.cDeckSaveData();
			m_DeckSaveData[i].deck_id = cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].deck_id;
			m_DeckSaveData[i].train_card_ids = new int[cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids.Length];

			for (int j = 0; j < m_DeckSaveData[i].train_card_ids.Length; j++)
			{
				m_DeckSaveData[i].train_card_ids[j] = cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j];	
			}
		}

		// The slots must be filled before the list is built, because UpdateCardList asks
		// CheckDeckUseCard which deck each card is in.
		SetGarageDeckStatus();
		InitCardList();
	}

	//ユーザーが使っているカードかチェックする
	cDecks.eDeckId CheckDeckUseCard(int userCardId)
	{
		// Searches every deck, not only the current one. The first hit returns that deck's id as
		// deck index + 1; for example, a match in deck 2 returns (eDeckId)3.
		if (m_DeckSaveData != null)
		{
			for (int i = 0; i < m_DeckSaveData.Length; i++)
			{
				for (int j = 0; j < m_DeckSaveData[i].train_card_ids.Length; j++)
				{
					if (m_DeckSaveData[i].train_card_ids[j] == userCardId)
					{
						return (cDecks.eDeckId)(i + 1);
					}
				}
			}
		}

		// Returned when the decks are not loaded yet or when no slot holds the id.
		return cDecks.eDeckId.IdNone;
	}
	
	//デッキの中をセット
	private void SetGarageDeckStatus()
	{
		// Rebuilds the resolved-card table for all decks. ClearDeckInfo and SetDeckInfo redraw
		// only slots of the current deck, so other decks get data but no UI.
		m_UserTrainCardList = new cServerConnectManager.cReceiveGetCard.cTrainCardGetData[m_DeckSaveData.Length][];
		for (int i = 0; i < m_DeckSaveData.Length; i++)
		{
			m_UserTrainCardList[i] = new cServerConnectManager.cReceiveGetCard.cTrainCardGetData[m_DeckSaveData[i].train_card_ids.Length];
			// Each slot is cleared before its lookup, so a slot whose card cannot be resolved ends
			// up drawn empty.
			for (int j = 0; j < m_DeckSaveData[i].train_card_ids.Length; j++)
			{
				m_UserTrainCardList[i][j] = null;
				ClearDeckInfo(i, j);

				// A slot id of 0 is empty and needs no lookup.
				if (m_DeckSaveData[i].train_card_ids[j] == 0){ continue; }

				// ユーザーのカード一覧から、セットされている電車カードのデータをサーチする。

				int user_train_card_id = m_DeckSaveData[i].train_card_ids[j];
				// Linear search of the user's cards for the slot's id; it stops at the first match
				// whose master data exists.
				for (int k = 0; k < cSystem.PrefMgr.UserData.UserCard.Data.Length; k++)
				{
					cServerConnectManager.cReceiveGetCard.cTrainCardGetData card = cSystem.PrefMgr.UserData.UserCard.Data[k];

					if (card.user_train_card_id != user_train_card_id)
					{
						continue;
					}

					cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(card.train_card_id);

					// A matching card with no master data is skipped, and the search goes on; if
					// nothing else matches, the slot stays null and is drawn empty.
					if (data == null) { continue; }

					// This assignment runs for every deck; only the current deck also gets its
					// slot UI drawn below.
					m_UserTrainCardList[i][j] = card;

					SetDeckInfo(i, j, data, card);
					break;
				}
				
			}
		}
	}
	
	// カード情報をセットする
	private void SetDeckInfo(int deckno, int cardIdx, cServerConnectManager.cTrainCardData data, cServerConnectManager.cReceiveGetCard.cTrainCardGetData card)
	{
		int index = cardIdx;
		// Slots of other decks are never drawn, because the five slot objects show only m_DeckId.
		if ( deckno != m_DeckId ) {
			return;
		}

		// cardIdx addresses m_cTrainCard directly, so it must be from 0 to m_cTrainCard.Length -
		// 1; other values only log a warning.
		if( m_cTrainCard != null &&  (index < m_cTrainCard.Length && index >= 0) ) {
			
			GameObject cardObj = m_cTrainCard[index];
			if (cardObj)
			{
				// 一度クリアする
				ClearDeckInfo(deckno, cardIdx);

				Transform cardObjTransform = m_cTrainCard[index].transform;
				
				string name = "TrainIcon";
				Transform TrainIconTransform = cardObjTransform.Find(name);
				if (TrainIconTransform)
				{
					Image image = TrainIconTransform.GetComponent<Image>();
					if (image)
					{
						// Alpha 1 out of 255 leaves the base image almost invisible under the card
						// icon that is added below.
						image.color = new Color32(255, 255, 255, 1);
					}
					else
					{
						Debug.LogError("[ERROR] cGarageOrganization2 => 「" + name + "」にImageのComponentが付与されていません。");					
					}
					
					// カードのアイコンを作成
					GameObject obj = (GameObject)Instantiate(m_CardIconPrefab);
					if (obj)
					{
						obj.name = "UseCardIcon";
						// Slot icons can be dragged only in Organize mode.
						if (GarageMode == eGarageMode.Organize)
						{
							cDrag drag = obj.AddComponent<cDrag>();
							drag.CallbackDrag = OnSelectCardIconDrag;
							drag.CallbackDragEnd = OnSelectCardIconDragEnd;
						}
						// Shrinks the list-sized icon prefab to fit the slot.
						obj.SetLocalScale(new Vector3(0.7692308f, 0.7692308f, 1.0f));
						Button btn = obj.GetComponent<Button>();
						if(btn)
						{
							// The closure captures cardIdx, so a tap opens the popup for this
							// slot.
							btn.onClick.AddListener(() =>
							{
								OnClickDeckSlot(cardIdx);
							});
						}

						cCardIcon icon = obj.GetComponent<cCardIcon>();
						if(icon)
						{
							icon.SetCardData(card, false);
						}
						obj.transform.SetParent(TrainIconTransform, false);
					}
				}

				// 路線
				name = "Route";
				Transform RouteTransform = cardObjTransform.Find("Route");
				if (RouteTransform)
				{
					Image image = RouteTransform.GetComponent<Image>();
					if (image)
					{
						image.color = Color.white;
					}
					else
					{
						Debug.LogError("[ERROR] cGarageOrganization2 => 「" + name + "」にImageのComponentが付与されていません。");
					}
				}
				else
				{
					Debug.LogError("[ERROR] cGarageOrganization2 => 「" + name + "」が見つかりません。");					
				}
				
				// 駅名
				name = "Route/Section";
				cServerConnectManager.cStationData into = cSystem.DatabaseMgr.GetStationInfo(data.from_station_id);
				cServerConnectManager.cStationData out_station = cSystem.DatabaseMgr.GetStationInfo(data.to_station_id);
				// Used when either station is missing from the database; it leaves only the
				// separator.
				string str = "\n||\n";
				if (into != null && out_station != null)
				{
					str = into.station_name + "\n||\n" + out_station.station_name;
				}
				else
				{
					Debug.LogWarning("[WARNING] cGarageOrganization2 => 駅データが無い為、Sectionに値をいれることができません。");
				}
				SetStationString(cardObjTransform, name, str);

				// ボタンの入力
				name = "Button";
				Transform Transform = cardObj.transform.Find(name);
				if (Transform)
				{
					Button button = Transform.GetComponent<Button>();
					if (button)
					{
						button.interactable = true;
					}
					else
					{
						Debug.LogError("[ERROR] cGarageOrganization2 => 「" + name + "」にButtonのComponentが付与されていません。");
					}
				}
				else
				{
					Debug.LogError("[ERROR] cGarageOrganization2 => 「" + name + "」が見つかりません。");
				}
			}
		} else {
			Debug.LogWarning("[WARNING] cGarageOrganization2 => SetDeckInfoが正しく設定できません" +
				" [要素数(" + index + "/" + m_cTrainCard.Length + ")]");
		}
	}

	// 駅名のテキストをいれる
	private void SetStationString(Transform parent, string path, string stationname)
	{
		// Logs the error and leaves the text unchanged when the path or its Text component is
		// missing.
		Transform transform = parent.Find(path);
		if (transform)
		{
			Text text = transform.GetComponent<Text>();
			if (text)
			{
				text.text = stationname;
			}
			else
			{
				Debug.LogError("[ERROR] cGarageOrganization2 => 「" + path + "」にTextのComponentが付与されていません。");
			}
		}
		else
		{
			Debug.LogError("[ERROR] cGarageOrganization2 => 「" + path + "」が見つかりません。");
		}
	}
	
	// カード情報をクリアする
	private void ClearDeckInfo(int deckIdx, int cardIdx)
	{
		// デッキ情報と違ったら処理しない
		if (deckIdx != m_DeckId)
		{
			return;
		}

		// Unlike SetDeckInfo, this does not check cardIdx against the array bounds.
		GameObject obj = m_cTrainCard[cardIdx];

		// 現在使ってるカードのデータをクリアする
		m_UserTrainCardList[deckIdx][cardIdx] = null;
		
		// カードのアイコンのクリア
		GameObject obj1 = obj.transform.Find("TrainIcon").gameObject;
		// Restores full alpha to the base image that SetDeckInfo made nearly transparent.
		obj1.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		// Every UseCardIcon child is removed, in case several have built up under the slot.
		Transform t2 = obj1.transform.Find("UseCardIcon");
		// DestroyImmediate is needed here, because a deferred Destroy would leave the child
		// findable and this loop would never end.
		while (t2 != null)
		{
			DestroyImmediate(t2.gameObject);
			t2 = obj1.transform.Find("UseCardIcon");
		}

		// 路線のフレーム枠
		obj1 = obj.transform.Find("Route").gameObject;
		// Grey route frame marks an empty slot; SetDeckInfo sets it back to white.
		obj1.GetComponent<Image>().color = new Color32(128, 128, 128, 255);

		// 駅名をクリア
		Text text = obj.transform.Find("Route/Section").gameObject.GetComponent<Text>();
		text.text = string.Empty;

		// ボタンの入力をしないに変える
		obj1 = obj.transform.Find("Button").gameObject;
		obj1.GetComponent<Button>().interactable = false;

	}

	// ナビゲーションのカラー
	private void SetNavigationColor()
	{
		// Brightens the indicator for the current deck and dims the other two; ids outside 0 to 2
		// change nothing.
		switch (m_DeckId)
		{
			case 0:
				m_Navi[0].color = new Color32(255, 255, 255, 255);
				m_Navi[1].color = new Color32(100, 100, 100, 255);
				m_Navi[2].color = new Color32(100, 100, 100, 255);
				break;
			case 1:
				m_Navi[0].color = new Color32(100, 100, 100, 255);
				m_Navi[1].color = new Color32(255, 255, 255, 255);
				m_Navi[2].color = new Color32(100, 100, 100, 255);
				break;
			case 2:
				m_Navi[0].color = new Color32(100, 100, 100, 255);
				m_Navi[1].color = new Color32(100, 100, 100, 255);
				m_Navi[2].color = new Color32(255, 255, 255, 255);
				break;
		}
	}


	/// <summary>
	/// Goes to the previous deck, wrapping from 0 to 2. The old deck slides out to the right and
	/// the new one comes in from the left.
	/// </summary>
	public void OnClickLeftButton()
	{
		if (m_IsDrag || m_IsSwipe) { return; }

		// For example, m_DeckId 0 gives 2, and m_DeckId 2 gives 1.
		int deckId = m_DeckId == 0 ? (DECK_COUNT - 1) : m_DeckId - 1;

		m_ConfirmationDeckSwipeOutEnd = 800;
		m_ConfirmationDeckSwipeInStart = -800;

		ChangeDeck(deckId);
	}
	/// <summary>
	/// Goes to the next deck, wrapping from 2 to 0 by modulo, with the slide in the opposite
	/// direction.
	/// </summary>
	public void OnClickRightButton()
	{
		if (m_IsDrag || m_IsSwipe) { return; }

		m_ConfirmationDeckSwipeOutEnd = -800;
		m_ConfirmationDeckSwipeInStart = 800;

		ChangeDeck((m_DeckId + 1) % DECK_COUNT);
	}

	// デッキの切り替え
	private void ChangeDeck(int id)
	{
		cSceneGarage scene = cSystem.SceneCtrl.GetScene<cSceneGarage>();
		// Deck switching is blocked while the garage tutorial is running.
		if (scene && scene.IsPlayingTutorial()) { return; } 

		// The id changes before the coroutine starts, so the SetGarageDeckStatus call in the
		// middle of the animation draws the new deck.
		m_DeckId = id;
		StartCoroutine(ChangeDeckUpdate());
	}
	/// <summary>
	/// Slides the deck panel out, redraws it for m_DeckId while it is off screen, and then slides
	/// it back to x = 0.
	/// </summary>
	private IEnumerator ChangeDeckUpdate()
	{
		// Input is off for the whole slide, and m_IsSwipe makes the left and right handlers ignore
		// calls that come in during it.
		m_EventSystem.enabled = false;
		m_IsSwipe = true;

		Vector3 pos = m_DeckBaseTransform.localPosition;
		float rate = 0.0f;

		while (true)
		{
			// rate grows by 0.1 each frame, so each slide half takes about ten frames, whatever
			// the frame rate.
			rate += 0.1f;

			if (rate < 1f)
			{
				pos.x = Mathf.Lerp(0f, m_ConfirmationDeckSwipeOutEnd, rate);
				m_DeckBaseTransform.localPosition = pos;
				yield return null;
			}
			else
			{
				// Once rate reaches 1, the panel jumps straight to the entry side and the deck is
				// redrawn there.
				pos.x = (int)m_ConfirmationDeckSwipeInStart;
				m_DeckBaseTransform.localPosition = pos;
				break;
			}
		}

		// カードの再設定処理
		m_ImageDeckNum.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_0" + (m_DeckId + 1));
		// The deck number image path takes deck index + 1, so deck 0 loads the sprite ending in
		// 01.
		SetNavigationColor();

		SetGarageDeckStatus();

		rate = 0.0f;
		while (true)
		{
			rate += 0.1f;
			// Moves from the entry position back to 0; the final frame snaps x to exactly 0.
			pos.x = Mathf.Lerp((int)m_ConfirmationDeckSwipeInStart, 0f, rate);

			if (rate < 1f)
			{
				m_DeckBaseTransform.localPosition = pos;
				yield return null;
			}
			else
			{
				pos.x = 0f;
				m_DeckBaseTransform.localPosition = pos;
				break;
			}
		}

		// Input comes back only after the slide has finished.
		m_EventSystem.enabled = true;
		m_IsSwipe = false;
	}

	/// <summary>
	/// Counts the filled slots in the current deck. If this card is the last one, the FSM goes to
	/// CHECK_CONFIRMATION (the empty-deck warning); otherwise it goes to CONFIRMATION.
	/// </summary>
	public void OnDeleteDeckCard(int idx)
	{
		int cardNum = 0;
		for (int i = 0; i < m_DeckSaveData[m_DeckId].train_card_ids.Length; i++)
		{
			if (m_DeckSaveData[m_DeckId].train_card_ids[i] != 0) { cardNum++; }
		}

		// Stored in cSystem so that OnConfirmation can read the slot index after the FSM popup.
		cSystem.DeckCardIdx = idx;
		if (cardNum == 1)
		{
			m_PmFsm.SendEvent("CHECK_CONFIRMATION");
		}
		else
		{
			m_PmFsm.SendEvent("CONFIRMATION");
		}				
	}
	
	/// <summary>
	/// Fills the garage popup with the warning that the deck will have no cards left, with both
	/// buttons shown.
	/// </summary>
	public void OnCheckDeleteDeckCardPopup()
	{
		m_GaragePopup.SetPopupData(string.Empty, string.Empty, "車両デッキに運転カードがありません。\n内容を決定しますか？");
		m_GaragePopup.transform.GetComponentInChild<Text>("Title/TitleText").text = "デッキ内容確認";
		m_GaragePopup.SetRightButtonInfo(true, null);
		m_GaragePopup.SetLeftButtonInfo(true, null);
	}

	/// <summary>
	/// Removes the card in slot cSystem.DeckCardIdx from the current deck. It records the card for
	/// OnOrganizationPopup, frees its icon in the list, clears the slot and marks the deck changed.
	/// </summary>
	public void OnConfirmation()
	{
		int idx = cSystem.DeckCardIdx;
		// Returns at once when the slot is already empty.
		if (m_DeckSaveData[m_DeckId].train_card_ids[idx] == 0) { return; }

		// The card shown by OnOrganizationPopup is taken from the user's card data below, so it
		// does not depend on the filtered list.
		for (int i = 0; i < m_CardSortList.Count; i++)
		{
			if (m_CardSortList[i].user_train_card_id == m_DeckSaveData[m_DeckId].train_card_ids[idx])
			{
				m_ConfirmationCardSortListIdx = i;
				break;
			}
		}

		// Reset first, so that a card with no match leaves null rather than the previous removal.
		m_ConfirmationCardData = null;
		for (int i = 0; i < cSystem.PrefMgr.UserData.UserCard.Data.Length; i++)
		{
			if (cSystem.PrefMgr.UserData.UserCard.Data[i].user_train_card_id == m_DeckSaveData[m_DeckId].train_card_ids[idx])
			{
				m_ConfirmationCardData = cSystem.PrefMgr.UserData.UserCard.Data[i];
				break;
			}
		}
		
		int user_train_card_id = m_DeckSaveData[m_DeckId].train_card_ids[idx];

		// Only the current page is searched, so an icon on another page is refreshed the next time
		// UpdateCardList asks CheckDeckUseCard.
		for (int i = 0; i < TRAIN_LIST_DRAW_NUM; i++)
		{
			// For example, on page 2 (m_ListPageNum 1) the positions i = 0 to 14 cover list
			// indexes 15 to 29.
			int listIdx = m_ListPageNum * TRAIN_LIST_DRAW_NUM + i;
			
			if (m_CardSortList.Count <= listIdx) { break; }

			if (user_train_card_id == m_CardSortList[listIdx].user_train_card_id)
			{
				m_SearchBtnAry[i].GetComponent<cCardIcon>().SetDeckId(cDecks.eDeckId.IdNone);
				m_SearchBtnAry[i].GetComponent<Button>().interactable = true;
				
				cDrag drag = m_SearchBtnAry[i].GetComponent<cDrag>();
				if (drag) { drag.enabled = true; }
				break;
			}
		}
		
		// 内部データを消してクリアする
		m_DeckSaveData[m_DeckId].train_card_ids[idx] = 0;
		ClearDeckInfo(m_DeckId, idx);

		// Removing a card counts as an unsaved change, just like placing one.
		m_IsOrganization = true;
		m_ChangeButton.interactable = true;
		m_UIMaskCanvas.SetActive(true);
	}

	// カード情報をクリックしたとき
	public void OnClickDeckSlot(int idx)
	{
		// A tap on a slot cancels any drag icon still showing.
		m_DragCardIconObj.SetActive(false);
		m_IsDrag = false;

		// カードが設定していない場合は処理を行わない
		if (m_DeckSaveData[m_DeckId].train_card_ids[idx] == 0)
		{
			return;
		}

		// The slot index and the card id are handed through cSystem to the popup that the
		// TRAINPOPUP event opens.
		cSystem.DeckCardIdx = idx;
		cSystem.TouchCardListId = m_DeckSaveData[m_DeckId].train_card_ids[idx];
		m_PmFsm.SendEvent("TRAINPOPUP");
		return;
	}
	
	// トレインカードアイコンをクリック
	public void OnClickCardIcon(int idx)
	{
		if (m_PmFsm == null) { return; }


		// In Remodel mode a list tap is sent on to cRemodeling based on the FSM's RemodelMode; in
		// any other remodel step it is ignored.
		eGarageMode mode = GarageMode;
		if (mode == eGarageMode.Remodel)
		{
			// The FSM integer is cast to eRemodelMode, so only SelectList (1) and MaterialList (2)
			// do anything.
			int remodelMode = m_PmFsm.FsmVariables.GetFsmInt("RemodelMode").Value;

			cRemodeling remodel = GetComponent<cRemodeling>();
			switch ((eRemodelMode)remodelMode)
			{
				case eRemodelMode.SelectList:
					if (remodel) { remodel.OnSelectCradBtn(idx, true); }
					break;
				case eRemodelMode.MaterialList:
					if (remodel) { remodel.OnSelectMaterialBtn(idx, 3);}
					break;
			}
			return;
		}

		// A tap that arrives while a drag is going on does not open the popup.
		if (m_IsDrag) { return; }

		cSceneGarage scene = cSystem.SceneCtrl.GetScene<cSceneGarage>();
		if (scene && scene.IsPlayingTutorial()) { return; } 

		PlaySE(eSEType.Ok);


		m_DragCardIconObj.SetActive(false);
		m_IsDrag = false;

		// Recorded for OnSetCard, which the TRAINPOPUP state uses to show this card.
		m_SelectCardIdx = idx;
		m_PmFsm.SendEvent("TRAINPOPUP");
	}
	/// <summary>
	/// Ends a long press that never turned into a drag by sending it through the drag-end path,
	/// which hides the icon and plays the cancel sound unless a slot took the card.
	/// </summary>
	private void OnReleaseCardIcon(GameObject go)
	{
		if (m_IsDrag) { return; }

		// Returns when the drag icon is hidden, meaning the long press never reached
		// OnSelectCardIcon.
		if (!m_DragCardIconObj.activeSelf) { return; }

		OnSelectCardIconDragEnd(go, Vector2.zero);
	}

	// カード一覧の初期化
	private void InitCardList()
	{
		// トレインタイプ一覧
		long[] trainTypeEnum = { 0, 65536L, 131072L,
						262144L, 524288L };

		// ユーザーの持つトレインカード枚数
		int num = cSystem.PrefMgr.UserData.UserCard.Data.Length;

		// ユーザーのカード一覧
		cServerConnectManager.cReceiveGetCard.cTrainCardGetData card = null;

		// カードデータ
		// 列車のカードデータ
		cServerConnectManager.cTrainCardData data = null;

		// Both lists are rebuilt together, so they always hold the same cards.
		m_CardSortList.Clear();
		m_SortData.Clear();

		for (int i = 0; i < num; i++)
		{
			// ユーザーのカードのデータから一つ
			card = cSystem.PrefMgr.UserData.UserCard.Data[i];

			// マスターカードのデータから持っているカードを取得
			data = cSystem.DatabaseMgr.GetTrainInfo(card.train_card_id);

			// Cards that have no master data are left out of the list.
			if (data != null)
			{
				// アドバンスカテゴリのカードははずす
				if (data.card_type == (int)TRAIN.CardType.Local && data.stop_station_ids.Equals("0"))
				{
					continue;
				}

				// 県が一致しているカード
				if ((data.prefecture_id & m_AreaType) == 0)
				{
					continue;
				}

				// カードタイプが一致しているか
				if ((trainTypeEnum[(int)data.card_type] & m_AreaType) == 0)
				{
					continue;
				}

				// Keys used by the sort methods; UserCardID ties each key back to its entry in
				// m_CardSortList.
				cSortData cSort = new cSortData();

				cSort.UserCardID = card.user_train_card_id;
				cSort.Type = (int)data.card_type;
				cSort.Id = data.id;
				cSort.StartStationID = data.from_station_id;

				// Added in the same order as m_CardSortList.
				m_SortData.Add(cSort);
				m_CardSortList.Add(card);
			}
		}

		// ページ番号
		m_ListPageMax = m_CardSortList.Count / TRAIN_LIST_DRAW_NUM;
		// Rounds up and always gives at least one page. For example, 31 cards give 31 / 15 = 2
		// with remainder 1, so 3 pages; 30 cards give 2; 0 cards give 1.
		if (m_ListPageMax == 0 || m_CardSortList.Count % TRAIN_LIST_DRAW_NUM != 0)
		{
			m_ListPageMax++;
		}

		// The page arrows are turned on only when there is more than one page.
		if (m_ListPageMax > 1)
		{
			m_CardListRightArrow.SetActive(true);
			m_CardListLeftArrow.SetActive(true);
		}

		// 一覧が0の場合
		if (m_CardSortList.Count == 0)
		{
			m_ListEmptyText.SetActive(true);

			Text text = m_ListEmptyText.GetComponent<Text>();
			// Looks up the empty-list message by its text id and unescapes any escape sequences it
			// contains.
			cServerConnectManager.cSerifData serifData = cSystem.DatabaseMgr.GetSerifData(TRAIN_LIST_SERIF_DATA_ID);
			if(serifData == null)
			{
				text.text = "ID"+TRAIN_LIST_SERIF_DATA_ID+"のテキストがありません";
			}else{
				text.text = Regex.Unescape(serifData.serif_body);
			}
		}
		else
		{
			m_ListEmptyText.SetActive(false);
		}
		
		// 表示用のカードのソート
		OnClickDropdown(m_SortType, m_AreaType);
	}

	// カードリストの更新
	void UpdateCardList()
	{
		// ページのオブジェクトの取得
		GameObject obj1 = GameObject.Find("ChallengeDetailButtonAll");
		
		// リストの削除
		m_SearchBtnAry.Clear();
		// Clears the old page before the new icons are added, so the layout holds only the current
		// page.
		DestroyChildObject(obj1.transform);

		// 一ページの表示数
		for (int i = 0; i < TRAIN_LIST_DRAW_NUM; i++)
		{
			// リストの数からページのオフセット値と数を計算して該当のリスト数値を抽出
			int idx = (m_ListPageNum * TRAIN_LIST_DRAW_NUM) + i;

			// The last page may hold fewer than TRAIN_LIST_DRAW_NUM icons; the loop stops at the
			// end of the list.
			if (m_CardSortList.Count <= idx)
			{
				break;
			}

			GameObject obj = (GameObject)Instantiate(m_CardIconPrefab);

			cServerConnectManager.cReceiveGetCard.cTrainCardGetData card = m_CardSortList[idx];
			
			// Stores the absolute list index, which PlaceCardInDeck reads back to find the card in
			// m_CardSortList.
			obj.AddComponent<cSetCardId>().CardIdx = idx;

			obj.GetComponent<cCardIcon>().SetCardData(card, false);
			m_SearchBtnAry.Add(obj);

			// The deck badge and the lock state below both come from whichever deck, if any,
			// already holds this card.
			cDecks.eDeckId deckId = CheckDeckUseCard(card.user_train_card_id);
			obj.GetComponent<cCardIcon>().SetDeckId(deckId);
			
			var longPress = obj.GetComponent<cLongPress>();
			// Releasing after a long press opens the card popup; idx is declared inside the loop,
			// so each closure keeps its own index.
			longPress.AddEvent(cLongPress.eCallBackType.Complete, () =>
			{
				OnClickCardIcon(idx);
			});
			
			// Only Organize mode makes list icons draggable, and cards already in a deck get their
			// drag turned off.
			if (GarageMode == eGarageMode.Organize)
			{
				var drag = obj.AddComponent<cDrag>();
				drag.CallbackDrag = OnSelectCardIconDrag;
				drag.CallbackDragEnd = OnSelectCardIconDragEnd;
				if (deckId != cDecks.eDeckId.IdNone) { drag.enabled = false; }
			}
			
			
			// Pressing shows the drag icon, and releasing without a drag ends it through
			// OnReleaseCardIcon.
			longPress.AddEvent(cLongPress.eCallBackType.Start, () =>
			{
				OnSelectCardIcon(obj, card);
			});
			longPress.AddEvent(cLongPress.eCallBackType.Release, () =>
			{
				OnReleaseCardIcon(obj);
			});

			// Cards already in a deck cannot be tapped; OnSelectCardIcon checks this same flag.
			obj.GetComponent<Button>().interactable = (deckId == cDecks.eDeckId.IdNone);
			
			obj.transform.SetParent(obj1.transform, false);

			LayoutElement le = obj.GetComponent<LayoutElement>();
			if (!le)
			{
				le = obj.AddComponent<LayoutElement>();
			}
			
			// Fixed 140 by 140 cell for each icon in the layout group.
			float size = 140.0f;
			le.preferredHeight = size;
			le.minHeight = size;
			size = 140.0f;
			le.preferredWidth = size;
			le.minWidth = size;
			
		}
		UpdatePageNum();
	}

	// ページ更新
	void UpdatePageNum()
	{
		// テキスト枠がNULLの場合数値の更新ができないため抜ける
		if (m_CardListPageNum != null)
		{
			// Shown one-based; for example, the first of three pages reads 1/3.
			m_CardListPageNum.text = "" + (m_ListPageNum + 1) + "/" + m_ListPageMax + "ページ";
		}
	}

	// 次のページへ
	public void OnNextCardList()
	{
		// Wraps from the last page back to the first; with 3 pages, page index 2 goes to 0.
		m_ListPageNum = (m_ListPageNum + 1) % m_ListPageMax;
		UpdateCardList();
	}

	// 前のページへ
	public void OnPrevCardList()
	{
		// Wraps from the first page to the last.
		if (m_ListPageNum == 0)
		{
			m_ListPageNum = m_ListPageMax - 1;
		}
		else
		{
			m_ListPageNum--;
		}

		UpdateCardList();
	}

	// 一覧のカードをクリックした時に呼ばれる
	public void OnSelectCardIcon(GameObject obj, cServerConnectManager.cReceiveGetCard.cTrainCardGetData card)
	{
		// Cards that are already in a deck, and so not interactable, do not start a drag.
		if (!obj.GetComponent<Button>().interactable) { return; }

		// Loads this card into the shared drag icon and shows it.
		m_DragCardIconObj.SetActive(true);
		m_DragCardIconObj.GetComponent<cCardIcon>().SetCardData(card, false);

		PlaySE(eSEType.SelectCard);

		Vector2 pos = Vector2.zero;
		// Places the icon at the touch when there is exactly one touch; otherwise it goes to (0,
		// 0).
		if (Input.touches.Length == 1)
		{
			pos = Input.touches[0].position;
		}
		

		// Uses the drag handler to place the icon, then clears m_IsDrag so that the press alone
		// does not count as an active drag.
		OnSelectCardIconDrag(obj, pos);
		// Clears m_IsDrag so that a release without any movement still passes the check in
		// OnReleaseCardIcon.
		m_IsDrag = false;

		cSceneGarage scene = cSystem.SceneCtrl.GetScene<cSceneGarage>();
		if (scene && scene.IsPlayingTutorial()) { scene.TransitionTutorial(); } 

		// Reset so that the drag end can tell whether a slot accepted this card.
		m_DropIconTarget = false;
	}

	// 一覧のカードをドラック中に呼ばれる
	public void OnSelectCardIconDrag(GameObject obj, Vector2 position)
	{
		Debug.Log("OnSelectCardIconDrag:");

		GameObject canvas = transform.Find("Canvas").gameObject;
		RectTransform rtrans = canvas.GetComponent<RectTransform>();
		CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();

		RectTransform rectTransform = m_DragCardIconObj.GetComponent<RectTransform>();

		// Converts a screen position to canvas units by dividing by the canvas scale. For example,
		// a touch at (540, 960) with scale 0.5 gives (1080, 1920).
		Vector2 scaledVector = position;
		scaledVector.x /= rtrans.localScale.x;
		scaledVector.y /= rtrans.localScale.y;

		Debug.Log("OnSelectCardIconDrag:"+scaler.referenceResolution.x+""+scaler.referenceResolution.y);
		Debug.Log("OnSelectCardIconDrag:"+scaledVector.x+""+scaledVector.y);

		// With both anchors at the bottom left, the anchored position is the scaled screen
		// position.
		rectTransform.anchorMax = Vector2.zero;
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchoredPosition = scaledVector;
		
		m_IsDrag = true;
	}
	
	// ドラッグが終了したタイミング
	public void OnSelectCardIconDragEnd(GameObject obj, Vector2 position)
	{
		// ドラック中のアイコンをアクティブを落とす
		m_DragCardIconObj.SetActive(false);
		m_IsDrag = false;

		// No slot took the card, so the cancel sound plays.
		if (!m_DropIconTarget)
		{
			PlaySE(eSEType.Cancel);
		}
		
		// An icon that now belongs to a deck cannot be dragged again until it is freed.
		cDrag drag = obj.GetComponent<cDrag>();
		if( drag != null && obj.GetComponent<cCardIcon>().GetDeckId() != cDecks.eDeckId.IdNone )
		{
			drag.enabled = false;
		}

		cSceneGarage scene = cSystem.SceneCtrl.GetScene<cSceneGarage>();
		// During the tutorial, a good drop moves to the next step, and a miss sends SWITCH_1.
		if (scene && scene.IsPlayingTutorial())
		{
			if (m_DropIconTarget) { scene.TransitionTutorial(); }
			else { scene.TransitionTutorial("SWITCH_1"); }
		}

	}

	// ドロップした際呼ばれる
	public void OnSelectCardIconDrop(GameObject drop, GameObject drag)
	{
		Debug.Log("OnSelectCardIconDrop:" + drop.name);
		// Objects without cSetCardId are ignored.
		if (drag.GetComponent<cSetCardId>() == null) { return; }
		// The drop field's CardIdx is the slot index that Start assigned.
		int idx = drop.GetComponent<cSetCardId>().CardIdx;

		PlaceCardInDeck(m_DeckId, idx, drag);
	}

	// デッキにカードを置く
	void PlaceCardInDeck(int deckIndex, int deckCardIndex, GameObject cardObject)
	{
		// A negative slot index places nothing.
		if (deckCardIndex < 0) { return; }

		// The icon's CardIdx is its index in m_CardSortList, as set by UpdateCardList.
		int cardIndex = cardObject.GetComponent<cSetCardId>().CardIdx;
		Debug.Log(">>OnSelectCardIconDrop:" + deckCardIndex + ":" + cardIndex);

		// ドロップしたオブジェクトがデッキに保存されていたら
		int prev_user_train_card_id = m_DeckSaveData[deckIndex].train_card_ids[deckCardIndex];
		int set_user_train_card_id = m_CardSortList[cardIndex].user_train_card_id;

		// Marks the placed card with deck index + 1 and locks its list icon.
		cardObject.GetComponent<cCardIcon>().SetDeckId((cDecks.eDeckId)(deckIndex + 1));
		cardObject.GetComponent<Button>().interactable = false;
		// Frees the card that was in the slot, if its icon is on the current page. An empty slot
		// (id 0) matches no card here.
		for (int i = 0; i < m_SearchBtnAry.Count; i++)
		{
			GameObject obj1 = m_SearchBtnAry[i];
			if (prev_user_train_card_id == m_CardSortList[obj1.GetComponent<cSetCardId>().CardIdx].user_train_card_id)
			{
				obj1.GetComponent<cCardIcon>().SetDeckId(cDecks.eDeckId.IdNone);
				obj1.GetComponent<Button>().interactable = true;
				cDrag pDrag = obj1.GetComponent<cDrag>();
				if (pDrag) { pDrag.enabled = true; }
				break;
			}
		}

		// Writes the new id into the working copy, which replaces any previous occupant.
		m_DeckSaveData[deckIndex].train_card_ids[deckCardIndex] = set_user_train_card_id;
		m_UserTrainCardList[deckIndex][deckCardIndex] = m_CardSortList[cardIndex];

		int card_id = m_CardSortList[cardIndex].train_card_id;

		cServerConnectManager.cTrainCardData cardData = cSystem.DatabaseMgr.GetTrainInfo(card_id);
		if (cardData != null)
		{
			SetDeckInfo(deckIndex, deckCardIndex, cardData, m_CardSortList[cardIndex]);
		}

		PlaySE(eSEType.SetDeckCard);

		m_IsOrganization = true;
		m_ChangeButton.interactable = true;
		// Read by OnSelectCardIconDragEnd, so a successful drop does not play the cancel sound.
		m_DropIconTarget = true;
		m_UIMaskCanvas.SetActive(true);
	}
	
	// デッキ更新の接続に成功した場合
	public void OnSetDeckConnectSuccess()
	{
		// Once the server accepts the decks, nothing is left unsaved.
		m_IsOrganization = false;
		m_ChangeButton.interactable = false;
		m_UIMaskCanvas.SetActive(false);
	}

	// デッキの更新をするかチェック
	public void OnCheckOrganization()
	{
		// SWITCH_2 asks the user to confirm saving, and SWITCH_1 leaves without asking.
		if (m_IsOrganization)
		{
			m_PmFsm.SendEvent("SWITCH_2");
		}
		else
		{
			m_PmFsm.SendEvent("SWITCH_1");
		}
	}

	// デッキの更新をするかのチェックポップ
	public void OnCheckOrganizationPopup()
	{
		// Fills the garage popup with the question of whether to save the changed deck, with both
		// buttons shown.
		m_GaragePopup.SetPopupData(string.Empty, string.Empty, "車両デッキ内容が変更されました。\n内容を決定しますか？");
		m_GaragePopup.transform.GetComponentInChild<Text>("Title/TitleText").text = "デッキ内容確認";
		m_GaragePopup.SetRightButtonInfo(true, null);
		m_GaragePopup.SetLeftButtonInfo(true, null);
	}

	/// <summary>
	/// Shows which card OnConfirmation removed, using its icon and name, with only the right
	/// button.
	/// </summary>
	public void OnOrganizationPopup()
	{
		// Relies on OnConfirmation having set this first.
		cServerConnectManager.cReceiveGetCard.cTrainCardGetData data = m_ConfirmationCardData;
		int card_id = data.train_card_id;
		cServerConnectManager.cTrainCardData cardData = cSystem.DatabaseMgr.GetTrainInfo(card_id);


		m_GaragePopup.SetPopupData(string.Empty, string.Empty, "「" + cardData.card_name + "」をはずしました。\n\n\n");
		m_GaragePopup.transform.GetComponentInChild<Text>("Title/TitleText").text = "編成確認";

		GameObject obj = (GameObject)Instantiate(m_CardIconPrefab);
		obj.GetComponent<cCardIcon>().SetCardData(data, false);
		obj.GetComponent<Button>().enabled = false;
		obj.GetComponent<cLongPress>().enabled = false;
		obj.transform.SetParent(m_GaragePopup.transform.Child("Image"), false);

		RectTransform rectTransform = obj.GetComponent<RectTransform>();

		rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
		rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
		rectTransform.anchoredPosition = new Vector2(0.0f, -30);
		
		// The temporary icon is destroyed when the right button closes the popup.
		m_GaragePopup.SetRightButtonInfo(true, () =>
		{
			Destroy(obj);
		});

		m_GaragePopup.SetLeftButtonInfo(false, null);
	}
	
	// セットしているカードのデータをポップに渡す
	public void OnSetCard()
	{
		// m_SelectCardIdx must be a valid index into m_CardSortList, set by OnClickCardIcon.
		int cardId = m_CardSortList[m_SelectCardIdx].train_card_id;
		cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(cardId);
		if (data != null)
		{
			// すでに表示しているので表示切り替えはしない
			if (!m_TrainCard.GetActive())
			{
				m_TrainCard.GetComponent<cTrainCard>().ShowFront();
			}
			
			// The previous and next callbacks step m_SelectCardIdx with wrapping. For example,
			// with 10 cards, previous from 0 gives 9, and next from 9 gives 0.
			m_TrainCard.GetComponent<cTrainCard>().Setup(
				data,
				m_CardSortList[m_SelectCardIdx],
				()=>
				{
					m_SwipeProc.enabled = true;
				},
				null,
				()=>
				{
					// Previous wraps from the first card to the last.
					m_SelectCardIdx = (m_SelectCardIdx == 0) ? (m_CardSortList.Count - 1) : (m_SelectCardIdx - 1); 
				},
				()=>
				{ 
					// Next wraps from the last card to the first.
					m_SelectCardIdx = (m_SelectCardIdx + 1) % m_CardSortList.Count;
				},
				false);

			// ポップから出る操作をするまでスワイプを無効にする
			m_SwipeProc.enabled = false;
		}
	}
	
	// ソートして表示ボタン
	public void OnSortButton()
	{
		// Finds the sort button of whichever list panel is present, checking in this order; if
		// none is present, nothing happens.
		GameObject obj = null;
		if (GameObject.Find("FormationChange") != null)
		{
			obj = GameObject.Find("FormationChange/SortButton");
		}
		else if (GameObject.Find("Retirement") != null)
		{
			obj = GameObject.Find("Retirement/SortButton");
		}
		else if (GameObject.Find("MuseumTrainList") != null)
		{
			obj = GameObject.Find("MuseumTrainList/SortButton");
		}
		else if (GameObject.Find("RemodeingTrainList") != null)
		{
			obj = GameObject.Find("RemodeingTrainList/SortButton");
		}
		else if (GameObject.Find("RemodeingMaterialTrainList") != null)
		{
			obj = GameObject.Find("RemodeingMaterialTrainList/SortButton");
		}
		else
		{
			return;
		}
			
		// 並べ替えボタンのオブジェクト
		GameObject textObj = obj.transform.Find("text_sort_type").gameObject;
		Text now = textObj.gameObject.GetComponent<Text>();

		// The popup opens on the entry whose label matches the button's current text; an unmatched
		// label opens nothing.
		for (int i = 0; i < m_SortButtonName.Length; i++)
		{
			if (now.text == m_SortButtonName[i])
			{
				pSortPopup.SetSortType(m_SortType, m_AreaType);
				m_SortPopup.Open(i, "ならべかえの設定", OnClickDropdown, m_SortButtonName);
				break;
			}
		}
	}
	
	// ドロップダウンで選択されたら
	// 識別子
	// ソート設定されているタイプ
	public void OnClickDropdown(int sortType, long type)
	{
		// Stores the new sort and filter, keeping the old filter so that Listing can detect a
		// change.
		m_SortType = sortType;
		m_AreaTypePre = m_AreaType;
		m_AreaType = type;

		// Passes the sort type on to the FSM variable ListSortType.
		if ( m_PmFsm ) {
			m_PmFsm.FsmVariables.GetFsmInt("ListSortType").Value = m_SortType;
		}

		Listing();

		// After the list is redrawn, the label of the present panel's sort button is updated to
		// match.
		GameObject obj = null;
		if (GameObject.Find("FormationChange") != null)
		{
			obj = GameObject.Find("FormationChange/SortButton");
		}
		else if (GameObject.Find("Retirement") != null)
		{
			obj = GameObject.Find("Retirement/SortButton");
		}
		else if( GameObject.Find("MuseumTrainList") != null ) {
			obj = GameObject.Find("MuseumTrainList/SortButton");
		} else if (GameObject.Find("RemodeingTrainList") != null) {
			obj = GameObject.Find("RemodeingTrainList/SortButton");
		} else if (GameObject.Find("RemodeingMaterialTrainList") != null){
			obj = GameObject.Find("RemodeingMaterialTrainList/SortButton");
		}else{
			return;
		}

			// 並べ替えボタンのオブジェクト
		GameObject textObj = obj.transform.Find("text_sort_type").gameObject;
		Text now = textObj.gameObject.GetComponent<Text>();
		// sortType must be from 0 to 2 to index the labels.
		now.text = m_SortButtonName[sortType];
	}

	// 並べ替えの実行の呼び出し
	void Listing()
	{
		// A filter change resets to the first page and rebuilds the list. That rebuild calls
		// OnClickDropdown, which makes m_AreaTypePre equal m_AreaType, so the nested Listing sorts
		// without rebuilding again.
		if ( m_AreaType != m_AreaTypePre ) {
			m_ListPageNum = 0;
			InitCardList();
		}
		// Sorts m_CardSortList and then redraws the current page; any other value leaves the list
		// as it is.
		switch (m_SortType)
		{
			case (int)eConditions.SortGetDate:
				SortGetDate();
				UpdateCardList();
				break;
			case (int)eConditions.SortCard:
				SortCardId();
				UpdateCardList();
				break;
			case (int)eConditions.SortStartStation:
				SortStartStation();

				UpdateCardList();
				break;
			default:
				break;
		}
	}

	// 入手順
	void SortGetDate()
	{
		/* 並び替えの優先度
			１：取得が新しい順
			２：ユーザーカードIDの順
		*/

		//２のそーとを先にかける
		m_CardSortList.Sort((a, b) => (a.user_train_card_id - b.user_train_card_id));

		//1のソートをかける
		m_CardSortList.Sort(delegate(cServerConnectManager.cReceiveGetCard.cTrainCardGetData mca1, cServerConnectManager.cReceiveGetCard.cTrainCardGetData mca2) { return string.Compare(mca1.get_date, mca2.get_date); });
		// The ascending date sort is reversed, so the newest card comes first. get_date is
		// compared as a string, so this is chronological only when its format sorts correctly as
		// text.
		m_CardSortList.Reverse();
	}
	// カードごとのソート
	void SortCardId()
	{
		// Starts from the date order, then reorders by the master card id kept in m_SortData.
		SortGetDate();
		
		// Sorts the keys by master card id in ascending order.
		m_SortData.Sort((a, b) => (int)a.Id - (int)b.Id);

		

		// Rebuilds the display list in key order by matching UserCardID, which takes quadratic
		// time in the number of cards.
		List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> tmpList = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();
		for (int i = 0; i < m_SortData.Count; i++)
		{
			for (int j = 0; j < m_CardSortList.Count; j++)
			{
				if (m_SortData[i].UserCardID == m_CardSortList[j].user_train_card_id)
				{
					tmpList.Add(m_CardSortList[j]);
					break;
				}
			}
		}
		m_CardSortList.Clear();
		m_CardSortList.AddRange(tmpList);
	}

	// トレインタイプでソートする
	// idにはカードの種類
	void SortType(int id)
	{
		// Moves cards of type m_SortCardType[id] to the front, keeping type and then id order
		// within each group. For example, id 5 brings type 1 cards first.
		SortGetDate();
		// カードイドでソートをかける
		m_SortData.Sort((a, b) => (int)a.Id - (int)b.Id);

		// The second sort orders by type; within a type, ids keep the order from the first sort
		// where it survives.
		m_SortData.Sort((a, b) => (int)a.Type - (int)b.Type);

		// 該当するカードを前に持ってきて表示させる処理
		List<cSortData> highList = new List<cSortData>();
		// Cards whose type does not match; they follow the matching ones.
		List<cSortData> lowList = new List<cSortData>();
		for (int i = 0; i < m_SortData.Count; i++)
		{
			if (m_SortData[i].Type == m_SortCardType[id])
			{
				highList.Add(m_SortData[i]);
			}
			else
			{
				lowList.Add(m_SortData[i]);
			}
		}

		m_SortData.Clear();
		m_SortData.AddRange(highList);
		m_SortData.AddRange(lowList);

		// Maps the reordered keys back onto the card list by UserCardID.
		List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> tmpList = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();
		for (int i = 0; i < m_SortData.Count; i++)
		{
			for (int j = 0; j < m_CardSortList.Count; j++)
			{
				if (m_SortData[i].UserCardID == m_CardSortList[j].user_train_card_id)
				{
					tmpList.Add(m_CardSortList[j]);
					break;
				}
			}
		}
		m_CardSortList.Clear();
		m_CardSortList.AddRange(tmpList);
	}
	
	// 始発駅でソートする
	void SortStartStation()
	{
		// 入手順に並べてから始発駅の処理を行う
		SortGetDate();

		// カードイドでソートをかける
		m_SortData.Sort((a, b) => (int)a.Id - (int)b.Id);

		// Orders by start station ascending, then by card type descending, then by id ascending.
		m_SortData.Sort((a, b) =>
			{
				int ret = a.StartStationID - b.StartStationID;
				// On a station tie, the higher card type comes first.
				if (ret == 0) { ret = b.Type - a.Type; }
				if (ret == 0) { ret = a.Id - b.Id; }
				return ret;
			});

		List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> tmpList = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();

		// Rebuilds the display list in key order.
		for (int i = 0; i < m_SortData.Count; i++)
		{
			for (int j = 0; j < m_CardSortList.Count; j++)
			{
				if (m_SortData[i].UserCardID == m_CardSortList[j].user_train_card_id)
				{
					tmpList.Add(m_CardSortList[j]);
					break;
				}
			}
		}
		m_CardSortList.Clear();
		m_CardSortList.AddRange(tmpList);
	}

	// オブジェクトの削除
	void DestroyChildObject(Transform parentTransform)
	{
		// Gathers the children first, because destroying them while enumerating the transform
		// would change what the enumeration visits.
		List<GameObject> childArray = new List<GameObject>();
		foreach (Transform child in parentTransform)
		{
			childArray.Add(child.gameObject);
		}

		for (int i = 0; i < childArray.Count; i++)
		{
			DestroyImmediate(childArray[i]);
		}

	}

	// サウンドの再生
	private void PlaySE(eSEType type)
	{
		// Preloaded prefabs (se1 and se2) are instantiated and played through AudioMgr.
		if (m_SE[(int)type] != null)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(m_SE[(int)type]);
			AudioSource source = obj.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(source, 0.0f);
		}
		else
		{
			// The other sounds are loaded by name from the scene/s_l_init bundle and played once;
			// IsFinishedDestroy is set on the player object.
			GameObject obj = new GameObject("SoundSE" + m_SENo[(int)type]);
			cPlaySound script = obj.AddComponent<cPlaySound>();
			script.AssetBundleName = "scene/s_l_init";
			script.SoundName = "se" + m_SENo[(int)type];
			script.RegisterPitch = 1.0f;
			script.IsRegisterLoop = false;
			script.RegisterVolume = 1.0f;
			script.IsFinishedDestroy = true;
			script.Play();
		}

	}


	/// <summary>
	/// Refreshes the lock display on every list icon and on each slot's card icon.
	/// </summary>
	public void UpdateLockIcons()
	{
		// ページのオブジェクトの取得
		GameObject obj1 = GameObject.Find("ChallengeDetailButtonAll");
		cCardIcon[] icons = obj1.transform.GetComponentsInChildren<cCardIcon>();
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i].UpdateLock();
		}

		// Empty slots have no UseCardIcon child and are skipped.
		for (int i = 0; i < m_cTrainCard.Length; i++)
		{
			GameObject cardObj = m_cTrainCard[i];
			cCardIcon icon = cardObj.GetComponentInChild<cCardIcon>("TrainIcon/UseCardIcon");
			if (icon)
			{
				icon.UpdateLock();
			}
		}
	}

	/// <summary>
	/// Handles a tap on a deck slot. If a list icon is selected, its card is placed in the slot;
	/// otherwise the slot's selection marker is toggled.
	/// </summary>
	public void OnDeckCardSelect(cSetCardId cardIdx)
	{
		//---------------------------------------------------------------------------------
		// カードアイコンが現在選択されているのであれば、この電車との交換を試みる
		// もう一度押すとアイコンの選択を解除する
		if (m_SelectedCardIcon)
		{
			// Uses the slot's CardIdx in the current deck.
			PlaceCardInDeck(m_DeckId, cardIdx.CardIdx, m_SelectedCardIcon);
			// The selection ends after one placement.
			ClearCardIconSelection();
		}
		else
		{
			//---------------------------------------------------------------------------------
			// カードが選ばれた場合と選択解除と分ける

			int cardFlatIndex = cardIdx.DeckIdx*DECK_SIZE + cardIdx.CardIdx;
			// The flat index is DeckIdx * DECK_SIZE + CardIdx; for example, deck 1, slot 2 gives
			// 7. The matching marker toggles and all others turn off.
			for (int i = 0; i < m_cTrainCard.Length; i++)
			{
				GameObject cardObj = m_cTrainCard[i];
				GameObject marker = cardObj.Child(CARD_SELECTION_MARKER_NAME);

				// 選択している以外でアクティブになっているマーカーを消す
				if (i == cardFlatIndex)
				{
					// すでにアクティブになっていて、次に押されたのがおなじ場合は消す
					marker.SetActive(!marker.GetActive());
				}
				else
				{
					// マーカーを消す
					marker.SetActive(false);
				}
				
				// Restarts the marker's fade on every slot.
				cTweenAlpha tween = marker.GetComponent<cTweenAlpha>();
				tween.Reset(true);
			}
			// The slot becomes the selection only if its marker is lit after the toggle; a second
			// tap on the same slot clears it to -1.
			m_SelectedDeckCardIndex = (cardFlatIndex >= 0 && m_cTrainCard[cardFlatIndex].Child(CARD_SELECTION_MARKER_NAME).GetActive())? cardIdx.CardIdx : -1 ;
		}

		//---------------------------------------------------------------------------------
		// チュートリアルの確認
		cSceneGarage scene = cSystem.SceneCtrl.GetScene<cSceneGarage>();
		if (scene && scene.IsPlayingTutorial())
		{
			scene.TransitionTutorial();
		}

	}

	/// <summary>
	/// Turns off every slot marker and clears the selected slot index.
	/// </summary>
	public void ClearDeckCardSelection()
	{
		for (int i = 0; i < m_cTrainCard.Length; i++)
		{
			GameObject cardObj = m_cTrainCard[i];
			GameObject marker = cardObj.Child(CARD_SELECTION_MARKER_NAME);

			// マーカーを消す
			marker.SetActive(false);
		}
		// -1 means no slot is selected.
		m_SelectedDeckCardIndex = -1;
	}

	//---------------------------------------------------------------------------------
	public void OnDeckCardLongPress(cSetCardId cardIdx)
	{
		// カードが設定していない場合は処理しない
		if (m_DeckSaveData[cardIdx.DeckIdx].train_card_ids[cardIdx.CardIdx] == 0){return;}

		// カードの情報を探す
		for (int i = 0; i < m_CardSortList.Count; i++)
		{
			// The popup opens only when the slot's card is in the filtered list.
			if (m_CardSortList[i].user_train_card_id == m_DeckSaveData[cardIdx.DeckIdx].train_card_ids[cardIdx.CardIdx])
			{
				OnClickCardIcon(i);
				break;
			}
		}
		
		// 指を離した事にして、pushedをはずす
		int cardFlatIndex = cardIdx.DeckIdx*DECK_SIZE + cardIdx.CardIdx;
		// Same flat index as OnDeckCardSelect: DeckIdx * DECK_SIZE + CardIdx.
		GameObject cardObj = m_cTrainCard[cardFlatIndex];
		cAnimatedButton animButton = cardObj.GetComponentInChild<cAnimatedButton>("TrainIcon");
		// Releases the button's pressed state by hand, since the long press opens a popup.
		animButton.OnPointerUp(null);
	}

	//---------------------------------------------------------------------------------
	/// <summary>
	/// カードアイコンの選択をクリアする
	/// </summary>
	public void ClearCardIconSelection()
	{
		// カードアイコンの選択解除
		if (m_SelectedCardIcon)
		{
			// Hides the marker on the chosen icon before the reference is dropped.
			m_SelectedCardIcon.Child(CARD_SELECTION_MARKER_NAME).SetActive(false);
		}
		// With no icon selected, OnDeckCardSelect goes back to toggling slot markers.
		m_SelectedCardIcon = null;
	}
}
