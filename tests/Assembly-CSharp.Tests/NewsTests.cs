/*
 * Drives the News scene and the news popup. The first test has the server answer the news fetch
 * with three unread notices and accept the read report. It gives the row prefab and the scene the
 * components they reach for, adds a TEXTVIEW state to the scene's FSM, then fetches, lists and
 * opens a notice. It checks the order, the request sent and the redrawn row. The second test
 * checks that the popup frame grows back to its set height after Start shrinks it.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

public class NewsTests
{
    // Three notices, none read; notice 12 (the middle one by date) is shown as text (param "1").
    [Fact]
    public void NewsListsTheNoticesNewestFirstAndOpeningOneSendsItAsRead()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            // The notices come in id order 11, 13, 12, not by start date, so the list has to sort
            // them itself.
            GameSystem.Reply(server, T.GetNewsInfo, "{\"result\":1,\"code\":1,\"news_num\":3,\"news_data\":[" +
                "{\"news_id\":11,\"news_category\":1,\"news_text\":\"Old\",\"news_start_date\":\"2024-04-01 10:00:00\",\"param\":\"0\"}," +
                "{\"news_id\":13,\"news_category\":2,\"news_text\":\"New\",\"news_start_date\":\"2024-05-01 10:00:00\",\"param\":\"0\"}," +
                "{\"news_id\":12,\"news_category\":3,\"news_text\":\"Middle\",\"news_start_date\":\"2024-04-15 10:00:00\",\"param\":\"1\"}]}");
            GameSystem.Reply(server, T.SaveNewsInfo, "{\"result\":1,\"code\":1}");
            SceneManager.LoadScene("News");
            var scene = Object.FindObjectOfType<cSceneNews>();
            // The row prefab (its button, icon, title and date), the scene's list, page buttons and numbers.
            var row = Resources.Load<GameObject>("Prefab/UI/NewsList");
            row.AddComponent<RectTransform>();
            var bg = Game.Part(row, "BG");
            bg.AddComponent<Image>();
            bg.AddComponent<Button>();
            Game.Part(row, "NewsImage").AddComponent<Image>();
            Game.Part(row, "Title").AddComponent<Text>();
            Game.Part(row, "DailyNum").AddComponent<Text>();
            var list = new GameObject("NewsList").transform;
            foreach (string button in new[] { "m_First", "m_Next", "m_Back", "m_End" })
                Game.Set(scene, button, new GameObject(button)).AddComponent<Button>();
            Game.Set(scene, "m_NewsMax", new GameObject("Max").AddComponent<Text>());
            Game.Set(scene, "m_NewsNum", new GameObject("Num").AddComponent<Text>());
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");
            fsm.Fsm.AddState("TEXTVIEW");
            // The TRANSITION state gets a TEXTVIEW event into the new state, so opening a notice
            // can move the FSM there.
            fsm.Fsm.GetState("TRANSITION").AddTransition("TEXTVIEW", "TEXTVIEW");
            Frames.Run(1);

            scene.Action_Connection();
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));
            // The fetch path ends in the user ID, 42.
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetNewsInfo) + "42");
            scene.NewsListUpdate();
            // Each row reads "title date", with the date written with slashes, newest first.
            Assert.Equal(new[] { "New 2024/05/01", "Middle 2024/04/15", "Old 2024/04/01" },
                list.Cast<Transform>().Select(t => t.Find("Title").GetComponent<Text>().text + " " + t.Find("DailyNum").GetComponent<Text>().text));

            // Row 1 is notice 12 once sorted.
            list.GetChild(1).Find("BG").GetComponent<Button>().onClick.Invoke();

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TEXTVIEW"));
            JsonData sent = GameSystem.Sent(server, T.SaveNewsInfo);
            Assert.Equal(42, (int)sent["user_id"]);
            Assert.Equal("[12]", sent["news_ids"].ToJson());
            // Only notice 12 is marked read locally.
            Assert.Equal(new[] { 12 }, cSystem.PrefMgr.UserData.News.NewsData.Where(n => n.read_flag == 1).Select(n => n.news_id));
            Frames.Run(1);   // the list is drawn anew, the read notice on the read background
            Assert.Equal("btn_list_01", list.GetChild(1).Find("BG").GetComponent<Image>().sprite.name);
            // The unread row may have no sprite at all, hence the null-conditional.
            Assert.NotEqual("btn_list_01", list.GetChild(0).Find("BG").GetComponent<Image>().sprite?.name);
        }
    }

    // Start collapses the frame to 91.7; when the popup's FSM then resets and opens it, it grows back to its 400.
    [Fact]
    public void NewsPopupOpensToItsDesignedHeightAfterStartCollapsedIt()
    {
        // The frame counter is reset here because this test boots no game.
        Frames.Reset();
        var popup = new GameObject("NewsPopup");
        var script = popup.AddComponent<cNewsPopup>();
        var frame = Game.Set(script, "m_Frame", popup.AddComponent<RectTransform>());
        frame.sizeDelta = new Vector2(500, 400);
        Game.Fsm(script, "TRANSITION");
        Frames.Run(1);                                                      // Start

        Game.Call(script, "OpenReset");                                     // the FSM's open states
        // After 400 steps the height is exactly 400, so growing stops at the height set before
        // Start instead of overshooting.
        for (int i = 0; i < 400; i++) Game.Call(script, "OpenAnimation");

        Assert.Equal(400f, frame.sizeDelta.y);
    }
}
