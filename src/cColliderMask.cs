using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Extend the UI image to use collider detection.
/// </summary>
[AddComponentMenu("Scripts/Behaviour/Common/cColliderMask")]
[RequireComponent(typeof(Image), typeof(Collider2D))]
public class cColliderMask : MonoBehaviour, ICanvasRaycastFilter
{
	private Image m_Image;
	private Collider2D m_Collider;
  
	private void Awake()
	{
		m_Image = GetComponent<Image>();
		m_Collider = GetComponent<Collider2D>();
	}

	/// <summary>
	/// Check whether the screen point is valid or not.
	/// </summary>
	/// <param name="sp">Screen position.</param>
	/// <param name="eventCamera">Event camera.</param>
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		Vector3 touchPosition;

		// If you can hit an image.
		if(RectTransformUtility.ScreenPointToWorldPointInRectangle(m_Image.rectTransform, sp, eventCamera, out touchPosition))
		{
			// Result of collider hit.
			return m_Collider.OverlapPoint(touchPosition);
		}
		
		return false;
	}
}
