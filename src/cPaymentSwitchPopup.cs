using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HutongGames.PlayMaker;

/// <summary>
/// クラス：決済・回数券切り替えポップアップ
/// </summary>
public class cPaymentSwitchPopup : cActor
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
	/// テキストリワーク.
	/// </summary>
	[SerializeField] private Text m_PopupText = null;

	/// <summary>
	/// PlayMakerのステートマシン
	/// </summary>
	[SerializeField] private PlayMakerFSM m_PmData = null;
	
	/// <summary>
	/// The m pay text object.
	/// </summary>
	[SerializeField] private GameObject m_PayTextObj = null;
	
	/// <summary>
	/// The m coin text object.
	/// </summary>
	[SerializeField] private GameObject m_CoinTextObj = null;

	/// <summary>
	/// The m item text object.
	/// </summary>
	[SerializeField] private GameObject m_ItemTextObj = null;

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
		// line above is the target for OpenAnimation.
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
		// The background follows the popup's own active state.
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
	/// discriminate.
	/// </summary>
	/// <param name="pay">Pay.</param>
	/// <param name="add_pay">Add pay.</param>
	/// <param name="coin">Coin.</param>
	/// <param name="add_coin">Add coin.</param>
	/// <param name="item_id">Item identifier.</param>
	/// <param name="item_type">Item type.</param>
	/// <param name="item_num">Item number.</param>
	/// <param name="item_name">Item name.</param>
	/// <param name="add_item_num">Add item number.</param>
	public void SetPopupText(int pay, int add_pay, int coin,int add_coin,int[] item_id,int[] item_type,int[] item_num,string[] item_name,int[] add_item_num)
	{
        // 支払いポイント
        if (m_PayTextObj != null)
		{
			// The row shows only when something was added. The first text holds the prior value
			// (pay minus add_pay) and the second the new total. Example: pay 500 and add_pay 200
			// show "IC 300" and "500".
			if(add_pay > 0){
				m_PayTextObj.SafeSetActivate(true);
				m_PayTextObj.GetComponentInChild<Text>("PayText").text = "IC " + (pay-add_pay);
				m_PayTextObj.GetComponentInChild<Text>("PayText_2").text = "" + pay;
			} else {
				m_PayTextObj.SafeSetActivate(false);
			}
		}
		
		// コイン
		if (m_CoinTextObj != null)
		{
			// Same rule for coins. Example: coin 120 and add_coin 20 give "コイン 100" and "120".
			if(add_coin > 0){
				m_CoinTextObj.SafeSetActivate(true);
				m_CoinTextObj.GetComponentInChild<Text>("CoinText").text = "コイン " + (coin-add_coin);
				m_CoinTextObj.GetComponentInChild<Text>("CoinText_2").text = "" + coin;
			} else {
				m_CoinTextObj.SafeSetActivate(false);
			}
		}
		
		// アイテム
		if (m_ItemTextObj != null)
		{
			// The item arrays are read in parallel by index, so item_name, item_num and
			// add_item_num must be at least as long as item_id. An empty item_id hides the row.
			if(item_id.Length > 0){
				string item_text = string.Empty;
				for(int i=0;i<item_id.Length;i++){
					if(i > 0){
						item_text += "\n";
					}
					m_ItemTextObj.SafeSetActivate(true);
					// Each line reads "name before → after", where before is item_num minus
					// add_item_num.
					item_text += item_name[i] + " " + (item_num[i]-add_item_num[i]) + " → " + item_num[i];
					// The check comes after appending, so at most seven lines (indices 0 to 6) are
					// shown.
					if(i > 5){
						break;
					}
				}
				m_ItemTextObj.GetComponent<Text>().text = item_text;
            }
            else
            {
                m_ItemTextObj.SafeSetActivate(false);
            }
        }
    }
	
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
		// and the background is shown.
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
		// Grows the frame by m_OpenSpeed per FSM step until it passes the designed height, then
		// clamps to that height.
		m_Popup_Now_size += m_OpenSpeed;
		m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x,m_Popup_Now_size); 

		//--------------------------------------
		// Openの状態判定
		//--------------------------------------
		//already open it than set its size
		if(m_Frame.sizeDelta.y > m_Popup_Default_height){
			// The clamp hides the overshoot. SWITCH_1 ends the open loop and SWITCH_2 repeats this
			// step.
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
		// Shrinks by m_OpenSpeed per step until the height falls below the start height, then
		// clamps to it.
		m_Popup_Now_size -= m_OpenSpeed;
		m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x,m_Popup_Now_size); 

		//--------------------------------------
		// Closeの状態判定
		//--------------------------------------
		// もし先にPlayMakerが始まるなら、PlaymakerSendEventにする。FSMでも使っている時
		if(m_Frame.sizeDelta.y < m_Popup_Start_size){
			m_Frame.sizeDelta = new Vector2(m_Frame.sizeDelta.x, m_Popup_Start_size); 
			// The popup is hidden before the event is sent. The event goes to the assigned FSM if
			// there is one, otherwise to _PlayMakerFSM.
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
		// The current frame height becomes the open target when it is above the start height, so a prior SetFrameH call is kept.
		m_Popup_Now_size = m_Popup_Start_size;
		if (m_Frame.sizeDelta.y > m_Popup_Start_size) { m_Popup_Default_height = m_Frame.sizeDelta.y; }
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
		// An empty atlas name leaves the title image unchanged. An unmatched sprite name leaves
		// the image with a null sprite.
		if(string.IsNullOrEmpty(titleAtlasName) == false) {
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
		// Sets both the target and the current height, so the frame changes size immediately.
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
		// The caller's action runs before the sound and the close animation.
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
		// This path skips the close animation and sends SWITCH_3 directly to _PlayMakerFSM.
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
