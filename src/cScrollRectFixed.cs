/*
 * Pages a ScrollRect one item at a time over a child cInfiniteScroll. That child's ItemScale is
 * the page size, and its Direction picks the axis used. Update moves one page when the auto-paging
 * timer runs out or when PagingForward or PagingReverse has requested a move. OnEndDrag snaps to
 * an item edge: a quick swipe goes to the next edge in the drag's direction, and a slow drag goes
 * to the nearer edge. Both start an iTween ValueTo whose update callback writes AnchoredPosition
 * and whose complete callback clears the swipe and paging flags. A pointer press stops the running
 * tween and allows new paging requests.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Library.Common;
using UnityEngine.EventSystems;

[AddComponentMenu("UI/Scroll Rect Fixed")]
public class cScrollRectFixed : ScrollRect
                                , IPointerDownHandler
{
    [SerializeField]
    private float       m_AutoPagingTime;

    [SerializeField]
    private float       m_Smooth = 0.5f;

    [SerializeField]
    private float       m_SwipeTime = 0.5f;

    [SerializeField]
    private cnxDefine.eDirection    m_AutoPagingDirection = cnxDefine.eDirection.Forward;

    private Vector2     m_Direction = Vector2.zero;

    private cInfiniteScroll             m_InfinityScroll;
    private RectTransform               m_RectTransform;
    /// <summary>
    /// Holds the time of the last press or drag start, not a duration. OnEndDrag compares the
    /// elapsed time against m_SwipeTime.
    /// </summary>
    private float                       m_SwipeDuration;
    private float                       m_PagingTime;

    /// <summary>
    /// Direction of the next page. A forced request overwrites it, and after each page Update sets
    /// it back to m_AutoPagingDirection.
    /// </summary>
    private cnxDefine.eDirection        m_PagingDirection = cnxDefine.eDirection.Forward;
    /// <summary>
    /// Set by PagingForward or PagingReverse and consumed by the next Update that runs while no
    /// drag is in progress.
    /// </summary>
    private bool                        m_ForcePaging;

    /// <summary>
    /// True from the start of an Update page until its tween completes or a pointer press arrives.
    /// While true, paging requests are ignored.
    /// </summary>
    private bool                        m_PagingUpdating;

    /// <summary>
    /// Wraps the scroller's index into range by adding InstantateItemCount while it is negative.
    /// For example, with a count of 5, an index of -2 reads as 3.
    /// </summary>
    public int Index
    {
        get
        {
            int     index = this.InfinityScroll.Index;
            for (; index < 0; index += this.InfinityScroll.InstantateItemCount) {}
            for (; index > this.InfinityScroll.InstantateItemCount; index -= this.InfinityScroll.InstantateItemCount) {}
            return index;
        }
    }

    private cInfiniteScroll InfinityScroll
    {
        get
        {
            if (this.m_InfinityScroll == null)
            {
                this.m_InfinityScroll = this.GetComponentInChildren<cInfiniteScroll>();
            }
            return this.m_InfinityScroll;
        }
    }

    public bool IsDrag { get; private set; }
    public bool IsSwipe { get; private set; }

    /// <summary>
    /// Uses the same sign convention as AnchoredPosition: vertical velocity is negated and
    /// horizontal velocity is used as-is.
    /// </summary>
    private float Velocity
    {
        get
        {
            return this.InfinityScroll.Direction == cInfiniteScroll.eDirection.Vertical ? -this.velocity.y : this.velocity.x;
        }
    }

    /// <summary>
    /// The setter writes through the RectTransform cached by the getter, so the getter must run
    /// first, as it does whenever a tween's From value is read. The setter zeroes the other axis.
    /// </summary>
    private float AnchoredPosition
    {
        get
        {
            if (this.m_RectTransform == null)
            {
                if (this.content != null)
                {
                    this.m_RectTransform = this.content;
                }
                else
                {
                    // Falls back to the first child's RectTransform when no content is assigned.
                    this.m_RectTransform = this.transform.GetChild(0).GetComponent<RectTransform>();
                }
            }
            return this.InfinityScroll.Direction == cInfiniteScroll.eDirection.Vertical ? -this.m_RectTransform.anchoredPosition.y : this.m_RectTransform.anchoredPosition.x;
        }
        set
        {
            if (this.InfinityScroll.Direction == cInfiniteScroll.eDirection.Vertical)
            {
                this.m_RectTransform.anchoredPosition = new Vector2(0, -value);
            }
            else
            {
                this.m_RectTransform.anchoredPosition = new Vector2(value, 0);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        // The auto-paging timer starts full, so the first automatic page waits one whole period.
        this.m_PagingTime = this.m_AutoPagingTime;
        this.m_PagingDirection = this.m_AutoPagingDirection;
    }

    private void Update()
    {
        if (this.IsDrag == false)
        {
            float   deltaTime = cRealTime.DeltaTime;
            // The && short-circuit decrements the timer only when auto paging is on, while a
            // forced request pages even when auto paging is off.
            if (((this.m_AutoPagingTime != 0) &&
                 ((this.m_PagingTime -= deltaTime) < 0)) ||
                 this.m_ForcePaging)
            {
                this.m_PagingUpdating = true;

                this.m_PagingTime = this.m_AutoPagingTime;
                this.m_ForcePaging = false;

                this.StopMovement();
                // With ItemScale 100, a forward page from 250 has offset 50 and first targets 300.
                // That is only 50 away, so the target moves on to 400. From exactly 200 the target
                // is 300.
                float   offset = this.AnchoredPosition % this.InfinityScroll.ItemScale;
                float   position = this.AnchoredPosition;
                position += (this.m_PagingDirection != cnxDefine.eDirection.Reverse) ? (this.InfinityScroll.ItemScale - offset) : -(this.InfinityScroll.ItemScale - offset);
                if (Mathf.Abs(position - this.AnchoredPosition) < this.InfinityScroll.ItemScale)
                {
                    position += (this.m_PagingDirection != cnxDefine.eDirection.Reverse) ? this.InfinityScroll.ItemScale : -this.InfinityScroll.ItemScale;
                }
                Hashtable   table = new Hashtable();
                table.Add("From", this.AnchoredPosition);
                table.Add("To", position);
                table.Add("easetype", iTween.EaseType.easeOutCirc);
                table.Add("time", this.m_Smooth);
                table.Add("onupdate", "iTween_ValueToUpdate");
                table.Add("oncomplete", "iTween_ValueToFinished");
                // Stops any tween still running on this object before the new page tween starts.
                iTween.Stop(this.gameObject);
                iTween.ValueTo(this.gameObject, table);
                // A forced direction lasts for this one page only.
                this.m_PagingDirection = this.m_AutoPagingDirection;
            }
        }
    }

    public void PagingForward()
    {
        if (this.m_PagingUpdating) { return; }
        this.m_ForcePaging = true;
        this.m_PagingDirection = cnxDefine.eDirection.Forward;
    }

    public void PagingReverse()
    {
        if (this.m_PagingUpdating) { return; }
        this.m_ForcePaging = true;
        this.m_PagingDirection = cnxDefine.eDirection.Reverse;
    }

    /// <summary>
    /// A press halts the page animation where it is and records the time for swipe timing. Clearing
    /// m_PagingUpdating lets PagingForward and PagingReverse work again.
    /// </summary>
    public void OnPointerDown(PointerEventData e)
    {
        iTween.Stop(this.gameObject);
        this.m_PagingUpdating = false;
        this.m_SwipeDuration = cRealTime.Time;
    }

    public override void OnBeginDrag(PointerEventData e)
    {
        base.OnBeginDrag(e);
        this.IsDrag = true;
        this.m_SwipeDuration = cRealTime.Time;
    }

    public override void OnEndDrag(PointerEventData e)
    {
        base.OnEndDrag(e);
        this.IsDrag = false;
        // Restarts the timer so auto paging waits a full period after a drag ends.
        this.m_PagingTime = this.m_AutoPagingTime;
        // Only the sign of the velocity is kept, as plus or minus one.
        float   velocity = this.Velocity > 0 ? 1 : -1;

        this.StopMovement();
        this.IsSwipe = true;

        float   position = 0;
        float   offset = this.AnchoredPosition % this.InfinityScroll.ItemScale;
        // A drag shorter than m_SwipeTime counts as a swipe and moves toward the next item edge in
        // the direction of the velocity.
        if ((cRealTime.Time - this.m_SwipeDuration) <= this.m_SwipeTime)
        {
            float   width = this.InfinityScroll.ItemScale * (velocity > 0 ? 1 : -1);
            position = this.AnchoredPosition + (width - offset);

            var     sizeDelta = this.vertical ? this.content.sizeDelta.y : this.content.sizeDelta.x;
            var     anchored = this.vertical ? this.content.anchoredPosition.y : this.content.anchoredPosition.x;
            var     warp = 0.01f;
            // With Clamped movement, a swipe at either end returns without starting a tween,
            // leaving the content where StopMovement left it.
            if (this.movementType == MovementType.Clamped)
            {
                if (anchored <= warp * 1 ||
                    anchored >= sizeDelta - warp * 1 - this.InfinityScroll.ItemScale)
                {
                    return;
                }
            }

            // This limits the move to one item. At -250 with ItemScale 100, a forward swipe first
            // gives -100, which is 150 away, and is pulled back to -200.
            if (Mathf.Abs(position - this.AnchoredPosition) > this.InfinityScroll.ItemScale)
            {
                if (position > this.AnchoredPosition)
                {
                    position -= this.InfinityScroll.ItemScale;
                }
                else
                {
                    position += this.InfinityScroll.ItemScale;
                }
            }
        }
        else if (Mathf.Abs(offset) > this.InfinityScroll.ItemScale / 2)
        {
            float   width = this.InfinityScroll.ItemScale * (this.AnchoredPosition > 0 ? 1 : -1);
            position = this.AnchoredPosition + (width - offset);
        }
        else
        {
            position = this.AnchoredPosition - offset;
        }
        Hashtable   table = new Hashtable();
        table.Add("From", this.AnchoredPosition);
        table.Add("To", position);
        table.Add("easetype", iTween.EaseType.easeOutCirc);
        table.Add("time", this.m_Smooth);
        table.Add("onupdate", "iTween_ValueToUpdate");
        table.Add("oncomplete", "iTween_ValueToFinished");
        iTween.ValueTo(this.gameObject, table);
    }

    /// <summary>
    /// Named in the onupdate entry; iTween calls it each frame with the interpolated value.
    /// </summary>
    public void iTween_ValueToUpdate(float value)
    {
        this.AnchoredPosition = value;
    }

    /// <summary>
    /// Named in the oncomplete entry, and iTween reaches it by that name even though it is private.
    /// </summary>
    private void iTween_ValueToFinished()
    {
        this.IsSwipe = false;
        this.m_PagingUpdating = false;
    }
}
