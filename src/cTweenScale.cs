/*
 * Scales localScale between two stored vectors: cUiTweener calls OnUpdate with a factor, and the
 * two SetToCurrentValue overrides take the present scale as the start or the end.
 */
using UnityEngine;

/// <summary>
/// localScale を From から To へ変える (driven by cUiTweener's factor).
/// </summary>
[AddComponentMenu("Scripts/Behaviour/UserInterface/TweenScale")]
public class cTweenScale : cUiTweener
{
    [SerializeField]
    private Vector3 m_vFrom = Vector3.one;
    [SerializeField]
    private Vector3 m_vTo = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    public override void SetStartToCurrentValue() { m_vFrom = value; }
    public override void SetEndToCurrentValue() { m_vTo = value; }

    protected override void OnUpdate(float factor, bool is_finished)
    {
        // Vector3.Lerp clamps factor to 0..1, so 0 gives From and 1 gives To.
        value = Vector3.Lerp(m_vFrom, m_vTo, factor);
    }
}
