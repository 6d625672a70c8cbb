/*
 * Response shapes for the server API, nested inside the singleton cServerConnectManager so that
 * each is named through it, for example cServerConnectManager.cReceiveGetDeckInfo. Nearly every
 * class repeats one envelope: a cAppInfo per platform, a long master_update, then result, code and
 * message, and in most also current_time and day_type, followed by the payload for one request.
 * Setters are mostly private, so outside code can read these objects but cannot fill them; values
 * come from the class's own code or from reflection-based population such as a JSON parser. The
 * only behaviour is in cMissionResultData, whose two constructors turn the challenge-mission end
 * reply and the event-mission end reply into one common shape.
 */
using UnityEngine;
using Library;
using Library.DesignPattern;

/// <summary>
/// サーバー通信マネージャー
/// </summary>
public partial class cServerConnectManager : cSingleton<cServerConnectManager>
{
		#region JSONクラス
		/// <summary>
		/// フレンド申請返答：受信
		/// </summary>
		public sealed class cReceiveFriendReject
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// Each platform has its own cAppInfo property, so one reply can hold app info for
				/// Android, iOS and Switch together. None of these properties has an initializer,
				/// so any that are never set stay null.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// These five status members have no comments here. Further down, in the deck,
				/// mission and payment classes, members with the same names and types are
				/// documented as request validity, error code, error message, server time and day
				/// type.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				/// <summary>
				/// current_time stays a plain string. Nothing in this class turns it into a date,
				/// so any code that compares times must parse it itself.
				/// </summary>
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// フレンド状態
				public int friend_state { get; private set; }
		}

		/// <summary>
		/// フレンド解除：受信
		/// </summary>
		public sealed class cReceiveFriendRelease
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This class has the same members, names and types as cReceiveFriendReject. The
				/// two classes share no base type or interface, so code written against one cannot
				/// take the other without copying field by field.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// As in every envelope, result, code and day_type are ints with no initializer, so
				/// any that are not set read as 0.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// フレンド状態
				public int friend_state { get; private set; }
		}

		/// <summary>
		/// フレンド検索：受信
		/// </summary>
		public sealed class cReceiveFriendSearch
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// Like the two friend replies above, this class repeats the envelope member for
				/// member instead of inheriting it. A change to the envelope has to be made in each
				/// class separately.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// friend_num and friend_data, further down, arrive as separate members. Nothing
				/// here checks that the count equals friend_data.Length, so a loop that indexes the
				/// array with the count can run past its end if the two disagree.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// フレンド数
				public int friend_num { get; private set; }

				// フレンドデータ
				public cFriendData[] friend_data { get; private set; }
		}

		/// <summary>
		/// フレンド更新フラグ取得：受信
		/// </summary>
		public sealed class cReceiveFriendUpdateFlag
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// The Switch entry sits beside Android and iOS in the same way as in the other
				/// friend replies.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// This reply has nothing beyond the shared envelope, so a caller can learn only
				/// result, code, message, current_time and day_type from it.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }
		}

		/// <summary>
		/// 太枠ガチャ詳細情報：受信
		/// </summary>
		public sealed class cReceiveGetGreenWindowInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// Holds the detail reply for a gacha. Its list uses cGachaData, while
				/// cReceiveReGetGreenWindowInfo below has the same layout but uses cReGachaData.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// green_window_num, further down, is a count sent next to green_window_data. No
				/// code here keeps the two in agreement.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }
				// 列車カード数
				public int green_window_num { get; private set; }
				// 編成データ
				public cGachaData[] green_window_data { get; private set; }
		}

		/// <summary>
		/// 太枠ガチャ詳細情報(解析結果JSONデータクラス)
		/// </summary>
		public sealed class cReceiveReGetGreenWindowInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This class differs from cReceiveGetGreenWindowInfo only in the element type of
				/// green_window_data, so code that reads one cannot take the other.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// The envelope members here are the same as in the previous class, so both replies
				/// can be checked for success in the same way.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// 列車カード数
				public int green_window_num { get; private set; }
				// 編成データ
				public cReGachaData[] green_window_data { get; private set; }
		}

		/// <summary>
		/// 太枠ガチャ開始：受信
		/// </summary>
		public sealed class cReceiveGreenWindowStart
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This is the reply to starting a gacha draw. It carries the drawn cards and the
				/// currency balances that result from the draw.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// Unlike the envelope, train_card_num and train_card_data below have public
				/// setters, so code outside the class can replace the count or the card array after
				/// parsing. money_type, point, icoca and free_icoca stay read-only.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				/// <summary>
				/// The payload after day_type mixes card results with balances. A caller that shows
				/// the draw outcome and the remaining coins reads both from this one object.
				/// </summary>
				public int day_type { get; private set; }
				// 列車カード数
				public int train_card_num { get; set; }
				// 列車カード情報配列
				public cGachaCardData[] train_card_data { get; set; }
				// 通貨種別
				public int money_type { get; private set; }
				// ポイント
				public int point { get; private set; }
				// 保有コイン数
				public int icoca { get; private set; }
				// 無料コイン数
				public int free_icoca { get; private set; }
		}

		/// <summary>
		/// 臨時収入チェック
		/// </summary>
		public sealed class cReceiveRewardCheck
		{
				/// <summary>
				/// This cRewardData is nested in cReceiveRewardCheck, so only code inside that
				/// class resolves the bare name to it. cRewardData in the mission classes below
				/// resolves to another type with the same simple name, not to this one.
				/// </summary>
				public class cRewardData
				{
						// 報酬番号
						public int reward_id{ get; private set; }
						// アイテム種別
						public int reward_item_type { get; private set; }
						// アイテムID
						public int reward_item_id{ get; private set; }
						// 獲得数
						public int reward_item_num { get; private set; }
				}

				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// From here on the class repeats the common envelope in front of the invitation
				/// reward payload.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// reward_num and reward_data come separately, so code should bound loops by the
				/// array's Length rather than by the count alone. reward_flag is an int whose
				/// values are not defined in this class.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// 招待コード
				public string invitation_code { get; private set; }
				// 今月の招待成功数
				public int invitation_success_num { get; private set; }
				// 次の報酬付与までの招待成功数
				public int invitation_next_num { get; private set; }
				// 報酬受取フラグ
				public int reward_flag { get; private set; }
				// 報酬受取内容数
				public int reward_num { get; private set; }
				// 報酬
				public cRewardData[] reward_data { get; private set; }
		}

		/// <summary>
		/// 臨時収入受け取り：受信
		/// </summary>
		public sealed class cReceiveRewardReceive
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This reply and cReceiveRewardEntry below are identical envelopes with no
				/// payload.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// A caller of the reward receive request can get only the status members from this
				/// object; the reward itself is not echoed back.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }
		}

		/// <summary>
		/// 臨時収入エントリー：受信
		/// </summary>
		public sealed class cReceiveRewardEntry
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This class matches cReceiveRewardReceive member for member. Only the class name
				/// tells the two replies apart.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// As with every status-only reply here, success has to be read from result and
				/// code.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }
		}

		/// <summary>
		/// チャレンジミッション
		/// </summary>
		public class cChallenge_mission_data
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// Unlike most classes here, this one is not sealed. It is used as a nested value
				/// inside the start, end and event-end replies, so its own envelope members get
				/// values only if that nested object supplies them, and otherwise stay 0 or null.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// When this type is read as a nested object, these status members usually do not
				/// describe the request; the outer reply's own result and code do.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// チャレンジミッションID
				public int challenge_mission_id { get; private set; }
				// チャレンジミッションレベルID
				public int challenge_mission_level_id { get; private set; }
				// チャレンジミッション達成状況
				public int challenge_mission_status { get; private set; }
				/// <summary>
				/// There are three separate int condition flags, numbered 1 to 3. This class
				/// attaches no meaning to their values.
				/// </summary>
				public int clear_condition_flag_1 { get; private set; }
				public int clear_condition_flag_2 { get; private set; }
				public int clear_condition_flag_3 { get; private set; }
		}

		/// <summary>
		/// チャレンジミッション情報：受信
		/// </summary>
		public sealed class cReceiveGetChallengeMissionInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This is the reply that lists the active challenge missions. Its payload is an
				/// array of cChallengeMissionSaveData, not of cChallenge_mission_data.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// challenge_mission_num is sent next to challenge_mission_data. Nothing here
				/// checks that it matches the array length.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				//!< 発生中ミッション数
				public int challenge_mission_num { get; private set; }
				//!< ミッション発生データ
				public cChallengeMissionSaveData[] challenge_mission_data { get; private set; }
		}

		/// <summary>
		/// チャレンジミッション開始
		/// </summary>
		public sealed class cReceiveStartChallengeMissionInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// Starting a mission returns a single cChallenge_mission_data object rather than
				/// an array, plus the stamina state after the start.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// stamina and stamina_end_time here have the same names and types as the members
				/// in cUserData_Challenge_Mission, so both replies report stamina in the same form.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// チャレンジミッション情報
				public cChallenge_mission_data challenge_mission_data { get; private set; }
				// スタミナ
				public int stamina { get; private set; }
				// スタミナ本体値消費返却完了時刻
				public string stamina_end_time { get; private set; }
		}

		/// <summary>
		/// ユーザー情報
		/// </summary>
		public class cUserData_Challenge_Mission
		{
				// ユーザーランク
				public int user_rank { get; private set; }
				// マイル
				public int mileage { get; private set; }
				// 次のランクに必要なマイル
				public int next_mileage { get; private set; }
				// ランクの最低到達マイル
				public int prev_mileage { get; private set; }
				// スタミナ
				public int stamina { get; private set; }
				// スタミナ上限
				public int stamina_max { get; private set; }
				// スタミナ本体値消費返却完了時刻
				public string stamina_end_time { get; private set; }
				// フレンド数
				public int friend_num { get; private set; }
				// フレンド上限数
				public int friend_max_num { get; private set; }
				// 保有コイン数
				public int coin { get; private set; }
		}

		/// <summary>
		/// チャレンジミッション終了
		/// </summary>
		public sealed class cReceiveEndChallengeMissionInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This reply's envelope has no current_time or day_type members. After message it
				/// goes straight to the mission payload.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// Its payload members from challenge_mission_data through present_data are exactly
				/// the nine that cMissionResultData copies in its first constructor.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				/// <summary>
				/// The reward arrays after this point each use the cRewardData resolved at class
				/// scope, not cReceiveRewardCheck.cRewardData.
				/// </summary>
				public string message { get; private set; }

				// チャレンジミッション情報
				public cChallenge_mission_data challenge_mission_data { get; private set; }
				// ランクアップ
				public int  leveled_up { get; private set; }
				// ユーザー情報
				public cUserData_Challenge_Mission user_data { get; private set; }
				// クリア報酬
				public cRewardData[] clear_reward_data { get; private set; }
				// 特別クリア報酬
				public cRewardData[] sub_clear_reward_data { get; private set; }
				// ランクアップ報酬
				public cRewardData[] rank_reward_data { get; private set; }
				// 報酬マッチ報酬
				public cRewardData[] reward_rank_match_data { get; private set; }
				// ドロップ報酬
				public cRewardData[] drop_reward_data { get; private set; }
				// プレゼント
				public cPresent_data[] present_data { get; private set; }
		}

		/// <summary>
		/// イベント・ミッション終了
		/// </summary>
		public sealed class cReceiveEventMissionEnd
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This class declares cAppInfo for Android and iOS only, and like
				/// cReceiveEndChallengeMissionInfo it has no current_time or day_type.
				/// </summary>
				public cAppInfo iOS { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// Its first nine payload members share names and types with
				/// cReceiveEndChallengeMissionInfo, which lets cMissionResultData take either
				/// reply. The event members from reward_card_data onward, such as event_point,
				/// rank, point_history and scenario_id, are not carried into cMissionResultData.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				/// <summary>
				/// point_history is a bare int array. Nothing here fixes its length, so readers
				/// should not assume a set number of entries.
				/// </summary>
				public string message { get; private set; }

				// チャレンジミッション情報
				public cChallenge_mission_data challenge_mission_data { get; private set; }
				// ランクアップ
				public int leveled_up { get; private set; }
				// ユーザー情報
				public cUserData_Challenge_Mission user_data { get; private set; }
				// クリア報酬
				public cRewardData[] clear_reward_data { get; private set; }
				// 特別クリア報酬
				public cRewardData[] sub_clear_reward_data { get; private set; }
				// ランクアップ報酬
				public cRewardData[] rank_reward_data { get; private set; }
				// 報酬マッチカード
				public cGachaCardData[] reward_card_data{ get; private set; }
				// プレゼントフラグ
				public int present_flag { get; private set; }
				// 報酬演出アイテム
				public cGetItemData[] reward_item_data { get; private set; }
				// 報酬マッチ報酬
				public cRewardData[] reward_rank_match_data { get; private set; }
				// 現在のイベントポイント
				public int event_point { get; private set; }
				// イベント種別
				public int event_type { get; private set; }
				// 順位
				public int rank { get; private set; }
				// ゲット予定コイン
				public int gain_coin { get; private set; }
				// ゲット予定イベントポイント
				public int gain_event_point { get; private set; }
				// 獲得ポイント
				public int gain_point { get; private set; }
				// 現在のポイント
				public int point { get; private set; }
				// 今日以前の5日分のポイントリスト
				public int[] point_history { get; private set; }
				// ポイント報酬(特定イベントポイント反映あり)
				public int special_effected_event_point { get; private set; }
				// 受け取り済みポイント報酬リスト
				public cRewardData[] received_point_reward_list { get; private set; }
				// シナリオID
				public int scenario_id { get; private set; }
				// 累積ポイント
				public int total_point { get; private set; }
				// ドロップ報酬
				public cRewardData[] drop_reward_data { get; private set; }
				// プレゼント
				public cPresent_data[] present_data { get; private set; }
				// 下記ポイントでゲットリスト
				public cNextRewardData[] next_reward { get; private set; }
				// ポイントリスト
				public cPointList[] point_list { get; private set; }
		}

		/// <summary>
		/// ポイント獲得表示
		/// </summary>
		public class cNextRewardData {
				/// <summary>
				/// Each instance is one entry of next_reward in cReceiveEventMissionEnd. item_name
				/// arrives as text rather than as an item ID.
				/// </summary>
				public int point { get; private set; }//ポイント情報
				public int sub_type { get; private set; }//種別
				public string item_name { get; private set; }//品名
				public int item_num { get; private set; }//品数
		}

		/// <summary>
		/// ミッション結果データ
		/// </summary>
		public sealed class cMissionResultData {
				/// <summary>
				/// Copies nine members from the challenge end reply. The arrays and nested objects
				/// are assigned by reference, not cloned, so element changes made through either
				/// object show in both. A null argument throws NullReferenceException on the first
				/// read.
				/// </summary>
				public cMissionResultData(cReceiveEndChallengeMissionInfo result) {
						challenge_mission_data = result.challenge_mission_data;
						leveled_up = result.leveled_up;
						user_data = result.user_data;
						clear_reward_data= result.clear_reward_data;
						sub_clear_reward_data = result.sub_clear_reward_data;
						rank_reward_data = result.rank_reward_data;
						reward_rank_match_data = result.reward_rank_match_data;
						drop_reward_data = result.drop_reward_data;
						present_data = result.present_data;
				}

				/// <summary>
				/// This constructor makes the same nine assignments from the event end reply, so
				/// both sources produce the same shape. A new shared member has to be added to both
				/// bodies to keep them in step.
				/// </summary>
				public cMissionResultData(cReceiveEventMissionEnd result) {
						challenge_mission_data = result.challenge_mission_data;
						leveled_up = result.leveled_up;
						user_data = result.user_data;
						clear_reward_data= result.clear_reward_data;
						sub_clear_reward_data = result.sub_clear_reward_data;
						rank_reward_data = result.rank_reward_data;
						reward_rank_match_data = result.reward_rank_match_data;
						drop_reward_data = result.drop_reward_data;
						present_data = result.present_data;
				}
			
				// チャレンジミッション情報
				public cChallenge_mission_data challenge_mission_data { get; private set; }
				// ランクアップ
				public int leveled_up { get; private set; }
				// ユーザー情報
				public cUserData_Challenge_Mission user_data { get; private set; }
				// クリア報酬
				public cRewardData[] clear_reward_data { get; private set; }
				// 特別クリア報酬
				public cRewardData[] sub_clear_reward_data { get; private set; }
				// ランクアップ報酬
				public cRewardData[] rank_reward_data { get; private set; }
				// 報酬マッチ報酬
				public cRewardData[] reward_rank_match_data { get; private set; }
				// ドロップ報酬
				public cRewardData[] drop_reward_data { get; private set; }
				// プレゼント
				public cPresent_data[] present_data { get; private set; }
		}

		/// <summary>
		/// チャレンジミッション中断：受信
		/// </summary>
		public sealed class cReceiveGiveupChallengeMissionInfo
		{
			// アプリ情報
			public cAppInfo Android { get; private set; }
			/// <summary>
			/// This class is indented differently from its neighbours but holds the same envelope
			/// members.
			/// </summary>
			public cAppInfo iOS { get; private set; }
			public cAppInfo Switch { get; private set; }

			// マスターデータ更新フラグ(サーバー)
			public long master_update { get; private set; }

			/// <summary>
			/// Giving up a challenge mission returns only the envelope, so the reply confirms the
			/// request and nothing else.
			/// </summary>
			public int result { get; private set; }
			public int code { get; private set; }
			public string message { get; private set; }
			public string current_time { get; private set; }
			public int day_type { get; private set; }
		}

		/// <summary>
		/// デイリーミッション取得
		/// </summary>
		public sealed class cReceiveDailyMissionInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// daily_mission_num and daily_mission_data arrive separately. Nothing here keeps
				/// the count and the array length in agreement.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }

				// 異常時のエラーコード
				public int code { get; private set; }

				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }

				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }

				// ミッション数
				public int daily_mission_num { get; private set; }

				// ミッション一覧
				public cDailyMissionSaveData[] daily_mission_data { get; private set; }
		}

		/// <summary>
		/// デイリーミッション受領
		/// </summary>
		public sealed class cReceiveDailyMissionReceive
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// Receiving a daily mission returns only the envelope. No updated mission list
				/// comes back in this reply.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }

				// 異常時のエラーコード
				public int code { get; private set; }

				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }

				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }
		}

		/// <summary>
		/// 編成情報取得
		/// </summary>
		public sealed class cReceiveGetDeckInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// deck_data, at the end of this class, has a public setter, so code outside the
				/// class can replace the parsed deck list. deck_data_num stays read-only and can
				/// then disagree with it.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }

				// 異常時のエラーコード
				public int code { get; private set; }

				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }

				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }

				// 編成番号数
				public int deck_data_num { get; private set; }

				// 編成データ一覧
				public cDeckSaveData[] deck_data { get; set; }
		}

		/// <summary>
		/// 編成情報保存
		/// </summary>
		public sealed class cReceiveSaveDeckInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// Saving a deck returns only the envelope, so the saved decks are not echoed back.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }

				// 異常時のエラーコード
				public int code { get; private set; }

				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }

				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }
		}

		/// <summary>
		/// カードリモデリング情報取得(アップグレードシステム)
		/// </summary>
		public sealed class cReceiveGetDeckRemodelingInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// train_card_ids holds plain int IDs, not card objects, and train_card_num is sent
				/// beside it as a separate count.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }

				// 異常時のエラーコード
				public int code { get; private set; }

				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }

				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }

				// 列車カード(保持数)
				public int train_card_num { get; private set; }

				// 列車カードID
				public int[] train_card_ids { get; private set; }
		}

		/// <summary>
		/// カードリモデリング情報登録(アップグレードシステム)
		/// </summary>
		public sealed class cReceiveSaveDeckRemodelingInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// The remodel save reply returns the remaining point balance and a single
				/// cTrainCardSaveData for the remodelled card.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }

				// 異常時のエラーコード
				public int code { get; private set; }

				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }

				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }

				// ポイント残数
				public int point { get; private set; }

				/// <summary>
				/// This is a single object rather than an array, so each save reply carries one
				/// card's data.
				/// </summary>
				public cTrainCardSaveData train_card_data { get; private set; }

		}

		/// <summary>
		/// カード売却情報取得
		/// </summary>
		public sealed class cReceiveGetDeckSaleInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This class has the same payload layout as cReceiveGetDeckRemodelingInfo: a count
				/// plus an int array of card IDs.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }

				// 異常時のエラーコード
				public int code { get; private set; }

				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }

				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }
				
				// 列車カード(保持数)
				public int train_card_num { get; private set; }

				// 列車カードID
				public int[] train_card_ids { get; private set; }
		}
	
		/// <summary>
		/// カード売却情報登録
		/// </summary>
		public sealed class cReceiveSaveDeckSaleInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// The sale save reply carries the point balance after the sale and no card data.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }
	
				// リクエストの正常性
				public int result { get; private set; }
	
				// 異常時のエラーコード
				public int code { get; private set; }
	
				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }
	
				// サーバー時刻(JST)
				public string current_time { get; private set; }
	
				// 平日と休日と祝日
				public int day_type { get; private set; }
	
				// ポイント残数
				public int point { get; private set; }
		}

		/// <summary>
		/// 課金アイテム情報取得
		/// </summary>
		public sealed class cReceiveGetPaymentInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// shop_data, at the end of this class, has a public setter and uses the
				/// PaymentInfo element type. shop_data_num stays read-only.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }
	
				// 異常時のエラーコード
				public int code { get; private set; }
	
				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }
	
				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }
				
				// 課金アイテム情報数
				public int shop_data_num { get; private set; }

				// 課金アイテム情報
				public PaymentInfo[] shop_data { get; set; }
		}

		/// <summary>
		/// 課金アイテム予約
		/// </summary>
		public sealed class cReceivePaymentReserve
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// reserve_id is an int returned by the reserve request.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }

				// 異常時のエラーコード
				public int code { get; private set; }

				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }

				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }

				// 予約ID
				public int reserve_id{ get; private set; }
		}

		/// <summary>
		/// 課金アイテム実行
		/// </summary>
		public sealed class cReceivePaymentRun
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// The run reply returns only the point balance after the purchase.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }

				// 異常時のエラーコード
				public int code { get; private set; }

				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }

				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }

				// ポイント
				public int point { get; private set; }
		}

		/// <summary>
		/// ステーションチャレンジ詳細情報：受信
		/// </summary>
		public sealed class cReceiveGetStationChallengeInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// station_challenge_data_num is sent next to station_challenge_data, which is a
				/// single cStationChallengeSaveData object and not an array.
				/// station_challenge_next_date is a string, as current_time is.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }
	
				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }
	
				// リクエストの正常性
				public int result { get; private set; }
	
				// 異常時のエラーコード
				public int code { get; private set; }
	
				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }
	
				// サーバー時刻(JST)
				public string current_time { get; private set; }
	
				// 平日と休日と祝日
				public int day_type { get; private set; }
		
				// ステーションチャレンジ次回ログイン日時
				public string station_challenge_next_date { get; private set; }
		
				// ステーションチャレンジデータ数
				public int station_challenge_data_num { get; private set; }

				// ステーションチャレンジ情報
				public cStationChallengeSaveData station_challenge_data { get; private set; }
		}
	
		/// <summary>
		/// ステーションチャレンジ開始：受信
		/// </summary>
		public sealed class cReceiveStartStationChallenge
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// Starting a station challenge returns only the envelope.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }
	
				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }
	
				// リクエストの正常性
				public int result { get; private set; }
	
				// 異常時のエラーコード
				public int code { get; private set; }
	
				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }
	
				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }
		}
	
		/// <summary>
		/// ステーションチャレンジ終了：受信
		/// </summary>
		public sealed class cReceiveEndStationChallenge
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// Ending a station challenge also returns only the envelope, with the same members
				/// as cReceiveStartStationChallenge.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }
	
				// 異常時のエラーコード
				public int code { get; private set; }
	
				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }
	
				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }
		}

		/// <summary>
		/// シリアルコード入力：受信
		/// </summary>
		public sealed class cReceiveSerialCodeReceive
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// A serial code reply describes a single granted item: item_type, item_id,
				/// item_quantity and a message_id, all ints.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }
	
				// リクエストの正常性
				public int result { get; private set; }
	
				// 異常時のエラーコード
				public int code { get; private set; }
	
				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }
	
				// サーバー時刻(JST)
				public string current_time { get; private set; }

				// 平日と休日と祝日
				public int day_type { get; private set; }
				
				// アイテム種別
				public int item_type { get; private set; }
				
				// アイテムID
				public int item_id { get; private set; }
				
				// アイテム個数
				public int item_quantity { get; private set; }
				
				// シリアル利用時メッセージID
				public int message_id { get; private set; }
		}

		/// <summary>
		/// マイページ情報取得：受信
		/// </summary>
		public sealed class cReceiveGetMyPageInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This class holds six int flags after the envelope, one per home-screen area.
				/// None of them is interpreted here.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// The status members here have no comments, as in the friend and gacha replies.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// プレゼントフラグ
				public int present_flag { get; private set; }
				// お知らせフラグ
				public int news_flag { get; private set; }
				// フレンドフラグ
				public int friend_flag { get; private set; }
				// デイリーフラグ
				public int daily_flag { get; private set; }
				// ゴールドチケットフラグ
				public int gold_ticket_flag { get; private set; }
				// DMフラグ
				public int dm_flag { get; private set; }
		}

		/// <summary>
		/// プロフィール情報取得：受信
		/// </summary>
		public sealed class cReceiveGetProfileInfo
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// gender, age and location are int codes, and avatar_head and avatar_face are int
				/// IDs. Only nickname and profile_comment are text.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// first_flag appears here and in cReceiveProfileUpdate with the same int type.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// ニックネーム
				public string nickname { get; private set; }

				// アバターヘッド
				public int avatar_head { get; private set; }
				
				// アバターフェイス
				public int avatar_face { get; private set; }

				// 性別
				public int gender { get; private set; }
				
				// 年齢
				public int age { get; private set; }
				
				// 地域
				public int location { get; private set; }
				
				// プロフィール初回登録フラグ
				public int first_flag { get; private set; }

				// プロフィールコメント
				public string profile_comment { get; private set; }	
		}

		/// <summary>
		/// プロフィール更新：受信
		/// </summary>
		public sealed class cReceiveProfileUpdate
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// The profile update reply pairs first_flag with one present item, given as type,
				/// id, count and message id.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				/// <summary>
				/// The present members are plain ints, and this class sets no default beyond 0.
				/// </summary>
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				public string current_time { get; private set; }
				public int day_type { get; private set; }

				// プロフィール初回登録フラグ
				public int first_flag { get; private set; }
				
				// プロフィール初回登録プレゼントアイテム種別
				public int present_item_type { get; private set; }
				
				// プロフィール初回登録プレゼントアイテムID
				public int present_item_id { get; private set; }
				
				// プロフィール初回登録プレゼントアイテム個数
				public int present_item_num { get; private set; }
				
				// プロフィール初回登録プレゼントメッセージID
				public int present_message_id { get; private set; }
		}

		/// <summary>
		/// 通貨交換
		/// </summary>
		public sealed partial class cReceiveConvertCurrencies
		{
				// アプリ情報
				public cAppInfo Android { get; private set; }
				/// <summary>
				/// This class is declared partial as well as sealed. Here it has the envelope only
				/// up to message, with no current_time or day_type.
				/// </summary>
				public cAppInfo iOS { get; private set; }
				public cAppInfo Switch { get; private set; }

				// マスターデータ更新フラグ(サーバー)
				public long master_update { get; private set; }

				// リクエストの正常性
				public int result { get; private set; }
	
				// 異常時のエラーコード
				public int code { get; private set; }
	
				// エラー文言 異常時のみ最低限の文言が入る
				public string message { get; private set; }
		}

		#endregion // クラス
}
