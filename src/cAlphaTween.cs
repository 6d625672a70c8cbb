/*
 * Drives the alpha of every Graphic and Outline on this object and its children from one tweened
 * value. Awake collects the components, and Start writes the awake alpha to them before it starts
 * a tween toward full opacity. Fade hands iTween a ValueTo table whose callbacks come back by name
 * to the Fade_ methods. Fade_OnUpdate stores each tweened value in m_fNow, and Update copies
 * m_fNow into every collected alpha once per frame. Start, update and complete each raise a
 * UnityEvent that callers can extend by method name or by delegate.
 */
#region Using

using UnityEngine;
using UnityEngine.UI;
using System.Collections;

#endregion

/// 
/// 【概要】
///     対象のAlpha値をTweenで変化させます。
/// 
[AddComponentMenu("Scripts/Library/System/AlphaTween")]
[DisallowMultipleComponent]
public class cAlphaTween : cMonoBehaviourEx
{
	#region Parameter

	/// <summary>
	/// 現在値
	/// </summary>
	private float m_fNow;

	/// <summary>
	/// 変化後の値
	/// </summary>
	private float m_fTo;

	/// <summary>
	/// Colorを持った対象(自身と子)の物.
	/// </summary>
	private Graphic[] m_pGraphics;

	/// <summary>
	/// Outlineを持った対象(自身と子)の物.
	/// </summary>
	private Outline[] m_pOutlines;

	#region Inspector

	/// <summary>
	/// Awake時に設定するalpha値.
	/// </summary>
	[SerializeField]
	[Range(0f, 1f)]
	private float m_AwakeAlpha = 1f;

	/// <summary>
	/// フェードイン/アウト開始までの待機時間
	/// </summary>
	[SerializeField]
	private float m_Delay = 0;

	/// <summary>
	/// 変化方法
	/// </summary>
	[SerializeField]
	private iTween.EaseType m_EaseType = iTween.EaseType.linear;

	/// <summary>
	/// ループ方法
	/// </summary>
	[SerializeField]
	private iTween.LoopType m_LoopType = iTween.LoopType.pingPong;

	/// <summary>
	///変化にかかる時間
	/// </summary>
	[SerializeField]
	private float m_Time = 0.5f;

	[SerializeField]
	private UnityEngine.Events.UnityEvent m_OnFadeStart;

	[SerializeField]
	private UnityEngine.Events.UnityEvent m_OnFadeUpdate;

	[SerializeField]
	private UnityEngine.Events.UnityEvent m_OnFadeComplete;

	#endregion

	#endregion

	#region Method

	#region Get Function

	public bool IsFadeInFinish
	{
		get;
		private set;
	}

	/// <summary>
	/// フェード完了？
	/// </summary>
	public bool IsFadeOutFinish
	{
		get;
		private set;
	}

	public float _fTime
	{
		set {
			m_Time = value;
		}
	}

	public float Delay
	{
		set {
			m_Delay = value;
		}
	}

	public Color FadeColor
	{
		get;
		set;
	}

	public iTween.EaseType EaseType
	{
		set {
			m_EaseType = value;
		}
	}

	public iTween.LoopType LoopType
	{
		set {
			m_LoopType = value;
		}
	}

	#endregion

	/// <summary>
	/// APIからよばれます.
	/// </summary>
	protected virtual void Awake()
	{
		// Seeds the shared value that Update writes into every alpha until the first tween update
		// replaces it. GetComponentsInChildren below skips inactive children, and the lists are
		// never refreshed, so children added or activated later are not faded.
		m_fNow = m_AwakeAlpha;

		// 対象のGraphicを取得.
		m_pGraphics = GetComponentsInChildren<Graphic>();

		// 対象のOutlineを取得.
		m_pOutlines = GetComponentsInChildren<Outline>();
	}

	/// <summary>
	/// Example with m_AwakeAlpha set to 0.2: every color gets alpha 0.2 here, then Fade(1) tweens
	/// from 0.2 to 1 over m_Time seconds and, with the default pingPong loop, back again without
	/// end.
	/// </summary>
	protected virtual void Start()
	{
		// alpha値を設定.
		foreach(var c in m_pGraphics) {
			c.color = new Color(c.color.r, c.color.g, c.color.b, m_AwakeAlpha);
		}

		// alpha値を設定.
		foreach(var sd in m_pOutlines) {
			sd.effectColor = new Color(sd.effectColor.r, sd.effectColor.g, sd.effectColor.b, m_AwakeAlpha);
		}

		Fade(1);
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected virtual void Update()
	{
		// Runs every frame whether or not a tween is active, so any alpha another script sets on
		// these components is replaced with m_fNow on the next frame.
		foreach(var c in m_pGraphics) {
			SetAlpha(c, m_fNow);
		}
		foreach(var sd in m_pOutlines) {
			SetAlpha(sd, m_fNow);
		}
	}

	private void SetAlpha(Graphic g, float alpha)
	{
		// 値をセット.
		var c = g.color;
		c.a = m_fNow;
		g.color = c;
	}

	private void SetAlpha(Outline g, float alpha)
	{
		// 値をセット.
		var c = g.effectColor;
		c.a = m_fNow;
		g.effectColor = c;
	}

	/// <summary>
	/// Tween開始
	/// </summary>
	public void Fade(float value)
	{
		// On an inactive object Fade does nothing: no tween starts, and m_fNow, m_fTo and
		// IsFadeOutFinish keep their values.
		if(!gameObject.activeInHierarchy) return;

		// Each fade starts from the awake alpha, not from the alpha currently shown, so calling
		// Fade mid-tween first jumps back to m_AwakeAlpha.
		m_fNow = m_AwakeAlpha;
		// Targets are clamped to 0..1, so Fade(1.5) tweens to 1 and Fade(-2) tweens to 0.
		m_fTo = Mathf.Clamp01(value);

		Hashtable list = new Hashtable();

		// 開始値をセット.
		list.Add("from", m_fNow);

		// 変化後結果をセット.
		list.Add("to", m_fTo);

		// イベントをセット.
		list.Add("onstarttarget", gameObject);
		// iTween delivers these callbacks to this GameObject by method name, so the Fade_ names
		// below must match the private methods exactly.
		list.Add("onupdatetarget", gameObject);
		list.Add("oncompletetarget", gameObject);

		// 開始時.
		list.Add("onstart", "Fade_OnStart");

		// 実行中.
		list.Add("onupdate", "Fade_OnUpdate");

		// 終了時.
		list.Add("oncomplete", "Fade_OnComplete");

		FadeAnimation(list);

		// Cleared after the tween is started; only Fade_OnComplete with loop type none sets it
		// again.
		IsFadeOutFinish = false;
	}

	/// <summary>
	/// 色を変えるアニメーション
	/// </summary>
	private void FadeAnimation(Hashtable param)
	{
		// 時間をセット.
		param.Add("time", m_Time);

		// フェードイン/アウト開始までの待機時間
		param.Add("delay", m_Delay);

		// アニメーションをセット.
		param.Add("easetype", m_EaseType);
		// Time, delay, ease and loop are read from the fields at call time, so setters such as
		// _fTime or LoopType affect only the next Fade. Every iTween on this GameObject is stopped
		// before ValueTo, so repeated Fade calls never run two tweens at once.
		param.Add("looptype", m_LoopType);

		// 停止.
		iTween.Stop(gameObject);

		// Tween開始.
		iTween.ValueTo(gameObject, param);
	}

	/// <summary>
	/// Fade開始時に呼ばれる処理を破棄します.
	/// </summary>
	public void ClearFadeStartEvent()
	{
		// RemoveAllListeners drops only listeners added at runtime, such as those from the Attach
		// methods; listeners set in the Inspector stay.
		if(m_OnFadeStart != null) {
			m_OnFadeStart.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Fade更新時に呼ばれる処理を破棄します.
	/// </summary>
	public void ClearFadeUpdateEvent()
	{
		if(m_OnFadeUpdate != null) {
			m_OnFadeUpdate.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Fade終了時に呼ばれる処理を破棄します.
	/// </summary>
	public void ClearFadeCompleteEvent()
	{
		if(m_OnFadeComplete != null) {
			m_OnFadeComplete.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Fadeの開始時に、指定メソッドを呼び出すよう設定.
	/// </summary>
	/// <param name="target">呼び出したい対象.</param>
	/// <param name="methodName">呼び出したいメソッド名.</param>
	public void AttachFadeStartEvent(MonoBehaviour target, string methodName)
	{
		AttachEvent(m_OnFadeStart, target, methodName);
	}

	/// <summary>
	/// Fadeの更新時に、指定メソッドを呼び出すよう設定.
	/// </summary>
	/// <param name="target">呼び出したい対象.</param>
	/// <param name="methodName">呼び出したいメソッド名.</param>
	public void AttachFadeUpdateEvent(MonoBehaviour target, string methodName)
	{
		AttachEvent(m_OnFadeUpdate, target, methodName);
	}

	/// <summary>
	/// Fade終了時に、指定メソッドを呼び出すよう設定.
	/// </summary>
	/// <param name="target">呼び出したい対象.</param>
	/// <param name="methodName">呼び出したいメソッド名.</param>
	public void AttachFadeCompleteEvent(MonoBehaviour target, string methodName)
	{
		AttachEvent(m_OnFadeComplete, target, methodName);
	}

	/// <summary>
	/// The lambda calls SendMessage on the target's GameObject, so every component there with a
	/// method of that name runs, not only target. A name that no component has produces Unity's
	/// missing-receiver error instead of a call.
	/// </summary>
	private void AttachEvent(UnityEngine.Events.UnityEvent call, MonoBehaviour target, string methodName)
	{
		call.AddListener(() => {
			target.SendMessage(methodName);
		});
	}

	/// <summary>
	/// Fadeの開始時に、指定メソッドを呼び出すよう設定.
	/// </summary>
	/// <param name="call">呼び出したいメソッド.</param>
	public void AttachFadeStartEvent(UnityEngine.Events.UnityAction call)
	{
		AttachEvent(m_OnFadeStart, call);
	}

	/// <summary>
	/// Fadeの更新時に、指定メソッドを呼び出すよう設定.
	/// </summary>
	/// <param name="call">呼び出したいメソッド.</param>
	public void AttachFadeUpdateEvent(UnityEngine.Events.UnityAction call)
	{
		AttachEvent(m_OnFadeUpdate, call);
	}

	/// <summary>
	/// Fade終了時に、指定メソッドを呼び出すよう設定.
	/// </summary>
	/// <param name="call">呼び出したいメソッド.</param>
	public void AttachFadeCompleteEvent(UnityEngine.Events.UnityAction call)
	{
		AttachEvent(m_OnFadeComplete, call);
	}

	/// <summary>
	/// The delegate is wrapped in a new lambda, so it cannot later be removed with
	/// RemoveListener(call); only the Clear methods remove it.
	/// </summary>
	private void AttachEvent(UnityEngine.Events.UnityEvent call, UnityEngine.Events.UnityAction tunc)
	{
		call.AddListener(() => {
			tunc();
		});
	}

	/// <summary>
	/// 強制的にフェード待機状態にします。
	/// </summary>
	public void ForceFadeFinish()
	{
		// Stops the tween where it is and runs the completion path by hand. The complete event
		// always fires, but the alpha snaps to the target and IsFadeOutFinish turns true only when
		// the loop type is none.
		iTween.Stop(gameObject);
		Fade_OnComplete();
	}

	#region iTween Callbacks

	private void Fade_OnStart()
	{
		m_OnFadeStart.Invoke();
	}

	private void Fade_OnUpdate(float value)
	{
		// value is the tweened alpha between the from and to values; Update applies it to the
		// colors the next time it runs.
		m_OnFadeUpdate.Invoke();
		m_fNow = value;
	}

	private void Fade_OnComplete()
	{
		m_OnFadeComplete.Invoke();

		// ループがかかっていない場合.
		if(m_LoopType == iTween.LoopType.none) {
			// With looping, m_fNow is left as is; only a non-looping fade is marked finished and
			// has m_fNow snapped exactly onto the clamped target.
			IsFadeOutFinish = true;
			m_fNow = m_fTo;
		}
	}

	#endregion

	#endregion
}
