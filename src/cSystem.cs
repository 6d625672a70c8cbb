/*
 * Central static hub of the app: one persistent component whose Awake attaches each manager
 * singleton and exposes it through a static property, after which Start loads preferences and
 * applies the saved volumes and language. Most of the rest is shared static state and helpers used
 * across scenes: server time, sleep-timeout save and restore, screen size and aspect maths, a
 * Mersenne Twister random source, BGM switching, daily mission progress and batched behaviour
 * logs. Notify takes messages from cServerConnectManager and cAssetBundleManager: a successful
 * GlobalAppVersion reply sets the asset bundle and domain URLs, connection errors are passed to
 * the current scene, and loaded audio prefabs are registered and played. The manager properties
 * stay null until Awake has run, so helpers that use them need Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using Library.DesignPattern;

using cnxDefine = Library.Common.cnxDefine;

/// <summary>
/// システム制御
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Manager/System")]
public class cSystem : cMonoBehaviourEx {
	/// <summary>
	/// デイリーミッション種別
	/// </summary>
	public static readonly int DAILY_MISSION_TYPE_COIN		= 0;	// コインを取る
	/// <summary>
	/// DailyMissionAddPoint compares these values with each mission's clear_condition_type, so a
	/// point added under one type only advances missions whose stored type equals it.
	/// </summary>
	public static readonly int DAILY_MISSION_TYPE_DISTANCE	= 1;	// 距離を稼ぐ
	public static readonly int DAILY_MISSION_TYPE_MULTI		= 2;	// 特定の行動をする(マルチ回数)
	/// <summary>
	/// 行動ログ種別 (SetBehaviorLog の action_id)
	/// </summary>
	public enum eBehaviorLogType {
		TRAIN_REMODEL_TARGET	= 520002,	// 改造：対象選択
		TRAIN_REMODEL_MATERIAL	= 520003,	// 改造：素材選択
	}
	/// <summary>
	/// カード一覧で切り替え表示する区間名: the first card of a row cycles META_NAME names
	/// (環状線, 大阪, 博多), the others BROTHER_ARY names (東西線, 北陸線).
	/// </summary>
	public enum TRAIN_SECTION_NAME {
		OSAKA_LOOP	= 0,
		OSAKA		= 1,
		BROTHER_ARY	= 2,
		META_NAME	= 3,
	}
	/// <summary>
	/// チャレンジレベルIDの基点 (GetChallengeLevelList reads the ids after it; cChallengeList
	/// lists the EX levels as 3000, 2000, 4000, the multiplayer lobby opens level 9999).
	/// </summary>
	public enum eChallengeLevel {
		/// <summary>
		/// GetChallengeLevelList and the other readers rely on these exact numbers, so changing one
		/// changes which level ids are looked up.
		/// </summary>
		WeekMission		= 2000,
		EventChallenge	= 3000,
		MonthMission	= 4000,
		SonarMission	= 9999,
		Scenario		= 100000,
	}
	/// <summary>
	/// 購入物のアイテム種別 (2: ICポイント, named by PrefMgr.item_name)
	/// </summary>
	public enum eItemType {
		Point	= 2,
	}
	/// <summary>
	/// SleepTimeout情報が未設定の場合の値
	/// </summary>
	private static readonly int SLEEP_TIME_OUT_NONE = -3;

	/// <summary>
	/// 画面サイズ種別
	/// </summary>
	private static eScreenSizeType m_eScreenSizeType;

	/// <summary>
	/// 下位層の疑似乱数生成器ポインタ
	/// </summary>
	private static PseudoRandom.MersenneTwister m_pRandMT = new PseudoRandom.MersenneTwister((ulong)System.Environment.TickCount);
	/// <summary>
	/// Holds the server time as it was at the last SetServerTime call; it is not advanced by
	/// itself, while GetServerDate adds the elapsed time.
	/// </summary>
	public static System.DateTime m_pServerTime;
	/// <summary>
	/// Stays false until SetServerTime runs, and while false m_NowTime returns the device clock
	/// instead of m_pServerTime.
	/// </summary>
	public static bool m_setBaseTime = false;
	public static string m_nowtime;
	//アセットバンドルのバージョンチェックに使用する現在のバージョン数値
	public static string m_serverVersion;
	//イベント開催日判定
	public static int m_DayType;
	/// <summary>
	/// Value of Time.realtimeSinceStartup when the server time was set; GetServerDate subtracts it
	/// to find the seconds elapsed since then.
	/// </summary>
	public static float m_pAppTime;

	/// <summary>
	/// Returns the stored server time unchanged once it has been set, so two calls a minute apart
	/// give the same value; use GetServerDate for a time that moves on.
	/// </summary>
	public static System.DateTime m_NowTime() {
		if (m_setBaseTime) {
			// サーバー時間
			return m_pServerTime;
		} else {
			// サーバー時間未設定時はシステム時間
			return System.DateTime.Now;
		}
	}

	public static cPrefabFactory PrefabFty { get; private set; }
	public static cThreadManager ThreadMgr { get; private set; }
	public static cRealTime RealTime { get; private set; }
	public static cPreferenceManager PrefMgr { get; private set; }
	public static cConnectionManager ConnectMgr { get; private set; }
	public static cServerConnectManager ServerMgr { get; private set; }
	public static cAudioManager AudioMgr { get; private set; }
	public static cSceneController SceneCtrl { get; private set; }
	public static cCameraManager CameraMgr { get; private set; }
	public static cEditMapCameraManager EditMapCameraMgr { get; private set; }
	public static cCharacterManager CharacterMgr { get; private set; }
	public static cAssetBundleManager AssetBundleMgr { get; private set; }
	public static cDatabaseManager DatabaseMgr { get; private set; }
	public static cPurchaseManager PurchaseMgr { get; private set; }
	public static cLocalizeManager LocalizeMgr { get; private set; }
	public static cMultiPlayManager MultiPlayMgr { get; private set; }
	public static cObjectPoolManager ObjPoolMgr { get; private set; }
	public static cControllerInputManager ControllerInputMgr { get; private set; }
	public static cVibrationManager VibrationMgr { get; private set; }
	public static cCursorManager CursorMgr { get; private set; }
	public static cSwitchInputManager SwitchInputMgr { get; private set; }
	public static cDebugManager DebugMgr { get; private set; }

	public static cStringSetting SceneDefine { get; set; }
	public static cStringSetting GlobalDefine { get; set; }
	public static string _sScriptFileName { get; set; }
	public static string _sScriptAssetBundleName { get; set; }
	public static string ApplicationVersion { get; set; }
	public static cTextureInfo TransparencyImage { get; private set; }

	public static int DeckCardIdx { get; set; }
	public static int DeckIdx { get; set; }
	public static int MaterialTouchIdx { get; set; }
	public static string MaintenanceText { get; set; }

	/// <summary>
	/// テクスチャ情報
	/// </summary>
	public sealed class cTextureInfo {
		/// <summary>
		/// Loads both a Texture2D and a Sprite from the same Resources path; Resources.Load gives
		/// null for an asset type that is not found, so either property may be null.
		/// </summary>
		public cTextureInfo(string resources_path) {
			this.Texture	= Resources.Load<Texture2D>(resources_path);
			this.Sprite		= Resources.Load<Sprite>(resources_path);
		}

		public Texture2D Texture { get; private set; }
		public Sprite Sprite { get; private set; }
	}

	/// <summary>
	/// ガベージコレクション間隔
	/// </summary>
	private static int m_GabageCollectionInterval = 0;

	/// <summary>
	/// Sleep管理種別
	/// </summary>
	private static int m_SleepTimeout = SLEEP_TIME_OUT_NONE;
	/// <summary>
	/// The lists and flags below are public static, so their contents survive scene loads and are
	/// shared by every screen that reads or writes them until something clears them.
	/// </summary>
	public static List<cSortData> SortData = new List<cSortData>();

	//ボタン押した後に変なレスポンスがあるかないか
	public static bool OnPushButtonFlag = false;

	public static List<int> CardIdList = new List<int>();
	public static List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> CardSortList = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();

	public static bool RemoingStateFlag = false;
	/// <summary>
	/// 選択したデッキ/編集したいカードを渡すデータ　(カード一覧編集　質素化）
	/// </summary>
	public static int DeckIdCard = 0;
	public static int EvolutionId = 0;
	public static List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> RemoningCardSortList = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();
	public static List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> SelectCardDataList = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();
	public static bool DeckIdFlag = false;

	public static List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> UserTrainCardList = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>();
	public static int TouchCardListId = 0;

	public static int LoginBonusID = 0;
	public static int LoginBonusType = 0;
	public static cServerConnectManager.cGetItemData[] BoxLoginBonusGetItems = null;
	public static int LoginBonusRemainNum = 0;

	// 遷移先情報
	public static cnxDefine.eMainTransition MainTransition	= cnxDefine.eMainTransition.Home;
	public static eChallengeType ChallengeType				= eChallengeType.Challenge;
	/// <summary>
	/// BGM種別
	/// </summary>
	public enum eBgmType {
		Title,
		Home,
		Game,
		Result,
		BulletTrain,
		LimitedExpress,
		RapidExpress,
		StationMaster,
		Gatya,
		Story,
		None
	}
	/// <summary>
	/// Tracks the last type passed to ChangeSound; ChangeSound returns at once when asked for this
	/// same type again.
	/// </summary>
	public static eBgmType now_bgm_type = eBgmType.None;

	/// <summary>
	/// チャレンジ種別
	/// </summary>
	public enum eChallengeType {
		Challenge,
		EXChallenge,
		Event
	}

	/// <summary>
	/// 画面サイズ種別
	/// </summary>
	public enum eScreenSizeType {
		Type1080x1920,
		Type720x1280,
		Type1280x720
	}

	/// <summary>
	/// Asks the asset bundle manager to load the BGM prefab for the given type from the
	/// "scene/s_l_init" bundle. It returns with no change when the type is already current or the
	/// bundle has no database entry. now_bgm_type is set before the switch, so a type with no clip
	/// (Title, Story, None) is still recorded and a repeat request for it returns at the top.
	/// </summary>
	public static void ChangeSound(cMonoBehaviourEx callback, eBgmType bgm)
	{
		if (now_bgm_type == bgm) return;
		string assetBundlePath = "scene/s_l_init";
		string bgmClipName = string.Empty;
		var dbinfo = DatabaseMgr.GetAssetBundleInfo(assetBundlePath);
		if (dbinfo == null) return;

		now_bgm_type = bgm;
		cAssetBundleManager.tagRequestConfig ab_config = cAssetBundleManager.tagRequestConfig.Create(dbinfo.Hash, dbinfo.CRC);
		// Sets the request's Interrupt mode to NextConnect before the switch picks the clip name.
		ab_config.Interrupt = cAssetBundleManager.eInterruptMode.NextConnect;
		switch (bgm) {
		case eBgmType.Home:
			bgmClipName = "bgm2";
			break;
		case eBgmType.Game:
			bgmClipName = "bgm3";
			break;
		case eBgmType.Result:
			bgmClipName = "bgm4";
			break;
		case eBgmType.BulletTrain:
			bgmClipName = "bgm5";
			break;
		case eBgmType.LimitedExpress:
			bgmClipName = "bgm6";
			break;
		case eBgmType.RapidExpress:
			bgmClipName = "bgm7";
			break;
		case eBgmType.StationMaster:
			bgmClipName = "bgm9";
			break;
		case eBgmType.Gatya:
			bgmClipName = "bgm8";
			break;
		default:
			return;
		}
		// The loaded prefab is handled later in Notify, which plays it as BGM when its AudioSource
		// name starts with "bgm", as each clip name here does.
		AssetBundleMgr.RequestLoad<GameObject>(
			callback,
			assetBundlePath,
			bgmClipName,
			ab_config
			);
	}

	/// <summary>
	/// Pending behaviour log entries; SetBehaviorLog sends them once ten have built up or when
	/// asked to flush.
	/// </summary>
	public static List<cServerConnectManager.cSendGetBehaviorLog> m_logList = new List<cServerConnectManager.cSendGetBehaviorLog>();

	/// <summary> スピナーを戻すか </summary>
	public static bool m_TrainResetFlag = false;

	public static bool m_ResetUpdateFlag = false;
	public static bool m_OnCursor = false;

	/// <summary> プレイ回数 </summary>
	public static int m_PlayCount = 0;

	/// <summary> ドメイン設定お待ち </summary>
	public static bool m_DomainDone = false;

	/// <summary>
	/// Set to true only in Notify, once the version check moves the app onto the URL_REL domain
	/// set.
	/// </summary>
	private static bool m_b審査環境 = false;

	/// <summary> ミッション情報 </summary>
	private static Dictionary<int, cDailyMissionNotifiData> m_DailyMissionData = new Dictionary<int, cDailyMissionNotifiData>();
	/// <summary>
	/// ミッション通知情報
	/// </summary>
	public class cDailyMissionNotifiData {
		public cDailyMissionNotifiData() {

		}
		public int	m_Id			{ get; set; }
		public int	m_Value			{ get; set; }
		public int	m_Cost			{ get; set; }
		public int	m_Type			{ get; set; }
		public int	m_NotifiFlag	{ get; set; }
	}

	//////////////////////////////////////////////////////////////////////////////////////////////
	//
	// Unityのコールバックに該当するもの
	// また、Awake等のキーワードで始まるものは、サブクラス側のメソッドをUnity側が自動的に呼び出します
	//
	//////////////////////////////////////////////////////////////////////////////////////////////
	#region Monobehavior methods

	/// <summary>
	/// 画面回転切り替えを許容するか(Home)
	/// </summary>
	public static bool m_DisplayDirectionVertical = true;

	/// <summary>
	/// ゲームデータ読み込み終了
	/// </summary>
	public static bool m_GameDataLoadFlag = false;

	public static double m_NotifiTime = 0d;
	public static int m_TipsMax = 7;
	public static bool m_TimeOutError = false;
	public static int m_AreaType = 0;
	public static int m_EventGroupId = 0;

	/// <summary>
	/// Awake
	/// 起動時に一度だけ呼び出す
	/// </summary>
	void Awake() {
		// Keeps this object across scene loads so the static manager references below stay backed
		// by a live object.
		DontDestroyOnLoad(this);

		m_eScreenSizeType	= eScreenSizeType.Type720x1280;
		PrefabFty			= new cPrefabFactory();

		// The static field initializer already creates the generator with a tick-count seed, so
		// this branch reseeds only if m_pRandMT has been set to null.
		if (CheckAndCreateRandomPtr()) {
			// 乱数の生成器は毎回ランダムにしておく
			SetRandomSeed((ulong)System.Environment.TickCount);
		}

		// 初期化に関する情報の読み込み
		GlobalDefine = Resources.Load<cStringSetting>("Settings/GlobalSetting");
		if (GlobalDefine) {
			// When the value is missing or not a number, TryParse stores 0, which turns off the
			// periodic collection in Update.
			int.TryParse(GlobalDefine.GetValue("GABAGE_COLLECTION_INTERVAL"), out m_GabageCollectionInterval);
		}
		TransparencyImage = new cTextureInfo(GlobalDefine.GetValue("TRANSPARENT_TEXTURE_PATH"));

		// Each manager singleton is passed through AttachManager with this component, and the
		// result is stored in the matching static property for global use.
		ThreadMgr					= AttachManager(cThreadManager.Instance);
		RealTime					= AttachManager(cRealTime.Instance);
		PrefMgr						= AttachManager(cPreferenceManager.Instance);
		ConnectMgr					= AttachManager(cConnectionManager.Instance);
		ServerMgr					= AttachManager(cServerConnectManager.Instance);
		AudioMgr					= AttachManager(cAudioManager.Instance);
		SceneCtrl					= AttachManager(cSceneController.Instance);
		CameraMgr					= AttachManager(cCameraManager.Instance);
		EditMapCameraMgr			= AttachManager(cEditMapCameraManager.Instance);
		CharacterMgr				= AttachManager(cCharacterManager.Instance);
		AssetBundleMgr				= AttachManager(cAssetBundleManager.Instance);
		DatabaseMgr					= AttachManager(cDatabaseManager.Instance);
		PurchaseMgr					= AttachManager(cPurchaseManager.Instance);
		LocalizeMgr					= AttachManager(cLocalizeManager.Instance);
		MultiPlayMgr				= AttachManager(cMultiPlayManager.Instance);
		ObjPoolMgr					= AttachManager(cObjectPoolManager.Instance);
		ControllerInputMgr			= AttachManager(cControllerInputManager.Instance);
		VibrationMgr				= AttachManager(cVibrationManager.Instance);
		CursorMgr					= AttachManager(cCursorManager.Instance);
		SwitchInputMgr				= AttachManager(cSwitchInputManager.Instance);
		DebugMgr					= AttachManager(cDebugManager.Instance);
		DebugMgr.SafeSetActivate(false);

		int network_hide_retry_count = 0;
		// The retry count and interval are only changed when their settings parse; otherwise
		// ConnectMgr keeps its own defaults.
		if (int.TryParse(GlobalDefine.GetValue("NETWORK_HIDE_RETRY_COUNT"), out network_hide_retry_count)) ConnectMgr.AutoRetryCount = network_hide_retry_count;

		float network_retry_interval = 0f;
		if (float.TryParse(GlobalDefine.GetValue("NETWORK_HIDE_RETRY_INTERVAL"), out network_retry_interval)) ConnectMgr.AutoRetryInterval = network_retry_interval;

		// 多言語定義が読み込まれていないと色々やばい
		cExcelData_Localize load_localize = Resources.Load<cExcelData_Localize>("Settings/Localize");
		// Without this data LocalizeMgr is never given its definitions, and only an error is
		// logged.
		if (load_localize) {
			LocalizeMgr.InitDefineData(load_localize);
		} else {
			Debug.LogError("[ERROR] System => Localizeの設定データがありません。以下のフォルダにScriptableObjectを設置してください(Resource/Settings/)");
		}

		m_NotifiTime = 0f;
	}

	/// <summary>
	/// Start
	/// 初回だけ通る
	/// </summary>
	void Start() {
		// PrefMgr must be initialized before Load; the callback runs once the saved data is
		// available, so volumes and language are applied only after that.
		PrefMgr.Initialize();
		PrefMgr.Load(() => {
			// BGMの初期化
			PrefMgr.SaveData.VolumeJingle	= 1f;
			AudioMgr.SetVolume(cAudioManager.eSoundType.BGM,	PrefMgr.SaveData.VolumeBGM);
			AudioMgr.SetVolume(cAudioManager.eSoundType.SE,		PrefMgr.SaveData.VolumeSE);
			AudioMgr.SetVolume(cAudioManager.eSoundType.Voice,	PrefMgr.SaveData.VolumeVoice);
			AudioMgr.SetVolume(cAudioManager.eSoundType.Jingle,	PrefMgr.SaveData.VolumeJingle);
			// Called through MonoBehaviour.Invoke with a 0.01 second delay, so muting runs a frame
			// or so after the volumes are set.
			PrefMgr.Invoke("SetSoundMute", 0.01f);

			LocalizeMgr.Language = PrefMgr.SaveData.Language;
		});
	}

	/// <summary>
	/// Update
	/// 更新処理
	/// フレームレート依存なので注意
	/// </summary>
	void Update() {
		// 一定間隔でGC
		if (m_GabageCollectionInterval > 0 && (Time.frameCount % m_GabageCollectionInterval) == 0) {
			// With an interval of 300, for example, a collection runs on frames 300, 600, 900 and
			// so on.
			CollectGarbage(false);
		}
	}
	#endregion


	/// <summary>
	/// 要求したクラスを生成し、シングルトンインスタンスを取得、管理します
	/// </summary>
	/// <typeparam name="T">生成クラス型</typeparam>
	/// <param name="instance">シングルトンインスタンス</param>
	/// <returns></returns>
	private T AttachManager<T>(T instance) where T : cSingleton<T> {
		// Unity's bool conversion on the instance is false for a null or destroyed object, and in
		// that case the value is returned without being parented.
		T ret = instance;
		if (ret) ret.SafeSetParent(this);
		return ret;
	}

	/// <summary>
	/// ガベージコレクション
	/// </summary>
	/// <param name="is_show_log"></param>
	public static void CollectGarbage(bool is_show_log = true) {
		// Forces a full System.GC.Collect; the is_show_log argument is not read here.
		System.GC.Collect();
	}

	/// <summary>
	/// シーン遷移が発生する場合は、これを活用してリセットしてください
	/// </summary>
	public static void ResetManager() {
		// Disposes character, camera, edit-map camera and audio objects in that order; other
		// managers keep their state across the transition.
		CharacterMgr.DisposeAll();
		CameraMgr.DisposeAll();
		EditMapCameraMgr.DisposeAll();
		AudioMgr.DisposeAll();
	}

	/// <summary>
	/// 乱数ポインタの存在を確認
	/// 無ければ生成
	/// </summary>
	/// <returns>true:生成した false:生成無し</returns>
	private static bool CheckAndCreateRandomPtr() {
		// Returns true only when it had to create a generator, and that new one uses its default
		// seed until SetRandomSeed is called.
		if (m_pRandMT == null) {
			m_pRandMT = new PseudoRandom.MersenneTwister();
		} else {
			return false;
		}

		return true;
	}

	/// <summary>
	/// スリープ状態を戻す
	/// </summary>
	public static void RestoreSleepTimeout() {
		// Does nothing unless a value was saved, and resets to the sentinel afterwards, so a
		// second call leaves Screen.sleepTimeout as it is.
		if (m_SleepTimeout != SLEEP_TIME_OUT_NONE) {
			Screen.sleepTimeout	= m_SleepTimeout;
			m_SleepTimeout		= SLEEP_TIME_OUT_NONE;
		}
	}

	/// <summary>
	/// スリープを無効化する
	/// </summary>
	public static void NeverSleepTimeout() {
		// Saves the current timeout first so RestoreSleepTimeout can undo it; calling this twice
		// saves NeverSleep itself as the value to restore.
		m_SleepTimeout		= Screen.sleepTimeout;
		Screen.sleepTimeout	= SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// 乱数生成器のシードを再設定
	/// </summary>
	/// <param name="seed"></param>
	public static void SetRandomSeed(ulong seed) {
		CheckAndCreateRandomPtr();
		m_pRandMT.SetSeed(seed);
	}

	/// <summary>
	/// サーバー時間設定
	/// </summary>
	public static void SetServerTime(string timeStamp) {
		// Also records the raw timestamp and the realtime clock at this moment, the base
		// GetServerDate adds elapsed seconds to.
		m_pServerTime	= Library.Common.cUnixTimeUtility.ConvertToDateTime(timeStamp);
		m_setBaseTime	= true;
		m_nowtime		= timeStamp;
		m_pAppTime		= Time.realtimeSinceStartup;
	}

	/// <summary>
	/// SleepTimeoutを指定する
	/// </summary>
	/// <param name="time"></param>
	public static void SetSleepTimeout(int time) {
		// Like NeverSleepTimeout, a second call before a restore overwrites the saved value with
		// the one the first call set.
		m_SleepTimeout		= Screen.sleepTimeout;
		Screen.sleepTimeout	= time;
	}

	/// <summary>
	/// 現在のSleepTimeoutに対して加算する
	/// </summary>
	/// <param name="time"></param>
	public static void AddSleepTimeout(int time) {
		// NeverSleep and SystemSetting are negative sentinels, so adding to them would not give a
		// timeout; in those cases the time is set outright instead.
		if (Screen.sleepTimeout !=   SleepTimeout.NeverSleep &&
			Screen.sleepTimeout != SleepTimeout.SystemSetting) {
			m_SleepTimeout		= Screen.sleepTimeout;
			// For example, a current timeout of 30 seconds with time 15 becomes 45, and 30 is kept
			// for RestoreSleepTimeout.
			Screen.sleepTimeout	= m_SleepTimeout + time;
		} else {
			SetSleepTimeout(time);
		}
	}

	/// <summary>
	/// 現在の解像度で指定すると算出値が解像度サイズになる(比率で求めたいときは、GetTargetAspect()で)
	/// </summary>
	/// <returns></returns>
	public static Library.Common.Size GetScreenSize() {
		return GetScreenSize(m_eScreenSizeType);
	}

	/// <summary>
	/// ゲーム画面のサイズを取得(横向き対応できてない..)
	/// </summary>
	/// <returns></returns>
	public static Library.Common.Size GetScreenSize(eScreenSizeType type) {
		switch (type) {
		case eScreenSizeType.Type1080x1920    :
			return new Library.Common.Size(1080, 1920);
		case eScreenSizeType.Type720x1280:
			return new Library.Common.Size(720, 1280);
		case eScreenSizeType.Type1280x720:
			return new Library.Common.Size(1280, 720);
		}
		// Reached only for values outside the three enum members, giving a zero size.
		return new Library.Common.Size(0, 0);
	}

	public static Library.Common.Size GetAspect() {
		return GetAspect(m_eScreenSizeType);
	}

	/// <summary>
	/// 目標アスペクト比の取得
	/// </summary>
	/// <returns></returns>
	public static Library.Common.Size GetAspect(eScreenSizeType type) {
		switch (type) {
		case eScreenSizeType.Type1080x1920:
			return new Library.Common.Size(9, 16);
		case eScreenSizeType.Type720x1280:
			return new Library.Common.Size(9, 16);
		case eScreenSizeType.Type1280x720:
			return new Library.Common.Size(16, 9);
		}
		// As in GetScreenSize, a value outside the enum gives a default Size.
		return new Library.Common.Size();
	}

	/// <summary>
	/// 目標アスペクト比と画面の縦横比を比較して、
	/// 目標とするアスペクト比と合致するために必要な縦横の倍率を示す
	/// </summary>
	/// <returns></returns>
	public static Vector2 GetTargetAspect() {
		// Swaps the real screen's width and height when its orientation differs from the target
		// size. For example, a 720x1280 target on a 1920x1080 landscape screen swaps to 1080x1920,
		// which returns (1.5, 1.5).
		Library.Common.Size size = GetScreenSize();
		float W = Screen.width;
		float H = Screen.height;
		bool rep = false;
		if (size.w > size.h && W < H) rep = true;
		if (size.w < size.h && W > H) rep = true;
		if (rep) {
			float tmp = W;
			W = H;
			H = tmp;
		}
		return new Vector2(W / size.w, H / size.h);
	}

	/// <summary>
	/// 範囲を指定して、ランダム取得
	/// </summary>
	/// <param name="min">範囲下限数値(int)</param>
	/// <param name="max">範囲上限数値(int)</param>
	/// <returns>取得ランダム数値(int)</returns>
	public static int GetRandom(int min, int max) {
		CheckAndCreateRandomPtr();
		// Passes the count of integers in the range and adds min; for min 3 and max 5 the
		// generator is asked for 3 values and the result is shifted up by 3.
		return m_pRandMT.GetRand_N(max - min + 1) + min;
	}

	/// <summary>
	/// 範囲を指定して、ランダム取得
	/// </summary>
	/// <param name="min">範囲下限数値(float)</param>
	/// <param name="max">範囲上限数値(float)</param>
	/// <returns>取得ランダム数値(float)</returns>
	public static float GetRandom(float min, float max) {
		// Scales the unit draw onto the range; for min 2, max 6 and a draw of 0.25 the result is 2
		// + 0.25 × 4 = 3.
		return GetRandom() * (max - min) + min;
	}

	/// <summary>
	/// ランダム取得
	/// </summary>
	/// <returns>取得ランダム数値値(float)</returns>
	public static float GetRandom() {
		CheckAndCreateRandomPtr();
		return (float)m_pRandMT.GetRand_real2();
	}

	/// <summary>
	/// ランダムでbool値取得（equals 50%）
	/// </summary>
	/// <returns>取得ランダム値(bool)</returns>
	public static bool GetRandomBoolean() {
		// Uses a strict greater-than, so a draw of exactly 0.5 gives false.
		return (GetRandom() > 0.5f);
	}

	/// <summary>
	/// サーバー時間取得
	/// </summary>
	/// <returns></returns>
	public static System.DateTime GetServerDate() {
		// Before SetServerTime has run, m_pServerTime is the default DateTime and m_pAppTime is 0,
		// so the result is based on that default date rather than the device clock.
		return Library.Common.cUnixTimeUtility.AddDateTime(
				m_pServerTime,
				(Time.realtimeSinceStartup - m_pAppTime))
			;
	}

	/// <summary>
	/// インターネット接続状態
	/// </summary>
	/// <returns></returns>
	public static NetworkReachability GetInternetRechability() {
		return Application.internetReachability;
	}

	/// <summary>
	///「ここ」でのメッセージ受信(よく使う)
	/// </summary>
	/// <param name="subject"></param>
	public override bool Notify(cMonoBehaviourEx subject) {
		if (subject && subject.SubjectData != null) {
			// 通信系の処理
			if (subject is cServerConnectManager) {
				// Each SubjectData entry is handled on its own, so one notification can carry
				// several commands.
				for (int i = 0; i < subject.SubjectData.Count(); ++i) {
					switch (subject.SubjectData[i].Command) {
					case cnxDefine.eSendType.ConnectFinished:
						// コールバックとして利用
						cServerConnectManager.eConnectType connect_type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
						bool   isSucceeded = (bool)subject.SubjectData[i].Argument[2];

						// Only the GlobalAppVersion reply is handled here; completions of other
						// connection types are left to whoever started them.
						if (connect_type != cServerConnectManager.eConnectType.GlobalAppVersion) {
							break;
						}

						if (isSucceeded)
						{
							var versions = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveVersions;
							Debug.Log("[INFO] バージョン情報取得完了");

							#region タイトルコール
							// アセットバンドルURLのみ更新して、処理を投げる
							if (versions != null &&
								versions.AssetBundles != null)
							{	// 通信の許可が取れたら　アセットに対してｺﾝﾃﾝﾂﾁｪｯｸをかけます　リソースの取り出し先も設定もおこなう
								// The asset bundle base URL is set before Connect_GlobalDomain
								// starts.
								CVal.URL_BASE_URL = versions.AssetBundles.BaseURL;
								ServerMgr.Connect_GlobalDomain();
							}
							#endregion


							#region 審査用切り替え
							cServerConnectManager.cAppInfo info = versions.Android;

							// Both version strings are split into parts and compared only over as
							// many parts as the shorter one has.
							string[] compareS = cVersionCheck.ConvertCompareInteger(ApplicationVersion);
							string[] compareN = cVersionCheck.ConvertCompareInteger(info.Demand);
							int compareLen = Mathf.Min(compareS.Length, compareN.Length);

							int compareSi = 0;
							int compareNi = 0;
							for (int j = 0; j < compareLen; ++j) {
								// Each part is weighted by a power of 100; with three parts, 1, 2,
								// 3 becomes 10203 and 1, 2, 10 becomes 10210, so the second is
								// larger. A part of 100 or more spills into the next place.
								compareSi += int.Parse(compareS[j]) * (int)System.Math.Pow(100, compareLen - j - 1);
								compareNi += int.Parse(compareN[j]) * (int)System.Math.Pow(100, compareLen - j - 1);
							}
							// 現在の端末バージョン >= 審査対象のバージョン && 審査OKフラグ 変更
							if (compareSi >= compareNi &&
								info.Apply_Demand == 1) {
								// The server domain, resource URL, Photon keyword and asset bundle
								// base URL are all switched together so that every connection uses
								// the URL_REL set.
								CVal.URL            = CVal.URL_REL;
								CVal.URL_RESOURCE   = CVal.URL_REL_RESOURCE;
								CVal.PhotonKeyword  = CVal.PhotonGameVersion + "_Demand";
								ServerMgr.SetDomain(cServerConnectManager.eUrlType.Domain, CVal.URL_REL);
								ServerMgr.SetDomain(cServerConnectManager.eUrlType.Resource, CVal.URL_REL_RESOURCE);
								AssetBundleMgr.BaseURL = CVal.URL_REL_RESOURCE;

								m_b審査環境 = true;
							}
							#endregion
							// Set after any successful version reply, whether or not the domain
							// was switched.
							m_DomainDone = true;
						}
						break;

					// シーンにユーザ入力要求
					case cnxDefine.eSendType.ConnectError     :
					case cnxDefine.eSendType.ConnectTimeOut   :
					case cnxDefine.eSendType.ServerError      :
					case cnxDefine.eSendType.MasterUpdate     :
						// These errors need a user response, so they are passed to the current
						// scene when one exists; otherwise they are dropped here.
						if (SceneCtrl && SceneCtrl.Scene) {
							SceneCtrl.Scene.Notify(subject);
						}
						break;
					}
				}

			// ローダーからの送信物を受け取る
			} else if (subject is cAssetBundleManager) {
				for (int i = 0; i < subject.SubjectData.Count(); ++i) {
					var cmd = subject.SubjectData[i].Command;
					if (cmd == cnxDefine.eSendType.GetAssetBundle) {
						GameObject pPrefab = subject.SubjectData[i].Argument[0] as GameObject;

						if (pPrefab != null) {
							var audioSource = pPrefab.GetComponent<AudioSource>();

							if (audioSource) {
								// bgm系
								if (audioSource.name.StartsWith("bgm")) {
									AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0f);
									AudioMgr.ActiveListener(true);
									AudioMgr.RegisterDirect(audioSource);
									AudioMgr.PlayBGM(audioSource.name, 0f, 0f);
								} else {
									AudioMgr.RegisterDirect(audioSource);
								}
							}
						}
					}
				}
			}
		}

		return base.Notify(subject);
	}

	/// <summary>
	/// デイリーミッションの値を加算
	/// </summary>
	public static bool DailyMissionAddPoint(int type, int addPoint = 0) {
		// ここでデイリーミッションのチェック及び加算
		if (DatabaseMgr.GetDailyMissionCount() == 0) {
			return false;
		}

		// Mission periods are compared with the device clock, not the server time.
		System.DateTime nowTime = System.DateTime.Now;

		for (int i = 0; i < DatabaseMgr.GetDailyMissionCount(); ++i) {
			// Missions are read with ids 1 to the count, so GetDailyMission is indexed from 1.
			cServerConnectManager.cDailyMissionData data = DatabaseMgr.GetDailyMission(i + 1);

			// 期間かチェック
			string sTime		= data.start_at.Replace("-", "/");
			// Dashes in the dates are replaced with slashes before DateTime.Parse; a date it
			// cannot parse throws and stops the whole update.
			System.DateTime has = System.DateTime.Parse(sTime);
			string eTime		= data.end_at.Replace("-", "/");
			System.DateTime eas	= System.DateTime.Parse(eTime);

			if (has <= nowTime && nowTime <= eas) {
				// A mission seen for the first time starts at 0, and saved progress is only copied
				// in on a later call, once the entry exists.
				if (!m_DailyMissionData.ContainsKey(data.id)) {
					cDailyMissionNotifiData _mData	= new cDailyMissionNotifiData();
					_mData.m_Id						= data.id;
					_mData.m_Value					= 0;
					_mData.m_Cost					= data.clear_condition_cost;
					_mData.m_Type					= data.clear_condition_type;
					_mData.m_NotifiFlag				= 0;
					m_DailyMissionData.Add(data.id, _mData);
				} else {
					for (int k = 0; k < PrefMgr.UserData.DailyMission.Num; ++k) {
						cServerConnectManager.cDailyMissionSaveData mdata =
								PrefMgr.UserData.DailyMission.Data[k];

						if (mdata.daily_mission_id == data.id) {
							// Saved progress only raises the value and only while the reward is
							// unclaimed, so a higher in-memory count is never lowered.
							if (mdata.daily_mission_reward_status == 0 &&
								m_DailyMissionData[data.id].m_Value < mdata.daily_mission_value) {
								// 初期化
								m_DailyMissionData[data.id].m_Value = mdata.daily_mission_value;
							}
							break;
						}
					}
				}
			}
		}

		// 加算
		foreach (cDailyMissionNotifiData d in m_DailyMissionData.Values) {
			// Adds to every stored entry of this type, including ones whose period has ended,
			// since entries are not removed from the dictionary.
			if (d.m_Type == type) {
				d.m_Value += addPoint;
			}
		}

		// Returns false on every path; clears are reported by IsDailyMissionClear instead.
		return false;
	}

	/// <summary>
	/// デイリーミッションクリアしたかチェック
	/// </summary>
	public static bool IsDailyMissionClear() {
		// ここでデイリーミッションのチェック及び加算
		if (DatabaseMgr.GetDailyMissionCount() == 0) {
			return false;
		}

		System.DateTime nowTime = System.DateTime.Now;

		// Runs the same seeding and sync as DailyMissionAddPoint, so calling this alone also
		// creates and updates the entries.
		for (int i = 0; i < DatabaseMgr.GetDailyMissionCount(); ++i) {
			cServerConnectManager.cDailyMissionData data = DatabaseMgr.GetDailyMission(i + 1);

			// 期間かチェック
			string sTime		= data.start_at.Replace("-", "/");
			System.DateTime has = System.DateTime.Parse(sTime);
			string eTime		= data.end_at.Replace("-", "/");
			System.DateTime eas	= System.DateTime.Parse(eTime);

			if (has <= nowTime && nowTime <= eas) {
				if (!m_DailyMissionData.ContainsKey(data.id)) {
					cDailyMissionNotifiData _mData	= new cDailyMissionNotifiData();
					_mData.m_Id						= data.id;
					_mData.m_Value					= 0;
					_mData.m_Cost					= data.clear_condition_cost;
					_mData.m_Type					= data.clear_condition_type;
					_mData.m_NotifiFlag				= 0;
					m_DailyMissionData.Add(data.id, _mData);
				} else {
					for (int k = 0; k < PrefMgr.UserData.DailyMission.Num; ++k) {
						cServerConnectManager.cDailyMissionSaveData mdata =
								PrefMgr.UserData.DailyMission.Data[k];

						if (mdata.daily_mission_id == data.id) {
							if (mdata.daily_mission_reward_status == 0 &&
								m_DailyMissionData[data.id].m_Value < mdata.daily_mission_value) {
								// 初期化
								m_DailyMissionData[data.id].m_Value = mdata.daily_mission_value;
							}
							break;
						}
					}
				}
			}
		}

		// チェック
		foreach (cDailyMissionNotifiData d in m_DailyMissionData.Values) {
			if (d.m_Value >= d.m_Cost &&
				d.m_NotifiFlag == 0) {
				// Marking the entry keeps it from being reported again, and the early return
				// reports at most one cleared mission per call; Dictionary order decides which
				// comes first.
				d.m_NotifiFlag = 1;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// ビヘイビアーログ作成と送信
	/// </summary>
	public static void SetBehaviorLog(int action_id, string options, bool LogFlag = false) {
		cServerConnectManager.cSendGetBehaviorLog senddata = new cServerConnectManager.cSendGetBehaviorLog();
		senddata.action_id		= action_id;
		// Each entry captures the user's rank and stamina at the moment of logging, not when the
		// batch is sent.
		senddata.rank			= PrefMgr.UserData.Basic.Rank;
		senddata.stamina_value	= PrefMgr.UserData.Basic.Stamina;
		senddata.options		= options;
		m_logList.Add(senddata);

		// With the default flag, entries are sent in batches of ten; passing true sends whatever
		// is queued, even a single entry, and the list is then emptied.
		if (m_logList.Count == 10 || LogFlag) {
			ServerMgr.Connect_SetBehaviorLog(ServerMgr, PrefMgr.UserData.Basic.UserId, m_logList);
			m_logList.Clear();
		}
	}
	public static string DeleteCardImage;
	public static cServerConnectManager.cTrainCardData MstSelectData { get; set; }
	public static cServerConnectManager.cTrainCardData MstMaterialData { get; set; }
	public static string DEleteTrainName = null;
}
