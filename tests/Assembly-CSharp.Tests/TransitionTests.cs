using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

/// <summary>The Transition scene between two scenes, driven through the steps its FSM (not here) calls by name.</summary>
public class TransitionTests
{
    // The scene's FSM (a scene object): the route its Start sends leads to the first state, each TRANSITION to the next.
    static PlayMakerFSM Route(cSceneTransition scene, string route, params string[] steps)
    {
        PlayMakerFSM fsm = Game.Fsm(scene, route);
        string from = route;
        foreach (string step in steps) { fsm.Fsm.AddState(step); fsm.Fsm.GetState(from).AddTransition("TRANSITION", step); from = step; }
        return fsm;
    }

    static cSceneTransition EnterTransition()
    {
        Assert.True(Frames.RunUntil(() => cSystem.SceneCtrl.Scene is cSceneTransition, 10));
        return (cSceneTransition)cSystem.SceneCtrl.Scene;
    }

    [Fact]
    public void ResourceUpdateReadsTheServedDownloadListAndKnowsItsBundles()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            GameSystem.DownloadList(server, "scene/s_l_init");
            // The master data the step reads when it is done: the number of loading tips (7, as the game starts with).
            Game.Master<M.cReceiveGetMstCommons>(cSystem.DatabaseMgr.InitCommons, "{\"data\":[{\"id\":1,\"name\":\"LOAD_TIPS_MAX\",\"value\":\"7\"}]}");
            cSystem.SceneCtrl.LoadScene("Title");    // as the logo does: through the Transition scene
            cSceneTransition scene = EnterTransition();
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");
            Assert.Null(cSystem.DatabaseMgr.GetAssetBundleInfo("scene/s_l_init"));

            Game.Call(scene, "ResouseUpdateStart");

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));
            Assert.Equal("scene/s_l_init", cSystem.DatabaseMgr.GetAssetBundleInfo("scene/s_l_init").FileName);
        }
    }

    // The first start: the logo goes to the title through the Transition scene, which downloads every master table (each
    // kept in a cache file of its own and read back into the database), logs the player in and fetches the user, the
    // decks and the cards, then loads the title.
    [Fact]
    public void FirstStartDownloadsTheMastersLogsInAndLoadsTheTitle()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            string cache = cIOManager.GetDirectory(cIOManager.eDirectory.Cache);
            var files = Resources.Load<cExcelData_MasterFileName>("Settings/MasterFileName").param.Select(p => cache + p.file_name + ".bytes").ToList();
            files.ForEach(File.Delete);   // a new install has none
            server.On("GetMst", GameSystem.Encrypted("{\"result\":1,\"code\":1,\"data\":[]}"));
            GameSystem.Reply(server, T.GetMstCommons, "{\"result\":1,\"code\":1,\"data\":[{\"id\":1,\"name\":\"LOAD_TIPS_MAX\",\"value\":\"5\"}]}");
            GameSystem.Reply(server, T.GlobalAppVersion, "{\"Android\":{\"Latest\":\"1.0\",\"Demand\":\"1.0\"},\"iOS\":{},\"Master\":{\"Commons\":1}}");
            GameSystem.Reply(server, T.UserLogin, "{\"result\":1,\"code\":1,\"user_id\":42,\"progress_num\":99}");
            GameSystem.Reply(server, T.GetUserInfo, "{\"result\":1,\"code\":1,\"user_data\":{\"user_id\":42,\"nickname\":\"Ann\"}}");
            GameSystem.Reply(server, T.GetDeckInfo, "{\"result\":1,\"deck_data_num\":1,\"deck_data\":[{\"deck_id\":1,\"train_card_ids\":[11,0,0,0,0]}]}");
            GameSystem.Reply(server, T.GetCard, "{\"result\":1,\"train_card_num\":1,\"train_card_data\":[{\"user_train_card_id\":11,\"train_card_id\":3}]}");
            cSystem.ServerMgr.Connect_GlobalAppVersion(Object.FindObjectOfType<cSystem>());   // as the first scene's Start does
            SceneManager.LoadScene("Logo");
            Assert.True(GameSystem.Await(() => cSystem.m_DomainDone));

            Object.FindObjectOfType<cSceneLogo>().OnChangeScene_Login();
            cSceneTransition scene = EnterTransition();
            Game.Set(scene, "m_Loading", new GameObject("Loading").AddComponent<cTransitionLoading>());
            PlayMakerFSM fsm = Route(scene, "TO_LOGIN", "DownloadMaster", "InitDataBase", "Login", "Loading", "Transition");
            Frames.Run(1);
            Assert.Equal("TO_LOGIN", fsm.ActiveStateName);

            scene.OnToLogin();
            Game.Call(scene, "OnDownloadMaster");
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "InitDataBase", 20));
            // Each table the step asked for is kept in a file of its own.
            Assert.Equal(server.Requests.Count(r => r.Path.StartsWith("GetMst")), files.Distinct().Count(File.Exists));
            Game.Call(scene, "SetMasterUpdateStart");
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "Login", 20));
            Assert.Equal("5", cSystem.DatabaseMgr.GetMstCommons("LOAD_TIPS_MAX").value);
            scene.Action_ToLogin();
            // The chain ends in "Loading"; the scene's loading bar then loads the title and, when full, moves on to the
            // state that calls Transition.
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "Transition"));
            scene.Transition();

            Assert.True(GameSystem.Await(() => cSystem.SceneCtrl.Scene is cSceneTitle));
            Assert.Equal(42, cSystem.PrefMgr.UserData.Login.UserId);
            Assert.Equal("Ann", cSystem.PrefMgr.UserData.Basic.Name);
            Assert.Equal(11, cSystem.PrefMgr.UserData.Deck.DeckSaveData[0].train_card_ids[0]);
            Assert.Equal(3, cSystem.PrefMgr.UserData.UserCard.Data[0].train_card_id);
        }
    }

    // A later start with every table kept: the overall master version is the same, but one table (Cards) is newer on the
    // server. That table is asked for again, and the step waits for its reply and keeps it before it moves on.
    [Fact]
    public void ANewerTableWithItsFileKeptIsFetchedAndKeptBeforeTheStepMovesOn()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            string cache = cIOManager.GetDirectory(cIOManager.eDirectory.Cache);
            var files = Resources.Load<cExcelData_MasterFileName>("Settings/MasterFileName").param.Select(p => cache + p.file_name + ".bytes").Distinct().ToList();
            files.ForEach(f => File.WriteAllBytes(f, new byte[0]));   // every table kept from an earlier start
            try
            {
                server.On("GetMst", GameSystem.Encrypted("{\"result\":1,\"code\":1,\"data\":[]}"));
                GameSystem.Reply(server, T.GlobalAppVersion, "{\"Android\":{\"Latest\":\"1.0\",\"Demand\":\"1.0\"},\"iOS\":{},\"Master\":{\"Commons\":5,\"Cards\":4}}");
                cSystem.ServerMgr.Connect_GlobalAppVersion(Object.FindObjectOfType<cSystem>());
                SceneManager.LoadScene("Logo");
                Assert.True(GameSystem.Await(() => cSystem.m_DomainDone));
                Assert.True(GameSystem.Await(() => cSystem.PrefMgr.IsLoadedSaveData, 5));
                cSystem.PrefMgr.SaveData.AppVersion = LitJson.JsonMapper.ToObject<M.cReceiveVersions>("{\"Android\":{},\"iOS\":{},\"Master\":{\"Commons\":5,\"Cards\":3}}");

                Object.FindObjectOfType<cSceneLogo>().OnChangeScene_Login();
                cSceneTransition scene = EnterTransition();
                PlayMakerFSM fsm = Route(scene, "TO_LOGIN", "DownloadMaster", "InitDataBase");
                Frames.Run(1);
                scene.OnToLogin();
                Game.Call(scene, "OnDownloadMaster");

                Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "InitDataBase", 20));
                Assert.Equal(new[] { GameSystem.Api(T.GetMstCards) }, server.Requests.Where(r => r.Path.StartsWith("GetMst")).Select(r => r.Path));
                Assert.Single(files, f => new FileInfo(f).Length > 0);   // the Cards reply, kept
            }
            finally { files.ForEach(File.Delete); }
        }
    }

    // Title to Main for a player past the tutorial: the tutorial check marks every tutorial done, the login bonus of version 1 (from the
    // Commons master) is asked for the player; with none to receive today Main is loaded.
    [Fact]
    public void TitleGoesToMainThroughTheTutorialCheckAndTheLoginBonus()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            GameSystem.LogIn(42);
            Game.Master<M.cReceiveGetMstCommons>(cSystem.DatabaseMgr.InitCommons, "{\"data\":[{\"id\":1,\"name\":\"LOGIN_BONUS_VERSION\",\"value\":\"1\"}]}");
            GameSystem.Reply(server, T.GetLoginBonusInfo, "{\"result\":1,\"code\":1,\"login_bonus_id\":0}");
            cSystem.SceneCtrl.LoadLevel("Title");
            Frames.Run(1);

            Object.FindObjectOfType<cSceneTitle>().OnChangeScene_Main();
            cSceneTransition scene = EnterTransition();
            PlayMakerFSM fsm = Route(scene, "TO_UPDATE", "TutorialCheck", "LoginBonus", "Loading");
            Frames.Run(1);
            Assert.Equal("TO_UPDATE", fsm.ActiveStateName);

            scene.OnToUpdate();
            scene.TutorialCheck();
            Assert.Equal("LoginBonus", fsm.ActiveStateName);
            Assert.True(cSystem.PrefMgr.SaveData.IsTutorialFinished(Library.Common.cnxDefine.eTutorialType.TutorialFinish));
            scene.Action_GetLoginBonus();

            Assert.True(GameSystem.Await(() => cSystem.SceneCtrl.Scene is cSceneMain));
            Assert.Equal("Loading", fsm.ActiveStateName);
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetLoginBonusInfo) + "42");
        }
    }
}
