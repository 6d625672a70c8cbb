/*
 * Exercises the multiplayer lobby against a test game server and Photon. Lobby boots the game,
 * fills in the user data the lobby reads (basic info, deck, cards, server version, challenge
 * mission), then builds the lobby object, whose Awake starts the Photon connection.
 * LobbyInAFreeMatchRoom goes further: it waits for Photon's lobby, sets what the free match button
 * would set, enters matching and waits for a room. The tests then check the room's properties and
 * start seed, the BoostItem count, the stamina shown per rank match, and reconnecting after a
 * disconnect.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests
{
    // The game after login, as the server's replies leave it, and the lobby scene's object (its FSM, PhotonView
    // and party), whose Awake connects to Photon.
    static cSceneLobby Lobby(GameServer server)
    {
        GameSystem.Boot(server);
        // Basic is replaced outright; its fields are what the room reads back: Name becomes the
        // room's "Owner", UserId its "ID", and Rank the room parameter's m_Rank checked as 7.
        var basic = cSystem.PrefMgr.UserData.Basic = new cPreferenceManager.cUserDataInfo.cUserInfo();
        basic.UserId = 42; basic.Name = "Ann"; basic.AvatarFace = 3; basic.Rank = 7;
        // Only the first deck holds a card (user card 11); with card 11 mapped to train card 501
        // below, the player's "Deck1" property reads "501_0_0".
        cSystem.PrefMgr.UserData.InitDeckData(JsonMapper.ToObject<cServerConnectManager.cReceiveGetDeckInfo>(
            "{\"deck_data\":[{\"train_card_ids\":[11,0,0]},{\"train_card_ids\":[0,0,0]},{\"train_card_ids\":[0,0,0]}]}"));
        cSystem.PrefMgr.UserData.InitUserCard(JsonMapper.ToObject<cServerConnectManager.cReceiveGetCard>(
            "{\"train_card_data\":[{\"user_train_card_id\":11,\"train_card_id\":501}]}"));
        // The local server version, the one the BoostItem test's player predates.
        cSystem.m_serverVersion = "1.1.8";
        VELDANIA.ResetMission();
        // Level 9999 is the level the stamina test's mission rows use and look up.
        VELDANIA.MstMission = new cServerConnectManager.cChallengeMissionData { challenge_mission_level_id = 9999 };
        return NewLobbyObject();
    }

    /// <summary>
    /// The FSM, PhotonView and party are added before cSceneLobby, so they already exist when its
    /// Awake runs inside AddComponent.
    /// </summary>
    static cSceneLobby NewLobbyObject()
    {
        var lobby = new GameObject("SceneLobby");
        lobby.AddComponent<PlayMakerFSM>();
        lobby.AddComponent<PhotonView>();
        lobby.AddComponent<cMultiParty>();
        return lobby.AddComponent<cSceneLobby>();
    }

    // The lobby once it is in Photon's lobby and then, through the free match, in a room of its own.
    static cSceneLobby LobbyInAFreeMatchRoom(GameServer server)
    {
        cSceneLobby scene = Lobby(server);
        var party = scene.GetComponent<cMultiParty>();
        Assert.True(Frames.RunUntil(() => PhotonNetwork.insideLobby, 10));

        // What the free match button sets before the FSM enters matching (the button's UI is not here).
        cSystem.MultiPlayMgr.IsMultiMode = true;
        // The room parameters are reset first, then competition 1 is set, which the first test
        // reads back from the room.
        party.ShowRoomParamInit();
        party.m_pRoomParam_Now.m_nCompetition = 1;
        scene.OnMatchmakingInit();
        Assert.True(Frames.RunUntil(() => PhotonNetwork.inRoom, 10));
        return scene;
    }

    [Fact]
    public void FreeMatchCreatesARoomAsMasterAndTheStartSeedReachesTheLocalPlayer()
    {
        using (var server = new GameServer())
        {
            cSceneLobby scene = LobbyInAFreeMatchRoom(server);
            var party = scene.GetComponent<cMultiParty>();

            // Master client and multi leader: this client created the room rather than joining
            // one.
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.True(cSystem.MultiPlayMgr.IsMultiLeader);
            Room room = PhotonNetwork.room;
            Assert.Equal(4, room.MaxPlayers);
            Assert.Equal("Ann", room.CustomProperties["Owner"]);
            Assert.Equal(42, room.CustomProperties["ID"]);
            Assert.Equal("501_0_0", PhotonNetwork.player.CustomProperties["Deck1"]);
            // The player list holds just the local player, as user 42, and MyPhotonID is its
            // Photon ID.
            var seat = Assert.Single(cSystem.MultiPlayMgr.m_pListPlayer);
            Assert.Same(PhotonNetwork.player, seat.Player);
            Assert.Equal(42, seat.UserID);
            Assert.Equal(PhotonNetwork.player.ID, cSystem.MultiPlayMgr.MyPhotonID);

            // What the master reads back from its room (JoinedRoom does it before the player panels it cannot show).
            party.setSelectRoomParam(room);
            Assert.Equal(1, party.m_pRoomParam_Now.m_nCompetition);
            Assert.Equal(7, cSystem.MultiPlayMgr.roomParam.m_Rank);
            Assert.Equal(string.Empty, party.m_pRoomParam_Now.m_sPassword);

            scene.OnMatchmakingStartGame();
            Assert.False(room.IsOpen);
            // SendGameStart must reseed Random with (int)Time.time: the generator is first seeded
            // with seed + 1, so the value drawn after the call only matches a fresh seed-seeded
            // generator if the call reseeded it. No frame runs in between, so Time.time is
            // unchanged.
            int seed = (int)Time.time;
            Random.InitState(seed + 1);
            scene.SendGameStart();
            float sent = Random.value;
            Random.InitState(seed);
            Assert.Equal(Random.value, sent);
        }
    }

    [Fact]
    public void TheRoomItemsCountAPlayerFromAServerBefore118AsHavingNoBoostItem()
    {
        using (var server = new GameServer())
        {
            cSceneLobby scene = LobbyInAFreeMatchRoom(server);

            // A player who joined as a server before 1.1.8 has it (OnSelectRoomBtn): no BoostItem.
            var other = (PhotonPlayer)System.Activator.CreateInstance(typeof(PhotonPlayer),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { 2, "Bob" }, null);
            other.CustomProperties["ID"] = 43;
            other.CustomProperties["EffectItem"] = 0;
            cSystem.MultiPlayMgr.m_pListPlayer.Add(new cMultiPlayManager.cMultiPlayer(other, 0, -1, 43, 0, 0));

            // What the first seat does when a player arrives or leaves.
            scene.changeRoomEffectItem();
            // Assert.Equal compares the arrays element by element: all four seats must count zero
            // boost items.
            Assert.Equal(new int[4], PhotonNetwork.room.CustomProperties["BoostItem"]);
        }
    }

    static Text NewText() { return new GameObject("Text").AddComponent<Text>(); }

    [Fact]
    public void EachRankMatchChargesTheMissionWhoseStaminaItShows()
    {
        using (var server = new GameServer())
        {
            cSceneLobby scene = Lobby(server);
            var party = scene.GetComponent<cMultiParty>();
            // Two missions at level 9999, costing 3 and 8 stamina; 10 stamina below covers either.
            Game.Master<cServerConnectManager.cReceiveGetMstChallengeMission>(cSystem.DatabaseMgr.InitChallenge,
                "{\"data\":[{\"id\":3,\"challenge_mission_level_id\":9999,\"challenge_mission_id\":3,\"mission_stamina\":3}," +
                "{\"id\":4,\"challenge_mission_level_id\":9999,\"challenge_mission_id\":4,\"mission_stamina\":8}]}");
            // The UI the rank press reaches: the waiting panel's rule and stamina texts, the
            // countdown, four player objects, the matching title, and a blocker holding a text and
            // a start button.
            var panel = Game.Set(party, "Waiting_Panel", new GameObject("Waiting").AddComponent<cMultiPartyRoomCell>());
            panel.RuleText = NewText();
            panel.StaminaText = NewText();
            Game.Set(party, "m_CountdownText", NewText());
            for (int i = 0; i < 4; i++) party.pPlayer.Add(new GameObject("Player").AddComponent<cMultiPartyPlayerObj>());
            Game.Set(scene, "m_txMatchingTitle", NewText());
            var blocker = Game.Set(party, "m_MatchingBlockerUI", new GameObject("Blocker"));
            NewText().transform.SetParent(blocker.transform);
            new GameObject("StartButton").transform.SetParent(blocker.transform);
            cSystem.PrefMgr.UserData.Basic.Stamina = 10;

            for (int index = 0; index < 2; index++)
            {
                scene.OnMatchmakingRankPressed(index);
                // The charge is the stamina of mission competition + 1 at level 9999; the panel
                // must show that same number after each press.
                int charged = cSystem.DatabaseMgr.GetChallengeInfo(9999, party.m_pRoomParam_Now.m_nCompetition + 1).mission_stamina;
                Assert.Equal(panel.StaminaText.text, charged.ToString());
            }
        }
    }

    [Fact]
    public void TheLobbyConnectsAgainAfterADisconnect()
    {
        using (var server = new GameServer())
        {
            cSceneLobby scene = Lobby(server);
            Assert.True(Frames.RunUntil(() => PhotonNetwork.insideLobby, 10));
            // Leaving the lobby for home disconnects; the next visit's lobby must connect again.
            Object.Destroy(scene.gameObject);
            // Destroying the lobby alone is not awaited; the test waits for Photon to report
            // Disconnected before building the next lobby.
            cSystem.MultiPlayMgr.Disconnect();
            Assert.True(Frames.RunUntil(() => PhotonNetwork.connectionState == ConnectionState.Disconnected, 10));

            // No second boot: only the new object's Awake can bring Photon back into the lobby.
            NewLobbyObject();
            Assert.True(Frames.RunUntil(() => PhotonNetwork.insideLobby, 10));
        }
    }
}
