/*
 * Holds the shared constants, enums and small asset-name types that other code reads through
 * cnxDefine; none of it keeps state. eSendType is the command set carried in SubjectData between
 * subjects and observers, as cAssetBundleManager.Notify and Send use it. Several enums carry
 * explicit numbers because those numbers stand for fixed codes or bit flags. The asset types pair
 * a bundle name with an asset name, and cAssetName turns a card frame into its asset name through
 * TRAIN.Asset.
 */
using System;

namespace Library.Common
{
    /// <summary>
    /// 共通定義 (定数・列挙・アセット情報)
    /// Some files read these under the name telvarenDefine; they are pointed here.
    /// </summary>
    public static class cnxDefine
    {
        /// <summary>通常のフレームレート</summary>
        public const int DEFAULT_FPS = 30;
        /// <summary>シーン遷移中などのフレームレート</summary>
        public const int HI_SPEED_FPS = 60;

        /// <summary>カード一覧の一行に並ぶアイコン数 (cRemodelingListItem: 5 per row)</summary>
        public const int ICON_LIST_HORIZON_COUNT = 5;

        /// <summary>セーブデータの拡張子</summary>
        public const string BIN_EXTENSION = ".bin";

        /// <summary>セーブデータ改竄チェック(HMAC-SHA256)の鍵</summary>
        public const string SHA256_KEY = "cnxDefine.SaveDataHashKey";

        /// <summary>
        /// 通知(Subject)の種類
        /// </summary>
        public enum eSendType
        {
            // 汎用
            Success,
            /// <summary>
            /// No member has an explicit value, so each takes its position (Success 0, Failed 1,
            /// OnDestroy 2 and so on); inserting or moving a member renumbers every member after
            /// it, which matters anywhere a command is kept or compared as a number.
            /// </summary>
            Failed,
            OnDestroy,
            BecameVisible,
            BecameInvisible,
            // 通信
            ConnectBegin,
            ConnectValidate,
            ConnectFinished,
            /// <summary>
            /// cAssetBundleManager handles ConnectError and ConnectTimeOut the same way: the load
            /// or download is dropped, and the same command goes to each waiting observer with the
            /// name and reason as Argument.
            /// </summary>
            ConnectError,
            ConnectTimeOut,
            ServerError,
            MasterUpdate,
            AppUpdate,
            // アセットバンドル・サウンド
            AssetBundleLoad,
            GetAssetBundle,
            ReleaseSound,
            // 課金
            BillingSupported,
            BillingNotSupported,
            ProductListReceived,
            ProductListRequestFailed,
            PurchaseSucceeded,
            PurchaseFailed,
            PurchaseCancelled,
            ProductPurchaseAwaitingConfirmation,
            TransactionUpdated,
            PaymentQueueUpdatedDownloads,
            ReceiptSucceeded,
            ReceiptFailed,
            RestoreFinished,
            RestoreFailed,
            ConsumePurchaseSucceeded,
            ConsumePurchaseFailed,
        }

        /// <summary>
        /// チュートリアル種別 (cPreferenceManager keeps the finished ones as bit flags)
        /// </summary>
        [Flags]
        public enum eTutorialType
        {
            /// <summary>
            /// Each member is its own bit, so finished tutorials combine into one value: Register |
            /// Quest is 3, and the highest, Tour, is 1 &lt;&lt; 24 = 16777216, well inside an int.
            /// None is 0, so HasFlag(None) is true of any value.
            /// </summary>
            None                    = 0,
            Register                = 1 << 0,
            Quest                   = 1 << 1,
            Lot                     = 1 << 2,
            Firstcheck              = 1 << 3,
            HomeToChallenge         = 1 << 4,
            Mission1                = 1 << 5,
            Result01                = 1 << 6,
            HomeToPresent           = 1 << 7,
            Present                 = 1 << 8,
            HomePressentToGarage    = 1 << 9,
            Equip                   = 1 << 10,
            HomeGarageToChallenge   = 1 << 11,
            ScondChallenge          = 1 << 12,
            Mission2                = 1 << 13,
            Result02                = 1 << 14,
            HomeResultToShop        = 1 << 15,
            HomeToGarage            = 1 << 16,
            TutorialFinish          = 1 << 17,
            Enhance                 = 1 << 18,
            Building                = 1 << 19,
            Lobby                   = 1 << 20,
            Menu                    = 1 << 21,
            TravelDiary             = 1 << 22,
            Synthesis               = 1 << 23,
            Tour                    = 1 << 24,
        }

        /// <summary>
        /// UIイベントの起動トリガ
        /// </summary>
        public enum eTrigger
        {
            Click,
            HoverEnter,
            HoverLeave,
            PressDown,
            PressUp,
            DragEnter,
            DragLeave,
            DragOver,
            DragDrop,
            Scroll,
            Move,
            SelectEnter,
            SelectLeave,
            Select,
            Submit,
            Cancel,
        }

        /// <summary>
        /// 再生方向。A tweener reports Left/Right from the sign of its step, which callers compare
        /// with the configured Reverse/Forward, so those pairs share a value.
        /// </summary>
        public enum eDirection
        {
            /// <summary>
            /// Left and Right hold the same values as Reverse and Forward, so Enum.ToString on -1
            /// or 1 may give either name; LabeledEnumAttribute.GetLabel looks the field up by that
            /// name.
            /// </summary>
            Reverse     = -1,
            Toggle      = 0,
            Forward     = 1,
            TogglePlay  = 2,
            Left        = Reverse,
            Right       = Forward,
        }

        /// <summary>再生時に対象が無効だった場合</summary>
        public enum eEnableCondition
        {
            DoNothing,
            EnableThenPlay,
        }

        /// <summary>再生終了時</summary>
        public enum eDisableCondition
        {
            DoNotDisable,
            DisableAfterForward,
        }

        /// <summary>メイン画面の遷移先</summary>
        public enum eMainTransition
        {
            None,
            Home,
            Challenge,
            VSEvent,
        }

        /// <summary>マップの表示データ</summary>
        public enum eMapType
        {
            Low,
            High,
        }

        /// <summary>報酬のアイテム種別 (4:乗車カード 5:アバター 7:スタミナ回復薬)</summary>
        public enum eItemType
        {
            /// <summary>
            /// The numbers are fixed codes, and the gaps (6 and others) have no member; casting
            /// such a code gives a value whose ToString is just the number.
            /// </summary>
            Card    = 4,
            Avatar  = 5,
            Heal    = 7,
        }

        /// <summary>固定のアイテムID (15:スタミナ回復薬)</summary>
        public enum eDefaultItem
        {
            Stamina = 15,
        }

        /// <summary>マウスボタン</summary>
        public enum eMouseButton
        {
            /// <summary>
            /// 0, 1 and 2 are the button indices that Unity's Input.GetMouseButton takes for the
            /// left, right and middle buttons.
            /// </summary>
            L = 0,
            R = 1,
            M = 2,
        }

        /// <summary>通過済みフラグ (0:未踏破 1:通過済み)</summary>
        public enum eFirstTravelledFlag
        {
            NotStop     = 0,
            Travelled   = 1,
        }

        /// <summary>新着フラグ</summary>
        public enum eNewFlag
        {
            No  = 0,
            Yes = 1,
        }

        /// <summary>称号クリアフラグ (0以外でクリア)</summary>
        public enum eTitleHonorState
        {
            /// <summary>
            /// Only 0 means not cleared, so a test against NotClear also covers non-zero values
            /// other than 1, which a test for Clear alone would miss.
            /// </summary>
            NotClear    = 0,
            Clear       = 1,
        }

        /// <summary>称号取得履歴確認状態</summary>
        public enum eTitleHonorReadState
        {
            Unread  = 0,
            Read    = 1,
        }

        /// <summary>行動ログの機能ID</summary>
        public static class eFNC
        {
            /// <summary>レイアウトショップ：購入 (レイアウトモードの 1000001..1000003 に続く)</summary>
            public const int FNC_SHOPPURCHASE = 1000004;
        }

        /// <summary>
        /// アセットバンドル名とアセット名の組
        /// </summary>
        public class cAssetBundleInfo
        {
            /// <summary>
            /// cAssetBundleManager.RequestLoad reads only AssetBundle and Asset from it.
            /// </summary>
            public cAssetBundleInfo(string asset_bundle, string asset)
            {
                AssetBundle = asset_bundle;
                Asset       = asset;
            }

            public string AssetBundle { get; set; }
            public string Asset { get; set; }
        }

        /// <summary>
        /// アセット内のサブアセット(スプライト名)まで指定する情報
        /// </summary>
        public class cSubAssetBundleInfo : cAssetBundleInfo
        {
            /// <summary>
            /// When this is passed to the cAssetBundleInfo overload of
            /// cAssetBundleManager.RequestLoad, SubAsset is not read, so the whole asset is loaded
            /// without its sub-assets.
            /// </summary>
            public cSubAssetBundleInfo(string asset_bundle, string asset, string sub_asset) : base(asset_bundle, asset)
            {
                SubAsset = sub_asset;
            }

            public string SubAsset { get; set; }
        }

        /// <summary>
        /// アセット名
        /// </summary>
        public static class cAssetName
        {
            /// <summary>列車カードの枠 (card_type - 1)</summary>
            public enum eTrainCardFrame
            {
                /// <summary>
                /// Positions 0 to 3 are the frames; the card_type that picks each one is one more.
                /// </summary>
                Local,
                Exp,
                L_Exp,
                S_Exp,
            }

            /// <summary>枠のアセット名。TRAIN.Asset.ICNFRM takes the card_type, one above the frame.</summary>
            public static string GetCardFrameAssetName(eTrainCardFrame frame)
            {
                // Example: L_Exp is 2, so the asset name comes from TRAIN.Asset.ICNFRM(3).
                return TRAIN.Asset.ICNFRM((int)frame + 1);
            }
        }
    }
}
