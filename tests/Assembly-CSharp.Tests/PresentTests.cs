using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

public class PresentTests
{
    static string Present(int box, int type, int item) =>
        "{\"present_box_id\":" + box + ",\"present_item_type\":" + type + ",\"present_item_id\":" + item + ",\"present_item_num\":1,\"receive_flag\":0}";

    [Fact]
    public void BulkReceiveLeavesTheCardsOverTheStorageLimitAndLogsOnlyWhatItTook()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            server.On("", GameSystem.Encrypted("{\"result\":1,\"code\":1,\"data\":[]}"));
            GameSystem.Reply(server, T.GetPresentInfo, "{\"result\":1,\"present_num\":3,\"present_data\":[" +
                Present(11, 4, 101) + "," + Present(12, 1, 1) + "," + Present(13, 4, 103) + "]}");
            GameSystem.Reply(server, T.GetCard, "{\"result\":1,\"train_card_num\":2,\"train_card_data\":[{\"train_card_id\":1},{\"train_card_id\":2}]}");
            // The user refresh after a receive is refused: its reply would reach the scene's missing top UI.
            server.On(GameSystem.Api(T.GetUserInfo), "{\"Result\":false}");
            GameSystem.LogIn(42, storageMax: 3);
            SceneManager.LoadScene("Present");
            var scene = UnityEngine.Object.FindObjectOfType<cScenePresent>();
            // The scene's FSM, which the scene file holds (its events go nowhere here).
            Game.Fsm(scene);

            // The FSM's states: fetch the box, list it (past the missing list objects), count the cards held.
            scene.Action_Connection();
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Present != null));
            Record.Exception(() => scene.PresentListUpdate());
            scene.ActionGetUserTrainCard_Connection();
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.UserCard != null));

            // Two cards held of three: the coin and one card are taken, the newest card (box 13, listed first) fills the last place.
            scene.OnClickBulkButton();
            Assert.True(GameSystem.Await(() => GameSystem.Asked(server, T.GetUserInfo)));
            var sent = GameSystem.Sent(server, T.PresentReceive);
            Assert.Equal(new[] { 13, 12 }, Enumerable.Range(0, sent["present_ids"].Count).Select(i => (int)sent["present_ids"][i]));
            Assert.Equal(new[] { 11 }, cSystem.PrefMgr.UserData.Present.PresentData.Select(p => p.present_box_id));

            // With room again, the next bulk receive takes the card left and logs only it.
            cSystem.PrefMgr.UserData.Basic.StorageMax = 10;
            scene.ClearOnClickReceiveFlag();
            scene.OnClickBulkButton();
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Present.PresentData.Length == 0));
            Assert.Equal("プレゼント受取_item[4、101、1]", cSystem.m_logList.Last().options);
        }
    }

    // The popup opened with a cancel and an other action: its cancel button runs the cancel action, its other button
    // the other, and each closes it.
    [Fact]
    public void PresentPopupCancelAndOtherButtonsRunTheirActions()
    {
        GameSystem.Boot(null);
        var script = new GameObject("PresentPopup").AddComponent<cPresentPopup>();
        var cancel = Game.Set(script, "m_Cancel", new GameObject("Cancel").AddComponent<Button>());
        var other = Game.Set(script, "m_Other", new GameObject("Other").AddComponent<Button>());
        string ran = "";

        script.Open(null, null, () => ran += "cancel;", () => ran += "other;");
        cancel.onClick.Invoke();
        script.Open(null, null, () => ran += "cancel;", () => ran += "other;");
        other.onClick.Invoke();

        Assert.Equal("cancel;other;", ran);
        Assert.False(script.gameObject.activeSelf);
    }
}
