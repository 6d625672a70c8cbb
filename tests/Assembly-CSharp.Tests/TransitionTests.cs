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
}
