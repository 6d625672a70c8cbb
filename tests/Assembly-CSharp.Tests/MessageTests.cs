using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

/// <summary>The Message scene (the player's own notice at the start) and the Maintenance scene.</summary>
public class MessageTests
{
    // The Message scene for the player logged in with this reply, with its title, text and OK button; its Start run.
    static Button Message(string login, out Text title, out Text text)
    {
        cSystem.PrefMgr.UserData.InitLoginData(JsonMapper.ToObject<cServerConnectManager.cReceiveUserLogin>(login));
        SceneManager.LoadScene("Message");
        var scene = Object.FindObjectOfType<cSceneMessage>();
        title = Game.Set(scene, "m_txTitle", new GameObject("Title").AddComponent<Text>());
        text = Game.Set(scene, "m_txMessage", new GameObject("Message").AddComponent<Text>());
        var ok = Game.Set(scene, "m_btnOK", new GameObject("OK").AddComponent<Button>());
        Frames.Run(1);
        return ok;
    }

    // A locked account: the lock and the server's text are shown, the notice is not kept as seen, OK goes to the title.
    [Fact]
    public void ALockedAccountShowsTheLockAndGoesBackToTheTitle()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Text title, text;
            Button ok = Message("{\"user_id\":42,\"user_state\":-1,\"notice_id\":3,\"notice\":\"Locked\"}", out title, out text);

            Assert.Equal("アカウントロック", title.text);
            Assert.Equal("Locked", text.text);
            Assert.Equal(0, PlayerPrefsWrapper.GetInt("message_idx", 0));

            ok.onClick.Invoke();
            Assert.NotNull(Object.FindObjectOfType<cSceneTitle>());
            Assert.Equal("Title", cSystem.SceneCtrl.NextSceneName);
        }
    }

    // A notice: it is kept as seen (message_idx, so the title does not show it again) and OK goes to Main.
    [Fact]
    public void ANoticeIsKeptAsSeenAndGoesToMain()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            PlayerPrefsWrapper.SetInt("message_idx", 4);
            Text title, text;
            Button ok = Message("{\"user_id\":42,\"user_state\":1,\"notice_id\":5,\"notice\":\"Hello\"}", out title, out text);

            Assert.Equal("お知らせ", title.text);
            Assert.Equal("Hello", text.text);
            Assert.Equal(5, PlayerPrefsWrapper.GetInt("message_idx", 0));

            ok.onClick.Invoke();
            Assert.True(Frames.RunUntil(() => cSystem.SceneCtrl.Scene is cSceneTransition, 10));
            Assert.Equal("Main", cSystem.SceneCtrl.NextSceneName);
        }
    }

    // The server answers the title's news with the maintenance code (MAINTENANCE_SERVER_CODE, 10001 in the settings):
    // the Maintenance scene loads and shows the server's text; its logo button goes to the Logo scene.
    [Fact]
    public void TheMaintenanceCodeLoadsMaintenanceWithTheServersText()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            GameSystem.Reply(server, T.GetNewsInfo, "{\"result\":1,\"code\":10001,\"message\":\"Back at 15:00\"}");
            cSceneTitle title = TitleTests.Title();

            title.Action_GetNews();

            Assert.True(GameSystem.Await(() => cSystem.SceneCtrl.Scene is cSceneMaintenance));
            var scene = (cSceneMaintenance)cSystem.SceneCtrl.Scene;
            var body = new GameObject("Body");
            var text = body.AddComponent<Text>();
            Game.Set(scene, "m_Body", body.AddComponent<cText>());
            Game.Call(scene, "OnInitialize");
            Assert.Equal("Back at 15:00", text.text);

            Game.Call(scene, "OnToLogo");
            Assert.NotNull(Object.FindObjectOfType<cSceneLogo>());
            Assert.Equal("Logo", cSystem.SceneCtrl.NextSceneName);
        }
    }
}
