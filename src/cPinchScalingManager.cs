using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ピンチで拡大縮小する表示 (a ScrollRect whose content is scaled).
/// </summary>
[AddComponentMenu("Scripts/UI/PinchScalingManager")]
public class cPinchScalingManager : MonoBehaviour
{
    [SerializeField]
    private ScrollRect m_ScrollRect;

    /// <summary>
    /// 拡大とスクロールを初期状態へ戻す: scale 1, centred, not moving.
    /// </summary>
    public void SetScrollReset()
    {
        if (m_ScrollRect == null) { m_ScrollRect = GetComponentInChildren<ScrollRect>(); }
        if (m_ScrollRect == null) { return; }
        if (m_ScrollRect.content != null) { m_ScrollRect.content.localScale = Vector3.one; }
        m_ScrollRect.velocity = Vector2.zero;
        m_ScrollRect.normalizedPosition = new Vector2(0.5f, 0.5f);
    }
}
