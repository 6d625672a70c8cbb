/*
 * Drives the event screens against a stubbed game server. Each test queues canned replies with
 * GameSystem.Reply, boots the game, and loads a scene or adds a component. It wires bare UI
 * objects into the scene's private fields with Game.Set, then waits with GameSystem.Await until
 * the scene has acted. The assertions read back the request paths the server recorded, the scene's
 * texts and button states, and the static event state in VELDANIA and cSystem. Each test queues
 * its replies before starting the scene or component that asks for them, and Dispose clears
 * VELDANIA's mission state afterwards.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

public class EventTests : System.IDisposable
{
    // The event state is the game's own static state: a test leaves none behind.
    public void Dispose() { VELDANIA.ResetMission(); }

    /// <summary>The ranking scene of event session 3, where the player has 120 points and rank 4, with its scene parts.</summary>
    static cSceneEventRanking RankingScene(GameServer server)
    {
        // Boot runs first so that the title master and the VELDANIA fields set next are in place
        // before LoadScene starts the ranking scene.
        Game.Boot(server);
        Game.Master<M.cReceiveGetMasterTitleHonor>(cSystem.DatabaseMgr.InitTitleHonor, "{\"data\":[{\"id\":1,\"name\":\"Rookie\"}]}");
        // MstEvent and EventInfo both name session 3, and the ranking request path carries that 3.
        // EventInfo's 120 points and rank 4 are what m_txMyScore and m_txMyRanking later show.
        VELDANIA.MstEvent = JsonMapper.ToObject<M.cEventChallengeMissions>("{\"event_session_id\":3}");
        VELDANIA.EventInfo = JsonMapper.ToObject<M.cReceiveGetEventInfo>("{\"event_session_id\":3,\"point\":120,\"rank\":4}");
        SceneManager.LoadScene("EventRanking");
        var scene = Object.FindObjectOfType<cSceneEventRanking>();
        // A ranking row template whose child paths (Acce/Num, Rank/Name, Rank/WinNum, Rank/Rank,
        // Avatar_Back/Image, Number/1 to 3) are the ones the first test finds again in the first
        // row of the list.
        var row = new GameObject("RankingButton");
        Game.Part(Game.Part(row, "Acce"), "Num").AddComponent<Text>();
        var rank = Game.Part(row, "Rank");
        foreach (string text in new[] { "Name", "WinNum", "Rank" }) Game.Part(rank, text).AddComponent<Text>();
        Game.Part(Game.Part(row, "Avatar_Back"), "Image").AddComponent<cAvatarIcon>();
        var medals = Game.Part(row, "Number");
        // The three medals start hidden, so an active Number/1 on the first row shows that the
        // scene turned on the medal for rank 1.
        for (int i = 1; i <= 3; i++) Game.Part(medals, i.ToString()).SetActive(false);
        Game.Set(scene, "m_goRankingButton", row);
        Game.Set(scene, "m_tsChallengeDetailButtonAll", new GameObject("List").transform);
        // The score, rank and page texts and the four page buttons are bare objects, so Page and
        // the asserts can read them without the scene's real layout.
        foreach (string text in new[] { "m_txMyScore", "m_txMyRanking", "m_txPageNum" })
            Game.Set(scene, text, new GameObject(text).AddComponent<Text>());
        foreach (string button in new[] { "m_RankingPageFirst", "m_RankingPageEnd", "m_RankingPagePrev", "m_RankingPageNext" })
            Game.Set(scene, button, new GameObject(button).AddComponent<Button>());
        return scene;
    }

    /// <summary>
    /// Sums up the pager as the page text followed by on or off for First, Prev, Next and End, in
    /// that order. For example, the first of three pages reads "1/3 off off on on".
    /// </summary>
    static string Page(cSceneEventRanking scene)
    {
        string page = ((Text)Game.Get(scene, "m_txPageNum")).text;
        foreach (string button in new[] { "m_RankingPageFirst", "m_RankingPagePrev", "m_RankingPageNext", "m_RankingPageEnd" })
            page += ((Button)Game.Get(scene, button)).interactable ? " on" : " off";
        return page;
    }

    [Fact]
    public void EventRankingSceneShowsTheFirstPageAndPagesToTheLast()
    {
        using (var server = new GameServer())
        {
            // ranking_total 120 at 50 rows a page gives 3 pages, even though only two rows are
            // sent.
            GameSystem.Reply(server, T.GetEventRanking, "{\"code\":1,\"ranking_total\":120,\"ranking_num\":2,\"ranking_data\":[" +
                "{\"rank\":1,\"name\":\"Ann\",\"point\":900,\"master_title_id\":1},{\"rank\":2,\"name\":\"Bob\",\"point\":800,\"master_title_id\":1}]}");
            cSceneEventRanking scene = RankingScene(server);

            // The page text reads 1/3 only once the reply has been applied, so this wait comes
            // before any other check.
            Assert.True(GameSystem.Await(() => Page(scene).StartsWith("1/3")));
            // The first request asks for session 3 from offset 0, 50 rows.
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetEventRanking) + "42/3/0/50");
            Assert.Equal("1/3 off off on on", Page(scene));
            Assert.Equal("120", ((Text)Game.Get(scene, "m_txMyScore")).text);
            // EventInfo's rank 4 gets the 位 suffix, as the rank text of each row does.
            Assert.Equal("4位", ((Text)Game.Get(scene, "m_txMyRanking")).text);
            // Row 0 is Ann: rank with suffix, name, the labelled point, and the title that
            // master_title_id 1 names in the title master.
            Transform first = ((Transform)Game.Get(scene, "m_tsChallengeDetailButtonAll")).GetChild(0);
            Assert.Equal("1位 Ann イベントポイント：900 Rookie", first.GetComponentInChild<Text>("Acce/Num").text + " " + first.GetComponentInChild<Text>("Rank/Name").text + " " +
                first.GetComponentInChild<Text>("Rank/WinNum").text + " " + first.GetComponentInChild<Text>("Rank/Rank").text);
            Assert.True(first.Find("Number/1").gameObject.activeSelf);

            // OnRankingListEnd moves to the last page and OnGetRankingList sends the request; no
            // new reply is queued for it.
            scene.OnRankingListEnd();
            scene.OnGetRankingList();

            Assert.True(GameSystem.Await(() => Page(scene).StartsWith("3/3")));
            // The last page of 3 starts at (3 - 1) × 50 = 100.
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetEventRanking) + "42/3/100/50");
            // On the last page First and Prev turn on, and Next and End turn off.
            Assert.Equal("3/3 on on off off", Page(scene));
        }
    }

    [Fact]
    public void EventRankingOutsideTheEventPeriodGoesToTheErrorState()
    {
        using (var server = new GameServer())
        {
            // Result 0 with code 46003 is a refusal, so the scene is expected to reach
            // CONNECT_ERROR instead of drawing a page.
            GameSystem.Reply(server, T.GetEventRanking, "{\"result\":0,\"code\":46003,\"message\":\"closed\"}");
            cSceneEventRanking scene = RankingScene(server);
            PlayMakerFSM fsm = Game.Fsm(scene, "CONNECT_ERROR");

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "CONNECT_ERROR"));
        }
    }

    [Fact]
    public void EventBoardTakesThePointsAndTheMissionOfTheNextBorder()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            // Session 3 has four missions at level 19999: up to 100, 500 and 1000 points, and one with no border (0) past them.
            Game.Master<M.cReceiveGetMasterEventChallengeMissions>(cSystem.DatabaseMgr.InitEventChallengeMissions, "{\"data\":[" +
                "{\"id\":4,\"event_session_id\":3,\"challenge_mission_level_id\":19999,\"challenge_mission_id\":4,\"border_point\":0}," +
                "{\"id\":1,\"event_session_id\":3,\"challenge_mission_level_id\":19999,\"challenge_mission_id\":1,\"border_point\":100}," +
                "{\"id\":2,\"event_session_id\":3,\"challenge_mission_level_id\":19999,\"challenge_mission_id\":2,\"border_point\":500}," +
                "{\"id\":3,\"event_session_id\":3,\"challenge_mission_level_id\":19999,\"challenge_mission_id\":3,\"border_point\":1000}]}");
            // Session 3, event type 6, total 300 points and group 2. The board copies these into
            // its own fields, cSystem.m_EventGroupId and the VELDANIA mission.
            GameSystem.Reply(server, T.GetEventInfo, "{\"code\":1,\"event_session_id\":3,\"event_type\":6,\"point\":120,\"rank\":4,\"total_point\":300,\"group_id\":2,\"point_history\":[120]}");
            GameSystem.Reply(server, T.GetItem, "{\"code\":1,\"item_num\":1,\"item_data\":[{\"item_id\":14,\"item_num\":2}]}");
            SceneManager.LoadScene("IC_Shop");   // one of the scenes the board stays in
            // Adding cEvent is what starts the board's request; its path ends in 42.
            var board = new GameObject("Event").AddComponent<cEvent>();

            // session_id becomes 3 only after the reply is applied, so the other fields are read
            // after this wait.
            Assert.True(GameSystem.Await(() => board.session_id == 3));
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetEventInfo) + "42");
            Assert.Equal(6, board.type);
            Assert.Equal(300, board.total_point);
            Assert.Equal(2, cSystem.m_EventGroupId);
            // The level comes from the session 3 missions, all four of which sit at 19999.
            Assert.Equal(19999, VELDANIA.MissionLevelID);
            Assert.Equal(2, VELDANIA.MissionID);   // 300 points: the mission up to 500
        }
    }

    [Theory]
    [InlineData(3, "120", "4位")]   // the event runs: its points and rank are shown
    [InlineData(0, "", "")]         // no event: nothing is shown, and the FSM still moves on
    public void EventMissionSceneShowsThePointsAndRankOfTheEvent(int session, string points, string rank)
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Game.Master<M.cReceiveGetMasterEventChallengeMissions>(cSystem.DatabaseMgr.InitEventChallengeMissions,
                "{\"data\":[{\"id\":7,\"event_session_id\":3,\"challenge_mission_level_id\":19999,\"challenge_mission_id\":2,\"border_point\":500}]}");
            // The reply's session is the test's value; with 0 the scene is meant to show no event.
            GameSystem.Reply(server, T.GetEventInfo, "{\"code\":1,\"event_session_id\":" + session + ",\"point\":120,\"rank\":4}");
            // The mission the player came from, as the lobby leaves it.
            VELDANIA.SessionID = 3;
            VELDANIA.MstMission = new M.cChallengeMissionData { challenge_mission_level_id = 19999, challenge_mission_id = 2 };
            SceneManager.LoadScene("EventMission");
            var scene = Object.FindObjectOfType<cSceneEventMission>();
            // m_goEvent is replaced by a board holding Score/ScoreNum and Ranking/RankingNum
            // texts, which the asserts read.
            GameObject board = Game.Set(scene, "m_goEvent", Game.Objects("Score/ScoreNum", "Ranking/RankingNum"));
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");

            // The FSM reaches TRANSITION whether or not an event runs.
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetEventInfo) + "42");
            // MstEvent is the master row for session 3, level 19999 and mission 2, which is id 7.
            // It is 7 even when the reply names session 0, so it follows SessionID and MstMission
            // rather than the reply.
            Assert.Equal(7, VELDANIA.MstEvent.id);
            Assert.Equal(points, board.GetComponentInChild<Text>("Score/ScoreNum").text);
            Assert.Equal(rank, board.GetComponentInChild<Text>("Ranking/RankingNum").text);
            // EventInfo is kept only when the reply names a session above 0.
            Assert.Equal(session > 0, VELDANIA.EventInfo != null);
        }
    }

    /// <summary>
    /// Session 1 runs from 01-01 to 01-05 and session 2 from 01-10 to 01-20. The cases sit on the
    /// edges: one second before an end, exactly at an end, and exactly at a start, so a start
    /// counts as inside and an end as outside.
    /// </summary>
    [Theory]
    [InlineData("2020-01-04 23:59:59", "Lobby")]
    [InlineData("2020-01-05 00:00:00", "Main")]
    [InlineData("2020-01-10 00:00:00", "Lobby")]
    [InlineData("2020-01-20 00:00:00", "Main")]
    public void EventCheckGoesToTheLobbyOnlyWhileASessionRuns(string now, string next)
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Game.Master<M.cReceiveGetMasterEventSessions>(cSystem.DatabaseMgr.InitEventSessions, "{\"data\":[" +
                "{\"id\":1,\"start_at\":\"2020-01-01 00:00:00\",\"end_at\":\"2020-01-05 00:00:00\"}," +
                "{\"id\":2,\"start_at\":\"2020-01-10 00:00:00\",\"end_at\":\"2020-01-20 00:00:00\"}]}");
            // m_nowtime is a string in the same format as the master's start_at and end_at.
            cSystem.m_nowtime = now;

            new GameObject("EventCheck").AddComponent<cEventCheck>();
            // One frame is enough for cEventCheck to pick the next scene.
            Frames.Run(1);

            Assert.Equal(next, cSystem.SceneCtrl.NextSceneName);
        }
    }
}
