/*
 * Declares, inside the singleton cServerConnectManager, the plain record types that hold master
 * data and per-table data: station questions, avatars, challenge missions, NPCs, gacha, items,
 * presents, campaigns, serial codes, events, scenarios, shops, home layout parts and card
 * evolution. Only two members hold logic: cPresentData.Item and cTitleHonorData.Present, which
 * look up an id through cSystem.DatabaseMgr every time they are read. Most members are properties
 * with public getters and private setters, so outside code can read them but cannot assign them.
 * The exceptions are cNpcUserData, cGetStartStations and the early members of
 * cChallengeMissionData, which are writable public fields or public setters. Records point to each
 * other through integer ids rather than object references; the one exception is cReGachaData,
 * which holds arrays of cCardData and cBuyTypeData. Dates stay raw strings and are never parsed
 * here.
 */
using UnityEngine;

public partial class cServerConnectManager : Library.DesignPattern.cSingleton<cServerConnectManager> {
//==========================================================================================
	#region マスタデータ
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public partial class cStationChallengeData{			//!<押下不要駅シャッフルミッションデータ管理
		
		/// <summary>
		/// Held as an int rather than a bool, so callers decide which values mean open; nothing
		/// here limits it to 0 and 1.
		/// </summary>
		public int open_flag { get; private set; }	
		/// <summary>
		/// A plain int with no bounds check; a zero or negative value is kept as given.
		/// </summary>
		public int need_rank { get; private set; }
		/// <summary>
		/// The five question ids are fixed slots, not an array, so one record can name at most five
		/// questions, and readers must take them slot by slot, from 1 to 5.
		/// </summary>
		public int question_id_1 { get; private set; }
		public int question_id_2 { get; private set; }
		public int question_id_3 { get; private set; }
		public int question_id_4 { get; private set; }
		/// <summary>
		/// An unassigned slot keeps the int default of 0, so the type cannot tell an empty slot
		/// from a real id of 0.
		/// </summary>
		public int question_id_5 { get; private set; }
		
	}
	
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cStationChallengeQuestionsData{		//!<押下不要駅データ管理
			
		//!ユーザーに紐付くId
		public int id { get; private set; }	
		/// <summary>
		/// The question and answer strings have no length or null checks; any text left unassigned
		/// stays null, not empty.
		/// </summary>
		public string question_body { get; private set; }
		/// <summary>
		/// There are exactly four answer slots, and nothing in this class records which of them is
		/// correct.
		/// </summary>
		public string answer_1 { get; private set; }
		public string answer_2 { get; private set; }
		public string answer_3 { get; private set; }
		public string answer_4 { get; private set; }
		/// <summary>
		/// Media is referenced by integer id, not by file name, so the record holds no asset
		/// itself; 0 is both the default and a possible id.
		/// </summary>
		public int image_id { get; private set; }
		public int sound_id { get; private set; }
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cAvatarData{		//!<アバターデータ管理
			
		//!ユーザーに紐付くId
		public int id { get; private set; }	
		/// <summary>
		/// Spelled avater_id here, while cMstShopAvatars uses avatar_id, so any code that matches
		/// fields by name between the two classes must use each spelling as written.
		/// </summary>
		public int avater_id { get; private set; }
		/// <summary>
		/// cMstShopAvatars carries an avatar_type property under the same name, so the two classes
		/// can be compared on this value.
		/// </summary>
		public int avatar_type { get; private set; }
		/// <summary>
		/// avatar_name is display text, while avatar_filename names a resource to load; each stays
		/// null if it is never assigned.
		/// </summary>
		public string avatar_name { get; private set; }
		public string avatar_filename { get; private set; }
	}
//==============================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cChallengeMissionData
		{			//!<チャレンジデータ管理
			/// <summary>
			/// These four are public fields rather than properties, so any code holding the object
			/// can overwrite them. A serializer that handles fields and properties differently will
			/// treat them apart from the rest of the class.
			/// </summary>
			public int start_point;
			/// <summary>
			/// A single string, not a list, so any multiple entries inside it must be split by the
			/// reader; this class does not define its format.
			/// </summary>
			public string destinations;
			/// <summary>
			/// Kept separately from mission_coin further down; nothing here ties the two values
			/// together.
			/// </summary>
			public int start_coin;
			/// <summary>
			/// Raw string with no parsing or check here; an empty or null value is stored as it is.
			/// </summary>
			public string app_value;

			//!ユーザーに紐付くId
			public int id { get; set; }	
			/// <summary>
			/// Together with challenge_mission_id, this gives a two-part key. Both have public
			/// setters, so they can be changed after loading, unlike the private-set members
			/// further down.
			/// </summary>
			public int challenge_mission_level_id { get; set; }	
			//!マスターインデックス
			public int challenge_mission_id { get; set; }	
			/// <summary>
			/// Title and description are free text with public setters; no length limit applies
			/// here.
			/// </summary>
			public string challenge_mission_title { get; set; }	
			public string challenge_mission_description { get; set; }
			/// <summary>
			/// Together with next_challenge_mission_id, this mirrors the challenge_mission_level_id
			/// / challenge_mission_id pair. A 0 in either is simply the int default, because no
			/// sentinel is defined in this class.
			/// </summary>
			public int next_challenge_mission_level_id { get; set; }	
			public int next_challenge_mission_id { get; set; }	
			/// <summary>
			/// A rank threshold held as a plain int with no range check.
			/// </summary>
			public int clear_condition_rank { get; set; }	
			/// <summary>
			/// The condition type is an int but its value is a string, so how clear_condition_value
			/// is read depends on the type, and any numeric use needs parsing first.
			/// </summary>
			public int clear_condition_type { get; set; }
			/// <summary>
			/// May be empty or null when the type needs no argument; this class does nothing with
			/// it beyond storing it.
			/// </summary>
			public string clear_condition_value { get; set; }

			//!クリアボーナス条件type
			public int sub_clear_condition_type_1 { get; set; }
			//!クリアボーナス条件
			public int sub_clear_condition_value_1 { get; set; }	
			//!クリアボーナス条件(文字列)
			public string sub_clear_condition_value_1_str { get; set; }
			//!クリアボーナス条件メッセージ
			public string sub_clear_condition_message_1 { get; set; }
			//!クリアボーナス報酬
			public int sub_clear_reward_present_id_1 { get; set; }
			//!クリア報酬メッセージ
			public int sub_clear_reward_message_id_1 { get; set; }
			
			//!クリアボーナス条件type
			public int sub_clear_condition_type_2 { get; set; }
			//!クリアボーナス条件
			public int sub_clear_condition_value_2 { get; set; }	
			//!クリアボーナス条件(文字列)
			public string sub_clear_condition_value_2_str { get; set; }
			//!クリアボーナス条件メッセージ
			public string sub_clear_condition_message_2 { get; set; }
			//!クリアボーナス報酬
			public int sub_clear_reward_present_id_2 { get; set; }
			//!クリア報酬メッセージ
			public int sub_clear_reward_message_id_2 { get; set; }

			//!クリアボーナス条件type
			public int sub_clear_condition_type_3 { get; set; }
			//!クリアボーナス条件
			public int sub_clear_condition_value_3 { get; set; }	
			//!クリアボーナス条件(文字列)
			public string sub_clear_condition_value_3_str { get; set; }
			//!クリアボーナス条件メッセージ
			public string sub_clear_condition_message_3 { get; set; }
			//!クリアボーナス報酬
			public int sub_clear_reward_present_id_3 { get; set; }
			//!クリア報酬メッセージ
			public int sub_clear_reward_message_id_3 { get; set; }
			
			/// <summary>
			/// The turn count is stored with no minimum, so a value of 0 or less is kept unchanged.
			/// </summary>
			public int mission_turn { get; set; }
			/// <summary>
			/// Separate from guest_stamina near the end of the class; nothing here relates the two
			/// costs.
			/// </summary>
			public int mission_stamina { get; set; }
			/// <summary>
			/// The count and the id list are stored independently, and nothing keeps them in step.
			/// For example, npc_user_num of 2 next to an npc_user_ids string listing three ids is
			/// kept exactly as given.
			/// </summary>
			public int npc_user_num { get; set; }
			/// <summary>
			/// One string rather than an int array, so its ids must be split and parsed before they
			/// can be matched to cNpcUserData.id.
			/// </summary>
			public string npc_user_ids { get; set; }
			/// <summary>
			/// A present id and a message id travel as a pair, the same pairing cLoginBonusData,
			/// cCampaignData and cRankingRewardData use with present_id and present_message_id.
			/// </summary>
			public int clear_reward_present_id { get; set; }
			public int clear_reward_message_id { get; set; }
			/// <summary>
			/// The rank rewards use four fixed numbered slot pairs, so there is room for exactly
			/// four rank entries; each pair is read by its own property, not by index.
			/// </summary>
			public int rank_reward_1_present_id { get; set; }	
			public int rank_reward_1_message_id { get; set; }
			public int rank_reward_2_present_id { get; set; }	
			public int rank_reward_2_message_id { get; set; }
			public int rank_reward_3_present_id { get; set; }	
			public int rank_reward_3_message_id { get; set; }
			public int rank_reward_4_present_id { get; set; }	
			public int rank_reward_4_message_id { get; set; }
			/// <summary>
			/// The start and end stay unparsed strings with public setters; no format, time zone or
			/// order between them is checked here.
			/// </summary>
			public string start_at { get; set; }	
			public string end_at { get; set; }	
			/// <summary>
			/// From day_type to the end of the class, every setter is private, so these values can
			/// be assigned only from inside the class or by reflection, not by ordinary outside
			/// code.
			/// </summary>
			public int day_type { get; private set; }	
			/// <summary>
			/// day_type, week_flag and month_day are three separate ints, and this class does not
			/// check that they agree.
			/// </summary>
			public int week_flag { get; private set; }	
			public int month_day { get; private set; }	
			/// <summary>
			/// start_power and start_fuel are independent starting values, each with no bounds
			/// check.
			/// </summary>
			public int start_power { get; private set; }	
			public int start_fuel { get; private set; }	
			/// <summary>
			/// Paired with destination_quantity_str further down; the int and the string copy are
			/// never kept in step by this class.
			/// </summary>
			public int destination_quantity { get; private set; }

			/// <summary>
			/// card_rule is a bare int code; this class defines none of its values.
			/// </summary>
			public int card_rule { get; private set; }
			/// <summary>
			/// The int and _str pair follows the same pattern as the sub-clear conditions, where
			/// one condition can carry a number, a string, or both.
			/// </summary>
			public int event_type_condition_value { get; private set; }
			public string event_type_condition_value_str { get; private set; }

			/// <summary>
			/// The string form of destination_quantity, stored separately; if the two disagree,
			/// nothing here settles which one wins.
			/// </summary>
			public string destination_quantity_str { get; private set; }	
			/// <summary>
			/// mission_category is a plain int code, with no enum type to limit its values.
			/// </summary>
			public int mission_category { get; private set; }
			/// <summary>
			/// An int rather than a bool, so callers choose which values count as true.
			/// </summary>
			public int is_story { get; private set; }	
			/// <summary>
			/// Independent of the start_coin field near the top of the class.
			/// </summary>
			public int mission_coin { get; private set; }	
			/// <summary>
			/// Item id and quantity are stored apart, so a non-zero id with a quantity of 0 is kept
			/// as given.
			/// </summary>
			public int mission_item_id { get; private set; }	
			public int mission_item_quantity { get; private set; }	
			/// <summary>
			/// Both scenario ids share the int type of cScenarios.id. A 0 here is just the default
			/// value, because this class defines no "no scenario" marker.
			/// </summary>
			public int before_scenario_id { get; private set; }	
			public int after_scenario_id { get; private set; }	
			/// <summary>
			/// Both item condition values are raw strings, which must be parsed by the reader; an
			/// unassigned one stays null.
			/// </summary>
			public string effect_item_condition_value  { get; private set; }
			public string score_boost_item_condition_value  { get; private set; }	
			/// <summary>
			/// A separate cost from mission_stamina. cEventChallengeMissions also has a
			/// guest_stamina property with the same name.
			/// </summary>
			public int guest_stamina { get; private set; }

			/// <summary>
			/// mission_rule is an int code, and mission_rule_option is a free-form string whose
			/// meaning depends on it; this class reads neither.
			/// </summary>
			public int mission_rule { get; private set; }
			public string mission_rule_option { get; private set; }
			/// <summary>
			/// A plain count with no upper limit.
			/// </summary>
			public int start_item_num { get; private set; }

			//! 楽天アクチオコード
			public string rakuten_action_code_android { get; private set; }
			//! 楽天アクチオコード
			public string rakuten_action_code_ios { get; private set; }
	}

	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cNpcUserData{			//!<ユーザー管理
			//!ユーザーに紐付くId
			public int id ;	
			/// <summary>
			/// Unlike most records in this file, cNpcUserData uses public fields, so every value
			/// stays writable after loading.
			/// </summary>
			public string npc_user_name ;
			/// <summary>
			/// Shares the npc_deck_id name with cNpcUserDeckData, so the two records can be joined
			/// on this value.
			/// </summary>
			public int npc_deck_id ;	
			/// <summary>
			/// Face and head parts are separate integer ids; each is 0 until it is assigned.
			/// </summary>
			public int avatar_face_id ;	
			public int avatar_head_id ;	
			/// <summary>
			/// A bare int with no bounds check.
			/// </summary>
			public int think_level ;
			/// <summary>
			/// Two rate fields, card_use_rate and card_use_rate2, are stored side by side with no
			/// scale stated here.
			/// </summary>
			public int card_use_rate ;
			public int card_use_rate2 ;
			/// <summary>
			/// These numbered settings start at 2 and run to 5; think_level above is a separate
			/// field, not slot 1.
			/// </summary>
			public int npc_think_setting_2 ;
			public int npc_think_setting_3 ;
			public int npc_think_setting_4 ;
			public int npc_think_setting_5 ;
			/// <summary>
			/// A single string rather than a list, so its contents must be split by the reader.
			/// </summary>
			public string use_train ;
			/// <summary>
			/// grade and rank are independent ints; nothing here links or bounds them.
			/// </summary>
			public int grade ;
			public int rank;	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
		public class cNpcUserDeckData{			//!<NPCユーザーの駅データ管理
			
			//!ID
			public int id { get; private set; }	
			//!NPCユーザーID
			public int npc_user_id { get; private set; }	
			//!NPCデッキ駅と紐付くId
			public int npc_deck_id { get; private set; }	
			//!カードid
			public int card_id_1 { get; private set; }	
			//!カードid
			public int card_id_1_str { get; private set; }
			//!カードid
			public int card_id_2 { get; private set; }	
			//!カードid
			public int card_id_2_str { get; private set; }
			//!カードid
			public int card_id_3 { get; private set; }	
			//!カードid
			public int card_id_3_str { get; private set; }
			//!カードid
			public int card_id_4 { get; private set; }
			//!カードid
			public int card_id_4_str { get; private set; }
			//!カードid
			public int card_id_5 { get; private set; }	
			//!カードid
			public int card_id_5_str { get; private set; }
			//!上リストデータ
			public string train_card_ids { get; private set; } 
		}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cMapData{			//!<街データ管理
		
		//!街と紐付くId
	 	public int id { get; private set; }	

	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cObjectData{			//!<材質データ管理
		
		//!id
	 	public int id { get; private set; }	
	 	/// <summary>
	 	/// The file name is stored as given, with no path or extension check.
	 	/// </summary>
	 	public string object_filename { get; private set; }	
	 	/// <summary>
	 	/// The creation and update times are plain strings, which this class never parses or
	 	/// compares.
	 	/// </summary>
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }	

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cGachaData{			//!<ガチャデータ管理
		
		//!ガチャid
	 	public int id { get; private set; }	
		//!ガチャの種類
	 	public int gacha_type { get; private set; }	
		//!ガチャ名
	 	public string gacha_name { get; private set; }	
		//!楽国種類
	 	public int gacha_sub_type { get; private set; }	
		//!ガチャ開始日時
	 	public string start_at { get; private set; }	
		//!ガチャ終了日時
	 	public string end_at { get; private set; }	
		//!交通費ガチャで使うコスト(１回)
	 	public int icoca_cost_1 { get; private set; }	
		//!交通費ガチャで使うコスト(11回)
	 	public int icoca_cost_11 { get; private set; }	
		//!交通費ガチャで使うコイン(1回)
	 	public int coin_cost_1 { get; private set; }	
		//!交通費ガチャで使うコイン(11回)
	 	public int coin_cost_11 { get; private set; }
		//!交通費ガチャで使うチケットコスト(１回)
	 	public int ticket_cost_1 { get; private set; }	
		//!交通費ガチャで使うチケットコスト(11回)
	 	public int ticket_cost_11 { get; private set; }
		//!ピックアップで使うカードID１
	 	public int pickup_card_id_1 { get; private set; }	
		//!ピックアップで使うカードID２ 
	 	public int pickup_card_id_2 { get; private set; }
		//!ピックアップで使うカードID３
	 	public int pickup_card_id_3 { get; private set; }	
		//!ピックアップ中の文言
	 	public string pickup_text_1 { get; private set; }	
		//!ピックアップ中の文言２
	 	public string pickup_text_2 { get; private set; }	
		//!ピックアップ中の文言３
	 	public string pickup_text_3 { get; private set; }
	 	/// <summary>
	 	/// buy_num, limit_num and gacha_count are plain counts; nothing here checks one against
	 	/// another, such as buy_num against limit_num.
	 	/// </summary>
	 	public int buy_num { get; private set; }	
	 	public int limit_num { get; private set; }	
	 	/// <summary>
	 	/// cReGachaData has a gacha_count property with the same name.
	 	/// </summary>
	 	public int gacha_count { get; private set; }
	 	public string created_at { get; private set; }	
	 	/// <summary>
	 	/// Kept as a raw string, like every timestamp in this file.
	 	/// </summary>
	 	public string updated_at { get; private set; }
	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cReGachaData{			//!<リギュレーションガチャデータ管理
		
		//!リギュレーションガチャid
	 	public int id { get; private set; }	
		//!リギュレーションガチャの種類 1=>有償石 2=>無償石 3=>コイン
	 	public int gacha_type { get; private set; }	
		//!リギュレーションガチャ名
	 	public string gacha_name { get; private set; }	
		//!リギュレーションガチャ開始日時
	 	public string start_at { get; private set; }	
		//!リギュレーションガチャ終了日時
	 	public string end_at { get; private set; }	
		//!カード情報
	 	public cCardData[] card_data { get; private set; }	
		//!購入種類
	 	public cBuyTypeData[] buytype_data { get; private set; }	
		//!購入種類
	 	public int limit_num { get; private set; }	
		//!カード引く数
		public int gacha_count { get; private set; }
	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cCardData{			//!<リギュレーションガチャに表示するカード用データ
		
		//!id
	 	public int id { get; private set; }	
	 	/// <summary>
	 	/// Elements of cReGachaData.card_data use this type, so the display text comes from these
	 	/// three strings; any of them can be null.
	 	/// </summary>
	 	public string name { get; private set; }	
	 	public string title { get; private set; }	
	 	public string description { get; private set; }	

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cBuyTypeData{			//!<リギュレーションガチャに表示する購入対象データ
		
		//!リギュレーションガチャと紐付くId
	 	public int id { get; private set; }	
		//!素材アイコン
	 	public int image_id { get; private set; }	
		//!購入対象の種類
	 	public int money_type { get; private set; }	
		//!必要金額
	 	public int required_num { get; private set; }	
		//!購入数量
	 	public int buy_num { get; private set; }	
		//!説明文があるか
	 	public int description_flag { get; private set; }	
		//!超エクスプレス券の数
	 	public int super_ewpress_num { get; private set; }	
		//!駅メモ券の数
	 	public int express_num { get; private set; }	
		//!急行券の数
	 	public int repid_num { get; private set; }	
		//!説明アイコン
	 	public int popup_image_id { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	ガチャ排出確率データ参照クラス
	*/
	//------------------------------------------------------------
	public class cGachaOddsData{			//!<ガチャ排出確率データ管理
		
		//!ガチャ排出確率id
	 	public int id { get; private set; }	
		//!ガチャid（ガチャマスタテーブルのid）
	 	public int gacha_id { get; private set; }	
		//!駅カードid
	 	public int card_id { get; private set; }	
		//!排出確率（小数点第四位まで）
	 	public int probability { get; private set; }	
	 	/// <summary>
	 	/// Unparsed strings; ordering or expiry checks need conversion by the caller first.
	 	/// </summary>
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }	

	}
	//==================================================
	//------------------------------------------------------------
	/*!
	@brief 
	BOXガチャ支持データ参照クラス
	*/
	//------------------------------------------------------------
	public class cBoxGachaCardData{			//!<BOXガチャ支持データ管理

		//!ガチャ排出確率id
	 	public int id { get; private set; }	
		//!ガチャid（ガチャマスタテーブルのid）
	 	public int gacha_id { get; private set; }	
		//!駅カードid
	 	public int card_id { get; private set; }	
		//！枚数
		public int quantity { get; private set; }
		//!確率
	 	public int probability { get; private set; }	
	 	/// <summary>
	 	/// Stored as strings and never read inside the class.
	 	/// </summary>
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	BOXガチャ報酬保存データ参照クラス
	*/
	//------------------------------------------------------------
	public class cBocGachaSaveData{			//!<BOXガチャ報酬保存データ管理

		//!ガチャid
	 	public int gacha_id { get; private set; }	
		//!ユーザーid
	 	public int user_id { get; private set; }
	 	/// <summary>
	 	/// card_id and get_count together record how many times one card has been obtained for a
	 	/// gacha_id and user_id pair.
	 	/// </summary>
	 	public int card_id { get; private set; }
		//！取得回数
	 	public int get_count { get; private set; }	
	 	public string created_at { get; private set; }	
	 	/// <summary>
	 	/// Named update_at, not updated_at as in most classes here, so name-based mapping must use
	 	/// this exact spelling.
	 	/// </summary>
	 	public string update_at { get; private set; }

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cItemData{			//!<アイテム管理
		
	 	/// <summary>
	 	/// The record's own key, separate from item_type and item_icon below.
	 	/// </summary>
	 	public int id { get; private set; }	
		//!アイテムスロットの種類
	 	public int item_type { get; private set; }	
		//!アイテム名
	 	public string item_name { get; private set; }	
		//!アイテム説明
	 	public string item_description { get; private set; }
		//!アイコン
	 	public int item_icon { get; private set; }	
		//!アイテム効果
	 	public int item_effect_type { get; private set; }	
		//!アイテム効果の値
	 	public int item_effect_value { get; private set; }	
	 	/// <summary>
	 	/// Raw string timestamps, carried through without use here.
	 	/// </summary>
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cBannerData{			//!<バナー情報
		
		//!id
	 	public int id { get; private set; }	
		//!画像ファイル名
	 	public string banner_file { get; private set; }	
		//!飛び先URL
	 	public string banner_to { get; private set; }	
		//!備考
	 	public string remarks { get; private set; }	
		//!表示開始日時
	 	public string start_at { get; private set; }	
		//!表示終了日時
	 	public string end_at { get; private set; }	
	 	/// <summary>
	 	/// banner_file and banner_to above are raw strings too; nothing here checks that the link
	 	/// is well formed.
	 	/// </summary>
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }	

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cLoginBonusData{			//!<ログインボーナス管理
		
		//!id
	 	public int id { get; private set; }	
		//!ログインボーナスID
	 	public int login_bonus_id { get; private set; }	
		//!OSタイプ(0=>共通 1=>android 2=>ios)
	 	public int os_type { get; private set; }	
		//!プレゼントID
	 	public int present_id { get; private set; }	
		//!プレゼントメッセージID
	 	public int present_message_id { get; private set; }	
		//!次ログインボーナスID
	 	public int next_login_bonus_id { get; private set; }	
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }	
		//!有効期限開始日時
	 	public string start_at { get; private set; }	
		//!有効期限終了日時
	 	public string end_at { get; private set; }
		//!ログイン報酬の種類1=>通常2=>確率
		public int login_bonus_type { get; private set; }

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cCampaignData{			//!<キャンペーン管理
		
		//!id
	 	public int id { get; private set; }	
		//!キャンペーン継続日間数(日)
	 	public int campaign_count { get; private set; }	
		//!プレゼントID
	 	public int present_id { get; private set; }	
		//!プレゼントメッセージID
	 	public int present_message_id { get; private set; }	
		//!次キャンペーンID
	 	public int next_campaign_id { get; private set; }	
		//!キャンペーン受取開始日時
	 	public string start_at { get; private set; }	
		//!キャンペーン受取開始終了日時
	 	public string end_at { get; private set; }	
	 	/// <summary>
	 	/// Only stored; the start_at and end_at window above is what describes availability.
	 	/// </summary>
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }	

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cPresentData : Library.Common.IItemLoadable{			//!<プレゼント管理
		/// <summary>
		/// Computed on each read by calling cSystem.DatabaseMgr.GetItemInfo with item_id; there is
		/// no caching, so the result follows whatever the database manager holds at that moment.
		/// Reading it costs one lookup each time.
		/// </summary>
		public cItemData Item { get { return cSystem.DatabaseMgr.GetItemInfo(item_id); } }

		//!id
	 	public int id { get; private set; }	
		//!グループID（１つのプレゼントでも、場合に寄っては複数送ることがあるため、
	 	public int group_id { get; private set; }	
		//!プレゼントタイプ（1:駅メモ券、2:超エクスプレス券、3:エクスプレス券、4:急行券、5:ガチャチケット、6:ブースター券、7:備品チケット、8ガチャ連ポン券、9MASCON）
	 	public int item_type { get; private set; }	
		//!アイテムID
	 	public int item_id { get; private set; }	
	 	/// <summary>
	 	/// The quantity is stored apart from item_type and item_id, with no minimum enforced.
	 	/// </summary>
	 	public int item_quantity { get; private set; }	
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }	

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cPresentMessageData{			//!<プレゼントメッセージ管理
		
		//!id
	 	public int id { get; private set; }	
		//!プレゼントメッセージ本文
	 	public string message_body { get; private set; }	
		//!管理用備考欄
	 	public string remarks { get; private set; }	
	 	/// <summary>
	 	/// message_body and remarks above are both free text; only message_body is described as
	 	/// message text, while remarks is a management note.
	 	/// </summary>
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }	

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cSerifData{			//!<セリフ管理
		
		//!id
	 	public int id { get; private set; }	
		//!セリフを表示するシーン
	 	public string serif_place { get; private set; }	
		//!セリフ本文
	 	public string serif_body { get; private set; }	
		//!表情ID
	 	public int emotion_id { get; private set; }	
		//!表示開始日付
	 	public string start_at { get; private set; }	
		//!表示終了日付
	 	public string end_at { get; private set; }	
	 	/// <summary>
	 	/// The serif_place scene key above is a string, so matching a scene means an exact string
	 	/// comparison.
	 	/// </summary>
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }	

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cAppPurchaseProductData{			//!<購入ボタンマスタ
		
		//!id
	 	public int id { get; private set; }	
		//!購入商品タイプ 1:交通費プレゼント。その他増える予定あり
	 	public int app_purchase_type { get; private set; }	
		//!商品ID
	 	public string product_id { get; private set; }	
		//！表タイトル
		public string name { get; private set; }
		//！詳細情報
		public string description { get; private set; }
		//!交通費の基礎量
	 	public int quantity { get; private set; }
		//!購入するのに必要な価格
	 	public int price { get; private set; }	
		//!優先度
	 	public int priority { get; private set; }	
	 	/// <summary>
	 	/// The priority above is a plain int, so any ordering by it is done by the reader.
	 	/// </summary>
	 	public string created_at { get; private set; }	
	 	public string updated_at { get; private set; }	

	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cMstShopAvatars{			//!<コスチュームショップ

		//!id
		public int id { get; private set; }	
		/// <summary>
		/// The display name and description are free text, separate from cAvatarData.avatar_name.
		/// </summary>
		public string shop_avatar_name { get; private set; }	
		public string shop_avatar_description { get; private set; }	
		/// <summary>
		/// avatar_type and avatar_id refer to the avatar being sold; cAvatarData spells its id
		/// field avater_id.
		/// </summary>
		public int avatar_type { get; private set; }	
		public int avatar_id { get; private set; }	
		/// <summary>
		/// The cost comes as a cost_type code plus two amounts, cost_first and cost; this class
		/// does not choose between them.
		/// </summary>
		public int cost_type { get; private set; }	
		public int cost_first { get; private set; }	
		public int cost { get; private set; }	
		/// <summary>
		/// The quantity granted per purchase, with no bounds check.
		/// </summary>
		public int quantity { get; private set; }	
		/// <summary>
		/// The sale window is stored as two raw strings; no check ensures that start_at comes
		/// before end_at.
		/// </summary>
		public string start_at { get; private set; }	
		public string end_at { get; private set; }	
		public string created_at { get; private set; }	
		public string updated_at { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cUserGrowData{			//!<ユーザー成長マスター

		//!id
		public int id { get; private set; }	
		/// <summary>
		/// Per-level caps and the experience needed for the next level, all plain ints.
		/// </summary>
		public int max_stamina { get; private set; }	
		public int max_friend { get; private set; }	
		/// <summary>
		/// A value of 0 here is just the int default; this class gives it no special meaning such
		/// as a maximum level.
		/// </summary>
		public int next_exp { get; private set; }	
		public string created_at { get; private set; }	
		public string updated_at { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cRankingRewardData{			//!<ランキング報酬

		//!id
		public int id { get; private set; }	
		/// <summary>
		/// Each record covers a rank range within one ranking_type.
		/// </summary>
		public int ranking_type { get; private set; }	
		/// <summary>
		/// This class does not enforce from_rank &lt;= to_rank, and it does not say whether the
		/// ends are inclusive.
		/// </summary>
		public int from_rank { get; private set; }	
		public int to_rank { get; private set; }	
		/// <summary>
		/// The reward for the range is given as a present id and message id pair.
		/// </summary>
		public int present_id { get; private set; }	
		public int present_message_id { get; private set; }	
		public string created_at { get; private set; }	
		public string updated_at { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief招待キャンペーン特典待機済み招待人数
	マスタデータ参照クラス

	*/
	//------------------------------------------------------------
	public class cInvitationRewardData{			//!<招待キャンペーン特典

		//!招待キャンペーン特典id
		public int id { get; private set; }	
		//! 招待人数
		public int invitation_count { get; private set; }	
		/// <summary>
		/// The reward for reaching invitation_count is a present id and message id pair.
		/// </summary>
		public int present_id { get; private set; }	
		public int present_message_id { get; private set; }	
		public string created_at { get; private set; }	
		public string updated_at { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief シリアルコード管理
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cSerialcodeData{

		//!シリアルコード管理id
		public int id { get; private set; }	
		//! キャンペーンid
		public int campaign_id { get; private set; }	
		//!シリアルコード
		public string serialcode { get; private set; }	
		//! シリアルコードタイプ 1=>マスター０回答 2=>電子マネー払い戻し
		public int serialcode_type { get; private set; }	
		//!プレゼントID
		public int present_id { get; private set; }	
		//!プレゼント本文ID
		public int present_message_id { get; private set; }	
		/// <summary>
		/// Timestamps of the code record; the serial code itself is in serialcode above.
		/// </summary>
		public string created_at { get; private set; }	
		public string updated_at { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief シリアルコード処理 保存情報
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cSerialcodeSaveData{	//!<シリアルコード処理 保存情報

		//!処理結果 0:成功 1:期限切れ 2:すでに使用済み 3:入力値不正
		public int result{ get; private set; }
		//! プレゼントタイプ（1:駅メモ券、2:超エクスプレス券、3:エクスプレス券、4:急行券、5:ガチャチケット、6:ブースター券、7:備品チケット、8ガチャ連ポン券、9:交通費）
		public int item_type { get; private set; }	
		//!アイテムID
		public int item_id { get; private set; }
		//! 数量
		public int item_quantity { get; private set; }	
		//!プレゼント本文ID
		public int message_id { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief めぐりトレースアルバムカードデータ管理
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cMuseumSaveData	//!<めぐりトレースアルバムカードデータ更新返信パラメーター

		{			

		//!ユーザーID
		public int user_id { get; private set; }	
		//! カードｍ多
		public int card_id { get; private set; }	
		//! 0=>譲渡 1=>所持継続 2=>交換(後々に必要)
		public int keep_flag { get; private set; }	
		/// <summary>
		/// The keep_flag codes above are ints, so a value outside 0 to 2 is stored unchanged.
		/// </summary>
		public string created_at { get; private set; }	
		public string update_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief エラーコードマスター情報
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cErrorCodeData{			

		/// <summary>
		/// The row id, distinct from error_code below; looking up a message by the code received
		/// must use error_code, not id.
		/// </summary>
		public int id { get; private set; }	
		//! エラーコード
		public int error_code { get; private set; }	
		//! エラー文章本文
		public string message { get; private set; }	
		/// <summary>
		/// Raw string timestamps with no use inside the class.
		/// </summary>
		public string created_at { get; private set; }	
		public string updated_at { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief スタミナ増加マスタ
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cStaminaExtensions
		{

		/// <summary>
		/// type_id and cost_type are bare int codes, and item_id names the item spent when the cost
		/// is paid in items.
		/// </summary>
		public int id { get; private set; }	
		public int type_id { get; private set; }	
		public int cost_type { get; private set; }	
		public int item_id { get; private set; }	
		/// <summary>
		/// cost and increase_value are plain ints; nothing here prevents a zero or negative
		/// increase.
		/// </summary>
		public int cost { get; private set; }	
		public int increase_value { get; private set; }	
		public string created_at { get; private set; }	
		public string updated_at { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief  ユーザーが入手出来るキャンペーン情報
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cGetCampaignData
		{			//!ユーザーが入手出来るキャンペーン情報

		//! キャンペーンid	
		public int campaign_id { get; private set; }	
		/// <summary>
		/// The title, image id, detail link and end time are all that is carried; there is no start
		/// time, so availability can only be judged against end_at.
		/// </summary>
		public string title { get; private set; }	
		public int image_id { get; private set; }	
		/// <summary>
		/// Stored as given; nothing here checks that the link is well formed.
		/// </summary>
		public string detail_url { get; private set; }	
		public string end_at { get; private set; }	
	}
	//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 駅ミッションで使用する初期マップの路線マスタ
	マスタデータ参照クラス
	*/
	//------------------------------------------------------------
	public class cGetStartStations
	{			

		/// <summary>
		/// Public fields rather than properties, so these values stay writable after loading, like
		/// cNpcUserData.
		/// </summary>
		public int 	id;
		/// <summary>
		/// The station is referenced by integer id only, with no check that it exists.
		/// </summary>
		public int  station_id;
		public string created_at;
		public string updated_at;	
	}
	#endregion // マスターデータ

//==========================================================================================
//==========================================================================================
	#region テーブルデータ
	//------------------------------------------------------------
	/*!
	@brief 称号、受勲リストマスターテーブル
	*/
	//------------------------------------------------------------
	public sealed class cTitleHonorData: Library.Common.IPresentLoadable
	{	//!<称号、受勲リストマスターテーブル
		//! 称号プレゼント情報
		public cServerConnectManager.cPresentData Present { get { return cSystem.DatabaseMgr.GetPresentInfo(present_group_id); } }

		//! ID
		public int id { get; private set; }	
		//! 称号名
		public string name { get; private set; }	
		//! 獲得条件説明1
		public string condition_1 { get; private set; }	
		//! 獲得条件説明2
		public string condition_2 { get; private set; }	
		//! 称号タイプ
		public string type { get; private set; }	
		//! 称号サブタイプ
		public string subtype { get; private set; }	
		//! 条件クリア時に取得する称号value
		public int clear_value { get; private set; }	
		//! 条件クリア時に取得する称号value（複数条件があるとき）
		public string extend_clear_value { get; private set; }	
		//! 称号プレゼント情報
		public int present_group_id { get; private set; }	
		//! プレゼントメッセージID
		public int present_message_id { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string update_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief ユーザーが所持する称号情報
	*/
	//------------------------------------------------------------
	public sealed class cTitleHonorListData
		{//!<ユーザーが所持する称号情報

		//! ID
		public int id { get; private set; }	
		//! 称号マスタID
		public int master_title_id { get; private set; }	
		//! 値
		public int value { get; private set; }	
		//! 拡張値
		public string extend_value { get; private set; }	
		//! 称号クリアフラグ
		public Library.Common.cnxDefine.eTitleHonorState clear_flag { get; private set; }	
		//! 受領日時
		public string received_date { get; private set; }	
		//! 称号取得履歴確認状態
		public Library.Common.cnxDefine.eTitleHonorReadState read_flag { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief ラインマッチランキング問題のランク毎の報酬
	*/
	//------------------------------------------------------------
	public sealed class cRankMatchRewardsData
		{//!<ラインマッチランキング問題のランク毎の報酬

		//! ID
		public int id { get; private set; }	
		//! チャレンジミッションID
		public int challenge_mission_id { get; private set; }	
		//! チャレンジミッションレベルID
		public int challenge_mission_level_id { get; private set; }	
		//! rank
		public int rank { get; private set; }	
		//! プログレスプレゼント情報
		public int present_group_id { get; private set; }	
		//! プログレスID
		public int present_message_id { get; private set; }	
		//! 確率
		public int probability { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string update_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 通貨の交換レートとアイコンマスターテーブル
	*/
	//------------------------------------------------------------
	public sealed class cConvertCurrencies
		{//!<通貨の交換レートとアイコンマスターテーブル

		//! ID
		public int id { get; private set; }	
		//! 交通費
		public int icoca { get; private set; }	
		//! コイン
		public int coin { get; private set; }	
		//! アイコン名
		public string icon_name { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string update_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 特別編成情報
	*/
	//------------------------------------------------------------
	public sealed class cEventSessions
		{//!<特別編成情報

		//! ID
		public int id { get; private set; }	
		//! 種類（特別編成以外は今後のために予約される）
		public int type { get; private set; }	
		//! 特別編成名
		public string name { get; private set; }	
		//! ポイントの名称
		public string point_name { get; private set; }	
		//! バナー画像プレゼント情報
		public int banner_image_id { get; private set; }	
		//! ポイントアイコン画像ID
		public int point_icon_image_id { get; private set; }	
		//! 特別編成開始時刻
		public string start_at { get; private set; }	
		//! 特別編成終了時刻
		public string end_at { get; private set; }	
		//! 特別編成ルール
		public int rule { get; private set; }	
		//! サブタイプ
		public int sub_type { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string update_at { get; private set; }	
		//! グループ
		public int group_flg { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 特別編成ミッション情報
	*/
	//------------------------------------------------------------
	public sealed class cEventChallengeMissions
		{//!<特別編成ミッション情報

		//! ID
		public int id { get; private set; }	
		//! チャレンジミッションID
		public int challenge_mission_id { get; private set; }	
		//! チャレンジミッションレベルID
		public int challenge_mission_level_id { get; private set; }	
		/// <summary>
		/// cEventPointRewards, cEventSpecialCards, cEventRarities and cChallengeMissionMenus carry
		/// event_session_id too, so rows can be grouped by this value.
		/// </summary>
		public int event_session_id { get; private set; }	
		//! ホスト交通費
		public int host_stamina { get; private set; }	
		//! ホストコイン
		public int host_coin { get; private set; }	
		//! ゲスト交通費
		public int guest_stamina { get; private set; }	
		//! ゲストコイン
		public int guest_coin { get; private set; }	
		//! 基準ポイント
		public int border_point { get; private set; }	
		//! 一位獲得ポイント
		public int point_rank_1 { get; private set; }	
		//! 二位獲得ポイント
		public int point_rank_2 { get; private set; }	
		//! 三位獲得ポイント
		public int point_rank_3 { get; private set; }	
		//! 四位獲得ポイント
		public int point_rank_4 { get; private set; }	
		//! 必要プレイヤー数
		public int needed_player { get; private set; }	
		//! NPC補填するか
		public int fill_npc { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 特別編成条件を達成した際に獲得することができるプレゼント
	*/
	//------------------------------------------------------------
	public sealed class cEventPointRewards
		{//!<特別編成条件を達成した際に獲得することができるプレゼント

		//! ID
		public int id { get; private set; }	
		//! 特別編成ID
		public int event_session_id { get; private set; }	
		//! 特典ポイント
		public int point { get; private set; }	
		//! プレゼントID
		public int present_group_id { get; private set; }	
		//! プレゼントメッセージ本文ID
		public int present_message_id { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 特別編成で使用する駅メモカード
	*/
	//------------------------------------------------------------
	public sealed class cEventSpecialCards
		{//!<特別編成で使用する駅メモカード

		//! ID
		public int id { get; private set; }	
		//! カードID
		public int card_id { get; private set; }	
		//! 特別編成ID
		public int event_session_id { get; private set; }	
		//! 獲得条件のタイプ（0固定）
		public int type { get; private set; }	
		//! 駅カードIDと駅カードレアリティの対応オブジェクト
		public string value { get; private set; }	
		/// <summary>
		/// A free-form string next to the structured value above; this class does not parse it.
		/// </summary>
		public string extend_param { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 各特典アイテムのマスタデータ
	*/
	//------------------------------------------------------------
	public sealed class cEffectItems
		{//!<各特典アイテムのマスタデータ

		//! ID
		public int id { get; private set; }	
		//! 特典アイテム名
		public string effect_item_name { get; private set; }	
		//! 特典アイテム説明
		public string effect_item_description { get; private set; }	
		//! アイテムID
		public int material_item_id { get; private set; }	
		//! アイテム個数
		public int material_item_quantity { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief シナリオマスタデータ
	*/
	//------------------------------------------------------------
	public sealed class cScenarios
		{//!<シナリオマスタデータ

		//! ID
		public int id { get; private set; }	
		//! ストーリーID
		public int chapter_id { get; private set; }	
		//! ストーリー番号
		public int story_num { get; private set; }	
		//! 名称
		public string name { get; private set; }	
		//! 詳細説明
		public string description { get; private set; }	
		//! 名称
		public string script_file_name { get; private set; }	
	}
//==========================================================================================
	public sealed class cChapters
		{

		//! ID
		public int id { get; private set; }	
		//! ストーリーカテゴリID
		public int chapter_category { get; private set; }	
		//! ストーリー名
		public string name { get; private set; }	
		//! ストーリー説明
		public string description { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief シナリオリソース管理
	*/
	//------------------------------------------------------------
	public sealed class cMstScenarioResouces
		{//!<シナリオリソース管理

		/// <summary>
		/// The row key, kept separate from the scenario name and asset bundle name below.
		/// </summary>
		public int id { get; private set; }	
		//! シナリオ名
		public string name { get; private set; }	
		//! アセットバンドルファイル名
		public string asset_bundle_name { get; private set; }	
		/// <summary>
		/// Stored only, never read inside the class.
		/// </summary>
		public string created_at { get; private set; }	
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief スコアブーストアイテム
	*/
	//------------------------------------------------------------
	public sealed class cScoreBoostItem
		{//!<スコアブーストアイテム

		//! ID
		public int id { get; private set; }	
		//! 名称
		public string name { get; private set; }	
		//! アイテム説明
		public string description { get; private set; }	
		//! 消費交通費
		public int icoca { get; private set; }	
		/// <summary>
		/// A string rather than a number, so any numeric effect must be parsed by the reader.
		/// </summary>
		public string value { get; private set; }	
		//! 引換アイテムID
		public int material_item_id { get; private set; }	
		//! アイテム個数
		public int material_item_quantity { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	public sealed class cChallengeMissionMenus
		{

		/// <summary>
		/// The menu row key, separate from event_session_id and scenario_id below.
		/// </summary>
		public int id { get; private set; }	
		//! 種類
		public int type { get; private set; }	
		//! 特別編成ID
		public int event_session_id { get; private set; }	
		/// <summary>
		/// An int id with the same type as cScenarios.id; 0 is the default when none is set.
		/// </summary>
		public int scenario_id { get; private set; }	
		//! バナーID
		public int banner_id { get; private set; }	
		//! ミッションクリアまでのプログレス数
		public int progress_num { get; private set; }	
		//! 表示順
		public int display_order { get; private set; }	
		//! サブタイプ
		public int sub_type { get; private set; }	
		//! 挑戦ミッションを受けるために必要な施設ランク
		public int required_rank { get; private set; }	
		/// <summary>
		/// An int, not a bool, so callers decide which values enable it.
		/// </summary>
		public int nsw_enabled { get; private set; }	
		/// <summary>
		/// A grouping key with no validation; several menus can share one value.
		/// </summary>
		public int group_id { get; private set; }	
		//! 開始時
		public string start_at { get; private set; }	
		//! 終了時
		public string end_at { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief キングス・メダルの交換レートとアイコンマスターテーブル
	*/
	//------------------------------------------------------------
	public sealed class cConvertStationMedals
		{//!<キングス・メダルの交換レートとアイコンマスターテーブル

		//! ID
		public int id { get; private set; }	
		//! メダル
		public int medal { get; private set; }	
		//! フリー交通費
		public int free_icoca { get; private set; }	
		//! アイコン名
		public string icon_name { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief スキン・エフェクトマスター情報
	*/
	//------------------------------------------------------------
	public sealed class cCardSkills
		{//!<スキン・エフェクトマスター情報

		//! ID
		public int id { get; private set; }	
		//! 駅人画像ID
		public int image_id { get; private set; }	
		//! スキル名、エフェクト名
		public string name { get; private set; }	
		//! スキル説明
		public string description { get; private set; }	
		//! 発動タイミング
		public int trigger_timing { get; private set; }	
		//! 発動ターン
		public int trigger_turn { get; private set; }	
		//! skill_effect_maseterのtypeと引数の関連付け
		public int effect_type { get; private set; }	
		//! 効果値１効果値１
		public int effect_value_1 { get; private set; }	
		//! 効果値２
		public int effect_value_2 { get; private set; }	
		/// <summary>
		/// Carried as raw strings; the skill fields above are what callers act on.
		/// </summary>
		public string created_at { get; private set; }	
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief 特別編成時に使用するカードのレアリティ、排出率などの情報
	*/
	//------------------------------------------------------------
	public sealed class cEventRarities
		{//!<特別編成時に使用するカードのレアリティ、排出率などの情報

		//! ID
		public int id { get; private set; }	
		//! 特別編成ID
		public int event_session_id { get; private set; }	
		//! カードレアリティ
		public int rarity { get; private set; }	
		//! 排出率
		public int probability { get; private set; }	
		//! オーラポイント
		public int point { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief ミッション読み込み用テーブル
	*/
	//------------------------------------------------------------
	public sealed class cEventMissions
		{//!<ミッション読み込み用テーブル

		//! ミッションID
		public int id { get; private set; }	
		//! ミッションタイプ
		public int mission_type { get; private set; }	
		//! サブタイプ
		public int sub_type { get; private set; }	
		//! フラグ
		public int total_type { get; private set; }	
		//! ミッション説明
		public string mission_explain { get; private set; }	
		//! ミッション進捗値
		public string mission_value { get; private set; }	
		//! 特典ポイント
		public int clear_point { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief パーツショップ
	*/
	//------------------------------------------------------------
	public sealed class cPartsShops
		{//!<パーツショップ

		//! ID
		public int id { get; private set; }	
		//! パーツID
		public int parts_id { get; private set; }	
		//! 通貨種別
		public int money_type { get; private set; }	
		//! 必要金額
		public int required_num { get; private set; }	
		//! 表示に必要なランク
		public int required_rank { get; private set; }	
		//! NEWアイコン表示フラグ
		public int new_flag { get; private set; }	
		//! 開始時刻
		public string start_at { get; private set; }	
		//! 終了時刻
		public string end_at { get; private set; }	
		//! 作成日時
		public string created_at { get; private set; }	
		//! 更新日時
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief ホーム画面レイアウトパーツ
	*/
	//------------------------------------------------------------
	public sealed class cHomeLayoutParts
		{//!<ホーム画面レイアウトパーツ

		//! ID
		public int id { get; private set; }	
		//! 横幅セル数
		public int width { get; private set; }	
		//! 縦のセル数
		public int height { get; private set; }	
		//! パーツ種別
		public int parts_type { get; private set; }	
		//! パーツ名
		public string name { get; private set; }	
		//! パーツ説明
		public string description { get; private set; }	
		//! pngモデルのリソースファイル名
		public string data_name { get; private set; }	
		//! パーツの属性
		public int attribute { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief レイアウト設置パーツ種類
	*/
	//------------------------------------------------------------
	public sealed class cHomeLayoutPartsTypes
		{//!<レイアウト設置パーツ種類

		//! ID
		public int id { get; private set; }	
		//! グルーピングID
		public int group_id { get; private set; }	
		//! パーツ名
		public string name { get; private set; }	
		//! パーツ説明文
		public string description { get; private set; }	
		//! 差し替える元となる初期配置パーツ番号
		public int view_parts_id { get; private set; }	
		//! 同時に配置して良いパーツの個数
		public int parts_limit { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief カード進化ポイント算出情報
	*/
	//------------------------------------------------------------
	public sealed class cCardEvolutions
		{//!<カード進化ポイント算出情報

		//! ID
		public int id { get; private set; }	
		//! 進化後カードテーブルID
		public int dst_card_id { get; private set; }	
		/// <summary>
		/// Exactly two source card slots lead to one dst_card_id; an evolution with more sources
		/// would not fit this record.
		/// </summary>
		public int src_card_id_1 { get; private set; }	
		public int src_card_id_2 { get; private set; }	
		//! 作成日
		public string created_at { get; private set; }	
		//! 更新日
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief リギュレーションガチャ駅所持管理
	*/
	//------------------------------------------------------------
	public sealed class cTrainCardDataEvo
		{//!<リギュレーションガチャ駅所持管理

		//! ユーザー駅ID
		public int user_train_card_id { get; private set; }	
		//! 駅ID
		public int train_card_id { get; private set; }	
		//! 進化ランク
		public int rank { get; private set; }	
		//! NEWフラグ
		public int new_flag { get; private set; }	
		//! デッキに設定してあるかどうか0なら未設定1なら設定してある
		public int deck_flag { get; private set; }	
		//! 獲得日時
		public string get_date { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief ソナーグループ構成（V2）
	*/
	//------------------------------------------------------------
	public sealed class cSonarGroupPoints
		{//!<ソナーグループ構成（V

		//! ID
		public int id { get; private set; }	
		//! ソナーグループID
		public int sonar_group_id { get; private set; }	
		//! ソナーポイントID
		public int sonar_point_id { get; private set; }	
		//! 作成日時
		public string created_at { get; private set; }	
		//! 更新日時
		public string updated_at { get; private set; }	
	}
//==========================================================================================
	//------------------------------------------------------------
	/*!
	@brief ソナーグループ構成（V2）
	*/
	//------------------------------------------------------------
	public sealed partial class cSonarGroups
		{//!<ソナーグループ構成（V
	}
	#endregion // テーブルデータ
//==========================================================================================
}
