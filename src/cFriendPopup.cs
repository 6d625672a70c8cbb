/*
 * Shows a friend dialog whose frame grows from a fixed start height to its laid-out height and
 * shrinks back, one step per call, with the steps driven by a PlayMaker FSM through TransitionFSM
 * and _PlayMakerFSM. Open activates the object, lets the caller initialise it, and stores the
 * left, right and auxiliary callbacks. OnEnable then shows the backdrop and has m_SceneFriend fill
 * m_FriendItem. A click runs its stored callback, records the button in m_transition and moves the
 * FSM on. Once the frame has shrunk, CloseAnimation reads m_transition to pick the event to send.
 * Start must run before OpenAnimation because Start records the full height.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Friend dialog animated like cSelnoriaPopup, but it has no centre button and no m_Open option, plays a
/// sound on left and right, and fills a friend item each time it is enabled.
/// </summary>
public class cFriendPopup : cActor
{
    [SerializeField] private cSceneFriend m_SceneFriend;
    [SerializeField] private Button m_Left;           // 左(OK)
    [SerializeField] private Button m_Right;          // 右
    [SerializeField] private Button m_Button1;        // 補助ボタン（モーダルの操作を制御するためにのみ使用）
    [SerializeField] private RectTransform m_Frame;  // ポップアップの枠
    [SerializeField] private RectTransform m_TitleText;  // ポップアップタイトルテキスト
    [SerializeField] private GameObject m_BackGraph; // 背景画
    [SerializeField] private Image m_PopupTitleTextImage; // ポップアップタイトルテキスト
    [SerializeField] private Text m_PopupText; // ポップアップ本文
    [SerializeField] private GameObject m_FriendItem; // フレンドリスト項目
    [SerializeField] private cSceneFriend.eFriendItemTextType m_FriendItemTextType; // テキストの種類
    [SerializeField] private cSceneFriend.eFriendItemDataType m_FriendItemDataType; // データの種類
    [SerializeField] private float m_OpenSpeed = 1.0f;  // 開く速度
    private UnityEngine.Events.UnityAction m_OkAction;       // OK時処理
    private UnityEngine.Events.UnityAction m_CancelAction;   // キャンセル時処理
    private UnityEngine.Events.UnityAction m_OtherAction;     // その他処理
    /// <summary>
    /// Height, in the frame's sizeDelta units, that the open animation starts from and the close
    /// animation stops at.
    /// </summary>
    private const float m_Popup_Start_size = 91.7f;           // ポップアップのスタートサイズ
    /// <summary>
    /// Target height for OpenAnimation; Start reads it from the frame as laid out, and OpenReset
    /// can only raise it.
    /// </summary>
    private float m_Popup_Default_size;                 // ポップアップの本当のサイズ
    private float m_Popup_now_size = m_Popup_Start_size;    // ポップアップの現在のサイズ
    private float m_Text_move = 330.9f;                 // テキストが移動する量 
    /// <summary>
    /// Set by the click handlers and read by CloseAnimation to choose the FSM event; it stays Left
    /// (0) until a button is clicked.
    /// </summary>
    private eTRANTIONSWITCH m_transition;

    private GameObject m_OkSE;
    private GameObject m_NgSE;

    private enum eTRANTIONSWITCH
    {
        Left = 0,
        Right = 1,
        Button = 2,
    }

    /// <summary>開始イベント.</summary>
    /// <remarks>
    /// 前処理</br>
    /// </remarks>
    protected override void Awake()
    {
        base.Awake();

    }
    /// <summary>開始イベント.</summary>
    protected override void Start()
    {
        base.Start();
        // The frame's laid-out height is captured before the next line collapses the frame;
        // reversing the two lines would make the target equal the start height.
        m_Popup_Default_size = m_Frame.sizeDelta.y;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
        if (m_Left != null)
        {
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
        // Both sounds are prefabs loaded from Resources; if a path loads nothing, or not a
        // GameObject, the field stays null and the matching click plays no sound.
        m_OkSE = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        m_NgSE = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

    }

    /// <summary>イネーブルイベント</summary>
    private void OnEnable()
    {
        // On the first activation this runs before Start, so m_BackGraph must already be assigned;
        // the friend item is refilled on every activation, but only when both m_SceneFriend and
        // m_FriendItem are set.
        m_BackGraph.SetActive(true);
        if (m_SceneFriend != null && m_FriendItem != null)
        {
            m_SceneFriend.SetTextFileld(m_FriendItemTextType, m_FriendItem, m_FriendItemDataType);
        }
    }

    private void OnDisable()
    {
        // Hiding the backdrop here keeps it in step with the popup, including when CloseAnimation
        // deactivates the object.
        m_BackGraph.SetActive(false);
    }

    //* ポップアップを開く
    public void Open(UnityEngine.Events.UnityAction<GameObject> init_action, UnityEngine.Events.UnityAction left_action, UnityEngine.Events.UnityAction right_action, UnityEngine.Events.UnityAction button_action)
    {
        // アクティブにする
        this.gameObject.SetActive(true);
        // 初期化アクション
        if (init_action != null)
        {
            // When the parent hierarchy is active, SetActive has already run OnEnable, so the
            // friend item is filled before init_action receives the object.
            init_action(gameObject);
        }
        // OKボタンの設定
        if (m_Left != null)
        {
            // A callback is stored only when its button exists; the handler reads the field when a
            // click arrives, so a later Open replaces what an earlier one stored.
            m_OkAction = left_action;
            // Start adds these listeners as well, so any earlier copy is removed first and a click
            // runs the handler once.
            m_Left.onClick.RemoveListener(OnClickButtonLeft);
            m_Left.onClick.AddListener(OnClickButtonLeft);
        }
        // キャンセルボタンの設定
        if (m_Right != null)
        {
            m_CancelAction = right_action;
            m_Right.onClick.RemoveListener(OnClickButtonRight);
            m_Right.onClick.AddListener(OnClickButtonRight);
        }
        // その他ボタンの設定
        if (m_Button1 != null)
        {
            m_OtherAction = button_action;
            m_Button1.onClick.RemoveListener(OnClickButtonOther);
            m_Button1.onClick.AddListener(OnClickButtonOther);
        }
    }

    //* ポップアップを閉じる
    private void Close()
    {
        // Every listener is removed, including any added elsewhere; Start does not run again, so
        // the buttons respond only after a later Open adds the handlers back.
        this.gameObject.SetActive(false);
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

    //--------------------------------------------
    //　ここからPlayMakerで管理するためのメソッドです
    //--------------------------------------------

    //* 開く前処理
    private void OpenAnimation()
    {
        // Each call grows the frame by m_OpenSpeed: with the 91.7 start, a speed of 1 and a full
        // height of 400, the 309th call reaches 400.7, which is clamped to 400 and sends SWITCH_1;
        // every earlier call sends SWITCH_2.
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
        // Shrinks by m_OpenSpeed per call; once below the start height the frame is clamped, the
        // object is deactivated, and the event chosen from m_transition goes straight to
        // _PlayMakerFSM rather than through TransitionFSM.
        m_Popup_now_size -= m_OpenSpeed;
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
        if (m_Frame.sizeDelta.y < m_Popup_Start_size)
        {
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
            // Left sends SWITCH_2 and Right sends SWITCH_1, so the event names are crossed
            // relative to the button order.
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
            return;
        }
        TransitionFSM("SWITCH_2");
    }

    //* リセット処理 
    private void OpenReset()
    {
        // Restarts from the start height; taking the maximum keeps the full height recorded by
        // Start even if the frame is collapsed when this runs.
        m_Popup_now_size = m_Popup_Start_size;
        m_Popup_Default_size = Mathf.Max(m_Popup_Default_size, m_Frame.sizeDelta.y);
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
        TransitionFSM("TRANSITION");
    }

    //* ポップアップタイトルテキスト移動
    private void TitleMove()
    {
        // The title shifts 2 units left per call until its local x drops below 0: from x = 5 it
        // takes 3 calls (3, 1, -1), and the last call sends SWITCH_1.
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

    /// <summary> タイトルポップ画像・ポップアップ文章を別途にセットを行います。</summary>
    public void SetPopupData(string titleAtlasName, string titleSpriteName, string message) 
    {
      // タイトル文章をセットする。
      Sprite[] atlas = Resources.LoadAll<Sprite>(titleAtlasName);
      // Array.Find yields null when no sprite has that name, and that null is still assigned to
      // the image.
      Sprite findedSprite = Array.Find(atlas, sprite => sprite.name.Equals(titleSpriteName));
      if (m_PopupTitleTextImage != null)
      {
        m_PopupTitleTextImage.sprite = findedSprite;
        // SetNativeSize resizes the image to the chosen sprite's own size, so the title area
        // follows the sprite.
        m_PopupTitleTextImage.SetNativeSize();
      }

      // 文章をセット
      if (m_PopupText)
      {
        // m_PopupText is tested with Unity's object truth check, so a destroyed Text is skipped as
        // well as an unassigned one.
        m_PopupText.text = message;
      }    
    
    }

    /// <summary> 左ボタンをクリック. </summary>
    private void OnClickButtonLeft()
    {
        if (m_OkAction != null)
        {
            // The callback runs before the FSM is moved on and before the sound is spawned.
            m_OkAction();
        }
        m_transition = eTRANTIONSWITCH.Left;
        TransitionFSM("SWITCH_1");
        if (m_NgSE != null)
        {
            // The left button instantiates the prefab loaded from se2 and passes its AudioSource
            // to cSystem.AudioMgr.
            GameObject se = (GameObject)Instantiate(m_NgSE);
            var source = se.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(source, 0);
        }
    }

    /// <summary> 右ボタンをクリック. </summary>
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
            // The right button plays the prefab loaded from se1.
            GameObject se = (GameObject)Instantiate(m_OkSE);
            var source = se.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(source, 0);
        }
    }

    /// <summary> その他ボタンをクリック. </summary>
    private void OnClickButtonOther()
    {
        if (m_OtherAction != null)
        {
            m_OtherAction();
        }
        m_transition = eTRANTIONSWITCH.Button;
        // Unlike the left and right buttons, this one sends SWITCH_3 straight to _PlayMakerFSM and
        // plays no sound.
        _PlayMakerFSM.SendEvent("SWITCH_3");

    }
}
