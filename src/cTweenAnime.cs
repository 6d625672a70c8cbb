using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// :ja:アニメーション :en:animation
/// </summary>
[AddComponentMenu("Scripts/Behaviour/UserInterface/TweenAnime")]
[RequireComponent(typeof(Image))]
public class cTweenAnime : cUiTweener
{
    /// <summary>
    /// :ja:キーに対応するスプライト群 :en:Sprites corresponding to keys
    /// </summary>
    [SerializeField]
    private List<Sprite> m_pSprite = null;
    /// <summary>
    /// :ja:sprite :en:sprite
    /// </summary>
    /// <seealso cref="value"/>
    [Obsolete("'value' を使用してください。")]
    private Sprite sprites
    {
        get { return this.value; }
        set { this.value = value; }
    }
    /// <summary>
    /// :ja:sprite :en:sprite
    /// </summary>
    public Sprite value
    {
        get
        {
            // The Image is looked up on first use, because value can be read or set before Awake
            // runs.
            if (m_pImage == null)
                m_pImage = GetComponent<Image>();
            return m_pImage != null ? m_pImage.sprite : null;
        }
        set
        {
            if (m_pImage == null)
                m_pImage = GetComponent<Image>();
            if (m_pImage != null)
                m_pImage.sprite = value;
        }
    }
    /// :ja:スプライトリストの折り畳みステータス :en:Sprite list folding status
    [SerializeField]
    private bool m_bSpriteFoldout = false;
    /// :ja:アニメの開始番号 :en:Animation start number
    private int m_nFrom;
    /// :ja:アニメの終了番号 :en:Animation end number
    private int m_nTo;

    /// :ja:UI.Image :en:UI.Image
    private Image m_pImage;

    /// <summary>
    /// :ja:起動時初期化 :en:Start-up initialization
    /// </summary>
    protected virtual void Awake()
    {
        m_nFrom = 0;
        // If the list is unassigned, m_nTo keeps its default of 0.
        if (m_pSprite != null)
            m_nTo = m_pSprite.Count - 1;
    }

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
            value = m_pSprite[m_nFrom];

            // The tween drives a number on this object rather than the Image itself. iTween
            // reports each step through OnUpdateTweenValue and the end through OnCompleteTween,
            // which it finds by name.
            Hashtable hParam = new Hashtable();

            /// :ja:スタート地点 :en:Starting point
            hParam.Add("from", m_nFrom);
            /// :ja:エンド地点 :en:End Point
            hParam.Add("to", m_nTo + 0.9999f);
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
            hParam.Add("onupdate", "OnUpdateTweenValue");
            /// :ja:iTweenが完了したときに呼び出される関数 :en:Function to call when iTween completes
            hParam.Add("oncomplete", "OnCompleteTween");
            //iTween起動
            iTween.ValueTo(gameObject, hParam);
            //初めは停止
            iTween.Pause(gameObject);

            // Marks the tween as built, so a later Play only resumes it and doesn't rebuild it
            // from the first frame.
            m_bStart = true;
        }
    }

    /// <summary>
    /// :ja:Playを開始位置からスタートさせる関数 :en:Function to start Play from the starting position
    /// </summary>
    /// <param name="go">アニメーションを受けるゲームオブジェクト</param>
    /// <param name="duration">アニメーションの時間</param>
    /// <param name="index">設定したいキー</param>
    public static cTweenAnime Begin(GameObject go, float duration, int index)
    {
        //cTweenAnimeコンポーネントをセット
        cTweenAnime pAnim = cTweenAnime.Begin<cTweenAnime>(go, duration, iTween.LoopType.none);

        pAnim.m_nFrom = 0;
        // An index that is negative or past the end falls back to the last sprite. For example,
        // index 9 with 4 sprites gives 3.
        pAnim.m_nTo = index <= pAnim.m_pSprite.Count - 1 && index >= 0 ? index : pAnim.m_pSprite.Count - 1;

        if (duration <= 0f)
        {
            // A zero or negative duration jumps straight to the end state and disables the
            // component, so nothing plays over time.
            pAnim.Animation(1f, true);
            pAnim.enabled = false;
        }
        return pAnim;
    }

    /// <summary>
    /// :ja:アニメーション開始位置 :en:Animation start position
    /// </summary>
    public override void SetStartToCurrentValue()
    {
        m_nFrom = 0;
    }

    /// <summary>
    /// :ja:アニメーション終了位置 :en:Animation end position
    /// </summary>
    public override void SetEndToCurrentValue()
    {
        m_nTo = m_pSprite.Count - 1;
    }

    /// <summary>
    /// <see cref="cUiTweener.OnUpdate"/>
    /// </summary>
    protected override void OnUpdate(float factor, bool is_finished)
    {
        // The same just-under-one padding as the iTween range applies here, so factor 1 lands on
        // the last frame. With m_nFrom 0 and m_nTo 3, factor 1 gives 3.9999, which truncates to 3,
        // and factor 0.5 gives frame 1.
        int nIndex = (int)((m_nTo - m_nFrom + 0.9999f) * factor);

        // The index is not offset by m_nFrom, so it counts from the start of the list.
        value = m_pSprite[nIndex];
    }

    /// <summary>
    /// :ja:指定したキーにスプライトを合わせる関数 :en:Function to match the sprite to the specified key
    /// </summary>
    protected void OnUpdateTween(int value)
    {
        this.value = m_pSprite[value];
    }

    /// <summary>
    /// :ja:iTweenの値をキーに変換 :en:Convert the iTween value to a key
    /// </summary>
    private void OnUpdateTweenValue(float value)
    {
        OnUpdateTween((int)value);
    }

    /// <summary>
    /// :ja:最後のキーまで到達 :en:Reach the last key
    /// </summary>
    protected void OnCompleteTween()
    {
        // Looping tweens never reach a real end, so only a one-shot tween fires the callback and
        // disables itself.
        if (m_eLoopType != iTween.LoopType.none) return;

        if (m_pOnFinished != null)
            m_pOnFinished.Invoke();

        enabled = false;
    }
}
