/*
 * Builds the card list for the two remodeling steps: picking a base car, then a material car.
 * OnPostSetupItems rebuilds cSystem.CardSortList and cSystem.SortData through CreateSortData. That
 * filters the user's cards by list type, then SortItems orders them, filters them by area mask and
 * refreshes every child item. A base click stores MstSelectData and TouchCardListId, which the
 * material filter reads, so the base pick must come first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Library.Common;

[RequireComponent(typeof(cInfiniteScroll))]
[AddComponentMenu("Scripts/Behaviour/Object/ItemController/ItemController RemodelingList")]
public class cItemControllerRemodelingList : cItemControllerLimited
{
	#region static info

	/// <summary>
	/// ソートポップアップの見出し
	/// </summary>
	private static readonly string SORT_CAPTION_NAME = "ならべかえの設定";

	/// <summary>
	/// 選択されている車両データが無い時のデータ
	/// </summary>
	public static readonly int SELECTED_TRAIN_CARD_ID_NONE = -1;

	/// <summary>
	/// 選択されているカードが無い時のデータ
	/// </summary>
	public static readonly int SELECTED_CARD_ID_NONE = -1;

	/// <summary>
	/// リスト該当数が0の時に表示するテキストⅠD
	/// </summary>
	public static readonly int TRAIN_LIST_SERIF_DATA_ID = 131;

	/// <summary>
	/// リスト種別
	/// </summary>
	public enum eListType
	{
		/// <summary>
		/// The label is sent to TransitionFSM as the scene's FSM event when an item is clicked.
		/// </summary>
		[LabeledEnum("REMONING")]
		BaseSelect = 0,		//!< 合体ベース側車両選択リスト
		[LabeledEnum("REMONIGPOPUPPARTS")]
		MaterialSelect,		//!< 合体素材側車両選択リスト
	}

	#endregion
	#region member 

	#region 固有情報
	[Header("固有情報")]
	[SerializeField]
	[Tooltip("タイトルテキスト")]
	private	Text	m_TitleText = null;						//　タイトル部
	[SerializeField]
	[Tooltip("説明テキスト")]
	private	Text	m_ExplaneText = null;					//　タイトル部
	[SerializeField]
	[Tooltip("確認画面")]
	private cTinyPopup m_ConfirmTarget = null;				//	確認画面
	[SerializeField]
	[Tooltip("基本クラス")]
	private cRemodeling m_Remodeling = null;				//	基本クラス
	[SerializeField]
	[Tooltip("アイテム無し時表示テキスト")]
	private GameObject m_ListEmptyText = null;		//アイテムが無い時に表示するテキスト

	/// <summary>
	/// プロパティ
	/// </summary>
	/// <value>The type of the list.</value>
	public eListType ListType { get { return m_ListType; } }

	#endregion

	/// <summary>
	/// 選択されている合体ベース車両カードレア面ID
	/// </summary>
	/// <value>The selected card I.</value>
	public int SelectedBaseTrainID { get; private set; }

	/// <summary>
	/// 選択された合体ベース側車両カードID
	/// </summary>
	/// <value>The selected base card I.</value>
	public int SelectedBaseCardID { get; private set; }

	/// <summary>
	/// リスト種別
	/// </summary>
	private eListType m_ListType;

	/// <summary>
	/// ソート名
	/// </summary>
	private string[] m_SortNames;

	private eSortType m_SortType;		//!< カードのソート

	long m_AreaTypePre;					//!< 前回の県型
	/// <summary>
	/// Starting at uint.MaxValue, all low 32 bits are set, so any card whose prefecture and type
	/// masks share a bit with it passes, until the popup supplies another value.
	/// </summary>
	long m_AreaType = uint.MaxValue;					//!< 県型

	/// <summary>
	/// ソート情報
	/// </summary>
	[Header("ソート情報")]
	[Tooltip("ボタンのソート種別文字")]
	[SerializeField]
	private Text m_SortButtonText = null;
	[Tooltip("ポップアップ複製元")]
	[SerializeField]
	private cSortPopup2 m_SortPopup = null;
	[Tooltip("ポップアップ複製先")]
	[SerializeField]
	private Canvas m_SortPopupTarget = null;

	/// <summary>
	/// ソート名前
	/// </summary>
	/// <value>The sort names.</value>
	private string[] SortNames
	{
		get
		{
			// Without a cached array, the labels are rebuilt on each read in value order, so
			// position i holds the label of sort value i.
			if(m_SortNames != null){
				return m_SortNames;
			}

			List<string> tmp = new List<string>();
			foreach (eSortType type in Enum.GetValues(typeof(eSortType)))
			{
				tmp.Add(LabeledEnumAttribute.GetLabel(type));
			}

			return tmp.ToArray();
		}
	}

	/// <summary>
	/// ソート用ポップアップ複製先
	/// </summary>
	private cSortPopup2 m_SortPopupClone;
	#endregion
	#region method

	/// <summary>
	/// 車両合体ページ制御
	/// </summary>
	/// <summary>
	/// 車両カード合体ベース車両選択リスト
	/// </summary>
	private void SetListType_BaseSelect()
	{
		m_ListType = eListType.BaseSelect;

		//タイトルメッセージ
		m_TitleText.text = "改良元車両選択";

		//補足メッセージ
		m_ExplaneText.text = "改良する車両を選んでください。";
	}

	/// <summary>
	/// 車両カード合体素材車両選択リスト
	/// </summary>
	private void SetListType_MaterialSelect()
	{
		m_ListType = eListType.MaterialSelect;

		//タイトルメッセージ
		m_TitleText.text = "改良素材選択";

		//補足メッセージ
		m_ExplaneText.text = "改良に使う素材の車両を選んでください。\n（改良後に無くなります）";
	}

	/// <summary>
	/// ソートデータ生成
	/// </summary> 
	private void CreateSortData(bool sort_flag = true) {
		// If user card data is not loaded, the method returns and leaves the previous lists as
		// they were.
		if (cSystem.PrefMgr == null || cSystem.PrefMgr.UserData == null || cSystem.PrefMgr.UserData.UserCard == null
			|| cSystem.PrefMgr.UserData.UserCard.Data == null) {
			return;
		}

		// Both lists are filled in step here, one entry each per kept card.
		cSystem.CardSortList.Clear();
		cSystem.SortData.Clear();

		foreach (cServerConnectManager.cReceiveGetCard.cTrainCardGetData i in cSystem.PrefMgr.UserData.UserCard.Data) {

			cServerConnectManager.cTrainCardData cardData = cSystem.DatabaseMgr.GetTrainInfo(i.train_card_id);

			//cardデータから最大レベルを取得する
			int maxLv = cSystem.DatabaseMgr.GetTrainMaxLv(cardData.card_id);

			//リスト種別取得
			switch(ListType)
			{
			case eListType.BaseSelect:
				{
					//最大レベルの場合改良できないので、表示しない
					if (i.rank >= maxLv)
					{
						continue;
					}

					//新幹線カードの最終段階（Str2）の場合は合体できないので表示しない
					if (cardData.card_type == (int)TRAIN.CardType.Local &&
						cardData.stop_station_ids.Equals("0"))
					{
						continue;
					}
				}
				break;
			// The material side needs the base pick: MstSelectData gives the required card_type
			// and TouchCardListId the user card to leave out.
			case eListType.MaterialSelect:
				{
					//同じタイプのカード以外は表示しない
					if (cSystem.MstSelectData.card_type != cardData.card_type) {
						continue;
					}

					//ベース側カード車両データと同じカード車両ナンバー持ってたら選択リストに入れない
					if (cSystem.TouchCardListId == i.user_train_card_id) {
						continue;
					}

					//フリー車両以外表示しない
					var train_idx = -1;
					// The outer loop condition ends the deck scan once a deck holding the card is
					// found; a card in any deck is skipped.
					for (int j = 0; j < cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length && train_idx == -1; j++)
					{
						//ユーザのデッキ編成を読み込む
						for (int k = 0; k < cSystem.PrefMgr.UserData.Deck.DeckSaveData[j].train_card_ids.Length; k++)
						{
							//ユーザのデッキ情報を読み込む
							if (cSystem.PrefMgr.UserData.Deck.DeckSaveData[j].train_card_ids[k] == i.user_train_card_id)
							{
								train_idx = j;
								break;
							}
						}
					}
					if (train_idx != -1)
					{
						continue;
					}
				}
				break;
			}

			//Enable化
			cSortData data = new cSortData() 
			{
				UserCardID = i.train_card_id,
				Type = cardData.card_type,
				Id = cardData.id,
			};

			//リストに追加
			cSystem.CardSortList.Add(i);
			cSystem.SortData.Add(data);
		}
			
		if (cSystem.SortData.Count == 0) {
			//アイテムが無い時
			m_ListEmptyText.SetActive(true);

			//ListTypeをもとにTextを変更する
			Text text = m_ListEmptyText.GetComponent<Text>();
			switch(ListType)
			{
			case eListType.BaseSelect:
				{
					//車両一覧テキスト
					cServerConnectManager.cSerifData serifData = cSystem.DatabaseMgr.GetSerifData(TRAIN_LIST_SERIF_DATA_ID);
					// If that serif is missing, a message naming the ID is shown; otherwise
					// Regex.Unescape turns escapes such as \n in serif_body into characters.
					if(serifData == null)
					{
						text.text = "ID" + TRAIN_LIST_SERIF_DATA_ID + "のテキストがありません";
					}
					else
					{
						//unicode文字
						text.text = Regex.Unescape(serifData.serif_body);
					}
				}
				break;
			case eListType.MaterialSelect:
				{
					text.text = "改良に使える車両がありません。\n同じクラスの車両同士で改良できます。" +
						"\n普通の場合は普通の車両\n快速の場合は快速の車両\n特急の場合は特急の車両" +
						"\n新幹線の場合は新幹線の車両\nで改良ができます。";
				}
				break;
			}
		} else {
			m_ListEmptyText.SetActive(false);
		}

		// Passing true forces SortItems, so the list is ordered and filtered even if the type and
		// mask did not change.
		if (sort_flag) {
			SortItems (m_SortType, this.m_AreaType, true);
		}
	}

	/// <summary>
	/// リストアイテム全体更新
	/// </summary>
	private void ReupdateAllItem() {
	
		// Inactive children are included; an item is activated only when its OnUpdateItem returns
		// true.
		cRemodelingListItem[] items = this.GetComponentsInChildren<cRemodelingListItem>(true);
		if (items != null) {
			foreach (cRemodelingListItem i in items) {
				if (i.OnUpdateItem(this, i.ItemNo)) {
					i.gameObject.SafeSetActivate(true);
				}
			}
		}
	}

	/// <summary>
	/// アイテムソート。同条件なら処理しない
	/// </summary>
	/// <param name="sort_type">Sort type.</param>
	/// <param name="check_type">Check type.</param>
	/// <param name="fource"></param>
	private void SortItems(eSortType sort_type, long check_type, bool fource = false) {

		// The old mask is saved first so the early exit compares old with new: the same sort type
		// and mask without fource returns at once.
		m_AreaTypePre = m_AreaType;
		m_AreaType = check_type;
		
		if (this.m_SortType == sort_type && m_AreaTypePre == m_AreaType && fource == false) {
			//IDの入手順に関しては、sortボタンが押された時でstが違う時がないと変わらないので、
			//処理を行わないようにしている。Sortのボタンが表示されている名称は"入手順"なのには
			//stの状態に関わらず処理を行ってしまうので。
			return;
		}

		this.m_SortType = sort_type;
		// This table is indexed by card_type, so card_type must be 0 to 4; a card passes only if
		// both its prefecture_id and this entry share a bit with m_AreaType.
		long[] eki = { 0, 65536, 131072, 262144, 524288 };
		if (m_SortButtonText) {
			m_SortButtonText.text = LabeledEnumAttribute.GetLabel (sort_type);
		}

		//整列前に必ずこちら（入手順）を通している。
		cSystem.CardSortList.Sort( (n)=> 
			{
				//入手順で取ってくるためにユーザID、カードIDを取ってくる
				return n.user_train_card_id;
			});

		// CardSortList is first keyed on user_train_card_id, then copied and passed to
		// OrderDescending, keyed on train_card_id for Card and on get_date otherwise.
		cServerConnectManager.cReceiveGetCard.cTrainCardGetData[] dataArray = cSystem.CardSortList.ToArray();

		switch (sort_type) {
		case eSortType.Card:
			{
				//カードID
				dataArray.OrderDescending((n) => n.train_card_id);
				break;
			}
		case eSortType.Obtain:
		default:
			{
				//入手順
				dataArray.OrderDescending((n) => n.get_date);
				break;
			}
		}

		//県ID
		List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> sd = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();
		// Only CardSortList is filtered here; SortData keeps the entries CreateSortData added.
		foreach (var i in dataArray) {
			var data = cSystem.DatabaseMgr.GetTrainInfo (i.train_card_id);
			//県
			if ((data.prefecture_id & m_AreaType) == 0) {
				continue;
			}
			if ((eki [data.card_type] & m_AreaType) == 0) {
				continue;
			}
			sd.Add (i);
		}
		// The list is cleared and refilled in place, so code holding the cSystem.CardSortList
		// reference sees the new contents.
		cSystem.CardSortList.Clear();
		if(sd.Count>0){
			cSystem.CardSortList.AddRange (sd.ToArray ());
		}
		//リストデータの書き換え

		this.ReupdateAllItem();
	}
	#endregion

	//リストアイテム選択処理
	#region select item method

	/// <summary>
	/// リスト設置時処理
	/// </summary>
	private void OnSetRemodelingList()
	{
		//選択車両情報初期化
		this.SelectedBaseTrainID = SELECTED_TRAIN_CARD_ID_NONE;
		// The base selection is cleared here and in cRemodeling, so no earlier pick survives a
		// rebuild of the base list.
		this.SelectedBaseCardID = SELECTED_CARD_ID_NONE;
		m_Remodeling.SelectedBasicTrainData = null;
		m_Remodeling.SelectedNextTrainData = null;

		this.OnPostSetupItems();
	}

	/// <summary>
	/// 必要データリスト設置時処理
	/// </summary>
	private void OnSetRemodelNeedList()
	{
		this.OnPostSetupItems();
	}

	#endregion

	#region event

	/// <summary>
	/// ソートボタンが押された時
	/// </summary>
	public void OnSortButton_Clicked() {

		// Without any one of the three popup references, the button does nothing.
		if (!(this.m_SortPopup) || !(this.m_SortPopupTarget) || !(this.m_SortButtonText)) {
			return;
		}

		//有効化
		foreach (eSortType type in Enum.GetValues(typeof(eSortType))) {
			// The current sort is found by matching the button text to each label; if none
			// matches, no popup opens.
			if (this.m_SortButtonText.text.Equals(LabeledEnumAttribute.GetLabel (type)) == false) {
				continue;
			}

			// The popup is cloned under the target canvas on first use and reused after that.
			if (!(this.m_SortPopupClone)) {
				this.m_SortPopupClone = Instantiate(m_SortPopup);
				this.m_SortPopupClone.SafeSetParent(this.m_SortPopupTarget);
			}

			//ポップアップ更新
			this.m_SortPopupClone.Open((int)type, SORT_CAPTION_NAME, (sort_type, check_type) =>
				{
					//カードリスト再作成
					CreateSortData (false);
					// The list is rebuilt unsorted, then sorted by the choice. The setup path that
					// follows runs OnPostSetupItems, which rebuilds and sorts again with the
					// stored values.
					SortItems ((eSortType)sort_type, check_type);
					if(m_ListType == eListType.MaterialSelect) {
						this.SetListType_MaterialSelect ();
						this.OnSetRemodelNeedList ();
						m_Remodeling.ShowCardListState ();
						this.UpdateLockIcons ();
					} else {
						this.OnSetRemodelingList();
					}
				}, this.SortNames);
			break;
		}
	}

	/// <summary>
	/// リストアイテムがクリックされた時
	/// </summary>
	public void OnItem_Clicked(cServerConnectManager.cTrainCardData data, int train_card_id, int card_id, int card_sort_list_index) {
		// The index points into CardSortList after filtering; a favourite card is refused only as
		// material.
		if (cSystem.CardSortList [card_sort_list_index].favorite_flag == 1 && 
			this.m_ListType == eListType.MaterialSelect) {
			//素材側でお気に入り既決だったら抜ける
			return;
		}

		switch (this.m_ListType) {
		case eListType.BaseSelect:
			{
				cSystem.MstSelectData = data;

				if (m_Remodeling) {
					m_Remodeling.SelectedBasicTrainData = data;
					m_Remodeling.SelectedNextTrainData = cSystem.DatabaseMgr.GetTrainInfo(data.next_str_step);

					m_Remodeling.OnSelectCradBtn(card_sort_list_index, false);	//名前の表示
					// OK stays off after a base pick; only a material pick turns it on.
					m_Remodeling.SetOkButtonInteractable (false);
				}

				//基本側で選んだ車両情報記憶
				SelectedBaseTrainID = train_card_id;
				SelectedBaseCardID = card_id;
				cSystem.TouchCardListId = cSystem.CardSortList[card_sort_list_index].user_train_card_id;

				//改良ポップアップ情報(基本側)更新
				if (m_ConfirmTarget && cSystem.DatabaseMgr != null) {
					cServerConnectManager.cTrainCardData nextData = cSystem.DatabaseMgr.GetTrainInfo(data.next_str_step);
					m_ConfirmTarget.SetRemoningText(data, nextData);
				}
			}
			break;
		case eListType.MaterialSelect:
			{
				cSystem.MstMaterialData = data;

				if (m_Remodeling) {
					m_Remodeling.SelectedMaterialTrainData = data;
					//素材を選んだらOKボタンが有効化されまーす
					m_Remodeling.SetOkButtonInteractable (true);
				}

				//改良ポップアップ情報（素材側）更新
				if (m_ConfirmTarget) {
					m_ConfirmTarget.SetRemoningMateiralText (data);
				}

				cSystem.MaterialTouchIdx = cSystem.CardSortList[card_sort_list_index].user_train_card_id;
			}
			break;
		}

		//シーンのFSM切り替え
		if (cSystem.SceneCtrl && cSystem.SceneCtrl.Scene) {
			cSystem.SceneCtrl.Scene.TransitionFSM (LabeledEnumAttribute.GetLabel(this.m_ListType));
		}
	}

	/// <summary>
	/// 一定時間押し続けた時処理
	/// </summary>
	/// <param name="card_sort_list_index">リスト番号</param>
	public void OnItem_Pressed(int card_sort_list_index) {
		if (m_Remodeling) {
			// This stores the list index, not a card ID.
			m_Remodeling.SelectedLongPressTrainID = card_sort_list_index;
		}

		//シーンのFSM切り替え
		if (cSystem.SceneCtrl && cSystem.SceneCtrl.Scene) {
			cSystem.SceneCtrl.Scene.TransitionFSM ("REMODEL_CONFIRM");
		}
	}

	#endregion

	#region item callback and static

	/// <summary>
	/// 条件に見合うアイテムをインスタンス化後に呼び出し
	/// </summary>
	public override void OnPostSetupItems()
	{
		// The list is built first because LimitCount depends on its size: 10 cards in rows of 4
		// give CeilToInt(2.5) = 3 rows.
		this.CreateSortData (true);

		//テキストを基準にリスト数を取る
		this.LimitCount = Mathf.CeilToInt ((float)(cSystem.CardSortList.Count) / (float)Library.Common.cnxDefine.ICON_LIST_HORIZON_COUNT);
		base.OnPostSetupItems ();
	}

	/// <summary>
	/// アイテムごとに呼ばれる（引数あり）
	/// </summary>
	/// <param name="itemCount">No.</param>
	/// <param name="obj">GameObject.</param>
	public override void OnUpdateItem(int itemCount, GameObject obj) {
		base.OnUpdateItem (itemCount, obj);

		cRemodelingListItem item = obj.GetComponent<cRemodelingListItem>();
		if (item) {
			item.OnUpdateItem(this, itemCount);
		}
	}

	/// <summary>
	/// リストアイテムの図鑑登録アイコンを更新します。
	/// </summary>
	public void UpdateLockIcons() {
		//全てのアイテムを走査して、ロックアイコンを更新する
		foreach (cRemodelingListItem item in this.GetComponentsInChildren<cRemodelingListItem>(true)) {
			item.UpdateLockIcons ();
		}
	}
	#endregion

	#region サブクラス

	/// <summary>
	/// カードのソートタイプ
	/// </summary>
	private enum eSortType
	{
		/// <summary>
		/// The sort button shows these labels and OnSortButton_Clicked matches against them; Obtain
		/// is also the default sort.
		/// </summary>
		[LabeledEnum("入手順")]
		Obtain = 0,
		[LabeledEnum("カード順")]
		Card,		//!< カードはID順
	}

	#endregion
}
