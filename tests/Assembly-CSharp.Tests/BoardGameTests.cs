using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using T = cServerConnectManager.eConnectType;

/// <summary>
/// The board game: a match on a small map, driven through the scene's own turn steps (the states its FSM calls by name).
/// The scene file, its FSM and its map tiles are not here: the test builds only the parts those steps reach for.
/// </summary>
public class BoardGameTests
{
    // Route 1 runs A(101) - B(102) - C(103) and scores 10; route 2 runs A - D(104) - C and scores 20.
    const string Stations = "{\"data\":[" +
        "{\"id\":101,\"routes_ids\":\"1_2\",\"next_station_id1\":\"\",\"next_station_id2\":\"102_104\",\"train_model_name\":\"tra_103_01\"}," +
        "{\"id\":102,\"routes_ids\":\"1\",\"next_station_id1\":\"101\",\"next_station_id2\":\"103\",\"train_model_name\":\"tra_103_01\"}," +
        "{\"id\":103,\"routes_ids\":\"1_2\",\"next_station_id1\":\"102_104\",\"next_station_id2\":\"\",\"train_model_name\":\"tra_103_01\"}," +
        "{\"id\":104,\"routes_ids\":\"2\",\"next_station_id1\":\"101\",\"next_station_id2\":\"103\",\"train_model_name\":\"tra_103_01\"}]}";
    const string Routes = "{\"data\":[" +
        "{\"id\":1,\"route_name\":\"R1\",\"start_station_id\":101,\"stop_station_id\":103,\"stop_station_ids\":\"101_102_103\",\"complete_score\":10,\"route_search\":1}," +
        "{\"id\":2,\"route_name\":\"R2\",\"start_station_id\":101,\"stop_station_id\":103,\"stop_station_ids\":\"101_104_103\",\"complete_score\":20,\"route_search\":1}]}";
    // A one-round mission for two players from A to C; {0} is its clear condition (by default: finish first).
    const string Mission = "{{\"id\":1,\"challenge_mission_level_id\":1,\"challenge_mission_id\":1,{0}," +
        "\"mission_turn\":1,\"npc_user_num\":2,\"start_point\":101,\"destinations\":\"103\",\"destination_quantity_str\":\"1\"," +
        "\"sub_clear_condition_value_1_str\":\"\",\"sub_clear_condition_value_2_str\":\"\",\"sub_clear_condition_value_3_str\":\"\"}}";
    const string FinishFirst = "\"clear_condition_type\":1,\"clear_condition_value\":\"0_1_0\"";

    [Fact]
    public void ARoundMovesScoresRanksAndSendsTheResult()
    {
        using (var server = new GameServer())
        {
            var scene = NewMatch(server, FinishFirst);
            GameSystem.Reply(server, T.EndChallengeMissionInfo, "{\"result\":1,\"code\":1}");
            var me = cSystem.PrefMgr.GameData.PlayerInfo[0].Status;

            Game.Call(scene, "OnInitTurn");         // round 1, player 0: boards at the start A
            Assert.Equal(0, cSystem.CharacterMgr.OperatePlayerIndex);
            Ride(0, 102, 103);                      // rides route 1 to its end C
            Assert.Equal(new[] { 1 }, me.RouteComplete.ToArray());
            Assert.Equal(10, me.Point);
            Game.Call(scene, "OnTurnChangeEffect"); // ranks; the round is not over yet
            Assert.Equal(0, me.GameRanking);

            Game.Call(scene, "OnInitTurn");         // player 1 stays at A
            Assert.Equal(1, cSystem.CharacterMgr.OperatePlayerIndex);
            Game.Call(scene, "OnTurnChangeEffect"); // the last player of the last round: the match ends
            Assert.Equal(1, cSystem.PrefMgr.GameData.PlayerInfo[1].Status.GameRanking);

            scene.Action_ToResultConnect();
            Assert.True(GameSystem.Await(() => VELDANIA.RewardMission != null));
            JsonData sent = GameSystem.Sent(server, T.EndChallengeMissionInfo);
            Assert.Equal(1, (int)sent["rank"]);
            Assert.Equal(1, (int)sent["clear_flag"]);
            Assert.Equal(10, (int)sent["score"]);
        }
    }

    [Fact]
    public void ALineRiddenBackwardsIsCompletedOnlyByTheLineOfTheLastLeg()
    {
        using (var server = new GameServer())
        {
            var scene = NewMatch(server, FinishFirst);
            var me = cSystem.PrefMgr.GameData.PlayerInfo[0].Status;
            me.NowStation = 103;
            Game.Call(scene, "OnInitTurn");         // boards at C, the far end of both lines
            Ride(0, 104, 101);                      // back to A over D: route 2 only
            Assert.Equal(new[] { 2 }, me.RouteComplete.ToArray());
            Assert.Equal(20, me.Point);
        }
    }

    [Theory]
    // Type 11: link up with N other players; there are only three others, so N above three asks for three.
    [InlineData(4, 3, true)]
    [InlineData(2, 1, false)]
    public void ALinkUpMissionCountsTheOthersLinked(int target, int linked, bool cleared)
    {
        using (var server = new GameServer())
        {
            var scene = NewMatch(server, "\"clear_condition_type\":11,\"clear_condition_value\":\"1_4_" + target + "\"");
            for (int i = 0; i < linked; i++) cSystem.PrefMgr.GameData.PlayerInfo[0].Status.ConsolidatedUser[i] = true;
            Assert.Equal(cleared, scene.CheckGameEnd(true));
        }
    }

    [Fact]
    public void AMissionAskingForEveryTrainTypeClearsWhenTypes0To4AreAllUsed()
    {
        using (var server = new GameServer())
        {
            // Type 15 with train type 0: use every type, 0 to 4.
            var scene = NewMatch(server, "\"clear_condition_type\":15,\"clear_condition_value\":\"0_4_0\"");
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.btsUseTrainType = 0x1F;
            Assert.True(scene.CheckGameEnd(true));
        }
    }

    [Fact]
    public void InAMultiplayerMatchASeatWhosePlayerIsNotInTheRoomIsPlayedByTheComputer()
    {
        using (var server = new GameServer())
        {
            NewMatch(server, FinishFirst);
            PhotonNetwork.ConnectUsingSettings("v");
            Assert.True(Frames.RunUntil(() => PhotonNetwork.insideLobby, 10));
            PhotonNetwork.CreateRoom("Room", new RoomOptions(), null);
            Assert.True(Frames.RunUntil(() => PhotonNetwork.inRoom, 10));
            // Seat 1 is a person who is not in the room (any more).
            var gone = (PhotonPlayer)System.Activator.CreateInstance(typeof(PhotonPlayer),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { 2, "Bob" }, null);
            cSystem.MultiPlayMgr.IsMultiMode = true;
            cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(PhotonNetwork.player, 0, -1, 7, 0, 0));
            cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(gone, 0, -1, 43, 0, 0));

            cSystem.CharacterMgr.SetCollectPlayer(new cPlayer[0]);   // the seats of the trains already set

            Assert.Equal(cPlayer.eCharaType.Player, cSystem.CharacterMgr.PlayerType(0));
            Assert.Equal(cPlayer.eCharaType.Com, cSystem.CharacterMgr.PlayerType(1));
        }
    }

    [Theory]
    // Points 20, 10, 20, 5: tied players share the higher rank, or the lower one where the event asks for it.
    [InlineData(veldania.順位.UPPERLEVEL, new[] { 0, 2, 0, 3 })]
    [InlineData(veldania.順位.SUBORDINATE, new[] { 1, 2, 1, 3 })]
    public void TiedPlayersShareARank(int tie, int[] ranks)
    {
        Frames.Reset();
        VELDANIA.ResetMission();
        var players = ick.Ary.New<cPreferenceManager.cGameDataInfo.cPlayerInfo>(4);
        int[] points = { 20, 10, 20, 5 };
        for (int i = 0; i < 4; i++) players[i].Status.Point = points[i];
        veldania.順位.Init(players);
        veldania.順位.Sort(VELDANIA.Ruleスコア, players, tie);
        for (int i = 0; i < 4; i++) Assert.Equal(ranks[i], veldania.順位.ByIndex(i));
    }

    [Fact]
    public void AWarpWhoseEffectIsNotLoadedStillEnds()
    {
        using (var server = new GameServer())
        {
            var scene = NewMatch(server, FinishFirst);
            bool ended = false;
            // The warp effect's bundle is not here; the warp waits for this callback.
            var effect = scene.EventWarpStartEffect(new cSceneMaingame.cEventWarp(0, 103), () => ended = true);
            while (effect.MoveNext()) { }
            Assert.True(ended);
        }
    }

    [Fact]
    public void AScoreMovedFromTwoLinkedPartnersReachesTheirPartnerInFull()
    {
        using (var server = new GameServer())
        {
            var scene = NewMatch(server, FinishFirst, 3);
            var players = cSystem.PrefMgr.GameData.PlayerInfo;
            for (int i = 1; i < 3; i++) { players[i].Status.Point = 50; players[i].Status.Consolidated = 0; }
            Game.Set(scene, "m_EventType", 2);
            // Type 39: 30 points go to player 0; the two players linked to it take the effect in its place.
            scene.EventEffectRun(39, 0, 0, 30);
            Assert.Equal(new[] { 60, -30, -30, 0 }, (int[])Game.Get(scene, "m_ScoreAdd"));
        }
    }

    [Theory]
    // Asking for more destinations than the mission lists draws each listed one once: a rule 2 mission (4 or 5) from
    // a station list of three, whose last one is kept for the end, and a count of 0 (8 to 20) from a list of three.
    [InlineData("102_103_104", "\"mission_rule\":2,\"destinations\":\"103\",\"destination_quantity_str\":\"1\"")]
    [InlineData(null, "\"mission_rule\":1,\"destinations\":\"102_103_104\",\"destination_quantity_str\":\"0\"")]
    public void AMissionAskingForMoreDestinationsThanItListsDrawsEachListedOnce(string stationList, string destinations)
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            string mission = "{\"id\":1,\"challenge_mission_level_id\":1,\"challenge_mission_id\":1," + destinations + ",\"start_point\":101}";
            Game.Master<cServerConnectManager.cReceiveGetMstChallengeMission>(cSystem.DatabaseMgr.InitChallenge, "{\"data\":[" + mission + "]}");
            if (stationList != null)
                Game.Master<cServerConnectManager.cReceiveGetMasterChallengeMissionStations>(cSystem.DatabaseMgr.InitChallengeMissionStations,
                    "{\"data\":[{\"id\":1,\"mission_level_id\":1,\"mission_id\":1,\"start_stations\":\"101\",\"destination_stations\":\"" +
                    stationList + "\",\"destination_quantity_str\":\"1_3\"}]}");
            VELDANIA.ResetMission();
            VELDANIA.MstMission = JsonMapper.ToObject<cServerConnectManager.cChallengeMissionData>(mission);
            cSystem.PrefMgr.GameData.SetQuestInfo();
            int[] drawn = cSystem.PrefMgr.GameData.QuestInfo.Destination;
            Assert.Equal(new[] { 102, 103, 104 }, drawn.OrderBy(d => d));
            if (stationList != null) Assert.Equal(104, drawn[2]);
        }
    }

    // The stop the player's train makes at a station after passing the given ones, as the scene's phase end records it.
    static void Ride(int player, params int[] stations)
    {
        var status = cSystem.PrefMgr.GameData.PlayerInfo[player].Status;
        status.RouteHistoryViaStation.AddRange(stations);
        status.NowStation = stations[stations.Length - 1];
        cSystem.SceneCtrl.GetScene<cSceneMaingame>().CheckRouteComplete(player, status.NowStation);
    }

    static cSceneMaingame NewMatch(GameServer server, string clear, int players = 2)
    {
        GameSystem.Boot(server);
        string mission = string.Format(Mission, clear);
        Game.Master<cServerConnectManager.cReceiveGetMasterStationData2>(cSystem.DatabaseMgr.InitStation2, Stations);
        Game.Master<cServerConnectManager.cReceiveGetMasterRouteData>(cSystem.DatabaseMgr.InitRoute, Routes);
        Game.Master<cServerConnectManager.cReceiveGetMstChallengeMission>(cSystem.DatabaseMgr.InitChallenge, "{\"data\":[" + mission + "]}");
        VELDANIA.ResetMission();
        VELDANIA.MstMission = JsonMapper.ToObject<cServerConnectManager.cChallengeMissionData>(mission);
        cSystem.PrefMgr.UserData.Basic = new cPreferenceManager.cUserDataInfo.cUserInfo(null) { UserId = 7, Name = "Me" };
        var game = cSystem.PrefMgr.GameData;
        game.SetQuestInfo();
        // The players as the scene's start sets them up (it needs the whole scene file).
        game.PlayerInfo = ick.Ary.New<cPreferenceManager.cGameDataInfo.cPlayerInfo>(players);
        foreach (var info in game.PlayerInfo)
        {
            info.Status.NowStation = game.QuestInfo.StartStation;
            info.Status.Consolidated = -1;
            info.Status.NotUseCard = new int[5];
            info.Status.StopDestination = new bool[game.QuestInfo.Destination.Length];
        }
        game.PlayerInfo[0].Status.user_id = 7;
        veldania.順位.Init(game.PlayerInfo);

        // The scene object with its FSM component, not started (the engine registers it on load).
        var root = new GameObject("Maingame");
        root.AddComponent<PlayMakerFSM>();
        var scene = root.AddComponent<cSceneMaingame>();
        root.SetActive(false);
        cSystem.SceneCtrl.Scene = scene;
        scene.m_PlayerCount = players;
        Game.Set(scene, "m_MapIndexData", new System.Collections.Generic.Dictionary<int, int> { { 0, -1 } });   // no map tiles
        Game.Set(scene, "m_TutorialController", new GameObject("Tutorial").AddComponent<cLobbyTutorialController>());
        // Of its UI, only the player panels that the score effects and rank icons are placed on.
        var ui = new GameObject("UI");
        Transform header = Part(Part(ui.transform, "2D"), "MainUI_Header");
        for (int i = 1; i <= 4; i++) Part(Part(header, "MemberState" + i), "Rank").gameObject.AddComponent<UnityEngine.UI.Image>();
        scene.pMaingameUI = ui.AddComponent<cMaingameUI>();

        // The players' trains, with the parts of the train prefab that the turn steps reach for.
        var trains = new cPlayer[players];
        for (int i = 0; i < players; i++)
        {
            var go = new GameObject("Train");
            go.AddComponent<PlayMakerFSM>();
            Transform model = Part(go.transform, "Model"), others = Part(model, "HUD_avatar_other");
            Part(model, "CenterPosition"); Part(model, "Train"); Part(model, "HUD_avatar");
            for (int k = 1; k <= 3; k++) Part(others, "HUD_avatar_" + k);
            trains[i] = go.AddComponent<cPlayer>();
            trains[i].PlayerId = i;
        }
        cSystem.CharacterMgr.m_myIndex = 0;
        cSystem.CharacterMgr.SetCollectPlayer(trains);
        Frames.Run(1);
        Game.Call(scene, "LoadWait_Finish");
        return scene;
    }

    static Transform Part(Transform parent, string name)
    {
        var part = new GameObject(name).AddComponent<RectTransform>().transform;
        part.SetParent(parent);
        return part;
    }
}
