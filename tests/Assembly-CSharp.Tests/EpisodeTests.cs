using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

/// <summary>The story list and the challenge list: starting the chosen episode (each scene has its own code for it).</summary>
public class EpisodeTests : System.IDisposable
{
    // The episode state is the game's own static state: a test leaves none behind.
    public void Dispose() { VELDANIA.ResetMission(); STORY.RESET(); STORY.READ_DATA = null; }

    // Episode 2 of level 100001 costs 8 stamina and has scenario 5 before it; the player has 5 of 30 stamina.
    static TScene OpenList<TScene>(GameServer server, string sceneName) where TScene : cScene
    {
        Game.Boot(server);
        cSystem.PrefMgr.UserData.Basic.Stamina = 5;
        cSystem.PrefMgr.UserData.Basic.StaminaMax = 30;
        Game.Master<M.cReceiveGetMstChallengeMission>(cSystem.DatabaseMgr.InitChallenge,
            "{\"data\":[{\"id\":1,\"challenge_mission_level_id\":100001,\"challenge_mission_id\":2,\"mission_stamina\":8,\"before_scenario_id\":5}]}");
        Game.Master<M.cReceiveGetMasterScenarios>(cSystem.DatabaseMgr.InitScenarios, "{\"data\":[{\"id\":5,\"script_file_name\":\"s005\"}]}");
        GameSystem.Reply(server, T.GetChallengeMissionInfo, "{\"result\":1,\"code\":1,\"challenge_mission_num\":0,\"challenge_mission_data\":[]}");
        GameSystem.Reply(server, T.StartChallengeMissionInfo, "{\"result\":1,\"code\":1,\"stamina\":2,\"stamina_end_time\":\"2024-05-01 13:00:00\"}");
        SceneManager.LoadScene(sceneName);
        Game.UpdownUI();
        return Object.FindObjectOfType<TScene>();
    }

    // The FSM (not here): "TRANSITION" once the list's data is in, "Started" once the episode has started.
    static PlayMakerFSM Fsm(cScene scene)
    {
        PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");
        fsm.Fsm.AddState("Started");
        fsm.Fsm.GetState("TRANSITION").AddTransition("TRANSITION", "Started");
        return fsm;
    }

    // Too little stamina sends nothing; with enough the start is sent, the server's stamina taken and the FSM goes on.
    static void StartEpisode(GameServer server, cScene scene, PlayMakerFSM fsm)
    {
        Game.Call(scene, "Action_ToChallengeStart");
        Assert.False(GameSystem.Await(() => GameSystem.Asked(server, T.StartChallengeMissionInfo), 1));
        Assert.Equal(5, cSystem.PrefMgr.UserData.Basic.Stamina);

        cSystem.PrefMgr.UserData.Basic.Stamina = 10;
        Game.Call(scene, "Action_ToChallengeStart");

        Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "Started"));
        JsonData sent = GameSystem.Sent(server, T.StartChallengeMissionInfo);
        Assert.Equal(42, (int)sent["user_id"]);
        Assert.Equal(100001, (int)sent["challenge_mission_level_id"]);
        Assert.Equal(2, (int)sent["challenge_mission_id"]);
        Assert.Equal(2, cSystem.PrefMgr.UserData.Basic.Stamina);
    }

    [Fact]
    public void StoryListStartsTheEpisodeOnEnoughStaminaAndPlaysItsUnreadStoryFirst()
    {
        using (var server = new GameServer())
        {
            GameSystem.Reply(server, T.GetStoryInfo, "{\"result\":1,\"code\":1,\"scenario_num\":1,\"scenario_id_list\":[4]}");
            var scene = OpenList<cSceneStoryList>(server, "StoryList");
            PlayMakerFSM fsm = Fsm(scene);
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));   // the challenge info, then the read stories
            // The episode the player chose on the list (its chapter and episode buttons).
            Game.Set(scene, "chapter_num", 100001);
            Game.Set(scene, "episode_num", 2);

            StartEpisode(server, scene, fsm);

            scene.OnSceneChangeMainGame();
            Assert.True(Frames.RunUntil(() => Object.FindObjectOfType<cSceneStory>() != null, 5));
            Assert.Equal("s005", STORY.SCRIPT_FILE_NAME);
            Assert.Equal("Maingame", STORY.NEXT_SCENE);
        }
    }

    [Fact]
    public void ChallengeListStartsTheEpisodeOnEnoughStaminaAndLoadsTheGameWhenItsStoryIsRead()
    {
        using (var server = new GameServer())
        {
            var scene = OpenList<cSceneChallengeList>(server, "ChallengeList");
            PlayMakerFSM fsm = Fsm(scene);
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));   // the challenge info
            // The stories read, as the home screen fetched them; the episode the player chose on the list.
            STORY.READ_DATA = JsonMapper.ToObject<M.cReceiveGetStoryInfo>("{\"scenario_num\":2,\"scenario_id_list\":[4,5]}");
            Game.Set(scene, "challengelevel_num", 100001);
            Game.Set(scene, "challengemission_num", 2);

            StartEpisode(server, scene, fsm);

            scene.OnSceneChangeMainGame();
            Assert.Equal("Maingame", cSystem.SceneCtrl.NextSceneName);
            Assert.True(Frames.RunUntil(() => Object.FindObjectOfType<cSceneTransition>() != null, 5));
            Assert.Null(Object.FindObjectOfType<cSceneStory>());
        }
    }
}
