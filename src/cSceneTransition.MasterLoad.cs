/*
 * Drives the master-data step of the transition scene and moves the state machine on once every
 * tracked master is flagged as loaded. OnDownloadMaster prepares the first-load display, resets
 * the version-check flag and timeout counter, sets m_FsmInvokeInit and starts a coroutine on
 * Action_UpdateCheckMasterUpdate. Action_UpdateLoadMasterAll hands CheckFsmInvokeInit a block that
 * passes each eNextMaster entry, a response type and a cSystem.DatabaseMgr member to
 * Action_MasterData_Sub, then scans m_IsLoadMasterData. When every entry other than None and
 * Transition is set, it clears the coroutine id and connection info, sets m_FsmInvokeInit again
 * and switches to the TRANSITION state.
 */
using System;
using UnityEngine;
using Library.Common;

/// <summary>
/// トランジション
/// </summary>
public partial class cSceneTransition : cScene
{
    /// <summary>
    /// Returns true only in the call that finds every tracked flag set and calls TransitionFSM.
    /// Otherwise it returns false, and its own scan changes no state, so a caller can call it again
    /// until it returns true.
    /// </summary>
    private bool Action_UpdateLoadMasterAll()
    {
        // Each Action_MasterData_Sub call below ties one eNextMaster entry to a
        // cServerConnectManager response type and the cSystem.DatabaseMgr member passed with it.
        // The completion scan further down walks every enum value except None and Transition, so
        // an enum entry with no call here is still waited on.
        CheckFsmInvokeInit(() =>
        {
            #region マスター系
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMstChallengeMissionLevels>(
                eNextMaster.ChallengeLevel,
                cSystem.DatabaseMgr.InitChallengeLevel
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMstChallengeMission>(
                eNextMaster.Challenge,
                cSystem.DatabaseMgr.InitChallenge
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterStationData2>(
                eNextMaster.Station,
                cSystem.DatabaseMgr.InitStation2
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterRouteData>(
                eNextMaster.RouteInfo,
                cSystem.DatabaseMgr.InitRoute
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterEventData>(
                eNextMaster.StationEvent,
                cSystem.DatabaseMgr.InitStationEvent
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterTrainCardData>(
                eNextMaster.Train,
                cSystem.DatabaseMgr.InitTrain
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterAvatarData>(
                eNextMaster.Avator,
                cSystem.DatabaseMgr.MstAvator
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterGachaData>(
                eNextMaster.Gacha,
                cSystem.DatabaseMgr.InitGacha
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterGachaOddsData>(
                eNextMaster.GachaOdds,
                cSystem.DatabaseMgr.InitGachaOdds
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterSerialcodeData>(
                eNextMaster.Serialcode,
                cSystem.DatabaseMgr.InitSerialcodeData
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterItemData>(
                eNextMaster.Item,
                cSystem.DatabaseMgr.InitItemData
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterPresentData>(
                eNextMaster.Present,
                cSystem.DatabaseMgr.InitPresent
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterPresentMessageData>(
                eNextMaster.PresentMessage,
                cSystem.DatabaseMgr.InitPresentMessage
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterAppPurchaseProductData>(
                eNextMaster.AppPurchase,
                cSystem.DatabaseMgr.InitAppPurchase
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterDailyMissionData>(
                eNextMaster.DailyMission,
                cSystem.DatabaseMgr.InitDailyMission
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterNpcUserData>(
                eNextMaster.NpcUser,
                cSystem.DatabaseMgr.InitNPC
                );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterNpcUserDeckData>(
                eNextMaster.NpcDeck,
                cSystem.DatabaseMgr.InitNPCDeck
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterSerifData>(
                eNextMaster.Serif,
                cSystem.DatabaseMgr.InitSerif
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMstMaterials>(
                eNextMaster.Materials,
                cSystem.DatabaseMgr.InitMaterials
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMstStamps>(
                eNextMaster.Stamps,
                cSystem.DatabaseMgr.InitStamps
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterLoginBonusData>(
                eNextMaster.LoginBonus,
                cSystem.DatabaseMgr.InitLoginBonus
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterRankingRewardData>(
                eNextMaster.RankingRewards,
                cSystem.DatabaseMgr.InitRankingRewards
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMstModels>(
                eNextMaster.Models,
                cSystem.DatabaseMgr.InitModels
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterTitleHonor>(
                eNextMaster.TitleHonor,
                cSystem.DatabaseMgr.InitTitleHonor
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterRankMatchRewards>(
                eNextMaster.RankMatchRewards,
                cSystem.DatabaseMgr.InitRankMatchRewards
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterConvertCurrencies>(
                eNextMaster.ConvertCurrencies,
                cSystem.DatabaseMgr.InitConvertCurrencies
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterEventSessions>(
                eNextMaster.EventSessions,
                cSystem.DatabaseMgr.InitEventSessions
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterEventChallengeMissions>(
                eNextMaster.EventChallengeMissions,
                cSystem.DatabaseMgr.InitEventChallengeMissions
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterEventSpecialCards>(
                eNextMaster.EventSpecialCards,
                cSystem.DatabaseMgr.InitEventSpecialCards
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterEffectItems>(
                eNextMaster.EffectItems,
                cSystem.DatabaseMgr.InitEffectItems
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterScenarios>(
                eNextMaster.Scenarios,
                cSystem.DatabaseMgr.InitScenarios
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterChapters>(
                eNextMaster.Chapters,
                cSystem.DatabaseMgr.InitChapters
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterScenarioResouces>(
                eNextMaster.ScenarioResouces,
                cSystem.DatabaseMgr.InitScenarioResouces
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterScoreBoostItem>(
                eNextMaster.ScoreBoostItem,
                cSystem.DatabaseMgr.InitScoreBoostItem
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterChallengeMissionMenus>(
                eNextMaster.ChallengeMissionMenus,
                cSystem.DatabaseMgr.InitChallegeMissionMenus
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterConvertStationMedals>(
                eNextMaster.ConvertStationMedals,
                cSystem.DatabaseMgr.InitConvertStationMedals
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterCardSkills>(
                eNextMaster.CardSkills,
                cSystem.DatabaseMgr.InitCardSkills
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterEventRarities>(
                eNextMaster.EventRarities,
                cSystem.DatabaseMgr.InitEventRarities
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMstCommons>(
                eNextMaster.Commons,
                cSystem.DatabaseMgr.InitCommons
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterEventMissions>(
                eNextMaster.EventMissions,
                cSystem.DatabaseMgr.InitEventMissions
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterPartsShops>(
                eNextMaster.PartsShops,
                cSystem.DatabaseMgr.InitPartsShop
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterHomeLayoutParts>(
                eNextMaster.HomeLayoutParts,
                cSystem.DatabaseMgr.InitHomeRayoutParts
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterHomeLayoutPartsTypes>(
                eNextMaster.HomeLayoutPartsTypes,
                cSystem.DatabaseMgr.InitHomeRayoutPartsTypes
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterCardEvolutions>(
                eNextMaster.CardEvolutions,
                cSystem.DatabaseMgr.InitCardEvolutions
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterSonarGroupPoints>(
                eNextMaster.SonarGroupPoints,
                cSystem.DatabaseMgr.InitSonarGroupPoints
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterSonarGroups>(
                eNextMaster.SonarGroups,
                cSystem.DatabaseMgr.InitSonarGroups
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterSonarMenus>(
                eNextMaster.SonarMenus,
                cSystem.DatabaseMgr.InitSonarMenus
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterSonarPoints>(
                eNextMaster.SonarPoints,
                cSystem.DatabaseMgr.InitSonarPoints
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterEventBaits>(
                eNextMaster.EventBaits,
                cSystem.DatabaseMgr.InitEventBaits
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterSonarEvents>(
                eNextMaster.SonarEvents,
                cSystem.DatabaseMgr.InitSonarEvents
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterTargetItemRarities>(
                eNextMaster.TargetItemRarities,
                cSystem.DatabaseMgr.InitTargetItemRarities
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterChallengeMissionStations>(
                eNextMaster.ChallengeMissionStations,
                cSystem.DatabaseMgr.InitChallengeMissionStations
            );
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterChallengeMissionAreas>(
                eNextMaster.ChallengeMissionAreas,
                cSystem.DatabaseMgr.InitChallengeMissionAreas
            );
            // Trips is the last pairing in the block. A new master is added by repeating this
            // three-part pattern with its own response type, enum entry and handler.
            Action_MasterData_Sub<cServerConnectManager.cReceiveGetMasterTrips>(
                eNextMaster.Trips,
                cSystem.DatabaseMgr.InitTrips
            );
            #endregion
        }); // FsmInit

        // Starts as true and is cleared by the first tracked entry whose flag is still false. The
        // break then ends the scan early, since one unloaded entry is enough to keep waiting.
        bool isAllLoaded = true;
        // Enum.GetValues returns the values sorted by their numeric value, so the scan runs from
        // the lowest entry to the highest.
        foreach (eNextMaster next in Enum.GetValues(typeof(eNextMaster)))
        {
            // None and Transition are not passed to any call above, so their flags are ignored.
            // Without this skip the method would wait on entries that nothing in the block covers.
            if (next == eNextMaster.None || next == eNextMaster.Transition)
                continue;

            // The flag array is indexed by the enum's integer value, so it must be longer than the
            // largest eNextMaster value or this line throws IndexOutOfRangeException. Example: if
            // every flag is set except the one for Trips, the scan passes each earlier entry here
            // and stops at Trips.
            if (m_IsLoadMasterData[(int)next])
                continue;

            isAllLoaded = false;
            break;
        }
        // isAllLoaded is still true here only when every tracked flag was set. With any false flag
        // the method skips this block and returns false.
        if (isAllLoaded)
        {
            // Setting the coroutine id to -1 and resetting m_ConnectInfo clear the loading step's
            // state before the state machine leaves it.
            m_NowCoroutineId = -1;
            m_ConnectInfo.Reset();
            // m_FsmInvokeInit goes back to true before the state change. This is the same value
            // OnDownloadMaster sets before starting its coroutine, so the next state starts with
            // the flag set.
            m_FsmInvokeInit = true;
            Debug.Log("[INFO] マスターが全て読み込めました。");
            // The true return tells the caller that TransitionFSM was called in this pass.
            TransitionFSM("TRANSITION");
            return true;
        }
        // Reached whenever at least one tracked master flag is still false.
        return false;
    }

    /// <summary>
    /// Starts the master download step. It resets the first-load display and check state, then
    /// starts a coroutine on Action_UpdateCheckMasterUpdate.
    /// </summary>
    private void OnDownloadMaster()
    {
        // 初回設定
        m_FirstLoadType = eFirstLoadType.Master;
        // The implicit bool tests skip any display element that is not assigned, so this method
        // works with or without the first-load widgets. The caption shows the label taken from the
        // LabeledEnum attribute on eFirstLoadType.Master.
        if (m_FirstCaption)
            m_FirstCaption.SetMessage(Library.Common.LabeledEnumAttribute.GetLabel(m_FirstLoadType));
        // The elapsed-time text is cleared to an empty string for the new step.
        if (m_FirstDownloadTime) m_FirstDownloadTime.SetMessage(string.Empty);
        // The footer shows the total after a slash: with an UPDATE_MASTER_COUNT of 50, it would
        // read "/50".
        if (m_FirstDownloadCount) m_FirstDownloadCount.__Footer = "/" + UPDATE_MASTER_COUNT;

        // Set before the coroutine starts, so the init block guarded by CheckFsmInvokeInit sees
        // the flag set when this step begins.
        m_FsmInvokeInit = true;
        // Clearing m_CheckedMasterVersion and zeroing the timeout counter keep state from an
        // earlier call from carrying over into this attempt.
        m_CheckedMasterVersion = false;
        m_fTimeOutCount = 0f;
        // The returned id is kept in m_NowCoroutineId. Action_UpdateLoadMasterAll sets it back to
        // -1 once every master is flagged.
        m_NowCoroutineId = PlayCoroutine(Action_UpdateCheckMasterUpdate);
    }
}
