/*
 * Defines, as nested classes of the cServerConnectManager singleton, the data shapes for server
 * responses and saved user state, plus the coroutine that turns one finished request into a single
 * reported outcome. Most classes are plain property bags with snake_case names; many use private
 * setters, so ordinary code can read them but not assign them. cServerConnectItem.Communication
 * runs as a Thread Ninja coroutine. It pre-checks JSON object text for a server error or a master
 * update, then converts the payload and inspects the common cReceiveItem envelope to update server
 * time, day type and resource version. It then queues one outcome in m_pSubjectData and sends it
 * with SendSubject on the Unity main thread.
 */
#define SERVER // サーバ通信分岐(SERVERが定義されていたらサーバ受信)
#define USE_MAH // android

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Library.DesignPattern;
using Library.Common;
using CielaSpike;
using System;
using System.Linq;

    public partial class cServerConnectManager : cSingleton<cServerConnectManager>
    {
        /// <summary>
        /// Common response envelope. Communication recognises it when m_Convert puts an instance at
        /// index 1 of its result, and then reads every property below to pick the outcome of the
        /// request.
        /// </summary>
        public class cReceiveItem
        {
            /// <summary>
            /// Only gates the Day copy. A false Result with Code 1 still ends as a normal finish
            /// unless a version check fires.
            /// </summary>
            public bool Result { get; set; }
            /// <summary>
            /// A value of 1 is the only success code. Any other value is reported as ServerError
            /// before the app, master or resource version checks are looked at.
            /// </summary>
            public int Code { get; set; }
            /// <summary>
            /// Passed as the fourth element of the ServerError payload when Code is not 1.
            /// </summary>
            public int Request { get; set; }
            /// <summary>
            /// Second element of the ServerError payload when Code is not 1.
            /// </summary>
            public string Message { get; set; }
            /// <summary>
            /// Third element of the ServerError payload, right after Message.
            /// </summary>
            public string DebugMessage { get; set; }
            /// <summary>
            /// Compared with the saved LatestMasterVersion. A value of 0 on either side turns the
            /// master-version check off.
            /// </summary>
            public long Version { get; set; }
            /// <summary>
            /// Handed to cSystem.SetServerTime only when non-empty, so an empty Time keeps the
            /// previous server time.
            /// </summary>
            public string Time { get; set; }
            /// <summary>
            /// Copied to cSystem.m_DayType only when Result is true and Day is 0 or more. A
            /// negative value such as -1 leaves the previous day type.
            /// </summary>
            public int Day { get; set; }
            /// <summary>
            /// Compared as text with cSystem.ApplicationVersion first. Only a differing, non-empty
            /// value starts the element-by-element version comparison.
            /// </summary>
            public string AppVersion{ get; set; }
            /// <summary>
            /// Zero means "no resource version sent". Any other value is copied to
            /// AssetBundleMgr.ResourceVersion and also checked against the asset bundle manifest
            /// version.
            /// </summary>
            public long ResVersion { get; set; }
        }

		//通信ユーザー情報
		public sealed class cReceiveUserGetData
		{
			/// <summary>
			/// Same envelope shape as cReceiveItem, but Code is ushort and Version is ulong, and
			/// Day, AppVersion and ResVersion are absent. So Communication's cReceiveItem checks do
			/// not apply to this type.
			/// </summary>
			public bool Result { get; set; }
			public ushort Code { get; set; }
			public int Request { get; set; }
			public string Message { get; set; }
			public string DebugMessage { get; set; }
			public ulong Version { get; set; }
			public string Time { get; set; }
			/// <summary>
			/// Payload of the user-get response. Inside cBodyInfo, the name cUserInfo binds to the
			/// nested class below, not to cServerConnectManager.cUserInfo.
			/// </summary>
			public cBodyInfo Body { get; set; }

			/// <summary>
			/// User-get body. Every property has a private setter, so the body is read-only to
			/// ordinary calling code.
			/// </summary>
			public sealed class cBodyInfo
			{
				public bool LoginBonus { get; private set; }
				public int LoginBonusDay { get; private set; }
				/// <summary>
				/// Typed as the nested cBodyInfo.cUserInfo, whose fields (Coin, RANK, GoldStone,
				/// FreeStone and so on) differ from the outer cUserInfo.
				/// </summary>
				public cUserInfo Userdata { get; private set; }
				/// <summary>
				/// Array of master-ID/count pairs. Its length is whatever the response supplied.
				/// </summary>
				public cItemListInfo[] ItemList { get; private set; }
				public ulong NoticeNo{ get; private set; }
				public string MigrateID{ get; private set; }
				public string MigrateKey{ get; private set; }
				public string IncentiveCode{ get; private set; }
				public int NewMessageCount{ get; private set; }
				/// <summary>
				/// Names are kept exactly as declared, because they may have to match keys in the
				/// response.
				/// </summary>
				public int TurorialEnchance{ get; private set; }
				public int TutorialEleboard{ get; private set; }
                /// <summary>
                /// Stamina snapshot. Its property names are lower/snake case, unlike the PascalCase
                /// names of its siblings.
                /// </summary>
                public cStaminaInfo Stamina { get; private set; }

				/// <summary>
				/// Nested user record for the user-get body. It is distinct from the outer
				/// cServerConnectManager.cUserInfo even though both share the name.
				/// </summary>
				public sealed class cUserInfo
				{
					public string UserName { get; private set; }
					public uint Coin { get; private set; }
					public uint RANK { get; private set; }
					public int GoldStone { get; private set; }
					/// <summary>
					/// Declared as ushort, so it holds values from 0 to 65535, unlike GoldStone,
					/// which is int.
					/// </summary>
					public ushort FreeStone { get; private set; }
					public uint PlayQuestId { get; private set; }
					public int EXP { get; private set; }
					public int DeckID { get; private set; }
					public int Tutorial { get; private set; }
					public int MaxEquipItem { get; private set; }
					/// <summary>
					/// Kept as a string. No date parsing happens here.
					/// </summary>
					public string Birthday{ get; private set; }
				}

                /// <summary>
                /// Stamina state inside the user-get body.
                /// </summary>
                public sealed class cStaminaInfo 
                {
                    public uint stamina { get; private set; }
                    /// <summary>
                    /// Timestamp kept as a raw string.
                    /// </summary>
                    public string consume_stamina_at { get; private set; }
                    public uint recovery_stamina { get; private set; }
                }

				/// <summary>
				/// One owned-item entry pairing a master ID with a count.
				/// </summary>
				public sealed class cItemListInfo
				{
					public uint MasterID { get; private set; }
					public int Count { get; private set; }
				}
			}
		}

		/// <summary>
		/// Envelope for helper information, holding one user and one train entry in Body.
		/// </summary>
		public sealed class cReceiveHelperInfo
		{
			public bool Result { get; set; }
			public int Code { get; set; }
			public int Request { get; set; }
			public string Message { get; set; }
			public string DebugMessage { get; set; }
			public ulong Version { get; set; }
			public string Time { get; set; }
			public cBodyInfo Body { get; set; }

			/// <summary>
			/// Helper body. The nested cUserInfo here again shadows the outer
			/// cServerConnectManager.cUserInfo inside this class.
			/// </summary>
			public sealed class cBodyInfo
			{
				public cUserInfo UserData { get; private set; }
				public cTrainInfo TrainData { get; private set; }

				public sealed class cUserInfo
				{
					/// <summary>
					/// ulong here, while cTrainInfo.UniqueID below is long, so the two IDs are not
					/// directly interchangeable without a cast.
					/// </summary>
					public ulong UniqueID { get; private set; }
					public int RANK { get; private set; }
					public string UserName { get; private set; }
					/// <summary>
					/// Login time kept as a raw string.
					/// </summary>
					public string loginTime { get; private set; }
				}

				/// <summary>
				/// Train entry paired with the helper user.
				/// </summary>
				public sealed class cTrainInfo
				{
					public long UniqueID { get; private set; }
					public int TrainID { get; private set; }
				}
			}
		}
        
        /// <summary>
        /// Summary user record with public setters throughout. friend_point and
        /// resource_force_repair at the end are plain fields, so reflection that lists only
        /// properties will not see them.
        /// </summary>
        public class cUserInfo
        {
            // まとめ情報

            public int user_id { get; set; }
            /// <summary>
            /// All members from here on can be assigned freely by calling code, unlike most other
            /// classes in this file.
            /// </summary>
            public string nickname { get; set; }
            public int user_rank { get; set; }
            public int avatar_head { get; set; }
            public int avatar_face { get; set; }
            public int mileage { get; set; }
            public int next_mileage { get; set; }
            public int prev_mileage { get; set; }
            /// <summary>
            /// stamina, stamina_max and stamina_end_time together describe the current and maximum
            /// stamina and the end time as a string.
            /// </summary>
            public int stamina { get; set; }
            public int stamina_max { get; set; }
            public string stamina_end_time { get; set; }
            public int deck_id { get; set; }
            public int friend_num { get; set; }
            public int friend_max_num { get; set; }
            /// <summary>
            /// coin and the three icoca counters are separate ints. Nothing here keeps icoca equal
            /// to payment_icoca plus free_icoca.
            /// </summary>
            public int coin { get; set; }
            public int icoca { get; set; }
            public int payment_icoca { get; set; }
            public int free_icoca { get; set; }
            public int rout_flag { get; set; }
            /// <summary>
            /// Held as a string, unlike the numeric IDs around it.
            /// </summary>
            public string term_id { get; set; }
            public int os_type { get; set; }
            /// <summary>
            /// Held as a string.
            /// </summary>
            public string takeover_code { get; set; }
            public int storage_max { get; set; }
            public int master_title_id { get; set; }
            public int agreement_flag { get; set; }
            public int rank_type { get; set; }
            public int area_type { get; set; }
            /// <summary>
            /// Public field, not a property.
            /// </summary>
            public int friend_point;
            /// <summary>
            /// Public field, not a property, as in cUserUpdateInfo.
            /// </summary>
            public int resource_force_repair;

        }

        /// <summary>
        /// Update-side twin of cUserInfo. It lacks user_id, payment_icoca, takeover_code,
        /// storage_max, rank_type and friend_point, so copying between the two must skip those.
        /// </summary>
        public class cUserUpdateInfo
        {
            /// <summary>
            /// Every member except the final field is a property with a public setter.
            /// </summary>
            public string nickname { get; set; }
            public int user_rank { get; set; }
            public int avatar_head { get; set; }
            public int avatar_face { get; set; }
            public int mileage { get; set; }
            public int next_mileage { get; set; }
            public int prev_mileage { get; set; }
            public int stamina { get; set; }
            public int stamina_max { get; set; }
            /// <summary>
            /// Kept as a string, as in cUserInfo.
            /// </summary>
            public string stamina_end_time { get; set; }
            public int deck_id { get; set; }
            public int friend_num { get; set; }
            public int friend_max_num { get; set; }
            public int coin { get; set; }
            public int icoca { get; set; }
            /// <summary>
            /// Only free_icoca appears here, with no payment_icoca counterpart.
            /// </summary>
            public int free_icoca { get; set; }
            public int rout_flag { get; set; }
            public string term_id { get; set; }
            public int os_type { get; set; }
            public int master_title_id { get; set; }
            public int agreement_flag { get; set; }
            public int area_type { get; set; }
            /// <summary>
            /// Public field, matching the field of the same name in cUserInfo.
            /// </summary>
            public int resource_force_repair;
        }

        /// <summary>
        /// News entry as listed. Timestamps and param stay as raw strings.
        /// </summary>
        public class cNewsData
        {
            /// <summary>
            /// All properties here have private setters.
            /// </summary>
            public int id { get; private set; }
            public int category { get; private set; }
            public int view_type { get; private set; }
            public string information_title { get; private set; }
            public string information_url { get; private set; }
            public string start_at { get; private set; }
            /// <summary>
            /// Opaque string passed through unchanged by this class.
            /// </summary>
            public string param { get; private set; }
            public string created_at { get; private set; }
            public string updated_at { get; private set; }
        }

        /// <summary>
        /// Saved news entry. Only read_flag is a public field, so it is the one member ordinary
        /// code can change after loading.
        /// </summary>
        public class cNewsSaveData
        {
            public int news_id { get; private set; }                        // お知らせID
            public int news_category { get; private set; }                  // お知らせカテゴリ
            public string news_text { get; private set; }                   // お知らせ本文
            public string news_start_date { get; private set; }             // お知らせ公開日時
            /// <summary>
            /// Public field, so it can be set directly, for example when an entry is marked read.
            /// </summary>
            public int read_flag;                                           // お知らせ既読フラグ
            public string news_url { get; private set; }                    // url
            public string param { get; private set; }						//パラメーター

        }

        /// <summary>
        /// Saved present-box entry. Only presentList_onToggle has a public setter, so UI toggle
        /// state can change while the server data stays read-only.
        /// </summary>
        public class cPresentSaveData
        {
            public int present_box_id { get; private set; }
            public int present_item_type { get; private set; }
            public int present_item_id { get; private set; }
            public int present_item_num { get; private set; }
            public int present_message_id { get; private set; }
            public string  text { get; private set; }
            /// <summary>
            /// Flags such as new_flag and receive_flag are ints, not bools.
            /// </summary>
            public int  new_flag { get; private set; }
            public string  receive_date { get; private set; }
            public int  receive_flag { get; private set; }
            /// <summary>
            /// Kept as a raw string.
            /// </summary>
            public string expire_date { get; private set; }
            /// <summary>
            /// The only settable member of this class.
            /// </summary>
            public bool presentList_onToggle { get; set; }
        }


        /// <summary>
        /// ランキングデータ
        /// </summary>
        public class cRankingData : ITitleHonorLoadable
        {
            /// <summary>順位</summary>
            public int rank { get; private set; }
            /// <summary>ユーザーランク</summary>
            public int user_rank { get; private set; }
            /// <summary>ユーザー名</summary>
            public string name { get; private set; }
            /// <summary>里程</summary>
            public int mileage { get; private set; }
            /// <summary>点数</summary>
            public int point { get; private set; }
            /// <summary>表情アバター</summary>
            public int avatar_face { get; private set; }
            /// <summary>顔アバター</summary>
            public int avatar_head { get; private set; }
            /// <summary>ユーザーID</summary>
            public int user_id { get; private set; }
            /// <summary>称号ID</summary>
            public int master_title_id { get; private set; }
            /// <summary>タイプ</summary>
            public int type { get; private set; }
            /// <summary>称号データ取得</summary>
            public cTitleHonorData TitleHonor { get { return cSystem.DatabaseMgr.GetTitleHonorData(master_title_id); } }
        }

        /// <summary>
        /// アバター所持情報構造体
        /// </summary>
        public class cAvatarSaveData
        {
            /// <summary>
            /// Saved avatar ownership entry. avatar_type and avatar_id together identify the
            /// avatar.
            /// </summary>
            public int avatar_id { get; private set; }
            /// <summary>
            /// Int type code paired with avatar_id.
            /// </summary>
            public int avatar_type { get; private set; }
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int new_flag { get; private set; }
            /// <summary>
            /// Timestamps are raw strings.
            /// </summary>
            public string created_at { get; private set; }
            /// <summary>
            /// Raw string, like created_at.
            /// </summary>
            public string updated_at { get; private set; }
        }

        /// <summary>
        /// Avatar shop listing. It carries cost_first as well as cost, and a start/end window as
        /// strings.
        /// </summary>
        public class cAvatarShopData
        {
            /// <summary>
            /// Shop row id, separate from avatar_id.
            /// </summary>
            public int id { get; private set; }
            public string shop_avatar_name { get; private set; }
            public string shop_avatar_description{ get; private set; }
            public int avatar_type { get; private set; }
            public int avatar_id { get; private set; }
            /// <summary>
            /// cost_type chooses which currency the cost values use.
            /// </summary>
            public int cost_type { get; private set; }
            /// <summary>
            /// Held separately from cost on the next line.
            /// </summary>
            public int cost_first { get; private set; }
            public int cost { get; private set; }
            public int quantity { get; private set; }
            /// <summary>
            /// Sale window bounds are raw strings. No range check is done here.
            /// </summary>
            public string start_at { get; private set; }
            /// <summary>
            /// Raw string end bound.
            /// </summary>
            public string end_at { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string created_at { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string updated_at { get; private set; }
        }
        /// <summary>
        /// Friend-list entry.
        /// </summary>
        public class cFriendData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int friend_user_id { get; private set; }                 // ユーザーID
            public string friend_name { get; private set; }                 // ユーザー名
            public int friend_rank { get; private set; }                    // ユーザーランク
            public int avatar_face { get; private set; }                    // 表情アバターID
            public int avatar_head { get; private set; }                    // 顔アバターID
            /// <summary>
            /// Int state code.
            /// </summary>
            public int friend_state { get; private set; }                   // フレンド申請状態
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int new_flag { get; private set; }                       // 新規取得フラグ
            /// <summary>
            /// Kept as a raw string.
            /// </summary>
            public string last_login_date { get; private set; }             // 前回ログイン時間
        }

        /// <summary>
        /// Reward entry with the same layout as cPresentSaveData, but named item_*, plus item_name
        /// and without the toggle member.
        /// </summary>
        public class cRewardData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int present_box_id { get; private set; }        // プレゼントボックスID
            public int item_type { get; private set; }        // アイテム種別
            public int item_id { get; private set; }        // アイテムID
            public string item_name { get; private set; }        // アイテム名
            public int item_num { get; private set; }        // プレゼントアイテム個数
            public int message_id { get; private set; }        // メッセージID
            public string text { get; private set; }        // テキスト
            public int new_flag { get; private set; }        // new表示フラグ
            /// <summary>
            /// Dates stay as raw strings.
            /// </summary>
            public string receive_date { get; private set; }        // 受取日
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int receive_flag { get; private set; }        // 受取済みフラグ
            /// <summary>
            /// Raw string expiry.
            /// </summary>
            public string expire_date { get; private set; }        // 有効期限

        }

        /// <summary>
        /// Present line with public setters, so calling code can build or edit instances.
        /// </summary>
        public class cPresent_data
        {
            /// <summary>
            /// Int rarity code.
            /// </summary>
            public int rarity { get; set; } // レアリティ
            /// <summary>
            /// Holds either an item ID or a card ID, depending on item_type.
            /// </summary>
            public int item_id { get; set; } // アイテム/カードID
            /// <summary>
            /// Says what item_id refers to.
            /// </summary>
            public int item_type { get; set; } // アイテム種別
            /// <summary>
            /// Quantity for this entry.
            /// </summary>
            public int item_num { get; set; } // 枚数
        }

        /// <summary>
        /// Challenge mission level definition, with a window and three recurrence fields (day_type,
        /// week_flag, month_day).
        /// </summary>
        public class cChallengeMissionLevelData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int id { get; private set; }
            public int challenge_mission_level { get; private set; }
            public string challenge_mission_name { get; private set; }
            public int need_rank { get; private set; }
            public string challenge_mission_description { get; private set; }
            /// <summary>
            /// Window bounds are raw strings.
            /// </summary>
            public string start_at { get; private set; }
            public string end_at { get; private set; }
            /// <summary>
            /// day_type, week_flag and month_day are ints describing recurrence.
            /// </summary>
            public int day_type { get; private set; }
            public int week_flag { get; private set; }
            public int month_day { get; private set; }
            public int mission_category { get; private set; }
            public int challenge_mission_menu { get; private set; }
            public string created_at { get; private set; }
            /// <summary>
            /// Spelled update_at here, unlike updated_at in the other classes.
            /// </summary>
            public string update_at { get; private set; }
        }

        /// <summary>
        /// Saved challenge mission progress with three separate clear-condition flags.
        /// </summary>
        public class cChallengeMissionSaveData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int challenge_mission_id { get; private set; }
            public int challenge_mission_level_id { get; private set; }
            public int challenge_mission_status { get; private set; }
            /// <summary>
            /// Three numbered int flags, one per clear condition.
            /// </summary>
            public int clear_condition_flag_1 { get; private set; }
            /// <summary>
            /// Second clear-condition flag.
            /// </summary>
            public int clear_condition_flag_2 { get; private set; }
            /// <summary>
            /// Third clear-condition flag.
            /// </summary>
            public int clear_condition_flag_3 { get; private set; }
        }

        /// <summary>
        /// Daily mission definition with clear and refresh rules.
        /// </summary>
        public class cDailyMissionData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int id { get; private set; }
            public string daily_mission_name { get; private set; }
            public string daily_mission_description { get; private set; }
            /// <summary>
            /// clear_condition_type and clear_condition_cost together set the clear requirement.
            /// </summary>
            public int clear_condition_type { get; private set; }
            public int clear_condition_cost { get; private set; }
            /// <summary>
            /// IDs of the reward present and its message.
            /// </summary>
            public int clear_reward_present_id { get; private set; }
            /// <summary>
            /// Message ID paired with clear_reward_present_id.
            /// </summary>
            public int clear_reward_message_id { get; private set; }
            /// <summary>
            /// refresh_type, refresh_week_flag and refresh_month_day are ints describing the
            /// refresh schedule.
            /// </summary>
            public int refresh_type { get; private set; }
            public int refresh_week_flag { get; private set; }
            public int refresh_month_day { get; private set; }
            /// <summary>
            /// Raw string bounds.
            /// </summary>
            public string start_at { get; private set; }
            /// <summary>
            /// Raw string end bound.
            /// </summary>
            public string end_at { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string created_at { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string updated_at { get; private set; }
        }

        /// <summary>
        /// Saved daily mission progress.
        /// </summary>
        public class cDailyMissionSaveData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int id { get; private set; }
            public int daily_mission_id { get; private set; }
            /// <summary>
            /// Reward status and mission status are tracked separately.
            /// </summary>
            public int daily_mission_reward_status { get; private set; }
            /// <summary>
            /// Status code for the mission itself.
            /// </summary>
            public int daily_mission_status { get; private set; }
            /// <summary>
            /// Current progress value.
            /// </summary>
            public int daily_mission_value { get; private set; }
        }

        /// <summary>
        /// Deck with public setters. train_card_ids is an array reference whose length is not
        /// limited here.
        /// </summary>
        public class cDeckSaveData
        {
            /// <summary>
            /// Deck identifier.
            /// </summary>
            public int deck_id { get; set; }
            /// <summary>
            /// Array of card IDs in deck order.
            /// </summary>
            public int[] train_card_ids { get; set; }
        }

        /// <summary>
        /// Saved station-visit record.
        /// </summary>
        public class cUserTravelledStationSaveData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int user_id { get; private set; }
            public int station_id { get; private set; }
            /// <summary>
            /// Int status code.
            /// </summary>
            public int station_master_challenge_status { get; private set; }
            /// <summary>
            /// Kept as a raw string.
            /// </summary>
            public string station_master_challenge_first_clear_date { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string created_at { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string updated_at { get; private set; }
        }
        /// <summary>
        /// Saved user item stack.
        /// </summary>
        public class cUserItemsSaveData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int user_id { get; private set; }
            /// <summary>
            /// item_type and item_id together identify the item.
            /// </summary>
            public int item_type { get; private set; }
            /// <summary>
            /// Paired with item_type.
            /// </summary>
            public int item_id { get; private set; }
            /// <summary>
            /// Stack size.
            /// </summary>
            public int quantity { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string created_at { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string updated_at { get; private set; }
        }
        
        /// <summary>
        /// Owned train card. user_train_card_id identifies the owned copy, while train_card_id is
        /// the card kind.
        /// </summary>
        public class cTrainCardSaveData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int user_train_card_id { get; private set; }
            public int train_card_id { get; private set; }
            /// <summary>
            /// Int rank of this owned copy.
            /// </summary>
            public int rank { get; private set; }
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int new_flag { get; private set; }
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int deck_flag { get; private set; }
            /// <summary>
            /// Raw string date.
            /// </summary>
            public string get_date { get; private set; }
        }

        /// <summary>
        /// Card entry from a gacha result.
        /// </summary>
        public class cGachaCardData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int card_id { get; private set; }
            /// <summary>
            /// Deck this card belongs to.
            /// </summary>
            public int deck_id { get; private set; }
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int favorite_flag { get; private set; }
            /// <summary>
            /// Sleeve ID for the card.
            /// </summary>
            public int sleeve_id { get; private set; }
            /// <summary>
            /// Same name as str_step in cTrainCardData.
            /// </summary>
            public int str_step { get; private set; }
        }

        /// <summary>
        /// Item shop listing, shaped like cAvatarShopData but with item_id in place of the avatar
        /// type and ID.
        /// </summary>
        public class cShopData
        {
            /// <summary>
            /// Shop row id, separate from item_id.
            /// </summary>
            public int id { get; private set; }
            public string shop_item_name { get; private set; }
            public string shop_item_description { get; private set; }
            public int item_id { get; private set; }
            /// <summary>
            /// cost_type chooses which currency the cost values use.
            /// </summary>
            public int cost_type { get; private set; }
            /// <summary>
            /// Held separately from cost.
            /// </summary>
            public int cost_first { get; private set; }
            public int cost { get; private set; }
            public int quantity { get; private set; }
            /// <summary>
            /// Raw string bounds.
            /// </summary>
            public string start_at { get; private set; }
            /// <summary>
            /// Raw string end bound.
            /// </summary>
            public string end_at { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string created_at { get; private set; }
            /// <summary>
            /// Raw string timestamp.
            /// </summary>
            public string updated_at { get; private set; }
        }

        /// <summary>
        /// Purchasable product. Contents appear twice: as the item_data array (public setter) and
        /// as ten numbered id/type/quantity field triplets. Nothing here keeps the two in sync.
        /// </summary>
        public class PaymentInfo
        {
            /// <summary>
            /// product_id is a string, unlike most IDs in this file.
            /// </summary>
            public string product_id { get; private set; }
            public string name { get; private set; }
            public string description { get; private set; }
            public int quantity { get; private set; }
            public int bonus_quantity { get; private set; }
            public int coin { get; private set; }
            /// <summary>
            /// The only property here with a public setter.
            /// </summary>
            public citem_data[] item_data { get; set; }
            /// <summary>
            /// Int price.
            /// </summary>
            public int price { get; private set; }
            /// <summary>
            /// Int ordering value.
            /// </summary>
            public int priority { get; private set; }
            public string icon_name { get; private set; }
            /// <summary>
            /// Int count for the product.
            /// </summary>
            public int product_num { get; private set; }
            /// <summary>
            /// Triplet 1 of 10. Each triplet is a public field group: item_id_N, item_type_N and
            /// item_quantity_N.
            /// </summary>
            public int item_id_1;
            /// <summary>
            /// Type code for triplet 1.
            /// </summary>
            public int item_type_1;
            /// <summary>
            /// Quantity for triplet 1.
            /// </summary>
            public int item_quantity_1;

            /// <summary>
            /// Triplet 2.
            /// </summary>
            public int item_id_2;
            /// <summary>
            /// Type code for triplet 2.
            /// </summary>
            public int item_type_2;
            /// <summary>
            /// Quantity for triplet 2.
            /// </summary>
            public int item_quantity_2;

            /// <summary>
            /// Triplet 3.
            /// </summary>
            public int item_id_3;
            /// <summary>
            /// Type code for triplet 3.
            /// </summary>
            public int item_type_3;
            /// <summary>
            /// Quantity for triplet 3.
            /// </summary>
            public int item_quantity_3;

            /// <summary>
            /// Triplet 4.
            /// </summary>
            public int item_id_4;
            /// <summary>
            /// Type code for triplet 4.
            /// </summary>
            public int item_type_4;
            /// <summary>
            /// Quantity for triplet 4.
            /// </summary>
            public int item_quantity_4;

            /// <summary>
            /// Triplet 5.
            /// </summary>
            public int item_id_5;
            /// <summary>
            /// Type code for triplet 5.
            /// </summary>
            public int item_type_5;
            /// <summary>
            /// Quantity for triplet 5.
            /// </summary>
            public int item_quantity_5;

            /// <summary>
            /// Triplet 6.
            /// </summary>
            public int item_id_6;
            /// <summary>
            /// Type code for triplet 6.
            /// </summary>
            public int item_type_6;
            /// <summary>
            /// Quantity for triplet 6.
            /// </summary>
            public int item_quantity_6;

            /// <summary>
            /// Triplet 7.
            /// </summary>
            public int item_id_7;
            /// <summary>
            /// Type code for triplet 7.
            /// </summary>
            public int item_type_7;
            /// <summary>
            /// Quantity for triplet 7.
            /// </summary>
            public int item_quantity_7;

            /// <summary>
            /// Triplet 8.
            /// </summary>
            public int item_id_8;
            /// <summary>
            /// Type code for triplet 8.
            /// </summary>
            public int item_type_8;
            /// <summary>
            /// Quantity for triplet 8.
            /// </summary>
            public int item_quantity_8;

            /// <summary>
            /// Triplet 9.
            /// </summary>
            public int item_id_9;
            /// <summary>
            /// Type code for triplet 9.
            /// </summary>
            public int item_type_9;
            /// <summary>
            /// Quantity for triplet 9.
            /// </summary>
            public int item_quantity_9;

            /// <summary>
            /// Triplet 10, the last. Adding an eleventh would need new fields, not a bigger index.
            /// </summary>
            public int item_id_10;
            /// <summary>
            /// Type code for triplet 10.
            /// </summary>
            public int item_type_10;
            /// <summary>
            /// Quantity for triplet 10.
            /// </summary>
            public int item_quantity_10;
        }

        /// <summary>
        /// Saved station challenge state.
        /// </summary>
        public class cStationChallengeSaveData
        {
            /// <summary>
            /// All properties below have private setters.
            /// </summary>
            public int station_id { get; private set; }
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int challenge_flag { get; private set; }
            /// <summary>
            /// Raw string date.
            /// </summary>
            public string challenge_date { get; private set; }
        }
        
        /// <summary>
        /// 列車カードデータ
        /// </summary>
        public class cTrainCardData
        {
            /// <summary>
            /// All properties have public setters. The ID lists (vehicle_district_ids,
            /// stop_station_ids, via_station_ids and the relay_* lists) are single strings, so any
            /// splitting happens outside this class.
            /// </summary>
            public int id { get; set; }						//ID
            /// <summary>
            /// Card ID, separate from the row id above.
            /// </summary>
            public int card_id { get; set; }				//カードID
            /// <summary>
            /// str_step and next_str_step pair the current step with the following one.
            /// </summary>
            public int str_step { get; set; }
            /// <summary>
            /// Card name text.
            /// </summary>
            public string card_name { get; set; }
            /// <summary>
            /// Kana reading of the name.
            /// </summary>
            public string card_name_kana { get; set; }
            /// <summary>
            /// Description text.
            /// </summary>
            public string card_description { get; set; }
            /// <summary>
            /// Prefecture ID.
            /// </summary>
            public int prefecture_id { get; set; }
            /// <summary>
            /// String list of IDs.
            /// </summary>
            public string vehicle_district_ids { get; set; }
            /// <summary>
            /// Diagram ID.
            /// </summary>
            public int diagram_id { get; set; }
            /// <summary>
            /// String list of station IDs.
            /// </summary>
            public string stop_station_ids { get; set; }
            /// <summary>
            /// String list of station IDs.
            /// </summary>
            public string via_station_ids { get; set; }
            /// <summary>
            /// Int card type code.
            /// </summary>
            public int card_type { get; set; }
            /// <summary>
            /// Paired with str_step.
            /// </summary>
            public int next_str_step { get; set; }
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int dmu_flag { get; set; }
            /// <summary>
            /// ecost and fcost are separate int costs.
            /// </summary>
            public int ecost { get; set; }
            /// <summary>
            /// Second int cost.
            /// </summary>
            public int fcost { get; set; }
            /// <summary>
            /// Maximum roulette value.
            /// </summary>
            public int roulette_max_value { get; set; }
            /// <summary>
            /// str_item_id and str_item_quantity pair an item with its quantity.
            /// </summary>
            public int str_item_id { get; set; }
            /// <summary>
            /// Quantity for str_item_id.
            /// </summary>
            public int str_item_quantity { get; set; }
            /// <summary>
            /// str_card_type and str_card_id pair a card type with a card.
            /// </summary>
            public int str_card_type { get; set; }
            /// <summary>
            /// Card ID paired with str_card_type.
            /// </summary>
            public int str_card_id { get; set; }
            /// <summary>
            /// Coin quantity.
            /// </summary>
            public int str_coin_quantity { get; set; }
            /// <summary>
            /// sale_flag is an int flag, paired with sale_price.
            /// </summary>
            public int sale_flag { get; set; }
            /// <summary>
            /// Sale price.
            /// </summary>
            public int sale_price { get; set; }
            /// <summary>
            /// from_station_id and to_station_id are single ints, unlike the string ID lists above.
            /// </summary>
            public int from_station_id { get; set; }
            /// <summary>
            /// Destination station ID.
            /// </summary>
            public int to_station_id { get; set; }
            /// <summary>
            /// Model name text.
            /// </summary>
            public string model_name { get; set; }
            /// <summary>
            /// Skill ID.
            /// </summary>
            public int skill_id { get; set; }
            /// <summary>
            /// Card back image ID.
            /// </summary>
            public int card_back_image_id { get; set; }
            /// <summary>
            /// Via image ID.
            /// </summary>
            public int via_image_id { get; set; }
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int is_legend { get; set; }
            /// <summary>
            /// Relay values are parallel strings: relay_station_ids, relay_model_names and
            /// relay_card_types.
            /// </summary>
            public string relay_station_ids { get; set; }
            /// <summary>
            /// Parallel to relay_station_ids.
            /// </summary>
            public string relay_model_names { get; set; }
            /// <summary>
            /// Parallel to relay_station_ids.
            /// </summary>
            public string relay_card_types { get; set; }
        }

        /// <summary>
        /// 駅情報
        /// </summary>
        public class cStationData
        {
            /// <summary>
            /// Station row with public setters. routes_ids and next_station_id1 to next_station_id4
            /// are strings, while the event IDs are numbered int triplets.
            /// </summary>
            public int id { get; set; }							//ID	
            /// <summary>
            /// Prefecture ID.
            /// </summary>
            public int prefecture_id { get; set; }
            /// <summary>
            /// Station name text.
            /// </summary>
            public string station_name { get; set; }
            /// <summary>
            /// Kana reading.
            /// </summary>
            public string station_name_kana { get; set; }
            /// <summary>
            /// Romanised name.
            /// </summary>
            public string station_name_roman { get; set; }
            /// <summary>
            /// String list of route IDs.
            /// </summary>
            public string routes_ids { get; set; }
            /// <summary>
            /// map_* and route_* coordinates are ints.
            /// </summary>
            public int map_coordinate_x { get; set; }
            /// <summary>
            /// Paired with map_coordinate_x.
            /// </summary>
            public int map_coordinate_y { get; set; }
            /// <summary>
            /// Route coordinate, an int.
            /// </summary>
            public int route_coordinate_x { get; set; }
            /// <summary>
            /// Paired with route_coordinate_x.
            /// </summary>
            public int route_coordinate_y { get; set; }
            /// <summary>
            /// GPS coordinates are doubles.
            /// </summary>
            public double gps_coordinate_x { get; set; }
            /// <summary>
            /// Paired with gps_coordinate_x.
            /// </summary>
            public double gps_coordinate_y { get; set; }
            /// <summary>
            /// Int range value used alongside the GPS coordinates.
            /// </summary>
            public int gps_range { get; set; }
            /// <summary>
            /// Int move type code.
            /// </summary>
            public int move_type { get; set; }
            /// <summary>
            /// A string here, while cEventData.event_type is an int.
            /// </summary>
            public string event_type { get; set; }
            /// <summary>
            /// Information text.
            /// </summary>
            public string station_information { get; set; }
            /// <summary>
            /// Three normal, three block and three gambling event IDs, numbered 1 to 3.
            /// </summary>
            public int normal_event_id1 { get; set; }
            /// <summary>
            /// Second normal event ID.
            /// </summary>
            public int normal_event_id2 { get; set; }
            /// <summary>
            /// Third normal event ID.
            /// </summary>
            public int normal_event_id3 { get; set; }
            /// <summary>
            /// First block event ID.
            /// </summary>
            public int block_event_id1 { get; set; }
            /// <summary>
            /// Second block event ID.
            /// </summary>
            public int block_event_id2 { get; set; }
            /// <summary>
            /// Third block event ID.
            /// </summary>
            public int block_event_id3 { get; set; }
            /// <summary>
            /// First gambling event ID.
            /// </summary>
            public int gambling_event_id1 { get; set; }
            /// <summary>
            /// Second gambling event ID.
            /// </summary>
            public int gambling_event_id2 { get; set; }
            /// <summary>
            /// Third gambling event ID.
            /// </summary>
            public int gambling_event_id3 { get; set; }
            /// <summary>
            /// Up to four next-station slots, each held as a string, unlike the int IDs elsewhere.
            /// </summary>
            public string next_station_id1 { get; set; }
            /// <summary>
            /// Second next-station slot.
            /// </summary>
            public string next_station_id2 { get; set; }
            /// <summary>
            /// Third next-station slot.
            /// </summary>
            public string next_station_id3 { get; set; }
            /// <summary>
            /// Fourth next-station slot.
            /// </summary>
            public string next_station_id4 { get; set; }
            /// <summary>
            /// Model name text.
            /// </summary>
            public string train_model_name { get; set; }
            /// <summary>
            /// Int value.
            /// </summary>
            public int com_move { get; set; }
            /// <summary>
            /// Int flag, not a bool.
            /// </summary>
            public int map_display_flag { get; set; }
            /// <summary>
            /// Int flag, paired with signboard_color.
            /// </summary>
            public int signboard_flag { get; set; }
            /// <summary>
            /// Colour kept as a string.
            /// </summary>
            public string signboard_color { get; set; }
        }

        /// <summary>
        /// 路線情報
        /// </summary>
        public class cRouteData
        {
            /// <summary>
            /// Route row with public setters.
            /// </summary>
            public int id { get; set; }							//ID			
            public string route_name { get; set; }				//路線名		
            public int route_image_id { get; set; }				//路線画像ID	
            public int train_id1 { get; set; }					//列車ID_1	
            public int train_id2 { get; set; }					//列車ID_2	
            public int start_station_id { get; set; }			//始発駅ID	
            public int stop_station_id { get; set; }			//終着駅ID	
            /// <summary>
            /// Unlike start_station_id and stop_station_id, this list of stops is a single string.
            /// </summary>
            public string stop_station_ids { get; set; }		//立ち寄り駅ID	
            public int complete_score { get; set; }				//路線完成得点	
            public int route_search { get; set; }				//路線検索用	
            public int map_display_flag { get; set; }			//路線図表示判定用フラグ	
            public int map_coordinate_x { get; set; }			//X座標	
            public int map_coordinate_y { get; set; }			//Y座標	
            /// <summary>
            /// Colour kept as a string.
            /// </summary>
            public string route_color { get; set; }				//路線色	
        }

        /// <summary>
        /// イベント情報構造体
        /// </summary>
        public class cEventData
        {
            /// <summary>
            /// Event row with public setters.
            /// </summary>
            public int id { get; set; }							//ID
            public int event_type { get; set; }					// イベント種別
            public int event_image_id { get; set; }				// イベント用画像ID
            public int card_flag { get; set; }					// NPC情報取得可能フラグ
            public int serif_id { get; set; }					// 汎用固定セリフ
            public int exclusive_flag { get; set; }				// 固有セリフ
            public int event_rank { get; set; }					// レアリティ
            public string event_description { get; set; }		// 文章
            public string event_effect_description { get; set; }	// イベント効果説明
            public int event_effect_type { get; set; }			// イベント効果種別
            /// <summary>
            /// Two numbered int values qualify event_effect_type.
            /// </summary>
            public int event_effect_value1 { get; set; }			// イベント効果値1
            /// <summary>
            /// Second value for event_effect_type.
            /// </summary>
            public int event_effect_value2 { get; set; }			// イベント効果値2
        }

        /// <summary>駅攻略データ</summary>
        public partial class cStationChallengeData
        {
            /// <summary>
            /// Station challenge identifier, read-only to ordinary callers.
            /// </summary>
            public int id { get; private set; }
        }

        /// <summary>サーバー情報取得機能</summary>
        private sealed partial class cServerConnectItem : cMonoBehaviourEx
        {
            /// <summary>
            /// Handles one completed request. Pre-checks run on the worker thread and may end early
            /// with ServerError or MasterUpdate. Otherwise the code switches to the Unity thread,
            /// converts the payload through m_Convert, applies cReceiveItem side effects and queues
            /// exactly one outcome. Every path calls SendSubject once on the Unity thread and then
            /// jumps back. On every path except an exception error code, m_ConnectionFinished ends
            /// up true.
            /// </summary>
            public IEnumerator Communication(string text, eConnectType type, byte[] bytes, AssetBundle assetBundle)
            {
                // Null or empty text, for example a response that carries only bytes or an asset
                // bundle, skips the JSON pre-checks and goes straight to conversion.
                if (!string.IsNullOrEmpty(text))
                {
                    // Only text whose first and last characters are [ and ] or { and } is parsed.
                    // A JSON array parses but fails the IsObject test below, so arrays also go
                    // straight to conversion.
                    if ((text[0] == '[' && text[text.Length - 1] == ']') || (text[0] == '{' && text[text.Length - 1] == '}'))
                    {
                        // Parsing happens on the worker thread. Only the handling of the parsed
                        // data moves to the Unity thread.
                        LitJson.JsonData pData = LitJson.JsonMapper.ToObject(text);

                        // The error and master-update checks need an object, not an array.
                        if ((pData != null) && pData.IsObject)
                        {
                            // A null result means no server error. A non-null result must be
                            // indexable from 0 to 2.
                            var pCheckServerError = m_CheckServerError(pData);

                            if (pCheckServerError != null)
                            {
                                // The payload is m_Type followed by the three entries of the
                                // error-check result (message, debug message, request) and code 0,
                                // in order. Receivers index into this array, so its order must stay
                                // as it is.
                                m_pSubjectData.Add(cnxDefine.eSendType.ServerError, new object[] { m_Type, pCheckServerError[0], pCheckServerError[1], pCheckServerError[2], 0 });

                                // SendSubject must run on the Unity main thread, so control jumps
                                // there and back around it.
                                yield return Ninja.JumpToUnity;

                                // Sends the ServerError queued above before the coroutine ends.
                                SendSubject();

                                yield return Ninja.JumpBack;

                                // Set after returning to the worker thread. The later paths set it
                                // before SendSubject instead.
                                m_ConnectionFinished = true;

                                // Ends the coroutine, so m_Convert never runs for a response
                                // rejected here.
                                yield break;
                            }
                            else
                            {
                                // Reached only when there is no server error, so an error always
                                // takes priority over a master update.
                                var pCheckUpdate = m_CheckMasterUpdate(pData);

                                // m_CheckMasterUpdate returns a bool.
                                if (pCheckUpdate)
                                {
                                    // The second element is the check result and is always true
                                    // here. The later MasterUpdate paths pass false instead.
                                    m_pSubjectData.Add(cnxDefine.eSendType.MasterUpdate, new object[] { m_Type, pCheckUpdate });
                                    yield return Ninja.JumpToUnity;

                                    SendSubject();

                                    yield return Ninja.JumpBack;

                                    // Marks the connection finished after sending, then stops
                                    // without converting.
                                    m_ConnectionFinished = true;

                                    yield break;
                                }
                                // Moves to the Unity thread for m_SetServerDate.
                                yield return Ninja.JumpToUnity;

                                // Runs only for a JSON object that passed both checks above.
                                m_SetServerDate(pData);

                                yield return Ninja.JumpBack;
                            }
                        }
                    }
                }

                // Everything from here to SendSubject runs on the Unity main thread, including
                // m_Convert.
                yield return Ninja.JumpToUnity;

                // m_Convert receives the text, bytes and asset bundle in that order. Index 0 of
                // its result is forwarded as the ConnectFinished payload, and index 1 may hold the
                // cReceiveItem envelope.
                var pConvert = m_Convert(type, new object[] { text, bytes, assetBundle });

                // A null or non-cReceiveItem value at index 1 skips every check below and reports
                // ConnectFinished directly.
                if (pConvert[1] != null && pConvert[1] is cReceiveItem)
                {
                    // From here on, each cReceiveItem check reads this instance.
                    var pReceiveItem = pConvert[1] as cReceiveItem;

                    // These three updates happen before the Code check, so they apply even when
                    // the response is then reported as an error.
                    if( string.IsNullOrEmpty( pReceiveItem.Time ) == false )
                        cSystem.SetServerTime( pReceiveItem.Time );

                    // The Day check keeps a previous value when Day is negative, for example -1.
                    if (pReceiveItem.Result && ( pReceiveItem.Day >= 0 ) )
                        cSystem.m_DayType = pReceiveItem.Day;

                    // Zero means no resource version was sent, so the current value is kept.
                    if (pReceiveItem.ResVersion != 0)
                        cSystem.AssetBundleMgr.ResourceVersion = pReceiveItem.ResVersion;

                    // アプリのバージョンチェック
                    bool isAppUpdate = false;
                    // The version comparison runs only when the texts differ and a scene exists
                    // that is neither cSceneTransition nor cSceneTitle, so those two scenes never
                    // raise AppUpdate.
                    if ( string.IsNullOrEmpty(pReceiveItem.AppVersion) == false && pReceiveItem.AppVersion.Equals( cSystem.ApplicationVersion ) == false
                        && cSystem.SceneCtrl != null && cSystem.SceneCtrl.Scene != null
                        && ( cSystem.SceneCtrl.Scene is cSceneTransition ) == false
                        && ( cSystem.SceneCtrl.Scene is cSceneTitle ) == false )
                    {
                        // アプリのバージョンを数字に変換
                        string []appVerInt = cVersionCheck.ConvertCompareInteger(cSystem.ApplicationVersion);
                        // Both versions become arrays of numeric strings that are compared
                        // position by position.
                        string[] serverVerInt = cVersionCheck.ConvertCompareInteger(pReceiveItem.AppVersion);
                        // Stored whenever the texts differ, even if the loop below finds the
                        // server version is not newer.
                        cSystem.m_serverVersion = pReceiveItem.AppVersion;
                        // アプリのバージョンを各要素ごとに比較する
                        for (int i = 0, imax = Mathf.Min(appVerInt.Length, serverVerInt.Length); i < imax; i++)
                        {
                            // Defaults used when parsing fails, since TryParse also writes 0 to
                            // its out argument on failure.
                            int appValue = 0;
                            int serverValue = 0;
                            // A non-numeric element becomes 0. So comparing server "x" with app
                            // "3" counts as 0 < 3 and stops the loop with no update.
                            int.TryParse(appVerInt[i], out appValue);
                            int.TryParse(serverVerInt[i], out serverValue);
                            
                            // The first unequal position decides. With app [1,2,9] and server
                            // [1,3,0], position 1 gives 3 > 2, so an update is flagged. Extra
                            // trailing elements in the longer array are never compared, so [1,2]
                            // against [1,2,1] flags nothing.
                            if(serverValue > appValue)
                            {
                                // どこかの要素がサーバーの方が大きければアップデートフラグを立てる
                                isAppUpdate = true;
                                // Later positions are ignored once the server is found newer.
                                break;
                            }
                            else if(appValue > serverValue)
                            {
                                //　もしくはアプリの方が大きければここで比較終了
                                break;
                            }
                        }
                    }

                    // Outcomes are checked in a fixed priority: error code, app update, master
                    // version, resource version, then normal finish. Exactly one outcome is queued
                    // per call.
                    if (pReceiveItem.Code != 1)
                    {
                        // Unlike the early pre-check path, this payload carries the real Code as
                        // its last element. The order is type, message, debug message, request,
                        // code.
                        m_pSubjectData.Add(cnxDefine.eSendType.ServerError, new object[] { m_Type, pReceiveItem.Message, pReceiveItem.DebugMessage, pReceiveItem.Request, pReceiveItem.Code });
                        // Raised for every non-1 code, including codes that IsExceptionErrorCode
                        // accepts.
                        m_FailedConnect = true;

                        // For codes that IsExceptionErrorCode accepts, m_FailedConnect is true but
                        // m_ConnectionFinished stays false.
                        if (cSystem.ServerMgr.IsExceptionErrorCode(pReceiveItem.Code) == false)
                        {
                            // Set before SendSubject, unlike the early-return paths.
                            m_ConnectionFinished = true;
                        }
                    }
                    else if (isAppUpdate == true)
                    {
                        // Reached only when Code is 1 and the loop above found a newer server
                        // element. The false flag matches the later MasterUpdate payloads.
                        m_pSubjectData.Add(cnxDefine.eSendType.AppUpdate, new object[] { m_Type, false });
                        // Marks this outcome finished before the final send.
                        m_ConnectionFinished = true;
                    }
                    else if (cSystem.PrefMgr != null && cSystem.PrefMgr.SaveData != null && cSystem.PrefMgr.SaveData.AppVersion != null && 
                             pReceiveItem.Version != cSystem.PrefMgr.SaveData.AppVersion.LatestMasterVersion && 
                             cSystem.PrefMgr.SaveData.AppVersion.LatestMasterVersion != 0 && pReceiveItem.Version != 0 &&
                             ( cSystem.SceneCtrl != null && cSystem.SceneCtrl.Scene != null ) && 
                             ( cSystem.SceneCtrl.Scene is cSceneTransition ) == false &&
                             ( cSystem.SceneCtrl.Scene is cSceneTitle ) == false )
                    {
                        // マスターデータ更新フラグが上がっていたら強制アップデートアラート表示
                        m_pSubjectData.Add(cnxDefine.eSendType.MasterUpdate, new object[] { m_Type, false });
                        // Raised when the response master version differs from the saved one, both
                        // are non-zero, and the scene is neither transition nor title. For
                        // example, 12 against 11 triggers it, while 0 against 11 does not.
                        m_ConnectionFinished = true;
                    }
                    else if (cSystem.DatabaseMgr != null && pReceiveItem.ResVersion != 0 && (long)cSystem.DatabaseMgr.GetAssetBundleManifestVersion() != pReceiveItem.ResVersion && cSystem.DatabaseMgr.GetAssetBundleManifestVersion() != 0 && 
                             ( cSystem.SceneCtrl != null && cSystem.SceneCtrl.Scene != null ) && 
                             ( cSystem.SceneCtrl.Scene is cSceneTransition ) == false &&
                             ( cSystem.SceneCtrl.Scene is cSceneTitle ) == false )
                    {
                        // Same payload as the master-version branch, but triggered by a non-zero
                        // ResVersion that differs from a non-zero asset bundle manifest version.
                        m_pSubjectData.Add(cnxDefine.eSendType.MasterUpdate, new object[] { m_Type, false });
                        // Marks this outcome finished before the final send.
                        m_ConnectionFinished = true;
                    }
                    else
                    {
                        // Normal success. Only the converted result at index 0 is forwarded,
                        // without m_Type.
                        m_pSubjectData.Add(cnxDefine.eSendType.ConnectFinished, new object[] { pConvert[0] });
                        // Marks the normal finish before the final send.
                        m_ConnectionFinished = true;
                    }
                }
                else
                {
                    // Same payload as the success branch, used when no cReceiveItem envelope was
                    // produced.
                    m_pSubjectData.Add(cnxDefine.eSendType.ConnectFinished, new object[] { pConvert[0] });
                    // Marks the finish for a result without an envelope.
                    m_ConnectionFinished = true;
                }

                // Runs once for whichever branch above queued an outcome, while still on the Unity
                // thread.
                SendSubject();

                // Returns to the worker thread as the coroutine's final step.
                yield return Ninja.JumpBack;
            }
        }
    }
