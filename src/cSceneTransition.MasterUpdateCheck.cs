/*
 * Keeps the locally cached master tables in step with the server during a scene transition. The
 * first versions reply found in m_ConnectInfo.Data decides which tables to request. When there is
 * no saved version record, or the overall master version differs, a full check deletes outdated
 * cache files. When the overall version matches, a lighter check compares existence and per-table
 * versions. Both paths record each table's readiness in m_DownloadMasterFile and send one request
 * per table that needs data. Later calls hand each arriving reply to WriteMasterData, and the
 * method enters TRANSITION once every entry other than None and Transition is true.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using Library.Common;

public partial class cSceneTransition : cScene
{
	/// <summary>
	/// Returns false while work is pending and true only after TRANSITION has been entered. Which
	/// branch runs depends on shared fields. A cReceiveVersions object in m_ConnectInfo.Data starts
	/// the check, and m_CheckedMasterVersion then sends later calls to the polling branch, which
	/// tests the map and writes replies. The completion test runs before that call's reply is
	/// written. So a reply written in one call can only affect the completion test of a later call.
	/// </summary>
	private bool Action_UpdateCheckMasterUpdate()
    {
        // The lambda given to CheckFsmInvokeInit resets the request counter and sends the global
        // master list request. The branches below do nothing until a cReceiveVersions object shows
        // up in m_ConnectInfo.Data.
        CheckFsmInvokeInit(() =>
        {
            // Both request loops and the footer text share this counter, so it must start at zero
            // before either loop runs. Otherwise the footer would count on from an earlier total
            // and the window test would see requests that were never made in this pass.
            m_MasterDownloadCount = 0;
            // Only the request is sent here, with this scene as its owner. No reply is read in the
            // same step.
            cSystem.ServerMgr.Connect_GlobalMasterList(this);
        });

        //ローカルにあるマスターの確認
        Func<cServerConnectManager.cReceiveVersions.cMasterInfo, bool> Fn_CheckLocalData = (fn_master_versions) =>{
                
            // Fn_CheckLocalData runs the lighter check against the server's per-table versions and
            // returns whether every table is already usable. is_all starts true and can only turn
            // false. Once any table is missing or newer, later tables cannot set it back. For
            // example, tables present, missing, present give true, then false, and it stays false.
            bool is_all = true;
            // Records whether the cache file of one table exists and returns that flag. This flag
            // is what the completion loop waits on. A table re-requested only because of a newer
            // version is set back to false by the caller.
            Func<eNextMaster, bool> Fn_CheckReadMaster = (fn_master) =>
            {
                //ファイルが無へまたは新しいバージョンが存在する場合にダウンロードする
                bool _flg = System.IO.File.Exists(cIOManager.GetDirectory(cIOManager.eDirectory.Cache) + _MasterFilenames.file(fn_master.GetLabel()) + ".bytes");
                // The guard keeps a miss sticky. The flag is copied only while is_all is still
                // true, so a present file found later cannot hide an earlier missing one.
                if(is_all)
                    is_all = _flg;

                // Updates an existing entry or adds one, so the map keeps a single entry per table
                // no matter how many times the check runs against the same dictionary.
                if(m_DownloadMasterFile.ContainsKey(fn_master)) m_DownloadMasterFile[fn_master] = _flg;
                else m_DownloadMasterFile.Add(fn_master, _flg);

                return _flg;
            };

             // Walks every eNextMaster value. Each table value picks its request method and
             // compares the server version for that table with the one in the saved AppVersion.
             // The saved side is still the old record here, because the line that overwrites
             // AppVersion with the new versions runs only after this check returns.
             foreach(eNextMaster _v in Enum.GetValues(typeof(eNextMaster))){
                 // Delegate to the request method for this table. It stays null for values without
                 // a table, so the request step can skip them.
                 Action<cMonoBehaviourEx> master;
                 // Reset for each value, so a true from the previous table cannot carry into a
                 // value the switch does not cover.
                 bool is_new = false;

                // Each case pairs one enum value with one Connect_GetMst request and with the
                // same-named version field on both sides. A table appears in four switches: this
                // one, the full check's version switch, the full check's request switch and the
                // reply switch. All four must be kept in step for the table to be fetched and
                // written.
                switch(_v){
                    case eNextMaster.ChallengeLevel:
                        master = cSystem.ServerMgr.Connect_GetMstChallengeMissionLevels;
                        // Only a strictly greater server version counts as new. Server 7 against
                        // saved 6 gives true. Server 6 against saved 6, or 5 against 6, gives
                        // false, so a lower server version never triggers a request here.
                        is_new = fn_master_versions.ChallengeMissionLevels > cSystem.PrefMgr.SaveData.AppVersion.Master.ChallengeMissionLevels;
                        break;
                    case eNextMaster.Challenge:
                        master = cSystem.ServerMgr.Connect_GetMstChallengeMissions;
                        is_new = fn_master_versions.ChallengeMissions > cSystem.PrefMgr.SaveData.AppVersion.Master.ChallengeMissions;
                        break;
                    case eNextMaster.Station:
                        master = cSystem.ServerMgr.Connect_GetMstStations;
                        is_new = fn_master_versions.Stations > cSystem.PrefMgr.SaveData.AppVersion.Master.Stations;
                        break;
                    case eNextMaster.RouteInfo:
                        master = cSystem.ServerMgr.Connect_GetMstRoutes;
                        is_new = fn_master_versions.Routes > cSystem.PrefMgr.SaveData.AppVersion.Master.Routes;
                        break;
                    case eNextMaster.StationEvent:
                        master = cSystem.ServerMgr.Connect_GetMstEvents;
                        is_new = fn_master_versions.Events > cSystem.PrefMgr.SaveData.AppVersion.Master.Events;
                        break;
                    case eNextMaster.Train:
                        master = cSystem.ServerMgr.Connect_GetMstCards;
                        is_new = fn_master_versions.Cards > cSystem.PrefMgr.SaveData.AppVersion.Master.Cards;
                        break;
                    case eNextMaster.Avator:
                        master = cSystem.ServerMgr.Connect_GetMstAvatars;
                        is_new = fn_master_versions.Avatars > cSystem.PrefMgr.SaveData.AppVersion.Master.Avatars;
                        break;
                    case eNextMaster.Gacha:
                        master = cSystem.ServerMgr.Connect_GetMstGachas;
                        is_new = fn_master_versions.Gachas > cSystem.PrefMgr.SaveData.AppVersion.Master.Gachas;
                        break;
                    case eNextMaster.GachaOdds:
                        master = cSystem.ServerMgr.Connect_GetMstGachaOdds;
                        is_new = fn_master_versions.GachaOdds > cSystem.PrefMgr.SaveData.AppVersion.Master.GachaOdds;
                        break;
                    case eNextMaster.Serialcode:
                        master = cSystem.ServerMgr.Connect_GetMstSerialcodes;
                        is_new = fn_master_versions.Serialcodes > cSystem.PrefMgr.SaveData.AppVersion.Master.Serialcodes;
                        break;
                    case eNextMaster.Item:
                        master = cSystem.ServerMgr.Connect_GetMstItems;
                        is_new = fn_master_versions.Items > cSystem.PrefMgr.SaveData.AppVersion.Master.Items;
                        break;
                    case eNextMaster.Present:
                        master = cSystem.ServerMgr.Connect_GetMstPresents;
                        is_new = fn_master_versions.Presents > cSystem.PrefMgr.SaveData.AppVersion.Master.Presents;
                        break;
                    case eNextMaster.PresentMessage:
                        master = cSystem.ServerMgr.Connect_GetMstPresentMessage;
                        is_new = fn_master_versions.PresentMessages > cSystem.PrefMgr.SaveData.AppVersion.Master.PresentMessages;
                        break;
                    case eNextMaster.AppPurchase:
                        master = cSystem.ServerMgr.Connect_GetMstAppPurchaseProducts;
                        is_new = fn_master_versions.AppPurchaseProducts > cSystem.PrefMgr.SaveData.AppVersion.Master.AppPurchaseProducts;
                        break;
                    case eNextMaster.DailyMission:
                        master = cSystem.ServerMgr.Connect_GetMstDailyMissions;
                        is_new = fn_master_versions.DailyMissions > cSystem.PrefMgr.SaveData.AppVersion.Master.DailyMissions;
                        break;
                    case eNextMaster.NpcUser:
                        master = cSystem.ServerMgr.Connect_GetMstNpcUsers;
                        is_new = fn_master_versions.NpcUsers > cSystem.PrefMgr.SaveData.AppVersion.Master.NpcUsers;
                        break;
                    case eNextMaster.NpcDeck:
                        master = cSystem.ServerMgr.Connect_GetMstNpcUserDecks;
                        is_new = fn_master_versions.NpcUserDecks > cSystem.PrefMgr.SaveData.AppVersion.Master.NpcUserDecks;
                        break;
                    case eNextMaster.Serif:
                        master = cSystem.ServerMgr.Connect_GetMstSerifs;
                        is_new = fn_master_versions.Serifs > cSystem.PrefMgr.SaveData.AppVersion.Master.Serifs;
                        break;
                    case eNextMaster.Materials:
                        master = cSystem.ServerMgr.Connect_GetMstMaterials;
                        is_new = fn_master_versions.Materials > cSystem.PrefMgr.SaveData.AppVersion.Master.Materials;
                        break;
                    case eNextMaster.Stamps:
                        master = cSystem.ServerMgr.Connect_GetMstStamps;
                        is_new = fn_master_versions.Stamps > cSystem.PrefMgr.SaveData.AppVersion.Master.Stamps;
                        break;
                    case eNextMaster.LoginBonus:
                        master = cSystem.ServerMgr.Connect_GetMstLoginBonuses;
                        is_new = fn_master_versions.LoginBonuses > cSystem.PrefMgr.SaveData.AppVersion.Master.LoginBonuses;
                        break;
                    case eNextMaster.RankingRewards:
                        master = cSystem.ServerMgr.Connect_GetMstRankingRewards;
                        is_new = fn_master_versions.RankingRewards > cSystem.PrefMgr.SaveData.AppVersion.Master.RankingRewards;
                        break;
                    case eNextMaster.Models:
                        master = cSystem.ServerMgr.Connect_GetMstModels;
                        is_new = fn_master_versions.Models > cSystem.PrefMgr.SaveData.AppVersion.Master.Models;
                        break;
                    case eNextMaster.TitleHonor:
                        master = cSystem.ServerMgr.Connect_GetMstTitleHonor;
                        is_new = fn_master_versions.TItles > cSystem.PrefMgr.SaveData.AppVersion.Master.TItles;
                        break;
                    case eNextMaster.RankMatchRewards:
                        master = cSystem.ServerMgr.Connect_GetMstRankMatchRewards;
                        is_new = fn_master_versions.RankMatchRewards > cSystem.PrefMgr.SaveData.AppVersion.Master.RankMatchRewards;
                        break;
                    case eNextMaster.ConvertCurrencies:
                        master = cSystem.ServerMgr.Connect_GetMstConvertCurrencies;
                        is_new = fn_master_versions.ConvertCurrencies > cSystem.PrefMgr.SaveData.AppVersion.Master.ConvertCurrencies;
                        break;
                    case eNextMaster.EventSessions:
                        master = cSystem.ServerMgr.Connect_GetMstEventSessions;
                        is_new = fn_master_versions.EventSessions > cSystem.PrefMgr.SaveData.AppVersion.Master.EventSessions;
                        break;
                    case eNextMaster.EventChallengeMissions:
                        master = cSystem.ServerMgr.Connect_GetMstEventChallengeMissions;
                        is_new = fn_master_versions.EventChallengeMissions > cSystem.PrefMgr.SaveData.AppVersion.Master.EventChallengeMissions;
                        break;
                    case eNextMaster.EventSpecialCards:
                        master = cSystem.ServerMgr.Connect_GetMstEventSpecialCards;
                        is_new = fn_master_versions.EventSpecialCards > cSystem.PrefMgr.SaveData.AppVersion.Master.EventSpecialCards;
                        break;
                    case eNextMaster.EffectItems:
                        master = cSystem.ServerMgr.Connect_GetMstEffectItems;
                        is_new = fn_master_versions.EffectItems > cSystem.PrefMgr.SaveData.AppVersion.Master.EffectItems;
                        break;
                    case eNextMaster.Scenarios:
                        master = cSystem.ServerMgr.Connect_GetMstScenarios;
                        is_new = fn_master_versions.Scenarios > cSystem.PrefMgr.SaveData.AppVersion.Master.Scenarios;
                        break;
                    case eNextMaster.Chapters:
                        master = cSystem.ServerMgr.Connect_GetMstChapters;
                        is_new = fn_master_versions.Chapters > cSystem.PrefMgr.SaveData.AppVersion.Master.Chapters;
                        break;
                    case eNextMaster.ScenarioResouces:
                        master = cSystem.ServerMgr.Connect_GetMstScenarioResouces;
                        is_new = fn_master_versions.ScenarioResouces > cSystem.PrefMgr.SaveData.AppVersion.Master.ScenarioResouces;
                        break;
                    case eNextMaster.ScoreBoostItem:
                        master = cSystem.ServerMgr.Connect_GetMstScoreBoostItem;
                        is_new = fn_master_versions.ScoreBoostItem > cSystem.PrefMgr.SaveData.AppVersion.Master.ScoreBoostItem;
                        break;
                    case eNextMaster.ChallengeMissionMenus:
                        master = cSystem.ServerMgr.Connect_GetMstChallengeMissionMenus;
                        is_new = fn_master_versions.ChallegeMissionMenus > cSystem.PrefMgr.SaveData.AppVersion.Master.ChallegeMissionMenus;
                        break;
                    case eNextMaster.ConvertStationMedals:
                        master = cSystem.ServerMgr.Connect_GetMstConvertStationMedals;
                        is_new = fn_master_versions.ConvertStationMedals > cSystem.PrefMgr.SaveData.AppVersion.Master.ConvertStationMedals;
                        break;
                    case eNextMaster.CardSkills:
                        master = cSystem.ServerMgr.Connect_GetMstCardSkills;
                        is_new = fn_master_versions.CardSkills > cSystem.PrefMgr.SaveData.AppVersion.Master.CardSkills;
                        break;
                    case eNextMaster.EventRarities:
                        master = cSystem.ServerMgr.Connect_GetMstEventRarities;
                        is_new = fn_master_versions.EventRarities > cSystem.PrefMgr.SaveData.AppVersion.Master.EventRarities;
                        break;
                    case eNextMaster.Commons:
                        master = cSystem.ServerMgr.Connect_GetMstCommons;
                        is_new = fn_master_versions.Commons > cSystem.PrefMgr.SaveData.AppVersion.Master.Commons;
                        break;
                    case eNextMaster.EventMissions:
                        master = cSystem.ServerMgr.Connect_GetMstEventMissions;
                        is_new = fn_master_versions.EventMissions > cSystem.PrefMgr.SaveData.AppVersion.Master.EventMissions;
                        break;
                    case eNextMaster.PartsShops:
                        master = cSystem.ServerMgr.Connect_GetMstPartsShops;
                        is_new = fn_master_versions.PartsShops > cSystem.PrefMgr.SaveData.AppVersion.Master.PartsShops;
                        break;
                    case eNextMaster.HomeLayoutParts:
                        master = cSystem.ServerMgr.Connect_GetMstHomeLayoutParts;
                        is_new = fn_master_versions.HomeLayoutParts > cSystem.PrefMgr.SaveData.AppVersion.Master.HomeLayoutParts;
                        break;
                    case eNextMaster.HomeLayoutPartsTypes:
                        master = cSystem.ServerMgr.Connect_GetMstHomeLayoutPartsTypes;
                        is_new = fn_master_versions.HomeLayoutPartsTypes > cSystem.PrefMgr.SaveData.AppVersion.Master.HomeLayoutPartsTypes;
                        break;
                    case eNextMaster.CardEvolutions:
                        master = cSystem.ServerMgr.Connect_GetMstCardEvolutions;
                        is_new = fn_master_versions.CardEvolutions > cSystem.PrefMgr.SaveData.AppVersion.Master.CardEvolutions;
                        break;
                    case eNextMaster.SonarGroupPoints:
                        master = cSystem.ServerMgr.Connect_GetMstSonarGroupPoints;
                        is_new = fn_master_versions.SonarGroupPoints > cSystem.PrefMgr.SaveData.AppVersion.Master.SonarGroupPoints;
                        break;
                    case eNextMaster.SonarGroups:
                        master = cSystem.ServerMgr.Connect_GetMstSonarGroups;
                        is_new = fn_master_versions.SonarGroups > cSystem.PrefMgr.SaveData.AppVersion.Master.SonarGroups;
                        break;
                    case eNextMaster.SonarMenus:
                        master = cSystem.ServerMgr.Connect_GetMstSonarMenus;
                        is_new = fn_master_versions.SonarMenus > cSystem.PrefMgr.SaveData.AppVersion.Master.SonarMenus;
                        break;
                    case eNextMaster.SonarPoints:
                        master = cSystem.ServerMgr.Connect_GetMstSonarPoints;
                        is_new = fn_master_versions.SonarPoints > cSystem.PrefMgr.SaveData.AppVersion.Master.SonarPoints;
                        break;
                    case eNextMaster.EventBaits:
                        master = cSystem.ServerMgr.Connect_GetMstEventBaits;
                        is_new = fn_master_versions.EventBaits > cSystem.PrefMgr.SaveData.AppVersion.Master.EventBaits;
                        break;
                    case eNextMaster.SonarEvents:
                        master = cSystem.ServerMgr.Connect_GetMstSonarEvents;
                        is_new = fn_master_versions.SonarEvents > cSystem.PrefMgr.SaveData.AppVersion.Master.SonarEvents;
                        break;
                    case eNextMaster.TargetItemRarities:
                        master = cSystem.ServerMgr.Connect_GetMstTargetItemRarities;
                        is_new = fn_master_versions.TargetItemRarities > cSystem.PrefMgr.SaveData.AppVersion.Master.TargetItemRarities;
                        break;
                    case eNextMaster.ChallengeMissionStations:
                        master = cSystem.ServerMgr.Connect_GetMstChallengeMissionStations;
                        is_new = fn_master_versions.ChallengeMissionStations > cSystem.PrefMgr.SaveData.AppVersion.Master.ChallengeMissionStations;
                        break;
                    case eNextMaster.ChallengeMissionAreas:
                        master = cSystem.ServerMgr.Connect_GetMstChallengeMissionAreas;
                        is_new = fn_master_versions.ChallengeMissionAreas > cSystem.PrefMgr.SaveData.AppVersion.Master.ChallengeMissionAreas;
                        break;
                    case eNextMaster.Trips:
                        master = cSystem.ServerMgr.Connect_GetMstTrips;
                        is_new = fn_master_versions.Trips > cSystem.PrefMgr.SaveData.AppVersion.Master.Trips;
                        break;
                    // Values with no table, such as None and Transition, leave master null and are
                    // neither requested nor entered into the map.
                    default:
                        master = null;
                        break;
                }

                // A request goes out when the table has a request method and its cache file is
                // missing or a newer version exists. Fn_CheckReadMaster is on the left of the ||,
                // so it runs for every table value and always writes that table's map entry, even
                // when is_new alone would decide the outcome. Values without a table never reach
                // it, because the null test short-circuits the &&.
                if(null != master && (Fn_CheckReadMaster(_v)==false || is_new)){
                    // A present file with a newer version was just recorded as true. This resets
                    // the entry to false so the completion loop waits for the new reply. It also
                    // clears is_all so the caller raises the notify flags instead of
                    // transitioning.
                    if(is_new){ m_DownloadMasterFile[_v] = false; is_all = false; }
                    // Running total of requests in this pass. The same counter decides below
                    // whether the progress window is shown.
                    m_MasterDownloadCount++;
                    // The Unity object test skips the write when the label object is gone. The
                    // footer is rewritten for each request, so three requests produce /1, /2 and
                    // finally /3, leaving the total visible.
                    if(m_FirstDownloadCount) m_FirstDownloadCount.__Footer = "/" + m_MasterDownloadCount;
                    // The request is sent at once with this scene as the owner. The polling branch
                    // below expects its reply to appear later in m_ConnectInfo.Data.
                    master.Invoke(this);
                }
             }

            // The first window and the primary tips image are shown, and the secondary tips image
            // hidden, only when at least one request went out. With zero requests the UI is left
            // as it was and no window flashes up.
            if(0 < m_MasterDownloadCount){
                if(m_FirstWindow) cExtensions.SafeSetActivate(m_FirstWindow, true);
                if(m_TipsImage) cExtensions.SafeSetActivate(m_TipsImage, true);
                if(m_TipsImage2) cExtensions.SafeSetActivate(m_TipsImage2, false);
            }

            // True means every cache file existed and no table was requested for a newer version.
            // Tables requested only for a newer version also make this false.
            return is_all;
        };

		//マスターバージョンチェック処理を終了
		if(m_ConnectInfo.Data is cServerConnectManager.cReceiveVersions){
			// The is test above already fixed the type, so this cast is not null. list.Master must
			// be non-null for the per-table version reads that follow.
			var list = m_ConnectInfo.Data as cServerConnectManager.cReceiveVersions;
            
            // AssetBundles is optional in the reply. When it is null, the stored base URL is kept
            // and no domain request is sent.
            if(null != list && null != list.AssetBundles){
                // The base URL is stored before the domain request is sent on the next line.
                CVal.URL_BASE_URL = list.AssetBundles.BaseURL;
                cSystem.ServerMgr.Connect_GlobalDomain();
            }

			// Clearing Data stops the next call from re-entering this branch with the same
			// versions object. Together with m_CheckedMasterVersion, this hands every later call
			// to the polling branch.
			m_ConnectInfo.Data = null;
			// From here on, any call without a versions object in Data takes the polling branch.
			m_CheckedMasterVersion = true;


            // Builds the readiness map for the full check. It only records state and deletes
            // outdated files. The request loop that follows it sends the requests, reading the map
            // this produces.
            UnityAction Fn_CheckMaster = () => {
                
                // Handles one value, where new is the server version and old the saved one. The
                // result lands in m_DownloadMasterFile. It is true when a cache file remains and
                // false when the file was absent or has just been deleted.
                Action<eNextMaster, long, long> Fn_CheckReadMaster = (fn_remove_define, fn_new_version, fn_old_version) =>{
                    //マスターファイルの存在チェック(存在したら、0byte以上かの確認)
                    string _master_path = cIOManager.GetDirectory(cIOManager.eDirectory.Cache) + _MasterFilenames.file(fn_remove_define.GetLabel()) + ".bytes";
                    // Only existence is tested, so a cache file of any size counts as present.
                    if(System.IO.File.Exists(_master_path)){
                        //バージョンが異なる場合は削除
                        if(fn_new_version > fn_old_version){
                            // Deleting here turns the outdated table into a missing one, and the
                            // request loop fetches every missing table.
                            System.IO.File.Delete(_master_path);
                            Debug.Log("[DEL] cSceneTransition => 新バージョンのマスターをダウンロードする為、ローカルデータを破棄しました。(" + _master_path + ")");
                        }else{
                            // Same update-or-add as the lighter check, so repeated full checks
                            // keep one entry per value.
                            if(m_DownloadMasterFile.ContainsKey(fn_remove_define)) m_DownloadMasterFile[fn_remove_define] = true;
                            else m_DownloadMasterFile.Add(fn_remove_define, true);
                            // Returning here skips the false entry below. The end of the lambda is
                            // reached only when the file is absent, whether it was never there or
                            // was just deleted.
                            return;
                        }
                    }

                    // For a table value, a false entry here means the request loop that follows
                    // will send its request.
                    if(m_DownloadMasterFile.ContainsKey(fn_remove_define)) m_DownloadMasterFile[fn_remove_define] = false;
                    else m_DownloadMasterFile.Add(fn_remove_define, false);
                };

                //ダウンロードするファイルを登録
                foreach(eNextMaster _v in Enum.GetValues(typeof(eNextMaster))){
                    // Slot 0 holds the server version and slot 1 the saved one. Both start at 0.
                    // Values the switch does not cover, and every value when the saved-data chain
                    // is missing, compare 0 with 0 and never cause a deletion.
                    long[] new_version = new long[2];

                    // Each link of the saved-data chain is tested, because this path is also taken
                    // when PrefMgr, SaveData or AppVersion is null.
                    if(null != cSystem.PrefMgr && null != cSystem.PrefMgr.SaveData && null != cSystem.PrefMgr.SaveData.AppVersion && null != cSystem.PrefMgr.SaveData.AppVersion.Master){
                        // Same pairing of enum value and version field as the lighter check. Here
                        // both numbers are passed on for comparison instead of being compared in
                        // place.
                        switch(_v){
                            case eNextMaster.ChallengeLevel:
                                // list.Master holds the versions just received from the server.
                                // AppVersion.Master holds those stored from the previous check,
                                // which has not been overwritten yet.
                                new_version[0] = list.Master.ChallengeMissionLevels;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.ChallengeMissionLevels;
                                break;
                            case eNextMaster.Challenge:
                                new_version[0] = list.Master.ChallengeMissions;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.ChallengeMissions;
                                break;
                            case eNextMaster.Station:
                                new_version[0] = list.Master.Stations;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Stations;
                                break;
                            case eNextMaster.RouteInfo:
                                new_version[0] = list.Master.Routes;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Routes;
                                break;
                            case eNextMaster.StationEvent:
                                new_version[0] = list.Master.Events;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Events;
                                break;
                            case eNextMaster.Train:
                                new_version[0] = list.Master.Cards;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Cards;
                                break;
                            case eNextMaster.Avator:
                                new_version[0] = list.Master.Avatars;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Avatars;
                                break;
                            case eNextMaster.Gacha:
                                new_version[0] = list.Master.Gachas;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Gachas;
                                break;
                            case eNextMaster.GachaOdds:
                                new_version[0] = list.Master.GachaOdds;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.GachaOdds;
                                break;
                            case eNextMaster.Serialcode:
                                new_version[0] = list.Master.Serialcodes;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Serialcodes;
                                break;
                            case eNextMaster.Item:
                                new_version[0] = list.Master.Items;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Items;
                                break;
                            case eNextMaster.Present:
                                new_version[0] = list.Master.Presents;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Presents;
                                break;
                            case eNextMaster.PresentMessage:
                                new_version[0] = list.Master.PresentMessages;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.PresentMessages;
                                break;
                            case eNextMaster.AppPurchase:
                                new_version[0] = list.Master.AppPurchaseProducts;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.AppPurchaseProducts;
                                break;
                            case eNextMaster.DailyMission:
                                new_version[0] = list.Master.DailyMissions;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.DailyMissions;
                                break;
                            case eNextMaster.NpcUser:
                                new_version[0] = list.Master.NpcUsers;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.NpcUsers;
                                break;
                            case eNextMaster.NpcDeck:
                                new_version[0] = list.Master.NpcUserDecks;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.NpcUserDecks;
                                break;
                            case eNextMaster.Serif:
                                new_version[0] = list.Master.Serifs;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Serifs;
                                break;
                            case eNextMaster.Materials:
                                new_version[0] = list.Master.Materials;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Materials;
                                break;
                            case eNextMaster.Stamps:
                                new_version[0] = list.Master.Stamps;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Stamps;
                                break;
                            case eNextMaster.LoginBonus:
                                new_version[0] = list.Master.LoginBonuses;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.LoginBonuses;
                                break;
                            case eNextMaster.RankingRewards:
                                new_version[0] = list.Master.RankingRewards;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.RankingRewards;
                                break;
                            case eNextMaster.Models:
                                new_version[0] = list.Master.Models;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Models;
                                break;
                            case eNextMaster.TitleHonor:
                                new_version[0] = list.Master.TItles;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.TItles;
                                break;
                            case eNextMaster.RankMatchRewards:
                                new_version[0] = list.Master.RankMatchRewards;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.RankMatchRewards;
                                break;
                            case eNextMaster.ConvertCurrencies:
                                new_version[0] = list.Master.ConvertCurrencies;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.ConvertCurrencies;
                                break;
                            case eNextMaster.EventSessions:
                                new_version[0] = list.Master.EventSessions;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.EventSessions;
                                break;
                            case eNextMaster.EventChallengeMissions:
                                new_version[0] = list.Master.EventChallengeMissions;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.EventChallengeMissions;
                                break;
                            case eNextMaster.EventSpecialCards:
                                new_version[0] = list.Master.EventSpecialCards;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.EventSpecialCards;
                                break;
                            case eNextMaster.EffectItems:
                                new_version[0] = list.Master.EffectItems;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.EffectItems;
                                break;
                            case eNextMaster.Scenarios:
                                new_version[0] = list.Master.Scenarios;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Scenarios;
                                break;
                            case eNextMaster.Chapters:
                                new_version[0] = list.Master.Chapters;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Chapters;
                                break;
                            case eNextMaster.ScenarioResouces:
                                new_version[0] = list.Master.ScenarioResouces;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.ScenarioResouces;
                                break;
                            case eNextMaster.ScoreBoostItem:
                                new_version[0] = list.Master.ScoreBoostItem;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.ScoreBoostItem;
                                break;
                            case eNextMaster.ChallengeMissionMenus:
                                new_version[0] = list.Master.ChallegeMissionMenus;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.ChallegeMissionMenus;
                                break;
                            case eNextMaster.ConvertStationMedals:
                                new_version[0] = list.Master.ConvertStationMedals;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.ConvertStationMedals;
                                break;
                            case eNextMaster.CardSkills:
                                new_version[0] = list.Master.CardSkills;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.CardSkills;
                                break;
                            case eNextMaster.EventRarities:
                                new_version[0] = list.Master.EventRarities;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.EventRarities;
                                break;
                            case eNextMaster.Commons:
                                new_version[0] = list.Master.Commons;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Commons;
                                break;
                            case eNextMaster.EventMissions:
                                new_version[0] = list.Master.EventMissions;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.EventMissions;
                                break;
                            case eNextMaster.PartsShops:
                                new_version[0] = list.Master.PartsShops;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.PartsShops;
                                break;
                            case eNextMaster.HomeLayoutParts:
                                new_version[0] = list.Master.HomeLayoutParts;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.HomeLayoutParts;
                                break;
                            case eNextMaster.HomeLayoutPartsTypes:
                                new_version[0] = list.Master.HomeLayoutPartsTypes;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.HomeLayoutPartsTypes;
                                break;
                            case eNextMaster.CardEvolutions:
                                new_version[0] = list.Master.CardEvolutions;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.CardEvolutions;
                                break;
                            case eNextMaster.SonarGroupPoints:
                                new_version[0] = list.Master.SonarGroupPoints;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.SonarGroupPoints;
                                break;
                            case eNextMaster.SonarGroups:
                                new_version[0] = list.Master.SonarGroups;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.SonarGroups;
                                break;
                            case eNextMaster.SonarMenus:
                                new_version[0] = list.Master.SonarMenus;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.SonarMenus;
                                break;
                            case eNextMaster.SonarPoints:
                                new_version[0] = list.Master.SonarPoints;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.SonarPoints;
                                break;
                            case eNextMaster.EventBaits:
                                new_version[0] = list.Master.EventBaits;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.EventBaits;
                                break;
                            case eNextMaster.SonarEvents:
                                new_version[0] = list.Master.SonarEvents;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.SonarEvents;
                                break;
                            case eNextMaster.TargetItemRarities:
                                new_version[0] = list.Master.TargetItemRarities;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.TargetItemRarities;
                                break;
                            case eNextMaster.ChallengeMissionStations:
                                new_version[0] = list.Master.ChallengeMissionStations;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.ChallengeMissionStations;
                                break;
                            case eNextMaster.ChallengeMissionAreas:
                                new_version[0] = list.Master.ChallengeMissionAreas;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.ChallengeMissionAreas;
                                break;
                            case eNextMaster.Trips:
                                new_version[0] = list.Master.Trips;
                                new_version[1] = cSystem.PrefMgr.SaveData.AppVersion.Master.Trips;
                                break;
                        }
                    }

                    // Called for every enum value, including None and Transition. This guarantees
                    // that every value has a map entry before the request loop reads the map by
                    // index.
                    Fn_CheckReadMaster(_v, new_version[0], new_version[1]);
                }

            };

            //セーブファイルが無い場合（初回起動、データ削除時）か、バージョンが異なる場合
            if(null == cSystem.PrefMgr || null == cSystem.PrefMgr.SaveData || null == cSystem.PrefMgr.SaveData.AppVersion || cSystem.PrefMgr.SaveData.AppVersion.LatestMasterVersion != list.LatestMasterVersion)
            {
                // Reached when there is no saved version record or the overall master version
                // differs in either direction, such as saved 10 against server 11, or 12 against
                // 11. Both notify flags are raised before any request goes out.
                cSystem.ServerMgr.IsManualNotify = true;
                cSystem.ServerMgr.IsPermissionNotify = true;
                
                // Must run before the request loop, because that loop reads m_DownloadMasterFile
                // by index for every enum value and takes those entries from this call.
                Fn_CheckMaster();

                // Second pass over all values. It decides what to request from the map alone and
                // no longer looks at versions.
                foreach(eNextMaster _v in Enum.GetValues(typeof(eNextMaster))){
                    // A true entry means the cache file survived the full check, so no request is
                    // made for it.
                    if(true == m_DownloadMasterFile[_v]) continue;
                    
                    // Stays null for values with no request method.
                    Action<cMonoBehaviourEx> master;

                    // Same enum-to-request pairing as the lighter check's switch. Both lists must
                    // match for a table to be fetched on either path.
                    switch(_v){
                        case eNextMaster.ChallengeLevel:
                            master = cSystem.ServerMgr.Connect_GetMstChallengeMissionLevels;
                            break;
                        case eNextMaster.Challenge:
                            master = cSystem.ServerMgr.Connect_GetMstChallengeMissions;
                            break;
                        case eNextMaster.Station:
                            master = cSystem.ServerMgr.Connect_GetMstStations;
                            break;
                        case eNextMaster.RouteInfo:
                            master = cSystem.ServerMgr.Connect_GetMstRoutes;
                            break;
                        case eNextMaster.StationEvent:
                            master = cSystem.ServerMgr.Connect_GetMstEvents;
                            break;
                        case eNextMaster.Train:
                            master = cSystem.ServerMgr.Connect_GetMstCards;
                            break;
                        case eNextMaster.Avator:
                            master = cSystem.ServerMgr.Connect_GetMstAvatars;
                            break;
                        case eNextMaster.Gacha:
                            master = cSystem.ServerMgr.Connect_GetMstGachas;
                            break;
                        case eNextMaster.GachaOdds:
                            master = cSystem.ServerMgr.Connect_GetMstGachaOdds;
                            break;
                        case eNextMaster.Serialcode:
                            master = cSystem.ServerMgr.Connect_GetMstSerialcodes;
                            break;
                        case eNextMaster.Item:
                            master = cSystem.ServerMgr.Connect_GetMstItems;
                            break;
                        case eNextMaster.Present:
                            master = cSystem.ServerMgr.Connect_GetMstPresents;
                            break;
                        case eNextMaster.PresentMessage:
                            master = cSystem.ServerMgr.Connect_GetMstPresentMessage;
                            break;
                        case eNextMaster.AppPurchase:
                            master = cSystem.ServerMgr.Connect_GetMstAppPurchaseProducts;
                            break;
                        case eNextMaster.DailyMission:
                            master = cSystem.ServerMgr.Connect_GetMstDailyMissions;
                            break;
                        case eNextMaster.NpcUser:
                            master = cSystem.ServerMgr.Connect_GetMstNpcUsers;
                            break;
                        case eNextMaster.NpcDeck:
                            master = cSystem.ServerMgr.Connect_GetMstNpcUserDecks;
                            break;
                        case eNextMaster.Serif:
                            master = cSystem.ServerMgr.Connect_GetMstSerifs;
                            break;
                        case eNextMaster.Materials:
                            master = cSystem.ServerMgr.Connect_GetMstMaterials;
                            break;
                        case eNextMaster.Stamps:
                            master = cSystem.ServerMgr.Connect_GetMstStamps;
                            break;
                        case eNextMaster.LoginBonus:
                            master = cSystem.ServerMgr.Connect_GetMstLoginBonuses;
                            break;
                        case eNextMaster.RankingRewards:
                            master = cSystem.ServerMgr.Connect_GetMstRankingRewards;
                            break;
                        case eNextMaster.Models:
                            master = cSystem.ServerMgr.Connect_GetMstModels;
                            break;
                        case eNextMaster.TitleHonor:
                            master = cSystem.ServerMgr.Connect_GetMstTitleHonor;
                            break;
                        case eNextMaster.RankMatchRewards:
                            master = cSystem.ServerMgr.Connect_GetMstRankMatchRewards;
                            break;
                        case eNextMaster.ConvertCurrencies:
                            master = cSystem.ServerMgr.Connect_GetMstConvertCurrencies;
                            break;
                        case eNextMaster.EventSessions:
                            master = cSystem.ServerMgr.Connect_GetMstEventSessions;
                            break;
                        case eNextMaster.EventChallengeMissions:
                            master = cSystem.ServerMgr.Connect_GetMstEventChallengeMissions;
                            break;
                        case eNextMaster.EventSpecialCards:
                            master = cSystem.ServerMgr.Connect_GetMstEventSpecialCards;
                            break;
                        case eNextMaster.EffectItems:
                            master = cSystem.ServerMgr.Connect_GetMstEffectItems;
                            break;
                        case eNextMaster.Scenarios:
                            master = cSystem.ServerMgr.Connect_GetMstScenarios;
                            break;
                        case eNextMaster.Chapters:
                            master = cSystem.ServerMgr.Connect_GetMstChapters;
                            break;
                        case eNextMaster.ScenarioResouces:
                            master = cSystem.ServerMgr.Connect_GetMstScenarioResouces;
                            break;
                        case eNextMaster.ScoreBoostItem:
                            master = cSystem.ServerMgr.Connect_GetMstScoreBoostItem;
                            break;
                        case eNextMaster.ChallengeMissionMenus:
                            master = cSystem.ServerMgr.Connect_GetMstChallengeMissionMenus;
                            break;
                        case eNextMaster.ConvertStationMedals:
                            master = cSystem.ServerMgr.Connect_GetMstConvertStationMedals;
                            break;
                        case eNextMaster.CardSkills:
                            master = cSystem.ServerMgr.Connect_GetMstCardSkills;
                            break;
                        case eNextMaster.EventRarities:
                            master = cSystem.ServerMgr.Connect_GetMstEventRarities;
                            break;
                        case eNextMaster.Commons:
                            master = cSystem.ServerMgr.Connect_GetMstCommons;
                            break;
                        case eNextMaster.EventMissions:
                            master = cSystem.ServerMgr.Connect_GetMstEventMissions;
                            break;
                        case eNextMaster.PartsShops:
                            master = cSystem.ServerMgr.Connect_GetMstPartsShops;
                            break;
                        case eNextMaster.HomeLayoutParts:
                            master = cSystem.ServerMgr.Connect_GetMstHomeLayoutParts;
                            break;
                        case eNextMaster.HomeLayoutPartsTypes:
                            master = cSystem.ServerMgr.Connect_GetMstHomeLayoutPartsTypes;
                            break;
                        case eNextMaster.CardEvolutions:
                            master = cSystem.ServerMgr.Connect_GetMstCardEvolutions;
                            break;
                        case eNextMaster.SonarGroupPoints:
                            master = cSystem.ServerMgr.Connect_GetMstSonarGroupPoints;
                            break;
                        case eNextMaster.SonarGroups:
                            master = cSystem.ServerMgr.Connect_GetMstSonarGroups;
                            break;
                        case eNextMaster.SonarMenus:
                            master = cSystem.ServerMgr.Connect_GetMstSonarMenus;
                            break;
                        case eNextMaster.SonarPoints:
                            master = cSystem.ServerMgr.Connect_GetMstSonarPoints;
                            break;
                        case eNextMaster.EventBaits:
                            master = cSystem.ServerMgr.Connect_GetMstEventBaits;
                            break;
                        case eNextMaster.SonarEvents:
                            master = cSystem.ServerMgr.Connect_GetMstSonarEvents;
                            break;
                        case eNextMaster.TargetItemRarities:
                            master = cSystem.ServerMgr.Connect_GetMstTargetItemRarities;
                            break;
                        case eNextMaster.ChallengeMissionStations:
                            master = cSystem.ServerMgr.Connect_GetMstChallengeMissionStations;
                            break;
                        case eNextMaster.ChallengeMissionAreas:
                            master = cSystem.ServerMgr.Connect_GetMstChallengeMissionAreas;
                            break;
                        case eNextMaster.Trips:
                            master = cSystem.ServerMgr.Connect_GetMstTrips;
                            break;
                        // Values with no request method are never counted or requested. They stay
                        // marked false in the map, but the completion loop skips None and
                        // Transition.
                        default:
                            master = null;
                            break;
                    }

                    // Only values with a request method are counted and requested. None and
                    // Transition, though marked false, add nothing to the total.
                    if(null != master){
                        // Same counter as the lighter check, set to zero in the init step, so the
                        // total covers this pass only.
                        m_MasterDownloadCount++;
                        if(m_FirstDownloadCount) m_FirstDownloadCount.__Footer = "/" + m_MasterDownloadCount;
                        // Sent at once. The polling branch handles one reply per call.
                        master.Invoke(this);
                    }
                }

                // The UI is switched only when something was requested, the same rule as in the
                // lighter check.
                if(0 < m_MasterDownloadCount){
                    if(m_FirstWindow) cExtensions.SafeSetActivate(m_FirstWindow, true);
                    if(m_TipsImage) cExtensions.SafeSetActivate(m_TipsImage, true);
                    if(m_TipsImage2) cExtensions.SafeSetActivate(m_TipsImage2, false);
                    // Set only on this full-check path. The lighter check never raises it, even
                    // when it sends requests.
                    m_MstDownload = true;
                }
            }
            else{
                //異なるか存在しないマスターファイルを検索（存在しない場合はダウンロード）
                bool _is_all = Fn_CheckLocalData(list.Master);
                // At least one file was missing or outdated, so the notify flags are raised and the method
                // waits for the replies in later calls.
                if(false == _is_all){
                    // The same two flags as the full check are raised, in the opposite order. The
                    // method then falls through, stores the new versions and returns false to wait
                    // for replies.
                    cSystem.ServerMgr.IsPermissionNotify = true;
                    cSystem.ServerMgr.IsManualNotify = true;
                }else{
                    // Every table is already in place, so the scene completes in the same call
                    // that received the versions, without waiting for any reply. Only the manual
                    // flag is cleared.
                    cSystem.ServerMgr.IsManualNotify = false;
                    // The early return below skips the AppVersion assignment that follows this
                    // branch. So the saved AppVersion is left as it was before this check.
                    cSystem.PrefMgr.Save();
                    Debug.Log("[INFO] マスターデータが全て揃っています。");
                    // The same sequence, in the same order, as the polling branch's completion:
                    // AddConnectValue(false), then the reset of m_ConnectInfo.
                    AddConnectValue(false);
                    m_ConnectInfo.Reset();

                    // The flag is raised again right before the transition, as in the other
                    // completion path.
                    m_FsmInvokeInit = true;
                    // Entering TRANSITION ends this stage, and the true returned below reports it
                    // to the caller.
                    TransitionFSM("TRANSITION");
                    // The first window and tips image are hidden only when IsFinishedInit is true.
                    // Otherwise they keep whatever visibility they had.
                    if(m_FirstWindow && cSystem.PrefMgr.SaveData.IsFinishedInit) cExtensions.SafeSetActivate(m_FirstWindow, false);
                    if(m_TipsImage && cSystem.PrefMgr.SaveData.IsFinishedInit) cExtensions.SafeSetActivate(m_TipsImage, false);
                    return true;
                }
            }

            // Reached from the full check and from the lighter check when something was missing.
            // The clone of the server versions replaces the saved AppVersion at once, while tables
            // are still downloading. It must come after both checks, because they compare against
            // the old saved values and would otherwise find nothing newer. PrefMgr.Save is next
            // called on completion.
            cSystem.PrefMgr.SaveData.AppVersion = list.Clone() as cServerConnectManager.cReceiveVersions;
		}
        else if(true == m_CheckedMasterVersion)
        {
            //マスターの処理が終わっているか
            bool _is_all = true;
            // Completion test. It scans the readiness map and stops at the first table entry that
            // is still false.
            foreach(System.Collections.Generic.KeyValuePair<eNextMaster, bool> kvp in m_DownloadMasterFile)
            {
                // None and Transition never have a table, so they are never downloaded. Without
                // this skip the scene would never finish.
                if((eNextMaster.None == kvp.Key) ||
                    (eNextMaster.Transition == kvp.Key)
                ) continue;

                // A true entry means that table is ready, so the scan moves on.
                if(true == kvp.Value) continue;

                // One pending table is enough to keep waiting, so the scan stops here.
                _is_all = false;
                break;
            }

            // Every table is ready. This is the same completion sequence as the lighter check's
            // success path, and it runs before any reply in this call is written.
            if(true == _is_all)
            {
                // Clears the manual flag raised when the requests were sent. The permission flag
                // is left as it is.
                cSystem.ServerMgr.IsManualNotify = false;
                cSystem.PrefMgr.Save();
                Debug.Log("[INFO] マスターデータが全て揃いました。");
                AddConnectValue(false);
                m_ConnectInfo.Reset();

                m_FsmInvokeInit = true;
                TransitionFSM("TRANSITION");
                if(m_FirstWindow && cSystem.PrefMgr.SaveData.IsFinishedInit) cExtensions.SafeSetActivate(m_FirstWindow, false);
                if(m_TipsImage && cSystem.PrefMgr.SaveData.IsFinishedInit) cExtensions.SafeSetActivate(m_TipsImage, false);
                // Reports the transition to the caller, skipping the reply handling below for this
                // call.
                return true;
            }

            // Only a non-null reply whose type is not GlobalAppVersion is written. A
            // GlobalAppVersion reply that is not a versions object is never cleared here, so it
            // stays in Data. A reply whose type is not listed in the switch is cleared without
            // being written.
            if(null != m_ConnectInfo.Data && cServerConnectManager.eConnectType.GlobalAppVersion != m_ConnectInfo.Type){

                // Each case pairs a connect type with the reply class passed as WriteMasterData's
                // type argument. The first argument is DOWNLOAD_MASTER_CONNECT_TYPE looked up by
                // that same connect type. The pairing must match the request sent for that table,
                // or the data would be handled as the wrong class.
                switch(m_ConnectInfo.Type){
                    case cServerConnectManager.eConnectType.GetMstChallengeMissionLevels:
                        // Data is passed as it arrived. The type argument tells WriteMasterData
                        // which reply class it holds.
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMstChallengeMissionLevels>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstChallengeMissions:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMstChallengeMission>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstStations:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterStationData2>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstRoutes:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterRouteData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstEvents:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterEventData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstCards:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterTrainCardData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstAvatars:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterAvatarData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstGachas:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterGachaData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstGachaOdds:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterGachaOddsData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstSerialcodes:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterSerialcodeData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstItems:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterItemData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstPresents:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterPresentData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstPresentMessage:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterPresentMessageData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstAppPurchaseProducts:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterAppPurchaseProductData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstDailyMissions:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterDailyMissionData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstNpcUsers:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterNpcUserData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstNpcUserDecks:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterNpcUserDeckData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstSerifs:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterSerifData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstMaterials:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMstMaterials>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstStamps:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMstStamps>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstLoginBonuses:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterLoginBonusData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstRankingRewards:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterRankingRewardData>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstModels:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMstModels>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstTitleHonor:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterTitleHonor>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstRankMatchRewards:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterRankMatchRewards>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstConvertCurrencies:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterConvertCurrencies>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstEventSessions:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterEventSessions>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstEventChallengeMissions:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterEventChallengeMissions>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstEventSpecialCards:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterEventSpecialCards>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstEffectItems:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterEffectItems>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstScenarios:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterScenarios>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstChapters:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterChapters>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstScenarioResouces:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterScenarioResouces>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstScoreBoostItem:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterScoreBoostItem>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstChallengeMissionMenus:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterChallengeMissionMenus>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstConvertStationMedals:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterConvertStationMedals>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstCardSkills:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterCardSkills>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstEventRarities:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterEventRarities>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstCommons:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMstCommons>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstEventMissions:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterEventMissions>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstPartsShops:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterPartsShops>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstHomeLayoutParts:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterHomeLayoutParts>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstHomeLayoutPartsTypes:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterHomeLayoutPartsTypes>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstCardEvolutions:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterCardEvolutions>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstSonarGroupPoints:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterSonarGroupPoints>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstSonarGroups:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterSonarGroups>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstSonarMenus:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterSonarMenus>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstSonarPoints:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterSonarPoints>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstEventBaits:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterEventBaits>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstSonarEvents:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterSonarEvents>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstTargetItemRarities:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterTargetItemRarities>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstChallengeMissionStations:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterChallengeMissionStations>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstChallengeMissionAreas:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterChallengeMissionAreas>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                    case cServerConnectManager.eConnectType.GetMstTrips:
                        this.WriteMasterData<cServerConnectManager.cReceiveGetMasterTrips>(DOWNLOAD_MASTER_CONNECT_TYPE[m_ConnectInfo.Type], m_ConnectInfo.Data);
                        break;
                }

                // Cleared after the write so the same reply is not written again on the next call.
                m_ConnectInfo.Data = null;
                // Raised again after each handled reply, as it was when the requests were sent.
                cSystem.ServerMgr.IsPermissionNotify = true;
                // Advances one step for each handled reply, whichever table the reply belonged to.
                // This method does not read it anywhere else.
                m_NextMaster = m_NextMaster + 1;
            }
        }
    
        // Every path that has not entered TRANSITION ends here: after sending requests, after
        // writing a reply, or when nothing has arrived yet. Returning false keeps this stage
        // active so the method runs again.
        return false;
    }
}
