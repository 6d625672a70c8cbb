/*
 * Raycaster that reports its own GameObject as a hit at distance 0 for every pointer event,
 * wherever the pointer is.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using System.Collections.Generic;

[AddComponentMenu("Unsettings/cForceRaycaster")]
public class cForceRaycaster : BaseRaycaster {

    /// <summary>
    /// With no camera, the EventSystem cannot turn the result into a world position.
    /// </summary>
    public override Camera eventCamera { get { return null; } }

    public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
    {
        RaycastResult result;
                        result = new RaycastResult();
                        result.distance = 0.0f;
                        result.gameObject = this.gameObject;
                        result.index = 0;
                        result.module = this;

        resultAppendList.Add(result);
    }
}
