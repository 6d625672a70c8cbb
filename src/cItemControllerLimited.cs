/*
 * Caps a cInfiniteScroll at m_Max data items. When the scroll calls OnPostSetupItems, this
 * component sizes the content to ItemScale × m_Max along the scroll axis, clamps the ScrollRect,
 * and subscribes OnUpdateItem. Any clone reporting an index outside 0 to m_Max - 1 is then hidden.
 * Its presence also makes the scroll stop backward recycling at index 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Library.Common;

[AddComponentMenu("Script/Behaviour/UserInterface/ItemControllerLimited")]
[RequireComponent(typeof(cInfiniteScroll))]
public class cItemControllerLimited : UIBehaviour, IInfiniteScrollSetup {
    protected cInfiniteScroll m_InfiniteScroll;
    private ScrollRect m_ScrollRect;

    [SerializeField, RangeAttribute(1, 999)]
    protected int m_Max = 30;

    [SerializeField, RangeAttribute(0, 10)]
    private int m_OverflowCount = 2;

    private float m_ScaleValue = 1;

    /// <summary>
    /// 制限数
    /// </summary>
    public int LimitCount
    {
        get
        {
            return m_Max;
        }
        set
        {
            m_Max = value;
        }
    }

    public bool IsSetup
    {
        get;
        private set;
    }

    /// <summary>
    /// スクロールのコンポーネント
    /// </summary>
    protected cInfiniteScroll InfiniteScroll
    {
        get
        {
            if (m_InfiniteScroll)
            {
                return m_InfiniteScroll;
            }

            m_InfiniteScroll = GetComponent<cInfiniteScroll>();
            return m_InfiniteScroll;
        }
    }

    /// <summary>
    /// スクロールの準備の前のデータを生成や有効化
    /// </summary>
    public virtual void OnForwardSetupItems()
    {
    }

    /// <summary>
    /// スクロールの準備
    /// </summary>
    public virtual void OnPostSetupItems()
    {
        if (!m_ScrollRect)
        {
            m_ScrollRect = GetComponentInParent<ScrollRect>();
        }

        // IsSetup keeps the listener from being added again when the scroll reruns setup on a
        // later enable, while the sizing below still runs each time.
        if (!IsSetup)
        {
            InfiniteScroll.OnUpdateItem.AddListener(OnUpdateItem);
            if (m_ScrollRect)
            {
                m_ScrollRect.movementType = ScrollRect.MovementType.Clamped;
            }
        }

        var lCanvaScaler = GetComponentInParent<CanvasScaler>();

        var lParentHeight = Mathf.Abs((transform.parent as RectTransform).sizeDelta.y);

        var lCfs = GetComponent<ContentSizeFitter>();

        // The fitter is unconstrained on the scroll axis so it does not overwrite the size set
        // below.
        if (lCfs)
        {
            if (InfiniteScroll.Direction == cInfiniteScroll.eDirection.Horizontal)
                lCfs.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            else
                lCfs.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
        }

        //制限数アイテム×アイテムの幅
        var lRect = GetComponent<RectTransform>();

        var lRectSize = lRect.sizeDelta;

        if (InfiniteScroll.Direction == cInfiniteScroll.eDirection.Horizontal)
        {
            lRectSize.x = InfiniteScroll.ItemScale * m_Max;
        }
        else
        {
            // Example: ItemScale 100 and m_Max 30 give 3000. If the parent is taller than that,
            // the height becomes 0 instead; the horizontal branch has no such check.
            lRectSize.y = InfiniteScroll.ItemScale * m_Max;

            if (lRectSize.y < lParentHeight)
            {
                lRectSize.y = 0;
            }
        }

        lRect.sizeDelta = lRectSize;

        IsSetup = true;
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="itemCount"></param>
    /// <param name="obj"></param>
    public virtual void OnUpdateItem(int itemCount, GameObject obj)
    {
        // With m_Max 30, indexes 0 to 29 pass true, while 30 or -1 pass false, so recycled clones
        // beyond the cap are switched off.
        obj.SafeSetActivate((itemCount >= 0 && itemCount < m_Max));
    }

    /// <summary>
    /// オブジェクトの中心が移動したが呼ばれる
    /// </summary>
    /// <param name="go">中心に来たオブジェクト</param>
    public virtual void OnCenterChanged(GameObject go)
    {
    }
}
