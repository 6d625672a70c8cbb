/*
 * Starts server requests for master tables and user actions, one public method per request kind.
 * Each method fixes an eConnectType, hands it with a callback to the Action_WaitDomainSetting
 * coroutine started on this manager, and only inside that callback resolves the URL with
 * GetConnectURL and calls RequestConnectJson. Requests that carry data build a cSend object and
 * serialize it with LitJson's JsonMapper; the others send a null body, and three append ids to the
 * URL path. The methods return nothing, so the caller's cMonoBehaviourEx is passed through to
 * RequestConnectJson and any result comes back by way of that call.
 */
using UnityEngine;
using LitJson;
using Library.DesignPattern;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
///     クライアント通信画面を管理クラス
/// </summary>
public partial class cServerConnectManager : cSingleton<cServerConnectManager>
{
    /// <summary>
    ///     テキストデータを取得（共通文言）（例）「お知らせ」「貯める」「ため方を見る」等
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstSerifs(cMonoBehaviourEx obj)
    {
        // One type value is given to Action_WaitDomainSetting and, through the closure, to
        // GetConnectURL and RequestConnectJson, so the wait, the endpoint and the request all
        // refer to the same request kind; changing it here changes all three at once.
        eConnectType type = eConnectType.GetMstSerifs;

        // The method returns as soon as the coroutine is started, before anything is sent.
        // StartCoroutine is called on this manager rather than on obj, so the coroutine is tied to
        // this singleton's object and not to the caller's.
        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // GetConnectURL is evaluated inside the callback, so the URL is read when
                    // Action_WaitDomainSetting invokes the callback, not when this method was
                    // called. No body is sent (null), and this load passes true, true, -1f, the
                    // same trailing arguments most master-table loads in this file use.
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }
    /// <summary>
    ///     課金アイテムリスト取得
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstAppPurchaseProducts(cMonoBehaviourEx obj)
    {
        // Same shape as the common-text load: no body and the trailing arguments true, true, -1f.
        eConnectType type = eConnectType.GetMstAppPurchaseProducts;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }
    /// <summary>
    ///     ショップリスト取得
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstShopItems(cMonoBehaviourEx obj)
    {
        // From here on, some loads pass only true, false and leave out the last argument, so
        // RequestConnectJson falls back on whatever default value or overload it declares for it.
        eConnectType type = eConnectType.GetMstShopItems;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // Six arguments instead of seven: the final float given as -1f in the loads
                    // above is omitted here.
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     ショップアバターリスト取得
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstShopAvatars(cMonoBehaviourEx obj)
    {
        // Same pattern as the shop item load: no body and only true, false.
        eConnectType type = eConnectType.GetMstShopAvatars;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     ユーザーの育成情報取得（ユーザーレベル）
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstUserGrows(cMonoBehaviourEx obj)
    {
        // No user id is sent for this load; the request body is null and the URL is
        // GetConnectURL's result unchanged.
        eConnectType type = eConnectType.GetMstUserGrows;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     ランキングごとの報酬情報取得
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstRankingRewards(cMonoBehaviourEx obj)
    {
        // Ranking reward load, sent with the true, true, -1f arguments like the common-text load.
        eConnectType type = eConnectType.GetMstRankingRewards;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }
    /// <summary>
    ///     友人招待情報（友人招待レベルに伴う報酬情報）
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstInvitationRewards(cMonoBehaviourEx obj)
    {
        // Invitation reward load with the shorter true, false argument list.
        eConnectType type = eConnectType.GetMstInvitationRewards;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     シリアルコードシリアルコード情報テーブル
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstSerialcodes(cMonoBehaviourEx obj)
    {
        // Serial code table load with null body and true, true, -1f.
        eConnectType type = eConnectType.GetMstSerialcodes;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }
    /// <summary>
    ///     エラー時に表示するエラーコードテーブル
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstErrorCodes(cMonoBehaviourEx obj)
    {
        // Error code table load; like the other no-argument loads it depends only on the type, so
        // calling it twice starts two independent coroutines and two requests.
        eConnectType type = eConnectType.GetMstErrorCodes;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     スタミナ拡張サービス情報
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstStaminaExtensions(cMonoBehaviourEx obj)
    {
        // Stamina extension load with the shorter true, false argument list.
        eConnectType type = eConnectType.GetMstStaminaExtensions;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     ランキングの称号表示用の内容
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstTitleHonor(cMonoBehaviourEx obj)
    {
        // Title-honor load with true, true, -1f.
        eConnectType type = eConnectType.GetMstTitleHonor;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }
    /// <summary>
    ///     ランキングマッチのランクア報酬情報
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetMstRankMatchRewards(cMonoBehaviourEx obj)
    {
        // Rank match reward load with true, true, -1f.
        eConnectType type = eConnectType.GetMstRankMatchRewards;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }
    /// <summary>
    ///     チェックイン走行一覧取得
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetUserStopStation(cMonoBehaviourEx obj ,int id)
    {
        // First request in this file that sends a JSON body instead of null.
        eConnectType type = eConnectType.GetUserStopStation;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // The body object is created inside the callback, so id is captured by the
                    // closure and only copied into user_id when the callback runs.
                    cSendStationChallengeInfo data = new cSendStationChallengeInfo();
                    data.user_id = id;

                    // Only user_id is assigned before serialization; any other fields
                    // cSendStationChallengeInfo declares go out with the values the class itself
                    // gives them.
                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true, false);
                }
            )
        );
    }
    /// <summary>
    ///     GPS対象の駅に移動したかっこの20分以内の最新駅登録情報取得API
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_CheckInStationInfo(cMonoBehaviourEx obj, int id)
    {
        // Same body-building pattern as the stop-station request, using cSendCheckInStation.
        eConnectType type = eConnectType.CheckInStationInfo;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    cSendCheckInStation data = new cSendCheckInStation();
                    // id becomes the user_id field of the JSON body; it is not added to the URL.
                    data.user_id = id;

                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true, false);
                }
            )
        );
    }
    /// <summary>
    ///     GPS対象の駅に移動した時の駅のチェックイン登録
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_CheckIn(cMonoBehaviourEx obj, int id, int station_id, double Lat, double Long)
    {
        // Check-in request: four values go into one JSON body.
        eConnectType type = eConnectType.CheckIn;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    cSendCheckIn data = new cSendCheckIn();
                    // Assignment order does not matter here; the object is complete only when
                    // RequestConnectJson is reached below.
                    data.user_id = id;
                    data.station_id = station_id;
                    // Lat and Long are copied as given into gps_latitude and gps_longitude with no
                    // conversion or range check in this method, so the caller's values reach the
                    // server unchanged.
                    data.gps_latitude = Lat;
                    data.gps_longitude = Long;

                    // The body is serialized from cSendCheckIn at send time, after all four fields
                    // are set.
                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true,false);
                }
            )
        );
    }
    /// <summary>
    ///     路線走破登録
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_StationMasterChallengeStart(cMonoBehaviourEx obj, int id, int station_id)
    {
        // Start of the challenge pair; the end request below uses the same user_id and station_id
        // fields plus result.
        eConnectType type = eConnectType.StationMasterChallengeStart;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    cSendStationMasterChallengeStart data = new cSendStationMasterChallengeStart();
                    data.user_id = id;
                    // station_id is sent as a plain int; no lookup against station masters happens
                    // here.
                    data.station_id = station_id;

                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data),true,false);
                }
            )
        );
    }
    /// <summary>
    ///     路線走破登録
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_StationMasuterChallengeEnd(cMonoBehaviourEx obj, int id, int station_id, int result)
    {
        // The method and body class use the spelling StationMasuter while the enum member is
        // StationMasterChallengeEnd; search for both when tracing this request.
        eConnectType type = eConnectType.StationMasterChallengeEnd;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // A fresh body object is made for each call, so nothing from a previous start
                    // or end request carries over.
                    cSendStationMasuterChallengeEnd data = new cSendStationMasuterChallengeEnd();
                    data.user_id = id;
                    data.station_id = station_id;
                    // result is passed through as an int; this method gives it no fixed range or
                    // meaning.
                    data.result = result;

                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true, false);
                }
            )
        );
    }
    /// <summary>
    ///     スタミナの回復
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="goods_id"></param>
    public void Connect_StaminaRecoveryRun(cMonoBehaviourEx obj, int id, int goods_id)
    {
        // Stamina recovery sends the user and the goods id in a JSON body.
        eConnectType type = eConnectType.StaminaRecoveryRun;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    cSendStaminaRecoveryRun data = new cSendStaminaRecoveryRun();
                    data.user_id = id;
                    // goods_id is taken from the caller unchanged; which goods are valid is not
                    // checked here.
                    data.goods_id = goods_id;

                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true, false);
                }
            )
        );
    }
    /// <summary>
    ///     連結数の拡張
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="goods_id"></param>
    public void Connect_TrainNumExtensionRun(cMonoBehaviourEx obj, int id, int goods_id)
    {
        // Same body shape as stamina recovery (user_id and goods_id), but sent as
        // cSendTrainNumExtensionRun to the TrainNumExtensionRun endpoint.
        eConnectType type = eConnectType.TrainNumExtensionRun;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    cSendTrainNumExtensionRun data = new cSendTrainNumExtensionRun();
                    data.user_id = id;
                    // Both ids go in the body; the URL is GetConnectURL's result with nothing
                    // appended.
                    data.goods_id = goods_id;

                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true, false);
                }
            )
        );
    }
    /// <summary>
    ///     キャンペーン情報取得
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    public void Connect_GetCampaign(cMonoBehaviourEx obj, int id)
    {
        // The campaign request carries its id in the URL path instead of a body.
        eConnectType type = eConnectType.GetCampaign;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // The id is joined with a slash: if GetConnectURL returned "base" and id were
                    // 7, the request URL would be "base/7". The body is null.
                    RequestConnectJson(obj, type, GetConnectURL(type) + "/"+ id, null, true, false);
                }
            )
        );
    }

    /// <summary>
    ///     アセットバンドルバージョン取得
    /// </summary>
    /// <param name="obj">指定のMonoBehaviour Class</param>
    /// <param name="id">プレーヤーID</param>
    public void Connect_GetAssetBundleInfo(cMonoBehaviourEx obj, int id)
    {
        // Asset bundle version lookup: the id and the stored OS type form the URL path.
        eConnectType type = eConnectType.GetAssetBundleInfo;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // The cSendGetAssetBundleInfo object is only used to hold the two values while
                    // the URL is assembled; it is not serialized.
                    cSendGetAssetBundleInfo data = new cSendGetAssetBundleInfo();
                    data.user_id = id;
                    // os_type is read from cSystem.PrefMgr.UserData.Basic at the moment the
                    // callback runs, not when this method was called.
                    data.os_type = cSystem.PrefMgr.UserData.Basic.OsType;
                    // No separator is inserted between the base URL and user_id, only between
                    // user_id and os_type: base "base/", user 12 and OS type 1 give "base/12/1",
                    // so the base URL must already end where the id belongs.
                    RequestConnectJson(obj, type, GetConnectURL(type) + data.user_id + "/" + data.os_type, null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     グーグルPlay登録
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_PaymentGoogle(cMonoBehaviourEx obj, int user_id, string signed_data, string signature, int reserve_id)
    {
        // Google Play purchase registration: the signed data and its signature travel in the JSON
        // body together with the reservation id.
        eConnectType type = eConnectType.PaymentGoogle;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    cSendPaymentGoogle data = new cSendPaymentGoogle();
                    data.user_id = user_id;
                    data.signed_data = signed_data;
                    data.signature = signature;
                    data.reserve_id = reserve_id;
                    // Only user_id and reserve_id are logged; signed_data and signature are left
                    // out of the log line.
                    Debug.Log("[Info] Connect_PaymentGoogle: user_id=" + data.user_id + " reserve_id=" + data.reserve_id);
                    // This request and the Apple one are the only calls here that pass 60 as the
                    // last argument; the other requests pass -1f or omit it.
                    RequestConnectJson(obj, type, GetConnectURL(type),
                        JsonMapper.ToJson(data), true, false, 60);
                }
            )
        );
    }

    /// <summary>
    /// ゲーム初回起動以外のダウンロードリスト
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetAssetBundleDownload(cMonoBehaviourEx obj)
    {
        // The method name speaks of the download list while the enum member is GlobalDownloadList;
        // that member decides the endpoint.
        eConnectType type = eConnectType.GlobalDownloadList;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // The only request in this file whose third boolean argument is false; it also
                    // sends no body.
                    RequestConnectJson(obj, type, GetConnectURL(type), null, false, false);
                }
            )
        );
    }
    /// <summary>
    ///     アップル登録
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_PaymentApple(cMonoBehaviourEx obj, int user_id, string receipt, int reserve_id)
    {
        // Apple purchase registration: the receipt string goes in the JSON body with the user and
        // reservation ids.
        eConnectType type = eConnectType.PaymentApple;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    cSendPaymentApple data = new cSendPaymentApple();
                    data.user_id = user_id;
                    data.receipt = receipt;
                    data.reserve_id = reserve_id;
                    // As with the Google request, the receipt itself is kept out of the log; only
                    // the two ids are printed.
                    Debug.Log("Connect_PaymentApple: user_id=" + data.user_id + " reserve_id=" + data.reserve_id);
                    // Same trailing arguments as the Google request: true, false, 60.
                    RequestConnectJson(obj, type, GetConnectURL(type),
                        JsonMapper.ToJson(data), true, false, 60);
                }
        )
        );
    }

    /// <summary>
    ///     スタートステーション取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstStartStaions(cMonoBehaviourEx obj)
    {
        // The method name reads GetMstStartStaions while the enum member is GetMstStartStations;
        // callers use the method name as written.
        eConnectType type = eConnectType.GetMstStartStations;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // Start station load with null body and the shorter true, false argument list.
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     目的ステーション取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstDestinationStations(cMonoBehaviourEx obj)
    {
        // Destination station load, same arguments as the start station load.
        eConnectType type = eConnectType.GetMstDestinationStations;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     運行開始
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="format"></param>
    public void Connect_MultiStart(cMonoBehaviourEx obj, int id, int format)
    {
        // The enum member is spelled MultiSTart; it must match the declaration of eConnectType
        // exactly.
        eConnectType type = eConnectType.MultiSTart;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    cSendMultiStart data = new cSendMultiStart();
                    data.user_id = id;
                    // The format parameter is stored as format_id; the JSON field name comes from
                    // the body class, not from this parameter name.
                    data.format_id = format;

                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true, false);
                }
            )
        );
    }

    /// <summary>
    ///     システムで共通使う定数を取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstCommons(cMonoBehaviourEx obj)
    {
        // Shared-constants load with null body and true, true, -1f.
        eConnectType type = eConnectType.GetMstCommons;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     ユーザーの週間実績取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetUserWeekHistory(cMonoBehaviourEx obj, int id)
    {
        // Weekly history takes the user id in the URL, not in a body.
        eConnectType type = eConnectType.GetUserWeekHistory;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // Unlike the campaign request, no slash is added: base "base/" and id 12 give
                    // "base/12", so the base URL must already end with the separator.
                    RequestConnectJson(obj, type, GetConnectURL(type) + id, null, true, false);
                }
            )
        );
    }
    /// <summary>
    ///     指定年のユーザーの実績取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetTravelledRoute(cMonoBehaviourEx obj, int id)
    {
        // Travelled route lookup sends the user id in a JSON body rather than in the URL.
        eConnectType type = eConnectType.GetTravelledRoute;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    cSendGetTravelledRoute data = new cSendGetTravelledRoute();
                    data.user_id = id;
                    // The body holds only user_id; no year value is set in this method.
                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true, false);
                }
            )
        );
    }

    /// <summary>
    ///     ユーザーのユーザー情報の機種、画面解像度、iOS/Android等の情報保存
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_SetBehaviorLog(cMonoBehaviourEx obj,int user_id, List<cServerConnectManager.cSendGetBehaviorLog> log)
    {
        // Behavior log upload: the caller's list of cSendGetBehaviorLog entries is sent as one
        // batch.
        eConnectType type = eConnectType.BehaviorLog;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // The body is built when the callback runs, so entries added to or removed
                    // from log before then are reflected in what is sent.
                    cSendBehaviorLog data = new cSendBehaviorLog();
                    data.user_id = user_id;
                    // ToArray copies the list at this point; changes to log made after this line
                    // do not affect the request. A null log fails here, inside the callback, not
                    // when Connect_SetBehaviorLog is called.
                    data.action_log_list = log.ToArray();
                    // JsonMapper serializes action_log_list as a JSON array inside the body
                    // object, next to user_id.
                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true, false);
                }
            )
        );
    }

    /// <summary>
    ///     使い道マスターのデータ一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstMaterials(cMonoBehaviourEx obj)
    {
        // Material master load with null body and true, true, -1f.
        eConnectType type = eConnectType.GetMstMaterials;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     応援スタンプマスターのデータ一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstStamps(cMonoBehaviourEx obj)
    {
        // Stamp master load, same arguments as the material load.
        eConnectType type = eConnectType.GetMstStamps;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     車両マスターのデータ一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstModels(cMonoBehaviourEx obj)
    {
        // Model master load, same arguments.
        eConnectType type = eConnectType.GetMstModels;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     スタミナへの変換マスターのデータ一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstConvertCurrencies(cMonoBehaviourEx obj)
    {
        // Currency-conversion master load, same arguments.
        eConnectType type = eConnectType.GetMstConvertCurrencies;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     カードスキル付与情報のマスターのデータ一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstEffectItems(cMonoBehaviourEx obj)
    {
        // Effect item master load, same arguments.
        eConnectType type = eConnectType.GetMstEffectItems;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     シナリオのデータ一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstScenarios(cMonoBehaviourEx obj)
    {
        // Scenario master load; chapters and scenario resources below follow the same pattern with
        // separate enum members.
        eConnectType type = eConnectType.GetMstScenarios;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     章のデータ一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstChapters(cMonoBehaviourEx obj)
    {
        // Chapter master load with true, true, -1f.
        eConnectType type = eConnectType.GetMstChapters;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     シナリオ毎のリソース一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstScenarioResouces(cMonoBehaviourEx obj)
    {
        // The method and enum member share the spelling GetMstScenarioResouces.
        eConnectType type = eConnectType.GetMstScenarioResouces;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     スコア補助アイテム情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstScoreBoostItem(cMonoBehaviourEx obj)
    {
        // Score boost item load with true, true, -1f.
        eConnectType type = eConnectType.GetMstScoreBoostItem;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     チャレンジミッション：メニュー情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstChallengeMissionMenus(cMonoBehaviourEx obj)
    {
        // Challenge mission menu load; the matching station and area loads appear further down.
        eConnectType type = eConnectType.GetMstChallengeMissionMenus;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }
    /// <summary>
    ///     駅メダル交換
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstConvertStationMedals(cMonoBehaviourEx obj)
    {
        // The Japanese summary speaks of exchanging station medals, but this call only loads the
        // GetMstConvertStationMedals table; no exchange is sent.
        eConnectType type = eConnectType.GetMstConvertStationMedals;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     カードスキル情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstCardSkills(cMonoBehaviourEx obj)
    {
        // Card skill master load with true, true, -1f.
        eConnectType type = eConnectType.GetMstCardSkills;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     イベントレアリティ情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstEventRarities(cMonoBehaviourEx obj)
    {
        // Event rarity load with true, true, -1f.
        eConnectType type = eConnectType.GetMstEventRarities;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     車両パーツ入手情報（クエスト）の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstEventMissions(cMonoBehaviourEx obj)
    {
        // Event mission load with true, true, -1f.
        eConnectType type = eConnectType.GetMstEventMissions;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     車両パーツでチェンジ可能な情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstPartsShops(cMonoBehaviourEx obj)
    {
        // Parts shop load with true, true, -1f.
        eConnectType type = eConnectType.GetMstPartsShops;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     ホーム画面部品情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstHomeLayoutParts(cMonoBehaviourEx obj)
    {
        // Home layout parts load; the parts type load follows with its own enum member.
        eConnectType type = eConnectType.GetMstHomeLayoutParts;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     ホーム画面部品タイプ情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstHomeLayoutPartsTypes(cMonoBehaviourEx obj)
    {
        // Home layout parts type load with true, true, -1f.
        eConnectType type = eConnectType.GetMstHomeLayoutPartsTypes;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     カード進化情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstCardEvolutions(cMonoBehaviourEx obj)
    {
        // Card evolution load with true, true, -1f.
        eConnectType type = eConnectType.GetMstCardEvolutions;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     まとめ開始を押す際のグループポイント情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstSonarGroupPoints(cMonoBehaviourEx obj)
    {
        // First of the sonar loads (group points, groups, menus, points, events), each a separate
        // request of its own.
        eConnectType type = eConnectType.GetMstSonarGroupPoints;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     ポイントグループマスターのデータ一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstSonarGroups(cMonoBehaviourEx obj)
    {
        // Sonar group master load with true, true, -1f.
        eConnectType type = eConnectType.GetMstSonarGroups;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     ソナーメニュー情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstSonarMenus(cMonoBehaviourEx obj)
    {
        // Sonar menu load with true, true, -1f.
        eConnectType type = eConnectType.GetMstSonarMenus;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     ソナー反応データの一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstSonarPoints(cMonoBehaviourEx obj)
    {
        // Sonar point load with true, true, -1f.
        eConnectType type = eConnectType.GetMstSonarPoints;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     イベントのエサ情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstEventBaits(cMonoBehaviourEx obj)
    {
        // Event bait load with true, true, -1f.
        eConnectType type = eConnectType.GetMstEventBaits;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     イベント：ソナーマスターの一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstSonarEvents(cMonoBehaviourEx obj)
    {
        // Sonar event master load with true, true, -1f.
        eConnectType type = eConnectType.GetMstSonarEvents;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     狙い情報レアリティマスターの一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstTargetItemRarities(cMonoBehaviourEx obj)
    {
        // Target item rarity load with true, true, -1f.
        eConnectType type = eConnectType.GetMstTargetItemRarities;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     チャレンジミッション中の駅情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstChallengeMissionStations(cMonoBehaviourEx obj)
    {
        // Challenge mission station load with true, true, -1f.
        eConnectType type = eConnectType.GetMstChallengeMissionStations;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     チャレンジミッション：都道府県情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstChallengeMissionAreas(cMonoBehaviourEx obj)
    {
        // Challenge mission area load with true, true, -1f.
        eConnectType type = eConnectType.GetMstChallengeMissionAreas;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     プレイ設定情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstTrips(cMonoBehaviourEx obj)
    {
        // Trip settings load with true, true, -1f.
        eConnectType type = eConnectType.GetMstTrips;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     公開特急情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstEventSessions(cMonoBehaviourEx obj)
    {
        // Event session load; the event challenge mission, point reward and special card loads
        // follow.
        eConnectType type = eConnectType.GetMstEventSessions;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     公開特急チャレンジミッション情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstEventChallengeMissions(cMonoBehaviourEx obj)
    {
        // Event challenge mission load with true, true, -1f.
        eConnectType type = eConnectType.GetMstEventChallengeMissions;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     公開特急ポイント交換車両情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstEventPointRewards(cMonoBehaviourEx obj)
    {
        // Among the event loads, this one alone uses the shorter true, false argument list.
        eConnectType type = eConnectType.GetMstEventPointRewards;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // Null body, and the last argument is left to RequestConnectJson's default,
                    // unlike the neighbouring event loads that pass true, true, -1f.
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, false);
                }
            )
        );
    }

    /// <summary>
    ///     公開特急スペシャル車両情報の一括取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetMstEventSpecialCards(cMonoBehaviourEx obj)
    {
        // Event special card load, back to true, true, -1f.
        eConnectType type = eConnectType.GetMstEventSpecialCards;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    RequestConnectJson(obj, type, GetConnectURL(type), null, true, true, -1f);
                }
            )
        );
    }

    /// <summary>
    ///     イベントミッション開始
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_EventMissionStart(cMonoBehaviourEx obj, int user_id, int event_session_id,
        int challenge_mission_id, int challenge_mission_level_id, int host_flag, int effect_item_id, int score_boost_item_id)
    {
        // Event mission start sends seven caller values in one body; none are checked or changed
        // in this method.
        eConnectType type = eConnectType.EventMissionStart;

        StartCoroutine(
            Action_WaitDomainSetting(
                type,
                () =>
                {
                    // The body is built inside the callback like the other requests, so all seven
                    // parameters are captured and read when the callback runs.
                    cSendEventMissionStart data = new cSendEventMissionStart();
                    data.user_id = user_id;
                    data.event_session_id = event_session_id;
                    data.challenge_mission_id = challenge_mission_id;
                    data.challenge_mission_level_id = challenge_mission_level_id;
                    // host_flag is an int copied through as given; this method does not limit it
                    // to any set of values.
                    data.host_flag = host_flag;
                    data.effect_item_id = effect_item_id;
                    data.score_boost_item_id = score_boost_item_id;

                    // Serialized from cSendEventMissionStart once all seven fields are set, then
                    // sent with true, false and no last argument.
                    RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(data), true, false);
                }
            )
        );
    }
}
