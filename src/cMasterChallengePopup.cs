/*
 * Runs a popup with left, right and extra buttons, and drives its states by sending PlayMaker
 * events. Start records the frame's authored height and collapses it to the start height. Open
 * shows the popup and stores the caller's actions. The animation steps grow or shrink the height
 * by m_OpenSpeed each call: they send SWITCH_2 while still moving and SWITCH_1 once the limit is
 * reached. A button press runs its action and records which button was used, and CloseAnimation
 * then sends a different event for each button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class cMasterChallengePopup : cActor {

	[SerializeField]
	private Button m_Left;
	
	[SerializeField]
	private Button m_Right;

	[SerializeField]
	private Button m_Button1;
	
	[SerializeField]
	private RectTransform m_Frame;

	[SerializeField]
	private RectTransform m_TitleText;
	
	[SerializeField]
	private float m_OpenSpeed = 1.0f;

	[SerializeField]
	private GameObject m_BackGraph;

	[SerializeField]
	private GameObject m_RouteImage;

	/// <summary>
	/// Current animated height. It starts at the collapsed height and moves toward
	/// m_Popup_Default_size.
	/// </summary>
	private float m_Popup_now_size = 91.7f;
	private const float m_Popup_Start_size = 91.7f;
	private float m_Popup_Default_size = 0;
	private float m_Text_move = 330.9f;

	private UnityAction m_OkAction;
	private UnityAction m_CancelAction;
	private UnityAction m_OtherAction;

	private eTRANTIONSWITCH m_transition;

	private enum eTRANTIONSWITCH
	{
		Left,
		Right,
		Button,
	};


	// 押下時に鳴らす効果音
	private GameObject m_SoundPrefabOk;
	private GameObject m_SoundPrefabCancel;

	protected override void Awake()
	{
		base.Awake ();
	}

	protected override void Start()
	{
		base.Start ();

		m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;
		// The authored height must be read before the frame is collapsed. In the other order, the
		// stored target would be 91.7 and the open animation would end at once.
		m_Popup_Default_size = m_Frame.sizeDelta.y;
		m_Frame.sizeDelta = new Vector2 (m_Frame.sizeDelta.x, m_Popup_Start_size);

		if (m_Left != null) {
			m_Left.onClick.RemoveListener (OnClickButtonLeft);
			m_Left.onClick.AddListener (OnClickButtonLeft);
		}
		if (m_Right != null) {
			m_Right.onClick.RemoveListener (OnClickButtonRight);
			m_Right.onClick.AddListener (OnClickButtonRight);
		}
		if (m_Button1 != null) {
			m_Button1.onClick.RemoveListener (OnClickButtonOther);
			m_Button1.onClick.AddListener (OnClickButtonOther);
		}
	}

	void OnEnable()
	{
		// The background object is shown and hidden together with the popup.
		m_BackGraph.SetActive (true);
	}

	void OnDisable()
	{
		m_BackGraph.SetActive (false);
	}

    /// <summary>
    /// Start and Open each remove any existing copy before adding the click listeners; Close
    /// removes them all.
    /// </summary>
    public void Open(
        UnityAction<GameObject> init_action,
        UnityAction left_action, UnityAction right_action,
        UnityAction button_action)
    {
		gameObject.transform.gameObject.SetActive (true);
		if (init_action != null) {
			init_action (gameObject);
		}
		if (m_Left != null) {
			m_OkAction = left_action;
			m_Left.onClick.RemoveListener (OnClickButtonLeft);
			m_Left.onClick.AddListener (OnClickButtonLeft);
		}
		if (m_Right != null) {
			m_CancelAction = right_action;
			m_Right.onClick.RemoveListener (OnClickButtonRight);
			m_Right.onClick.AddListener (OnClickButtonRight);
		}
		if (m_Button1 != null) {
			m_OtherAction = button_action;
			m_Button1.onClick.RemoveListener (OnClickButtonOther);
			m_Button1.onClick.AddListener (OnClickButtonOther);
		}
    }

    /// <summary>
    /// RemoveAllListeners also drops any listeners added outside this class.
    /// </summary>
    void Close()
    {
    	gameObject.transform.gameObject.SetActive (false);
		if (m_Left != null) {
			m_Left.onClick.RemoveAllListeners ();
		}
		if (m_Right != null) {
			m_Right.onClick.RemoveAllListeners ();
		}
		if (m_Button1 != null) {
			m_Button1.onClick.RemoveAllListeners ();
		}
    }

    void OpenAnimation()
    {
        // For example, with a speed of 1 and an authored height of 300, the frame grows from 91.7
        // for 209 steps before it passes 300 and is clamped.
        m_Popup_now_size += m_OpenSpeed;
		m_Frame.sizeDelta = new Vector2 (m_Frame.sizeDelta.x, m_Popup_now_size);
		if (m_Frame.sizeDelta.y > m_Popup_Default_size) {
			m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Default_size);
			TransitionFSM ("SWITCH_1");
		} else {
			TransitionFSM ("SWITCH_2");
		}
	}

	void CloseAnimation()
	{
		m_Popup_now_size -= m_OpenSpeed;
		m_Frame.sizeDelta = new Vector2 (m_Frame.sizeDelta.x, m_Popup_now_size);
		if (m_Frame.sizeDelta.y < m_Popup_Start_size) {
			m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size);
			// Left leads to SWITCH_2, Right to SWITCH_1 and the extra button to SWITCH_3. The
			// popup is deactivated before the event is sent.
			if (m_transition == eTRANTIONSWITCH.Left) {
				this.transform.gameObject.SetActive(false);
		        _PlayMakerFSM.SendEvent("SWITCH_2");
			} else if (m_transition == eTRANTIONSWITCH.Right) {
				this.transform.gameObject.SetActive(false);
		        _PlayMakerFSM.SendEvent("SWITCH_1");
			} else if (m_transition == eTRANTIONSWITCH.Button) {
				this.transform.gameObject.SetActive(false);
		        _PlayMakerFSM.SendEvent("SWITCH_3");
			}
		} else {
			TransitionFSM("SWITCH_2");
		}
	}

	/// <summary>
	/// Sets the animation back to the start height before opening again; the larger of the stored
	/// and current heights is kept as the authored height.
	/// </summary>
	void OpenReset()
	{
		m_Popup_now_size = m_Popup_Start_size;
		m_Popup_Default_size = Mathf.Max (m_Popup_Default_size, m_Frame.sizeDelta.y);
		m_Frame.sizeDelta = new Vector2 (m_Frame.sizeDelta.x, m_Popup_Start_size);
		TransitionFSM ("TRANSITION");
	}

	void TitleMove()
	{
		m_Text_move -= 0.1f;
		// The title slides 2 units left per step until its x goes below zero.
		m_TitleText.AddPositionX (-2.0f);
		if (m_TitleText.localPosition.x < 0) {
			TransitionFSM ("SWITCH_1");
		} else {
			TransitionFSM ("SWITCH_2");
		}
	}



	/// <summary>
	/// Runs the left action, plays the se2 sound, then records Left and sends SWITCH_1.
	/// </summary>
	private void OnClickButtonLeft()
	{
		if (m_OkAction != null) {
			m_OkAction.Invoke();
		}

		//　押下時の効果音進捗
		if (m_SoundPrefabCancel) {
			GameObject se = Instantiate (m_SoundPrefabCancel) as GameObject;
			AudioSource seAudioSource = se.GetComponent<AudioSource> ();
			cSystem.AudioMgr.Play (seAudioSource);
		}

		m_transition = eTRANTIONSWITCH.Left;
		TransitionFSM("SWITCH_1");
	}
	
	private void OnClickButtonRight()
	{
		if (m_CancelAction != null) {
			m_CancelAction.Invoke();
		}

		//　押下時の効果音進捗
		if (m_SoundPrefabOk) {
			GameObject se = Instantiate (m_SoundPrefabOk) as GameObject;
			AudioSource seAudioSource = se.GetComponent<AudioSource> ();
			cSystem.AudioMgr.Play (seAudioSource);
		}

		m_transition = eTRANTIONSWITCH.Right;
		TransitionFSM("SWITCH_1");
	}

	/// <summary>
	/// Unlike the other two buttons, this one plays no sound and sends SWITCH_3 at once.
	/// </summary>
	private void OnClickButtonOther()
	{
		if (m_OtherAction != null) {
			m_OtherAction.Invoke();
		}
		m_transition = eTRANTIONSWITCH.Button;
		_PlayMakerFSM.SendEvent ("SWITCH_3");
	}

	public void SetStationData(int route_image_id )
	{
		// The id is padded to four digits, so 12 gives the bundle
		// "traincard/card_route/card_route_0012" and the asset "card_route_0012.png". The RawImage
		// is resized once loading finishes.
		cGraphicAutoBind ret = cGraphicAutoBind.Create (m_RouteImage, ("traincard/card_route/card_route_" + route_image_id.ToString("D4")), ("card_route_" + route_image_id.ToString("D4") + ".png"), null, true);
		ret.OnLoadFinished = delegate () {
			 m_RouteImage.GetComponent<RawImage>().SetNativeSize ();
		};
		}
}
