/*
 * Detects a one-finger swipe that starts inside a chosen rectangle and calls a left or right
 * callback. A touch that begins within the rectangle's world corners starts tracking. Each later
 * phase checks whether the finger has moved farther than swipeRadius along the chosen axis within
 * swipeTime; if so, it sorts the motion by angle, fires at most one callback, and ends the swipe.
 * isActive gates the whole check and can be switched from outside.
 */
using UnityEngine;

public sealed class cGarageSwipeProc : cMonoBehaviourEx
{
	private enum DirectionType
	{
		Horizon,
		Vertical,
	};

	[SerializeField]
	private DirectionType direction;

	[SerializeField]
	private UnityEngine.UI.Graphic swipeRange;

	[SerializeField]
	private RectTransform swipeRangeRect;

	/// <summary>
	/// 移動比較処理距離
	/// </summary>
	[SerializeField]
	private float swipeRadius;

	/// <summary>
	/// 移動判定時間
	/// </summary>
	[SerializeField]
	private float swipeTime;

	public bool isActive { get; set; }

	public delegate void OnSwipeCallback();

	private OnSwipeCallback swipeLeft;

	private OnSwipeCallback swipeRight;

	private Vector2 swipePosition = Vector2.zero;

	private bool m_IsSwiping = false;

	/// <summary>
	/// cRealTime.Time at the moment the tracked touch began.
	/// </summary>
	private float swipeCurrentTime = 0.0f;

	private RectTransform swipeRect = null;

	// Use this for initialization
	void Start()
	{
		
		// The Graphic's transform takes priority and swipeRangeRect is the fallback; with neither,
		// swipeRect stays null and Update does nothing.
		if( swipeRange == null || ( swipeRange.transform as RectTransform ) == null){
			swipeRect = swipeRangeRect;
		} else {
			swipeRect = swipeRange.transform as RectTransform;
		}

		this.isActive = true;
	}

	// Update is called once per frame
	void Update()
	{
		SwipeUpdate();
	}

	public void SetSwipeCallback(OnSwipeCallback swipeLeft, OnSwipeCallback swipeRight)
	{
		this.swipeLeft = swipeLeft;
		this.swipeRight = swipeRight;
	}

	private void SwipeUpdate()
	{
        if (swipeRect == null)
        {
            return;
        }

        if (!swipeRect.gameObject.GetActive())
        {
            return;
        }

        if( this.isActive == false){
            return ;
        }

        // corner[0] is the bottom-left and corner[2] the top-right in world space, and touch
        // screen positions are compared against them directly.
        Vector3[] corner = new Vector3[4];
        swipeRect.GetWorldCorners(corner);

		// With two or more fingers nothing is checked, and the tracking flag keeps its value until
		// a one-finger Ended or Canceled phase.
		if (Input.touches.Length == 1)
		{
			Touch touch = Input.touches[0];
			switch (touch.phase) {
				case TouchPhase.Began:
					{
						if (
							touch.position.x >= corner[0].x &&
							touch.position.x <= corner[2].x &&
							touch.position.y >= corner[0].y &&
							touch.position.y <= corner[2].y)
						{
							m_IsSwiping = true;
							swipePosition = touch.position;
							swipeCurrentTime = cRealTime.Time;
						}
					}
					break;
				case TouchPhase.Ended:

					if (m_IsSwiping)
					{
						SwipeAction(touch.position);
						m_IsSwiping = false;
					}
					break;
				case TouchPhase.Canceled:
					m_IsSwiping = false;
					break;

				// Moved and Stationary phases also test the swipe, so it can fire before the
				// finger lifts. A successful action clears m_IsSwiping, so it fires only once.
				default:

					if (m_IsSwiping)
					{
						SwipeAction(touch.position);
					}
					break;
			}
		}
	}

	private void SwipeAction(Vector2 pos)
	{
		// Time is counted from the touch start. After swipeTime nothing fires, but tracking
		// continues until release or cancel.
		if ((cRealTime.Time - swipeCurrentTime) > swipeTime)
		{
			return;
		}

		float from = (int)direction == (int)DirectionType.Horizon ? swipePosition.x : swipePosition.y;
		float to = (int)direction == (int)DirectionType.Horizon ? pos.x : pos.y;

		float absoluteRadius = Mathf.Abs(to - from);
		// Distance is measured on the chosen axis only. The angle then picks the callback, and if
		// it falls outside both sectors no callback fires, but the swipe still ends.
		if (absoluteRadius > swipeRadius)
		{
			// スワイプ方向を計算する
			float dy = pos.y - swipePosition.y;
			float dx = pos.x - swipePosition.x;


			float theta = 57.29578f * Mathf.Atan2(dx, dy); // Mathf.Rad2Deg;
			// Atan2(dx, dy) gives degrees clockwise from straight up, and the 45-degree shift
			// splits the circle into quarters. A rightward move (dx 100, dy 0) gives 90, then 45,
			// and fires swipeLeft; a leftward move gives 225 and fires swipeRight. In vertical
			// mode, up gives 315 (swipeLeft) and down gives 135 (swipeRight).
			theta = (360.0f + (theta) - 45.0f) % 360.0f;

			if ((int)direction == (int)DirectionType.Horizon ? theta < 90.0f : theta >= 270.0f)
			{
				if (swipeLeft != null)
				{
					swipeLeft();
				}
			}
			else if ((int)direction == (int)DirectionType.Horizon ? (theta >= 180.0f && theta < 270.0f) : (theta >= 90.0f && theta < 180.0f))
			{
				if (swipeRight != null)
				{
					swipeRight();
				}
			}

			m_IsSwiping = false;
		}
	}

	public void SetSwipeActive()
	{
		this.isActive = true;
	}

	public void SetSwipeDisActive()
	{
		this.isActive = false;
	}
}
