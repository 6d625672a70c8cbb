//=========================================================================================
///,@summary  車庫画面のシーン
///メインロビーから呼ばれる
//=========================================================================================
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// Drives the garage screen through its PlayMaker FSM. Every server request reports back through
/// Notify, which stores the reply in m_ConnectInfo. The Action_* polling methods send once, guarded
/// by m_FsmInvokeInit, then return false until a reply of their own type is stored. On entry, Start
/// requests user items, and Notify chains GetItem, GetDeckInfo, GetCard, the shed model load and
/// GetMuseum before sending TRANSITION.
/// </summary>
[DisallowMultipleComponent]
//=====================================
/// <summary> 車庫画面用クラス </summary>
//=====================================
public class cSceneGarage : cScene
{
	//=======================================================================.
	//	定数定義.
	//=======================================================================.
	public const int TRAIN_INFO_MAX = 5; //デッキの最大数.

	// エラーコード
	public const int API_ERROR = 23000;

	// アニメーションロード数の未使用値
	private const int ANIMATION_LOAD_COUNT_NONE = -1;

	// サブシーン種別
	private enum eAllocationType
	{
		/// <summary>
		/// These values are written into the FSM int "AllocationSwitcher" before "GOTO" is sent.
		/// Home is 0, matching the value Start writes, and Challenge is 6.
		/// </summary>
		Home = 0,
		Garage,
		Green,
		Diary,
		Avatar,
		Menu,
		Challenge,
	}
	/// <summary>
	/// Holds the FSM's "AllocationSwitcher" variable, fetched once in Start. Writing Value changes
	/// the FSM's own variable. While it is null, ProcGotoEvent does nothing.
	/// </summary>
	private FsmInt m_AllocateValue = null;

	//=======================================================================.
	//	各画面表示時に使用する情報.
	//=======================================================================.
	[Header("車庫画面用")]
	[SerializeField] private cTinyPopup popup;
	/// <summary>
	/// SetModel creates a child named "Model" under this object each time it builds the remodel
	/// train model.
	/// </summary>
	[SerializeField] private GameObject m_RemodelingModel = null;
	/// <summary>
	/// Target of the material card icon bind in AnimetionObj. When it is unassigned, no load is
	/// counted, so Update only waits for the animation.
	/// </summary>
	[SerializeField] private GameObject m_RemodelingCardObj = null;
	[SerializeField] private Image m_RemodelingFrameObj = null;
	[SerializeField] private Image m_RemodelingMaterialFrameObj = null;
	/// <summary>
	/// Receives the item sprite chosen by MstSelectData.str_step in AnimetionObj.
	/// </summary>
	[SerializeField] private Image m_RemodelingMaterialObj = null;

	/// <summary>
	/// On the first GetCard reply after Start, a cModelAutoBind is added here to load the shed
	/// model.
	/// </summary>
	[SerializeField] private GameObject m_GarageHomeBGObj = null;
	/// <summary>
	/// Shows owned card count over storage size; for example, 42 owned cards and StorageMax 100
	/// display "42/100".
	/// </summary>
	[SerializeField] private Text m_GarageHomeUserCardNum = null;

	[SerializeField] private GameObject m_GarageRemodelingBGObj = null;

	/// <summary>
	/// Bottom hint text. It needs a Text component to show anything; a cTweenAlpha on it is
	/// optional and drives the fade.
	/// </summary>
	[SerializeField] private GameObject m_Explane = null;

	/// <summary>
	/// Filled and wired by OnUIMaskPopup.
	/// </summary>
	[SerializeField] private cGaragePopup m_GaragePopup = null;
	/// <summary>
	/// Its PlayMakerFSM receives "TRANSITION" when the right button of the garage popup is pressed.
	/// </summary>
	[SerializeField] private GameObject m_UIMaskCanvas = null;

	[Header("チュートリアル関連")]
	[SerializeField,Tooltip("操作クラス")] private cLobbyTutorialController m_TutorialController = null;

	private float m_MoveStop = 0.0f;
	private int login_bonus_id;
	private int m_train_random;

	[SerializeField, Tooltip("")] private Text m_DeckNumber = null;

	// 内部処理用
	private cConnectInfo m_ConnectInfo = new cConnectInfo();
	/// <summary>
	/// Id returned by PlayCoroutine for the polling action in progress, and passed to
	/// IsFirstActionCoroutine. It is set back to -1 once an action finishes its reply handling.
	/// </summary>
	private int m_NowCoroutineId = -1;
	/// <summary>
	/// Shared by Action_DeckInfo, Action_CardEvolution, Action_CardInfo and Action_RetirementInfo.
	/// When true, the next pass sends that action's request; it is cleared right after sending and
	/// set true again once the reply is handled.
	/// </summary>
	private bool m_FsmInvokeInit = true;

	private GameObject[] m_train = new GameObject[TRAIN_INFO_MAX];
	/// <summary>
	/// -1 means idle. AnimetionObj sets it to 0 and adds one per started icon load, and each load
	/// callback subtracts one. Update acts only when it is exactly 0.
	/// </summary>
	private int m_RemodelAnimationLoadCount = -1;

	/// <summary>
	/// The scene's existing "UpdownUI" object, or a new instance created in Start. Its child
	/// "UpdownUI" holds the cUISetting refreshed after coin changes. The effects hide it and
	/// OnState4 shows it again.
	/// </summary>
	private GameObject m_UpdownUI = null;
	/// <summary>
	/// Loading indicator parented under SceneMain/PopupArea. Action_DeckInfo shows it, and it is
	/// hidden on an API error or on the next GetCard reply.
	/// </summary>
	private GameObject m_ConnectingObject = null;

	/// <summary>
	/// Loaded from Resources in Start. A missing prefab leaves this null, and
	/// OnPlaySEOk/OnPlaySECancel then return without playing.
	/// </summary>
	private GameObject m_SoundPrefabOk = null;
	private GameObject m_SoundPrefabCancel = null;

	/// <summary>
	/// Owned by this scene. SetModel destroys the previous instance before creating the next one,
	/// so only one model sits under m_RemodelingModel.
	/// </summary>
	private GameObject m_RemodelingModelData = null;           // ロードしたプレハブ

	/// <summary>
	/// Reset to false in Start. The first GetCard reply loads the shed model and sets it true;
	/// later GetCard replies send "TRANSITION" directly.
	/// </summary>
	private bool m_IsInitialize = false;                       // ロビーからGarageに入ったときの初期化フラグ

	// 説明
	private enum eExplaneType
	{
		LongPress,              // 長押し説明
		Train,                  // 電車情報
	}
	/// <summary>
	/// Together with m_ExplaneForward, steps through the four-state hint cycle in OnChangeExplane.
	/// </summary>
	private eExplaneType m_ExplaneType;
	private bool m_ExplaneForward;

	//=======================================================================.
	//	webview in 説明文
	//=======================================================================.
	[Header("webview")]
	[SerializeField] private RectTransform m_rtWebViewTgt = null;
	[SerializeField] private Text m_WebViewTitle = null;
	[SerializeField] private GameObject m_WebViewObj = null;
	/// <summary>
	/// Built in OnWebViewTitle and read by OnWebViewOpen, so a title must be chosen before opening.
	/// </summary>
	private string m_WebURL;

    //引退時のデッキ取得用フラグ.
    bool m_bDeckApiConection = true;
    //デッキ編成処理用変数.
    private int m_SendConnectDeckIdx = 1;  //送信先デッキID

    /// <summary>
    /// Play id of the voice currently started by playVoice, set from its play event. -1 means there
    /// is nothing to stop.
    /// </summary>
    private int m_SoundResult = -1;
	/// <summary>
	/// Card ids of the last retirement request joined with no separator; for example, ids 12 and 34
	/// give "1234". It is used only in the behaviour log.
	/// </summary>
	private string train_log = "";

	//=======================================================================.
	//	合成時のエフェクト情報.
	//=======================================================================.
	[SerializeField] private GameObject m_SynthesisEffect;
	/// <summary>
	/// Holds the children "Canvas/train_base", "Canvas/train_mate", "Canvas/train_synthesis" and
	/// "Canvas/item" that SetRemodelingEffect fills.
	/// </summary>
	[SerializeField] private GameObject m_RemodelingEffect;

	//-------------------------------------------------------------------------
	/// <summary>
	/// 開始処理
	/// </summary>
	//-------------------------------------------------------------------------
	protected override void Start()
	{
		// The base scene setup runs before anything here uses _PlayMakerFSM.
		base.Start();

		// Ok Cancelの効果音のプレハブ ロード
		m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		// Resources.Load with "as GameObject" gives null for a missing or non-GameObject asset,
		// which the sound handlers check.
		m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

		// チュートリアル時に使用するクラスを取得
		if ( cSystem.PrefMgr.UserData.Basic.AreaType == (int)cnEast_West.cnEast_West_Define.EAST ) {
			// Only for the EAST area is the serialized controller replaced by the one on the child
			// "TutorialArea2"; otherwise the inspector value stays.
			m_TutorialController = transform.Find( "TutorialArea2" ).GetComponent<cLobbyTutorialController>();
		}

		// UpdownUIが呼び出されていない場合呼び出す
		GameObject oUpDown = GameObject.Find ("UpdownUI");
		// Reuses an UpdownUI already present in the scene, so returning to the garage does not
		// stack a second copy.
		if (oUpDown == null) {
			oUpDown = GameObject.Instantiate (Resources.Load<GameObject> ("Prefab/UI/UpdownUI"));
		}
		m_UpdownUI = oUpDown;

		//既存のプレイメーカーFSMから値を持ってくる.
		if (null != _PlayMakerFSM && null == m_AllocateValue) {
			// The null check fetches the reference only once. Setting 0 (Home) gives the FSM a
			// defined starting value.
			m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt( "AllocationSwitcher" );
			m_AllocateValue.Value = 0;
		}

		m_ConnectingObject = GameObject.Instantiate (Resources.Load<GameObject> ("Prefab/UI/Connecting"));
		m_ConnectingObject.SetActive (false);
		// worldPositionStays false keeps the prefab's local layout under the popup area.
		m_ConnectingObject.transform.SetParent(GameObject.Find("SceneMain/PopupArea").transform, false);

		// ■ Connectコルーチンが呼ばれない場合、別途呼ぶ
		// ユーザアイテム取得
		cSystem.ServerMgr.Connect_GetUserItem( this, cSystem.PrefMgr.UserData.Basic.UserId );

		// サウンド
		cSystem.ChangeSound(this, cSystem.eBgmType.Home);

		// ログ送信
		cSystem.SetBehaviorLog(cCSVManager.eLogArea.GarageScene_001, "車庫：遷移", false);
		// Makes the first GetCard reply of this visit load the shed model instead of transitioning
		// at once.
		m_IsInitialize = false;
	}

	// Update is called once per frame
	protected override void Update()
	{

		base.Update();

		// After all icon loads of AnimetionObj finish, this waits until layer 0 of the
		// "remodeling" Animator has played once (normalizedTime 1 or more). Resetting to -1 makes
		// "TRANSITION" fire only once per effect.
		if ( m_RemodelAnimationLoadCount == 0 ) {
			// The Animator is looked up by object name on every frame while waiting.
			Animator anim = GameObject.Find("remodeling").GetComponent<Animator>();
			if ( anim.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f ) {
				_PlayMakerFSM.SendEvent("TRANSITION");
				m_RemodelAnimationLoadCount = -1;
			}
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// デイリーミッションの確認判定
	/// </summary>
	//-------------------------------------------------------------------------
	public void CheckDailyMission()
	{
		// A cleared daily mission takes the FSM branch "SWITCH_2"; otherwise it takes "SWITCH_1".
		if ( cSystem.IsDailyMissionClear() ) {
			TransitionFSM("SWITCH_2");
		} else {
			TransitionFSM("SWITCH_1");
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 次のチュートリアルへ
	/// </summary>
	//-------------------------------------------------------------------------
	public void TransitionTutorial()
	{
		// This does nothing when no controller is assigned or it is not playing, so FSM actions
		// can call it unconditionally.
		if ( m_TutorialController && m_TutorialController.IsPlaying() ) {
			m_TutorialController.TransitionNext( "TRANSITION", true );
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 次のチュートリアルへ_指定コマンド実行
	/// </summary>
	//-------------------------------------------------------------------------
	public void TransitionTutorial(string transition_name)
	{
		if ( m_TutorialController && m_TutorialController.IsPlaying() ) {
			m_TutorialController.TransitionNext(transition_name, true);
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 現在チュートリアルプレイメーカーが動いているか確認.
	/// </summary>
	//-------------------------------------------------------------------------
	public bool IsPlayingTutorial()
	{
		// The Unity object truth test also treats a destroyed controller as absent and returns
		// false.
		return m_TutorialController ? m_TutorialController.IsPlaying() : false;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// シーン切り替え
	/// </summary>
	//-------------------------------------------------------------------------
	public void OnSceneChangeMain()
	{
		cSystem.SceneCtrl.LoadScene("Main", true, true, false);
	}

	public void OnSceneChangeTitle()
	{
		cSystem.SceneCtrl.LoadScene("Title", true, true, false);
	}

	public void OnSceneChangeMainGame()
	{
		cSystem.SceneCtrl.LoadScene("Maingame", true, true, false);
	}

	public void OnSceneChangeGarage()
	{
		cSystem.SceneCtrl.LoadScene("Garage", true, true, false);
	}

	public void OnGotoDailyMission()
	{
		cSystem.SceneCtrl.LoadLevel( "DailyMission", true );
	}

	/// <summary>
	/// Routes the FSM to a sub screen. The deck type variable is cleared first, the target type is
	/// written, and then "GOTO" is sent. This does nothing before Start has fetched the switcher or
	/// without an FSM.
	/// </summary>
	private void ProcGotoEvent( eAllocationType type )
	{
		if ( !_PlayMakerFSM || null == m_AllocateValue )
		{
			return;
		}

		//デッキナンバーリセットする.
		SetValueFSM("CheckDeckType", 0);

		//一度送る
		m_AllocateValue.Value = (int)type;
		// The value must be written before the event, because the FSM reads AllocationSwitcher
		// when it handles "GOTO".
		_PlayMakerFSM.SendEvent("GOTO");
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 編成チュートリアルの送信処理
	/// </summary>
	//-------------------------------------------------------------------------
	private void OnCheckTutorial()
	{
		// The equip tutorial starts only while it is not recorded as finished. The controller is
		// activated before jumping to its "EQUIP" transition.
		if ( m_TutorialController && !cSystem.PrefMgr.SaveData.IsTutorialFinished( Library.Common.cnxDefine.eTutorialType.Equip ) ) {
			m_TutorialController.SafeSetActivate( true );
			m_TutorialController.TransitionNext( "EQUIP" );
		}
	}
	//-------------------------------------------------------------------------
	/// <summary>
	/// 改良チュートリアルの送信処理
	/// </summary>
	//-------------------------------------------------------------------------
	private void OnCheckRemodelTutorial()
	{
		// This is the same pattern as the equip check, keyed on the Enhance tutorial and its
		// "ENHANCE" transition.
		if ( m_TutorialController && !cSystem.PrefMgr.SaveData.IsTutorialFinished( Library.Common.cnxDefine.eTutorialType.Enhance ) ) {
			m_TutorialController.SafeSetActivate( true );
			m_TutorialController.TransitionNext( "ENHANCE" );
		}
	}
	//-------------------------------------------------------------------------
	/// <summary>
	/// 合成チュートリアルの送信処理
	/// </summary>
	//-------------------------------------------------------------------------
	private void OnCheckSynthesisTutorial()
	{
		// This is the same pattern again, keyed on the Synthesis tutorial and its "SYNTHESIS"
		// transition.
		if ( m_TutorialController && !cSystem.PrefMgr.SaveData.IsTutorialFinished( Library.Common.cnxDefine.eTutorialType.Synthesis ) ) {
			m_TutorialController.SafeSetActivate( true );
			m_TutorialController.TransitionNext( "SYNTHESIS" );
		}
	}
	//-------------------------------------------------------------------------
	/// <summary>
	/// デッキ編成のFSM
	/// </summary>
	//-------------------------------------------------------------------------
	public void Action_Connection()
    {
		//ログ送信
		cSystem.SetBehaviorLog(cCSVManager.eLogArea.GarageScene_002, "編成：遷移", false);

        //デッキ登録情報を取得
        cSystem.ServerMgr.Connect_GetDeckInfo( this, cSystem.PrefMgr.UserData.Basic.UserId);
    }

	public void Action_ToSetDeckInfo()
	{
		// Starts the deck save loop. m_SendConnectDeckIdx is 1-based, so the loop begins with the
		// first deck unless a previous run left it elsewhere.
		m_NowCoroutineId = PlayCoroutine( Action_DeckInfo );
	}
	//
	//	デッキ編成
	//
	public bool Action_DeckInfo()
	{
		// Sends the five card ids of one deck; the 1-based deck index maps to DeckSaveData[index -
		// 1]. For example, deck 2 reads DeckSaveData[1].train_card_ids[0..4].
		if ( m_FsmInvokeInit ) {
            cGrageOrganization2 cntlr = GetComponent<cGrageOrganization2>();

			cSystem.ServerMgr.Connect_SaveDeckInfo(this, cSystem.PrefMgr.UserData.Basic.UserId, m_SendConnectDeckIdx,
                                cntlr.DeckSaveData[m_SendConnectDeckIdx-1].train_card_ids[0], 
                                cntlr.DeckSaveData[m_SendConnectDeckIdx-1].train_card_ids[1], 
                                cntlr.DeckSaveData[m_SendConnectDeckIdx-1].train_card_ids[2], 
                                cntlr.DeckSaveData[m_SendConnectDeckIdx-1].train_card_ids[3], 
                                cntlr.DeckSaveData[m_SendConnectDeckIdx-1].train_card_ids[4]);            
            // The indicator stays visible until the error branch or a later GetCard reply hides
            // it.
            m_ConnectingObject.SetActive(true);
            m_FsmInvokeInit = false;
		}

        // Returns false on every pass until Notify stores a reply.
        if (m_ConnectInfo.Data == null) {
            return false;
        }

	    // A stored reply of another type is left alone, and the method keeps returning false.
	    if (m_ConnectInfo.Data is cServerConnectManager.cReceiveSaveDeckInfo) {
            cServerConnectManager.cReceiveSaveDeckInfo devInfoPkt = (m_ConnectInfo.Data as cServerConnectManager.cReceiveSaveDeckInfo);

            // On API_ERROR the reply is reset and m_FsmInvokeInit is set back to true, so the next
            // pass of this coroutine resends; the deck index is rewound to 1 so a later
            // attempt starts from the first deck.
            if (devInfoPkt.result == API_ERROR)
            {
                m_ConnectingObject.SetActive(false);
                m_SendConnectDeckIdx = 1;
                m_ConnectInfo.Reset();
                m_FsmInvokeInit = true;

                _PlayMakerFSM.SendEvent("ERROR");
                return true;
            }
            // Clearing the reply stops the next deck's pass from reading this one.
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                // 次のデッキ編成への移行準備
	            var organization = GetComponent<cGrageOrganization2>();
                //ログ追加
	            cSystem.SetBehaviorLog ( cCSVManager.eLogArea.GarageScene_004, "編成：編成完了_deck[" + m_SendConnectDeckIdx + "]、train[" + organization.DeckSaveData[m_SendConnectDeckIdx - 1].train_card_ids[0] + "、" + organization.DeckSaveData[m_SendConnectDeckIdx - 1].train_card_ids[1] + "、" + organization.DeckSaveData[m_SendConnectDeckIdx - 1].train_card_ids[2] + "、" + organization.DeckSaveData[m_SendConnectDeckIdx - 1].train_card_ids[3] + "、" + organization.DeckSaveData[m_SendConnectDeckIdx - 1].train_card_ids[4] + "、", false );

                // Re-arms the send so the next coroutine pass issues a new request.
                m_FsmInvokeInit = true;

                // Saves decks 1 to 3 in turn: after deck 1 it moves to 2 and starts a new
                // coroutine, and likewise from 2 to 3. After deck 3 the index goes back to 1 and
                // the deck list is fetched again.
                if (m_SendConnectDeckIdx !=3 ) {
                    ++m_SendConnectDeckIdx;
                    m_NowCoroutineId = PlayCoroutine(Action_DeckInfo);
                    return true;
                }

                m_SendConnectDeckIdx = 1;
                m_NowCoroutineId = -1;
                // Notify handles this reply by storing the decks and requesting the card list.
                // Once m_IsInitialize is set, that card reply sends "TRANSITION".
                cSystem.ServerMgr.Connect_GetDeckInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
            }
            return true;
        }
		return false;
	}
	//-------------------------------------------------------------------------
	/// <summary>
	/// 合成のFSM
	/// </summary>
	//-------------------------------------------------------------------------
	public void Action_ToCardEvolution()
	{
		//ログ送信
		cSystem.SetBehaviorLog(cCSVManager.eLogArea.SynthesisScene_006, "合成：実行_train[" + cSystem.MstSelectData.card_id + "、" + cSystem.MstMaterialData.card_id + "]", false);

		// The log records the selected and material card ids before the request is sent.
		m_NowCoroutineId = PlayCoroutine( Action_CardEvolution );
	}

	/// <summary>
	/// カード合成
	/// </summary>
	public bool Action_CardEvolution()
	{
		// The two owned-card ids, touched card first and material second, go to the server with
		// the evolution id.
		if (m_FsmInvokeInit) {
			if (cSystem.PrefMgr.UserData.Basic != null && cSystem.MstSelectData != null && cSystem.CardSortList != null) {
				int[] baseId = new int[2] { cSystem.TouchCardListId, cSystem.MaterialTouchIdx };
				cSystem.ServerMgr.Connect_CardEvolution( this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.EvolutionId, baseId );
			} else {
				// Without user, selection or sort data, no request is sent and the FSM moves on.
				// m_FsmInvokeInit still becomes false.
				TransitionFSM("TRANSITION");
			}
			m_FsmInvokeInit = false;
		}

		// The type test is false for a null reply, so no separate null check is needed.
		if (m_ConnectInfo.Data is cServerConnectManager.cReceiveCardEvolution) {
			cServerConnectManager.cReceiveCardEvolution connectInfoPkt = (m_ConnectInfo.Data as cServerConnectManager.cReceiveCardEvolution);
            if (connectInfoPkt.result == API_ERROR)
            {
                _PlayMakerFSM.SendEvent("ERROR");
                return true;
            }
			m_ConnectInfo.Reset();

			// 合成結果のカードを所持カードに追加
			cSystem.PrefMgr.UserData.AddUserCard(connectInfoPkt.train_card_data);

			// After the merged card is added locally, the museum data is refreshed. Its reply in
			// Notify stores the list and sends "TRANSITION".
			if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
				m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                // 博物館情報取得
                cSystem.ServerMgr.Connect_GetMuseum(this, cSystem.PrefMgr.UserData.Basic.UserId);
            }
			return true;
		}
		return false;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// カード改造のFSM
	/// </summary>
	//-------------------------------------------------------------------------
	public void Action_ToSetCardInfo()
	{
		//ログ送信
		cSystem.SetBehaviorLog(cCSVManager.eLogArea.RemodelingScene_002, "改造：遷移", false);
		m_NowCoroutineId = PlayCoroutine( Action_CardInfo );
	}

	/// <summary>
	/// カード改造
	/// </summary>
	public bool Action_CardInfo()
	{
		if ( m_FsmInvokeInit ) {
			// The request carries the touched card, the material index and MstSelectData's item id
			// and quantity.
			if ( cSystem.PrefMgr.UserData.Basic != null && cSystem.MstSelectData != null && cSystem.CardSortList != null ) {
				cSystem.ServerMgr.Connect_SaveDeckRemodelingInfo( this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.TouchCardListId, cSystem.MaterialTouchIdx, cSystem.MstSelectData.str_item_id, cSystem.MstSelectData.str_item_quantity );
			} else {
				TransitionFSM("TRANSITION");
			}
			m_FsmInvokeInit = false;
		}

		if (m_ConnectInfo.Data is cServerConnectManager.cReceiveSaveDeckRemodelingInfo) {
			cServerConnectManager.cReceiveSaveDeckRemodelingInfo connectInfoPkt = (m_ConnectInfo.Data as cServerConnectManager.cReceiveSaveDeckRemodelingInfo);

            if (connectInfoPkt.result == API_ERROR)
            {
                _PlayMakerFSM.SendEvent("ERROR");
                return true;
            }
			m_ConnectInfo.Reset();

			if( !IsFirstActionCoroutine( m_NowCoroutineId ) )
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;

				// Finds the owned card being remodelled by its user card id and logs its rank
				// change as (rank - 1, rank).
				cServerConnectManager.cReceiveGetCard.cTrainCardGetData oSetData = null;
				for( int i = 0 ; i < cSystem.PrefMgr.UserData.UserCard.Data.Length ; ++i ) {
					if ( cSystem.PrefMgr.UserData.UserCard.Data[ i ].user_train_card_id == cSystem.TouchCardListId ) {
						oSetData = cSystem.PrefMgr.UserData.UserCard.Data[ i  ];

                        cSystem.SetBehaviorLog(cCSVManager.eLogArea.RemodelingScene_004, "改造；終了_train[" + oSetData.train_card_id + "]trainlevel[" + (oSetData.rank - 1) + "," + (oSetData.rank) + "]", false);
                        break;
					}
				}

                // 改造対象のカード情報取得
                cServerConnectManager.cTrainCardData oCard = cSystem.DatabaseMgr.GetTrainInfo(oSetData.train_card_id);

                // 所持コインを減らす
                cSystem.PrefMgr.UserData.Basic.Coin -= oCard.str_coin_quantity;

                //ログ追加
                cSystem.SetBehaviorLog(cCSVManager.eLogArea.RemodelingScene_005, "改造：実行_train[" + cSystem.TouchCardListId + "]item[" + cSystem.MstSelectData.str_item_id + "、" + cSystem.MstSelectData.str_item_quantity + "]coin[" + oCard.str_coin_quantity + "]", false);

                // Refreshes the top bar after the local coin total drops.
                m_UpdownUI.transform.Find("UpdownUI").GetComponent<cUISetting>().SetTopUI();

				// クライアント保持の消費指定アイテム側も更新する.
				for( int i = 0 ; i < cSystem.PrefMgr.UserData.UserItem.Data.Length ; ++i ) {
					// Subtracts the used quantity from the first matching item so the client copy
					// mirrors the server. For example, 10 owned with 3 required leaves 7.
					if ( cSystem.PrefMgr.UserData.UserItem.Data[ i ].item_id == oCard.str_item_id ) {
						cSystem.PrefMgr.UserData.UserItem.Data[ i ].item_num -= oCard.str_item_quantity;
						break;
					}
				}

				// Only the reply handled on a non-first coroutine pass advances the FSM.
				_PlayMakerFSM.SendEvent("TRANSITION");
			}
			return true;
		}
		return false;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// アニメーション状態
	/// </summary>
	//-------------------------------------------------------------------------
	private void AnimetionObj()
	{
		// The counter starts at 0 and grows by one per icon load started below. If no load starts,
		// it stays 0 and Update waits only for the animation.
		m_RemodelAnimationLoadCount = 0;

		if ( cSystem.MstMaterialData != null) {
			// D4 pads to four digits: card_id 12 gives "train_card_icon_0012".
			string strCardID = "train_card_icon_" + cSystem.MstMaterialData.card_id.ToString("D4");

			if ( m_RemodelingCardObj ) {
				++m_RemodelAnimationLoadCount;

				var oGraphicAutoBind = cGraphicAutoBind.Create( m_RemodelingCardObj, "traincard/traincard_icon_list/" + strCardID, strCardID );
				oGraphicAutoBind.OnLoadFinished = () =>
					{
						--m_RemodelAnimationLoadCount;
					};
			}
		}

		if (cSystem.MstSelectData != null && m_RemodelingMaterialObj) {
			string strCardName = "Texture/Item/item_";
            // Steps 1 to 4 select an item sprite. Any other step leaves the bare prefix, and
            // Resources.Load then gives a null sprite.
            switch(cSystem.MstSelectData.str_step){
                case 1:
                    strCardName += "power_01";
                    break;

                case 2:
                    strCardName += "move_up_01";
                    break;

                case 3:
                    strCardName += "power_02";
                    break;

                case 4:
                    strCardName += "move_up_02";
                    break;
            }
			m_RemodelingMaterialObj.sprite = Resources.Load<Sprite> (strCardName);
		}

		// ↓アニメーションのSE
		var oSE = new GameObject( "RemodelEffect_SoundSE" );
        var cs = oSE.AddComponent<cPlaySound>();
        cs.AssetBundleName = "scene/s_l_init";
        cs.SoundName = "se54";
        cs.RegisterPitch = 1.0f;
		cs.IsRegisterLoop = false;
        cs.RegisterVolume = 0.3f;
		cs.IsFinishedDestroy = true;
        cs.SetPlayEvent( id => { } );
        cs.Play();

		// UpdownUIをのける
		m_UpdownUI.SafeSetActivate( false );
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 合成エフェクト
	/// </summary>
	//-------------------------------------------------------------------------
	public void SetSynthesisEffect()
	{
		// Resolves master data for both chosen owned cards by scanning the user card list for
		// their user card ids. The scan must run before the two Remove calls below.
		cServerConnectManager.cTrainCardData oMatTrainData = null;
		cServerConnectManager.cTrainCardData oBaseTrainData = null;
		// ユーザーカードからカードIDを求める
		foreach (cServerConnectManager.cReceiveGetCard.cTrainCardGetData data in cSystem.PrefMgr.UserData.UserCard.Data)
		{
			if (cSystem.TouchCardListId == data.user_train_card_id)
			{
				oMatTrainData = cSystem.DatabaseMgr.GetTrainInfo(data.train_card_id);
			}
			if (cSystem.MaterialTouchIdx == data.user_train_card_id)
			{
				oBaseTrainData = cSystem.DatabaseMgr.GetTrainInfo(data.train_card_id);
			}
		}

		// The smaller of the two steps is used; for example, steps 3 and 2 give 2.
		int iStep = oMatTrainData.str_step;
		if (iStep > oBaseTrainData.str_step)
		{
			iStep = oBaseTrainData.str_step;
		}

		// 合成用
		cServerConnectManager.cCardEvolutions oCardEvolutions = cSystem.DatabaseMgr.GetCardEvolutionDstCardId(oMatTrainData.card_id, oBaseTrainData.card_id);
		// The evolution target card comes from the pair's destination card id at that step.
		cServerConnectManager.cTrainCardData oEvolutionCard = cSystem.DatabaseMgr.GetEvolutionCard(oCardEvolutions.dst_card_id, iStep);

		string assetBundlePath = "traincard/traincard/";
		string cardID = "train_card_";

		// The three effect slots get the two source cards and the result card, by four-digit card
		// id.
		var graBind1 = cGraphicAutoBind.Create( m_SynthesisEffect.Child( "train_mate" ), assetBundlePath + cardID + oMatTrainData.card_id.ToString( "D4" ), cardID + oMatTrainData.card_id.ToString( "D4" ) );
		graBind1.OnLoadFinished = () =>
			{

			};
		var graBind2 = cGraphicAutoBind.Create( m_SynthesisEffect.Child( "train_base" ), assetBundlePath + cardID + oBaseTrainData.card_id.ToString( "D4" ), cardID + oBaseTrainData.card_id.ToString( "D4" ) );
		graBind2.OnLoadFinished = () =>
			{

			};
		var graBind3 = cGraphicAutoBind.Create( m_SynthesisEffect.Child( "train_synthesis" ), assetBundlePath + cardID + oEvolutionCard.card_id.ToString( "D4" ), cardID + oEvolutionCard.card_id.ToString( "D4" ) );
		graBind3.OnLoadFinished = () =>
			{

			};

		m_UpdownUI.SafeSetActivate( false );

		// 合成に使ったカードを削除
		cSystem.PrefMgr.UserData.UserCard.Remove( cSystem.TouchCardListId );
		// Both consumed cards are removed locally only after their data has been read above.
		cSystem.PrefMgr.UserData.UserCard.Remove( cSystem.MaterialTouchIdx );

		TransitionFSM("TRANSITION");
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 改良エフェクト
	/// </summary>
	//-------------------------------------------------------------------------
	public void SetRemodelingEffect()
	{
		// 改良用
		cServerConnectManager.cTrainCardData trainData = cSystem.MstSelectData;

		// 合成素材、ベースカード
		cServerConnectManager.cTrainCardData baseCardData = cSystem.MstMaterialData;

		string assetBundlePath = "traincard/traincard/";
		string cardID = "train_card_";

		// The base and result slots both show MstSelectData's card, and the mate slot shows
		// MstMaterialData's icon.
		var graBind1 = cGraphicAutoBind.Create( m_RemodelingEffect.Child( "Canvas/train_base" ), assetBundlePath + cardID + trainData.card_id.ToString( "D4" ), cardID + trainData.card_id.ToString( "D4" ) );
		graBind1.OnLoadFinished = () =>
			{

			};
		var graBind2 = cGraphicAutoBind.Create( m_RemodelingEffect.Child( "Canvas/train_mate" ), "traincard/traincard_icon_list/" + cardID + "icon_" + baseCardData.card_id.ToString( "D4" ), cardID + "icon_" + baseCardData.card_id.ToString( "D4" ) );
		graBind2.OnLoadFinished = () =>
			{

			};
		var graBind3 = cGraphicAutoBind.Create( m_RemodelingEffect.Child( "Canvas/train_synthesis" ), assetBundlePath + cardID + trainData.card_id.ToString( "D4" ), cardID + trainData.card_id.ToString( "D4" ) );

		graBind3.OnLoadFinished = () =>
			{

			};

		if( cSystem.MstSelectData != null )
		{
			// The item sprite path is built from the selected card's str_item_id.
			string itemPath = "Texture/Item/item_" + cSystem.MstSelectData.str_item_id;
			Image image1 = m_RemodelingEffect.GetComponentInChild<Image>( "Canvas/item" );
			image1.sprite = Resources.Load<Sprite>( itemPath );
		}

		m_UpdownUI.SafeSetActivate( false );

		// The FSM advances right after the binds are created, without waiting for their loads.
		TransitionFSM("TRANSITION");
	}

	private void OnState4()
	{
		// Shows the top bar again after the effects hid it.
		m_UpdownUI.SafeSetActivate( true );
	}
	//-------------------------------------------------------------------------
	/// <summary>
	/// 改良エフェクト用の列車をセット
	/// </summary>
	//-------------------------------------------------------------------------
	private void SetModel()
	{
		if(m_RemodelingModel != null && cSystem.MstSelectData != null)
		{
			if( m_RemodelingModelData ) {
				// DestroyImmediate removes the old model in this frame, before the replacement is
				// created.
				DestroyImmediate( m_RemodelingModelData );
			}

			m_RemodelingModelData = new GameObject( "Model" );
			m_RemodelingModelData.SafeSetParent( m_RemodelingModel );
			var oModelAutoBind = m_RemodelingModelData.GetComponent<cModelAutoBind>();
			if( oModelAutoBind ) {
				DestroyImmediate( oModelAutoBind );
			}

			oModelAutoBind = m_RemodelingModelData.AddComponent<cModelAutoBind>();
			// The bundle path comes from the selected card through TRAIN.PathAB.MDL, and the asset
			// name from its model_name.
			oModelAutoBind.AssetBundleName = TRAIN.PathAB.MDL( cSystem.MstSelectData );
			oModelAutoBind.AssetName = cSystem.MstSelectData.model_name;
			oModelAutoBind.IsResetTransform = true;
		}
	}

    //-------------------------------------------------------------------------
    /// <summary>
    /// 引退のFSM
    /// </summary>
    //-------------------------------------------------------------------------
    public void Remoning_Action_Connection()
    {
		//ログ送信
		cSystem.SetBehaviorLog(cCSVManager.eLogArea.RetirementScene_002, "引退：遷移", false);
		// Polls for the deck list used by the retirement screen.
		m_NowCoroutineId = PlayCoroutine(Remoning_Api_Connect);
    }
    //-------------------------------------------------------------------------
    /// <summary>
    /// 引退のFSM
    /// </summary>
    //-------------------------------------------------------------------------
    public bool Remoning_Api_Connect()
    {
        // This method has its own send flag, so it does not touch m_FsmInvokeInit.
        if (m_bDeckApiConection) {
            cSystem.ServerMgr.Connect_GetDeckInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
            m_bDeckApiConection = false;
        }

        if (m_ConnectInfo.Data == null) {
            return false;
        }

        // Notify has already stored these decks and chained a card fetch. This stores the same
        // reply again.
        if (m_ConnectInfo.Data is cServerConnectManager.cReceiveGetDeckInfo) {
            cServerConnectManager.cReceiveGetDeckInfo deckInfo = (m_ConnectInfo.Data as cServerConnectManager.cReceiveGetDeckInfo);

            // クライアント情報直接保存
            cSystem.PrefMgr.UserData.InitDeckData(deckInfo);
            Debug.Log("[INFO] デッキ取得完了");

            m_ConnectInfo.Reset();
            // The flag is re-armed only on a non-first pass, so the next call fetches afresh.
            if (!IsFirstActionCoroutine(m_NowCoroutineId)) {
                m_NowCoroutineId = -1;
                m_bDeckApiConection = true;
            }
            return true;
        }
        return false;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 列車の引退
    /// </summary>
    public void Action_ToSetRetirementInfo()
    {
        m_NowCoroutineId = PlayCoroutine( Action_RetirementInfo );
    }
    public bool Action_RetirementInfo()
    {
        if ( m_FsmInvokeInit ) {
            if ( cSystem.PrefMgr.UserData.Basic != null ) {
                // The array has one entry per selected card; an empty selection sends an empty
                // array.
                int[] Select = new int[cSystem.SelectCardDataList.Count];
                train_log = "";
                for ( int i = 0; i < cSystem.SelectCardDataList.Count; i++ ) {
                    Select[ i ] = cSystem.SelectCardDataList[ i ].user_train_card_id;
                    train_log += Select[i];
                }
                cSystem.ServerMgr.Connect_SaveDeckSaleInfo(this, cSystem.PrefMgr.UserData.Basic.UserId, Select );
            } else {
                TransitionFSM( "TRANSITION" );
            }
            m_FsmInvokeInit = false;
        }

        if ( m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveSaveDeckSaleInfo ) {
            cServerConnectManager.cReceiveSaveDeckSaleInfo connectInfoPkt = ( m_ConnectInfo.Data as cServerConnectManager.cReceiveSaveDeckSaleInfo );

            if(connectInfoPkt.result == API_ERROR)
            {
                _PlayMakerFSM.SendEvent("ERROR");
                return true;
            }
            m_ConnectInfo.Reset();

            if( !IsFirstActionCoroutine( m_NowCoroutineId )) {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                // Logged before the assignment below so the old coin value is still readable.
                cSystem.SetBehaviorLog(cCSVManager.eLogArea.RetirementScene_004, "引退：実行_train[" + train_log + "] coin [" + cSystem.PrefMgr.UserData.Basic.Coin + " -> "
                + connectInfoPkt.point + "]", false);
                // 直接情報操作
                cSystem.PrefMgr.UserData.Basic.Coin = connectInfoPkt.point;
                m_UpdownUI.transform.Find("UpdownUI").GetComponent<cUISetting>().SetTopUI();
                // Refreshes the top bar, then advances the FSM.
                _PlayMakerFSM.SendEvent( "TRANSITION" );
            }
            return true;
        }
        return false;
    }

	//-------------------------------------------------------------------------
	/// <summary>
	/// 開始
	/// </summary>
	//-------------------------------------------------------------------------
	public void StartTransition()
	{
		// Only Challenge maps to its own sub screen; Home and every other value go to Home.
		switch( cSystem.MainTransition )
		{
		case Library.Common.cnxDefine.eMainTransition.Home:
			ProcGotoEvent( eAllocationType.Home );
			break;

		case Library.Common.cnxDefine.eMainTransition.Challenge:
			ProcGotoEvent( eAllocationType.Challenge );
			break;

		default:
			ProcGotoEvent( eAllocationType.Home );
			break;

		}

		// Cleared to None after use, so a later call without a new value falls to Home.
		cSystem.MainTransition = Library.Common.cnxDefine.eMainTransition.None;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 博物館画面へ行くボタンを押した場合の処理
	/// </summary>
	//-------------------------------------------------------------------------
	public void Museum_Action_Connection()
	{
		//ログ送信
		cSystem.SetBehaviorLog(cCSVManager.eLogArea.MuseumScene_001, "博物館：遷移", false);
		// The museum reply is handled in Notify, which stores the list and sends "TRANSITION".
		cSystem.ServerMgr.Connect_GetMuseum(this, cSystem.PrefMgr.UserData.Basic.UserId);
	}

	/// <summary>
	/// ロビー画面に戻る
	/// </summary>
	public void OnGotoHome()
	{
		cSystem.SceneCtrl.LoadLevel("Main", true);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	///	通知受付用
	/// </summary>
	/// <param name="subject"> 通知したオブジェクト </param>
	/// <returns>通知を受け入れたかどうか</returns>
	//-------------------------------------------------------------------------
	public override bool Notify( cMonoBehaviourEx subject )
	{
		// ※cServerConnectManager用の通知
		if (subject != null && subject.SubjectData != null) {
			// Each queued entry from the server manager is processed in order.
			if (subject is cServerConnectManager) {
				for (int i = 0; i < subject.SubjectData.Count(); ++i) {
					switch (subject.SubjectData[i].Command) {
					case Library.Common.cnxDefine.eSendType.ConnectFinished:     // コネクト成功
							// 情報の保存
						m_ConnectInfo.Type     = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
						m_ConnectInfo.Data     = subject.SubjectData[i].Argument[1];
						m_ConnectInfo.IsConnect= (bool)subject.SubjectData[i].Argument[2];

						// コネクトタイプごとの後処理
						switch (m_ConnectInfo.Type)
						{
							case cServerConnectManager.eConnectType.GetItem:         // 所持アイテム
								cServerConnectManager.cReceiveGetItem oGetUserItemData = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetItem;

								// クライアント情報直接保存
								cSystem.PrefMgr.UserData.InitUserItem(oGetUserItemData);
								// Continues the entry chain: items, then decks.
								cSystem.ServerMgr.Connect_GetDeckInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
								break;
							case cServerConnectManager.eConnectType.GetDeckInfo:     // デッキ情報の呼び出し
                                cServerConnectManager.cReceiveGetDeckInfo deckInfo = (m_ConnectInfo.Data as cServerConnectManager.cReceiveGetDeckInfo);

                                // クライアント情報直接保存
                                cSystem.PrefMgr.UserData.InitDeckData(deckInfo);
                                Debug.Log("[INFO] デッキ取得完了");
								// Every GetDeckInfo reply comes through here, including those
								// requested by Action_DeckInfo and Remoning_Api_Connect. Each one
								// leads to a card fetch.
								cSystem.ServerMgr.Connect_GetUserTrainCard(this, cSystem.PrefMgr.UserData.Basic.UserId);
								break;
							case cServerConnectManager.eConnectType.GetCard:         // 現在所持のカード情報を取得し終る
								cServerConnectManager.cReceiveGetCard oGetUserCardData = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetCard;

								// クライアント情報保存用
								cSystem.PrefMgr.UserData.InitUserCard(oGetUserCardData);

								// The card reply ends the loading indicator started by the deck
								// save.
								m_ConnectingObject.SetActive( false );

								m_GarageHomeUserCardNum.text = cSystem.PrefMgr.UserData.UserCard.Data.Length + "/" + cSystem.PrefMgr.UserData.Basic.StorageMax;

								if(!m_IsInitialize)
								{
									// 車庫モデルの読み込み
									cModelAutoBind modelBind = m_GarageHomeBGObj.AddComponent<cModelAutoBind>();
									modelBind.AssetBundleName = "scene/s_l_init";
									modelBind.AssetName = "train_shed2";
									modelBind.IsResetTransform = true;
									// The museum fetch waits for the shed model load, so
									// "TRANSITION" follows only after the model is ready.
									modelBind.OnLoadFinished = () => {
										cSystem.ServerMgr.Connect_GetMuseum(this, cSystem.PrefMgr.UserData.Basic.UserId);
									};

									m_IsInitialize = true;
								}
								else
								{
									TransitionFSM( "TRANSITION" );
								}
								break;
							case cServerConnectManager.eConnectType.GetMuseum:
								cServerConnectManager.cReceiveGetMuseum data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetMuseum;
								// Needs a cMuseum component on this same object.
								GetComponent<cMuseum>().SetMuseumList(data);
								cSystem.PrefMgr.UserData.MusiumData = data;

								TransitionFSM( "TRANSITION" );
								break;
						}
						break;
					case Library.Common.cnxDefine.eSendType.ConnectError:        // コネクトエラー
						// Connect errors, timeouts and server errors all use one popup: OK retries
						// the last request and Cancel sends "TRANSITION". Without a popup, nothing
						// happens.
						if (popup != null) {
							// OKで再通信、キャンセルでロビーへ戻る
							popup.Open(null, () => {
								cSystem.ServerMgr.RetryLastConnect();
								}, () => {
									TransitionFSM( "TRANSITION" );
									}, null);
						}
						break;
					case Library.Common.cnxDefine.eSendType.ConnectTimeOut:      // コネクト失敗:タイムアウト
						if (popup != null) {
							// OKで再通信、キャンセルでロビーへ戻る
							popup.Open(null, () => {
								cSystem.ServerMgr.RetryLastConnect();
								}, () => {
									TransitionFSM( "TRANSITION" );
									}, null);
						}
						break;
					case Library.Common.cnxDefine.eSendType.ServerError:         // サーバーエラー
						if (popup != null) {
							// OKで再通信、キャンセルでロビーへ戻る
							popup.Open(null, () => {
								cSystem.ServerMgr.RetryLastConnect();
								}, () => {
									TransitionFSM( "TRANSITION" );
									}, null);
						}
						break;
					}
				}
			}
			//ロビーの初期ロード処理.
			else if(subject is cSceneGarage){
				for (int i = 0; i < subject.SubjectData.Count(); ++i) {
					Library.Common.cnxDefine.eSendType subjectCommand = subject.SubjectData [i].Command;
					// Only GetAssetBundle entries are handled. Argument[0] is the loaded object,
					// and an AudioSource on it is registered with the audio manager.
					if ( subjectCommand != Library.Common.cnxDefine.eSendType.GetAssetBundle ) {
						continue;
					}

					GameObject subjectLoadObj = subject.SubjectData [i].Argument [0] as GameObject;
					if ( subjectLoadObj != null ) {
						AudioSource audioSource = subjectLoadObj.GetComponent<AudioSource> ();
						if ( audioSource != null ) {
							// A source whose name starts with "bgm" also switches to the Main
							// snapshot, enables the listener and starts as BGM with zero fades.
							if ( audioSource.name.StartsWith ( "bgm" ) ) {
								cSystem.AudioMgr.ChangeSnapshot ( cAudioManager.eSnapshot.Main, 0.0f );
								cSystem.AudioMgr.ActiveListener ( true );

								cSystem.AudioMgr.RegisterDirect ( audioSource );
								cSystem.AudioMgr.PlayBGM ( audioSource.name, 0.0f, 0.0f );
							} else {
								cSystem.AudioMgr.RegisterDirect ( audioSource );
							}
						}
					}
				}
			}
			//アセット情報の非同期処理後に走る処理.
			else if(subject is cAssetBundleManager){
				// Bundles loaded through the asset bundle manager get the same audio handling as
				// the self-notification above.
				for (int i = 0; i < subject.SubjectData.Count(); ++i) {
					Library.Common.cnxDefine.eSendType subjectCommand = subject.SubjectData [i].Command;
					if ( subjectCommand != Library.Common.cnxDefine.eSendType.GetAssetBundle ) {
						continue;
					}

					GameObject subjectLoadObj = subject.SubjectData [i].Argument [0] as GameObject;
					if ( subjectLoadObj != null ) {
						AudioSource audioSource = subjectLoadObj.GetComponent<AudioSource> ();
						if ( audioSource != null ) {
							if ( audioSource.name.StartsWith ( "bgm" ) ) {
								cSystem.AudioMgr.ChangeSnapshot ( cAudioManager.eSnapshot.Main, 0.0f );
								cSystem.AudioMgr.ActiveListener ( true );

								cSystem.AudioMgr.RegisterDirect ( audioSource );
								cSystem.AudioMgr.PlayBGM ( audioSource.name, 0.0f, 0.0f );
							} else {
								cSystem.AudioMgr.RegisterDirect ( audioSource );
							}
						}
					}
				}
			}
		}
		// The base handler always runs, and its result is returned.
		return base.Notify( subject );
	}
	public void OnPlaySEOk()
	{
		// エラー確認
		if( m_SoundPrefabOk == null ) {
			return;
		}

		// 生成
		var objSound = GameObject.Instantiate( m_SoundPrefabOk );
		var audioSourceOne = objSound.GetComponent<AudioSource>();

		cSystem.AudioMgr.Play(audioSourceOne);
	}

	public void OnPlaySECancel()
	{
		// エラー確認
		if( m_SoundPrefabCancel == null ) {
			return;
		}
		// 生成
		var objSound = GameObject.Instantiate( m_SoundPrefabCancel );
		var audioSourceOne = objSound.GetComponent<AudioSource>();

		cSystem.AudioMgr.Play(audioSourceOne);
	}

	public void OnUIMaskPopup()
	{
		// The FSM is captured so the popup's right button can send it "TRANSITION".
		var pmFsm = m_UIMaskCanvas.GetComponent<PlayMakerFSM>();

		string title = string.Empty;
		string message = string.Empty;

		title   = "警告";
		message = "編集中のデッキがあります。\n\n編集を決定するには決定ボタン\nもしくは戻るボタンで\nデッキの変更を決定してください。";

		// Header fields are passed empty; the title is written directly to the child
		// "Title/TitleText". Only the right button is enabled.
		m_GaragePopup.SetPopupData( string.Empty, string.Empty, message );
		m_GaragePopup.transform.GetComponentInChild<Text>( "Title/TitleText" ).text  = title;
		m_GaragePopup.SetRightButtonInfo( true, () => { pmFsm.SendEvent( "TRANSITION" ); } );
		m_GaragePopup.SetLeftButtonInfo(  false, null);
	}

	public void OnExplaneInitialize()
	{
		// 下部アナウンス初期化
		if( m_Explane == null ) {
			Debug.LogWarning( "デッキ編成時の下部に表示する文言のオブジェクトが設定されていません" );
			return;
		}

		var txtExplane = m_Explane.GetComponent<Text>();
		if( txtExplane != null ) {
			// Alpha is set to 0 so the first tween starts from invisible.
			txtExplane.color = new Color( txtExplane.color.r, txtExplane.color.g, txtExplane.color.b, 0.0f );
		}

		m_ExplaneType = eExplaneType.LongPress;
		m_ExplaneForward = false;
		// Starts from the long press hint with Forward false.
		ChangeExplane();
	}

	public void OnChangeExplane()
	{
		if( m_Explane == null ) {
			return;
		}

		// タイプ切り替え
		switch( m_ExplaneType ) {
		// Each call first flips Forward to true on the same hint, and the next call moves to the
		// other hint with Forward false. The cycle runs LongPress/false, LongPress/true,
		// Train/false, Train/true and back.
		case eExplaneType.LongPress:			// 長押し説明
			if( m_ExplaneForward == false ) {
				m_ExplaneForward = true;
			} else {
				m_ExplaneType = eExplaneType.Train;
				m_ExplaneForward = false;
			}
			break;
		case eExplaneType.Train:			// 電車説明
			if( m_ExplaneForward == false ) {
				m_ExplaneForward = true;
			} else {
				m_ExplaneType = eExplaneType.LongPress;
				m_ExplaneForward = false;
			}
			break;
		}
		ChangeExplane();
	}

	private void ChangeExplane()
	{
		if( m_Explane == null ) {
			return;
		}
		Text txtExplane = m_Explane.GetComponent<Text>();
		if( txtExplane == null ) {
			return;
		}

		switch( m_ExplaneType ) {
		case eExplaneType.LongPress:
			txtExplane.text = "アイコン長押しで詳細表示";
			break;
		case eExplaneType.Train:
			txtExplane.text = "快速・特急・新幹線をデッキ編成できます。";
			break;
		}

		var tween = m_Explane.GetComponent<cTweenAlpha>();
		if( tween != null ) {
			// The tween is enabled before Play, and Forward selects the play direction.
			tween.enabled = true;
			tween.Play( m_ExplaneForward ); 
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// WebViewタイトル切り替え
	/// </summary>
	//-------------------------------------------------------------------------
	public void OnWebViewTitle( int type )
	{
		// Titles are indexed by type 0 to 4. Types 0 to 2 append a help path to the domain, and
		// types 3 and 4 keep the bare domain.
		string[]			titlets =	{
											"改良",
											"改良",
											"改良",
											"改良",
											"合成",
										};

		m_WebURL = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
		switch( type )
		{
		case 0:
			m_WebURL += CVal.WV_HELP_REMODELING;
			break;
		case 1:
			m_WebURL += CVal.WV_HELP_SYNTHESIS;
			break;
		case 2:
			m_WebURL += CVal.WV_HELP_GARAGE3;
			break;
		}

		m_WebViewTitle.text = titlets[ type ];
		m_WebViewObj.SafeSetActivate( true );
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// WebViewオープン
	/// </summary>
	//-------------------------------------------------------------------------
	public void OnWebViewOpen()
	{
		// Opens whatever URL the last OnWebViewTitle call built.
		cWebViewController2.OpenWebView( m_rtWebViewTgt, m_WebURL );
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// WebViewクローズ
	/// </summary>
	//-------------------------------------------------------------------------
	public void OnWebViewClose()
	{
		cWebViewController2.CloseWebView( m_rtWebViewTgt );
	}

	/// <summary>
	/// ボイスを再生
	/// </summary>
	/// <param name="_id">プレイヤー＝０、ガイド=１</param>
	private void playVoice( int _id, int delay )
	{
		// Asset names derive from the id; for example, id 1 gives bundle "voice/voice_1" and sound
		// "voice_1".
		float  volume = 0.5f;
		string assetBandleName = "voice/voice_"+_id;
		string soundName = "voice_"+_id;
		bool isLoop = false;

		// Stopで鳴っている音を消すので、アイコンは必ずStopしておく
		if (m_SoundResult != -1) {
			cSystem.AudioMgr.Stop(m_SoundResult);
		}
		
		m_SoundResult = -1;
		GameObject oSE = new GameObject("Sound_Voice");
		cPlaySound cs = oSE.AddComponent<cPlaySound>();
		cs.AssetBundleName = assetBandleName;
		cs.SoundName = soundName;
		cs.RegisterPitch = 1.0f;
		cs.IsRegisterLoop = isLoop;
		cs.IsFinishedDestroy = true;
		cs.RegisterVolume = volume;
		// The delay is passed through unchanged to cPlaySound.
		cs.Delay = delay;
		cs.AddPlayEvent(id => { m_SoundResult = id; });
		cs.Play();
	}

	//=======================================================================.
	//	接続管理用クラス.
	//=======================================================================.
	private sealed class cConnectInfo
	{
		//-------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		//-------------------------------------------------------------------------
		public cConnectInfo()
		{
			// A new instance starts with no reply and IsConnect true.
			Reset();
		}

		/// <summary>
		/// Type is not cleared by Reset, so it keeps the last reply's type.
		/// </summary>
		public cServerConnectManager.eConnectType Type { get; set; }
		public object Data { get; set; }
		public bool IsConnect { get; set; }

		//-------------------------------------------------------------------------
		/// <summary>
		/// リセット
		/// </summary>
		//-------------------------------------------------------------------------
		public void Reset()
		{
			// A null Data is the "no reply yet" state that the polling methods test.
			Data = null;
			IsConnect = true;
		}
	}
}
