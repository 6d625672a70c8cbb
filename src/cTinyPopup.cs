/*
 * Drives one reusable popup component whose m_StateFlag picks which group of Text and Image
 * references Initialize fills by child name when the inspector left them empty; the Ok, Cancel and
 * Other buttons are looked up for every flag. Open activates the object, lets an init callback
 * prepare it, stores up to three callbacks and wires them to the buttons. Each click runs its
 * callback, then Close hides the popup and strips all button listeners, then a SWITCH_1, SWITCH_2
 * or SWITCH_3 event goes to the PlayMaker FSM. The public setters read train card, station, item
 * and user data through cSystem and write them into the resolved fields, for the formation,
 * remodel, remodel-confirmation, retirement, deletion and museum views. Awake calls Initialize
 * before any setter can run, and SetRemoningText calls it again before using its references.
 */
using Library.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// お知らせポップアップ.
/// </summary>
public partial class cTinyPopup : cMonoBehaviourEx 
{

	/// <summary>
	/// Appended to cSystem.DEleteTrainName in SetDeletePopUpImage to build the removal message.
	/// </summary>
	const string NAME_STR = "をはずしました。";
	const string CARD_ICON_FOLDER = "traincard/traincard_icon_list";		//!< カードのアイコン置き台フォルダ
	/// <summary>
	/// Icon paths are this folder plus "/" plus this prefix and a four-digit number, so card number
	/// 12 gives "traincard/traincard_icon_list/train_card_icon_0012".
	/// </summary>
	const string CARD_ICON_INITIAL = "train_card_icon_";                 //!< カードアイコンの名前

	//----------------------------------------------------------------------
	//! @brief メンバ変数
	//----------------------------------------------------------------------
	[SerializeField]
	private Button m_Ok;
	[SerializeField]
	private Button m_Cancel;
	[SerializeField]
	private Button m_Other;
	/// <summary>
	/// Receives SWITCH_1, SWITCH_2 or SWITCH_3 after a button click, and SWITCH_1 from
	/// SetTrainInfoData when the user has no cards. It is used without a null check, so it has to
	/// be assigned before any button is clicked.
	/// </summary>
	[SerializeField]
	private PlayMakerFSM m_PmFsm;
	[SerializeField]
	private Text m_TrainId;
	[SerializeField]
	private Text m_AfterTrainId;
	[SerializeField]
	private Text m_TrainName;
	[SerializeField]
	private Text m_AfterTrainName;
	[SerializeField]
	private Text m_PowerText;
	[SerializeField]
	private Text m_AfterPowerText;
	[SerializeField]
	private Text m_SectionText;
	[SerializeField]
	private Text m_AfterSectionText;
	[SerializeField]
	private Text m_RouletText;
	[SerializeField]
	private Text m_AfterRouletText;

	/// <summary>
	/// Compared in Initialize with FLAG.TRAIN_INFO, FLAG.RETURE_TRAIN, FLAG.FRAME_AI and
	/// FLAG.TRAIN_CARD to choose which child lookups run. Any other value resolves only the three
	/// buttons.
	/// </summary>
	[SerializeField]
	private int m_StateFlag;	//!< 機能事のフラグ

	[SerializeField]
	private GameObject	m_DeleteImage;
	[SerializeField]
	private Text	m_DeleteTrainName;

	/// <summary>
	/// Set by Open and invoked by the matching click handler when not null. A callback is stored
	/// only when its button exists, so a popup without that button keeps whatever value the field
	/// already held.
	/// </summary>
	UnityAction	m_OkAction;
	UnityAction	m_CancelAction;
	UnityAction	m_OtherAction;

	// 車両改良
	[SerializeField]
	private Text m_Remodeing_TrainNumber;	//!< 列車番号
	[SerializeField]
	private Text m_Remodeing_TrainName;		//!< 列車名
	[SerializeField]
	private Text m_Remodeing_BeforePower;	//!< 強化前の電力
	[SerializeField]
	private Text m_Remodeing_AfterPower;	//!< 強化後の電力
	[SerializeField]
	private Text m_Remodeing_BeforeRoulette;//!< 強化前のルーレット
	[SerializeField]
	private Text m_Remodeing_AfterRoulette;	//!< 強化後のルーレット
	[SerializeField]
	private Text m_Remodeing_ItemNum;		//!< 必要な団子の数
	[SerializeField]
	private Text m_Remodeing_ItemInfoNum;	//!< 現在の団子の所持数
	[SerializeField]
	private Text m_Remodeing_CoinMax;		//!< 現在の貨幣の所持数
	[SerializeField]
	private Text m_Remodeing_UseCoin;		//!< 使用する貨幣の数
	[SerializeField]
	private Image m_Remodelling_PowerIcon;	//!< 消費アイコン(電力、ガソリン)
	//!< 車両強化
	private Text m_Check_TrainNumber;		//!< 列車番号
	/// <summary>
	/// The m_Check_ fields are not serialized. SetRemoningCheckText resolves them from scene paths
	/// the first time it finds them null, and the references then persist for later calls.
	/// </summary>
	private Text m_Check_TrainName;			//!< 列車名
	private Text m_Check_BeforeRank;		//!< 強化前のランク
	private Text m_Check_AfterRank;			//!< 強化後のランク
	private Text m_Check_BeforePower;		//!< 強化前の電力
	private Text m_Check_AfterPower;		//!< 強化後の電力
	private Text m_Check_BeforeRoulette;	//!< 強化前のルーレット
	private Text m_Check_AfterRoulette;		//!< 強化後のルーレット
	private Text m_Check_Explane;			//!< 説明文
	private Image m_Check_PowerIcon;		//!< 消費アイコン(電力、ガソリン)
	private Text m_Check_PowerText;			//!< 消費アイコンの文字

	// 車両引退
	[SerializeField]
	private Text m_SelectTrainNum;	//!< 選んだ数
	[SerializeField]
	private Text m_TrainStock;		//!< 在庫
	/// <summary>
	/// Written by SetRetirementData. Initialize does not look it up for the retirement flag, so it
	/// has to come from the inspector.
	/// </summary>
	[SerializeField]
	private Text m_TrainMax;		//!< 在庫上限
	[SerializeField]
	private Text m_PriceSum;		//!< 売却額の合計
	[SerializeField]
	private Image m_ItemImage;		//!< アイテムのアイコン
	[SerializeField]
	private GameObject	m_RetirementConfirmationExplaneObj;	//!< 説明文(Obj)

	// 資料館
	[SerializeField]
	private Text m_TrainIdInfo;		//!< 列車番号
	[SerializeField]
	private Text m_TrainNameInfo;	//!< 列車名
	[SerializeField]
	private Text m_TrainPower;		//!< 強化前の電力
	[SerializeField]
	private Text m_TrainRoulet;		//!< 強化前のルーレット
	[SerializeField]
	private Text m_TrainSection;	//!< 区間
	[SerializeField]
	private Text m_TrainInfo;		//!< 説明文

	[SerializeField]
	private GameObject m_Route;	//!< ルート
	[SerializeField]
	private GameObject m_RightArrow;	//!< 右矢印
	[SerializeField]
	private GameObject m_LeftArrow;	//!< 左矢印
	/// <summary>
	/// Index 0 is shown when the card's dmu_flag equals eDmuFlag.Ecar; index 1 is shown for any
	/// other value.
	/// </summary>
	[SerializeField]
	private Sprite[]	m_RemodellingPowerSprites = new Sprite[2];

	/// <summary>
	/// Indexed directly by card_type and loaded from "Texture/Deck/", so card_type 2 loads
	/// "Texture/Deck/train_frame_exp". A card_type outside 0 to 4 would go past the array.
	/// </summary>
	private static readonly string[] FRAME_ASSETNAME = new string[] { string.Empty, "train_frame_local", "train_frame_exp", "train_frame_l-exp", "train_frame_s-exp" };

//================================================================
//!	@brief	初期化
//================================================================
private void Awake()
{
	// Awake runs when the object is first activated, at the latest inside Open's SetActive. The
	// references are therefore resolved before init_action or any setter uses them.
	Initialize();
}

//================================================================
//!	@brief	開く
//================================================================
/**
	@param	init_action	初期化時のデリゲータ.
	@param	ok_action	OK時のデリゲータ.
	@param	cancel_action	キャンセル時のデリゲータ.
	@param	other_action	その他時のデリゲータ.
 */
public void Open( UnityAction<GameObject> init_action, UnityAction ok_action, UnityAction cancel_action, UnityAction other_action )
{
	// The object is activated first, so Awake and Initialize have run and the hierarchy is live
	// when init_action receives it.
	gameObject.SetActive( true );
	if( init_action != null ){
		init_action( gameObject );
	}
	// Each handler is added once per Open. Close removes all listeners, so Open and Close must
	// alternate. A second Open without a Close adds the handler again, and one click would then
	// run it twice.
	if( m_Ok != null ){
		m_OkAction = ok_action;
		m_Ok.onClick.AddListener( OnClickButtonOk );
	}
	if( m_Cancel != null ){
		m_CancelAction = cancel_action;
		m_Cancel.onClick.AddListener( OnClickButtonCancel );
	}
	if( m_Other != null ){
		m_OtherAction = other_action;
		m_Other.onClick.AddListener( OnClickButtonOther );
	}
}

//================================================================
//!	@brief	閉じる
//================================================================
private void Close()
{
	// RemoveAllListeners clears every persistent-free listener on each button, including any added
	// by other code, not just the handlers added by Open.
	gameObject.SetActive( false );
	if( m_Ok != null ){
		m_Ok.onClick.RemoveAllListeners();
	}
	if( m_Cancel != null ){
		m_Cancel.onClick.RemoveAllListeners();
	}
	if( m_Other != null ){
		m_Other.onClick.RemoveAllListeners();
	}
}

//================================================================
//!	@brief	初期化
//================================================================
private void Initialize()
{
	// 型によって代入
	if (m_StateFlag == (int)FLAG.TRAIN_INFO)
	{
		// The ! test uses Unity's object truthiness, so a missing or destroyed reference both
		// count as unset. Each lookup calls GetComponent on the GetChild result directly, so a
		// missing child name makes this fail rather than leaving the field null.
		if (!m_TrainId)
		{
			m_TrainId = cUtility.GetChild(transform, "TrainId").GetComponent<Text>();
		}
		if (!m_AfterTrainId)
		{
			m_AfterTrainId = cUtility.GetChild(transform, "AfterTrainId").GetComponent<Text>();
		}
		if (!m_TrainName)
		{
			m_TrainName = cUtility.GetChild(transform, "TrainName").GetComponent<Text>();
		}
		if (!m_AfterTrainName)
		{
			m_AfterTrainName = cUtility.GetChild(transform, "AfterTrainName").GetComponent<Text>();
		}
		if (!m_PowerText)
		{
			m_PowerText = cUtility.GetChild(transform, "ElectricPower").GetComponent<Text>();
		}
		if (!m_AfterPowerText)
		{
			m_AfterPowerText = cUtility.GetChild(transform, "AfterElectricPower").GetComponent<Text>();
		}
		if (!m_SectionText)
		{
			m_SectionText = cUtility.GetChild(transform, "Section").GetComponent<Text>();
		}
		if (!m_AfterSectionText)
		{
			m_AfterSectionText = cUtility.GetChild(transform, "AfterSection").GetComponent<Text>();
		}
	}
	else if (m_StateFlag == (int)FLAG.RETURE_TRAIN)
	{
		// In the retirement variant, m_TrainMax and m_RetirementConfirmationExplaneObj are not
		// looked up here and come only from serialized values.
		if (!m_SelectTrainNum)
		{
			m_SelectTrainNum = cUtility.GetChild(transform, "RetirementNum").GetComponent<Text>();
		}
		if (!m_TrainStock)
		{
			m_TrainStock = cUtility.GetChild(transform, "StockNum").GetComponent<Text>();
		}
		if (!m_PriceSum)
		{
			m_PriceSum = cUtility.GetChild(transform, "CoinNum").GetComponent<Text>();
		}
	}
	else if( m_StateFlag == (int)FLAG.FRAME_AI )
	{

	}
	// 車両改良
	else if( m_StateFlag == (int)FLAG.TRAIN_CARD )
	{
		// Resolves the remodel screen's texts, plus m_ItemImage, which SetRemoningText later gives
		// its item sprite.
		if( !m_Remodeing_TrainNumber ){
			m_Remodeing_TrainNumber = cUtility.GetChild( transform, "Id" ).GetComponent<Text>();
		}
		if( !m_Remodeing_TrainName ){	
			m_Remodeing_TrainName = cUtility.GetChild( transform, "Name" ).GetComponent<Text>();
		}
		if( !m_Remodeing_BeforePower ){
			m_Remodeing_BeforePower = cUtility.GetChild( transform, "BeforePower_Number" ).GetComponent<Text>();
		}
		if( !m_Remodeing_AfterPower ){
			m_Remodeing_AfterPower = cUtility.GetChild( transform, "AfterPower_Number" ).GetComponent<Text>();
		}
		if( !m_Remodeing_BeforeRoulette ){
			m_Remodeing_BeforeRoulette = cUtility.GetChild( transform, "BeforeRoulette_Number" ).GetComponent<Text>();
		}
		if( !m_Remodeing_AfterRoulette ){
			m_Remodeing_AfterRoulette = cUtility.GetChild( transform, "AfterRoulette_Number" ).GetComponent<Text>();
		}
		if( !m_Remodeing_ItemNum ){
			m_Remodeing_ItemNum = cUtility.GetChild( transform, "Num" ).GetComponent<Text>();
		}
		if( !m_Remodeing_ItemInfoNum ){
			m_Remodeing_ItemInfoNum = cUtility.GetChild( transform, "Num_Info" ).GetComponent<Text>();
		}
		if( !m_Remodeing_CoinMax ){
			m_Remodeing_CoinMax = cUtility.GetChild( transform, "Max" ).GetComponent<Text>();
		}
		if( !m_Remodeing_UseCoin ){
			m_Remodeing_UseCoin = cUtility.GetChild( transform, "UseCoin" ).GetComponent<Text>();
		}
		if( !m_ItemImage ){
			m_ItemImage = cUtility.GetChild( transform, "Item" ).GetComponent<Image>();
		}
		if( !m_Remodelling_PowerIcon ){
			// The power icon is the one optional lookup in this block: a missing "Power/Icon"
			// child leaves the field null, and SetRemoningText checks the field before using it.
			Transform	child	= cUtility.GetChild( transform, "Power/Icon" );
			if( child ){
				m_Remodelling_PowerIcon = child.GetComponent<Image>();
			}
		}
	}
	// 内容物が指定されていない場合
	if( m_Ok == null ){
		// A name with no slash makes Transform.Find search direct children only. A button missing
		// from the hierarchy stays null, and Open and Close then skip it.
		Transform t = transform.Find( "Ok" );
		if( t != null ){
			m_Ok = t.GetComponent<Button>();
		}
	}
	if( m_Cancel == null ){
		Transform t = transform.Find( "Cancel" );
		if( t != null ){
			m_Cancel = t.GetComponent<Button>();
		}
	}
	if( m_Other == null ){
		Transform t = transform.Find( "Other" );
		if( t != null ){
			m_Other = t.GetComponent<Button>();
		}
	}
}

//================================================================
//!	@brief	OK ボタンが押された
//================================================================
private void OnClickButtonOk()
{
	if( m_OkAction != null ){
		m_OkAction();
	}
	// Order matters: the callback runs while the popup is still active with listeners attached,
	// Close then hides it and clears the listeners, and only after that the FSM is told to switch
	// state.
	Close();

	// 状態遷移
	m_PmFsm.SendEvent("SWITCH_1");
}

//================================================================
//!	@brief	キャンセル ボタンが押された
//================================================================
private void OnClickButtonCancel()
{
	if( m_CancelAction != null ){
		m_CancelAction();
	}
	Close();

	// 状態遷移
	m_PmFsm.SendEvent("SWITCH_2");
	
}

//================================================================
//!	@brief	その他 ボタンが押された
//================================================================
private void OnClickButtonOther()
{
	if( m_OtherAction != null ){
		m_OtherAction();
	}
	Close();

	// 状態遷移
	m_PmFsm.SendEvent("SWITCH_3");
}

//================================================================
//!	@brief	編成画面の情報の反映
//================================================================
public void SetTrainInfoData()
{
    // With no cards owned, the FSM is switched and nothing is read, which also avoids indexing an
    // empty list.
    if (cSystem.UserTrainCardList.Count == 0)
    {
        //情報を切り替える
        m_PmFsm.SendEvent("SWITCH_1");
        return;
    }
    cServerConnectManager.cTrainCardData TrainInfo;
    // DeckCardIdx selects the user's card; its train_card_id is the key passed to the database
    // lookup. A null result leaves every field unchanged.
    TrainInfo = cSystem.DatabaseMgr.GetTrainInfo(cSystem.UserTrainCardList[cSystem.DeckCardIdx].train_card_id);

    if (TrainInfo != null)
    {
        // The route asset name is the diagram id padded to four digits, so diagram_id 7 binds
        // "traincard/card_route/card_route_0007" onto m_Route.
        string name = string.Format("card_route_{0:0000}", TrainInfo.diagram_id);
        cGraphicAutoBind.Create(m_Route, "traincard/card_route/" + name, name);
        // Concatenating with string.Empty turns the numeric values into display text.
        m_TrainIdInfo.text = string.Empty + TrainInfo.id;
        m_TrainNameInfo.text = TrainInfo.card_name;
        m_TrainPower.text = string.Empty + TrainInfo.ecost;
        m_TrainRoulet.text = string.Empty + TrainInfo.roulette_max_value;
        cServerConnectManager.cStationData fromstation = searchStationData(TrainInfo.from_station_id);
        cServerConnectManager.cStationData tostation = searchStationData(TrainInfo.to_station_id);
        // The section renders on three lines: departure station, a "||" separator, then arrival
        // station. Both station lookups must succeed, because station_name is read without a null
        // check.
        m_TrainSection.text = fromstation.station_name + "\n" + "||" + "\n" + tostation.station_name;
        m_TrainInfo.text = TrainInfo.card_description;
    }
}

	/**
	 * @brief          リトライ　情報セット
	*/
	public void SetTrainInfoDataCardList ()
	{
		cServerConnectManager.cTrainCardData TrainInfo;
		// Here TouchCardListId is passed straight to GetTrainInfo as the train id, unlike
		// SetRetirementTrainInfoDataCardList, which uses it as a list index.
		TrainInfo = cSystem.DatabaseMgr.GetTrainInfo(cSystem.TouchCardListId);

		if (TrainInfo != null)
		{
			string name = string.Format("card_route_{0:0000}", TrainInfo.diagram_id);
			cGraphicAutoBind.Create(m_Route, "traincard/card_route/" + name, name);
			m_TrainIdInfo.text = string.Empty + TrainInfo.id;
			m_TrainNameInfo.text = TrainInfo.card_name;
			m_TrainPower.text = string.Empty + TrainInfo.ecost;
			m_TrainRoulet.text = string.Empty + TrainInfo.roulette_max_value;
			cServerConnectManager.cStationData fromstation = searchStationData(TrainInfo.from_station_id);
			cServerConnectManager.cStationData tostation = searchStationData(TrainInfo.to_station_id);
			m_TrainSection.text = fromstation.station_name + "\n" + "||" + "\n" + tostation.station_name;
			m_TrainInfo.text = TrainInfo.card_description;
		}
	}

	/**
	 * @brief      引退　情報セット
	*/
	public void SetRetirementTrainInfoDataCardList ()
	{
		// Scans database ids from 1 up to GetTrainCardCount, looking for the id of the card at
		// TouchCardListId in RemoningCardSortList. With a count of 3 and a match at id 2, ids 1
		// and 2 are read and the loop breaks. With no match it ends after the count and the texts
		// keep their previous values. The route image is not updated here.
		int cardIdx = 1;
		while (cardIdx <= cSystem.DatabaseMgr.GetTrainCardCount())
		{
			cServerConnectManager.cTrainCardData TrainInfo;
			TrainInfo = cSystem.DatabaseMgr.GetTrainInfo(cardIdx);

			if (TrainInfo.id == cSystem.RemoningCardSortList[cSystem.TouchCardListId].train_card_id)
			{
				m_TrainIdInfo.text = string.Empty + TrainInfo.id;
				m_TrainNameInfo.text = TrainInfo.card_name;
				m_TrainPower.text = string.Empty + TrainInfo.ecost;
				m_TrainRoulet.text = string.Empty + TrainInfo.roulette_max_value;
				cServerConnectManager.cStationData fromstation = searchStationData(TrainInfo.from_station_id);
				cServerConnectManager.cStationData tostation = searchStationData(TrainInfo.to_station_id);
				m_TrainSection.text = fromstation.station_name + "\n" + "||" + "\n" + tostation.station_name;
				m_TrainInfo.text = TrainInfo.card_description;
				break;
			}
			else
			{
				cardIdx++;
			}
		}
	}

	public void SetDeletePopUpImage ()
	{
		// Builds the removal message from the stored train name followed by NAME_STR.
		m_DeleteTrainName.text = cSystem.DEleteTrainName + NAME_STR;

		// DeleteCardImage serves both as the file under the icon folder and as the name passed to
		// cGraphicAutoBind.Create.
		cGraphicAutoBind cIcon = cGraphicAutoBind.Create ( m_DeleteImage, CARD_ICON_FOLDER + "/" + cSystem.DeleteCardImage, cSystem.DeleteCardImage );
	}
	
	/// <summary>
	/// afterstr and before are card numbers used only to build icon names, padded to four digits. A
	/// null BeforeTrainData means the before slot has no card data, and the before-side texts are
	/// then cleared. AfterTrainData is dereferenced on every path and must not be null.
	/// </summary>
	public void SetTrainData ( cServerConnectManager.cTrainCardData AfterTrainData, cServerConnectManager.cTrainCardData BeforeTrainData, int afterstr, int before)
	{
		if ( BeforeTrainData != null )
		{
			string name;
			// GameObject.Find searches the whole scene by absolute path and returns only active
			// objects, so the organization confirmation popup has to be active when this runs.
			GameObject disimage = GameObject.Find ( "SceneMain/PopupCanvas/TinyPopupOrganizationConfirmation (1)/Title (1)/BeforeTrain/Icon_TrainCard" );
			GameObject disimageAfter = GameObject.Find("SceneMain/PopupCanvas/TinyPopupOrganizationConfirmation (1)/Title (1)/AfterTrain/Icon_TrainCard");

			name = CARD_ICON_INITIAL + before.ToString("D4");
			cGraphicAutoBind.Create( disimage, CARD_ICON_FOLDER + "/" + name,name);
			name = CARD_ICON_INITIAL + afterstr.ToString("D4");
			cGraphicAutoBind.Create( disimageAfter, CARD_ICON_FOLDER + "/" + name,name);

			m_TrainId.text = string.Empty + BeforeTrainData.id;
			m_AfterTrainId.text = string.Empty + AfterTrainData.id;
			m_TrainName.text = BeforeTrainData.card_name;
			m_AfterTrainName.text = AfterTrainData.card_name;
			m_PowerText.text = string.Empty + BeforeTrainData.ecost;
			m_AfterPowerText.text = string.Empty + AfterTrainData.ecost;

			cServerConnectManager.cStationData fromstation = searchStationData ( BeforeTrainData.from_station_id );
			cServerConnectManager.cStationData tostation = searchStationData ( BeforeTrainData.to_station_id );
			cServerConnectManager.cStationData afterfromstation = searchStationData ( AfterTrainData.from_station_id );
			cServerConnectManager.cStationData aftertostation = searchStationData ( AfterTrainData.to_station_id );

			m_SectionText.text = fromstation.station_name + "\n" + "||" + "\n" + tostation.station_name;
			m_AfterSectionText.text = afterfromstation.station_name + "\n" + "||" + "\n" + aftertostation.station_name;
			m_RouletText.text = string.Empty + BeforeTrainData.roulette_max_value;
			m_AfterRouletText.text = string.Empty + AfterTrainData.roulette_max_value;
		}
		else
		{
			// A before number of 0 shows the "frame_in_01" placeholder in the before icon slot.
			// Any other number shows that card's icon even though its data is null.
			if ( before == 0 )
			{
				GameObject disimage = GameObject.Find ( "SceneMain/PopupCanvas/TinyPopupOrganizationConfirmation (1)/Title (1)/BeforeTrain/Icon_TrainCard" );
				GameObject disimageAfter = GameObject.Find("SceneMain/PopupCanvas/TinyPopupOrganizationConfirmation (1)/Title (1)/AfterTrain/Icon_TrainCard");
				string name;

				name = "frame_in_01";
				cGraphicAutoBind.Create( disimage, CARD_ICON_FOLDER + "/" + name, name );

				name = CARD_ICON_INITIAL + afterstr.ToString("D4");

				cGraphicAutoBind.Create( disimageAfter, CARD_ICON_FOLDER + "/" + name, name);

				cServerConnectManager.cStationData afterfromstation = searchStationData ( AfterTrainData.from_station_id );
				cServerConnectManager.cStationData aftertostation = searchStationData ( AfterTrainData.to_station_id );

				m_SectionText.text = string.Empty;
				m_AfterSectionText.text = afterfromstation.station_name + "\n" + "||" + "\n" + aftertostation.station_name;
			}
			else
			{
				GameObject disimage = GameObject.Find ( "SceneMain/PopupCanvas/TinyPopupOrganizationConfirmation (1)/Title (1)/BeforeTrain/Icon_TrainCard" );
				GameObject disimageAfter = GameObject.Find("SceneMain/PopupCanvas/TinyPopupOrganizationConfirmation (1)/Title (1)/AfterTrain/Icon_TrainCard");
				string name;

				name = CARD_ICON_INITIAL + before.ToString("D4");
				cGraphicAutoBind.Create( disimage, CARD_ICON_FOLDER + "/" + name, name);

				name = CARD_ICON_INITIAL + afterstr.ToString("D4");
				cGraphicAutoBind.Create( disimageAfter, CARD_ICON_FOLDER + "/" + name, name);

				// When before is nonzero but BeforeTrainData is null, only the after-side stations
				// are looked up and the before section is left blank.
				cServerConnectManager.cStationData afterfromstation = searchStationData ( AfterTrainData.from_station_id );
				cServerConnectManager.cStationData aftertostation = searchStationData ( AfterTrainData.to_station_id );
                
				m_SectionText.text = string.Empty;
				m_AfterSectionText.text = afterfromstation.station_name + "\n" + "||" + "\n" + aftertostation.station_name;
			}
			// Both null-data branches end here: the before-side texts are blanked and the after
			// side is filled from AfterTrainData.
			m_TrainId.text = string.Empty;
			m_AfterTrainId.text = string.Empty + AfterTrainData.id;
			m_TrainName.text = string.Empty;
			m_AfterTrainName.text = AfterTrainData.card_name;
			m_PowerText.text = string.Empty;
			m_AfterPowerText.text = string.Empty + AfterTrainData.ecost;
			m_RouletText.text = string.Empty;
			m_AfterRouletText.text = string.Empty + AfterTrainData.roulette_max_value;
		}
	}

	//----------------------------------------------------------------------
	//! @brief 車両改良
	//----------------------------------------------------------------------

	// @brief ポップアップ(車両改良)
	public void SetRemoningText( cServerConnectManager.cTrainCardData before, cServerConnectManager.cTrainCardData after )
	{
		// Nothing is changed unless both cards are supplied.
		if( before == null || after == null ){
			return;
		}

		// The target card and material slots are reached through absolute paths under the current
		// scene's root, not under this popup.
		Transform simpleTrainCardObj = cUtility.GetChild( cSystem.SceneCtrl.Scene.transform, "Canvas/Garage/Remodeling/RemodelTarget/Icon_TrainCard" );
		Transform iconTransform = cUtility.GetChild( simpleTrainCardObj, "RemodelCardIcon" );

		// カードアイコンのセット
		string remodelTargetIconName = CARD_ICON_INITIAL + ( after.card_id.ToString( "D4" ) );
		// The icon comes from the remodelled card's card_id, so card_id 45 binds
		// "train_card_icon_0045".
		cGraphicAutoBind cRemodelTargetIcon = cGraphicAutoBind.Create( iconTransform, CARD_ICON_FOLDER + "/" + remodelTargetIconName, remodelTargetIconName );	//!< 改良対象

		// カードフレームのセット
		Transform cardFrameTransform = cUtility.GetChild( simpleTrainCardObj, "CardFrame" );
		// The frame sprite is chosen by after.card_type through FRAME_ASSETNAME.
		Sprite cardFrameSprite = Resources.Load<Sprite>( "Texture/Deck/" + FRAME_ASSETNAME[ after.card_type ] );
		Image cardFrameImage = cardFrameTransform.GetComponent<Image>();
		if( cardFrameImage ){
			cardFrameImage.sprite = cardFrameSprite;
		}

		// ランク設定
		int rank = after.str_step;
		// Both level labels show "Lv" plus after.str_step, so str_step 3 gives "Lv3" on each.
		simpleTrainCardObj.gameObject.GetComponentInChild<Text>( "star/TextLv" ).text = "Lv" + rank.ToString();	//!< 改良対象
		simpleTrainCardObj.gameObject.GetComponentInChild<Text>( "star/TextLv2" ).text = "Lv" + rank.ToString();	//!< 改良対象

		Transform materialCardObj = cUtility.GetChild( cSystem.SceneCtrl.Scene.transform, "Canvas/Garage/Remodeling/MaterialData/Icon_TrainCard_Frame" );

		// 素材側のグレーアウト
		var image = materialCardObj.GetComponent<Graphic>();
		// The material frame's Graphic is disabled until SetRemoningMateiralText enables it again
		// once a material is chosen.
		if( image ){
			image.enabled = false;	//!< 素材対象
		}

		// 空カードアイコンのセット
		string materialTargetIconName = "train_frame_unit_empty";	//!< 初期は空
		Transform materialIconTransform = cUtility.GetChild( materialCardObj, "MaterialCardIcon" );
		// The material slot starts with the empty-unit icon.
		cGraphicAutoBind cMaterialTargetIcon = cGraphicAutoBind.Create( materialIconTransform, CARD_ICON_FOLDER + "/" + materialTargetIconName, materialTargetIconName );	//!< 素材対象

		// 不要な情報の非表示
		Transform materialRankObj = cUtility.GetChild( materialCardObj, "star" );
		// The rank, name list and frame of the material slot are hidden. SetRemoningMateiralText
		// later reactivates the rank and icon but not the list or frame.
		materialRankObj.SafeSetActivate( false );	// ランク
		Transform materialListObj = cUtility.GetChild( materialCardObj, "List" );
		materialListObj.SafeSetActivate( false );	// 名前
		Transform materialFrameObj = cUtility.GetChild( materialCardObj, "CardFrame" );
		materialFrameObj.SafeSetActivate( false );	// カードフレーム

		// アイテムのセット
		Sprite itemSprite = null;
		// The item sprite is picked by the item's item_icon code: 5 to 8 map to the four sprites
		// below, and any other code leaves the sprite null.
		cServerConnectManager.cItemData itemData = cSystem.DatabaseMgr.GetItemInfo(before.str_item_id);
		switch( itemData.item_icon ){
		case 5:
			itemSprite = Resources.Load<Sprite>( "Texture/Item/item_move_up_01" );
			break;
		case 6:
			itemSprite = Resources.Load<Sprite>( "Texture/Item/item_move_up_02" );
			break;
		case 7:
			itemSprite = Resources.Load<Sprite>( "Texture/Item/item_power_01" );
			break;
		case 8:
			itemSprite = Resources.Load<Sprite>( "Texture/Item/item_power_02" );
			break;
		}

		// Called again here so that the TRAIN_CARD references, m_ItemImage in particular, are
		// resolved before they are written just below.
		Initialize();

		// アイテムアイコンのセット
		m_ItemImage.sprite = itemSprite;

		// 所持品の設定
		int item_num = 0;
		// The owned count defaults to 0 when the user has no entry for the required item.
		cServerConnectManager.cReceiveGetItem.cGetItemData info = cSystem.PrefMgr.UserData.GetUserItemInfo( before.str_item_id );
		if( info != null )
		{
			item_num = info.item_num;
		}

		m_Remodeing_TrainNumber.text = after.card_name_kana;
		m_Remodeing_TrainName.text = after.card_name;
		// When before.dmu_flag equals Ecar the cost shown is ecost; otherwise it is fcost. The
		// after value also uses before's flag, so both columns show the same kind of cost.
		m_Remodeing_BeforePower.text = string.Empty + ((before.dmu_flag==(int)eDmuFlag.Ecar)? before.ecost:before.fcost);
		m_Remodeing_AfterPower.text = string.Empty + ((before.dmu_flag==(int)eDmuFlag.Ecar)? after.ecost : after.fcost);
		m_Remodeing_BeforeRoulette.text = string.Empty + before.roulette_max_value;
		m_Remodeing_AfterRoulette.text = string.Empty + after.roulette_max_value;
		m_Remodeing_ItemNum.text = string.Empty + before.str_item_quantity;
		m_Remodeing_ItemInfoNum.text = string.Empty + item_num;
		m_Remodeing_CoinMax.text = string.Empty + cSystem.PrefMgr.UserData.Basic.Coin;
		m_Remodeing_UseCoin.text = string.Empty + before.str_coin_quantity;
		if( m_Remodelling_PowerIcon ){
			m_Remodelling_PowerIcon.sprite = ( before.dmu_flag == (int)eDmuFlag.Ecar )? m_RemodellingPowerSprites[0] : m_RemodellingPowerSprites[1];
		}

		// 消費名
		Text	pTxt	= transform.GetComponentInChild<Text>( "RemodelTarget/Train_Info/Power" );
		// The cost label is looked up under this popup, and the assignment is skipped if that
		// child is absent.
		if( pTxt != null ){
			pTxt.text = ( before.dmu_flag == (int)eDmuFlag.Ecar )? "電力" : "オイル";
		}

	}

	// @brief データセットの為の要素が用意されていないので、適宜処理をしてマテリアルセクションをセットをする
	public void SetRemoningMateiralText( cServerConnectManager.cTrainCardData materialData )
	{
		// A null material leaves the slot in the empty state that SetRemoningText set up.
		if( materialData == null )
		{
			return;
		}
		Transform materialCardObj = cUtility.GetChild( cSystem.SceneCtrl.Scene.transform, "Canvas/Garage/Remodeling/MaterialData/Icon_TrainCard_Frame" );

		// 素材側のグレーアウトを外す
		var image = materialCardObj.GetComponent<Graphic>();
		// Re-enabling the frame's Graphic reverses what SetRemoningText disabled.
		if( image ){
			image.enabled = true;	//!< 素材対象
		}

		// マテリアルカードアイコンのセット
		Transform materialIconTransform = cUtility.GetChild( materialCardObj, "MaterialCardIcon" );
		// The material icon name comes from the material's card_id, padded to four digits as for
		// the target card.
		string materialTargetIconName = CARD_ICON_INITIAL + materialData.card_id.ToString( "D4" );
		cGraphicAutoBind cMaterialTargetIcon = cGraphicAutoBind.Create( materialIconTransform, CARD_ICON_FOLDER + "/" + materialTargetIconName, materialTargetIconName ); //!< 素材対象
		materialIconTransform.SafeSetActivate( true );	// アイコン

		// ランク設定
		int rank = materialData.str_step;

		// ランクの表示
		Transform materialRankObj = cUtility.GetChild( materialCardObj, "star" );
		// Only the rank is reactivated. The name list and card frame hidden by SetRemoningText
		// stay hidden.
		materialRankObj.SafeSetActivate( true );	// ランク
		materialCardObj.gameObject.GetComponentInChild<Text>( "star/TextLv" ).text = "Lv" + rank.ToString();	//!< 素材対象
		materialCardObj.gameObject.GetComponentInChild<Text>( "star/TextLv2" ).text = "Lv" + rank.ToString();	//!< 素材対象
	}

	// @brief 改良確認ポップアップの情報セット
	public void SetRemoningCheckText( cServerConnectManager.cTrainCardData before, cServerConnectManager.cTrainCardData after )
	{
		// Nothing is done unless both cards are supplied.
		if( before == null || after == null )
		{
			return;
		}

		// Each row holds the field's current reference and the scene path to search when that
		// reference is null. The row order must match the case numbers in the switch below.
		object[][] pairList = new object[][]
		{
			new object[]{ m_Check_TrainNumber,		"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Name/Id_Check"		},
			new object[]{ m_Check_TrainName,		"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Name/Name_Check"	},
			new object[]{ m_Check_BeforeRank,		"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Info0/BeforeRank_Number_Check"	},
			new object[]{ m_Check_AfterRank,		"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Info0/AfterRank_Number_Check"	},
			new object[]{ m_Check_BeforePower,		"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Info1/BeforePower_Number_Check"	},
			new object[]{ m_Check_AfterPower,		"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Info1/AfterPower_Number_Check"	},
			new object[]{ m_Check_BeforeRoulette,	"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Info2/BeforeRoulette_Number_Check"	},
			new object[]{ m_Check_AfterRoulette,	"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Info2/AfterRoulette_Number_Check"	},
			new object[]{ m_Check_Explane,			"PopupCanvas/TinyPopupRemodelingConfirmation/Title/Explane/Text"	},
			new object[]{ m_Check_PowerIcon,		"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Info1/Power/Icon"	},
			new object[]{ m_Check_PowerText,		"PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/Train_Info1/Power"	}
		};
		for( int i = 0; i < pairList.Length; i++ )
		{
			// Rows whose slot is null or a Text pass this test. m_Check_PowerIcon is an Image, so
			// it passes only while unresolved; once set, it is skipped.
			if( ( ( pairList[ i ][ 0 ] == null ) || ( pairList[ i ][ 0 ] is Text ) ) && ( pairList[ i ][ 1 ] is string ) )
			{
				Text text = ( pairList[ i ][ 0 ] as Text );
				// A null slot, or a slot that is not a Text, gives null here and triggers the
				// scene lookup.
				if( !text )
				{
					// The path is resolved from the scene root; a missing object leaves the field
					// null, and later writes check for that.
					Transform child = cSystem.SceneCtrl.Scene.transform.Find( pairList[ i ][ 1 ] as string );	// PopupCanvas配下のを参照
					if( child )
					{
						// The array holds copies of the references, so the result is stored back
						// into the matching field by row index.
						switch( i )
						{
						case 0:		// 列車番号
							m_Check_TrainNumber = child.GetComponent<Text>();
							break;
						case 1:		// 列車名
							m_Check_TrainName = child.GetComponent<Text>();
							break;
						case 2:		// 強化前のランク
							m_Check_BeforeRank = child.GetComponent<Text>();
							break;
						case 3:		// 強化後のランク
							m_Check_AfterRank = child.GetComponent<Text>();
							break;
						case 4:		// 強化前の電力
							m_Check_BeforePower = child.GetComponent<Text>();
							break;
						case 5:		// 強化後の電力
							m_Check_AfterPower = child.GetComponent<Text>();
							break;
						case 6:		// 強化前のルーレット
							m_Check_BeforeRoulette = child.GetComponent<Text>();
							break;
						case 7:		// 強化後のルーレット
							m_Check_AfterRoulette = child.GetComponent<Text>();
							break;
						case 8:		// 説明文
							m_Check_Explane = child.GetComponent<Text>();
							break;
						case 9:		// 消費アイコン
							m_Check_PowerIcon = child.GetComponent<Image>();
							break;
						case 10:	// 消費アイコンの文字
							m_Check_PowerText = child.GetComponent<Text>();
							break;
						}
					}
				}
			}
		}


		// 改良対象カードのセット
		Transform iconTransform = cSystem.SceneCtrl.Scene.transform.Find( "PopupCanvas/TinyPopupRemodelingConfirmation/Title/RemodelTarget/Frame/TrainCard");
		// The confirmation card is found by path under the scene root; its icon uses after.card_id
		// and its frame uses after.card_type, as on the remodel screen.
		Transform cardIconTransform = iconTransform.Find( "Icon_TrainCard" );
		string remodelTargetIconName = CARD_ICON_INITIAL + ( after.card_id.ToString( "D4" ) );
		cGraphicAutoBind cRemodelTargetIcon = cGraphicAutoBind.Create( cardIconTransform, CARD_ICON_FOLDER + "/" + remodelTargetIconName, remodelTargetIconName );	//!< 改良対象
		Transform cardFrameTransform = iconTransform.Find( "IconFrame" );
		if( cardFrameTransform )
		{
			Sprite cardFrameSprite = Resources.Load<Sprite>( "Texture/Deck/" + FRAME_ASSETNAME[ after.card_type ] );
			Image cardFrameImage = cardFrameTransform.GetComponent<Image>();
			if( cardFrameImage ){
				cardFrameImage.sprite = cardFrameSprite;
			}
		}

		// ランク設定
		int rank = after.str_step;
		// Both level labels show "Lv" plus the remodelled card's str_step.
		iconTransform.gameObject.GetComponentInChild<Text>( "star/TextLv" ).text = "Lv" + rank.ToString();	//!< 改良対象
		iconTransform.gameObject.GetComponentInChild<Text>( "star/TextLv2" ).text = "Lv" + rank.ToString();	//!< 改良対象

		// ポップアップ2
		if( after != null )
		{
			// Each write is guarded because any of the path lookups above may have found nothing.
			if( m_Check_TrainNumber ){
				m_Check_TrainNumber.text = string.Empty + after.card_name_kana;
			}
			if( m_Check_TrainName ){
				m_Check_TrainName.text = after.card_name;
			}
			if( m_Check_AfterRank ){
				m_Check_AfterRank.text = string.Empty + after.str_step;
			}
			if( m_Check_AfterPower ){
				// As on the remodel screen, before.dmu_flag decides whether ecost or fcost is
				// shown.
				m_Check_AfterPower.text = string.Empty + ((before.dmu_flag==(int)eDmuFlag.Ecar)? after.ecost : after.fcost);
			}
			if( m_Check_AfterRoulette ){
				m_Check_AfterRoulette.text = string.Empty + after.roulette_max_value;
			}

			// 消費名
			if( m_Check_PowerText ){
				m_Check_PowerText.text = string.Empty + ((before.dmu_flag==(int)eDmuFlag.Ecar)? "消費電力" : "消費オイル");
			}

			// 強化後ルーレット
			if( m_Check_AfterRoulette ){
				// The roulette value is displayed with a plus sign, so roulette_max_value 3 shows
				// "+3".
				m_Check_AfterRoulette.text = "+" + after.roulette_max_value;
			}

			// 説明文
			if( m_Check_Explane )
			{
				string explane = "素材を利用して車両を改良します。よろしいですか？\n（改良後素材に利用した車両やアイテムはなくなります）";
				// 特急・新幹線
				if( after.card_type == (int)TRAIN.CardType.L_Exp || after.card_type == (int)TRAIN.CardType.S_Exp )
				{
					explane += "\n<color=#FF0000>特急または新幹線カードを素材にしています。</color>";
				}
				m_Check_Explane.text = explane;
			}
		}

		// ポップアップ1
		if( before != null )
		{
			if( m_Check_BeforeRank ){
				m_Check_BeforeRank.text = string.Empty + before.str_step;
			}
			if( m_Check_BeforePower ){
				m_Check_BeforePower.text = string.Empty + ((before.dmu_flag==(int)eDmuFlag.Ecar)? before.ecost : before.fcost);
			}
			if( m_Check_BeforeRoulette ){
				m_Check_BeforeRoulette.text = string.Empty + before.roulette_max_value;
			}

			// 改良前ルーレット
			if( m_Check_BeforeRoulette ){
				m_Check_BeforeRoulette.text = "+" + before.roulette_max_value;
			}

			// 消費系アイコン
			if( m_Check_PowerIcon ){
				// Picks the power or oil sprite by before.dmu_flag, the same rule used for the
				// cost values.
				m_Check_PowerIcon.sprite = ( before.dmu_flag == (int)eDmuFlag.Ecar )? m_RemodellingPowerSprites[0] : m_RemodellingPowerSprites[1];
			}
		}
	}

	public void SetRetirementData ( string select, string stock, string max, int price, bool bLExpOver)
	{
		m_TrainStock.text = stock;
		m_TrainMax.text = max;
		m_SelectTrainNum.text = select;
		// The "n0" format inserts group separators with no decimals under the current culture, so
		// 1234567 shows as "1,234,567" with a comma-grouping culture.
		m_PriceSum.text = string.Format("{0:n0}", price);	// 三桁区切り
		// The explanation object is shown only when bLExpOver is true and hidden otherwise.
		m_RetirementConfirmationExplaneObj.SetActive(bLExpOver);
	}

	/**
	 * @brief  資料館画面にデータをセットする
	 * @param  cServerConnectManager.cTrainCardData data　電車のデータ
	*/
	public void SetMuseumData ( cServerConnectManager.cTrainCardData data )
	{
		// Shows ecost regardless of dmu_flag. The data argument must not be null.
		m_TrainPower.text = data.ecost.ToString();
		m_TrainRoulet.text = data.roulette_max_value.ToString();
		m_TrainInfo.text = data.card_description;
	}

	/**
	 * @brief  資料館画面のデータをクリアする
	*/
	public void  ClearMuseumData()
	{
		// Clears the three fields that SetMuseumData writes; the id, name and section texts keep
		// their values.
		m_TrainPower.text = string.Empty;
		m_TrainRoulet.text = string.Empty;
		m_TrainInfo.text = string.Empty;
	}

	public void SetArrowActive(bool flag)
	{
		// Each arrow is optional and set to the same state.
		if (m_RightArrow != null)
		{
			m_RightArrow.SetActive(flag);            
		}
		if(m_LeftArrow!=null)
		{
			m_LeftArrow.SetActive(flag);
		}
	}

	public void SetButtonColor(bool flag)
	{
		// Reads the Image on m_Ok, so the Ok button must exist and carry an Image. true tints it
		// gray (100,100,100) and false tints it cyan (0,255,255), both fully opaque.
		Image IamgeButton = m_Ok.transform.GetComponent<Image>();

		if(flag)
		{
			IamgeButton.color = new Color32(100, 100, 100, 255);
		}
		else
		{
			IamgeButton.color = new Color32(0, 255, 255, 255);
		}
	}

	private cServerConnectManager.cStationData searchStationData ( int no )
	{
		cServerConnectManager.cStationData stationInfo;

		// Returns the database result unchanged. Every caller reads station_name from it directly,
		// so the station id must exist in the database.
		stationInfo = cSystem.DatabaseMgr.GetStationInfo ( no );

		return ( stationInfo );
	}

}
