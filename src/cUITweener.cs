/*
 * Base class for UI tweens. On each frame Update advances a factor by a rate derived from the
 * duration, then wraps or stops the factor according to the loop type. It maps the factor through
 * an animation curve and hands the result to the subclass's OnUpdate. Play, ReversePlay, Switch,
 * Reset and ResetToBeginning steer the shared factor and its signed rate. Begin reuses or adds a
 * component of the requested type on a GameObject and primes it for a fresh run. Disabling clears
 * the started flag, so the next Update restarts the delay and fires OnStarted again.
 */
using UnityEngine;
using Library.Common;

//<summary>
//───請────────求──────────────────
//UI拡張用の各種アニメーション機能の汎用的なクラス
//</summary>

[AddComponentMenu("Scripts/Behaviour/Base/UITweener")]
public abstract class cUiTweener : cMonoBehaviourEx
{
    //───■■─────■■─────■■─────■■─────■■───
    //型宣言
    //───■■─────■■─────■■─────■■─────■■───
    public Library.Common.cnxDefine.eDirection Direction
    {
        get
        {
            // A negative rate means the tween is playing backwards toward factor 0.
            return (cnxDefine.eDirection)(m_fAmountPerDelta < 0f ? cnxDefine.eDirection.Left : cnxDefine.eDirection.Right);
        }
    }

    //───■■─────■■─────■■─────■■─────■■───
    //変数宣言
    //───■■─────■■─────■■─────■■─────■■───
    [UnityEngine.SerializeField]
    protected iTween.EaseType m_eEaseType = iTween.EaseType.linear;

    [UnityEngine.SerializeField]
    protected iTween.LoopType m_eLoopType; // アニメーションのループの可否

    [UnityEngine.SerializeField]
    protected float m_fDelay; // 開始時に Delay

    [UnityEngine.SerializeField]
    private AnimationCurve m_pAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public AnimationCurve AnimationCurve
    {
        get { return m_pAnimationCurve; }
        set { m_pAnimationCurve = value; }
    }

    [UnityEngine.SerializeField]
    protected float m_fDuration = 1.0f; // 完了までの時間

    [UnityEngine.SerializeField]
    private int m_nTweenGroup = 0; // Group 毎に有効無効が可能

    [UnityEngine.SerializeField]
    protected UnityEngine.Events.UnityEvent m_pOnStarted = new UnityEngine.Events.UnityEvent();

    [UnityEngine.SerializeField]
    protected UnityEngine.Events.UnityEvent m_pOnFinished = new UnityEngine.Events.UnityEvent();

    [UnityEngine.SerializeField]
    protected bool m_bPreset = false;

    protected bool m_bStart = false;

    private float m_fStartTime = 0f;

    private float m_fDurationTime = 0f;

    /// <summary>
    /// Signed change of the factor per unit of cRealTime.DeltaTime; its sign is the play direction.
    /// </summary>
    private float m_fAmountPerDelta = 1000.0f;

    private float m_fFactor = 0f;

    protected bool m_bForwardPlay = true;  // 順再生/逆再生 Play で代入され任意だけど参照は Animation 内で Completed が呼び出された時に動いている向きに応じて分岐するので UI 側で注意が必要

    //───■■─────■■─────■■─────■■─────■■───
    //プロパティ群
    //───■■─────■■─────■■─────■■─────■■───
    public float AmountPerDelta
    {
        get
        {
            // Recomputed only when m_fDuration has changed since the last read, and the result is
            // then positive whatever the old sign was. Example: a duration of 0.5 gives 2, and a
            // duration of 0 or less gives 1000. Otherwise the cached signed value is returned.
            if (m_fDuration != m_fDurationTime)
            {
                m_fDurationTime = m_fDuration;
                m_fAmountPerDelta = Mathf.Abs((m_fDuration > 0f) ? (1f / m_fDuration) : 1000f);
            }
            return m_fAmountPerDelta;
        }
    }

    public int TweenGroup
    {
        get { return m_nTweenGroup; }
        set { m_nTweenGroup = value; }
    }

    public float Delay
    {
        set { m_fDelay = value; }
    }

    //───■■─────■■─────■■─────■■─────■■───
    //異常終了しない開始処理
    //───■■─────■■─────■■─────■■─────■■───
    protected virtual void Start()
    {
        // Runs one step at once, so the tween state is already applied before the first frame.
        Update();

        // With m_bPreset set, the base Update and Play return at once, so this call only has an
        // effect through an override of Play.
        if (m_bPreset)
        {
            Play(true);
        }
    }

    //───■■─────■■─────■■─────■■─────■■───
    //オブジェクトが無効化された時の処理
    //───■■─────■■─────■■─────■■─────■■───
    private void OnDisable()
    {
        m_bStart = false;
    }

    //───■■─────■■─────■■─────■■─────■■───
    //異常終了しない開始処理 ◯毎Flame の更新
    //───■■─────■■─────■■─────■■─────■■───
    protected virtual void Update()
    {
        if (m_bPreset) return;

        var fDelta = cRealTime.DeltaTime;
        var fTime = cRealTime.Time;

        if (!m_bStart)
        {
            // The delay is scaled by 60 over the scene rate. Example: m_fDelay 30 with Fps 30
            // starts 60 time units later, and without a scene controller 60 is used, which gives
            // 30.
            float fFps = (cSystem.SceneCtrl != null) ? cSystem.SceneCtrl.Fps : 60;

            m_bStart = true;
            m_fStartTime = fTime + (m_fDelay * 60f / fFps);
            if (m_pOnStarted != null) { m_pOnStarted.Invoke(); }
        }

        // 指定した時間が経過してないなら処理しない
        if (fTime < m_fStartTime) return;

        // 1 フレーム毎の増加量で更新する
        m_fFactor += AmountPerDelta * fDelta;

        switch (m_eLoopType)
        {
            //---------------
            // ループ
            //---------------
            case iTween.LoopType.loop:
                if (m_fFactor > 1f)
                {
                    // Example: 1.25 wraps to 0.25; a factor of exactly 1 is not wrapped.
                    m_fFactor -= Mathf.Floor(m_fFactor);
                }
                Animation(m_fFactor, false);
                break;

            //---------------
            // ピンポン
            //---------------
            case iTween.LoopType.pingPong:
                if (m_fFactor > 1f)
                {
                    // Reflects the overshoot and turns back: 1.25 becomes 0.75 with the rate
                    // negated. Below zero, -0.25 becomes 0.25 and the rate turns positive again.
                    m_fFactor = 1f - (m_fFactor - Mathf.Floor(m_fFactor));
                    m_fAmountPerDelta = -m_fAmountPerDelta;
                }
                else if (m_fFactor < 0f)
                {
                    m_fFactor = -m_fFactor;
                    m_fFactor -= Mathf.Floor(m_fFactor);
                    m_fAmountPerDelta = -m_fAmountPerDelta;
                }
                Animation(m_fFactor, false);
                break;

            //---------------
            // ループなし
            //---------------
            case iTween.LoopType.none:
                // With a zero duration the tween finishes on its first step.
                if ((m_fDuration == 0f) || (m_fFactor > 1f) || (m_fFactor < 0f))
                {
                    m_fFactor = Mathf.Clamp01(m_fFactor);

                    Animation(m_fFactor, true);

                    // Disables only when the end reached matches the direction of travel.
                    // OnFinished still fires right after, and once the component is disabled
                    // Update stops running.
                    if ((m_fDuration == 0f) || (m_fFactor == 1f && m_fAmountPerDelta > 0f) || (m_fFactor == 0f && m_fAmountPerDelta < 0f))
                    {
                        // ある地点まで加算しきった or 逆に加算しきった
                        enabled = false;
                    }

                    if (m_pOnFinished != null) { m_pOnFinished.Invoke(); }
                }
                else
                {
                    Animation(m_fFactor, false);
                }
                break;
        }
    }

    // 視覚的な変化
    public void Animation(float factor, bool is_finished)
    {
        // OnUpdate receives the curve value of the clamped factor, or the clamped factor itself
        // when no curve is set.
        var fClamp = Mathf.Clamp01(factor);

        OnUpdate((m_pAnimationCurve != null) ? m_pAnimationCurve.Evaluate(fClamp) : fClamp, is_finished);
    }

    // 描画して開始
    public virtual void Play(bool forward = true)
    {
        if (m_bPreset) return;

        // Play does not reset m_fFactor. After a forward run has ended at 1, Play(true) finishes
        // again on its first step unless Reset or ResetToBeginning was called, while Play(false)
        // runs from 1 back to 0.
        m_fAmountPerDelta = Mathf.Abs(AmountPerDelta);
        if (!forward) m_fAmountPerDelta = -m_fAmountPerDelta;

        m_bForwardPlay = forward;

        enabled = true;
        Update();
    }

    // 描画して順再生
    public virtual void ForwardPlay()
    {
        Play(true);
    }

    // 描画して逆再生
    public virtual void ReversePlay()
    {
        Play(false);
    }

    // 初期状態にポン 静的状態
    public virtual void ResetToBeginning()
    {
        m_bStart = false;

        if (m_bPreset) return;

        // 光速アニメーション 一瞬で開始位置に飛ばす
        m_fFactor = m_fAmountPerDelta < 0f ? 1f : 0f;
        Animation(m_fFactor, false);
    }

    // 状態を初期状態にリセットして処理も再度呼べるようにする
    public virtual void Reset(bool forward = true)
    {
        m_bStart = false;

        if (m_bPreset) return;

        m_bForwardPlay = forward;

        // 光速アニメーション 一瞬で開始位置に飛ばす
        m_fFactor = forward ? 0f : 1f;
        Animation(m_fFactor, false);
    }

    // 再生が終わった状態から、逆に巻き戻す
    public void Switch()
    {
        // Reverses from wherever the factor is. Above 0, the rate becomes the negation of
        // AmountPerDelta, so a positive rate turns negative; at 0, the rate is made positive.
        // m_bStart is left unchanged, so there is no new delay and no OnStarted.
        if (m_fFactor > 0f)
        {
            m_fAmountPerDelta = -AmountPerDelta;
        }
        else
        {
            m_fAmountPerDelta = Mathf.Abs(AmountPerDelta);
        }
        enabled = true;
    }

    // OnStarted の空にする
    public void ClearOnStarted()
    {
        if (m_pOnStarted != null) { m_pOnStarted.RemoveAllListeners(); }
    }

    // OnFinished の空にする
    public void ClearOnFinished()
    {
        if (m_pOnFinished != null) { m_pOnFinished.RemoveAllListeners(); }
    }

    // OnStarted の登録関数
    public void SetOnStarted(params UnityEngine.Events.UnityAction[] call)
    {
        ClearOnStarted();
        for (int i = 0; i < call.Length; i++)
        {
            AddOnStarted(call[i]);
        }
    }

    public void SetOnStarted(UnityEngine.Events.UnityEvent call)
    {
        ClearOnStarted();
        // The old event's listeners are cleared before the event is replaced; passing null turns
        // later Add, Remove and Invoke calls into no-ops.
        m_pOnStarted = call;
    }

    public void AddOnStarted(UnityEngine.Events.UnityAction call)
    {
        if (m_pOnStarted != null) { m_pOnStarted.AddListener(call); }
    }

    public void RemoveOnStarted(UnityEngine.Events.UnityAction call)
    {
        if (m_pOnStarted != null) { m_pOnStarted.RemoveListener(call); }
    }

    // OnFinished の登録関数
    public void SetOnFinished(params UnityEngine.Events.UnityAction[] call)
    {
        ClearOnFinished();
        for (int i = 0; i < call.Length; i++)
        {
            AddOnFinished(call[i]);
        }
    }

    public void SetOnFinished(UnityEngine.Events.UnityEvent call)
    {
        ClearOnFinished();
        m_pOnFinished = call;
    }

    public void AddOnFinished(UnityEngine.Events.UnityAction call)
    {
        // Added once: the players add their callback on every Play, and a second copy would count
        // one tween's end twice.
        if (m_pOnFinished != null) { m_pOnFinished.RemoveListener(call); m_pOnFinished.AddListener(call); }
    }

    public void RemoveOnFinished(UnityEngine.Events.UnityAction call)
    {
        if (m_pOnFinished != null) { m_pOnFinished.RemoveListener(call); }
    }

    // 登録されてる既存の tween に処理を上書きする形で AddComponent する static 変数
    public static T Begin<T>(GameObject go, float duration, iTween.LoopType loop_type = iTween.LoopType.none) where T : cUiTweener
    {
        // Reuses the first component of type T whose TweenGroup is 0. All components of type T are
        // searched when the first one found belongs to another group, and a new one is added only
        // when none is in group 0.
        T comp = go.GetComponent<T>();
        if (comp != null && comp.m_nTweenGroup != 0)
        {
            comp = null;
            foreach (T t in go.GetComponents<T>())
            {
                if (t != null && t.m_nTweenGroup == 0)
                {
                    comp = t;
                    break;
                }
                comp = null;
            }
        }

        // モノが見えなかったら AddComponent する
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }

        // Play が打たれたフラグ
        comp.m_bStart = false;

        // 時間
        comp.m_fDuration = duration;

        // Factor 現在の値
        comp.m_fFactor = 0f;

        // Keeps the rate positive so the run goes forward. Because m_fDuration changed, the next
        // AmountPerDelta read recomputes the rate; for example, a new duration of 0.25 gives 4.
        comp.m_fAmountPerDelta = Mathf.Abs(comp.m_fAmountPerDelta);

        comp.m_eLoopType = loop_type;

        // Resets the curve to the default shape, discarding any curve set earlier on a reused
        // component.
        comp.m_pAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

        comp.enabled = true;

        // A duration of zero or less jumps straight to the end state and disables the tween
        // without invoking OnFinished.
        if (duration <= 0f)
        {
            comp.Animation(1f, true);
            comp.enabled = false;
        }

        return comp;
    }

    // 現在の位置から始まるように開始位置を設定する
    public virtual void SetStartToCurrentValue() { }

    // 現在の位置で終了するように終了位置を設定する
    public virtual void SetEndToCurrentValue() { }

    /// <summary>
    /// Receives the curve-mapped factor and whether this step ended a non-looping run.
    /// </summary>
    protected abstract void OnUpdate(float factor, bool is_finished);
}
