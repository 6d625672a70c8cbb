/*
 * Wraps each client-to-server request for missions, decks, cards, payments, station challenges,
 * layouts, sonar and master data in a small public method on this singleton. Every method follows
 * the same pattern: fix an eConnectType, start a coroutine from Action_WaitDomainSetting, and in
 * the anonymous delegate passed to it resolve the URL with GetConnectURL and hand everything to
 * RequestConnectJson together with the caller's cMonoBehaviourEx. A request takes one of two
 * shapes: ids appended to the URL path with a null body, or a cSend* object filled from the
 * arguments and serialized with LitJson's JsonMapper.ToJson. None of the methods returns a value
 * or waits for a reply, and nothing here orders two calls relative to each other, since each one
 * starts its own coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;


public partial class cServerConnectManager : Library.DesignPattern.cSingleton<cServerConnectManager> {

    //報酬の情報を受け取るための通信
    public void Connect_RewardEntry ( cMonoBehaviourEx obj , int user_id , string invitation_code )
    {

        // Each method first fixes its eConnectType. The same value picks the endpoint through
        // GetConnectURL and is passed to both Action_WaitDomainSetting and RequestConnectJson, so
        // all three see one target. Here the URL call names eConnectType.RewardEntry directly,
        // which is the same value as target.
        eConnectType target = eConnectType.RewardEntry;

        // The request is not built here. The anonymous delegate captures user_id and
        // invitation_code and goes into the coroutine from Action_WaitDomainSetting, so this
        // method returns before any URL is resolved or any JSON is produced.
        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL( eConnectType.RewardEntry );
            cSendRewardEntry send_data = new cServerConnectManager.cSendRewardEntry ( );
            send_data.user_id = user_id;
            send_data.invitation_code = invitation_code;
            // The body is the cSendRewardEntry object turned into JSON by LitJson. The fifth
            // argument is true in every call in this file, while the sixth is false here and true
            // only for some of the master-data reads further down.
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true,false);
        } ) );
    }


    //チヤレンジモードの表示
    public void Connect_GetChallengeMissionInfo ( cMonoBehaviourEx obj , int id )
    {
        eConnectType target = eConnectType.GetChallengeMissionInfo;

        this.StartCoroutine(Action_WaitDomainSetting(target, delegate
        {
            string url = GetConnectURL ( target );
            // The id goes into the path, not a body: it is appended straight onto the URL with no
            // separator, and the body is null. With a URL ending in "info/" and id 7, the request
            // goes to "info/7", so any slash must already end what GetConnectURL returns.
            RequestConnectJson(obj, target, url + id , null , true , false);
        }));
    }

    //チャレンジモードの開始
    public void Connect_StartChallengeMissionInfo ( cMonoBehaviourEx obj , int id , int mission_id , int level_id , int host_flag , int effect_item_id , int score_boost_item_id )
    {
        eConnectType target = eConnectType.StartChallengeMissionInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendStartChallengeMissionInfo send_data = new cServerConnectManager.cSendStartChallengeMissionInfo ( );
            // The id parameter is sent as user_id, and the other five arguments map one to one
            // onto the fields of cSendStartChallengeMissionInfo. host_flag and the two item ids
            // are passed through as plain ints with no range check.
            send_data.user_id = id;
            send_data.challenge_mission_id = mission_id;
            send_data.challenge_mission_level_id = level_id;
            send_data.host_flag = host_flag;
            send_data.effect_item_id = effect_item_id;
            send_data.score_boost_item_id = score_boost_item_id;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //チャレンジモードの終了
    public void Connect_EndChallengeMissionInfo ( cMonoBehaviourEx obj , int id , int challenge_mission_id , int challenge_mission_level_id , int mileage , int rank , int clear_flag , int clear_condition_flag_1 , int clear_condition_flag_2 , int clear_condition_flag_3 , int gain_coin , int[] gain_item_ids , int[] arrivaled_station_ids , int multiplay_flag , int multiplay_type , int[] destination_ranks , int rank_match_reward_id , int score , int deck_id , int[] friend_list )
    {
        eConnectType target = eConnectType.EndChallengeMissionInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            // The rank is written into the local user data inside the delegate, before the request
            // is issued. It is therefore stored as soon as the delegate runs, whether or not the
            // server accepts the result that follows.
            cSystem.PrefMgr.UserData.GameResultRanking = rank;

            cSendEndChallengeMissionInfo send_data = new cServerConnectManager.cSendEndChallengeMissionInfo ( );
            send_data.user_id = id;
            send_data.challenge_mission_id = challenge_mission_id;
            send_data.challenge_mission_level_id = challenge_mission_level_id;
            send_data.mileage = mileage;
            send_data.rank = rank;
            send_data.clear_flag = clear_flag;
            send_data.clear_condition_flag_1 = clear_condition_flag_1;
            send_data.clear_condition_flag_2 = clear_condition_flag_2;
            send_data.clear_condition_flag_3 = clear_condition_flag_3;
            send_data.gain_coin = gain_coin;
            // gain_item_ids, arrivaled_station_ids and destination_ranks, and friend_list below,
            // are assigned by reference, not copied. If the delegate runs after this method
            // returns, any change the caller makes to those arrays in between ends up in the
            // serialized body.
            send_data.gain_item_ids = gain_item_ids;
            send_data.arrivaled_station_ids = arrivaled_station_ids;
            send_data.multiplay_flag = multiplay_flag;
            send_data.multiplay_type = multiplay_type;
            send_data.destination_ranks = destination_ranks;
            send_data.rank_match_reward_id = rank_match_reward_id;
            send_data.score = score;
            send_data.deck_id = deck_id;
            send_data.friend_list = friend_list;
            // Here the URL is looked up after the body is filled, unlike most methods. The order
            // does not change the request, because GetConnectURL is given only target.
            string url = GetConnectURL ( target );
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //チャレンジモードの仲間進化
    public void Connect_CardEvolution ( cMonoBehaviourEx obj , int id , int evolution_id , int[] evol_user_train_card_ids )
    {
        eConnectType target = eConnectType.CardEvolution;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendCardEvolution send_data = new cServerConnectManager.cSendCardEvolution ( );
            send_data.user_id = id;
            send_data.evolution_id = evolution_id;
            // evol_user_train_card_ids is sent as given, including a null or empty array; this
            // method checks neither its length nor its contents.
            send_data.evol_user_train_card_ids = evol_user_train_card_ids;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }



    //チャレンジモードのギブアップ
    public void Connect_GiveupChallengeMissionInfo ( cMonoBehaviourEx obj , int challenge_mission_level_id , int challenge_mission_id )
    {
        eConnectType target = eConnectType.GiveupChallengeMission;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url =GetConnectURL ( target );
            cSendGiveupChallengeMissionInfo send_data = new cServerConnectManager.cSendGiveupChallengeMissionInfo ( );
            // The user id is not a parameter here: it is read from
            // cSystem.PrefMgr.UserData.Login.UserId when the delegate runs, so it is whatever
            // login id is stored at that moment.
            send_data.user_id = cSystem.PrefMgr.UserData.Login.UserId;
            send_data.challenge_mission_level_id = challenge_mission_level_id;
            send_data.challenge_mission_id = challenge_mission_id;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //ミニゲームの情報を受け取る通信
    public void Connect_DailyMissionInfo ( cMonoBehaviourEx obj , int id )
    {
        eConnectType target = eConnectType.DailyMissionInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Unlike the id-in-path reads such as Connect_GetDeckInfo, this read sends the user id
            // in a JSON body: a cSendGetDailyInfo with only user_id set.
            cSendGetDailyInfo send_data = new cSendGetDailyInfo ( );
            send_data.user_id = id;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //ミニゲームの報酬を受け取る通信
    public void Connect_DailyMissionReceive ( cMonoBehaviourEx obj , int user_id , int daily_mission_id )
    {
        eConnectType target = eConnectType.DailyMissionReceive;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendDailyMissionReceive send_data = new cSendDailyMissionReceive ( );

            send_data.user_id = user_id;
            // daily_mission_id is stored in the field called id, so in the JSON it appears under
            // that field's name rather than under a mission-specific key.
            send_data.id = daily_mission_id;

            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }


    //デッキ情報を受け取るための通信
    public void Connect_GetDeckInfo ( cMonoBehaviourEx obj , int id )
    {

        eConnectType target = eConnectType.GetDeckInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Same id-in-path shape as Connect_GetChallengeMissionInfo: a null body and the id
            // appended with no separator.
            RequestConnectJson ( obj , target , url + id , null , true , false );
        } ) );
    }

    //デッキ情報を送信するための通信
    public void Connect_SaveDeckInfo ( cMonoBehaviourEx obj , int id , int no,int ids0,int ids1,int ids2,int ids3,int ids4 )
    {

        eConnectType target = eConnectType.SaveDeckInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendSaveDeckInfo send_data = new cSendSaveDeckInfo();
            send_data.user_id = id;
            send_data.deck_id = no;
            // The deck is always sent as exactly five card ids, kept in argument order ids0
            // through ids4. Each slot's value goes out as is, with no check for empty or repeated
            // ids.
            send_data.train_card_ids = new int[ 5 ] { ids0 , ids1 , ids2 , ids3 , ids4 };
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //カード改造情報の取得
    public void Connect_GetDeckRemodelingInfo ( cMonoBehaviourEx obj , int id )
    {

        eConnectType target = eConnectType.GetDeckRemodelingInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendGetDeckRemodelingInfo send_data = new cSendGetDeckRemodelingInfo();
            // The body is a newly constructed cSendGetDeckRemodelingInfo with no fields assigned
            // in this method, so its JSON carries only that object's default field values.
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson(send_data) , true , false );
        } ) );
    }

    //カード改造情報の送信
    public void Connect_SaveDeckRemodelingInfo ( cMonoBehaviourEx obj , int id , int remodeling , int cost_train , int cost_item ,int cost_item_num)
    {
        eConnectType target = eConnectType.SaveDeckRemodelingInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendSaveDeckRemodelingInfo send_data = new cSendSaveDeckRemodelingInfo();
            send_data.user_id = id;
            // Argument order matters here. remodeling, cost_train, cost_item and cost_item_num go
            // into the four fields below in that order, and because all are ints, a call site that
            // swaps two of them still compiles and sends the values under the wrong keys.
            send_data.remodeling_user_train_card_id = remodeling;
            send_data.cost_user_train_card_id = cost_train;
            send_data.cost_user_item_id = cost_item;
            send_data.cost_user_item_num = cost_item_num;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //デッキの売却情報の取得
    public void Connect_GetDeckSaleInfo ( cMonoBehaviourEx obj , int id )
    {

        eConnectType target = eConnectType.GetDeckSaleInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Same id-in-path shape as the other reads: the id is appended with no separator and
            // the body is null.
            RequestConnectJson ( obj , target , url + id, null , true , false );
        } ) );
    }

    //デッキの売却情報の送信
    public void Connect_SaveDeckSaleInfo ( cMonoBehaviourEx obj , int id, int[] card_ids )
    {

        eConnectType target = eConnectType.SaveDeckSaleInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendSaveDeckSaleInfo send_data = new cSendSaveDeckSaleInfo ( );
            send_data.user_id = id;
            // The count is taken from the same array that is sent, so the two always agree, and an
            // empty array gives a count of 0. card_ids must not be null: reading Length on null
            // throws a NullReferenceException inside the delegate, not at the call site.
            send_data.sale_user_train_card_num = card_ids.Length;
            send_data.sale_user_train_card_id = card_ids;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //課金情報の取得
    public void Connect_GetPaymentInfo ( cMonoBehaviourEx obj ,int id , int os_type )
    {
        eConnectType target = eConnectType.GetPaymentInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Two path segments are joined with explicit slashes. A URL "pay" with id 12 and
            // os_type 1 gives "pay/12/1"; unlike the other path reads, this one adds the first
            // slash itself, so the base must not already end in one.
            RequestConnectJson ( obj , target , url + "/" + id + "/" + os_type, null , true , false );
        } ) );
    }

    /// <summary>
    /// Reserves a purchase by sending user_id, product_id and os_type as a JSON body through the
    /// same wait-then-request path, logging that body just before the request.
    /// </summary>
    public void Connect_PaymentReserve(cMonoBehaviourEx obj, int user_id, string product_id, int os_type)
    {
        eConnectType target = eConnectType.PaymentReserve;

        this.StartCoroutine(Action_WaitDomainSetting(target, delegate
        {
            string url = GetConnectURL(target);
            cSendPaymentReserve send_data = new cSendPaymentReserve();
            send_data.user_id = user_id;
            send_data.product_id = product_id;
            send_data.os_type = os_type;
            // JsonMapper.ToJson runs twice on the same object, once for the log and once for the
            // request. Nothing changes send_data between the two calls, so the logged text matches
            // the body that is sent.
            Debug.Log("[Info] Connect_PaymentReserve:" + JsonMapper.ToJson(send_data));
            RequestConnectJson(obj, target, url, JsonMapper.ToJson(send_data), true, false);
        }));
    }

    //決済を確定させる
    public void Connect_PaymentRun ( cMonoBehaviourEx obj , int id )
    {

        eConnectType target = eConnectType.PaymentRun;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendPaymentRun send_data = new cSendPaymentRun( );
            // As with the remodeling read, the body is a fresh cSendPaymentRun with nothing
            // assigned here, so its serialized default values are what the request carries.
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson(send_data) , true , false );
        } ) );
    }

    //ステーションマスターチャレンジのデータを取得する通信
    public void Connect_GetStationChallengeInfo ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetStationChallengeInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendGetStationChallengeInfo send_data = new cServerConnectManager.cSendGetStationChallengeInfo ( );
            // This station challenge read and the two calls below each send a freshly built
            // request object with no fields assigned in their method, so only default values are
            // serialized.
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //クイズ開始
    public void Connect_StartStationChallenge ( cMonoBehaviourEx obj  )
    {
        eConnectType target = eConnectType.StartStationChallenge;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendStartStationChallenge send_data = new cServerConnectManager.cSendStartStationChallenge ( );

            // Same shape as the station challenge read above: the JSON of a default
            // cSendStartStationChallenge, posted to the StartStationChallenge endpoint.
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //クイズ終了
    public void Connect_EndStationChallenge ( cMonoBehaviourEx obj , int id)
    {
        eConnectType target = eConnectType.EndStationChallenge;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendEndStationChallenge send_data = new cServerConnectManager.cSendEndStationChallenge ( );           
                // The body is a new cSendEndStationChallenge with no fields set here.
                RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false);
        } ) );
    }

    //シリアルコードを入力
    public void Connect_SerialCodeReceive ( cMonoBehaviourEx obj , int id , string serial , int campaign_id )
    {

        eConnectType target = eConnectType.SerialCodeReceive;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendSerialCodeReceive send_data = new cServerConnectManager.cSendSerialCodeReceive ( );
            send_data.user_id = id;
            send_data.serial_code = serial;
            // The serial string is sent exactly as given, with no trimming or case change,
            // alongside the user id and campaign_id.
            send_data.campaign_id = campaign_id;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }
   
    //マイページの戦績情報を取得
    public void Connect_GetMyPageInfo ( cMonoBehaviourEx obj , int id )
    {

        eConnectType target = eConnectType.GetMyPageInfo;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // The user id is appended to the URL with no separator and no body is sent, matching
            // the other id-in-path reads.
            RequestConnectJson ( obj , target , url +id , null , true , false );

        } ) );
    }

    //レイアウト情報を取得
    public void Connect_LayoutGet ( cMonoBehaviourEx obj , int id , int layout_id )
    {

        eConnectType target = eConnectType.LayoutGet;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Two ids go into the path: the user id is appended with no separator, and the layout
            // id follows after a literal slash. A URL "layout/" with ids 5 and 3 gives
            // "layout/5/3".
            RequestConnectJson ( obj , target , url +id +"/"+layout_id, null , true , false );
        } ) );
    }

    //レイアウトのパーツ情報を取得　
    public void Connect_LayoutPartsGet ( cMonoBehaviourEx obj , int id )
    {

        eConnectType target = eConnectType.LayoutPartsGet;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Same single-id path shape: the user id is appended directly and the body is null.
            RequestConnectJson ( obj , target , url +id , null , true , false );
        } ) );
    }

    //レイアウト情報を更新
    public void Connect_LayoutUpdate ( cMonoBehaviourEx obj , int id,List<cServerConnectManager.cSendLayoutPartsData>parts_data)
    {

        eConnectType target = eConnectType.LayoutUpdate;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cServerConnectManager.cSendLayoutData send_data = new cServerConnectManager.cSendLayoutData ( );

            send_data.user_id = id;
            // The list is copied to an array when the delegate runs, not when this method is
            // called, so parts the caller adds or removes in between are included. A null list
            // throws inside the delegate.
            send_data.parts_data = parts_data.ToArray();
            RequestConnectJson ( obj , target , url ,JsonMapper.ToJson(send_data) , true , false );
        } ) );
    }

    //パーツを購入する
    public void Connect_LayoutPartsBuy ( cMonoBehaviourEx obj , int id , int shops_id , int num )
    {

        eConnectType target = eConnectType.LayoutPartsBuy;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendLayoutPartsBuyData send_data = new cServerConnectManager.cSendLayoutPartsBuyData();
            send_data.user_id = id;
            send_data.shops_id = shops_id;
            // num is passed through unchanged; no range check is made here for zero or negative
            // quantities.
            send_data.num = num;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson(send_data), true , false );
        } ) );
    }

    //フレンドをいいねする
    public void Connect_LayoutFriendGood ( cMonoBehaviourEx obj , int id , int friend_id )
    {

        // The target is eConnectType.FriendGood even though the method name starts with Layout;
        // that value alone picks the endpoint.
        eConnectType target = eConnectType.FriendGood;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendFriendGoodData send_data = new cServerConnectManager.cSendFriendGoodData ( );
            send_data.user_id = id;
            // Both the acting user and the liked friend travel in the JSON body, not in the path.
            send_data.friend_user_id = friend_id;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }


    //フレンドのレイアウトを見る
    public void Connect_FriendLayoutGet ( cMonoBehaviourEx obj , int id , int friend_id )
    {

        eConnectType target = eConnectType.FriendLayoutGet;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendFriendLayoutGet send_data = new cServerConnectManager.cSendFriendLayoutGet ( );
            send_data.user_id = id;
            // Unlike Connect_LayoutGet, which puts ids in the path, this friend view sends the
            // user id and the friend id as a JSON body.
            send_data.friend_user_id = friend_id;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //フレンドのアイテムを取ってくる
    public void Connect_LayoutFriendItemGet ( cMonoBehaviourEx obj , int id , int friend_id , int[] get_item_list )
    {

        eConnectType target = eConnectType.FriendLayoutItemGet;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendFriendLayoutItemGet send_data = new cServerConnectManager.cSendFriendLayoutItemGet ( );
            send_data.user_id = id;
            send_data.friend_user_id = friend_id;
            // get_item_list is stored by reference and sent as given; a null or empty array is not
            // rejected here.
            send_data.get_item_list = get_item_list;

            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    /// <summary>
    /// Fetches sonar data with the user id appended to the URL path and no body, the same shape as
    /// Connect_GetDeckInfo.
    /// </summary>
    public void Connect_SonarGet ( cMonoBehaviourEx obj , int id )
    {

        eConnectType target = eConnectType.SonarGet;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            RequestConnectJson ( obj , target , url + id, null , true , false);

        } ) );
    }

    //ソナー更新カード取得を送信する
    public void Connect_SonarUpdate ( cMonoBehaviourEx obj , int id , int sonar_id )
    {

        eConnectType target = eConnectType.SonarUpdate;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendSonarUpdate send_data = new cServerConnectManager.cSendSonarUpdate ( );
            send_data.user_id = id;
            // The user id and sonar_id go into a cSendSonarUpdate body.
            send_data.sonar_id = sonar_id;
            RequestConnectJson ( obj , target , url ,JsonMapper.ToJson(send_data) , true , false );
        } ) );
    }

    //ソナーイベント更新カード
    public void Connect_SonarEventUpdate ( cMonoBehaviourEx obj , int id , int event_id )
    {

        // The target must be written exactly as eConnectType.SonarEventUpdata; that value is what
        // GetConnectURL and RequestConnectJson receive for this call.
        eConnectType target = eConnectType.SonarEventUpdata;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendSonarEventUpdate send_data = new cServerConnectManager.cSendSonarEventUpdate ( );
            send_data.user_id = id;
            send_data.event_id = event_id;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }

    //ゲーム開始課金用
    public void Connect_PaymentProcessSwitch ( cMonoBehaviourEx obj , int id , string nsa_id )
    {

        eConnectType target = eConnectType.PaymentProcessSwitch;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            cSendPaymentProcessSwitch send_data = new cServerConnectManager.cSendPaymentProcessSwitch ( );
            send_data.user_id = id;
            // nsa_id is forwarded as a string in the body alongside the user id, with no check on
            // its contents.
            send_data.nsa_id = nsa_id;
            RequestConnectJson ( obj , target , url , JsonMapper.ToJson ( send_data ) , true , false );
        } ) );
    }


    //チャレンジ難易度マスター取得
    public void Connect_GetMstChallengeMissionLevels ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstChallengeMissionLevels;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // From here to the end of the file the master-data reads take no user id: the URL is
            // used unchanged and the body is null. They differ only in the sixth argument. It is
            // true for this one and most master tables below, and false for the station master
            // challenges, their questions, maps, box gacha cards, informations, banners and
            // campaigns.
            RequestConnectJson ( obj , target , url, null , true ,true);
        } ) );
    }


    //チャレンジマスター取得
    public void Connect_GetMstChallengeMissions ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstChallengeMissions;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true, like the challenge mission level master above.
            RequestConnectJson ( obj , target , url, null , true,true);
        } ) );
    }

    //ミニゲームマスター取得
    public void Connect_GetMstDailyMissions ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstDailyMissions;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true.
            RequestConnectJson ( obj , target , url,null , true , true );
        } ) );
    }

    //ステーションマスターチャレンジ情報取得
    public void Connect_GetMstStationMasterChallenges ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstStationMasterChallenges;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument false, unlike the challenge and daily mission masters just above.
            RequestConnectJson ( obj , target , url, null , true , false);
        } ) );
    }

    //ステーションマスターチャレンジが必要なクエスチョン一覧を送信する
    public void Connect_GetMstStationsMasterChallengeQuestions ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstStationsMasterChallengeQuestions;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument false, matching the station master challenge read above.
            RequestConnectJson ( obj , target , url, null, true , false );
        } ) );
    }

    //チャレンジに出てくる各デッキフレンド情報を送信
    public void Connect_GetMstNpcUsers ( cMonoBehaviourEx obj )
    {

        eConnectType target = eConnectType.GetMstNpcUsers;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true again, as for the other challenge-related masters.
            RequestConnectJson ( obj , target , url , null , true, true );
        } ) );
    }

    //チャレンジに出てくる各デッキの情報を送信
    public void Connect_GetMstNpcUserDecks ( cMonoBehaviourEx obj )
    {

        eConnectType target = eConnectType.GetMstNpcUserDecks;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true.
            RequestConnectJson ( obj , target , url , null , true , true );
        } ) );
    }

    //マップの情報を送信
    public void Connect_GetMstMaps ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstMaps;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument false, unlike the station, route, event and card masters that follow.
            RequestConnectJson ( obj , target , url,null , true , false );
        } ) );
    }


    //駅の情報を送信
    public void Connect_GetMstStations ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstStations;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true.
            RequestConnectJson ( obj , target , url, null , true , true );
        } ) );
    }

    //ルート情報を送信
    public void Connect_GetMstRoutes ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstRoutes;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true.
            RequestConnectJson ( obj , target , url, null , true , true);
        } ) );
    }

    //イベント情報を送信
    public void Connect_GetMstEvents ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstEvents;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true.
            RequestConnectJson ( obj , target , url, null , true , true);
        } ) );
    }

    //カード情報を送信
    public void Connect_GetMstCards ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstCards;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true.
            RequestConnectJson ( obj , target , url, null , true , true );
        } ) );
    }

    //アバター情報を送信
    public void Connect_GetMstAvatars ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstAvatars;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true.
            RequestConnectJson ( obj , target , url, null , true , true);
          
        } ) );
    }

    //pro用ガチャマスタ送信
    public void Connect_GetMstGachas ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstGachas;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true.
            RequestConnectJson ( obj , target , url,null , true , true );
        } ) );
    }

    //pro用ガチャマスタ認識情報送信
    public void Connect_GetMstGachaOdds ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstGachaOdds;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true, the same as the gacha master above.
            RequestConnectJson ( obj , target , url, null , true , true);
        } ) );
    }

    //pro用ガチャマスタカード情報
    public void Connect_GetMstBoxGachaCards(cMonoBehaviourEx obj)
    {
        eConnectType target = eConnectType.GetMstBoxGachaCards;

        this.StartCoroutine(Action_WaitDomainSetting(target, delegate
        {
            string url = GetConnectURL(target);
            // Sixth argument false, unlike the two gacha masters just above it.
            RequestConnectJson(obj, target, url, null, true, false);

        }));
    }
	
	//アイテム情報を送信
    public void Connect_GetMstItems ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstItems;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument true.
            RequestConnectJson ( obj , target , url, null , true , true );
        } ) );
    }

    //インフォメーション情報を送信
    public void Connect_GetMstInformations ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstInformations;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument false.
            RequestConnectJson ( obj , target , url, null , true,false);
        } ) );
    }

    //バナー情報を送信
    public void Connect_GetMstBanners ( cMonoBehaviourEx obj )
    {
        eConnectType target = eConnectType.GetMstBanners;

        this.StartCoroutine ( Action_WaitDomainSetting ( target , delegate
        {
            string url = GetConnectURL ( target );
            // Sixth argument false, like the informations read above.
            RequestConnectJson ( obj , target , url, null , true, false);
        } ) );
    }

    //ログインボーナス情報を送信
    public void Connect_GetMstLoginBonuses(cMonoBehaviourEx obj)
    {
        eConnectType target = eConnectType.GetMstLoginBonuses;

        this.StartCoroutine(Action_WaitDomainSetting(target, delegate
        {
            string url = GetConnectURL(target);
            // Sixth argument true.
            RequestConnectJson(obj, target, url, null, true, true);

        }));
    }

    //キャンペーン情報を送信
    public void Connect_GetMstCampaigns(cMonoBehaviourEx obj)
    {
        eConnectType target = eConnectType.GetMstCampaigns;

        this.StartCoroutine(Action_WaitDomainSetting(target, delegate
        {
            string url = GetConnectURL(target);
            // Sixth argument false.
            RequestConnectJson(obj, target, url, null, true, false);

        }));
    }

    //プレゼント情報を送信
    public void Connect_GetMstPresents(cMonoBehaviourEx obj)
    {
        eConnectType target = eConnectType.GetMstPresents;

        this.StartCoroutine(Action_WaitDomainSetting(target, delegate
        {
            string url = GetConnectURL(target);
            // Sixth argument true.
            RequestConnectJson(obj, target, url, null, true, true);

        }));
    }

    //プレゼントメッセージ情報を送信
    public void Connect_GetMstPresentMessage(cMonoBehaviourEx obj)
    {
        eConnectType target = eConnectType.GetMstPresentMessage;

        this.StartCoroutine(Action_WaitDomainSetting(target, delegate
        {
            string url = GetConnectURL(target);
            // This is the last master read, with the same shape as the others and the sixth
            // argument true, like Connect_GetMstPresents above.
            RequestConnectJson(obj, target, url, null, true, true);

        }));
    }

}
