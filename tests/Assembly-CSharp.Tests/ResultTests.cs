using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

/// <summary>
/// The Result scene after a challenge mission, driven through the steps its FSM (not here) calls by name, with the
/// scene parts those steps reach for.
/// </summary>
public class ResultTests : System.IDisposable
{
    const string Items = "{\"data\":[{\"id\":1,\"item_type\":1,\"item_name\":\"Coin\",\"item_icon\":1},{\"id\":3,\"item_type\":3,\"item_name\":\"Ticket\",\"item_icon\":3}]}";
    // Mission 1-1, whose three sub-goals each give present 1 (100 coins).
    const string Mission = "{\"data\":[{\"id\":1,\"challenge_mission_level_id\":1,\"challenge_mission_id\":1,\"challenge_mission_title\":\"A to C\"," +
        "\"sub_clear_reward_present_id_1\":1,\"sub_clear_reward_present_id_2\":1,\"sub_clear_reward_present_id_3\":1}]}";
    // The server's reply to the match's end: 300 coins for the clear and 2 tickets dropped.
    const string Reward = "{\"result\":1,\"leveled_up\":0,\"user_data\":{\"user_rank\":5,\"mileage\":100,\"next_mileage\":50,\"coin\":1300}," +
        "\"clear_reward_data\":[{\"item_type\":1,\"item_id\":1,\"item_num\":300}],\"drop_reward_data\":[{\"item_type\":3,\"item_id\":3,\"item_num\":2}]}";
    const string Slots = "reward_bonus/panel/list/item/item_list_all/item_base_";

    // The match's and the music's state are the game's own static state: a test leaves none behind.
    public void Dispose() { VELDANIA.ResetMission(); cSystem.now_bgm_type = cSystem.eBgmType.None; }

    // The game booted as user 42, with the masters of the items, the present and mission 1-1 that the scene shows.
    static void BootedGameWithTheMasters(GameServer server)
    {
        Game.Boot(server);
        GameSystem.KnowBundles(server, "scene/s_l_init");
        Game.Master<M.cReceiveGetMasterItemData>(cSystem.DatabaseMgr.InitItemData, Items);
        Game.Master<M.cReceiveGetMasterPresentData>(cSystem.DatabaseMgr.InitPresent, "{\"data\":[{\"id\":1,\"item_type\":1,\"item_id\":1,\"item_quantity\":100}]}");
        Game.Master<M.cReceiveGetMstChallengeMission>(cSystem.DatabaseMgr.InitChallenge, Mission);
    }

    [Fact]
    public void ResultShowsTheScoreRankAndRewardsOfAFinishedMatch()
    {
        using (var server = new GameServer())
        {
            BootedGameWithTheMasters(server);
            // The match as the board game leaves it: the player (user 42) second in seat, first with 120 points.
            var game = cSystem.PrefMgr.GameData;
            game.QuestInfo = new cPreferenceManager.cGameDataInfo.cQuestStartInfo { ChallengeLevel = 1, ChallengeNum = 1 };
            game.PlayerInfo = ick.Ary.New<cPreferenceManager.cGameDataInfo.cPlayerInfo>(2);
            game.PlayerInfo[0].Status.GameRanking = 1;
            game.PlayerInfo[1].Status.user_id = 42;
            game.PlayerInfo[1].Status.Coin = 120;
            VELDANIA.RewardMission = JsonMapper.ToObject<M.cReceiveEndChallengeMissionInfo>(Reward);
            GameSystem.Reply(server, T.GetFriendInfo, "{\"result\":1,\"friend_num\":0,\"friend_data\":[]}");
            GameSystem.Reply(server, T.GetUserWeekHistory, "{\"result\":1}");
            GameSystem.Reply(server, T.GetChallengeMissionInfo, "{\"result\":1,\"challenge_mission_num\":0,\"challenge_mission_data\":[]}");

            SceneManager.LoadScene("Result");
            var scene = Object.FindObjectOfType<cSceneResult>();
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");
            GameObject board = Board(scene);
            Frames.Run(1);                          // its Start

            scene.Action_ToGetFriend();             // friends, the week's history, the missions: then on
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));
            scene.setClearData();
            Game.Call(scene, "StartRewardItem");
            Assert.True(GameSystem.Await(() => board.transform.Find(Slots + "01").gameObject.activeSelf));

            Assert.Equal("1位", Shown(board, "travel_memory/rank/text_rank"));
            Assert.Equal("120", Shown(board, "travel_memory/coin/result_num_01"));
            Assert.Equal("x300", Shown(board, Slots + "00/item_about_frame/item_num"));
            Assert.Equal("x2", Shown(board, Slots + "01/item_about_frame/item_num"));
            Assert.True(board.transform.Find(Slots + "00").gameObject.activeSelf);
            Assert.False(board.transform.Find(Slots + "02").gameObject.activeSelf);
        }
    }

    /// <summary>The Result scene after the board game's end with this reply, its start run and its data set.</summary>
    static GameObject Finished(GameServer server, string reward, out cSceneResult scene)
    {
        BootedGameWithTheMasters(server);
        var game = cSystem.PrefMgr.GameData;
        game.QuestInfo = new cPreferenceManager.cGameDataInfo.cQuestStartInfo { ChallengeLevel = 1, ChallengeNum = 1 };
        game.PlayerInfo = ick.Ary.New<cPreferenceManager.cGameDataInfo.cPlayerInfo>(1);
        game.PlayerInfo[0].Status.user_id = 42;
        VELDANIA.RewardMission = JsonMapper.ToObject<M.cReceiveEndChallengeMissionInfo>(reward);
        SceneManager.LoadScene("Result");
        scene = Object.FindObjectOfType<cSceneResult>();
        Game.Fsm(scene, "TRANSITION");
        GameObject board = Board(scene);
        Frames.Run(1);                          // its Start
        Game.Set(scene, "m_pChallengeMissionInfo", JsonMapper.ToObject<M.cReceiveGetChallengeMissionInfo>("{\"challenge_mission_data\":[]}"));
        scene.setClearData();
        return board;
    }

    // 20 coin rewards for the clear and 1 ticket dropped: the 20 slots hold the first 20, and the rest is left out.
    [Fact]
    public void RewardsBeyondTheTwentySlotsAreLeftOut()
    {
        using (var server = new GameServer())
        {
            string coins = string.Join(",", Enumerable.Range(1, 20).Select(n => "{\"item_type\":1,\"item_id\":1,\"item_num\":" + n + "}"));
            GameObject board = Finished(server, "{\"result\":1,\"leveled_up\":0,\"user_data\":{\"mileage\":100,\"next_mileage\":50}," +
                "\"clear_reward_data\":[" + coins + "],\"drop_reward_data\":[{\"item_type\":3,\"item_id\":3,\"item_num\":2}]}", out cSceneResult scene);

            Assert.Equal(20, (int)Game.Get(scene, "m_DrawItemNum"));
            Assert.Equal("x20", Shown(board, Slots + "19/item_about_frame/item_num"));
        }
    }

    // No level-up: the mileage bar fills to the mission's 100 of the 150 to the next rank.
    [Fact]
    public void MileageGaugeFillsToTheMissionMileage()
    {
        using (var server = new GameServer())
        {
            GameObject board = Finished(server, Reward, out cSceneResult scene);
            Transform bar = Game.Part(Game.Part(board.transform.Find("travel_memory").gameObject, "meter_base"), "meter_inbase").transform;

            scene.StartMileageGauge();

            Assert.True(Frames.RunUntil(() => (int)Game.Get(scene, "m_MileageState") == 0));
            Assert.Equal(100f / 150f, bar.localScale.x, 3);
        }
    }

    // The scene objects the steps reach for: the object "Result" that its start finds by name, the single-play board
    // with its mission title, travel memory and 20 reward slots, its rank stamp, and the mission's sub-goal texts.
    static GameObject Board(cSceneResult scene)
    {
        new GameObject("Result");
        var paths = new[] { "title/mission_title_num", "title/mission_title_text", "travel_memory/rank/text_rank",
            "travel_memory/coin/result_num_01", "travel_memory/result_text_03/result_text_04" };
        var slots = Enumerable.Range(0, 20).SelectMany(i => new[] { "item_about_frame/item_num", "item_title/item_title_01",
            "item_title/item_title_02", "item_title/item_title_03", "item_title/item_title_04" }.Select(p => Slots + i.ToString("D2") + "/" + p));
        GameObject board = Game.Set(scene, "m_single_obj", Game.Objects(paths.Concat(slots).ToArray()));
        for (int i = 0; i < 20; i++) Game.Part(board.transform.Find(Slots + i.ToString("D2")).gameObject, "item_01").AddComponent<RawImage>();
        Game.Set(scene, "m_travel_memory_stamp", new GameObject("Stamp").AddComponent<RawImage>());
        foreach (string n in new[] { "1", "2", "3" })
        {
            Game.Set(scene, "m_mission_text" + n, new GameObject("Text").AddComponent<Text>());
            Game.Set(scene, "m_mission_item_text_0" + n, new GameObject("Text").AddComponent<Text>());
            Game.Set(scene, "m_mission_item_img_0" + n, new GameObject("Image").AddComponent<RawImage>());
        }
        return board;
    }

    static string Shown(GameObject board, string path) { return board.transform.Find(path).GetComponent<Text>().text; }
}
