/*
 * Runs the multiplayer matching screen: it builds and publishes Photon room and player properties,
 * shows the four seat panels, and fills empty seats with NPCs before a match starts. Room settings
 * live in cRoomParam instances: setNowRoomParam and OnRule edit them locally, and
 * setSelectRoomParam rebuilds them from a joined room's properties. Update polls the player count
 * and a 60-second countdown, and the leader sends TRANSITION to the PlayMaker FSM when the
 * countdown completes. StartGame picks NPCs and seats in a way every client can repeat from the
 * shared room data, then asks the server to start the mission. Notify handles the server's reply
 * and loads the main game scene or raises an FSM error event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Library.Common;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

// マルチプレイ用の画面を担当するクラス
public class cMultiParty : cMonoBehaviourEx {
	public const int NPC_ID_BASE = 241;

	/// <summary>
	/// Seconds the matching countdown starts from; CreateRoom sets it, and SetMatchBlockerText
	/// prints it with G2, so 60f shows as "60".
	/// </summary>
	public const float COUNTDOWN_DURATION = 60f;
	/// <summary>
	/// Lobby root found in Awake; Notify searches under it for the connecting overlay and the error
	/// popups.
	/// </summary>
	private GameObject m_TopObj;

	private PhotonView m_PhotonView;
	protected PlayMakerFSM m_PmFsm = null;

	/// <summary>
	/// Last Photon player count seen by CheckPlayerNum, so its checks run once per change rather
	/// than every frame; LeaveRoom sets it back to 0 so the next room counts afresh.
	/// </summary>
	private int m_PrevPlayerCnt = 0;


	private bool m_bMultiStarting;

	[Header("マルチプレイ部屋表示関連")]
	[SerializeField, Tooltip("部屋詳細パネル")]
	cMultiPartyRoomCell Waiting_Panel;

	[SerializeField] private GameObject m_MatchingBlockerUI;
	[SerializeField] UnityEngine.UI.Text m_CountdownText;
	[SerializeField] GameObject m_BackButton;

	[SerializeField, Tooltip("マルチプレイ部屋表示 プレイヤー")]
	private List<cMultiPartyPlayerObj> Player = new List<cMultiPartyPlayerObj>();

	/// <summary>
	/// Exposes the same list object as Player, not a copy; index i is seat panel i, and the code
	/// indexes it 0 to 3.
	/// </summary>
	public List<cMultiPartyPlayerObj> pPlayer {
		get { return this.Player; }
	}

	[Header("各ポップアップ画面関連")]
	[SerializeField, Tooltip("対戦ルール設定")]
	cSelectPopup Setting_Rule;

	/// <summary>
	/// Settings in effect; after setNowRoomParam, ChangeParam or ShowRoomParamCancel this and
	/// m_pRoomParam_Cashe point to one instance, so a write through either field shows in both.
	/// </summary>
	public cRoomParam m_pRoomParam_Now = new cRoomParam();
	private cRoomParam m_pRoomParam_Cashe = new cRoomParam();


	private int[] m_RPCGetChk = new int[4];
	public int m_nNowChangePlayer;
	public int platinumRank { get; set; }

	public static readonly string[] RULE_NAME = new string[] { "スコアアタック", "スピードアタック", "コインアタック" };

	public static readonly string[] COMPETITION_NAME = new string[] {
		"フリーマッチ",
		"初級ランクマッチ",
		"中級ランクマッチ",
		"上級ランクマッチ",
		"超級ランクマッチ"
	};

	/// <summary>
	/// Display strings that run parallel to ITURN_LIST; ShowRoomParamInit uses ITURN_LIST[0], which
	/// is 5 turns.
	/// </summary>
	public static readonly string[] TURN_LIST = { "5", "8", "10", "15", "20" };

	public static readonly int[] ITURN_LIST = { 5, 8, 10, 15, 20 };
	public static readonly string[] LIMITED_NAME = new string[] { "ランダム", "制限ナシ", "制限アリ" };
	/// <summary>
	/// 車両制限 (m_nLimited): bit flags of the barred card types; none set is no limit.
	/// </summary>
	public enum eMULTI_LIMITED {
		eMULTI_LIMITED_NONE = 0,
	}


	/// <summary>
	/// Holds a room's settings; the RoomInfo constructor reads the keys CreateRoom writes, with
	/// "Rank" holding the platinum rank and "BaseRank" the user rank.
	/// </summary>
	public class cRoomParam {
		public string m_sPassword;
		public int m_nRule;
		public int m_nCompetition;
		public int _numTurn;
		public int m_nLimited;
		public int m_Beginner;
		public int m_Id;
		public int m_Adhock;
		public bool m_boostEffect;
		public string m_RandomTable;
		public int m_PlatinumRank;
		public int m_Rank;
		/// <summary>
		/// Three entries; OnMatchmakingAddAI and RPC_AddAI write the AI type at playerCount - 1
		/// when they add an NPC.
		/// </summary>
		public int[] m_Player = new int[3];
		/// <summary>
		/// Seat permutation: StartGame moves list entry i to seat m_Shuffle[i].
		/// </summary>
		public int[] m_Shuffle = new int[] { 0, 1, 2, 3 };
		public int[] m_EffectItem = new int[4];
		public int[] m_BoostItem = new int[4];

		public cRoomParam() {
		}

		/// <summary>
		/// Every key read here must exist with exactly the cast type, or the cast throws;
		/// "Password" is not read, so setSelectRoomParam copies it afterwards.
		/// </summary>
		public cRoomParam(RoomInfo roominfo) {
			m_nRule = (int)roominfo.CustomProperties["Rule"];
			m_nCompetition = (int)roominfo.CustomProperties["Competition"];
			_numTurn = (int)roominfo.CustomProperties["TurnNum"];
			m_nLimited = (int)roominfo.CustomProperties["Limited"];
			m_Shuffle = (int[])roominfo.CustomProperties["PlayerShuffle"];
			m_Beginner = (int)roominfo.CustomProperties["Beginner"];
			m_Id = (int)roominfo.CustomProperties["ID"];
			m_Adhock = (int)roominfo.CustomProperties["Adhock"];
			m_EffectItem = (int[])roominfo.CustomProperties["EffectItem"];
			m_boostEffect = (bool)roominfo.CustomProperties["BoostEffect"];
			m_BoostItem = (int[])roominfo.CustomProperties["BoostItem"];
			m_RandomTable = (string)roominfo.CustomProperties["RandomTable"];
			m_PlatinumRank = (int)roominfo.CustomProperties["Rank"];
			m_Rank = (int)roominfo.CustomProperties["BaseRank"];
		}
	}

	/// <summary>
	/// Enum order from NONE = 0 to N = 6; a platinumRank equal to N makes the room a beginner room
	/// in ShowRoomParamInit and BeginnerCheck.
	/// </summary>
	public enum ePLATINUM_TYPE : int {
		NONE = 0,
		G,
		S,
		A,
		B,
		C,
		N,
	}

	public enum eLimitType : int {
		Exp,
		LExp,
		SExp,
		Checkin,

		UnderRank,
		OverRank,
	}

	void Awake()
	{
		// Caches the components here, before Start runs, so the FSM and PhotonView are set before
		// any handler uses them.
		m_PhotonView = this.GetComponent<PhotonView>();
		m_PmFsm = this.GetComponent<PlayMakerFSM>();
		m_TopObj = GameObject.Find("SceneLobby");
	}


	// Use this for initialization
	void Start() {
		m_PhotonView = this.GetComponent<PhotonView>();
		m_PrevPlayerCnt = 0;
	}

	private bool m_TimerSynced;
	private Timer m_CountdownTimer = new Timer();

	// Update is called once per frame
	void Update() {
		CheckPlayerNum();

		// Seconds left on the countdown; the password check below uses it, so a password room
		// whose countdown reads zero still runs the block.
		float seconds = m_CountdownTimer.GetTime();

		if(m_pRoomParam_Now.m_sPassword.Length == 0 || seconds == 0f) { // Don't check matchmaking timer for password rooms
			if(PhotonNetwork.inRoom) {
				// An empty label once the countdown completes; otherwise the whole seconds left,
				// padded to two digits, so 7.4 shows as "07".
				m_CountdownText.text = m_CountdownTimer.HasCompleted() ? string.Empty : m_CountdownTimer.GetTime().ToString("00");
				// Advances the countdown once per frame while in a room; guests only move from the
				// value the leader last sent.
				m_CountdownTimer.Update();

				// Auto-start after countdown
				if(m_CountdownTimer.HasCompleted() && m_PmFsm.Fsm.ActiveStateName.Equals("Matching") && cSystem.MultiPlayMgr.IsMultiLeader && !cSystem.MultiPlayMgr.IsMultiSolo) {
					// Only the leader of a real multiplayer room, not a solo run, moves the FSM
					// on, and only from the "Matching" state, so this fires once per match.
					m_PmFsm.SendEvent("TRANSITION");
				}

				// The back button stays usable until the countdown has completed on a timer that
				// came from the leader; a guest whose timer was never synced can always leave.
				m_BackButton.SetActive(!m_CountdownTimer.HasCompleted() || !m_TimerSynced);
			}
		}
	}

	public void OnClickStartMulti()
	{
		// Resets the timer and sets it to 0 instead of COUNTDOWN_DURATION, so Update's auto-start
		// check can pass without waiting out the full countdown.
		m_CountdownTimer.Reset();
		m_CountdownTimer.Set(0);
	}

	#region OfflineManager

	/// <summary>
	/// Runs every frame from Update, but past the guards it acts only on the master client and only
	/// when the room's player count has changed since the last call.
	/// </summary>
	public void CheckPlayerNum() {
		if(!PhotonNetwork.connected) {
			return;
		}

		if(!PhotonNetwork.inRoom) {
			return;
		}

		if(!PhotonNetwork.isMasterClient) {
			return;
		}

		if(m_PrevPlayerCnt == PhotonNetwork.playerList.Length) {
			return;
		}

		m_PrevPlayerCnt = PhotonNetwork.playerList.Length;

		int PlayerNum = PhotonNetwork.playerList.Length;
		int NeedPlayerNum = 2;

		if(VELDANIA.MstEvent != null) {
			NeedPlayerNum = VELDANIA.MstEvent.needed_player;
		}

			// This branch is reached only by a master client that is not the multi leader; in the
			// "WaitingStart" state it sends CANCEL to the FSM.
			if(cSystem.MultiPlayMgr.IsMultiLeader == false) {
				// 自分がオーナーではなく、部屋画面で一人になったときキャンセル音を鳴らす
				if(m_PmFsm.Fsm.ActiveStateName.Equals("WaitingStart")) {
					m_PmFsm.SendEvent("CANCEL");
				}
			}
	}


	#endregion OfflineManager


	#region オンライン通信処理

	public void CreateRoomInit() {
		//ランダムマッチングしないで作った場合はここで作成メニューから作る場合もある
		CreateRoom();
	}

	// オンライン通信処理
	public void CreateRoom() {
		//チーム対戦か個人戦かで人数を変えたり相手によって設定変えたり
		string[] lobbyList = new string[] {
			"Owner",
			"Rank",
			"BaseRank",
			"Rule",
			"Competition",
			"TurnNum",
			"Limited",
			"Password",
			"Avatar",
			"Honor",
			"PlayerShuffle",
			"Beginner",
			"ID",
			"Adhock",
			"EffectItem",
			"BoostEffect",
			"BoostItem",
			"RandomTable",
		};

		string Name = "null";
		string[] DeckInfo = null;
		string CardHolding = null;
		if(cSystem.PrefMgr.UserData.Basic != null) {
			Name = cSystem.PrefMgr.UserData.Basic.Name;
		}

		if(cSystem.PrefMgr.UserData.Basic != null) {
			// Each deck becomes an underscore-joined list of master card IDs; for train_card_ids
			// {12, 0, 7}, where user card 12 has train_card_id 305 and 7 is not owned, the string
			// is "305_0_0".
			DeckInfo = new string[cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length];
			CardHolding = string.Empty;

			// デッキは全部送りつける
			for(int i = 0; i < cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length; i++) {
				DeckInfo[i] = string.Empty;
				for(int j = 0; j < cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids.Length; j++) {
					if(j > 0) {
						DeckInfo[i] += "_";
					}

					int cardId = 0;
					// A zero slot and a user card ID with no match both give 0, so every deck
					// string keeps one entry per slot.
					if(cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j] != 0) {
						int num = Array.FindIndex(cSystem.PrefMgr.UserData.UserCard.Data,
							(cServerConnectManager.cReceiveGetCard.cTrainCardGetData cur) =>
							{
								return cur.user_train_card_id == cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j];
							});
						if(num >= 0) {
							cServerConnectManager.cReceiveGetCard.cTrainCardGetData cTrainCardGetData = cSystem.PrefMgr.UserData.UserCard.Data[num];
							if(cTrainCardGetData != null) {
								cardId = cTrainCardGetData.train_card_id;
							}
						}
					}

					DeckInfo[i] += cardId.ToString();
				}
			}

			// モンスターカードの所持数送信
			for(int i = 0; i < cSystem.PrefMgr.UserData.UserCard.Data.Length; i++) {
				if(i > 0) {
					CardHolding += "_";
				}
				CardHolding += cSystem.PrefMgr.UserData.UserCard.Data[i].train_card_id.ToString();
			}

			// Servers at version 1.1.8 or later also get BaseRank, the three deck strings and the
			// card list; indexing DeckInfo[0..2] needs at least three saved decks.
			if(cVersionCheck.CheckVersionTarget("1.1.8", cSystem.m_serverVersion) >= 0) {
				ExitGames.Client.Photon.Hashtable playerProp = new ExitGames.Client.Photon.Hashtable {
					{ "Avatar", cSystem.PrefMgr.UserData.Basic.AvatarFace},
					{ "Rank", platinumRank},
					{ "BaseRank", cSystem.PrefMgr.UserData.Basic.Rank},
					{ "Victory", 0},
					{ "Battle", 0},
					{ "ID", cSystem.PrefMgr.UserData.Basic.UserId},
					{ "Ready", false},
					{ "Start", false },

					{ "EffectItem", VELDANIA.EffectItemId},

					{ "Deck1", DeckInfo[0]},
					{ "Deck2", DeckInfo[1]},
					{ "Deck3", DeckInfo[2]},
					{ "CardHolding", CardHolding},

					{ "BoostItem", VELDANIA.BoostItemId},
				};
				PhotonNetwork.SetPlayerCustomProperties(playerProp);
			} else {
				ExitGames.Client.Photon.Hashtable playerProp = new ExitGames.Client.Photon.Hashtable {
					{ "Avatar", cSystem.PrefMgr.UserData.Basic.AvatarFace},
					{ "Rank", platinumRank},
					{ "Victory", 0},
					{ "Battle", 0},
					{ "ID", cSystem.PrefMgr.UserData.Basic.UserId},
					{ "Ready", false},
					{ "Start", false },

					{ "EffectItem", VELDANIA.EffectItemId},

					{ "BoostItem", VELDANIA.BoostItemId},
				};
				PhotonNetwork.SetPlayerCustomProperties(playerProp);
			}
		}

		//ランダムで順番を初期化する
		int[] shuffle = { 0, 1, 2, 3 };
		// Sorting by fresh GUIDs gives a random permutation of seats 0 to 3; it is stored as
		// "PlayerShuffle" so every client seats players the same way in StartGame.
		shuffle = shuffle.OrderBy(i => Guid.NewGuid()).ToArray();

		//プレイ時のアイテム状態
		m_pRoomParam_Now.m_EffectItem[0] = VELDANIA.EffectItemId;
		m_pRoomParam_Now.m_BoostItem[0] = VELDANIA.BoostItemId;

		//ブーストエフェクトを仮で代入
		m_pRoomParam_Now.m_boostEffect = false;
		if(VELDANIA.BoostItemId > 0) {
			m_pRoomParam_Now.m_boostEffect = true;
		}

		m_pRoomParam_Now.m_PlatinumRank = platinumRank;
		m_pRoomParam_Now.m_Rank = cSystem.PrefMgr.UserData.Basic.Rank;

		ExitGames.Client.Photon.Hashtable roomProp = new ExitGames.Client.Photon.Hashtable {
			{ "Owner", cSystem.PrefMgr.UserData.Basic.Name},
			{ "Rank", m_pRoomParam_Now.m_PlatinumRank},
			{ "BaseRank", m_pRoomParam_Now.m_Rank},
			{ "Rule", m_pRoomParam_Now.m_nRule},
			{ "Competition", m_pRoomParam_Now.m_nCompetition},
			{ "TurnNum", m_pRoomParam_Now._numTurn},
			{ "Limited", m_pRoomParam_Now.m_nLimited},
			{ "Password", m_pRoomParam_Now.m_sPassword},

			{ "Avatar", cSystem.PrefMgr.UserData.Basic.AvatarFace},
			{ "Honor", cSystem.PrefMgr.UserData.Basic.TitleHonorId},
			{ "PlayerShuffle", shuffle},
			{ "Beginner", m_pRoomParam_Now.m_Beginner},
			{ "ID", cSystem.PrefMgr.UserData.Basic.UserId},
			{ "Adhock", m_pRoomParam_Now.m_Adhock},

			{ "EffectItem", m_pRoomParam_Now.m_EffectItem},

			{ "BoostEffect", m_pRoomParam_Now.m_boostEffect},
			{ "BoostItem", m_pRoomParam_Now.m_BoostItem},
			{ "RandomTable", m_pRoomParam_Now.m_RandomTable }
		};

		// The room holds four players unless an event session is active and found, in which case
		// the mission's npc_user_num sets the capacity.
		int NeedPlayerNum = 4;
		if(VELDANIA.SessionID != 0) {
			cServerConnectManager.cEventSessions cEventSessions = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.SessionID);
			if(cEventSessions != null) {
				NeedPlayerNum = VELDANIA.MstMission.npc_user_num;
			}
		}

		// The creator starts the countdown itself and counts as synced; guests get their time
		// through RPC_SyncCountdownTimer.
		m_CountdownTimer.Set(COUNTDOWN_DURATION);
		m_TimerSynced = true;

		RoomOptions roomOptions = new RoomOptions {
			IsVisible = true,
			IsOpen = true,
			MaxPlayers = (byte)NeedPlayerNum,
			CustomRoomProperties = roomProp,

			CustomRoomPropertiesForLobby = lobbyList
		};

		// The user ID plus the local time keeps room names distinct for one user across repeated
		// creations.
		string roomName = "Room" + cSystem.PrefMgr.UserData.Basic.UserId + " " + System.DateTime.Now.ToString();
		Debug.Log("CreateRoom Name=" + roomName);

		PhotonNetwork.CreateRoom(roomName, roomOptions, null);
	}

	/// <summary>
	/// In multiplayer the master client first rebuilds its settings from the joined room; in solo
	/// mode the local settings go straight to the manager, with no room data.
	/// </summary>
	public void JoinedRoom() {
		if(cSystem.MultiPlayMgr.IsMultiMode) {
			if(PhotonNetwork.isMasterClient) {
				setSelectRoomParam(PhotonNetwork.room);

				m_PmFsm.SendEvent("MATCHING");
			}
			m_PmFsm.SendEvent("MATCHING");
		} else {
			cSystem.MultiPlayMgr.roomParam = m_pRoomParam_Now;
		}

		ShowMactingParam();
	}

	//プレイヤー名の表示
	public void ShowMactingParam() {
		Waiting_Panel.SetRoomConfirm(m_pRoomParam_Now);

		Debug.Log("プレイヤー名の表示");
		for (int i = 0; i < 4; ++i)
		{
			if (i >= cSystem.MultiPlayMgr.m_pListPlayer.Count)
			{
				if (cSystem.MultiPlayMgr.IsMultiMode)
				{
					Player[i].SetMatchingType(cMultiPartyPlayerObj.eMatchingType.MultiSpace);
				}
				else
				{
					Player[i].SetMatchingType(cMultiPartyPlayerObj.eMatchingType.SoloSpace);
				}
			}
			else if (cSystem.MultiPlayMgr.m_pListPlayer[i].AI == -1)
			{
				if (cSystem.MultiPlayMgr.IsMultiMode)
				{

					if (cSystem.MultiPlayMgr.IsMultiLeader)
					{
						// For the leader, seat 0 is taken to be its own entry and every other
						// human seat is shown as another player.
						if (i == 0)
						{
							//部屋の作成者
							Player[i].SetMatchingType(cMultiPartyPlayerObj.eMatchingType.MultiHost_Mine, cSystem.MultiPlayMgr.m_pListPlayer[i].Player);
						}
						else
						{
							//部屋作成者ではない
							Player[i].SetMatchingType(cMultiPartyPlayerObj.eMatchingType.MultiHost_Other, cSystem.MultiPlayMgr.m_pListPlayer[i].Player);
						}
					}
					else
					{
						// Guests can't rely on seat order, so they find their own entry by
						// comparing the player's "ID" property with their own user ID.
						if ((int)cSystem.MultiPlayMgr.m_pListPlayer[i].Player.CustomProperties["ID"] == cSystem.PrefMgr.UserData.Basic.UserId)
						{
							Player[i].SetMatchingType(cMultiPartyPlayerObj.eMatchingType.MultiGuest_Mine, cSystem.MultiPlayMgr.m_pListPlayer[i].Player);
						}
						else
						{
							Player[i].SetMatchingType(cMultiPartyPlayerObj.eMatchingType.MultiGuest_Other, cSystem.MultiPlayMgr.m_pListPlayer[i].Player);
						}
					}
				}
				else
				{
					if (i == 0)
					{
						Player[i].SetMatchingType(cMultiPartyPlayerObj.eMatchingType.Solo_Mine);
					}
					//それ以外は関係なし
				}
			}
			else
			{
				// NPC seat 0 gets no panel update here; NPC user IDs are stored negated, so the ID
				// is negated again before the NPC lookup.
				if (i > 0)
				{
					Player[i].SetMatchingType(cMultiPartyPlayerObj.eMatchingType.Solo_Other);

					cServerConnectManager.cNpcUserData npc = cSystem.DatabaseMgr.GetNPCInfo(-cSystem.MultiPlayMgr.m_pListPlayer[i].UserID);
					if (npc != null)
					{
						if (Player[i].Name != null)
						{
							Player[i].Name.text = npc.npc_user_name;
						}
						pPlayer[i].Avatar.SetAvatarID(npc.avatar_face_id);
						pPlayer[i].SetRankText(npc.rank);
					}
				}
			}
		}
	}

	//ロビーに入った
	public void JoinRoom() {
		// Only the leader creates a room here; other clients only log.
		if(PhotonNetwork.connected) {
			if(!PhotonNetwork.inRoom) {
				if(cSystem.MultiPlayMgr.IsMultiLeader) {
					CreateRoom();
				}
				Debug.Log("JoinRoom");
			}
		} else {
			// OnDisconnectedが呼ばれないことがあるのでここでカバー
			OnDisconnected();
		}
	}

	public void LeaveRoom() {
		m_PrevPlayerCnt = 0;
		PhotonNetwork.LeaveRoom();
	}

	public void OnDisconnected() {
	}

	/// <summary>
	/// Writes the chosen settings into the current parameters, clears item and boost data for the
	/// new room, and makes a new shared random table; it also resets the countdown and marks it
	/// unsynced.
	/// </summary>
	public void setNowRoomParam(int rule, int competition, int numTrun, int limited, string password, int beginner, int adhock) {
		m_pRoomParam_Now.m_nRule = rule;
		m_pRoomParam_Now.m_nCompetition = competition;
		m_pRoomParam_Now._numTurn = numTrun;
		m_pRoomParam_Now.m_nLimited = limited;
		m_pRoomParam_Now.m_sPassword = password;
		m_pRoomParam_Now.m_Beginner = beginner;
		m_pRoomParam_Now.m_Adhock = adhock;

		// From here m_pRoomParam_Cashe and m_pRoomParam_Now are the same object, so ChangeParam
		// below changes no values.
		m_pRoomParam_Cashe = m_pRoomParam_Now;
		int[] Id = new int[4];
		int[] ItemNum = new int[4];

		//選択された部屋に入る時のアイテム初期化
		m_pRoomParam_Now.m_EffectItem = Id;

		//ブーストエフェクトは初期化
		m_pRoomParam_Now.m_boostEffect = false;

		m_pRoomParam_Now.m_BoostItem = ItemNum;


		ChangeParam();

		// A shuffle of 0 to 99 stored as text such as "57_3_88_..."; it travels as "RandomTable"
		// and lets every client derive the same NPC order in StartGame.
		int[] randomTable = new int[100];
		for(int i = 0; i < randomTable.Length; i++) {
			randomTable[i] = i;
		}
		randomTable = randomTable.OrderBy(i => Guid.NewGuid()).ToArray();
		string randomTableStr = string.Empty;
		for(int i = 0; i < randomTable.Length; i++) {
			if(i > 0) {
				randomTableStr += "_";
			}
			randomTableStr += randomTable[i];
		}
		m_pRoomParam_Now.m_RandomTable = randomTableStr;

		m_CountdownTimer.Reset();
		m_TimerSynced = false;
	}

	/// <summary>
	/// Defaults: rule 0, competition 0, five turns, limit 0, no password, no Adhock, and the
	/// beginner flag set for platinum rank N.
	/// </summary>
	public void ShowRoomParamInit() {
		//これルームに入った初期状態
		setNowRoomParam(0, 0, ITURN_LIST[0], 0, String.Empty, platinumRank == (int)ePLATINUM_TYPE.N ? 1 : 0, 0);
	}

	/// <summary>
	/// Makes the pending settings the current object again, so edits made through the cache field
	/// no longer differ from m_pRoomParam_Now.
	/// </summary>
	public void ShowRoomParamCancel() {
		m_pRoomParam_Cashe = m_pRoomParam_Now;
	}

	//N判定だったら初級者判定
	public void BeginnerCheck() {
		if(platinumRank == (int)ePLATINUM_TYPE.N) {
			m_pRoomParam_Now.m_Beginner = 1;
		} else {
			m_pRoomParam_Now.m_Beginner = 0;
		}
	}

	public void OnOpenSetting_Rule() {
		Setting_Rule.Open(m_pRoomParam_Now.m_nRule, false, OnRule);
	}

	/// <summary>
	/// Writes the chosen rule through the cache, makes the cache current, then moves the FSM on
	/// with SWITCH_1.
	/// </summary>
	public void OnRule(int type) {
		m_pRoomParam_Cashe.m_nRule = type;
		ChangeParam();
		m_PmFsm.SendEvent("SWITCH_1");
	}

	public void ResetText(String stamina) {
		Waiting_Panel.ResetText(stamina);
		m_CountdownText.text = String.Empty;

		// Clears all four seat panels, using the multiplayer empty-slot look for each.
		for (int i = 0; i < 4; ++i)
		{
			Player[i].SetMatchingType(cMultiPartyPlayerObj.eMatchingType.MultiSpace);
		}
	}

	/// <summary>
	/// With custom text, the start button shows only when multi_leader is true; with no text, the
	/// default message gives the needed player count (event value or 4) and the countdown length,
	/// and hides the button.
	/// </summary>
	public void SetMatchBlockerText(string str = "", bool multi_leader = false) {
		int NeedPlayerNum = 4;
		if(VELDANIA.MstEvent != null) {
			NeedPlayerNum = VELDANIA.MstEvent.needed_player;
		}

		if(str.Length > 0) {
			m_MatchingBlockerUI.GetComponentInChild<Text>("Text").text = str;
			m_MatchingBlockerUI.Child("StartButton").SafeSetActivate(multi_leader, false);
		} else {
			m_MatchingBlockerUI.GetComponentInChild<Text>("Text").text = string.Format("ただいまマッチング中です。\n{0}人集まるか、{1:G2}秒経過後に自動的にはじまります。", NeedPlayerNum, COUNTDOWN_DURATION);
			m_MatchingBlockerUI.Child("StartButton").SafeSetActivate(false, false);
		}
	}

	public void ChangeParam() {
		m_pRoomParam_Now = m_pRoomParam_Cashe;
	}

	/// <summary>
	/// Builds two separate instances, so later edits to m_pRoomParam_Now don't reach
	/// MultiPlayMgr.roomParam; the password is set only on the local copy.
	/// </summary>
	public void setSelectRoomParam(RoomInfo roomInfo) {
		cSystem.MultiPlayMgr.roomParam = new cRoomParam(roomInfo);
		m_pRoomParam_Now = new cRoomParam(roomInfo);
        m_pRoomParam_Now.m_sPassword = roomInfo.CustomProperties["Password"].ToString();
	}

	//自分を準備完了させる
	public void SendReadyStamp() {
		// Only sets Ready when it is still false, which avoids sending a property update that
		// changes nothing; "Ready" must already exist, as CreateRoom sets it.
		if(!(bool)PhotonNetwork.player.CustomProperties["Ready"]) {
			// 自分の情報を変更
			PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() {
				{"Ready", true}
			});
		}
	}

	//プレイヤーが退出したことをRPCを通じて全員に伝えます
	public void CloseRoom() {
		// Argument -1 means the whole room is closing; every other client in "WaitingStart" then
		// cancels.
		if(PhotonNetwork.inRoom) {
			m_PhotonView.RPC("RPC_RejectPlayer", PhotonTargets.Others, -1);
		}
	}

	/// <summary>
	/// playerNo is an index into MultiPlayMgr.m_pListPlayer; only the client whose own entry sits
	/// at that index reacts in RPC_RejectPlayer.
	/// </summary>
	public void SendRejectPlayer(int playerNo)
	{
		m_PhotonView.RPC("RPC_RejectPlayer", PhotonTargets.Others, playerNo);
	}

	//マルチスタート
	public void StartGame() {
		// 数合わせをNPCで埋める
		cMultiPlayManager.cMultiPlayer eventDummy = null;
		bool shuffleSeats = true;
		if(VELDANIA.MstEvent != null && GameObject.Find("Event")) {
			// cEvent instance が VELDANIA.MstEvent より信用できそうだから同じ様に
			cEvent ev = GameObject.Find("Event").GetComponent<cEvent>();
			int needFillNPC = 0;
			needFillNPC = VELDANIA.MstEvent.fill_npc;

			// NPC user IDs come from the mission as an underscore-joined list; npcOrder starts as
			// 0..n-1 and is then permuted.
			string[] NPCList = VELDANIA.MstMission.npc_user_ids.Split('_');
			int[] npcOrder = new int[NPCList.Length];

			for(int i = 0; i < NPCList.Length; i++) {
				npcOrder[i] = i;
			}

			// Use same seed as room creator
			for(int i = 0; i < 50; i++) {
				// Fifty swaps driven by characters of the shared m_RandomTable string (their
				// character codes modulo the NPC count), so every client that got the same string
				// picks NPCs in the same order; with three NPCs, step i swaps position i % 3 with
				// the character's code % 3.
				int j = m_pRoomParam_Now.m_RandomTable[i] % npcOrder.Length;
				int k = i % npcOrder.Length;
				int temp = npcOrder[k];
				npcOrder[k] = npcOrder[j];
				npcOrder[j] = temp;
			}

			// ワンフェスのソロプレイ
			if(ev.type == VELDANIA.ワンフェスtype && cSystem.MultiPlayMgr.IsMultiSolo) {
				string v = cSystem.DatabaseMgr.GetMstCommons("ONEFES_SINGLE_FILL_NPC").value;
				int n = 0;
				Int32.TryParse(v, out n);
				// An unparsable or zero setting leaves n at 0, and the default of 2 is used.
				if(n == 0) {
					n = 2; // デフォルトは2
				}

				needFillNPC = n;
			}

			int npcChosen = 0;
			int aiType = 4;
			// Only the shortfall is filled: needFillNPC 4 with 2 humans adds npcOrder[0] and
			// npcOrder[1]; more humans than needed gives 0, not a negative count.
			int num = needFillNPC - cSystem.MultiPlayMgr.m_pListPlayer.Count;
			if(num < 0) {
				num = 0;
			}
			// チャレンジ
			if(ev.type == VELDANIA.頂点type) {
				// 仲間NPCならUserIDが入っている
				int userId = int.Parse(NPCList[npcOrder[0]]);
				// The challenge opponent is kept out of the list during seating and is put at seat
				// 0 after the shuffle, so its place does not depend on m_Shuffle.
				eventDummy = new cMultiPlayManager.cMultiPlayer(null, 0, aiType, -(userId), 0, 0);
			}
			// チャレンジ以外
			else {
				// 数合わせのNPCを追加
				for(int i = 0; i < num; i++) {
					npcChosen++;
					// 仲間NPCならUserIDが入っている
					int userId = int.Parse(NPCList[npcOrder[i]]);
					cMultiPlayManager.cMultiPlayer player = new cMultiPlayManager.cMultiPlayer(null, 0, aiType, -(userId), 0, 0);
					cSystem.MultiPlayMgr.m_pListPlayer.Add(player);
				}
			}

			// 派閥戦は4人で
			if(ev.type == VELDANIA.タッグマッチtype) {
				// Tag matches fill to exactly four, continuing from npcChosen so no NPC is used
				// twice, and keep join order by skipping the seat shuffle.
				shuffleSeats = false;
				for(int i = cSystem.MultiPlayMgr.m_pListPlayer.Count; i < 4; i++) {
					int userId = int.Parse(NPCList[npcOrder[npcChosen]]);
					cMultiPlayManager.cMultiPlayer player = new cMultiPlayManager.cMultiPlayer(null, 0, aiType, -(userId), 0, 0);
					cSystem.MultiPlayMgr.m_pListPlayer.Add(player);

					npcChosen++;
				}
			}
		}

		if(shuffleSeats) {
			//全員を席替えして固定させる
			int[] player = cSystem.MultiPlayMgr.roomParam.m_Shuffle;
			List<cMultiPlayManager.cMultiPlayer> list = cSystem.MultiPlayMgr.m_pListPlayer;
			cMultiPlayManager.cMultiPlayer[] players = new cMultiPlayManager.cMultiPlayer[4];
			for (int i = 0; i < list.Count; i++)
			{
				players[player[i]] = list[i];
			}
			list.Clear();
			for(int i = 0; i < players.Length; i++) {
				if(players[i] != null) {
					list.Add(players[i]);
				}
			}

			if(eventDummy != null) {
				list.Insert(0, eventDummy);
			}

		}

		int multi = 0;
		// Tells the server whether this client runs the match (leader or solo) as 1, or joins it
		// as 0.
		if(cSystem.MultiPlayMgr.IsMultiLeader || cSystem.MultiPlayMgr.IsMultiSolo) {
			multi = 1;
		}

		if(VELDANIA.MstEvent != null) {
			// イベントスタートのサーバ通信
			cSystem.ServerMgr.Connect_EventMissionStart(this,
													   cSystem.PrefMgr.UserData.Basic.UserId,
													   VELDANIA.MstEvent.event_session_id,
													   VELDANIA.MstEvent.challenge_mission_id,
													   VELDANIA.MstEvent.challenge_mission_level_id,
													   multi,
													   VELDANIA.EffectItemId,
													   VELDANIA.BoostItemId);
		} else {
			// 再度残り回数を取得し、残回数を判定する
			VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(VELDANIA.MstMission.challenge_mission_level_id, 
				cSystem.MultiPlayMgr.roomParam.m_nCompetition + 1);

			cSystem.ServerMgr.Connect_StartChallengeMissionInfo(this,
												   cSystem.PrefMgr.UserData.Basic.UserId,
												   cSystem.MultiPlayMgr.roomParam.m_nCompetition+1,
												   VELDANIA.MstMission.challenge_mission_level_id, multi,
												   VELDANIA.EffectItemId,
													VELDANIA.BoostItemId);
		}
	}

	[PunRPC]
	private void SetRandSeed(int randSeed) {
		Debug.Log("RandomSeed:" + randSeed);
		UnityEngine.Random.seed = randSeed;
	}

	[PunRPC]
	public void RPC_StartMutliPlayGame(PhotonMessageInfo info) {
		Debug.Log("Photonイベント受け取り マルチプレイ開始");

		//状態遷移 これを呼ぶとゲーム画面に変わる
		if(cSystem.MultiPlayMgr.IsMultiLeader == false && m_PmFsm.Fsm.ActiveStateName.Equals("Matching")) {
			m_PmFsm.SendEvent("SWITCH_1");
		}
	}

	[PunRPC]
	public void RPC_RejectPlayer(int playerNo, PhotonMessageInfo info)
	{
		Debug.Log(System.Reflection.MethodBase.GetCurrentMethod().Name);

		if (playerNo == -1)
		{
            if(m_PmFsm.Fsm.ActiveStateName.Equals("WaitingStart"))
            {
                m_PmFsm.SendEvent("CANCEL");
            }
		}
		//elseの対戦部屋で消された人がこの部分に入りたくないので
		else if (playerNo >= 0 && playerNo < cSystem.MultiPlayMgr.m_pListPlayer.Count
			&& cSystem.MultiPlayMgr.m_pListPlayer[playerNo].Player == PhotonNetwork.player)
		{
            if(m_PmFsm.Fsm.ActiveStateName.Equals("WaitingStart"))
            {
                m_PmFsm.SendEvent("CANCEL");
            }
		}
	}
	#endregion オンライン通信処理

	/// <summary>
	/// Logs each player's nickname and ID, then returns the Photon player count.
	/// </summary>
	private int getInRoomPlayer() {
		PhotonPlayer[] players = PhotonNetwork.playerList;
		for(int i = 0; i < players.Length; i++) {
			Debug.Log(i.ToString() + " : " + players[i].NickName + " ID = " + players[i].ID);
		}


		int PlayerNumber = players.Length;

		return PlayerNumber;
	}

	/// <summary>
	/// フック処理
	/// ここにサーバー通信のコールバック処理を書いていく
	/// </summary>
	/// <param name="subject"> サーバー管理クラス </param>
	/// <returns></returns>
	override public bool Notify(cMonoBehaviourEx subject) {
		cServerConnectManager cServerConnectManager;

		// 送る処理
		if(subject != null && subject.SubjectData != null && subject is cServerConnectManager) {
			cServerConnectManager = (cServerConnectManager)subject;
			int idx;

			// One notification can carry several entries; each is handled in order, and only a
			// listed StartChallengeMissionInfo error returns early.
			for(idx = 0; idx < subject.SubjectData.Count(); idx++) {
				switch(subject.SubjectData[idx].Command) {
				case(cnxDefine.eSendType.ConnectFinished):
					switch((cServerConnectManager.eConnectType)subject.SubjectData[idx].Argument[0]) {
					case cServerConnectManager.eConnectType.StartChallengeMissionInfo:
					cServerConnectManager.cReceiveStartChallengeMissionInfo cReceiveStartChallengeMissionInfo
						= subject.SubjectData[idx].Argument[1]
						as cServerConnectManager.cReceiveStartChallengeMissionInfo;
					if(cReceiveStartChallengeMissionInfo != null) {
						Debug.Log("開始処理:" + cReceiveStartChallengeMissionInfo.result);

						// The listed result codes send ERROR to the FSM; any other code updates
						// stamina, refreshes the stamina display and loads the main game.
						switch(cReceiveStartChallengeMissionInfo.code) {
						case 29000:
						case 29001:
						case 29002:
						case 29004:
						case 20000:
						case 29011:
							m_PmFsm.SendEvent("ERROR");
							break;
						default:
						cSystem.PrefMgr.UserData.Basic.Stamina = cReceiveStartChallengeMissionInfo.stamina;
						cSystem.PrefMgr.UserData.Basic.StaminaEndTime = cReceiveStartChallengeMissionInfo.stamina_end_time;

						cStaminaUpdate cStaminaUpdate
							= GameObject.Find("UpdownUI/UpdownUI/TopUI/Stamina").GetComponent<cStaminaUpdate>();
						cStaminaUpdate.Reset();
						cSystem.SceneCtrl.LoadScene("Maingame", true, true);
						break;
						}
					}

					break;

					case cServerConnectManager.eConnectType.EventMissionStart:
					cServerConnectManager.cReceiveEventMissionStart cReceiveEventMissionStart
						= subject.SubjectData[idx].Argument[1]
						as cServerConnectManager.cReceiveEventMissionStart;
					// The event path takes no result code and always refreshes stamina, coin,
					// stamina end time and play count before loading the game.
					cSystem.PrefMgr.UserData.Basic.Stamina = cReceiveEventMissionStart.stamina;
					cSystem.PrefMgr.UserData.Basic.Coin = cReceiveEventMissionStart.coin;
					cSystem.PrefMgr.UserData.Basic.StaminaEndTime = cReceiveEventMissionStart.stamina_end_time;
					cSystem.m_PlayCount = cReceiveEventMissionStart.play_count;

					cStaminaUpdate cStaminaUpdateEvent
						= GameObject.Find("UpdownUI/UpdownUI/TopUI/Stamina").GetComponent<cStaminaUpdate>();
					cStaminaUpdateEvent.Reset();
					cSystem.SceneCtrl.LoadScene("Maingame", true, true);
					break;

					case cServerConnectManager.eConnectType.MultiSTart:
					cServerConnectManager.cReceiveMultiStart cReceiveMultiStart
						= subject.SubjectData[idx].Argument[1]
						as cServerConnectManager.cReceiveMultiStart;

					// Two code groups show the connecting overlay with a specific error popup; any
					// other code cancels and puts the FSM back into matching.
					switch(cReceiveMultiStart.code) {
					case 29006:
					case 20000:
						GameObject ConnectingObj_ErrorUI = m_TopObj.transform.Find("Connecting").gameObject;
						ConnectingObj_ErrorUI.SetActive(true);

						GameObject CanvasErrorUI = m_TopObj.transform.Find("Canvas/GamePlay/Popupwindow/Error").gameObject;
						CanvasErrorUI.SetActive(true);
					break;

					case 29007:
						GameObject ConnectingObj_EvErrorUI = m_TopObj.transform.Find("Connecting").gameObject;
						ConnectingObj_EvErrorUI.SetActive(true);

						GameObject CanvasEvErrorUI
							= m_TopObj.transform.Find("Canvas/GamePlay/Popupwindow/Error_Stamina").gameObject;
						CanvasEvErrorUI.SetActive(true);
					break;

					default:
						//Disconnect
						GameObject ConnectingObj = m_TopObj.transform.Find("Connecting").gameObject;
						ConnectingObj.SetActive(true);

						m_PmFsm.Fsm.Event("CANCEL");
						//ゲームスタートメッセージに送る時はMultiPartyに送られるのでとりあえずこっちで調整
						m_PmFsm.SendEvent("MATCHING");
					break;
					}

					break;
					}
				break;
				case(cnxDefine.eSendType.ConnectError):
					cServerConnectManager.eConnectType eRetConnectType
						= (cServerConnectManager.eConnectType)subject.SubjectData[idx].Argument[0];
					switch(eRetConnectType) {
					case(cServerConnectManager.eConnectType.StartChallengeMissionInfo):
						// Error replies carry the result code at Argument[3], unlike success
						// replies, which carry a response object at Argument[1].
						int result = (int)subject.SubjectData[idx].Argument[3];

						Debug.Log("開始処理エラー:" + result);

						switch(result) {
						case 29000:
						case 29001:
						case 29002:
						case 29004:
						case 20000:
						case 29011:
							// Network pausing is lifted before ERROR is sent, and returning true
							// skips base.Notify for this notification.
							cSystem.ConnectMgr.PauseNetwork = false;
							m_PmFsm.SendEvent("ERROR");
							return true;
						default:
						break;
						}

						break;

					case (cServerConnectManager.eConnectType.EventMissionStart):
						break;
					default:
						break;
					}
				break;
				case(cnxDefine.eSendType.ConnectTimeOut):
					break;
				case(cnxDefine.eSendType.ServerError):
					break;
				case(cnxDefine.eSendType.MasterUpdate):
					break;
				}
			}
		}
		return base.Notify(subject);
	}

	/// <summary>
	/// The leader's step for adding one matchmaking NPC when the room is short of its needed count
	/// (4, or the mission's npc_user_num for an active event); other clients mirror it through
	/// RPC_AddAI.
	/// </summary>
	public void OnMatchmakingAddAI() {
		int NeedPlayerNum = 4;
		if(VELDANIA.SessionID != 0) {
			cServerConnectManager.cEventSessions cEventSessions = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.SessionID);
			if(cEventSessions != null) {
				NeedPlayerNum = VELDANIA.MstMission.npc_user_num;
			}
		}

		int playerCount = cSystem.MultiPlayMgr.m_pListPlayer.Count;
		if(playerCount < NeedPlayerNum) {
			var npcsChosen = new List<int>();
			// Entries with AI > 0 are NPCs whose stored UserID is the negated NPC ID, so negating
			// gives back the ID the draw compares against.
			foreach (var npc in cSystem.MultiPlayMgr.m_pListPlayer) {
				if (npc.AI > 0) { // Check if it's an AI/NPC
					npcsChosen.Add(-npc.UserID);
				}
			}

			int id;
			// Draws again until the ID is not already seated, so one NPC never fills two seats.
			for (id = GetMatchmakingAIUserID(); npcsChosen.Contains(id); id = GetMatchmakingAIUserID());

			int aiType = 1;
			cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(null, 0, aiType, -id, 0, 0));
			// The new NPC sits at index playerCount, since it was appended after playerCount
			// existing entries.
			m_pRoomParam_Now.m_Player[playerCount - 1] = aiType;

			var npcData = cSystem.DatabaseMgr.GetNPCInfo(-cSystem.MultiPlayMgr.m_pListPlayer[playerCount].UserID);
			cSystem.MultiPlayMgr.m_pListPlayer[playerCount].Avatar = npcData.avatar_face_id;
			pPlayer[playerCount].Avatar.SetAvatarID(npcData.avatar_face_id);
			pPlayer[playerCount].SetRankText(npcData.rank);

			// In solo runs there are no other clients, so nothing is broadcast.
			if (!cSystem.MultiPlayMgr.IsMultiSolo) {
				m_PhotonView.RPC("RPC_AddAI", PhotonTargets.Others, id);
			}
		}

		// Always update display
		ShowMactingParam();
	}

	private int GetMatchmakingAIUserID() {
		// Random.Range with int bounds excludes the upper one, so the level is 1, 2 or 3 and picks
		// the common key "MULTI_NPC_IDS_LV1" to "LV3".
		int lv = Random.Range(0, 3) + 1;
		string[] idList = cSystem.DatabaseMgr.GetMstCommons("MULTI_NPC_IDS_LV" + lv).value.Split('_');
		int id = int.Parse(idList[Random.Range(0, idList.Length)]);
		Debug.Log("[Matchmaking] Chosen AI level=" + lv + " id=" + id);
		return id;
	}

	[PunRPC]
	public void RPC_AddAI(int userID, PhotonMessageInfo info) {
		Debug.Log("[Photon] RPC_AddAI");

		// The leader already appended this NPC in OnMatchmakingAddAI, so only guests add it; both
		// sides then hold the same list order.
		if (!cSystem.MultiPlayMgr.IsMultiLeader) {
			int playerCount = cSystem.MultiPlayMgr.m_pListPlayer.Count;
			int aiType = 1;
			cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(null, 0, aiType, -userID, 0, 0));
			m_pRoomParam_Now.m_Player[playerCount - 1] = aiType;

			var npcData = cSystem.DatabaseMgr.GetNPCInfo(-cSystem.MultiPlayMgr.m_pListPlayer[playerCount].UserID);
			cSystem.MultiPlayMgr.m_pListPlayer[playerCount].Avatar = npcData.avatar_face_id;
			pPlayer[playerCount].Avatar.SetAvatarID(npcData.avatar_face_id);
			pPlayer[playerCount].SetRankText(npcData.rank);

			ShowMactingParam();
		}
	}

	public void SetMatchmakingBlockerUIEnabled(bool e) {
		m_MatchingBlockerUI.SetActive(e);
	}

	public void SyncCountdownTimer() {
		if(cSystem.MultiPlayMgr.IsMultiLeader) {
			// Only the leader's remaining time counts; guests receive it and set m_TimerSynced,
			// which lets Update hide their back button after the countdown completes.
			m_PhotonView.RPC("RPC_SyncCountdownTimer", PhotonTargets.Others, m_CountdownTimer.GetTime());
		}
	}

	[PunRPC]
	public void RPC_SyncCountdownTimer(float timer) {
		Debug.Log("[Photon] RPC_SyncCountdownTimer");
		m_CountdownTimer.Set(timer);
		m_TimerSynced = true;
	}

	/// <summary>
	/// Resets the local timer and, on the leader, sends the reset value so guests' countdowns reset
	/// as well.
	/// </summary>
	public void ClearCountdownTimer() {
		m_CountdownTimer.Reset();
		SyncCountdownTimer();
	}
}
