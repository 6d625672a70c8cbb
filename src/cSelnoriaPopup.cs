/*
 * Runs a modal popup with up to four buttons whose frame can grow from a start height to its full
 * height and shrink back, each step driven by methods a PlayMaker FSM invokes. Open activates the
 * object, runs the caller's initialiser, and stores per-button callbacks and the body text. A
 * click runs its callback and records the button in m_transition. It then either starts closing
 * through the FSM or, when m_Open is false, deactivates the popup at once. CloseAnimation reads
 * m_transition to choose the event for m_PmFsm once the frame has shrunk. SetDefSize may be called
 * before Start to fix the full height.
 */
using UnityEngine;
using UnityEngine.UI;

//--------------------------------------------
//  カードエフェクトバトルポップアップ
//--------------------------------------------
public class cSelnoriaPopup : cActor
{
    [SerializeField] private Button     m_Left;           // 左(OK)
    [SerializeField] private Button     m_Right;          // 右
    [SerializeField] private Button     m_Button1;        // 補助ボタン（モーダルの操作を制御するためにのみ使用）
    [SerializeField] private Button     m_Center;         // 中央
    [SerializeField] private Text       m_Body;           // 本文
    [SerializeField] private PlayMakerFSM m_PmFsm;        // ポップアップ用FSM
    [SerializeField] private RectTransform m_Frame;       // ポップアップの枠
    [SerializeField] private RectTransform m_TitleText;   // ポップアップタイトルテキスト
    [SerializeField] private float      m_OpenSpeed = 1;  // 開く速度
    /// <summary>
    /// When nonzero, this replaces 91.7 as the height the frame is set to on Start and OnEnable;
    /// the animations still grow from and stop at m_Popup_Start_size.
    /// </summary>
    [SerializeField] private float      m_Start_size_ev = 0;  // 開始サイズ　外部
    /// <summary>
    /// When false, the frame keeps its height and a click deactivates the popup at once instead of
    /// setting isClosing.
    /// </summary>
    [SerializeField] private bool       m_Open = true; // 開くモーションを行うかどうか
    [SerializeField] private bool       m_Button1Close = false; // 補助ボタンがポップアップを閉じるか
    private UnityEngine.Events.UnityAction  m_OkAction;       // OK時処理
    private UnityEngine.Events.UnityAction  m_CancelAction;   // キャンセル時処理
    private UnityEngine.Events.UnityAction m_OtherAction;     // その他処理
    private UnityEngine.Events.UnityAction m_CenterAction;     // 中央処理
    private const float m_Popup_Start_size = 91.7f;           // ポップアップのスタートサイズ
    private float       m_Popup_Default_size;                 // ポップアップの本当のサイズ
    private float       m_Popup_now_size = m_Popup_Start_size;    // ポップアップの現在のサイズ
    private float       m_Text_move = 330.9f;                 // テキストが移動する量 
    private eTRANTIONSWITCH m_transition;
    /// <summary>
    /// Set by SetDefSize so that Start keeps that height rather than reading it from the frame.
    /// </summary>
    private bool DefaultSizeCheck = false;

    /// <summary>
    /// True from a closing click until the next OnEnable; clicks with m_Open false deactivate
    /// immediately and do not set it.
    /// </summary>
    public bool isClosing { get; private set; }

    private enum eTRANTIONSWITCH
    {
        Left   = 0,
        Center = 1,
        Right  = 2,
        Button = 3,
    }

    /// <summary>開始イベント.</summary>
    protected override void Start()
    {
      base.Start();
      if (DefaultSizeCheck == false)
      {
        m_Popup_Default_size = m_Frame.sizeDelta.y;
      }
      // Zero means there is no external start height, so the built-in 91.7 is used; either way the
      // frame is collapsed only when m_Open is set.
      if (m_Start_size_ev == 0)
        {
            if(m_Open == true)
            {
                m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
            }
        }
      else
        {
            if (m_Open == true)
            {
                m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Start_size_ev);
            }
        }
      if (m_Left != null) {
            // Listeners are added once here with no removal, since Start runs once per component;
            // Open changes only the stored callbacks.
            m_Left.onClick.AddListener(OnClickButtonLeft);
        }
        if (m_Center != null) {
            m_Center.onClick.AddListener(OnClickButtonCenter);
        }
        if (m_Right != null) {
            m_Right.onClick.AddListener(OnClickButtonRight);
        }
        if (m_Button1 != null) {
            m_Button1.onClick.AddListener(OnClickButtonOther);
        }
        
    }

    /// <summary>イネーブルイベント</summary>
    private void OnEnable()
    {
        // On the first activation OnEnable runs before Start, and the full height is still 0
        // unless SetDefSize was called, so the reset is skipped and Start collapses the frame
        // instead.
        if (m_Popup_Default_size!= 0)
        {
            if (m_Start_size_ev == 0)
            {
                if (m_Open == true)
                {
                    m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
                    m_Popup_now_size = m_Popup_Start_size;
                }
            }
            else
            {
                // With an external start height only the frame is reset; m_Popup_now_size keeps
                // its value until OpenReset sets it to the start height.
                if (m_Open == true)
                {
                    m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Start_size_ev);
                }
            }
        }
        
        isClosing = false;
    }

    //* ポップアップを開く
    public void Open(UnityEngine.Events.UnityAction<GameObject> init_action, UnityEngine.Events.UnityAction left_action, UnityEngine.Events.UnityAction center_action, UnityEngine.Events.UnityAction right_action, UnityEngine.Events.UnityAction button_action, string body)
    {
        // アクティブにする
        this.gameObject.SetActive(true);
        // 初期化アクション
        if (init_action != null) {
            // When the hierarchy is active, SetActive has already run OnEnable, so isClosing is
            // false and the frame is reset before init_action receives the object.
            init_action(gameObject);
        }
        // OKボタンの設定
        if (m_Left != null) {
            // Callbacks are stored only for buttons that exist; a null body keeps the previous
            // text, and m_Body must be assigned whenever a body is passed.
            m_OkAction = left_action;
        }
        if (m_Center != null)
        {
            m_CenterAction = center_action;
        }
        // キャンセルボタンの設定
        if (m_Right != null)
        {
            m_CancelAction = right_action;
        }
        // その他ボタンの設定
        if (m_Button1 != null)
        {
            m_OtherAction = button_action;
        }
        // 本文
        if (body != null)
        {
            m_Body.text = body;
        }
    }
    /// <summary>
    /// Same as the six-argument form, except that any centre callback stored by an earlier Open is
    /// left in place.
    /// </summary>
    public void Open(UnityEngine.Events.UnityAction<GameObject> init_action, UnityEngine.Events.UnityAction left_action, UnityEngine.Events.UnityAction right_action, UnityEngine.Events.UnityAction button_action, string body)
    {
        // アクティブにする
        this.gameObject.SetActive(true);
        // 初期化アクション
        if (init_action != null)
        {
            init_action(gameObject);
        }
        // OKボタンの設定
        if (m_Left != null)
        {
            m_OkAction = left_action;
        }
        // キャンセルボタンの設定
        if (m_Right != null)
        {
            m_CancelAction = right_action;
        }
        // その他ボタンの設定
        if (m_Button1 != null)
        {
            m_OtherAction = button_action;
        }
        // 本文
        if (body != null)
        {
            m_Body.text = body;
        }
    }

    /// <summary>
    /// This form leaves the body text and the centre callback as earlier calls set them.
    /// </summary>
    public void Open(UnityEngine.Events.UnityAction<GameObject> init_action, UnityEngine.Events.UnityAction left_action, UnityEngine.Events.UnityAction right_action, UnityEngine.Events.UnityAction button_action)
    {
        // アクティブにする
        this.gameObject.SetActive(true);
        // 初期化アクション
        if (init_action != null)
        {
            init_action(gameObject);
        }
        // OKボタンの設定
        if (m_Left != null)
        {
            m_OkAction = left_action;
        }
        // キャンセルボタンの設定
        if (m_Right != null)
        {
            m_CancelAction = right_action;
        }
        // その他ボタンの設定
        if (m_Button1 != null)
        {
            m_OtherAction = button_action;
        }
    }

    //* ポップアップを閉じる
    public void Close()
    {
        // Deactivates at once, with no animation, no FSM event and no change to isClosing.
        this.gameObject.SetActive(false);
    }

    // ポップアップのデフォルトサイズを決める
    public void SetDefSize(float size)
    {
        // Calling this before Start stops Start from overwriting the height; calling it later
        // simply replaces the target, which OpenReset can still raise to the frame's current
        // height.
        m_Popup_Default_size = size;
        DefaultSizeCheck = true;
    }

    //--------------------------------------------
    //　ここからPlayMakerで管理するためのメソッドです
    //--------------------------------------------

    //* 開く前処理
    private void OpenAnimation()
    {
        // With the 91.7 start, a speed of 2 and a full height of 200, the 55th call reaches 201.7,
        // which is clamped to 200 and sends SWITCH_1; earlier calls send SWITCH_2.
        m_Popup_now_size += m_OpenSpeed;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
        if (m_Frame.sizeDelta.y > m_Popup_Default_size)
        {
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Default_size);
            TransitionFSM("SWITCH_1");
            return;
        }
        TransitionFSM("SWITCH_2");
    }

    //* 閉じる処理
    private void CloseAnimation()
    {
        m_Popup_now_size -= m_OpenSpeed;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
        if (m_Frame.sizeDelta.y < m_Popup_Start_size)
        {
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
            // The clicked button picks the event: Left sends SWITCH_2, Right SWITCH_1, Button
            // SWITCH_3 and Center SWITCH_4, each after deactivation. m_transition starts as Left,
            // so a close before any click sends SWITCH_2. Without an FSM the popup is only
            // deactivated.
            if (m_PmFsm != null)
            {
                if (m_transition == eTRANTIONSWITCH.Left)
                {
                    this.gameObject.SetActive(false);
                    m_PmFsm.SendEvent("SWITCH_2");
                }
                else if (m_transition == eTRANTIONSWITCH.Right)
                {
                    this.gameObject.SetActive(false);
                    m_PmFsm.SendEvent("SWITCH_1");
                }
                else if (m_transition == eTRANTIONSWITCH.Button)
                {
                    this.gameObject.SetActive(false);
                    m_PmFsm.SendEvent("SWITCH_3");
                }
                else if (m_transition == eTRANTIONSWITCH.Center)
                {
                    this.gameObject.SetActive(false);
                    m_PmFsm.SendEvent("SWITCH_4");
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
            return;
        }
        TransitionFSM("SWITCH_2");
    }
    
    //* リセット処理 
    private void OpenReset()
    {
        m_Popup_now_size = m_Popup_Start_size;
        // The larger of the known full height and the current frame height becomes the target, so
        // a collapsed frame does not.
        m_Popup_Default_size = Mathf.Max(m_Popup_Default_size, m_Frame.sizeDelta.y);
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x,m_Popup_Start_size);
        TransitionFSM("TRANSITION");
    }

    //* ポップアップタイトルテキスト移動
    private void TitleMove()
    {
        // Moves the title 2 units left per call until its local x is below 0, then sends SWITCH_1.
        m_Text_move -= 0.1f;
        m_TitleText.AddPositionX(-2.0f);
        if (m_TitleText.localPosition.x < 0.0f)
        {
            TransitionFSM("SWITCH_1");
            return;
        }
        TransitionFSM("SWITCH_2");
    }
    

    //-------------------------------------------

    /// <summary> 左ボタンをクリック. </summary>
    private void OnClickButtonLeft()
    {
        // The callback runs before the FSM moves on, so the transition and isClosing are applied
        // after whatever the callback does.
        if (m_OkAction != null)
        {
            m_OkAction();
        }
        m_transition = eTRANTIONSWITCH.Left;
        TransitionFSM("SWITCH_1");
        if (m_Open == false)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            isClosing = true;
        }
    }

    /// <summary> 右ボタンをクリック. </summary>
    public void OnClickButtonRight()
    {
        if (m_CancelAction != null)
        {
            m_CancelAction();
        }
        // Public, so outside code can trigger a cancel with the same callback and closing path as
        // a click.
        m_transition = eTRANTIONSWITCH.Right;
        TransitionFSM("SWITCH_1");
        if (m_Open == false)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            isClosing = true;
        }
    }

    /// <summary> センターボタンをクリック. </summary>
    public void OnClickButtonCenter()
    {
        if (m_CenterAction != null)
        {
            m_CenterAction();
        }
        m_transition = eTRANTIONSWITCH.Center;
        TransitionFSM("SWITCH_1");
        if (m_Open == false)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            isClosing = true;
        }
    }

    /// <summary> その他ボタンをクリック. </summary>
    private void OnClickButtonOther()
    {
        if (m_OtherAction != null) {
            m_OtherAction();
        }
        m_transition = eTRANTIONSWITCH.Button;
        // With m_Button1Close, the auxiliary button closes like the others through SWITCH_1.
        // Otherwise it sends SWITCH_3 directly to m_PmFsm and leaves the popup open, unless m_Open
        // is false, which deactivates it anyway.
        if (m_Button1Close)
        {
            TransitionFSM("SWITCH_1");
        }
        else
        {
            if (m_PmFsm != null) {
                m_PmFsm.SendEvent("SWITCH_3");
            }
        }
        if (m_Open == false)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            if (m_Button1Close)
            {
                isClosing = true;
            }
        }

    }

    /// <summary>
    /// Sends OpenEnd to m_PmFsm when one is set; no other method in this class calls it.
    /// </summary>
    public void OnCloseNext()
    {
        if (m_PmFsm != null)
        {
            m_PmFsm.SendEvent("OpenEnd");
        }
    }
}
