using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

//! ポップアップ
public class cResultPopup : cActor
{
	//! ポップアップを表示する
	public void Open(UnityAction<GameObject> init_action, UnityAction left_action, UnityAction right_action, UnityAction button_action)
	{

		// 表示する
		gameObject.SetActive(true);

		// 生成直後に渡されたアクションがあれば実行する
		if (init_action != null)
		{
			init_action(gameObject);
		}

		if (m_Left != null)
		{
			// 左ボタンが押された時に送るアクションを設定
			m_OkAction = left_action;
			m_Left.onClick.RemoveListener(OnClickButtonLeft);
			m_Left.onClick.AddListener(OnClickButtonLeft);
		}

		if (m_Right != null)
		{
			// 右ボタンが押された時に送るアクションを設定
			m_CancelAction = right_action;
			m_Right.onClick.RemoveListener(OnClickButtonRight);
			m_Right.onClick.AddListener(OnClickButtonRight);

		}

		if (m_Button1 != null)
		{
			// その他ボタンが押された時に送るアクションを設定
			m_OtherAction = button_action;
			m_Button1.onClick.RemoveListener(OnClickButtonOther);
			m_Button1.onClick.AddListener(OnClickButtonOther);
		}
	}



	protected override void Awake()
    {
		base.Awake();

    }

    protected override void Start()
	{
		base.Start();

		// The frame height set in the scene is read as the full open size before it is shrunk
		// below; OpenAnimation grows back to this value.
		m_Popup_Default_size = m_Frame.sizeDelta.y;

		// A zero m_Start_size_ev means no start size was given, so the fixed start size is used;
		// either applies only when m_Open is true.
		if (m_Start_size_ev == 0)
		{
			if (m_Open == true)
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

		//	イベント登録
		// ------------------------------------------------------------

		// 左ボタンのイベント
		if (m_Left != null)
		{
			// Start adds the same handlers Open adds, so any handler already added is removed
			// first to keep a single listener per button.
			m_Left.onClick.RemoveListener(OnClickButtonLeft);
			m_Left.onClick.AddListener(OnClickButtonLeft);
		}
		// 右ボタンのイベント
		if (m_Right != null)
		{
			m_Right.onClick.RemoveListener(OnClickButtonRight);
			m_Right.onClick.AddListener(OnClickButtonRight);
		}
		// その他ボタンのイベント
		if (m_Button1 != null)
		{
			m_Button1.onClick.RemoveListener(OnClickButtonOther);
			m_Button1.onClick.AddListener(OnClickButtonOther);
		}

		//OKの効果音設定
		m_OkSE = (GameObject)Resources.Load("Prefab/Audio/SE/se1");
		//NGの効果音設定
		m_NgSE = (GameObject)Resources.Load("Prefab/Audio/SE/se2");

	}

	public void LeftButtonSetting(UnityEngine.GameObject go)
	{
		//オブジェクトからボタンのコンポーネント
		m_Left = go.GetComponent<Button>();
		//ボタンが押されたときの処理
		m_Left.onClick.AddListener(OnClickButtonLeft);
		

	}

	private void Close()
	{

		// ポップアップを消す
		gameObject.SetActive(false);

		// ボタンイベントをすべて消去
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

	//! アニメーションオープン関数
	private void OpenAnimation()
	{
		// Grows by m_OpenSpeed per FSM step; with the default 1 and a frame of 400, that is about
		// 309 steps from 91.7.
		m_Popup_now_size += m_OpenSpeed;
		//! ポップアップのフレームの縦幅を設定
		m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
		//！もしポップアップの縦幅がデフォルトより大きかったら
		if (m_Frame.sizeDelta.y > m_Popup_Default_size)
		{
            //! ポップアップの縦幅をデフォルトに揃える
            m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Default_size);
            //! イベントを発行
            TransitionFSM("SWITCH_1");	// OpenState
		}
		else
		{
			//! イベントを発行
			TransitionFSM("SWITCH_2");	// WaitingState
		}



	}

	//! アニメーションクローズ関数
	private void CloseAnimation()
	{

		m_Popup_now_size -= m_OpenSpeed;

		m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_now_size);
		// Once the height drops below the start size it is clamped, the object is hidden, and the
		// event for the pressed button goes to _PlayMakerFSM.
		if (m_Frame.sizeDelta.y < m_Popup_Start_size)
		{
			m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);

            if (m_transition == eTRANTIONSWITCH.Left)
            {
                base.gameObject.SetActive(false);
                // Left sends SWITCH_2 and Right sends SWITCH_1, so the order of these events is
                // not the button order.
                _PlayMakerFSM.SendEvent("SWITCH_2");
            }
            else if (m_transition == eTRANTIONSWITCH.Right)
            {
                base.gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent("SWITCH_1");
            }
            else if (m_transition == eTRANTIONSWITCH.Button)
            {
                base.gameObject.SetActive(false);
                _PlayMakerFSM.SendEvent("SWITCH_3");
            }

            TransitionFSM("TRANSITION");	//! イベントを発行

		}
		else
		{
			TransitionFSM("SWITCH_2");	//! イベントを発行
		}

	}

	private void OpenReset()
	{
		//! now_sizeを初期値にセット
		m_Popup_now_size = m_Popup_Start_size;

		// The larger of the known full height and the current frame height becomes the target for
		// the next open, so a collapsed frame does not.
		m_Popup_Default_size = Mathf.Max(m_Popup_Default_size, m_Frame.sizeDelta.y);

		m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);

		TransitionFSM("TRANSITION");
	}

	private void TitleMove()
	{
		//! テキストの移動量を減らす
		m_Text_move -= 0.1f;

		//! タイトルを左に移動
		m_TitleText.AddPositionX (-2f);

		//！もしタイトルの位置が0より左になったら
		if (m_TitleText.localPosition.x < 0f)
		{
			//! イベントを発行する
			TransitionFSM("SWITCH_1");
		}
		else
		{
			TransitionFSM("SWITCH_2");
		}
	}

	void OnClickButtonLeft()
	{
       
        //initで渡されたアクションが設定されていたら（nullでない）
        if (m_OkAction != null)
		{
			//アクションを呼ぶ
			m_OkAction();
		}
		m_transition = eTRANTIONSWITCH.Left;
		// The FSM transition is requested before the object may be hidden when m_Open is false.
		TransitionFSM("SWITCH_1");
		// 閉じる
		if (m_Open == false)
		{
			base.gameObject.SetActive(false);
		}

        //! 音を再生
        if (m_NgSE != null)
        {
            // Left plays the NG sound and Right plays the OK sound; the instantiated audio object
            // is handed to AudioMgr and not destroyed here.
            GameObject temp = Instantiate(m_NgSE);
            AudioSource ligAudios = temp.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(ligAudios);
        }
	}

	void OnClickButtonRight()
	{
		//initで渡されたアクションが設定されていたら（nullでない）
		if (m_CancelAction != null)
		{
			//アクションを呼ぶ
			m_CancelAction();
		}
		m_transition = eTRANTIONSWITCH.Right;
		TransitionFSM("SWITCH_1");
		// 閉じる
		if (m_Open == false)
		{
			base.gameObject.SetActive(false);
		}

        //! 音を再生
        if (m_OkSE != null)
        {
            GameObject temp = Instantiate(m_OkSE);
            AudioSource ligAudios = temp.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(ligAudios);

        }
		

	}

	void OnClickButtonOther()
	{
		//initで渡されたアクションが設定されていたら（nullでない）
		if (m_OtherAction != null)
		{
			//アクションを呼ぶ
			m_OtherAction();
		}

		m_transition = eTRANTIONSWITCH.Button;
		// Unlike left and right, the other button sends SWITCH_3 to _PlayMakerFSM at once, and again from
		// CloseAnimation.
		_PlayMakerFSM.SendEvent("SWITCH_3");
		// 閉じる
		if (m_Open == false)
		{
			base.gameObject.SetActive(false);
		}
	}


	//	外部アクセスメソッド
	// ------------------------------------------------------------

	//! ポップアップが開いたら
	public void	OnOpen()
	{
		TransitionFSM("TRANSITION");
	}

	//! ポップアップを閉じられたら
	public void	OnClose()
	{
		TransitionFSM("SWITCH_1");	// CloseState
	}

	//	外部入力パラメータ
	// ------------------------------------------------------------

	[SerializeField]
	private float m_OpenSpeed = 1f;
	[SerializeField]
	private bool m_Open = true;

    [SerializeField]
	private UnityEngine.UI.Button m_Left;	// Okボタン
    [SerializeField]
	private UnityEngine.UI.Button m_Right;	// Cancelボタン
    [SerializeField]
	private UnityEngine.UI.Button m_Button1;	// その他ボタン

	//ポップアップのフレーム
	[SerializeField]
	private	RectTransform m_Frame;
	//Title移動
	[SerializeField]
	private RectTransform m_TitleText;

	[SerializeField]
	private float m_Start_size_ev;
	//	内部パラメータ
	// ------------------------------------------------------------
	private	UnityAction	m_OkAction;				// OKのアクション
	private	UnityAction	m_CancelAction;			// キャンセルのアクション
	private	UnityAction	m_OtherAction;			// その他のアクション

	//! 初期状態のサイズ
	private const float m_Popup_Start_size = 91.7f;
	//! 現在のサイズ
	private float m_Popup_now_size = 91.7f;
	//! ポップアップのデフォルトサイズ
	private float m_Popup_Default_size;
	//! テキストの移動追加数　従来値330.9
	private	float	m_Text_move = 330.9f;
	

	private enum eTRANTIONSWITCH
	{ 
		Left,//左ボタンにかかわる
		Right,//右ボタンに関わる
		Button,//右と左ボタン以外に関わる
	}

	/// <summary>
	/// Recorded on click and read by CloseAnimation to choose which event to send once the frame
	/// has closed.
	/// </summary>
	private eTRANTIONSWITCH m_transition;

	//! 接続された効果音：OK
	private GameObject m_OkSE;
	//! 接続された効果音：NG
	private GameObject m_NgSE;
}
