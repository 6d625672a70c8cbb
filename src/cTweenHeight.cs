using UnityEngine;
using System.Collections;

/// <summary>
/// :ja:Normalの時の高さ :en:Normal height
/// </summary>
[AddComponentMenu("Scripts/Behaviour/UserInterface/TweenHeight")]
public class cTweenHeight : cUiTweener
{
    /// <summary>
    /// :ja:高さ値 :en:Height value
    /// </summary>
    public float value
    {
        // Height is only defined for a RectTransform. A plain Transform reads 0, and writes to it
        // are ignored.
        get { return transform is RectTransform ? ((RectTransform)transform).sizeDelta.y : 0f; }
        set
        {
            if (transform is RectTransform)
            {
                // sizeDelta is a struct, so it is copied, changed and assigned back. Only the
                // height changes; the width is kept.
                Vector2 nSize = ((RectTransform)transform).sizeDelta;
                nSize.y = value;
                ((RectTransform)transform).sizeDelta = nSize;
            }
        }
    }
    //create animation start point
    [SerializeField]
    private float m_fFrom = 100f;
    //create animation end point
    [SerializeField]
    private float m_fTo = 100f;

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
    /// <param name="height">目標の高さ</param>
    public static cTweenHeight Begin(GameObject go, float duration, float height)
    {
        //cTweenHeightコンポーネントをセット
        cTweenHeight pThis = cTweenHeight.Begin<cTweenHeight>(go, duration, iTween.LoopType.none);

        // Begin grows or shrinks from the current height to the given one.
        pThis.m_fFrom = pThis.value;
        pThis.m_fTo = height;

        // A zero or negative duration sets the height immediately and disables the component.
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
        // From 100 to 200 at factor 0.3 gives 130.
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
