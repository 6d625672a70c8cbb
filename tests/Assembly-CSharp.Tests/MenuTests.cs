using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

public class MenuTests
{
    // The menu scene with the parts its start and its transfer/serial pages read (the scene file is not here).
    static cSceneMenu Menu(GameServer server)
    {
        Game.Boot(server);
        GameSystem.Reply(server, T.BehaviorLog, "{\"result\":1}");
        SceneManager.LoadScene("Menu");
        var menu = Object.FindObjectOfType<cSceneMenu>();
        foreach (string option in new[] { "Option1", "Option2", "Option3" })
        {
            var button = Game.Part(Game.Part(Game.Part(Game.Part(Game.Part(Game.Part(menu.gameObject, "Canvas"), "Menu"), "MenuMain"), "Option"), option), "ButtunImage");
            button.AddComponent<Image>();
            button.AddComponent<Toggle>();
        }
        Game.Fsm(menu, "SWITCH_1", "SWITCH_2", "SWITCH_3");
        Frames.Run(1);
        return menu;
    }

    static InputField Input(cSceneMenu menu, string field, int limit, string text)
    {
        var input = Game.Set(menu, field, new GameObject(field).AddComponent<InputField>());
        input.characterLimit = limit;
        input.text = text;
        return input;
    }

    // The server refuses the first try (the reply given first) and takes the next (the reply given then); the scene's
    // general popup (a prefab, not here) is given, so the refusal shows it. Gives the canvas it opens on.
    static Canvas RefusedThenTaken(cSceneMenu menu, GameServer server, T type, string refused, string taken)
    {
        int tries = 0;
        server.On(GameSystem.Api(type), r => GameSystem.Encrypted(++tries == 1 ? refused : taken));
        var popup = new GameObject("GeneralPurposePopup").AddComponent<cPopup>();
        var body = new GameObject("Body");
        body.AddComponent<Text>();
        body.AddComponent<cText>();
        Game.Set(Game.Get(popup, "m_Message"), "m_Data", body);
        Game.Set(menu, "m_GeneralPurposePopup", popup);
        return Game.Set(menu, "m_PopupTarget", new GameObject("Canvas").AddComponent<Canvas>());
    }

    // The player closes the server's error popup with its OK button.
    static void CloseTheErrorPopup(Canvas canvas)
    {
        Assert.True(GameSystem.Await(() => canvas.GetComponentInChildren<cPopup>() != null));
        cPopup error = canvas.GetComponentInChildren<cPopup>();
        error.OnClick_RightButton();
        error.OnClosed();   // the popup's FSM calls this when it has closed
    }

    [Theory]
    [InlineData("abcd1234", true)]
    [InlineData("abcd1235", false)]
    public void TransferPasswordIsSetOnlyWhenTheTwoEntriesMatch(string again, bool sent)
    {
        using (var server = new GameServer())
        {
            var menu = Menu(server);
            GameSystem.Reply(server, T.UserChangeEntry, "{\"result\":1,\"takeover_code\":\"TK-778\"}");
            Input(menu, "m_PassWord", 8, "abcd1234");
            Input(menu, "m_PassWordReSet", 8, again);
            var code = Game.Set(menu, "m_RegistCode", new GameObject("Code").AddComponent<Text>());
            var fsm = (PlayMakerFSM)Game.Get(menu, "_PlayMakerFSM");

            menu.OnClickRegistSendButton();                                 // the register button

            Assert.Equal(sent, GameSystem.Await(() => fsm.ActiveStateName == "SWITCH_2", sent ? 10 : 1));
            Assert.Equal(sent, GameSystem.Asked(server, T.UserChangeEntry));
            if (sent)
            {
                JsonData body = GameSystem.Sent(server, T.UserChangeEntry);
                Assert.Equal(42, (int)body["user_id"]);
                Assert.Equal("abcd1234", (string)body["takeover_password"]);
                Assert.Equal("TK-778", cSystem.PrefMgr.UserData.Basic.TakeoverCode);
                Assert.Equal("TK-778", code.text);
            }
            else Assert.Equal("SWITCH_1", fsm.ActiveStateName);
        }
    }

    [Theory]
    [InlineData("SERIAL-42", true)]
    [InlineData("", false)]
    public void SerialCodeIsSentOnlyWhenOneWasEntered(string serial, bool sent)
    {
        using (var server = new GameServer())
        {
            var menu = Menu(server);
            GameSystem.Reply(server, T.SerialCodeReceive, "{\"result\":1,\"code\":1}");
            Input(menu, "m_SirialWprd", 0, serial);
            var fsm = (PlayMakerFSM)Game.Get(menu, "_PlayMakerFSM");
            Game.Set(menu, "m_SerialIdx", 9);                               // the campaign the list's row chose

            menu.OnClickSerialSendButton();                                 // the send button

            Assert.Equal(sent, GameSystem.Await(() => fsm.ActiveStateName == "SWITCH_2", sent ? 10 : 1));
            Assert.Equal(sent, GameSystem.Asked(server, T.SerialCodeReceive));
            if (sent)
            {
                JsonData body = GameSystem.Sent(server, T.SerialCodeReceive);
                Assert.Equal(42, (int)body["user_id"]);
                Assert.Equal("SERIAL-42", (string)body["serial_code"]);
                Assert.Equal(9, (int)body["campaign_id"]);
            }
            else Assert.Equal("SWITCH_1", fsm.ActiveStateName);
        }
    }

    // The server refuses the transfer password; the player closes its error and sends again: it is sent again.
    [Fact]
    public void TransferSentAgainAfterARefusalIsSent()
    {
        using (var server = new GameServer())
        {
            var menu = Menu(server);
            var canvas = RefusedThenTaken(menu, server, T.UserChangeEntry, "{\"result\":37000}", "{\"result\":1,\"takeover_code\":\"TK-778\"}");
            Input(menu, "m_PassWord", 8, "abcd1234");
            Input(menu, "m_PassWordReSet", 8, "abcd1234");
            Game.Set(menu, "m_RegistCode", new GameObject("Code").AddComponent<Text>());
            var fsm = (PlayMakerFSM)Game.Get(menu, "_PlayMakerFSM");
            menu.OnClickRegistSendButton();
            CloseTheErrorPopup(canvas);

            menu.OnClickRegistSendButton();

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "SWITCH_2"));
            Assert.Equal(2, server.Requests.Count(r => r.Path.StartsWith(GameSystem.Api(T.UserChangeEntry))));
        }
    }

    // The server refuses the serial code (expired); the player closes its error and enters another: it is sent.
    [Fact]
    public void SerialCodeEnteredAgainAfterARefusalIsSent()
    {
        using (var server = new GameServer())
        {
            var menu = Menu(server);
            var canvas = RefusedThenTaken(menu, server, T.SerialCodeReceive, "{\"result\":1,\"code\":30001}", "{\"result\":1,\"code\":1}");
            var input = Input(menu, "m_SirialWprd", 0, "OLD-1");
            var fsm = (PlayMakerFSM)Game.Get(menu, "_PlayMakerFSM");
            menu.OnClickSerialSendButton();
            CloseTheErrorPopup(canvas);
            input.text = "NEW-2";

            menu.OnClickSerialSendButton();

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "SWITCH_2"));
            Assert.Equal("NEW-2", (string)GameSystem.Sent(server, T.SerialCodeReceive)["serial_code"]);
        }
    }

    // The menu's popup is opened while hidden, so its Start runs after Open: one click runs the caller's action once.
    [Fact]
    public void MenuPopupOpenedBeforeItsFirstFrameRunsTheActionOncePerClick()
    {
        GameSystem.Boot(null);
        var popup = new GameObject("MenuPopup");
        popup.SetActive(false);
        var script = popup.AddComponent<cMenuPopup>();
        Game.Set(script, "m_Frame", popup.AddComponent<RectTransform>());
        var left = Game.Set(script, "m_Left", new GameObject("Left").AddComponent<Button>());
        Game.Fsm(script, "SWITCH_1");
        int runs = 0;

        script.Open(null, () => runs++, null, null);
        Frames.Run(1);                                                      // the popup's first frame: its Start
        left.onClick.Invoke();

        Assert.Equal(1, runs);
    }
}
