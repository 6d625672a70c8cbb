/*
 * Binds one row of a scrolling card-icon grid to entries of cSystem.CardSortList for three list
 * screens: remodeling, synthesis and retirement. The list controller calls OnUpdateItem with a row
 * number. That method maps each slot in m_CardInfo to a list index and either hides the slot or
 * passes the index and controller to the slot's SetCardData. SetCardData reads the card and looks
 * up its train data in cSystem.DatabaseMgr. It then decides whether the icon button can be tapped
 * and wires long-press and tap callbacks back into the controller. While CardSortList is null, no
 * slot is bound.
 */
using Library.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Scripts/Behaviour/Object/MonsterIcon ListItem")]
public class cRemodelingListItem : cMonoBehaviourEx {
    /// <summary>
    /// One icon slot in the row. It caches its Button and keeps the list index, user train card ID
    /// and card ID of the card it shows, and its callbacks read these fields when they fire.
    /// </summary>
    [Serializable]
    private sealed class cCardInfo {
        [SerializeField]
        private cCardIcon m_Icon = null;
        private Button m_IconButton = null;
        public int TrainCardID { private get; set; }
        public int CardID { private get; set; }

        private cServerConnectManager.cTrainCardData m_CardData = null;

        /// <summary>
        /// Stays -1 until the first in-range SetCardData. The callbacks read this field when they
        /// fire, so they report the slot's latest index.
        /// </summary>
        private int m_CardSortListIndex = -1;

        public void SetIconActive(bool flag)
        {
            m_Icon.SafeSetActivate(flag);
        }

        // データを設定して見た目を初期化
        public void SetCardData(int index, cItemControllerRemodelingList ctrl)
        {
            // With a missing list or an out-of-range index, the slot keeps its previous data,
            // listeners and button state.
            if (cSystem.CardSortList == null || index < 0 || index >= cSystem.CardSortList.Count) {
                return;
            }
            
            m_CardSortListIndex = index;
            // 表示しているカードデータ
            var card_info = cSystem.CardSortList[index];
            // TrainCardID falls back to SELECTED_TRAIN_CARD_ID_NONE when the list entry is null.
            // The MaterialSelect rule below compares it against the chosen base.
            TrainCardID = (card_info != null) ? card_info.user_train_card_id : cItemControllerRemodelingList.SELECTED_TRAIN_CARD_ID_NONE;
            // DatabaseMgr is tested with Unity's object truth check. If it is missing or the
            // lookup returns null, CardID becomes -1.
            m_CardData = (card_info != null && cSystem.DatabaseMgr) ? cSystem.DatabaseMgr.GetTrainInfo(card_info.train_card_id) : null;
            CardID = (m_CardData != null) ? m_CardData.card_id : -1;

            if (m_Icon)
            {
                m_Icon.SetCardData(card_info, true);
            }
            // The Button is fetched from the icon once and reused on later binds of this slot.
            if (!m_IconButton && m_Icon)
            {
                m_IconButton = m_Icon.GetComponent<Button>();
            }
            // Without a Button the icon is still drawn, but no tap or long-press handler is
            // attached.
            if (!m_IconButton) {
                return;
            }

            // 種別に応じてタップアクションを切り替え
            if (ctrl != null)
            {
                // BaseSelect always allows taps. MaterialSelect allows them only when a base is
                // chosen, this card is not that base, and the icon is in no deck. For example, if
                // the base ID is 12 and this card's TrainCardID is 12, the button is disabled. A
                // null ctrl or another list type leaves interactable as the previous bind set it.
                switch (ctrl.ListType) {
                    case cItemControllerRemodelingList.eListType.BaseSelect:
                        m_IconButton.interactable = true;
                        break;
                    case cItemControllerRemodelingList.eListType.MaterialSelect:
                        m_IconButton.interactable =
                            ctrl.SelectedBaseTrainID != cItemControllerRemodelingList.SELECTED_TRAIN_CARD_ID_NONE &&
                            ctrl.SelectedBaseTrainID != TrainCardID &&
                            m_Icon && m_Icon.DeckID == cDecks.eDeckId.IdNone;
                        break;
                }
            }

            {
                cLongPress long_press = m_Icon.GetComponent<cLongPress>();
                if (long_press)
                {
                    // A long press reports only the slot's current index to ctrl.OnItem_Pressed,
                    // after the same null checks that the tap handler uses.
                    long_press.SetEvent(cLongPress.eCallBackType.Complete, () =>
                    {
                        if (cSystem.CardSortList == null || card_info == null || ctrl == null) {
                            return;
                        }
                        var load_data = cSystem.DatabaseMgr.GetTrainInfo(card_info.train_card_id);

                        if (ctrl != null)
                        {
                            ctrl.OnItem_Pressed(m_CardSortListIndex);
                        }
                    });
                }
            }

            {
                // タップイベント削除
                m_IconButton.onClick.RemoveAllListeners();
                // Listeners are cleared on every bind so that a rebound slot never fires a handler
                // from an earlier card. A disabled button gets no listener at all.
                if (m_IconButton.interactable == true) {
                    m_IconButton.onClick.AddListener(() =>
                    {
                        if (cSystem.CardSortList == null || card_info == null || ctrl == null) {
                            return;
                        }
                        var load_data = cSystem.DatabaseMgr.GetTrainInfo(card_info.train_card_id);
                        if (load_data == null) {
                            return;
                        }


                        // card_info and ctrl are captured when the slot is bound, while
                        // TrainCardID, CardID and m_CardSortListIndex are read when the tap
                        // happens. The tap is dropped if the database returns no train info.
                        ctrl.OnItem_Clicked(load_data, TrainCardID, CardID, m_CardSortListIndex);
                    });
                }
            }
        }

        // データを設定して見た目を初期化
        public void SetCardData(int index, cItemControllerSynthesisList ctrl)
        {
            // Follows the same binding steps as the remodeling overload; only the tap rules
            // differ.
            if (cSystem.CardSortList == null || index < 0 || index >= cSystem.CardSortList.Count) {
                return;
            }

            m_CardSortListIndex = index;
            // 表示しているカードデータ
            var card_info = cSystem.CardSortList[index];
            TrainCardID = (card_info != null) ? card_info.user_train_card_id : cItemControllerRemodelingList.SELECTED_TRAIN_CARD_ID_NONE;
            m_CardData = (card_info != null && cSystem.DatabaseMgr) ? cSystem.DatabaseMgr.GetTrainInfo(card_info.train_card_id) : null;
            CardID = (m_CardData != null) ? m_CardData.card_id : -1;

            if (m_Icon)
            {
                m_Icon.SetCardData(card_info, true);
            }
            if (!m_IconButton && m_Icon)
            {
                m_IconButton = m_Icon.GetComponent<Button>();
            }
            if (!m_IconButton) {
                return;
            }

            // 種別に応じてタップアクションを切り替え
            if (ctrl != null)
            {
                // Unlike remodeling, BaseSelect here also excludes icons assigned to a deck.
                // MaterialSelect uses the same three conditions, compared against the remodeling
                // list's NONE constant.
                switch (ctrl.ListType) {
                    case cItemControllerSynthesisList.eListType.BaseSelect:
                        m_IconButton.interactable = (m_Icon.DeckID == cDecks.eDeckId.IdNone);
                        break;
                    case cItemControllerSynthesisList.eListType.MaterialSelect:
                        m_IconButton.interactable =
                            ctrl.SelectedBaseTrainID != cItemControllerRemodelingList.SELECTED_TRAIN_CARD_ID_NONE &&
                            ctrl.SelectedBaseTrainID != TrainCardID &&
                            m_Icon && m_Icon.DeckID == cDecks.eDeckId.IdNone;
                        break;
                }
            }

            {
                cLongPress long_press = m_Icon.GetComponent<cLongPress>();
                if (long_press)
                {
                    long_press.SetEvent(cLongPress.eCallBackType.Complete, () =>
                    {
                        if (cSystem.CardSortList == null || card_info == null || ctrl == null) {
                            return;
                        }
                        var load_data = cSystem.DatabaseMgr.GetTrainInfo(card_info.train_card_id);

                        if (ctrl != null)
                        {
                            ctrl.OnItem_Pressed(m_CardSortListIndex);
                        }
                    });
                }
            }

            {
                // タップイベント削除
                m_IconButton.onClick.RemoveAllListeners();
                if (m_IconButton.interactable == true) {
                    m_IconButton.onClick.AddListener(() =>
                    {
                        if (cSystem.CardSortList == null || card_info == null || ctrl == null) {
                            return;
                        }
                        var load_data = cSystem.DatabaseMgr.GetTrainInfo(card_info.train_card_id);
                        if (load_data == null) {
                            return;
                        }

                        ctrl.OnItem_Clicked(load_data, TrainCardID, CardID, m_CardSortListIndex);
                    });
                }
            }
        }

        // データを設定して見た目を初期化
        public void SetCardData(int index, cItemControllerRetirementList ctrl)
        {
            // Binds like the other overloads, but selection state replaces the list-type rules,
            // and a cancel button is wired as well.
            if (cSystem.CardSortList == null || index < 0 || index >= cSystem.CardSortList.Count) {
                return;
            }

            m_CardSortListIndex = index;
            // 表示しているカードデータ
            var card_info = cSystem.CardSortList[index];
			TrainCardID = (card_info != null) ? card_info.user_train_card_id : cItemControllerRemodelingList.SELECTED_TRAIN_CARD_ID_NONE;
            m_CardData = (card_info != null && cSystem.DatabaseMgr) ? cSystem.DatabaseMgr.GetTrainInfo(card_info.train_card_id) : null;
			CardID = (m_CardData != null) ? m_CardData.card_id : -1;

            if (m_Icon)
            {
                m_Icon.SetCardData(card_info, true);
            }
            if (!m_IconButton && m_Icon)
            {
                m_IconButton = m_Icon.GetComponent<Button>();
            }
            if (!m_IconButton) {
                return;
            }
            

            bool select_frag = false;

            // Compares each selected entry with this card using ==. On a match, the cancel_button
            // child is shown and the icon button is disabled.
            foreach (var i in cSystem.SelectCardDataList)
            {
                if ((cSystem.CardSortList[index] == i) == true) {
                    select_frag = true;
                    break;
                }
            }

            m_IconButton.transform
                .Child("cancel_button")
                .SafeSetActivate(select_frag);

            m_IconButton.interactable = !select_frag;
			// 押下オブジェクト用コンポーネントのロングタップイベント
			{
				cLongPress long_press = m_Icon.GetComponent<cLongPress>();
				if (long_press)
				{
					long_press.SetEvent(cLongPress.eCallBackType.Complete, () =>
					{
						if (cSystem.CardSortList == null || card_info == null || ctrl == null) {
							return;
						}
						var load_data = cSystem.DatabaseMgr.GetTrainInfo(card_info.train_card_id);

						if (ctrl != null)
						{
							ctrl.OnItem_Pressed(m_CardSortListIndex);
						}
                                
					});
				}
			}

            //連結枠に装着中なら押下不可
            bool n = true;
            // When DeckInFrame is active, no tap listener is added, even though the button can
            // still be interactable.
            if (m_IconButton.transform.Child("DeckInFrame").gameObject.activeSelf) {
                n = false;
            }


            // タップイベント削除
            m_IconButton.onClick.RemoveAllListeners();
            if (n) {
                m_IconButton.onClick.AddListener(() => {
                    if (cSystem.CardSortList == null || card_info == null || ctrl == null) {
                        return;
                    }

                    var load_data = cSystem.DatabaseMgr.GetTrainInfo(card_info.train_card_id);
                    if (load_data == null) {
                        return;
                    }

                    // Unlike the other overloads, this passes the icon Button and the index rather
                    // than train data.
                    ctrl.OnItem_Clicked(m_IconButton, m_CardSortListIndex);
                });
            }
            
            // The cancel handler is rebound on every call. It can only be clicked while
            // cancel_button is active, which means while the entry is selected.
            var cancel_button = m_IconButton.transform
                .GetComponentInChild<Button>("cancel_button");
            cancel_button.onClick.RemoveAllListeners();
            cancel_button.onClick.AddListener(() => {
                    ctrl.OnItem_Cancel(m_IconButton, m_CardSortListIndex);
                });
        }

        // ロック状態が変更された場合に呼び出してアイコンを更新する
        public void UpdateLockIcon()
        {
            m_Icon.UpdateLock();
        }
    }

    /// <summary>
    /// Serialized slots, one per icon in the row.
    /// </summary>
    [SerializeField]
	private cCardInfo[] m_CardInfo = new cCardInfo[cnxDefine.ICON_LIST_HORIZON_COUNT];
	// アイテム番号
	private int m_ItemNo = -1;
	/// <summary>
	/// Row number from the last OnUpdateItem call whose count was not -1. It is set even when
	/// CardSortList is null.
	/// </summary>
	public int ItemNo { get { return m_ItemNo; } }

    /// <summary>
    /// Returns true when at least one slot was bound. It returns false for count -1, for a null
    /// CardSortList, or for a row that lies wholly past the end of the list.
    /// </summary>
    public bool OnUpdateItem(cItemControllerRemodelingList controller, int count)
    {
        bool ret = false;

        if (count == -1) {
            return ret;
        }

        m_ItemNo = count;

        if (cSystem.CardSortList == null) {
            return ret;
        }
        
        for (int i = 0; i < m_CardInfo.Length; i++) {
            // For example, with 5 icons per row, row 3 covers indices 15 to 19. If the list holds
            // 17 entries, slots 0 and 1 bind indices 15 and 16, and slots 2 to 4 are hidden.
            int card_no = ((count * cnxDefine.ICON_LIST_HORIZON_COUNT) + i);
            if (card_no >= cSystem.CardSortList.Count) {
                m_CardInfo[i].SetIconActive(false);
            } else {
                m_CardInfo[i].SetIconActive(true);
                if (m_CardInfo[i] != null) {
                    m_CardInfo[i].SetCardData(card_no, controller);
					ret = true;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Uses the same row mapping as the remodeling overload, binding slots with the synthesis
    /// controller.
    /// </summary>
    public bool OnUpdateItem(cItemControllerSynthesisList controller, int count)
    {
        bool ret = false;

        if (count == -1) {
            return ret;
        }

        m_ItemNo = count;

        if (cSystem.CardSortList == null) {
            return ret;
        }

        for (int i = 0; i < m_CardInfo.Length; i++) {
            int card_no = ((count * cnxDefine.ICON_LIST_HORIZON_COUNT) + i);
            if (card_no >= cSystem.CardSortList.Count) {
                m_CardInfo[i].SetIconActive(false);
            } else {
                m_CardInfo[i].SetIconActive(true);
                if (m_CardInfo[i] != null) {
                    m_CardInfo[i].SetCardData(card_no, controller);
                    ret = true;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Uses the same row mapping, binding slots with the retirement controller.
    /// </summary>
    public bool OnUpdateItem(cItemControllerRetirementList controller, int count)
    {
        bool ret = false;

        if (count == -1) {
            return ret;
        }
        
        m_ItemNo = count;

        if (cSystem.CardSortList == null) {
            return ret;
        }

        for (int i = 0; i < m_CardInfo.Length; i++) {
            int card_no = ((count * cnxDefine.ICON_LIST_HORIZON_COUNT) + i);
            if (card_no >= cSystem.CardSortList.Count) {
                m_CardInfo[i].SetIconActive(false);
            } else {
                m_CardInfo[i].SetIconActive(true);
                if (m_CardInfo[i] != null)
                {
                    m_CardInfo[i].SetCardData(card_no, controller);
					ret = true;
                }
            }
        }

		return ret;
    }

    // ロック状態が変更された場合に呼び出してアイコンを更新する
    public void UpdateLockIcons()
    {
        foreach (cCardInfo cInfo in m_CardInfo)
        {
            cInfo.UpdateLockIcon();
        }
    }

    /// <summary>
    /// Unity calls OnValidate in the editor when the component loads or an inspector value changes,
    /// so the slot array is checked against ICON_LIST_HORIZON_COUNT each time.
    /// </summary>
    void OnValidate()
    {
        cUtility.FixedArray( ref m_CardInfo, cnxDefine.ICON_LIST_HORIZON_COUNT );
    }
}
