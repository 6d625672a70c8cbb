/*
 * Turns a raw server response into a typed response object and a shared status record, based on
 * which request type produced it. ConvertByJson takes the response pieces packed by position into
 * an object array. For most request types it decrypts the text first. A large switch then picks
 * the matching response class, using LitJson for text and MsgPack for the one binary download
 * list. For most types it then reads common properties such as code, result, message and
 * current_time off the parsed object by reflection and copies them into a cReceiveItem, and both
 * outputs go back together in one two-slot array.
 */
using System;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;
using Library.DesignPattern;
using LitJson;
using MsgPack;


#pragma warning disable 618

/// <summary>
/// サーバ接続を行うマネージャクラス.
/// </summary>
public partial class cServerConnectManager : cSingleton<cServerConnectManager>
{
#region Private Function.
    /// <summary>
    /// Returns a two-element array. Slot 0 holds the deserialized response, or null when the type
    /// has no case or parsing failed. Slot 1 holds the cReceiveItem status built from it, or null
    /// when slot 0 is null or the type skips that step. The params array is read by position: index
    /// 0 is the response text, index 1 a byte array, index 2 an AssetBundle. Missing or null
    /// entries become null locals.
    /// </summary>
    private object[] ConvertByJson(eConnectType type, params object[] basic)
    {
        // Allocated before any check so that every exit, including the early null return and the
        // catch path, hands back an array of length two. Callers can therefore index [0] and [1]
        // without a length test.
        object[] result = new object[2];

        // Only JsonException is caught below. Exceptions of other types, thrown by decryption,
        // MsgPack unpacking or the reflection casts, pass out to the caller.
        try
        {
            // A null params array, such as an explicit null argument, yields the two-slot array
            // with both entries null.
            if (basic == null)
            {
                // Both slots are still null here, so this return looks the same to the caller as
                // an unknown type or a failed parse.
                return result;
            }

            // Stays null whenever slot 0 is missing or null, and that null is what the switch then
            // passes to the text parser.
            String jsonText = null;
            // The global domain and download list responses are used as they arrive; every other
            // type goes through the server manager's Decrypt first.
            if ( type == eConnectType.GlobalDownloadList || type == eConnectType.GlobalDomain )
            {
                // Each index is checked against basic.Length before access, so a call with fewer
                // arguments gives null rather than an IndexOutOfRangeException. If basic[0] is not
                // a string, the as cast yields null.
                jsonText = 0 < basic.Length && basic[0] != null ? basic[0] as String : null;
            }
            else
            {
                // Decryption is attempted only when slot 0 holds a value; with basic = { null },
                // jsonText stays null and Decrypt is not called.
                jsonText = 0 < basic.Length && basic[0] != null ? cSystem.ServerMgr.Decrypt(basic[0] as String) : null;
            }
            // Only the GlobalDownloadList case reads this byte array; the text-based cases take
            // jsonText instead.
            byte[] bytes = 1 < basic.Length && basic[1] != null ? basic[1] as byte[] : null;
            // Slot 2 is taken as an AssetBundle when present; the as cast turns any other object
            // type into null.
            AssetBundle assetBundle = 2 < basic.Length && basic[2] != null ? basic[2] as AssetBundle : null;

            // Controls whether the status block after the switch runs. It starts true and is
            // cleared only in the cases for GlobalAppVersion, FriendRequest, FriendAgree and
            // GetMstLoginBonuses, which therefore return a null slot 1 even on success.
            Boolean isByte = true;

            // Each case deserializes into one concrete response class and stores it in result[0].
            // A type with no case leaves result[0] null, which also skips the status block because
            // that block needs a non-null object.
            switch (type)
            {
            // Parsed as an array of domain entries rather than a single object. An array type has
            // no code, result or similar properties, so every reflection lookup below misses and
            // the status keeps its defaults: Code 1, Result true, Day -1, AppVersion null,
            // ResVersion 0.
            case eConnectType.GlobalDomain:         result[0] = JsonMapper.ToObject<cReceiveGlobalDomain[]>(jsonText); break;
            // Clearing isByte here means the version response comes back without a cReceiveItem,
            // so callers must read its fields directly from slot 0.
            case eConnectType.GlobalAppVersion:     result[0] = JsonMapper.ToObject<cReceiveVersions>(jsonText); isByte = false; break;

            case eConnectType.UserEntry:            result[0] = JsonMapper.ToObject<cReceiveUserEntry>(jsonText); break;
            case eConnectType.UserLogin:            result[0] = JsonMapper.ToObject<cReceiveUserLogin>(jsonText); break;
            case eConnectType.UserTimeout:          result[0] = JsonMapper.ToObject<cReceiveUserTimeout>(jsonText); break;
            case eConnectType.UserStealth:          result[0] = JsonMapper.ToObject<cReceiveUserStealth>(jsonText); break;
            case eConnectType.UserChangeEntry:      result[0] = JsonMapper.ToObject<cReceiveUserChangeEntry>(jsonText); break;
            case eConnectType.UserChange:           result[0] = JsonMapper.ToObject<cReceiveUserChange>(jsonText); break;
            // Switch-login shares the login response class, so both requests arrive as
            // cReceiveUserLogin.
            case eConnectType.UserSwitchLogin:      result[0] = JsonMapper.ToObject<cReceiveUserLogin>(jsonText); break;
            case eConnectType.GetUserInfo:          result[0] = JsonMapper.ToObject<cReceiveGetUserInfo>(jsonText); break;
            case eConnectType.SaveUserInfo:         result[0] = JsonMapper.ToObject<cReceiveSaveUserInfo>(jsonText); break;
            case eConnectType.GetTutorialProgress:  result[0] = JsonMapper.ToObject<cReceiveGetTutorialProgress>(jsonText); break;
            case eConnectType.SaveTutorialProgress: result[0] = JsonMapper.ToObject<cReceiveSaveTutorialProgress>(jsonText); break;
            case eConnectType.GetLoginBonusInfo:    result[0] = JsonMapper.ToObject<cReceiveGetLoginBonusInfo>(jsonText); break;
            case eConnectType.LoginBonusReceive:    result[0] = JsonMapper.ToObject<cReceiveLoginBonusReceive>(jsonText); break;
            case eConnectType.GetBoxLoginBonusInfo: result[0] = JsonMapper.ToObject<cReceiveBoxLoginBonusInfo>(jsonText); break;
            case eConnectType.GetNewsInfo:          result[0] = JsonMapper.ToObject<cReceiveGetNewsInfo>(jsonText); break;
            case eConnectType.SaveNewsInfo:         result[0] = JsonMapper.ToObject<cReceiveSaveNewsInfo>(jsonText); break;
            case eConnectType.GetPresentInfo:       result[0] = JsonMapper.ToObject<cReceiveGetPresentInfo>(jsonText); break;
            case eConnectType.PresentReceive:       result[0] = JsonMapper.ToObject<cReceivePresentReceive>(jsonText); break;
            case eConnectType.PresentLocalCardAllSell: result[0] = JsonMapper.ToObject<cReceiveLocalCardAllSell>(jsonText); break;
            case eConnectType.GetAvatarInfo:        result[0] = JsonMapper.ToObject<cReceiveGetAvatarInfo>(jsonText); break;
            case eConnectType.SaveAvatarInfo:       result[0] = JsonMapper.ToObject<cReceiveSaveAvatarInfo>(jsonText); break;
            case eConnectType.GetAvatarShop:        result[0] = JsonMapper.ToObject<cReceiveGetAvatarShop>(jsonText); break;
            case eConnectType.PurchaseAvatarshop:   result[0] = JsonMapper.ToObject<cReceivePurchaseAvatarshop>(jsonText); break;
            // TIの一覧情報を取得
            case eConnectType.GetRankingInfo:       result[0] = JsonMapper.ToObject<cReceiveGetRankingInfo>(jsonText); break;
            // 指定した月のTI一覧情報を取得
            case eConnectType.GetHistoryRankingInfo:            result[0] = JsonMapper.ToObject<cReceiveGetRankingInfo>(jsonText); break;
            // 指定した月の累計TI一覧情報を取得
            case eConnectType.GetHistoryMonthRankingInfo:       result[0] = JsonMapper.ToObject<cReceiveGetRankingInfo>(jsonText); break;
            // The four ranking requests from GetRankingInfo down to here all deserialize into
            // cReceiveGetRankingInfo; in this method only the enum value tells them apart.
            case eConnectType.GetPlatinumRankingInfo:           result[0] = JsonMapper.ToObject<cReceiveGetRankingInfo>(jsonText); break;
            case eConnectType.GetPlatinumRank:                  result[0] = JsonMapper.ToObject<cReceiveGetPlatinumRank>(jsonText); break;
            case eConnectType.GetUserWeekHistory:   result[0] = JsonMapper.ToObject<cReceiveGetUserWeekHistory>(jsonText); break;
            case eConnectType.GetTravelledRoute:    result[0] = JsonMapper.ToObject<cReceiveGetTravelledRoute>(jsonText); break;
            case eConnectType.GetFriendInfo:        result[0] = JsonMapper.ToObject<cReceiveGetFriendInfo>(jsonText); break;
            // Friend request and agree, like GlobalAppVersion, skip the status block and return
            // slot 1 as null.
            case eConnectType.FriendRequest:        result[0] = JsonMapper.ToObject<cReceiveFriendRequest>(jsonText); isByte = false; break;
            case eConnectType.FriendAgree:          result[0] = JsonMapper.ToObject<cReceiveFriendAgree>(jsonText); isByte = false; break;
            case eConnectType.FriendReject:         result[0] = JsonMapper.ToObject<cReceiveFriendReject>(jsonText); break;
            case eConnectType.FriendRelease:        result[0] = JsonMapper.ToObject<cReceiveFriendRelease>(jsonText); break;
            case eConnectType.FriendSearch:         result[0] = JsonMapper.ToObject<cReceiveFriendSearch>(jsonText); break;
            case eConnectType.FriendUpdateFlag:     result[0] = JsonMapper.ToObject<cReceiveFriendUpdateFlag>(jsonText); break;
            case eConnectType.GetGreenWindowInfo:   result[0] = JsonMapper.ToObject<cReceiveReGetGreenWindowInfo>(jsonText); break;
            case eConnectType.GreenWindowStart:     result[0] = JsonMapper.ToObject<cReceiveGreenWindowStart>(jsonText); break;
            case eConnectType.RewardCheck:          result[0] = JsonMapper.ToObject<cReceiveRewardCheck>(jsonText); break;
            case eConnectType.RewardReceive:        result[0] = JsonMapper.ToObject<cReceiveRewardReceive>(jsonText); break;
            case eConnectType.RewardEntry:          result[0] = JsonMapper.ToObject<cReceiveRewardEntry>(jsonText); break;
            case eConnectType.GetChallengeMissionInfo:      result[0] = JsonMapper.ToObject<cReceiveGetChallengeMissionInfo>(jsonText); break;
            case eConnectType.StartChallengeMissionInfo:    result[0] = JsonMapper.ToObject<cReceiveStartChallengeMissionInfo>(jsonText); break;
            case eConnectType.EndChallengeMissionInfo:      result[0] = JsonMapper.ToObject<cReceiveEndChallengeMissionInfo>(jsonText); break;
            case eConnectType.GiveupChallengeMission:       result[0] = JsonMapper.ToObject<cReceiveGiveupChallengeMissionInfo>(jsonText); break;
            case eConnectType.DailyMissionInfo:             result[0] = JsonMapper.ToObject<cReceiveDailyMissionInfo>(jsonText); break;
            case eConnectType.DailyMissionReceive:          result[0] = JsonMapper.ToObject<cReceiveDailyMissionReceive>(jsonText); break;
            case eConnectType.GetDeckInfo:          result[0] = JsonMapper.ToObject<cReceiveGetDeckInfo>(jsonText); break;
            case eConnectType.SaveDeckInfo:         result[0] = JsonMapper.ToObject<cReceiveSaveDeckInfo>(jsonText); break;
            case eConnectType.GetDeckRemodelingInfo: result[0] = JsonMapper.ToObject<cReceiveGetDeckRemodelingInfo>(jsonText); break;
            case eConnectType.SaveDeckRemodelingInfo: result[0] = JsonMapper.ToObject<cReceiveSaveDeckRemodelingInfo>(jsonText); break;
            case eConnectType.GetDeckSaleInfo : result[0] = JsonMapper.ToObject<cReceiveGetDeckSaleInfo>(jsonText) ; break;
            case eConnectType.SaveDeckSaleInfo : result[0] = JsonMapper.ToObject<cReceiveSaveDeckSaleInfo>(jsonText); break;
            case eConnectType.GetPaymentInfo:       result[0] = JsonMapper.ToObject<cReceiveGetPaymentInfo>(jsonText); break;
            case eConnectType.PaymentReserve:       result[0] = JsonMapper.ToObject<cReceivePaymentReserve>(jsonText); break;
            case eConnectType.PaymentRun:           result[0] = JsonMapper.ToObject<cReceivePaymentRun>(jsonText); break;
            // 駅マスターチャレンジ情報取得
            // 駅マスターチャレンジ開始通知
            // 駅マスターチャレンジ結果通知
            case eConnectType.GetStationChallengeInfo:      result[0] = JsonMapper.ToObject<cReceiveGetStationChallengeInfo>(jsonText); break;
            case eConnectType.StartStationChallenge:        result[0] = JsonMapper.ToObject<cReceiveStartStationChallenge>(jsonText); break;
            case eConnectType.EndStationChallenge:          result[0] = JsonMapper.ToObject<cReceiveEndStationChallenge>(jsonText); break;
            case eConnectType.SerialCodeReceive:    result[0] = JsonMapper.ToObject<cReceiveSerialCodeReceive>(jsonText); break;
            case eConnectType.GetMyPageInfo:        result[0] = JsonMapper.ToObject<cReceiveGetMyPageInfo>(jsonText); break;
            case eConnectType.GetProfileInfo:       result[0] = JsonMapper.ToObject<cReceiveGetProfileInfo>(jsonText); break;
            case eConnectType.ProfileUpdate:        result[0] = JsonMapper.ToObject<cReceiveProfileUpdate>(jsonText); break;

            case eConnectType.GetMstChallengeMissionLevels: result[0] = JsonMapper.ToObject<cReceiveGetMstChallengeMissionLevels>(jsonText); break;
            case eConnectType.GetMstChallengeMissions: result[0] = JsonMapper.ToObject<cReceiveGetMstChallengeMission>(jsonText); break;
            case eConnectType.GetMstDailyMissions:  result[0] = JsonMapper.ToObject<cReceiveGetMasterDailyMissionData>(jsonText); break;
            case eConnectType.GetMstNpcUsers:       result[0] = JsonMapper.ToObject<cReceiveGetMasterNpcUserData>(jsonText); break;
            case eConnectType.GetMstNpcUserDecks:   result[0] = JsonMapper.ToObject<cReceiveGetMasterNpcUserDeckData>(jsonText); break;
            case eConnectType.GetMstMaps:           result[0] = JsonMapper.ToObject<cReceiveGetMasterMapData>(jsonText); break;
            case eConnectType.GetMstStations:       result[0] = JsonMapper.ToObject<cReceiveGetMasterStationData2>(jsonText); break;
            case eConnectType.GetMstRoutes:         result[0] = JsonMapper.ToObject<cReceiveGetMasterRouteData>(jsonText); break;
            case eConnectType.GetMstEvents:         result[0] = JsonMapper.ToObject<cReceiveGetMasterEventData>(jsonText); break;
            case eConnectType.GetMstCards:          result[0] = JsonMapper.ToObject<cReceiveGetMasterTrainCardData>(jsonText); break;
            case eConnectType.GetMstAvatars:        result[0] = JsonMapper.ToObject<cReceiveGetMasterAvatarData>(jsonText); break;
            case eConnectType.GetMstGachas:         result[0] = JsonMapper.ToObject<cReceiveGetMasterGachaData>(jsonText); break;
            case eConnectType.GetMstGachaOdds:      result[0] = JsonMapper.ToObject<cReceiveGetMasterGachaOddsData>(jsonText); break;
            case eConnectType.GetMstItems:          result[0] = JsonMapper.ToObject<cReceiveGetMasterItemData>(jsonText); break;
            case eConnectType.GetMstInformations:   result[0] = JsonMapper.ToObject<cReceiveGetMasterNewsData>(jsonText); break;
            // This is the only GetMst case in the switch that clears isByte, so the login bonus
            // master data arrives without a status record.
            case eConnectType.GetMstLoginBonuses:   result[0] = JsonMapper.ToObject<cReceiveGetMasterLoginBonusData>(jsonText); isByte = false; break;
            case eConnectType.GetMstCampaigns:      result[0] = JsonMapper.ToObject<cReceiveGetMasterCampaignData>(jsonText); break;
            case eConnectType.GetMstPresents:       result[0] = JsonMapper.ToObject<cReceiveGetMasterPresentData>(jsonText); break;
            case eConnectType.GetMstPresentMessage: result[0] = JsonMapper.ToObject<cReceiveGetMasterPresentMessageData>(jsonText); break;
            case eConnectType.GetMstSerifs:         result[0] = JsonMapper.ToObject<cReceiveGetMasterSerifData>(jsonText); break;
            case eConnectType.GetMstAppPurchaseProducts: result[0] = JsonMapper.ToObject<cReceiveGetMasterAppPurchaseProductData>(jsonText); break;
            case eConnectType.GetMstShopItems:      result[0] = JsonMapper.ToObject<cReceiveGetMstShopItems>(jsonText); break;
            case eConnectType.GetMstShopAvatars:    result[0] = JsonMapper.ToObject<cReceiveGetMstShopAvatars>(jsonText); break;
            case eConnectType.GetMstUserGrows:      result[0] = JsonMapper.ToObject<cReceiveGetMasterUserGrowData>(jsonText); break;
            case eConnectType.GetMstRankingRewards: result[0] = JsonMapper.ToObject<cReceiveGetMasterRankingRewardData>(jsonText); break;
            case eConnectType.GetMstInvitationRewards: result[0] = JsonMapper.ToObject<cReceiveGetMasterInvitationRewardData>(jsonText); break;
            case eConnectType.GetMstSerialcodes:    result[0] = JsonMapper.ToObject<cReceiveGetMasterSerialcodeData>(jsonText); break;
            case eConnectType.GetMstErrorCodes:     result[0] = JsonMapper.ToObject<cReceiveGetMasterErrorCodeData>(jsonText); break;

            case eConnectType.GetMstStaminaExtensions: result[0] = JsonMapper.ToObject<cReceiveGetMstStaminaExtensions>(jsonText); break;
            case eConnectType.GetMstTitleHonor:     result[0] = JsonMapper.ToObject<cReceiveGetMasterTitleHonor>(jsonText); break;
            case eConnectType.GetMstRankMatchRewards: result[0] = JsonMapper.ToObject<cReceiveGetMasterRankMatchRewards>(jsonText); break;
            case eConnectType.GetAssetBundleInfo:   result[0] = JsonMapper.ToObject<cReceiveGetAssetBundleInfo>(jsonText); break;
            
            case eConnectType.GetTitleHonorList:    result[0] = JsonMapper.ToObject<cReceiveTitleHonorList>(jsonText); break;
            case eConnectType.GetTitleHonorReward:  result[0] = JsonMapper.ToObject<cReceiveTitleHonorReward>(jsonText); break;
            case eConnectType.SaveTitleHonorSetting: result[0] = JsonMapper.ToObject<cReceiveTitleHonorSetting>(jsonText); break;

            case eConnectType.ConvertCurrency:      result[0] = JsonMapper.ToObject<cReceiveConvertCurrencies>(jsonText); break;
            case eConnectType.GetEventRanking:      result[0] = JsonMapper.ToObject<cReceiveGetEventRanking>(jsonText); break;
            case eConnectType.GetMstEventSessions:  result[0] = JsonMapper.ToObject<cReceiveGetMasterEventSessions>(jsonText); break;
            case eConnectType.EventMissionStart:    result[0] = JsonMapper.ToObject<cReceiveEventMissionStart>(jsonText); break;
            case eConnectType.GetMstEventChallengeMissions:         result[0] = JsonMapper.ToObject<cReceiveGetMasterEventChallengeMissions>(jsonText); break;
            case eConnectType.GetEventInfo:          result[0] = JsonMapper.ToObject<cReceiveGetEventInfo>(jsonText); break;
            case eConnectType.EventChallengeMissionEnd:   result[0] = JsonMapper.ToObject<cReceiveEventMissionEnd>(jsonText); break;
            case eConnectType.GetMstEventPointRewards:    result[0] = JsonMapper.ToObject<cReceiveGetMasterEventPointRewards>(jsonText); break;
            case eConnectType.GetMstEventSpecialCards:    result[0] = JsonMapper.ToObject<cReceiveGetMasterEventSpecialCards>(jsonText); break;
            case eConnectType.GetPostal:    result[0] = JsonMapper.ToObject<cReceivePostal>(jsonText); break;

            case eConnectType.GetCard:      result[0] = JsonMapper.ToObject<cReceiveGetCard>(jsonText); break;
            case eConnectType.GetItem:      result[0] = JsonMapper.ToObject<cReceiveGetItem>(jsonText); break;
            case eConnectType.GetUserStopStation:      result[0] = JsonMapper.ToObject<cReceiveGetUserStopStation>(jsonText); break;
            // CheckIn and the later CheckInStationInfo case both produce
            // cReceiveCheckInStationInfo.
            case eConnectType.CheckIn:      result[0] = JsonMapper.ToObject<cReceiveCheckInStationInfo>(jsonText); break;

            case eConnectType.StationMasterChallengeStart:  result[0] = JsonMapper.ToObject<cReceiveStationMasterChallengeStart>(jsonText); break;
            case eConnectType.StationMasterChallengeEnd:    result[0] = JsonMapper.ToObject<cReceiveStationMasterChallengeEnd>(jsonText); break;

            case eConnectType.StaminaRecoveryRun:     result[0] = JsonMapper.ToObject<cReceiveStaminaRecoveryRun>(jsonText); break;
            case eConnectType.TrainNumExtensionRun:   result[0] = JsonMapper.ToObject<cReceiveTrainNumExtensionRun>(jsonText); break;

            case eConnectType.GetCampaign:            result[0] = JsonMapper.ToObject<cReceiveGetCampaign>(jsonText); break;

            // The only case not built from jsonText. The bytes from slot 1 pass through
            // cIOManager.AnalyzeBytes with both flags true, and the output is unpacked by
            // MsgPack's ObjectPacker into an asset bundle manifest info object. Errors raised
            // while unpacking are not caught here unless they are a JsonException.
            case eConnectType.GlobalDownloadList:     result[0] = (new ObjectPacker()).Unpack<cDatabaseManager.cAssetBundleManifestInfo>(cIOManager.AnalyzeBytes(bytes, true, true)); break;
            case eConnectType.GetMstStartStations:       result[0] = JsonMapper.ToObject<cReceiveGetMstStartStations>(jsonText); break;
            case eConnectType.GetMstDestinationStations:       result[0] = JsonMapper.ToObject<cReceiveGetMstDestinationStations>(jsonText); break;
            case eConnectType.MultiSTart:               result[0] = JsonMapper.ToObject<cReceiveMultiStart>(jsonText); break;

            case eConnectType.PaymentGoogle:            result[0] = JsonMapper.ToObject<cReceivePaymentGoogle>(jsonText); break;
            case eConnectType.PaymentApple:             result[0] = JsonMapper.ToObject<cReceivePaymentApple>(jsonText); break;
            case eConnectType.GetMstCommons:            result[0] = JsonMapper.ToObject<cReceiveGetMstCommons>(jsonText); break;
            case eConnectType.GetMstMaterials:          result[0] = JsonMapper.ToObject<cReceiveGetMstMaterials>(jsonText); break;
            case eConnectType.GetMstStamps:             result[0] = JsonMapper.ToObject<cReceiveGetMstStamps>(jsonText); break;
            case eConnectType.GetMuseum:                result[0] = JsonMapper.ToObject<cReceiveGetMuseum>(jsonText); break;
            case eConnectType.CheckInStationInfo:       result[0] = JsonMapper.ToObject<cReceiveCheckInStationInfo>(jsonText); break;
            case eConnectType.BehaviorLog:              result[0] = JsonMapper.ToObject<cReceiveBehaviorLog>(jsonText); break;
            case eConnectType.GetMstModels:             result[0] = JsonMapper.ToObject<cReceiveGetMstModels>(jsonText); break;
            case eConnectType.GetMstConvertCurrencies:  result[0] = JsonMapper.ToObject<cReceiveGetMasterConvertCurrencies>(jsonText); break;
            case eConnectType.TutorialSkip:             result[0] = JsonMapper.ToObject<cReceiveTutorialSkip>(jsonText); break;
            case eConnectType.GetMstEffectItems:        result[0] = JsonMapper.ToObject<cReceiveGetMasterEffectItems>(jsonText); break;
            case eConnectType.TournamentEntry:          result[0] = JsonMapper.ToObject<cReceiveTournamentEntry>(jsonText); break;
            // GetGreenPresentsInfo maps to cReceiveGetGreenWindowInfo, while the earlier
            // GetGreenWindowInfo case maps to cReceiveReGetGreenWindowInfo; keep this pairing in
            // mind when changing either case.
            case eConnectType.GetGreenPresentsInfo:     result[0] = JsonMapper.ToObject<cReceiveGetGreenWindowInfo>(jsonText); break;
            case eConnectType.GetStoryInfo:             result[0] = JsonMapper.ToObject<cReceiveGetStoryInfo>(jsonText); break;
            case eConnectType.StoryRead:                result[0] = JsonMapper.ToObject<cReceiveStoryRead>(jsonText); break;
            case eConnectType.ConvertMedal:             result[0] = JsonMapper.ToObject<cReceiveConvartMedal>(jsonText); break;
            case eConnectType.GetMstScenarios:          result[0] = JsonMapper.ToObject<cReceiveGetMasterScenarios>(jsonText); break;
            case eConnectType.GetMstChapters:           result[0] = JsonMapper.ToObject<cReceiveGetMasterChapters>(jsonText); break;
            case eConnectType.GetMstScenarioResouces:   result[0] = JsonMapper.ToObject<cReceiveGetMasterScenarioResouces>(jsonText); break;
            case eConnectType.GetMstScoreBoostItem:     result[0] = JsonMapper.ToObject<cReceiveGetMasterScoreBoostItem>(jsonText); break;
            case eConnectType.GetMstChallengeMissionMenus:      result[0] = JsonMapper.ToObject<cReceiveGetMasterChallengeMissionMenus>(jsonText); break;
            case eConnectType.GetMstConvertStationMedals:      result[0] = JsonMapper.ToObject<cReceiveGetMasterConvertStationMedals>(jsonText); break;
            case eConnectType.GetMstCardSkills:      result[0] = JsonMapper.ToObject<cReceiveGetMasterCardSkills>(jsonText); break;
            case eConnectType.EventPresentGet:      result[0] = JsonMapper.ToObject<cReceiveEventPresentGet>(jsonText); break;
            case eConnectType.PresentDistribution:  result[0] = JsonMapper.ToObject<cReceivePresentDistribution>(jsonText); break;
            case eConnectType.GetMstEventRarities:  result[0] = JsonMapper.ToObject<cReceiveGetMasterEventRarities>(jsonText); break;
            case eConnectType.GetMstEventMissions:  result[0] = JsonMapper.ToObject<cReceiveGetMasterEventMissions>(jsonText); break;
            case eConnectType.EventPointGet:        result[0] = JsonMapper.ToObject<cReceiveEventPointGet>(jsonText); break;
            case eConnectType.CardLock:             result[0] = JsonMapper.ToObject<cReceiveCardLock>(jsonText); break;

            case eConnectType.LayoutGet:            result[0] = JsonMapper.ToObject<cReceiveLayoutGet>(jsonText); break;
            case eConnectType.LayoutPartsGet:       result[0] = JsonMapper.ToObject<cReceiveLayoutPartsGet>(jsonText); break;
            case eConnectType.LayoutUpdate:         result[0] = JsonMapper.ToObject<cReceiveLayoutUpdate>(jsonText); break;
            case eConnectType.LayoutPartsBuy:       result[0] = JsonMapper.ToObject<cReceiveLayoutPartsBuy>(jsonText); break;
            case eConnectType.GetMstPartsShops:     result[0] = JsonMapper.ToObject<cReceiveGetMasterPartsShops>(jsonText); break;
            case eConnectType.GetMstHomeLayoutParts: result[0] = JsonMapper.ToObject<cReceiveGetMasterHomeLayoutParts>(jsonText); break;

            case eConnectType.FriendGood:           result[0] = JsonMapper.ToObject<cReceiveFriendGood>(jsonText); break;
            case eConnectType.FriendLayoutGet:      result[0] = JsonMapper.ToObject<cReceiveFriendLayoutGet>(jsonText); break;
            case eConnectType.GetMstHomeLayoutPartsTypes: result[0] = JsonMapper.ToObject<cReceiveGetMasterHomeLayoutPartsTypes>(jsonText); break;

            case eConnectType.CardEvolution:            result[0] = JsonMapper.ToObject<cReceiveCardEvolution>(jsonText); break;
            case eConnectType.GetMstCardEvolutions:     result[0] = JsonMapper.ToObject<cReceiveGetMasterCardEvolutions>(jsonText); break;

            case eConnectType.SonarGet:             result[0] = JsonMapper.ToObject<cReceiveSonarGet>(jsonText); break;
            case eConnectType.SonarUpdate:          result[0] = JsonMapper.ToObject<cReceiveSonarUpdate>(jsonText); break;
            case eConnectType.GetMstSonarGroupPoints: result[0] = JsonMapper.ToObject<cReceiveGetMasterSonarGroupPoints>(jsonText); break;
            case eConnectType.GetMstSonarGroups:    result[0] = JsonMapper.ToObject<cReceiveGetMasterSonarGroups>(jsonText); break;
            case eConnectType.GetMstSonarMenus:     result[0] = JsonMapper.ToObject<cReceiveGetMasterSonarMenus>(jsonText); break;
            case eConnectType.GetMstSonarPoints:    result[0] = JsonMapper.ToObject<cReceiveGetMasterSonarPoints>(jsonText); break;
            case eConnectType.GetMstEventBaits:     result[0] = JsonMapper.ToObject<cReceiveGetMasterEventBaits>(jsonText); break;
            case eConnectType.GetMstSonarEvents:    result[0] = JsonMapper.ToObject<cReceiveGetMasterSonarEvents>(jsonText); break;
            case eConnectType.GetMstTargetItemRarities: result[0] = JsonMapper.ToObject<cReceiveGetMasterTargetItemRarities>(jsonText); break;
            case eConnectType.GetMstChallengeMissionStations: result[0] = JsonMapper.ToObject<cReceiveGetMasterChallengeMissionStations>(jsonText); break;
            case eConnectType.SonarEventUpdata:     result[0] = JsonMapper.ToObject<cReceiveSonarEventUpdate>(jsonText); break;
            case eConnectType.PaymentProcessSwitch: result[0] = JsonMapper.ToObject<cReceivePaymentProcessSwitch>(jsonText); break;

            case eConnectType.GetMstChallengeMissionAreas: result[0] = JsonMapper.ToObject<cReceiveGetMasterChallengeMissionAreas>(jsonText); break;

            case eConnectType.AdvertisingGet: result[0] = JsonMapper.ToObject<cReceiveAdvertisingGet>(jsonText); break;

            case eConnectType.CheckDirectMessage: result[0] = JsonMapper.ToObject<cReceiveCheckDirectMessage>(jsonText); break;
            case eConnectType.OpenDirectMessage: result[0] = JsonMapper.ToObject<cReceiveOpenDirectMessage>(jsonText); break;
            case eConnectType.ProductionGain: result[0] = JsonMapper.ToObject<cReceiveProductionGain>(jsonText); break;
            case eConnectType.TripStart: result[0] = JsonMapper.ToObject<cReceiveTripStart>(jsonText); break;
            case eConnectType.TripGet: result[0] = JsonMapper.ToObject<cReceiveTripGet>(jsonText); break;
            case eConnectType.GetMstTrips: result[0] = JsonMapper.ToObject<cReceiveGetMasterTrips>(jsonText); break;
            // A new request type needs a case in this switch. Without one, the method returns both
            // slots null, which callers cannot tell apart from a failed parse.
            case eConnectType.EventGroupEntry: result[0] = JsonMapper.ToObject<cReceiveEventGroupEntry>(jsonText); break;
            }

            // Runs only for a parsed object whose type keeps isByte true. Lookups use GetProperty
            // with exact, case-sensitive names and find only public properties, so a public field
            // with the same name is not found and the default stays.
            if (result[0] != null && isByte)
            {
                // The defaults assume success: when none of the properties below are present, the
                // status reads Code 1 and Result true.
                cReceiveItem Item = new cReceiveItem(){ Code = 1, Result = true };

                // result[0] is typed as object, so each value is read by name through reflection
                // on its runtime type rather than through a typed reference.
                Type itemType = result[0].GetType();
                // Reused for every lookup below; each if reassigns it before testing, so a stale
                // value from an earlier property is never read.
                PropertyInfo itemInfo = null;

                if ((itemInfo = itemType.GetProperty("code")) != null)
                {
                    // GetValue returns a boxed value that is unboxed straight to Int32, so this
                    // property must be declared as int. Any other numeric type throws an
                    // InvalidCastException, which the catch below does not handle.
                    Item.Code = (Int32)itemInfo.GetValue(result[0], null);
                }

                // At this point any code other than 1 marks failure; 1 is the only success value.
                if (Item.Code != 1)
                {
                    Item.Result = false;
                }

                // When a result property exists, it can override the code, and Result is then
                // recomputed from the final Code regardless of the step above.
                if ((itemInfo = itemType.GetProperty("result")) != null)
                {
                    Int32 itemResult = (Int32)itemInfo.GetValue(result[0], null);

                    // A result above 1 replaces the code; a result of exactly 1 replaces it only
                    // when the code was 0; otherwise the code stands. For example: code 1 with
                    // result 3 gives Code 3; code 0 with result 1 gives 1; code 5 with result 1
                    // keeps 5; code 1 with result 0 keeps 1; no code property with result 2 gives
                    // 2.
                    Item.Code = (itemResult > 1 || (Item.Code == 0 && itemResult == 1)) ? itemResult : Item.Code;
                    // For the examples above, Result comes out false, true, false, true and false.
                    // A code of 0 paired with a result of 1 thus ends as success, although the
                    // earlier step had marked it as failure.
                    Item.Result = (Item.Code == 1);
                }

                // When this property is absent, Message and DebugMessage keep whatever
                // cReceiveItem sets by default.
                if ((itemInfo = itemType.GetProperty("message")) != null)
                {
                    // The same text is stored in both Message and DebugMessage.
                    Item.Message = Item.DebugMessage = (String)itemInfo.GetValue(result[0], null);
                }

                // The server time is copied as a string; it is not parsed or validated here.
                if ((itemInfo = itemType.GetProperty("current_time")) != null)
                {
                    Item.Time = (String)itemInfo.GetValue(result[0], null);
                }

                // The day_type value is unboxed to int, so the property must be declared int for
                // the cast to succeed.
                if ((itemInfo = itemType.GetProperty("day_type")) != null)
                {
                    Item.Day = (int)itemInfo.GetValue(result[0], null);
                }
                else
                {
                    // -1 is what Day holds when the response type has no day_type property at all.
                    Item.Day = -1;
                }

                // When master_update is absent, Version keeps its cReceiveItem default.
                if ((itemInfo = itemType.GetProperty("master_update")) != null)
                {
                    // Unboxed to Int64, so the master_update property must be declared as long.
                    Item.Version = (Int64)itemInfo.GetValue(result[0], null);
                }
                // Only a property named Android is consulted for app information. When it is
                // missing or its value is null, the two lines below fall back to null and 0.
                cAppInfo appInfo = ((itemInfo = itemType.GetProperty("Android")) != null) ? (cAppInfo)itemInfo.GetValue(result[0], null) : null;
                // AppVersion takes the Latest string from the app info, or null when there is
                // none.
                Item.AppVersion = (appInfo != null) ? appInfo.Latest : null;
                // ResVersion takes the ResourceVersion value, or 0 when there is no app info.
                Item.ResVersion = (appInfo != null) ? appInfo.ResourceVersion : 0;

                // Slot 1 is set only here, so it stays null whenever this block is skipped.
                result[1] = Item;
            }
        }
        catch (JsonException ex)
        {
            // The exception is swallowed after logging. Slot 0 keeps whatever was assigned before
            // the throw, normally null when ToObject itself failed, and slot 1 stays null.
            Debug.LogWarning("[WARNING] " + ex.Message);
            // The same message is logged a second time as a plain log entry, prefixed with a
            // LitJson error label in Japanese.
            Debug.Log("LitJsonエラー " + ex.Message);
        }

        // The caller gets the same array shape after success, after an unknown type and after a
        // JSON error; a null slot 0 is the shared sign that there is no payload.
        return result;
    }
#endregion
}
#pragma warning restore 618
