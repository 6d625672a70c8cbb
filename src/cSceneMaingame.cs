/*
 * Holds the state and settings for the main quest game scene, a single scene component that this
 * partial class declares. The constants fix the board size, the per-phase time limits, the minimap
 * scale and the asset name prefixes. The fields track the dice result and movement, road closures,
 * card moves in each direction, event targets, score and coin effects, and the queues and flags
 * for Photon multiplayer sync. The properties return results from this state: which event session
 * type is active, which quest rule applies, and whether this client should send multiplayer data.
 * Apart from these getters, the members are plain fields that the class's methods read and write.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Library.Common;
using static TRAIN;

//------------------------------------------------------------
//  クエスト シーンメイン
//------------------------------------------------------------
[
DisallowMultipleComponent,
AddComponentMenu("Scripts/Scene/Scene Main")
]
public partial class cSceneMaingame : cScene {

	//----------------------
	//		定数ディファイン
	//----------------------
	// 環状線の路線番号
	public const int LOOP_LINE_NO = 30;

	//	UI：ボタン操作の制御フラグ
	public const int BUTTON_MOVE_SET_UP		=   1;
	/// <summary>
	/// The button flags are distinct powers of two, so they can be combined with bitwise OR and
	/// tested with AND; for example up|right = 1|8 = 9, and (mask &amp; 4) != 0 tests for left.
	/// </summary>
	public const int BUTTON_MOVE_SET_DOWN	=   2;
	public const int BUTTON_MOVE_SET_LEFT	=   4;
	public const int BUTTON_MOVE_SET_RIGHT   = 	8;

	// 最大乗車駅数
	public const int STATION_TRANSFER_MAX = 100;

	// 駅の開始番号
	public const int MAP_STATION_START_INDEX = 100;

	// 最大駅番号
	public const int MAP_STATION_START_INDEX_MAX = 19999;

	// ステージ：最大サイズ
	public const int MAP_ALL_SIZE_X_MAX	=		12; // MAX12
	public const int MAP_ALL_SIZE_Y_MAX	=		10; // MAX10
	/// <summary>
	/// MAP_SIZE_MAX is a separate value of 100 and is not derived from the X and Y maximums.
	/// </summary>
	public const int MAP_SIZE_MAX		=  		100; // マップのサイズ
	/// <summary>
	/// This is the product of the two maximums, 12 * 10 = 120, and it sets the length of
	/// m_BackStation and m_BackMileage. The rewind history therefore holds at most 120 entries.
	/// </summary>
	public const int MAP_ALL_SIZE_MAX	=		MAP_ALL_SIZE_X_MAX * MAP_ALL_SIZE_Y_MAX;

	// デッキ画面のタイムリミット
	public const float DECK_TIME_LIMIT = 60.0f;
	/// <summary>
	/// Each of the roulette, move and event phase limits is 60 seconds, the same as the deck limit.
	/// </summary>
	public const float ROULETTE_TIME_LIMIT = 60.0f;
	public const float MOVE_TIME_LIMIT = 60.0f;
	public const float EVENT_TIME_LIMIT = 60.0f;

	// ミニマップのスケール
	public const float MINI_MAP_CHIP_SIZE = 1.25f;
	/// <summary>
	/// These are minimap placement offsets and image dimensions in UI units, used together with
	/// MINI_MAP_CHIP_SIZE.
	/// </summary>
	public const float MINI_MAP_OFF_X     = 320.0f;
	public const float MINI_MAP_OFF_Y     = 50.0f;
	public const float MINI_MAP_IMAGE_X   = 1000.0f;
	public const float MINI_MAP_IMAGE_Y   = 600.0f;

	public const int ROUTE_COMPLETE_POINT = 5;

	// 停車したときのエクスペリエンス
	public const int MAINGAME_STATION_S_EXP = 100000;
	/// <summary>
	/// The normal station experience value is twice MAINGAME_STATION_S_EXP.
	/// </summary>
	public const int MAINGAME_STATION_EXP = 200000;

	/// <summary>
	/// isMultiSender treats any OperatePlayerIndex at or above this count as a seat that the master
	/// client drives.
	/// </summary>
	public int m_PlayerCount;

	public const int ROULETTE_DEME_MAX = 16;

	private System.Func<bool> m_Action;

	/// <summary>
	/// These two readonly fields give the range, 0 to 1 second, for the wait before an NPC's stamp
	/// effect at a station.
	/// </summary>
	private readonly float NPC_STAMP_DELAY_SECOND_MIN = 0.0f;				// NPCの駅でのスタンプ演出の待機時間

	private readonly float NPC_STAMP_DELAY_SECOND_MAX = 1.0f;				// NPCの駅でのスタンプ演出の待機時間

	/// <summary>
	/// With these values the invoke delay is half a second shorter than the score event delay, 3.0
	/// s against 3.5 s.
	/// </summary>
	private const float EVENT_SCORE_TIME = 3.5f;				// スコアアタック時のイベントのディレイ時間
	private const float EVENT_SCORE_INVOKE_TIME = 3.0f;		// スコアアタック時のイベントのディレイ時間

	/// <summary>
	/// These are name prefixes and bundle paths for train card assets. The bundle paths end with
	/// '/' and the asset prefixes end with '_'.
	/// </summary>
	private const string CARD_ICON_INITIAL = "train_card_icon_";
	private const string CARD_ASSETBUNDLENAME = "traincard/traincard/";
	private const string CARD_ASSET_INITIAL = "train_card_";
	private const string CARD_LEVEL_ASSET_INITIAL = "train_card_level_";
	private const string CARD_BACK_ASSETBUNDLENAME = "traincard/traincard_back/";
	private const string CARD_BACK_ASSET_INITIAL = "train_card_back_";

	[Header("チュートリアル関連")]
	[SerializeField, Tooltip("操作クラス")]
	private cLobbyTutorialController m_TutorialController = null;
	/// <summary>
	/// The tutorial counters start at zero for each scene instance.
	/// </summary>
	private int m_TutorialCount = 0;
	private int m_TutorialStage = 0;

	//----------------------
	//		グローバル変数
	//----------------------
	//PhotonTest
	private bool m_IsUsePhoton = false;
	/// <summary>
	/// Other classes can read playerSkip, but only this class can set it.
	/// </summary>
	public bool playerSkip { get; private set; }
	public bool firstUseCard { get; set; }

	private cConnectInfo m_ConnectInfo = new cConnectInfo();					// [Photon]通信に必要な情報
	/// <summary>
	/// A value of -1 means no Photon coroutine step is active.
	/// </summary>
	private int m_NowCoroutineId = -1;											// [Photon]今何をしているか
	/// <summary>
	/// Holds four counters of RPCs received.
	/// </summary>
	private int[] m_RPCGetChk = new int[4];										// [Photon]RPCを受け取った数
	private bool m_bPhotonCutting = false;										// [Photon]RPC通知
	private string m_sPhotonCuttingLog = "";									// [Photon]切断条件
	private string m_sEndLog = "";												// [Photon]切断条件エラーログ
	private List<PhotonPlayer> m_PPlayer = new List<PhotonPlayer>();			// [Photon]PhotonPlayer
	/// <summary>
	/// This starts as true and is exposed read-only through isTrainChange.
	/// </summary>
	private bool m_IsTrainChange = true;										// [Photon]電車変更ゲーム開始可能チェック
	/// <summary>
	/// A value of -1 means no player has changed in the quest event, and each such score award adds
	/// 200.
	/// </summary>
	private int m_PACMANChangePlayer = -1;										// [クエストイベント]変化したプレイヤー
	private int m_PACMANAddScore = 200;											// [クエストイベント]加算スコア
	private string m_ErrorLog = "";												// エラーログ
	private string m_ErrorLogMsg = "";											// エラーログ
	private string m_ErrorLogNum = "";											// エラーログ
	private GameObject m_OkSE;													// OKサウンド
	private GameObject m_NgSE;													// NGサウンド

	private int m_PACMANFruitsSetCount = 0;										// [クエストイベント]フルーツのワープ設置に関する項目群
	/// <summary>
	/// Room for eight warp placement positions. m_CatchComId uses -1 to mean that no COM has been
	/// caught.
	/// </summary>
	private int[] m_WarpSet = new int[8];										// ワープ設置場所
	private int m_CatchComId = -1;												// 捕まったCOMId

	/// <summary>
	/// Holds five standby turn counters, the same length as the m_cTrainCard icon array.
	/// </summary>
	private int[] m_SkillStandbyTurn = new int[5];								// スキルのスタンバイターン

	private bool m_MonsTargetPlayer = false;									// プレイヤーを狙っているか

	//駅ステーション情報(Map内容キャッシュ)
	private Dictionary<int, cStationInfo> m_StationInfo = new Dictionary<int, cStationInfo>();

	//マップ番号
	private Dictionary<int, Dictionary<int, int>> m_MapData = new Dictionary<int, Dictionary<int, int>>();
	private Dictionary<int, int> m_MapIndexData = new Dictionary<int, int>();

	float m_MaxMemory;

	/// <summary>
	/// The movement fields that follow split a move into the base roll plus several separate
	/// sources of extra or replaced squares. Each source is kept on its own field.
	/// </summary>
	private int m_TurnCount;			// 今回のターンで動くキャラクター数
	private int m_MoveCount;			// 移動する残りのマス数
	private int m_Deme;					// 出目
	private int m_AddDeme;				// どこでもコります/スロットで追加された出目（しかし直ちに変化するだけ）
	private int m_SkillDeme;			// 乱数変更スキルなどで適用された出目
	private int m_SupportDeme = 0;		// 管理人の力で進んだマス数
	private int m_SkillAddDeme;			// 移動量を足すスキルなどで適用された出目

	private bool m_GiveUp;				// 捨てゲー中

	private bool m_RelyFlag;			// 委任フラグ
	/// <summary>
	/// This second delegation flag is separate from m_RelyFlag and is named for the button.
	/// </summary>
	private bool m_RelyButtonFlag;		// 委任フラグ
	private bool m_SkillTextFlag;		// スキル使った時のテキストを表示

	/// <summary>
	/// Road closures are keyed by string. m_RoadClosedStatus and m_SetRoadClosedStatus are separate
	/// dictionaries.
	/// </summary>
	private Dictionary<string, int> m_RoadClosedStatus = new Dictionary<string, int>();	// 通行止め状況
	private Dictionary<string, int> m_SetRoadClosedStatus = new Dictionary<string, int>();	// 通行止め状況
	private bool m_RoadClosedCeckFlag; 	// 通行止めチェックフラグ

	private Dictionary<string, GameObject> m_RoadClosedEffect = new Dictionary<string, GameObject>();		// 通行止め状況

	private bool m_LockStatus; //ロック中か

	/// <summary>
	/// The counter and its maximum track how far the NPC has gone through its planned route.
	/// </summary>
	private int m_SearchCount;		// NPCが進む予定の～のカウンタ
	private int m_SearchCountMax;	// NPCが進む予定数

	private bool m_ComUseCardTurn;

	/// <summary>
	/// Card move options are kept per direction: up, down, left and right. Each direction has a
	/// dictionary of card data and a dictionary of lock values, and m_AvailableCardMoveFlag has one
	/// entry for each of the four directions.
	/// </summary>
	private int m_AvailableCardMoveIndex;
	private int m_AvailableCardMoveCardId;
	private Dictionary<int, cServerConnectManager.cTrainCardData> m_AvailableCardMoveUp = new Dictionary<int, cServerConnectManager.cTrainCardData>();
	private Dictionary<int, cServerConnectManager.cTrainCardData> m_AvailableCardMoveDown = new Dictionary<int, cServerConnectManager.cTrainCardData>();
	private Dictionary<int, cServerConnectManager.cTrainCardData> m_AvailableCardMoveLeft = new Dictionary<int, cServerConnectManager.cTrainCardData>();
	private Dictionary<int, cServerConnectManager.cTrainCardData> m_AvailableCardMoveRight = new Dictionary<int, cServerConnectManager.cTrainCardData>();
	private Dictionary<int, int> m_AvailableCardMoveUpLock = new Dictionary<int, int>();
	private Dictionary<int, int> m_AvailableCardMoveDownLock = new Dictionary<int, int>();
	private Dictionary<int, int> m_AvailableCardMoveLeftLock = new Dictionary<int, int>();
	private Dictionary<int, int> m_AvailableCardMoveRightLock = new Dictionary<int, int>();
	private List<int> m_AvailableCardMoveList = new List<int>();
	private bool[] m_AvailableCardMoveFlag = new bool[4];
	/// <summary>
	/// These store the target station for each of the four card move directions.
	/// </summary>
	private int m_CardMoveUpStation;
	private int m_CardMoveDownStation;
	private int m_CardMoveLeftStation;
	private int m_CardMoveRightStation;
	private int m_StationEventID;

	/// <summary>
	/// These parallel arrays record station and mileage history for rewinding. Their length is
	/// MAP_ALL_SIZE_MAX (120).
	/// </summary>
	private int m_BackStationCount;		// ゴムゴムカードの数
	private int[] m_BackStation = new int[MAP_ALL_SIZE_MAX];	// 巻き戻し用履歴
	private int[] m_BackMileage = new int[MAP_ALL_SIZE_MAX];

	private int m_MapMoveCount; //移動中のマップ

	private int[] m_CheckNextStation = new int[4];											// 選択した中に進んでいる方向がある場合

	/// <summary>
	/// Each display is paired with a timer that counts until the station name or route complete
	/// text appears.
	/// </summary>
	private int m_StationNameFlag;		// 駅の名前表示フラグ
	private float m_StationNameCount;	// 駅の名前表示までのタイマー
	private bool m_RouteCompleteNameFlag;		// ルート完成表示フラグ
	private float m_RouteCompleteNameCount;	// ルート完成表示までのタイマー

	private int m_NaviSerifNo;	//ナビ案内番号

	/// <summary>
	/// The rank defaults to 1 before any station is cleared.
	/// </summary>
	private int m_StationEventRank = 1;								// どこでもこましクリア取得駅のランク

	private int m_EventTypeRand;		// 6:護送対象の駅番号 7:乗客●
	private bool m_EventCheck;
	private bool m_ConsolidatedCheck;
	private bool m_DeckWarpFlag;
	/// <summary>
	/// Per-slot target stations and target scores for the event, four entries each.
	/// </summary>
	private int[] m_EventTargetStation = new int[4];				// PCとNPCの目標駅の近い方3つ
	private int[] m_EventTargetScore = new int[4];					// 目標得点
	private int m_EventTargetPlayer;								// 標的
	private int m_EventTargetCard;									// 標的
	private int[] m_EventTargetClose;								// 標的

	private int m_CardSkillID;										// カードスキル
	private string m_stPacmanEffectAtls;							// アトラス
	private string m_stPacmanEffectScore;							// クエストイベントpacmanのスコア取得エフェクト画像
	private int m_gogoVoice;										// どこでもこましボイス再生
	private int m_ConsolidatedId;
	private int m_TurnStartStation;
	private int m_EventType;
	private float m_EventCount;
	private int m_EventRandStation;
	private int m_EventRandNum;
	private float m_MaingameCount;
	private int m_WatchDestinationCount;
	private float m_EffectCount;
	private int m_ChallengeResults;
	private GameObject m_Pbox_effect;
	private List<GameObject> m_pboxw = new List<GameObject>();
	private bool m_EventDrawSwitching;
	private int m_deckId = 0;
	private float m_DrawStateCount;
	private GameObject m_RaycasterBlock;
	//案内所	二重決定防止フラグ
	private bool m_EffectDestinationWait;

	/// <summary>
	/// When true, the effect sound being played is for a loss of points.
	/// </summary>
	private bool m_IsEffectSoundEmit = false;	// 鳴る音がマイナスポイントかどうか

	/// <summary>
	/// Set after a retire so that later output is suppressed.
	/// </summary>
	private bool m_MissionRetire;	// リタイア後の出力を抑制するためのフラグ

	/// <summary>
	/// A counter of COM catches still awaited in the quest event. It starts at zero.
	/// </summary>
	private int m_MultiComCatchWaiting = 0;		// クエストイベント：COM捕まえられ待ち
	private bool m_MultiSPEventCheck = false;	// マルチプレイハイスコアイベント：メッセージ進行チェック

	/// <summary>
	/// The delay, time and duration values for a target change, kept together.
	/// </summary>
	private float m_fTargetChangeDelayTime;
	private float m_fTargetChangeTime;
	private float m_fTargetChangeDurationTime;

	/// <summary>
	/// A read-only view of m_IsAlighting, which is declared just below.
	/// </summary>
	public bool pIsAlighting { get { return m_IsAlighting; } }
	private int[] m_ScoreAdd = new int[4];
	private bool m_IsAlighting;

	/// <summary>
	/// Exposes the road closure check flag for both reading and writing.
	/// </summary>
	public bool pRoadClosedCeckFlag { get { return m_RoadClosedCeckFlag; } set { m_RoadClosedCeckFlag = value; } }

	/// <summary>
	/// The effect container is looked up under "UI/3D/Effect" on first access and cached. If the
	/// child is missing or is not a RectTransform, the 'as' cast leaves null, and the next access
	/// tries the lookup again.
	/// </summary>
	public RectTransform TargetEffect3D {
		get {
			if (m_TargetEffect3D == null) {
				m_TargetEffect3D = cUtility.GetChild(transform, "UI/3D/Effect") as RectTransform;
			}
			return m_TargetEffect3D;
		}
	}
	/// <summary>
	/// This is the same lazy lookup and cache as the 3D getter, using "UI/2D".
	/// </summary>
	public RectTransform TargetEffect2D {
		get {
			if (m_TargetEffect2D == null) {
				m_TargetEffect2D = cUtility.GetChild(transform, "UI/2D") as RectTransform;
			}
			return m_TargetEffect2D;
		}
	}
	private RectTransform m_TargetEffect3D;
	private RectTransform m_TargetEffect2D;

	//--------------------------
	// イベント種別
	//--------------------------
	public bool EventEscape {
		// Each event getter first checks that VELDANIA.MstEvent is not null. Short-circuiting
		// means GetEventSessions is never called when no event is set. The getters compare the
		// same session type against 6 to 11, so at most one of them is true at a time.
		get {
			return VELDANIA.MstEvent != null && cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 6;
		}
	}
	public bool EventPassenger {
		get {
			return VELDANIA.MstEvent != null && cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 7;
		}
	}
	public bool EventMission {
		get {
			return VELDANIA.MstEvent != null && cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 8;
		}
	}
	public bool EventPACMAN {
		get {
			return VELDANIA.MstEvent != null && cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 9;
		}
	}
	public bool EventTagmatch {
		get {
			return VELDANIA.MstEvent != null && cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 10;
		}
	}
	public bool EventOneFestival {
		get {
			return VELDANIA.MstEvent != null && cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 11;
		}
	}

	//--------------------------
	// クエストのルール
	//--------------------------
	public bool isScoreAtack {
		// The three rule getters are true only when no event is active. The rules are 0 for score
		// attack, 1 for speed attack and 2 for coin attack. During an event all three return
		// false.
		get {
			return VELDANIA.MstEvent == null && cSystem.PrefMgr.GameData.QuestInfo.Rule == 0;
		}
	}
	public bool isCoinAtack {
		get {
			return VELDANIA.MstEvent == null && cSystem.PrefMgr.GameData.QuestInfo.Rule == 2;
		}
	}
	public bool isSpeedAttack {
		get {
			return VELDANIA.MstEvent == null && cSystem.PrefMgr.GameData.QuestInfo.Rule == 1;
		}
	}

	/// <summary>
	/// Turn time limits apply when Photon is in use or the multiplayer manager is in multi mode.
	/// </summary>
	private bool enblTurn時間制限 {
		get { return m_IsUsePhoton || cSystem.MultiPlayMgr.IsMultiMode; }
	}

	/// <summary>
	/// This property can only be set; it writes the remaining square count.
	/// </summary>
	public int pMoveCount {
		set { m_MoveCount = value; }
	}

	public bool isMultiSender {
		get {
			// This returns true only when Photon is in use and one of two cases holds. Either this
			// client operates the current player, or this client is the master and the current
			// operator is a COM or an index at or above m_PlayerCount. Example: with m_PlayerCount
			// = 2 and OperatePlayerIndex = 3, the master returns true and any other client returns
			// false, unless IsMyOperate is set.
			return m_IsUsePhoton
				&& ( cSystem.CharacterMgr.IsMyOperate
					|| ( PhotonNetwork.isMasterClient
						&& ( cSystem.CharacterMgr.PlayerType( cSystem.CharacterMgr.OperatePlayerIndex ) == cPlayer.eCharaType.Com
							|| cSystem.CharacterMgr.OperatePlayerIndex >= m_PlayerCount ) ) );
		}
	}

	public bool isTrainChange {
		get { return m_IsTrainChange; }
	}

	//--------------------------
	// クエスト：スコアエフェクト
	//--------------------------
	private cScoreCountUp m_EffectCountUp;
	/// <summary>
	/// State for the score count-up effect: whether it has loaded, the base score, the amount added
	/// and the rank shown.
	/// </summary>
	private bool m_LoadEffectCountUp;
	private int m_EffectCountScore;
	private int m_EffectCountAdd;
	private cScoreCountUp.eRank m_EffectCountRank;

	//--------------------------
	// クエスト：啄木鳥イベント
	//--------------------------
	private int m_MoveLocalIndex = 0;

	/// <summary>
	/// A serialized reference to the swipe handler used on the deck selection screen.
	/// </summary>
	[Header("デッキ選択")]
	[SerializeField]
	private cGarageSwipeProc m_SwipeProc;

	[Header("UI")]
	[SerializeField]
	private GameObject m_StopIndicatorPrefab;
	[SerializeField]
	private Sprite m_RouteCompletedStartSprite;
	[SerializeField]
	private Sprite m_RouteCompletedEndSprite;
	[SerializeField]
	private Sprite m_RouteStartSprite;
	[SerializeField]
	private Sprite m_RouteStartedStartSprite;
	[SerializeField]
	private Sprite m_RouteStartedEndSprite;

	/// <summary>
	/// Holds the stop indicator instances created from m_StopIndicatorPrefab.
	/// </summary>
	private List<GameObject> m_StopIndicators = new List<GameObject>();

	[Header("長押し")]
	[SerializeField]
	private GameObject m_StationLongPressPanel;
	[SerializeField]
	private Text m_StationLongpressText;

	[SerializeField]
	private SoPRankFrame SoPRankFrame;
	[SerializeField]
	private Sprite[] m_PRankFrames;

	/// <summary>
	/// Lookup keys for the collect object and for the navigator and mascot lines of the passenger
	/// event.
	/// </summary>
	private string EVENT_COLLECT_ITEM_NAME = "event_collect_object";
	private string EVENT_PASSENGER_NAVI_MSG = "event_pass_serif_navi";
	private string EVENT_PASSENGER_MASCOT_MSG = "event_pass_serif_mascot";

	private string m_EventEndNaviSerif = "";

	public Sprite[] m_PassengerSprites;

	[Header("パックマンのエフェクト")]
	[SerializeField]
	private GameObject m_PacmanScoreEffect;

	public Sprite[] m_PACMANSprites;

	[Header("root_effect")]
	[SerializeField]
	private GameObject m_RootEffect;

	public cMaingameUI pMaingameUI;
	/// <summary>
	/// A public array of four next station ids.
	/// </summary>
	public int[] pNextStationId = new int[4];

	// カードのIcon表示Obj
	private GameObject m_CardIconPrefab = null;

	//--------
	//	通信
	//--------
	private bool m_SyncWaitFlg;
	private bool m_GameEndFlag;

	//---------------
	//	マルチ変数群
	//---------------
	private int m_MultiArrowQueueCount		= 0;	// 移動意思を受け取ってしまった数
	/// <summary>
	/// Counts of pending multiplayer items. The arrow queue maps an int key to a direction vector.
	/// </summary>
	private int m_MultiEventWaiting			= 0;	// イベント駅での演出待ち
	private int m_MultiSkillWaiting			= 0;	// カード効果発動演出待ち
	private Dictionary<int, Vector2>
			m_MultiArrowQueue				= new Dictionary<int, Vector2>();	// 方向制御待ち受け
	private List<int> m_MultiTrainQueue		= new List<int>();	// 電車変更順番待ち
	private List<int> m_MultiOperateQueue	= new List<int>();	// 操作順番待ち
	/// <summary>
	/// A value of -1 means no merge destination is being awaited.
	/// </summary>
	private int	m_MultiConsolidate			= -1;	// 合体待ち受け行き先

	//	イベントのタイムリミット
	private bool m_IsTimeLimitTurn = false;
	private bool m_OutOfConnection = false;
	private float m_TimeLimitFixed = 0;
	/// <summary>
	/// The time limit starts in the stopped state.
	/// </summary>
	private bool m_bTimeLimitStop = true;

	private bool m_MultiInitFlag = false;

	/// <summary>
	/// The random table has no array until one is assigned, and m_RandomTableCount is the read
	/// position within it.
	/// </summary>
	private int[] m_RandomTable;
	private int m_RandomTableCount = 0;

	private bool m_SyncWait = false;

	private bool _enblTimeLimitTurn;
	private cPhaseEndSyncParam m_phaseEndSyncParam;
	/// <summary>
	/// Further phase-end sync parameters kept besides m_phaseEndSyncParam.
	/// </summary>
	private List<cPhaseEndSyncParam> m_phaseEndSyncParam_sub = new List<cPhaseEndSyncParam>();

	//マルチ変数群おわり

	private int m_MultiTargetStation = 0;
	private int m_MultiGetPresent = 0;

	[SerializeField]
	private cStamp m_Stamp;

	//----------------
	//	アイテム取得済みチェック
	//----------------
	private List<int> m_EventMissionId = new List<int>();
	private List<int> m_EventMissionChara = new List<int>();
	private List<bool> m_EventMissionClear = new List<bool>();

	//----------------
	//	使用判定フラグ
	//----------------
	private bool[] m_MoveOkFlag = new bool[4];

	/// <summary>
	/// Present counts and rates have seven entries, the same length as m_GetPresent.
	/// </summary>
	private int[] m_PresentCount = new int[7];
	private float[] m_PresentRate = new float[7];

	//---------------------------
	// サウンド　カードスキル
	//---------------------------
	int[] m_SoundResult = new int[50];

	/// <summary>
	/// Voice_None and a counter of -1 mean no voice change is active.
	/// </summary>
	private eVoiceType m_changeVoice_ID = eVoiceType.Voice_None;	// 変更した音声ID
	private int m_changeVoice_counter = -1;				// 再生回数

	/// <summary>
	/// Dropped and dodged presents are kept in dictionaries. This turn's and the previous turn's
	/// collected presents are kept in separate lists.
	/// </summary>
	private Dictionary<int, int> m_DroppedPresent = new Dictionary<int, int>();		// 受け取ったプレゼント
	private List<int> m_PresentGetList = new List<int>();	// 落としてきたものを貯蔵 // 今回分
	private List<int> m_PresentGetList_pre = new List<int>();	// 落としてきたものを貯蔵 // 前回分
	private Dictionary<int, int> m_DroppedPresentDodge = new Dictionary<int, int>();	// 避けられたプレゼント
	private int[] m_GetPresent = new int[7];	// 落としてきたものを貯蔵

	//失敗したときのポイントが＋で見えるようにするため保持。
	private bool m_boolScoreUp_or_Down = true;

	//ポイントアップ,コインアップ,スタミナ回復
	private GameObject[] m_CoinUpOBJ = new GameObject[4];
	/// <summary>
	/// The up-effect objects have four entries each. The pass and Valentine objects have three.
	/// </summary>
	private GameObject[] m_StaminaUpOBJ = new GameObject[4];
	private GameObject[] m_PointUpOBJ = new GameObject[4];
	private GameObject[] m_PassOrg = new GameObject[3];
	private GameObject[] m_ValentineCharaGet = new GameObject[3];

	private GameObject m_CoinDownOBJ;
	private GameObject m_StaminaDownOBJ;
	private GameObject m_ItemGet;
	private GameObject m_PassOut;
	private GameObject m_PowerGet;
	private GameObject m_PacmonLost;

	/// <summary>
	/// Each up effect keeps its own four-entry timer, position, enabled flag and count arrays.
	/// EFFECT_ANIMETIME is 0.4 seconds.
	/// </summary>
	private float[] m_PointUpTime = new float[4];
	private Vector2[] m_PointUpPos = new Vector2[4];
	private float[] m_CoinUpTime = new float[4];
	private Vector2[] m_CoinUpPos = new Vector2[4];
	private float[] m_StaminaUpTime = new float[4];
	private Vector2[] m_StaminaUpPos = new Vector2[4];
	private readonly float EFFECT_ANIMETIME = 0.4f;
	private bool[] m_CoinUpEnable = new bool[4];
	private bool[] m_StaminaUpEnable = new bool[4];
	private bool[] m_PointUpEnable = new bool[4];
	private bool m_CoinDownEnable = false;
	private bool m_StaminaDownEnable = false;
	private int[] m_CoinUpCount = new int[4];
	private int[] m_StaminaUpCount = new int[4];
	private int[] m_PointUpCount = new int[4];
	private int m_CoinDownCount = 0;
	private int m_StaminaDownCount = 0;

	private bool m_LoadWaitEnd;

	/// <summary>
	/// Roulette spin state: the start countdown, the angle step, the current angle, and the slip
	/// and count values.
	/// </summary>
	private float m_RouletteStartCount;	// ルーレット開始までのカウント
	private float m_RouletteAddAng;
	private float m_RouletteAng;
	private int m_RouletteSuberi;
	private int m_RouletteCnt;	// ルーレット開始までのカウント

	public List<cEventWarp> m_EventWarpList = new List<cEventWarp>();
	/// <summary>
	/// Two separate transfer node maps, each keyed by int.
	/// </summary>
	private Dictionary<int, TransferNode> m_TransferNode		= new Dictionary<int, TransferNode>();
	private Dictionary<int, TransferNode> m_TransferNodeP	= new Dictionary<int, TransferNode>();

	//---------------------
	// カメラの追従フラグ
	//---------------------
	bool m_CameraMoveEnable = false;

	/// <summary>
	/// Controls whether the destination is shown. The model reference stays null until one is
	/// assigned.
	/// </summary>
	private bool m_ShowDestination = false;
	protected GameObject m_pDestinationModel = null;

	/// <summary>
	/// A counter for map loading, starting at zero.
	/// </summary>
	private int m_LoadingMapCount = 0;

	//-------------------------
	// ミニマップ表示
	//-------------------------
	[Header("ミニマップ表示")]
	[SerializeField]
	private GameObject m_Minimap;
	/// <summary>
	/// Serialized minimap pieces: the base, the north and east markers, the whole map, the start
	/// marker, the current position markers, the destination markers and the toggles for station
	/// and route names.
	/// </summary>
	[SerializeField]
	private GameObject m_MinimapMapBase;
	[SerializeField]
	private GameObject m_MinimapMapNorth;
	[SerializeField]
	private GameObject m_MinimapMapEast;
	[SerializeField]
	private GameObject m_MinimapMapAll;
	[SerializeField]
	private GameObject m_MinimapStartItem;
	[SerializeField]
	private GameObject[] m_MinimapNowItem;
	[SerializeField]
	private GameObject m_MinimapDestinationItem;
	[SerializeField]
	private GameObject m_MinimapFinalDestinationItem;
	[SerializeField]
	private GameObject m_MinimapStationNameItem;
	[SerializeField]
	private Image m_MinimapStationNameButtonImage;
	[SerializeField]
	private GameObject m_MinimapRouteNameItem;
	[SerializeField]
	private Image m_MinimapRouteNameButtonImage;
	[SerializeField]
	private Sprite m_MinimapSwitchOnSprite;
	[SerializeField]
	private Sprite m_MinimapSwitchOffSprite;

	/// <summary>
	/// Direction vectors for the minimap's north and east.
	/// </summary>
	private Vector3 north;
	private Vector3 east;

	/// <summary>
	/// Minimap station and route items keyed by int. Both sets start hidden.
	/// </summary>
	private Dictionary<int,GameObject>	m_MiniMapStationItems	= new Dictionary<int,GameObject>();
	private Dictionary<int,GameObject>	m_MiniMapRouteItems		= new Dictionary<int,GameObject>();

	private bool m_MiniMapStationItemsVisible = false;
	private bool m_MiniMapRouteItemsVisible = false;

	/// <summary>
	/// Offsets used when the minimap is reset.
	/// </summary>
	private const float MINIMAP_RESET_OFFSETX = 1205.5f;
	private const float MINIMAP_RESET_OFFSETY = 1347.5f;

	[SerializeField]
	private RectTransform m_DestinationCanvas;

	private List<cDestinationItem>	m_DestinationList = new List<cDestinationItem>();
	/// <summary>
	/// The animation speed for destination items defaults to 2.0.
	/// </summary>
	private float					m_Anim_speed = 2.0f;

	/// <summary>
	/// A value of -1 means no route view is selected.
	/// </summary>
	private int m_RouteViewID				= -1;
	private List<cDestinationItem>	m_RouteViewDestinationList = new List<cDestinationItem>();

	private Transform m_RoutePanel;

	private bool m_RouteViewEnable = false;

	private bool m_EventOmakeMove;
	private GameObject m_EventOmakeMoveEffect;
	private CardType m_EventCardFunction;
	private int m_setToDestination_preStation;

	/// <summary>
	/// Public wait state for moves, together with the player it applies to.
	/// </summary>
	public int m_MoveWait;
	public int m_MoveWaitPlayer;

	/// <summary>
	/// Clear states for three sub-missions, all starting at 0.
	/// </summary>
	private int[] m_SubmissionClear = new int[] { 0, 0, 0 }; // クリア状態
	private int[] m_PlayerRank = new int[4];			// プレイヤーの順位を格納
	private int[] m_NextStation				= new int[4];
	private int[] m_NextRoute				= new int[4];
	private int[] m_NearDestination			= new int[4];
	private int[] m_EventRand				= new int[4];
	/// <summary>
	/// Eight entries for the stations where a train change turns direction.
	/// </summary>
	private int[] m_TrainChangeAngleStation = new int[8];

	//-------------------
	//  ルートの通過状態
	//-------------------
	private List<string>	m_AchieveMissionList = new List<string>();
	/// <summary>
	/// Timer for the route passing display.
	/// </summary>
	private Timer			m_TimerColor = new Timer();

	// プレイヤーの操作権限
	private int[]			m_AchieveCheck = new int[4];
	/// <summary>
	/// Timer for the player's operation rights.
	/// </summary>
	private Timer m_TimerOperationPlayer = new Timer();

	//プレイヤー目的地
	private int m_UseTrainIndex = -1;
	/// <summary>
	/// Both the train index and the train id use -1 to mean none. Up to five train card icons are
	/// held.
	/// </summary>
	private int m_UseTrainIndexID = -1;
	private cIcon_TrainCard[] m_cTrainCard = new cIcon_TrainCard[ 5 ];

}
