using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class cRetirement : cMonoBehaviourEx {
	[SerializeField]
	private Text m_TextRetirementNum;
	[SerializeField]
	private Text m_TextPrice;
	[SerializeField]
	private Text m_TextPossession;

	[SerializeField]
	private PlayMakerFSM m_PmFsm;
	[SerializeField]
	private cTinyPopup m_PopupRetirement;

	private float PositionY;
	private GameObject m_CardIconPrefab;

	private int m_SortType;
	private long m_AreaType = 0xffffffff;
	private long m_AreaTypePre;
	private List<GameObject> SearchBtnAry = new List<GameObject>();

	[SerializeField]
	private Button m_OkButton;

	private int m_ObjCount = -1;
	private int m_SelectIndex;
	private List<GameObject> m_CardIconObj = new List<GameObject>();
	private List<GameObject> m_CancelButtonObj = new List<GameObject>();

	[SerializeField]
	private GameObject m_EmptyTextObj;
	[SerializeField]
	private GameObject m_MaxCardNumObj;
	[SerializeField]
	private GameObject m_NowCardNumObj;

	[Space(20f)]
	[SerializeField]
	private GameObject m_TrainCard;

	public cSortPopup2 pSortPopup
	{
		get { return m_SortPopup; }
	}

	private GameObject m_AssetObj;
	private bool m_bListFlag = false;

	private List<CardSectionInfo> m_FadeText = new List<CardSectionInfo>();
	private bool m_bFadeFlag = false;
	private float m_Alfa = 1.0f;
	private bool m_bLExpOver;
	private GameObject m_OkSE;
	private GameObject m_NgSE;
	private const int CARD_WIDTH_MAX = 5;
	private const int FADE_TIME = 3;
	private const int CARD_OBJ_MAX = 50;
	private const string NoImageCard = "train_frame_unit_empty";

	private const string CARD_ICON_INITIAL = "card_";
	private const string CARD_ICON_FOLDER = "traincard/traincard_icon_list";
	private const int RETIREMENT_SERIF_DATA_ID = 131;

	private class CardSectionInfo {
		public GameObject Obj;
		public int Num;
		public string[] StationName;
		public int ShowIdx;

		public CardSectionInfo() {
			Reset();
		}
		public void Reset() {
			Obj = null;
			Num = 0;
			StationName = null;
			ShowIdx = 0;
		}
	};

	private void Awake() {
		m_PmFsm = GameObject.Find("SceneMain").GetComponent<PlayMakerFSM>();
	}

	private cSortPopup2 m_SortPopup;

	// 初期化処理
	private void Start() {
		m_CardIconPrefab = (GameObject)Resources.Load("Prefab/Garage/GarageTrainIcon");
		GameObject obj = GameObject.Find("SceneMain/PopupCanvas");
		if (obj) {
			GameObject sortObj = Instantiate<GameObject>((GameObject)Resources.Load("Prefab/UI/SortPopup2"));
			sortObj.transform.SetParent(obj.transform, false);
			sortObj.SetActive(false);
			m_SortPopup = sortObj.GetComponent<cSortPopup2>();
		}

		m_OkSE = (GameObject)Resources.Load("Prefab/Audio/SE/se1");
		m_NgSE = (GameObject)Resources.Load("Prefab/Audio/SE/se2");
	}

	public void OnClickSelectedCancel(cTrainButton button) {
	}

	public void OnClickPopupConfirmationOk() {
		m_PmFsm.SendEvent("TRANSITION");
	}

	public enum eConditions {
		SortGetDate,
		SortCard,
	}
	private string[] cSceneTitle = { "", "デッキ1", "デッキ2", "デッキ3" };

	static readonly string[] m_SortButtonName =
	{
		"入手順",
		"カード順",
	};

	private void UpdateCardList() {
		m_CardIconObj.Clear();
		m_CancelButtonObj.Clear();

		GameObject obj = GameObject.Find("RetirementList");
		if (obj != null) {
			DestroyChildObject(obj.transform);
		}

		for (int i = 0; i < m_HaveCardSort.Count; i++) {
			CardHaveInfo card = m_HaveCardSort[i];
			GameObject cardIconObj = Instantiate<GameObject>(m_CardIconPrefab);
			cardIconObj.transform.SetParent(obj.transform, false);
			cardIconObj.GetComponent<cCardIcon>().SetCardData(card.data, true);
			int idx = i;
			Button button = cardIconObj.gameObject.GetComponent<Button>();
			if(card.isSelect || card.data.deck_flag != 0 || cSystem.SelectCardDataList.Count >= CARD_OBJ_MAX) {
				button.interactable = false;
			}
			cLongPress longPress = cardIconObj.GetComponent<cLongPress>();
			longPress.AddEvent(cLongPress.eCallBackType.Complete, () => {
				TouchPopup(idx);
			});

			m_CardIconObj.Add(cardIconObj);

			GameObject cancelbutton = new GameObject("cancel_button");
			Image cancelImage = cancelbutton.AddComponent<Image>();
			cancelImage.sprite = Resources.Load<Sprite>( "Texture/UI/Graphics/Common/Button/btn_m_r" );
			cancelImage.transform.SetLocalScale( 0.7f );
			cancelImage.rectTransform.sizeDelta = new Vector2( 132f, 76f );
			Button button2 = cancelbutton.AddComponent<Button>();
			cancelbutton.transform.SetParent(m_CardIconObj[i].transform, false);

			GameObject text = new GameObject("cancel_button");
			Text cancelText = text.AddComponent<Text>();
			cancelText.text = "取消";
			cancelText.font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			cancelText.transform.SetLocalPositionY( -24.7f );
			cancelText.fontSize = 48;
			text.transform.SetParent(cancelbutton.transform, false);

			cancelbutton.SetActive(false);
			m_CancelButtonObj.Add(cancelbutton);
		}

		obj.transform.parent.GetComponent< ScrollRect >().verticalNormalizedPosition = 1.0f;
		for(int i = 0; i < m_HaveCardSort.Count; i++) {
			if(m_HaveCardSort[i].isSelect) {
				m_CancelButtonObj[i].SetActive(true);
			}
		}
	}

	public void UpdatePopupCardList() {
		GameObject obj = GameObject.Find("PopupList");
		if(obj != null) {
			DestroyChildObject(obj.transform);
		}

		for(int i = 0; i < cSystem.SelectCardDataList.Count; i++) {
			GameObject cardIconObj = Instantiate<GameObject>(m_CardIconPrefab);
			cardIconObj.transform.SetParent(obj.transform, false);
			cardIconObj.GetComponent<cCardIcon>().SetCardData(cSystem.SelectCardDataList[i], true);
			ColorBlock color = cardIconObj.GetComponent< Button >().colors;
			color.disabledColor = color.normalColor;
			cardIconObj.GetComponent<Button>().colors = color;
			cardIconObj.GetComponent< Button >().interactable = false;
		}
	}

	private void SetupCardList() {
		cSystem.SelectCardDataList.Clear();
		m_TextRetirementNum.text = "" + cSystem.SelectCardDataList.Count;
		m_TextRetirementNum.text = cSystem.SelectCardDataList.Count + "/" + CARD_OBJ_MAX;
		m_TextPrice.text = "0";
		m_bLExpOver = false;
		m_NowCardNumObj.GetComponent<Text>().Text(cSystem.PrefMgr.UserData.UserCard.Data.Length);
		m_MaxCardNumObj.GetComponent<Text>().Text(cSystem.PrefMgr.UserData.Basic.StorageMax);
		if(cSystem.PrefMgr.UserData.UserCard.Data.Length == 0) {
			m_EmptyTextObj.SetActive(true);

			cServerConnectManager.cSerifData serifData = cSystem.DatabaseMgr.GetSerifData(RETIREMENT_SERIF_DATA_ID);
			Text serifText = m_EmptyTextObj.GetComponent<Text>();
			serifText.text = Regex.Unescape(serifData.serif_body);
		}
		else {
			m_EmptyTextObj.SetActive(false);
		}

		m_OkButton.interactable = false;
	}

	public void SetCardList() {
		GameObject obj = GameObject.Find("RetirementList");
		SearchBtnAry.Clear();
		m_ObjCount = -1;

		if(obj != null) {
			DestroyChildObject(obj.transform);
		}
	}

	public void OnSelectCardBtn(Button btn, int index) {

		if(btn.transform.Child("Gurad").gameObject.activeSelf) {
			return;
		}

		m_SelectIndex = index;
		CardHaveInfo card = m_HaveCardSort[index];
		if(cSystem.SelectCardDataList.Contains(card.data)) {
			return;
		}

		if(card.data.favorite_flag == 1) {
			return;
		}

		Button button = btn;
		button.interactable = false;
		btn.transform.Child("cancel_button").SafeSetActivate( true, false );
		card.isSelect = true;
		cSystem.SelectCardDataList.Add(card.data);
		m_TextRetirementNum.text = "" + cSystem.SelectCardDataList.Count;
		m_TextRetirementNum.text = cSystem.SelectCardDataList.Count + "/" + CARD_OBJ_MAX;
		m_bLExpOver = false;
		int nTotalPrice = 0;
		for(int i = 0; i < cSystem.SelectCardDataList.Count; i++) {
			cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(cSystem.SelectCardDataList[i].train_card_id);
			if(data == null) {
				continue;
			}
			nTotalPrice += data.sale_price;
			if(data.card_type >= 3) {
				m_bLExpOver = true;
			}
		}
		m_TextPrice.text = string.Format("{0:n0}", nTotalPrice);

		if(cSystem.SelectCardDataList.Count > 0) {
			m_OkButton.interactable = true;
		}
		if(cSystem.SelectCardDataList.Count == CARD_OBJ_MAX) {
			GameObject cardlist = GameObject.Find("RetirementList");
			for(int i = 0; i < cardlist.transform.childCount; i++) {
				Transform child = cardlist.transform.GetChild(i);
				for(int j = 0; j < child.childCount; j++) {
					Transform child2 = child.GetChild(j);
					child2.Child("Gurad").SafeSetActivate( true, false );
				}
			}
		}

#if true
		if(m_OkSE != null) {
			GameObject clone = Instantiate<GameObject>(m_OkSE);
			AudioSource audio = clone.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(audio, 0.0f);
		}
#endif
	}

	public void OnSelectCancelBtn(Button btn, int index) {
		Button button = btn;
		button.interactable = true;
		m_HaveCardSort[index].isSelect = false;
		btn.transform.Child("cancel_button").SafeSetActivate( false, false );
		cSystem.SelectCardDataList.Remove(m_HaveCardSort[index].data);
		m_TextRetirementNum.text = "" + cSystem.SelectCardDataList.Count;
		m_TextRetirementNum.text = cSystem.SelectCardDataList.Count + "/" + CARD_OBJ_MAX;
		m_bLExpOver = false;
		int nTotalPrice = 0;
		for(int i = 0; i < cSystem.SelectCardDataList.Count; i++) {
			cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(cSystem.SelectCardDataList[i].train_card_id);
			if(data == null)
			{
				continue;
			}
			nTotalPrice += data.sale_price;
			if(data.card_type >= 3) {
				m_bLExpOver = true;
			}
		}
		m_TextPrice.text = string.Format("{0:n0}", nTotalPrice);

		if(cSystem.SelectCardDataList.Count == 0) {
			m_OkButton.interactable = false;
		}

		if(cSystem.SelectCardDataList.Count == CARD_OBJ_MAX - 1) {
			GameObject cardlist = GameObject.Find("RetirementList");
			for(int i = 0; i < cardlist.transform.childCount; i++) {
				Transform child = cardlist.transform.GetChild(i);
				for(int j = 0; j < child.childCount; j++) {
					Transform child2 = child.GetChild(j);
					child2.Child("Gurad").SafeSetActivate( false, false );
				}
			}
		}

#if true
		if(m_NgSE != null) {
			GameObject clone = Instantiate<GameObject>(m_NgSE);
			AudioSource audio = clone.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(audio, 0.0f);
		}
#endif
	}

	private void SetRetirementPopUpText() {
		m_PopupRetirement.SetRetirementData(m_TextRetirementNum.text, m_TextPossession.text, cSystem.PrefMgr.UserData.Basic.StorageMax.ToString(), int.Parse(m_TextPrice.text, System.Globalization.NumberStyles.AllowThousands), m_bLExpOver);
	}

	public void TouchPopup(int index) {
		cSystem.TouchCardListId = m_HaveCardSort[index].data.train_card_id;
		m_PmFsm.SendEvent("RETIREMENTPOPUP");
		m_SelectIndex = index;
	}

	public void OnSortButton() {
		GameObject obj = null;
		if(GameObject.Find("FormationChange") != null) {
			obj = GameObject.Find("FormationChange/SortButton");
		}
		else if(GameObject.Find("Retirement") != null) {
			obj = GameObject.Find("Retirement/SortButton");
		}
		else if(GameObject.Find("MuseumTrainList") != null) {
			obj = GameObject.Find("MuseumTrainList/SortButton");
		}
		else if(GameObject.Find("RemodeingTrainList") != null) {
			obj = GameObject.Find("RemodeingTrainList/SortButton");
		}
		else if(GameObject.Find("RemodeingMaterialTrainList") != null) {
			obj = GameObject.Find("RemodeingMaterialTrainList/SortButton");
		}
		else {
			return;
		}

		var text_sort_type = obj.transform.Find ("text_sort_type").gameObject;
		Text text = text_sort_type.GetComponent<Text>();
		for (int i = 0; i < m_SortButtonName.Length; i++) {
			if (text.text == m_SortButtonName [i]) {
				m_SortPopup.Open (i, "ならべかえの設定", OnClickDropdown, m_SortButtonName);
				break;
			}
		}
	}

	public void OnClickDropdown(int sortType, long type) {
		m_SortType = sortType;
		m_AreaTypePre = m_AreaType;
		m_AreaType = type;
		Listing();

		GameObject obj = null;
		if(GameObject.Find("Retirement") != null) {
			obj = GameObject.Find("Retirement/SortButton");
		}
		else {
			return;
		}

		var text_sort_type = obj.Child("text_sort_type");
		Text text = text_sort_type.GetComponent<Text>();
		text.text = m_SortButtonName[sortType];
	}

	class CardHaveInfo {
		public bool isSelect;
		public cServerConnectManager.cReceiveGetCard.cTrainCardGetData data;
	};

	static int SortTypeDate(CardHaveInfo a, CardHaveInfo b) {
		return string.Compare(a.data.get_date, b.data.get_date);
	}
	static int SortTypeCardId(CardHaveInfo a, CardHaveInfo b) {
		return a.data.train_card_id - b.data.train_card_id;
	}

	List<CardHaveInfo> m_HaveCardSort = new List<CardHaveInfo>();
	void Listing() {

		m_HaveCardSort.Sort(
			delegate(CardHaveInfo a, CardHaveInfo b) {
				return a.data.user_train_card_id - b.data.user_train_card_id ;
			}
			);

		switch(m_SortType) {
			case 0:
				// 日付順
				SortGetDate();
				m_HaveCardSort.Sort(SortTypeDate);
				break;
			case 1:
				// カード順
				SortGetDate();
				m_HaveCardSort.Sort(SortTypeCardId);
				break;
			default:
				break;
		}
	}

	void SortGetDate() {
		cSystem.SelectCardDataList.Sort(delegate (cServerConnectManager.cReceiveGetCard.cTrainCardGetData a, cServerConnectManager.cReceiveGetCard.cTrainCardGetData b) {
			return a.user_train_card_id - b.user_train_card_id;
		});

		cSystem.SelectCardDataList.Sort(delegate (cServerConnectManager.cReceiveGetCard.cTrainCardGetData a, cServerConnectManager.cReceiveGetCard.cTrainCardGetData b) {
			return string.Compare(a.get_date, b.get_date);
		});

	}

	void SortType(int id) {
		SortGetDate();
	}

	public void CheckListEmpty(cServerConnectManager.cReceiveGetCard.cTrainCardGetData card) {
		
	}

	public void CheckMaxRank() {
		// 乗客レベルがマックスかどうか調べます
		bool bMaxRank = false;
		for(int i = 0; i < cSystem.SelectCardDataList.Count; i++) {
			if(cSystem.SelectCardDataList[i].rank == 5) {
				bMaxRank = true;
				break;
			}
		}
		if(bMaxRank == true) {
			m_PmFsm.SendEvent("SWITCH_2");
		}
		else {
			m_PmFsm.SendEvent("SWITCH_1");
		}
	}

	public void OnSetCard() {
		var data = m_HaveCardSort[m_SelectIndex].data;
		cServerConnectManager.cTrainCardData cardData = cSystem.DatabaseMgr.GetTrainInfo(m_HaveCardSort[m_SelectIndex].data.train_card_id);

		if(!m_TrainCard.GetActive()) {
			m_TrainCard.GetComponent<cTrainCard>().ShowFront();
		}

		m_TrainCard.GetComponent<cTrainCard>().Setup(cardData, data, null, null, () => {
			--m_SelectIndex;
			while(m_SelectIndex < 0) {
				m_SelectIndex += m_HaveCardSort.Count;
			}
			OnSetCard();
		}, () => {
			++m_SelectIndex;
			while(m_SelectIndex >= m_HaveCardSort.Count) {
				m_SelectIndex -= m_HaveCardSort.Count;
			}
			OnSetCard();
		}, false);
	}

	private void DestroyChildObject(Transform parentTransform) {
		List<GameObject> children = new List<GameObject>();
		foreach(Transform child in parentTransform) {
			children.Add(child.gameObject);
		}

		for(int i = 0; i < children.Count; i++) {
			DestroyImmediate(children[i]);
		}
	}

	public void UpdateLockIcons() {
		foreach(var obj in m_CardIconObj) {
			var icon = obj.GetComponent<cCardIcon>();
			if(icon != null)
			{
				icon.UpdateLock ();
			}

		}
	}

	public void SetCardSort( long check_type = 0xffffffff ) {
		long[] flg = {  0
						,0x10000
						,0x20000
						,0x40000
						,0x80000  };
		m_HaveCardSort.Clear();

		foreach (var card in cSystem.CardSortList) {

			CardHaveInfo cardInfo = new CardHaveInfo ();
			cardInfo.isSelect = false;
			cardInfo.data = card;

			var data = cSystem.DatabaseMgr.GetTrainInfo( card.train_card_id );

			if (data == null || (data.prefecture_id & m_AreaType) == 0) {
				continue;
			}
			if ((flg [data.card_type] & m_AreaType) == 0) {
				continue;
			}

			m_HaveCardSort.Add (cardInfo);
			}
	}
}
