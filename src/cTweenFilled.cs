using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// :ja:Filled時の比率 :en:Filled ratio
/// </summary>
[AddComponentMenu("Scripts/Behaviour/UserInterface/TweenFilled")]
public class cTweenFilled : cUiTweener
{
    /// <summary>
    /// :ja:Filled比率 :en:Filled ratio
    /// </summary>
    /// <seealso cref="value"/>
    [Obsolete("'value' を使用してください。")]
    private float width
    {
        get { return this.value; }
        set { this.value = value; }
    }

    /// <summary>
    /// :ja:Filled描写 :en:Filled drawing
    /// </summary>
    public float value
    {
        get
        {
            if (m_pImage == null)
                m_pImage = GetComponent<Image>();

            if (m_pImage != null)
            {
                // Only Filled images have a meaningful fill amount. Any other type logs a warning
                // and reports 1, so the start reads as full.
                if (m_pImage.type != Image.Type.Filled)
                {
                    Debug.LogWarning("画像タイプがFilledではありません。", this);
                    return 1f;
                }
                return m_pImage.fillAmount;
            }
            // With no Image present, the ratio reads as 0.
            return 0f;
        }
        set
        {
            if (m_pImage == null)
                m_pImage = GetComponent<Image>();

            if (m_pImage != null)
            {
                if (m_pImage.type != Image.Type.Filled)
                {
                    // Writes to a non-Filled image are dropped after the warning.
                    Debug.LogWarning("画像タイプがFilledではありません。", this);
                    return;
                }

                m_pImage.fillAmount = value;
            }
        }
    }
       
    /// :ja:UIImage :en:UIImage
    private Image m_pImage;
    /// :ja:Filled比率 :en:Filled ratio
    [SerializeField]
    private float m_fFrom = 1f;
    /// :ja:Filled比率 :en:Filled ratio
    [SerializeField]
    private float m_fTo = 1f;

    /// <summary>
    /// :ja:
    /// DOTweenのPlay関数と同じ使用方法
    /// </summary>
    /// <param name="forward">順再生/逆再生</param>
    public override void Play(bool forward = true)
    {
        base.Play(forward);
        // Builds the paused tween on first Play if it isn't built yet, then resumes it.
        if (m_bPreset == true)
        {
            if (m_bStart == false)
                this.ResetToBeginning();
            iTween.Resume(gameObject);
        }
    }

    /// <summary>
    /// :ja:指定したアニメーションのPlayだけを動かす関数 :en:Function to move only the Play of the specified animation
    /// </summary>
    public override void ResetToBeginning()
    {
        base.ResetToBeginning();

        if (m_bPreset == true)
        {
            //初期値セット
            value = m_fFrom;

            Hashtable hParam = new Hashtable();

            /// :ja:スタート地点 :en:Starting point
            hParam.Add("from", m_fFrom);
            /// :ja:エンド地点 :en:End Point
            hParam.Add("to", m_fTo);
            /// :ja:イージングタイプ :en:Easing type
            hParam.Add("easetype", m_eEaseType);
            /// :ja:ループタイプ :en:Loop type
            hParam.Add("looptype", m_eLoopType);
            /// :ja:アニメーション再生時間 :en:Animation playback time
            hParam.Add("time", m_fDuration);
            /// :ja:フレーム待ち後にアニメーションを再生する設定 :en:Setting to play animation after waiting for frame
            hParam.Add("delay", m_fDelay);
            /// :ja:TimeScaleでアニメーションを無視する設定 :en:Setting to ignore animation with TimeScale
            hParam.Add("ignoretimescale", true);
            /// :ja:内部で変動がある場合に呼び出される関数 :en:Function called when there is a change internally
            hParam.Add("onupdate", "OnUpdateTween");
            /// :ja:iTweenが完了したときに呼び出される関数 :en:Function to call when iTween completes
            hParam.Add("oncomplete", "OnCompleteTween");
            //iTween起動
            iTween.ValueTo(gameObject, hParam);
            //初めは停止
            iTween.Pause(gameObject);

            m_bStart = true;
        }
    }

    /// <summary>
    /// :ja:Playを開始位置からスタートさせる関数 :en:Function to start Play from the starting position
    /// </summary>
    /// <param name="go">アニメーションを受けるゲームオブジェクト</param>
    /// <param name="duration">アニメーションの時間</param>
    /// <param name="ratio">幅の比率</param>
    public static cTweenFilled Begin(GameObject go, float duration, float ratio)
    {
        //cTweenFilledコンポーネントをセット
        cTweenFilled pThis = cTweenFilled.Begin<cTweenFilled>(go, duration, iTween.LoopType.none);

        // Begin animates from the current fill. The ratio argument is not clamped here, unlike the
        // editor fields.
        pThis.m_fFrom = pThis.value;
        pThis.m_fTo = ratio;

        // A zero or negative duration applies the ratio at once and disables the component.
        if (duration <= 0f)
        {
            pThis.Animation(1f, true);
            pThis.enabled = false;
        }
        return pThis;
    }

    private void OnValidate()
    {
        // Keeps the editor values inside 0 to 1, the range of fillAmount. For example, 1.3 becomes
        // 1 and -0.2 becomes 0.
        m_fFrom = m_fFrom < 0f ? 0f : (1f < m_fFrom ? 1f : m_fFrom);
        m_fTo = m_fTo < 0f ? 0f : (1f < m_fTo ? 1f : m_fTo);
    }
    
    /// :ja:アニメーション開始位置 :en:Animation start position
    public override void SetStartToCurrentValue()
    {
        m_fFrom = value;
    }

    /// :ja:アニメーション終了位置 :en:Animation end position
    public override void SetEndToCurrentValue()
    {
        m_fTo = value;
    }

    /// <summary>
    /// <see cref="cUiTweener.OnUpdate"/>
    /// </summary>
    protected override void OnUpdate(float factor, bool is_finished)
    {
        // From 1 to 0 at factor 0.25 gives 0.75.
        value = Mathf.Lerp(m_fFrom, m_fTo, factor);
    }

    /// <summary>
    /// :ja:iTweenの更新時に呼ばれる関数 :en:Function called on iTween update
    /// </summary>
    protected void OnUpdateTween(float value)
    {
        this.value = value;
    }

    /// :ja:最後のキーまで到達 :en:Reach the last key
    protected void OnCompleteTween()
    {
        // Looping tweens neither call back nor disable.
        if (m_eLoopType != iTween.LoopType.none) return;

        if (m_pOnFinished != null)
            m_pOnFinished.Invoke();

        enabled = false;
    }
}
