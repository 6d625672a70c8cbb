/*
 * Snaps a ScrollRect to a grid of m_Pages pages in normalized scroll space and keeps the current
 * page in m_Index. Awake derives the step between pages. SnapPosition turns the index into a
 * target, or keeps the live position on an axis that is off or has no pages. Update advances pages
 * on per-axis timers, wrapping to the first page, and eases normalizedPosition toward the target
 * whenever no drag is in progress. At drag end, a quick and long enough swipe moves one page per
 * axis, while a slow drag picks the nearest page. Listeners then receive the index.
 */
using System;
using Library.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[AddComponentMenu("UI/Scroll Rect Snap")]
public class cScrollRectSnap : ScrollRect
{
    [SerializeField]
    private bool                    m_ForcePositionUpdate;
    [SerializeField]
    private OnIndexChanged          m_OnIndexChanged;
    [SerializeField]
    [Compact]
    private Point                   m_Index = new Point();

    private Vector2                 m_TargetPosition = Vector2.zero;

    [SerializeField]
    [Compact]
    private Point                   m_Pages = new Point(3, 3);

    /// <summary>
    /// Normalized distance between pages, set once in Awake from m_Pages.
    /// </summary>
    private PointF                  m_PageValue = new PointF(0, 0);

    [SerializeField]
    private float                   m_Smooth = 10;

    [SerializeField]
    private Vector2                 m_AutoPagingTime = Vector2.zero;

    private Vector2                 m_PagingTime = Vector2.zero;

    /// <summary>
    /// True between drag start and drag end. While it is true, auto paging and easing are paused.
    /// </summary>
    private bool                    m_DraggingSnap;

    private float                   m_SwipeStartTime;

    private Vector2                 m_SwipeStartPosition = Vector2.zero;

    [SerializeField]
    [Space(10)]
    private float                   m_SwipeTime = 0.5f;

    [SerializeField]
    private float                   m_SwipeRadius = 50;

    public Point Index
    {
        get
        {
            return this.m_Index;
        }
    }

    /// <summary>
    /// For example, index (1, 2) with a step of 0.5 gives a target of (0.5, 1.0).
    /// </summary>
    private Vector2 SnapPosition
    {
        get
        {
            return new Vector2((this.horizontal == true && this.m_Pages.x > 0) ? this.m_Index.x * this.m_PageValue.x : this.normalizedPosition.x,
                               (this.vertical == true && this.m_Pages.y > 0) ? this.m_Index.y * this.m_PageValue.y : this.normalizedPosition.y);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Pages are evenly spaced from 0 to 1; 3 pages gives a step of 0.5, so the page positions
        // are 0, 0.5 and 1. A single page gets a step of 0, so its only position is 0.
        this.m_PageValue.x = this.m_Pages.x > 1 ? 1.0f / (this.m_Pages.x - 1) : 0;
        this.m_PageValue.y = this.m_Pages.y > 1 ? 1.0f / (this.m_Pages.y - 1) : 0;
    }

    protected override void Start()
    {
        base.Start();
        this.m_TargetPosition = this.SnapPosition;
        this.m_PagingTime = this.m_AutoPagingTime;
    }

    private void Update()
    {
        if (this.m_DraggingSnap == false)
        {
            float   deltaTime = cRealTime.DeltaTime;
            bool    paging = false;
            // Each timer is decremented only when that axis has auto paging on.
            if (this.m_AutoPagingTime.x != 0 &&
                (this.m_PagingTime.x -= deltaTime) < 0)
            {
                this.m_PagingTime.x = this.m_AutoPagingTime.x;
                // With 3 pages, the index runs 0, 1, 2 and then wraps back to 0.
                if (++this.m_Index.x >= this.m_Pages.x)
                {
                    this.m_Index.x = 0;
                }
                this.m_TargetPosition = this.SnapPosition;
                paging = true;
            }
            if (this.m_AutoPagingTime.y != 0 &&
                (this.m_PagingTime.y -= deltaTime) < 0)
            {
                this.m_PagingTime.y = this.m_AutoPagingTime.y;
                if (++this.m_Index.y >= this.m_Pages.y)
                {
                    this.m_Index.y = 0;
                }
                this.m_TargetPosition = this.SnapPosition;
                paging = true;
            }

            // Listeners are invoked once per frame, even when both axes paged.
            if (this.m_OnIndexChanged != null &&
                paging == true)
            {
                this.m_OnIndexChanged.Invoke(this.m_Index);
            }

        }

        if (this.m_DraggingSnap == false &&
            this.normalizedPosition != this.m_TargetPosition)
        {
            this.normalizedPosition = Vector2.Lerp(this.normalizedPosition, this.m_TargetPosition, this.m_Smooth * Time.deltaTime);
            // Within 0.009 of the target, the position is set exactly so the easing ends.
            if (Vector2.Distance(this.normalizedPosition, this.m_TargetPosition) < 0.009f)
            {
                this.normalizedPosition = this.m_TargetPosition;
            }
        }

        // This runs after easing, so the new target takes effect from the next frame.
        if (this.m_ForcePositionUpdate == true)
        {
            this.m_ForcePositionUpdate = false;
            this.m_TargetPosition = this.SnapPosition;
        }
    }

    private void UpdateIndex()
    {
        bool    changed = false;
        Point   index = Point.One * -1;
        if (this.horizontal == true && this.m_Pages.x > 0)
        {
            // For example, a position of 0.7 with a step of 0.5 rounds 1.4 down to page 1.
            index.x = Mathf.RoundToInt(this.normalizedPosition.x / this.m_PageValue.x);
            // The upper clamp is m_Pages - 1, the last page, since elastic overscroll can push the
            // rounded position past it.
            index.x = Mathf.Clamp(index.x, 0, this.m_Pages.x - 1);
            if (index.x != this.m_Index.x)
            {
                changed = true;
            }
            this.m_Index.x = index.x;
        }
        if (this.vertical == true && this.m_Pages.y > 0)
        {
            index.y = Mathf.RoundToInt(this.normalizedPosition.y / this.m_PageValue.y);
            index.y = Mathf.Clamp(index.y, 0, this.m_Pages.y - 1);
            if (index.y != this.m_Index.y)
            {
                changed = true;
            }
            this.m_Index.y = index.y;
        }

        if (this.m_OnIndexChanged != null &&
            changed == true)
        {
            this.m_OnIndexChanged.Invoke(this.m_Index);
        }

    }

    public void ClearIndexChangedCallBack()
    {
        if (this.m_OnIndexChanged != null)
        {
            this.m_OnIndexChanged.RemoveAllListeners();
        }
    }

    public void RemoveIndexChangedCallBack(params UnityAction<Point>[] calls)
    {
        if (this.m_OnIndexChanged == null) { return; }
        foreach (UnityAction<Point> call in calls)
        {
            this.m_OnIndexChanged.RemoveListener(call);
        }
    }

    public void AddIndexChangedCallBack(params UnityAction<Point>[] calls)
    {
        if (this.m_OnIndexChanged == null) { return; }
        foreach (UnityAction<Point> call in calls)
        {
            this.m_OnIndexChanged.AddListener(call);
        }
    }

    /// <summary>
    /// Replaces the listeners added in code. UnityEvent.RemoveAllListeners leaves
    /// Inspector-assigned listeners in place.
    /// </summary>
    public void SetIndexChangedCallBack(params UnityAction<Point>[] calls)
    {
        if (this.m_OnIndexChanged == null) { return; }
        this.ClearIndexChangedCallBack();
        foreach (UnityAction<Point> call in calls)
        {
            this.AddIndexChangedCallBack(call);
        }
    }

    public override void OnBeginDrag(PointerEventData e)
    {
        base.OnBeginDrag(e);
        this.m_DraggingSnap = true;
        this.m_SwipeStartTime = cRealTime.Time;
        this.m_SwipeStartPosition = e.position;
    }

    public override void OnEndDrag(PointerEventData e)
    {
        base.OnEndDrag(e);
        // A quick drag long enough to pass m_SwipeRadius moves at most one page per axis. Unlike
        // auto paging, it clamps at the ends instead of wrapping.
        if ((cRealTime.Time - this.m_SwipeStartTime) <= this.m_SwipeTime)
        {
            // Start minus end, so dragging left or down gives a positive component and raises the
            // index on that axis.
            Vector2     direction = this.m_SwipeStartPosition - e.position;
            if (direction.magnitude >= this.m_SwipeRadius)
            {
                if (direction.x > 0)
                {
                    if (++this.m_Index.x >= this.m_Pages.x)
                    {
                        this.m_Index.x = this.m_Pages.x - 1;
                    }
                }
                else if (direction.x < 0)
                {
                    if (--this.m_Index.x < 0)
                    {
                        this.m_Index.x = 0;
                    }
                }
                if (direction.y > 0)
                {
                    if (++this.m_Index.y >= this.m_Pages.y)
                    {
                        this.m_Index.y = this.m_Pages.y - 1;
                    }
                }
                else if (direction.y < 0)
                {
                    if (--this.m_Index.y < 0)
                    {
                        this.m_Index.y = 0;
                    }
                }
            }
            // Fires for every quick drag, even when the index is unchanged or the drag was too
            // short to page.
            if (this.m_OnIndexChanged != null)
            {
                this.m_OnIndexChanged.Invoke(this.m_Index);
            }
        }
        else
        {
            // A slow drag picks the page nearest to where the content stopped.
            this.UpdateIndex();
        }
        // After either branch the new target is eased to, and the auto-paging timer restarts.
        this.m_TargetPosition = this.SnapPosition;
        this.m_PagingTime = this.m_AutoPagingTime;
        this.m_DraggingSnap = false;
    }

    /// <summary>
    /// A concrete serializable subclass, so the Inspector can hold a UnityEvent&lt;Point&gt;.
    /// </summary>
    [Serializable]
    public class OnIndexChanged : UnityEvent<Point>
    {
    }
}
