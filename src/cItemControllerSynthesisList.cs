/*
 * Builds and drives a scrolling list of the player's train cards for synthesis, in one of two
 * modes: picking a base card or picking a material card for the base picked before. CreateSortData
 * filters the owned cards into the shared cSystem.CardSortList and SortData. SortItems then
 * filters that list by a region and card-type bitmask and refreshes the rows. Clicks write the
 * chosen ids into cSystem and the cRemodeling owner, then move the scene state machine on. The
 * base choice (TouchCardListId) must be made before material mode or SynthesisPopupSetting can use
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Library.Common;

/// <summary>
/// リストで表示するコンポーネント アイテム選択コンポーネント
/// </summary>
[AddComponentMenu("Scripts/Behaviour/Object/ItemController/ItemController RemodelingList")]
[RequireComponent(typeof(cInfiniteScroll))]
public class cItemControllerSynthesisList : cItemControllerLimited
{
	/// <summary>
	/// Caption passed to the sort popup when OnSortButton_Clicked opens it.
	/// </summary>
	private static readonly string SORT_CAPTION_NAME = "ならべかえの設定";		// ソートを行うウィンドウ名

	/// <summary>
	/// OnSetRemodelingList writes these -1 values into the selected base ids to mean nothing is
	/// picked yet.
	/// </summary>
	public static readonly int SELECTED_TRAIN_CARD_ID_NONE = -1;				// 車両IDなしを表す数値
	public static readonly int SELECTED_CARD_ID_NONE = -1;						// カードIDなしを表す数値
	/// <summary>
	/// Serif record read in CreateSortData for the empty-list message in base mode; if it is
	/// missing, a text naming this id is shown instead.
	/// </summary>
	public static readonly int TRAIN_LIST_SERIF_DATA_ID = 131;					// 車両一覧のシリフID

	/// <summary>
	/// リストのタイプ
	/// </summary>
	public enum	eListType
	{
		/// <summary>
		/// Each label is also the state name passed to TransitionFSM at the end of OnItem_Clicked,
		/// so a click in base mode goes to the SYNTHESIS state and one in material mode goes to
		/// SYNTHESISPOPUPPARTS.
		/// </summary>
		[LabeledEnum("SYNTHESIS")] 						BaseSelect,					//!< 車両選択
		[LabeledEnum("SYNTHESISPOPUPPARTS")]				MaterialSelect,				//!< 合成素材の選択
	}

	/// <summary>
	/// 並び替え方式の選択肢
	/// </summary>
	private enum eSortType
	{
		/// <summary>
		/// These labels are written to the sort button, and OnSortButton_Clicked matches the button
		/// text against them, so the button must show one of them for the popup to open.
		/// </summary>
		[LabeledEnum(@"入手順")]				Obtain,						//!< 入手順
		[LabeledEnum(@"カード順")]				Card,						//!< カード順
	}

	[SerializeField]
	[Header("固有情報")]
	[Tooltip("タイトルテキスト")]
	private Text						m_TitleText		= null;							//!< タイトルテキスト

	[SerializeField]
	[Tooltip("説明テキスト")]
	private Text						m_ExplaneText	= null;							//!< 説明テキスト

	[SerializeField]
	[Tooltip("確認画面")]
	private cTinyPopup					m_ConfirmTarget	= null;							//!< 確認画面

	[SerializeField]
	[Tooltip("基本クラス")]
	private cRemodeling					m_Remodeling				= null;				//!< 基本クラス

	[SerializeField]
	[Tooltip("アイテム無し時表示テキスト")]
	private GameObject					m_ListEmptyText				= null;				//!< アイテム無し時表示テキスト

	[SerializeField]
	private GameObject					m_SynthesisPopup			= null;				//!< 最終合成初回ポップ
	[SerializeField]
	private GameObject					m_SynthesisPopupGuard		= null;				//!< 最終合成初回ポップ外タップ防止用ガード
	[SerializeField]
	private GameObject					m_SynthesisPopupButton		= null;				//!< 最終合成初回ポップボタン

	[SerializeField]
	private Sprite[]					m_PowerIconSprites			= new Sprite[2];	//!< 通常/スペシャル電力のアイコン

	[SerializeField]
	private Transform					m_ListItems					= null;				//!< リストのアイテム一覧

	// ソート情報
	[SerializeField]
	[Header("ソート情報")]
	[Tooltip("ボタンのソート種別文字")]
	private Text						m_SortButtonText = null;							//!< ボタンのソート種別文字

	[SerializeField]
	[Tooltip("ポップアップ複製元")]
	private cSortPopup2					m_SortPopup = null;									//!< ポップアップ複製元

	[SerializeField]
	[Tooltip("ポップアップ複製先")]
	private Canvas						m_SortPopupTarget = null;							//!< ポップアップ複製先

	/// <summary>
	/// Made from m_SortPopup on the first sort click and parented under m_SortPopupTarget; later
	/// clicks reuse the same instance.
	/// </summary>
	private cSortPopup2					m_SortPopupClone = null;							//!< スポートポップアップ複製

	private string[]					m_SortNames;										//!< ソート名称一覧
	private eSortType					m_SortType = eSortType.Obtain;						//!< ソートの種別
	private eListType					m_ListType					= eListType.BaseSelect;	//!< リスト種別

	/// <summary>
	/// Bitmask tested against each card's prefecture_id and card-type bit in SortItems; the
	/// starting value sets all of the low 32 bits, so at first no card is filtered out by area.
	/// </summary>
	private long						m_AreaType					= 0xFFFFFFFFL;			//!< リストの絞込対象
	/// <summary>
	/// Holds the mask from before the latest SortItems call, so SortItems can tell whether the
	/// filter changed.
	/// </summary>
	private long						m_AreaTypePre;										//!< 更新前リストの絞込対象

	// 選択中の車両ID
	public int SelectedBaseTrainID { get; private set; }
	// 選択中のカードID
	public int SelectedBaseCardID { get; private set; }

	public eListType	ListType	{ get { return this.m_ListType; } }
	/// <summary>
	/// Labels are built in enum declaration order; the popup hands back an index that SortItems
	/// casts to eSortType, so this order must match the enum.
	/// </summary>
	private string[]	SortNames	{ get {								//!< ソート情報プロパティ
			if( this.m_SortNames != null ) {
				return this.m_SortNames;
			}

			List<string>	write_text	= new List<string>();
			foreach( eSortType sort in Enum.GetValues( typeof( eSortType ) ) ) {
				write_text.Add( LabeledEnumAttribute.GetLabel( sort ) );
			}

			return write_text.ToArray();
		}
	}

	/// <summary>
	/// リスト生成モード
	/// </summary>
	private void SetListType_BaseSelect()
	{
		this.m_ListType				= eListType.BaseSelect;
		this.m_TitleText.text		= "車両の合成";
		this.m_ExplaneText.text		= "合成する車両を選んでください。";
	}

	/// <summary>
	/// リスト合成素材モード
	/// </summary>
	private void SetListType_MaterialSelect()
	{
		this.m_ListType				= eListType.MaterialSelect;
		this.m_TitleText.text		= "合成素材の選択";
		this.m_ExplaneText.text		= "素材にする車両を選んでください。";

	}

	/// <summary>
	/// ソート対象として、リストに表示するアイテム一覧を作成する
	/// </summary>
	/// <param name="sort_flag">作成後にソートを行うか</param>
	private void CreateSortData( bool sort_flag = true )
	{
		// Does nothing and leaves the previous list untouched if any link in the user card data
		// chain is null.
		if( cSystem.PrefMgr == null || cSystem.PrefMgr.UserData == null ||  cSystem.PrefMgr.UserData.UserCard == null || cSystem.PrefMgr.UserData.UserCard.Data == null ) {
			return;
		}

		cSystem.CardSortList.Clear();
		cSystem.SortData.Clear();

		// In material mode this takes the master train_card_id of the card chosen as the base
		// (matched by TouchCardListId); it stays 0 if no owned card matches.
		int		old_checkid		= 0;
		if( this.m_ListType == eListType.MaterialSelect ) {
			// 素材の場合、タッチした車両の情報を取得して、その派生カードをリストに表示する
			foreach( cServerConnectManager.cReceiveGetCard.cTrainCardGetData card_data in cSystem.PrefMgr.UserData.UserCard.Data ) {
				if( cSystem.TouchCardListId != card_data.user_train_card_id ) {
					continue;
				}
				old_checkid		= card_data.train_card_id;
				break;
			}
		}

		// The same user card data is scanned once for each mode; each surviving card adds one
		// entry to CardSortList and one to SortData, so the two lists stay parallel.
		foreach( cServerConnectManager.cReceiveGetCard.cTrainCardGetData card_data in cSystem.PrefMgr.UserData.UserCard.Data ) {
			cServerConnectManager.cTrainCardData	train		= cSystem.DatabaseMgr.GetTrainInfo( card_data.train_card_id );

			// In base mode a card is kept only if it is an evolution origin and at least one other
			// owned card forms an evolution pair with it; the inner scan is quadratic in the
			// number of owned cards.
			if( this.m_ListType == eListType.BaseSelect ) {
				// ベース車両
				if( cSystem.DatabaseMgr.CheckCardEvolutionOrigin( train.card_id ) == false ) {
					continue;
				}

				bool	tapable = false;
				foreach( cServerConnectManager.cReceiveGetCard.cTrainCardGetData material_card_data in cSystem.PrefMgr.UserData.UserCard.Data ) {
					// Reference comparison, so a card is never counted as its own material even if
					// the player owns a duplicate of the same train.
					if( card_data == material_card_data ) {
						continue;
					}

					cServerConnectManager.cTrainCardData	material_train			= cSystem.DatabaseMgr.GetTrainInfo( material_card_data.train_card_id );
					cServerConnectManager.cCardEvolutions	evolutions				= cSystem.DatabaseMgr.GetCardEvolutionDstCardId( train.card_id, material_train.card_id );

					if( evolutions != null ) {
						tapable = true;
						break;
					}
				}

				if( tapable == false ) {
					continue;
				}

			} else if( this.m_ListType == eListType.MaterialSelect ) {
				// 素材
				if( cSystem.TouchCardListId == card_data.user_train_card_id ) {
					continue;
				}

				// In material mode the touched base card is skipped, and a card is kept only when
				// an evolution is found for (base, this card) and the card is not in any saved
				// deck.
				cServerConnectManager.cTrainCardData	oldtrain		= cSystem.DatabaseMgr.GetTrainInfo( old_checkid );
				if( cSystem.DatabaseMgr.GetCardEvolutionDstCardId( oldtrain.card_id, train.card_id ) == null ) {
					continue;
				}

				// Stays -1 unless the card's user id is found in some deck slot; the break after
				// the inner loop stops the outer search at the first deck that holds it.
				int		deckno	= -1;
				// デッキに登録されているカードを探す
				for( int i = 0; i < cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length; ++i )
				{
					for( int j = 0; j < cSystem.PrefMgr.UserData.Deck.DeckSaveData[ i ].train_card_ids.Length; ++j )
					{
						if( cSystem.PrefMgr.UserData.Deck.DeckSaveData[ i ].train_card_ids[ j ] == card_data.user_train_card_id )
						{
							deckno		= i;
							break;
						}
					}
					if( deckno != -1 ) {
						break;
					}
				}
				if( deckno != -1 ) {
					continue;
				}
			}

			cSortData	sort		= new cSortData();

			// UserCardID is filled with the master train_card_id, not the per-player
			// user_train_card_id.
			sort.UserCardID			= card_data.train_card_id;
			sort.Type				= train.card_type;
			sort.Id					= train.id;

			cSystem.CardSortList.Add( card_data );
			cSystem.SortData.Add( sort );
		}

		// An empty result shows the placeholder object; in base mode its text comes from the serif
		// table, with escape sequences such as \n turned into real characters by Regex.Unescape.
		if( cSystem.SortData.Count == 0 ) {
			this.m_ListEmptyText.SetActive( true );
			Text	textui	= this.m_ListEmptyText.GetComponent<Text>();

			if( this.m_ListType == eListType.BaseSelect ) {
				cServerConnectManager.cSerifData	serif	= cSystem.DatabaseMgr.GetSerifData( TRAIN_LIST_SERIF_DATA_ID );
				if( serif == null ) {
					textui.text		= "ID" + TRAIN_LIST_SERIF_DATA_ID + "のテキストがありません";
				} else {
					textui.text		= Regex.Unescape( serif.serif_body );
				}
			} else if( this.m_ListType == eListType.MaterialSelect ) {
				textui.text		= "合成に使える車両を所持しておりません。";
			}
		} else {
			this.m_ListEmptyText.SetActive( false );
		}

		// The default path forces SortItems so the list is filtered even if neither the sort type
		// nor the mask has changed.
		if( sort_flag == true ) {
			SortItems( this.m_SortType, this.m_AreaType, true );
		}
	}

	/// <summary>
	/// すべて表示しなおす
	/// </summary>
	private void	ReupdateAllItem()
	{
		// Includes inactive children, so rows hidden earlier are re-evaluated; a row is switched
		// on when its update returns true, and rows that return false are left in whatever state
		// they already had.
		cRemodelingListItem[]		items		= GetComponentsInChildren<cRemodelingListItem>( true );
		if( items != null ) {
			foreach( cRemodelingListItem item in items ) {
				if( item.OnUpdateItem( this, item.ItemNo ) == true ) {
					item.gameObject.SafeSetActivate( true );
				}
			}
		}
	}

	/// <summary>
	/// リスト内容のソートを行う
	/// </summary>
	/// <param name="sort_type">ソートタイプ</param>
	private void SortItems( eSortType sort_type, long check_type, bool fource = false )
	{
		// The old mask is saved before the new one is stored, so the check below compares the
		// previous filter with the requested one.
		this.m_AreaTypePre		= this.m_AreaType;
		this.m_AreaType			= check_type;

		// Without force, an unchanged sort type and mask skip all work, including the refilter of
		// a freshly rebuilt CardSortList.
		if( (this.m_SortType == sort_type) && ( this.m_AreaTypePre == this.m_AreaType ) && (fource == false) ) {
			return;
		}

		this.m_SortType			= sort_type;
		
		// Indexed by the master card_type (0 to 4). Entry 0 is zero, so a card of type 0 always
		// fails the type test below, whatever the mask.
		long[]		card_type		= {
			0x0000L,					// 0:指定なし
			0x10000L,					// 1:通常
			0x20000L,					// 2:支援
			0x40000L,					// 3:妨害
			0x80000L,					// 4:技
		};

        if(m_SortButtonText)
		m_SortButtonText.text		= LabeledEnumAttribute.GetLabel( sort_type );

		// The ordering key depends on m_SortType: train_card_id for Card order and get_date for
		// Obtain order.
		cSystem.CardSortList.Sort( n => n.user_train_card_id );
		cServerConnectManager.cReceiveGetCard.cTrainCardGetData[]	outcards		= cSystem.CardSortList.ToArray();

		if( this.m_SortType == eSortType.Card ) {
			outcards.OrderDescending( n => n.train_card_id );
		} else {
			outcards.OrderDescending( n => n.get_date );
		}

		List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>	touchcard	= new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();
		foreach( cServerConnectManager.cReceiveGetCard.cTrainCardGetData card_data in outcards ) {
			cServerConnectManager.cTrainCardData	train		= cSystem.DatabaseMgr.GetTrainInfo( card_data.train_card_id );

			// エリアの表示判定
			if( ( train.prefecture_id & this.m_AreaType ) == 0 ) {
				// A card is dropped when its prefecture bits share nothing with the mask. For
				// example, a prefecture_id of 0x4 is kept under the default mask and dropped under
				// a mask of 0x10000.
				continue;
			}

			// 支援、妨害カードの表示判定
			if( ( card_type[ train.card_type ] & this.m_AreaType ) == 0 ) {
				// Card-type bits sit in the same mask as the area bits. For example, a type-2 card
				// needs bit 0x20000 set in m_AreaType to stay.
				continue;
			}

			touchcard.Add( card_data );
		}

		// CardSortList is rebuilt in place because list rows and click handlers index into it
		// directly.
		cSystem.CardSortList.Clear();
		if( touchcard.Count > 0 ) {
			cSystem.CardSortList.AddRange( touchcard.ToArray() );
		}

		ReupdateAllItem();
	}

	#region Private Methods

	/// <summary>
	/// car_remodelingリストに遷移した時に呼ばれる（MsgBoxからも呼ばれる）
	/// </summary>
	private void OnSetRemodelingList()
	{
		cSystem.SetBehaviorLog( 550001, "合成：遷移", false );

		// Entering base mode clears every earlier selection, both the ids here and the train data
		// held by cRemodeling, before the list is rebuilt.
		this.SelectedBaseTrainID	= cItemControllerSynthesisList.SELECTED_TRAIN_CARD_ID_NONE;
		this.SelectedBaseCardID		= cItemControllerSynthesisList.SELECTED_CARD_ID_NONE;
		this.m_Remodeling.SelectedBasicTrainData		= null;
		this.m_Remodeling.SelectedNextTrainData			= null;

		// Rebuilds the list through CreateSortData with a forced sort, then recomputes the row
		// count.
		this.OnPostSetupItems();
	}

	/// <summary>
	/// car_remodel_need_listに遷移した時に呼ばれる
	/// </summary>
	private void OnSetRemodelNeedList()
	{
		this.OnPostSetupItems();
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// ソートボタン押下
	/// </summary>
	public	void	OnSortButton_Clicked()
	{
		// ポップアップ生成
		if( (this.m_SortPopup == null) || (this.m_SortPopupTarget == null) || (this.m_SortButtonText == null) ) {
			return;
		}
		// The current sort is found by matching the button text with an enum label; if nothing
		// matches, no popup opens.
		foreach( eSortType sort in Enum.GetValues( typeof( eSortType ) ) ) {
			if( this.m_SortButtonText.text.Equals( LabeledEnumAttribute.GetLabel( sort ) ) == false ) {
				continue;
			}

			if( this.m_SortPopupClone == null ) {
				this.m_SortPopupClone = Instantiate( this.m_SortPopup );
				this.m_SortPopupClone.SafeSetParent( this.m_SortPopupTarget );
			}

			this.m_SortPopupClone.Open((int)sort, SORT_CAPTION_NAME, delegate(int sort_type, long check_type) {
				// The list is rebuilt unsorted and then sorted without force. Both branches below
				// then call OnPostSetupItems, which rebuilds again with a forced sort, so the new
				// filter is applied even when only the data changed.
				CreateSortData(false);
				SortItems((eSortType)sort_type, check_type, false);

				// Material mode keeps its selection and also refreshes lock icons. Base mode goes
				// through OnSetRemodelingList, which clears the selected base.
				if ( this.ListType == eListType.MaterialSelect ) {
					SetListType_MaterialSelect();
					OnSetRemodelNeedList();
					UpdateLockIcons(); // ロックアイコンだけ更新
				} else {
					OnSetRemodelingList();
				}

			}, this.SortNames);
			break;
		}
	}

	/// <summary>
	/// アイテム押下
	/// </summary>
	public void OnItem_Clicked( cServerConnectManager.cTrainCardData data, int train_card_id, int card_id, int card_sort_list_index )
	{
		// card_sort_list_index must be a valid index into the current CardSortList. Favourite
		// cards are refused only as material; they can still be picked as a base.
		if( cSystem.CardSortList[ card_sort_list_index ].favorite_flag == 1 ) {
			// お気に入りの場合はベース、素材には選ばせない
			if( this.m_ListType == eListType.MaterialSelect ) {	// ベースに関しては素材になっていなければ選べる
				return;
			}
		}

		switch( this.m_ListType ) {
		case cItemControllerSynthesisList.eListType.BaseSelect:
			// In base mode the next evolution step (next_str_step) is looked up and stored as the
			// preview target, and the OK button is disabled until a material is chosen.
			cSystem.MstSelectData = data;
			if( this.m_Remodeling ) {
				// ポップアップの表示
				this.m_Remodeling.SelectedBasicTrainData		= data;
		        this.m_Remodeling.SelectedNextTrainData			= cSystem.DatabaseMgr.GetTrainInfo( data.next_str_step );

				this.m_Remodeling.OnSelectCradBtn( card_sort_list_index, false );
				this.m_Remodeling.SetOkButtonInteractable( false );
				
			}
			this.SelectedBaseTrainID	= train_card_id;
			this.SelectedBaseCardID		= card_id;

			// This user card id is what CreateSortData uses in material mode to find the base and
			// exclude it, and SynthesisPopupSetting uses it to find the base card.
			cSystem.TouchCardListId = cSystem.CardSortList[ card_sort_list_index ].user_train_card_id;
			if( this.m_ConfirmTarget && cSystem.DatabaseMgr != null ) {
				cServerConnectManager.cTrainCardData	next		= cSystem.DatabaseMgr.GetTrainInfo( data.next_str_step );
				m_ConfirmTarget.SetRemoningText( data, next );
			}
			break;

		case cItemControllerSynthesisList.eListType.MaterialSelect:
			cSystem.MstMaterialData = data;
			if( this.m_Remodeling ) {
				this.m_Remodeling.SelectedMaterialTrainData		= data;
				this.m_Remodeling.SetOkButtonInteractable( true );
			}
			if( this.m_ConfirmTarget ) {
				this.m_ConfirmTarget.SetRemoningMateiralText( data );
			}
			// Stored for SynthesisPopupSetting, which matches it against user card ids to find the
			// chosen material.
			cSystem.MaterialTouchIdx	= cSystem.CardSortList[ card_sort_list_index ].user_train_card_id;
			break;
		}

		// Control then passes to the scene state named by the current list type's label.
		if( cSystem.SceneCtrl && cSystem.SceneCtrl.Scene ) {
			cSystem.SceneCtrl.Scene.TransitionFSM( LabeledEnumAttribute.GetLabel( this.m_ListType ) );
		}
	}

	/// <summary>
	/// リストのアイテムの長押し
	/// </summary>
	/// <param name="card_sort_list_index">ソートしたリスト番号</param>
	public	void	OnItem_Pressed( int card_sort_list_index )
	{
		// The index into the sorted list is stored, not a card id, before the state machine moves
		// to the confirm state.
		if( this.m_Remodeling ) {
			this.m_Remodeling.SelectedLongPressTrainID		= card_sort_list_index;
		}
		if( cSystem.SceneCtrl && cSystem.SceneCtrl.Scene ) {
			cSystem.SceneCtrl.Scene.TransitionFSM( "SYNTHESIS_CONFIRM" );
		}
	}

	/// <summary>
	/// ソート対象を作ってから基幹処理を呼び出す
	/// </summary>
	public override void OnPostSetupItems()
	{
		// CreateSortData must run first, because the row count below is derived from the size of
		// the filtered list.
		CreateSortData();			// ソート用のデータを作成

		// 表示個数を設定
		base.LimitCount = Mathf.CeilToInt( ( float )cSystem.CardSortList.Count / ( float )Library.Common.cnxDefine.ICON_LIST_HORIZON_COUNT );

		base.OnPostSetupItems();
	}

	/// <summary>
	/// アイテムの表示更新
	/// </summary>
	/// <param name="itemCount">アイテム番号</param>
	/// <param name="obj">更新対象</param>
	public override void OnUpdateItem( int itemCount, GameObject obj )
	{
		// The base class runs first, then the row component fills itself from the same item
		// number.
		base.OnUpdateItem( itemCount, obj );

		cRemodelingListItem	item	= obj.GetComponent<cRemodelingListItem>();
		if( item ) {
			item.OnUpdateItem( this, itemCount );
		}
	}

	/// <summary>
	/// ロックアイコン表示の更新
	/// </summary>
	public void UpdateLockIcons()
	{
		// Reaches every cRemodelingListItem under this object, including inactive ones;
		// UpdateLockIcon below instead walks two levels under m_ListItems and updates each
		// cCardIcon it finds.
		foreach( cRemodelingListItem item in GetComponentsInChildren<cRemodelingListItem>( true ) ) {
			item.UpdateLockIcons();
		}
	}

	/// <summary>
	/// ポップの見た目設定
	/// </summary>
	public void SynthesisPopupSetting()
	{
		// The popup, its button and the outside-tap guard are shown together before their contents
		// are filled.
		this.m_SynthesisPopup.SetActive( true );
		this.m_SynthesisPopupButton.SetActive( true );
		this.m_SynthesisPopupGuard.SetActive( true );

		// Both stay null unless TouchCardListId and MaterialTouchIdx each match an owned card; the
		// code below reads them without a check, so both picks must already have been made.
		cServerConnectManager.cTrainCardData		mat_train			= null;
		cServerConnectManager.cTrainCardData		rare_train			= null;
		foreach( cServerConnectManager.cReceiveGetCard.cTrainCardGetData card_data in cSystem.PrefMgr.UserData.UserCard.Data ) {
			if( cSystem.TouchCardListId == card_data.user_train_card_id ) {
				mat_train			= cSystem.DatabaseMgr.GetTrainInfo( card_data.train_card_id );
			}
			if ( cSystem.MaterialTouchIdx == card_data.user_train_card_id ) {
				rare_train			= cSystem.DatabaseMgr.GetTrainInfo( card_data.train_card_id );
			}
		}
		// The result's level is the lower of the two input levels. For example, a base at step 3
		// and a material at step 5 give 3.
		int		origleve			= mat_train.str_step;
		if( origleve > rare_train.str_step ) {
			origleve			= rare_train.str_step;
		}
		cServerConnectManager.cCardEvolutions	evolution		= cSystem.DatabaseMgr.GetCardEvolutionDstCardId( mat_train.card_id, rare_train.card_id );
		// The result card is looked up from the evolution's destination card at that level. The
		// evolution id is kept in cSystem for the step that follows.
		cServerConnectManager.cTrainCardData	fin_train		= cSystem.DatabaseMgr.GetEvolutionCard( evolution.dst_card_id, origleve );
		cSystem.EvolutionId = evolution.id;

		GameObject	mat_train_go		= m_SynthesisPopup.gameObject.Child( "Content/Origin" );
		GameObject	rare_train_go		= m_SynthesisPopup.gameObject.Child( "Content/Material" );
		GameObject	fin_train_go		= m_SynthesisPopup.gameObject.Child( "Content/Finish" );

		// Icon asset names pad the card id to four digits. For example, card 12 loads
		// train_card_icon_0012 from this folder.
		string		folder				= "traincard/traincard_icon_list/";
		string		asset				= "train_card_icon_";
		cGraphicAutoBind matiocon		= cGraphicAutoBind.Create( mat_train_go.Child( "Icon" ), folder + asset + mat_train.card_id.ToString( "D4" ), asset + mat_train.card_id.ToString( "D4" ), null
																		, true );
		matiocon.OnLoadFinished		= delegate
		{
		};
		GameObject	matistarGO		= mat_train_go.Child( "star" );
		matistarGO.GetComponentInChild<Text>( "TextLv" ).text	= "Lv" + mat_train.str_step.ToString();
		matistarGO.GetComponentInChild<Text>( "TextLv2" ).text	= "Lv" + mat_train.str_step.ToString();

		cGraphicAutoBind rariocon		= cGraphicAutoBind.Create( rare_train_go.Child( "Icon" ), folder + asset + rare_train.card_id.ToString( "D4" ), asset + rare_train.card_id.ToString( "D4" ), null
																		, true );
		rariocon.OnLoadFinished		= delegate
		{
		};
		GameObject	raristarGO		= rare_train_go.Child( "star" );
		raristarGO.GetComponentInChild<Text>( "TextLv" ).text	= "Lv" + rare_train.str_step.ToString();
		raristarGO.GetComponentInChild<Text>( "TextLv2" ).text	= "Lv" + rare_train.str_step.ToString();

		cGraphicAutoBind finiocon		= cGraphicAutoBind.Create( fin_train_go.Child( "Icon" ), folder + asset + fin_train.card_id.ToString( "D4" ), asset + fin_train.card_id.ToString( "D4" ), null
																		, true );
		finiocon.OnLoadFinished		= delegate
		{
		};
		GameObject	finistarGO		= fin_train_go.Child( "star" );
		finistarGO.GetComponentInChild<Text>( "TextLv" ).text	= "Lv" + fin_train.str_step.ToString();
		finistarGO.GetComponentInChild<Text>( "TextLv2" ).text	= "Lv" + fin_train.str_step.ToString();

		// The result counts as new unless its card id already appears in the player's MusiumData
		// list; the flag controls the "new" mark on the result icon.
		bool	isnew			= true;
		for( int i = 0; i < cSystem.PrefMgr.UserData.MusiumData.card_id.Length; i++ ) {
			int		card_id		= cSystem.PrefMgr.UserData.MusiumData.card_id[ i ];
			if( card_id == fin_train.card_id ) {
				isnew			= false;
				break;
			}
		}

		GameObject	finishiconnewGO		= fin_train_go.Child( "Icon/new" );
		finishiconnewGO.SetActive( isnew );

		mat_train_go.GetComponentInChild<Text>( "NameFrame/Text" ).text		= string.Format( "{0} {1}", mat_train.card_name_kana, mat_train.card_name );
		rare_train_go.GetComponentInChild<Text>( "NameFrame/Text" ).text	= string.Format( "{0} {1}", rare_train.card_name_kana, rare_train.card_name );
		fin_train_go.GetComponentInChild<Text>( "NameFrame/Text" ).text		= string.Format( "{0} {1}", fin_train.card_name_kana, fin_train.card_name );

		string		matpowevalue		= string.Empty;
		// Electric cost wins over oil cost when both are positive; if neither is positive, the
		// text is just "0" with no unit.
		if( mat_train.ecost > 0 ) {
			matpowevalue		= "電力" + mat_train.ecost;
		} else if( mat_train.fcost > 0 ) {
			matpowevalue		= "オイル" + mat_train.fcost;
		} else {
			matpowevalue		= string.Empty + 0;
		}
		// The skill field shows "-" when GetCardSkill returns null for the card's skill id.
		string		matskillval		= "-";
		cServerConnectManager.cCardSkills		mat_skil	= cSystem.DatabaseMgr.GetCardSkill( mat_train.skill_id );
		if( mat_skil != null ) {
			matskillval			= mat_skil.name;
		}

		string		rarepowevalue	= string.Empty;
		if( rare_train.ecost > 0 ) {
			rarepowevalue		= "電力" + rare_train.ecost;
		} else if( rare_train.fcost > 0 ) {
			rarepowevalue		= "オイル" + rare_train.fcost;
		} else {
			rarepowevalue		= string.Empty + 0;
		}
		string		raremskillval	= "-";
		cServerConnectManager.cCardSkills		rare_skil	= cSystem.DatabaseMgr.GetCardSkill( rare_train.skill_id );
		if( rare_skil != null ) {
			raremskillval		= rare_skil.name;
		}

		string		finpowevalue	= string.Empty;
		if( fin_train.ecost > 0 ) {
			finpowevalue		= "電力" + fin_train.ecost;
		} else if( fin_train.fcost > 0 ) {
			finpowevalue		= "オイル" + fin_train.fcost;
		} else {
			finpowevalue		= string.Empty + 0;
		}
		string		finskillval		= "-";
		cServerConnectManager.cCardSkills		fin_skil	= cSystem.DatabaseMgr.GetCardSkill( fin_train.skill_id );
		if( fin_skil != null ) {
			finskillval			= fin_skil.name;
		}
		mat_train_go.GetComponentInChild<Text>( "Text" ).text				= string.Format( "改良レベル：{0}\n出目：+{1}\n消費電力/オイル：{2}\nスキル：{3}", mat_train.str_step, mat_train.roulette_max_value, matpowevalue, matskillval );
		rare_train_go.GetComponentInChild<Text>( "Text" ).text				= string.Format( "改良レベル：{0}\n出目：+{1}\n消費電力/オイル：{2}\nスキル：{3}", rare_train.str_step, rare_train.roulette_max_value, rarepowevalue, raremskillval );
		// The result text leads with dice and cost and puts the level last, so {0} appears after
		// {3}; {4} is the maximum level for the result card.
		fin_train_go.GetComponentInChild<Text>( "Text" ).text				= string.Format( "出目：+{1}\n消費電力/オイル：{2}\nスキル：{3}\n合成後レベル：{0}(最大{4})", fin_train.str_step, fin_train.roulette_max_value, finpowevalue, finskillval, cSystem.DatabaseMgr.GetTrainMaxLv( fin_train.card_id ) );
	}

	/// <summary>
	/// ロック用の設定
	/// </summary>
	public	void UpdateLockIcon()
	{
		// Only direct children of each row are checked for a cCardIcon; icons nested deeper are
		// not updated.
		for( int i = 0; i < m_ListItems.childCount; ++ i ) {
			Transform itemTransform = m_ListItems.GetChild( i );

			for( int j = 0; j < itemTransform.childCount; ++ j ) {
				Transform cardTransform = itemTransform.GetChild( j );
				cCardIcon icon = cardTransform.GetComponent<cCardIcon>();

				if( icon != null ) {
					icon.UpdateLock();
				}
			}
		}
	}

	#endregion

} // class cItemControllerSynthesisList
