using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Library.Common;
using System;

[RequireComponent(typeof(cInfiniteScroll))]
[AddComponentMenu("Scripts/Behaviour/Object/ItemController/ItemController HomeBannerList")]
public class cItemControllerHomeBannerList : UIBehaviour, IInfiniteScrollSetup {

	#region enum

	/// <summary>
	/// 示唆表示用(Image.sprite)
	/// </summary>
	private enum eSuggestType {
		Base = 0,	//!< 基本
		On	//!< 示唆用
	}

	#endregion

	#region property

	/// <summary>
	/// The asset-bundle entries are set from outside and read only when items are updated.
	/// </summary>
	public cnxDefine.cAssetBundleInfo[] ListData {
		private get;
		set;
	}
	
	#endregion

	#region method

	/// <summary>
	/// アイテム生成前呼び出し
	/// </summary>
	public void OnForwardSetupItems()
	{
	}

	/// <summary>
	/// アイテム生成後呼び出し
	/// </summary>
	public void OnPostSetupItems()
	{
		cInfiniteScroll infi = GetComponent<cInfiniteScroll> ();
		infi.OnCenterChangeItem.AddListener(OnCenterChanged);
		// Centre checks are enabled only after the items exist, so the suggestion highlight
		// follows the centred banner.
		infi.IsCheckCenter = true;

		//　全部の示唆をOFFにする
		foreach ( Transform child in transform) {
			cHomeBanner_ListItem list = child.GetComponent<cHomeBanner_ListItem> ();
			if (list) {
				list.SetSuggestEnable (false);
			}
		}
	}

	/// <summary>
	/// リストアイテムが有効になった時
	/// </summary>
	/// <param name="count">No.</param>
	/// <param name="go">リストアイテムのGameObject</param>
	public void OnUpdateItem(int count, GameObject go) {
		
		// Mathf.Repeat keeps the index within [0, Length). For example, with Length 4 the counts
		// 0,1,2,3,4 map to 0,1,2,3,0.
		count = (int)Mathf.Repeat (count, this.ListData.Length);
		//示唆
		cHomeBanner_ListItem list = go.GetComponent<cHomeBanner_ListItem> ();
		if (list) {
			list.UpdateItem (count, ListData[count]);
		}
	}

	/// <summary>
	/// インデックスが変わった時
	/// </summary>
	/// <param name="go">自分のゲームオブジェクト</param>
	public void OnCenterChanged(GameObject go) {
		
		//　全部の示唆をOFFにする
		foreach ( Transform child in transform) {
			cHomeBanner_ListItem list = child.GetComponent<cHomeBanner_ListItem> ();
			if (list) {
				// Only the centred item shows its suggestion image, and every other item is turned
				// off.
				list.SetSuggestEnable (go == child.gameObject);
			}
		}
	}
	#endregion
		
}
