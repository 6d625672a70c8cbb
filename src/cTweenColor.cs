using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// :ja:色 :en:color
/// </summary>
[AddComponentMenu("Scripts/Behaviour/UserInterface/TweenColor")]
public class cTweenColor : cUiTweener
{
    /// <summary>
    /// :ja:色アルファ値 :en:Color alpha value
    /// </summary>
    /// <seealso cref="value"/>
    [Obsolete("'value' を使用してください。")]
    private Color alpha
    {
        get { return this.value; }
        set { this.value = value; }
    }
    /// <summary>
    /// :ja:色アルファ値 :en:Color alpha value
    /// </summary>
    public Color value
    {
        get
        {
            // A UI Graphic takes priority over a SpriteRenderer. When neither exists, white is
            // returned.
            if (m_pGraphic == null)
                m_pGraphic = GetComponent<Graphic>();
            if (m_pGraphic != null)
                return m_pGraphic.color;

            if (m_pSprite == null)
                m_pSprite = GetComponent<SpriteRenderer>();
            return m_pSprite != null ? m_pSprite.color : Color.white;
        }
        set
        {
            //UI描写
            if (m_pGraphic == null)
                m_pGraphic = GetComponent<Graphic>();
            if (m_pGraphic != null)
            {
                m_pGraphic.color = value;
                // Returns early so only one renderer is coloured, even if both components are
                // present.
                return;
            }

            //スプライト描写
            if (m_pSprite == null)
                m_pSprite = GetComponent<SpriteRenderer>();
            if (m_pSprite != null)
                m_pSprite.color = value;
        }
    }

    /// :ja:UI色 :en:UI color
    private Graphic m_pGraphic;
    /// :ja:スプライト描写 :en:Sprite renderer
    private SpriteRenderer m_pSprite;
    /// :ja:色 :en:color
    [SerializeField]
    private Color m_pFrom = Color.white;
    /// :ja:色 :en:color
    [SerializeField]
    private Color m_pTo = Color.white;

    /// <summary>
    /// :ja:
    /// DOTweenのPlay関数と同じ使用方法
    /// </summary>
    /// <param name="forward">順再生/逆再生</param>
    public override void Play(bool forward = true)
    {
        base.Play(forward);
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
            value = m_pFrom;

            Hashtable hParam = new Hashtable();

            /// :ja:スタート地点 :en:Starting point
            hParam.Add("from", m_pFrom);
            /// :ja:エンド地点 :en:End Point
            hParam.Add("to", m_pTo);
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

    /// :ja:Playを開始位置からスタートさせる関数 :en:Function to start Play from the starting position
    public static cTweenColor Begin(GameObject go, float duration, Color color)
    {
        //cTweenColorコンポーネントをセット
        cTweenColor pThis = cTweenColor.Begin<cTweenColor>(go, duration, iTween.LoopType.none);

        // Begin fades from the colour currently shown to the target colour.
        pThis.m_pFrom = pThis.value;
        pThis.m_pTo = color;

        // A zero or negative duration applies the target colour at once and disables the
        // component.
        if (duration <= 0f)
        {
            pThis.Animation(1f, true);
            pThis.enabled = false;
        }
        return pThis;
    }

    /// :ja:アニメーション開始位置 :en:Animation start position
    public override void SetStartToCurrentValue()
    {
        m_pFrom = value;
    }

    /// :ja:アニメーション終了位置 :en:Animation end position
    public override void SetEndToCurrentValue()
    {
        m_pTo = value;
    }

    /// <summary>
    /// <see cref="cUiTweener.OnUpdate"/>
    /// </summary>
    protected override void OnUpdate(float factor, bool is_finished)
    {
        // All four channels are overwritten below. Reading the current colour only provides the
        // struct to fill.
        Color pColor = value;

        // Each channel is interpolated separately. Alpha from 0 to 1 at factor 0.25 gives 0.25.
        pColor.a = Mathf.Lerp(m_pFrom.a, m_pTo.a, factor);
        pColor.r = Mathf.Lerp(m_pFrom.r, m_pTo.r, factor);
        pColor.g = Mathf.Lerp(m_pFrom.g, m_pTo.g, factor);
        pColor.b = Mathf.Lerp(m_pFrom.b, m_pTo.b, factor);

        value = pColor;
    }

    /// <summary>
    /// :ja:iTweenの更新時に呼ばれる関数 :en:Function called on iTween update
    /// </summary>
    protected void OnUpdateTween(Color value)
    {
        this.value = value;
    }

    /// :ja:最後のキーまで到達 :en:Reach the last key
    protected void OnCompleteTween()
    {
        // Only a non-looping tween fires the callback and disables itself.
        if (m_eLoopType != iTween.LoopType.none) return;

        if (m_pOnFinished != null)
            m_pOnFinished.Invoke();

        enabled = false;
    }
}
