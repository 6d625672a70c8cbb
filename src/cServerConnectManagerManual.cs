using UnityEngine;
using Library.DesignPattern;

public partial class cServerConnectManager
{
    /// <summary>
    /// 通貨変換のレスポンス
    /// </summary>
    public sealed partial class cReceiveConvertCurrencies
    {
        /// <summary>
        /// サーバー現在日時
        /// </summary>
        public string current_time { get; private set; }

        /// <summary>
        /// 特殊報酬発動不可(0):発動不可:発動可(1)
        /// </summary>
        public int day_type { get; private set; }
        /// <summary>
        /// 現在のコイン
        /// </summary>
        public int coin { get; private set; }
        /// <summary>
        /// 現在の有償コカ
        /// </summary>
        public int icoca { get; private set; }
        /// <summary>
        /// 現在の無償コカ
        /// </summary>
        public int free_icoca { get; private set; }
    }

    /// <summary>
    /// ランキングトップからランキングデータの受け取り
    /// </summary>
    public sealed class cReceiveGetEventRanking
    {
        /// <summary>
        /// The empty public parameterless constructor keeps this type creatable by reflection; no
        /// code here writes the private setters, so until something fills them by reflection, ints
        /// read 0, long 0, and strings, arrays and cAppInfo references read null.
        /// </summary>
        public cReceiveGetEventRanking()
        {
        }
        /// <summary>
        /// Android版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Android { get; private set; }
        /// <summary>
        /// iOS版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo iOS { get; private set; }

        /// <summary>
        /// Switch版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Switch { get; private set; }
        /// <summary>
        /// マスタ更新情報
        /// </summary>
        public long master_update { get; private set; }

        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 通知するメッセージ。
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// サーバー現在日時
        /// </summary>
        public string current_time { get; private set; }
        /// <summary>
        /// 特殊報酬発動不可(0):発動不可:発動可(1)
        /// </summary>
        public int day_type { get; private set; }
        /// <summary>
        /// ユーザーの順位
        /// </summary>
        public int user_rank { get; private set; }
        /// <summary>
        ///  ランキングに掲載された合計ユーザー数
        /// </summary>
        public int ranking_total { get; private set; }
        /// <summary>
        /// 返ってきたランキングデータ件数
        /// </summary>
        public int ranking_num { get; private set; }
        /// <summary>
        /// ランキングデータ情報
        /// </summary>
        public cServerConnectManager.cRankingData[] ranking_data { get; private set; }
    }

    /// <summary>
    /// レイアウト取得のレスポンス
    /// </summary>
    public sealed class cReceiveLayoutGet
    {
        /// <summary>
        /// parts_data holds cLayoutData, which has no layout_id; the layout a part belongs to is
        /// carried once by layout_id on this response, not per part.
        /// </summary>
        public cReceiveLayoutGet()
        {
        }
        /// <summary>
        /// Android版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Android { get; private set; }
        /// <summary>
        /// iOS版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo iOS { get; private set; }

        /// <summary>
        /// Switch版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Switch { get; private set; }

        /// <summary>
        /// マスタ更新情報
        /// </summary>
        public long master_update { get; private set; }

        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 通知するメッセージ。
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// サーバー現在日時
        /// </summary>
        public string current_time { get; private set; }
        /// <summary>
        /// 特殊報酬発動不可(0):発動不可:発動可(1)
        /// </summary>
        public int day_type { get; private set; }
        /// <summary>
        /// レイアウトID
        /// </summary>
        public int layout_id { get; private set; }
        /// <summary>
        /// レイアウトパーツデータ
        /// </summary>
        public cServerConnectManager.cLayoutData[] parts_data { get; private set; }
        /// <summary>
        /// アイテム生産データ
        /// </summary>
        public cServerConnectManager.cItemProductionData[] item_production_data { get; private set; }
    }

    /// <summary>
    /// 配置情報取得のレスポンス
    /// </summary>
    public sealed class cReceiveLayoutPartsGet
    {
        /// <summary>
        /// parts_data here is cLayoutPartsData, which carries layout_id on each element, unlike the
        /// cLayoutData returned by the layout and friend-layout responses.
        /// </summary>
        public cReceiveLayoutPartsGet()
        {
        }
        /// <summary>
        /// Android版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Android { get; private set; }
        /// <summary>
        /// iOS版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo iOS { get; private set; }

        /// <summary>
        /// Switch版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Switch { get; private set; }
        /// <summary>
        /// マスタ更新情報
        /// </summary>
        public long master_update { get; private set; }

        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 通知するメッセージ。
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// サーバー現在日時
        /// </summary>
        public string current_time { get; private set; }
        /// <summary>
        /// 特殊報酬発動不可(0):発動不可:発動可(1)
        /// </summary>
        public int day_type { get; private set; }
        /// <summary>
        /// レイアウトパーツデータ
        /// </summary>
        public cServerConnectManager.cLayoutPartsData[] parts_data { get; private set; }
    }

    /// <summary>
    /// レイアウトパーツ更新のレスポンス
    /// </summary>
    public sealed class cReceiveLayoutUpdate
    {
        /// <summary>
        /// This response carries only the shared header fields; the updated layout itself is not
        /// returned, so any local copy of the layout has to be kept or fetched again.
        /// </summary>
        public cReceiveLayoutUpdate()
        {
        }
        /// <summary>
        /// Android版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Android { get; private set; }
        /// <summary>
        /// iOS版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo iOS { get; private set; }

        /// <summary>
        /// Switch版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Switch { get; private set; }

        /// <summary>
        /// マスタ更新情報
        /// </summary>
        public long master_update { get; private set; }

        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 通知するメッセージ。
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// サーバー現在日時
        /// </summary>
        public string current_time { get; private set; }
        /// <summary>
        /// 特殊報酬発動不可(0):発動不可:発動可(1)
        /// </summary>
        public int day_type { get; private set; }
    }
    /// <summary>
    /// レイアウトパーツ購入のレスポンス
    /// </summary>
    public sealed class cReceiveLayoutPartsBuy
    {
        /// <summary>
        /// parts_data uses the same cLayoutPartsData shape as the parts-list response, so both can
        /// go through the same handling.
        /// </summary>
        public cReceiveLayoutPartsBuy()
        {
        }
        /// <summary>
        /// Android版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Android { get; private set; }
        /// <summary>
        /// iOS版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo iOS { get; private set; }

        /// <summary>
        /// Switch版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Switch { get; private set; }
        /// <summary>
        /// マスタ更新情報
        /// </summary>
        public long master_update { get; private set; }

        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 通知するメッセージ。
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// サーバー現在日時
        /// </summary>
        public string current_time { get; private set; }
        /// <summary>
        /// 特殊報酬発動不可(0):発動不可:発動可(1)
        /// </summary>
        public int day_type { get; private set; }
        /// <summary>
        /// レイアウトパーツデータ
        /// </summary>
        public cServerConnectManager.cLayoutPartsData[] parts_data { get; private set; }
    }
    /// <summary>
    /// フレンドのレイアウトへのいいね！のレスポンス
    /// </summary>
    public sealed class cReceiveFriendGood
    {
        /// <summary>
        /// Only the shared header fields come back; the new good count is not in this response and
        /// is read from good_quantity in the friend layout response.
        /// </summary>
        public cReceiveFriendGood()
        {
        }
        /// <summary>
        /// Android版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Android { get; private set; }
        /// <summary>
        /// iOS版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo iOS { get; private set; }

        /// <summary>
        /// Switch版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Switch { get; private set; }
        /// <summary>
        /// マスタ更新情報
        /// </summary>
        public long master_update { get; private set; }

        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 通知するメッセージ。
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// サーバー現在日時
        /// </summary>
        public string current_time { get; private set; }
        /// <summary>
        /// 特殊報酬発動不可(0):発動不可:発動可(1)
        /// </summary>
        public int day_type { get; private set; }
    }
    /// <summary>
    /// フレンドのレイアウト情報取得のレスポンス
    /// </summary>
    public sealed class cReceiveFriendLayoutGet
    {
        /// <summary>
        /// friend_user_data is a single object and friend_user_deck a plain int array, not
        /// cFriendLayoutDeckData; both stay null until filled, as do parts_data and
        /// layout_item_data.
        /// </summary>
        public cReceiveFriendLayoutGet()
        {
        }
        /// <summary>
        /// Android版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Android { get; private set; }
        /// <summary>
        /// iOS版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo iOS { get; private set; }

        /// <summary>
        /// Switch版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Switch { get; private set; }

        /// <summary>
        /// マスタ更新情報
        /// </summary>
        public long master_update { get; private set; }

        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 通知するメッセージ。
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// サーバー現在日時
        /// </summary>
        public string current_time { get; private set; }
        /// <summary>
        /// 特殊報酬発動不可(0):発動不可:発動可(1)
        /// </summary>
        public int day_type { get; private set; }
        /// <summary>
        /// レイアウトへのいいね！数
        /// </summary>
        public int good_quantity { get; private set; }
        /// <summary>
        /// フレンドフラグ
        /// </summary>
        public int friend_flag { get; private set; }
        /// <summary>
        /// レイアウトパーツ情報データ
        /// </summary>
        public cServerConnectManager.cLayoutData[] parts_data { get; private set; } 
        /// <summary>
        /// ユーザーレイアウトアイテムデータ
        /// </summary>
        public cServerConnectManager.cFriendLayoutItemData[] layout_item_data { get; private set; }
        /// <summary>
        /// フレンドのユーザーデータ
        /// </summary>
        public cServerConnectManager.cFriendLayoutUserData friend_user_data { get; private set; }
        /// <summary>
        /// デッキ内に入っている車両のコードリスト
        /// </summary>
        public int[] friend_user_deck { get; private set; }
    }
    /// <summary>
    /// フレンドのデッキデータ
    /// </summary>
    public class cFriendLayoutDeckData
    {
        /// <summary>
        /// deck_id and train_card_ids are filled only through the private setters; train_card_ids
        /// reads null when not set, so treat null as an empty deck.
        /// </summary>
        public cFriendLayoutDeckData()
        {
        }
    /// <summary>
    /// デッキID
    /// </summary>
        public int deck_id { get; private set; }
        /// <summary>
        /// デッキ内に入っている車両のコード
        /// </summary>
        public int[] train_card_ids { get; private set; }
    }

    /// <summary>
    /// フレンドのレイアウトアイテムデータ
    /// </summary>
    public class cFriendLayoutItemData 
    {
        /// <summary>
        /// item_id and item_type are read together as a pair; item_num is the held quantity and
        /// reads 0 when unset.
        /// </summary>
        public cFriendLayoutItemData()
        {
       }
        /// <summary>
        /// レイアウトアイテム系テーブルID
        /// </summary>
        public int layout_item_id { get; private set; }
        /// <summary>
        /// アイテムコード
        /// </summary>
        public int item_id { get; private set; }
        /// <summary>
        /// アイテム種別
        /// </summary>
        public int item_type { get; private set; }
        /// <summary>
        /// アイテム所持数量
        /// </summary>
        public int item_num { get; private set; }
    }

    /// <summary>
    /// フレンドのユーザーデータ
    /// </summary>
    public class cFriendLayoutUserData
    {
       /// <summary>
       /// last_login_date and profile_comment are plain strings, not parsed here; either may be
       /// null, and the flag and state fields read 0 when unset.
       /// </summary>
       public cFriendLayoutUserData()
        {
       }

    /// <summary>
    /// フレンドのユーザーid
    /// </summary>
    public int friend_user_id { get; private set; }

        /// <summary>
        /// フレンドの名前
        /// </summary>
        public string friend_name { get; private set; }

        /// <summary>
        /// フレンドのユーザーランク
        /// </summary>
        public int friend_rank { get; private set; }

        /// <summary>
        /// フレンドのユーザー表情コード
        /// </summary>
        public int avatar_face { get; private set; }

        /// <summary>
        /// フレンドのユーザー頭アイコンコード
        /// </summary>
        public int avatar_head { get; private set; }

        /// <summary>
        /// フレンドのステータス
        /// </summary>
        public int friend_state { get; private set; }

        /// <summary>
        /// 最終ログイン日
        /// </summary>
        public string last_login_date { get; private set; }

        /// <summary>
        /// 新着フラグ
        /// </summary>
        public int new_flag { get; private set; }

        /// <summary>
        /// 称号
        /// </summary>
        public int master_title_id { get; private set; }

        /// <summary>
        /// フレンドキャラのコメント
        /// </summary>
        public string profile_comment { get; private set; }
    }

    /// <summary>
    /// レイアウトパーツデータ
    /// </summary>
    public class cLayoutPartsData
    {
        /// <summary>
        /// x, y and angle are whole numbers; any scaling to scene units or degrees is done by
        /// whoever reads them.
        /// </summary>
        public cLayoutPartsData()
        {
        }
        /// <summary>
        /// レイアウトパーツデータid
        /// </summary>
        public int id { get; private set; }
        /// <summary>
        /// レイアウトId
        /// </summary>
        public int layout_id { get; private set; }
        /// <summary>
        /// パーツId
        /// </summary>
        public int parts_id { get; private set; }
        /// <summary>
        /// X座標
        /// </summary>
        public int x { get; private set; }
        /// <summary>
        /// Y座標
        /// </summary>
        public int y { get; private set; }
        /// <summary>
        /// 回転角度
        /// </summary>
        public int angle { get; private set; }
    }
    /// <summary>
    /// レイアウトデータ
    /// </summary>
    public class cLayoutData
    {
        /// <summary>
        /// This shape matches cLayoutPartsData without layout_id, so converting between the two has
        /// to take the layout id from the enclosing response.
        /// </summary>
        public cLayoutData()
        {
        }
        /// <summary>
        /// レイアウトパーツデータid
        /// </summary>
        public int id { get; private set; }
        /// <summary>
        /// パーツId
        /// </summary>
        public int parts_id { get; private set; }
        /// <summary>
        /// X座標
        /// </summary>
        public int x { get; private set; }
        /// <summary>
        /// Y座標
        /// </summary>
        public int y { get; private set; }
        /// <summary>
        /// 回転角度
        /// </summary>
        public int angle { get; private set; }
    }
    /// <summary>
    /// アイテム生産データ
    /// </summary>
    public class cItemProductionData
    {
        /// <summary>
        /// available_at is left as the server's string; comparing it with current_time needs both
        /// parsed in one format, and this class does no parsing.
        /// </summary>
        public cItemProductionData()
        {
        }
        /// <summary>
        /// 配置パーツID
        /// </summary>
        public int parts_data_id { get; private set; }
        /// <summary>
        /// 生成完了日時
        /// </summary>
        public string available_at { get; private set; }
        /// <summary>
        /// アイテムコード
        /// </summary>
        public int item_id { get; private set; }
        /// <summary>
        /// アイテム種別
        /// </summary>
        public int item_type { get; private set; }
        /// <summary>
        /// アイテム所持数量
        /// </summary>
        public int item_num { get; private set; }
    }
    /// <summary>
    /// ポイント一覧
    /// </summary>
    public class cPointList
    {
        /// <summary>
        /// Each entry pairs a sub_type with its point total; nothing here forces sub_type to be
        /// unique within point_list.
        /// </summary>
        public cPointList()
        {
        }
        /// <summary>
        /// サブタイプ
        /// </summary>
        public int sub_type { get; private set; }
        /// <summary>
        /// ポイント
        /// </summary>
        public int point { get; private set; }
    }

    /// <summary>
    /// イベント情報取得のレスポンス
    /// </summary>
    public sealed class cReceiveGetEventInfo
    {
        /// <summary>
        /// Unlike the other event and layout responses, this one has no Switch app info.
        /// total_point is a long while point and point_history entries are int, so totals should be
        /// summed into a long.
        /// </summary>
        public cReceiveGetEventInfo()
        {
        }
        /// <summary>
        /// Android版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo Android { get; private set; }
        /// <summary>
        /// iOS版最新アプリ情報
        /// </summary>
        public cServerConnectManager.cAppInfo iOS { get; private set; }
        /// <summary>
        /// マスタ更新情報
        /// </summary>
        public long master_update { get; private set; }

        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 通知するメッセージ。
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// サーバー現在日時
        /// </summary>
        public string current_time { get; private set; }
        /// <summary>
        /// 特殊報酬発動不可(0):発動不可:発動可(1)
        /// </summary>
        public int day_type { get; private set; }
        /// <summary>
        /// イベントセッションid
        /// </summary>
        public int event_session_id { get; private set; }
        /// <summary>
        /// イベント最終順位
        /// </summary>
        public int rank { get; private set; }
        /// <summary>
        /// イベントポイント
        /// </summary>
        public int point { get; private set; }
        /// <summary>
        /// イベント形式
        /// </summary>
        public int event_type { get; private set; }
        /// <summary>
        /// 現在挑戦中のレベル
        /// </summary>
        public int entry { get; private set; }
        /// <summary>
        /// クリア条件
        /// </summary>
        public int play_condition { get; private set; }
        /// <summary>
        /// イベントポイントの推移
        /// </summary>
        public int[] point_history { get; private set; }
        /// <summary>
        /// 合計イベントポイント
        /// </summary>
        public long total_point { get; private set; }
        /// <summary>
        /// 現在挑戦中のグループ
        /// </summary>
        public int group_id { get; private set; }
        /// <summary>
        /// ポイント一覧
        /// </summary>
        public cServerConnectManager.cPointList[] point_list { get; private set; }
    }

}
