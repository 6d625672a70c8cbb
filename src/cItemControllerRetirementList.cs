/*
 * Builds the card list for the retirement screen's infinite scroll and handles its sort popup.
 * OnPostSetupItems copies the user's owned train cards into the shared lists cSystem.CardSortList
 * and cSystem.SortData. It then filters and orders them with the stored sort type and area mask,
 * and sets the row count from the filtered total. Each list item reads its data from that list by
 * index. Clicks and presses are forwarded to cRetirement with that same index, so the list order
 * and the indices must stay in step.
 */
using System;
using System.Collections.Generic;
using Library.Common;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(cInfiniteScroll))]
[AddComponentMenu ("Scripts/Behaviour/Object/ItemController/ItemController RetirementList")]
public class cItemControllerRetirementList : cItemControllerLimited
{
	public static readonly int SELECTED_TRAIN_CARD_ID_NONE = -1;
	public static readonly int SELECTED_CARD_ID_NONE = -1;
	public static readonly int TRAIN_LIST_SERIF_DATA_ID = 131;

	private static readonly string SORT_CAPTION_NAME = "ならべかえの設定";

	public enum eListType
	{
		[LabeledEnum("REMONING")]
		BaseSelect,
		[LabeledEnum("REMONIGPOPUPPARTS")]
		MaterialSelect,
	};

	public    cItemControllerRetirementList.eListType ListType
	{
		get {
			return this.m_ListType;
		}
	}
	private enum eSortType
	{
		[LabeledEnum("入手順")]
		Obtain = 0,
		[LabeledEnum("カード順")]
		Card,
	};
	[SerializeField] private cRetirement m_retirement;
	[HeaderAttribute("ソート情報")]
	[SerializeField]
	[TooltipAttribute("ボタンのソート種別文字")]
	private Text m_SortButtonText;
	[SerializeField]
	[TooltipAttribute("ポップアップ複製元")]
	private cSortPopup2 m_SortPopup;
	[SerializeField]
	[TooltipAttribute("ポップアップ複製先")]
	private Canvas m_SortPopupTarget;
	private cSortPopup2 m_SortPopupClone;
	private string[] m_SortNames;
	private cItemControllerRetirementList.eSortType m_SortType;
	private cItemControllerRetirementList.eListType m_ListType;

	/// <summary>
	/// The initial mask has all 32 low bits set, so every prefecture and card-type bit passes the
	/// filter until the popup supplies a narrower mask.
	/// </summary>
	private long m_AreaType = unchecked((long)0xFFFFFFFF);

	private long m_AreaTypePre;

	public int SelectedBaseTrainID
	{
		get;
		private set;
	}

	public int SelectedBaseCardID
	{
		get;
		private set;
	}

	/// <summary>
	/// Returns m_SortNames when it is set. Otherwise it builds the labels in enum declaration
	/// order, so index i is the label of eSortType value i (0 is Obtain, 1 is Card).
	/// </summary>
	private string[] SortNames {
		get {
			if (this.m_SortNames != null) {
				return this.m_SortNames;
			}
			List<string> _list = new List<string>();
			foreach (int _enumInt in Enum.GetValues(typeof(cItemControllerRetirementList.eSortType))) {
				_list.Add(LabeledEnumAttribute.GetLabel((cItemControllerRetirementList.eSortType)_enumInt));
			}
			return _list.ToArray();
		}
	}

	private void SetListType_BaseSelect()
	{
		this.m_ListType = cItemControllerRetirementList.eListType.BaseSelect;
	}

	private void SetListType_MaterialSelect()
	{
		this.m_ListType = cItemControllerRetirementList.eListType.MaterialSelect;
	}

	/// <summary>
	/// If any user-card data is missing, it returns and leaves both shared lists untouched.
	/// Otherwise it rebuilds both lists from the user's cards. Passing false skips the sort so the
	/// caller can apply its own sort straight away.
	/// </summary>
	private void CreateSortData(bool sort_flag = true)
	{
		if ( (UnityEngine.Object)cSystem.PrefMgr == (UnityEngine.Object)null
			|| cSystem.PrefMgr.UserData == null
			|| cSystem.PrefMgr.UserData.UserCard == null 
			|| cSystem.PrefMgr.UserData.UserCard.Data == null ) {
			return;
		}
		cSystem.CardSortList.Clear();
		cSystem.SortData.Clear ();
		foreach (cServerConnectManager.cReceiveGetCard.cTrainCardGetData data in cSystem.PrefMgr.UserData.UserCard.Data) {
			cServerConnectManager.cTrainCardData _db = cSystem.DatabaseMgr.GetTrainInfo (data.train_card_id);
			int Lv = cSystem.DatabaseMgr.GetTrainMaxLv (_db.card_id);

			cSortData s = new cSortData ();
			s.UserCardID = data.train_card_id;
			s.Type = _db.card_type;
			s.Id = _db.id;

			cSystem.CardSortList.Add (data);
			cSystem.SortData.Add (s);
		}
		if (sort_flag) {
			SortItems (m_SortType, m_AreaType, true);
		}

	}
	
	//	ソート変更時に全てのアイテム更新
	private void ReupdateAllItem()
	{
		// Inactive children are included, and an item is switched on only when its update returns
		// true.
		foreach (cRemodelingListItem _listItem in this.GetComponentsInChildren<cRemodelingListItem>(true)) {
			if(_listItem.OnUpdateItem (this, _listItem.ItemNo)){
				_listItem.gameObject.SafeSetActivate(true);
			}
		}
	}

	/// <summary>
	/// ソート
	/// </summary>
	private void SortItems(eSortType sort_type, long check_type, bool fource = false)
	{
		// The old mask is kept so that a call with the same sort type and mask does no work unless
		// it is forced.
		m_AreaTypePre = m_AreaType;
		m_AreaType = check_type;
		if (this.m_SortType == sort_type && m_AreaTypePre == m_AreaType && !fource) {
            return;
        }
		this.m_SortType = sort_type;

		// Indexed by card_type, so card_type must be 0 to 4. For example, type 2 maps to 131072
		// (bit 17), and such a card is kept only if the mask has bit 17.
		long[] _AreaType = new long[5]{0L, 65536L, 131072L, 262144L, 524288L};

		if (this.m_SortButtonText) {
			this.m_SortButtonText.text = LabeledEnumAttribute.GetLabel(sort_type);
		}

		// The list is first ordered by user_train_card_id. It is then ordered descending by
		// train_card_id for Card order, or by get_date for acquisition order.
		cSystem.CardSortList.Sort (n => n.user_train_card_id);
		var list = cSystem.CardSortList.ToArray ();

		if (this.m_SortType == eSortType.Card) {
			list.OrderDescending (n => n.train_card_id);
		} else {
			list.OrderDescending (n => n.get_date);
		}
		   
		List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> new_list = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> ();
		foreach (var item in list) {
			cServerConnectManager.cTrainCardData _db = cSystem.DatabaseMgr.GetTrainInfo (item.train_card_id);
			//エリアソート
			if((_db.prefecture_id & m_AreaType) == 0){
				continue;
			}
			//カードタイプソート
		
			if((_AreaType[_db.card_type] & m_AreaType) == 0){
				continue;
			}
			new_list.Add (item);
		}
		// The shared list is replaced with the filtered order, so every item index and every index
		// passed to cRetirement now refers to this order.
		cSystem.CardSortList.Clear ();
		if(new_list.Count > 0){
			cSystem.CardSortList.AddRange (new_list.ToArray());
		}
		m_retirement.SetCardSort (m_AreaType);
		ReupdateAllItem();
	}

	private void OnSetRemodelingList()
	{
		this.SelectedBaseTrainID = cItemControllerRetirementList.SELECTED_TRAIN_CARD_ID_NONE;
		this.SelectedBaseCardID = cItemControllerRetirementList.SELECTED_CARD_ID_NONE;
		// Clears both selections to -1 and hides the "Gurad" child on every grandchild of the
		// scene object named RetirementList.
		GameObject objList = GameObject.Find ("RetirementList");
		for (int i = 0; i < objList.transform.childCount; i++) {
			Transform tra = objList.transform.GetChild (i);
			for (int u = 0; u < tra.childCount; u++) {
				Transform child = tra.GetChild (u);
				child.Child("Gurad").SafeSetActivate(false);
			}
		}
		this.OnPostSetupItems ();
	}

	private void OnSetRemodelNeedList()
	{
		this.OnPostSetupItems ();
	}

	// ソートボタンクリック
	public void OnSortButton_Clicked()
	{
		if (!m_SortPopup
		    || !m_SortPopupTarget
		    || !m_SortButtonText) {
			return;
		}
		// Finds the sort type whose label matches the button text, so the popup opens with the
		// current sort preselected. If no label matches, the popup does not open.
		foreach (int _enumInt in Enum.GetValues(typeof(cItemControllerRetirementList.eSortType))) {
			if (!m_SortButtonText.text.Equals (LabeledEnumAttribute.GetLabel ((cItemControllerRetirementList.eSortType)_enumInt))) {
				continue;
			}
			// The popup is cloned under the target canvas once and reused on later clicks.
			if (!this.m_SortPopupClone) {
				this.m_SortPopupClone = GameObject.Instantiate<cSortPopup2> (this.m_SortPopup);
				this.m_SortPopupClone.SafeSetParent (this.m_SortPopupTarget);
			}
			this.m_SortPopupClone.Open (_enumInt, cItemControllerRetirementList.SORT_CAPTION_NAME, delegate (int sort_type, long check_type) {
				// Rebuilds the lists without sorting, applies the chosen sort and mask, resets the
				// selection, reruns setup (which sorts again, forced), and then refreshes the lock
				// icons.
				this.CreateSortData(false);
				this.SortItems ((cItemControllerRetirementList.eSortType)sort_type, check_type);
				this.OnSetRemodelingList();
				this.m_retirement.UpdateLockIcons();
			}, this.SortNames);
			break;
		}
	}

	public void OnItem_Clicked(Button btn, int card_sort_list_index)
	{
		this.m_retirement.OnSelectCardBtn(btn, card_sort_list_index);
	}
	public void OnItem_Pressed(int card_sort_list_index)
	{
		this.m_retirement.TouchPopup(card_sort_list_index);
	}
	public void OnItem_Cancel(Button btn, int card_sort_list_index)
	{
		this.m_retirement.OnSelectCancelBtn(btn, card_sort_list_index);
	}

	public override void OnPostSetupItems()
	{
		this.CreateSortData ();
		// One row per ICON_LIST_HORIZON_COUNT cards, rounded up. For example, with 5 per row, 23
		// cards give ceil(4.6) = 5 rows.
		base.LimitCount = Mathf.CeilToInt ((float)cSystem.CardSortList.Count / (float)cnxDefine.ICON_LIST_HORIZON_COUNT);
		base.OnPostSetupItems ();
	}

	public override void OnUpdateItem(int itemCount, GameObject obj)
	{
		// The base update runs first, and then the item fills itself from the index.
		base.OnUpdateItem (itemCount, obj);
		cRemodelingListItem comp = obj.GetComponent<cRemodelingListItem> ();
		if (comp) {
			comp.OnUpdateItem (this, itemCount);
		}
	}

	/// <summary>
	/// ロック状態更新
	/// </summary>
	public void UpdateLockIcons()
	{
		foreach (cRemodelingListItem _listItem in this.GetComponentsInChildren<cRemodelingListItem>(true)) {
			_listItem.UpdateLockIcons ();
		}
	}
}
