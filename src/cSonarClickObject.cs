/*
 * Deactivates its own GameObject when the event system reports a pointer click on it.
 */
using ick;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// タッチで破棄されるふわふわのオブジェクトにつけて使用します
/// </summary>
public class cSonarClickObject : MonoBehaviour, IPointerClickHandler {

    public cSonarClickObject() { }
    public void OnPointerClick(PointerEventData eventData)
    {
        transform.SafeSetActivate(false);
    }
}
