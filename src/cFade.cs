/*
 * Fades the Graphic on this GameObject by tweening its alpha with iTween and raises UnityEvents
 * when each fade starts, on every step and when it ends. FadeIn tweens from 1 to 0 and FadeOut
 * from 0 to 1, while Fade(value) tweens from the current alpha by a relative amount. The tween
 * handlers are reached by name through iTween and write the running alpha into m_fNow, and Update
 * copies FadeColor with that alpha into the Graphic every frame. Finishing a fade-in adds
 * cIgnoreTouch, so the faded Graphic stops catching raycasts, and starting a fade-out removes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// フェードクラス
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Graphic))]
[AddComponentMenu("Scripts/Library/System/Fade")]
public class cFade : cMonoBehaviourEx {

	/// <summary>
	/// 夲クラスに適用するモード
	/// </summary>
	public enum eFadeMode {
		/// <summary>
		/// FadeIn ends at alpha 0 and FadeOut ends at alpha 1.
		/// </summary>
		FadeIn,
		FadeOut
	}

	/// <summary>
	/// Alpha that m_fNow starts at in Awake, before any fade has run.
	/// </summary>
	[SerializeField, Range( 0f, 1f )]
	private float				m_AwakeAlpha = 1f;
	/// <summary>
	/// Seconds before each tween starts, passed to iTween as "delay".
	/// </summary>
	[SerializeField]
	private float				m_Delay;
	[SerializeField]
	private iTween.EaseType		m_EaseType = iTween.EaseType.linear;
	/// <summary>
	/// Length of each tween in seconds, passed to iTween as "time".
	/// </summary>
	[SerializeField]
	private float				m_Time = 0.5f;

	/// <summary>
	/// These six events are invoked by the private handlers below; the Attach methods add runtime
	/// listeners to them.
	/// </summary>
	[SerializeField]
	private UnityEvent			m_OnFadeInStart;
	[SerializeField]
	private UnityEvent			m_OnFadeOutStart;
	[SerializeField]
	private UnityEvent			m_OnFadeInUpdate;
	[SerializeField]
	private UnityEvent			m_OnFadeOutUpdate;
	[SerializeField]
	private UnityEvent			m_OnFadeInComplete;
	[SerializeField]
	private UnityEvent			m_OnFadeOutComplete;

	/// <summary>
	/// m_fNow is the alpha that Update applies, and m_fTo is the target that each completion
	/// handler snaps m_fNow to.
	/// </summary>
	private float					m_fNow;
	private float					m_fTo;
	private Graphic					m_pGraphic;

//------------------------------------------------------------------------------------------------------------
// Get/Set
//------------------------------------------------------------------------------------------------------------
	public bool IsFadeInFinish { get; private set; }

	public bool IsFadeOutFinish { get; private set; }

	public eFadeMode FadeMode { get; private set; }

	public float _fTime
	{
		set{ m_Time = value; }
	}

	public float Delay
	{
		set{ m_Delay = value; }
	}

	/// <summary>
	/// Only the RGB of FadeColor reaches the Graphic, because Update replaces its alpha with
	/// m_fNow.
	/// </summary>
	public Color FadeColor { get; set; }

	public iTween.EaseType EaseType
	{
		set{ m_EaseType = value; }
	}

	public float Alpha
	{
		// Reads the Graphic's actual alpha, and returns 0 when Awake found no Graphic.
		get{ return ( m_pGraphic == null ) ? 0f : m_pGraphic.color.a; }
	}

//------------------------------------------------------------------------------------------------------------
// MonoBehaviour
//------------------------------------------------------------------------------------------------------------
	protected virtual void Awake()
	{
		m_fNow			= m_AwakeAlpha;
		m_pGraphic		= GetComponent<Graphic>();

		// Seeding FadeColor from the Graphic keeps its tint, so later fades change only the alpha.
		FadeColor = m_pGraphic.color;
	}

	protected virtual void Update()
	{
		if( m_pGraphic != null )
		{
			// The Graphic's current colour is discarded: RGB comes from FadeColor and alpha from
			// m_fNow, so any colour set on the Graphic elsewhere is overwritten on the next frame.
			Color color	= m_pGraphic.color;
				   color= FadeColor;
				   color.a = m_fNow;
			m_pGraphic.color = color;
		}
	}

//------------------------------------------------------------------------------------------------------------
// メソッド
//------------------------------------------------------------------------------------------------------------
/// <summary>
/// フェードインアニメ開始
/// </summary>
	public void FadeIn()
	{
		// When the object is inactive, nothing happens and no event fires.
		if( gameObject.activeInHierarchy == false )
		{
			return;
		}

		m_fTo = 0f;

		// At alpha 0 there is nothing to tween, so the completion runs at once: complete events
		// fire and cIgnoreTouch is added, but FadeMode is left unchanged.
		if( m_fNow == 0f )
		{
			m_AwakeAlpha = m_fNow;
			
			Color color = FadeColor;
			color.a = m_fNow;
			FadeColor = color;

			FadeIn_OnComplete();
			return;
		}

		// The tween always starts from full opacity, so a partial alpha of 0.4 jumps to 1 and then
		// fades down to 0.
		m_fNow = 1f;

		// iTween resolves these handler names on gameObject, so each string must match one of the
		// private methods below.
		Hashtable param = new Hashtable();
		param.Add( "from"					, m_fNow );
		param.Add( "to"						, m_fTo );
		param.Add( "onstarttarget"			, gameObject );
		param.Add( "onstart"				, "FadeIn_OnStart" );
		param.Add( "onupdatetarget"			, gameObject );
		param.Add( "onupdate"				, "FadeIn_OnUpdate" );
		param.Add( "oncompletetarget"		, gameObject );
		param.Add( "oncomplete"				, "FadeIn_OnComplete" );

		FadeAnimation( param );

		// FadeMode is what ForceFadeFinish uses to pick the completion handler.
		FadeMode		= eFadeMode.FadeIn;
		IsFadeInFinish	= false;
	}

/// <summary>
/// フェードアウトアニメ開始
/// </summary>
	public void FadeOut()
	{
		if( gameObject.activeInHierarchy == false )
		{
			return;
		}

		m_fTo = 1f;

		// At alpha 1 the completion runs at once, without tweening and without the start events.
		if( m_fNow == 1f )
		{
			m_AwakeAlpha = m_fNow;
			
			Color color = FadeColor;
			color.a = m_fNow;
			FadeColor = color;

			FadeOut_OnComplete();
			return;
		}

		// The tween always starts from full transparency, so a partial alpha of 0.6 drops to 0 and
		// then rises to 1.
		m_fNow = 0f;

		Hashtable param = new Hashtable();
		param.Add( "from"					, m_fNow );
		param.Add( "to"						, m_fTo );
		param.Add( "onstarttarget"			, gameObject );
		param.Add( "onstart"				, "FadeOut_OnStart" );
		param.Add( "onupdatetarget"			, gameObject );
		param.Add( "onupdate"				, "FadeOut_OnUpdate" );
		param.Add( "oncompletetarget"		, gameObject );
		param.Add( "oncomplete"				, "FadeOut_OnComplete" );

		FadeAnimation( param );

		FadeMode		= eFadeMode.FadeOut;
		IsFadeOutFinish	= false;
	}

	public void Fade( float value )
	{
		// A value of 0 would tween to the same alpha, so it is ignored along with an inactive
		// object or a missing Graphic.
		if( gameObject.activeInHierarchy == false || value == 0f || m_pGraphic == null )
		{
			return;
		}

		m_fNow = m_pGraphic.color.a;
		// Example: alpha 0.3 with value 0.5 gives a target of 0.8, and with value -0.5 it clamps
		// to 0; unlike FadeIn and FadeOut, the tween starts from the real alpha.
		m_fTo = Mathf.Clamp01( m_pGraphic.color.a + value );

		Hashtable param = new Hashtable();
		param.Add( "from"					, m_fNow );
		param.Add( "to"						, m_fTo );
		param.Add( "onstarttarget"			, gameObject );
		param.Add( "onupdatetarget"			, gameObject );
		param.Add( "oncompletetarget"		, gameObject );

		// Raising the alpha reuses the fade-out handlers and events, and lowering it uses the
		// fade-in ones, so a fade from 0.8 by -0.3 ends at 0.5 with cIgnoreTouch added.
		if( value > 0f )
		{
			param.Add( "onstart"				, "FadeOut_OnStart" );
			param.Add( "onupdate"				, "FadeOut_OnUpdate" );
			param.Add( "oncomplete"				, "FadeOut_OnComplete" );

			FadeAnimation( param );

			FadeMode		= eFadeMode.FadeOut;
			IsFadeOutFinish	= false;
		}
		else
		{
			param.Add( "onstart"				, "FadeIn_OnStart" );
			param.Add( "onupdate"				, "FadeIn_OnUpdate" );
			param.Add( "oncomplete"				, "FadeIn_OnComplete" );

			FadeAnimation( param );

			FadeMode		= eFadeMode.FadeIn;
			IsFadeInFinish	= false;
		}
	}

	private void FadeAnimation( Hashtable param )
	{
		// These keys are added here, and Hashtable.Add throws on a duplicate key, so callers must
		// not put them into param themselves.
		param.Add( "time"					, m_Time );
		param.Add( "delay"					, m_Delay );
		param.Add( "easetype"				, m_EaseType );

		//すでにあるアニメを強制的に終了させる
		iTween.Stop( gameObject );

		// ValueTo passes the interpolated float to the onupdate handler on each step, and that
		// value becomes m_fNow.
		iTween.ValueTo( gameObject, param );
	}

	// イベントのクリア
	public void ClearFadeInStartEvent(){ if( m_OnFadeInStart != null ){ m_OnFadeInStart.RemoveAllListeners(); } }
	/// <summary>
	/// RemoveAllListeners clears only listeners added at runtime; listeners set up in the Inspector
	/// stay.
	/// </summary>
	public void ClearFadeInUpdateEvent(){ if( m_OnFadeInUpdate != null ){ m_OnFadeInUpdate.RemoveAllListeners(); } }
	public void ClearFadeInCompleteEvent(){ if( m_OnFadeInComplete != null ){ m_OnFadeInComplete.RemoveAllListeners(); } }
	public void ClearFadeOutStartEvent(){ if( m_OnFadeOutStart != null ){ m_OnFadeOutStart.RemoveAllListeners(); } }
	public void ClearFadeOutUpdateEvent(){ if( m_OnFadeOutUpdate != null ){ m_OnFadeOutUpdate.RemoveAllListeners(); } }
	public void ClearFadeOutCompleteEvent(){ if( m_OnFadeOutComplete != null ){ m_OnFadeOutComplete.RemoveAllListeners(); } }
	//フェードイベントメソッドの登録
	public void AttachFadeInStartEvent(MonoBehaviour target,string methodName){ AttachEvent( m_OnFadeInStart			, target, methodName );	}
	public void AttachFadeInUpdateEvent(MonoBehaviour target,string methodName){ AttachEvent( m_OnFadeInUpdate 		, target, methodName );	}
	public void AttachFadeInCompleteEvent(MonoBehaviour target,string methodName){ AttachEvent( m_OnFadeInComplete		, target, methodName );	}	
	public void AttachFadeOutStartEvent(MonoBehaviour target,string methodName){ AttachEvent( m_OnFadeOutStart		, target, methodName );	}
	public void AttachFadeOutUpdateEvent(MonoBehaviour target,string methodName){ AttachEvent( m_OnFadeOutUpdate 		, target, methodName );	}
	public void AttachFadeOutCompleteEvent(MonoBehaviour target,string methodName){ AttachEvent( m_OnFadeOutComplete	, target, methodName );	}
	/// <summary>
	/// The method name is looked up through SendMessage on the target's GameObject each time the
	/// event fires, and because the call is wrapped in a new lambda it can only be removed with the
	/// matching Clear method.
	/// </summary>
	private void AttachEvent( UnityEvent call, MonoBehaviour target, string methodName )
	{
		call.AddListener( () => {

			target.SendMessage( methodName );
		});
	}
	//フェードイベントメソッドの登録
	public void AttachFadeInStartEvent(UnityAction call){ AttachEvent( m_OnFadeInStart			, call );	}
	public void AttachFadeInUpdateEvent(UnityAction call){ AttachEvent( m_OnFadeInUpdate 		, call );	}
	public void AttachFadeInCompleteEvent(UnityAction call){ AttachEvent( m_OnFadeInComplete		, call );	}	
	public void AttachFadeOutStartEvent(UnityAction call){ AttachEvent( m_OnFadeOutStart		, call );	}
	public void AttachFadeOutUpdateEvent(UnityAction call){ AttachEvent( m_OnFadeOutUpdate 		, call );	}
	public void AttachFadeOutCompleteEvent(UnityAction call){ AttachEvent( m_OnFadeOutComplete	, call );	}
	/// <summary>
	/// The action is wrapped in a new lambda, so passing the same action to RemoveListener would
	/// not find it; only the matching Clear method removes it.
	/// </summary>
	private void AttachEvent( UnityEvent call, UnityAction tunc )
	{
		call.AddListener( () => {

			tunc();
		});
	}
//------------------------------------------------------------------------------------------------------------
// コールバック
//------------------------------------------------------------------------------------------------------------
/// <summary>
/// 強制的にアニメを終了させる
/// </summary>
	public void ForceFadeFinish()
	{
		// After stopping the tween, the completion handler for the last mode snaps m_fNow to
		// m_fTo; if no fade has run yet, FadeMode defaults to FadeIn, m_fTo is 0, and the Graphic
		// goes transparent.
		iTween.Stop( gameObject );

		switch( FadeMode )
		{
		case eFadeMode.FadeIn:	FadeIn_OnComplete();	break;
		case eFadeMode.FadeOut:	FadeOut_OnComplete();	break;
		}
	}

	/// <summary>
	/// フェードイン開始
	/// </summary>
	private void FadeIn_OnStart()
	{
		m_OnFadeInStart.Invoke();
	}

	/// <summary>
	/// フェードイン途中
	/// </summary>
	private void FadeIn_OnUpdate( float value )
	{
		// Listeners run before m_fNow takes the new value.
		m_OnFadeInUpdate.Invoke();

		m_fNow			= value;
	}

	/// <summary>
	/// フェードイン終了
	/// </summary>
	private void FadeIn_OnComplete()
	{
		// Listeners run while IsFadeInFinish is still false.
		m_OnFadeInComplete.Invoke();

		IsFadeInFinish	= true;
		m_fNow			= m_fTo;

		// The check stops a second cIgnoreTouch from being added when a fade-in completes again.
		if( GetComponent<cIgnoreTouch>() == null )
		{
			gameObject.AddComponent<cIgnoreTouch>();
		}
	}

	/// <summary>
	/// フェードアウト開始
	/// </summary>
	private void FadeOut_OnStart()
	{
		m_OnFadeOutStart.Invoke();
		
		// Removing the filter as the fade-out starts lets the Graphic catch touches again as it
		// becomes visible.
		if( GetComponent<cIgnoreTouch>() != null )
		{
			Destroy( GetComponent<cIgnoreTouch>() );
		}
	}

	/// <summary>
	/// フェードアウト途中
	/// </summary>
	private void FadeOut_OnUpdate( float value )
	{
		m_OnFadeOutUpdate.Invoke();

		m_fNow			= value;
	}

	/// <summary>
	/// フェードアウト終了
	/// </summary>
	private void FadeOut_OnComplete()
	{
		// Listeners run while IsFadeOutFinish is still false.
		m_OnFadeOutComplete.Invoke();

		IsFadeOutFinish	= true;
		m_fNow			= m_fTo;
	}
}
