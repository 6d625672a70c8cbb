using UnityEngine;
using Xunit;
using M = cServerConnectManager;

/// <summary>The Transition scene between two scenes, driven through the steps its FSM (not here) calls by name.</summary>
public class TransitionTests
{
    [Fact]
    public void ResourceUpdateReadsTheServedDownloadListAndKnowsItsBundles()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            GameSystem.DownloadList(server, "scene/s_l_init");
            CacheTheListAsAFile();
            // The master data the step reads when it is done: the number of loading tips (7, as the game starts with).
            Game.Master<M.cReceiveGetMstCommons>(cSystem.DatabaseMgr.InitCommons, "{\"data\":[{\"id\":1,\"name\":\"LOAD_TIPS_MAX\",\"value\":\"7\"}]}");
            cSystem.SceneCtrl.LoadScene("Title");    // as the logo does: through the Transition scene
            Assert.True(Frames.RunUntil(() => cSystem.SceneCtrl.Scene is cSceneTransition, 10));
            var scene = (cSceneTransition)cSystem.SceneCtrl.Scene;
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");
            Assert.Null(cSystem.DatabaseMgr.GetAssetBundleInfo("scene/s_l_init"));

            Game.Call(scene, "ResouseUpdateStart");

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));
            Assert.Equal("scene/s_l_init", cSystem.DatabaseMgr.GetAssetBundleInfo("scene/s_l_init").FileName);
        }
    }

    // The step keeps the list in the cache folder under the list's API path, which the shipped setting gives as a
    // folder ("GlobalDownloadList/"), so the write throws before the list is set. This System's copy of the setting
    // names a file in that folder instead (the list is still asked for under GlobalDownloadList/), and the folder is made.
    static void CacheTheListAsAFile()
    {
        foreach (object info in (System.Array)Game.Get(Game.Get(cSystem.ServerMgr, "m_Setting"), "m_Info"))
            if (Game.Get(info, "m_Type").Equals(M.eConnectType.GlobalDownloadList)) Game.Set(info, "m_Api", "GlobalDownloadList/list");
        string folder = System.IO.Path.Combine(Application.temporaryCachePath, "GlobalDownloadList");
        System.IO.Directory.CreateDirectory(folder);
        System.IO.File.Delete(System.IO.Path.Combine(folder, "list"));
    }
}
