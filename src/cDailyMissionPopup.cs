/*
 * Drives a three-button popup whose frame grows and shrinks in height in fixed steps, with the
 * steps sequenced through FSM event names. Open shows the popup and stores one callback per
 * button. A click runs its callback, records which button was used and sends an FSM event. Each
 * call of OpenAnimation or CloseAnimation moves the frame height by m_OpenSpeed and sends SWITCH_1
 * when the end size is reached, or SWITCH_2 otherwise. When the close finishes, the recorded
 * button picks the final event that is sent.
 */
using Library.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class cDailyMissionPopup : cActor
{
    /// <summary>
    /// The left button runs left_action and plays se2. The right button runs right_action and plays
    /// se1. m_Button1 runs button_action and plays no sound.
    /// </summary>
    [SerializeField] private Button m_Left;
    [SerializeField] private Button m_Right;
    [SerializeField] private Button m_Button1;

    [SerializeField] private RectTransform                   m_Frame;
    [SerializeField] private RectTransform                   m_TitleText;
    [SerializeField] private GameObject m_BackGraph;

    //フローで使用するアクション
    private UnityAction m_OkAction = null;
    private UnityAction m_CancelAction = null;
    private UnityAction m_OtherAction = null;

    /// <summary>
    /// This is the collapsed frame height. Start saves the frame's authored height as the open
    /// target in m_Popup_Default_size, then shrinks the frame to this value.
    /// </summary>
    private const float m_Popup_Start_size = 91.7f;
    private float m_Popup_Default_size;

    [SerializeField] float m_OpenSpeed = 1f;
    /// <summary>
    /// Tracks the animated height separately from the frame and starts equal to the collapsed size.
    /// OpenAnimation adds to it and CloseAnimation subtracts from it.
    /// </summary>
    float m_Popup_now_size = 91.7f;
    float m_Text_move = 330.9f;

    enum eTRANTIONSWITCH
    {
        Left,
        Right,
        Button
    }
    /// <summary>
    /// Set by the click handlers and read only by CloseAnimation, which uses it to choose SWITCH_2,
    /// SWITCH_1 or SWITCH_3 once the frame is fully collapsed.
    /// </summary>
    eTRANTIONSWITCH m_transition;

    /// <summary>
    /// Both prefabs are loaded in Start and stay null if the resource is missing. The click
    /// handlers check for null before instantiating them.
    /// </summary>
    private GameObject m_OkSE;
    private GameObject m_NgSE;
    //----------------
    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        m_Popup_Default_size = m_Frame.sizeDelta.y;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
        
        if (m_Left != null)
        {
            // The listener is removed before it is added so that the handler stays registered only
            // once when both Start and Open run. Open repeats the same pair.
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

        m_OkSE = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        m_NgSE = Resources.Load("Prefab/Audio/SE/se2") as GameObject;
    }

    void OnEnable() {
        // OnEnable and OnDisable tie the backdrop's visibility to the popup's active state, so
        // m_BackGraph must be assigned.
        m_BackGraph.SetActive(true);
    }

    void OnDisable() {
        m_BackGraph.SetActive(false);
    }

    /// <summary>
    /// init_action receives the popup's GameObject after activation, so it can fill in content. A
    /// callback is stored only if its button exists. Null callbacks are allowed because each
    /// handler checks for null before calling.
    /// </summary>
    public void Open( UnityAction<GameObject> init_action , UnityAction left_action, UnityAction right_action, UnityAction button_action )
    {
        gameObject.SetActive(true);

        if (init_action != null)
        {
            init_action(gameObject);
        }

        if (m_Left != null)
        {
            m_OkAction = left_action;
            m_Left.onClick.RemoveListener(OnClickButtonLeft);
            m_Left.onClick.AddListener(OnClickButtonLeft);
        }

        if (m_Right != null)
        {
            m_CancelAction = right_action;
            m_Right.onClick.RemoveListener(OnClickButtonRight);
            m_Right.onClick.AddListener(OnClickButtonRight);
        }

        if (m_Button1 != null)
        {
            m_OtherAction = button_action;
            m_Button1.onClick.RemoveListener(OnClickButtonOther);
            m_Button1.onClick.AddListener(OnClickButtonOther);
        }
    }

    void Close()
    {
        // RemoveAllListeners also drops the handlers that Start registered. Open adds them back on
        // the next show.
        gameObject.SetActive(false);

        // ボタンに登録したイベントを解除
        if (m_Left != null)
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
    //开启动画
    void OpenAnimation() {
        // Example with m_OpenSpeed 1, start 91.7 and full height 300: after 208 calls the height
        // is 299.7 and SWITCH_2 is sent; call 209 gives 300.7, which is clamped to 300, and
        // SWITCH_1 is sent.
        m_Popup_now_size += m_OpenSpeed;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
        if (m_Frame.sizeDelta.y > m_Popup_Default_size) {
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Default_size);
            TransitionFSM("SWITCH_1");
        } else {
            TransitionFSM("SWITCH_2");
        }
    }

    //关闭动画
    void CloseAnimation() {
        m_Popup_now_size -= m_OpenSpeed;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
        // After the clamp, the popup hides itself and sends the event straight to _PlayMakerFSM
        // instead of through TransitionFSM: Left sends SWITCH_2, Right sends SWITCH_1 and Button
        // sends SWITCH_3.
        if (m_Frame.sizeDelta.y < m_Popup_Start_size) {
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
            if (m_transition == eTRANTIONSWITCH.Left)
            {
                gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent ("SWITCH_2");
             }
            else if (m_transition == eTRANTIONSWITCH.Right)
            {
                gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent ("SWITCH_1");
            }
            else if (m_transition == eTRANTIONSWITCH.Button)
            {
                gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent ("SWITCH_3");
            }
        } else {
            TransitionFSM("SWITCH_2");
        }
    }

    //初期化動き(動きが起動前にループし直した時)
    void OpenReset() {
        // Keeps the larger of the known full height and the frame's current height, so a collapsed
        // frame does not become the open target.
        m_Popup_now_size = m_Popup_Start_size;
        m_Popup_Default_size = Mathf.Max(m_Popup_Default_size, m_Frame.sizeDelta.y);
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
        // TRANSITION is sent only after the counter and the frame are back at 91.7, so an open
        // restarted partway through grows again from the collapsed height.
        TransitionFSM("TRANSITION");
    }
    void TitleMove() {
        m_Text_move -= 0.1f;
        // Passes -2 to AddPositionX on each call. SWITCH_1 is sent once the title's local x drops
        // below 0; until then SWITCH_2 is sent.
        m_TitleText.AddPositionX(-2);
        if (m_TitleText.localPosition.x < 0.0f)
        {
            TransitionFSM("SWITCH_1");
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    private void OnClickButtonLeft()
    {
        if (m_OkAction != null)
        {
            m_OkAction();
        }

        // The callback runs before the transition is recorded and SWITCH_1 is sent, so it executes
        // while the popup is still fully shown.
        m_transition = eTRANTIONSWITCH.Left;
        TransitionFSM("SWITCH_1");

        if (m_NgSE != null)
        {
            var popSE = GameObject.Instantiate(m_NgSE);
            var audio = popSE.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(audio);
        }
    }

    private void OnClickButtonRight()
    {
        if (m_CancelAction != null)
        {
            m_CancelAction();
        }

        m_transition = eTRANTIONSWITCH.Right;
        TransitionFSM("SWITCH_1");

        if (m_OkSE != null)
        {
            var popSE = GameObject.Instantiate(m_OkSE);
            var audio = popSE.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(audio);
        }
    }

    private void OnClickButtonOther()
    {

        if (m_OtherAction != null)
        {
            m_OtherAction();
        }

        // Unlike the other two buttons, this one skips SWITCH_1 and sends SWITCH_3 directly to
        // _PlayMakerFSM.
        m_transition = eTRANTIONSWITCH.Button;
        _PlayMakerFSM.SendEvent("SWITCH_3");
    }
}
