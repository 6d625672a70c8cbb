using UnityEngine;

/// <summary>
/// localPosition を From から To へ動かす (driven by cUiTweener's factor).
/// </summary>
[AddComponentMenu("Scripts/Behaviour/UserInterface/TweenPosition")]
public class cTweenPosition : cUiTweener
{
    [SerializeField]
    private Vector3 m_vFrom = Vector3.zero;
    [SerializeField]
    private Vector3 m_vTo = Vector3.zero;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    /// <summary>
    /// From から To へ動かし始める. A zero or negative duration puts it at To at once and disables it.
    /// </summary>
    public static cTweenPosition Begin(GameObject go, float duration, Vector3 from, Vector3 to, iTween.LoopType loop_type = iTween.LoopType.none)
    {
        cTweenPosition tween = cUiTweener.Begin<cTweenPosition>(go, duration, loop_type);
        tween.m_vFrom = from;
        tween.m_vTo = to;
        if (duration <= 0f)
        {
            tween.Animation(1f, true);
            tween.enabled = false;
        }
        return tween;
    }

    public override void SetStartToCurrentValue() { m_vFrom = value; }
    public override void SetEndToCurrentValue() { m_vTo = value; }

    protected override void OnUpdate(float factor, bool is_finished)
    {
        value = Vector3.Lerp(m_vFrom, m_vTo, factor);
    }
}
