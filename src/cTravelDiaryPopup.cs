/*
 * A collapsible travel-diary popup that a PlayMaker state machine drives one step at a time. Start
 * records the frame's designed height, collapses the frame to 91.7 and hooks up the three buttons.
 * Open shows the parent object, runs the caller's init callback and stores one action per button.
 * OpenAnimation and CloseAnimation change the height by m_OpenSpeed on each call and answer the
 * machine with SWITCH events until a limit is reached. A button press runs its stored action and
 * records in m_transition which button was used; CloseAnimation later reads that record to hide
 * the parent and choose the exit event.
 */
using UnityEngine;
using UnityEngine.UI;

public class cTravelDiaryPopup : cActor 
{
    //ボタン
    [SerializeField]
    private Button m_Left;
    [SerializeField]
    private Button m_Right;
    [SerializeField]
    private Button m_Button1;

    //親ウィンドウ
    [SerializeField]
    private RectTransform m_Frame;
    [SerializeField]
    private RectTransform m_TitleText;

    //テキスト
    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private Text m_Route;
    [SerializeField]
    private Text m_StopStation;
    [SerializeField]
    private Text m_TrainInfo;

    //電車の情報
    [SerializeField]
    private GameObject m_TrainInfoImage;

    //イメージ
    [SerializeField]
    private GameObject m_RouteImage;

    //アクションデリゲート
    private UnityEngine.Events.UnityAction m_OkAction;          //左ボタン
    private UnityEngine.Events.UnityAction m_CancelAction;      //右ボタン
    private UnityEngine.Events.UnityAction m_OtherAction;       //中央ボタン

    /// <summary>
    /// Collapsed height that the frame starts from and closes to; OpenReset and CloseAnimation
    /// clamp to it.
    /// </summary>
    private const float m_Popup_Start_size = 91.7f;    // ポップアップの開始時Y高さ
    /// <summary>
    /// Read from the frame in Start before the frame is collapsed, so it comes from the layout; it
    /// is the height OpenAnimation stops at.
    /// </summary>
    private float m_Popup_Default_size;                // ポップアップのデフォルトY高さ
    
    [SerializeField]
    private float m_OpenSpeed = 1.0f;				// 開く速度
    /// <summary>
    /// Running height shared by both animations; it starts equal to the collapsed height.
    /// </summary>
    private float m_Popup_now_size = 91.7f;             // 現在のポップアップのY高さ
    /// <summary>
    /// Lowered by 0.1 on each TitleMove call.
    /// </summary>
    private float m_Text_move = 330.9f;					//テキストの移動量

    /// <summary>
    /// Set by the button handlers and read by CloseAnimation to pick the event it sends once the
    /// frame is fully closed.
    /// </summary>
    private eTRANTIONSWITCH m_transition;					// 遷移用

	private GameObject m_SoundPrefabOk;
	private GameObject m_SoundPrefabCancel;
    //-----------------------------------------------------------
    // 概	要: 初期化
    //-----------------------------------------------------------
    protected override void Start()
    {
        // base.Start runs first; the frame's height must then be read before it is collapsed, or
        // the designed size would be lost.
        base.Start();

		// 効果音プレハブ読み込み
		m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		// se1 is played by the right button and se2 by the left button; a missing resource leaves
		// its field null, and the handler then skips the sound.
		m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        // ポップアップのデフォルトY高さ
        m_Popup_Default_size = m_Frame.sizeDelta.y;
        // 高さを変更する
        m_Frame.sizeDelta = new Vector2( m_Frame.sizeDelta.x, m_Popup_Start_size );

        // ボタンクリックに反応
        if ( m_Left != null )
        {
            // Removing before adding keeps one registration of each handler; a null button is
            // skipped, and its action can never run.
            m_Left.onClick.RemoveListener(OnClickButtonLeft);
            m_Left.onClick.AddListener(OnClickButtonLeft);
        }
        if ( m_Right != null )
        {
            m_Right.onClick.RemoveListener( OnClickButtonRight );
            m_Right.onClick.AddListener( OnClickButtonRight );
        }
        if ( m_Button1 != null )
        {
            m_Button1.onClick.RemoveListener( OnClickButtonOther );
            m_Button1.onClick.AddListener( OnClickButtonOther );
        }
    }

    //-----------------------------------------------------------
    // 概	要: ポップアップを表示する
    //-----------------------------------------------------------
    public void Open( UnityEngine.Events.UnityAction<GameObject> init_action,
                        UnityEngine.Events.UnityAction left_action,
                        UnityEngine.Events.UnityAction right_action,
                        UnityEngine.Events.UnityAction button_action
        )
    {
        // The parent is shown rather than this object, so the whole popup hierarchy appears; Close
        // and CloseAnimation hide the same parent.
        transform.parent.gameObject.
            SetActive(true);

        if ( init_action != null )
        {
            // The callback receives this popup's GameObject, so the caller can fill in the popup's
            // contents before any button is pressed.
            init_action(gameObject);
        }

        // ボタンクリックに反応
        if ( m_Left != null )
        {
            // An action is stored only when its button exists, so a null button keeps whatever
            // action was stored before.
            m_OkAction = left_action;
            // Start also adds these listeners, so each is removed first to keep one per button;
            // Close removes all of them.
            m_Left.onClick.RemoveListener(OnClickButtonLeft);
            m_Left.onClick.AddListener(OnClickButtonLeft);
        }
        if ( m_Right != null )
        {
            m_CancelAction = right_action;
            m_Right.onClick.RemoveListener(OnClickButtonRight);
            m_Right.onClick.AddListener(OnClickButtonRight);
        }
        if ( m_Button1 != null )
        {
            m_OtherAction = button_action;
            m_Button1.onClick.RemoveListener(OnClickButtonOther);
            m_Button1.onClick.AddListener(OnClickButtonOther);
        }
    }

    //-----------------------------------------------------------
    // 概	要: ポップアップの表示を終了する
    //-----------------------------------------------------------
    private void Close()
    {
        // Close hides the popup at once, with no closing animation and no FSM event.
        transform.parent.gameObject.
            SetActive(false);

        // ボタンをはずす
        if(m_Left!=null)
        {
            // Clears the script-added listeners on each existing button, so clicks do nothing
            // until Open registers the handlers again.
            m_Left.onClick.RemoveAllListeners();
        }
        if(m_Right!=null)
        {
            m_Right.onClick.RemoveAllListeners();
        }
        if(m_Button1!=null)
        {
            m_Button1.onClick.RemoveAllListeners();
        }
    }

    //-----------------------------------------------------------
    // 概	要: ポップアップを開くアニメーション
    //-----------------------------------------------------------
    private void OpenAnimation()
    {
        // 少しずつ開く
        m_Popup_now_size = m_Popup_now_size + m_OpenSpeed;
        // From 91.7 with a speed of 1.0, the first call sets the height to 92.7.
        m_Frame.sizeDelta = new Vector2( m_Frame.sizeDelta.x, m_Popup_now_size );

        // The check uses the frame's actual height; once that passes the designed height, the
        // frame is clamped back and SWITCH_1 reports the end, otherwise SWITCH_2 asks for another
        // step.
        if ( m_Frame.sizeDelta.y > m_Popup_Default_size )
        {
            // 初期値よりも大きな場合は完了扱いにする
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Default_size);
            TransitionFSM( "SWITCH_1" );
        }
        else
        {
            TransitionFSM( "SWITCH_2" );
        }
        
    }

    //-----------------------------------------------------------
    // 概	要: 閉じるアニメーション
    //-----------------------------------------------------------
    private void CloseAnimation()
    {
        // 少しずつ閉じる
        m_Popup_now_size = m_Popup_now_size - m_OpenSpeed;
        // Mirror of OpenAnimation, shrinking by the same step.
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);

        // Below the collapsed height the frame is clamped, the parent is hidden and an event is
        // chosen from m_transition; if no handler has set m_transition, its default value Left
        // applies.
        if (m_Frame.sizeDelta.y < m_Popup_Start_size)
        {
            // 閉じる
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);

            // 初めに設定された値で判断
            if ( m_transition == eTRANTIONSWITCH.Left )
            {
               transform.parent.gameObject.
                SetActive( false );

                // Left ends with SWITCH_2 and Right with SWITCH_1; these events go straight to the
                // machine through _PlayMakerFSM.SendEvent instead of TransitionFSM.
                _PlayMakerFSM.SendEvent( "SWITCH_2" );
            }
            else if ( m_transition == eTRANTIONSWITCH.Right )
            {
                 transform.parent.gameObject.
                SetActive( false );

                _PlayMakerFSM.SendEvent( "SWITCH_1" );
            }
            else if ( m_transition == eTRANTIONSWITCH.Button )
            {
                 transform.parent.gameObject.
                SetActive( false );

                _PlayMakerFSM.SendEvent( "SWITCH_3" );
            }
        }
        else
        {
            // SWITCH_2 asks for another closing step.
            TransitionFSM("SWITCH_2");
        }
    }

    //-----------------------------------------------------------
    // 概	要: ポップアップを開くアニメーション終了
    //-----------------------------------------------------------
    private void OpenReset()
    {
        // フレームの位置を戻す
        m_Popup_now_size = m_Popup_Start_size;
        // Keeps the larger of the known default height and the current frame height, so a
        // collapsed frame does not become the open target.
        m_Popup_Default_size = Mathf.Max(m_Popup_Default_size, m_Frame.sizeDelta.y);
        // Only the frame is collapsed here; m_transition and the stored actions keep their values.
        m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);

        TransitionFSM("TRANSITION");
    }


    //-----------------------------------------------------------
    // 概	要: タイトル移動
    //-----------------------------------------------------------
    private void TitleMove()
    {
        // テキストの移動量
        m_Text_move -= 0.1f;

        // タイトル移動
        m_TitleText.AddPositionX( -2f );

        // 位置
        if (m_TitleText.localPosition.x < 0)
        {
            // The title moves 2 units left on each call; once its local x drops below 0, SWITCH_1
            // ends the movement, otherwise SWITCH_2 asks for another step.
            TransitionFSM("SWITCH_1");
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    //-----------------------------------------------------------
    // 概	要: 左ボタンが押された時の動作
    //-----------------------------------------------------------
    private void OnClickButtonLeft()
    {
        // ボタンデリゲートがあったら処理
        if ( m_OkAction != null )
        {
            // The caller's action runs before the sound plays and before m_transition is set.
            m_OkAction();
        }
        
        // 効果音再生
        if (m_SoundPrefabCancel)
        {
            // The left button plays the se2 prefab held in m_SoundPrefabCancel; a new instance is
            // created on every click, and its AudioSource is handed to the audio manager.
            GameObject se = Instantiate(m_SoundPrefabCancel);
            AudioSource source = se.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(source);
        }

        // 左から押された事を登録
        m_transition = eTRANTIONSWITCH.Left;

        // Both side buttons send SWITCH_1 to the machine; they differ only in the value left in
        // m_transition.
        TransitionFSM("SWITCH_1");
    }

    //-----------------------------------------------------------
    // 概	要: 右ボタンが押された時の動作
    //-----------------------------------------------------------
    private void OnClickButtonRight()
    {
        // ボタンデリゲートがあったら処理
        if ( m_CancelAction != null )
        {
            m_CancelAction();
        }
        
        // ok音再生
        if (m_SoundPrefabOk)
        {
            // The right button plays the se1 prefab from m_SoundPrefabOk.
            GameObject se = Instantiate(m_SoundPrefabOk);
            AudioSource source = se.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(source);
        }

        m_transition = eTRANTIONSWITCH.Right;

        TransitionFSM("SWITCH_1");
    }

    //-----------------------------------------------------------
    // 概	要: 中央ボタンが押された時の動作
    //-----------------------------------------------------------
    private void OnClickButtonOther()
    {
        // ボタンデリゲートがあったら処理
        if ( m_OtherAction != null )
        {
            m_OtherAction();
        }
        // 真ん中のボタンによって閉じるので
        m_transition = eTRANTIONSWITCH.Button;
        // Unlike the side buttons, this button plays no sound and sends SWITCH_3 at once through
        // _PlayMakerFSM rather than TransitionFSM.
        _PlayMakerFSM.SendEvent("SWITCH_3");
    }
    
    //-----------------------------------------------------------
    // 概	要: 外部からのデータセット
    //-----------------------------------------------------------
    public void SetTravelData(int route_image_id , cServerConnectManager.cStationData mst駅)
    {
        // Route names are joined with "・" in the order of the station's route ids, e.g. routes
        // named A and B give "A・B", and an empty id list gives an empty line.
        string n_all_route = string.Empty;
        int[] route_ids = mst駅.Routes_ids();
        for (int i = 0; i < route_ids.Length; i++)
        {
            cServerConnectManager.cRouteData route =
                cSystem.DatabaseMgr.GetRouteInfo( route_ids[i] );
            if ( i != 0 )
            {
                n_all_route += "・";
            }
            n_all_route += route.route_name;
        }

        // Title
        m_Title.text     = mst駅.station_name;
        m_Route.text     = n_all_route;

        // 停車駅と電車の情報
        string info = mst駅.station_information;
        if (info != null)
        {
            string[] all_info = info.Split('_');
            // The text is split on '_': the first piece goes to the stop-station text and the
            // remaining pieces are joined with line breaks, e.g. "X_Y_Z" gives "X" and "Y\nZ"; a
            // text with no '_' leaves the train info empty.
            m_StopStation.text = all_info[0];

            m_TrainInfo.text = string.Empty;
            for (int i1 = 1; i1 < all_info.Length; i1++)
            {
                m_TrainInfo.text += all_info[i1];
                if (i1 != all_info.Length - 1)
                {
                    m_TrainInfo.text += "\n";
                }
            }
        }
        else
        {
            m_StopStation.text = string.Empty;
            m_TrainInfo.text = string.Empty;
        }

        if (m_TrainInfoImage)
        {
            // The train-info image is shown only when the built train-info text is not empty.
            m_TrainInfoImage.SetActive(!string.IsNullOrEmpty(m_TrainInfo.text));
        }

        // 旅日記の路線イメージ
        string path     = "stationroute/station_route_" + route_image_id.ToString("D4");
        string filename = "station_route_" + route_image_id.ToString("D4");
        cGraphicAutoBind bind = cGraphicAutoBind.Create(m_RouteImage, path, filename);
        bind.OnLoadFinished = () =>
        {

        };
    }

    /// <summary>
    /// Which button closed the popup; the zero value, Left, is also the field's starting value.
    /// </summary>
    private enum eTRANTIONSWITCH
    {
        Left,
        Right,
        Button,
    } 
}
