/*
 * A popup with up to three buttons whose frame grows and shrinks in steps driven by a PlayMaker
 * state machine. Open activates it, lets the caller set it up, and stores one action per button.
 * Each click runs its action, records which button was pressed, and starts the transition.
 * OpenReset, OpenAnimation, TitleMove and CloseAnimation each do a single step and end by handing
 * TransitionFSM a name: SWITCH_1 once their target is reached, SWITCH_2 otherwise. When the close
 * finishes, the recorded button decides which SWITCH event goes to the state machine. The
 * background object follows the popup's active state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class cGaragePopup : cActor
{
    // 整備するへ戻る（左側）
    [SerializeField]
    private Button m_Left = null;

    // すすめるへすすめる（右側）
    [SerializeField]
    private Button m_Right = null;

    // 整備する or すすめる（真ん中）
    [SerializeField]
    private Button m_Button1 = null;

    [SerializeField]
    private RectTransform m_Frame = null;

    [SerializeField]
    private RectTransform m_TitleText = null;

    private UnityEngine.Events.UnityAction m_OkAction;

    private UnityEngine.Events.UnityAction m_CancelAction;

    /// <summary>
    /// 追加動作ボタン
    /// </summary>
    private UnityEngine.Events.UnityAction m_OtherAction;

    // 泡アニメーション表示スパンスピード
    [SerializeField]
    private float m_OpenSpeed = 1.0f;

    /// <summary>
    /// Current animated frame height. OpenReset resets it to the start height of 91.7, and each
    /// open or close step moves it by m_OpenSpeed.
    /// </summary>
    private float m_Popup_now_size = 91.7f;

    /// <summary>
    /// Full frame height. Start captures it from the frame before collapsing the frame, and
    /// OpenReset keeps the larger of it and the frame's current height.
    /// </summary>
    private float m_Popup_Default_size = 0;

    private const float m_Popup_Start_size = 91.7f;

    private float m_Text_move = 330.9f;

    /// <summary>
    /// Last button pressed, starting as Left; CloseAnimation reads it to choose the outgoing event.
    /// </summary>
    private eTRANTIONSWITCH m_transition;

    /// <summary>
    /// Loaded from Resources in Start; if a load gives null, that click sound is skipped.
    /// </summary>
    private GameObject m_OkSE;

    private GameObject m_NgSE;

    [SerializeField]
    private GameObject m_BackGraph;

    [SerializeField]
    private Image m_PopupTitleTextImage;

    [SerializeField]
    private Text m_PopupText;

    /// <summary>
    /// CloseAnimation maps these values to events: Left to SWITCH_2, Right to SWITCH_1, Button to
    /// SWITCH_3.
    /// </summary>
    enum eTRANTIONSWITCH
    {
        Left = 0,   // NG
        Right,      // OK
        Button,     // Other
    };
    
    protected override void Start()
    {
        base.Start();
        // The designed height must be read before the frame is shrunk; otherwise the full height
        // is lost and opening would stop at 91.7.
        m_Popup_Default_size = m_Frame.sizeDelta.y;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);

        if (m_Left != null)
        {
            // Removing before adding keeps a handler from being registered twice when both Start
            // and Open wire the same button.
            m_Left.onClick.RemoveListener(OnClickButtonLeft);
            m_Left.onClick.AddListener(OnClickButtonLeft);
        }
        if (m_Right != null)
        {
            m_Right.onClick.RemoveListener(OnClickButtonRight);
            m_Right.onClick.AddListener(OnClickButtonRight);
        }
        if (m_Button1 != null)
        {
            m_Button1.onClick.RemoveListener(OnClickButtonOther);
            m_Button1.onClick.AddListener(OnClickButtonOther);
        }
        if (m_OkSE == null)
        {
            m_OkSE = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        }

        if (m_NgSE == null)
        {
            m_NgSE = Resources.Load("Prefab/Audio/SE/se2") as GameObject;
        }
    }

    /// <summary>
    /// オブジェクトが非アクティブになったら
    /// </summary>
    void OnDisable()
    {
        // m_BackGraph must be assigned, since both OnDisable and OnEnable use it without a check.
        m_BackGraph.SetActive(false);
    }

    /// <summary>
    /// オブジェクトがアクティブになったら
    /// </summary>
    void OnEnable()
    {
        m_BackGraph.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public void Open(UnityEngine.Events.UnityAction<GameObject> init_action, UnityEngine.Events.UnityAction left_action, UnityEngine.Events.UnityAction right_action, UnityEngine.Events.UnityAction button_action)
    {
        // The popup is activated first, so OnEnable shows the background before init_action sees
        // the object.
        this.gameObject.SetActive(true);

        // init_action gets the popup's GameObject before any button action is stored.
        if(init_action != null)
        {
            init_action(this.gameObject);
        }

        // An action is stored only when its button exists. A null action is allowed, and the click
        // then only drives the transition.
        if (this.m_Left != null)
        {
            this.m_CancelAction = left_action;
            this.m_Left.onClick.RemoveListener(OnClickButtonLeft);
            this.m_Left.onClick.AddListener(OnClickButtonLeft);
        }
        if (this.m_Right != null)
        {
            this.m_OkAction = right_action;
            this.m_Right.onClick.RemoveListener(OnClickButtonRight);
            this.m_Right.onClick.AddListener(OnClickButtonRight);
        }
        if (this.m_Button1 != null)
        {
            this.m_OtherAction = button_action;
            this.m_Button1.onClick.RemoveListener(OnClickButtonOther);
            this.m_Button1.onClick.AddListener(OnClickButtonOther);
        }
    }

    private void Close()
    {
        this.gameObject.SetActive(false);

        if(m_Left != null)
        {
            m_Left.onClick.RemoveAllListeners();
        }
        if (m_Right != null)
        {
            m_Right.onClick.RemoveAllListeners();
        }
        if (m_Button1 != null)
        {
            m_Button1.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// ポップアップ開くときの動き（正面左下から膨らむイメージ）
    /// </summary>
    void OpenAnimation()
    {
        // With speed 1 and a full height of 300, the frame grows from 91.7 and passes 300 on step
        // 209 (300.7). That step clamps it to 300 and reports SWITCH_1.
        m_Popup_now_size = m_Popup_now_size + m_OpenSpeed;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
        if (m_Frame.sizeDelta.y > m_Popup_Default_size)
        {
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Default_size);
            TransitionFSM("SWITCH_1");
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    /// <summary>
    /// ポップアップ閉じるときの処理（開くときと逆処理）
    /// </summary>
    void CloseAnimation()
    {
        m_Popup_now_size = m_Popup_now_size - m_OpenSpeed;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
        // Closing mirrors opening: once the height falls below 91.7 it is clamped there, the popup
        // is hidden, and the state machine gets the event for the recorded button.
        if (m_Frame.sizeDelta.y < m_Popup_Start_size)
        {
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
            if (m_transition == eTRANTIONSWITCH.Left)
            {
                this.gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent("SWITCH_2");
            }
            else if (m_transition == eTRANTIONSWITCH.Right)
            {
                this.gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent("SWITCH_1");
            }
            else if (m_transition == eTRANTIONSWITCH.Button)
            {
                this.gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent("SWITCH_3");
            }
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    void OpenReset()
    {
        m_Popup_now_size = m_Popup_Start_size;
        // Mathf.Max keeps the captured full height while the frame is collapsed; if the frame is
        // now taller, that height becomes the new target.
        m_Popup_Default_size = Mathf.Max(m_Popup_Default_size, m_Frame.sizeDelta.y);
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
        TransitionFSM("TRANSITION");
    }

    void TitleMove()
    {
        // The title slides left 2 units per call and reports SWITCH_1 once its local x is below
        // zero.
        m_Text_move -= 0.1f;
        m_TitleText.AddPositionX(-2.0f);
        if (m_TitleText.localPosition.x < 0f)
        {
            TransitionFSM("SWITCH_1");
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    public void SetPopupData(string titleAtlasName, string titleSpriteName, string message)
    {
        // An empty atlas name keeps the current title image; the message text is set in every
        // case.
        if(string.IsNullOrEmpty(titleAtlasName) == false)
        {
            // タイトルを設定
            var sprites = Resources.LoadAll<Sprite>(titleAtlasName);
            // Array.Find returns null when no sprite in the atlas has that name, which leaves the
            // title image with no sprite.
            var titleSprite = System.Array.Find<Sprite>(sprites, (sprite) => { return sprite.name.Equals(titleSpriteName); });
            this.m_PopupTitleTextImage.sprite = titleSprite;
            this.m_PopupTitleTextImage.SetNativeSize();
        }
        
        // テキストを設定
        this.m_PopupText.text = message;
    }

    public void SetRightButtonInfo(bool active, UnityEngine.Events.UnityAction action=null)
    {
        // Unlike Open, these setters replace the action even when the button is missing. Hiding a
        // button does not remove its listener.
        this.m_OkAction = action;
        
        if(this.m_Right != null)
        {
            this.m_Right.gameObject.SetActive(active);
        }
    }

    public void SetLeftButtonInfo(bool active, UnityEngine.Events.UnityAction action = null)
    {
        this.m_CancelAction = action;
        
        if (this.m_Left != null)
        {
            this.m_Left.gameObject.SetActive(active);
        }
    }

    public void SetOtherButtonInfo(bool active, UnityEngine.Events.UnityAction action = null)
    {
        this.m_OtherAction = action;
        
        if (this.m_Button1 != null)
        {
            this.m_Button1.gameObject.SetActive(active);
        }
    }
    
    private void OnClickButtonLeft()
    {
        if (this.m_CancelAction != null)
        {
            this.m_CancelAction();
        }
        this.m_transition = eTRANTIONSWITCH.Left;
        // The action runs before the transition and the sound, so it still sees the popup open.
        TransitionFSM("SWITCH_1");
        if (m_NgSE != null)
        {
            // Each click creates a new instance of the sound prefab and hands its AudioSource to
            // the audio manager.
            GameObject SE = (GameObject)Instantiate(m_NgSE);
            AudioSource SEData = SE.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(SEData, 0.0f);
        }
    }

    private void OnClickButtonRight()
    {
        if (this.m_OkAction != null)
        {
            this.m_OkAction();
        }
        this.m_transition = eTRANTIONSWITCH.Right;
        TransitionFSM("SWITCH_1");
        if (m_OkSE != null)
        {
            GameObject SE = (GameObject)Instantiate(m_OkSE);
            AudioSource SEData = SE.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(SEData, 0.0f);
        }
    }

    private void OnClickButtonOther()
    {
        if (this.m_OtherAction != null)
        {
            this.m_OtherAction();
        }
        this.m_transition = eTRANTIONSWITCH.Button;
        // The middle button skips TransitionFSM and the sound and sends SWITCH_3 to the state
        // machine directly. m_transition is still set, so a later CloseAnimation also sends
        // SWITCH_3.
        _PlayMakerFSM.SendEvent("SWITCH_3");
    }
}
