/*
 * Builds a panel of carry-in item slots for the current mission and tracks which one the player
 * has picked. Effect items from effect_item_condition_value fill slots Item_1, Item_2 and so on
 * first, and score boost items from score_boost_item_condition_value take the slots after them.
 * Each slot shows its material cost and how much the player owns, and is dimmed and disabled when
 * the player can't afford it. SetEffectItem fills m_ItemIds and m_ItemTypes in parallel, and
 * OnClickItemSelect and ResetUI read them by slot index, so SetEffectItem must run first. A click
 * stores the pick in VELDANIA.EffectItemId or VELDANIA.BoostItemId, and Notify rebuilds the slots
 * after a GetItem connection finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Library.Common;

/// <summary>
/// 使用アイテム選択パネルクラス
/// </summary>
public class cEffectItem : cActor
{
	/// <summary>
	/// Holds a connection type, a payload and a flag; the constructor calls Reset, which clears
	/// Data and sets IsConnect back to true.
	/// </summary>
	private class cConnectInfo
	{
		public cServerConnectManager.eConnectType Type;
		public object Data;
		public bool IsConnect;
		
		public cConnectInfo()
		{
			Reset();
		}

		public void Reset()
		{
			Data = null;
			IsConnect = true;
		}
	};

	/// <summary>
	/// Values are stored as ints in m_ItemTypes; the click and reset code only test for EFFECT_ITEM
	/// and treat any other value as a boost item.
	/// </summary>
	private enum eItemType
	{
		EFFECT_ITEM,		//演出アイテム
		BOOST_ITEM,			//スコアブーストアイテム
	};

	private const string NO_ITEM_TITLE = "アイテムなし";
	private const string NO_ITEM_DESC = "アイテムアイコンをタップして\n持ち込みアイテムを選ぼう！";

	/// <summary>
	/// Slot number of the selected slot, starting at 1 and parsed from the button name; 0 means
	/// nothing is selected.
	/// </summary>
	private int m_PushItem = 0;
	/// <summary>
	/// Item id per slot. The array is sized to every split entry, including trailing "0" or empty
	/// ones, so unfilled entries stay 0, and a 0 stops the loops in OnClickItemSelect and ResetUI.
	/// </summary>
	private int[] m_ItemIds;
	private int[] m_ItemTypes;

	protected override void Start()
	{
		base.Start();

		// Clears any earlier pick before the first build, so no slot starts out highlighted. The
		// highlight checks in SetEffectItem only matter when it is called again later, for example
		// from Notify.
		VELDANIA.EffectItemId = 0;
	    VELDANIA.BoostItemId = 0;
		SetEffectItem();
	}

	//親を設定して位置を調整
	public void SetParent(Transform parent_obj)
	{
		transform.SetParent(parent_obj);
		transform.localPosition = new Vector3(0, 0, 0);
		transform.localScale = new Vector3(1, 1, 1);
	}

	//持ち込みアイテム選択を設定
	public void SetEffectItem()
	{
        // When both strings are empty the method returns before the arrays are created, so
        // m_ItemIds and m_ItemTypes stay null.
        if (string.IsNullOrEmpty(VELDANIA.MstMission.effect_item_condition_value) && string.IsNullOrEmpty(VELDANIA.MstMission.score_boost_item_condition_value))
        {
            return;
        }
        // Both strings are split even if only one is empty; an empty string splits to one empty
        // entry, which ends its list as "0" does.
        string[] effect_data = VELDANIA.MstMission.effect_item_condition_value.Split('_');
        string[] score_data = VELDANIA.MstMission.score_boost_item_condition_value.Split('_');

		//アイテムと効果の対応IDを設定
        m_ItemTypes = new int[effect_data.Length + score_data.Length];
		// Example: "3_5_0" and "2" split into three entries and one entry, giving arrays of length
		// 4.
		m_ItemIds = new int[effect_data.Length + score_data.Length];

		int count = 0;

        //持ち込みアイテムを取得して反映
        for (int i = 0; i < effect_data.Length; i++ )
        {
            // A "0" or empty entry ends the list; later ids in the same string are ignored.
            if (effect_data[i] == "0" || effect_data[i] == "")
            {
                break;
            }
            // Every entry before the terminator must be numeric, or int.Parse throws.
            int item_id = int.Parse(effect_data[i]);

            //使用できるアイテム情報を取得
            cServerConnectManager.cEffectItems item = cSystem.DatabaseMgr.GetEffectItem(item_id);

            // Slots are filled one after another using count, so boost items continue numbering
            // after the last effect item.
            Transform slot = TransformExt.Child(transform, "Frame/Items/Item_" + (count + 1));
            // Grey at 0.7 is the unselected, affordable look; 0.4 with half alpha marks an
            // unaffordable slot; full white marks the selected slot.
            slot.GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1f);
            slot.GetComponentInChild<Text>("MaterialNumFrame/MaterialNum").text = "x" + item.material_item_quantity;
            // D2 pads the id to two digits, so id 3 loads item_ef03.
            string item_texture_path = "Texture/UI/Graphics/Event/item_ef" + item_id.ToString("D2");
            slot.GetComponent<Image>().sprite = Resources.Load<Sprite>(item_texture_path);
            cServerConnectManager.cItemData item_info = cSystem.DatabaseMgr.GetItemInfo(item.material_item_id);
            slot.GetComponentInChild<RawImage>("MaterialImage").texture = Resources.Load("Texture/Item/item_" + item_info.item_icon) as Texture2D;
            bool item_check = false;
            bool possession_check = false;
            //所持アイテム数をチェック
            foreach (cServerConnectManager.cReceiveGetItem.cGetItemData data in cSystem.PrefMgr.UserData.UserItem.Data)
            {
                //アイテムIDがあっていたら描写文やアイテム数を反映
                if (data.item_id == item.material_item_id)
                {
                    slot.GetComponentInChild<Text>("MaterialPossession").text = "所持:" + data.item_num;
                    //所持量が足りていたら選択を可能に
                    if (data.item_num >= item.material_item_quantity)
                    {
                        item_check = true;
                    }
                    possession_check = true;
                    break;
                }
            }

            //所持アイテムが0だった場合の処理
            if (possession_check == false)
            {
                slot.GetComponentInChild<Text>("MaterialPossession").text = "所持:" + 0;
            }

            //所持アイテムが足りない場合は色を変える
            if (item_check == false)
            {
                slot.GetComponentInChild<Text>("MaterialNumFrame/MaterialNum").color = new Color(1, 0, 0, 1f);
                slot.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.5f);
                // A disabled Button makes the slot ignore taps, so OnClickItemSelect is never
                // called for it.
                slot.GetComponent<Button>().enabled = false;
            }
            else
            {
                slot.GetComponent<Button>().enabled = true;
            }

            //アイテムタイプを保存
            m_ItemTypes[count] = (int)eItemType.EFFECT_ITEM;

            //使用できるアイテム情報を保存
            m_ItemIds[count] = item.id;

            // Only an earlier pick that is still affordable is turned white again. If that effect
            // item is no longer affordable, the slot just stays dimmed.
            if (VELDANIA.EffectItemId > 0)
            {
                if (VELDANIA.EffectItemId == m_ItemIds[count] && item_check == true)
                {
                    slot.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                }
            }

            ++count;
        }

        //持ち込みが4つ埋まっていたらスコアブーストの判定をしない
        if (count == 4)
        {
            return;
        }

        //スコアブーストアイテムを取得して反映
        for (int i = 0; i < score_data.Length; i++ )
        {
            if (score_data[i] == "0" || score_data[i] == "")
            {
                break;
            }
            int item_id = int.Parse(score_data[i]);

            //使用できるアイテム情報を取得
            cServerConnectManager.cScoreBoostItem item = cSystem.DatabaseMgr.GetScoreBoostItem(item_id);

            Transform slot = TransformExt.Child(transform, "Frame/Items/Item_" + (count + 1));
            slot.GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1f);
            string item_texture_path = "Texture/UI/Graphics/Event/item_boost" + item_id.ToString("D2");
            slot.GetComponent<Image>().sprite = Resources.Load<Sprite>(item_texture_path);
            slot.GetComponentInChild<Text>("MaterialNumFrame/MaterialNum").text = "x" + item.material_item_quantity;
            // The material icon on boost slots is drawn at half scale.
            TransformExt.Child(slot, "MaterialImage").localScale = new Vector3(0.5f, 0.5f, 0.5f);
            cServerConnectManager.cItemData item_info = cSystem.DatabaseMgr.GetItemInfo(item.material_item_id);
            slot.GetComponentInChild<RawImage>("MaterialImage").texture = Resources.Load("Texture/Item/item_" + item_info.item_icon) as Texture2D;
            bool item_check = false;
            //イコカ数をチェック
            slot.GetComponentInChild<Text>("MaterialPossession").text = "所持:" + (cSystem.PrefMgr.UserData.Basic.FreeIcoca + cSystem.PrefMgr.UserData.Basic.PaymentIcoca);
            item_check = cSystem.PrefMgr.UserData.Basic.Icoca >= item.material_item_quantity;

            //イコカが足りない場合は色を変える
            if (item_check == false)
            {
                slot.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.5f);
                slot.GetComponentInChild<Text>("MaterialNumFrame/MaterialNum").color = new Color(1, 0, 0, 1f);
                // This loop has no branch that sets enabled to true, so an affordable boost slot
                // keeps whatever Button state it already had.
                slot.GetComponent<Button>().enabled = false;
            }

            //アイテムタイプを保存
            m_ItemTypes[count] = (int)eItemType.BOOST_ITEM;

            //使用できるアイテム情報を保存
            m_ItemIds[count] = item.id;

            if (VELDANIA.BoostItemId > 0)
            {
                if (VELDANIA.BoostItemId == m_ItemIds[count])
                {
                    //足りてなかった場合は現在のアイテムの設定を解除

                    if (item_check == false)
                    {
                        // The earlier boost pick can no longer be paid for. This block hides the
                        // pick marker, clears BoostItemId and m_PushItem, and puts back the "no
                        // item" texts.
                        Transform pickBoostItem = TransformExt.Child(transform, "Frame/Items/Item_pick");

                        if (pickBoostItem)
                        {
                            pickBoostItem.SafeSetActivate(false);
                        }

                        VELDANIA.BoostItemId = 0;
                        m_PushItem = 0;
                        TransformExt.GetComponentInChild<Text>(transform, "Frame/DescriptionFrame/Description").text = NO_ITEM_DESC;
                        TransformExt.GetComponentInChild<Text>(transform, "Frame/ItemNameFrame/ItemName").text = NO_ITEM_TITLE;
                    }
                    else if (item_check == true)
                    {
                        slot.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    }
                }
            }

            ++count;
        }
	}

	//アイテム選択をクリックした時に反映
	public void OnClickItemSelect(GameObject item)
	{
		//アイテム番号をスロットから取得
		string[] name_data = item.name.Split('_');
		// The slot number is the text after the last underscore, so "Item_3" gives 3. It is then
		// used as m_PushItem and as array index 2.
		int item_num = int.Parse(name_data[name_data.Length - 1]);

		//押した場所が同じなら押していない様に表示
		if (m_PushItem == item_num)
		{
			Transform pickBoostItem = TransformExt.Child(transform, "Frame/Items/Item_pick");

			//ピックしているアイテムを非アクティブにする
			pickBoostItem.SafeSetActivate(false);
			item.GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1f);
			VELDANIA.EffectItemId = 0;
			VELDANIA.BoostItemId = 0;
			m_PushItem = 0;
			transform.GetComponentInChild<Text>("Frame/DescriptionFrame/Description").text = NO_ITEM_DESC;
			transform.GetComponentInChild<Text>("Frame/ItemNameFrame/ItemName").text = NO_ITEM_TITLE;
		}
		else
		{
			Transform pickBoostItem = TransformExt.Child(transform, "Frame/Items/Item_pick");

			//ピックしているアイテムをアクティブにして選択したアイテムに移動
			pickBoostItem.SafeSetActivate(true);

			pickBoostItem.SetPosition(item.transform.position);

			//足りますを初期化
			for (int i = 0; i < 4 && i < m_ItemIds.Length && m_ItemIds[i] != 0; ++i)
			{
				bool item_check = false;

				//持ち込みアイテムの場合
				if (m_ItemTypes[i] == (int)eItemType.EFFECT_ITEM)
				{
					//使用できるアイテム情報を取得
					cServerConnectManager.cEffectItems effect_item = cSystem.DatabaseMgr.GetEffectItem(m_ItemIds[i]);
					//所持アイテム数をチェック
					foreach (cServerConnectManager.cReceiveGetItem.cGetItemData data in cSystem.PrefMgr.UserData.UserItem.Data)
					{
						//アイテムIDがあっていたら描写文やアイテム数を反映
						if (data.item_id == effect_item.material_item_id)
						{
							//所持量が足りていたら選択を可能に
							item_check = (data.item_num >= effect_item.material_item_quantity);
							break;
						}
					}

					if (item_check == false)
					{
						continue;
					}
				}
				//スコアブーストの場合
				else
				{
					//使用できるアイテム情報を取得
					cServerConnectManager.cScoreBoostItem boost_item = cSystem.DatabaseMgr.GetScoreBoostItem(m_ItemIds[i]);
					//イコカ数をチェック
					item_check = cSystem.PrefMgr.UserData.Basic.Icoca >= boost_item.material_item_quantity;

					if (item_check == false)
					{
						continue;
					}
				}
	
				transform.GetComponentInChild<Image>("Frame/Items/Item_" + (i + 1)).color = new Color(0.7f, 0.7f, 0.7f, 1f);
			}

			String  descriptionText = null;
			String nameText = null;

			//持ち込みアイテムの場合
			if (m_ItemTypes[item_num-1] == (int)eItemType.EFFECT_ITEM)
			{
				//使用できるアイテム情報を取得
				cServerConnectManager.cEffectItems effect_item = cSystem.DatabaseMgr.GetEffectItem(m_ItemIds[item_num - 1]);

				descriptionText = effect_item.effect_item_description;
				nameText = effect_item.effect_item_name;

				VELDANIA.EffectItemId = effect_item.id;
				// Only one of the two shared ids is nonzero after a pick, so choosing an effect
				// item drops any boost pick and the other way round.
				VELDANIA.BoostItemId = 0;
			}
			//スコアブーストアイテムの場合
			else
			{
				//使用できるアイテム情報を取得
				cServerConnectManager.cScoreBoostItem boost_item = cSystem.DatabaseMgr.GetScoreBoostItem(m_ItemIds[item_num - 1]);

				descriptionText = boost_item.description;
				nameText = boost_item.name;

				VELDANIA.EffectItemId = 0;
				VELDANIA.BoostItemId = boost_item.id;
			}

			//説明・アイテム名を変更
			transform.GetComponentInChild<Text>("Frame/DescriptionFrame/Description").text = descriptionText;
			transform.GetComponentInChild<Text>("Frame/ItemNameFrame/ItemName").text = nameText;
			// Set after the grey pass above, so the tapped slot ends up as the only white one.
			item.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

			m_PushItem = item_num;
		}
	}

	//タイトルを変更する
	public void SetTitleChange(string str)
	{
		transform.GetComponentInChild<Text>("Frame/Title").text = str;
	}

	//UIのY軸の位置を変更
	public void SetPosY(float posy)
	{
		Transform frame = TransformExt.Child(transform, "Frame");
		if (frame != null)
		{
			frame.SetLocalPositionY(posy);
		}
	}

	//UIの内容リセット
	public void ResetUI()
	{
		// Same re-grey pass as in OnClickItemSelect; the null check lets ResetUI run even when
		// SetEffectItem built nothing.
		for (int i = 0; m_ItemIds != null && i < 4 && i < m_ItemIds.Length && m_ItemIds[i] != 0; ++i)
		{
			bool item_check = false;

			//持ち込みアイテムの場合
			if (m_ItemTypes[i] == (int)eItemType.EFFECT_ITEM)
			{
				//使用できるアイテム情報を取得
				cServerConnectManager.cEffectItems item = cSystem.DatabaseMgr.GetEffectItem(m_ItemIds[i]);

				//所持アイテム数をチェック
				foreach (cServerConnectManager.cReceiveGetItem.cGetItemData data in cSystem.PrefMgr.UserData.UserItem.Data)
				{
					//アイテムIDがあっていたら描写文やアイテム数を反映
					if (data.item_id == item.material_item_id)
					{
						//所持量が足りていたら選択を可能に
						item_check = (data.item_num >= item.material_item_quantity);
						break;
					}
				}

				if (item_check == false)
				{
					continue;
				}
			}
			//スコアブーストの場合
			else
			{
				//使用できるアイテム情報を取得
				cServerConnectManager.cScoreBoostItem item = cSystem.DatabaseMgr.GetScoreBoostItem(m_ItemIds[i]);

				//イコカ数をチェック
				item_check = cSystem.PrefMgr.UserData.Basic.FreeIcoca + cSystem.PrefMgr.UserData.Basic.PaymentIcoca >= item.material_item_quantity;

				if (item_check == false)
				{
					continue;
				}
			}
	
			transform.GetComponentInChild<Image>("Frame/Items/Item_" + (i + 1)).color = new Color(0.7f, 0.7f, 0.7f, 1f);
		}

		// After the slot colours are restored, the marker, texts, shared ids and m_PushItem go
		// back to the no-selection state.
		Transform pickBoostItem = TransformExt.Child(transform, "Frame/Items/Item_pick");

		//ピックしているアイテムを非アクティブにする
		pickBoostItem.SafeSetActivate(false);
		transform.GetComponentInChild<Text>("Frame/DescriptionFrame/Description").text = NO_ITEM_DESC;
		transform.GetComponentInChild<Text>("Frame/ItemNameFrame/ItemName").text = NO_ITEM_TITLE;
		VELDANIA.EffectItemId = 0;
		VELDANIA.BoostItemId = 0;
		m_PushItem = 0;
	}
    
    /// <summary>
    /// オブザーバ通知
    /// </summary>
    /// <param name="subject">クラスのインスタンス</param>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // オブザーバのNotify()から、classをキャストして状態を取得/処理を実行、しています。
        if((subject) && (subject.SubjectData != null) && (subject is cServerConnectManager))
        {
            for(int i = 0; i < subject.SubjectData.Count(); ++i)
            {
                switch (subject.SubjectData[i].Command)
                {
                    // 通信が終了
                    case cnxDefine.eSendType.ConnectFinished:
                        {
                            // For ConnectFinished, Argument[0] holds the connection type and
                            // Argument[1] holds the received payload.
                            cServerConnectManager.eConnectType tp = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            if(tp == cServerConnectManager.eConnectType.GetItem)
                            {
                                var data = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetItem;
                                // The owned-item data is reloaded before the rebuild, so the slots
                                // show the new counts. SetEffectItem keeps the VELDANIA ids, so an
                                // earlier pick is highlighted again, or cleared if it is a boost
                                // item that is no longer affordable.
                                cSystem.PrefMgr.UserData.InitUserItem(data);
								SetEffectItem();
                            }
                            break;
                        }
                    // エラー
                    case cnxDefine.eSendType.ConnectError:
                        // Error, timeout, server error and master update notices do nothing here,
                        // and base.Notify still runs for them.
                        break;
                    // TimeOut
                    case cnxDefine.eSendType.ConnectTimeOut:
                        break;
                    case cnxDefine.eSendType.ServerError:
                        // サーバーエラー
                        break;
                    case cnxDefine.eSendType.MasterUpdate:
                        // アップデート
                        break;
                }
            }
        }
        return base.Notify(subject);
    }
}
