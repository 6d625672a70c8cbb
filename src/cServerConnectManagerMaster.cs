using UnityEngine;
using Library.DesignPattern;

public partial class cServerConnectManager
{
    /// <summary>
    /// 挑戦問題レベル取得
    /// </summary>
    public sealed class cReceiveGetMstChallengeMissionLevels
    {
        /// <summary>
        /// Master list responses share one shape: result, code, message, num and data. num is
        /// reported by the server and is not checked against data.Length.
        /// </summary>
        public cReceiveGetMstChallengeMissionLevels()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// 挑戦問題レベルデータ
        /// </summary>
        public cServerConnectManager.cChallengeMissionLevelData[] data { get; private set; }
    }

    /// <summary>
    /// 挑戦問題取得
    /// </summary>
    public sealed class cReceiveGetMstChallengeMission
    {
        /// <summary>
        /// data stays null until filled by reflection; read it only after code is 200.
        /// </summary>
        public cReceiveGetMstChallengeMission()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// 挑戦問題データ
        /// </summary>
        public cServerConnectManager.cChallengeMissionData[] data { get; private set; }
    }


    /// <summary>
    /// 日替わりミッション定義マスタ : Mst_daily_missionsの一覧を取得します 
    /// </summary>
    public sealed class cReceiveGetMasterDailyMissionData
    {
        /// <summary>
        /// Same master-list shape; an empty table can come back as a null data array, so null-check
        /// it.
        /// </summary>
        public cReceiveGetMasterDailyMissionData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// 日替わりミッション定義マスタ
        /// </summary>
        public cServerConnectManager.cDailyMissionData[] data { get; private set; }
    }


    /// <summary>
    ///NPC定義 : Mst_npc_usersの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterNpcUserData 
    {
          /// <summary>
          /// Fields are default-valued until filled by reflection, the same as the other master
          /// list responses.
          /// </summary>
          public cReceiveGetMasterNpcUserData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// NPCデータ
        /// </summary>
        public cServerConnectManager.cNpcUserData[] data { get; private set; }
    }

    /// <summary>
    /// NPCデッキ定義 : Mst_npc_users_decksの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterNpcUserDeckData
    {
        /// <summary>
        /// Same master-list shape as the NPC user list; the two arrays are separate, and any link
        /// between them comes from fields of the element types.
        /// </summary>
        public cReceiveGetMasterNpcUserDeckData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// NPCデッキ
        /// </summary>
        public cServerConnectManager.cNpcUserDeckData[] data { get; private set; }
    }


    /// <summary>
    /// 地図マスタ : Mst_mapsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterMapData 
    {
        /// <summary>
        /// Same master-list shape; check code and null-check data before building lookups from it.
        /// </summary>
        public cReceiveGetMasterMapData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// マップマスタ
        /// </summary>
        public cServerConnectManager.cMapData[] data { get; private set; }
    }

    /// <summary>
    /// Stationマスタ Mst_stationsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterStationData 
    {
        /// <summary>
        /// num and station_master have public setters and station_master is a single cStationData,
        /// not an array; cReceiveGetMasterStationData2 returns the array form.
        /// </summary>
        public cReceiveGetMasterStationData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; set; }
        /// <summary>
        /// ステーションマスタ
        /// </summary>
        public cServerConnectManager.cStationData station_master { get; set; }
    }

    /// <summary>
    /// Stationマスタ Mst_stationsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterStationData2 
    {
        /// <summary>
        /// This variant has no code or message field, so success can only be judged from result,
        /// and every property is publicly settable.
        /// </summary>
        public cReceiveGetMasterStationData2()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; set; }
        /// <summary>
        /// ステーションマスタ
        /// </summary>
        public cServerConnectManager.cStationData[] data { get; set; }
    }
    /// <summary>
    /// Routeマスタ : Mst_routesの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterRouteData
    {
        /// <summary>
        /// data has a public setter while the other fields are private, so calling code can replace
        /// the array after it is received.
        /// </summary>
        public cReceiveGetMasterRouteData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// ルートマスタ
        /// </summary>
        public cServerConnectManager.cRouteData[] data { get; set; }
    }
    /// <summary>
    /// イベントマスタ : Mst_eventsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterEventData 
    {
        /// <summary>
        /// data is publicly settable here as well; the header fields stay private.
        /// </summary>
        public cReceiveGetMasterEventData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// イベントマスタ
        /// </summary>
        public cServerConnectManager.cEventData[] data { get; set; }
    }

    /// <summary>
    ///  列車カード定義マスタ : Mst_train_cardsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterTrainCardData
    {
         /// <summary>
         /// data is publicly settable; num and data.Length are independent values.
         /// </summary>
         public cReceiveGetMasterTrainCardData()
        {
        }

        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// 列車カード定義マスタ
        /// </summary>
        public cServerConnectManager.cTrainCardData[] data { get; set; }
    }

    /// <summary>
    /// アバター定義マスタ :Mst_avatarsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterAvatarData 
    {
                  /// <summary>
                  /// Same master-list shape with private setters throughout.
                  /// </summary>
                  public cReceiveGetMasterAvatarData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// アバター定義マスタ
        /// </summary>
        public cServerConnectManager.cAvatarData[] data { get; private set; }
    }

    /// <summary>
    ///ガチャ定義マスタ : Mst_gachasの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterGachaData 
    {
                   /// <summary>
                   /// Same master-list shape; the rates themselves come from the odds list, not
                   /// from this one.
                   /// </summary>
                   public cReceiveGetMasterGachaData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// ガチャ定義マスタ
        /// </summary>
        public cServerConnectManager.cGachaData[] data { get; private set; }
    }
    /// <summary>
    /// ガチャ排出定義 : Mst_gacha_oddsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterGachaOddsData 
    {
                        /// <summary>
                        /// Same master-list shape; any grouping of entries by gacha is up to the
                        /// reader.
                        /// </summary>
                        public cReceiveGetMasterGachaOddsData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// ガチャ排出定義マスタ
        /// </summary>
        public cServerConnectManager.cGachaOddsData[] data { get; private set; }
    }
    /// <summary>
    /// BOXガチャの大当たり枚数 : BOXガチャの大当たりに提供するカードの枚数をMst_box_gacha_cardsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterBoxGachaCardData 
    {
                             /// <summary>
                             /// Same master-list shape; data stays null until filled.
                             /// </summary>
                             public cReceiveGetMasterBoxGachaCardData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// BOXガチャの大当たり枚数マスタ
        /// </summary>
        public cServerConnectManager.cBoxGachaCardData[] data { get; private set; }
    }
    /// <summary>
    /// アイテム定義 :Mst_itemsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterItemData 
    {
                            /// <summary>
                            /// Same master-list shape; item lists elsewhere refer to entries by
                            /// item_id and item_type.
                            /// </summary>
                            public cReceiveGetMasterItemData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// アイテム定義マスタ
        /// </summary>
        public cServerConnectManager.cItemData[] data { get; private set; }
    }
    /// <summary>
    ///  お知らせマスタ :Mst_newsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterNewsData
    {
        /// <summary>
        /// Same master-list shape with private setters throughout.
        /// </summary>
        public cReceiveGetMasterNewsData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// お知らせマスタ
        /// </summary>
        public cServerConnectManager.cNewsData[] data { get; private set; }
    }

    /// <summary>
    ///  バナー画像マスタ :Mst_bannersの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterBannerData
    {
        /// <summary>
        /// Same master-list shape; data stays null until filled.
        /// </summary>
        public cReceiveGetMasterBannerData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// バナー画像マスタ
        /// </summary>
        public cServerConnectManager.cBannerData[] data { get; private set; }
    }

    /// <summary>
    ///  ログインボーナスマスタ :Mst_login_bonusの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterLoginBonusData
    {
        /// <summary>
        /// Same master-list shape; an empty table can arrive as null data.
        /// </summary>
        public cReceiveGetMasterLoginBonusData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// ログインボーナスマスタ　dataの配列　
        /// </summary>
        public cServerConnectManager.cLoginBonusData[] data { get; private set; }
    }
    /// <summary>
    ///  キャンペーンマスタ :Mst_campaignsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterCampaignData 
    {
        /// <summary>
        /// Same master-list shape; the odd spacing in the data accessor does not change its access.
        /// </summary>
        public cReceiveGetMasterCampaignData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// キャンペーンマスタ
        /// </summary>
        public cServerConnectManager.cCampaignData[] data { get;private  set; }
    }

    /// <summary>
    /// プレゼント定義 :Mst_presentsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterPresentData 
    {
        /// <summary>
        /// Same master-list shape; present messages come in a separate list.
        /// </summary>
        public cReceiveGetMasterPresentData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// プレゼント定義マスタ
        /// </summary>
        public cServerConnectManager.cPresentData[] data { get; private set; }
    }

    /// <summary>
    ///  プレゼントメッセージ定義マスタ Mst_present_messagesの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterPresentMessageData 
    {
        /// <summary>
        /// Same master-list shape; data stays null until filled.
        /// </summary>
        public cReceiveGetMasterPresentMessageData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// プレゼントメッセージ定義マスタ
        /// </summary>
        public cServerConnectManager.cPresentMessageData[] data { get; private set; }
    }

    /// <summary>
    /// セリフマスタ定義 :Mst_serifsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterSerifData 
    {
     /// <summary>
     /// Same master-list shape with private setters throughout.
     /// </summary>
     public cReceiveGetMasterSerifData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// セリフマスタ定義
        /// </summary>
        public cServerConnectManager.cSerifData[] data { get; private set; }
    }

    /// <summary>
    /// 課金商品定義 :Mst_app_purchase_productsの一覧を取得します 
    /// </summary>
    public sealed class cReceiveGetMasterAppPurchaseProductData 
    {
       /// <summary>
       /// Same master-list shape; data stays null until filled.
       /// </summary>
       public cReceiveGetMasterAppPurchaseProductData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// 課金商品定義 
        /// </summary>
        public cServerConnectManager.cAppPurchaseProductData[] data { get; private set; }
    }

    /// <summary>
    ///スペシャルショップ定義マスタ : Mst_shop_itemsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMstShopItems 
    {
                        /// <summary>
                        /// Same master-list shape; elements are cShopData.
                        /// </summary>
                        public cReceiveGetMstShopItems()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        ///スペシャルショップ定義マスタ
        /// </summary>
        public cServerConnectManager.cShopData[] data { get; private set; }
    }

    /// <summary>
    /// アバターショップマスタ :Mst_shop_avatarsの一覧を取得します 
    /// </summary>
    public sealed class cReceiveGetMstShopAvatars 
    {
        
               /// <summary>
               /// Same master-list shape; elements are cMstShopAvatars.
               /// </summary>
               public cReceiveGetMstShopAvatars()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// アバターショップマスタ 
        /// </summary>
        public cServerConnectManager.cMstShopAvatars[] data { get; private set; }
    }

    /// <summary>
    /// ユーザー成長マスタ :Mst_user_growの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterUserGrowData
    {
        /// <summary>
        /// Same master-list shape; data stays null until filled.
        /// </summary>
        public cReceiveGetMasterUserGrowData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// ユーザー成長マスタ
        /// </summary>
        public cServerConnectManager.cUserGrowData[] data { get; private set; }
    }

    /// <summary>
    /// ランキング順位報酬定義 : Mst_ranking_rewards
    /// </summary>
    public sealed class cReceiveGetMasterRankingRewardData
    {
        /// <summary>
        /// Same master-list shape with private setters throughout.
        /// </summary>
        public cReceiveGetMasterRankingRewardData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// ランキング順位報酬定義　
        /// </summary>
        public cServerConnectManager.cRankingRewardData[] data { get; private set; }
    }

    /// <summary>
    /// 友達招待報酬定義マスタ :Mst_invitation_rewards
    /// </summary>
    public sealed class cReceiveGetMasterInvitationRewardData
    {
        /// <summary>
        /// Same master-list shape; data stays null until filled.
        /// </summary>
        public cReceiveGetMasterInvitationRewardData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// 友達招待報酬定義マスタ 
        /// </summary>
        public cServerConnectManager.cInvitationRewardData[] data { get; private set; }
    }

    /// <summary>
    /// CODE定義 : Mst_Serialcodesの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterSerialcodeData 
    {
        /// <summary>
        /// Same master-list shape; data stays null until filled.
        /// </summary>
        public cReceiveGetMasterSerialcodeData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// CODE定義
        /// </summary>
        public cServerConnectManager.cSerialcodeData[] data { get; private set; }
    }
    /// <summary>
    /// エラーコード定義
    /// </summary>
    public sealed class cReceiveGetMasterErrorCodeData 
    {
        
                	/// <summary>
                	/// Same master-list shape; data can be null, so a lookup of message text by
                	/// error code needs a fallback.
                	/// </summary>
                	public cReceiveGetMasterErrorCodeData()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// エラーコード定義
        /// </summary>
        public cServerConnectManager.cErrorCodeData[] data { get; private set; }
    }

    /// <summary>
    /// スタミナ拡張容量定義　 :Mst_stamina_extensionsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMstStaminaExtensions
    {
        /// <summary>
        /// Same master-list shape; elements are cStaminaExtensions.
        /// </summary>
        public cReceiveGetMstStaminaExtensions()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// スタミナ拡張容量定義
        /// </summary>
        public cServerConnectManager.cStaminaExtensions[] data { get; private set; }
    }

    /// <summary>
    /// 機種の情報
    /// </summary>
    public class cMstModels
    {
        /// <summary>
        /// id
        /// </summary>
        public int id;
        /// <summary>
        /// 機種名
        /// </summary>
        public string name;
        /// <summary>
        /// アセットバンドル名
        /// </summary>
        public string asset_bundle_name;
        /// <summary>
        /// アセット名
        /// </summary>
        public string asset_name;
        /// <summary>
        /// 有効フラグ
        /// </summary>
        public int enable_flag;
        /// <summary>
        /// 作成日時
        /// </summary>
        public string created_at;
        /// <summary>
        /// 更新日時
        /// </summary>
        public string updated_at;
    }
    /// <summary>
    /// 機種の情報
    /// </summary>
    public sealed class cReceiveGetMstModels
    {
        /// <summary>
        /// 成功したときは　200
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }

        /// <summary>
        /// 機種の情報
        /// </summary>
        public cServerConnectManager.cMstModels[] data { get; private set; }
    }

    /// <summary>
    /// チェックイン駅情報取得のレスポンス
    /// </summary>
    public sealed class cReceiveCheckInStationInfo
    {
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// メッセージはなしが一般的
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int station_num { get; private set; }


        /// <summary>
        /// ユーザーのチェックイン駅データ
        /// </summary>
        public class cGetUserCheckInStation
        {
            /// <summary>
            /// ステーションID
            /// </summary>
            public int station_id { get; private set; }
            /// <summary>
            /// new
            /// </summary>
            public int new_flag { get; private set; }
            /// <summary>
            ///  チェックイン済み
            ///  0…チェックイン可能
            ///  1… チェックイン済み
            /// </summary>
            public int check_in_flag { get; private set; }
            /// <summary>
            /// 通過済み
            ///   0…未踏破
            ///   1… 通過済み
            /// </summary>
            public int travelled_flag { get; private set; }
            /// <summary>
            /// ステーションマスターチャレンジステータス
            /// 挑戦が可能か、挑戦中か、達成済みかなどを識別するためのコードです
            /// [0:挑戦可能、1:挑戦中、2:達成済み]
            /// </summary>
            public int station_master_challenge_status { get; private set; }
            /// <summary>
            /// ステーションマスターチャレンジ最初のクリア年月日
            /// 最初に達成した日付をyyyymmdd形式で返却します。
            /// </summary>
            public string station_master_challenge_first_clear_date { get; private set; }

        }
        /// <summary>
        /// 駅データ
        /// </summary>
        public cGetUserCheckInStation[] station_data { get; private set; }
    }

    /// <summary>
    /// 現在地チェックインのレスポンス
    /// </summary>
    public sealed class cReceiveCheckIn
    {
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
        /// レスポンスで返ってきた数
        /// </summary>
        public int station_challenge_data_num { get; private set; }

        /// <summary>
        /// ステーションチャレンジデータ
        /// </summary>
        public class cStation_challenge_data
        {
            /// <summary>
            /// ステーションID
            /// </summary>
            public int station_id { get; set; }
            /// <summary>
            /// new
            /// </summary>
            public int new_flag { get; set; }
            /// <summary>
            /// チェックイン済み
            /// </summary>
            public int check_in_flag { get; set; }

            /// <summary>
            /// ステーションマスターチャレンジステータス
            /// 挑戦が可能か、挑戦中か、達成済みかなどを識別するためのコードです
            /// [0:挑戦可能、1:挑戦中、2:達成済み]
            /// </summary>
            public int station_master_challenge_status { get; set; }

            /// <summary>
            /// ステーションマスターチャレンジ最初のクリア年月日
            /// 最初に達成した日付をyyyymmdd形式で返却します。
            /// </summary>
            public string station_master_challenge_first_clear_date { get; set; }

        }
        /// <summary>
        /// ステーションチャレンジデータ
        /// </summary>
        public cStation_challenge_data[] station_challenge_data { get; set; }
    }

    /// <summary>
    /// ステーションマスターチャレンジ開始のレスポンス
    /// </summary>
    public sealed class cReceiveStationMasterChallengeStart
    {
        /// <summary>
        /// Only point is returned beyond the header; it reads 0 if the server omits it.
        /// </summary>
        public cReceiveStationMasterChallengeStart()
        {
        }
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
        /// ポイント
        /// </summary>
        public int point { get; private set; }
    }

    /// <summary>
    /// ステーションマスターチャレンジ終了のレスポンス
    /// </summary>
    public sealed class cReceiveStationMasterChallengeEnd 
    {
        /// <summary>
        /// Only the shared header is returned, so success is judged from code alone.
        /// </summary>
        public cReceiveStationMasterChallengeEnd()
        {
        }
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
    }

    /// <summary>
    /// スタミナ回復のレスポンス
    /// </summary>
    public sealed class cReceiveStaminaRecoveryRun
    {
        /// <summary>
        /// money_type is 0 on error and 1 when no currency was spent, so check code before trusting
        /// item_id and point. user_data stays null until filled.
        /// </summary>
        public cReceiveStaminaRecoveryRun()
        {
        }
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
        /// 消費した通貨（エラー時は“0”）
        /// 通貨を消費していない場合は1が入る
        /// </summary>
        public int money_type { get; private set; }
        /// <summary>
        /// 消費したアイテムID
        /// </summary>
        public int item_id { get; private set; }

        /// <summary>
        /// 消費した金額(ポイント)
        /// </summary>
        public int point { get; private set; }

        /// <summary>
        /// ユーザー情報
        /// </summary>
        public cServerConnectManager.cUserInfo user_data { get; private set; }
    }

    /// <summary>
    /// 列車所持数拡張のレスポンス
    /// </summary>
    public sealed class cReceiveTrainNumExtensionRun
    {
        /// <summary>
        /// money_type follows the same 0 and 1 meanings as the stamina recovery response; user_data
        /// stays null until filled.
        /// </summary>
        public cReceiveTrainNumExtensionRun()
        {
        }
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
        /// 消費した通貨（エラー時は“0”）
        /// 通貨を消費していない場合は1が入る
        /// </summary>
        public int money_type { get; private set; }
        /// <summary>
        /// 消費したアイテムID
        /// </summary>
        public int item_id { get; private set; }

        /// <summary>
        /// 消費した金額(ポイント)
        /// </summary>
        public int point { get; private set; }

        /// <summary>
        /// ユーザー情報
        /// </summary>
        public cServerConnectManager.cUserInfo user_data { get; private set; }
    }

    /// <summary>
    /// シリアルキャンペーンをゲットするためのAPIです
    /// </summary>
    public sealed class cReceiveGetCampaign 
    {
        /// <summary>
        /// serial_campaign_data_num is reported apart from the array and is not checked against
        /// serial_campaign_data.Length.
        /// </summary>
        public cReceiveGetCampaign()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int serial_campaign_data_num { get; private set; }
        /// <summary>
        /// シリアルキャンペーンデータ
        /// </summary>
        public cServerConnectManager.cGetCampaignData[] serial_campaign_data {    get; private set;    }

    }
    /// <summary>
    /// 称号、勲章定義マスタの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterTitleHonor 
    {
        /// <summary>
        /// Same master-list shape; titles and honors come in one list.
        /// </summary>
        public cReceiveGetMasterTitleHonor()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// 称号、勲章定義マスタ
        /// </summary>
        public cServerConnectManager.cTitleHonorData[] data { get; private set; }
    }
    /// <summary>
    /// ランクマッチ報酬定義の一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterRankMatchRewards
    {

        /// <summary>
        /// Same master-list shape; data stays null until filled.
        /// </summary>
        public cReceiveGetMasterRankMatchRewards()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// ランクマッチ報酬定義マスタ
        /// </summary>
        public cServerConnectManager.cRankMatchRewardsData[] data { get; private set; }
    }
    /// <summary>
    /// 通貨変換定義マスタ:Mst_currency_convertsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterConvertCurrencies 
    {
        /// <summary>
        /// Same master-list shape; elements are cConvertCurrencies.
        /// </summary>
        public cReceiveGetMasterConvertCurrencies()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        ///通貨変換定義マスタ
        /// </summary>
        public cServerConnectManager.cConvertCurrencies[] data { get; private set; }
    }


    /// <summary>
    /// チュートリアルスキップ
    /// </summary>
    public sealed class cReceiveTutorialSkip
    {
        /// <summary>
        /// Only the shared header is returned; the tutorial state itself is not in this response.
        /// </summary>
        public cReceiveTutorialSkip()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }

    }

    /// <summary>
    /// イベントセッションマスタ : Mst_event_sessionsの一覧を取得します　
    /// </summary>
    public sealed class cReceiveGetMasterEventSessions
    {
        /// <summary>
        /// Same master-list shape; elements are cEventSessions.
        /// </summary>
        public cReceiveGetMasterEventSessions()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// シーズンデータ
        /// </summary>
        public cServerConnectManager.cEventSessions[] data { get; private set; }
    }
    /// <summary>
    /// イベントチャレンジミッションマスタ :Mst_event_challenge_missionsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterEventChallengeMissions
    {
        /// <summary>
        /// Same master-list shape; data stays null until filled.
        /// </summary>
        public cReceiveGetMasterEventChallengeMissions()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// イベントチャレンジミッションデータ
        /// </summary>
        public cServerConnectManager.cEventChallengeMissions[] data { get; private set; }
    }
    /// <summary>
    /// イベントポイント報酬定義マスタの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterEventPointRewards
    {
        /// <summary>
        /// Same master-list shape with private setters throughout.
        /// </summary>
        public cReceiveGetMasterEventPointRewards()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// イベントポイント報酬データ
        /// </summary>
        public cServerConnectManager.cEventPointRewards[] data { get; private set; }
    }


    /// <summary>
    /// イベントミッションスタート用のレスポンス
    /// </summary>
    public sealed class cReceiveEventMissionStart
    {
        /// <summary>
        /// This returns remaining stamina, coin and both kinds of icoca alongside the mission data;
        /// total_point is a long. stamina_end_time stays an unparsed string.
        /// </summary>
        public cReceiveEventMissionStart()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// 挑戦開始回数
        /// </summary>
        public int play_count { get; private set; }
        /// <summary>
        /// 挑戦ミッションデータ
        /// </summary>
        public cServerConnectManager.cChallenge_mission_data challenge_mission_data { get; private set; }

        /// <summary>
        /// スタミナ残量
        /// </summary>
        public int stamina { get; private set; }
        /// <summary>
        /// スタミナ全回復時間
        /// </summary>
        public string stamina_end_time { get; private set; }
        /// <summary>
        /// コイン残量
        /// </summary>
        public int coin { get; private set; }
        /// <summary>
        /// シナリオID
        /// </summary>
        public int scenario_id { get; private set; }
        /// <summary>
        /// 有償コカ残量
        /// </summary>
        public int icoca { get; private set; }
        /// <summary>
        /// 無償コカ残量
        /// </summary>
        public int free_icoca { get; private set; }

        /// <summary>
        /// 合計イベントポイント
        /// </summary>
        public long total_point { get; private set; }
    }
    /// <summary>
    /// イベント特殊カードマスタ : Mst_event_special_cardsの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterEventSpecialCards
    {
        /// <summary>
        /// Same master-list shape; data stays null until filled.
        /// </summary>
        public cReceiveGetMasterEventSpecialCards()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// データ
        /// </summary>
        public cServerConnectManager.cEventSpecialCards[] data { get; private set; }
    }
    /// <summary>
    /// 効果アイテムマスタの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterEffectItems 
    {
         /// <summary>
         /// Same master-list shape; elements are cEffectItems.
         /// </summary>
         public cReceiveGetMasterEffectItems()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// データ
        /// </summary>
        public cServerConnectManager.cEffectItems[] data { get; private set; }
    }

    /// <summary>
    /// エントリーのカウントアップ
    /// </summary>
    public sealed class cReceiveTournamentEntry
    {
        /// <summary>
        /// entry is the count after this call; it reads 0 if unset, which looks the same as no
        /// entries.
        /// </summary>
        public cReceiveTournamentEntry()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// エントリー数
        /// </summary>
        public int entry { get; private set; }
    }
    /// <summary>
    /// シナリオマスタ :Mst_scenariosの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterScenarios 
    {
         /// <summary>
         /// Same master-list shape; elements are cScenarios.
         /// </summary>
         public cReceiveGetMasterScenarios()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// シナリオマスタの取得
        /// </summary>
        public cServerConnectManager.cScenarios[] data { get; private set; }
    }
    /// <summary>
    /// チャプターマスタ :Mst_chapters の一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterChapters
    {
        /// <summary>
        /// Same master-list shape; data stays null until filled.
        /// </summary>
        public cReceiveGetMasterChapters()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// チャプターマスタの取得
        /// </summary>
        public cServerConnectManager.cChapters[] data { get; private set; }
    }
    /// <summary>
    /// シナリオリソースマスタ :Mst_scenario_resources の一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterScenarioResouces 
    {
                             /// <summary>
                             /// Same master-list shape; elements are cMstScenarioResouces, under
                             /// the type's own spelling.
                             /// </summary>
                             public cReceiveGetMasterScenarioResouces()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        ///シナリオリソースマスタ
        /// </summary>
        public cServerConnectManager.cMstScenarioResouces[] data { get; private set; }
    }
    /// <summary>
    ///スコアブーストアイテムマスタ :Mst_score_boost_items の一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterScoreBoostItem 
    {
            /// <summary>
            /// Same master-list shape; elements are cScoreBoostItem.
            /// </summary>
            public cReceiveGetMasterScoreBoostItem()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        ///スコアブーストアイテムマスタ
        /// </summary>
        public cServerConnectManager.cScoreBoostItem[] data { get; private set; }
    }
    /// <summary>
    /// 挑戦ミッションメニューマスタの一覧を取得します
    /// </summary>
    public sealed class cReceiveGetMasterChallengeMissionMenus
    {
        /// <summary>
        /// Same master-list shape with private setters throughout.
        /// </summary>
        public cReceiveGetMasterChallengeMissionMenus()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
        /// <summary>
        /// 説明
        /// </summary>
        public string message { get; private set; }
        /// <summary>
        /// レスポンスで返ってきた数
        /// </summary>
        public int num { get; private set; }
        /// <summary>
        /// 挑戦ミッションメニューマスタ
        /// </summary>
        public cServerConnectManager.cChallengeMissionMenus[] data { get; private set; }
    }
    /// <summary>
    /// 駅メダル交換マスタの一覧を取得します
    /// </summary>
    public sealed partial class cReceiveGetMasterConvertStationMedals
    {
               /// <summary>
               /// This partial part declares only result and code; any other members live in other
               /// parts of the class.
               /// </summary>
               public cReceiveGetMasterConvertStationMedals()
        {
        }
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 成功したときは　200　
        /// </summary>
        public int code { get; private set; }
    }

}
