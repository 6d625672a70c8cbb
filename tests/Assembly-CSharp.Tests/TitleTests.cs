using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

public class TitleTests
{
    static InputField Input(string text)
    {
        var field = new GameObject("InputField").AddComponent<InputField>();
        field.text = text;
        return field;
    }

    static int Count(GameServer server, T type) { return server.Requests.Count(r => r.Path.StartsWith(GameSystem.Api(type))); }

    // The title scene with the parts its Start and Update use (the version text, the train); its first frame run.
    internal static cSceneTitle Title()
    {
        SceneManager.LoadScene("Title");
        var scene = Object.FindObjectOfType<cSceneTitle>();
        Game.Set(scene, "m_version", new GameObject("version").AddComponent<Text>());
        Game.Set(scene, "train_b", new GameObject("train_b"));
        Frames.Run(1);
        return scene;
    }

    // The data takeover: the server refuses the code (37001, a server error), the player goes back to the input (SWITCH_1)
    // and tries again; the second try sends one UserChange and goes on (SWITCH_2).
    [Fact]
    public void ARefusedTakeoverCodeGoesBackToTheInputAndTheNextTrySendsOneRequest()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            int tries = 0;
            server.On(GameSystem.Api(T.UserChange), r => GameSystem.Encrypted(++tries == 1
                ? "{\"result\":1,\"code\":37001,\"message\":\"wrong code\"}"
                : "{\"result\":1,\"code\":1,\"user_id\":42}"));
            var scene = Title();
            Game.Set(scene, "m_PassWord", Input("CODE1234"));
            Game.Set(scene, "m_PassWordReSet", Input("pass"));
            PlayMakerFSM fsm = Game.Fsm(scene, "SWITCH_1", "SWITCH_2");
            fsm.Fsm.GetState("SWITCH_1").AddTransition("SWITCH_2", "SWITCH_2");   // back at the input, the next try

            scene.Action_ToSetRegistInfo();
            Assert.True(GameSystem.Await(() => fsm.Fsm.ActiveStateName == "SWITCH_1"));
            Frames.Run(2);

            scene.Action_ToSetRegistInfo();
            Assert.True(GameSystem.Await(() => fsm.Fsm.ActiveStateName == "SWITCH_2"));
            Assert.False(GameSystem.Await(() => Count(server, T.UserChange) > 2, 1));
            Assert.Equal(2, Count(server, T.UserChange));
            Assert.Equal("CODE1234", (string)GameSystem.Sent(server, T.UserChange)["takeover_code"]);
        }
    }

    // The news: the newest of three (by start date, given in the middle) is the one the text view shows.
    [Fact]
    public void TheNewsShowsTheNewestFirst()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            GameSystem.Reply(server, T.GetNewsInfo, "{\"result\":1,\"code\":1,\"news_num\":3,\"news_data\":[" +
                "{\"news_id\":1,\"news_text\":\"Old\",\"news_start_date\":\"2020-01-05 10:00:00\",\"news_url\":\"old body\",\"param\":\"1\"}," +
                "{\"news_id\":3,\"news_text\":\"New\",\"news_start_date\":\"2020-03-01 09:00:00\",\"news_url\":\"new body\",\"param\":\"1\"}," +
                "{\"news_id\":2,\"news_text\":\"Mid\",\"news_start_date\":\"2020-02-01 10:00:00\",\"news_url\":\"mid body\",\"param\":\"1\"}]}");
            var scene = Title();
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION", "SWITCH_1");
            fsm.Fsm.GetState("TRANSITION").AddTransition("SWITCH_1", "SWITCH_1");
            Game.Set(scene, "m_WebView", new GameObject("WebView"));
            GameObject view = Game.Set(scene, "m_TextView", Game.Objects("Text/Main", "Text/start_at", "Text/Title"));

            scene.Action_GetNews();
            Assert.True(GameSystem.Await(() => fsm.Fsm.ActiveStateName == "TRANSITION"));
            scene.OnInitWebView(0);   // the news button

            Assert.Equal("SWITCH_1", fsm.Fsm.ActiveStateName);
            Assert.Equal("New", view.transform.Find("Text/Title").GetComponent<Text>().text);
            Assert.Equal("\nnew body", view.transform.Find("Text/Main").GetComponent<Text>().text);
            Assert.Equal("2020/03/01", view.transform.Find("Text/start_at").GetComponent<Text>().text);
        }
    }

    // The entry of a new player from the title: the name, the platform (1: Android) and the agreement are sent.
    [Fact]
    public void TheEntrySendsTheNameAndPlatform()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            cSystem.PrefMgr.UserData.Basic.Name = "Hikari";
            GameSystem.Reply(server, T.UserEntry, "{\"result\":1,\"code\":1}");
            var scene = Title();
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");

            scene.Action_ToSetUserInfo();

            Assert.True(GameSystem.Await(() => fsm.Fsm.ActiveStateName == "TRANSITION"));
            JsonData sent = GameSystem.Sent(server, T.UserEntry);
            Assert.Equal("Hikari", (string)sent["nickname"]);
            Assert.Equal(1, (int)sent["rout_flag"]);
            Assert.Equal(1, (int)sent["agreement_flag"]);
        }
    }

    // After the update: a notice newer than the one last shown goes to the Message scene; none, or a player whose
    // state is 0, to Main (through the Transition scene).
    [Theory]
    [InlineData(1, 4, "Message")]
    [InlineData(1, 5, "Main")]
    [InlineData(0, 4, "Main")]
    public void TheUpdateGoesToTheMessageOnlyForANewerNotice(int state, int shown, string next)
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            cSystem.PrefMgr.UserData.InitLoginData(JsonMapper.ToObject<M.cReceiveUserLogin>("{\"user_id\":42,\"user_state\":" + state + ",\"notice_id\":5}"));
            PlayerPrefsWrapper.SetInt("message_idx", shown);
            var scene = Title();

            scene.OnChangeScene_Update();

            Assert.Equal(next, cSystem.SceneCtrl.NextSceneName);
            Assert.True(Frames.RunUntil(() => next == "Message" ? cSystem.SceneCtrl.Scene is cSceneMessage : cSystem.SceneCtrl.Scene is cSceneTransition, 10));
        }
    }

    // The title screen's list: the player, whose title is 1, picks title 2 and confirms; the save sends title 2.
    [Fact]
    public void SavingTheChosenTitleSendsIt()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            cSystem.PrefMgr.UserData.Basic.TitleHonorId = 1;
            Game.Master<M.cReceiveGetMasterTitleHonor>(cSystem.DatabaseMgr.InitTitleHonor, "{\"data\":[{\"id\":1,\"name\":\"Rookie\"},{\"id\":2,\"name\":\"Driver\"}]}");
            GameSystem.Reply(server, T.SaveUserInfo, "{\"result\":1,\"code\":1}");
            SceneManager.LoadScene("TitleHonor");
            var scene = Object.FindObjectOfType<cSceneTitleHonor>();

            // The scene's general popup (a prefab: its body text) and where it opens.
            var popup = new GameObject("GeneralPurposePopup").AddComponent<cPopup>();
            var body = new GameObject("Body");
            body.AddComponent<Text>();
            body.AddComponent<cText>();
            Game.Set(Game.Get(popup, "m_Message"), "m_Data", body);
            Game.Set(scene, "m_GeneralPurposePopup", popup);
            var canvas = Game.Set(scene, "m_PopupTarget", new GameObject("Canvas").AddComponent<Canvas>());
            // The list with the player's titles 1 and 2; the player presses the row of title 2.
            var listObject = new GameObject("List_Controller");
            listObject.transform.SetParent(new GameObject("Viewport").AddComponent<RectTransform>(), false);
            var list = Game.Set(scene, "m_ItemController", listObject.AddComponent<cItemControllerTitleHonorList>());
            list.ListData = JsonMapper.ToObject<M.cTitleHonorListData[]>("[{\"id\":6,\"master_title_id\":1},{\"id\":7,\"master_title_id\":2}]");
            var row = new GameObject("Row");
            Game.Part(row, "Button").AddComponent<Button>();
            list.OnUpdateItem(1, row);
            Frames.Run(1);
            row.GetComponentInChildren<Button>().onClick.Invoke();

            Game.Call(scene, "OnSetting");
            cPopup confirm = canvas.GetComponentInChildren<cPopup>();
            confirm.OnClick_RightButton();
            confirm.OnClosed();   // the popup's FSM calls this when it has closed

            Assert.True(GameSystem.Await(() => GameSystem.Asked(server, T.SaveUserInfo)));
            JsonData sent = GameSystem.Sent(server, T.SaveUserInfo);
            Assert.Equal(42, (int)sent["user_id"]);
            Assert.Equal(2, (int)sent["user_data"]["master_title_id"]);
        }
    }

    // The title takes a failed connection by the type of the request that failed (not of an earlier reply):
    // a failed data transfer goes back to its input (SWITCH_3).
    [Fact]
    public void TitleTakesAFailedTransferAsTheTransfersError()
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 0);
            var title = new GameObject("Title").AddComponent<cSceneTitle>();
            PlayMakerFSM fsm = Game.Fsm(title, "SWITCH_3", "ERROR");
            server.On(GameSystem.Api(T.UserChange), "{}", 500);

            cSystem.ServerMgr.Connect_UserChange(title, "42", "code", "pass");

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName != "Wait"));
            Assert.Equal("SWITCH_3", fsm.ActiveStateName);
        }
    }
}
