using UnityEngine;
using System;
using System.Collections;

/// :ja:カメラのZoom用コンポーネント :en:Zoom component
[AddComponentMenu("Scripts/Behaviour/UserInterface/TweenFOV")]
[RequireComponent(typeof(Camera))]
public class cTweenFOV : cUiTweener
{
    /// <summary>
    /// :ja:カメラのズーム数値 :en:Camera zoom value
    /// </summary>
    /// <seealso cref="value"/>
    [Obsolete("'value' を使用してください。")]
    private float fov
    {
        get { return this.value; }
        set { this.value = value; }
    }
    /// <summary>
    /// :ja:カメラのズーム数値 :en:Camera zoom value
    /// </summary>
    public float value
    {
        get
        {
            if (m_pCamera == null)
                m_pCamera = GetComponent<Camera>();
            // Reads 0 when no Camera can be found, and the setter then does nothing.
            return m_pCamera != null ? m_pCamera.fieldOfView : 0f;
        }
        set
        {
            if (m_pCamera == null)
                m_pCamera = GetComponent<Camera>();
            if (m_pCamera != null)
                m_pCamera.fieldOfView = value;
        }
    }

    /// :ja:カメラ描写 :en:Camera drawing
    private Camera m_pCamera;
    /// :ja:カメラズーム数値 :en:Camera zoom value
    [SerializeField]
    private float m_fFrom = 45f;
    /// :ja:カメラズーム数値 :en:Camera zoom value
    [SerializeField]
    private float m_fTo = 45f;

    /// <summary>
    /// :ja:
    /// DOTweenのPlay関数と同じ使用方法
    /// </summary>
    /// <param name="forward">順再生/逆再生</param>
    public override void Play(bool forward = true)
    {
        // Builds the paused tween on first Play if it isn't built yet, then resumes it.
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
    /// <param name="fov">変動させたいFov</param>
    public static cTweenFOV Begin(GameObject go, float duration, float fov)
    {
        //cTweenFOVコンポーネントをセット
        cTweenFOV pThis = cTweenFOV.Begin<cTweenFOV>(go, duration, iTween.LoopType.none);

        // Begin zooms from the camera's current field of view to the given one.
        pThis.m_fFrom = pThis.value;
        pThis.m_fTo = fov;

        // A zero or negative duration sets the target field of view immediately and disables the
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
        // Linear between the two ends. From 45 to 60 at factor 0.5 gives 52.5.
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
