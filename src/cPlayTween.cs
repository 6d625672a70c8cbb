/*
 * Plays a group of cUiTweener components on a target object when one chosen EventSystem event
 * reaches this object. Play gathers the tweeners from the target, and optionally its children, and
 * counts the ones in m_nTweenGroup into m_nActive. It registers OnFinished on each and then plays,
 * switches or resets them according to the direction settings. OnFinished counts down and fires
 * m_pOnFinished at zero. While a disable condition is set, Update polls the gathered tweeners,
 * deactivates the target once none in the group is running and all ended in the matching
 * direction, then drops the array so polling stops.
 */
using UnityEngine;
using System;
using Library.Common;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;


[AddComponentMenu("Scripts/Behaviour/UserInterface/PlayTween")]
public class cPlayTween : cMonoBehaviourEx,
                          IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
                          IPointerUpHandler, IPointerClickHandler, IBeginDragHandler,
                          IEndDragHandler, IDragHandler, IDropHandler, IScrollHandler,
                          IMoveHandler, ISelectHandler, IDeselectHandler,
                          IUpdateSelectedHandler, ISubmitHandler, ICancelHandler
{
    [SerializeField]
    private cnxDefine.eTrigger                              m_eTrigger = cnxDefine.eTrigger.Click;
    [SerializeField]
    private cnxDefine.eDirection                            m_eDirection = cnxDefine.eDirection.Forward;
    [SerializeField]
    private GameObject                                      m_pTarget;
    [SerializeField]
    private int                                             m_nTweenGroup;
    [SerializeField]
    private bool                                            m_bResetOnPlay;
    [SerializeField]
    private bool                                            m_bResetIfDisabled;
    [SerializeField]
    private cnxDefine.eEnableCondition                      m_eIfDisabledOnPlay;
    [SerializeField]
    private cnxDefine.eDisableCondition                     m_eDisableWhenFinished;
    [SerializeField]
    private bool                                            m_bIncludeChildren;
    [SerializeField]
    private UnityEvent                                      m_pOnFinished = new UnityEvent();

    /// <summary>
    /// Tweeners gathered by the latest Play. Update sets this to null once the group is finished,
    /// and ResetToBegining does nothing while it is null.
    /// </summary>
    private cUiTweener[]                                    m_apTween;
    /// <summary>
    /// Number of group tweeners started by the latest Play. OnFinished counts it down.
    /// </summary>
    private int                                             m_nActive = 0;


    protected virtual void Start()
    {
        if (m_pTarget == null)
        {
            m_pTarget = gameObject;
        }
    }


    protected virtual void Update()
    {
        // Polling runs only after a Play has gathered tweeners and only while disabling on finish
        // is requested.
        if (m_eDisableWhenFinished != cnxDefine.eDisableCondition.DoNotDisable &&
            m_apTween != null)
        {
            bool    allfinished = true;
            bool    notreverse = true;
            foreach (cUiTweener tween in m_apTween)
            {
                if (tween.TweenGroup != m_nTweenGroup) { continue; }
                // A group member that is still enabled is still running, so nothing is decided
                // this frame.
                if (tween.enabled)
                {
                    allfinished = false;
                    break;
                }
                // A group member that ended in a different direction from the one named by
                // m_eDisableWhenFinished keeps the target active.
                if ((int)tween.Direction != (int)m_eDisableWhenFinished)
                {
                    notreverse = false;
                }
            }
            // For example, with three group tweeners all disabled and all ending in the named
            // direction, the target is deactivated. If any one ended the other way, the target is
            // left active, but polling still stops.
            if (allfinished)
            {
                if (notreverse &&
                    m_pTarget != null)
                {
                    m_pTarget.SetActive(false);
                }
                // Clearing the array makes later frames skip this check until the next Play
                // gathers tweeners again.
                m_apTween = null;
            }
        }
    }


    /// <summary>
    /// Rewinds only the group tweeners from the last Play. Before any Play, or after Update has
    /// cleared the array, it does nothing.
    /// </summary>
    public void ResetToBegining()
    {
        if (m_apTween == null) { return; }
        foreach (cUiTweener tween in m_apTween)
        {
            if (tween.TweenGroup != m_nTweenGroup) { continue; }
            tween.ResetToBeginning();
        }
    }


    public void Play(bool forward)
    {
        // The count restarts from zero, so a Play during a running group replaces the old count
        // instead of adding to it.
        m_nActive = 0;
        // This fallback lets Play work even before Start has filled in m_pTarget.
        var go = m_pTarget != null ? m_pTarget : gameObject;
        if (go != null &&
            go.activeSelf == false)
        {
            if (m_eIfDisabledOnPlay != cnxDefine.eEnableCondition.EnableThenPlay)
            {
                return;
            }
            go.SetActive(true);
        }
        m_apTween = m_bIncludeChildren ?
                    go.GetComponentsInChildren<cUiTweener>() :
                    go.GetComponents<cUiTweener>();
        if (m_apTween != null)
        {
            if (m_apTween.Length == 0)
            {
                if (m_eDisableWhenFinished != cnxDefine.eDisableCondition.DoNotDisable)
                {
                    m_pTarget.SetActive(false);
                }
            }
            else
            {
                bool    activeChecked = false;
                // Reverse flips the requested direction, so PlayForward on a Reverse component
                // plays the tweeners backwards.
                if (m_eDirection == cnxDefine.eDirection.Reverse)
                {
                    forward = !forward;
                }
                foreach (cUiTweener tween in m_apTween)
                {
                    if (tween.TweenGroup == m_nTweenGroup)
                    {
                        // Activation is tried at most once per Play, when the first group member
                        // is reached.
                        if (activeChecked == false &&
                            go != null &&
                            go.activeSelf == false)
                        {
                            activeChecked = true;
                            go.SetActive(true);
                        }
                        // Each group member is counted before it starts, so OnFinished calls can
                        // bring m_nActive back to zero.
                        m_nActive += 1;
                        if (m_eDirection == cnxDefine.eDirection.Toggle)
                        {
                            // Added on every Play; AddOnFinished keeps a single copy.
                            tween.AddOnFinished(OnFinished);
                            tween.Switch();
                        }
                        else
                        {
                            // A tweener is rewound if every Play rewinds, or if rewinding only
                            // stopped tweeners is set and this one is not enabled.
                            if (m_bResetOnPlay ||
                                (m_bResetIfDisabled &&
                                 tween.enabled == false))
                            {
                                tween.ResetToBeginning();
                            }
                            tween.AddOnFinished(OnFinished);
                            tween.Play(forward);
                        }
                    }
                }
            }
        }
    }
    public void PlayForward()
    {
        Play(true);
    }
    public void PlayReverse()
    {
        Play(false);
    }
    /// <summary>
    /// For example, with three group tweeners m_nActive starts at 3, and the third finish call
    /// takes it to 0 and fires m_pOnFinished once.
    /// </summary>
    private void OnFinished()
    {
        if (--m_nActive == 0)
        {
            m_pOnFinished.Invoke();
        }
    }
    /// <summary>
    /// Each handler from here on plays forward only when m_eTrigger names its event. A Reverse
    /// m_eDirection still flips that direction inside Play.
    /// </summary>
    public void OnPointerEnter(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.HoverEnter)
        {
            Play(true);
        }
    }
    public void OnPointerExit(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.HoverLeave)
        {
            Play(true);
        }
    }
    public void OnPointerDown(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.PressDown)
        {
            Play(true);
        }
    }
    public void OnPointerUp(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.PressUp)
        {
            Play(true);
        }
    }
    public void OnPointerClick(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.Click)
        {
            Play(true);
        }
    }
    public void OnBeginDrag(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.DragEnter)
        {
            Play(true);
        }
    }
    public void OnEndDrag(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.DragLeave)
        {
            Play(true);
        }
    }
    public void OnDrag(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.DragOver)
        {
            Play(true);
        }
    }
    public void OnDrop(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.DragDrop)
        {
            Play(true);
        }
    }
    public void OnScroll(PointerEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.Scroll)
        {
            Play(true);
        }
    }
    public void OnMove(AxisEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.Move)
        {
            Play(true);
        }
    }
    public void OnSelect(BaseEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.SelectEnter)
        {
            Play(true);
        }
    }
    public void OnDeselect(BaseEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.SelectLeave)
        {
            Play(true);
        }
    }
    public void OnUpdateSelected(BaseEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.Select)
        {
            Play(true);
        }
    }
    public void OnSubmit(BaseEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.Submit)
        {
            Play(true);
        }
    }
    public void OnCancel(BaseEventData e)
    {
        if (m_eTrigger == cnxDefine.eTrigger.Cancel)
        {
            Play(true);
        }
    }
}
