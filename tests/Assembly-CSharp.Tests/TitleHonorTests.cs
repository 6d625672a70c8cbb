using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

public class TitleHonorTests
{
    // The requested lists, as "tab offset" (30 titles a page).
    static string[] Asked(GameServer server)
    {
        return server.Requests.Where(r => r.Path.StartsWith(GameSystem.Api(T.GetTitleHonorList)))
            .Select(r => JsonMapper.ToObject(cSystem.ServerMgr.Decrypt(r.Body)))
            .Select(b => (int)b["type"] + " " + (int)b["offset"]).ToArray();
    }

    // Every page holds one title (user title 7, master title 2) of 61: three pages. The player goes to the last page
    // of the "not received" tab and receives its one reward; that page would be empty, so the list comes back a page before.
    [Fact]
    public void TitleListPagesAndTabsAndAReceivedRewardFetchesTheListAgain()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Game.Master<M.cReceiveGetMasterTitleHonor>(cSystem.DatabaseMgr.InitTitleHonor, "{\"data\":[{\"id\":1,\"name\":\"Rookie\"},{\"id\":2,\"name\":\"Driver\"}]}");
            GameSystem.Reply(server, T.GetTitleHonorList, "{\"result\":1,\"code\":1,\"title_num\":1,\"title_total\":61,\"title_data\":[{\"id\":7,\"master_title_id\":2}]}");
            GameSystem.Reply(server, T.GetTitleHonorReward, "{\"result\":1,\"code\":1,\"title_data\":{\"id\":7,\"master_title_id\":2}}");
            SceneManager.LoadScene("TitleHonor");
            var scene = Object.FindObjectOfType<cSceneTitleHonor>();
            // The list with a row shown, the page buttons, the page number and the reward popup.
            var listObject = new GameObject("List_Controller");
            listObject.transform.SetParent(new GameObject("Viewport").AddComponent<RectTransform>(), false);
            var list = Game.Set(scene, "m_ItemController", listObject.AddComponent<cItemControllerTitleHonorList>());
            var row = new GameObject("Row");
            Game.Part(row, "Name").AddComponent<Text>();
            Game.Part(row, "Button").AddComponent<Button>();
            list.OnUpdateItem(0, row);
            var buttons = new[] { "m_First", "m_Prev", "m_Next", "m_End" }.Select(b => Game.Set(scene, b, new GameObject(b).AddComponent<Button>())).ToArray();
            string Pages() => string.Join(" ", buttons.Select(b => b.interactable ? "on" : "off"));
            var pageNumber = new GameObject("Page");
            Text page = pageNumber.AddComponent<Text>();
            Game.Set(scene, "m_PageSuggest", pageNumber.AddComponent<cNumber>());
            Game.Set(scene, "m_RewardPopup", new GameObject("Popup_Reward").AddComponent<PlayMakerFSM>());
            Frames.Run(1);

            Game.Call(scene, "OnCreateList");
            Assert.True(GameSystem.Await(() => page.text == "1 / 3"));
            Assert.Equal("off off on on", Pages());
            Assert.Equal("Driver", row.GetComponentInChildren<Text>().text);

            var shown = list.ListData;
            Game.Call(scene, "OnTab_NotReceipt");
            Assert.True(GameSystem.Await(() => list.ListData != shown));    // the tab's first page
            Game.Call(scene, "OnPage_Last");
            Assert.True(GameSystem.Await(() => page.text == "3 / 3"));
            Assert.Equal("on on off off", Pages());

            row.GetComponentInChildren<Button>().onClick.Invoke();
            Game.Call(scene, "OnReceipt");
            Assert.True(GameSystem.Await(() => page.text == "2 / 3"));

            Assert.Equal(42, (int)GameSystem.Sent(server, T.GetTitleHonorReward)["user_id"]);
            Assert.Equal(7, (int)GameSystem.Sent(server, T.GetTitleHonorReward)["id"]);
            Assert.Equal(new[] { "1 0", "2 0", "2 60", "2 30" }, Asked(server));
            Assert.Equal("on on on on", Pages());
        }
    }
}
