/*
 * Binds asset-bundle graphics to the items of an infinite scroll list by their index into a shared
 * AssetBundleInfo array. SetAssetBundleInfo stores the array and at once rebinds the existing
 * children whose names parse as indices, skipping the scroll's template item. The
 * IInfiniteScrollSetup callback OnUpdateItem wraps the incoming index into the instantiated-item
 * range and rebinds only when the bound asset differs. Both read the same array, so items get no
 * graphic until it is set. The other setup callbacks are empty.
 */
#define NX_DEBUG_OUTPUT

using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using Library.Common;

[RequireComponent(typeof(cInfiniteScroll))]
[AddComponentMenu("Scripts/Unique/Gacha/ItemController Lot PickUp List")]
public class cItemControllerLotPickUpList : UIBehaviour, IInfiniteScrollSetup
{
	//=========================================================================
	// プロパティ
	//=========================================================================
	//--------------------------------------------------------------------------
	// InfinityScroll.
	//--------------------------------------------------------------------------
	private cInfiniteScroll m_InfinityScroll = null;
	public cInfiniteScroll InfinityScroll
	{
		get
		{
			// Caches the lookup on first use; RequireComponent keeps the component present on this
			// object.
			if( m_InfinityScroll == null ){
				m_InfinityScroll = GetComponent<cInfiniteScroll>();
			}
			return m_InfinityScroll;
		}
	}

	//--------------------------------------------------------------------------
	// アセット情報.
	//--------------------------------------------------------------------------
	public cnxDefine.cAssetBundleInfo[] AssetBundleInfo
	{
		// The getter is private, so only this class reads the array; outside code can only replace
		// it.
		private get;
		set;
	}

	//=========================================================================
	// メソッド
	//=========================================================================
	//--------------------------------------------------------------------------
	// アセット情報のセット.
	//--------------------------------------------------------------------------
	public void SetAssetBundleInfo( cnxDefine.cAssetBundleInfo[] asset_bundle_info )
	{
		this.AssetBundleInfo = asset_bundle_info;

		for( int i=0; i<this.transform.childCount; ++i ){

			Transform item = this.transform.GetChild(i);

			// The template item is excluded so it never receives a bound graphic.
			if( item == InfinityScroll.ItemBase ){
				continue;
			}

			int count = 0;
			// A child's name is its index into AssetBundleInfo; children with non-numeric names,
			// and indices outside the array, are left unbound.
			if( int.TryParse( item.name, out count ) ){

				// 更新.
				if( this.AssetBundleInfo != null && count >= 0 && count < this.AssetBundleInfo.Length ){

					if( this.AssetBundleInfo[count] != null ){	// 無効なのでスキップ.

						cGraphicAutoBind.Create( item, this.AssetBundleInfo[count] );
					}
				}

			}
		}
	}

	//--------------------------------------------------------------------------
	// 処理セットアップ.
	//--------------------------------------------------------------------------
	public void OnForwardSetupItems()
	{
	}

	//--------------------------------------------------------------------------
	// 処理セットアップ.
	//--------------------------------------------------------------------------
	public void OnPostSetupItems()
	{
	}

	//--------------------------------------------------------------------------
	// 更新.
	//--------------------------------------------------------------------------
	public void OnUpdateItem( int count, GameObject go )
	{
		// リストに含まれていない場合は便宜的に再計算する.
		for(; count < 0; ){ count += InfinityScroll.InstantateItemCount; }
		// Wraps the index into [0, InstantateItemCount): with a count of 5, -2 becomes 3 and 7
		// becomes 2.
		for(; InfinityScroll.InstantateItemCount <= count; ){ count -= InfinityScroll.InstantateItemCount; }

		cGraphicAutoBind graphic_auto_bind = go.GetComponent<cGraphicAutoBind>();

		// 更新.
		if( this.AssetBundleInfo != null && count < this.AssetBundleInfo.Length && this.AssetBundleInfo[count] != null){

			// Recreates the binding only when none exists or its bundle or asset name differs, so
			// an item already showing the right graphic is not rebuilt on each update.
			if( graphic_auto_bind == null ||
				!graphic_auto_bind.AssetBundleName.Equals( this.AssetBundleInfo[count].AssetBundle ) ||
				!graphic_auto_bind.AssetName.Equals( this.AssetBundleInfo[count].Asset )
			){

				cGraphicAutoBind.Create( go, this.AssetBundleInfo[count] );
			}
		}
	}

	//--------------------------------------------------------------------------
	// 全アイテム中央移動.
	//--------------------------------------------------------------------------
	public void OnCenterChanged( GameObject go )
	{
	}
		
	//--------------------------------------------------------------------------
	// Validate.
	//--------------------------------------------------------------------------
	public void OnValidate()
	{
	}
}
