/*
 * Tests the daily mission scene, the daily mission clear check, the challenge list and the effect
 * item panel against a local GameServer. Each test boots the game with the server and loads master
 * data through Game.Master. It queues replies with GameSystem.Reply for the connect types the code
 * will request, then calls the scene or component methods directly, in the order their flow would.
 * Row prefabs and list parents are built by hand with Game.Part and written into private fields
 * with Game.Set before a list update runs. Results are read back from saved user data, from the
 * request bodies the server received, and from the texts and active flags of the built rows.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

public class MissionTests
{
    /// <summary>
    /// Mission 1 runs from 2000 to 2999, while mission 2's window closed in 2001, so the first test
    /// expects exactly one master entry, id 1, to be shown.
    /// </summary>
    const string DailyMaster = "{\"data\":[" +
        "{\"id\":1,\"daily_mission_name\":\"Ride\",\"clear_condition_type\":1,\"clear_condition_cost\":3,\"clear_reward_present_id\":7,\"start_at\":\"2000-01-01 00:00:00\",\"end_at\":\"2999-12-31 23:59:59\"}," +
        "{\"id\":2,\"daily_mission_name\":\"Old\",\"clear_condition_type\":1,\"clear_condition_cost\":1,\"clear_reward_present_id\":7,\"start_at\":\"2001-01-01 00:00:00\",\"end_at\":\"2001-01-02 00:00:00\"}]}";

    // Mission 1 is cleared (status 2) with its reward not yet taken; the entry's own id is 5.
    const string DailyInfo = "{\"result\":1,\"code\":1,\"daily_mission_num\":1,\"daily_mission_data\":[" +
        "{\"id\":5,\"daily_mission_id\":1,\"daily_mission_reward_status\":0,\"daily_mission_status\":2,\"daily_mission_value\":3}]}";

    [Fact]
    public void DailyMissionSceneFetchesTheMissionsAndClaimsTheReward()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Game.Master<cServerConnectManager.cReceiveGetMasterDailyMissionData>(cSystem.DatabaseMgr.InitDailyMission, DailyMaster);
            // Both replies are queued before the scene loads, so the info request and the later
            // claim are each answered as soon as they are sent.
            GameSystem.Reply(server, T.DailyMissionInfo, DailyInfo);
            GameSystem.Reply(server, T.DailyMissionReceive, "{\"result\":1,\"code\":1}");
            SceneManager.LoadScene("DailyMission");
            Game.UpdownUI();
            // Two frames let the loaded scene's objects start before the test looks for the scene
            // component.
            Frames.Run(2);
            var scene = UnityEngine.Object.FindObjectOfType<cSceneDailyMission>();

            // This asks the server for DailyMissionInfo; the reply is stored in user data
            // asynchronously, hence the polling Await below.
            scene.Action_Connection();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.DailyMission != null));
            Assert.Equal(3, cSystem.PrefMgr.UserData.DailyMission.Data[0].daily_mission_value);
            // The scene keeps its own list of master entries to show, read here by reflection to
            // check the date filtering.
            var shown = (IList)Game.Get(scene, "m_DailyMissionMaster");
            Assert.Equal(1, ((cServerConnectManager.cDailyMissionData)Assert.Single(shown)).id);

            var row = new GameObject("Row");   // the row prefab and list of the scene (not here)
            foreach (string part in new[] { "New", "Clear", "ItemMask", "Mask" }) Game.Part(row, part);
            foreach (string part in new[] { "Button", "GetButton" }) Game.Part(row, part).AddComponent<Button>();
            row.transform.Find("Button").gameObject.AddComponent<RawImage>();
            Game.Part(row, "ItemImage").AddComponent<RawImage>();
            foreach (string part in new[] { "TextTitle", "TextKind", "TextLowLine" }) Game.Part(row, part).AddComponent<Text>();
            Game.Set(scene, "m_Prefab", row);
            Game.Set(scene, "m_ListEmptyTextObj", new GameObject("Empty"));
            // The update is expected to find this object by its name and parent the new row under
            // it; the assertion below checks for exactly one direct child.
            var list = new GameObject("DailyMissionList");

            scene.DailyMissionListUpdate();

            Transform shownRow = Assert.Single(list.GetComponentsInChildren<Transform>(true), t => t.parent == list.transform);
            // Worked text: value 3 against cost 3 gives "3/3", and end_at "2999-12-31 23:59:59" is
            // shown with slashes as "2999/12/31 23:59:59まで".
            Assert.Equal("達成度 3/3 期日 2999/12/31 23:59:59まで", shownRow.GetComponentInChild<Text>("TextLowLine").text);
            Assert.True(shownRow.Find("Clear").gameObject.activeSelf);
            Assert.True(shownRow.Find("GetButton").gameObject.activeSelf);   // cleared, reward not yet taken: claimable
            // While the claim button is shown, the other button stays hidden.
            Assert.False(shownRow.Find("Button").gameObject.activeSelf);

            // Sends the claim for the claimable row; the reply queued earlier answers it.
            scene.Action_ConnectionReceive();

            Assert.True(GameSystem.Await(() => GameSystem.Asked(server, T.DailyMissionReceive)));
            JsonData sent = GameSystem.Sent(server, T.DailyMissionReceive);
            // The claim carries the user id 42 and the entry's own id 5 from DailyInfo, not the
            // master id 1.
            Assert.Equal(42, (int)sent["user_id"]);
            Assert.Equal(5, (int)sent["id"]);
        }
    }

    [Fact]
    public void DailyMissionClearIsReportedOnceWhenTheSavedProgressReachesTheCost()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Game.Master<cServerConnectManager.cReceiveGetMasterDailyMissionData>(cSystem.DatabaseMgr.InitDailyMission, DailyMaster);
            // Progress goes straight into user data with no server round trip, so the clear check
            // only compares stored progress with the master cost.
            cSystem.PrefMgr.UserData.InitDailyMissionData(JsonMapper.ToObject<cServerConnectManager.cReceiveDailyMissionInfo>(DailyInfo));

            Assert.False(cSystem.IsDailyMissionClear());   // first sight of mission 1: progress starts at 0
            Assert.True(cSystem.IsDailyMissionClear());    // the saved value 3 reaches the cost 3
            Assert.False(cSystem.IsDailyMissionClear());   // reported once only
        }
    }

    // A challenge list with the row prefab it is given in its scene.
    static cChallengeList ChallengeListWithItsRowPrefab()
    {
        // Child names and nesting must match the paths the list reads, such as
        // "Mission/MissionNum" two levels down.
        var row = new GameObject("Row");
        Game.Part(row, "MissionName").AddComponent<Text>();
        Game.Part(Game.Part(row, "Mission"), "MissionNum").AddComponent<Text>();
        Game.Part(row, "States");
        Game.Part(row, "MissionLevel").AddComponent<Image>();
        var list = new GameObject("List").AddComponent<cChallengeList>();
        // The list builds its rows from this prefab, set by reflection.
        Game.Set(list, "PFB_Mission", row);
        return list;
    }

    [Fact]
    public void ChallengeListFetchesTheRecordsAndListsEveryClearedLevelAndTheNextOne()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            // Three levels, with level 1 holding two missions and levels 2 and 3 one each (see the
            // mission master below).
            Game.Master<cServerConnectManager.cReceiveGetMstChallengeMissionLevels>(cSystem.DatabaseMgr.InitChallengeLevel, "{\"data\":[" +
                "{\"id\":1,\"challenge_mission_level\":1,\"challenge_mission_name\":\"L1\"},{\"id\":2,\"challenge_mission_level\":2,\"challenge_mission_name\":\"L2\"}," +
                "{\"id\":3,\"challenge_mission_level\":3,\"challenge_mission_name\":\"L3\"}]}");
            Game.Master<cServerConnectManager.cReceiveGetMstChallengeMission>(cSystem.DatabaseMgr.InitChallenge, "{\"data\":[" +
                "{\"id\":1,\"challenge_mission_level_id\":1,\"challenge_mission_id\":1},{\"id\":2,\"challenge_mission_level_id\":1,\"challenge_mission_id\":2}," +
                "{\"id\":3,\"challenge_mission_level_id\":2,\"challenge_mission_id\":1},{\"id\":4,\"challenge_mission_level_id\":3,\"challenge_mission_id\":1}]}");
            // Levels 1 and 2 are cleared; level 3 (master id 4) is next.
            GameSystem.Reply(server, T.GetChallengeMissionInfo, "{\"result\":1,\"code\":1,\"challenge_mission_num\":3,\"challenge_mission_data\":[" +
                "{\"challenge_mission_id\":1,\"challenge_mission_level_id\":1,\"challenge_mission_status\":2},{\"challenge_mission_id\":2,\"challenge_mission_level_id\":1,\"challenge_mission_status\":2}," +
                "{\"challenge_mission_id\":1,\"challenge_mission_level_id\":2,\"challenge_mission_status\":2}]}");
            SceneManager.LoadScene("ChallengeList");
            Game.UpdownUI();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.GameData.ChallengeInfo != null));
            // The info request path ends with the user id 42 appended to the API path.
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetChallengeMissionInfo) + "42");

            cChallengeList list = ChallengeListWithItsRowPrefab();

            list.ChallengeList();

            var shown = new System.Collections.Generic.List<string>();
            // Each row is named after its level number, followed by the level name and its
            // cleared/total count.
            foreach (Transform t in list.transform) shown.Add(t.name + " " + t.GetComponentInChild<Text>("MissionName").text + " " + t.GetComponentInChild<Text>("Mission/MissionNum").text);
            // Worked counts: level 3 has 0 of 1 cleared, level 2 has 1 of 1, level 1 has 2 of 2.
            // Counts are padded to two digits, and the highest level comes first.
            Assert.Equal(new[] { "3 L3 00/01", "2 L2 01/01", "1 L1 02/02" }, shown);
        }
    }

    [Fact]
    public void ChallengeListOfANewPlayerWithNoRecordsListsTheFirstLevel()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Game.Master<cServerConnectManager.cReceiveGetMstChallengeMissionLevels>(cSystem.DatabaseMgr.InitChallengeLevel, "{\"data\":[" +
                "{\"id\":1,\"challenge_mission_level\":1,\"challenge_mission_name\":\"L1\"}]}");
            Game.Master<cServerConnectManager.cReceiveGetMstChallengeMission>(cSystem.DatabaseMgr.InitChallenge, "{\"data\":[" +
                "{\"id\":1,\"challenge_mission_level_id\":1,\"challenge_mission_id\":1}]}");
            // An empty record list is loaded directly, as for a player who has cleared nothing.
            cSystem.PrefMgr.GameData.InitChallengeList(JsonMapper.ToObject<cServerConnectManager.cReceiveGetChallengeMissionInfo>(
                "{\"result\":1,\"code\":1,\"challenge_mission_num\":0,\"challenge_mission_data\":[]}"));

            cChallengeList list = ChallengeListWithItsRowPrefab();

            list.ChallengeList();

            Transform shown = Assert.Single(list.GetComponentsInChildren<Transform>(true), t => t.parent == list.transform);
            // With no records, only level 1 is listed, with none of its one mission cleared.
            Assert.Equal("L1 00/01", shown.GetComponentInChild<Text>("MissionName").text + " " + shown.GetComponentInChild<Text>("Mission/MissionNum").text);
        }
    }

    [Fact]
    public void TheItemPanelOfAMissionWithNoEffectItemValueSetsUpWithoutItems()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            // The challenge list opens the panel for it: its effect value is not "0".
            VELDANIA.MstMission = JsonMapper.ToObject<cServerConnectManager.cChallengeMissionData>(
                "{\"effect_item_condition_value\":\"\",\"score_boost_item_condition_value\":\"0\"}");
            // Adding the panel to an inactive object keeps Unity from running its Awake and Start,
            // so only SetEffectItem acts on it.
            var go = new GameObject("EffectItem");
            go.SetActive(false);
            var panel = go.AddComponent<cEffectItem>();

            panel.SetEffectItem();

            // An empty effect value leaves both item id slots at zero.
            Assert.Equal(new int[2], (int[])Game.Get(panel, "m_ItemIds"));
        }
    }
}
