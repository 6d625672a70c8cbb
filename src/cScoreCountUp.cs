using UnityEngine;
using System;

using Library.Common;


/// <summary>
/// スコアのカウントアップ.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Unique/Maingame/UI/Score CountUp")]
public sealed class cScoreCountUp : cActor
{
    /// <summary>
    /// 数値類.
    /// </summary>
    private enum eNumber
    {
        Zero = 0,
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
    }
    /// <summary>
    /// カウントアップの桁.
    /// </summary>
    private enum eCountDigit
    {
        One,
        Two,
        Three,
    }
    /// <summary>
    /// スコアの桁数.
    /// </summary>
    private enum eScoreDigit
    {
        One,
        Two,
        Three,
        Four,
    }
    /// <summary>
    /// 順位計数.
    /// </summary>
    public enum eRank
    {
        First,
        Second,
        Third,
        Fourth,
    }




    [Header("順位")]
    [SerializeField]
    [Tooltip("表示先")]
    private UnityEngine.UI.Image m_RankImage;




    [Header("スコア変動")]
    [SerializeField]
    [Tooltip("アニメーション")]
    private Animator m_ScoreAnimation;
    /// <summary>
    /// 停止キーフレーム.
    /// </summary>
    [SerializeField]
    [Tooltip("停止キーフレーム")]
    private int m_ScorePauseKeyFrame;




    [Space(20.0F)]
    [Header("デバッグ")]
    [SerializeField]
    [Tooltip("有効判定")]
    private bool m_EnableDebug;
    [SerializeField]
    [Tooltip("順位")]
    private eRank m_DebugRank;




    /// <summary>
    /// スコアのフレーム値なし.
    /// </summary>
    private const float SCORE_FRAME_NONE = -1.0F;




    /// <summary>
    /// スコアアニメーション汎用フラグ.
    /// </summary>
    private bool m_IsScoreAnimation;

    /// <summary>
    /// スコアアニメーション速度.
    /// </summary>
    private float m_ScoreAnimationSpeed;



    [Header("画像")]
    [SerializeField]
    [Tooltip("カウントアップ画像")]
    private Sprite[] m_CountUpImage = new Sprite[Enum.GetNames(typeof(eNumber)).Length];
    [SerializeField]
    [Tooltip("スコア画像")]
    private Sprite[] m_ScoreImage = new Sprite[Enum.GetNames(typeof(eNumber)).Length];
    [SerializeField]
    [Tooltip("順位画像")]
    private Sprite[] m_RankSprite = new Sprite[Enum.GetNames(typeof(eRank)).Length];
    [Header("表示")]
    [SerializeField]
    [Tooltip("カウントアップ数値")]
    private UnityEngine.UI.Image[] m_CountUpNumber = new UnityEngine.UI.Image[Enum.GetNames(typeof(eCountDigit)).Length];
    [SerializeField]
    [Tooltip("スコア数値")]
    private UnityEngine.UI.Image[] m_ScoreNumber = new UnityEngine.UI.Image[Enum.GetNames(typeof(eScoreDigit)).Length];
    /// <summary>
    /// 時間.
    /// </summary>
    [SerializeField]
    [Tooltip("時間")]
    private float m_ScoreTime = 1.0F;
    /// <summary>
    /// 速度.
    /// </summary>
    [SerializeField]
    [Tooltip("アニメーションパターン")]
    private iTween.EaseType m_ScoreEaseType = iTween.EaseType.linear;
    /// <summary>
    /// キーフレーム数.
    /// </summary>
    [SerializeField]
    [Tooltip("キーフレーム数")]
    private int m_ScoreTotalKeyFrame = 1;
    /// <summary>
    /// カウントアップデバッグ値.
    /// </summary>
    [SerializeField]
    [Tooltip("カウントアップ")]
    private int m_DebugCountUp = 15;
    /// <summary>
    /// スコアデバッグデータ.
    /// </summary>
    [SerializeField]
    [Tooltip("基本スコア")]
    private int m_DebugScore = 40;




    /// <summary>
    /// スコアの停止フレーム値.
    /// </summary>
    private float m_ScorePauseFrameValue = SCORE_FRAME_NONE;




    /// <summary>
    /// 加算スコア.
    /// </summary>
    public int AddScore
    {
        private get;
        set;
    }

    /// <summary>
    /// スコア.
    /// </summary>
    public int Score
    {
        private get;
        set;
    }

    /// <summary>
    /// 順位.
    /// </summary>
    public eRank Rank
    {
        private get;
        set;
    }




    /// <summary>
    /// 生成時コールバック.
    /// </summary>
    protected override void Awake()
    {
        // 親のコールをお願い.
        base.Awake();
    }




    /// <summary>
    /// 更新.
    /// </summary>
    private void Update()
    {
        // スコアアニメーション中.
        if( m_IsScoreAnimation == true )
        {
            if( m_ScoreAnimation != null )
            {
                AnimatorStateInfo state = m_ScoreAnimation.GetCurrentAnimatorStateInfo( 0 );

                // 出力開始時の出力値を超えているか.
                if( state.normalizedTime >= m_ScorePauseFrameValue )
                {
                    // スコアアニメーションの現在フレーム値を記録しておく.
                    m_ScorePauseFrameValue = state.normalizedTime;

                    // スコアアニメーションの速度を記録しておく.
                    m_ScoreAnimationSpeed = m_ScoreAnimation.speed;

                    // スコアアニメーションの速度を停止指定フレーム値で停止.
                    m_ScoreAnimation.speed = 0.0F;

                    // スコアアニメーション停止.
                    m_IsScoreAnimation = false;
                }
            }
        }
    }


    /// <summary>
    /// 数字画像を表示.
    /// </summary>
    /// <param name="number"> 実際に見せる数字. </param>
    /// <param name="count_data"> 表示データ. </param>
    /// <param name="number_data"> 数字出力データ. </param>
    /// <param name="is_view_zero_placeholder"> ゼロパディングする場合.(true:表示/false:しない) </param>
    private void SetImageNumber(int number, UnityEngine.UI.Image[] count_data, Sprite[] number_data, bool is_view_zero_placeholder = false)
    {
        // 表示データがありませんでした.
        if(count_data == null)
        {
            return;
        }

        // 数字出力データは数字の量じゃないといけません.
        if( (number_data == null) || (number_data.Length != Enum.GetNames(typeof(eNumber)).Length) )
        {
            return;
        }




        // 計数 = 0～9.
        int digit = number_data.Length;

        // 数を分解する機構に渡す実数.
        int div_num = number;

        // ゼロパディング再開フラグ.
        bool is_zero_placeholder = false;




        for(int i=0; i<count_data.Length; ++i)
        {
            // 表示先がありません.
            if(count_data[i] == null)
            {
                continue;
            }

            // アクティベート判定.
            bool activate = true;

            // すでにゼロパディングに突入しています.
            if(is_zero_placeholder == true)
            {
                // ゼロパディング処理.
                if(is_view_zero_placeholder == true)
                {
                    count_data[i].sprite = number_data[0];
                }
                else
                {
                    // 非アクティベート.
                    activate = false;
                }
            }
            // 通常処理.
            else
            {
                count_data[i].sprite = number_data[(div_num % digit)];
                        
                // 数を分解する機構に桁を渡す.
                div_num /= digit;
            }

            // ゼロパディング処理.
            if(div_num == 0)
            {
                is_zero_placeholder = true;
            }



            // アクティベート有無.
            cExtensions.SafeSetActivate(count_data[i],
                activate);
        }
    }

    /// <summary>
    /// 順位結果.
    /// </summary>
    private void OnRanking()
    {
        if( (m_RankImage != null) && (m_RankSprite != null) && ( (int)Rank < m_RankSprite.Length ) )
        {
            m_RankImage.sprite = m_RankSprite[(int)Rank];
        }
    }
    /// <summary>
    /// スコア加算.
    /// </summary>
    private void OnScorePlus()
    {
        // 加算するスコアを求める.
        SetImageNumber(AddScore, m_CountUpNumber, m_CountUpImage);
    }
    /// <summary>
    /// スコアカウントアップ.
    /// </summary>
    private void OnCount()
    {
        // ツイーンの設定.
        System.Collections.Hashtable hash = new System.Collections.Hashtable();
        hash.Add("from",              Score);
        hash.Add("to",                (Score + AddScore));
        hash.Add("time",              m_ScoreTime);
        hash.Add("easeType",          m_ScoreEaseType);
        hash.Add("onupdatetarget",    gameObject);
        hash.Add("onupdate",          "OnTweenCountUp_Update");
        hash.Add("oncompletetarget",  gameObject);
        hash.Add("oncomplete",        "OnTweenCountUp_Complete");

        // ツイーン動作.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, hash);

        // 停止キーフレームの割合からスコアアニメーションの停止指定フレーム値を求める.
        m_ScorePauseFrameValue = (float)m_ScorePauseKeyFrame / (float)m_ScoreTotalKeyFrame;

        // スコアアニメーション開始.
        m_IsScoreAnimation = true;

        // スコアを求める.
        SetImageNumber(Score, m_ScoreNumber, m_ScoreImage);
    }
	
	/// <summary>
    /// スキップ.
    /// </summary>
	public void OnButtonEffectSkip()
	{
        // スキップイベント.
        _PlayMakerFSM.SendEvent("EFFECT_SKIP");



        // カウントアップ中にもう一度呼ばれたのでスキップボタンを消します.
        Transform effect_skip_button = transform.Find("ClickSkipButton");
        if(effect_skip_button != null)
        {
            effect_skip_button.gameObject.SetActive(false);
        }
	}
    
    /// <summary>
    /// カウントアップのツイーンからの更新.
    /// </summary>
    /// <param name="value"> 値. </param>
    private void OnTweenCountUp_Update(float value)
    {
        // 数値を整数化して代入する.
        SetImageNumber(Mathf.RoundToInt(value), m_ScoreNumber, m_ScoreImage);
    }
    /// <summary>
    /// カウントアップのツイーンからの完了.
    /// </summary>
    private void OnTweenCountUp_Complete()
    {
        // スコアアニメーションが格納されているか.
        if(m_ScoreAnimation != null)
        {
            // スコアアニメーションの速度を記録しておいた値から復帰.
            m_ScoreAnimation.speed = m_ScoreAnimationSpeed;
        }




        cSystem.AudioMgr.Stop( GetIntFSM("se_id") );




        // 完了したことをステートに伝えます.
        TransitionFSM("TRANSITION");

        // リザルト結果を求める.
        SetImageNumber(Score + AddScore, m_ScoreNumber, m_ScoreImage);


        // 完了したのでスキップボタンを消します.
        Transform effect_skip_button = transform.Find("ClickSkipButton");
        if(effect_skip_button != null)
        {
            effect_skip_button.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 演出スキップ.
    /// </summary>
    private void SkipEffect()
    {
        // 各カウント終了時の位置に設定します.
        SetImageNumber(Score + AddScore,
                       m_ScoreNumber,
                       m_ScoreImage);
    }


#if UNITY_EDITOR
    /// <summary>
    /// エディタ上から変数が変更された場合の通知.
    /// </summary>
    private void OnValidate()
    {
        cUtility.FixedArray(ref m_CountUpImage, Enum.GetNames(typeof(eNumber)).Length);
        cUtility.FixedArray(ref m_ScoreImage, Enum.GetNames(typeof(eNumber)).Length);
        cUtility.FixedArray(ref m_CountUpNumber, Enum.GetNames(typeof(eCountDigit)).Length);
        cUtility.FixedArray(ref m_ScoreNumber, Enum.GetNames(typeof(eScoreDigit)).Length);



        m_ScorePauseKeyFrame = Mathf.Max(0, m_ScorePauseKeyFrame);

        m_ScoreTotalKeyFrame = Mathf.Max(m_ScorePauseKeyFrame + 1, m_ScoreTotalKeyFrame);

        m_DebugCountUp = Mathf.Max(0, m_DebugCountUp);

        m_DebugScore = Mathf.Max(0, m_DebugScore);
    }
#endif
}
