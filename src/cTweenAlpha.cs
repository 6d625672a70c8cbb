/*
 * Tweens alpha on the Graphic on this object, or on its CanvasGroup when there is no Graphic. The
 * base class drives it through OnUpdate, which lerps from m_fFrom to m_fTo. When m_bPreset is set,
 * ResetToBeginning instead builds a paused iTween ValueTo over the same range, and Play resumes
 * it, with OnUpdateTween and OnCompleteTween as its callbacks. Begin gets a tweener from
 * cUiTweener.Begin and tweens from the current alpha to the given one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Library.Common;


[AddComponentMenu("Scripts/Behaviour/UserInterface/TweenAlpha")]
public class cTweenAlpha : cUiTweener
{
    private Graphic           m_pGraphic;
    [SerializeField]
    private float             m_fFrom = 1f;
    [SerializeField]
    private float             m_fTo = 1f;


    [System.Obsolete("'value' を使用してください。")]
    private float alpha
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }

    

    /// <summary>
    /// Reads the Graphic's alpha, or 0 when there is no Graphic. The Graphic is looked up once and
    /// then cached.
    /// </summary>
    public float value
    {
        get
        {
            if(m_pGraphic == null)
            {
                m_pGraphic = this.GetComponent<Graphic>();
            }

            return (m_pGraphic != null) ? m_pGraphic.color.a : 0.0f;
        }

        set
        {
            if(m_pGraphic == null)
            {
                m_pGraphic = this.GetComponent<Graphic>();
            }

            if(m_pGraphic != null)
            {
                Color   color = m_pGraphic.color;
                color.a = value;
                m_pGraphic.color = color;
            }

            if(m_pGraphic == null)
            {
                CanvasGroup     canvas_group = this.transform.GetComponent<CanvasGroup>();
                canvas_group.alpha = value;
            }
        }
    }

    public override void Play (bool forward = true)
    {
        base.Play (forward);

        // The first preset Play builds the paused tween through ResetToBeginning, and later Plays
        // only resume it.
        if (m_bPreset == true)
        {
            if (m_bStart == false)
            {
                this.ResetToBeginning();
            }

            iTween.Resume(gameObject);
        }
    }
    public override void ResetToBeginning ()
    {
        base.ResetToBeginning ();

        if (m_bPreset == true)
        {
            // Alpha jumps to the start value at once, before the tween is built.
            this.value = m_fFrom;
            Hashtable   table = new Hashtable();
            table.Add("from",               m_fFrom);
            table.Add("to",                 m_fTo);
            table.Add("easetype",           this.m_eEaseType);
            table.Add("looptype",           this.m_eLoopType);
            table.Add("time",               this.m_fDuration);
            table.Add("delay",              this.m_fDelay);
            // ignoretimescale lets the tween run even while Time.timeScale is 0.
            table.Add("ignoretimescale",    true);
            table.Add("onupdate",           "OnUpdateTween");
            table.Add("oncomplete",         "OnCompleteTween");
            iTween.ValueTo(this.gameObject, table);
            // The tween is paused right after it is created; Play resumes it.
            iTween.Pause(this.gameObject);
            m_bStart = true;
        }
    }
    
    public static cTweenAlpha Begin (GameObject go, float duration, float alpha)
    {
        cTweenAlpha     alpha_tween = cUiTweener.Begin<cTweenAlpha>(go, duration, iTween.LoopType.none);
        alpha_tween.m_fFrom = alpha_tween.value;
        alpha_tween.m_fTo   = alpha;

        // With a zero or negative duration, Animation is called with 1 and true, and the tweener
        // is disabled at once.
        if (duration <= 0)
        {
            alpha_tween.Animation(1f, true);
            alpha_tween.enabled = false;
        }
        return alpha_tween;
    }
    /// <summary>
    /// These capture the current alpha as the start or end of the range.
    /// </summary>
    public override void SetStartToCurrentValue () { m_fFrom        = this.value; }
    public override void SetEndToCurrentValue   () { m_fTo          = this.value; }
    public void SetStartToEnd                   (float start, float end) { m_fFrom = start; m_fTo = end; }

    protected override void OnUpdate (float factor, bool is_finished) { value = Mathf.Lerp (m_fFrom, m_fTo, factor); }

    protected void OnUpdateTween    (float value)   { this.value = value; }
    protected void OnCompleteTween  ()
    {
        // Only a non-looping tween fires m_pOnFinished and disables itself on completion.
        if (m_eLoopType != iTween.LoopType.none) { return; }
        if (m_pOnFinished != null)
        {
            m_pOnFinished.Invoke();
        }

        this.enabled = false;
    }
}
