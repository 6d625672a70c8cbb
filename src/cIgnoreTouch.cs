/*
 * Canvas raycast filter that rejects every point, so raycasts never hit the Graphic on this
 * GameObject.
 */
using UnityEngine;

/// <summary>
/// タッチを無効にする
/// </summary>
[AddComponentMenu("Scripts/Behaviour/Common/cIgnoreTouch")]
public class cIgnoreTouch : cMonoBehaviourEx, ICanvasRaycastFilter {

	public bool IsRaycastLocationValid( Vector2 sp, Camera eventCamera )
	{
		return false;
	}
}
