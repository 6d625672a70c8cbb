/*
 * Keeps the game's master tables in memory, each as a dictionary keyed by a row field (one as a
 * list), and answers lookups and filtered or random queries over them. The Init coroutines take a
 * server response, build a key array from its rows and pass both to the private InitDatabase
 * routine, run through cSystem.ThreadMgr. That routine clears the target table, stores the rows
 * and updates the shared InitProgress; the Init coroutine then waits until the completion callback
 * sets InitProgress to 1. Asset bundle metadata takes a separate path: SetAssetBundleInfo stores a
 * manifest and indexes its entries by file name for the bundle lookups.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Library.DesignPattern;
using static cServerConnectManager;

/// <summary>
/// データベースマネージャクラス.
/// </summary>
public sealed class cDatabaseManager : cSingleton<cDatabaseManager> {

	/// <summary>
	/// プレゼントの定義.
	/// </summary>
	public static class cPresentDatabase
	{
		/// <summary>受信履歴の絞り込み (receive_flag): 0 未受取, 1 受取済み, 2 全て.</summary>
		public enum eReceiveFlag
		{
			/// <summary>
			/// The explicit values tie each member to its receive_flag code, so reordering the
			/// members leaves the integer values unchanged.
			/// </summary>
			NO_CHECK	= 0,
			CHECK		= 1,
			ALL			= 2,
		}
	}

	/// <summary>
	/// BundleのHashやCRCが記録されたクラス.
	/// </summary>
	public class cAssetBundleDataInfo : ICloneable
	{
		/// <summary>
		/// 構造体を取得するためのコンストラクタ
		/// </summary>
		public cAssetBundleDataInfo( Hash128 hash, uint crc, string filename, long size )
		{
			// The four values are stored as given. After construction Hash and FileName can only
			// be set inside this class, while CRC and FileSize can also be set by derived types.
			Hash		= hash;
			CRC			= crc;
			FileName	= filename;
			FileSize	= size;
		}

		/// <summary>
		/// ファイル名
		/// </summary>
		public string FileName { get; private set; }

		/// <summary>
		/// Hashの値
		/// </summary>
		public Hash128 Hash { get; private set; }

		/// <summary>
		/// CRCの値
		/// </summary>
		public uint CRC { get; protected set; }

		/// <summary>
		/// サイズ
		/// </summary>
		public long FileSize { get; protected set; }

		/// <summary>
		/// A member-wise copy is a full copy here, because every property holds either a value type
		/// or an immutable string.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone() as cAssetBundleDataInfo;
		}
	}

	/// <summary>
	/// 各Bundleのマニュフェストを管理するクラス
	/// </summary>
	public class cAssetBundleManifestInfo : ICloneable
	{
		/// <summary>
		/// cScene内のシーン情報を格納するクラス
		/// </summary>
		public class cSceneInfo : ICloneable
		{
			/// <summary>
			/// AssetBundle名
			/// </summary>
			public string AssetBundleName { get; set; }

			/// <summary>
			/// この AssetBundle を使用する Scene名達
			/// </summary>
			private string[] SceneName { get; set; }

			/// <summary>
			/// 構造体を取得するためのコンストラクタ
			/// </summary>
			public cSceneInfo( string asset_bundle_name, params string[] scene_name ) {
				// The scene names are copied into a new array, so later changes to the caller's
				// array do not reach this object. A call with no scene names gives an empty array,
				// for which IsContain always returns false.
				AssetBundleName = asset_bundle_name;
				SceneName = new string[scene_name.Length];
				for( int i=0; i<scene_name.Length; ++i ) {
					SceneName[i] = scene_name[i];
				}
			}

			/// <summary>
			/// 引数に指定されたシーン名がSceneName配列に含まれるならTrue
			/// </summary>
			/// <param name="scene_name"></param>
			/// <returns>true:含まれる false:含まれない</returns>
			public bool IsContain( string scene_name )
			{
				// Linear scan using string ==, so the match is ordinal and case-sensitive. For
				// example, "Title" does not match "title".
				foreach( string elem in SceneName ) {
					if( scene_name == elem ) {
						return true;
					}
				}
				return false;
			}

			public object Clone()
			{
				// MemberwiseClone alone would leave the clone sharing the SceneName array with the
				// source, so the array is rebuilt and each copy can be changed on its own.
				// AssetBundleName is an immutable string and needs no copy.
				cSceneInfo temp = this.MemberwiseClone() as cSceneInfo;
				temp.SceneName = new string[SceneName.Length];
				for( int i=0; i<temp.SceneName.Length; ++i ) {
					temp.SceneName[i] = SceneName[i];
				}
				return temp;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cAssetBundleManifestInfo()
		{

		}

		/// <summary>
		/// 構造体を取得するためのコンストラクタ
		/// </summary>
		public cAssetBundleManifestInfo( cAssetBundleDataInfo[] data, ulong version, string[] download_list, cSceneInfo[] scene_info )
		{
			// Delegates to Initialize, so this constructor and any later call to Initialize set
			// the four properties in the same way. The arrays are stored by reference, not copied.
			Initialize( data, version, download_list, scene_info );
		}

		/// <summary>
		/// BundleのHashやCRCなどの情報が入っているデータ
		/// </summary>
		public cAssetBundleDataInfo[] Data { get; private set; }

		/// <summary>
		/// データベースのバージョン
		/// </summary>
		public ulong Version { get; private set; }

		/// <summary>
		/// ダウンロードする写真のAssetbundleへのパス
		/// </summary>
		public string[] DownloadList { get; set; }

		/// <summary>
		/// アセットバンドルと、シーンの関係。
		/// </summary>
		public cSceneInfo[] SceneInfo { get; private set; }

		/// <summary>
		/// コンストラクタでしか呼び出せないInitialize
		/// </summary>
		/// <param name="version"></param>
		/// <param name="download_list"></param>
		public void Initialize( cAssetBundleDataInfo[] data, ulong version, string[] download_list, cSceneInfo[] scene_info )
		{
			// Initialize is public, so it can also overwrite the properties of an existing
			// instance. The parameterless constructor leaves all four properties null or zero
			// until Initialize runs.
			Data			= data;
			Version			= version;
			DownloadList	= download_list;
			SceneInfo		= scene_info;
		}

		public object Clone()
		{
			// The member-wise copy carries Version over. Each array is then replaced by a new one,
			// so the clone shares no array with the source. Data, DownloadList and SceneInfo must
			// all be non-null, because their Length is read without a check.
			cAssetBundleManifestInfo temp	= this.MemberwiseClone() as cAssetBundleManifestInfo; 
			temp.Data			= new cAssetBundleDataInfo[Data.Length];
			temp.DownloadList	= new string[DownloadList.Length];
			temp.SceneInfo		= new cSceneInfo[SceneInfo.Length];

			for( int i=0; i<temp.Data.Length; ++i ) {
				// Data and SceneInfo entries are cloned one by one through their own Clone
				// methods, so every entry in those two arrays must be non-null.
				temp.Data[i] = Data[i].Clone() as cAssetBundleDataInfo;
			}

			for( int i=0; i<temp.DownloadList.Length; ++i ) {
				// Strings are immutable, so copying the references is enough for DownloadList.
				temp.DownloadList[i] = DownloadList[i];
			}

			for( int i=0; i<temp.SceneInfo.Length; ++i ) {
				temp.SceneInfo[i] = SceneInfo[i].Clone() as cSceneInfo;
			}

			return temp;
		}
	}

#region メンバ変数
	// AssetBundle情報
	private cAssetBundleManifestInfo		m_AssetBundleManifestInfo;
	/// <summary>
	/// Keys are each manifest entry's FileName exactly as stored. SetAssetBundleInfo adds the
	/// entries without changing them, while GetAssetBundleInfo normalises only the query string.
	/// </summary>
	private Dictionary<string, cAssetBundleDataInfo>		m_AssetBundleInfo = new Dictionary<string, cAssetBundleDataInfo>();

	//----------------------------------------------
	// マスターデータ
	private Dictionary<int, cChallengeMissionLevelData>			m_ChallengeLevelInfo		= new Dictionary<int, cChallengeMissionLevelData>();
	/// <summary>
	/// Each master table is created empty here and filled in place by its Init coroutine, which
	/// clears this same instance before adding rows. A reference returned earlier by a getter such
	/// as GetStationDic therefore sees every later reload.
	/// </summary>
	private Dictionary<int, cChallengeMissionData>				m_ChallengeInfo				= new Dictionary<int, cChallengeMissionData>();
	private Dictionary<int, cStationChallengeData>				m_StationChallengeData		= new Dictionary<int, cStationChallengeData>();
	private Dictionary<int, cStationChallengeQuestionsData>		m_StationChallengeQuestionsData= new Dictionary<int, cStationChallengeQuestionsData>();
	private Dictionary<int, cNpcUserData>				m_NPCInfo					= new Dictionary<int, cNpcUserData>();
	private Dictionary<int, cNpcUserDeckData>			m_NPCDeckInfo				= new Dictionary<int, cNpcUserDeckData>();
	private Dictionary<int, cStationData>				m_StationInfo2				= new Dictionary<int, cStationData>();
	private Dictionary<int, cRouteData>					m_RouteInfo					= new Dictionary<int, cRouteData>();
	private Dictionary<int, cEventData>					m_StationEventInfo			= new Dictionary<int, cEventData>();
	private Dictionary<int, cTrainCardData>				m_TrainInfo					= new Dictionary<int, cTrainCardData>();
	private Dictionary<int, cAvatarData>				m_AvatarData				= new Dictionary<int, cAvatarData>();
	private Dictionary<int, cGachaData>					m_GachaData					= new Dictionary<int, cGachaData>();
	private Dictionary<int, cGachaOddsData>				m_GachaOddsData				= new Dictionary<int, cGachaOddsData>();
	private Dictionary<int, cItemData>					m_ItemData					= new Dictionary<int, cItemData>();
	private Dictionary<int, cLoginBonusData>			m_LoginBonusData			= new Dictionary<int, cLoginBonusData>();
	private Dictionary<int, cPresentData>				m_PresentData				= new Dictionary<int, cPresentData>();
	private Dictionary<int, cPresentMessageData>		m_PresentMessageData		= new Dictionary<int, cPresentMessageData>();
	private Dictionary<int, cSerifData>					m_Serif						= new Dictionary<int, cSerifData>();
	private Dictionary<int, cAppPurchaseProductData>	m_AppPurchase				= new Dictionary<int, cAppPurchaseProductData>();
	private Dictionary<int, cShopData>					m_ShopData					= new Dictionary<int, cShopData>();
	private Dictionary<int, cSerialcodeData>			m_SerialcodeData			= new Dictionary<int, cSerialcodeData>();
	private Dictionary<int, cStaminaExtensions>			m_StaminaExtensionsData		= new Dictionary<int, cStaminaExtensions> ();
	private Dictionary<int, cGetStartStations>			m_GetStartStations			= new Dictionary<int, cGetStartStations>();
	/// <summary>
	/// Destination stations use the same cGetStartStations row type as the start-station table but
	/// live in a separate dictionary, filled by InitDestinationStations.
	/// </summary>
	private Dictionary<int, cGetStartStations>			m_GetDestinationStations	= new Dictionary<int, cGetStartStations>();
	private Dictionary<int, cDailyMissionData>			m_DailyMission				= new Dictionary<int, cDailyMissionData>();
	/// <summary>
	/// Keyed by the row's name string rather than by a numeric id. m_Models2 and m_ScenarioResouces
	/// are keyed by name in the same way.
	/// </summary>
	private Dictionary<string, cMstCommons>				m_Commons					= new Dictionary<string, cMstCommons>();
	private Dictionary<int, cMstMaterials>				m_Materials					= new Dictionary<int, cMstMaterials>();
	private Dictionary<int, cMstStamps>					m_Stamps					= new Dictionary<int, cMstStamps>();
	private Dictionary<int, cRankingRewardData>			m_RankingRewards			= new Dictionary<int, cRankingRewardData>();
	private Dictionary<string, cMstModels>				m_Models2					= new Dictionary<string, cMstModels>();
	private Dictionary<int, cTitleHonorData>			m_TitleHonor				= new Dictionary<int, cTitleHonorData>();
	private Dictionary<int, cRankMatchRewardsData>		m_RankMatchRewards			= new Dictionary<int, cRankMatchRewardsData>();
	private Dictionary<int, cConvertCurrencies>			m_ConvertCurrencies			= new Dictionary<int, cConvertCurrencies>();
	private Dictionary<int, cEventSessions>				m_EventSessions				= new Dictionary<int, cEventSessions>();
	private Dictionary<int, cEventChallengeMissions>	m_EventChallengeMissions	= new Dictionary<int, cEventChallengeMissions>();
	/// <summary>
	/// Kept as a list with no key. InitEventPointRewards sorts it by id once loading completes, and
	/// RewardNextPoint and EventRewardCheck scan it in that order.
	/// </summary>
	private List<cEventPointRewards>					m_EventPointRewards			= new List<cEventPointRewards>();
	private Dictionary<int, cEventSpecialCards>			m_EventSpecialCards			= new Dictionary<int, cEventSpecialCards>();
	private Dictionary<int, cEffectItems>				m_EffectItems				= new Dictionary<int, cEffectItems>();
	private Dictionary<int, cScenarios>					m_Scenarios					= new Dictionary<int, cScenarios>();
	private Dictionary<int, cChapters>					m_Chapters					= new Dictionary<int, cChapters>();
	private Dictionary<int, cScoreBoostItem>			m_ScoreBoostItem			= new Dictionary<int, cScoreBoostItem>();
	private Dictionary<string, cMstScenarioResouces>	m_ScenarioResouces			= new Dictionary<string, cMstScenarioResouces>();
	private	Dictionary<int, cChallengeMissionMenus>		m_ChallengeMissionMenus		= new Dictionary<int, cChallengeMissionMenus>();
	private Dictionary<int, cConvertStationMedals>		m_ConvertStationMedals		= new Dictionary<int, cConvertStationMedals>();
	private Dictionary<int, cCardSkills>				m_CardSkills				= new Dictionary<int, cCardSkills>();
	private Dictionary<int, cEventRarities>				m_EventRarities				= new Dictionary<int, cEventRarities>();
	private Dictionary<int, cEventMissions>				m_EventMissions				= new Dictionary<int, cEventMissions>();
	private Dictionary<int, cPartsShops>				m_PartsShops				= new Dictionary<int, cPartsShops>();
	private Dictionary<int, cHomeLayoutParts>			m_HomeLayoutParts			= new Dictionary<int, cHomeLayoutParts>();
	private Dictionary<int, cHomeLayoutPartsTypes>		m_HomeLayoutPartsTypes		= new Dictionary<int, cHomeLayoutPartsTypes>();
	private Dictionary<int, cCardEvolutions>			m_CardEvolutions			= new Dictionary<int, cCardEvolutions>();
	private Dictionary<int, cSonarGroupPoints>			m_SonarGroupPoints			= new Dictionary<int, cSonarGroupPoints>();
	private Dictionary<int, cSonarGroups>				m_SonarGroups				= new Dictionary<int, cSonarGroups>();
	private Dictionary<int, cSonarMenus>				m_SonarMenus				= new Dictionary<int, cSonarMenus>();
	private Dictionary<int, cSonarPoints>				m_SonarPoints				= new Dictionary<int, cSonarPoints>();
	private Dictionary<int, cEventBaits>				m_EventBaits				= new Dictionary<int, cEventBaits>();
	private Dictionary<int, cSonarEvents>				m_SonarEvents				= new Dictionary<int, cSonarEvents>();
	private Dictionary<int, cTargetItemRarities>		m_TargetItemRarities		= new Dictionary<int, cTargetItemRarities>();
	private Dictionary<int, cChallengeMissionStations>	m_ChallengeMissionStations	= new Dictionary<int, cChallengeMissionStations>();
	private Dictionary<int, cChallengeMissionAreas>		m_ChallengeMissionAreas		= new Dictionary<int, cChallengeMissionAreas>();
	/// <summary>
	/// Keyed by each row's card_type, as InitTrips builds the keys, so GetTrip takes a card type
	/// rather than a row id.
	/// </summary>
	private Dictionary<int, cTrips>						m_Trips						= new Dictionary<int, cTrips>();

	//----------------------------------------------
	// ロード用の変数
	public float	InitProgress { get; private set; }
#endregion

#region メソッド
	/// <summary>
	/// 列車カードデータ数を取得.
	/// </summary>
	/// <returns>The train card count.</returns>
	public int GetTrainCardCount()
	{
		// The count getters read the table through the cSystem.DatabaseMgr instance, not through
		// this object.
		return cSystem.DatabaseMgr.m_TrainInfo.Count;
	}

	/// <summary>
	/// 駅データ数を取得.
	/// </summary>
	/// <returns>The station data count.</returns>
	public int GetStationDataCount()
	{
		return cSystem.DatabaseMgr.m_StationInfo2.Count;
	}

	/// <summary>
	/// 駅チャレンジデータ数を取得.
	/// </summary>
	/// <returns>The station challenge data count.</returns>
	public int GetStationChallengeDataCount()
	{
		return cSystem.DatabaseMgr.m_StationChallengeData.Count;
	}

	/// <summary>
	/// 駅チャレンジ問題データ数を取得.
	/// </summary>
	/// <returns>The station challenge data count.</returns>
	public int GetStationChallengeQuestionDataCount()
	{
		return cSystem.DatabaseMgr.m_StationChallengeQuestionsData.Count;
	}

	/// <summary>
	/// ショップデータ数を取得.
	/// </summary>
	/// <returns>The shop item data count.</returns>
	public int GetShopItemDataCount()
	{
		return cSystem.DatabaseMgr.m_ShopData.Count;
	}

	/// <summary>
	/// アイテムデータ数を取得.
	/// </summary>
	/// <returns>The item data count.</returns>
	public int GetItemDataCount()
	{
		return cSystem.DatabaseMgr.m_ItemData.Count;
	}

	/// <summary>
	/// ガチャの確率データ数を取得.
	/// </summary>
	/// <returns>The item data count.</returns>
	public int GachaOddsCount()
	{
		return cSystem.DatabaseMgr.m_GachaOddsData.Count;
	}

	/// <summary>
	/// シリアルコードデーブル数を取得.
	/// </summary>
	/// <returns>The serialcode data count.</returns>
	public int SerialcodeDataCount() 
	{
		return cSystem.DatabaseMgr.m_SerialcodeData.Count;
	}

	/// <summary>
	/// スタミナ拡張データ数を取得する
	/// </summary>
	/// <returns></returns>
	public int StaminaExtensionsCount() 
	{
		return cSystem.DatabaseMgr.m_StaminaExtensionsData.Count;
	}

	/// <summary>
	/// 発着位置データ数を取得.
	/// </summary>
	/// <returns>The get start stations count.</returns>
	public int GetStartStationsCount()
	{
		return cSystem.DatabaseMgr.m_GetStartStations.Count;
	}

	/// <summary>
	/// 目的地駅データ数を取得.
	/// </summary>
	/// <returns>The destination stations count.</returns>
	public int GetDestinationStationsCount()
	{
		return cSystem.DatabaseMgr.m_GetDestinationStations.Count;
	}

	/// <summary>
	///  デイリーミッション数を取得.
	/// </summary>
	/// <returns>The daily mission count.</returns>
	public int GetDailyMissionCount()
	{
		return cSystem.DatabaseMgr.m_DailyMission.Count;
	}

	/// <summary>
	/// 共通データ(Commons)数を取得.
	/// </summary>
	/// <returns>The mst commons count.</returns>
	public int GetMstCommonsCount()
	{
		return cSystem.DatabaseMgr.m_Commons.Count;
	}

	/// <summary>
	/// 鉄道素材データ数を取得.
	/// </summary>
	/// <returns>The mst materials count.</returns>
	public int GetMstMaterialsCount()
	{
		return cSystem.DatabaseMgr.m_Materials.Count;
	}

	/// <summary>
	/// チャレンジデータ取得.
	/// </summary>
	/// <returns>The challenge info count.</returns>
	public int GetChallengeInfoCount(){
		// Unlike the neighbouring count getters, this reads the field on this instance directly.
		return m_ChallengeInfo.Count;

	}

	/// <summary>
	/// 台詞データ数を取得.
	/// </summary>
	/// <returns>The serif count.</returns>
	public int GetSerifCount()
	{
		return cSystem.DatabaseMgr.m_Serif.Count;
	}

	/// <summary>
	/// 指定範囲内の台詞データ数を取得.
	/// </summary>
	/// <returns>The serif count.</returns>
	public int GetSerifCount(int min, int max)
	{
		// Counts the rows whose id field lies in the inclusive range min..max. For example, ids
		// 10, 15 and 20 with min 10 and max 15 give 2. A min above max gives 0.
		return cSystem.DatabaseMgr.m_Serif.Where(elem => elem.Value.id >= min && elem.Value.id <= max).Count();
	}

	/// <summary>
	/// NPCのデッキ数を取得する
	/// </summary>
	/// <returns></returns>
	public int GetNpcDeckCount()
	{
		return cSystem.DatabaseMgr.m_NPCDeckInfo.Count;
	}
	
	/// <summary>
	/// チャレンジミッションメニュー数を取得.
	/// </summary>
	/// <returns>The challenge mission menu count.</returns>
	public int GetChallengeMissionMenuCount(){
		return cSystem.DatabaseMgr.m_ChallengeMissionMenus.Count;
	}

	/// <summary>
	/// AssetBundleManifestのバージョンを取得
	/// </summary>
	/// <returns></returns>
	public ulong GetAssetBundleManifestVersion()
	{
		// Returns 0 until SetAssetBundleInfo has stored a manifest.
		return m_AssetBundleManifestInfo != null ? m_AssetBundleManifestInfo.Version : 0;
	}

	/// <summary>
	/// 現在のSceneに使うAssetBundleInfoを返す
	/// </summary>
	public cAssetBundleDataInfo[] GetDefaultReadAssetBundleInfo( string scene_name )
	{
		// A null or empty scene name returns null. A missing manifest or SceneInfo array returns
		// an empty array instead, so callers must handle both results.
		if( String.IsNullOrEmpty( scene_name ) ) {
			return null;
		}

		List<cAssetBundleDataInfo> temp			= new List<cAssetBundleDataInfo>();
		List<string> read_asset_bundle_names	= new List<string>();
	
		if( m_AssetBundleManifestInfo != null ) {
			if( m_AssetBundleManifestInfo.SceneInfo != null ) {
				// Collects every bundle whose scene list contains the scene, in SceneInfo order.
				// Nothing removes duplicates, so a bundle listed in two scene entries is collected
				// twice.
				foreach( cAssetBundleManifestInfo.cSceneInfo info in m_AssetBundleManifestInfo.SceneInfo )
				{
					if( !info.IsContain( scene_name ) ) {
						continue;
					}
					read_asset_bundle_names.Add( info.AssetBundleName );
				}
			}
		}

		foreach( string AssetBundleName in read_asset_bundle_names )
		{
			// Each name is resolved through GetAssetBundleInfo, so its case and separator handling
			// applies here too. Names with no indexed entry are dropped without any message.
			cAssetBundleDataInfo info = GetAssetBundleInfo( AssetBundleName );
			if( info == null ) {
				continue;
			}

			temp.Add( info );
		}

		return temp.ToArray();
	}

	/// <summary>
	/// 指定したAssetBundleの情報を返す
	/// </summary>
	/// <param name="asset_bundle_name"></param>
	/// <returns></returns>
	public cAssetBundleDataInfo GetAssetBundleInfo( string asset_bundle_name )
	{
		if( String.IsNullOrEmpty( asset_bundle_name ) ) {
			return null;
		}

		// The query is lower-cased and backslashes become forward slashes. For example,
		// "Train\Card01" becomes "train/card01", and if that key is absent it is retried as
		// "train\card01". Stored keys are not normalised, so only entries whose FileName is
		// already in one of those two forms are found.
		string name = asset_bundle_name.ToLower().Replace( "\\", "/" );

		// ダメだったら、スラッシュ→バックスラッシュにして再トライ
		if( !m_AssetBundleInfo.ContainsKey( name ) ) {
			name = name.Replace( "/", "\\" );
			// 何のデータもない
			if( !m_AssetBundleInfo.ContainsKey( name ) ) {
				return null;
			}
		}

		return m_AssetBundleInfo[name];
	}

	/// <summary>
	/// 指定ID駅チャレンジデータを返す
	/// </summary>
	public cStationChallengeData GetMasterStationChallengeData(int id)
	{
		// TryGetValue leaves ret null when the id is missing, so a missing id gives null rather
		// than an exception.
		cStationChallengeData ret = null;
		if (m_StationChallengeData != null) {
			m_StationChallengeData.TryGetValue(id,out ret);
		}
		return ret;
	}

	/// <summary>
	/// 駅チャレンジデータを配列で返す
	/// </summary>
	public cStationChallengeData[] GetMasterStationChallengeDataList()
	{
		// Copies the values into a new array, so changing the array does not change the table. The
		// order follows the dictionary's enumeration.
		cStationChallengeData[] data = new cStationChallengeData[m_StationChallengeData.Values.Count];
		m_StationChallengeData.Values.CopyTo(data,0);
		return data;
	}
	
	/// <summary>
	/// 指定ID駅チャレンジ問題データを返す
	/// </summary>
	public cStationChallengeQuestionsData GetMasterStationChallengeQuestuinData(int id)
	{
		// Uses the indexer directly, so an unknown id throws KeyNotFoundException instead of
		// returning null as the neighbouring getters do.
		return m_StationChallengeQuestionsData[id];
	}
	
	/// <summary>
	/// 指定ID駅データを返す
	/// </summary>
	public cStationData GetStationInfo( int id )
	{
		cStationData temp		= null;
		// TryGetValue does the check and the fetch in one lookup, and an unknown id gives null.
		// Most single-row getters below follow the same pattern.
		if( m_StationInfo2.TryGetValue( id, out temp ) ) {
			return temp;
		}
		return null;
	}

	/// <summary>
	/// 駅データを返す
	/// </summary>
	/// <returns></returns>
	public Dictionary<int, cStationData> GetStationDic()
	{
		// Returns the live dictionary, not a copy. The next InitStation2 clears and refills this
		// same instance.
		return m_StationInfo2;
	}

	/// <summary>
	/// 指定エリアの駅データを返す
	/// </summary>
	/// <returns></returns>
	public Dictionary<int, cStationData> GetStationDicArea( int[] area )
	{
		Dictionary<int, cStationData> dicStationData = new Dictionary<int, cStationData>();
		// The keys are copied into an array first. Ordering them by a fresh Guid per key then
		// gives a random permutation on every call.
		int[] data = new int[m_StationInfo2.Keys.Count];
		m_StationInfo2.Keys.CopyTo(data,0);

		//ガイド同様にシャッフルして渡す。
		int[] shffuledMasterStation = data.OrderBy(i => Guid.NewGuid()).ToArray();
		for(int i = 0; i < shffuledMasterStation.Length; i++){
			// Keeps the stations whose prefecture_id appears in area, adding them in shuffled
			// order and keying them by the row's id field. The method returns null, not an empty
			// dictionary, when no station matches, and area must be non-null.
			if( area.Contains( m_StationInfo2[shffuledMasterStation[i]].prefecture_id ) ){
				dicStationData.Add(m_StationInfo2[shffuledMasterStation[i]].id, m_StationInfo2[shffuledMasterStation[i]]);
			}
		}
		
		if( dicStationData.Count > 0 ) {
			return dicStationData;
		}
		return null;
	}

	/// <summary>
	/// 経路が複数の気情報を持つ駅を返す
	/// </summary>
	/// <returns></returns>
	public cStationData[] GetStationMultipleRoutes()
	{
		List<cStationData> temp		= new List<cStationData>();
		foreach( cStationData elem in m_StationInfo2.Values ) {
			// routes_ids holds route ids joined by '_'. For example, "101_205" splits into two
			// parts and the station is kept, while "101" gives one part and is skipped. An empty
			// string also gives one part.
			String[] routes			= elem.routes_ids.Split( '_' );
			if( routes.Length <= 1 ) {
				continue;
			}
			temp.Add( elem );
		}
		return temp.ToArray();
	}

	/// <summary>
	/// 経路が複数の気情報を持つ駅を返す
	/// </summary>
	/// <returns></returns>
	public cStationData[] GetStationMultipleRoutes2()
	{
		List<cStationData> temp		= new List<cStationData>();
		foreach( cStationData elem in m_StationInfo2.Values ) {
			// Applies the same filter and gives the same result as GetStationMultipleRoutes.
			String[] routes			= elem.routes_ids.Split( '_' );
			if( routes.Length <= 1 ) {
				continue;
			}
			temp.Add( elem );
		}
		return temp.ToArray();
	}

	/// <summary>
	/// 指定IDのNPCデータを返す
	/// </summary>
	public cNpcUserData GetNPCInfo( int id )
	{
		cNpcUserData temp		= null;
		if( m_NPCInfo.TryGetValue( id, out temp ) ) {
			return temp;
		}
		return null;
	}

	/// <summary>
	/// 指定IDのNPCデッキデータを返す
	/// </summary>
	public cNpcUserDeckData GetNPCDeckInfo( int id )
	{
		cNpcUserDeckData temp		= null;
		if( m_NPCDeckInfo.TryGetValue( id, out temp ) ) {
			return temp;
		}
		return null;
	}
	
	/// <summary>
	/// 指定IDの経路データを返す
	/// </summary>
	public cRouteData GetRouteInfo( int id )
	{
		cRouteData temp		= null;
		if( m_RouteInfo.TryGetValue( id, out temp ) ) {
			return temp;
		}
		return null;
	}

	/// <summary>
	/// 経路データを返す
	/// </summary>
	/// <returns></returns>
	public Dictionary<int, cRouteData> GetRouteDict()
	{
		return m_RouteInfo;
	}

	/// <summary>
	/// 経路IDを返す
	/// </summary>
	/// <returns></returns>
	public int[] GetRouteId()
	{
		List<int> route_id		= new List<int>();
		// Returns the id field of every route row, in dictionary enumeration order.
		foreach( cRouteData elem in m_RouteInfo.Values ) {
			route_id.Add( elem.id );
		}
		return route_id.ToArray();
	}

	/// <summary>
	/// 2号車貸し”有り”なら経路IDを返す
	/// </summary>
	/// <returns></returns>
	public int[] GetRouteId2()
	{
		List<int> route_id		= new List<int>();
		foreach( cRouteData elem in m_RouteInfo.Values ) {
			// Keeps only the routes whose train_id2 is non-zero.
			if( elem.train_id2 == 0 ) {
				continue;
			}
			route_id.Add( elem.id );
		}
		return route_id.ToArray();
	}

	/// <summary>
	/// 経路検索”有り”なら経路IDを返す
	/// </summary>
	/// <returns></returns>
	public int[] GetRouteId3()
	{
		List<int> route_id		= new List<int>();
		foreach( cRouteData elem in m_RouteInfo.Values ) {
			// Keeps only the routes whose route_search is non-zero.
			if( elem.route_search == 0 ) {
				continue;
			}
			route_id.Add( elem.id );
		}
		return route_id.ToArray();
	}

	/// <summary>
	/// アバターデータを返す
	/// </summary>
	public cAvatarData GetAvatarInfo( int id )
	{
		cAvatarData temp = null;
		if( m_AvatarData.TryGetValue( id, out temp ) ) {
			return temp;
		}
		return null;
	}

	/// <summary>
	/// 課金アイテムを返す
	/// </summary>
	/// <returns>The app purchase info.</returns>
	/// <param name="id">Identifier.</param>
	public cAppPurchaseProductData GetAppPurchaseInfo( int id )
	{
		// A missing id or a null table gives null. Otherwise the row is fetched with a second
		// lookup after ContainsKey.
		return m_AppPurchase != null && m_AppPurchase.ContainsKey(id) ? m_AppPurchase[id] : null;
	}

	/// <summary>
	/// 列車情報を返す
	/// </summary>
	public cTrainCardData GetTrainInfo( int id )
	{
		cTrainCardData temp		= null;
		if( m_TrainInfo.TryGetValue( id, out temp ) ) {
			return temp;
		}
		return null;
	}

	/// <summary>
	/// 列車IDを渡すと最大のLvを返す
	/// </summary>
	/// <param name="id"></param>
	public int GetTrainMaxLv( int id )
	{
		int maxLv = 0;

		// Several train rows can share one card_id, each with its own str_step, and the result is
		// the largest str_step among them. For example, rows for card 7 with steps 1, 3 and 2 give
		// 3. No matching row, or only steps of 0 or less, gives 0.
		foreach( cTrainCardData elem in m_TrainInfo.Values ) {
			if( elem.card_id != id ) {
				continue;
			}
			if( elem.str_step > maxLv ) {
				maxLv = elem.str_step;
			}
		}
		return maxLv;
	}

	/// <summary>
	/// 列車情報リストのindexから情報を返す(デバッグ用)
	/// </summary>
	/// <returns>The train info.</returns>
	/// <param name="index">Index.</param>
	public cTrainCardData GetTrainInfo_index( int index )
	{
		return m_TrainInfo[index];
	}
	
	/// <summary>
	/// 列車情報リストを取得
	/// </summary>
	/// <returns>The train info list.</returns>
	public List<cTrainCardData> GetTrainInfoList()
	{
		// Returns a new list of the rows, which can be changed without affecting the table.
		return m_TrainInfo.Values.ToList();
	}

	/// <summary>
	/// 進化先の列車情報を返す
	/// </summary>
	/// <param name="dst_id"></param>
	/// <param name="str_step"></param>
	/// <returns></returns>
	public cTrainCardData GetEvolutionCard( int dst_id, int str_step )
	{
		// Returns the first row that has both the target card_id and exactly this str_step, or
		// null when no row has both.
		foreach( cTrainCardData elem in m_TrainInfo.Values ) {
			if( elem.card_id != dst_id ) {
				continue;
			}
			if( elem.str_step != str_step ) {
				continue;
			}
			return elem;
		}
		return null;
	}

	/// <summary>
	/// カードの長さを返す
	/// </summary>
	/// <returns>The train length.</returns>
	public int GetTrainLength()
	{
		List<cTrainCardData> list		= m_TrainInfo.Values.ToList();
		// Sorts a copy of the rows by id ascending and returns the last id, which is the largest.
		// At least one train row must be loaded, because an empty list has no last element.
		list.Sort( ( a, b ) => {
			return a.id - b.id;
		} );
		return list[list.Count - 1].id;
	}

	/// <summary>
	/// ガチャの情報を返す
	/// </summary>
	/// <returns>The gacha prize info.</returns>
	public cGachaData GetGachaData( int id )
	{
		return m_GachaData != null && m_GachaData.ContainsKey(id) ? m_GachaData[id] : null;
	}

	/// <summary>
	/// ガチャの確率データを返す
	/// </summary>
	/// <returns>The get gacha odds data.</returns>
	/// <param name="">.</param>
	public cGachaOddsData GetGachaOddsData( int id )
	{
		return m_GachaOddsData != null && m_GachaOddsData.ContainsKey(id) ? m_GachaOddsData[id] : null;
	}

	/// <summary>
	/// ガチャの確率IDからデータを返す
	/// </summary>
	/// <returns>The get gacha odds data by lot ID.</returns>
	/// <param name="lot_id">Lot I.</param>
	public cGachaOddsData[] GetGachaOddsDataByLotID(int lot_id)
	{
		if (m_GachaOddsData == null) {
			return null;
		}

		// Filters on gacha_id, not on the row's id. A lot id with no rows gives an empty array,
		// and null comes only from a null table.
		return m_GachaOddsData.Values.Where(elem => elem.gacha_id == lot_id).ToArray();
	}

	/// <summary>
	/// スタミナ拡張データ取得
	/// </summary>
	/// <returns>The stamina extensions data.</returns>
	/// <param name="">.</param>
	public cStaminaExtensions GetStaminaExtensionsData( int id )
	{
		return m_StaminaExtensionsData != null && m_StaminaExtensionsData.ContainsKey(id) ? m_StaminaExtensionsData[id] : null;
	}

	/// <summary>
	/// シリアルコード取得
	/// </summary>
	/// <returns>The serialcode save data.</returns>
	/// <param name="id">Identifier.</param>
	public cSerialcodeData GetSerialcodeSaveData( int id )
	{
		return m_SerialcodeData != null && m_SerialcodeData.ContainsKey(id) ? m_SerialcodeData[id] : null;
	}

	/// <summary>
	/// 駅待ちリアクションテーブルを返す
	/// </summary>
	public cEventData[] GetStationEventInfo( int type, int rank )
	{
		List<cEventData> events		= new List<cEventData>();
		// Keeps the rows whose event_type equals type and whose event_rank equals rank. Rows with
		// exclusive_flag 2 or 3 are then dropped, while other flag values such as 0 or 1 are kept.
		foreach( cEventData elem in m_StationEventInfo.Values ) {
			if( elem.event_type != type ) {
				continue;
			}

			if( elem.event_rank != rank ) {
				continue;
			}

			// 発展コース用は弾く
			if( elem.exclusive_flag == 2 || elem.exclusive_flag == 3 ) {
				continue;
			}

			events.Add( elem );
		}
		return events.ToArray();
	}

	/// <summary>
	/// リアクションイベントIDを配列で返す
	/// </summary>
	/// <returns>The station event info ID.</returns>
	public int[] GetStationEventInfoID()
	{
		if( m_StationEventInfo != null ) {
			// Returns the dictionary keys, which InitStationEvent took from each row's id.
			return m_StationEventInfo.Select(elem => elem.Key).ToArray();
		}
		return null;
	}

	/// <summary>
	/// 指定IDデータを返す
	/// </summary>
	/// <returns>The station event info.</returns>
	/// <param name="id">Identifier.</param>
	public cEventData GetStationEventInfo( int id )
	{
		return m_StationEventInfo != null && m_StationEventInfo.ContainsKey(id) ? m_StationEventInfo[id] : null;
	}
	
	/// <summary>
	/// 指定レベルの記録を取得
	/// </summary>
	/// <returns>The challenge level info.</returns>
	/// <param name="level">Level.</param>
	public cChallengeMissionLevelData GetChallengeLevelInfo( int level )
	{
		return m_ChallengeLevelInfo != null && m_ChallengeLevelInfo.ContainsKey(level) ? m_ChallengeLevelInfo[level] : null;
	}

	/// <summary>
	/// チャレンジレベルを配列で取得
	/// </summary>
	/// <returns>The challenge level list.</returns>
	/// <param name="level">Level.</param>
	public cChallengeMissionLevelData[] GetChallengeLevelList( int level )
	{
		List<cChallengeMissionLevelData> temp	= new List<cChallengeMissionLevelData>();
		// Walks consecutive keys upward from level + 1 and stops at the first missing key or after
		// 1000 rows. For example, with keys 4, 5 and 7 and level 3, the result holds rows 4 and 5.
		// The row for level itself is never included.
		for( int i=0; i<1000; ++i ) {
			if( m_ChallengeLevelInfo != null && m_ChallengeLevelInfo.ContainsKey( level + (i+1) ) ) {
				temp.Add( m_ChallengeLevelInfo[level + (i+1)] );
			} else {
				break;
			}
		}
		return temp.ToArray();
	}

	/// <summary>
	/// チャレンジレベルを取得
	/// </summary>
	/// <returns>The challenge level list.</returns>
	/// <param name="category">Category.</param>
	public cChallengeMissionLevelData[] GetChallengeLevelAll( int category )
	{
		List<cChallengeMissionLevelData> temp	= new List<cChallengeMissionLevelData>();

		// Keeps the levels whose challenge_mission_menu equals category and sorts them by id
		// ascending, so the result does not depend on dictionary order.
		foreach( cChallengeMissionLevelData elem in m_ChallengeLevelInfo.Values){
			if( elem.challenge_mission_menu != category ) {
				continue;
			}
			temp.Add( elem );
		}

		temp.Sort( ( a, b ) => {
			return a.id - b.id;
		} );

		return temp.ToArray();
	}
	
	/// <summary>
	/// チャレンジ番号取得
	/// </summary>
	/// <returns>The challenge info.</returns>
	/// <param name="level">Level.</param>
	/// <param name="mission_num">Mission number.</param>
	public cChallengeMissionData GetChallengeInfo( int level, int mission_num )
	{
		// Returns the first row that matches both the level id and the mission id, or null.
		foreach( cChallengeMissionData elem in m_ChallengeInfo.Values ) {
			if( elem.challenge_mission_level_id == level && elem.challenge_mission_id == mission_num ) {
				return elem;
			}
		}
		return null;
	}
	
	/// <summary>
	/// チャレンジ全取得
	/// </summary>
	/// <returns>The challenge info.</returns>
	/// <param name="level">Level.</param>
	public cChallengeMissionData[] ChallengeLevelAll( int level )
	{
		List<cChallengeMissionData> temp		= new List<cChallengeMissionData > (); 

		foreach( cChallengeMissionData elem in m_ChallengeInfo.Values ) {
			if( elem.challenge_mission_level_id == level ) {
				temp.Add( elem );
			}
		}
		return temp.ToArray();
	}

	/// <summary>
	/// 指定レベルのチャレンジ数を取得
	/// </summary>
	/// <returns>The challenge cnt.</returns>
	/// <param name="level">Level.</param>
	public int GetChallengeCnt( int level )
	{
		int ret = 0;
		// Counts the rows at the given level without building a list. The count equals the length
		// of ChallengeLevelAll(level).
		foreach( cChallengeMissionData elem in m_ChallengeInfo.Values ) {
			if( elem.challenge_mission_level_id != level ) {
				continue;
			}
			ret++;
		}		
		return ret;
	}

	/// <summary>
	/// チャレンジ指定ID取得
	/// </summary>
	/// <returns>The challenge identifier.</returns>
	/// <param name="id">Identifier.</param>
	public cChallengeMissionData GetChallengeId( int id )
	{
		return m_ChallengeInfo != null && m_ChallengeInfo.ContainsKey(id) ? m_ChallengeInfo[id] : null;
	}

	/// <summary>
	/// チャレンジ情報を指定数内でランダム取得.
	/// </summary>
	/// <returns>The challenge random.</returns>
	/// <param name="max">Max.</param>
	public cChallengeMissionData GetChallengeRandom( int max )
	{
		// max is clamped to the range 1..Count. For example, max 10 with 4 rows becomes 4 and the
		// drawn index runs from 0 to 3, because integer Random.Range excludes its upper bound. At
		// least one row must be loaded: an empty table still clamps max to 1, and ElementAt(0)
		// then has no element to return.
		if( max > m_ChallengeInfo.Count ) {
			max = m_ChallengeInfo.Count;
		}
		if( max < 1 ) {
			max = 1;
		}
		// ElementAt follows the dictionary's enumeration order, so the pick comes from the first
		// max rows as enumerated, not from the lowest ids.
		return m_ChallengeInfo.ElementAt( UnityEngine.Random.Range( 0, max ) ).Value;
	}

	/// <summary>
	/// プレゼント情報を返す
	/// </summary>
	public cPresentData GetPresentInfo( int id )
	{
		return m_PresentData != null && m_PresentData.ContainsKey(id) ? m_PresentData[id] : null;
	}

	/// <summary>
	/// プレゼントメッセージ情報を返す
	/// </summary>
	public cPresentMessageData GetPresentMessageInfo( int id )
	{
		return m_PresentMessageData != null && m_PresentMessageData.ContainsKey(id) ? m_PresentMessageData[id] : null;
	}

	/// <summary>
	/// ショップデータを返す
	/// </summary>
	/// <returns>The shop item data.</returns>
	/// <param name="id">Identifier.</param>
	public cShopData GetShopData( int id )
	{
		return m_ShopData.ContainsKey(id) ? m_ShopData[id] : null;
	}

	/// <summary>
	/// アイテムデータを返す
	/// </summary>
	/// <returns>The item info.</returns>
	/// <param name="id">Identifier.</param>
	public cItemData GetItemInfo( int id )
	{
		return m_ItemData.ContainsKey(id) ? m_ItemData[id] : null;
	}

	/// <summary>
	/// 発着位置情報を取得.
	/// </summary>
	/// <returns>The start stations.</returns>
	/// <param name="id">Identifier.</param>
	public cGetStartStations GetStartStations( int id )
	{
		return m_GetStartStations != null && m_GetStartStations.ContainsKey(id) ? m_GetStartStations[id] : null;
	}

	/// <summary>
	/// デイリーミッション情報を返す
	/// </summary>
	/// <returns>The daily mission.</returns>
	/// <param name="id">Identifier.</param>
	public cDailyMissionData GetDailyMission( int id )
	{
		return m_DailyMission != null && m_DailyMission.ContainsKey(id) ? m_DailyMission[id] : null;
	}

	/// <summary>
	/// ログインボーナスを返す
	/// </summary>
	public cLoginBonusData GetLoginBonus( int id )
	{
		return m_LoginBonusData != null && m_LoginBonusData.ContainsKey(id) ? m_LoginBonusData[id] : null;
	}

	/// <summary>
	/// ログインボーナスを返す
	/// </summary>
	public cLoginBonusData GetLoginBonus( int os_type, int bonus_id, int bonus_type )
	{
		// Returns the first row whose login_bonus_type, login_bonus_id and os_type all match, or
		// null.
		foreach( cLoginBonusData e in m_LoginBonusData.Values ) {
			if( e.login_bonus_type != bonus_type ) {
				continue;
			}
			if( e.login_bonus_id != bonus_id ) {
				continue;
			}
			if( e.os_type != os_type ) {
				continue;
			}
			return e;
		}
		return null;
	}

	/// <summary>
	/// 台詞データを返す
	/// </summary>
	/// <returns>The serif data.</returns>
	/// <param name="id">Identifier.</param>
	public cSerifData GetSerifData( int id )
	{
		return m_Serif != null && m_Serif.ContainsKey(id) ? m_Serif[id] : null;
	}

	/// <summary>
	/// 称号データを返す
	/// </summary>
	/// <returns>The title honor data.</returns>
	/// <param name="id">Identifier.</param>
	public cTitleHonorData GetTitleHonorData( int id )
	{
		return m_TitleHonor != null && m_TitleHonor.ContainsKey(id) ? m_TitleHonor[id] : null;
	}

	/// <summary>
	/// 称号データ数
	/// </summary>
	/// <value>The count of the title honor.</value>
	public int TitleHonorCount
	{
		// Gives 0 when the table is null.
		get { return m_TitleHonor != null ? m_TitleHonor.Count : 0; }
	}

	/// <summary>
	/// ランクマッチ報酬データを返す
	/// </summary>
	/// <returns>The rank match rewards data.</returns>
	/// <param name="id">Identifier.</param>
	public cRankMatchRewardsData GetRankMatchRewardsData(int id)
	{
		return m_RankMatchRewards != null && m_RankMatchRewards.ContainsKey(id) ? m_RankMatchRewards[id] : null;
	}

	/// <summary>
	/// ランクマッチ報酬データを返す
	/// </summary>
	/// <returns>The rank match rewards data.</returns>
	/// <param name="challenge_mission_id">Identifier.</param>
	/// <param name="challenge_mission_level_id">Identifier.</param>
	/// <param name="rank">Rank.</param>
	public cRankMatchRewardsData GetRankMatchRewardsData(int challenge_mission_id, int challenge_mission_level_id, int rank)
	{
		List<cRankMatchRewardsData> matchRewards		= new List<cRankMatchRewardsData>();
		int totalProbability			= 0;
		// Gathers the rows for this mission, level and rank, and adds up their probability
		// weights.
		foreach( cRankMatchRewardsData e in m_RankMatchRewards.Values ) {  
			if( e.challenge_mission_id != challenge_mission_id ) {
				continue;
			}
			if( e.challenge_mission_level_id != challenge_mission_level_id ) {
				continue;
			}
			if( e.rank != rank ) {
				continue;
			}
			matchRewards.Add( e );
			totalProbability	+= e.probability;
		}
		// Weighted draw: a number from 0 to total-1 is reduced by each weight in turn, and the row
		// that takes it below zero wins. For example, weights 30 and 70 give a total of 100, and a
		// roll of 45 becomes 15 after the first row and -55 after the second, so the second row is
		// chosen. With no matching rows the loop never runs and null is returned.
		int ranProbability		= UnityEngine.Random.Range( 0, totalProbability );
		for( int i=0; i<matchRewards.Count; ++i ) {
			ranProbability		-= matchRewards[i].probability;
			if( ranProbability < 0 ) {
				return matchRewards[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 目的地駅データを返す
	/// </summary>
	/// <returns>The destination stations.</returns>
	/// <param name="id">Identifier.</param>
	public cGetStartStations GetDestinationStations( int id )
	{
		return m_GetDestinationStations.ContainsKey(id) ? m_GetDestinationStations[id] : null;
	}

	/// <summary>
	/// 共通データを返す
	/// </summary>
	/// <returns>The mst commons.</returns>
	/// <param name="name">Name.</param>
	public cMstCommons GetMstCommons( string name )
	{
		cMstCommons temp = null;
		// A null name throws ArgumentNullException from the dictionary, while an unknown name
		// gives null.
		if( m_Commons.TryGetValue( name, out temp ) ) {
			return temp;
		}
		return null;
	}

	/// <summary>
	/// 鉄道素材列車データを返す
	/// </summary>
	/// <returns>The materials data.</returns>
	/// <param name="material_id">Material identifier.</param>
	public cMstMaterials[] GetMaterialsDataList( int material_id )
	{
		// Collects every row whose material_id matches. The dictionary key is the row id, so one
		// material_id can map to many rows.
		List<cMstMaterials> temp = new List<cMstMaterials>();
		foreach( cMstMaterials elem in m_Materials.Values ) {
			if( elem.material_id != material_id ) {
				continue;
			}
			temp.Add( elem );
		}
		return temp.ToArray();
	}

	/// <summary>
	/// 鉄道素材情報を返す
	/// </summary>
	/// <returns>The materials data.</returns>
	/// <param name="id">Identifier.</param>
	public cMstMaterials GetMaterialsData( int id )
	{
		return m_Materials != null && m_Materials.ContainsKey(id) ? m_Materials[id] : null;
	}

	/// <summary>
	/// スタンプデータを返す
	/// </summary>
	/// <returns>The stamps data.</returns>
	/// <param name="id">Identifier.</param>
	public cMstStamps GetStampsData( int id )
	{
		return m_Stamps != null && m_Stamps.ContainsKey(id) ? m_Stamps[id] : null;
	}

	/// <summary>
	/// ランキング報酬を返す
	/// </summary>
	/// <returns>The ranking reward.</returns>
	/// <param name="id">Identifier.</param>
	public cRankingRewardData GetRankingReward( int id )
	{
		return m_RankingRewards != null && m_RankingRewards.ContainsKey(id) ? m_RankingRewards[id] : null;
	}

	/// <summary>
	/// ランキング報酬リストを返す
	/// </summary>
	/// <returns>The ranking rewards.</returns>
	public List<cRankingRewardData> GetRankingRewards()
	{
		// Returns a new list copy of the rewards, or null when the table is null.
		return m_RankingRewards != null ? m_RankingRewards.Values.ToList() : null;
	}

	/// <summary>
	/// コイン購入データを返す
	/// </summary>
	/// <returns>The convert currencies.</returns>
	/// <param name="id">Identifier.</param>
	public cConvertCurrencies GetConvertCurrencies(int id)
	{
		// Uses the indexer directly, so an unknown id throws KeyNotFoundException.
		return m_ConvertCurrencies[id];
	}
	
	/// <summary>
	/// コイン購入データのカウントを取得
	/// </summary>
	/// <returns>コイン購入データのカウント</returns>
	public int GetConvertCurrenciesCount()
	{
		return m_ConvertCurrencies.Count;
	}

	/// <summary>
	/// イベントセッションデータの数を取得.
	/// </summary>
	/// <returns>The event sessions count.</returns>
	public int GetEventSessionsCount()
	{
		return m_EventSessions.Count;
	}

	/// <summary>
	/// イベントセッションデータを返す
	/// </summary>
	/// <returns>The event sessions.</returns>
	/// <param name="id">Identifier.</param>
	public cEventSessions GetEventSessions(int id)
	{
		// Uses the same throwing indexer lookup as GetConvertCurrencies.
		return m_EventSessions[id];
	}
	
	/// <summary>
	/// イベントチャレンジミッションデータを返す
	/// </summary>
	/// <returns>The event challenge missions.</returns>
	/// <param name="event_session_id">Event session identifier.</param>
	/// <param name="challenge_mission_level_id">Level identifier.</param>
	/// <param name="challenge_mission_id">Mission identifier.</param>
	public cEventChallengeMissions EventChallengeMissions(int event_session_id, int challenge_mission_level_id, int challenge_mission_id)
	{
		cEventChallengeMissions ret = null;
		// The loop does not break, so when several rows match all three ids, the one enumerated
		// last is returned. No match gives null.
		foreach (cEventChallengeMissions data in m_EventChallengeMissions.Values) {
			if (data.event_session_id != event_session_id) continue;
			if (data.challenge_mission_level_id != challenge_mission_level_id) continue;
			if (data.challenge_mission_id != challenge_mission_id) continue;
			ret = data;
		}
		return ret;
	}
	
	/// <summary>
	/// ボーダー取得
	/// </summary>
	/// <returns>The event border.</returns>
	/// <param name="session_id">Session identifier.</param>
	/// <param name="total_point">Total point.</param>
	public cEventChallengeMissions GetEventBorder( int session_id, long total_point )
	{
		cEventChallengeMissions ret		= null;

		List<cEventChallengeMissions> temp	= new List<cEventChallengeMissions>();
		// Only rows of the given session take part, and a session with no rows returns null before
		// any sorting.
		foreach( cEventChallengeMissions elem in m_EventChallengeMissions.Values ) {
			if( elem.event_session_id != session_id ) {
				continue;
			}
			temp.Add( elem );
		}
		if( temp.Count <= 0 ) {
			return null;
		}

		// Sorts by border_point descending, so the scan meets the highest borders first and
		// reaches a 0 border, if there is one, last.
		temp.Sort( ( a, b ) => {
			return b.border_point - a.border_point;
		} );

		for( int i=0; i<temp.Count(); ++i ) {
			// A 0 border ends the scan; it is the result only when no border is still >= total_point.
			if( temp[i].border_point == 0 ) {
				ret = ret ?? temp[i];
				break;
			}
			// The last row still >= total_point wins, which is the smallest border not below the
			// points. Example: borders 1000, 500, 100 and total 300 give 500. A total above every
			// border returns the 0-border row, or null without one.
			if( temp[i].border_point >= total_point ) {
				ret = temp[i];
			}
		}
		return ret;
	}
	
	/// <summary>
	/// イベントポイント報酬データがある?
	/// </summary>
	/// <returns>The reward check.</returns>
	/// <param name="session_id">Session identifier.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public bool EventRewardCheck(int session_id, int min, int max)
	{
		// Both bounds are inclusive. For example, rewards at 100 and 300 points for the session,
		// with min 150 and max 300, give true.
		for (int i = 0; i < m_EventPointRewards.Count; i++) {
			cEventPointRewards src = m_EventPointRewards[i];
			if (src.event_session_id != session_id) continue;
			if (src.point < min) continue;
			if (src.point > max) continue;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 次のイベントポイント報酬のポイントを返す
	/// </summary>
	/// <returns>The next point.</returns>
	/// <param name="session_id">Session identifier.</param>
	/// <param name="now_point">Now point.</param>
	public int RewardNextPoint(int session_id, int now_point)
	{
		int ret = 0;
		// Returns the first reward of the session, in list (id) order, whose point is at least
		// now_point, so it is the next point only when ids rise with points. For example, rewards
		// at 100, 200 and 500 with now_point 200 give 200. When no reward is left the result is 0.
		for (int i = 0; i < m_EventPointRewards.Count; i++) {
			cEventPointRewards src = m_EventPointRewards[i];
			if (src.event_session_id != session_id) continue;
			if (src.point < now_point) continue;
			ret = src.point;
			break;
		}
		return ret;
	}
		
	/// <summary>
	/// イベント限定列車情報を返す
	/// </summary>
	/// <returns>The special train info.</returns>
	/// <param name="card_id">Card identifier.</param>
	public cEventSpecialCards EventSpecialCards( int card_id )
	{
		cEventSpecialCards ret		= null;
		// Keyed by card_id, matching the keys that InitEventSpecialCards builds.
		if( m_EventSpecialCards.TryGetValue( card_id, out ret ) ) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// アイテム情報を返す
	/// </summary>
	/// <returns>The effect item.</returns>
	/// <param name="id">Identifier.</param>
	public cEffectItems GetEffectItem(int id)
	{
		cEffectItems ret = null;
		if (m_EffectItems.TryGetValue(id, out ret)) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// スコアブーストアイテムデータを返す
	/// </summary>
	/// <returns>The score boost item.</returns>
	/// <param name="id">Identifier.</param>
	public cScoreBoostItem GetScoreBoostItem( int id )
	{
		cScoreBoostItem ret		= null;
		if( m_ScoreBoostItem.TryGetValue( id, out ret ) ) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// シナリオデータを返す
	/// </summary>
	/// <param name="id">Identifier.</param>
	public cScenarios GetScenarios(int id)
	{
		cScenarios ret = null;
		if (m_Scenarios.TryGetValue(id, out ret)) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// 節データを返す
	/// </summary>
	/// <returns>The chapters.</returns>
	/// <param name="id">Identifier.</param>
	public cChapters GetChapters(int id)
	{
		cChapters ret = null;
		if (m_Chapters.TryGetValue(id, out ret)) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// チャレンジミッションメニューデータを返す
	/// </summary>
	public cChallengeMissionMenus GetChallengeMissionMenu( int id )
	{
		cChallengeMissionMenus ret	= null;
		if( m_ChallengeMissionMenus.TryGetValue( id, out ret ) ) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// チャレンジミッションメニューデータリストを返す
	/// </summary>
	public cChallengeMissionMenus[] GetChallengeMissionMenus()
	{
		List<cChallengeMissionMenus> ret		= new List<cChallengeMissionMenus>();
		// Copies every menu into a new array, in dictionary order.
		foreach( cChallengeMissionMenus elem in m_ChallengeMissionMenus.Values ) {
			ret.Add( elem );
		}
		return ret.ToArray();
	}
	
	/// <summary>
	/// セッションナンバーを検索、
	/// </summary>
	/// <returns>The menu number.</returns>
	/// <param name="event_session">Event sesion.</param>
	public cChallengeMissionMenus GetMenuSessionNum( int event_session )
	{
		cChallengeMissionMenus ret = null;
		// Returns the first menu tied to the event session, or null. Any other menus with the same
		// session are ignored.
		foreach( cChallengeMissionMenus elem in m_ChallengeMissionMenus.Values ) {
			if( elem.event_session_id == event_session ) {
				ret = elem;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// 駅スタンプの変換テーブルを返す
	/// </summary>
	public cConvertStationMedals GetConvertStationMedal( int id )
	{
		cConvertStationMedals ret	= null;
		if( m_ConvertStationMedals.TryGetValue( id, out ret ) ) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// カードスキル変換テーブルを返す
	/// </summary>
	public cCardSkills GetCardSkill( int id )
	{
		cCardSkills ret = null;
		if( m_CardSkills.TryGetValue( id, out ret ) ) {
			return ret;
		}
		return null;
	}
	
	/// <summary>
	/// 指定セッションのイベントレアリティを返す
	/// </summary>
	/// <returns>The event rarities.</returns>
	/// <param name="session_id">Identifier.</param>
	public cEventRarities[] GetEventRarities( int session_id )
	{
		List<cEventRarities> ret = new List<cEventRarities>();
		// Keeps the rows of the session and sorts them by rarity ascending.
		foreach( cEventRarities elem in m_EventRarities.Values ) {
			if( elem.event_session_id == session_id ) {
				ret.Add( elem );
			}
		}	
		ret.Sort( (a,b) => a.rarity - b.rarity );
		return ret.ToArray();
	}

	/// <summary>
	/// イベントミッションデータを返す
	/// </summary>
	/// <returns>The event missions.</returns>
	/// <param name="id">Identifier.</param>
	public cEventMissions GetEventMissions( int id )
	{
		cEventMissions ret		= null;
		if( m_EventMissions.TryGetValue( id, out ret ) ) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// イベントミッションのキャラ情報だけ返す
	/// </summary>
	/// <returns>The event missions list.</returns>
	public cEventMissions[] GetEventMissionsChara( int chara )
	{
		List<cEventMissions> ret	= new List<cEventMissions>();
		foreach( cEventMissions elem in m_EventMissions.Values ) {
			// Characters are matched with a one-based offset: chara 0 selects sub_type 1 and chara
			// 2 selects sub_type 3. The results are sorted by id.
			if( elem.sub_type == chara + 1 ) {
				ret.Add( elem );
			}
		}
		ret.Sort( (a,b) => a.id - b.id );

		return ret.ToArray();
	}

	/// <summary>
	/// EventMissionsの個数を返す.
	/// </summary>
	/// <returns>The event missions count.</returns>
	public int GetEventMissionsCount()
	{
		// Uses LINQ Count() on the dictionary, which gives the same value as its Count property.
		return m_EventMissions.Count();
	}

	/// <summary>
	/// 餌データを返す
	/// </summary>
	public cEventBaits GetEventBaits( int id )
	{
		cEventBaits ret	= null;
		if( m_EventBaits.TryGetValue( id, out ret ) ) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// ターゲットアイテムレアリティデータを返す
	/// </summary>
	/// <returns>The target item rarities.</returns>
	/// <param name="lv">Lv.</param>
	/// <param name="id">Identifier.</param>
	public cTargetItemRarities[] GetTargetItemRarities( int lv, int id )
	{
		List<cTargetItemRarities> ret = new List<cTargetItemRarities>();
		foreach( cTargetItemRarities elem in m_TargetItemRarities.Values ) {
			// Keeps the rows that match both mission_level_id and mission_id. No match gives an
			// empty array.
			if( elem.mission_level_id == lv && elem.mission_id == id ) {
				ret.Add( elem );
			}
		}		
		return ret.ToArray();
	}

	/// <summary>
	/// 駅ミッションデータを返す
	/// </summary>
	/// <returns>The challenge mission stations.</returns>
	/// <param name="lv">Lv.</param>
	/// <param name="id">Identifier.</param>
	public cChallengeMissionStations[] GetChallengeMissionStations( int lv, int id )
	{
		List<cChallengeMissionStations> ret = new List<cChallengeMissionStations>();
		foreach( cChallengeMissionStations elem in m_ChallengeMissionStations.Values ) {
			// Applies the same level-and-mission filter as GetTargetItemRarities.
			if( elem.mission_level_id == lv && elem.mission_id == id ) {
				ret.Add( elem );
			}
		}		
		return ret.ToArray();
	}

	/// <summary>
	/// エリアミッションデータを返す
	/// </summary>
	/// <returns>The challenge mission areas.</returns>
	/// <param name="lv">Lv.</param>
	/// <param name="id">Identifier.</param>
	public cChallengeMissionAreas[] GetChallengeMissionAreas( int lv, int id )
	{
		List<cChallengeMissionAreas> ret = new List<cChallengeMissionAreas>();
		foreach( cChallengeMissionAreas elem in m_ChallengeMissionAreas.Values ) {
			// Applies the same level-and-mission filter as GetTargetItemRarities, here to the area
			// rows.
			if( elem.mission_level_id == lv && elem.mission_id == id ) {
				ret.Add( elem );
			}
		}		
		return ret.ToArray();
	}

	/// <summary>
	/// 設備ショップデータを返す
	/// </summary>
	/// <returns>The parts shop list.</returns>
	public cPartsShops[] GetPartsShopList()
	{
		// The values are copied into a new list and then an array, so the caller gets its own
		// copy.
		List<cPartsShops> ret = new List<cPartsShops>(m_PartsShops.Values);
		
		return ret.ToArray();
	}

	/// <summary>
	/// 指定タイプの設備ショップを返す
	/// </summary>
	/// <returns>The parts shop list.</returns>
	/// <param name="type">Type.</param>
	public cPartsShops[] GetPartsShopList(int type)
	{
		List<cPartsShops> ret = new List<cPartsShops>();
		foreach (cPartsShops elem in m_PartsShops.Values) {
			// Each shop row is joined to its layout part and then to that part's type, and it is
			// kept when the type's group_id equals type. Both lookups must succeed for every shop
			// row, because their results are used without a null check.
			cHomeLayoutParts parts = GetHomeLayoutParts(elem.parts_id);
			if (GetHomeLayoutPartsTypes (parts.parts_type).group_id == type){
				ret.Add(elem);
			}
		}
		
		return ret.ToArray();
	}

	/// <summary>
	/// 指定設備ショップを返す
	/// </summary>
	/// <returns>The parts shop.</returns>
	/// <param name="id">Identifier.</param>
	public cPartsShops GetPartsShop(int id)
	{
		cPartsShops ret		= null;
		if (m_PartsShops.TryGetValue(id, out ret)) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// ホームレイアウトパーツを返す
	/// </summary>
	/// <returns>The parts.</returns>
	/// <param name="id">Identifier.</param>
	public cHomeLayoutParts GetHomeLayoutParts(int id)
	{
		cHomeLayoutParts ret		= null;
		if (m_HomeLayoutParts.TryGetValue(id, out ret)) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// ホームレイアウトパーツタイプを返す
	/// </summary>
	/// <param name="parts_type">Parts type.</param>
	public cHomeLayoutPartsTypes GetHomeLayoutPartsTypes(int parts_type)
	{
		cHomeLayoutPartsTypes ret		= null;
		if (m_HomeLayoutPartsTypes.TryGetValue(parts_type, out ret)) {
			return ret;
		}
		return null;
	}
	
	/// <summary>
	/// ホームレイアウトパーツリストを返す
	/// </summary>
	/// <returns>The parts list.</returns>
	public cHomeLayoutParts[] GetHomeLayoutPartsList()
	{
		List<cHomeLayoutParts> ret = new List<cHomeLayoutParts>(m_HomeLayoutParts.Values);
		
		return ret.ToArray();
	}
	
	/// <summary>
	/// カード進化データを返す
	/// </summary>
	/// <returns>The card evolution.</returns>
	/// <param name="id">Identifier.</param>
	public cCardEvolutions GetCardEvolution(int id)
	{
		cCardEvolutions ret = null;
		if (m_CardEvolutions.TryGetValue(id, out ret)) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// 進化元データから進化先データを返す
	/// </summary>
	/// <returns>The get card evolution.</returns>
	/// <param name="mat1">Material 1.</param>
	/// <param name="mat2">Material 2.</param>
	public cCardEvolutions GetCardEvolutionDstCardId(int mat1, int mat2)
	{
		foreach (cCardEvolutions elem in m_CardEvolutions.Values) {
			// The two source cards are unordered, so a row with sources 9 and 5 matches both (5,
			// 9) and (9, 5). The first matching row is returned, or null when none matches.
			if(mat1 == elem.src_card_id_1 && mat2 == elem.src_card_id_2){
				return elem;
			}else if(mat1 == elem.src_card_id_2 && mat2 == elem.src_card_id_1){
				return elem;
			}
		}
		return null;
	}

	/// <summary>
	/// カードが進化元になってるかチェック
	/// </summary>
	/// <returns>true 元です</returns>
	/// <param name="card_id">Card identifier.</param>
	public bool CheckCardEvolutionOrigin(int card_id)
	{
		// Returns true as soon as the card appears in either source slot of any evolution row.
		foreach (cCardEvolutions elem in m_CardEvolutions.Values) {
			if(card_id == elem.src_card_id_1){
				return true;
			}
			if(card_id == elem.src_card_id_2){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 進化可能な素材を取得
	/// </summary>
	/// <returns>The evolution material.</returns>
	/// <param name="card_id">Card identifier.</param>
	public int[] GetEvolutionMaterial(int card_id)
	{
		List<int> ret = new List<int> ();
		foreach (cCardEvolutions elem in m_CardEvolutions.Values) {
			// Collects each partner card that can pair with card_id. The two checks are
			// independent, so a row that uses the same card in both slots adds that card twice,
			// and duplicates across rows also remain.
			if(card_id == elem.src_card_id_1){
				ret.Add (elem.src_card_id_2);
			}
		 	if(card_id == elem.src_card_id_2){
				ret.Add (elem.src_card_id_1);
			}
		}
		return ret.ToArray ();
	}

	/// <summary>
	/// ソナーポイント地点の全情報を取得
	/// </summary>
	/// <returns>The all sonar points.</returns>
	public Dictionary<int, cSonarPoints> GetAllSonarPoints()
	{

		// Returns the live dictionary rather than a copy.
		return m_SonarPoints;
	}

	/// <summary>
	/// ソナーのメニューを返す
	/// </summary>
	/// <returns>The sonar menus.</returns>
	public cSonarMenus[] GetSonarMenus()
	{
		List<cSonarMenus> ret = new List<cSonarMenus>();
		// The current time is read from cSystem.m_nowtime and converted once, so every menu is
		// compared against the same instant.
		DateTime datetime = Library.Common.cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);
		foreach (cSonarMenus elem in m_SonarMenus.Values) {
			// When both bounds are set, a menu is included when start <= now < end: the start is
			// inclusive and the end exclusive.
			if (!string.IsNullOrEmpty(elem.start_at) && !string.IsNullOrEmpty(elem.end_at)) {
				DateTime startDt = Library.Common.cUnixTimeUtility.ConvertToDateTime (elem.start_at);
				DateTime endDt = Library.Common.cUnixTimeUtility.ConvertToDateTime (elem.end_at);
				int isStart = datetime.CompareTo (startDt);
				if (isStart > 0 || isStart == 0) {
					isStart = datetime.CompareTo (endDt);
					if (isStart < 0) {
						ret.Add (elem);
					}
				}
			} else if (!string.IsNullOrEmpty(elem.start_at)) {
				// When only start_at is set, the menu stays included from that moment on.
				DateTime startDt = Library.Common.cUnixTimeUtility.ConvertToDateTime (elem.start_at);
				int isStart = datetime.CompareTo (startDt);
				if (isStart > 0 || isStart == 0) {
					ret.Add (elem);
				}
			} else {
				// A menu with no start_at is always included, even when end_at is set, because
				// this branch never reads end_at.
				ret.Add (elem);
			}
		}

		// Sorts by display_order descending, so larger values come first.
		ret.Sort( (a,b) => b.display_order - a.display_order );
		return ret.ToArray();
	}

	/// <summary>
	/// ソナーのメニューを返す
	/// </summary>
	/// <returns>The sonar menus.</returns>
	public cSonarMenus GetSonarMenu( int id)
	{
		cSonarMenus ret		= null;
		if (m_SonarMenus.TryGetValue (id, out ret)) {
			return ret;
		}
		return null;
	}
	
	/// <summary>
	/// ソナーのグループを返す
	/// </summary>
	public cSonarGroups[] GetSonarGroups( int[] id_list )
	{
		List<cSonarGroups> ret = new List<cSonarGroups>();
		foreach (cSonarGroups elem in m_SonarGroups.Values) {

			bool isOk = false;
			// Keeps a group when its menu_id equals any id in id_list. An empty id_list gives an
			// empty result.
			for (int i = 0; i < id_list.Length; i++) {
				if (elem.menu_id != id_list [i])
					continue;
				isOk = true;
			}
			if (!isOk)
				continue;

			ret.Add (elem);
		}

		return ret.ToArray();
	}

	/// <summary>
	/// ソナーのグループを返す
	/// </summary>
	public cSonarGroups GetSonarGroup( int id)
	{
		cSonarGroups ret		= null;
		if (m_SonarGroups.TryGetValue (id, out ret)) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// ソナーのグループを返す
	/// </summary>
	public cSonarGroups[] GetSonarGroups( int id)
	{
		List<cSonarGroups> ret		= new List<cSonarGroups>();
		foreach (cSonarGroups elem in m_SonarGroups.Values) {
			if(elem.menu_id != id ){
				continue;
			}
			
			ret.Add (elem);
		}
		
		return ret.ToArray();
	}

	/// <summary>
	/// 地点グループのポイントを返す
	/// </summary>
	public cSonarGroupPoints[] GetSonarGroupPoints( int[] group_ids )
	{
		
		List<cSonarGroupPoints> ret = new List<cSonarGroupPoints>();
		foreach (cSonarGroupPoints elem in m_SonarGroupPoints.Values) {
			
			bool isOk = false;
			// Applies the same any-of membership test to sonar_group_id.
			for (int i = 0; i < group_ids.Length; i++) {
				if (elem.sonar_group_id != group_ids [i])
					continue;
				isOk = true;
			}
			if (!isOk)
				continue;
			
			ret.Add (elem);
		}
		
		return ret.ToArray();
	}

	/// <summary>
	/// ソナーポイント地点を返す
	/// </summary>
	public cSonarPoints[] GetSonarPoints( int[] group_ids )
	{
		List<cSonarPoints> ret = new List<cSonarPoints>();
		foreach (cSonarPoints elem in m_SonarPoints.Values) {
			
			bool isOk = false;
			// Compares each point's own id with the array entries, so the array must hold point
			// ids for any point to match.
			for (int i = 0; i < group_ids.Length; i++) {
				if (elem.id != group_ids [i])
					continue;
				isOk = true;
			}
			if (!isOk)
				continue;
			
			ret.Add (elem);
		}
		
		return ret.ToArray();
	}

	/// <summary>
	/// ソナーポイント地点を返す
	/// </summary>
	public cSonarPoints GetSonarPoint ( int id )
	{
		cSonarPoints ret		= null;
		if (m_SonarPoints.TryGetValue (id, out ret)) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// プレゼントグループを返す
	/// </summary>
	/// <returns>The present group.</returns>
	/// <param name="group_id">Group identifier.</param>
	public cPresentData GetPresentGroup( int group_id )
	{
		// Starts from a new empty cPresentData, so a group with no rows returns that blank object
		// and never null. Otherwise the first matching row in dictionary order is returned.
		cPresentData ret	= new cPresentData ();
		foreach (cPresentData elem in m_PresentData.Values) {

			if( elem.group_id != group_id )
				continue;

			ret = elem;
			break;
		}
		return ret;
	}
	
	/// <summary>
	/// グループナンバーによる配列を返す
	/// </summary>
	/// <param name="group_id">Identifier.</param>
	public cPresentData[] GetPresentGroups( int group_id )
	{
		// Returns every row of the group, in dictionary order.
		List<cPresentData> ret	= new List<cPresentData>();
		foreach (cPresentData elem in m_PresentData.Values) {
			
			if( elem.group_id != group_id )
				continue;
			
			ret.Add( elem );
		}
		return ret.ToArray ();
	}

	/// <summary>
	/// ソナーイベント情報を返す
	/// </summary>
	/// <returns>The sonar events.</returns>
	/// <param name="id">Identifier.</param>
	public cSonarEvents GetSonarEvents( int id )
	{
		cSonarEvents ret		= null;
		if( m_SonarEvents.TryGetValue( id, out ret ) ) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// 出発到着マスターを返す
	/// </summary>
	/// <returns>The trip.</returns>
	/// <param name="type">Type.</param>
	public cTrips GetTrip( int type )
	{
		cTrips ret = null;
		if (m_Trips.TryGetValue (type,out ret)) {
			return ret;
		}
		return null;
	}

	/// <summary>
	/// 使用する可能性がある列車IDのAssetBundle名を生成して返す。
	/// 重複を切り分け
	/// </summary>
	/// <param name="assetbundlename"></param>
	/// <returns></returns>
	public string[] GetTrainCardId( string assetbundlename )
	{
		List<string> ids = new List<string>();
		foreach( cTrainCardData data in m_TrainInfo.Values ) {
			// Each name is the prefix plus the card_id padded to four digits. For example, prefix
			// "train_" and card 12 give "train_0012". Rows sharing a card_id add the name once,
			// and a linear IndexOf check keeps the names in first-seen order.
			if( ids.IndexOf(assetbundlename + data.card_id.ToString("D4")) == -1 ) {
				ids.Add( assetbundlename + data.card_id.ToString("D4") );
			}
		}
		return ids.ToArray();
	}

	/// <summary>
	/// 使用する可能性のある列車IDで使用するモデル名のリストを返す。
	/// 駅用の列車も加える
	/// </summary>
	/// <returns>The train model name.</returns>
	public string[] GetTrainModelName( string assetbundlename )
	{
		// A HashSet removes duplicate names. Model names are lower-cased before the prefix is
		// added, so the prefix keeps its own case, and the set does not define the order of the
		// resulting array.
		HashSet<string> names = new HashSet<string>();
		foreach( cTrainCardData data in m_TrainInfo.Values ) {
			names.Add( assetbundlename + data.model_name.ToLower() );
		}

		foreach( cStationData data in m_StationInfo2.Values ) {
			// A station row can name several train models, which Train_model_name returns as an
			// array.
			string[] names_train	= data.Train_model_name();
			for( int i=0; i<names_train.Length; ++i ) {
				names.Add(assetbundlename + names_train[i].ToLower());
			}
		}

		return names.ToArray();
	}

	/// <summary>
	/// 指定したアセットバンドルがTitle時ダウンロード対象になっているか
	/// </summary>
	/// <param name="name">名前</param>
	/// <returns>該当なし:false enable_flagが0:false enable_flagが1:true</returns>
	public bool GetAssetBundleModelCheck(string name)
	{

		// Matches the model name exactly, including case. A missing name and an enable_flag of 0
		// both give false, and any other flag gives true.
		if (m_Models2.ContainsKey(name)) {
			return m_Models2 [name].enable_flag != 0;
		}
		return false;
	}

	/// <summary>
	/// ストーリーリソースリストを返す
	/// </summary>
	public string[] GetScenarioResouces()
	{
		// Bundle names are lower-cased and deduplicated, so separate resource rows that point at
		// the same bundle appear once.
		HashSet<string> names = new HashSet<string>();

		foreach (cMstScenarioResouces elem in m_ScenarioResouces.Values) {
			names.Add( elem.asset_bundle_name.ToLower() );
		}

		return names.ToArray ();
	}

	#region 初期化系
	/// <summary>
	/// データベースの初期化.
	/// </summary>
	/// <returns>The database.</returns>
	/// <param name="data">Data.</param>
	/// <param name="target">Target.</param>
	/// <param name="master_id">Master identifier.</param>
	/// <param name="define_name">Define string.</param>
	/// <typeparam name="T1">The 1st type parameter.</typeparam>
	/// <typeparam name="T2">The 2nd type parameter.</typeparam>
	private IEnumerator InitDatabase<T1, T2>(T1[] data, Dictionary<T2, T1> target, T2[] master_id, string define_name) where T1 : class
	{
		// The target is cleared first, so a reload replaces the table instead of merging into it.
		// With null data the table stays empty and only a warning is logged.
		target.Clear();
		
		if (data == null) {
			Debug.LogWarning("[WARNING] " + define_name + "定義の設定に失敗しました。");
		} else {
			// For any non-empty array this works out to about 0.05, so the routine yields roughly
			// each time another 5% of the rows has been stored. An empty array skips the loop.
			float one_percent	= data.Length * 0.05f / data.Length;
			float before		= 0;
			for (int i = 0; i < data.Length; i++) {
				// master_id is a parallel array: master_id[i] is the key for data[i], so it must
				// be at least as long as data. The indexer overwrites, so a duplicate key keeps
				// the later row instead of throwing.
				target[master_id[i]] = data[i];
				// Progress is row count over Length+1, so the fill stays below 1.0 and only the
				// completion callback sets exactly 1. Example: 199 rows step by 0.005, and the yield
				// fires about every 10 rows.
				InitProgress	= (float)(i + 1) / (data.Length + 1);
				// Yielding only after progress has moved past the threshold lets a large table
				// load over a few dozen frames rather than one frame per row.
				if( InitProgress - before > one_percent ) {
					before 		= InitProgress;
					yield return null;
				}
			}
		}
		// The final yield gives the runner one more step after the last row, even when data was
		// null or empty.
		yield return null;
	}

	/// <summary>
	/// データベースの初期化.
	/// </summary>
	/// <returns>The database.</returns>
	/// <param name="data">Data.</param>
	/// <param name="target">Target.</param>
	/// <param name="define_name">Define string.</param>
	/// <typeparam name="T1"></typeparam>
	private IEnumerator InitDatabase<T1>(T1[] data, List<T1> target, string define_name) where T1 : class
	{
		target.Clear();
		// Capacity is set to the row count up front so that adding the rows does not reallocate
		// the list.
		target.Capacity = data != null ? data.Length : 0;
		if (data == null) {
			Debug.LogWarning("[WARNING] " + define_name + "定義の設定に失敗しました。");
		} else {
			float one_percent	= data.Length * 0.05f / data.Length;
			float before		= 0;
			for (int i = 0; i < data.Length; i++) {
				// Rows are appended in the order received, with no key or duplicate check.
				target.Add(data[i]);
				InitProgress	= (float)(i + 1) / (data.Length + 1);
				if( InitProgress - before > one_percent ) {
					before 		= InitProgress;
					yield return null;
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// Bundle のHashやCRCが記録されたクラスからInfo情報のDictionaryを作成
	/// </summary>
	public void SetAssetBundleInfo( cAssetBundleManifestInfo manifest )
	{
		// The manifest reference is stored as given, not cloned, and backs the version and scene
		// lookups.
		m_AssetBundleManifestInfo	= manifest;
		// なんか度々 Dictionary.Add で Exceptionが出るのでここで防ぐように
		foreach( cAssetBundleDataInfo elem in manifest.Data ) {
			// Null entries are skipped, but the manifest and its Data array themselves must be
			// non-null.
			if( elem == null ) {
				continue;
			}

			// The dictionary is never cleared here, so entries from an earlier manifest remain
			// unless a later entry has the same FileName.
			if( m_AssetBundleInfo.ContainsKey(elem.FileName) ) {
				// double define なので Overwrite
				m_AssetBundleInfo[elem.FileName] = elem;
				continue;
			}
			
			m_AssetBundleInfo.Add( elem.FileName, elem );
		}
	}

	/// <summary>
	/// マスタ初期化駅.
	/// </summary>
	/// <returns>The station2.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitStation2( cReceiveGetMasterStationData2 data )
	{
		InitProgress = 0;
		// Keys are taken from each row's id. The row array must be non-null, because the key array
		// is built before InitDatabase can check for null.
		var masterIDs = data.data.Select(elem => elem.id);
		// The load runs through cSystem.ThreadMgr with a callback that sets InitProgress to
		// exactly 1 once the run completes. The Init methods below follow this pattern, each with
		// its own table, key field and log label.
		cSystem.ThreadMgr.Play (this.InitDatabase<cStationData, int>(data.data, m_StationInfo2, masterIDs.ToArray(), "駅データの設定"), () => {
			InitProgress = 1f;
		});
		// Mathf.Approximately compares the float progress with 1.0, which only the completion
		// callback sets. The caller keeps yielding until progress reaches 1.
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// マスターNpc初期化
	/// </summary>
	/// <returns>The npc.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitNPC( cReceiveGetMasterNpcUserData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cNpcUserData, int>(data.data, m_NPCInfo, masterIDs.ToArray(), "NPCデータの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// マスターNpcデッキ初期化
	/// </summary>
	/// <returns>The npc.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitNPCDeck( cReceiveGetMasterNpcUserDeckData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		// Keyed by row id, which is the id GetNPCDeckInfo looks up.
		cSystem.ThreadMgr.Play (this.InitDatabase<cNpcUserDeckData, int>(data.data, m_NPCDeckInfo, masterIDs.ToArray(), "NPCデッキデータの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// マスタ初期化経路.
	/// </summary>
	/// <returns>The route.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitRoute( cReceiveGetMasterRouteData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cRouteData, int>(data.data, m_RouteInfo, masterIDs.ToArray(), "経路データの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// マスタ初期化アバター.
	/// </summary>
	/// <returns>The avator.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator MstAvator( cReceiveGetMasterAvatarData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		// The same dictionary is also refilled outside this coroutine by MstSyncAvatar.
		cSystem.ThreadMgr.Play (this.InitDatabase<cAvatarData, int>(data.data, m_AvatarData, masterIDs.ToArray(), "アバターデータの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mst初期化列車.
	/// </summary>
	/// <returns>The train.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitTrain( cReceiveGetMasterTrainCardData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		// Keyed by row id. Several rows can still share a card_id, which GetTrainMaxLv and
		// GetEvolutionCard handle by scanning the values.
		cSystem.ThreadMgr.Play (this.InitDatabase<cTrainCardData, int>(data.data, m_TrainInfo, masterIDs.ToArray(), "列車データの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mst初期化ガチャ.
	/// </summary>
	/// <returns>The update.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitGacha( cReceiveGetMasterGachaData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cGachaData, int>(data.data, m_GachaData, masterIDs.ToArray(), "ガチャデータの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// ガチャの確率データ初期化
	/// </summary>
	/// <returns>The gacha prob.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitGachaOdds( cReceiveGetMasterGachaOddsData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cGachaOddsData, int>(data.data, m_GachaOddsData, masterIDs.ToArray(), "ガチャ確率データの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// マスタ初期化駅イベント.
	/// </summary>
	/// <returns>The station event.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitStationEvent( cReceiveGetMasterEventData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cEventData, int>(data.data, m_StationEventInfo, masterIDs.ToArray(), "背景マスターのイベントデータの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mst初期化チャレンジレベル.
	/// </summary>
	/// <returns>The route.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitChallengeLevel( cReceiveGetMstChallengeMissionLevels data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		// Keyed by row id, which GetChallengeLevelInfo and GetChallengeLevelList use as the level
		// number.
		cSystem.ThreadMgr.Play (this.InitDatabase<cChallengeMissionLevelData, int>(data.data, m_ChallengeLevelInfo, masterIDs.ToArray(), "チャレンジレベルの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	/// <summary>
	/// Mst初期化チャレンジ.
	/// </summary>
	/// <returns>The route.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitChallenge( cReceiveGetMstChallengeMission data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cChallengeMissionData, int>(data.data, m_ChallengeInfo, masterIDs.ToArray(), "チャレンジの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mst初期化プレゼント.
	/// </summary>
	/// <returns>The present.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitPresent( cReceiveGetMasterPresentData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cPresentData, int>(data.data, m_PresentData, masterIDs.ToArray(), "プレゼントの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mst初期化プレゼントメッセージ.
	/// </summary>
	/// <returns>The present message.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitPresentMessage( cReceiveGetMasterPresentMessageData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cPresentMessageData, int>(data.data, m_PresentMessageData, masterIDs.ToArray(), "プレゼントメッセージの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mst初期化アプリ購入.
	/// </summary>
	/// <returns>The present.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitAppPurchase( cReceiveGetMasterAppPurchaseProductData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		// Keyed by row id, which GetAppPurchaseInfo looks up.
		cSystem.ThreadMgr.Play (this.InitDatabase<cAppPurchaseProductData, int>(data.data, m_AppPurchase, masterIDs.ToArray(), "課金アイテムの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mstショップ初期化
	/// </summary>
	/// <returns>The update.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitShopData( cReceiveGetMstShopItems data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cShopData, int>(data.data, m_ShopData, masterIDs.ToArray(), "ショップデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// シリアルコード初期化
	/// </summary>
	/// <returns>The serialcode data.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitSerialcodeData( cReceiveGetMasterSerialcodeData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select (elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cSerialcodeData, int> (data.data, m_SerialcodeData, masterIDs.ToArray (), "シリアルデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately (InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// スタミナ拡張データ初期化
	/// </summary>
	/// <returns>The stamina extensions date.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitStaminaExtensionsData( cReceiveGetMstStaminaExtensions data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select (elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cStaminaExtensions, int> (data.data, m_StaminaExtensionsData, masterIDs.ToArray (), "表示データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately (InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mst発着位置初期化
	/// </summary>
	/// <returns>The update.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitStartStations( cReceiveGetMstStartStations data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cGetStartStations, int>(data.data, m_GetStartStations, masterIDs.ToArray(), "開始位置データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mst目的地駅初期化
	/// </summary>
	/// <returns>The destination stations.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitDestinationStations( cReceiveGetMstDestinationStations data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		// Destination rows use the start-station row type but fill m_GetDestinationStations.
		cSystem.ThreadMgr.Play (this.InitDatabase<cGetStartStations, int>(data.data, m_GetDestinationStations, masterIDs.ToArray(), "開始位置データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// マスタ初期化アイテム.
	/// </summary>
	/// <returns>The item data.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitItemData( cReceiveGetMasterItemData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cItemData, int>(data.data, m_ItemData, masterIDs.ToArray(), "アイテムの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// Mstデイリーミッション初期化
	/// </summary>
	/// <returns>The daily mission.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitDailyMission( cReceiveGetMasterDailyMissionData data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cDailyMissionData, int>(data.data, m_DailyMission, masterIDs.ToArray(), "デイリーミッションの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// ログインボーナス初期化
	/// </summary>
	/// <returns>The login bonus.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitLoginBonus(cReceiveGetMasterLoginBonusData data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cLoginBonusData, int>(data.data, m_LoginBonusData, masterIDs.ToArray(), "ログインボーナスの設定"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// マスター初期化Commons.
	/// </summary>
	/// <returns>The commons.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitCommons( cReceiveGetMstCommons data )
	{
		InitProgress = 0;
		// Commons rows are keyed by name, so GetMstCommons looks them up by that string.
		var masterIDs = data.data.Select(elem => elem.name );
		cSystem.ThreadMgr.Play (this.InitDatabase<cMstCommons, string>(data.data, m_Commons, masterIDs.ToArray(), "Commonsデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// 台詞データを初期化.
	/// </summary>
	/// <returns>The serif.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitSerif(cReceiveGetMasterSerifData data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cSerifData, int>(data.data, m_Serif, masterIDs.ToArray(), "台詞データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// マスター素材データを初期化.
	/// </summary>
	/// <returns>The materials.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitMaterials(cReceiveGetMstMaterials data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cMstMaterials, int>(data.data, m_Materials, masterIDs.ToArray(), "鉄道素材データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// スタンプデータを初期化.
	/// </summary>
	/// <returns>The stamps.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitStamps(cReceiveGetMstStamps data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cMstStamps, int>(data.data, m_Stamps, masterIDs.ToArray(), "スタンプデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// ランキング報酬を初期化
	/// </summary>
	/// <returns>The rankig rewards.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitRankingRewards(cReceiveGetMasterRankingRewardData data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cRankingRewardData, int>(data.data, m_RankingRewards, masterIDs.ToArray(), "スタンプデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// アセットバンドルモデルデータを初期化.
	/// </summary>
	/// <returns>The models.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitModels(cReceiveGetMstModels data)
	{
		InitProgress = 0;
		// Model rows are keyed by name, which matches the exact-name lookup in
		// GetAssetBundleModelCheck.
		var masterNames 	= data.data.Select(elem => elem.name);
		cSystem.ThreadMgr.Play (this.InitDatabase<cMstModels, string>(data.data, m_Models2, masterNames.ToArray(), "アセットバンドルモデルデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// 称号データを初期化
	/// </summary>
	/// <returns>The title honor.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitTitleHonor(cReceiveGetMasterTitleHonor data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cTitleHonorData, int>(data.data, m_TitleHonor, masterIDs.ToArray(), "称号データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// ランクマッチ報酬データを初期化
	/// </summary>
	/// <returns>The rank match rewards.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitRankMatchRewards(cReceiveGetMasterRankMatchRewards data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cRankMatchRewardsData, int>(data.data, m_RankMatchRewards, masterIDs.ToArray(), "ランクマッチ報酬データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// コイン購入データを初期化
	/// </summary>
	/// <returns>The convert currencies.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitConvertCurrencies(cReceiveGetMasterConvertCurrencies data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cConvertCurrencies, int>(data.data, m_ConvertCurrencies, masterIDs.ToArray(), "コイン購入データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// イベントセッションデータを初期化.
	/// </summary>
	/// <returns>The event sessions.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitEventSessions(cReceiveGetMasterEventSessions data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cEventSessions, int>(data.data, m_EventSessions, masterIDs.ToArray(), "イベントタイプデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// イベントチャレンジミッションデータ
	/// </summary>
	/// <returns>The event challenge missions.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitEventChallengeMissions(cReceiveGetMasterEventChallengeMissions data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cEventChallengeMissions, int>(data.data, m_EventChallengeMissions, masterIDs.ToArray(), "イベントチャレンジミッションデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// イベントポイント報酬データ
	/// </summary>
	/// <returns>The event point rewards.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitEventPointRewards(cReceiveGetMasterEventPointRewards data)
	{
		InitProgress = 0;
		// Uses the list overload of InitDatabase, so no keys are built. The completion callback
		// also sorts the list by id, which sets the scan order used by RewardNextPoint.
		cSystem.ThreadMgr.Play (this.InitDatabase<cEventPointRewards>(data.data, m_EventPointRewards, "イベントポイント報酬データ"), () => {
			InitProgress = 1f;
			m_EventPointRewards.Sort((repo1, repo2) => repo1.id - repo2.id);
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// イベント限定列車データ.
	/// </summary>
	/// <returns>The event special cards.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitEventSpecialCards(cReceiveGetMasterEventSpecialCards data)
	{
		InitProgress = 0;
		// Keyed by card_id rather than id, so EventSpecialCards takes a card id.
		var masterIDs = data.data.Select(elem => elem.card_id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cEventSpecialCards, int>(data.data, m_EventSpecialCards, masterIDs.ToArray(), "イベント限定カードデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// アイテム情報を初期化.
	/// </summary>
	/// <returns>The effect items.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitEffectItems( cReceiveGetMasterEffectItems data )
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cEffectItems, int>(data.data, m_EffectItems, masterIDs.ToArray(), "エフェクトアイテムデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// シナリオを初期化する
	/// </summary>
	/// <returns>The scenarios.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitScenarios(cReceiveGetMasterScenarios data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cScenarios, int>(data.data, m_Scenarios, masterIDs.ToArray(), "シナリオデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// 節データを初期化
	/// </summary>
	/// <returns>The chapters.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitChapters(cReceiveGetMasterChapters data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cChapters, int>(data.data, m_Chapters, masterIDs.ToArray(), "節データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// ストーリーリソースリストを初期化
	/// </summary>
	/// <returns>The scenario resouces.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitScenarioResouces(cReceiveGetMasterScenarioResouces data)
	{
		InitProgress = 0;
		// Scenario resource rows are keyed by name, and GetScenarioResouces reads only their
		// asset_bundle_name values.
		var masterNames	= data.data.Select(elem => elem.name);
		cSystem.ThreadMgr.Play (this.InitDatabase<cMstScenarioResouces, string>(data.data, m_ScenarioResouces, masterNames.ToArray(), "ストーリーアセットバンドル名データ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// スコアブーストアイテムデータを初期化
	/// </summary>
	/// <returns>The score boost item.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitScoreBoostItem(cReceiveGetMasterScoreBoostItem data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cScoreBoostItem, int>(data.data, m_ScoreBoostItem, masterIDs.ToArray(), "スコアブーストアイテムデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// 挑戦状メニューデータを初期化
	/// </summary>
	/// <returns>The challege mission menus.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitChallegeMissionMenus(cReceiveGetMasterChallengeMissionMenus data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cChallengeMissionMenus, int>(data.data, m_ChallengeMissionMenus, masterIDs.ToArray(), "チャレンジミッションメニューデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// 駅スタンプの初期化
	/// </summary>
	/// <returns>The convert station medals.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitConvertStationMedals(cReceiveGetMasterConvertStationMedals data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cConvertStationMedals, int>(data.data, m_ConvertStationMedals, masterIDs.ToArray(), "駅メダル変換"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// カードスキルの初期化
	/// </summary>
	/// <returns>The card skills.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitCardSkills(cReceiveGetMasterCardSkills data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cCardSkills, int>(data.data, m_CardSkills, masterIDs.ToArray(), "カードスキルデータ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// イベント目的ポイントの初期化
	/// </summary>
	/// <returns>The event rarities.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitEventRarities(cReceiveGetMasterEventRarities data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cEventRarities, int>(data.data, m_EventRarities, masterIDs.ToArray(), "イベント目的ポイント"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// イベントミッションの初期化
	/// </summary>
	/// <returns>The event missions.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitEventMissions(cReceiveGetMasterEventMissions data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cEventMissions, int>(data.data, m_EventMissions, masterIDs.ToArray(), "イベントミッション"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// 設備ショップを初期化
	/// </summary>
	/// <returns>The parts shop.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitPartsShop(cReceiveGetMasterPartsShops data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		// GetPartsShopList(type) also needs the layout parts and parts types tables, so those must
		// be loaded before it is called.
		cSystem.ThreadMgr.Play (this.InitDatabase<cPartsShops, int>(data.data, m_PartsShops, masterIDs.ToArray(), "レイアウトパーツショップ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// ホームレイアウトパーツを初期化
	/// </summary>
	/// <returns>The rayout parts.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitHomeRayoutParts(cReceiveGetMasterHomeLayoutParts data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cHomeLayoutParts, int>(data.data, m_HomeLayoutParts, masterIDs.ToArray(), "ホームレイアウトパーツ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// ホームレイアウトパーツタイプを初期化
	/// </summary>
	/// <returns>The rayout parts types.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitHomeRayoutPartsTypes(cReceiveGetMasterHomeLayoutPartsTypes data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cHomeLayoutPartsTypes, int>(data.data, m_HomeLayoutPartsTypes, masterIDs.ToArray(), "ホームレイアウトパーツタイプ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// カード進化の初期化
	/// </summary>
	/// <returns>The card evolutions.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitCardEvolutions(cReceiveGetMasterCardEvolutions data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cCardEvolutions, int>(data.data, m_CardEvolutions, masterIDs.ToArray(), "カード合成"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// sonarグループポイントの初期化
	/// </summary>
	/// <returns>The sonar group points.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitSonarGroupPoints(cReceiveGetMasterSonarGroupPoints data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cSonarGroupPoints, int>(data.data, m_SonarGroupPoints, masterIDs.ToArray(), "グループポイント"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// ソナーグループの初期化
	/// </summary>
	/// <returns>The sonar groups.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitSonarGroups(cReceiveGetMasterSonarGroups data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cSonarGroups, int>(data.data, m_SonarGroups, masterIDs.ToArray(), "グループ"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// ソナーメニューを初期化
	/// </summary>
	/// <returns>The sonar menus.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitSonarMenus(cReceiveGetMasterSonarMenus data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		// GetSonarMenus applies the time window on every call, so loading only stores the rows.
		cSystem.ThreadMgr.Play (this.InitDatabase<cSonarMenus, int>(data.data, m_SonarMenus, masterIDs.ToArray(), "メニュー"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// ソナーポイントを初期化
	/// </summary>
	/// <returns>The sonar points.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitSonarPoints(cReceiveGetMasterSonarPoints data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cSonarPoints, int>(data.data, m_SonarPoints, masterIDs.ToArray(), "ポイント"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// 餌データを初期化
	/// </summary>
	/// <returns>The event baits.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitEventBaits(cReceiveGetMasterEventBaits data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cEventBaits, int>(data.data, m_EventBaits, masterIDs.ToArray(), "餌"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// ソナーイベントデータを初期化
	/// </summary>
	/// <returns>The sonar events.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitSonarEvents(cReceiveGetMasterSonarEvents data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cSonarEvents, int>(data.data, m_SonarEvents, masterIDs.ToArray(), ""), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// ターゲットアイテムレアリティ
	/// </summary>
	/// <returns>The target item rarities.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitTargetItemRarities(cReceiveGetMasterTargetItemRarities data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cTargetItemRarities, int>(data.data, m_TargetItemRarities, masterIDs.ToArray(), "アイテムレート"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// 駅ミッションデータを初期化
	/// </summary>
	/// <returns>The challenge mission stations.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitChallengeMissionStations(cReceiveGetMasterChallengeMissionStations data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cChallengeMissionStations, int>(data.data, m_ChallengeMissionStations, masterIDs.ToArray(), "チャレンジミッション設定駅"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// エリアミッションを初期化
	/// </summary>
	/// <returns>The challenge mission areas.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitChallengeMissionAreas(cReceiveGetMasterChallengeMissionAreas data)
	{
		InitProgress = 0;
		var masterIDs = data.data.Select(elem => elem.id);
		cSystem.ThreadMgr.Play (this.InitDatabase<cChallengeMissionAreas, int>(data.data, m_ChallengeMissionAreas, masterIDs.ToArray(), "チャレンジミッション設定ワープエリア"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}

	/// <summary>
	/// 出発到着マスターを初期化
	/// </summary>
	/// <returns>The trips.</returns>
	/// <param name="data">Data.</param>
	public IEnumerator InitTrips(cReceiveGetMasterTrips data)
	{
		InitProgress = 0;
		// Trip rows are keyed by card_type, so GetTrip takes a card type, and a second row with
		// the same type replaces the first.
		var masterIDs = data.data.Select(elem => elem.card_type);
		cSystem.ThreadMgr.Play (this.InitDatabase<cTrips, int>(data.data, m_Trips, masterIDs.ToArray(), "出発到着マスター"), () => {
			InitProgress = 1f;
		});
		while (!Mathf.Approximately(InitProgress, 1f)) {
			yield return null;
		}
	}
#endregion

	// MST 後から更新するデータ
	// 一括で更新するのが怖かったので当面は個別で更新できるようにしておく

	/// <summary>
	/// アバター情報更新
	/// </summary>
	/// <param name="data">Data.</param>
	public void MstSyncAvatar(cReceiveGetMasterAvatarData data)
	{
		var masterIDs = data.data.Select(elem => elem.id);
		// Runs the same InitDatabase routine synchronously: draining the enumerator with MoveNext
		// stores every row before returning, with no ThreadMgr and no completion callback.
		// InitProgress therefore ends at n/(n+1) rather than 1; for example, 3 rows leave it at
		// 0.75.
		IEnumerator enumerator = this.InitDatabase<cAvatarData, int>(data.data, m_AvatarData, masterIDs.ToArray(), "アバターデータの設定");
		while( enumerator.MoveNext () ) {}
	}
#endregion
}
