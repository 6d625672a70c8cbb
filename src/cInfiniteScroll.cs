/*
 * Recycles a fixed pool of cloned item views inside ScrollRect content, so a list can scroll
 * further than the pool is long. OnEnable sets up the parent ScrollRect and clones m_ItemBase
 * m_InstantateItemCount times, one ItemScale apart. It calls sibling IInfiniteScrollSetup
 * components in a fixed order: forward setup, then a per-clone update, then post setup. Update
 * compares the content offset with m_DiffPreFramePosition. It moves the first clone to the end or
 * the last clone to the front, and raises OnUpdateItem with the data index that clone now stands
 * for. m_ItemList stays in display order, and m_CurrentItemNo is the data index of its first
 * entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Library.Common;

/// <summary>
/// Items are laid out along one axis; each clone starts at 0 on the cross axis and keeps its
/// cross-axis coordinate when recycled.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Script/Behaviour/UserInterface/InfiniteScroll")]
public class cInfiniteScroll : UIBehaviour {
    /// <summary>
    /// スクロール方向
    /// </summary>
    public enum eDirection {
        /// <summary>
        /// 上下
        /// </summary>
        Vertical = 0,
        /// <summary>
        /// 左右
        /// </summary>
        Horizontal,
    };

    /// <summary>
    /// アイテムの位置変更
    /// </summary>
    [Serializable]
    public class OnItemPositionChange : UnityEngine.Events.UnityEvent<int, GameObject> { }

    /// <summary>
    /// 一番中央のオブジェクトの計算後
    /// </summary>
    [Serializable]
    public class OnCenterChange : UnityEngine.Events.UnityEvent<GameObject> { }

    /// <summary>
    /// 複製元
    /// </summary>
    [SerializeField, Tooltip("複製元")]
    RectTransform m_ItemBase = null;

    /// <summary>
    /// スクロール方向
    /// </summary>
    [SerializeField, Tooltip("スクロール方向")]
    private eDirection m_Direction = eDirection.Vertical;

    /// <summary>
    /// 初期設置アイテム数
    /// </summary>
    [SerializeField, Tooltip("初期設置アイテム数"), Range(0,999)]
    private int m_InstantateItemCount = 9;

    /// <summary>
    /// 空白.
    /// </summary>
    [SerializeField, Tooltip("空白")]
    float m_Spacing = 0.0f;

    /// <summary>
    /// 設置方向反転.
    /// </summary>
    [SerializeField, Tooltip("設置方向反転")]
    bool m_ReverseInstall = false;

    /// <summary>
    /// アイテム更新時
    /// </summary>
    [SerializeField, Tooltip("アイテム更新時")]
    OnItemPositionChange m_OnUpdateItem = new OnItemPositionChange();

    /// <summary>
    /// 更新リスト
    /// </summary>
    [NonSerialized]
    public List<RectTransform> m_ItemList = new List<RectTransform>();

    /// <summary>
    /// スクロールの方向の長さ.
    /// </summary>
    float m_ItemScale = -1.0f;

    /// <summary>
    /// 一息目に有効化されたか
    /// </summary>
    private bool m_FirstEnable = true;

	/// <summary>
	/// Content offset, in AnchoredPosition units, where the current first pooled item starts; it
	/// moves by one ItemScale per recycled item.
	/// </summary>
	protected float m_DiffPreFramePosition = 0;

	/// <summary>
	/// Data index shown by m_ItemList[0]. It rises when scrolling toward later items, and it can go
	/// below 0 unless m_Limited is set.
	/// </summary>
	protected int m_CurrentItemNo = 0;

    /// <summary>
    /// 最大アイテム数に収まるか
    /// </summary>
    private bool m_Limited = false;

    private RectTransform m_RectTransform;

    protected RectTransform RectTransform {
        get {
            if (m_RectTransform == null) {
                m_RectTransform = this.GetComponent<RectTransform>();
            }
            return m_RectTransform;
        }
    }

    /// <summary>
    /// The sign is flipped for vertical scrolling. On both axes, moving toward later items then
    /// makes this value more negative: content moved up 200 gives -200, and content moved left 200
    /// gives -200.
    /// </summary>
    private float AnchoredPosition {
        get {
            return (m_Direction == eDirection.Vertical) ? -RectTransform.anchoredPosition.y : RectTransform.anchoredPosition.x;
        }
    }

    public float ItemScale {
        get {
            // -1 marks a value not yet computed. The first read with m_ItemBase set caches the
            // item size plus spacing, e.g. height 90 and spacing 10 give 100. Later changes to
            // direction, spacing or the base size do not refresh it, and without m_ItemBase it
            // stays -1.
            if (m_ItemBase != null && m_ItemScale == -1.0f) {
                m_ItemScale = (m_Direction == eDirection.Vertical) ? m_ItemBase.sizeDelta.y + m_Spacing : m_ItemBase.sizeDelta.x + m_Spacing;
            }
            return m_ItemScale;
        }
    }

	public eDirection Direction {
        get {
            return m_Direction;
        }
        set {
            m_Direction = value;
        }
    }


    public OnItemPositionChange OnUpdateItem {
        get {
            return m_OnUpdateItem;
        }
        set {
            m_OnUpdateItem = value;
        }
    }

    public OnCenterChange OnCenterChangeItem {
        get {
            return m_OnCenterChangeItem;
        }
        set {
            m_OnCenterChangeItem = value;
        }
    }

    /// <summary>
    /// 最初に生成する数
    /// </summary>
    public int InstantateItemCount {
        get {
            return m_InstantateItemCount;
        }
        set {
            m_InstantateItemCount = value;
        }
    }

    /// <summary>
    /// アイテムの作成を行って入　後の処理
    /// </summary>
    public Action<RectTransform[]> OnCreatedItems {
        private get;
        set;
    }

    public RectTransform ItemBase {
        get {
            return m_ItemBase;
        }
    }

    /// <summary>
    /// インデックス
    /// </summary>
    public int Index {
        get {
            return m_CurrentItemNo;
        }
    }

    /// <summary>
    /// 多重生成するか
    /// </summary>
    public bool IsCreateMulti {
        private get;
        set;
    }

    /// <summary>
    /// スクロールエリアの中央に一番近いオブジェクトを探すか
    /// </summary>
    public bool IsCheckCenter {
        private get;
        set;
    }

    /// <summary>
    /// 有効化
    /// </summary>
    protected override void OnEnable() {
        // Without IsCreateMulti the build runs only on the first enable. With it, OnDisable resets
        // m_FirstEnable and removes the clones, so each enable builds afresh.
        if (!IsCreateMulti && !m_FirstEnable) { return; }

        m_FirstEnable = false;

        // 依存スクリプトを持っているか確認
        var lComponents = GetComponents<MonoBehaviour>().Where(item => item is IInfiniteScrollSetup).Select(item => item as IInfiniteScrollSetup).ToList();

        // 自分又は親からScrollRectを取得
        var lScrollRect = GetComponentInParent<ScrollRect>();
        // The ScrollRect is locked to the chosen axis and given this object as content; Update
        // relies on that because it reads this object's anchoredPosition.
        if (lScrollRect != null) {
            lScrollRect.horizontal = (Direction == eDirection.Horizontal);
            lScrollRect.vertical = (Direction == eDirection.Vertical);
            lScrollRect.content = RectTransform;
        }

        // Setup components get OnForwardSetupItems before any clone exists.
        foreach (var item in lComponents) {
            item.OnForwardSetupItems();
        }

        // The template is hidden so only clones show. With no template nothing is cloned, but
        // OnCreatedItems and post setup still run on an empty list.
        if (m_ItemBase != null) {
            // 複製元を無効化
            m_ItemBase.gameObject.SetActive(false);

            // 設置
            for (int lLoop = 0; lLoop < m_InstantateItemCount; ++lLoop) {
                var lClone = Instantiate(m_ItemBase);
                lClone.gameObject.AddComponent<cAutoDestroyMaterials>();
                lClone.SetParent(base.transform, false);
                // Names record the creation index and are not changed when a clone is later
                // recycled to another data index.
                lClone.name = lLoop.ToString();

                // Clone n sits n × ItemScale along the axis, so with ItemScale 100, clone 3 goes
                // to y = -300 or x = 300.
                lClone.anchoredPosition = (m_Direction == eDirection.Vertical) ? new Vector2(0, -ItemScale * lLoop) :
                    new Vector2(ItemScale * lLoop, 0);

                m_ItemList.Add(lClone);

                lClone.gameObject.SetActive(true);

                // 管理者に渡す
                foreach (var item in lComponents) {
                    // Only the setup components receive these initial indexes; m_OnUpdateItem is
                    // raised only by recycling in Update.
                    item.OnUpdateItem(lLoop, lClone.gameObject);
                }
            }
        }

        // ひとまとめのUpdate時に呼ぶべきメソッドを呼ぶ
        if (OnCreatedItems != null) {
            // The callback receives a copy of the list in its current order.
            OnCreatedItems(m_ItemList.ToArray());
        }

        foreach (var item in lComponents) {
            item.OnPostSetupItems();
        }

        // 自身に固定数制限の有無の管理があるか
        if (GetComponent<cItemControllerLimited>()) {
            // Set after post setup; with a cItemControllerLimited present, Update stops backward
            // recycling at data index 0.
            m_Limited = true;
        } else {
            m_Limited = false;
        }

        // Captures the parent's world position as the reference point for the center check, so the
        // parent must be a RectTransform.
        m_DefaultCenterPosition = (this.transform.parent as RectTransform).position;
    }

    /// <summary>
    /// 無効化
    /// </summary>
    protected void OnDisable() {
        // Without IsCreateMulti the clones survive disable, matching the early return in OnEnable.
        if (!IsCreateMulti) { return; }

        m_FirstEnable = true;

        // Walks backward and destroys every child except the template, including children that are
        // not clones.
        for(int lLoop = base.transform.childCount - 1; lLoop >= 0; lLoop--) {
            Transform lRect = base.transform.GetChild(lLoop);

            if (lRect == m_ItemBase) { continue; }

            Destroy(lRect.gameObject);
        }
        
        // Clearing the list, index and offset makes the next enable start again from data index 0
        // at offset 0.
        m_ItemList.Clear();

        m_CurrentItemNo = 0;
        m_DiffPreFramePosition = 0;
    }

    /// <summary>
    /// updateです。とても更新的です
    /// </summary>
    void Update() {
        if (m_ItemList == null || m_ItemList.Count == 0) { return; }

        // Trace with ItemScale 100, nine items and index 0. Once the content has moved 200 toward
        // later items, diff becomes -100, the first clone moves to 900 and is reported as index 9,
        // and the index becomes 1. The next move happens at 300. A fast scroll can run this loop
        // several times in one frame.
        while (AnchoredPosition - m_DiffPreFramePosition <= -ItemScale * 2) {
            //一フレーム前との位置の差を1項分更新
            m_DiffPreFramePosition -= ItemScale;
            //リストから先頭を抜いて、末尾に登録する
            var lTop = m_ItemList[0];
            m_ItemList.RemoveAt(0);
            m_ItemList.Add(lTop);

            //末尾のアイテムを座標を変更
            var lInstantiatePostion = ItemScale * m_InstantateItemCount + ItemScale * m_CurrentItemNo;

            var lGroup = GetComponent<LayoutGroup>();

            // The new slot lies just past the last pooled one; a LayoutGroup's top or left padding
            // is added to that coordinate.
            lTop.anchoredPosition = (m_Direction == eDirection.Vertical) ?
                new Vector2(lTop.anchoredPosition.x, -lInstantiatePostion + ((lGroup != null) ? lGroup.padding.top : 0)) :
                new Vector2(lInstantiatePostion + ((lGroup != null) ? lGroup.padding.left : 0), lTop.anchoredPosition.y);

            //1アイテム更新のコールバック呼び出し
            m_OnUpdateItem.Invoke(m_CurrentItemNo + m_InstantateItemCount, lTop.gameObject);

            m_CurrentItemNo++;
        }

        //下から上へスクロールさせた場合の処理
        while (AnchoredPosition - m_DiffPreFramePosition > 0) {
            // With m_Limited this loop exits at index 0, so no negative data index is ever
            // reported.
            if (m_Limited) {
                if (m_CurrentItemNo <= 0) { break; }
            }

            //一フレーム前との位置の差を1項分更新
            m_DiffPreFramePosition += ItemScale;
            //リストから末尾を抜いて、先頭に登録する
            var tIndex = m_InstantateItemCount - 1;
            // Trace: with diff -100 and the offset back at -50, -50 - (-100) > 0, so diff returns
            // to 0, the last clone moves to 0 and is reported as index 0. Neither loop runs while
            // offset minus diff stays within (-2 × ItemScale, 0]. The tail is taken at
            // m_InstantateItemCount - 1, so that count must still equal the list length.
            var tTail = m_ItemList[tIndex];
            m_ItemList.RemoveAt(tIndex);
            m_ItemList.Insert(0, tTail);

            //現在表示中のはじめのアイテム位置を見直す
            m_CurrentItemNo--;

            //先頭のアイテムを座標を変更
            var tInstantiate = ItemScale * m_CurrentItemNo;

            var lGroup = GetComponent<LayoutGroup>();

            tTail.anchoredPosition = (m_Direction == eDirection.Vertical) ?
                new Vector2(tTail.anchoredPosition.x, -tInstantiate + ((lGroup != null) ? lGroup.padding.top : 0)) :
                new Vector2(tInstantiate + ((lGroup != null) ? lGroup.padding.left : 0), tTail.anchoredPosition.y);
            //1アイテム更新のコールバック呼び出し
            m_OnUpdateItem.Invoke(m_CurrentItemNo, tTail.gameObject);

        }

        // Finds the pooled item whose world position is closest to the center captured in
        // OnEnable; negating y on both points leaves the distances unchanged. On equal distances
        // the later item in m_ItemList wins, and the event fires only when the winner changes.
        if (IsCheckCenter) {
            var lIsChange = false;
            float tMin = -1;
            RectTransform lResult = null;
            var lCenter = m_DefaultCenterPosition;
            lCenter.y *= -1;
            foreach (var item in m_ItemList) {
                var lPosition = Vector2.zero;
                lPosition = item.position;
                lPosition.y *= -1;

                if (lResult == null) {
                    lResult = item;
                    tMin = Vector2.Distance(lPosition, lCenter);
                } else {
                    float lDistance = Vector2.Distance(lPosition, lCenter);
                    if (tMin != -1 && lDistance > tMin) {
                        continue;
                    }

                    tMin = lDistance;
                    lResult = item;
                }
            }

            if (lResult != m_CenterItem && lResult != null) {
                m_CenterItem = lResult;
                lIsChange = true;
            }

            if (lIsChange) {
                m_OnCenterChangeItem.Invoke(m_CenterItem.gameObject);
            }
        }

    }

    /// <summary>
    /// Indexes pool order, not data index: GetItem(0) is the clone now showing m_CurrentItemNo.
    /// Out-of-range indexes return null.
    /// </summary>
    public RectTransform GetItem(int idx) {
        if( idx < 0 || idx >= m_ItemList.Count ) return null;

        return m_ItemList[idx];
    }

    /// <summary>
    /// 配置で一番中心に近づいたオブジェクト
    /// </summary>
    private RectTransform m_CenterItem = null;

    /// <summary>
    /// オブジェクトの中心にあったオブジェクトの更新を行うタイミその事項を行う関数
    /// </summary>
    private OnCenterChange m_OnCenterChangeItem = new OnCenterChange();

    /// <summary>
    /// 中心の座標
    /// </summary>
    private Vector2 m_DefaultCenterPosition = Vector2.zero;
}
