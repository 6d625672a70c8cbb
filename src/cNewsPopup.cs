/*
 * A popup frame whose height is animated open and closed in steps, with three buttons that each
 * carry a caller-supplied callback. Open activates the popup, passes its GameObject to an init
 * callback and stores the three button callbacks; SetPopupData fills the title image and message.
 * OpenAnimation, CloseAnimation and TitleMove each perform one step, then send SWITCH_1 when their
 * phase is complete and SWITCH_2 to repeat; OpenReset sends TRANSITION. A button press runs its
 * callback, records the button in m_transition and sends an event. When the closing height bottoms
 * out, the popup hides itself and sends a different event for each button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class cNewsPopup : cActor
{
    [SerializeField]
    Button m_Left;

    [SerializeField]
    Button m_Right;

    [SerializeField]
    Button m_Button1;              //別行動ボタン

    [SerializeField]
    RectTransform m_Frame;

    [SerializeField]
    RectTransform m_TitleText;

    [SerializeField]
    Image m_PopupTitleTextImage;

    [SerializeField]
    Text m_PopupText;

    [SerializeField]
    private float m_OpenSpeed = 1f;

    /// <summary>
    /// Set from left_action in Open and run by the left button; it may be null.
    /// </summary>
    UnityAction m_OkAction;

    /// <summary>
    /// Set from right_action in Open and run by the right button; it may be null.
    /// </summary>
    UnityAction m_CancelAction;

    /// <summary>
    /// Set from button_action in Open and run by m_Button1; it may be null.
    /// </summary>
    UnityAction m_OtherAction;

    /// <summary>
    /// Collapsed height. Start and OpenReset shrink the frame to it, and CloseAnimation stops
    /// there.
    /// </summary>
    private const float m_Popup_Start_size = 91.7f;

    /// <summary>
    /// Full open height, read in Start from the frame's designed height before the frame is
    /// collapsed.
    /// </summary>
    private float m_Popup_Default_size;

    /// <summary>
    /// Running height that the open and close steps change by m_OpenSpeed. It is not clamped, so it
    /// can end slightly past either limit.
    /// </summary>
    private float m_Popup_now_size = 91.7f;

    private float m_Text_move = 330.9f;

    /// <summary>
    /// Records which button started the close; CloseAnimation chooses its final event from it.
    /// </summary>
    private eTRANTIONSWITCH m_transition;

    private GameObject m_OkSE;
    private GameObject m_NgSE;

    private enum eTRANTIONSWITCH
    {
        Left,
        Right,
        Button
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // Must be read before the next line overwrites the height, or the collapsed height would
        // become the open target.
        m_Popup_Default_size = m_Frame.sizeDelta.y;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);

        // Removing before adding keeps each handler registered once, since Open repeats the same
        // pair.
        if( m_Left != null )
        {
            m_Left.onClick.RemoveListener( OnClickButtonLeft );
            m_Left.onClick.AddListener( OnClickButtonLeft );
        }

        if( m_Right != null )
        {
            m_Right.onClick.RemoveListener( OnClickButtonRight );
            m_Right.onClick.AddListener( OnClickButtonRight );
        }

        if( m_Button1 != null )
        {
            m_Button1.onClick.RemoveListener( OnClickButtonOther );
            m_Button1.onClick.AddListener( OnClickButtonOther );
        }
        //　「ポンッ」ボタンを押したとき
        m_OkSE = (GameObject)Resources.Load("Prefab/Audio/SE/se1");

        //　「キャンセル」ボタンを押したとき
        m_NgSE = (GameObject)Resources.Load("Prefab/Audio/SE/se2");
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Any callback may be null. Open reattaches the button handlers, which Close strips with
    /// RemoveAllListeners.
    /// </summary>
    public void Open( 
        UnityAction<GameObject> init_action, 
        UnityAction left_action, 
        UnityAction right_action, 
        UnityAction button_action )
    {
        // The popup is activated first, so init_action receives an already active GameObject.
        gameObject.SetActive( true );

        if( init_action != null )
        {
            init_action.Invoke( gameObject );
        }

        // 汎用番組表ポップアップの左ボタン
        if( m_Left != null )
        {
            m_OkAction = left_action;

            m_Left.onClick.RemoveListener( OnClickButtonLeft );
            m_Left.onClick.AddListener( OnClickButtonLeft );
        }

        // 汎用番組表ポップアップの右ボタン
        if( m_Right != null )
        {
            m_CancelAction = right_action;

            m_Right.onClick.RemoveListener( OnClickButtonRight );
            m_Right.onClick.AddListener( OnClickButtonRight );
        }

        // 汎用番組表ポップアップの別行動ボタンだった場合
        if( m_Button1 != null )
        {
            m_OtherAction = button_action;

            m_Button1.onClick.RemoveListener( OnClickButtonOther );
            m_Button1.onClick.AddListener( OnClickButtonOther );
        }
    }

    private void Close()
    {
        gameObject.SetActive( false );

        // 汎用番組表ポップアップの左ボタン
        if( m_Left != null )
        {
            m_Left.onClick.RemoveAllListeners();
        }

        // 汎用番組表ポップアップの右ボタン
        if( m_Right != null )
        {
            m_Right.onClick.RemoveAllListeners();
        }

        // 汎用番組表ポップアップの別行動ボタンだった場合
        if( m_Button1 != null )
        {
            m_Button1.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Example with m_OpenSpeed 1 and a full height of 300: growth starts at 91.7. The 208 steps up
    /// to 299.7 send SWITCH_2, and the step that reaches 300.7 clamps the frame to 300 and sends
    /// SWITCH_1. Growth is per call, not per second.
    /// </summary>
    private void OpenAnimation()
    {
        m_Popup_now_size += m_OpenSpeed;

        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);

        if (m_Frame.sizeDelta.y > m_Popup_Default_size){

            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Default_size);

            TransitionFSM( "SWITCH_1" );
        }
        else{

            TransitionFSM("SWITCH_2");

        }
    }

    /// <summary>
    /// The running height continues from where opening left it, so after 300.7 the first close step
    /// gives 299.7. Once it drops below 91.7, the frame is clamped and hidden. The event then
    /// depends on m_transition: SWITCH_2 after the left button, SWITCH_1 after the right one,
    /// SWITCH_3 after the other button.
    /// </summary>
    private void CloseAnimation()
    {
        m_Popup_now_size -= m_OpenSpeed;

        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);

        if (m_Frame.sizeDelta.y < m_Popup_Start_size)
        {

            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
           
            if (m_transition == eTRANTIONSWITCH.Left)
            {
                gameObject.SetActive( false );
                _PlayMakerFSM.SendEvent( "SWITCH_2" );
            }
            else if (m_transition == eTRANTIONSWITCH.Right)
            {
                gameObject.SetActive( false );
                _PlayMakerFSM.SendEvent( "SWITCH_1" );
            }
            else if (m_transition == eTRANTIONSWITCH.Button)
            {
                gameObject.SetActive( false );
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
        // Restarting from the collapsed height makes the next OpenAnimation grow from 91.7 rather
        // than from the last close value.
        m_Popup_now_size = m_Popup_Start_size;

        // The full height keeps the larger of the recorded height and the current frame height,
        // so a collapsed 91.7 frame does not become the open target.
        m_Popup_Default_size = Mathf.Max( m_Popup_Default_size, m_Frame.sizeDelta.y );
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);

        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// Each step shifts the title 2 units left and sends SWITCH_2 until its local x falls below 0,
    /// then sends SWITCH_1 instead.
    /// </summary>
    void TitleMove()
    {
        m_Text_move -= 0.1f;

        m_TitleText.AddPositionX( -2 );

        if ( m_TitleText.localPosition.x < 0 )
        {
            TransitionFSM("SWITCH_1");
            return;
        }

        TransitionFSM("SWITCH_2");

    }
    public void SetPopupData(string titleAtlasName,string titleSpriteName,string message)
    {

        //画像セット
        var sprites = Resources.LoadAll<Sprite>( titleAtlasName );
        // The first sprite whose name matches exactly is used. If none matches, Find returns null
        // and the image is left without a sprite.
        var sprite  = System.Array.Find<Sprite>( sprites, ( s ) => s.name.Equals( titleSpriteName ) );

        m_PopupTitleTextImage.sprite = sprite;
        m_PopupTitleTextImage.SetNativeSize();

        //テキストセット
        m_PopupText.text = message;

    }

    // 汎用番組表ポップアップの左ボタンを押した時
    void OnClickButtonLeft()
    {
        // The callback runs before the close event and the sound. The left button plays the sound
        // held in m_NgSE, and each press instantiates a new copy of that prefab.
        if( m_OkAction != null )
        {
            m_OkAction.Invoke();
        }

        //Animationスタート
        m_transition = eTRANTIONSWITCH.Left;

        TransitionFSM("SWITCH_1");

        //「キャンセル」ボタンを押したとき
        if (m_NgSE != null)
        {
            GameObject NgSE = Instantiate(m_NgSE);
            AudioSource NgSs = NgSE.GetComponent<AudioSource>();
            //SEを鳴らす
            cSystem.AudioMgr.Play(NgSs);
        }
    }
    // 汎用番組表ポップアップの右ボタンを押した時
    void OnClickButtonRight()
    {
        // Same sequence as the left handler, but it records Right and plays m_OkSE.
        if( m_CancelAction != null )
        {
            m_CancelAction.Invoke();
        }

        //Animationスタート
        m_transition = eTRANTIONSWITCH.Right;

        TransitionFSM("SWITCH_1");

        //「ポンッ」ボタンを押したとき
        if (m_OkSE != null)
        {
            GameObject OkSE = Instantiate(m_OkSE);
            AudioSource OkSs = OkSE.GetComponent<AudioSource>();
            //SEを鳴らす
            cSystem.AudioMgr.Play(OkSs);
        }

    }
    // 汎用番組表ポップアップの別行動ボタンを押した時
    void OnClickButtonOther()
    {
        if( m_OtherAction != null )
        {
            m_OtherAction.Invoke();
        }

        // Unlike the other two buttons, this one plays no sound and sends SWITCH_3 at once instead
        // of SWITCH_1.
        m_transition = eTRANTIONSWITCH.Button;


        //強制排除
        _PlayMakerFSM.SendEvent("SWITCH_3");
    }
}
