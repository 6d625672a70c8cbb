using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HutongGames.PlayMaker;

/// <summary>
/// クラス：メニューポップアップ
/// </summary>
public class cMenuPopup : cActor
{
	#region variable
	
	/// <summary>
	/// The m_left.
	/// </summary>
	[SerializeField] private Button m_Left = null;

	/// <summary>
	/// The m_right.
	/// </summary>
	[SerializeField] private Button m_Right = null;

	/// <summary>
	/// The m_button1.
	/// </summary>
	[SerializeField] private Button m_Button1 = null;

	/// <summary>
	/// The m_frame.
	/// </summary>
	[SerializeField] private RectTransform m_Frame = null;

	/// <summary>
	/// How fast the popup opens 
	/// </summary>
	[SerializeField] private float m_OpenSpeed = 1;

	/// <summary>
	/// The m_title text.
	/// </summary>
	[SerializeField] private RectTransform m_TitleText = null;

	/// <summary>
	/// The background obj.
	/// </summary>
	[SerializeField] private GameObject m_BackGraph = null;

	/// <summary>
	/// 画像タイトル.
	/// </summary>
	[SerializeField] private Image m_PopupTitleTextImage = null;

	/// <summary>
	/// テキスト
	/// </summary>
	[SerializeField] private Text m_PopupText = null;
	
	/// <summary>
	/// PlayMakerのステートマシン
	/// </summary>
	[SerializeField] private PlayMakerFSM m_PmData = null;
	
	/// <summary>
	/// はい
	/// </summary>
	private UnityAction m_OkAction;
	
	/// <summary>
	/// いいえ
	/// </summary>
	private UnityAction m_CancelAction;
	
	/// <summary>
	/// その他
	/// </summary>
	private UnityAction m_OtherAction;
	
	/// 初期フレームの大きさ（変化しない）
	private const float m_Popup_Start_size = 91.7f;
	
	/// <summary>
	/// 可変フレームの大きさ
	/// </summary>
	private float m_Popup_Now_size = m_Popup_Start_size;
	
	/// <summary>
	/// 初期フレームの大きさ（m_Popup_Start_size 決まった値)
	/// </summary>
	private float m_Popup_Default_height;
	
	/// <summary>
	/// 初期タイトルの移動量
	/// </summary>
	private float m_Text_move = 330.9f;
	
	/// <summary>
	/// OFF押した時の遷移種類
	/// </summary>
	private enum eTRANTIONSWITCH
	{
		/// <summary>
		/// Set by the left, right and third button in turn. CloseAnimation maps them to SWITCH_2,
		/// SWITCH_1 and SWITCH_3.
		/// </summary>
		Left,
		Right,
		Button
	}
	private eTRANTIONSWITCH m_transition;
	
	/// <summary>
	/// The sound prefab ok.
	/// </summary>
	private GameObject m_SoundPrefabOk;
	
	/// <summary>
	/// The sound prefab cancel.
	/// </summary>
	private GameObject m_SoundPrefabCancel;
	
	#endregion

	#region Unity
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		base.Start ();

		//-------------------------
		// Audio
		//-------------------------
		m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

		//--------------------------------------
		// decide the size by the width and the height
		//--------------------------------------
		m_Popup_Default_height = m_Frame.sizeDelta.y;
		// The frame starts collapsed to the fixed start height. The designed height read on the
		// line above becomes the target that OpenAnimation grows toward.
		m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size); 

		//------------------------
		// Button
		//------------------------
		if(m_Left!=null){	m_Left.onClick.RemoveListener(OnClickButtonLeft); m_Left.onClick.AddListener(OnClickButtonLeft); }
		if(m_Right!=null){	m_Right.onClick.RemoveListener(OnClickButtonRight); m_Right.onClick.AddListener(OnClickButtonRight); }
		if(m_Button1!=null){ m_Button1.onClick.RemoveListener(OnClickButtonOther); m_Button1.onClick.AddListener(OnClickButtonOther); }

	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		// The background follows the popup's own active state, so it shows and hides with it.
		if(m_BackGraph != null){
			m_BackGraph.SetActive(true);
		}	
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		if(m_BackGraph != null){
			m_BackGraph.SetActive(false);
		}
	}
	
	#endregion

	#region  OpenAction
	
	/// <summary>
	/// open.
	/// </summary>
	/// <param name="init_action">Init action.</param>
	/// <param name="left_action">Left action.</param>
	/// <param name="right_action">Right action.</param>
	/// <param name="button_action">Button action.</param>
	public void Open(UnityEngine.Events.UnityAction<GameObject> init_action,UnityAction left_action,UnityAction right_action,UnityAction button_action)
	{
		// The object is activated before init_action runs, so the callback sees an active object
		// and OnEnable has already shown the background.
		gameObject.SetActive (true);
		
		if(init_action!=null){
			init_action.Invoke(gameObject);
		}
		
		// Each callback is stored only when its button exists. A null action is skipped on click.
		if(m_Left!=null){
			m_OkAction = left_action;
			m_Left.onClick.RemoveListener(OnClickButtonLeft);
			m_Left.onClick.AddListener(OnClickButtonLeft);
		}
		
		if(m_Right!=null){
			m_CancelAction = right_action;
			m_Right.onClick.RemoveListener(OnClickButtonRight);
			m_Right.onClick.AddListener(OnClickButtonRight);
		}
		
		if(m_Button1!=null){
			m_OtherAction = button_action;
			m_Button1.onClick.RemoveListener(OnClickButtonOther);
			m_Button1.onClick.AddListener(OnClickButtonOther);
		}
	}
	
	/// <summary>
	/// close.
	/// </summary>
	private void Close()
	{
		// Deactivating here also hides the background through OnDisable.
		gameObject.SetActive(false);
		
		if (m_Left != null) {
			m_Left.onClick.RemoveAllListeners();
		}
		if (m_Right != null) {
			m_Right.onClick.RemoveAllListeners();
		}
		if (m_Button1 != null) {
			m_Button1.onClick.RemoveAllListeners();
		}
	}
	
	#endregion
	
	#region FSMAnimation
	
	/// <summary>
	/// フレーム開くアニメーション.
	/// </summary>
	private void OpenAnimation()
	{
		// Called once per FSM step, each call growing the frame by m_OpenSpeed. Example: from 91.7
		// toward a designed height of 300 at speed 10, step 20 reaches 291.7 and step 21 reaches
		// 301.7, which is clamped back to 300.
		m_Popup_Now_size += m_OpenSpeed;
		m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x,m_Popup_Now_size); 
		
		//--------------------------------------
		// Openの状態判定
		//--------------------------------------
		//already open it than set its size
		if(m_Frame.sizeDelta.y > m_Popup_Default_height){
			// The clamp keeps the last step's overshoot from showing. SWITCH_1 leaves the loop and
			// SWITCH_2 repeats this step.
			m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Default_height); 
			// タイトルアニメーションに遷移
			TransitionFSM("SWITCH_1");
		} else {
			TransitionFSM("SWITCH_2");
		}
	}
	
	/// <summary>
	/// フレーム閉じるアニメーション.
	/// </summary>
	private void CloseAnimation()
	{
		// Mirror of OpenAnimation: shrinks by m_OpenSpeed per step until the height falls below
		// the start height, then clamps to it.
		m_Popup_Now_size -= m_OpenSpeed;
		m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x,m_Popup_Now_size); 
		
		//--------------------------------------
		// Closeの状態判定
		//--------------------------------------
		// もし先にPlayMakerが始まるなら、PlaymakerSendEventにする。FSMでも使っている時
		if(m_Frame.sizeDelta.y < m_Popup_Start_size){
			m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size); 
			// The event sent depends on the button pressed last. The popup is hidden first, and
			// the event goes to the assigned FSM if there is one, otherwise to _PlayMakerFSM.
			if( m_transition == eTRANTIONSWITCH.Left ){
				gameObject.SetActive(false);
				if (m_PmData != null) {
					m_PmData.SendEvent ("SWITCH_2"); 
				} else {
					_PlayMakerFSM.SendEvent("SWITCH_2");
				}
			} else if ( m_transition == eTRANTIONSWITCH.Right ) {
				gameObject.SetActive(false);
				if (m_PmData != null) {
					m_PmData.SendEvent ("SWITCH_1"); 
				} else {
					_PlayMakerFSM.SendEvent("SWITCH_1");
				}
			} else if ( m_transition == eTRANTIONSWITCH.Button ) {
				gameObject.SetActive(false);
				if (m_PmData != null) {
					m_PmData.SendEvent ("SWITCH_3"); 
				} else {
					_PlayMakerFSM.SendEvent("SWITCH_3");
				}
			}
		} else {
			TransitionFSM("SWITCH_2");
		}
	}
	
	/// <summary>
	/// Resetting in the Open Process.
	/// </summary>
	private void OpenReset()
	{
		// Re-reads the current frame height as the open target unless the frame is collapsed,
		// so a height set by SetFrameH before opening is kept.
		m_Popup_Now_size = m_Popup_Start_size;
		if (m_Frame.sizeDelta.y > m_Popup_Start_size) {
			m_Popup_Default_height = m_Frame.sizeDelta.y;
		}
		m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size); 
		
		// フレーム開くアニメーションに遷移
		TransitionFSM("TRANSITION");
	}
	
	/// <summary>
	/// タイトルアニメーション
	/// </summary>
	private void TitleMove()
	{
		m_Text_move -= 0.1f;
		m_TitleText.AddPositionX( -2);
		// タイトルテキストが閉じるまでアニメーション状態
		if( m_TitleText.localPosition.x < 0 ){
			// タイトルアニメーションに遷移
			TransitionFSM("SWITCH_1");
		} else {
			// タイトルアニメーションに遷移
			TransitionFSM("SWITCH_2");
		}
	}
	
	#endregion
	
	#region Method
	
	/// <summary>
	/// ポップアップの各文言設定
	/// </summary>
	/// <param name="titleAtlasName">タイトル使用スプライトアトラス.</param>
	/// <param name="titleSpriteName">タイトル画像名.</param>
	/// <param name="message">本文.</param>
	public void SetPopupData(string titleAtlasName,string titleSpriteName, string message)
	{
		// An empty atlas name leaves the title image unchanged. If no sprite name matches,
		// Array.Find returns null and the image is left without a sprite.
		if(string.IsNullOrEmpty(titleAtlasName) == false) 
		{
			var sprites = Resources.LoadAll<Sprite>(titleAtlasName);
			var titleSprite = System.Array.Find(sprites, (Sprite sprite) => { return sprite.name.Equals(titleSpriteName); });
			m_PopupTitleTextImage.sprite = titleSprite;
			m_PopupTitleTextImage.SetNativeSize();
		}

		if (m_PopupText != null) {
			m_PopupText.text = message;
		}
	}
	
	/// <summary>
	/// 高さ変更
	/// </summary>
	/// <param name="h">The height.</param>
	public void SetFrameH(float h)
	{
		// Sets both the open target and the current height, so the frame jumps to h at once.
		m_Popup_Default_height = h;
		m_Frame.SetSizeDeltaY (h);
	}
	
	
	#endregion

	#region CallBack
	
	/// <summary>
	/// Left Button CallBack method
	/// </summary>
	private void OnClickButtonLeft()
	{
		// The caller's action runs before the sound and before the close animation starts.
		if(m_OkAction!=null){
			m_OkAction();
		}
		
		//---------------
		// 音
		//---------------
		if(m_SoundPrefabCancel){
			GameObject obj = GameObject.Instantiate(m_SoundPrefabCancel) as GameObject;
			AudioSource source = obj.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(source);
		}

		// はいを押した後の遷移
		m_transition = eTRANTIONSWITCH.Left; 
		// ポップアップを閉じる
		TransitionFSM("SWITCH_1");
	}
	
	/// <summary>
	/// Right Button CallBack method
	/// </summary>
	private void OnClickButtonRight()
	{
		if(m_CancelAction!=null){
			m_CancelAction();
		}
		
		//---------------
		// 音
		//---------------
		if(m_SoundPrefabOk){
			GameObject obj = GameObject.Instantiate(m_SoundPrefabOk) as GameObject;
			AudioSource source = obj.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(source);
		}

		// いいえを押した後の遷移
		m_transition = eTRANTIONSWITCH.Right; 
		// ポップアップを閉じる
		TransitionFSM("SWITCH_1");
	}
	
	/// <summary>
	/// Another Button CallBack method
	/// </summary>
	private void OnClickButtonOther()
	{
		// Unlike the left and right buttons, this path skips the close animation and sends
		// SWITCH_3 straight to _PlayMakerFSM.
		if(m_OtherAction!=null){
			m_OtherAction();
		}
		
		// その他を押した後の遷移
		m_transition = eTRANTIONSWITCH.Button;
		// ポップアップを閉じる
		_PlayMakerFSM.SendEvent("SWITCH_3");	
	}
	
	#endregion
}
