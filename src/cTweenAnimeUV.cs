using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// :ja:UVアニメーション :en:UV animation
/// </summary>
[AddComponentMenu("Scripts/Behaviour/UserInterface/TweenAnimeUV")]
[RequireComponent(typeof(RawImage))]
public class cTweenAnimeUV : cUiTweener
{
    /// :ja:Spriteのアニメリストのウィンドウ分割数 :en:Number of divisions of the Sprite animation list window
    [SerializeField, Compact]
    private Library.Common.Point m_Partition = new Library.Common.Point();
    /// <summary>
    /// :ja:UVずらし数 :en:Number of UV shifts
    /// </summary>
    /// <seealso cref="value"/>
    [Obsolete("'value' を使用してください。")]
    private int alpha
    {
        get { return this.value; }
        set { this.value = value; }
    }
    /// <summary>
    /// :ja:UVずらし数 :en:Number of UV shifts
    /// </summary>
    public int value
    {
        get
        {
            // A MeshRenderer takes priority; the RawImage is only used when there is no
            // MeshRenderer.
            if (m_pMesh == null)
                m_pMesh = GetComponent<MeshRenderer>();

            //MeshRendererがアタッチされていない
            if (m_pMesh == null)
            {
                if (m_pImage == null)
                    m_pImage = GetComponent<RawImage>();
                if (m_pImage == null)
                    return 0;
                Vector2 nowPosition = new Vector2();
                // This is read from the uvRect the setter writes, undoing its mirroring.
                nowPosition.x = (m_ReverseReferenceX ? 1f - m_pImage.uvRect.x : m_pImage.uvRect.x) * m_Partition.x;
                nowPosition.y = (m_ReverseReferenceY ? m_pImage.uvRect.y : 1f - m_pImage.uvRect.y) * m_Partition.y;
                // Converts the rect position back to a cell number as row times columns plus
                // column. With 4x2 cells and an unmirrored position (0.5, 0.5), the cell is (2, 1),
                // so the result is 4*1+2=6. The positions are cell edges, rounded because undoing
                // the mirroring can leave them just under a whole cell.
                return m_Partition.x * Mathf.RoundToInt(nowPosition.y) + Mathf.RoundToInt(nowPosition.x);
            }
            //MeshRendererがアタッチされている
            else if (m_pMesh.materials != null)
            {
                Vector2 nowPosition = new Vector2();
                nowPosition.x = m_pMesh.material.mainTextureOffset.x * m_Partition.x;
                nowPosition.y = m_pMesh.material.mainTextureOffset.y * m_Partition.y;
                return m_Partition.x * Mathf.FloorToInt(nowPosition.y) + Mathf.FloorToInt(nowPosition.x);
            }
            return 0;
        }
        set
        {
            if (m_pMesh == null)
                m_pMesh = GetComponent<MeshRenderer>();

            if (m_pMesh == null)
            {
                if (m_pImage == null)
                    m_pImage = GetComponent<RawImage>();
                if (m_pImage != null)
                {
                    // The column is value modulo the column count and the row is value divided by
                    // it, each as a fraction: cell 6 of a 4x2 sheet is column 2 (0.5), row 1 (0.5).
                    // A partition of 0 yields 0 instead of dividing.
                    float nX = m_Partition.x == 0 ? 0 : (float)value % (float)m_Partition.x / (float)m_Partition.x;
                    float nY = m_Partition.x == 0 ? 0 : (float)(value / m_Partition.x) / (float)m_Partition.y;

                    if (m_ReverseReferenceX)
                    {
                        nX = 1f - nX;
                    }
                    // The row offset is mirrored as 1-nY unless the vertical flag is set; the
                    // horizontal flag mirrors only when it is set.
                    if (m_ReverseReferenceY == false)
                    {
                        nY = 1f - nY;
                    }

                    // Each rect covers exactly one cell, 1/x wide and 1/y high. OnValidate keeps
                    // both counts at 1 or more, so this division has a nonzero divisor.
                    m_pImage.uvRect = new Rect(nX, nY, 1f / (float)m_Partition.x, 1f / (float)m_Partition.y);
                }
            }
            else if (m_pMesh.materials != null)
            {
                // Every material on the renderer gets the same offset and a one-cell scale.
                for (int i = 0; i < m_pMesh.materials.Length; i++)
                {
                    float nX = (float)value % (float)m_Partition.x / (float)m_Partition.x;
                    float nY = (float)(value / m_Partition.x) / (float)m_Partition.y;
                    m_pMesh.materials[i].mainTextureOffset = new Vector2(nX, nY);
                    m_pMesh.materials[i].mainTextureScale = new Vector2(1f / (float)m_Partition.x, 1f / (float)m_Partition.y);
                }
            }
        }
    }
    /// :ja:左右反転のフラグ :en:Flag for horizontal inversion
    [SerializeField]
    private bool m_ReverseReferenceX = false;
    /// :ja:上下反転のフラグ :en:Flag for vertical inversion
    [SerializeField]
    private bool m_ReverseReferenceY = false;

    /// :ja:アニメの開始番号 :en:Animation start number
    private int m_nFrom;
    /// :ja:アニメの終了番号 :en:Animation end number (-1 is the last cell)
    private int m_nTo = -1;

    /// :ja:MeshRenderer :en:MeshRenderer
    private MeshRenderer m_pMesh;
    /// :ja:UI.RawImage :en:UI.RawImage
    private RawImage m_pImage;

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
            value = m_nFrom;

            Hashtable hParam = new Hashtable();

            /// :ja:スタート地点 :en:Starting point
            hParam.Add("from", m_nFrom);
            /// :ja:エンド地点 :en:End Point
            hParam.Add("to", (m_nTo < 0 ? m_Partition.x*m_Partition.y-1 : m_nTo) + 0.9999f);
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

            m_bStart = true;
        }
    }

    /// <summary>
    /// :ja:Playを開始位置からスタートさせる関数 :en:Function to start Play from the starting position
    /// </summary>
    /// <param name="go">アニメーションを受けるゲームオブジェクト</param>
    /// <param name="duration">アニメーションの時間</param>
    /// <param name="coordinate">設定したいキー</param>
    public static cTweenAnimeUV Begin(GameObject go, float duration, int coordinate)
    {
        //cTweenAnimeUVコンポーネントをセット
        cTweenAnimeUV pAnim = cTweenAnimeUV.Begin<cTweenAnimeUV>(go, duration, iTween.LoopType.none);
        // Begin starts from whatever cell is currently shown and runs to the coordinate. One that
        // is negative or past the last cell falls back to the last.
        pAnim.m_nFrom = pAnim.value;
        pAnim.m_nTo = coordinate < pAnim.m_Partition.x * pAnim.m_Partition.y ? coordinate : -1;
        if (duration <= 0f)
        {
            pAnim.Animation(1f, true);
            pAnim.enabled = false;
        }
        return pAnim;
    }

    /// <summary>
    /// <see cref="IcObserver.Notify(cMonoBehaviourEx)"/>
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        return base.Notify(subject);
    }

    /// :ja:アニメーション開始位置 :en:Animation start position
    public override void SetStartToCurrentValue()
    {
        m_nFrom = value;
    }

    /// :ja:アニメーション終了位置 :en:Animation end position
    public override void SetEndToCurrentValue()
    {

    }

    /// <summary>
    /// <see cref="cUiTweener.OnUpdate"/>
    /// </summary>
    protected override void OnUpdate(float factor, bool is_finished)
    {
        // This maps the factor over the cells from 0 to the end cell (the last one unless Begin
        // set it) and ignores m_nFrom. For example, factor 0.5 on 4x2 gives 3.99, which is cell 3.
        value = (int)(((m_nTo < 0 ? m_Partition.x * m_Partition.y - 1 : m_nTo) + 0.9999f) * factor);
    }

    /// <summary>
    /// :ja:指定したキーにUVを合わせる処理関数 :en:Processing function to match UV to the specified key
    /// </summary>
    protected void OnUpdateTween(int value)
    {
        this.value = value;
    }

    /// <summary>
    /// :ja:iTweenの値をキーに変換 :en:Convert the iTween value to a key
    /// </summary>
    private void OnUpdateTweenValue(float value)
    {
        OnUpdateTween((int)value);
    }

    /// :ja:最後のキーまで到達 :en:Reach the last key
    protected void OnCompleteTween()
    {
        // Looping tweens skip the callback and stay enabled.
        if (m_eLoopType != iTween.LoopType.none) return;

        if (m_pOnFinished != null)
            m_pOnFinished.Invoke();

        enabled = false;
    }

    private void OnValidate()
    {
        // Clamps the column and row counts to at least 1, because the UV maths divides by both.
        if(m_Partition.x < 1)
        {
            m_Partition.x = 1;
        }
        if (m_Partition.y < 1)
        {
            m_Partition.y = 1;
        }
    }
}
