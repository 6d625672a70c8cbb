/*
 * Detects a pointer held on this object for m_Time seconds. OnPointerDown records the press time
 * and a deadline and fires Start. While IsPressed is set, Update adds each frame's delta, fires
 * Update every frame, and fires Complete once the deadline is passed, then clears IsPressed.
 * OnPointerUp clears IsPressed and fires Release whether or not Complete fired. Listeners are kept
 * per callback type in cCallBackInfo and managed through eCallBackType.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 長押し管理クラス
/// </summary>
[AddComponentMenu("Scripts/Behaviour/Common/LongPress")]
public class cLongPress : cMonoBehaviourEx, IPointerDownHandler, IPointerUpHandler {
	/// <summary>
	/// Every member checks m_Event for null, so a missing event makes each call do nothing.
	/// </summary>
	[System.Serializable]
	private sealed class cCallBackInfo {

		[SerializeField]
		private UnityEvent m_Event;

		public void Invoke()
		{
			if( m_Event != null )
			{
				m_Event.Invoke();
			}
		}

		public void Add( UnityAction call )
		{
			if( m_Event != null )
			{
				m_Event.AddListener( call );
			}
		}

		/// <summary>
		/// Replaces only the listeners added at runtime, because RemoveAllListeners keeps the
		/// Inspector ones.
		/// </summary>
		public void Set( UnityAction call )
		{
			Clear();
			Add( call );
		}

		public void Clear()
		{
			if( m_Event != null )
			{
				m_Event.RemoveAllListeners();
			}
		}

		public void Remove( UnityAction call )
		{
			if( m_Event != null )
			{
				m_Event.RemoveListener( call );
			}
		}
	}

	public enum eCallBackType{
		Start	= 0,
		Update	= 1,
		Complete = 2,
		Release	= 3
	}

	[Header( "コールバック" )]
	[SerializeField]
	private cCallBackInfo m_OnStart;
	[SerializeField]
	private cCallBackInfo m_OnUpdate;
	[SerializeField]
	private cCallBackInfo m_OnComplete;
	[SerializeField]
	private cCallBackInfo m_OnRelease;

	/// <summary>
	/// m_DurationTime starts at the press timestamp rather than 0, and m_TargetTime is that
	/// timestamp plus m_Time, so the two are compared as absolute times.
	/// </summary>
	private float		m_DurationTime;
	private float		m_TargetTime;

	[SerializeField]
	private float			m_Time = 1f;	//長押し判定にかかる時間
	[SerializeField]
	private bool			m_RealTime = true;

	/// <summary>
	/// プレスしているか
	/// </summary>
	public bool	IsPressed{ get; private set; }
	public float DurationTime
	{
		// Example: with m_Time 1 and a press at 10, the target is 11; 0.4 s later m_DurationTime
		// is 10.4 and the result is 10.4 - (11 - 1) = 0.4, capped at 1.
		get{ float dt = m_DurationTime - ( m_TargetTime - m_Time ); if( dt > m_Time ){ return m_Time; } return dt; }
	}

	protected virtual void Update()
	{
		if( IsPressed )
		{
			// Matches the clock used in OnPointerDown; Time.deltaTime follows the time scale.
			float deltaTime	= ( m_RealTime ) ? cRealTime.DeltaTime : Time.deltaTime;

			m_DurationTime	+= deltaTime;

			m_OnUpdate.Invoke(); 
			// The comparison is strict, and clearing IsPressed makes Complete fire only once per
			// press.
			if( m_DurationTime > m_TargetTime )
			{
				m_OnComplete.Invoke();
				IsPressed = false;
			}
		}
	}

	public void ClearEvent( eCallBackType type )
	{
		cCallBackInfo info = GetCallBackInfo( type );
		if( info == null )
		{
			return;
		}
		info.Clear();
	}

	public void AddEvent( eCallBackType type, UnityAction call )
	{
		cCallBackInfo info = GetCallBackInfo( type );
		if( info == null )
		{
			return;
		}
		info.Add( call );
	}

	public void SetEvent( eCallBackType type, UnityAction call )
	{
		cCallBackInfo info = GetCallBackInfo( type );
		if( info == null )
		{
			return;
		}
		info.Set( call );
	}

	public void RemoveEvent( eCallBackType type, UnityAction call )
	{
		cCallBackInfo info = GetCallBackInfo( type );
		if( info == null )
		{
			return;
		}
		info.Remove( call );
	}

	private cCallBackInfo GetCallBackInfo( eCallBackType type )
	{
		switch( type )
		{
		case eCallBackType.Start: return m_OnStart;
		case eCallBackType.Update: return m_OnUpdate;
		case eCallBackType.Complete: return m_OnComplete;
		case eCallBackType.Release: return m_OnRelease;
		}

		// An unknown type returns null, so the public event methods do nothing.
		return null;
	}

	/// <summary>
	/// 長押ししたら
	/// </summary>
	public void OnPointerDown( PointerEventData e )
	{
		IsPressed = true;
		
		float time	= ( m_RealTime ) ? cRealTime.Time : Time.time;
		m_DurationTime	= time;
		m_TargetTime = time + m_Time;

		if( m_OnStart != null )
		{
			m_OnStart.Invoke();
		}
	}

	/// <summary>
	/// 長押しをやめたら
	/// </summary>
	public void OnPointerUp( PointerEventData e )
	{
		IsPressed = false;

		if( m_OnRelease != null )
		{
			m_OnRelease.Invoke();
		}
	}

	private void OnValidate()
	{
		// With m_Time at 0, Complete fires on the first Update that has a positive delta.
		if( m_Time < 0f ) m_Time = 0f;
	}
}
