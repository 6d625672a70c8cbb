/*
 * Defines the data types that the singleton cServerConnectManager (built on cSingleton) exchanges
 * with the server. Receive types expose server replies through public getters with private
 * setters, so other code can read them but not assign them. Send types have settable members that
 * a caller fills in. Most receive types repeat a common header: per-platform app versions, master
 * version, result, code, message, current time and day type. Query-specific data follows the
 * header. cReceiveVersions is the one type with logic: LatestMasterVersion finds and caches the
 * largest per-table master version from its nested cMasterInfo, and Clone builds a copy whose
 * Android, iOS, Master and AssetBundles objects are cloned rather than shared.
 */
using System ;
using Library.Common ;
using Library.DesignPattern ;

/// <summary>
/// サーバとの通信全般管理
/// </summary>
public partial class cServerConnectManager : cSingleton< cServerConnectManager >
{
#region 外部公開用返信用構造体
	/// <summary>
	/// 以下各クエリで同じ情報で構成される所属等のデータ
	/// </summary>
	public sealed partial class cReceiveOpenDirectMessage
	{
		/// <summary>
		/// Unlike the other reply types, this one holds no per-platform cAppInfo objects. Besides
		/// the shared header values it carries only item_dta, a citem_data array that stays null
		/// until the private setter assigns it.
		/// </summary>
		public long master_update { get ; private set; }
		public int result { get ; private set; }
		public int code { get ; private set; }
		public string message { get ; private set; }
		public string current_time { get ; private set; }
		public int day_type { get ; private set; }
		public citem_data[] item_dta { get ; private set ; }
	}

	/// <summary>
	/// 生産で返ってくる部品情報
	/// </summary>
	public sealed class cReceiveProductionGain
	{
		/// <summary>
		/// Andriodで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo Android { get; private set; }
		
		/// <summary>
		/// iOSで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo iOS { get; private set; }

                /// <summary>
                /// Ninでで必要とされる最新のバージョン情報
                /// </summary>
                public cAppInfo Switch { get; private set; }

                /// <summary>
                /// マスタのバージョン
                /// </summary>
                /// <remarks>
                /// それぞれのバージョンはいつごろ更新されたのかを表すもので、
                /// これが変更されていたらバージョンが変わったもの
                /// </remarks>
                public long master_update { get; private set; }

                /// <summary>
                /// HTTPのステータスコード
                /// </summary>
                public int result { get; private set; }

                /// <summary>
                /// ゲーム内部で定義されたエラーコード
                /// </summary>
                public int code { get; private set; }

                /// <summary>
                /// エラーメッセージだったり、呼び出しても意味のないメッセージ
                /// </summary>
                public string message { get; private set; }

                /// <summary>
                /// 現在時刻
                /// </summary>
                public string current_time { get; private set; }

                /// <summary>
                /// 曜日タイプ
                /// </summary>
                public int day_type { get; private set; }
                
		/// <summary>
		/// 生産したパーツ用のデータ
		/// </summary>
		public int parts_data_id { get; private set; }

		/// <summary>
		/// 生産したパーツ用のアイテムID
		/// </summary>
		public int item_id { get; private set; }

		/// <summary>
		/// 生産したパーツ用のアイテムタイプ
		/// </summary>
		public int item_type { get; private set; }

		/// <summary>
		/// 生産したパーツ用の数
		/// </summary>
		public int item_num { get; private set; }

		/// <summary>
		/// 生産が有効となる日時
		/// </summary>
		public string available_at { get; private set; }
	}

	/// <summary>
	/// アドベンチャートリップスタートをリクエストしたときに返ってくる情報
	/// </summary>
	public sealed class cReceiveTripStart
	{
		/// <summary>
		/// Andriodで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo Android { get; private set; }
		
		/// <summary>
		/// iOSで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo iOS { get; private set; }

                /// <summary>
                /// Ninでで必要とされる最新のバージョン情報
                /// </summary>
                public cAppInfo Switch { get; private set; }

                /// <summary>
                /// マスタのバージョン
                /// </summary>
                /// <remarks>
                /// それぞれのバージョンはいつごろ更新されたのかを表すもので、
                /// これが変更されていたらバージョンが変わったもの
                /// </remarks>
                public long master_update { get; private set; }

                /// <summary>
                /// HTTPのステータスコード
                /// </summary>
                public int result { get; private set; }

                /// <summary>
                /// ゲーム内部で定義されたエラーコード
                /// </summary>
                public int code { get; private set; }

                /// <summary>
                /// エラーメッセージだったり、呼び出しても意味のないメッセージ
                /// </summary>
                public string message { get; private set; }

                /// <summary>
                /// 現在時刻
                /// </summary>
                public string current_time { get; private set; }

                /// <summary>
                /// 曜日タイプ
                /// </summary>
                public int day_type { get; private set; }

                /// <summary>
                /// アドベンチャートリップタイムアップ時刻
                /// </summary>
                public string trip_end_at { get; private set; }

                /// <summary>
                /// リワードアイテム情報リスト（citem_data配列）
                /// </summary>
                public citem_data[] reward_item_list { get; private set; }
	}

        // アドベンチャートリップ設定構造体
        public class cTripData
        {
                /// <summary>
                /// アドベンチャートリップタイムアップ時刻
                /// </summary>
                public string trip_end_at { get; private set; }

                /// <summary>
                /// 設定中アドベンチャートリップカードNoリスト
                /// </summary>
                public int[] trip_card_ids { get; private set; }

                /// <summary>
                /// アイテム情報
                /// </summary>
                public citem_data[] reward_item_data { get; private set; }
        }

        /// <summary>
        /// アドベンチャートリップ設定取得時に返ってくる情報
        /// </summary>
        public sealed class cReceiveTripGet
        {
		/// <summary>
		/// Andriodで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo Android { get; private set; }
		
		/// <summary>
		/// iOSで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo iOS { get; private set; }

                /// <summary>
                /// Ninでで必要とされる最新のバージョン情報
                /// </summary>
                public cAppInfo Switch { get; private set; }

                /// <summary>
                /// マスタのバージョン
                /// </summary>
                /// <remarks>
                /// それぞれのバージョンはいつごろ更新されたのかを表すもので、
                /// これが変更されていたらバージョンが変わったもの
                /// </remarks>
                public long master_update { get; private set; }

                /// <summary>
                /// HTTPのステータスコード
                /// </summary>
                public int result { get; private set; }

                /// <summary>
                /// ゲーム内部で定義されたエラーコード
                /// </summary>
                public int code { get; private set; }

                /// <summary>
                /// エラーメッセージだったり、呼び出しても意味のないメッセージ
                /// </summary>
                public string message { get; private set; }

                /// <summary>
                /// 現在時刻
                /// </summary>
                public string current_time { get; private set; }

                /// <summary>
                /// 曜日タイプ
                /// </summary>
                public int day_type { get; private set; }

                /// <summary>
                /// アドベンチャートリップ設定情報
                /// </summary>
                public cTripData[] trip_list{ get; private set; }
        }

	/// <summary>
	/// イベントグループ参加時に返ってくる情報
	/// </summary>
	public sealed class cReceiveEventGroupEntry
	{
		/// <summary>
		/// Andriodで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo Android { get; private set; }
		
		/// <summary>
		/// iOSで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo iOS { get; private set; }

                /// <summary>
                /// Ninでで必要とされる最新のバージョン情報
                /// </summary>
                public cAppInfo Switch { get; private set; }

                /// <summary>
                /// HTTPのステータスコード
                /// </summary>
                public int result { get; private set; }

                /// <summary>
                /// ゲーム内部で定義されたエラーコード
                /// </summary>
                public int code { get; private set; }

                /// <summary>
                /// エラーメッセージだったり、呼び出しても意味のないメッセージ
                /// </summary>
                public string message { get; private set; }

                /// <summary>
                /// イベント参加状況
                /// </summary>
                public int entry { get; private set; }
	}

	/// <summary>
	/// 何らかのエラーを受け取った時の返信用構造体。
	/// 本来は個々の名前が必要だが、真面目にやるのは面倒なのでこれを用意して対応しておく。
	/// </summary>
	public sealed class cReceiveErrorCode
	{
		/// <summary>
		/// Andriodで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo Android { get; private set; }
		
		/// <summary>
		/// iOSで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo iOS { get; private set; }

                /// <summary>
                /// Ninでで必要とされる最新のバージョン情報
                /// </summary>
                public cAppInfo Switch { get; private set; }

                /// <summary>
                /// マスタのバージョン
                /// </summary>
                /// <remarks>
                /// それぞれのバージョンはいつごろ更新されたのかを表すもので、
                /// これが変更されていたらバージョンが変わったもの
                /// </remarks>
                public long master_update { get; private set; }

                /// <summary>
                /// HTTPのステータスコード
                /// </summary>
                public int result { get; private set; }

                /// <summary>
                /// ゲーム内部で定義されたエラーコード
                /// </summary>
                public int code { get; private set; }

                /// <summary>
                /// エラーメッセージだったり、呼び出しても意味のないメッセージ
                /// </summary>
                public string message { get; private set; }
	}

	/// <summary>
	/// バージョン情報を取得した時の返信用構造体、
	/// クエリとしてはOpen Directとmaster Downloadになる
	/// </summary>
	public sealed class cReceiveVersions : ICloneable
	{
		/// <summary>
		/// マスタのバージョン情報の最新
		/// </summary>
		long m_LatestMasterVersion ;

		/// <summary>
		/// Andriodで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo Android { get; private set; } = null ;
		
		/// <summary>
		/// iOSで必要とされる最新のバージョン情報
		/// </summary>
		public cAppInfo iOS { get; private set; } = null ;

                /// <summary>
                /// Ninで必要とされる最新のバージョン情報
                /// </summary>
                public cAppInfo Switch { get; private set; } = null;

                /// <summary>
                /// マスタ情報
                /// </summary>
                public cMasterInfo Master { get; private set; } = null ;

		/// <summary>
		/// 各asset情報
		/// </summary>
		public cAssetBundlesInfo AssetBundles { get; private set; } = null;

		/// <summary>
		/// マスタのバージョン情報の最新
		/// </summary>
		public long LatestMasterVersion
		{
			// The getter works out the value on the first read and stores it in
			// m_LatestMasterVersion. Nothing shown here resets that field, so later reads return
			// the stored number even if Master were replaced through its private setter.
			get
			{
				// A stored value is used only when it is positive. If every table version is 0,
				// the maximum is 0, nothing sticks, and the whole list is scanned again on each
				// read.
				if( m_LatestMasterVersion > 0 ) return m_LatestMasterVersion ;
				// The newest master version is the largest per-table version. For example, if
				// Cards is 300, Items is 1200 and every other table is lower, the result is 1200.
				// Master must be non-null here, or the read throws. A table property left out of
				// this list never affects the result.
				m_LatestMasterVersion = cMath.Max
				(
					Master.AppPurchaseProducts,
					Master.Avatars,
					Master.Banners,
					Master.BoxGachaCards,
					Master.Campaigns,
					Master.Cards,
					Master.ChallengeMissionLevels,
					Master.ChallengeMissions,
					Master.Commons,
					Master.DailyMissions,
					Master.DestinationStations,
					Master.ErrorCodes,
					Master.Events,
					Master.GachaOdds,
					Master.Gachas,
					Master.Informations,
					Master.InvitationRewards,
					Master.Items,
					Master.LoginBonuses,
					Master.Maps,
					Master.Materials,
					Master.Models,
					Master.NpcUserDecks,
					Master.NpcUsers,
					Master.Objects,
					Master.PresentMessages,
					Master.Presents,
					Master.RankingRewards,
					Master.Routes,
					Master.Serialcodes,
					Master.Serifs,
					Master.ShopAvatars,
					Master.ShopItems,
					Master.StaminaExtensions,
					Master.Stamps,
					Master.StartStations,
					Master.StationMasterChallengeQuestions,
					Master.StationMasterChallenges,
					Master.Stations,
					Master.UserGrows,
					Master.TItles,
					Master.RankMatchRewards,
					Master.TitleHonor,
					Master.ConvertCurrencies,
					Master.EventSessions,
					Master.EventChallengeMissions,
					Master.EventPointRewards,
					Master.EventSpecialCards,
					Master.EffectItems,
					Master.Scenarios,
					Master.Chapters,
					Master.ScenarioResouces,
					Master.ScoreBoostItem,
					Master.ChallegeMissionMenus,
					Master.ConvertStationMedals,
					Master.CardSkills,
					Master.EventRarities,
					Master.EventMissions,
					Master.PartsShops,
					Master.HomeLayoutParts,
					Master.HomeLayoutPartsTypes,
					Master.CardEvolutions,
					Master.SonarGroupPoints,
					Master.SonarGroups,
					Master.SonarMenus,
					Master.SonarPoints,
					Master.EventBaits,
					Master.SonarEvents,
					Master.TargetItemRarities,
					Master.ChallengeMissionStations,
					Master.ChallengeMissionAreas,
					Master.Trips
				);
				// Returns the value just stored, so the first read and later reads agree. For
				// example, a computed 1200 is returned here and then by the early return on every
				// later read.
				return m_LatestMasterVersion ;
			}
		}

		/// <summary>
		/// 複製
		/// </summary>
		public object Clone()
		{
			// MemberwiseClone copies every field, including m_LatestMasterVersion. A clone of an
			// instance that has already been read returns the same latest version without scanning
			// Master again.
			var result = ( this.MemberwiseClone() as cReceiveVersions ) ;

			// After the shallow copy, the clone's properties still point at the source's objects.
			// Android, iOS and Master are therefore replaced with their own clones. Each of the
			// three must be non-null, or calling Clone on it throws a NullReferenceException.
			result.Android = this.Android.Clone() as cServerConnectManager.cAppInfo ;
			result.iOS = this.iOS.Clone() as cServerConnectManager.cAppInfo ;
			// The Master clone is independent of the source, because cMasterInfo holds only long
			// values, so its own memberwise copy already shares nothing.
			result.Master = this.Master.Clone() as cMasterInfo ;
			// Only AssetBundles is null-checked. A source with no asset bundle info gives a copy
			// whose AssetBundles is also null, instead of throwing.
			if( this.AssetBundles != null )
			{
				result.AssetBundles = this.AssetBundles.Clone() as cAssetBundlesInfo ;
			}

			// Switch is not reassigned above, so the returned copy and the source refer to the
			// same Switch object.
			return result ;
		}

		/// <summary>
		/// マスタ情報
		/// </summary>
		public sealed class cMasterInfo : ICloneable
		{
			/// <summary>
			/// Each long is the version of one master table, and LatestMasterVersion compares them
			/// as plain numbers. Every property declared here also appears in that getter's
			/// argument list, so a new table version must be added in both places to count toward
			/// the latest version.
			/// </summary>
			public long AppPurchaseProducts { get; private set; }
			public long Avatars { get; private set; }
			public long Banners { get; private set; }
			public long BoxGachaCards { get; private set; }
			public long Campaigns { get; private set; }
			public long Cards { get; private set; }
			public long ChallengeMissionLevels { get; private set; }
			public long ChallengeMissions { get; private set; }
			public long Commons { get; private set; }
			public long DailyMissions { get; private set; }
			public long DestinationStations { get; private set; }
			public long ErrorCodes { get; private set; }
			public long Events { get; private set; }
			public long GachaOdds { get; private set; }
			public long Gachas { get; private set; }
			public long Informations { get; private set; }
			public long InvitationRewards { get; private set; }
			public long Items { get; private set; }
			public long LoginBonuses { get; private set; }
			public long Maps { get; private set; }
			public long Materials { get; private set; }
			public long Models { get; private set; }
			public long NpcUserDecks { get; private set; }
			public long NpcUsers { get; private set; }
			public long Objects { get; private set; }
			public long PresentMessages { get; private set; }
			public long Presents { get; private set; }
			public long RankingRewards { get; private set; }
			public long Routes { get; private set; }
			public long Serialcodes { get; private set; }
			public long Serifs { get; private set; }
			public long ShopAvatars { get; private set; }
			public long ShopItems { get; private set; }
			public long StaminaExtensions { get; private set; }
			public long Stamps { get; private set; }
			public long StartStations { get; private set; }
			public long StationMasterChallengeQuestions { get; private set; }
			public long StationMasterChallenges { get; private set; }
			public long Stations { get; private set; } 
			public long UserGrows { get; private set; }
			public long TItles { get; private set; }
			public long RankMatchRewards { get; private set; }
			public long ConvertCurrencies { get; private set; }
			public long EventSessions { get; private set; }
			public long EventChallengeMissions { get; private set; }
			public long EventPointRewards { get; private set; }
			public long EventSpecialCards { get; private set; }
			public long EffectItems { get; private set; }
			public long Scenarios { get; private set; }
			public long Chapters { get; private set; }
			public long ScenarioResouces { get; private set; } 
			public long ScoreBoostItem { get; private set; } 
			public long ChallegeMissionMenus { get; private set; } 
			public long ConvertStationMedals { get; private set; } 
			public long CardSkills { get; private set; }
			public long EventRarities { get; private set; }
			public long EventMissions { get; private set; }
			public long PartsShops { get; private set; }
			public long HomeLayoutParts { get; private set; }
			public long HomeLayoutPartsTypes { get; private set; }
			public long CardEvolutions { get; private set; }
			public long SonarGroupPoints { get; private set; }
			public long SonarGroups { get; private set; }
			public long SonarMenus { get; private set; }
			public long SonarPoints { get; private set; }
			public long EventBaits { get; private set; }
			public long SonarEvents { get; private set; }
			public long TargetItemRarities { get; private set; }
			public long ChallengeMissionStations { get; private set; }
			public long ChallengeMissionAreas { get; private set; }
			public long Trips { get; private set; }
			/// <summary>
			/// TitleHonor is declared last here but sits between RankMatchRewards and
			/// ConvertCurrencies in the LatestMasterVersion list. Order has no effect on a maximum,
			/// so the two lists need not match in order.
			/// </summary>
			public long TitleHonor { get; private set; }

			/// <summary>
			/// 複製
			/// </summary>
			public object Clone()
			{
				// A memberwise copy is already a full copy for this type, because every member is
				// a long value type and nothing is held by reference.
				var result = ( this.MemberwiseClone() as cMasterInfo ) ;

				return result ;
			}
		}

		/// <summary>
		/// Holds the asset bundle location for cReceiveVersions. It follows the same clone pattern
		/// as cMasterInfo and is the one nested object that may be absent.
		/// </summary>
		public sealed class cAssetBundlesInfo : ICloneable
		{
			/// <summary>
			/// BaseURL is null until a value is assigned through the private setter.
			/// </summary>
			public string BaseURL { get; private set; }

			/// <summary>
			/// 複製
			/// </summary>
			public object Clone()
			{
				// Copying the BaseURL reference is enough, because .NET strings are immutable and
				// neither copy can change the shared text.
				var result = ( this.MemberwiseClone() as cAssetBundlesInfo ) ;

				return result ;
			}
		}
	}

#endregion // 外部公開用返信用構造体

#region 外部公開用送信用構造体

	/// <summary>
	/// 何にも使わない空の情報
	/// </summary>
	private class cSendSkeyTemplate
	{
		/// <summary>
		/// Skey has no initializer, so it is null until set. The type is private, so only code
		/// inside cServerConnectManager can create it.
		/// </summary>
		public string Skey { get; set; }
	}

        /// <summary>
        /// 天気予報取得用送信用構造体
        /// </summary>
        public sealed class cSendWeather
        {
                /// <summary>
                /// City is the only member and starts null, so a new instance carries no city until
                /// one is assigned.
                /// </summary>
                public string City { get; set; }
        }

        /// <summary>
        /// 郵便番号取得用送信用構造体
        /// </summary>
        public sealed class cSendPostal
        {
                /// <summary>
                /// Zipcode is kept as a string rather than a number, which keeps any leading zeros.
                /// It starts null.
                /// </summary>
                public string Zipcode { get ; set; }
        }

	/// <summary>
	/// ユーザー登録用送信用構造体
	/// </summary>
	/// <remarks>
	/// 各パラメータのnullは「キー自体を送らない」を表す
	/// </remarks>
	public sealed class cSendUserLogin
	{
                /// <summary>
                /// These are public fields, not properties, and they have no initializers. uuid
                /// starts null, and os_type and area_type start at 0 as int defaults.
                /// </summary>
                public string uuid ;
                public int os_type ;
                public int area_type ;
	}

        /// <summary>
        /// NSAIDログイン用送信用構造体
        /// </summary>
        public sealed class cSendUserSwitchLogin
        {
                /// <summary>
                /// nsa_id is the only member and starts null until assigned.
                /// </summary>
                public string nsa_id { get; set; }
        }

	/// <summary>
	/// ユーザー登録用送信用構造体
	/// </summary>
	/// <remarks>
	/// 各パラメータのnullは「キー自体を送らない」を表す
	/// </remarks>
	public sealed class cSendUserEntry
	{
		/// <summary>
		/// Members without an initializer still take the type default. nickname starts null, and
		/// avatar_face, avatar_head and rout_flag start at 0, the same as the members set to 0
		/// explicitly.
		/// </summary>
		public int user_id { get; set; } = 0 ;
		public string nickname { get; set; }
		public int avatar_face { get; set; }
		public int avatar_head { get; set; }
		public int rout_flag { get ; set; }
		public int agreement_flag  { get ; set ; } = 0 ;
		public int area_type  { get ; set ; } = 0 ;
	}

        /// <summary>
        /// ユーザー休止用送信用構造体
        /// </summary>
        public sealed class cSendUserTimeout
        {
                /// <summary>
                /// user_id is a string here, while most send types hold it as an int, so the id is
                /// converted to text before it is stored.
                /// </summary>
                public string user_id { get ; set ; }
        }

        /// <summary>
        /// ユーザーステルス化用送信用構造体
        /// </summary>
        public sealed class cSendUserStealth
        {
                /// <summary>
                /// Both members are strings that start null. This type pairs the user id with the
                /// uuid.
                /// </summary>
                public string user_id { get; set; }
                public string uuid { get; set; }
        }

	/// <summary>
	/// ユーザー引継ぎ強制上書き用送信用構造体
	/// </summary>
	/// <remarks>
	/// 各パラメータのnullは「キー自体を送らない」を表す
	/// </remarks>
	public sealed class cSendUserChangeEntry
	{
		/// <summary>
		/// Compared with cSendUserChange, this type has no takeover_code or term_id. It carries the
		/// uuid and the password alongside the user id and os_type.
		/// </summary>
		public int user_id { get;  set; } = 0 ;
		public string uuid { get;  set; }
		public string takeover_password { get;  set; }
		public int os_type { get; set; } = 0 ;
	}


	/// <summary>
	/// ユーザー引継ぎ用送信用構造体
	/// </summary>
	/// <remarks>
	/// 各パラメータのnullは「キー自体を送らない」を表す
	/// </remarks>
	public sealed class cSendUserChange
	{
		/// <summary>
		/// takeover_code, takeover_password, term_id and uuid all start null. user_id and os_type
		/// start at 0.
		/// </summary>
		public int user_id { get;  set; } = 0 ;
		public string takeover_code { get;  set; }
		public string takeover_password { get;  set; }
		public string term_id { get;  set; }
		public string uuid { get;  set; }
		public int os_type { get; set; } = 0 ;
	}

	/// <summary>
	/// ユーザー情報変更送信用構造体
	/// </summary>
	/// <remarks>
	/// 各パラメータのnullは「キー自体を送らない」を表す
	/// </remarks>
	public sealed class cSendSaveUserInfo
	{
		public int user_id { get;  set; } = 0 ;
		/// <summary>
		/// user_data groups the changed values in one cUserUpdateInfo object and starts null until
		/// a caller assigns one.
		/// </summary>
		public cUserUpdateInfo user_data { get ; set ; } = null ;
	}

	/// <summary>
	/// チュートリアル進行状況保存送信用構造体
	/// </summary>
	/// <remarks>
	/// 各パラメータのnullは「キー自体を送らない」を表す
	/// </remarks>
	public sealed class cSendSaveTutorialProgress
	{
		public int user_id { get;  set; } = 0 ;
		/// <summary>
		/// progress_num is a single int that starts at 0, stored next to the user id.
		/// </summary>
		public int progress_num { get ; set ; } = 0 ;
	}


	/// <summary>
	/// ボックスログインボーナス情報取得送信用構造体
	/// </summary>
	public sealed class cSendBoxLoginBonusInfo
	{
		public int user_id { get; set; } = 0 ;
	}


	/// <summary>
	/// ログインボーナス受け取り送信用構造体
	/// </summary>
	public sealed class cSendLoginBonusReceive
	{
                /// <summary>
                /// login_bonus_type is a public field, while the other two members are
                /// auto-properties. All three start at 0.
                /// </summary>
                public int login_bonus_type = 0;
		public int user_id { get ; set ; } = 0 ;
		public int login_bonus_id { get ; set ; } = 0 ;
	}

	/// <summary>
	/// お知らせ既読情報送信用構造体
	/// </summary>
	/// <remarks>
	/// 各パラメータのnullは「キー自体を送らない」を表す
	/// </remarks>
	public sealed class cSendSaveNewsInfo
	{
		/// <summary>
		/// news_num and news_ids are separate members, and nothing in this class derives the count
		/// from the array. A caller sets both, for example news_ids = {3, 7} with news_num = 2.
		/// </summary>
		public int user_id { get;  set; } = 0 ;
		public int news_num { get ; set ; } = 0 ;
		public int[] news_ids { get ; set ; } = null ;
	}

	/// <summary>
	/// プレゼントBOXの受取(個別)送信用構造体
	/// </summary>
	public sealed class cSendPresentReceive
	{
		/// <summary>
		/// As with the news type, present_num is not tied to present_ids by this class. Both are
		/// filled by the caller, and the array starts null.
		/// </summary>
		public int user_id { get; set; } = 0 ;
		public int present_num { get; set; } = 0 ;
		public int[] present_ids { get; set; } = null ;
	}

	/// <summary>
	/// カードの一括売却送信用構造体
	/// </summary>
	public sealed class cSendLocalCardAllSell
	{
		/// <summary>
		/// sale_user_present_card_num sits next to the id array but is not computed from it.
		/// force_flag is a separate int that starts at 0.
		/// </summary>
		public int user_id { get; set; } = 0 ;
		public int sale_user_present_card_num { get; set; } = 0 ;
		public int[] sale_user_present_card_id { get; set; } = null ;
		public int force_flag { get ; set ; } = 0 ;
	}


	/// <summary>
	/// メインユーザーアバター情報変更送信用構造
	/// </summary>
	public sealed class cSendSaveAvatarInfo
	{
		/// <summary>
		/// Holds the same head and face pair as cSendUserEntry, but both members are set to 0
		/// explicitly.
		/// </summary>
		public int user_id { get; set; } = 0 ;
		public int avatar_head { get; set; } = 0 ;
		public int avatar_face { get; set; } = 0 ;
	}
	
	/// <summary>
	/// アバターショップ購入用送信用構造
	/// </summary>
	public sealed class cSendPurchaseAvatarshop
	{
		public int user_id { get; set; } = 0 ;
		public int shop_id { get; set; } = 0 ;
	}

	/// <summary>
	/// フレンド申請送信用構造体
	/// </summary>
	public sealed class cSendFriendRequest
	{
		/// <summary>
		/// The request, agree, reject and release types have the same two members: the acting
		/// user_id and the other party's friend_user_id, both starting at 0.
		/// </summary>
		public int user_id { get; set; } = 0;
		public int friend_user_id { get; set; } = 0;
	}

	/// <summary>
	/// フレンド承認送信用構造体
	/// </summary>
	public sealed class cSendFriendAgree
	{
		public int user_id { get; set; } = 0;
		public int friend_user_id { get; set; } = 0;
	}

	/// <summary>
	/// フレンド拒否送信用構造体
	/// </summary>
	public sealed class cSendFriendReject
	{
		public int user_id { get; set; } = 0;
		public int friend_user_id { get; set; } = 0;
	}

	/// <summary>
	/// フレンド解除送信用構造体
	/// </summary>
	public sealed class cSendFriendRelease
	{
		public int user_id { get; set; } = 0;
		public int friend_user_id { get; set; } = 0;
	}


	/// <summary>
	/// フレンド検索送信用使用構造体
	/// </summary>
	public sealed class cSendFriendSearch
	{
		/// <summary>
		/// keyword is the only string in this type and starts null. search_type and user_id start
		/// at 0.
		/// </summary>
		public int user_id { get; set; } = 0;
		public int search_type { get; set; } = 0;
		public string keyword { get; set; }
	}

        /// <summary>
        /// フレンド更新情報取得送信用構造体
        /// </summary>
        public sealed class cFriendUpdateFlag
        {
                public int user_id { get; set; } = 0;
        }

	/// <summary>
	/// 緑窓開始送信用構造
	/// </summary>
	public sealed class cSendGreenWindowStart
	{
		/// <summary>
		/// All three members are ints starting at 0. buytype_id is stored next to green_window_id.
		/// </summary>
		public int user_id{ get; set; } = 0 ;
		public int green_window_id { get; set; } = 0 ;
                public int buytype_id { get; set;} = 0;
	}

	/// <summary>
	/// 電車に乗る送信用構造体
	/// </summary>
	public sealed class cSendRewardCheck
	{
		public int user_id { get; set;} = 0 ;
	}

	/// <summary>
	/// 日々の置き土産の受け取り送信用構造体
	/// </summary>
	public sealed class cSendRewardReceive
	{
		/// <summary>
		/// reward_num and reward_ids follow the same count-plus-array pattern as the news and
		/// present types. The class keeps no link between the two.
		/// </summary>
		public int user_id { get ; set ; } = 0 ;
		public int reward_num { get ; set ; } = 0 ;
		public int[] reward_ids { get ; set ; } = null ;
	}

	/// <summary>
	/// 招待コード登録送信用構造体
	/// </summary>
	public sealed class cSendRewardEntry
	{
		/// <summary>
		/// invitation_code is a string that starts null. user_id starts at 0.
		/// </summary>
		public int user_id { get ; set ; } = 0 ;
		public string invitation_code { get ; set ; }
	}

	/// <summary>
	/// ミッション開始送信用構造体
	/// </summary>
	public sealed class cSendStartChallengeMissionInfo
	{
		/// <summary>
		/// effect_item_id is a property, while score_boost_item_id is a public field. Both start at
		/// 0, so an unset instance names neither item.
		/// </summary>
		public int user_id { get ; set ; } = 0 ;
		public int challenge_mission_id { get ; set ; } = 0 ;
		public int challenge_mission_level_id { get ; set ; } = 0 ;
		public int host_flag { get ; set ; } = 0 ;
		public int effect_item_id { get ; set ; } = 0 ;
                public int score_boost_item_id = 0;
	}

	/// <summary>
	/// ミッション開始送信用構造体
	/// </summary>
	public sealed class cSendStartMissionInfo
	{
		/// <summary>
		/// Has the same first four members as cSendStartChallengeMissionInfo, without the effect
		/// and score boost item ids.
		/// </summary>
		public int user_id { get ; set ; } = 0 ;
		public int challenge_mission_id { get ; set ; } = 0 ;
		public int challenge_mission_level_id { get ; set ; } = 0 ;
		public int host_flag { get ; set ; } = 0 ;
	}

	/// <summary>
	/// ミッション終了送信用構造体
	/// </summary>
	public sealed class cSendEndChallengeMissionInfo
	{
		/// <summary>
		/// Every member is a public field. The ints start at 0, and the four arrays, gain_item_ids,
		/// arrivaled_station_ids, destination_ranks and friend_list, start null.
		/// </summary>
		public int user_id = 0 ;
		public int challenge_mission_id = 0 ;
		public int challenge_mission_level_id = 0 ;
		public int mileage = 0 ;
		public int rank = 0 ;
		public int clear_flag = 0 ;
		/// <summary>
		/// The three numbered clear_condition_flag fields sit beside clear_flag. Each is an int
		/// that starts at 0.
		/// </summary>
		public int clear_condition_flag_1 = 0 ;
		public int clear_condition_flag_2 = 0 ;
		public int clear_condition_flag_3 = 0 ;
		public int gain_coin = 0 ;
		public int[] gain_item_ids = null ;
		public int[] arrivaled_station_ids = null ;
		public int multiplay_flag = 0 ;
		public int multiplay_type = 0 ;
		public int[] destination_ranks = null ;
		public int rank_match_reward_id = 0 ;
		public int score = 0 ;
		public int deck_id = 0 ;
		public int[] friend_list = null ;
	}

	/// <summary>
	/// ミッションギブアップ送信用構造体
	/// </summary>
	public sealed class cSendGiveupChallengeMissionInfo
	{
		/// <summary>
		/// The level id is declared before the mission id here, the reverse of the start and end
		/// types. Declaration order does not change member names or values.
		/// </summary>
		public int user_id { get ; set ; } = 0 ;
		public int challenge_mission_level_id { get ; set ; } = 0 ;
		public int challenge_mission_id { get ; set ; } = 0 ;
	}


	/// <summary>
	/// デイリー取得用送信用構造体
	/// </summary>
	public sealed class cSendGetDailyInfo
	{
		public int user_id { get ; set ; } = 0 ;
	}

	/// <summary>
	/// デイリーミッション受け取り送信用構造体
	/// </summary>
	public sealed class cSendDailyMissionReceive
	{
		public int user_id { get ; set ; } = 0 ;
		/// <summary>
		/// id is the only member besides user_id and starts at 0.
		/// </summary>
		public int id { get ; set ; } = 0 ;
	}

	/// <summary>
	/// 使用デッキ変更送信用構造体
	/// </summary>
	public sealed class cSendSaveDeckInfo
	{
		public int user_id { get ; set ; } = 0 ;
		public int deck_id { get ; set ; } = 0 ;	
		/// <summary>
		/// train_card_ids is a public field next to two properties. It starts null.
		/// </summary>
		public int[] train_card_ids = null ;
	}

	/// <summary>
	/// カードリモデリング取得送信用構造体
	/// </summary>
	public sealed class cSendGetDeckRemodelingInfo
	{
		public int user_id { get; set; } = 0;
	}

	/// <summary>
	/// カードリモデリング送信用構造体
	/// </summary>
	public sealed class cSendSaveDeckRemodelingInfo
	{
		public int user_id { get; set; } = 0;
		/// <summary>
		/// Two ints refer to train cards and two describe the item cost as an id and a quantity.
		/// All four start at 0.
		/// </summary>
		public int remodeling_user_train_card_id { get; set; } = 0;
		public int cost_user_train_card_id { get; set; } = 0;
		public int cost_user_item_id { get; set; } = 0;
		public int cost_user_item_num { get; set; } = 0;
	}
	

	/// <summary>
	/// カードの一括売却送信用構造体
	/// </summary>
	public sealed class cSendSaveDeckSaleInfo
	{
		/// <summary>
		/// Mirrors the present-card sale type with sale_user_train_card names and no force_flag.
		/// The count and the array are set separately.
		/// </summary>
		public int user_id { get; set; } = 0;
		public int sale_user_train_card_num { get; set; } = 0;
		public int[] sale_user_train_card_id { get; set; } = null ;
	}

	/// <summary>
	/// パス情報取得送信用構造体
	/// </summary>
	public sealed class cSendGetPaymentInfo
	{
		public int user_id { get; set; } = 0 ;
		/// <summary>
		/// os_type is stored with user_id here, in the same way as in the reserve and run types
		/// that follow.
		/// </summary>
		public int os_type { get ; set ; } = 0 ;
	}

	/// <summary>
	/// 決済予約更新送信用構造体
	/// </summary>
	public sealed class cSendPaymentReserve
	{
		public int user_id { get; set; } = 0 ;
		/// <summary>
		/// product_id is a string that starts null. The other two members start at 0.
		/// </summary>
		public string product_id { get; set; }
		public int os_type { get ; set ; } = 0 ;
	}

	/// <summary>
	/// 課金アイテムを使用送信用構造体
	/// </summary>
	/// <remarks>
	/// 課金アイテムのプロダクトIDと、購入確認に使うPlayStoreから送られてくる
	/// 情報が必要になる
	/// </remarks>
	public sealed class cSendPaymentRun
	{
		public int user_id { get ; set ; } = 0 ;
		/// <summary>
		/// reserve_id is a string here, while cSendPaymentGoogle and cSendPaymentApple hold
		/// reserve_id as an int.
		/// </summary>
		public string reserve_id { get ; set ; }
		public int shop_id { get ; set ; } = 0 ;
		public int os_type { get ; set ; } = 0 ;
	}


	/// <summary>
	/// 駅長チャレンジ情報の取得送信用構造体
	/// </summary>
	public sealed class cSendGetStationChallengeInfo
	{
		public int user_id { get; set; } = 0 ;
	}

	/// <summary>
	/// 駅長チャレンジ開始送信用構造体
	/// </summary>
	/// <remarks>
	/// 本来はもっといろいろな情報が必要なのだが、対象が固定という記載があるので
	/// たぶんいる
	/// </remarks>
	public sealed class cSendStartStationChallenge
	{
		public int user_id { get; set; } = 0 ;
		public int station_id { get; set; } = 0 ;
		/// <summary>
		/// The GPS coordinates are strings here and start null, whereas cSendCheckIn holds them as
		/// doubles.
		/// </summary>
		public string gps_latitude { get; set; }
		public string gps_longitude { get; set; }
	}

	/// <summary>
	/// 駅長チャレンジ終了送信用構造体
	/// </summary>
	public sealed class cSendEndStationChallenge
	{
		public int user_id { get; set; } = 0 ;
		public int station_id { get; set; } = 0;
		/// <summary>
		/// result is an int starting at 0. cSendStationMasuterChallengeEnd further down has the
		/// same three members.
		/// </summary>
		public int result { get; set; } = 0;
	}

	/// <summary>
	/// シリアルコード受け取り送信用構造体
	/// </summary>
	public sealed class cSendSerialCodeReceive
	{
		public int user_id { get; set; } = 0 ;
		/// <summary>
		/// serial_code starts null. campaign_id starts at 0 alongside user_id.
		/// </summary>
		public string serial_code { get; set; }
		public int campaign_id { get; set; } = 0 ;
	}

	/// <summary>
	/// 保存個所・数類の送信用構造体
	/// </summary>
	public sealed class cSendLayoutData
	{
		public int user_id { get; set; } = 0 ;
		/// <summary>
		/// parts_data holds an array of cSendLayoutPartsData entries and starts null.
		/// </summary>
		public cSendLayoutPartsData[] parts_data { get; set; } = null ;
	}

	/// <summary>
	/// 保存個所・数類の送信用構造体
	/// </summary>
	public sealed class cSendLayoutPartsData
	{
		/// <summary>
		/// Each entry has its own ids, an integer x and y position and an integer angle, all
		/// starting at 0.
		/// </summary>
		public int id { get; set; } = 0 ;
		public int layout_id { get; set; } = 0 ;
		public int parts_id { get; set; } = 0 ;
		public int x { get; set; } = 0 ;
		public int y { get; set; } = 0 ;
		public int angle { get; set; } = 0 ;
	}

	/// <summary>
	/// 保存個所・数類の送信用構造体
	/// </summary>
	public sealed class cSendLayoutPartsBuyData
	{
		public int user_id { get; set; } = 0 ;
		/// <summary>
		/// shops_id and num are ints that start at 0, like user_id.
		/// </summary>
		public int shops_id { get; set; } = 0 ;
		public int num { get; set; } = 0 ;
	}

	/// <summary>
	/// フレンドのハウスにいいね送信用構造体
	/// </summary>
	public sealed class cSendFriendGoodData
	{
		public int user_id { get; set; } = 0 ;
		public int friend_user_id { get; set; } = 0 ;
	}

	/// <summary>
	/// フレンドのハウス情報を開く取得送信用構造体
	/// </summary>
	public sealed class cSendFriendLayoutGet
	{
		public int user_id { get; set; } = 0 ;
		public int friend_user_id { get; set; } = 0 ;
	}

	/// <summary>
	/// フレンドのハウスアイテム情報を触った時取得送信用構造体
	/// </summary>
	public sealed class cSendFriendLayoutItemGet
	{
		public int user_id { get; set; } = 0 ;
		public int friend_user_id { get; set; } = 0 ;
		/// <summary>
		/// get_item_list starts null. The two ids are the acting user and the friend, as in the
		/// other friend types.
		/// </summary>
		public int[] get_item_list { get; set; } = null ;
	}

	/// <summary>
	/// カード進化時送信用構造体
	/// </summary>
	public sealed class cSendCardEvolution
	{
		/// <summary>
		/// These are public fields. evol_user_train_card_ids starts null and the two ints start at
		/// 0.
		/// </summary>
		public int user_id = 0 ;
		public int evolution_id = 0 ;
		public int[] evol_user_train_card_ids = null ;
	}

        /// <summary>
        /// ソナー情報更新送信用構造体
        /// </summary>
        public sealed class cSendSonarUpdate
        {
                /// <summary>
                /// Plain public fields starting at 0, the same layout as the sonar event type below
                /// with sonar_id in place of event_id.
                /// </summary>
                public int user_id = 0;
                public int sonar_id = 0;
        }

        /// <summary>
        /// ソナーイベント情報更新送信用構造体
        /// </summary>
        public sealed class cSendSonarEventUpdate
        {
                public int user_id = 0;
                public int event_id = 0;
        }

        /// <summary>
        /// 課金アイテム復元過程送信用構造体
        /// </summary>
        public sealed class cSendPaymentProcessSwitch
        {
                public int user_id = 0;
                /// <summary>
                /// nsa_id is a string field with no initializer, so it starts null. user_id starts
                /// at 0.
                /// </summary>
                public string nsa_id;
        }

        /// <summary>
        /// 駅長チャレンジ情報取得送信用構造体
        /// </summary>
        public sealed class cSendStationChallengeInfo
        {
                public int user_id { get; set; } = 0 ;
        }

        /// <summary>
        /// チェックイン駅取得送信用構造体
        /// </summary>
        public sealed class cSendCheckInStation
        {
                public int user_id { get; set ; } = 0;
        }

        /// <summary>
        /// チェックイン送信用構造体
        /// </summary>
        public sealed class cSendCheckIn
        {
                public int user_id { get; set; } = 0;
                public int station_id { get; set; } = 0;
                /// <summary>
                /// The coordinates are doubles starting at 0, so an unset instance reads as
                /// latitude 0 and longitude 0 rather than null.
                /// </summary>
                public double gps_latitude { get; set; } = 0;
                public double gps_longitude { get; set; } = 0;
        }

        /// <summary>
        /// 駅長チャレンジ開始送信用構造体
        /// </summary>
        public sealed class cSendStationMasterChallengeStart
        {
                public int user_id { get; set; } = 0;
                public int station_id { get; set; } = 0;
        }

        /// <summary>
        /// 駅長チャレンジ終了送信用構造体
        /// </summary>
        public sealed class cSendStationMasuterChallengeEnd
        {
                public int user_id { get; set; } = 0;
                public int station_id { get; set; } = 0 ;
                public int result { get; set; } = 0;
        }

        /// <summary>
        /// スタミナ回復アイテム使用送信用構造体
        /// </summary>
        public sealed class cSendStaminaRecoveryRun
        {
                public int user_id { get; set; } = 0;
                /// <summary>
                /// goods_id starts at 0. The train extension type below has the same two members.
                /// </summary>
                public int goods_id { get; set; } = 0;
        }

        /// <summary>
        /// 車内メンバーIDコイバン最大拡張アイテム使用送信用構造体
        /// </summary>
        public sealed class cSendTrainNumExtensionRun
        {
                public int user_id { get; set; } = 0;
                public int goods_id { get; set; } = 0;
        }

        /// <summary>
        /// アセットバンドル情報取得する送信用構造体
        /// </summary>
        public sealed class cSendGetAssetBundleInfo
        {
                public int user_id { get; set; } = 0;
                public int os_type { get; set; } = 0;
        }

	/// <summary>
	/// Google決済処理を実行送信用構造体
	/// </summary>
	public sealed class cSendPaymentGoogle
	{
		public int user_id { get ; set ; } = 0 ;
		/// <summary>
		/// signed_data and signature are strings that start null. reserve_id is an int that starts
		/// at 0.
		/// </summary>
		public string signed_data { get ; set ; }
		public string signature { get ; set ; }
		public int reserve_id { get ; set ; } = 0 ;
	}

	/// <summary>
	/// Apple決済処理を実行送信用構造体
	/// </summary>
	public sealed class cSendPaymentApple
	{
		public int user_id { get ; set ; } = 0 ;
		/// <summary>
		/// receipt is a string that starts null. user_id and reserve_id start at 0.
		/// </summary>
		public string receipt { get ; set ; }
		public int reserve_id { get ; set ; } = 0 ;
	}

        /// <summary>
        /// あそぶじかん送信用構造体
        /// </summary>
        public sealed class cSendMultiStart
        {
                public int user_id { get; set; } = 0;
                public int format_id { get; set; } = 0;
        }
        /// <summary>
        /// 乗車した駅一覧取得用
        /// </summary>
        public sealed class cSendGetTravelledRoute
        {
                public int user_id { get; set; } = 0;
        }
        /// <summary>
        /// ログ取得用
        /// </summary>
        public sealed class cSendGetBehaviorLog
        {
                /// <summary>
                /// Instances of this type are stored in cSendBehaviorLog.action_log_list. options
                /// is the only string and starts null, and the three ints start at 0.
                /// </summary>
                public int action_id { get; set; } = 0;
                public int rank { get; set; } = 0;
                public int stamina_value { get; set; } = 0;
                public string options { get; set; }
        }

        /// <summary>
        /// ログ送信用
        /// </summary>
        public sealed class cSendBehaviorLog
        {
                public int user_id { get; set; } = 0;
                /// <summary>
                /// action_log_list has no initializer, so it starts null. It holds an array of
                /// cSendGetBehaviorLog entries.
                /// </summary>
                public cSendGetBehaviorLog[] action_log_list { get; set; }
        }

	/// <summary>
	/// イベント・ミッション開始送信用構造体
	/// </summary>
	public sealed class cSendEventMissionStart
	{
		/// <summary>
		/// Public fields only. Compared with cSendStartChallengeMissionInfo, it adds
		/// event_session_id, and all members start at 0.
		/// </summary>
		public int user_id = 0 ;
		public int event_session_id = 0 ;
		public int challenge_mission_id = 0 ;
		public int challenge_mission_level_id = 0 ;
		public int host_flag = 0 ;
		public int effect_item_id = 0;
                public int score_boost_item_id = 0;
	}

	/// <summary>
	/// イベントチャレンジミッション終了送信用構造体
	/// </summary>
	public sealed class cSendEventChallengeMissionEnd
	{
		public int user_id = 0 ;
		public int challenge_mission_id = 0 ;
		public int challenge_mission_level_id = 0 ;
		public int mileage = 0 ;
		public int rank = 0 ;
		public int clear_flag = 0 ;
		public int clear_condition_flag_1 = 0 ;
		public int clear_condition_flag_2 = 0 ;
		public int clear_condition_flag_3 = 0 ;
		public int gain_coin = 0 ;
		public int[] gain_item_ids = null ;
		public int[] arrivaled_station_ids = null ;
		public int multiplay_flag = 0 ;
		public int multiplay_type = 0 ;
		public int[] destination_ranks = null ;
		public int rank_match_reward_id = 0 ;
		/// <summary>
		/// Holds every field of cSendEndChallengeMissionInfo plus gain_event_point,
		/// event_session_id, score_boost_item_ids and subtract_point. The arrays start null and the
		/// ints start at 0.
		/// </summary>
		public int gain_event_point = 0 ;
		public int deck_id = 0 ;
		public int score = 0 ;
		public int event_session_id = 0 ;
		public int[] score_boost_item_ids = null ;
		public int[] friend_list = null ;
                public int subtract_point = 0;
	}

	/// <summary>
	/// プロフィール情報変更送信用構造体
	/// </summary>
	/// <remarks>
	/// 各パラメータのnullは「キー自体を送らない」を表す
	/// </remarks>
	public sealed class cSendProfileUpdate
	{
		public int user_id { get ; set ; } = 0 ;
		/// <summary>
		/// nickname and profile_comment start null. The int members start at 0 whether or not they
		/// have an initializer.
		/// </summary>
		public string nickname { get ; set ; } = null ;
		public int avatar_head { get ; set ; }
		public int avatar_face { get ; set ; }
		public int gender { get ; set ; }
		public int age { get ; set ; }
		public int location { get ; set ; }
		public string profile_comment { get ; set ; } = null ;
	}

	/// <summary>
	/// 称号統一実績の一覧取得送信用構造体
	/// </summary>
	private sealed class cSendTitleHonorList
	{
		/// <summary>
		/// The getters are private, so code outside this type can only write these values. The type
		/// itself is private to cServerConnectManager.
		/// </summary>
		public int user_id { private get ; set ; } = 0 ;
		public int type { private get ; set ; } = 0 ;
		public int offset { private get ; set ; } = 0 ;
		public int limit { private get ; set ; } = 0 ;
	}

	/// <summary>
	/// 称号統一実績の報酬受け取り送信用構造体
	/// </summary>
	private sealed class cSendTitleHonorReward
	{
		/// <summary>
		/// Uses the same private-getter pattern as the list type: outside code sets user_id and id
		/// but cannot read them back.
		/// </summary>
		public int user_id { private get ; set ; } = 0 ;
		public int id { private get ; set ; } = 0 ;
	}

	/// <summary>
	/// 称号統一実績のの称号設定送信用構造体
	/// </summary>
	private sealed class cSendTitleHonorSetting
	{
		public int user_id { private get ; set ; } = 0 ;
		public int id { private get ; set ; } = 0 ;
	}

	/// <summary>
	/// プレゼントBOXの一覧取得送信用構造体
	/// </summary>
	private sealed class cSendPresentInfo
	{
		/// <summary>
		/// Like the title honor types, these properties have private getters, so outside code can
		/// set them but not read them back.
		/// </summary>
		public int user_id{ private get; set ; } = 0 ;
		public int present_group_id{ private get; set ; } = 0 ;
		public int present_message_id{ private get; set ; } = 0 ;
	}

	/// <summary>
	/// 特殊交換所送信用構造体
	/// </summary>
	public sealed class cSendConvertCurrency
	{
		public int user_id = 0 ;
		public int convert_currency_id = 0 ;
	}

	/// <summary>
	/// イベントトーナメント参加送信用構造体
	/// </summary>
	public sealed class cSendTournamentEntry
	{
		/// <summary>
		/// These fields have no initializers, but as ints both still start at 0.
		/// </summary>
		public int user_id;
		public int event_session_id;
	}

	/// <summary>
	/// 車掌曰くスキップ送信用構造体
	/// </summary>
	public sealed class cSendTutorialSkip
	{
		public int user_id { get; set; } = 0 ;
	}


	/// <summary>
	/// 車掌曰く既読情報送信用構造体
	/// </summary>
	public sealed class cSendStoryRead
	{
		public int user_id;
		public int scenario_id;
	}

	/// <summary>
	/// メダル交換所送信用構造体
	/// </summary>
	public sealed class cSendConvartMedal
	{
		/// <summary>
		/// All three fields start at 0. convert_num is stored next to the medal exchange id.
		/// </summary>
		public int user_id = 0 ;
		public int convert_station_medal_id = 0 ;
			public int convert_num = 0 ;
	}

	/// <summary>
	/// イベントプレゼント受取の引数
	/// </summary>
	public sealed class cEventPresentGetList
	{
		/// <summary>
		/// レアリティ
		/// </summary>
		public int rarity { get; set; } = 0 ;

		/// <summary>
		/// 個数
		/// </summary>
		public int num { get; set; } = 0 ;
	}

	/// <summary>
	/// イベントプレゼント受取送信用構造体
	/// </summary>
	public sealed class cSendEventPresentGet
	{
		/// <summary>
		/// ユーザーナンバー
		/// </summary>
		public int user_id { get ; set; } = 0 ;
		/// <summary>
		/// イベントセッションナンバー
		/// </summary>
		public int event_session_id { get ; set; } = 0 ;
		/// <summary>
		/// レベル
		/// </summary>
		public int level { get ; set; } = 0 ;
		/// <summary>
		/// リスト
		/// </summary>
		public cEventPresentGetList[] present_list { get ; set; } = null ;
	}

	/// <summary>
	/// イベントプレゼント一覧取得送信用構造体
	/// </summary>
	public sealed class cPresentDistribution
	{
		/// <summary>
		/// Holds only the user id and the event session id, both starting at 0.
		/// </summary>
		public int user_id { get ; set; } = 0 ;
		public int event_session_id { get ; set; } = 0 ;
	}

	/// <summary>
	/// イベントポイント交換所の交換リストの引数
	/// </summary>
	public sealed partial class cEventPointGetList
	{
		/// <summary>
		/// sub_type starts at 0 until a caller sets it.
		/// </summary>
		public int sub_type { get; set; } = 0 ;
	}
#endregion // 外部公開用送信用構造体
}
