/*
 * Declares data-only types, nested in the cServerConnectManager singleton, that hold server
 * replies and master-data rows. Apart from cAppInfo.Clone, none of them has any behaviour. Most
 * reply types open with the same header: per-platform cAppInfo objects, master_update, result,
 * code, message, current_time and day_type. Each then adds the fields for one request. The outer
 * class cannot reach a nested type's private setters, so anything that fills these properties must
 * run inside that type or go through reflection. A property that nothing sets keeps its default of
 * 0, false or null. Two different types are named cGetItemData, and which one a declaration means
 * depends on where that declaration sits.
 */
using UnityEngine;
using Library.DesignPattern;
using System;

/// <summary>サーバー接続マネージャークラス</summary>
public partial class cServerConnectManager : Library.DesignPattern.cSingleton<cServerConnectManager> {
	public sealed partial class cSonarGroups : System.Object {
		/// <summary>
		/// A group points to its menu only through this number. No object reference links
		/// cSonarGroups to cSonarMenus.
		/// </summary>
		public int id { get; private set; }
		public int menu_id { get; private set; }
		public int category_type { get; private set; }
		public string group_name { get; private set; }
		/// <summary>
		/// This is a plain int with no unit attached here, unlike the timestamp fields, which are
		/// strings.
		/// </summary>
		public int expire_time { get; private set; }
		/// <summary>
		/// These are bare ids. No present data is stored in the group itself, only the numbers that
		/// identify it.
		/// </summary>
		public int present_group_id { get; private set; }
		public int present_message_id { get; private set; }
		/// <summary>
		/// This is an int with a default of 0, so a row that never received a value here reads as
		/// zero.
		/// </summary>
		public int complete_count { get; private set; }
		/// <summary>
		/// Timestamps stay as strings throughout this type. Comparing or sorting them as times
		/// needs parsing first, because no DateTime conversion happens here.
		/// </summary>
		public string created_at { get; private set; }
		public string updated_at { get; private set; }
	}

	/// <summary>
	/// Row type for a menu. Its empty constructor leaves every property at its default until
	/// something assigns it.
	/// </summary>
	public sealed class cSonarMenus : System.Object {
		// コンストラクタ
		public cSonarMenus() {

		}

		public int id { get; private set; }
		/// <summary>
		/// Holds the same kind of value as cSonarGroups.category_type, spelled the same way, so
		/// groups and menus can be matched on it directly.
		/// </summary>
		public int category_type { get; private set; }
		public int banner_id { get; private set; }
		/// <summary>
		/// Nothing here sorts menus. Any ordering by display_order has to be done by the code that
		/// holds a collection of them.
		/// </summary>
		public int display_order { get; private set; }
		/// <summary>
		/// The start and end of the menu's period are strings. Checking whether a moment falls
		/// between them needs both parsed into times first.
		/// </summary>
		public string start_at { get; private set; }
		public string end_at { get; private set; }
		/// <summary>
		/// This pair is stored as ids only, like present_group_id and present_message_id in
		/// cSonarGroups.
		/// </summary>
		public int comp_present_group_id { get; private set; }
		public int comp_present_message_id { get; private set; }
		public string description { get; private set; }
		public string created_at { get; private set; }
		public string updated_at { get; private set; }
	}

	/// <summary>
	/// Row type for a location entry. It holds coordinates, text and a range, and has no methods.
	/// </summary>
	public sealed class cSonarPoints : System.Object {
		// コンストラクタ
		public cSonarPoints() {

		}

		public int id { get; private set; }
		/// <summary>
		/// This property is named category_tyoe, not category_type as in cSonarGroups and
		/// cSonarMenus. Code that matches the three types by property name must use this exact
		/// spelling.
		/// </summary>
		public int category_tyoe { get; private set; }
		/// <summary>
		/// As doubles, the coordinates keep about 15 to 16 significant digits. Changing them to
		/// float would keep only about 7 and round the stored values.
		/// </summary>
		public double gps_coordinate_x { get; private set; }
		public double gps_coordinate_y { get; private set; }
		public string point_name { get; private set; }
		public string point_caption { get; private set; }
		public int present_group_id { get; private set; }
		/// <summary>
		/// The range is an int while the coordinates are doubles, so any comparison between them
		/// mixes two numeric types.
		/// </summary>
		public int gps_range { get; private set; }
		public string created_at { get; private set; }
		public string updated_at { get; private set; }
	}

	/// <summary>
	/// Row type holding bait counts and a route string for one entry.
	/// </summary>
	public sealed class cEventBaits : System.Object {
		// コンストラクタ
		public cEventBaits() {

		}

		public int id { get; private set; }
		/// <summary>
		/// The two counts are separate ints. Neither is derived from the other in this type.
		/// </summary>
		public int bait_num { get; private set; }
		public int power_bait_num { get; private set; }
		/// <summary>
		/// The route is one opaque string. Nothing here splits or checks it.
		/// </summary>
		public string bait_route { get; private set; }
		public string created_at { get; private set; }
		public string updated_at { get; private set; }
	}

	/// <summary>
	/// Row type for an event: a name, limits, a bundle name and a time window, with no methods.
	/// </summary>
	public sealed class cSonarEvents : System.Object {
		// コンストラクタ
		public cSonarEvents() {

		}

		public int id { get; private set; }
		public string name { get; private set; }
		/// <summary>
		/// count_limit and limit_type sit side by side, and this type interprets neither of them.
		/// </summary>
		public int count_limit { get; private set; }
		public int limit_type { get; private set; }
		/// <summary>
		/// Holds only a bundle name as a string. No asset is loaded or checked here.
		/// </summary>
		public string asset_bundle_name { get; private set; }
		public string start_at { get; private set; }
		public string end_at { get; private set; }
		public string created_at { get; private set; }
		public string updated_at { get; private set; }
	}

	/// <summary>
	/// Row type that ties a rarity, a probability and a point value to one mission at one level.
	/// </summary>
	public sealed class cTargetItemRarities : System.Object {
		// コンストラクタ
		public cTargetItemRarities() {

		}

		public int id { get; private set; }
		/// <summary>
		/// mission_level_id and mission_id together say which mission row this entry belongs to.
		/// The same pair appears in cChallengeMissionStations and cChallengeMissionAreas.
		/// </summary>
		public int mission_level_id { get; private set; }
		public int mission_id { get; private set; }
		public int rarity { get; private set; }
		/// <summary>
		/// This is an int. Dividing it by another int truncates: 7 / 2 gives 3, not 3.5. Convert it
		/// to a floating type first when computing ratios.
		/// </summary>
		public int probability { get; private set; }
		public int point { get; private set; }
	}

	/// <summary>
	/// Row type for one mission level. Its station data is held as strings rather than id arrays.
	/// </summary>
	public sealed class cChallengeMissionStations : System.Object {
		// コンストラクタ
		public cChallengeMissionStations() {

		}

		public int id { get; private set; }
		public int mission_level_id { get; private set; }
		public int mission_id { get; private set; }
		/// <summary>
		/// Each of these three is one string. Nothing in this type splits them into separate
		/// station ids or counts.
		/// </summary>
		public string start_stations { get; private set; }
		public string destination_stations { get; private set; }
		public string destination_quantity_str { get; private set; }
	}

	/// <summary>
	/// Row type linking a mission level to a set of areas.
	/// </summary>
	public sealed class cChallengeMissionAreas : System.Object {
		// コンストラクタ
		public cChallengeMissionAreas() {

		}

		public int id { get; private set; }
		public int mission_level_id { get; private set; }
		public int mission_id { get; private set; }
		/// <summary>
		/// All area ids arrive in this single string, which this type does not split.
		/// </summary>
		public string area_ids { get; private set; }
	}

	/// <summary>
	/// Row type with an id, a card type and a required time, all held as ints.
	/// </summary>
	public sealed class cTrips : System.Object {
		// コンストラクタ
		public cTrips() {

		}

		public int id { get; private set; }
		public int card_type { get; private set; }
		/// <summary>
		/// This is an int with no unit stated in this type.
		/// </summary>
		public int required_time { get; private set; }
	}

	/// <summary>アプリ情報構造体</summary>
	public sealed class	cAppInfo : System.ICloneable {
		// コンストラクタ
		public	cAppInfo() {
		}

		/// <summary>クライアントが使用するリソースのバージョン番号</summary>
		public long ResourceVersion { get; private set; }
		/// <summary>最新バージョン文字列</summary>
		public string Latest { get; private set; }
		/// <summary>ストア用バージョン文字列</summary>
		public string Store { get; private set; }
		/// <summary>要求バージョン文字列</summary>
		public string Demand { get; private set; }
		/// <summary>
		/// Unlike the three version strings above it, this value is an int, and no code in this
		/// type reads it.
		/// </summary>
		public int Apply_Demand { get; private set; }

		/// <summary>インスタンスの複製（コピー）を作成します</summary>
		public object Clone(){
			// MemberwiseClone makes a shallow copy. Every member is a long, an int or an immutable
			// string, so the copy shares no changeable state with the source. The as-cast cannot
			// give null: MemberwiseClone returns an object of the same runtime type, and the class
			// is sealed.
			cAppInfo	copy_src = MemberwiseClone() as cAppInfo;
			// The return type is object, as ICloneable requires, so callers must cast the result
			// back, for example (cAppInfo)info.Clone().
			return copy_src;
		}
	}

	/// <summary>
	/// Holds one reply that names a version string, an open switch and two domain strings.
	/// </summary>
	public sealed class cReceiveGlobalDomain {

		/// <summary>コンストラクタ</summary>
		public cReceiveGlobalDomain() {

		}

		/// <summary>
		/// Version is a string, so comparing two versions needs parsing. As strings, "10" sorts
		/// before "9".
		/// </summary>
		public string Version { get; private set; }

		/// <summary>
		/// IsOpen defaults to false, so an instance that was never filled reads as closed.
		/// </summary>
		public bool IsOpen { get; private set; }

		/// <summary>
		/// Domain and ResourceDomain are separate strings. Nothing here checks that they are
		/// present or match each other.
		/// </summary>
		public string Domain { get; private set; }

		public string ResourceDomain { get; private set; }
	}

	/// <summary>
	/// Holds a weather reply. Its forecast and location shapes are declared as nested types.
	/// </summary>
	public sealed class cReceiveWeather {

		/// <summary>
		/// Link2 is the only property on the outer weather type itself.
		/// </summary>
		public string Link2 { get; private set; }

		/// <summary>
		/// Nested shape holding a location's name and one link.
		/// </summary>
		public sealed class cPinpointLocation {

			public string Name { get; private set; }

			public string Link1 { get; private set; }
		}

		/// <summary>
		/// Nested shape holding one forecast's date strings and text, with image and temperature
		/// shapes nested below it.
		/// </summary>
		public sealed class cForecasts {

			/// <summary>
			/// The date is a string, so it needs parsing before any date arithmetic.
			/// </summary>
			public string Date { get; private set; }

			public string DateLevel { get; private set; }

			public string Telop { get; private set; }

			/// <summary>
			/// Nested shape for a forecast image: text fields plus pixel-size values.
			/// </summary>
			public sealed class cImage {

				public string Title { get; private set; }

				public string Link { get; private set; }

				public string Url { get; private set; }

				/// <summary>
				/// Width and Height are ulong, so they can never be negative. Subtracting a larger
				/// ulong from a smaller one wraps around to a huge value instead of going below
				/// zero.
				/// </summary>
				public ulong Width { get; private set; }

				public ulong Height { get; private set; }
			}

			/// <summary>
			/// Nested shape holding one temperature in two scales.
			/// </summary>
			public sealed class cTemperature {

				/// <summary>
				/// Both temperatures are strings. They must be parsed before any arithmetic, and an
				/// empty or null value has to be handled before parsing.
				/// </summary>
				public string Celsius { get; private set; }

				public string Fahrenheit { get; private set; }
			}
		}
	}

	/// <summary>
	/// Holds a postal lookup reply: a message, a status and an array of address results.
	/// </summary>
	public sealed class cReceivePostal {
		public string message { get; private set; }
		/// <summary>
		/// Unlike most properties here, results has a public setter, so any code can replace the
		/// array. It is null when no value was set.
		/// </summary>
		public cresults[] results { get; set; }
		/// <summary>
		/// status is an int kept apart from message. Nothing in this type links the two.
		/// </summary>
		public int status { get; private set; }

		/// <summary>
		/// Nested shape for one address entry. All of its fields are strings.
		/// </summary>
		public sealed class cresults {
			public string address1 { get; private set; }
			public string address2 { get; private set; }
			public string address3 { get; private set; }
			public string kana1 { get; private set; }
			public string kana2 { get; private set; }
			public string kana3 { get; private set; }
			/// <summary>
			/// Codes are kept as strings, so a value such as "01" keeps its leading zero, which an
			/// int would drop.
			/// </summary>
			public string prefcode { get; private set; }
			public string zipcode { get; private set; }
		}
	}

	/// <summary>ログイン処理受信情報クラス</summary>
	public sealed class cReceiveUserLogin {
		// コンストラクタ
		public cReceiveUserLogin() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }
		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>プレイヤーID</summary>
		public int user_id { get; private set; }
		/// <summary>ユーザー状態</summary>
		public int user_state { get; private set; }
		/// <summary>お知らせに既読状態が付いているかフラグ</summary>
		public int read_flag { get; private set; }
		/// <summary>進捗番号</summary>
		public int progress_num { get; private set; }
		/// <summary>告知ID</summary>
		public int notice_id { get; private set; }
		/// <summary>告知</summary>
		public string notice { get; private set; }
		/// <summary>開発環境文字列</summary>
		public string env { get; private set; }
	}

	/// <summary>ユーザー登録処理受信情報クラス</summary>
	public sealed class cReceiveUserEntry {
		// コンストラクタ
		public cReceiveUserEntry() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }
		/// <summary>処理結果</summary>
		public int result { get; set; }
		/// <summary>エラーコード</summary>
		public int code { get; set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>プレイヤー名</summary>
		public string nickname { get; private set; }
		/// <summary>アバター帽子ID</summary>
		public int avatar_head { get; private set; }
		/// <summary>アバター服ID</summary>
		public int avatar_face { get; private set; }
		/// <summary>エリアタイプ</summary>
		public int area_type { get; private set; }
	}

	/// <summary>通信ロックの有効時間が過ぎてるかの判定</summary>
	public sealed class cReceiveUserTimeout {
		// コンストラクタ
		public cReceiveUserTimeout(){

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }
	}

	/// <summary>ステルス機能処理受信情報クラス</summary>
	public sealed class cReceiveUserStealth {
		// コンストラクタ
		public	cReceiveUserStealth(){

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>ユーザー状態</summary>
		public int user_state { get; private set; }
		/// <summary>お知らせに既読状態が付いているかフラグ</summary>
		public int read_flag { get; private set; }
	}

	/// <summary>引継ぎコード変更処理</summary>
	public sealed class cReceiveUserChangeEntry {
		// コンストラクタ
		public cReceiveUserChangeEntry() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }
		/// <summary>処理結果</summary>
		public int result { get; set; }
		/// <summary>エラーコード</summary>
		public int code { get; set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>引き継ぎコード</summary>
		public string takeover_code { get; set; }
		/// <summary>引き継がぎ日時</summary>
		public string expiration_date { get; set; }
	}

	/// <summary>引継ぎコード確認</summary>
	public sealed class cReceiveUserChange{
		// コンストラクタ
		public cReceiveUserChange(){

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; set; }
		/// <summary>エラーコード</summary>
		public int code { get; set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }
		/// <summary>プレイヤーID</summary>
		public int user_id { get; private set; }
	}

	/// <summary>アイテムシリアルコード確認</summary>
	public sealed class cReceiveSaveSerialCodeInfo{
		// コンストラクタ
		public cReceiveSaveSerialCodeInfo(){

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>アイテムタイプ</summary>
		public int item_type { get; private set; }
		/// <summary>アイテムID</summary>
		public int item_id { get; private set; }
		/// <summary>アイテムの入手数</summary>
		public int item_quantity { get; private set; }
		/// <summary>new移動先の遷移先ID</summary>
		public int message_id { get; private set; }
	}

	/// <summary>プレイヤー情報取得用受信情報クラス</summary>
	public sealed class cReceiveGetUserInfo {
		// コンストラクタ
		public cReceiveGetUserInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>ユーザーデータ</summary>
		public cUserInfo user_data { get; private set; }
	}

	/// <summary>プレイヤー情報の保存用受信情報クラス</summary>
	public sealed class cReceiveSaveUserInfo {
		// コンストラクタ
		public cReceiveSaveUserInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }
		/// <summary>処理結果</summary>
		public int result { get; set; }
		/// <summary>エラーコード</summary>
		public int code { get; set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; set; }
	}

	/// <summary>
	/// Reply for a card request: the common header plus a count and an array of card entries.
	/// </summary>
	public sealed class cReceiveGetCard {
		/// <summary>
		/// Takes no arguments and sets nothing. A fresh instance has null app-info objects, a null
		/// array and a count of 0.
		/// </summary>
		public cReceiveGetCard() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// Nothing here keeps train_card_num equal to train_card_data.Length. The two are
		/// independent values.
		/// </summary>
		public int train_card_num { get; private set; }

		/// <summary>
		/// This array is null until filled. An empty reply and a reply without this field read
		/// differently: an empty array versus null.
		/// </summary>
		public cTrainCardGetData[] train_card_data { get; private set; }

		/// <summary>
		/// Not sealed, and all its setters are public, so entries can be changed after they are
		/// received.
		/// </summary>
		public class cTrainCardGetData {
			/// <summary>
			/// user_train_card_id and train_card_id are separate numbers. Keep them apart when
			/// matching records.
			/// </summary>
			public int user_train_card_id { get; set; }
			public int train_card_id { get; set; }
			public int rank { get; set; }
			/// <summary>
			/// The flags are ints, not bools. A test must compare against a number rather than use
			/// the value directly as a condition.
			/// </summary>
			public int favorite_flag { get; set; }
			public int deck_flag { get; set; }
			/// <summary>
			/// The acquisition date is kept as a string.
			/// </summary>
			public string get_date { get; set; }
		}
			
	}

	/// <summary>
	/// Shared item entry used by cLogin_Bonus_Data and cReceiveBoxLoginBonusInfo. It has no
	/// expired_date, unlike the cGetItemData nested in cReceiveGetItem.
	/// </summary>
	public class cGetItemData {
		public int item_type { get; private set; }
		public int item_id { get; private set; }
		/// <summary>
		/// Only item_num can be set from outside, so quantities can be adjusted in place while type
		/// and id stay fixed.
		/// </summary>
		public int item_num { get; set; }
	}

	/// <summary>
	/// Reply for an item request: the common header plus an item count and an array of item
	/// entries.
	/// </summary>
	public sealed class cReceiveGetItem {
		/// <summary>
		/// The empty constructor leaves item_data null and item_num 0.
		/// </summary>
		public cReceiveGetItem() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// This is the reply-level count. It is a different value from the item_num inside each
		/// entry, and nothing ties it to item_data.Length.
		/// </summary>
		public int item_num { get; private set; }

		/// <summary>
		/// Inside this class the name cGetItemData resolves to the nested type declared below,
		/// because lookup finds a nested member before the outer class's type. These entries
		/// therefore carry expired_date.
		/// </summary>
		public cGetItemData[] item_data { get; private set; }

		/// <summary>
		/// This nested class hides the outer cServerConnectManager.cGetItemData within
		/// cReceiveGetItem. Code here that needs the outer one must use its qualified name.
		/// </summary>
		public class cGetItemData {
			public int item_type { get; private set; }
			public int item_id { get; private set; }
			public int item_num { get; set; }
			/// <summary>
			/// The expiry date is a string and may be null when no value was set.
			/// </summary>
			public string expired_date { get; set; }
		}
	}

	/// <summary>
	/// Reply listing stations: the common header plus a count and an array of station entries.
	/// </summary>
	public sealed class cReceiveGetUserStopStation {
		public cReceiveGetUserStopStation() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// station_num is stored apart from station_data and is not checked against the array
		/// length.
		/// </summary>
		public int station_num { get; private set; }

		/// <summary>
		/// This array stays null when no station data was set.
		/// </summary>
		public cGetUserStopStation[] station_data { get; private set; }

		/// <summary>
		/// Nested shape for one station entry. All of its fields have private setters.
		/// </summary>
		public class cGetUserStopStation {
			public int station_id { get; private set; }
			/// <summary>
			/// The three flags are ints. Like the other flags here, they need a numeric comparison
			/// rather than a boolean test.
			/// </summary>
			public int new_flag { get; private set; }
			public int check_in_flag { get; private set; }
			public int travelled_flag { get; private set; }
			/// <summary>駅長マスターチャレンジ状態</summary>
			public int station_master_challenge_status { get; private set; }
			/// <summary>駅長マスターチャレンジ初クリア日時</summary>
			public string station_master_challenge_first_clear_date { get; private set; }
		}
	}

	/// <summary>チュートリアル進捗取得用受信情報クラス</summary>
	public sealed class cReceiveGetTutorialProgress{
		// コンストラクタ
		public cReceiveGetTutorialProgress(){
		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// This value has the same name and type as cReceiveUserLogin.progress_num, but it belongs
		/// to a separate reply object.
		/// </summary>
		public int progress_num { get; private set; }
	}

	/// <summary>
	/// Tutorial save reply. It carries only the common header, so result, code and message are all
	/// it reports.
	/// </summary>
	public sealed class cReceiveSaveTutorialProgress{
		// コンストラクタ
		public cReceiveSaveTutorialProgress(){

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }
	}

	/// <summary>
	/// Wraps an array of the outer cGetItemData, whose entries have no expired_date.
	/// </summary>
	public class cLogin_Bonus_Data {
		/// <summary>
		/// This array is null when unset, and it can only be assigned from inside this class.
		/// </summary>
		public cGetItemData[] item_data { get; private set; }
	}

	/// <summary>ログインボーナス情報取得用受信情報クラス</summary>
	public sealed class cReceiveGetLoginBonusInfo {
		// コンストラクタ
		public cReceiveGetLoginBonusInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// This reply has no Switch app-info property, unlike most replies in this class, so code
		/// that expects the full common header will not find Switch here.
		/// </summary>
		public int login_bonus_id { get; private set; }
		public int login_bonus_type { get; private set; }
	}

	/// <summary>
	/// Reply for receiving a login bonus. It carries only the common header.
	/// </summary>
	public sealed class cReceiveLoginBonusReceive {
		// コンストラクタ
		public cReceiveLoginBonusReceive() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }
	}

	/// <summary>
	/// Like cReceiveGetLoginBonusInfo, this reply has no Switch app-info property.
	/// </summary>
	public sealed class cReceiveBoxLoginBonusInfo{
		public cReceiveBoxLoginBonusInfo(){

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// The qualified name pins this array to the outer cGetItemData, so entries have item_type,
		/// item_id and item_num only.
		/// </summary>
		public cServerConnectManager.cGetItemData[] login_bonus_data { get; private set; }
		/// <summary>
		/// This is a separate count, independent of login_bonus_data's length.
		/// </summary>
		public int login_bonus_remain_num { get; private set; }
	}

	/// <summary>
	/// Reply returning news entries as an array of cNewsSaveData, together with a separate count.
	/// </summary>
	public sealed class cReceiveGetNewsInfo {
		public cReceiveGetNewsInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// news_num is not tied to news_data.Length, and news_data is null when unset.
		/// </summary>
		public int news_num { get; private set; }
		public cServerConnectManager.cNewsSaveData[] news_data { get; private set; }
	}

	/// <summary>
	/// Reply for saving news. It carries only the common header.
	/// </summary>
	public sealed class cReceiveSaveNewsInfo {
		public cReceiveSaveNewsInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }
	}

	/// <summary>
	/// Reply returning presents as an array of cPresentSaveData, together with a separate count.
	/// </summary>
	public sealed class cReceiveGetPresentInfo {
		public cReceiveGetPresentInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// present_num and present_data.Length are independent values. The array is null when
		/// unset.
		/// </summary>
		public int present_num { get; private set; }
		public cPresentSaveData[] present_data { get; private set; }
	}

	/// <summary>
	/// Reply for receiving a present. It carries only the common header.
	/// </summary>
	public sealed class cReceivePresentReceive {
		public cReceivePresentReceive() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }
	}

	/// <summary>
	/// Reply for selling cards. Besides the header it carries only the ids of the cards sold.
	/// </summary>
	public sealed class cReceiveLocalCardAllSell {
		public cReceiveLocalCardAllSell() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// The array is null when unset, which reads differently from an empty array meaning no
		/// ids.
		/// </summary>
		public int[] sale_card_ids { get; private set; }
	}

	/// <summary>
	/// Reply returning avatars as an array of cAvatarSaveData, together with a separate count.
	/// </summary>
	public sealed class cReceiveGetAvatarInfo {
		public cReceiveGetAvatarInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// result is declared after the other header fields here. Declaration order does not change
		/// which members the type has.
		/// </summary>
		public int result { get; private set; }
		/// <summary>
		/// avatar_num is not checked against avatar_data.Length.
		/// </summary>
		public int avatar_num { get; private set; }
		public cAvatarSaveData[] avatar_data { get; private set; }
	}

	/// <summary>
	/// Reply for saving avatars. It carries only the common header.
	/// </summary>
	public sealed class cReceiveSaveAvatarInfo {
		public cReceiveSaveAvatarInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }
	}

	/// <summary>
	/// Reply returning shop entries as a nested array, together with a separate count.
	/// </summary>
	public sealed class cReceiveGetAvatarShop {
		public cReceiveGetAvatarShop() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// shop_num and shop_data.Length are independent values.
		/// </summary>
		public int shop_num { get; private set; }

		public cShopData[] shop_data { get; private set; }

		/// <summary>
		/// Nested shape for one shop entry, linking a shop id to an avatar id.
		/// </summary>
		public class cShopData {
			public int shop_id { get; private set; }
			public int avatar_id { get; private set; }
			/// <summary>
			/// new_flag is an int, so it needs a numeric comparison.
			/// </summary>
			public int new_flag { get; private set; }
		}
	}

	/// <summary>
	/// Purchase reply. It adds a money type and a point value to the common header.
	/// </summary>
	public sealed class cReceivePurchaseAvatarshop {
		public cReceivePurchaseAvatarshop() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// money_type and point sit side by side, and this type interprets neither of them.
		/// </summary>
		public int money_type { get; private set; }
		public int point { get; private set; }
	}

	/// <summary>
	/// Ranking reply: the player's rank, a period as two strings, totals and an array of
	/// cRankingData.
	/// </summary>
	public sealed class cReceiveGetRankingInfo{
		public cReceiveGetRankingInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// Here user_rank is an int. In cReceiveGetPlatinumRank a property with the same name is a
		/// cUserRankData object.
		/// </summary>
		public int user_rank { get; private set; }
		/// <summary>
		/// The ranking period bounds are strings, so they need parsing before any date comparison.
		/// </summary>
		public string ranking_start { get; private set; }
		public string ranking_end { get; private set; }
		/// <summary>
		/// ranking_total and ranking_num are separate counts. Neither is checked against
		/// ranking_data.Length.
		/// </summary>
		public int ranking_total { get; private set; }
		public int ranking_num { get; private set; }
		public int master_title_id { get; private set; }
		/// <summary>
		/// This array is null when unset.
		/// </summary>
		public cRankingData[] ranking_data { get; private set; }
	}

	/// <summary>
	/// One ranking-list row: a type, two rank values and an aggregate date string.
	/// </summary>
	public sealed class cUserListData {
		public int type { get; private set; }
		public int rank { get; private set; }
		/// <summary>
		/// whole_rank and rank are separate ints. This type does not derive either one from the
		/// other.
		/// </summary>
		public int whole_rank { get; private set; }
		public string aggregate_date { get; private set; }
	}

	/// <summary>
	/// Groups three cRankData records. Each reference is null when its record was not set.
	/// </summary>
	public sealed class cUserRankData {
		public cRankData this_month { get; private set; }
		public cRankData past_month { get; private set; }
		public cRankData year_rank { get; private set; }
	}

	/// <summary>
	/// One rank record: points, type, two rank values and an aggregate period held as two strings.
	/// </summary>
	public sealed class	cRankData {
		public int point { get; private set; }
		public int type { get; private set; }
		public int rank { get; private set; }
		public int whole_rank { get; private set; }
		/// <summary>
		/// aggregate_start and aggregate_end are strings and are not checked for order.
		/// </summary>
		public string aggregate_start { get; private set; }
		public string aggregate_end { get; private set; }
	}

	/// <summary>
	/// Rank reply that combines a list of cUserListData rows with the player's cUserRankData.
	/// </summary>
	public sealed class cReceiveGetPlatinumRank {
		public cReceiveGetPlatinumRank() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// ranking_type and read_flag have public setters, so any code can change them after the
		/// reply is received.
		/// </summary>
		public int ranking_type { get; set; }

		public int read_flag { get; set; }

		/// <summary>
		/// ranking_list is null when unset.
		/// </summary>
		public cUserListData[] ranking_list { get; private set; }
		/// <summary>
		/// Note the type here: cUserRankData, not the int user_rank of cReceiveGetRankingInfo.
		/// </summary>
		public cUserRankData user_rank { get; private set; }
	}

	/// <summary>
	/// Reply returning friends as an array of cFriendData, together with a separate count.
	/// </summary>
	public sealed class cReceiveGetFriendInfo{
		public cReceiveGetFriendInfo() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// friend_num is not tied to friend_data.Length, and friend_data is null when unset.
		/// </summary>
		public int friend_num { get; private set; }

		public cFriendData[] friend_data { get; private set; }
	}

	/// <summary>
	/// Reply to a friend request. It adds a friend state to the common header.
	/// </summary>
	public sealed class cReceiveFriendRequest{
		public cReceiveFriendRequest() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// friend_state is an int that this type does not interpret. It reads 0 when unset.
		/// </summary>
		public int friend_state { get; private set; }
	}

	/// <summary>
	/// Reply to accepting a friend. It has the same shape as cReceiveFriendRequest, but it is a
	/// separate type.
	/// </summary>
	public sealed class cReceiveFriendAgree{
		public cReceiveFriendAgree() {

		}

		/// <summary>アプリ情報（Android）</summary>
		public cAppInfo Android { get; private set; }
		/// <summary>アプリ情報（Apple）</summary>
		public cAppInfo iOS { get; private set; }
		/// <summary>アプリ情報（Switch）</summary>
		public cAppInfo Switch { get; private set; }
		/// <summary>マスター更新日時</summary>
		public long master_update { get; private set; }

		/// <summary>処理結果</summary>
		public int result { get; private set; }
		/// <summary>エラーコード</summary>
		public int code { get; private set; }
		/// <summary>エラーメッセージ</summary>
		public string message { get; private set; }
		/// <summary>現在時刻</summary>
		public string current_time { get; private set; }
		/// <summary>曜日タイプ(1:日曜 ～ 7:土曜)</summary>
		public int day_type { get; private set; }

		/// <summary>
		/// This has the same name and type as cReceiveFriendRequest.friend_state, but it is stored
		/// on this reply object.
		/// </summary>
		public int friend_state { get; private set; }
	}
}
