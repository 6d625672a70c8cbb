/*
 * Runs the garage remodel screen. It builds a grid of the player's owned train cards, takes a
 * target card and then a material card, and moves a PlayMaker FSM between popups with string
 * events. The card order lives in the shared cSystem.CardSortList, and deck membership in
 * cSystem.CardIdList. Sorting rewrites that list in place and then rebuilds whichever grid is
 * active, chosen by cSystem.RemoingStateFlag. OnSelectCradBtn fills m_AfterTrainData and the
 * master-data fields, and the material grids and OnSelectMaterialBtn read them, so a target must
 * be chosen before a material list is built. Update fades and cycles the section-name labels that
 * the material grids register in m_FadeText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds per-screen selection state in fields and shares list and selection state with other
/// screens through static cSystem members, so rebuilding here changes what those members hold.
/// </summary>
public class cSynthesisList : cMonoBehaviourEx
{
    // 改造モード
    private enum eRemodelMode : int
    {
        /// <summary>
        /// OnClickCardIcon casts the FSM int variable RemodelMode to this enum, so the numeric
        /// order (None = 0 up to Effect = 5) must match the values the FSM stores; only SelectList
        /// and MaterialList change what a click does.
        /// </summary>
        None = 0,           // なし
        SelectList,         // リスト
        Confirm1,           // 確認1
        MaterialList,       // 素材
        Confirm2,           // 確認2
        Effect,             // 演出
    }

    // 並び替え条件
    public enum eConditions : int
    {
        /// <summary>
        /// These values match the m_SortType cases in Listing and MatirialListing and the indices
        /// of m_SortButtonName, so all three must stay in the same order.
        /// </summary>
        SortGetDate = 0,    // 入手順
        SortCard = 1,       // カード順
    }

    private static readonly string CARD_FRONT_ASSET_BUNDLE_NAME = "traincard/traincard/";
    private static readonly string CARD_FRONT_ASSET_INITIAL = "train_card_";
    private static readonly string CARD_BACK_ASSET_BUNDLE_NAME = "traincard/traincard_back/";
    private static readonly string CARD_BACK_ASSET_INITIAL = "train_card_back_";
    private static readonly string CARD_LEVEL_ASSET_BUNDLE_NAME = "traincard/traincard_list";
    private static readonly string CARD_LEVEL_ASSET_INITIAL = "train_card_level_";
    private static readonly int TRAIN_LIST_SERIF_DATA_ID = 131;
    /// <summary>
    /// The index of each label is the sort type; OnSortButton finds the current index by matching
    /// the button text against these strings, and OnClickDropdown writes the label back by index.
    /// </summary>
    private static readonly string[] m_SortButtonName = { "入手順", "カード順" };

    //タッチ判定を取る回数
    public const int TOUCH_DECISION_COUNT = 30;

    //カード間隔
    private const float CARD_WIDTH_INTERVAL = 10f;
    private const float CARD_HIGHT_INTERVAL = 0.5f;

    //1行に表示するカード枚数
    private const int CARD_WIDTH_MAX = 5;

    //初期化用カウント
    private const int COUNT_INITIALIZE = -1;

    //レアリティ
    private const int RANK_MAX = 5;
    /// <summary>
    /// A master card_type of 1 is refused as a remodel target in OnSelectCradBtn, while a target
    /// whose str_card_type is 1 sends SetMaterialCardList to the all-cards or same-type grid
    /// instead of the card-id grid.
    /// </summary>
    private const int NOMAL_CARD_TYPE = 1;

    //改造リスト表示状態
    private const int CARD_ALLSELECT = 0;
    private const int CARD_SELECT_TYPE = 1;

    //カードアイコンオブジェクトの最大数
    private const int CARD_OBJ_MAX = 10;

    //選択されているステータス
    private const int ALLSELECT_STATE = 1;
    /// <summary>
    /// Passed to OnSelectMaterialBtn to choose the material filter: ALLSELECT_STATE adds no extra
    /// check, TYPESELECT_STATE requires the same card_type as the target, and CARDID_STATE requires
    /// the material's card_id to equal the target's str_card_id.
    /// </summary>
    private const int TYPESELECT_STATE = 2;
    public const int CARDID_STATE = 3;

    //表示しているカードがカードデータにないとき
    private const string NoImageCard = "train_frame_unit_empty";

    // カード画像名
    private const string CARD_ICON_INITIAL = "train_card_icon_";
    /// <summary>
    /// Icon names are this prefix plus card_id padded to four digits, so card_id 12 loads
    /// "train_card_icon_0012" from "traincard/traincard_icon_list/train_card_icon_0012".
    /// </summary>
    private const string CARD_ICON_FOLDER = "traincard/traincard_icon_list";

    //フェード_時間
    private const int FADE_TIME = 3;

    //Fsm
    [SerializeField]
    private PlayMakerFSM m_PmFsm;

    /// <summary>
    /// Filled by SetPopUpData, SetMaterialPopUpData and SetCheckPopUpData from the currently
    /// selected master records, so those records must be set first.
    /// </summary>
    [SerializeField]
    private cTinyPopup m_PopupConfirmation;

    [SerializeField]
    private Button m_OkButton;

    /// <summary>
    /// Reused by OnPopupRemodelingCheckCoin for both the coin shortage and the item shortage
    /// message; the right button is the only one left active.
    /// </summary>
    [SerializeField]
    private cGaragePopup m_GaragePopup;

    //カードデータのPrefab
    private GameObject prefabObj;

    //列車並び替えボタン用 リストタイプ
    private int m_SortType;

    //改造前のカード情報
    public cServerConnectManager.cTrainCardData SelectedBasicTrainData { set { m_MstSelectTrainData = value; } }
    //改造先のカード情報
    public cServerConnectManager.cTrainCardData SelectedNextTrainData { set { m_MstNextTrainData = value; } }
    //改造するカードのカード情報
    public cServerConnectManager.cTrainCardData SelectedMaterialTrainData { set { m_MstMarialTrainData = value; } }
    //ロングプレスで選択しているカードのID
    public int SelectedLongPressTrainID { private get; set; }

    //画像切り替え用
    private GameObject m_AssetObj;
    /// <summary>
    /// Direction of the label fade in UpdateTrainSectionText: false lowers m_Alfa toward 0, and
    /// true raises it back toward 1.
    /// </summary>
    private bool m_bFadeFlag;

    // 更新の判定
    private bool m_bListFlag;
    /// <summary>
    /// Set to true only when OnSelectMaterialBtn accepts a material, and cleared by InitState
    /// together with cSystem.RemoingStateFlag.
    /// </summary>
    private bool m_bStateFlag;

    // カード情報
    private cServerConnectManager.cReceiveGetCard.cTrainCardGetData m_AfterTrainData;   // 改造するカードデータ
    /// <summary>
    /// Only assigned when OnSelectCradBtn finds a nonzero next_str_step, so it keeps its earlier
    /// value when the new target has none.
    /// </summary>
    private cServerConnectManager.cTrainCardData m_MstNextTrainData;                    // 次のステップのマスタカードデータ
    private cServerConnectManager.cTrainCardData m_MstSelectTrainData;                  // 現在のマスタカードデータ
    private cServerConnectManager.cTrainCardData m_MstMarialTrainData;                  // 素材になるマスタカードデータ

    // カードアイコン
    private GameObject m_CardIconPrefab;

    // ダイアログパーツ
    [SpaceAttribute( 20.0f )]
    [SerializeField]
    private GameObject m_TrainCard = null;

    //カードスクロールするパーツのテキスト
    private class CardSectionInfo
    {
        /// <summary>
        /// Starts every instance from the same values Reset writes, so a new section is empty until
        /// a builder fills it.
        /// </summary>
        public CardSectionInfo()
        {
            Reset();
        }

        //Obj
        public GameObject Obj { get; set; }
        //テキストが変更される回数
        public int Num { get; set; }
        //駅名
        public string[] StationName { get; set; }
        //文字の表示index
        public int ShowIdx { get; set; }

        /// <summary>
        /// Clears the label reference and the name array and rewinds the rotation to the first
        /// name.
        /// </summary>
        public void Reset()
        {
            Obj = null;
            Num = 0;
            StationName = null;
            ShowIdx = 0;
        }
    }

    /// <summary>
    /// One entry is added per matched card cell by AllSelectOk, SelectCardType and SelectCardId,
    /// and cleared at the start of each rebuild, so Update only animates labels that belong to the
    /// current grid.
    /// </summary>
    private List<CardSectionInfo> m_FadeText = new List<CardSectionInfo>();

    // 列車カードオブジェクト
    GameObject[] m_obj = new GameObject[10];
    /// <summary>
    /// Starts at -1 so the first row increment gives 0. Rows are stored at m_ObjCount %
    /// CARD_OBJ_MAX, so only the last ten rows stay in m_obj: the eleventh row (m_ObjCount 10)
    /// reuses slot 0, while the earlier row object stays parented under the content.
    /// </summary>
    int m_ObjCount = COUNT_INITIALIZE;

    // フェード値(1-0)
    float m_Alfa = 1.0f;

    // マスターデータ
    List<cServerConnectManager.cTrainCardData> m_MuseumMstList = new List<cServerConnectManager.cTrainCardData>();

    //　解放可能なプレイヤー所持カード一覧
    List<cServerConnectManager.cTrainCardData> m_MuseumUserCardSortList = new List<cServerConnectManager.cTrainCardData>();

    /// <summary>
    /// Filled by the material grid builders with the row object for each card index, so entry i is
    /// the row holding card i and each row appears once per card it holds.
    /// </summary>
    List<GameObject> SearchBtnAry = new List<GameObject>();
    /// <summary>
    /// Filled by SetCardList with the target-list icons and walked every frame by
    /// UpdateTrainSectionText to refresh their lock state.
    /// </summary>
    private List<GameObject> m_SearchBtnAry = new List<GameObject>();


    private void Awake()
    {
        // Looks up the scene's FSM by object name. OnClickCardIcon returns early if it is missing,
        // but the selection handlers call SendEvent on it directly.
        m_PmFsm = GameObject.Find( "SceneMain" ).GetComponent<PlayMakerFSM>();
    }

    private void Start()
    {
        // SetCardList and the material grid builders instantiate these two prefabs, so list
        // building depends on Start having run first.
        this.prefabObj = (GameObject)Resources.Load("Prefab/UI/RemodeingCellDeck");
        m_CardIconPrefab = (GameObject)Resources.Load("Prefab/Garage/GarageTrainIcon");
    }

    private void SetPopUpData()
    {
        // Reads card_id of the selected target for the behavior log, so m_MstSelectTrainData must
        // already be set, and the OK button starts disabled until something enables it again.
        m_PopupConfirmation.SetRemoningText(m_MstSelectTrainData, m_MstNextTrainData);
        cSystem.SetBehaviorLog(520002, "改造：対象選択_train[" + m_MstSelectTrainData.card_id + "]", false);
        SetOkButtonInteractable(false);
    }

    private void SetMaterialPopUpData()
    {
        // Logs the material's card id and its str_step before passing the material record to the
        // confirmation popup.
        cSystem.SetBehaviorLog(520003, "改造：素材選択_train[" + m_MstMarialTrainData.card_id + "]" + "trainlevel[" + m_MstMarialTrainData.str_step + "]", false);
        m_PopupConfirmation.SetRemoningMateiralText(m_MstMarialTrainData);
    }

    private void OnPopupRemodelingCheckCoin()
    {
        // Both shortage popups are shown only when the garage scene component exists and is not in
        // its tutorial. Otherwise the checks are passed by and TRANSITION is sent, so the tutorial
        // can proceed whatever the player holds.
        var comp = cSystem.SceneCtrl.GetScene<cSceneGarage>();
        // コインが足りない場合はポップアップを表示する
        if (m_MstSelectTrainData.str_coin_quantity > cSystem.PrefMgr.UserData.Basic.Coin && comp && !comp.IsPlayingTutorial())
        {
            m_GaragePopup.gameObject.SetActive(true);
            m_GaragePopup.SetPopupData(
                titleAtlasName: "",
                titleSpriteName: "",
                message: "コインが足りません。\n\n\n" // ボタンが大きいのでテキスト修正
                );
            m_GaragePopup.transform.GetComponentInChild<Text>("Title/TitleText").text = "確認";
            var itemIconObj = m_GaragePopup.transform.Find("Image/ItemIcon").gameObject;
            itemIconObj.SetActive( true );
            var itemIconImage = itemIconObj.transform.Find( "Item" ).GetComponent<Image>();
            itemIconImage.sprite = Resources.Load<Sprite>( "Texture/Item/item_2" );
            var text = itemIconObj.transform.Find( "Text" ).GetComponent<Text>();
            // Shows the player's current coin count, not the required amount. For example, a
            // str_coin_quantity of 500 with 300 coins opens this popup labelled "x300".
            text.text = "x" + cSystem.PrefMgr.UserData.Basic.Coin.ToString();

            // The close button hides the item icon again before sending BACK, because the same
            // popup object is reused by the other shortage branch and by other callers.
            m_GaragePopup.SetRightButtonInfo(
                active: true,
                action: () => {itemIconObj.SetActive(false); cSystem.SceneCtrl.Scene.TransitionFSM("BACK");}
            );
            m_GaragePopup.SetLeftButtonInfo(
                active: false,
                action: null
            );
        }
        else
        {
            // 改造素材を持っているか
            var item = cSystem.PrefMgr.UserData.GetUserItemInfo( m_MstSelectTrainData.str_item_id );
            // Stays 0 when the player has no entry for the item, so any positive str_item_quantity
            // counts as a shortage.
            var num = 0;
            if ( item != null )
            {
                num = item.item_num;
            }
            if ( m_MstSelectTrainData.str_item_quantity > num && comp && !comp.IsPlayingTutorial() )
            {
                m_GaragePopup.gameObject.SetActive( true );
                m_GaragePopup.SetPopupData(
                    titleAtlasName: "",
                    titleSpriteName: "",
                    message: "必要素材が足りません。\n\n\n" // ボタンが大きいのでテキスト修正
                    );
                m_GaragePopup.transform.GetComponentInChild<Text>( "Title/TitleText" ).text = "確認";
                var itemIconObj = m_GaragePopup.transform.Find( "Image/ItemIcon" ).gameObject;
                itemIconObj.SetActive( true );
                var itemIconImage = itemIconObj.transform.Find( "Item" ).GetComponent<Image>();
                var itemData = cSystem.DatabaseMgr.GetItemInfo( m_MstSelectTrainData.str_item_id );
                // The sprite path comes from the item master record's item_icon; for example, an
                // icon value of 7 loads "Texture/Item/item_7".
                itemIconImage.sprite = Resources.Load<Sprite>( "Texture/Item/item_" + itemData.item_icon );
                var text = itemIconObj.transform.Find( "Text" ).GetComponent<Text>();
                text.text = "x" + num.ToString();
                m_GaragePopup.SetRightButtonInfo(
                    active: true,
                    action: () => { itemIconObj.SetActive( false ); cSystem.SceneCtrl.Scene.TransitionFSM( "BACK" ); }
                );
                m_GaragePopup.SetLeftButtonInfo(
                    active: false,
                    action: null
                );
            }
            else
            {
                // Reached when coins and items both suffice, or when the shortage checks were
                // passed by as described above.
                cSystem.SceneCtrl.Scene.TransitionFSM( "TRANSITION" );
            }
        }
    }

    private void SetCheckPopUpData()
    {
        m_PopupConfirmation.SetRemoningCheckText(m_MstSelectTrainData, m_MstNextTrainData);
    }

    // リストの状態初期化
    private void InitState()
    {
        // Returns the screen to target selection: sorting then rebuilds the target list, and
        // TouchPopup sends REMODEINGPOPUP again.
        cSystem.RemoingStateFlag = false;
        m_bStateFlag = false;
    }

    // ソートリスト初期化
    private void InitList()
    {
        // Emptying CardSortList makes the next SetCardList repopulate it and SortData from the
        // player's card data; CardIdList stays empty until SetDeckCardList fills it.
        cSystem.CardSortList.Clear();
        cSystem.CardIdList.Clear();
        cSystem.SortData.Clear();
    }

    
    /// <summary>
    /// 改造/決定ボタンの色を変更する
    /// </summary>
    private void SetOkButtonColor()
    {
    }

    /// <summary>
    /// 改造/決定ボタンの有効・無効を切り替える
    /// </summary>
    public void SetOkButtonInteractable( bool flag )
    {
        // Lets the method be called on screens that have no OK button assigned.
        if ( m_OkButton == null )
        {
            return;
        }
        m_OkButton.interactable = flag;
        // GetComponentsInChildren also returns the button's own Graphic, which is skipped so that
        // only child text and icons are recoloured.
        var graphics = m_OkButton.GetComponentsInChildren<Graphic>();
        foreach ( var graphic in graphics )
        {
            if ( graphic == m_OkButton.GetComponent<Graphic>() )
            {
                continue;
            }
            var targetColor = graphic.color;
            if ( flag )
            {
                // Enabled children turn green at half intensity (0, 0.5, 0); disabled ones use
                // 50/255, about 0.196, so the disabled label is much darker.
                targetColor = new Color( 0, 0.5f, 0 );
            }
            else
            {
                targetColor = new Color( 0, 50 / 255.0f, 0 );
            }
            graphic.color = targetColor;
        }
        // Shadow colours follow the button's own ColorBlock, so an edit to the normal or disabled
        // colour in the inspector also changes the shadows.
        var graphicShadows = m_OkButton.GetComponentsInChildren<Shadow>();
        foreach ( var graphic in graphicShadows )
        {
            var targetColor = graphic.effectColor;
            if ( flag )
            {
                targetColor = m_OkButton.colors.normalColor;
            }
            else
            {
                targetColor = m_OkButton.colors.disabledColor;
            }
            graphic.effectColor = targetColor;
        }
    }

    /// <summary>
    /// 使ってないデッキに入ってるカードをはじくためのIDリスト
    /// デッキカードの保存
    /// </summary>
    private void SetDeckCardList()
    {
        // Builds the set of user card ids placed in any deck, used to grey out cards, show deck
        // badges and refuse them as materials. Zero slots are skipped, ids the player no longer
        // owns are dropped, and a card placed in several decks is added once per deck.
        cSystem.CardIdList.Clear();
        for (int i = 0; i < cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length; ++i)
        {
            for (int j = 0; j < cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids.Length; ++j)
            {
                if (cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j] != 0)
                {
                    int deckCardID = cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j];
                    for (int c = 0; c < cSystem.PrefMgr.UserData.UserCard.Data.Length; ++c)
                    {
                        if (cSystem.PrefMgr.UserData.UserCard.Data[c].user_train_card_id == deckCardID)
                        {
                            cSystem.CardIdList.Add(cSystem.PrefMgr.UserData.UserCard.Data[c].user_train_card_id);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 改造対象の列車カードリストを生成
    /// </summary>
    private void SetCardList()
    {
        // The grid container is found by object name each time, and its old children are destroyed
        // before the new icons are added, so calling this twice does not double the list.
        GameObject content = GameObject.Find("ChallengeDetailButtonAll");
        m_SearchBtnAry.Clear();


        DestroyChildObject( content.transform );

        // Repopulates only when the shared list is empty, which is the state InitList leaves;
        // otherwise the existing order from a sort is drawn unchanged.
        if (cSystem.CardSortList == null || cSystem.CardSortList.Count == 0)
        {
            for (int i = 0; i < cSystem.PrefMgr.UserData.UserCard.Data.Length; i++)
            {
                cSystem.CardSortList.Add(cSystem.PrefMgr.UserData.UserCard.Data[i]);

                // Indexing CardSortList with i matches the card just added only because the list
                // started empty, so position i corresponds to UserCard.Data[i].
                cServerConnectManager.cTrainCardData cardData = cSystem.DatabaseMgr.GetTrainInfo(cSystem.CardSortList[i].train_card_id);
                cSortData states = new cSortData();
                states.UserCardID = cSystem.CardSortList[i].user_train_card_id;
                states.Type = cardData.card_type;
                states.Id = cardData.id;
                cSystem.SortData.Add(states);
            }

            // The freshly copied list is put into newest-first order before drawing, which is the
            // default sort shown on the label.
            SortGetDate();
        }

        for (int i = 0; i < cSystem.CardSortList.Count; i++)
        {
            // One icon is created per list entry. j copies i because a C# for-loop variable is
            // shared across iterations, and without the copy every listener would see the final
            // value.
            var obj = GameObject.Instantiate( m_CardIconPrefab );
            cServerConnectManager.cReceiveGetCard.cTrainCardGetData mca = cSystem.CardSortList[i];
            var j = i;
            var btn = obj.GetComponent<Button>();
            btn.onClick.AddListener( () => { OnClickCardIcon( j ); } );

            // Stores the list position on the icon; TouchPopup reads it back from the touched
            // object.
            obj.AddComponent<cSetCardId>().CardIdx = i;
            obj.GetComponent<cCardIcon>().SetCardData( mca, false );

            obj.transform.SetParent(content.transform, false);

            // Adds a LayoutElement if the prefab lacks one and fixes each icon at 140 by 140 so
            // the container's layout sizes every cell the same.
            var layout = obj.GetComponent<LayoutElement>();
            if ( !layout )
            {
                layout = obj.AddComponent<LayoutElement>();
            }
            layout.preferredHeight = layout.minHeight = 140.0f;
            layout.preferredWidth = layout.minWidth = 140.0f;

            m_SearchBtnAry.Add( obj );
        }
    }

    /// <summary>
    /// Routes an icon click by the FSM's current mode: in SelectList mode it selects the target, in
    /// MaterialList mode it selects a material with the card-id filter, and any other mode ignores
    /// the click.
    /// </summary>
    public void OnClickCardIcon( int idx )
    {
        if ( m_PmFsm == null )
        {
            return;
        }
        var mode = (eRemodelMode)m_PmFsm.FsmVariables.GetFsmInt( "RemodelMode" ).Value;
        switch ( mode )
        {
            case eRemodelMode.SelectList:
                OnSelectCradBtn( idx, true );
                break;
            case eRemodelMode.MaterialList:
                OnSelectMaterialBtn( idx, CARDID_STATE );
                break;
        }
    }




    //列車カードリストの描画非描画のステートを保存
    private void HideCardListState()
    {
        // Clearing this flag stops UpdateTrainSectionText, freezing label fades and icon lock
        // refreshes.
        m_bListFlag = false;
    }

    //列車カードリストの描画非描画のステートを保存
    private void ShowCardListState()
    {
        // Setting this flag lets Update animate the section labels and refresh icon locks every
        // frame.
        m_bListFlag = true;
    }

    /// <summary>
    /// 素材になる列車カードリスト経由　用の生成
    /// </summary>
    public void SetMaterialCardList()
    {
        // カード選択から
        if ( m_MstSelectTrainData != null )
        {
            // 通常カードなら
            if ( m_MstSelectTrainData.str_card_type == NOMAL_CARD_TYPE )
            {
                // 選択から
                if ( m_MstSelectTrainData.str_card_id == 0 )
                {
                    // A normal target whose str_card_id is 0 gets the unfiltered grid; a nonzero
                    // str_card_id on a normal target gets the type-filtered grid, and any other
                    // target, or no target at all, gets the card-id grid.
                    AllSelectOk();
                }
                // カードタイプ指定
                else
                {
                    SelectCardType();
                }
            }
            // BDカードなら
            else
            {
                // カードID指定
                SelectCardId();
            }
        }
        // 素材選択からなら
        else
        {
            // カードID指定
            SelectCardId();
        }
    }

    /// <summary>
    /// 素材クリック可
    /// </summary>
    private void AllSelectOk()
    {
        // Lays cards out five per row inside instances of the row prefab, whose children are
        // DeckImage0 to DeckImage4. Card i goes to row i / 5, slot i % 5; for example, 12 cards
        // give three rows with only slots 0 and 1 of the last row used.
        GameObject content = GameObject.Find("ChallengeDetailButtonAll");
        SearchBtnAry.Clear();
        m_FadeText.Clear();

        // Resetting to -1 makes the first row land on m_obj index 0 again.
        m_ObjCount = COUNT_INITIALIZE;

        if (content != null)
            DestroyChildObject(content.transform);

        int cell_width_count = 0;

        for (int i = 0; i < cSystem.CardSortList.Count; i++)
        {
            // Every fifth card, starting with card 0, starts a new row object.
            if ((i % CARD_WIDTH_MAX) == 0)
            {
                m_ObjCount++;
                m_obj[m_ObjCount % CARD_OBJ_MAX] = null;
                m_obj[m_ObjCount % CARD_OBJ_MAX] = (GameObject)Instantiate(prefabObj);
            }

            cServerConnectManager.cReceiveGetCard.cTrainCardGetData mca = cSystem.CardSortList[i];
            var j = i;
            int k = i % CARD_WIDTH_MAX;
            // Each slot's button reports its list index with ALLSELECT_STATE, so
            // OnSelectMaterialBtn applies only the deck and same-card checks.
            Button btn = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).gameObject.GetComponent<Button>();
            btn.onClick.AddListener( () => { OnSelectMaterialBtn( j, ALLSELECT_STATE ); } );
            // The deck badge frame starts hidden and is shown only by ShowListStatus for cards
            // that sit in a deck.
            GameObject obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).Find("Image_Frame").gameObject;
            m_AssetObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).gameObject;
            obj.SetActive(false);
            // The slot keeps the list position so that touch handlers can map the slot back to
            // CardSortList.
            m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).gameObject.GetComponent<cSetCardId>().CardIdx = i;

            // The row is added once for each card it holds, which keeps SearchBtnAry[i] aligned
            // with card i for the position step below.
            SearchBtnAry.Add(m_obj[m_ObjCount % CARD_OBJ_MAX]);


            RectTransform rt = SearchBtnAry[i].GetComponent<RectTransform>();
            Vector2 rtSize = rt.anchoredPosition;

            if ((i % CARD_WIDTH_MAX) == 0)
            {
                // Only the first card of a row positions it, at y equal to the row height times
                // the card index; with a height of 100, card 5 puts its row at y 500.
                rtSize.y = rt.sizeDelta.y * i;
                rt.localPosition = new Vector2(0, rtSize.y);
                // cell_width_count restarts at 0 with each row and then rises by one per card, so
                // it always equals k.
                cell_width_count = 0;

                Image cardimage;
                cardimage = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).gameObject.GetComponent<Image>();

                // Scans master ids 1 to GetTrainCardCount for the entry whose id matches the card;
                // this builder does not stop at the first match, so the scan always covers the
                // whole table.
                for (int mstcount = 1; mstcount <= cSystem.DatabaseMgr.GetTrainCardCount(); mstcount++)
                {
                    cServerConnectManager.cTrainCardData tmpData = cSystem.DatabaseMgr.GetTrainInfo(mstcount);
                    if (tmpData.id == cSystem.CardSortList[i].train_card_id)
                    {
                        //カード切り替え文字
                        CardSectionInfo section = new CardSectionInfo();
                        section.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).Find("TrainSectionName").gameObject;
                        // The first slot of each row rotates through three names, and the other
                        // slots use two, as set up below.
                        section.Num = 3;
                        section.ShowIdx = 0;
                        section.StationName = new string[section.Num];

                        for (int stationCount = 0; stationCount < section.Num; stationCount++)
                        {
                            if (stationCount == 0)
                                section.StationName[stationCount] = "環状線";
                            else if (stationCount == 1)
                                section.StationName[stationCount] = "大阪";
                            else
                                section.StationName[stationCount] = "博多";
                        }

                        m_FadeText.Add(section);

                        // The icon image is bound onto the slot object held in m_AssetObj, named
                        // from the master card_id.
                        string fileName = CARD_ICON_INITIAL + tmpData.card_id.ToString("D4");
                        cGraphicAutoBind.Create(m_AssetObj, CARD_ICON_FOLDER + "/" + fileName, fileName );
                    }
                }

                // Called once per card after the scan, whether or not a master entry matched.
                SetAllSelectImageColor(m_obj[m_ObjCount % CARD_OBJ_MAX], mca, k, obj, cardimage);
            }
            else
            {
                // Moves to the next slot in the current row, in step with k.
                cell_width_count++;
                Image cardimage;
                cardimage = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).gameObject.GetComponent<Image>();

                for (int mstcount = 1; mstcount <= cSystem.DatabaseMgr.GetTrainCardCount(); mstcount++)
                {
                    cServerConnectManager.cTrainCardData tmpData = cSystem.DatabaseMgr.GetTrainInfo(mstcount);
                    if (tmpData.id == cSystem.CardSortList[i].train_card_id)
                    {
                        CardSectionInfo section = new CardSectionInfo();
                        section.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).Find("TrainSectionName").gameObject;
                        section.Num = 2;
                        section.ShowIdx = 0;
                        section.StationName = new string[section.Num];

                        for (int stationCount = 0; stationCount < section.Num; stationCount++)
                        {
                            if (stationCount == 0)
                                section.StationName[stationCount] = "東西線";
                            else
                                section.StationName[stationCount] = "北陸線";
                        }

                        m_FadeText.Add(section);

                        string fileName = CARD_ICON_INITIAL + tmpData.card_id.ToString("D4");
                        cGraphicAutoBind.Create(m_AssetObj, CARD_ICON_FOLDER + "/" + fileName, fileName );
                    }
                }

                SetAllSelectImageColor(m_obj[m_ObjCount % CARD_OBJ_MAX], mca, k, obj, cardimage);
            }

            // Puts the row under the grid container with worldPositionStays false, so the local
            // position set above is kept.
            if (content != null)
                SearchBtnAry[i].transform.SetParent(content.transform, false);
        }

        // After the loop cell_width_count is the last used slot index, and adding 1 gives the
        // number of used slots in the final row.
        cell_width_count += 1;

        //1行分に満たない要素を空白で詰める
        if (cell_width_count != CARD_WIDTH_MAX)
        {
            // Hides the unused slots of the last row; for 7 cards the last row uses two slots, so
            // DeckImage2 to DeckImage4 are deactivated.
            for (int i = cell_width_count; i < CARD_WIDTH_MAX; i++)
            {
                GameObject obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + i).gameObject;
                obj.SetActive(false);
            }
        }
    }

    // 全カード選択可のときのカード表示
    private void SetAllSelectImageColor(GameObject obj, cServerConnectManager.cReceiveGetCard.cTrainCardGetData card, int idx, GameObject objImageFrame, Image image)
    {
        //改造を行うカードと同じカードのｉｄならグレーアウトし、デッキに入っていればデッキ番号を表示
        if (m_AfterTrainData.user_train_card_id == card.user_train_card_id)
        {
            // The remodel target itself is always greyed (100 of 255 per channel) so it cannot
            // look selectable as its own material, and it gets a deck badge only when it is also
            // in a deck.
            image.color = new Color32( 100, 100, 100, 255);
            foreach (int cradID in cSystem.CardIdList)
            {
                if (cradID == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else
        {
            // Any other card is greyed and badged only when it appears in CardIdList.
            foreach (int cradID in cSystem.CardIdList)
            {
                //デッキにカードがつけられていたらグレーアウトとデッキ番号を表示
                if (cradID == card.user_train_card_id)
                {
                    image.color = new Color32( 100, 100, 100, 255);
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 列車素材リストから作成時のカード描画
    /// </summary>
    private void SelectCardType()
    {
        // Uses the same row layout as AllSelectOk, but slots report TYPESELECT_STATE and each card
        // stops scanning at its first master match.
        GameObject content = GameObject.Find("ChallengeDetailButtonAll");
        SearchBtnAry.Clear();

        m_FadeText.Clear();

        m_ObjCount = COUNT_INITIALIZE;

        if (content != null)
            DestroyChildObject(content.transform);

        int cell_width_count = 0;

        for (int i = 0; i < cSystem.CardSortList.Count; i++)
        {
            if ((i % CARD_WIDTH_MAX) == 0)
            {
                m_ObjCount++;
                m_obj[m_ObjCount % CARD_OBJ_MAX] = null;
                m_obj[m_ObjCount % CARD_OBJ_MAX] = (GameObject)Instantiate(prefabObj);
            }

            cServerConnectManager.cReceiveGetCard.cTrainCardGetData mca = cSystem.CardSortList[i];
            var j = i;
            int k = i % CARD_WIDTH_MAX;
            Button btn = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).gameObject.GetComponent<Button>();
            btn.onClick.AddListener( () => { OnSelectMaterialBtn( j, TYPESELECT_STATE ); } );
            GameObject obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).Find("Image_Frame").gameObject;
            m_AssetObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).gameObject;
            obj.SetActive(false);
            m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).gameObject.GetComponent<cSetCardId>().CardIdx = i;

            SearchBtnAry.Add(m_obj[m_ObjCount % CARD_OBJ_MAX]);


            RectTransform rt = SearchBtnAry[i].GetComponent<RectTransform>();
            Vector2 rtSize = rt.anchoredPosition;

            if ((i % CARD_WIDTH_MAX) == 0)
            {
                rtSize.y = rt.sizeDelta.y * i;
                rt.localPosition = new Vector2(0, rtSize.y);
                cell_width_count = 0;

                Image cardimage;
                cardimage = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).gameObject.GetComponent<Image>();

                for (int mstcount = 1; mstcount <= cSystem.DatabaseMgr.GetTrainCardCount(); mstcount++)
                {
                    cServerConnectManager.cTrainCardData tmpData = cSystem.DatabaseMgr.GetTrainInfo(mstcount);
                    if (tmpData.id == cSystem.CardSortList[i].train_card_id)
                    {
                        //カード切り替え文字
                        CardSectionInfo section = new CardSectionInfo();
                        // A slash path in Transform.Find reaches the same child as the chained
                        // Find calls used in the other branches.
                        section.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count + "/TrainSectionName").gameObject;
                        section.Num = 3;
                        section.ShowIdx = 0;
                        section.StationName = new string[3];

                        for (int stationCount = 0; stationCount < section.Num; stationCount++)
                        {
                            if (stationCount == 0)
                                section.StationName[stationCount] = "環状線";
                            else if (stationCount == 1)
                                section.StationName[stationCount] = "大阪";
                            else
                                section.StationName[stationCount] = "博多";
                        }

                        m_FadeText.Add(section);

                        var cardFileName = CARD_ICON_INITIAL + tmpData.card_id.ToString( "D4" );
                        cGraphicAutoBind.Create( m_AssetObj, CARD_ICON_FOLDER + "/" + cardFileName, cardFileName );

                        // Colouring happens inside the match, so a card with no master entry keeps
                        // the prefab's default colour.
                        SetSelectTypeImageColor(tmpData, cardimage, mca, m_obj[m_ObjCount % CARD_OBJ_MAX], k, obj);

                        break;
                    }
                }
            }
            else
            {
                cell_width_count++;
                Image cardimage;
                cardimage = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).gameObject.GetComponent<Image>();

                for (int mstcount = 1; mstcount <= cSystem.DatabaseMgr.GetTrainCardCount(); mstcount++)
                {
                    cServerConnectManager.cTrainCardData tmpData = cSystem.DatabaseMgr.GetTrainInfo(mstcount);
                    if (tmpData.id == cSystem.CardSortList[i].train_card_id)
                    {
                        CardSectionInfo section = new CardSectionInfo();
                        section.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).Find("TrainSectionName").gameObject;
                        section.Num = 2;
                        section.ShowIdx = 0;
                        section.StationName = new string[section.Num];

                        for (int stationCount = 0; stationCount < section.Num; stationCount++)
                        {
                            if (stationCount == 0)
                                section.StationName[stationCount] = "東西線";
                            else
                                section.StationName[stationCount] = "北陸線";
                        }

                        m_FadeText.Add(section);

                        var cardFileName = CARD_ICON_INITIAL + tmpData.card_id.ToString( "D4" );
                        cGraphicAutoBind.Create( m_AssetObj, CARD_ICON_FOLDER + "/" + cardFileName, cardFileName );

                        SetSelectTypeImageColor(tmpData, cardimage, mca, m_obj[m_ObjCount % CARD_OBJ_MAX], k, obj);

                        break;
                    }
                }
            }

            if (content != null)
                SearchBtnAry[i].transform.SetParent(content.transform, false);
        }

        cell_width_count += 1;

        //1行分に満たない要素を空白で詰める
        if (cell_width_count != CARD_WIDTH_MAX)
        {
            for (int i = cell_width_count; i < CARD_WIDTH_MAX; i++)
            {
                GameObject obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + i).gameObject;
                obj.SetActive(false);
            }
        }
    }

    //カードタイプ指定
    private void SetSelectTypeImageColor(cServerConnectManager.cTrainCardData data, Image imageCard, cServerConnectManager.cReceiveGetCard.cTrainCardGetData card, GameObject obj, int idx, GameObject objImageFrame)
    {
        // The target itself is greyed first; if it is in a deck it also gets its badge, whatever
        // its type.
        if (m_AfterTrainData.user_train_card_id == card.user_train_card_id)
        {
            imageCard.color = new Color32( 100, 100, 100, 255);
            foreach (int cradID in cSystem.CardIdList)
            {
                if (cradID == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else if (m_MstSelectTrainData.card_type != data.card_type)
        {
            // A card whose master card_type differs from the target's is greyed, matching the
            // refusal in OnSelectMaterialBtn for TYPESELECT_STATE.
            imageCard.color = new Color32( 100, 100, 100, 255);
            foreach (int cradID in cSystem.CardIdList)
            {
                if (cradID == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else
        {
            // A card of the matching type is greyed only when it is in a deck, which
            // OnSelectMaterialBtn also refuses.
            foreach (int cradID in cSystem.CardIdList)
            {
                //デッキにカードがつけられていたらグレーアウトとデッキ番号を表示
                if (cradID == card.user_train_card_id)
                {
                    imageCard.color = new Color32( 100, 100, 100, 255);
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 列車素材リストから作成時のカード描画
    /// </summary>
    private void SelectCardId()
    {
        // Uses the same row layout as SelectCardType, but slots report CARDID_STATE and colouring
        // uses the card-id rule.
        GameObject content = GameObject.Find("ChallengeDetailButtonAll");
        SearchBtnAry.Clear();

        m_FadeText.Clear();

        m_ObjCount = COUNT_INITIALIZE;

        if (content != null)
            DestroyChildObject(content.transform);

        int cell_width_count = 0;

        for (int i = 0; i < cSystem.CardSortList.Count; i++)
        {
            if ((i % CARD_WIDTH_MAX) == 0)
            {
                m_ObjCount++;
                m_obj[m_ObjCount % CARD_OBJ_MAX] = null;
                m_obj[m_ObjCount % CARD_OBJ_MAX] = (GameObject)Instantiate(prefabObj);
            }

            cServerConnectManager.cReceiveGetCard.cTrainCardGetData mca = cSystem.CardSortList[i];
            var j = i;
            int k = i % CARD_WIDTH_MAX;
            Button btn = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).gameObject.GetComponent<Button>();
            btn.onClick.AddListener( () => { OnSelectMaterialBtn( j, CARDID_STATE ); } );
            GameObject obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).Find("Image_Frame").gameObject;
            m_AssetObj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).gameObject;
            obj.SetActive(false);
            m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + k).gameObject.GetComponent<cSetCardId>().CardIdx = i;

            SearchBtnAry.Add(m_obj[m_ObjCount % CARD_OBJ_MAX]);

            RectTransform rt = SearchBtnAry[i].GetComponent<RectTransform>();
            Vector2 rtSize = rt.anchoredPosition;

            if ((i % CARD_WIDTH_MAX) == 0)
            {
                rtSize.y = rt.sizeDelta.y * i;
                rt.localPosition = new Vector2(0, rtSize.y);
                cell_width_count = 0;

                Image cardimage;
                cardimage = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).gameObject.GetComponent<Image>();

                for (int mstcount = 1; mstcount <= cSystem.DatabaseMgr.GetTrainCardCount(); mstcount++)
                {
                    cServerConnectManager.cTrainCardData tmpData = cSystem.DatabaseMgr.GetTrainInfo(mstcount);
                    if (tmpData.id == cSystem.CardSortList[i].train_card_id)
                    {
                        //カード切り替え文字
                        CardSectionInfo section = new CardSectionInfo();
                        section.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).Find("TrainSectionName").gameObject;
                        section.Num = 3;
                        section.ShowIdx = 0;
                        section.StationName = new string[section.Num];

                        for (int stationCount = 0; stationCount < section.Num; stationCount++)
                        {
                            if (stationCount == 0)
                                section.StationName[stationCount] = "環状線";
                            else if (stationCount == 1)
                                section.StationName[stationCount] = "大阪";
                            else
                                section.StationName[stationCount] = "博多";
                        }

                        m_FadeText.Add(section);

                        var cardFileName = CARD_ICON_INITIAL + tmpData.card_id.ToString( "D4" );
                        cGraphicAutoBind.Create( m_AssetObj, CARD_ICON_FOLDER + "/" + cardFileName, cardFileName );

                        // Colours the cell from the matched master record, using the card-id rule
                        // in SetSelectIdImageColor.
                        SetSelectIdImageColor(tmpData, cardimage, mca, m_obj[m_ObjCount % CARD_OBJ_MAX], k, obj);

                        break;
                    }
                }
            }
            else
            {
                cell_width_count++;
                Image cardimage;
                cardimage = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).gameObject.GetComponent<Image>();

                for (int mstcount = 1; mstcount <= cSystem.DatabaseMgr.GetTrainCardCount(); mstcount++)
                {
                    cServerConnectManager.cTrainCardData tmpData = cSystem.DatabaseMgr.GetTrainInfo(mstcount);
                    if (tmpData.id == cSystem.CardSortList[i].train_card_id)
                    {
                        CardSectionInfo section = new CardSectionInfo();
                        section.Obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + cell_width_count).Find("TrainSectionName").gameObject;
                        section.Num = 2;
                        section.ShowIdx = 0;
                        section.StationName = new string[section.Num];

                        for (int stationCount = 0; stationCount < section.Num; stationCount++)
                        {
                            if (stationCount == 0)
                                section.StationName[stationCount] = "東西線";
                            else
                                section.StationName[stationCount] = "北陸線";
                        }

                        m_FadeText.Add(section);

                        var cardFileName = CARD_ICON_INITIAL + tmpData.card_id.ToString( "D4" );
                        cGraphicAutoBind.Create( m_AssetObj, CARD_ICON_FOLDER + "/" + cardFileName, cardFileName );

                        SetSelectIdImageColor(tmpData, cardimage, mca, m_obj[m_ObjCount % CARD_OBJ_MAX], k, obj);

                        break;
                    }
                }
            }

            if (content != null)
                SearchBtnAry[i].transform.SetParent(content.transform, false);
        }

        cell_width_count += 1;

        //1行分に満たない要素を空白で詰める
        if (cell_width_count != CARD_WIDTH_MAX)
        {
            for (int i = cell_width_count; i < CARD_WIDTH_MAX; i++)
            {
                GameObject obj = m_obj[m_ObjCount % CARD_OBJ_MAX].transform.Find("DeckImage" + i).gameObject;
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Greys out cards that OnSelectMaterialBtn would refuse under CARDID_STATE, so the grid shows
    /// which slots can be tapped.
    /// </summary>
    private void SetSelectIdImageColor(cServerConnectManager.cTrainCardData data, Image imageCard, cServerConnectManager.cReceiveGetCard.cTrainCardGetData card, GameObject obj, int idx, GameObject objImageFrame)
    {
        if (m_AfterTrainData.user_train_card_id == card.user_train_card_id)
        {
            imageCard.color = new Color32( 100, 100, 100, 255);
            foreach (int cradID in cSystem.CardIdList)
            {
                if (cradID == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else if (m_MstSelectTrainData != null && m_MstSelectTrainData.str_card_id != data.card_id)
        {
            imageCard.color = new Color32( 100, 100, 100, 255);
            foreach (int cradID in cSystem.CardIdList)
            {
                if (cradID == card.user_train_card_id)
                {
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
        else
        {
            foreach (int cradID in cSystem.CardIdList)
            {
                //デッキにカードがつけられていたらグレーアウトとデッキ番号を表示
                if (cradID == card.user_train_card_id)
                {
                    imageCard.color = new Color32( 100, 100, 100, 255);
                    ShowListStatus(obj, card.deck_flag, idx, objImageFrame);
                    break;
                }
            }
        }
    }

    //改造対象の列車カード選択
    public void OnSelectCradBtn( int idx, bool is_transition = true )
    {
        // Records the touched card's user id in shared state and keeps the owned-card record as
        // the remodel target used by every later check.
        cSystem.TouchCardListId = cSystem.CardSortList[idx].user_train_card_id;
        m_AfterTrainData = cSystem.CardSortList[idx];

        // Loads the target's master record and, when next_str_step is nonzero, the master record
        // of the step it remodels into.
        var data = cSystem.DatabaseMgr.GetTrainInfo(m_AfterTrainData.train_card_id);
        if (data != null)
        {
            m_MstSelectTrainData = data;
            cSystem.MstSelectData = data;
            if (m_MstSelectTrainData.next_str_step != 0)
            {
                m_MstNextTrainData = cSystem.DatabaseMgr.GetTrainInfo(m_MstSelectTrainData.next_str_step);
            }
        }

        // A target at str_step 5 or of the normal type returns here. m_AfterTrainData and the
        // master fields have already been updated, but RemoingStateFlag stays false and no FSM
        // event is sent.
        if (m_MstSelectTrainData != null)
        {
            //MAXまで育った列車であるか
            if (m_MstSelectTrainData.str_step == 5)
                return;

            //通常列車であるか
            if (m_MstSelectTrainData.card_type == NOMAL_CARD_TYPE)
                return;
        }

        // From here on, sorting rebuilds the material grid and TouchPopup sends REMONINGPOUUP2.
        cSystem.RemoingStateFlag = true;

        // トレインリスト選択時
        if ( is_transition )
        {
            // Callers pass false to update the selection and shared flag without advancing the
            // FSM.
            m_PmFsm.SendEvent( "REMONING" );
        }
    }

    //改造素材の列車カードを選べるボタン
    public void OnSelectMaterialBtn(int idx, int state)
    {
        // The touched id is recorded before any checks, so it changes even when the material is
        // refused below.
        cSystem.MaterialTouchIdx = cSystem.CardSortList[idx].user_train_card_id;

        // The last matching master entry becomes the material record; if none matches, the
        // previous material record stays.
        for (int mstcount = 1; mstcount <= cSystem.DatabaseMgr.GetTrainCardCount(); mstcount++)
        {
            cServerConnectManager.cTrainCardData tmpData = cSystem.DatabaseMgr.GetTrainInfo(mstcount);
            if (tmpData != null && tmpData.id == cSystem.CardSortList[idx].train_card_id)
            {
                m_MstMarialTrainData = tmpData;
            }
        }

        // A card placed in any deck cannot be used as material, so the handler returns without
        // sending an event.
        foreach (int cardID in cSystem.CardIdList)
        {
            //デッキにカードがつけられていたら飛ばす
            if (cardID == cSystem.CardSortList[idx].user_train_card_id)
            {
                return;
            }
        }

        //改造を行うカードと同じカードのｉｄなら飛ばす
        if (m_AfterTrainData.user_train_card_id == cSystem.CardSortList[idx].user_train_card_id)
        {
            // The remodel target cannot also be its own material.
            return;
        }

        //タイプ指定かカードID指定なら
        if (m_MstMarialTrainData != null)
        {
            // The type filter applies only under TYPESELECT_STATE, and the card-id filter only
            // under CARDID_STATE with a target selected; ALLSELECT_STATE passes straight to
            // acceptance.
            if (state == TYPESELECT_STATE)
            {
                if (m_MstSelectTrainData.card_type != m_MstMarialTrainData.card_type)
                {
                    return;
                }
            }
            else if (state == CARDID_STATE && m_MstSelectTrainData != null && m_MstSelectTrainData.str_card_id != m_MstMarialTrainData.card_id)
            {
                return;
            }
        }

        // Only an accepted material sets the state flag and opens the material popup through the
        // FSM.
        m_bStateFlag = true;
        m_PmFsm.SendEvent("REMONIGPOPUPPARTS");
    }

    //改造デッキの右下に描画される数字
    public void ShowListStatus(GameObject obj, int DeckID, int idx, GameObject objImageFrame)
    {
        // Shows the badge frame and picks the deck number sprite for decks 1 to 3; any other
        // deck_flag leaves whatever sprite the frame already had.
        objImageFrame.SetActive(true);
        Image image = objImageFrame.transform.Find("Image").gameObject.GetComponent<Image>();
        switch (DeckID)
        {
            case 1:
                image.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_01");
                break;

            case 2:
                image.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_02");
                break;

            case 3:
                image.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_03");
                break;

            default:
                break;
        }
    }

    //列車改造状態通知フラグ
    public void TouchPopup(GameObject obj)
    {
        // Stores the touched slot's list position and picks the FSM event from RemoingStateFlag:
        // the target popup before a target is fixed, the second popup after.
        cSystem.TouchCardListId = obj.GetComponent<cSetCardId>().CardIdx;

        if ( !cSystem.RemoingStateFlag )
        {
            cSystem.SceneCtrl.Scene.OnEmitSound_Decide();
            //素材選択なら改造リストポップアップを表示
            m_PmFsm.SendEvent("REMODEINGPOPUP");
        }
        else
        {
            cSystem.SceneCtrl.Scene.OnEmitSound_Decide();
            m_PmFsm.SendEvent("REMONINGPOUUP2");
        }
    }

    private void OnSetCard()
    {
        // SelectedLongPressTrainID is a position in CardSortList; out-of-range values do nothing,
        // so a stale index after a rebuild cannot read past the list.
        if ( SelectedLongPressTrainID < 0 || SelectedLongPressTrainID >= cSystem.CardSortList.Count )
        {
            return;
        }
        var cardData = cSystem.CardSortList[SelectedLongPressTrainID];
        if ( cardData == null )
        {
            return;
        }
        var data = cSystem.DatabaseMgr.GetTrainInfo( cardData.train_card_id );
        if ( data == null )
        {
            return;
        }
        // The card panel is forced to its front face only when it is first opened, so paging with
        // the arrows keeps the current face.
        if ( !m_TrainCard.GetActive() )
        {
            m_TrainCard.GetComponent<cTrainCard>().ShowFront();
        }
        m_TrainCard.GetComponent<cTrainCard>().Setup
        (
            data:		        data, 
            card:               cardData, 
            cbok:               null, 
            cbflip:             null, 
            cbleft:             () => 
                                {
                                    // Paging left wraps around; with 8 cards, moving left from
                                    // index 0 gives -1, which becomes 7, and the card view is set
                                    // up again for that entry.
                                    SelectedLongPressTrainID--;
                                    while( SelectedLongPressTrainID < 0 )
                                    {
                                        SelectedLongPressTrainID += cSystem.CardSortList.Count;
                                    }
                                    OnSetCard();
                                }, 
            cbright:            () => 
                                {
                                    // Paging right wraps the same way; with 8 cards, index 7
                                    // becomes 8 and then 0.
                                    SelectedLongPressTrainID++;
                                    while( SelectedLongPressTrainID >= cSystem.CardSortList.Count )
                                    {
                                        SelectedLongPressTrainID -= cSystem.CardSortList.Count;
                                    }
                                    OnSetCard();
                                }, 
            museumMode:           false
        );
    }

    // ドロップダウン
    public void OnClickDropdown( GameObject go )
    {
        // Reads the dropdown's selected index as the sort type, which must be 0 or 1 for Listing
        // or MatirialListing to do anything.
        m_SortType = go.GetComponent<Dropdown>().value;

        // The shared flag decides which grid is rebuilt: the target list before a target is fixed,
        // the material grid after.
        if(!cSystem.RemoingStateFlag)
            Listing();
        else
            MatirialListing();
    }

    //改造並び替えボタン
    public void OnSortButton()
    {
        GameObject sortObj;
        // Finds the sort button of whichever list is on screen, checking the target list first;
        // with neither present there is nothing to sort.
        if (GameObject.Find("RemodeingTrainList") != null)
        {
            sortObj = GameObject.Find("RemodeingTrainList/SortButton");
        }
        else if (GameObject.Find("RemodeingMaterialTrainList") != null)
        {
            sortObj = GameObject.Find("RemodeingMaterialTrainList/SortButton");
        }
        else
        {
            return;
        }
        GameObject TextSortObj = sortObj.transform.Find("text_sort_type").gameObject;
        Text text = TextSortObj.gameObject.GetComponent<Text>();
        // The current sort index is recovered from the label text; if the text matches no entry in
        // m_SortButtonName, no popup opens.
        for (int i = 0; i < m_SortButtonName.Length; i++)
        {
            if (text.text == m_SortButtonName[i])
            {
                // Opens the shared sort popup on the sibling component with the current index
                // preselected and OnClickDropdown as the callback.
                this.gameObject.GetComponent<cGrageOrganization2>().pSortPopup.Open(i, "ならべかえの設定", OnClickDropdown, m_SortButtonName);
                break;
            }
        }
    }

    public void OnClickDropdown( int sortType, long type = 0L )
    {
        // Mirrors the choice into the FSM's ListSortType so the FSM can restore it, then rebuilds
        // the active list.
        m_SortType = sortType;

        if ( m_PmFsm )
        {
            m_PmFsm.FsmVariables.GetFsmInt("ListSortType").Value = m_SortType;
        }
        if(!cSystem.RemoingStateFlag)
            Listing();
        else
            MatirialListing();

        GameObject sortObj;
        if (GameObject.Find("RemodeingTrainList") != null)
        {
            sortObj = GameObject.Find("RemodeingTrainList/SortButton");
        }
        else if (GameObject.Find("RemodeingMaterialTrainList") != null)
        {
            sortObj = GameObject.Find("RemodeingMaterialTrainList/SortButton");
        }
        else
        {
            return;
        }
        GameObject TextSortObj = sortObj.transform.Find("text_sort_type").gameObject;
        Text text = TextSortObj.gameObject.GetComponent<Text>();
        // sortType indexes m_SortButtonName directly, so only 0 and 1 are valid here.
        text.text = m_SortButtonName[sortType]; ;
    }

    //ドロップダウンリスト選択時に呼ばれるメソッド
    private void Listing()
    {
        // Card order sorts by date first, then by train card id; SortType is not called here.
        switch (m_SortType)
        {
            //入手順
            case 0:
                // The newest-first order is also the base of the card order in case 1.
                SortGetDate();
                SetCardList();
                break;
            //カード順
            case 1:
                SortGetDate();
                // LINQ OrderBy is stable, so cards with the same train_card_id keep their
                // newest-first order from SortGetDate.
                var byCard = cSystem.CardSortList.OrderBy(c => c.train_card_id).ToList();
                // The contents are replaced in place rather than assigning a new list, so every
                // holder of the shared cSystem.CardSortList sees the new order.
                cSystem.CardSortList.Clear();
                cSystem.CardSortList.AddRange(byCard);
                SetCardList();
                break;

            default:
                break;
        }
    }

    //改造対象のリスト作り直し
    private void MatirialListing()
    {
        // Same ordering as Listing, but the material grid is rebuilt through SetMaterialCardList,
        // so the target filters still apply.
        switch (m_SortType)
        {
            //入手順
            case 0:
                SortGetDate();
                SetMaterialCardList();
                break;
            //カード順
            case 1:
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

    // 入手順で並び替え
    private void SortGetDate()
    {
        // Orders by user card id, then by the get_date string, and reverses the result, leaving
        // the largest get_date first; String.Compare compares the strings as text, not as parsed
        // dates.
        cSystem.CardSortList.Sort(
           (a, b) => a.user_train_card_id - b.user_train_card_id
        );
        cSystem.CardSortList.Sort((mca1, mca2) => {
            return String.Compare(mca1.get_date, mca2.get_date);
        });
        cSystem.CardSortList.Reverse();
    }

    //カテゴリー毎で並べる
    private void SortType(int id)
    {
        // Starts from the newest-first order, then sorts SortData by Id and then by Type, and
        // moves every entry whose Type equals id to the front.
        SortGetDate();

        cSystem.SortData.Sort(
            (a, b) => a.Id - b.Id
        );

        // paramで指定したcategoryをリストの前に並び変える
        cSystem.SortData.Sort(
            (a, b) => a.Type - b.Type
        );

        // Partitioning keeps each group's Type-sorted order, so the requested type comes first and
        // the other types follow.
        List<cSortData> type = new List<cSortData>();
        List<cSortData> notType = new List<cSortData>();
        for (int i = 0; i < cSystem.SortData.Count; i++)
        {
            if (cSystem.SortData[i].Type == id)
            {
                type.Add(cSystem.SortData[i]);
            }
            else
            {
                notType.Add(cSystem.SortData[i]);
            }
        }
        cSystem.SortData.Clear();
        cSystem.SortData.AddRange(type);
        cSystem.SortData.AddRange(notType);

        // CardSortList is rebuilt in SortData order by matching user card ids; a card with no
        // SortData entry is left out of the result.
        List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> cartSortData = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();
        for (int i = 0; i < cSystem.SortData.Count; i++)
        {
            for (int j = 0; j < cSystem.CardSortList.Count; j++)
            {
                if (cSystem.SortData[i].UserCardID == cSystem.CardSortList[j].user_train_card_id)
                {
                    cartSortData.Add(cSystem.CardSortList[j]);
                    break;
                }
            }
        }

        cSystem.CardSortList.Clear();
        cSystem.CardSortList.AddRange(cartSortData);
    }

    private void Update()
    {
        // Runs every frame; the work is gated by m_bListFlag inside.
        UpdateTrainSectionText();
    }

    /// <summary>
    /// 列車カードの区間名テキストのフェード更新
    /// </summary>
    private void UpdateTrainSectionText()
    {
        //列車カードリストが描画されているとき
        if (m_bListFlag == true)
        {
            //フェードフラグがFALSEならフェードアウト
            if (m_bFadeFlag == false)
            {
                // Alpha falls by three per second, so a full fade-out from 1 to 0 takes about a
                // third of a second.
                m_Alfa -= Time.deltaTime * FADE_TIME;

                for (int i = 0; i < m_FadeText.Count; ++i)
                {
                    var obj = m_FadeText[i].Obj;
                    if (obj != null)
                    {
                        var text = obj.GetComponent<Text>();
                        text.color = new Color(255.0f, 0.0f, 0.0f, m_Alfa);

                        // At zero alpha each label steps to its next name, wrapping by Num; with
                        // three names the index goes 0, 1, 2, 0, and the fade direction flips.
                        if (m_Alfa <= 0.0f)
                        {
                            m_FadeText[i].ShowIdx++;

                            if (m_FadeText[i].ShowIdx >= m_FadeText[i].Num)
                                m_FadeText[i].ShowIdx = 0;

                            text.text = m_FadeText[i].StationName[m_FadeText[i].ShowIdx];

                            // The flag flips inside the loop, but every label in the same pass
                            // still changes text because the check reads m_Alfa, which is shared.
                            m_bFadeFlag = true;
                        }
                    }
                }
            }
            else
            {
                // Fading in adds Time.fixedDeltaTime times three per frame, and the direction
                // flips back once alpha reaches 1.
                m_Alfa += Time.fixedDeltaTime * FADE_TIME;

                for (int i = 0; i < m_FadeText.Count; ++i)
                {
                    var obj = m_FadeText[i].Obj;
                    if (obj != null)
                    {
                        var text = obj.GetComponent<Text>();
                        text.color = new Color(255.0f, 0.0f, 0.0f, m_Alfa);

                        if (m_Alfa >= 1.0f)
                        {
                            m_bFadeFlag = false;
                        }
                    }
                }
            }

            // Refreshes the lock state of every target-list icon each frame while the list is
            // shown.
            foreach (GameObject searchBtn in m_SearchBtnAry)
            {
                cCardIcon cardIconScript = searchBtn.GetComponent<cCardIcon>();
                if (cardIconScript != null)
                {
                    cardIconScript.UpdateLock();
                }
            }
        }
    }

    private void DestroyChildObject(Transform parentTransform)
    {
        // Children are collected first because destroying them while enumerating the Transform
        // would change the set being enumerated.
        List<GameObject> childObjList = new List<GameObject>();
        foreach (Transform childObj in parentTransform)
        {
            childObjList.Add(childObj.gameObject);
        }
        for (int i = 0; i < childObjList.Count; i++)
        {
            // DestroyImmediate removes the old children at once instead of at the end of the
            // frame, so the grid built next in the same frame does not sit beside them.
            GameObject.DestroyImmediate(childObjList[i]);
        }
    }
}
