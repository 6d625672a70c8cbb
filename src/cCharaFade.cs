/*
 * Fades a UI Graphic's alpha with iTween: FadeIn lowers it from 1 to 0, FadeOut raises it from 0
 * to 1, and Fade shifts it by a relative step. Each public call builds a parameter table that
 * FadeAnimation completes before restarting the tween. iTween then calls FadeUpDate per step and a
 * completion method that raises IsFadeInFinish or IsFadeOutFinish. m_fNow holds the alpha last
 * applied and lets FadeIn or FadeOut finish at once when already at their end value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character fade class.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Graphic))]
[AddComponentMenu("Scripts/Library/System/CharaFade")]
public class cCharaFade : cMonoBehaviourEx
{
	/// <summary>
	/// Seeds m_fNow in Awake; the instant paths of FadeIn and FadeOut write m_fNow back into it.
	/// </summary>
	[SerializeField] [Range(0f, 1f)] private float m_AwakeAlpha = 1f;
	[SerializeField] private iTween.EaseType m_EaseType = iTween.EaseType.linear;
	[SerializeField] private float m_Time = 0.5f;
	[SerializeField] private float m_Delay;

	public bool IsFadeInFinish{ get; private set; }
	public bool IsFadeOutFinish{ get; private set; }
	public eFadeMode FadeMode{ get; private set; }
	public enum eFadeMode
	{
		FadeIn,
		FadeOut
	}
	
	private float m_fNow;
	private float m_fTo;
	
	private Graphic m_pGraphic;

	//=============================================================================
	#region Properties.
	public float _fTime{ set{ this.m_Time = value; }}
	public float Delay{ set{ this.m_Delay = value; }}
	public Color FadeColor{ get; set; }

	/// <summary>
	/// The p fade now.
	/// </summary>
	public float pfNow
	{
		get
		{
			return this.m_fNow;
		}
		set
		{
			this.m_fNow = value;
		}
	}
	
	public iTween.EaseType EaseType{ set{ this.m_EaseType = value; }}

	/// <summary>
	/// Alpha値を取得.
	/// </summary>
	public float Alpha
	{
		get
		{
			return this.m_pGraphic == null ? 0 : this.m_pGraphic.color.a;
		}
	}
	
	/// <summary>
	/// Picks FadeIn's completion: when true the tween ends in FadeEnd, which also deactivates the
	/// object.
	/// </summary>
	private bool m_EndFlag = false;

	public bool pEndFlag
	{
		get
		{
			return m_EndFlag;
		}
		set
		{
			m_EndFlag = value;
		}
	}
	#endregion

	//=============================================================================
	protected virtual void Awake()
	{
		// Set default color.
		m_fNow = m_AwakeAlpha;

		// Get GraphicComponent.
		m_pGraphic = GetComponent<Graphic>();
	}

	//=============================================================================
	protected virtual void Update()
	{ }

	//=============================================================================
	#region Public methods.
	public void FadeIn()
	{
		if( !gameObject.activeInHierarchy ){ return; }

		// Set end value.
		m_fTo = 0f;

		// 最初から薄く表示されていたら.
		if( m_fNow == 0f )
		{
			m_AwakeAlpha = m_fNow;
			var tmp = this.FadeColor;
			tmp.a = this.m_fNow;
			this.FadeColor = tmp;

			FadeEnd();
		}
		else
		{
			// The tween always starts from fully opaque, whatever alpha was showing.
			m_fNow = 1f;

			var param = new Hashtable();
			param.Add("from", m_fNow);
			param.Add("to", m_fTo);
			param.Add("onupdatetarget", gameObject);
			param.Add("onupdate", "FadeUpDate");

			if( m_EndFlag )
			{
				param.Add("oncompletetarget", gameObject);
				param.Add("oncomplete", "FadeEnd");
			}
			else
			{
				param.Add("oncompletetarget", gameObject);
				param.Add("oncomplete", "FadeIn_OnComplete");
			}

			FadeAnimation(param);
			FadeMode = eFadeMode.FadeIn;
			IsFadeInFinish = false;
		}
	}

	//=============================================================================
	public void FadeOut()
	{
		if (!gameObject.activeInHierarchy) { return; }

		// Set end value.
		m_fTo = 1f;

		// 最初から黒かったら.
		if (m_fNow == 1f)
		{
			m_AwakeAlpha = m_fNow;
			var tmp = this.FadeColor;
			tmp.a = this.m_fNow;
			this.FadeColor = tmp;
			IsFadeOutFinish = true;
		}
		else
		{
			m_fNow = 0;

			var param = new Hashtable();
			param.Add("from", m_fNow);
			param.Add("to", m_fTo);
			param.Add("onupdatetarget", gameObject);
			param.Add("onupdate", "FadeUpDate");
			param.Add("oncompletetarget", gameObject);
			param.Add("oncomplete", "FadeOut_OnComplete");

			FadeAnimation(param);
			FadeMode = eFadeMode.FadeOut;
			IsFadeOutFinish = false;
		}
	}
	
	//=============================================================================
	public void Fade(float value)
	{
		if( !gameObject.activeInHierarchy ){ return; }
		if( value == 0f ){ return; }
		if( this.m_pGraphic == null ){ return; }

		// Set current value.
		m_fNow = m_pGraphic.color.a;

		// Set end value.
		m_fTo = Mathf.Clamp01(m_pGraphic.color.a + value);

		var param = new Hashtable();
		param.Add("from", m_fNow);
		param.Add("to", m_fTo);
		param.Add("onstarttarget", gameObject);
		param.Add("onupdatetarget", gameObject);
		param.Add("oncompletetarget", gameObject);

		// Outの場合.
		if( value > 0 )
		{
			param.Add("onstart", "FadeOut_OnStart");
			param.Add("onupdate", "FadeOut_OnUpdate");
			param.Add("oncomplete", "FadeOut_OnComplete");

			this.FadeAnimation(param);
			this.FadeMode = eFadeMode.FadeOut;
			IsFadeOutFinish = false;
		}
		// Inの場合.
		else 
		{
			param.Add("onstart", "FadeIn_OnStart");
			param.Add("onupdate", "FadeIn_OnUpdate");
			param.Add("oncomplete", "FadeIn_OnComplete");

			this.FadeAnimation(param);
			this.FadeMode = eFadeMode.FadeIn;
			IsFadeInFinish = false;
		}
	}
	#endregion

	//=============================================================================
	#region Private Methods.
	private void FadeAnimation(Hashtable param)
	{
		// Hashtable.Add throws on a duplicate key, so callers must not already put time, delay or
		// easetype in the table.
		param.Add("time", m_Time);
		param.Add("delay", m_Delay);
		param.Add("easetype", m_EaseType);

		// Stop animations.
		iTween.Stop(this.gameObject);

		// Every iTween on this GameObject was just stopped, so a new fade replaces one in progress
		// instead of both driving the alpha.
		iTween.ValueTo(this.gameObject, param);
	}
	#endregion

	//=============================================================================
	#region iTween event.
	public void FadeUpDate(float alpha)
	{
		// This writes to the Graphic cached in Awake.
		m_fNow = alpha;
		var image = m_pGraphic;
		// Only alpha comes from the tween; RGB comes from FadeColor, which is all zeros (black)
		// until assigned.
		image.color = new Color(
			this.FadeColor.r,
			this.FadeColor.g,
			this.FadeColor.b,
			alpha);
	}

	public void FadeEnd()
	{
		IsFadeInFinish = true;
		// Used by FadeIn's instant path and, when m_EndFlag is set, as its tween completion; it
		// passes false to SafeSetActivate.
		this.gameObject.SafeSetActivate(false);
	}

	private void FadeIn_OnComplete()
	{
		IsFadeInFinish = true;
	}

	private void FadeOut_OnComplete()
	{
		IsFadeOutFinish = true;
	}
	#endregion
}
