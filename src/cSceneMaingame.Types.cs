public partial class cSceneMaingame : cScene {
	#region 型

	/// <summary>
	/// One server connection request for the main game: Type names the request, Data carries its
	/// payload, and IsConnect is a flag that starts true.
	/// </summary>
	private sealed class cConnectInfo {
		public cConnectInfo() {
			this.Reset();
		}

		/// <summary>
		/// Clears the payload and sets IsConnect back to true but leaves Type as it was, so a
		/// reused instance keeps its previous type unless the caller assigns a new one.
		/// </summary>
		public void Reset() {
			this.Data         = null;
			this.IsConnect    = true;
		}
		
		/// <summary>
		/// Set by callers only; neither the constructor nor Reset assigns it, so a new instance
		/// starts at the enum's zero value.
		/// </summary>
		public cServerConnectManager.eConnectType Type {
			get;
			set;
		}

		public object Data {
			get;
			set;
		}

		public bool IsConnect {
			get;
			set;
		}
	}

	/// <summary>
	/// One destination marker: its world position, its scene object, its minimap object, its
	/// station id, its label and its panel type, all filled in by the constructor.
	/// </summary>
	private sealed class cDestinationItem {
		public cDestinationItem( UnityEngine.Vector3 pos, UnityEngine.GameObject obj, UnityEngine.GameObject minimapobj, int stationid, UnityEngine.UI.Text targetText, ePanelType paneltype ) {
			this.position = pos;
			this.item = obj;
			this.minimapitem = minimapobj;
			this.id   = stationid;
			this.text = targetText;
			this.type = paneltype;
		}
		public UnityEngine.Vector3      position;
		public UnityEngine.GameObject   item;
		public UnityEngine.GameObject	minimapitem;
		public int                      id;
		public UnityEngine.UI.Text      text;
		/// <summary>
		/// The constructor does not take this value, so every new item starts at 0 until a caller
		/// sets it.
		/// </summary>
		public int                      sort;
		public ePanelType               type;
	}

	/// <summary>
	/// A station on the map, keyed by map id and chip index; the normal and super-express
	/// transforms are set separately after construction, so either may still be null.
	/// </summary>
	private sealed class cStationInfo {
		public cStationInfo( int mapID, int chipIDX ) {
			this.MapID   = mapID;
			this.ChipIDX = chipIDX;
		}

		public void SetNormalStation( UnityEngine.Transform station ) {
			this.Normal = station;
		}

		public void SetSuperExpressStation( UnityEngine.Transform station ) {
			this.SuperExpress = station;
		}

		public UnityEngine.Transform Normal	         { get; private set; }
		public UnityEngine.Transform SuperExpress    { get; private set; }
		public int                   MapID           { get; private set; }
		public int                   ChipIDX         { get; private set; }
		/// <summary>
		/// A plain public field that no method here sets; it stays null until a caller assigns it.
		/// </summary>
		public UnityEngine.GameObject Coin;
	}

	public class cEventWarp {
		public cEventWarp() {}
		/// <summary>
		/// The parameterless constructor leaves PlayerID and id駅 at 0; this one sets both, and
		/// neither can change afterwards because the setters are private.
		/// </summary>
		public cEventWarp( int player_id, int station_id ) { this.PlayerID = player_id; this.id駅 = station_id; }
		public int     PlayerID { get; private set; }
		public int     id駅        { get; private set; }
		/// <summary>
		/// Looked up through cSystem.CharacterMgr on every read rather than stored, so it always
		/// reflects what the manager currently holds for PlayerID.
		/// </summary>
		public cPlayer Player   { get { return cSystem.CharacterMgr.Player(this.PlayerID); } }
	}

	public class cPhaseEndSyncParam {
		/// <summary>
		/// Both arrays are allocated with 8 slots whatever the constructor receives.
		/// </summary>
		public int[] train = new int[8];
		public string[] modelname = new string[8];
		public string status;
		public int arrowqueue;
		public bool timelimit;
		/// <summary>
		/// Copies pairwise only up to the shorter of the two input arrays: with tra of length 3 and
		/// model of length 5, slots 0 to 2 are filled, train[3..7] stay 0 and modelname[3..7] stay
		/// null.
		/// </summary>
		public cPhaseEndSyncParam( int[] tra, string[] model, string stat, int arrow, bool timelim ) {
			for(int i = 0; i < tra.Length && i < model.Length; ++i ) {
				train[i] = tra[i];
				modelname[i] = model[i];
			}
			status = stat;
			arrowqueue = arrow;
			timelimit = timelim;
		}
	}

	#endregion

	#region テーブル参照

	/// <summary>
	/// Index 0 gives an empty name, and indexes 1 to 4 give the four frame asset names in order.
	/// </summary>
	private static readonly string[] FRAME_ASSETNAME = new string[] { string.Empty, "train_frame_local", "train_frame_exp", "train_frame_l-exp", "train_frame_s-exp" };

	#endregion

	#region private 列挙子
	private enum eOperateQueueType {
		ROULETTE,
		DEME,
		USECARD,
		CONSOLIDATE,
		ALIGHT,
		USESKILL,
	}
	/// <summary>
	/// Values are implicit, running from UP = 0 to ALIGHT = 9.
	/// </summary>
	private enum eArrowQueueType {
		UP,
		DOWN,
		LEFT,
		RIGHT,
		STOP,
		TRAINUP,
		TRAINDOWN,
		TRAINLEFT,
		TRAINRIGHT,
		ALIGHT,
	}

	/// <summary>
	/// Values are implicit and consecutive from SE_None = 0, so SE_Max, which comes after the last
	/// sound, equals 50, the number of entries before it.
	/// </summary>
	public enum eSEType {
		SE_None,
		SE_OK,
		SE_NG,
		SE_MokutekitiKettei,
		SE_MokutekitiTotyaku,
		SE_AitemGet,
		SE_RosenSeiha,
		SE_EventGood,
		SE_EventBad,
		SE_EventChallenge,
		SE_EventWindowIn,
		SE_GameStarrt,
		SE_GameEnd,
		SE_TurnStart,
		SE_RouletIn,
		SE_RouletStart,         //ルーレット始動
		SE_RouletEnd,           //ルーレット停止
		SE_RouletNumIn,
		SE_RouletAng,
		SE_Renketu,
		SE_StationStop,
		SE_StaminaUP,
		SE_StaminaUse,
		SE_DeckSelect,
		SE_MokutekitiTikai,
		SE_CoinGet,
		SE_CoinUse,
		SE_EventGoodOn,
		SE_EventBadOn,
		SE_StationIn,
		SE_MissionSuccess,
		SE_MissionFailure,
		SE_Victory,
		SE_ScoreCountUp,
		SE_TrainMove,
		SE_PresentDrop,
		SE_PresentGet,
		SE_Pacman_Start,
		SE_Pacman_Gameover,
		SE_Pacman_Move,
		SE_Pacman_Escape,
		SE_Pacman_Hit,
		SE_Pacman_Get,
		SE_Pacman_food,
		SE_Pacman_fruits,
		SE_Pacman_powerup,
		SE_Pacman_powerupMove,
		SE_Arrow,
		SE_Voice,
		SE_Voice2,
		SE_Max,
	}

	/// <summary>
	/// Each value equals the number in its name: a contiguous run from 1486 to 1530, plus 9999,
	/// with Voice_None = -1 for no voice.
	/// </summary>
	public enum eVoiceType {

		Voice_None      = -1,
		Voice_1486      = 1486,
		Voice_1487		= 1487,
		Voice_1488		= 1488,
		Voice_1489		= 1489,
		Voice_1490		= 1490,
		Voice_1491		= 1491,
		Voice_1492		= 1492,
		Voice_1493		= 1493,
		Voice_1494		= 1494,
		Voice_1495		= 1495,
		Voice_1496		= 1496,
		Voice_1497		= 1497,
		Voice_1498		= 1498,
		Voice_1499		= 1499,
		Voice_1500		= 1500,
		Voice_1501		= 1501,
		Voice_1502		= 1502,
		Voice_1503		= 1503,
		Voice_1504		= 1504,
		Voice_1505		= 1505,
		Voice_1506		= 1506,
		Voice_1507		= 1507,
		Voice_1508		= 1508,
		Voice_1509		= 1509,
		Voice_1510		= 1510,
		Voice_1511		= 1511,
		Voice_1512		= 1512,
		Voice_1513		= 1513,
		Voice_1514		= 1514,
		Voice_1515		= 1515,
		Voice_1516		= 1516,
		Voice_1517		= 1517,
		Voice_1518		= 1518,
		Voice_1519		= 1519,
		Voice_1520		= 1520,
		Voice_1521		= 1521,
		Voice_1522		= 1522,
		Voice_1523		= 1523,
		Voice_1524		= 1524,
		Voice_1525		= 1525,
		Voice_1526		= 1526,
		Voice_1527		= 1527,
		Voice_1528		= 1528,
		Voice_1529		= 1529,
		Voice_1530		= 1530,
		Voice_9999		= 9999,
	}

	public enum eEffectAnimeType {    
		PointUp     = 0,    // スコアアップ
		CoinUp      = 1,    // コインアップ
		StaminaUp   = 2,    // スタミナアップ
	}

	/// <summary>
	/// Only None is given a value; Opening, Middle and Final follow as 1, 2 and 3.
	/// </summary>
	protected enum eEventProgress {
		None	= 0,
		Opening	,
		Middle	,
		Final	,
	}

	/// <summary>
	/// None = 0 is also what a default or uninitialised field of this type holds.
	/// </summary>
	protected enum eEventType {
		None		= 0,
		Event		,
		Jamming		,
		Gambling	,
		Power		,
		Destination	,
	}

	/// <summary>
	/// The declaration order matters: NPC_STAMP_LIST is indexed by these values, so a new usage
	/// needs a row inserted at the same position in that table.
	/// </summary>
	private enum eStampUsageType {
		GameStart	= 0,
		StartRoulette,
		RouletteOtherLow,
		RouletteOtherHigh,
		RouletteOwnLow,
		RouletteOwnHigh,
		UseCardOwn,
		UseCardOther,
		CompleteFirst,
		CompleteSecond,
		CompleteThird,
		CompleteFourth,
		EventPowerUp,
		EventWarpOwn,
		EventWarpOther,
		EventScoreUpOwn,
		EventScoreUpOther,
		TurnEndFirst,
		TurnEndSecond,
		TurnEndThird,
		TurnEndFourth,
		GameOverFirst,
		GameOverSecend,
		GameOverThird,
		GameOverForth,
	}

	/// <summary>
	/// Holds 25 rows, one for each eStampUsageType value and in the same order, as the trailing
	/// comments show; row (int)usage lists the stamps for that usage, e.g. RouletteOwnHigh = 5
	/// selects the row Greeting_02, Joy_01, Joy_03, Answer_02.
	/// </summary>
	private static readonly cStamp.eType[][] NPC_STAMP_LIST =
	new cStamp.eType[][]{
		new cStamp.eType[]{cStamp.eType.Greeting_01},																								// GameStart
		new cStamp.eType[]{cStamp.eType.Dialogue_01, cStamp.eType.Dialogue_03, cStamp.eType.Dialogue_04},											// StartRoulette
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Joy_01, cStamp.eType.Joy_03},														// RouletteOtherLow
		new cStamp.eType[]{cStamp.eType.Dialogue_08, cStamp.eType.Dialogue_09, cStamp.eType.Mortifying_01, cStamp.eType.Imitative_01},				// RouletteOtherHigh
		new cStamp.eType[]{cStamp.eType.Imitative_01, cStamp.eType.Sad_02, cStamp.eType.Dialogue_02, cStamp.eType.Dialogue_09, cStamp.eType.Mortifying_04},				// RouletteOwnLow
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Joy_01, cStamp.eType.Joy_03, cStamp.eType.Answer_02},												// RouletteOwnHigh
		new cStamp.eType[]{cStamp.eType.Greeting_01, cStamp.eType.Dialogue_03, cStamp.eType.Dialogue_04},											// UseCardOwn
		new cStamp.eType[]{cStamp.eType.Dialogue_07, cStamp.eType.Dialogue_08, cStamp.eType.Dialogue_09, cStamp.eType.Mortifying_01, cStamp.eType.Mortifying_02, cStamp.eType.Mortifying_03},// UseCardOther
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Joy_01, cStamp.eType.Joy_02, cStamp.eType.Joy_03, cStamp.eType.Joy_04},				// CompleteFirst
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Joy_01, cStamp.eType.Dialogue_02},												// CompleteSecond
		new cStamp.eType[]{cStamp.eType.Sad_02, cStamp.eType.Dialogue_02, cStamp.eType.Mortifying_04},												// CompleteThird
		new cStamp.eType[]{cStamp.eType.Sad_02, cStamp.eType.Dialogue_09, cStamp.eType.Mortifying_04, cStamp.eType.Expectation_01, cStamp.eType.Imitative_01},	// CompleteFourth
		new cStamp.eType[]{cStamp.eType.Joy_01, cStamp.eType.Joy_02, cStamp.eType.Joy_04, cStamp.eType.Dialogue_04},											// EventPowerUp
		new cStamp.eType[]{cStamp.eType.Dialogue_09, cStamp.eType.Mortifying_01},																					// EventWarpOwn
		new cStamp.eType[]{cStamp.eType.Joy_01, cStamp.eType.Joy_02, cStamp.eType.Joy_03, cStamp.eType.Sad_02},													// EventWarpOther
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Joy_01, cStamp.eType.Joy_02, cStamp.eType.Joy_03, cStamp.eType.Joy_04},				// EventScoreUpOwn
		new cStamp.eType[]{cStamp.eType.Sad_02, cStamp.eType.Dialogue_09, cStamp.eType.Mortifying_04, cStamp.eType.Expectation_01, cStamp.eType.Imitative_01},	// EventScoreUpOther
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Joy_01, cStamp.eType.Joy_02, cStamp.eType.Joy_03, cStamp.eType.Joy_04},				// TurnEndFirst
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Joy_01, cStamp.eType.Dialogue_02},												// TurnEndSecond
		new cStamp.eType[]{cStamp.eType.Sad_02, cStamp.eType.Dialogue_02, cStamp.eType.Mortifying_04},												// TurnEndThird
		new cStamp.eType[]{cStamp.eType.Sad_02, cStamp.eType.Dialogue_09, cStamp.eType.Mortifying_04, cStamp.eType.Expectation_01, cStamp.eType.Imitative_01},	// TurnEndFourth
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Greeting_03, cStamp.eType.Greeting_04, cStamp.eType.Joy_01, cStamp.eType.Joy_02, cStamp.eType.Joy_03},				// GameOverFirst
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Greeting_03, cStamp.eType.Greeting_04, cStamp.eType.Joy_01, cStamp.eType.Joy_02, cStamp.eType.Joy_03},				// GameOverSecend
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Greeting_03, cStamp.eType.Greeting_04, cStamp.eType.Sad_01},				// GameOverThird
		new cStamp.eType[]{cStamp.eType.Greeting_02, cStamp.eType.Greeting_03, cStamp.eType.Greeting_04, cStamp.eType.Sad_01, cStamp.eType.Mortifying_01, cStamp.eType.Mortifying_02, cStamp.eType.Imitative_01},				// GameOverForth
	};

	/// <summary>
	/// Values are consecutive from Title = 0 to Story = 9.
	/// </summary>
	public enum eBgmType {
		Title = 0,
		Home,
		Game,
		Result,
		BulletTrain,
		LimitedExpress,
		RapidExpress,
		StationMaster,
		Gatya,
		Story
	}

	//RouteStationInfo
	public struct TransferStatusD {
		public int route;
		public int station;
		public int count;
		public int total;
		public bool mokuteki_ok;
	}

	private struct TransferNode {
		/// <summary>
		/// As this is a struct, copying a node copies cost, the ids and isSetNode but shares the
		/// same edge lists and routeIds array, so an edge added through one copy shows up in the
		/// other.
		/// </summary>
		public System.Collections.Generic.List<int> edgesTo;
		public System.Collections.Generic.List<int> edgesToRoute;
		public System.Collections.Generic.List<int> edgesCost;

		public System.Collections.Generic.List<int> edgesTo2;
		public System.Collections.Generic.List<int> edgesToRoute2;
		public System.Collections.Generic.List<int> edgesCost2;

		public bool isSetNode;
		public int cost;
		public int stationId;
		public int preStationId;
		public int preRouteId;
		public int[] routeIds;

	}

	private struct TransferStatus {
		/// <summary>
		/// Again a struct holding arrays: copies share station and route, while count is copied by
		/// value.
		/// </summary>
		public int[] station;
		public int[] route;
		public int count;
	}

	//RouteStationInfo
	private enum eRouteStatusType {
		Incomplete,
		Started,
		Completed,
		Hidden
	}

	/// <summary>
	/// Destination = 0 is the value a new field of this type defaults to; cDestinationItem records
	/// one of these per marker.
	/// </summary>
	public enum ePanelType {
		Destination = 0,
		Start,
		Final,
		Large,
		Route,
		Present
	}

	/// <summary>
	/// Player slots of a match; the member panels and their arrays are laid out for four.
	/// </summary>
	private static class ConstDef {
		public const int MAX_PLAYER = 4;
	}

	/// <summary>
	/// setNaviSerif indexes: 0 and 1 both give the turn summary or a random hint line.
	/// </summary>
	private static class eNAVISERIF {
		public const int TURN_CHANGE = 0;
	}

	/// <summary>
	/// Station event effect kinds (cEventData.event_effect_type); each value is the number in
	/// its name.
	/// </summary>
	private static class eCard {
		public enum EventEffect {
			effectType11 = 11,	// イロハ
			effectType28 = 28,	// イロハワープ空き時間短縮
			effectType29 = 29,	// 指定プレイヤーワープ
			effectType30 = 30,	// 指定は現在地にワープ
			effectType31 = 31,	// 該当プレイヤーターゲットにワープ
			effectType32 = 32,	// イロハカード並走演出
			effectType33 = 33,	// イロハ補填
			effectType38 = 38,	// 協力イロハ
			effectType39 = 39,	// 指定したプレイヤー限定 協力イロハ
		}
	}

	/// <summary>
	/// Event session kinds (cEventSessions.type) that SetRanking tells apart.
	/// </summary>
	private enum eEventSessionType {
		Zaiseki = 1,
	}

	/// <summary>
	/// Behaviour log ids (cSystem.SetBehaviorLog); 900002 carries the saved error trace, as the
	/// give-up and title paths send it.
	/// </summary>
	private static class cBehaviorLogCtrl {
		public enum eID {
			ERROR_CODE = 900002,
		}
	}

	/// <summary>
	/// Track shape codes of a station (cStationData.move_type, 50 to 70 folded down) that
	/// SetTrainAngle turns into a facing: 1 and 8 to 11 run up and down, 2 and 12 to 15 left and
	/// right, 3 crosses (as GetNextStation walks them).
	/// </summary>
	private enum TravelerMove {
		LeftUp = 1,
		LeftDown = 2,
		Right = 3,
		LeftUpX2 = 8,
		LeftDownX2 = 12,
	}

	#endregion

	#region private 関数

	//--------------------------------------------------------

	private static readonly int[][] TBL_NPC_THINK =
	new int[][] {

	new int[]{0,0,0},
	new int[]{1,1,1},
	new int[]{2,2,3},
	new int[]{4,4,3},
	new int[]{4,3,3},
	};
	//--------------------------------------------------------
	#endregion

	private static PhotonView m_PhotonView = null;
}
