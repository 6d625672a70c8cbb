/*
 * Shows a ScrollRect's vertical scrollbar only around drags. Both scrollbar images fade to half
 * alpha when a drag begins. They fade out once the drag has ended and vertical velocity drops
 * below 10. Awake caches the images, and OnEnable hides them at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Library.Common;

[AddComponentMenu("UI/Scroll Rect Plus")]
public class cScrollRectPlus : ScrollRect
{
    private Image scrollHandle;

    private bool isScroll = false;
    private bool isDrag = false;

    private Image scroll;

    protected override void Awake()
    {
        base.Awake();

        // Awake needs verticalScrollbar assigned and a "Sliding Area/Handle" child under it. The
        // two images are the first Image found under the scrollbar and the first under its handle.
        scrollHandle = this.verticalScrollbar.gameObject.GetComponentInChildren<Image>();

        GameObject slide = this.verticalScrollbar.transform.Find("Sliding Area/Handle").gameObject;

        scroll = slide.GetComponentInChildren<Image>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.scrollHandle.CrossFadeAlpha(0.0f, 0.0f, true);
        this.scroll.CrossFadeAlpha(0.0f, 0.0f, true);
    }

    private void Update()
    {
        // isScroll limits the fade-out to a single start after each drag.
        if (Mathf.Abs(this.velocity.y) < 10.0f && !isDrag && isScroll)
        {
            this.scrollHandle.CrossFadeAlpha(0.0f, 0.25f, true);
            this.scroll.CrossFadeAlpha(0.0f, 0.25f, true);

            isScroll = false;
        }
    }


    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        isDrag = true;
        isScroll = true;

        this.scrollHandle.CrossFadeAlpha(0.5f, 0.25f, true);
        this.scroll.CrossFadeAlpha(0.5f, 0.25f, true);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        isDrag = false;
    }
}
