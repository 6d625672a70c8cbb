/*
 * Shows a popup with left, right and extra buttons, and animates it by changing the frame height.
 * OpenAnimation, CloseAnimation, OpenReset and TitleMove each do one step and then fire a
 * state-machine event, so the state machine routes whether the step repeats or moves on. Open
 * stores the callers' callbacks and makes the popup visible. A click runs its callback, records
 * the button in m_transition, and fires the next event. CloseAnimation later reads m_transition to
 * choose which event leaves the popup.
 */
using Library.DesignPattern;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class cAvatarSelectPopup:cActor
{
    /// <summary>
    /// Which button closed the popup; CloseAnimation maps Left to SWITCH_2, Right to SWITCH_1 and
    /// Button to SWITCH_3.
    /// </summary>
    private enum eTRANTIONSWITCH
    {    
        Left,
        Right,
        Button,     
    }

    /********************************
    * member
    *********************************/
    /// <summary>ゲーム終了ボタン</summary>
    [SerializeField]Button m_Left;
    /// <summary>やめるボタン</summary>
    [SerializeField] Button m_Right;
    /// <summary>キャンセルボタン</summary>
    [SerializeField] Button m_Button1;
    /// <summary>アニメーション時のサイズ変更用</summary>
    [SerializeField] RectTransform m_Frame;
    /// <summary>タイトルのRectTransform</summary>
    [SerializeField] RectTransform m_TitleText;
    /// <summary>アニメーションの速度(初速)</summary>
    [SerializeField] private float m_OpenSpeed = 1f;

    /// <summary>Okボタンの動作イベント</summary>
    private UnityAction m_OkAction;
    /// <summary>Cancelボタンの動作イベント</summary>
    private UnityAction m_CancelAction;
    /// <summary>other ボタンの動作イベント</summary>
    private UnityAction m_OtherAction;

    /// <summary>アニメーションの始点位置</summary>
    private const float m_Popup_Start_size = 91.7f;
    /// <summary>既定のサイズ</summary>
    private float m_Popup_Default_size = 0;
    /// <summary>アニメーションの速度(現在)</summary>
    private float m_Popup_now_size = 91.7f;
    /// <summary>タイトルのアニメーションの変位</summary>
    private float m_Text_move = 330.9f;
    /// <summary>ボタンに移行する係数</summary>
    eTRANTIONSWITCH m_transition = eTRANTIONSWITCH.Left;
    /// <summary>サウンドプレハブ</summary>    
    GameObject m_SoundPrefabOk = null;
    /// <summary>
    /// Both prefabs are null if loading fails, and the click handlers then play no sound.
    /// </summary>
    GameObject m_SoundPrefabCancel = null;

 

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        base.Start();

        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        // The frame's authored height must be stored as the open target before the frame shrinks
        // to m_Popup_Start_size. In the reverse order the target would be the start size itself.
        m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        //既定のポップアップのサイズを取得
        m_Popup_Default_size = m_Frame.sizeDelta.y;

        //ポップアップのサイズを始点のサイズに変更
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);

     
        //ボタンの各リスナの追加
        if (m_Left != null)
        {
            // Open removes and re-adds these same listeners, as Start does, so each click runs the
            // handler once.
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
    }
   
    /// <summary>
    /// ポップアップの初期化
    /// </summary>
    /// <param name="init_action"></param>
    /// <param name="left_action"></param>
    /// <param name="right_action"></param>
    public void Open(UnityAction<GameObject> init_action, UnityAction left_action, UnityAction right_action,UnityAction button_action)
    {
        // The parent is activated first, then init_action gets the popup object so the caller can
        // fill its contents. Callbacks are replaced on every call; a null callback still leaves
        // the button playing its sound and transitioning.
        transform.parent.gameObject.SetActive(true);
        if (init_action != null)
        {
            init_action(gameObject);
        }
     
        //ボタンの各リスナの追加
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

    /// <summary>
    /// ポップアップの終了処理
    /// </summary>
    private void Close()
    {
        // Removes every listener on the three buttons, so they do nothing until Open adds them
        // again.
        transform.parent.gameObject.SetActive(false);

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

    /// <summary>
    /// アニメーションの開く動作
    /// </summary>
    void OpenAnimation()
    {
        // Grows by m_OpenSpeed per call, not per second. Example: from 91.7 to a default of 300 at
        // speed 1, the 209th call reaches 300.7 and snaps to 300.
        m_Popup_now_size += m_OpenSpeed;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
        if (m_Frame.sizeDelta.y > m_Popup_Default_size) //指定サイズを超えたら繊維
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
    /// アニメーションの閉じる動作
    /// </summary>
    void CloseAnimation()
    {
        // m_Popup_now_size is never clamped on open, so closing starts from the overshoot value
        // (300.7 in the example above).
        m_Popup_now_size -= m_OpenSpeed;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
        // Once below the start height the frame snaps back, the parent is hidden, and the event
        // that matches the clicked button is sent.
        if (m_Frame.sizeDelta.y < m_Popup_Start_size)//指定サイズ以下になったら繊維
        {
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
            if (m_transition == eTRANTIONSWITCH.Left)
            {
                transform.parent.gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent("SWITCH_2");
            }
            else if (m_transition == eTRANTIONSWITCH.Right)
            {
                transform.parent.gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent("SWITCH_1");
            }
            else if (m_transition == eTRANTIONSWITCH.Button)
            {
                transform.parent.gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent("SWITCH_3");
            }
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    /// <summary>
    /// アニメーションのリセット
    /// </summary>
    void OpenReset()
    {

        // The default height is read from the frame here, and a smaller height than the one
        // already known is ignored.
        m_Popup_now_size = m_Popup_Start_size;
        //既定のポップアップのサイズを取得
        m_Popup_Default_size = Mathf.Max(m_Popup_Default_size, m_Frame.sizeDelta.y);
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
        // Resets m_Popup_now_size so the next open starts again from the start height.
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// タイトルのアニメーション
    /// </summary>
    void TitleMove()
    {
        //左から入ってくる動作
        m_Text_move -= 0.1f;
        // The title moves 2 units left per call; SWITCH_1 ends the animation once it passes x = 0,
        // otherwise SWITCH_2 requests another step.
        m_TitleText.AddPositionX(-2f);//アニメーション速度が速い
        if (m_TitleText.localPosition.x < 0)
        {
            TransitionFSM("SWITCH_1");
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    /// <summary>
    /// Ok / Left ボタンを押した時の処理
    /// </summary>
    private void OnClickButtonLeft()
    {
        // Runs the caller's callback before the sound and transition.
        if (m_OkAction != null)
        {
            m_OkAction();
        }

        if (m_SoundPrefabCancel)
        {
            GameObject obj = Instantiate(m_SoundPrefabCancel);
            AudioSource ad = obj.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(ad, 0f);
        }
        // Must be set before SWITCH_1 so that CloseAnimation reads this button's value.
        m_transition = eTRANTIONSWITCH.Left;
        TransitionFSM("SWITCH_1");
    }

    /// <summary>
    /// Cancel / Right ボタンを押した時の処理
    /// </summary>
    private void OnClickButtonRight()
    {
        if (m_CancelAction != null)
        {
            m_CancelAction();
        }

        if (m_SoundPrefabOk)
        {
            GameObject obj = Instantiate(m_SoundPrefabOk);
            AudioSource ad = obj.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(ad, 0f);
        }
        m_transition = eTRANTIONSWITCH.Right;
        TransitionFSM("SWITCH_1");
    }

    /// <summary>
    /// Unlike the other two buttons, this plays no sound and sends SWITCH_3 directly through
    /// _PlayMakerFSM.
    /// </summary>
    private void OnClickButtonOther()
    {

        if (m_OtherAction != null)
        {
            m_OtherAction();
        }
        m_transition = eTRANTIONSWITCH.Button;
        _PlayMakerFSM.SendEvent("SWITCH_3");      
    }

}
