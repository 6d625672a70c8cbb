using UnityEngine;
using System;
using System.Security.Cryptography;

/// <summary>
/// サーバー関係
/// </summary>
public partial class cServerConnectManager : Library.DesignPattern.cSingleton<cServerConnectManager>
{

	public sealed partial class cEventPointGetList {
        public int point { get; set; }
    }

	/// <summary>
	/// Unlike the cSend payloads below, this class is public with public getters, so its values can
	/// be read from outside.
	/// </summary>
	public sealed class cSendEventPointGet {
        public int user_id { get; set; }
        public int event_session_id { get; set; }
        /// <summary>
        /// This array has no initializer, so it is null until assigned.
        /// </summary>
        public cEventPointGetList[] point_list { get; set; }
    }

    /// <summary>
    /// 接続種別
    /// </summary>
    public enum eConnectType
    {
        /// <summary>
        /// Members take their numbers from their position, starting at 0. Inserting, removing or
        /// reordering any member renumbers every member after it, so add new types at the end.
        /// </summary>
        GlobalDomain = 0,				// グローバルドメイン取得
        GlobalAppVersion,				// グローバルアプリバージョン検索
        UserEntry,						// ユーザー登録
        UserLogin,						// ログイン
		UserTimeout,					//ログイン不可
		UserStealth,					// ゲスト認証移行済み
		UserChangeEntry,				// ユーザー移行コード登録
		UserChange,						// ユーザー所持データ移行
        GetUserInfo,					// ユーザー取得
        SaveUserInfo,					// ユーザー保存
        GetTutorialProgress,			// チュートリアル進行度取得
        SaveTutorialProgress,			// チュートリアル進行度保存
        GetLoginBonusInfo,				// ログインボーナス情報取得
        LoginBonusReceive,				// ログインボーナス受け取り
        GetNewsInfo,					// お知らせ情報取得
        SaveNewsInfo,					// お知らせ情報保存
        GetPresentInfo,					// プレゼント情報受け取り
        PresentReceive,					// プレゼント受け取り
		GetAvatarInfo,					// アバター取得
        SaveAvatarInfo,					// アバター保存
		GetAvatarShop,					// アバターショップ情報取得
        PurchaseAvatarshop,				// アバター購入
		GetRankingInfo,					// ランキング データ情報取得
		GetFriendInfo,					// フレンド取得
		FriendRequest,					//フレンド申請
		FriendAgree,					//フレンド承認
		FriendReject,					//フレンド拒否
		FriendRelease,					//フレンド解除
		FriendSearch,					//フレンド検索
		FriendUpdateFlag,				//フレンド申請時の受け取り拒否設定変更
		GetGreenWindowInfo,				// 緑窓口情報取得
		GreenWindowStart,				// 緑窓口実行
        RewardCheck,					// 報酬チェック
        RewardReceive,					// 報酬受け取り
        RewardEntry, 					// リワード一括受け取り
        GetChallengeMissionInfo,		// チャレンジミッション情報取得
        StartChallengeMissionInfo,		// チャレンジミッション開始
        EndChallengeMissionInfo,		// チャレンジミッション終了
        DailyMissionInfo,				// デイリーミッション情報取得
        DailyMissionReceive,			// デイリーミッション受け取り
        GetDeckInfo,					// デッキ情報取得
        SaveDeckInfo,					// デッキ情報保存
        GetDeckRemodelingInfo,			// デッキ再編成情報取得
        SaveDeckRemodelingInfo,			// デッキ再編成情報保存
        GetDeckSaleInfo,				// デッキ販売情報取得
        SaveDeckSaleInfo,				// デッキ販売情報保存
        GetPaymentInfo,					// 課金情報取得
        PaymentReserve,					// 購入リクエスト
        PaymentRun,						// 購入実行
        GetStationChallengeInfo,		// 駅長チャレンジ情報取得
        StartStationChallenge,			// 駅長チャレンジ開始
        EndStationChallenge,			// 駅長チャレンジ終了
		SerialCodeReceive,				// シリアルコード受け取り
		GetMyPageInfo,					// マイページ取得
		SaveSerialCodeInfo,				// シリアルコード保存
        GetMstChallengeMissionLevels,	// マスターデータを取得します。　チャレンジミッション区分
        GetMstChallengeMissions,		// マスターデータを取得します。　チャレンジミッション
        GetMstDailyMissions,			// マスターデータを取得します。　デイリーミッション
        GetMstStationMasterChallenges,	// マスターデータを取得します。　駅長チャレンジ
        GetMstStationsMasterChallengeQuestions, // マスターデータを取得します。　駅長チャレンジ問題
        GetMstNpcUsers,					// マスターデータを取得します。　NPCユーザー
        GetMstNpcUserDecks,				// マスターデータを取得します。　NPCユーザーデッキ
        GetMstMaps,						// マスターデータを取得します。　マップ
        GetMstObjects,					// マスターデータを取得します。　オブジェクト
        GetMstStations,					// マスターデータを取得します。　駅
        GetMstRoutes,					// マスターデータを取得します。　路線
        GetMstEvents,					// マスターデータを取得します。　イベント
        GetMstCards,					// マスターデータを取得します。　カード
        GetMstAvatars,					// マスターデータを取得します。　アバター
        GetMstGachas,					// マスターデータを取得します。　ガチャ
        GetMstGachaOdds,				// マスターデータを取得します。　ガチャ排出率
        GetMstBoxGachaCards,			// マスターデータを取得します。　ボックスガチャ排出カード
        GetMstItems,					// マスターデータを取得します。　アイテム
        GetMstInformations,				// マスターデータを取得します。　お知らせ
        GetMstBanners,					// マスターデータを取得します。　バナー
        GetMstLoginBonuses,				// マスターデータを取得します。　ログインボーナス
        GetMstCampaigns,				// マスターデータを取得します。　キャンペーン
        GetMstPresents,					// マスターデータを取得します。　プレゼント
        GetMstPresentMessage,			// マスターデータを取得します。　プレゼントメッセージ
        GetMstSerifs,					// マスターデータを取得します。　セリフ
        GetMstAppPurchaseProducts,		// マスターデータを取得します。　アプリ内購入商品
        GetMstShopItems,				// マスターデータを取得します。　アイテム商品
        GetMstShopAvatars,				// マスターデータを取得します。　アバター商品
        GetMstUserGrows,				// マスターデータを取得します。　ユーザー成長
        GetMstRankingRewards,			// マスターデータを取得します。　ランキング報酬
        GetMstInvitationRewards,		// マスターデータを取得します。　家族・友達招待報酬
        GetMstSerialcodes,				// マスターデータを取得します。　シリアルコード
        GetMstErrorCodes,				// マスターデータを取得します。　エラーコード
        GetMstStaminaExtensions,		// マスターデータを取得します。　スタミナ回復
		GetAssetBundleInfo,				// アセットバンドル情報取得
		GetCard,						// マスター情報取得　カード
		GetItem,						// マスター情報取得　アイテム
        GetUserStopStation,				// ログイン中のユーザーの停車駅情報取得
        CheckIn,						// 位置情報ごとのチェックイン
        StationMasterChallengeStart,	// 駅長チャレンジ開始
        StationMasterChallengeEnd,		// 駅長チャレンジ終了
		StaminaRecoveryRun,				// スタミナ回復チケット使用処理
		TrainNumExtensionRun,			// 列車本数延長　使用処理
		GetCampaign,					// キャンペーンデータ取得処理
		PaymentGoogle,					// GooglePlay購入処理
		PaymentApple,					// AppStore購入
		GetPostal,						// 郵便番号取得
        GetWeather,                     //天気情報取得
        GlobalDownloadList,				// グローバル共有ダウンロードリスト取得
        GetMstStartStations,			// マスターデータを取得します。　出発地駅
        GetMstDestinationStations,		// マスターデータを取得します。　目的地駅
        MultiSTart,						// マルチ起動
        GetMstCommons,					// マスターデータを取得します。　ユーザー経験値
        GetUserWeekHistory,				// ユーザー週報取得
        GetMstMaterials,	// 実り使用素材マスター
        GetMstStamps,		// 位置情報スタンプマスター
        GetMuseum,			// 旅の収穫物取得
        CheckInStationInfo,	// 位置情報ごとのチェックイン
        BehaviorLog,		// 行動ログ申請
        GetHistoryRankingInfo,		// 歴軌道ランキング月次データ情報取得
		GetHistoryMonthRankingInfo,	// 歴軌道ランキング月次データ情報取得
		GetPlatinumRankingInfo,		// プラチナ特急ランキング情報取得
		GetPlatinumRank,			// プラチナ特急通算ランキング情報取得
		GetTravelledRoute,			// 区間チェックイン取得　路線ごとに取得
		GetMstModels,				// 3Dモデルマスターを取得します
		GetMstTitleHonor,			// マスターデータを取得します。　称号
		GetTitleHonorList,			// ユーザーが獲得した称号一覧取得
		GetTitleHonorReward,		// 称号報酬受け取り
		SaveTitleHonorSetting,		// 称号個数設定保存
		SendPresent,				// プレゼント送付
        GetMstRankMatchRewards,		// 級位報酬マスターデータを取得する
		GiveupChallengeMission,		// チャレンジミッションをやめる
		GetProfileInfo,				// プロフィール画面取得
		ProfileUpdate,				// プレイヤー情報設定画面更新
		ConvertCurrency,			// 路線通貨変換
		GetEventRanking,			// イベントランキング情報
		GetMstConvertCurrencies,	// 路線通貨変換上限マスターデータを取得する
		GetMstEventSessions,		// イベントマスター
		EventMissionStart,			// チャレンジミッション開始
		GetMstEventChallengeMissions,	// イベントチャレンジミッションマスター
		GetEventInfo,				// 個人のイベント用獲得ポイント情報
		EventChallengeMissionEnd,	// チャレンジミッション終了
        GetMstEventPointRewards,	// ポイント報酬マスターデータを取得する
        GetMstEventSpecialCards,	// イベントカードマスター
        TutorialSkip,				// チュートリアルスキップ
        GetMstEffectItems,			// エフェクト取得アイテムマスター
		TournamentEntry,			// トーナメントエントリー
        GetGreenPresentsInfo,		// プレゼント情報取得
        GetStoryInfo,				// ストーリー情報取得
        StoryRead,					// ストーリー一括読み込み
        ConvertMedal,				// メダル歴史回廊獲得
        GetMstScenarios,			// シナリオマスターを取得
        GetMstChapters,				// チャプター情報をマスターから取得
        GetMstScenarioResouces,		// シナリオリソースマスターを取得
        GetMstScoreBoostItem,		// アイテム適用倍率マスターを取得する
        GetMstChallengeMissionMenus,// チャレンジミッションメニューマスターを取得
        GetMstConvertStationMedals,	// 駅ミッション用替換メダル数
        GetMstCardSkills,			// カードスキルマスター
		EventPresentGet,			// イベントポイント報酬受取
		PresentDistribution,		// プレゼント配布
		PresentLocalCardAllSell, 	// カード一括売却
		GetMstEventRarities, 		// 希少価値マスター
        GetBoxLoginBonusInfo,		// ログインボーナス情報取得
        GetMstEventMissions,		// イベントミッションマスターを取得します。、
        EventPointGet,				// ミッション報酬受け取り
        CardLock,					// カードロック設定
		LayoutGet,					// 駅舎装飾設定受取
		LayoutPartsGet,				// 駅舎所持パーツ取得設定受取
		LayoutUpdate,				// 駅舎装飾設定更新
        LayoutPartsBuy,				// 駅舎パーツ購入
		GetMstPartsShops,			// ショップに表示される駅舎パーツマスター
		GetMstHomeLayoutParts,		// 駅舎パーツマスター
		FriendGood,					// フレンドのいいね評価
		FriendLayoutGet,			// フレンド駅舎情報取得
		FriendLayoutItemGet,		// フレンド駅舎で取得出来るアイテム取得
		GetMstHomeLayoutPartsTypes,	// 駅舎パーツタイプ
        CardEvolution,              // カード進化
        GetMstCardEvolutions,       // カード進化情報
        SonarGet,					// ソナー情報取得
        SonarUpdate,				// ソナー情報更新
		GetMstSonarGroupPoints,     // ソナーグループ地点　マスター
        GetMstSonarGroups,          // ソナーグループ　マスター
		GetMstSonarMenus,           // ソナーメニュー　マスター
		GetMstSonarPoints,          // ソナー地点情報　マスター
		GetMstEventBaits,			// お手伝いイベント　マスター
		GetMstSonarEvents,			// ソナーイベント　マスター
        GetMstTargetItemRarities,   // カードレアリティ　マスター
        GetMstChallengeMissionStations, // チャレンジミッション地方別　マスター
		SonarEventUpdata,			// ソナーお手伝いイベント発生
        UserSwitchLogin,            // ユーザー切り替え
		PaymentProcessSwitch,		// 決済システムの切り替え
        GetMstChallengeMissionAreas,// 地方別チャレンジミッション情報検索BISでの使用
        AdvertisingGet,         // 動画広告の視聴回数取得
		CheckDirectMessage,			// ダイレクトメッセージ確認
		OpenDirectMessage,			// ダイレクトメッセージ閲覧
		ProductionGain,				// 生産完了終了通知
		TripStart,					// 旅開始通知
		TripGet,					// 旅イベント取得
		GetMstTrips,				// 旅マスターを取得
		EventGroupEntry,			// ソナーイベントグループ　特異増援参加エントリー
		/// <summary>
		/// The answer is an asset bundle, which the connect item hands on as it is instead of
		/// converting it. This is the last member and has no trailing comma, so a member added
		/// after it needs one here.
		/// </summary>
		RequestGameResource			// ゲームリソース(アセットバンドル)取得
    };

	private sealed class cSendCardLock
	{
		/// <summary>
		/// Getters are private, so code outside this class can fill in the payload but cannot read
		/// it back. Anything that reads these values must reach non-public getters through
		/// reflection.
		/// </summary>
		public int user_id { private get; set; }
		public int user_train_card_id { private get; set; }
		public int favorite_flag { private get; set; }
	}

	/// <summary>
	/// The setter-only pattern is the same as in cSendCardLock: values go in from outside but
	/// cannot be read back.
	/// </summary>
	private sealed class cSendCheckDirectMessage
	{
		public int user_id { private get; set; }
	}

	private sealed class cSendOpenDirectMessage
	{
		public int user_id { private get; set; }
		public int dm_id { private get; set; }
	}

	private sealed class cSendProductionGain
	{
		public int user_id { private get; set; }
		public int parts_data_id { private get; set; }
	}
	private sealed class cSendTripStart
	{
		public int user_id { private get; set; }
		public int deck_id { private get; set; }
	}

	private sealed class cSendTripGet
	{
		public int user_id { private get; set; }
	}

	/// <summary>
	/// Also setter-only from outside; all three ids must be set before sending, since an unset int
	/// stays 0.
	/// </summary>
	private sealed class cSendEventGroupEntry 
	{
		public int user_id { private get; set; }
		public int event_session_id { private get; set; }
		public int group_id { private get; set; }
	}
    /// <summary>
    /// 送った情報
    /// </summary>
    private sealed class cSendInfo
    {
        /// <summary>
        /// This record ties a sent request's type to the observer to notify and the item that
        /// carries the request.
        /// </summary>
        public eConnectType Type { get; set; }
        public cMonoBehaviourEx Observer { get; set; }
        public cServerConnectItem Behaviour { get; set; }
    };

    /// <summary>
    /// 通知情報
    /// </summary>
    private sealed class cNotifyInfo
    {
        /// <summary>
        /// Every property has a private setter, so a notification is fixed once built. Argument is
        /// typed as object, so whoever reads it must cast it back to the type it was created with.
        /// </summary>
        public cNotifyInfo(cMonoBehaviourEx obs, Library.Common.cnxDefine.eSendType cmd, eConnectType type, object arg, bool is_connect)
        {
            this.Observer = obs;
            this.Command = cmd;
            this.Type = type;
            this.Argument = arg;
            this.IsConnect = is_connect;
        }

        /// <summary>
        /// 通知先オブジェクト
        /// </summary>
        public cMonoBehaviourEx Observer { get; private set; }
        /// <summary>
        /// 通知する命令
        /// </summary>
        public Library.Common.cnxDefine.eSendType Command { get; private set; }
        /// <summary>
        /// 上記命令の種別
        /// </summary>
        public eConnectType Type { get; private set; }
        /// <summary>
        /// 引数
        /// </summary>
        public object Argument { get; private set; }
        /// <summary>
        /// 接続確認用
        /// </summary>
        public bool IsConnect { get; private set; }
    };

    /// <summary>
    /// データをやり取りする形式
    /// </summary>
    private enum eConvertType
    {
        /// <summary>
        /// Body is 0, so it is the default value: an unassigned field of this enum means
        /// client-side data.
        /// </summary>
        Body = 0,   // クライアント内で扱うデータ
        Server,     // サーバーとやり取りするデータ
    };

    public enum eDomainType
    {
        /// <summary>
        /// Confirm is 0 and so the default value, which means an uninitialized eDomainType selects
        /// the check environment, not production.
        /// </summary>
        Confirm = 0,	// 3線確認用
        Planner,		// プランナー確認用
        Developer,		// 開発用(デバッグハック用)
        Server,			// 本番
        Master,			//マスターデータのみ本番扱い
    };

	public enum eUrlType {
		/// <summary>
		/// Domain is 0 and so the default value of an unassigned eUrlType.
		/// </summary>
		Domain = 0,		// ドメイン指定
		Resource,		// ダウンロード用
	};

	/// <summary>
	/// 駅の看板種別 (cStationData.signboard_flag): 1 is a large station with a signboard.
	/// </summary>
	public enum eStationType {
		Large = 1,
	};

	/// <summary>
	/// 行動ログのID (cSystem.SetBehaviorLog); the numbers are the ones the other scenes log for the
	/// same actions. Login + 1 is the login bonus receipt.
	/// </summary>
	public enum eBhavior {
		Login = 123001,			// ログインボーナス：遷移
		ShopRecoveryIc = 724202,	// ショップ回復：IC
		ShopRecovery = 724203,		// ショップ回復：アイテム
	};

	/// <summary>
	/// スタミナ回復マスターのID (GetStaminaExtensionsData, Connect_StaminaRecoveryRun).
	/// </summary>
	public enum StaminaExtension {
		InstantFullMedium = 1,	// IC で回復
		RecoverMedium = 2,		// アイテムで回復
	};
}
