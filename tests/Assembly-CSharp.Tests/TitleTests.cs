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
            SceneManager.LoadScene("Title");
            var scene = Object.FindObjectOfType<cSceneTitle>();
            Game.Set(scene, "m_version", new GameObject("version").AddComponent<Text>());
            Game.Set(scene, "train_b", new GameObject("train_b"));
            Game.Set(scene, "m_PassWord", Input("CODE1234"));
            Game.Set(scene, "m_PassWordReSet", Input("pass"));
            Frames.Run(1);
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
}
