/*
 * Moves a RectTransform's local position between two inspector points with iTween. EasingIn snaps
 * to m_From and tweens to m_To; EasingOut tweens from m_To back to m_From. The tween never moves
 * the transform itself: its update callbacks store the value in m_Now, and Update copies m_Now to
 * localPosition each frame. Each start, update and completion callback first invokes a matching
 * UnityEvent, which AttachEvent can fill with SendMessage forwarders. Completions snap m_Now to
 * the exact end point and raise the finish flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Component for animation Position value.
/// </summary>
public class cEasingPosition : cMonoBehaviourEx
{
	[SerializeField] private UnityEvent m_OnEasingInStart;
	[SerializeField] private UnityEvent m_OnEasingOutStart;
	[SerializeField] private UnityEvent m_OnEasingInUpdate;
	[SerializeField] private UnityEvent m_OnEasingOutUpdate;
	[SerializeField] private UnityEvent m_OnEasingInComplete;
	[SerializeField] private UnityEvent m_OnEasingOutComplete;

	/// <summary>
	/// Null when the object has no RectTransform, which is why Update checks it.
	/// </summary>
	private RectTransform m_Pos;
	[SerializeField] private iTween.EaseType m_EaseType = iTween.EaseType.linear;
	[SerializeField] private Vector2 m_From = new Vector2(0f, 0f);
	[SerializeField] private Vector2 m_To = new Vector2(0f, 0f);
	[SerializeField] private float m_Time = 0.5f;
	[SerializeField] private float m_Delay;
	/// <summary>
	/// The position Update applies each frame; only Awake, EasingIn, EasingOut and the tween
	/// callbacks write it.
	/// </summary>
	private Vector2 m_Now = new Vector2(0f, 0f);

	public bool IsEasingInFinish{ get; private set; }
	public bool IsEasingOutFinish{ get; private set; }
	public eFadeMode FadeMode{ get; private set; }
	public enum eFadeMode
	{
		EasingIn,
		EasingOut
	}
	
	//=============================================================================
	#region Properties.
	public float _fTime{	set{ this.m_Time = value; }}
	#endregion
	
	//=============================================================================
	private void	Awake()
	{
		this.m_Pos		= GetComponent<RectTransform>();

		// Set initial.
		this.m_Pos.localPosition = m_From;
		// m_Now must match the snapped position, or the next Update would move the object back to
		// wherever m_Now pointed.
		this.m_Now = m_From;
	}

	//=============================================================================
	private void Update()
	{
		if( this.m_Pos != null )
		{
			// The Vector2 becomes a Vector3 with z = 0, so local z is reset to zero every frame.
			this.m_Pos.localPosition = this.m_Now;
		}
	}

	//=============================================================================
	#region Public methods.
	// One answer start.
	public void	EasingIn()
	{
		if( !this.gameObject.activeInHierarchy ){ return; }

		// Set initial.
		this.m_Pos.localPosition = m_From;
		// Snapping both values restarts from m_From even if an earlier EasingIn or EasingOut was
		// midway.
		this.m_Now = m_From;

		var param = new Hashtable();
		param.Add("from",			m_Now);
		param.Add("to",				m_To);
		
		param.Add("onstarttarget",	gameObject);
		param.Add("onstart",		"EasingIn_OnStart");
		param.Add("onupdatetarget",	gameObject);
		param.Add("onupdate",		"EasingIn_OnUpdate");
		param.Add("oncompletetarget",gameObject);
		param.Add("oncomplete",		"EasingIn_OnComplete");

		this.EasingAnimation(param);
		this.FadeMode = eFadeMode.EasingIn;
		IsEasingInFinish = false;
	}

	//=============================================================================
	// There is a return.
	public void EasingOut()
	{
		if( !this.gameObject.activeInHierarchy ){ return; }

		// Return at the first.
		if( this.m_Now == this.m_From )
		{
			// Unity's Vector2 == compares approximately; being at m_From leaves nothing to return
			// from, which also holds right after EasingIn starts, before its first update.
			return;
		}

		// Copy the value.
		this.m_Now = this.m_To;

		// The return starts from m_To whatever point EasingIn reached: with m_From (0,0), m_To
		// (100,0) and EasingIn halfway at (50,0), the next Update jumps to (100,0) and it eases
		// back to (0,0).
		var param = new Hashtable();
		param.Add("from",			this.m_Now);
		param.Add("to",				m_From);

		param.Add("onstarttarget",	gameObject);
		param.Add("onstart",		"EasingOut_OnStart");
		param.Add("onupdatetarget",	gameObject);
		param.Add("onupdate",		"EasingOut_OnUpdate");
		param.Add("oncompletetarget",gameObject);
		param.Add("oncomplete",		"EasingOut_OnComplete");

		this.EasingAnimation(param);
		this.FadeMode = eFadeMode.EasingOut;
		IsEasingOutFinish = false;
	}
	#endregion

	//=============================================================================
	#region Private Methods.
	private void EasingAnimation(Hashtable param)
	{
		param.Add("time",		m_Time);
		param.Add("delay",		m_Delay);
		param.Add("easetype",	m_EaseType);

		// Stop animations.
		iTween.Stop( this.gameObject );

		// Stopping all iTweens on this object first means starting one direction cancels the
		// other, and the cancelled tween's completion callback does not run.
		iTween.ValueTo( this.gameObject, param );
	}
	#endregion

	//=============================================================================
	#region Public method.
	/// <summary>
	/// Clear the EasingInStart event.
	/// </summary>
	public void	ClearEasingInStartEvent()
	{
		// RemoveAllListeners drops only listeners added at runtime, such as AttachEvent's; ones
		// set up in the inspector stay.
		this.m_OnEasingInStart?.RemoveAllListeners();
	}

	/// <summary>
	/// Clear the EasingInUpdate event.
	/// </summary>
	public void	ClearEasingInUpdateEvent()
	{
		this.m_OnEasingInUpdate?.RemoveAllListeners();
	}

	/// <summary>
	/// Clear the EasingInComplete event.
	/// </summary>
	public void	ClearEasingInCompleteEvent()
	{
		this.m_OnEasingInComplete?.RemoveAllListeners();
	}

	/// <summary>
	/// Clear the EasingOutStart event.
	/// </summary>
	public void	ClearEasingOutStartEvent()
	{
		this.m_OnEasingOutStart?.RemoveAllListeners();
	}

	/// <summary>
	/// Clear the EasingOutUpdate event.
	/// </summary>
	public void	ClearEasingOutUpdateEvent()
	{
		this.m_OnEasingOutUpdate?.RemoveAllListeners();
	}

	/// <summary>
	/// Clear the EasingOutComplete event.
	/// </summary>
	public void	ClearEasingOutCompleteEvent()
	{
		this.m_OnEasingOutComplete?.RemoveAllListeners();
	}

	//=============================================================================
	/// <summary>
	/// Register the EasingInStart event.
	/// </summary>
	public void AttachEasingInStartEvent(MonoBehaviour target, string methodName)
	{
		this.AttachEvent(this.m_OnEasingInStart, target, methodName);
	}
	
	/// <summary>
	/// Register the EasingInUpdate event.
	/// </summary>
	public void AttachEasingInUpdateEvent(MonoBehaviour target, string methodName)
	{
		this.AttachEvent(this.m_OnEasingInUpdate, target, methodName);
	}
	
	/// <summary>
	/// Register the EasingInComplete event.
	/// </summary>
	public void AttachEasingInCompleteEvent(MonoBehaviour target, string methodName)
	{
		this.AttachEvent(this.m_OnEasingInComplete, target, methodName);
	}

	//=============================================================================
	/// <summary>
	/// Register the EasingOutStart event.
	/// </summary>
	public void AttachEasingOutStartEvent(MonoBehaviour target, string methodName)
	{
		this.AttachEvent(this.m_OnEasingOutStart, target, methodName);
	}
	
	/// <summary>
	/// Register the EasingOutUpdate event.
	/// </summary>
	public void AttachEasingOutUpdateEvent(MonoBehaviour target, string methodName)
	{
		this.AttachEvent(this.m_OnEasingOutUpdate, target, methodName);
	}
	
	/// <summary>
	/// Register the EasingOutComplete event.
	/// </summary>
	public void AttachEasingOutCompleteEvent(MonoBehaviour target, string methodName)
	{
		this.AttachEvent(this.m_OnEasingOutComplete, target, methodName);
	}

	//=============================================================================
	private void AttachEvent(UnityEvent call, MonoBehaviour target, string methodName)
	{
		// SendMessage looks the method up by name each time the event fires, on every component of
		// the target's GameObject, not only on target.
		call.AddListener(() => {
			target.SendMessage(methodName);
		});
	}
	#endregion

	//=============================================================================
	#region Animation events.
	private void EasingIn_OnStart()
	{
		this.m_OnEasingInStart.Invoke();
	}
	/// <summary>
	/// iTween passes the eased Vector2 here; listeners run before m_Now changes and receive no
	/// value.
	/// </summary>
	private void EasingIn_OnUpdate(Vector2 value)
	{
		this.m_OnEasingInUpdate.Invoke();
		this.m_Now = value;
	}
	private void EasingIn_OnComplete()
	{
		this.m_OnEasingInComplete.Invoke();
		IsEasingInFinish = true;
		// Snapping to m_To removes any gap left by the last update step.
		this.m_Now = this.m_To;
	}

	private void EasingOut_OnStart()
	{
		this.m_OnEasingOutStart.Invoke();
	}
	private void EasingOut_OnUpdate(Vector2 value)
	{
		this.m_OnEasingOutUpdate.Invoke();
		this.m_Now = value;
	}
	private void EasingOut_OnComplete()
	{
		this.m_OnEasingOutComplete.Invoke();
		this.IsEasingOutFinish = true;
		this.m_Now = this.m_From;
	}
	#endregion
}
