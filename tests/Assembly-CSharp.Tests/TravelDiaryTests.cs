/*
 * Tests the travel diary scene and its popup. The first test starts a stub game server, logs in
 * player 42, fills the station, route and ranking-reward masters, and sets canned replies. It then
 * loads the TravelDiary scene and hands the diary its scene objects through Game.Set, built with
 * Template and Add. Finally it checks the requests the diary sent and the texts it wrote, and
 * pages the ranking tab forward. The objects are set right after LoadScene, before any wait runs
 * frames. The second test drives the popup's title move against an FSM built by hand.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

public class TravelDiaryTests
{
    // A template object of the scene file: the paths as children, each with a Text (or the given components).
    static GameObject Template(string name, params string[] texts)
    {
        var root = Game.Objects(texts);
        root.name = name;
        // Kept inactive, as a template is before the diary copies or fills it.
        root.SetActive(false);
        return root;
    }

    static T2 Add<T2>(GameObject root, string path) where T2 : Component
    {
        Transform t = root.transform;
        // Each path segment reuses an existing child or creates one. So calling Add twice with
        // "PRank" reaches the same object, and "PRank/Line" lands under it.
        foreach (string name in path.Split('/')) t = t.Find(name) ?? Game.Part(t.gameObject, name).transform;
        // A component already on the object is returned rather than a second one being added.
        return t.gameObject.GetComponent<T2>() ?? t.gameObject.AddComponent<T2>();
    }

    [Fact]
    public void DiaryStartLoadsStationsRoutesAndRankThenTheRankingTabAsksForItsPage()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            GameSystem.LogIn(42);
            GameSystem.Reply(server, T.BehaviorLog, "{\"result\":1}");
            // Route 1 (with a second train, so the diary lists it) runs 10 - 11 - 12.
            Game.Master<M.cReceiveGetMasterStationData2>(cSystem.DatabaseMgr.InitStation2,
                "{\"data\":[{\"id\":10,\"prefecture_id\":1,\"station_name\":\"Oka\"},{\"id\":11,\"prefecture_id\":1,\"station_name\":\"Kita\"},{\"id\":12,\"prefecture_id\":1,\"station_name\":\"Umi\"}]}");
            Game.Master<M.cReceiveGetMasterRouteData>(cSystem.DatabaseMgr.InitRoute,
                "{\"data\":[{\"id\":1,\"route_name\":\"Loop\",\"train_id2\":1,\"stop_station_ids\":\"10_11_12\"}]}");
            Game.Master<M.cReceiveGetMasterRankingRewardData>(cSystem.DatabaseMgr.InitRankingRewards, "{\"data\":[]}");
            // The player stopped at 10 (new) and 11 (seen) on route 1.
            GameSystem.Reply(server, T.GetUserStopStation, "{\"result\":1,\"station_num\":2,\"station_data\":[" +
                "{\"station_id\":10,\"new_flag\":1,\"travelled_flag\":1},{\"station_id\":11,\"new_flag\":0,\"travelled_flag\":1}]}");
            GameSystem.Reply(server, T.GetTravelledRoute, "{\"result\":1,\"route_num\":1,\"route_data\":[{\"route_id\":1,\"station_ids\":\"10_11\",\"travelled_flag\":0}]}");
            GameSystem.Reply(server, T.GetPlatinumRank, "{\"result\":1,\"ranking_list\":[],\"user_rank\":{" +
                "\"this_month\":{\"point\":1200,\"type\":2,\"rank\":5,\"whole_rank\":40},\"past_month\":{},\"year_rank\":{\"point\":3000,\"rank\":9}}}");
            GameSystem.Reply(server, T.GetHistoryRankingInfo, "{\"result\":1,\"user_rank\":25,\"ranking_total\":45,\"ranking_num\":1," +
                "\"ranking_data\":[{\"rank\":21,\"user_rank\":7,\"name\":\"Ann\",\"point\":88,\"user_id\":5}]}");

            SceneManager.LoadScene("TravelDiary");
            var diary = Object.FindObjectOfType<cSceneTravelDiary>();
            // Nothing keeps a reference to this object, so only its name and presence matter.
            new GameObject("PopupCanvas");
            var fsm = Game.Fsm(diary, "TRANSITION", "RANKING");
            // The states come from Game.Fsm; this link lets the ranking button's event move the
            // FSM on from the diary's top.
            fsm.Fsm.GetState("TRANSITION").AddTransition("RANKING", "RANKING");   // the diary's top, then the ranking page
            // The scene file's platinum board and graph, the route and station lists and their row templates.
            var board = Game.Set(diary, "m_goPRPointBoard", Game.Objects("ThisMonth", "ThisMonthRank", "LastMonth", "YearlyPR"));
            Game.Set(diary, "m_goPRGraphp", Game.Objects("Viewport/Content"));
            var line = Game.Set(diary, "m_goLine", Template("Line", "TextFrame/Text", "PRank/Text"));
            Add<Image>(line, "PRank");
            Add<RectTransform>(line, "PRank");
            Add<RectTransform>(line, "PRank/Line");
            var routeRow = Template("RouteRow", "Text", "StopStation");
            routeRow.AddComponent<Image>();
            routeRow.AddComponent<Button>();
            Add<Image>(routeRow, "Image");
            Game.Set(diary, "m_tfRouteSelectButton", routeRow.transform);
            var routes = Game.Set(diary, "m_tfSelectRouteList", new GameObject("Routes").transform);
            var routeCount = Game.Set(diary, "m_tfSelectRoute", Game.Objects("Succeed/NumBG/Num").transform);
            var stations = Game.Set(diary, "m_goStationList", new GameObject("Stations"));
            var route = Game.Set(diary, "m_goRoute", Game.Objects("Name"));
            route.AddComponent<Image>();
            var stop = Game.Set(diary, "m_goStopStation", Template("Stop", "Text", "Line"));
            stop.AddComponent<Image>();
            Add<Button>(stop, "Button").interactable = false;

            // Reaching TRANSITION means the diary's start has loaded stations, routes and rank, so
            // the checks below read finished data.
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));
            // Stop stations and routes carry the user id in the request body; the platinum rank
            // puts it on the path instead.
            Assert.Equal(42, (int)GameSystem.Sent(server, T.GetUserStopStation)["user_id"]);
            Assert.Equal(42, (int)GameSystem.Sent(server, T.GetTravelledRoute)["user_id"]);
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetPlatinumRank) + "42");
            Assert.Equal(2, cSystem.PrefMgr.UserData.UserStopStation.Num);
            // Station 10 has new_flag 1 and maps to 1; station 11 has new_flag 0 and maps to 2.
            Assert.Equal(new Dictionary<int, int> { { 10, 1 }, { 11, 2 } }, (Dictionary<int, int>)Game.Get(diary, "m_StationNewDictionary"));
            // point 1200 is shown with a thousands separator and a pt suffix.
            Assert.Equal("1,200pt", board.transform.Find("ThisMonth").GetComponent<Text>().text);
            Assert.Equal("全体　40位／S級　5位", board.transform.Find("ThisMonthRank").GetComponent<Text>().text);
            // The row named after route 1 counts its 2 visited stops against the 3 stations of
            // 10_11_12.
            Assert.Equal("停車した駅数：2/3", routes.Find("1/StopStation").GetComponent<Text>().text);
            // Route 1 has travelled_flag 0, so none of the 1 travelled route counts as done.
            Assert.Equal("0/1", routeCount.Find("Succeed/NumBG/Num").GetComponent<Text>().text);
            Assert.Equal("Loop", route.transform.Find("Name").GetComponent<Text>().text);
            // Each visited name is written one character per line; the unvisited station 12 shows
            // question marks instead of its name.
            Assert.Equal(new[] { "O\nk\na\n", "K\ni\nt\na\n", "？\n？\n？\n" },
                stations.GetComponentsInChildren<Text>().Where(t => t.name == "Text").Select(t => t.text));

            // The ranking tab: play counts, its second page.
            var ranking = Game.Set(diary, "m_ChallengeDetailButtonAllObject", Game.Part(new GameObject("Scroll"), "Content"));
            // The ScrollRect goes on Content's parent, the Scroll object that holds the rows.
            ranking.transform.parent.gameObject.AddComponent<ScrollRect>();
            Game.Set(diary, "m_RankingListEmptyTextObj", Game.Objects("Empty"));
            Game.Set(diary, "m_RankingRewardPopupListObj", new GameObject("Rewards"));
            Game.Set(diary, "m_RankingRewardPopupListEmptyTextObj", new GameObject("NoRewards"));
            foreach (string text in new[] { "m_MyRankingText", "m_MyRankingTextNum", "m_RankingRankText", "m_RankingPageText" })
                Game.Set(diary, text, new GameObject(text).AddComponent<Text>());
            foreach (string button in new[] { "m_RankingPageFirst", "m_RankingPageEnd", "m_RankingPagePrev", "m_RankingPageNext" })
                Game.Set(diary, button, new GameObject(button).AddComponent<Button>());
            foreach (string button in new[] { "m_RankingTotalButtonObj", "m_RankingMonthButtonObj" })
                Game.Set(diary, button, Game.Objects("SelectFrame").AddComponent<Button>());
            // Row parts the diary writes into: rank, name, play count and the rank image, plus the
            // Gohome button and avatar added below.
            var row = Template("RankRow", "Acce/Num", "Rank/RankNum", "Rank/Name", "Rank/WinNum", "Rank/PrankTex", "Number/1");
            row.AddComponent<Button>();
            Add<Image>(row, "PRank");
            Add<Button>(row, "Gohome");
            Add<cAvatarIcon>(row, "Avatar_Back/Image");
            Game.Set(diary, "m_RankingItem", row);
            Game.Set(diary, "m_PRSprite", new Sprite[1]);

            // The three calls follow the order the scene runs them in: the button enters RANKING,
            // Next moves the page, and the list state sends the request.
            diary.OnRankingInitPlay();                                      // the play-count ranking button
            Assert.Equal("RANKING", fsm.ActiveStateName);
            diary.OnRankingListNext();                                      // the next-page button
            diary.OnRankingListUpdate();                                    // the FSM's list state

            // The reply fills the list asynchronously, so the test waits for the single
            // ranking_data row to appear.
            Assert.True(GameSystem.Await(() => ranking.transform.childCount == 1));
            // The request path carries user 42 and then 1/20/20 for the play-count ranking's
            // second page.
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetHistoryRankingInfo) + "42/1/20/20");
            // ranking_total 45 is what the page text counts against: page 2 of 3.
            Assert.Equal("2/3", ((Text)Game.Get(diary, "m_RankingPageText")).text);
            // The player's own rank comes from the top-level user_rank 25, not from the row's
            // user_rank 7.
            Assert.Equal("25位", ((Text)Game.Get(diary, "m_RankingRankText")).text);
            Assert.Equal("Ann", ranking.transform.GetChild(0).Find("Rank/Name").GetComponent<Text>().text);
            // The row shows its rank field 21 in Acce/Num.
            Assert.Equal("21位", ranking.transform.GetChild(0).Find("Acce/Num").GetComponent<Text>().text);
        }
    }

    // The popup's title slides in; once it has passed x = 0 the FSM goes on to open the frame (SWITCH_1) and
    // gets no SWITCH_2, which there would start an open step at once.
    [Fact]
    public void DiaryPopupTitleThatArrivedSendsOnlyTheOpenEvent()
    {
        Frames.Reset();
        var popup = new GameObject("DiaryPopup");
        var script = popup.AddComponent<cTravelDiaryPopup>();
        // The title starts right of zero at x = 1, so one move is enough to cross it.
        Game.Set(script, "m_TitleText", Game.Part(popup, "Title").AddComponent<RectTransform>()).localPosition = new Vector3(1, 0, 0);
        var fsm = popup.AddComponent<PlayMakerFSM>();
        // In Title, SWITCH_2 leads back to Title, so a SWITCH_2 sent before SWITCH_1 would not
        // change where the FSM ends.
        fsm.Fsm.AddState("Title").AddTransition("SWITCH_1", "Open").AddTransition("SWITCH_2", "Title");
        fsm.Fsm.AddState("Open").AddTransition("SWITCH_2", "OpenStep");
        fsm.Fsm.AddState("OpenStep");
        // The FSM is started before the script gets it, so it is already running in Title when
        // TitleMove sends its events.
        fsm.Fsm.Start();
        Game.Set(script, "_PlayMakerFSM", fsm);

        Game.Call(script, "TitleMove");                                     // x 1 -> -1

        // Stopping in Open rather than OpenStep shows no SWITCH_2 followed SWITCH_1.
        Assert.Equal("Open", fsm.ActiveStateName);
    }
}
