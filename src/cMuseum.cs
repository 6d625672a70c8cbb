/*
 * Builds the museum grid of train-card icons, five per row: owned cards show their icon, level and
 * a cycling section name, and the others show an empty frame. SetMuseumList must first store the
 * server's owned-card data. OnClickDropdownMuseum stores the sort type and area mask and calls
 * ListingMuseum, which reloads through OnInitMuseumList, sorts by id and rebuilds the rows through
 * SetCardListMuseum. The nested OnClickDropdownMuseum call made by OnInitMuseumList sees an
 * unchanged area and returns, which ends the recursion. Clicking an owned icon records its index
 * in the owned list and fires a transition, and OnSetCard then shows that card with wraparound
 * browsing.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Linq;

#region class cMuseum
/**
 * @brief 博物館表示描画クラス
 */
public class cMuseum : cMonoBehaviourEx
{
	#region object definitions
	/// <summary>
	/// オブジェクト定義
	/// </summary>
	private const int COUNT_INITIALIZE = -1;
	/// <summary>
	/// Alpha changes by this much per second, so fading from 1 to 0 takes about a quarter second.
	/// </summary>
	private const int TEXT_FADE_TIME = 4;
	/// <summary>
	/// Seconds a section name stays fully visible before it starts fading out.
	/// </summary>
	private const int TEXT_DISP_TIME = 2;
	/// <summary>
	/// 列車カード画像がない博物館
	/// </summary>
	private const string	NoImageMuseum					= "train_frame_museum_empty";
	/// <summary>
	/// 博物館オブジェクトの横間隔
	/// </summary>
	private const float CARD_WIDTH_INTERVAL = 10f;
	/// <summary>
	/// 博物館オブジェクトの縦間隔
	/// </summary>
	private const float CARD_HIGHT_INTERVAL = 0.5f;
	/// <summary>
	/// 1行あたりに表示する列車カードの最大数
	/// </summary>
	private const int CARD_WIDTH_MAX = 5;
	/// <summary>
	/// 表示するカードリストの最大数
	/// </summary>
	private const int CARD_OBJ_MAX = 10;
	/// <summary>
	/// 列車カード画像がないカード表紙
	/// </summary>
	private const string	NoImageCard						= "train_frame_unit_empty";
	/// <summary>
	/// 列車カードアイコン名
	/// </summary>
	private const string	CARD_ICON_INITIAL				= "train_card_icon_";
	/// <summary>
	/// アイコンアセットネーム
	/// </summary>
	private const string	CARD_ICON_FOLDER				= "traincard/traincard_icon_list";
	/// <summary>
	/// 列車カードバンドル名
	/// </summary>
	private const string	CARD_ASSETBUNDLENAME			= "traincard/traincard/";
	/// <summary>
	/// 列車カードアセット名
	/// </summary>
	private const string	CARD_ASSET_INITIAL				= "train_card_";
	/// <summary>
	/// 列車カードの枠の名前
	/// </summary>
	private static readonly string[] FRAME_ASSETNAME		= new string[]{
		"",
		"train_frame_local",
		"train_frame_exp",
		"train_frame_l-exp",
		"train_frame_s-exp",
	};
	/// <summary>
	/// 列車カードレベルアセットバンドル名
	/// </summary>
	private const string	CARD_LEVEL_ASSETBUNDLENAME		= "traincard/traincard_list";
	/// <summary>
	/// 列車カードレベルアセット名
	/// </summary>
	private const string	CARD_LEVEL_ASSET_INITIAL		= "train_card_level_";
	/// <summary>
	/// 列車カード裏アセットバンドル名
	/// </summary>
	private const string	CARD_BACK_ASSETBUNDLENAME		= "traincard/traincard_back/";
	/// <summary>
	/// 列車カード裏アセット名
	/// </summary>
	private const string	CARD_BACK_ASSET_INITIAL			= "train_card_back_";
	#endregion

	#region Serialize
	#region GameObjects
	#region AssetValue
	/// <summary>
	/// Icon object of the slot currently being filled in SetCardListMuseum; it is overwritten for
	/// each card.
	/// </summary>
	private GameObject m_AssetObj;
	#endregion
	[SerializeField]
	private GameObject m_TrainCard;
	#endregion
	#endregion
	#region Fields
	#region ModelObject
	private GameObject prefabMuseumObj;
	/// <summary>
	/// Row objects kept in a ring of ten slots indexed by m_ObjCount % 10; the eleventh row
	/// overwrites slot 0, while the earlier row stays parented under the list object.
	/// </summary>
	private GameObject[] m_obj	= new GameObject[CARD_OBJ_MAX];
	/// <summary>
	/// Index of the current row; starts at -1 so the first row's increment gives slot 0, and stays
	/// -1 when the list is empty.
	/// </summary>
	private int			m_ObjCount						= COUNT_INITIALIZE;
	#endregion
	#region AssetValue
	private cServerConnectManager.cReceiveGetMuseum m_MuseumData;
	/// <summary>
	/// Every card passing the step, area and kind filters, owned or not; the grid is drawn from
	/// this list and button indices point into it.
	/// </summary>
	List<cServerConnectManager.cTrainCardData> m_MuseumMstList			= new List<cServerConnectManager.cTrainCardData>();	// 博物館一覧データ
	/// <summary>
	/// The owned subset of m_MuseumMstList; TrainIdx and the card view's browsing index into this
	/// list instead.
	/// </summary>
	List<cServerConnectManager.cTrainCardData> m_MuseumUserCardSortList	= new List<cServerConnectManager.cTrainCardData>();	// 博物館一覧データ
	private cServerConnectManager.cTrainCardData m_MstAfterTrainData;
	#endregion

	#region ListValue
	/// <summary>
	/// Gets the row object once per card, so entry i is the row of card i and one row appears up to
	/// five times.
	/// </summary>
	private List<GameObject> SearchBtnAry		= new List<GameObject>();
	//生成するボタンの配置位置
	private int PosCount		= COUNT_INITIALIZE;
	private int m_istr = 0;
	private int m_istr2 = 0;
	private float PositionY = 0;
	#endregion


	#region VariableValue

	private cRetirement			m_retirement		= new cRetirement();

	//並び替え用
	[SerializeField]
	private Text				m_SortTypeText;
	private int					m_SortType			= 0;
	/// <summary>
	/// Starts with all low 32 bits set, so the first load passes every prefecture and kind bit
	/// within them; m_AreaTypePre starts at 0, so the first comparison in ListingMuseum differs.
	/// </summary>
	private long				m_AreaType			= 0xFFFFFFFFL;
	private long				m_AreaTypePre		= 0;
	private float				m_Count				= 0;
	private bool				m_bListFlag			= false;
	private bool				m_bFadeFlag			= false;
	private int					m_iFadeStep			= 0;
	private bool				m_bScrollFlag		= false;
	[SerializeField]
	private Scrollbar			m_ScrolloBar;
	private bool				isupdate			= false;
	private bool				m_bTouchFlag		= false;
	/// <summary>
	/// One alpha shared by all registered section texts, so every name fades in step.
	/// </summary>
	private float				m_Alfa				= 1f;
	private float				TouchTime			= 5f;

	#region LightObject
	[SerializeField]
	private GameObject			m_LightObject;
	private Vector3				m_LightRotation;
	#endregion
	public int DeckId { get; private set; }
	public int TrainIdx {get; private set;}
	public int DstUserTrainCardId {get; private set;}

	[SerializeField]
	private PlayMakerFSM		m_PmFsm;

	private cGrageOrganization2			m_pOrganization	= null;
	/// <summary>
	/// GetComponent is retried on each get while the cached value is still null.
	/// </summary>
	public cGrageOrganization2 pOrganization
	{
		get
		{
			if (m_pOrganization == null)
			{
				m_pOrganization		= GetComponent<cGrageOrganization2>();
			}
			return m_pOrganization;
		}
	}
	/// <summary>
	/// Returns null when no cGrageOrganization2 sits on this object.
	/// </summary>
	public cSortPopup2 pSortPopup {
		get {
			return pOrganization != null ? pOrganization.pSortPopup : null;
		}
	}

	/// <summary>
	/// OnSortButton matches the label text against these names to find the popup's starting index,
	/// so the label must hold one of them.
	/// </summary>
	private static readonly string[] m_SortButtonName		= new string[]
	{
		"カード順",
	};

	/// <summary>
	/// False until the first ListingMuseum call, which forces a reload even when the area mask has
	/// not changed.
	/// </summary>
	private bool				m_SortInitFlag			= false;
	#endregion
	#endregion

	#region Prototype定義
	public enum eConditions
	{
		SortID = 0,		// デフォルト順
	}
	#endregion

	#region 博物館一覧
	/// <summary>
	/// Section names that animate; SetCardListMuseum adds entries and UpdateTrainSectionText cycles
	/// them.
	/// </summary>
	private List<CardSectionInfo> m_FadeText = new List<CardSectionInfo>();
	#endregion

	#region MonoBehaviour methods
	/// <summary>
	/// 初期化されると一度だけ呼び出されます。
	/// </summary>
	void Start () {
		// Row prefab that SetCardListMuseum instantiates; it must carry cMuseumCellState with five
		// icon slots.
		prefabMuseumObj = Resources.Load<GameObject>("Prefab/UI/CellMuseum");
	}

	/// <summary>
	/// オブジェクトがアクティブになった時に呼び出されます。
	/// コンポーネントが追加された時も呼び出されます。
	/// </summary>
	void OnEnable () {
		// Resets the label to the first name so OnSortButton finds a match.
		m_SortTypeText.text		= m_SortButtonName[0];
	}

	/// <summary>
	/// 毎フレームごとに一回処理されます。
	/// </summary>
	void Update () {
		UpdateTrainSectionText();
	}
	#endregion

	/// <summary>
	/// 列車の区間名アップデート
	/// </summary>
	private void UpdateTrainSectionText()
	{
		//一覧で表示するのを待つ
		if(!m_bListFlag) return;

		// m_Count accumulates across both steps and is reset only when a step ends.
		m_Count += Time.deltaTime;
		// Step 0 holds the text for TEXT_DISP_TIME seconds; step 1 fades out, swaps every name to
		// its next piece, then fades back in and returns to step 0. At 60 frames per second alpha
		// drops by about 0.067 a frame, so the fade-out ends after 15 frames.
		switch(m_iFadeStep){
		case 0:
			if(m_Count < TEXT_DISP_TIME) return;
			m_Count	= 0f;
			m_iFadeStep++;
			break;
		case 1:
			if(!m_bFadeFlag){
				m_Alfa -= ((Time.deltaTime) * TEXT_FADE_TIME);
				//フェードアウトしたとき
				for(int i = 0;i < m_FadeText.Count;i++){
					if(m_FadeText[i].text == null) continue;
					Text dispText = m_FadeText[i].text;
					dispText.color = new Color(255f, 0f, 0f, m_Alfa);
					if(m_Alfa <= 0f){
						// Each text moves to its next piece and wraps to the first: with pieces
						// A_B_C the shown name goes A, B, C, A.
						m_FadeText[i].ShowIdx++;
						if(m_FadeText[i].ShowIdx >= m_FadeText[i].StationName.Length){
							m_FadeText[i].ShowIdx = 0;
						}
						dispText.text = m_FadeText[i].StationName[m_FadeText[i].ShowIdx];
						// The flag is set inside the loop, so the fade-in starts only when at
						// least one registered entry has a text.
						m_bFadeFlag = true;
					}
				}
			}else{
				m_Alfa += ((Time.fixedDeltaTime * TEXT_FADE_TIME));
				//フェードインしたとき
				for(int i = 0;i < m_FadeText.Count;i++){
					if(m_FadeText[i].text == null) continue;
					Text dispText = m_FadeText[i].text;
					dispText.color = new Color(255f, 0f, 0f, m_Alfa);
					// Once alpha reaches 1 the cycle restarts with the hold step.
					if(m_Alfa >= 1f){
						m_bFadeFlag = false;
						m_Count = 0f;
						m_iFadeStep = 0;
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// 博物館用のデータをセット
	/// </summary>
	/// <param name="data">データ</param>
	public void SetMuseumList( cServerConnectManager.cReceiveGetMuseum data )
	{
		// Only stored here; OnInitMuseumList reads it when the list is next loaded, so this call
		// must come first.
		m_MuseumData	= data;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void OnInitMuseumList()
	{
		// Kind bits indexed by card_type: each nonzero entry is a single bit tested against
		// m_AreaType, and type 0 maps to 0 so it never passes; card_type must lie in 0 to 4.
		long[]	checkKindFlag	= new long[]
		{
			0L,
			65536L,
			131072L,
			262144L,
			524288L,
		};
		// データ取得
		m_MuseumMstList.Clear();
		m_MuseumUserCardSortList.Clear();
		List<cServerConnectManager.cTrainCardData>	listCardData	= cSystem.DatabaseMgr.GetTrainInfoList();
		for (int i = 0;i < listCardData.Count;i++) {
			cServerConnectManager.cTrainCardData	trainCardData	= listCardData[i];
			// ステップ１限定
			if(trainCardData.str_step != 1) continue;
			// エリア対象
			if((trainCardData.prefecture_id & m_AreaType) == 0) continue;
			// 種類
			if((checkKindFlag[trainCardData.card_type] & m_AreaType) == 0) continue;
			//所持判定
			bool	bFlag	= false;
			// When DbgEnv.S32 returns nonzero, every card counts as owned.
			if(DbgEnv.S32(6, "", 0) != 0){
				bFlag	= true;
			}
			// Only the first card_num entries of card_id are searched.
			for(int j = 0;j < m_MuseumData.card_num;j++){
				if(trainCardData.card_id == m_MuseumData.card_id[j]){
					bFlag	= true;
				}
				if(bFlag)	break;
			}
			//所持カードのみ設定
			if(bFlag){
				m_MuseumUserCardSortList.Add(trainCardData);
			}
			// Every filtered card enters the master list and owned ones also enter the user list,
			// so the user list is a subset in the same order before sorting.
			m_MuseumMstList.Add(trainCardData);
		}
		// ソート
		OnClickDropdownMuseum(m_SortType, m_AreaType);
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public void OnEndMuseumList()
	{
	}

	#region Unityイベント関数
	/// <summary>
	///	ドラッグ終了
	/// </summary>
	/// <param name="data">データ</param>
	public void OnEndDrag (PointerEventData data)
	{
	}
	#endregion

	#region List methods
	/// <summary>
	/// 博物館一覧を表示
	/// </summary>
	private void SetCardListMuseum()
	{
		// Old rows under the list object are destroyed first, so each call rebuilds the grid from
		// scratch.
		var		go		= GameObject.Find("ChallengeDetailButtonAll");
		SearchBtnAry.Clear();
		m_ObjCount	= COUNT_INITIALIZE;
		if (go != null) {
			DestroyChildObject(go.transform);
		}

		var m_Num = 0;
		for (int i = 0;i < m_MuseumMstList.Count;i++) {
			// A new row prefab starts at every fifth card: cards 0 to 4 fill row 0, cards 5 to 9
			// row 1.
			if(i % CARD_WIDTH_MAX == 0){
				m_ObjCount++;
				m_obj[m_ObjCount % CARD_OBJ_MAX] = null;
				m_obj[m_ObjCount % CARD_OBJ_MAX] = Instantiate(prefabMuseumObj);
			}
			// counter is a fresh local each iteration, so every listener keeps its own card index;
			// the row argument is read from m_obj only when clicked.
			var	counter	= i;
			var	idx		= counter % CARD_WIDTH_MAX;
			// 列車アイコン設定
			// 必ず存在する
			cMuseumCellState.IconState icon = m_obj[m_ObjCount % CARD_OBJ_MAX].GetComponent<cMuseumCellState>().IconStates[idx];
			m_AssetObj = icon.Icon;
			Button btn		= m_AssetObj.GetComponent<Button>();
			btn.onClick.AddListener(() => {OnSelectRoomBtn(counter,m_obj[m_ObjCount % CARD_OBJ_MAX]);});
			SearchBtnAry.Add(m_obj[m_ObjCount % CARD_OBJ_MAX]);
			RectTransform itemRT			= SearchBtnAry[i].GetComponent<RectTransform>() as RectTransform;
			Vector2 itemRectPos	= itemRT.anchoredPosition;
			bool	bUseCard	= false;
			if (i % CARD_WIDTH_MAX == 0) {
				// Only a row's first card positions it, at sizeDelta.y times the card index: card
				// 5 with height 100 gets y = 500.
				itemRectPos.y = itemRT.sizeDelta.y * (i) + (0);
				itemRT.localPosition = new Vector2(0, itemRectPos.y);

				// m_Num restarts at 0 for a row's first card and counts up for the rest, so it
				// matches the column index idx.
				m_Num = 0;
				//カードを適用
				for(int j = 0;j < m_MuseumUserCardSortList.Count;j++){
					// 段階解放出来ていない場合、点灯しない
					if(m_MuseumMstList[i].id != m_MuseumUserCardSortList[j].id){
						continue;
					}
					bUseCard	= true;
					//区間名のアニメーションを納める
					CardSectionInfo SectionInfo = new CardSectionInfo();
					SectionInfo.Obj = icon.Section;
					SectionInfo.text = SectionInfo.Obj.GetComponent<Text>();
					SectionInfo.ShowIdx = 0;
					//区間名を入れる、アニメーションは別で行う
					SectionInfo.StationName = m_MuseumMstList[i].vehicle_district_ids.Split('_');
					//めんどくさいので、空白の時は空白のままにしておく
					if(SectionInfo.StationName.Length == 0 || SectionInfo.StationName[0] == "0" || string.IsNullOrEmpty(SectionInfo.StationName[0]))
					{
						// A first piece that is empty or "0" hides the section label and keeps it
						// out of the fade list.
						SectionInfo.Obj.SetActive(false);
					}else{
						SectionInfo.text.text = SectionInfo.StationName[0];
						m_FadeText.Add(SectionInfo);
					}
					// card_id is zero-padded to four digits: id 12 gives train_card_icon_0012,
					// loaded from the icon folder.
					string	iconName		= CARD_ICON_INITIAL + m_MuseumMstList[i].card_id.ToString("D4");
					cGraphicAutoBind.Create(
						m_AssetObj,
						CARD_ICON_FOLDER + "/" + iconName,
						iconName
					);
					// str_step is 1 here, since OnInitMuseumList keeps only step-1 cards.
					icon.SetStar(m_MuseumMstList[i].str_step);
					break;
				}
			} else {
				// Same handling as a row's first card, without repositioning the row.
				m_Num++;
				//カードを適用
				for(int j = 0;j < m_MuseumUserCardSortList.Count;j++){
					// 段階解放出来ていない場合、点灯しない
					if(m_MuseumMstList[i].id != m_MuseumUserCardSortList[j].id){
						continue;
					}
					bUseCard	= true;
					//区間名のアニメーションを納める
					CardSectionInfo SectionInfo = new CardSectionInfo();
					SectionInfo.Obj = icon.Section;
					SectionInfo.text = SectionInfo.Obj.GetComponent<Text>();
					SectionInfo.ShowIdx = 0;
					//区間名を入れる、アニメーションは別で行う
					SectionInfo.StationName = m_MuseumMstList[i].vehicle_district_ids.Split('_');
					//めんどくさいので、空白の時は空白のままにしておく
					if(SectionInfo.StationName.Length == 0 || SectionInfo.StationName[0] == "0" || string.IsNullOrEmpty(SectionInfo.StationName[0]))
					{
						SectionInfo.Obj.SetActive(false);
					}else{
						SectionInfo.text.text = SectionInfo.StationName[0];
						m_FadeText.Add(SectionInfo);
					}
					string	iconName		= CARD_ICON_INITIAL + m_MuseumMstList[i].card_id.ToString("D4");
					cGraphicAutoBind.Create(
						m_AssetObj,
						CARD_ICON_FOLDER + "/" + iconName,
						iconName
					);
					icon.SetStar(m_MuseumMstList[i].str_step);
					break;
				}
			}
			// 所持してなければNoimage
			if(bUseCard){
				// 既に描画済みのため、処理なし
			}else{
				// NoImageを適用
				string	noImageName	= NoImageMuseum;
				// Unowned cards get the empty museum frame, and their section label, found by
				// column through m_Num, is hidden.
				cGraphicAutoBind.Create(
					m_AssetObj,
					CARD_ICON_FOLDER + "/" + noImageName,
					noImageName
				);
				// アイテム名先端外す
				GameObject	trainSectionName	= m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + m_Num).Find("TrainSectionName").gameObject;
				trainSectionName.SetActive(false);
			}

			if (go != null) {
				// Parenting repeats for each card of a row; with worldPositionStays false the
				// local position set above is kept.
				SearchBtnAry[i].transform.SetParent(go.transform, false);
			}
		}
		// After the loop m_Num becomes the number of cards in the last row: with 12 cards it is 2,
		// so DeckImage2 to DeckImage4 are hidden.
		m_Num++;
		//画面外の整理
		if(m_ObjCount >= 0 && m_Num != CARD_WIDTH_MAX){
			for(int i = m_Num;i < CARD_WIDTH_MAX;i++){
				//イメージを外す
				GameObject	trainCardName	= m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + i).gameObject;
				trainCardName.SetActive(false);
			}
		}

		m_bScrollFlag		= true;
	}

	/// <summary>
	/// ルーム選択ボタンの処理
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="obj"></param>
	public void OnSelectRoomBtn(int idx,GameObject obj) {
		// Stored before the ownership check, so it changes even for unowned cards.
		cSystem.TouchCardListId = idx;
		//選択可能チェック
		bool	bUseCard	= false;
		for(int i = 0;i < m_MuseumUserCardSortList.Count;i++){
			if(m_MuseumMstList[idx].id != m_MuseumUserCardSortList[i].id){
				continue;
			}
			bUseCard	= true;
			break;
		}
		// Unowned cards do nothing further.
		if(!bUseCard){
			return;
		}
		m_MstAfterTrainData = m_MuseumMstList[idx];
		//所持カード一覧での位置を取得
		for(var i = 0; i < m_MuseumUserCardSortList.Count; i++ )
		{
			if(m_MuseumMstList[idx].id != m_MuseumUserCardSortList[i].id)
			{
				continue;
			}
			else
			{
				// TrainIdx is the card's position in the owned list, which OnSetCard's browsing
				// steps through.
				TrainIdx = i;
				break;
			}
		}
		//画面遷移のイベントを送る
		m_PmFsm.SendEvent("TRANSITION");
	}

	/// <summary>
	/// リスト表示
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="i"></param>
	public void ShowMuseumListStatus(GameObject obj, int i) {
		
	}
	#endregion

	#region 列車
	/// <summary>
	/// 列車カード操作
	/// </summary>
	public void OnSetCard()
	{
		// An inactive card view is turned face up before Setup.
		if(!m_TrainCard.GetActive()){
			m_TrainCard.GetComponent<cTrainCard>().ShowFront();
		}
		// The two callbacks step TrainIdx back or forward with wraparound and rebuild the view by
		// calling OnSetCard again: with three owned cards, back from 0 gives 2 and forward from 2
		// gives 0.
		m_TrainCard.GetComponent<cTrainCard>().Setup(m_MstAfterTrainData, null, null, null, () => {
			TrainIdx--;
			while(TrainIdx < 0)
			{
				TrainIdx = TrainIdx + m_MuseumUserCardSortList.Count;
			}
			m_MstAfterTrainData = m_MuseumUserCardSortList[TrainIdx];
			OnSetCard();
		},
		() => {
			TrainIdx++;
			while(TrainIdx >= m_MuseumUserCardSortList.Count)
			{
				TrainIdx = TrainIdx - m_MuseumUserCardSortList.Count;
			}
			m_MstAfterTrainData = m_MuseumUserCardSortList[TrainIdx];
			OnSetCard();
		},true);
		//初めてめくられた時の処理
		if(m_TrainCard.GetComponent<cTrainCard>().IsShowingFront()){
			//行動ログを保存する
			cSystem.SetBehaviorLog(540002, "博物館：選択_train[" + m_MstAfterTrainData.card_id + "]" );
		}
	}
	#endregion
	#region Private methods
	/// <summary>
	/// リストを消す
	/// </summary>
	private void HideCardListState()
	{
		m_bListFlag		= false;
	}

	/// <summary>
	/// リストを表示する
	/// </summary>
	private void ShowCardListState()
	{
		// UpdateTrainSectionText animates only while this flag is true.
		m_bListFlag		= true;
	}

	#region OnClick events
	/// <summary>
	/// ソートボタンを押したとき
	/// </summary>
	public void OnSortButton()
	{
		// Opens the popup at the index of the current label, with OnClickDropdownMuseum as the
		// callback; nothing opens if the label matches no name.
		for (int i = 0;i < m_SortButtonName.Length;i++) {
			if (m_SortTypeText.text == m_SortButtonName[i]) {
				pSortPopup.SetSortType(m_SortType, m_AreaType);
				pSortPopup.Open(i, "ならべかえの設定", OnClickDropdownMuseum, m_SortButtonName);
				break;
			}
		}
	}

	/// <summary>
	///	ソート変更
	/// </summary>
	public void OnClickDropdownMuseum(int sortType, long type = 0)
	{
		m_SortType	= sortType;
		// The previous mask is saved so ListingMuseum can tell whether the area changed.
		m_AreaTypePre	= m_AreaType;
		m_AreaType		= type;
		ListingMuseum();
		//左下テキスト変更
		m_SortTypeText.text		= m_SortButtonName[sortType];
	}

	/// <summary>
	///	ソート変更
	/// </summary>
	public void OnClickDropdownMuseum(GameObject go)
	{
		// Unlike the other overload, m_AreaTypePre and m_AreaType stay as they are, so
		// ListingMuseum redraws only if they already differ or nothing has loaded yet.
		m_SortType	= go.GetComponent<Dropdown>().value;
		ListingMuseum();
	}
	#endregion

	#region ソート
	/// <summary>
	/// 並び替え
	/// </summary>
	private void ListingMuseum()
	{
		// Reload and redraw happen on the first call or when the area mask changed; otherwise it
		// returns before sorting.
		if(m_AreaType != m_AreaTypePre || !m_SortInitFlag){
			m_SortInitFlag	= true;
			//カードのデータをもう1度取得する
			OnInitMuseumList();
		}else{
			//ソートをかける必要はないので
			return;
		}

		// Only sort type 0 is handled; any other value leaves the lists reloaded but neither
		// sorted nor redrawn.
		switch (m_SortType) {
		case 0:
			// 図鑑ID昇順
			MuseumSortId();
			//カードリストを更新
			SetCardListMuseum();
			break;
		}
	}

	/// <summary>
	/// 図鑑ID昇順
	/// </summary>
	private void MuseumSortId()
	{
		// Ascending by id, through the difference of the two ids.
		m_MuseumMstList.Sort(
			delegate(cServerConnectManager.cTrainCardData a, cServerConnectManager.cTrainCardData b){
			return a.id - b.id;
		});
		m_MuseumUserCardSortList.Sort(
			delegate(cServerConnectManager.cTrainCardData a, cServerConnectManager.cTrainCardData b){
			return a.id - b.id;
		});
	}

	/// <summary>
	/// レア度の通常jそーと
	/// </summary>
	private void MuseumSortNomal()
	{
		// Orders both lists by card_type ascending.
		m_MuseumMstList.Sort(
			delegate(cServerConnectManager.cTrainCardData a, cServerConnectManager.cTrainCardData b){
			return a.card_type - b.card_type;
		});
		m_MuseumUserCardSortList.Sort(
			delegate(cServerConnectManager.cTrainCardData a, cServerConnectManager.cTrainCardData b){
			return a.card_type - b.card_type;
		});
	}

	/// <summary>
	/// レア度の優先してソート
	/// </summary>
	private void MuseumSortHighSpeed( int typeCard )
	{
		//基本をやる
		MuseumSortNomal();

		//個々からかぶっている部分をソートしていく
		//それ以外は
		List<cServerConnectManager.cTrainCardData>	sortTrainCard		= new List<cServerConnectManager.cTrainCardData>();
		// Cards of typeCard come first, then all others, each group ascending by id; this
		// regrouping replaces the card_type order from MuseumSortNomal. For typeCard 3 and cards
		// (id 5, type 1), (id 2, type 3), (id 1, type 1) the result is ids 2, 1, 5.
		List<cServerConnectManager.cTrainCardData>	sortTrainCardBase	= new List<cServerConnectManager.cTrainCardData>();
		for(int i = 0;i < m_MuseumMstList.Count;i++ ){
			if( m_MuseumMstList [i].card_type == typeCard ){
				sortTrainCard.Add( m_MuseumMstList [i] );
			}else{
				sortTrainCardBase.Add( m_MuseumMstList [i] );
			}
		}
		sortTrainCard.Sort(
			delegate(cServerConnectManager.cTrainCardData a, cServerConnectManager.cTrainCardData b){
			return a.id - b.id;
		});
		sortTrainCardBase.Sort(
			delegate(cServerConnectManager.cTrainCardData a, cServerConnectManager.cTrainCardData b){
			return a.id - b.id;
		});
		
		m_MuseumMstList.Clear();
		m_MuseumMstList.AddRange( sortTrainCard );
		m_MuseumMstList.AddRange( sortTrainCardBase );

		//データをリセットして
		sortTrainCard.Clear();
		sortTrainCardBase.Clear();
		// The owned list is regrouped the same way.
		for(int i = 0;i < m_MuseumUserCardSortList.Count;i++ ){
			if( m_MuseumUserCardSortList [i].card_type == typeCard ){
				sortTrainCard.Add( m_MuseumUserCardSortList [i] );
			}else{
				sortTrainCardBase.Add( m_MuseumUserCardSortList [i] );
			}
		}
		sortTrainCard.Sort(
			delegate(cServerConnectManager.cTrainCardData a, cServerConnectManager.cTrainCardData b){
			return a.id - b.id;
		});
		sortTrainCardBase.Sort(
			delegate(cServerConnectManager.cTrainCardData a, cServerConnectManager.cTrainCardData b){
			return a.id - b.id;
		});
		
		m_MuseumUserCardSortList.Clear();
		m_MuseumUserCardSortList.AddRange( sortTrainCard );
		m_MuseumUserCardSortList.AddRange( sortTrainCardBase );
	}
	#endregion

	#region Assetbundle methods
	/// <summary>
	/// 子オブジェクトの削除
	/// </summary>
	/// <param name="parentTransform"></param>
	private void DestroyChildObject(Transform parentTransform) {
		// Children are gathered first because destroying them while enumerating the transform
		// would change the set being enumerated; DestroyImmediate removes them before new rows are
		// parented in the same call.
		List<GameObject> childList = new List<GameObject>();

		// 子オブジェクトを取得
		foreach (Transform childTransform in parentTransform) {
			childList.Add(childTransform.gameObject);
		}
		// 子オブジェクトを削除
		for (int i = 0; i < childList.Count; i++) {
			DestroyImmediate(childList[i]);
		}
	}
	#endregion

	#endregion

	#region クラス
	/// <summary>
	/// 区間名にアニメーションを持たせるのに必要なデータ
	/// </summary>
	private class CardSectionInfo
	{
		/// <summary>
		/// Obj is the section label object and text its Text; StationName holds the '_'-separated
		/// pieces and ShowIdx the piece currently shown.
		/// </summary>
		public GameObject Obj;
		public Text	text;
		public string[] StationName;
		public int ShowIdx;
	}
	#endregion
}
#endregion
