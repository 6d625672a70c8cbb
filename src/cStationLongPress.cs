/*
 * Detects a press held for m_Time seconds. The press stores its start time and a
 * resolution-independent position, and Update adds frame deltas until the target time is passed.
 * Then it asks the scene to show the station panel at that position. Releasing always asks the
 * scene to clear the panel.
 */
using UnityEngine;

using UnityEngine.EventSystems;

[AddComponentMenu("Scripts/Behaviour/Common/StationLongPress")]
public class cStationLongPress : cMonoBehaviourEx, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField]
	private float m_Time = 0.5f;
	[SerializeField]
	private bool m_RealTime = true;

	[SerializeField]
	public cSceneMaingame m_SceneMainGame;
	
    private Camera m_CanvasCamera;
	private float m_DurationTime;
	private float m_TargetTime;
	private Vector2 m_PointerPosition;


	public bool IsPressed { get; private set; }
	/// <summary>
	/// Time held since the press, at most m_Time.
	/// </summary>
	public float DurationTime
	{
		get {
			// m_DurationTime starts at the press time and grows by deltas, and m_TargetTime -
			// m_Time is the press time, so this is the elapsed hold: pressed at 10 with m_Time
			// 0.5, a running value of 10.3 gives 0.3.
			var result = m_DurationTime - (m_TargetTime - m_Time);
			return (result > m_Time) ? m_Time : result;
		}
	}
	public Camera pCanvasCamera
	{
        get
        {
		    if( m_CanvasCamera == null )
		    {
				m_CanvasCamera = GetComponent<Camera>();
			}
            return m_CanvasCamera;
        }
	}

	void Update()
	{
		if (this.IsPressed)
		{
			// m_RealTime picks cRealTime over Time.time and Time.deltaTime, which follow
			// Time.timeScale.
			var time = (m_RealTime) ? cRealTime.Time : UnityEngine.Time.time;
			var delta = (m_RealTime) ? cRealTime.DeltaTime : UnityEngine.Time.deltaTime;

			m_DurationTime += delta;
			if (m_DurationTime > m_TargetTime)
			{	
				m_SceneMainGame.SetStationLongPressPanel(m_PointerPosition);

				// Clearing IsPressed stops the count, so the panel is requested once per press.
				IsPressed = false;
			}
		}
	}

	public void OnPointerDown(PointerEventData e)
	{
		IsPressed = true;
		
        var time = (m_RealTime) ? cRealTime.Time : UnityEngine.Time.time;
		m_DurationTime = time;
		m_TargetTime = time + m_Time;
		
		// Stored as a 0..1 fraction of the camera's pixel size (the screen's when there is no
		// camera), so the panel position does not depend on screen resolution.
		var cam = this.pCanvasCamera;
		float width = (cam != null) ? cam.pixelWidth : Screen.width;
		float height = (cam != null) ? cam.pixelHeight : Screen.height;
		m_PointerPosition = new Vector2 ((e.position.x / width), (e.position.y / height));
	}

	public void OnPointerUp(PointerEventData e)
	{
		IsPressed = false;
		
		m_SceneMainGame.ClearStationLongPressPanel();
	}

	void  OnValidate ()
	{
		if (m_Time < 0)
		{
			m_Time = 0;
		}
	}
}
