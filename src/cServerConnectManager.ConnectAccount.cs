/*
 * Builds and sends account, login, present, avatar, ranking, friend and reward requests, and
 * decodes MessagePack server replies into object pairs. Connect_GlobalDomain registers the Domain
 * and Resource base URLs through SetDomain; GetConnectURL reads base URLs from m_DomainURL by
 * those same eUrlType indices and appends the API path from m_Setting. Most Connect_ methods start
 * Action_WaitDomainSetting, which holds back a callback until the domain is marked initialized.
 * That callback builds the URL and hands it, with a JSON body or null, to RequestConnectJson.
 * Lookups put their parameters in URL path segments and send no body, while writes serialize a
 * cSend object with LitJson.
 */
using UnityEngine;
using MsgPack;
using System.Text;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Library;
using Library.DesignPattern;
using UnityEngine.Events;

using cPresent = cDatabaseManager.cPresentDatabase;

public partial class cServerConnectManager : cSingleton<cServerConnectManager>
{
    /// <summary>
    /// サーバーの戻り値をMsgPackのデコードした値に変換する
    /// </summary>
    /// <param name="type"></param>
    /// <param name="basic"></param>
    /// <returns></returns>
    private object[] ConvertByMsgPack(eConnectType type, params object[] basic)
    {
        // A null argument array returns null rather than the two-slot array the other paths
        // produce, so callers must check for both.
        if (basic == null)
        {
            return null;
        }

        //文字列情報を取得
        string stream = basic.Length > 0 && basic[0] != null ? basic[0] as string : null;

        //バイナリ情報を取得
        byte[] bytes = basic.Length > 1 && basic[1] != null ? basic[1] as byte[] : null;

        //渡されていたらマニフェスト情報を取得
        AssetBundle manifest = basic.Length > 2 && basic[2] != null ? basic[2] as AssetBundle : null;

        //サーバーから送信されている暗号文を解凍するためのバイナリ情報を作成
        byte[] copy = new byte[bytes.Length - 4];
        // Skips the first four bytes of the binary reply; for a 10-byte reply, copy holds the 6
        // bytes at indexes 4 to 9. The copy is made outside the try, so a reply shorter than four
        // bytes makes the size negative and throws OverflowException to the caller. A missing
        // second argument leaves bytes null and throws there as well.
        Buffer.BlockCopy(bytes, 4, copy, 0, bytes.Length - 4);

        //マップパック戻り値
        object[] result = null;

        // FormatException is caught before the general Exception because C# requires the more
        // specific catch first; both log and fall through to return.
        try
        {
            //パック処理用
            var packer = new ObjectPacker();

            // The result is created before decoding, so a failure during unpacking still returns
            // this array with empty slots. Only an exception from the ObjectPacker constructor
            // leaves result null. The second slot is never filled here.
            result = new object[2];

            //通信タイプによってパックの宣言変数の引数を変える
            switch (type)
            {
                // GlobalDownloadList is the only connect type decoded here; any other type returns
                // [null, null].
                case eConnectType.GlobalDownloadList:
                    // The stripped bytes go through cIOManager.AnalyzeBytes with both flags set,
                    // and the output is unpacked as manifest info into the first slot.
                    result[0] = packer.Unpack<cDatabaseManager.cAssetBundleManifestInfo>(cIOManager.AnalyzeBytes(copy, true, true));
                    break;
            }
        }
        //wwwのエラーは後処理
        catch (System.FormatException fe)
        {
            StringBuilder buff = new StringBuilder();

            // Builds a hex dump of the stripped bytes for the error log.
            for (int i = 0; i < copy.Length; i++)
            {
                // The "X" format is uppercase and unpadded, so {0x0A, 0xFF} prints as "A FF ".
                // Single-digit bytes therefore print one character, not two.
                buff.Append(copy[i].ToString("X")).Append(" ");
            }

            // Logs the exception message, the connect type, the dump and the byte count, for
            // example "(6 byte)".
            Debug.LogError("[ERROR] " + fe.Message + "(" + type + ")\n" + buff.ToString() + "(" + copy.Length + " byte)");
        }

        //MsgPackでのデシリアライズエラー
        catch (System.Exception e)
        {
            // Other exceptions log the string argument instead of the bytes. It is null when the
            // first argument is missing or is not a string.
            Debug.LogError("[ERROR] " + e.Message + " (" + type + ")\n" + stream);
        }

        //返却用の値を返す
        return result;
    }
    
    /// <summary>
    /// サーバーから返されたエラーかどうかを判定
    /// </summary>
    /// <param name="packer"></param>
    /// <param name="bytes"></param>
    /// <returns></returns>
    private object[] CheckServerErrorByMsgPack<T, T2>(ObjectPacker packer, byte[] bytes)where T : class
    {
        //もし情報が足らなければ null を返却
        if (packer == null || bytes == null)
        {
            // A missing packer or buffer yields [null, null] rather than null, so callers can
            // always read both slots and treat empty slots as an error.
            return new object[2];
        }

        //渡された型でパックデータを解読
        T list = packer.Unpack<T>(bytes);

        //もし解凍できなかったらサーバーからのエラー
        if (list == null)
        {
            // An unpack that yields null is handled the same way, with two empty slots.
            return new object[2];
        }

        //リクエスト情報に必要な値を取得
        cReceiveItem request = new cReceiveItem();
        
        // The envelope is read by reflection, so T must expose public properties named Code,
        // Request, Message, DebugMessage, Version, Time, Day and Body. GetProperty returns null
        // for a missing name, and the following GetValue then throws NullReferenceException.
        Type t = list.GetType();

        PropertyInfo pi = t.GetProperty("Code");
        // These casts unbox, so each property's runtime type must match exactly. An int cast on a
        // boxed long throws InvalidCastException, and a null value throws NullReferenceException.
        request.Code = (int)pi.GetValue(list, null);

        pi = t.GetProperty("Request");
        request.Request = (int)pi.GetValue(list, null);

        pi = t.GetProperty("Message");
        request.Message = (string)pi.GetValue(list, null);

        pi = t.GetProperty("DebugMessage");
        request.DebugMessage = (string)pi.GetValue(list, null);

        pi = t.GetProperty("Version");
        // Version must be a long, unlike the int-typed Code, Request and Day.
        request.Version = (long)pi.GetValue(list, null);

        pi = t.GetProperty("Time");
        request.Time = (string)pi.GetValue(list, null);

        pi = t.GetProperty("Day");
        request.Day = (int)pi.GetValue(list, null);

        pi = t.GetProperty("Body");
        // A null Body passes when T2 is a reference type, but throws when T2 is a value type.
        T2 body = (T2)pi.GetValue(list, null);
        
        // Slot order is fixed: [0] holds the typed body and [1] holds the cReceiveItem with the
        // status fields. This is the same two-slot shape as the failure returns above.
        return new object[]
        {
            body,
            request
        };
    }

    /// <summary>
    /// ドメイン情報が設定されるまでのコルーチン
    /// </summary>
    /// <param name="type"></param>
    /// <param name="call"></param>
    /// <returns></returns>
    private IEnumerator Action_WaitDomainSetting(eConnectType type, UnityAction call)
    {
        //GCMだけはドメイン設定前のタイミングで実行される
        while (type != eConnectType.GlobalDomain && cSystem.ServerMgr.IsInitDomain == false)
        {
            // Polls once per frame with no timeout, so if IsInitDomain never becomes true the
            // callback never runs. GlobalDomain requests skip the wait entirely.
            yield return null;
        }

        //コールバックが何か設定されていれば実行
        if (call != null)
        {
            // When the domain is already initialized, Unity runs a coroutine up to its first yield
            // inside StartCoroutine, so the callback runs before the Connect_ method returns.
            call();
        }
    }

    /// <summary>
    /// ドメインリストから接続先URLを作成
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private string GetConnectURL(eConnectType type)
    {
        StringBuilder sb = new StringBuilder();

        //オプション情報があったら個別でURLを作成
        switch (type)
        {
            //特殊の処理
            case eConnectType.GlobalDownloadList:
                // Download-list URLs use the Resource base plus a version and platform folder. For
                // base "R", version 3 and platform "P", the prefix is "R3/P/", and the API path
                // follows.
                sb.Append(m_DomainURL[(int)cServerConnectManager.eUrlType.Resource])
                  .Append(cSystem.AssetBundleMgr.ResourceVersion)
                  .Append("/")
                  .Append(APPLICATION.platform)
                  .Append("/");
                break;
            //クエリがいる通信
            case eConnectType.GetPostal:
            // GetWeather shares the GetPostal branch.
            case eConnectType.GetWeather:
                // Query-style requests use the API path plus "=", with the caller's value at the
                // end.
                sb.Append(m_Setting.GetAPI(type) + "=");
                // Returning here skips both the domain prefix and the second API append below, so
                // query URLs carry only the API path from m_Setting.
                return sb.ToString();
            //通常処理
            default:
                // All other types use the Domain base URL.
                sb.Append(m_DomainURL[(int)cServerConnectManager.eUrlType.Domain]);
                break;
        }

        //APIの作成
        sb.Append(m_Setting.GetAPI(type));

        // The parts are joined with no separator: base "D" and API "A" give "DA". Any slashes must
        // already be in the stored strings, and callers append their own path segments after this.
        return sb.ToString();
    }

    /// <summary>
    /// 最初に実行される通信
    /// </summary>
    public void Connect_GlobalDomain()
    {
        //クライアントのバージョン情報を設定
        cSystem.ApplicationVersion = cVersionCheck.GetAppShortVersion();

        //接続先ドメイン
        cSystem.ServerMgr.SetDomain(eUrlType.Domain, CVal.URL);
        //ダウンロード先ドメイン
        string base_url = CVal.URL_RESOURCE;
        // A non-empty URL_BASE_URL replaces URL_RESOURCE as the download base.
        if (CVal.URL_BASE_URL.Length > 0)
        {
            base_url = CVal.URL_BASE_URL;
        }
        // No request is sent and there is no domain wait here; only versions and base URLs are
        // stored.
        cSystem.ServerMgr.SetDomain(eUrlType.Resource, base_url);
        // The asset bundle manager receives the same base URL as the Resource domain entry, which
        // keeps both in step.
        cSystem.AssetBundleMgr.BaseURL = base_url;
    }

    /// <summary>
    /// グローバルから最新バージョンを取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GlobalMasterList(cMonoBehaviourEx obj)
    {
        // This method sends the GlobalAppVersion connect type, so the API path and any type-based
        // handling are those of that type.
        eConnectType connect_type = eConnectType.GlobalAppVersion;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + ((cSystem.PrefMgr.UserData.Login != null)?cSystem.PrefMgr.UserData.Login.UserId:0),
                null
            );
        }));
    }

    /// <summary>
    /// グローバルから最新バージョンを取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GlobalAppVersion(cMonoBehaviourEx obj)
    {
        eConnectType connect_type = eConnectType.GlobalAppVersion;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + (0),
                null
            );
        }));
    }

    /// <summary>
    /// 天気情報取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetWeather(cMonoBehaviourEx obj, string city)
    {
        eConnectType connect_type = eConnectType.GetWeather;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // Sends the city twice: appended after the "=" that GetConnectURL ends with, and
            // inside the JSON body.
            cSendWeather param = new cSendWeather();
            param.City = city;

            // This is the only request in this code that passes a fifth argument, false, to
            // RequestConnectJson.
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + city,
                JsonMapper.ToJson(param),
                false
            );
        }));
    }

    /// <summary>
    /// 郵便番号情報取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetPostal(cMonoBehaviourEx obj, string zipcode)
    {
        eConnectType connect_type = eConnectType.GetPostal;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendPostal param = new cSendPostal();
            param.Zipcode = zipcode;

            // The zip code follows the "=" ending the query URL and is also sent in the JSON body.
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + zipcode,
                JsonMapper.ToJson(param)
            );

            // Logs after the request has been handed to RequestConnectJson, not after a reply
            // arrives.
            Debug.Log("通信した");
        }));
    }

    /// <summary>
    /// ユーザーログイン(応募ログイン)
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_UserLogin(cMonoBehaviourEx obj, string uuid)
    {
        eConnectType connect_type = eConnectType.UserLogin;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendUserLogin user = new cSendUserLogin();
            user.uuid = uuid;

            // The OS code is derived from the current platform through ToVal.OS and sent as an
            // int.
            user.os_type = (int)ToVal.OS(APPLICATION.platform);


            string data = JsonMapper.ToJson(user);

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                data
            );
        }));
    }

    /// <summary>
    /// ユーザー切り替えログイン
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="nsa_id_token"></param>
    public void Connect_UserSwitchLogin(cMonoBehaviourEx obj, string nsa_id_token)
    {
        eConnectType connect_type = eConnectType.UserSwitchLogin;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendUserSwitchLogin input = new cSendUserSwitchLogin();
            // The token passed in is sent under the nsa_id field.
            input.nsa_id = nsa_id_token;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(input)
            );
        }));
    }

    /// <summary>
    /// ユーザー登録
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="nickname"></param>
    /// <param name="avatar_face"></param>
    /// <param name="avatar_head"></param>
    /// <param name="rout_flag"></param>
    /// <param name="agreement_flag"></param>
    /// <param name="area_type"></param>
    public void Connect_UserEntry(cMonoBehaviourEx obj, int user_id, string nickname, int avatar_face, int avatar_head, int rout_flag, int agreement_flag, int area_type)
    {
        eConnectType connect_type = eConnectType.UserEntry;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // All entry fields are copied one to one from the arguments into the JSON body.
            cSendUserEntry send = new cSendUserEntry();
            send.user_id = user_id;
            send.nickname = nickname;
            send.avatar_face = avatar_face;
            send.avatar_head = avatar_head;
            send.rout_flag = rout_flag;
            send.agreement_flag = agreement_flag;
            send.area_type = area_type;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(send)
            );
        }));
    }

    /// <summary>
    /// ユーザー放置チェック
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_UserTimeout(cMonoBehaviourEx obj)
    {
        eConnectType connect_type = eConnectType.UserTimeout;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // Sends the JSON of a freshly created object with no fields set here; the endpoint is
            // chosen only by the connect type.
            cSendUserTimeout send = new cSendUserTimeout();

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(send)
            );
        }));
    }

    /// <summary>
    /// ステルスパスポート使用
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_UserStealth(cMonoBehaviourEx obj)
    {
        eConnectType connect_type = eConnectType.UserStealth;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // As with UserTimeout, the body is a default object with nothing set here.
            cSendUserStealth send = new cSendUserStealth();

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(send)
            );
        }));
    }

    /// <summary>
    /// ユーザー引き継ぎ情報入力
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_UserChangeEntry(cMonoBehaviourEx obj, string id, string password)
    {
        eConnectType connect_type = eConnectType.UserChangeEntry;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendUserChangeEntry send = new cSendUserChangeEntry();
            // user_id and os_type come from the stored basic user data when the callback runs,
            // after any domain wait, not from arguments.
            send.user_id = cSystem.PrefMgr.UserData.Basic.UserId;
            send.uuid = id;
            send.takeover_password = password;
            send.os_type = cSystem.PrefMgr.UserData.Basic.OsType;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(send)
            );
        }));
    }

    /// <summary>
    /// ユーザー引き継ぎチェック
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_UserChange(cMonoBehaviourEx obj, string id, string code, string pass)
    {
        eConnectType connect_type = eConnectType.UserChange;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendUserChange send = new cSendUserChange();
            send.user_id = cSystem.PrefMgr.UserData.Basic.UserId;
            send.takeover_code = code;
            send.takeover_password = pass;
            send.term_id = cSystem.PrefMgr.UserData.Basic.TermId;
            // The uuid is read from player prefs, using string.Empty when nothing is stored under
            // "uuid".
            send.uuid = PlayerPrefsWrapper.GetString("uuid", string.Empty);
            send.os_type = cSystem.PrefMgr.UserData.Basic.OsType;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(send)
            );
        }));
    }

    /// <summary>
    /// ユーザー情報取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="user_id"></param>
    public void Connect_GetUserInfo(cMonoBehaviourEx obj, string user_id)
    {
        eConnectType connect_type = eConnectType.GetUserInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // The ID is appended as a path segment with a null body.
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + user_id,
                null
            );
        }));
    }

    /// <summary>
    /// ユーザー情報取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="user_id"></param>
    public void Connect_GetUserInfo(cMonoBehaviourEx obj, int user_id)
    {
        // Converts the int to text and reuses the string overload, so 42 becomes "…42".
        Connect_GetUserInfo(obj, user_id.ToString());
    }

    /// <summary>
    /// ユーザー情報保存
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="userinfo"></param>
    public void Connect_SaveUserInfo(cMonoBehaviourEx obj, cPreferenceManager.cUserDataInfo.cUserInfo userinfo)
    {
        eConnectType connect_type = eConnectType.SaveUserInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendSaveUserInfo param = new cSendSaveUserInfo();
            param.user_id = userinfo.UserId;
            param.user_data = new cUserUpdateInfo();
            param.user_data.nickname = userinfo.Name;
            param.user_data.user_rank = userinfo.Rank;
            param.user_data.avatar_head = userinfo.AvatarHead;
            param.user_data.avatar_face = userinfo.AvatarFace;
            param.user_data.mileage = userinfo.Mileage;
            param.user_data.next_mileage = userinfo.NextMileage;
            param.user_data.prev_mileage = userinfo.PrevMileage;
            param.user_data.stamina = userinfo.Stamina;
            param.user_data.stamina_max = userinfo.StaminaMax;
            param.user_data.stamina_end_time = userinfo.StaminaEndTime;
            param.user_data.deck_id = userinfo.DeckId;
            param.user_data.friend_num = userinfo.FriendNum;
            param.user_data.friend_max_num = userinfo.FriendMaxNum;
            param.user_data.coin = userinfo.Coin;
            param.user_data.icoca = userinfo.PaymentIcoca;
            param.user_data.free_icoca = userinfo.FreeIcoca;
            param.user_data.rout_flag = userinfo.RoutFlag;
            param.user_data.term_id = userinfo.TermId;
            param.user_data.os_type = userinfo.OsType;
            param.user_data.master_title_id = userinfo.TitleHonorId;
            param.user_data.agreement_flag = userinfo.AgreementFlag;
            param.user_data.resource_force_repair = userinfo.ResourceForceRepair;
            param.user_data.area_type = userinfo.AreaType;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// ユーザー情報保存
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="data"></param>
    public void Connect_SaveUserInfo(cMonoBehaviourEx obj, int id, cServerConnectManager.cUserUpdateInfo data)
    {
        eConnectType connect_type = eConnectType.SaveUserInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendSaveUserInfo param = new cSendSaveUserInfo();
            param.user_id = id;
            // This overload sends the caller's cUserUpdateInfo as given, with no field copying.
            param.user_data = data;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// ユーザー機種取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetUserTrainCard(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.GetCard;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // This call uses the GetCard connect type, with the ID appended to its URL.
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id,
                null
            );
        }));
    }

    /// <summary>
    /// アイテムリスト取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetUserItem(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.GetItem;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id,
                null
            );
        }));
    }

    /// <summary>
    /// チュートリアル進捗情報取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetTutorialProgress(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.GetTutorialProgress;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id,
                null
            );
        }));
    }

    /// <summary>
    /// チュートリアル進捗情報保存
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="progress"></param>
    public void Connect_SaveTutorialProgress(cMonoBehaviourEx obj, int id, int progress)
    {
        eConnectType connect_type = eConnectType.SaveTutorialProgress;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // Tutorial progress is sent as a JSON body, while the read in
            // Connect_GetTutorialProgress appends the ID to the URL.
            cSendSaveTutorialProgress param = new cSendSaveTutorialProgress();
            param.user_id = id;
            param.progress_num = progress;


            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// 日替わりログインボーナス取得
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_GetLoginBonusInfo(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.GetLoginBonusInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id,
                null
            );
        }));
    }

    /// <summary>
    /// ボックスログインボーナス
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetBoxLoginBonusInfo(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.GetBoxLoginBonusInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendBoxLoginBonusInfo param = new cSendBoxLoginBonusInfo();
            // Unlike the daily bonus lookup above, the box bonus sends the user ID in a JSON body
            // rather than in the URL.
            param.user_id = id;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// ログインボーナス受け取り
    /// </summary>
    /// <param name="obj"></param>
    public void Connect_LoginBonusReceive(cMonoBehaviourEx obj, int id, int bonus_id, int bonus_type)
    {
        eConnectType connect_type = eConnectType.LoginBonusReceive;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendLoginBonusReceive send = new cSendLoginBonusReceive();
            send.user_id = id;
            // Both the bonus ID and its type are sent, so the server receives the pair the caller
            // chose.
            send.login_bonus_id = bonus_id;
            send.login_bonus_type = bonus_type;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(send)
            );
        }));
    }

    /// <summary>
    /// お知らせ情報取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="os"></param>
    public void Connect_GetNewsInfo(cMonoBehaviourEx obj, int id, int os)
    {
        eConnectType connect_type = eConnectType.GetNewsInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // Only the user ID is appended to the URL.
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id,
                null
            );
        }));
    }

    /// <summary>
    /// お知らせ受け取り保存
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="newsids"></param>
    public void Connect_SendSaveNewsInfo(cMonoBehaviourEx obj, int id, int[] newsids)
    {
        eConnectType connect_type = eConnectType.SaveNewsInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendSaveNewsInfo param = new cSendSaveNewsInfo();
            param.user_id = id;
            // The count is derived from the array length, so {5, 7} sends news_num 2. A null array
            // throws inside the callback, after the domain wait.
            param.news_num = newsids.Length;
            param.news_ids = newsids;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }
    
    /// <summary>
    /// プレゼント受信履歴取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetPresentInfo(cMonoBehaviourEx obj, int id, int receive_flag = (int)cPresent.eReceiveFlag.ALL)
    {
        eConnectType connect_type = eConnectType.GetPresentInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // The flag selects the URL suffix. ALL appends only the ID, NO_CHECK appends "/0" and
            // CHECK appends "/1", so ID 12 with CHECK gives "…12/1".
            if (receive_flag == (int)cPresent.eReceiveFlag.ALL)
            {
                RequestConnectJson(
                    obj,
                    connect_type,
                    GetConnectURL(connect_type) + id,
                    null
                );
            }

            else if (receive_flag == (int)cPresent.eReceiveFlag.NO_CHECK)
            {
                RequestConnectJson(
                    obj,
                    connect_type,
                    GetConnectURL(connect_type) + id + "/0",
                    null
                );
            }

            else if (receive_flag == (int)cPresent.eReceiveFlag.CHECK)
            {
                // Any value other than the three flags matches no branch, so no request is sent.
                RequestConnectJson(
                    obj,
                    connect_type,
                    GetConnectURL(connect_type) + id + "/1",
                    null
                );
            }
        }));
    }

    /// <summary>
    /// プレゼント受け取り
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_PresentReceive(cMonoBehaviourEx obj, int id, int[] array)
    {
        eConnectType connect_type = eConnectType.PresentReceive;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendPresentReceive param = new cSendPresentReceive();
            param.user_id = id;
            // present_num is taken from the array length, so the count and the IDs always agree.
            param.present_num = array.Length;
            param.present_ids = array;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// プレゼントの機種カード売却を送る
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="array"></param>
    /// <param name="force_flag"></param>
    public void Connect_PresentLocalCardAllSell(cMonoBehaviourEx obj, int id, int[] array, int force_flag)
    {
        eConnectType connect_type = eConnectType.PresentLocalCardAllSell;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendLocalCardAllSell param = new cSendLocalCardAllSell();
            param.user_id = id;
            // The sale count is taken from the array length, and force_flag is passed through
            // unchanged.
            param.sale_user_present_card_num = array.Length;
            param.sale_user_present_card_id = array;
            param.force_flag = force_flag;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );                    
        }));
    }

    /// <summary>
    /// 顔画像情報取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="user_id"></param>
    public void Connect_GetAvatarInfo(cMonoBehaviourEx obj, int user_id)
    {
        eConnectType connect_type = eConnectType.GetAvatarInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + user_id,
                null
            );
        }));
    }

    /// <summary>
    /// 顔画像情報保存
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="head"></param>
    /// <param name="face"></param>
    public void Connect_SaveAvatarInfo(cMonoBehaviourEx obj, int id, int head, int face)
    {
        eConnectType connect_type = eConnectType.SaveAvatarInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendSaveAvatarInfo param = new cSendSaveAvatarInfo();
            param.user_id = id;
            param.avatar_head = head;
            param.avatar_face = face;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// アバター画像一覧情報取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetAvatarShop(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.GetAvatarShop;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id,
                null
            );
        }));
    }

    /// <summary>
    /// アバター画像購入処理
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="avatarno"></param>
    public void Connect_PurchaseAvatarshop(cMonoBehaviourEx obj, int id, int avatarno)
    {
        eConnectType connect_type = eConnectType.PurchaseAvatarshop;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendPurchaseAvatarshop param = new cSendPurchaseAvatarshop();
            param.user_id = id;
            // The avatar number is sent as shop_id.
            param.shop_id = avatarno;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// 車掌ランキング取得
    /// </summary>
    /// <param name="id"></param>
    /// <param name="rtype"></param>
    /// <param name="position"></param>
    /// <param name="count"></param>
    public void Connect_GetRankingInfo(cMonoBehaviourEx obj, int id, int rtype, int position, int count)
    {
        eConnectType connect_type = eConnectType.GetRankingInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id + "/" + rtype + "/" + position + "/" + count,
                null
            );
        }));
    }

    /// <summary>
    /// 友達情報取得
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetFriendInfo(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.GetFriendInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id,
                null
            );
        }));
    }

    /// <summary>
    /// 友達申請情報送信
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="my"></param>
    /// <param name="you"></param>
    public void Connect_FriendRequest(cMonoBehaviourEx obj, int my, int you)
    {
        eConnectType connect_type = eConnectType.FriendRequest;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendFriendRequest param = new cSendFriendRequest();
            // my is sent as user_id and you as friend_user_id; the agree, reject and release
            // requests below use the same mapping.
            param.user_id = my;
            param.friend_user_id = you;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// 友達を承認する
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="my"></param>
    /// <param name="you"></param>
    public void Connect_FriendAgree(cMonoBehaviourEx obj, int my, int you)
    {
        eConnectType connect_type = eConnectType.FriendAgree;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendFriendAgree param = new cSendFriendAgree();
            param.user_id = my;
            param.friend_user_id = you;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );           
        }));
    }

    /// <summary>
    /// 友達を拒否する
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="my"></param>
    /// <param name="you"></param>
    public void Connect_FriendReject(cMonoBehaviourEx obj, int my, int you)
    {
        eConnectType connect_type = eConnectType.FriendReject;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendFriendReject param = new cSendFriendReject();
            param.user_id = my;
            param.friend_user_id = you;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// 友達を削除する
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="my"></param>
    /// <param name="you"></param>
    public void Connect_FriendRelease(cMonoBehaviourEx obj, int my, int you)
    {
        eConnectType connect_type = eConnectType.FriendRelease;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendFriendRelease param = new cSendFriendRelease();
            param.user_id = my;
            param.friend_user_id = you;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// 友達検索
    /// </summary>
    /// <param name="id"></param>
    /// <param name="search_type"></param>
    /// <param name="word"></param>
    public void Connect_FriendSearch(cMonoBehaviourEx obj, int id, int search_type, string word)
    {
        eConnectType connect_type = eConnectType.FriendSearch;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendFriendSearch param = new cSendFriendSearch();
            param.user_id = id;
            param.search_type = search_type;
            // The search word goes in the JSON body, not the URL, so it is not part of the path.
            param.keyword = word;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// 友達のうち、PA写メの着ている制服を最後に見た人がメニュー画面のアバター赤丸アイコンを消す
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_FriendUpdateFlag(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.FriendUpdateFlag;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // The body type here is cFriendUpdateFlag, and only user_id is set.
            cFriendUpdateFlag send = new cFriendUpdateFlag();
            send.user_id = id;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(send)
            );
        }));
    }

    /// <summary>
    /// 「おめでとうございます」リクエスト(グリーン車抽選パス未当選)
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetGreenWindowInfo(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.GetGreenWindowInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            // The user ID is appended to the URL, the same pattern as Connect_GetGreenPresentsInfo
            // below.
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id,
                null
            );
        }));
    }

    /// <summary>
    /// 「おめでとうございます」リクエスト(グリーン車抽選パス当選)
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    public void Connect_GetGreenPresentsInfo(cMonoBehaviourEx obj, int id)
    {
        eConnectType connect_type = eConnectType.GetGreenPresentsInfo;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type) + id,
                null
            );
        }));
    }

    /// <summary>
    /// グリーン車抽選開始
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="green_window_id"></param>
    /// <param name="buytype_id"></param>
    public void Connect_GreenWindowStart(cMonoBehaviourEx obj, int id, int green_window_id, int buytype_id)
    {
        eConnectType connect_type = eConnectType.GreenWindowStart;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendGreenWindowStart param = new cSendGreenWindowStart();
            param.user_id = id;
            param.green_window_id = green_window_id;
            // The window and purchase type IDs are forwarded unchanged along with the user.
            param.buytype_id = buytype_id;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(param)
            );
        }));
    }

    /// <summary>
    /// 報酬受取確認
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="user_id"></param>
    public void Connect_RewardCheck(cMonoBehaviourEx obj, int user_id)
    {
        eConnectType connect_type = eConnectType.RewardCheck;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendRewardCheck send = new cSendRewardCheck();
            // Only the user ID is sent, in a JSON body.
            send.user_id = user_id;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(send)
            );
        }));
    }

    /// <summary>
    /// 報酬受取
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="use_id"></param>
    /// <param name="reward_num"></param>
    /// <param name="reward_ids"></param>
    public void Connect_RewardReceive(cMonoBehaviourEx obj, int use_id, int reward_num, int[] reward_ids)
    {
        eConnectType connect_type = eConnectType.RewardReceive;

        StartCoroutine(Action_WaitDomainSetting(connect_type, () =>
        {
            cSendRewardReceive send = new cSendRewardReceive();
            send.user_id = use_id;
            // reward_num comes from the caller. Unlike the present and news requests, it is not
            // computed here from reward_ids.Length.
            send.reward_num = reward_num;
            send.reward_ids = reward_ids;

            RequestConnectJson(
                obj,
                connect_type,
                GetConnectURL(connect_type),
                JsonMapper.ToJson(send)
            );
        }));
    }
}
