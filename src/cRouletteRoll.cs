/*
 * Turns pointer drags on this object into rotation of the roulette board. Drag handlers move the
 * previous and current pointer positions and set IsRoll once a step reaches FLICK_DISTANCE. The
 * next FixedUpdate converts the angle swept around this object's position into a Y rotation of the
 * board, reports it through RollCallback and clears IsRoll. Press and release are only passed on
 * to their callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ルーレット回転操作.
/// </summary>
[AddComponentMenu("Unsettings/cRouletteRoll")]
public class cRouletteRoll : cMonoBehaviourEx , IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public delegate void OnRoll(float angle);	
	public delegate void OnPress();
	public delegate void OnRelease();

	public bool Enabled { get; set; }
	private bool				IsRoll = false;		//!< タッチしたかどうか
	
	private UnityEngine.GameObject	m_pRollObj;
	
	private cSceneMaingame			m_pSceneMaingame;
	private cMaingameUI				m_pMaingameUI;

	public OnRoll	RollCallback;
	public OnPress	PressCallback;
	public OnRelease	ReleaseCallback;

	private Vector2	m_vTouchStart = Vector2.zero;
	private Vector2	m_vTouchNow   = Vector2.zero;
	private Vector2	m_vTouchOld   = Vector2.zero;

	// フリック判定
	const float FLICK_DISTANCE = 2f;

	private void Start()
    {
		m_pSceneMaingame = cSystem.SceneCtrl.GetScene<cSceneMaingame>();
		if( m_pSceneMaingame != null )
		{
			m_pMaingameUI = m_pSceneMaingame.pMaingameUI;
		}
		
		if( m_pMaingameUI != null )
		{
			// The board object comes from the main game UI; a roll can only be applied once it is
			// found here.
			m_pRollObj = m_pMaingameUI.go(cMaingameUI.eUIType.RouletteBoard3D);
		}
	
		Enabled = true;
	}

	private void FixedUpdate()
	{
		if(Enabled == true && IsRoll == true)
		{
			float angle = GetTouchAngle();
			
			m_pRollObj.transform.AddLocalAngleY(-angle);

			if(RollCallback != null)
			{
				RollCallback(angle);
			}
		}
		// Cleared on every step, so each drag movement is applied at most once.
		IsRoll = false;
	}
	
	public float GetTouchAngle()
	{
		// オフセット
		float fOffsetX = 0.0f;
		
		//センター座標
		Vector2 center = new Vector2(transform.position.x,
									 transform.position.y);
		
		Vector3 nowTouchVec = m_vTouchNow - center;
		Vector3 oldTouchVec = m_vTouchOld - center;
		
		// Both angles come from Atan2 in degrees, so their difference lies in -360..360. A jump
		// past ±270 means the pointer crossed the ±180 line and is wrapped back: 170 now and -170
		// before give 340, which becomes -20.
		float angle = Mathf.Atan2(nowTouchVec.y, nowTouchVec.x) * Mathf.Rad2Deg;
		float preAngle = Mathf.Atan2(oldTouchVec.y, oldTouchVec.x) * Mathf.Rad2Deg;
		float rad = angle - preAngle - fOffsetX;
 
		if(Mathf.Abs(rad) > 270f)
		{
			rad -= Mathf.Sign(rad) * 360f;
		}
		return rad;
	}

	public void OnPointerDown(PointerEventData eventData ) 
	{
		m_vTouchStart	= eventData.position;
		m_vTouchNow 	= eventData.position;
		m_vTouchOld 	= eventData.position;
		IsRoll			= false;
		
		if(PressCallback != null)
		{
			PressCallback();
		}
	}
	
	public void OnPointerUp(PointerEventData eventData )
	{
		IsRoll			= false;
		
		if(ReleaseCallback != null)
		{
			ReleaseCallback();
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		m_vTouchOld = m_vTouchNow;
		m_vTouchNow = eventData.position;
		
        if( Vector2.Distance(m_vTouchOld, m_vTouchNow) >= FLICK_DISTANCE )
		{
            IsRoll = true;
		}
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		// While a roll is pending, the old position is kept, so drag events arriving before the
		// next FixedUpdate add up into one rotation. Otherwise each event is measured from the
		// previous one and must itself move FLICK_DISTANCE pixels.
		if(IsRoll == false)
		{
			m_vTouchOld = m_vTouchNow;
		}
		m_vTouchNow = eventData.position;
		
        if( Vector2.Distance(m_vTouchOld, m_vTouchNow) >= FLICK_DISTANCE )
		{
            IsRoll = true;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		m_vTouchOld = m_vTouchNow;
		m_vTouchNow = eventData.position;
		
        if( Vector2.Distance(m_vTouchOld, m_vTouchNow) >= FLICK_DISTANCE )
		{
	        IsRoll = true;
		}
	}
}
