using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

public class SonarTests
{
    [Fact]
    public void SonarSceneWithAPositionSendsSonarGetAndPlacesThePointsNearIt()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            cSystem.m_nowtime = "2020-01-02 12:00:00";
            // Menu 1 > group 1 > points 1 (0.001 degrees north of the player, about 111 m) and 2 (0.1 degrees, 11 km); event 7.
            Game.Master<M.cReceiveGetMasterSonarMenus>(cSystem.DatabaseMgr.InitSonarMenus, "{\"data\":[{\"id\":1}]}");
            Game.Master<M.cReceiveGetMasterSonarGroups>(cSystem.DatabaseMgr.InitSonarGroups, "{\"data\":[{\"id\":1,\"menu_id\":1}]}");
            Game.Master<M.cReceiveGetMasterSonarGroupPoints>(cSystem.DatabaseMgr.InitSonarGroupPoints,
                "{\"data\":[{\"id\":1,\"sonar_group_id\":1,\"sonar_point_id\":1},{\"id\":2,\"sonar_group_id\":1,\"sonar_point_id\":2}]}");
            Game.Master<M.cReceiveGetMasterSonarPoints>(cSystem.DatabaseMgr.InitSonarPoints, "{\"data\":[" +
                "{\"id\":1,\"gps_coordinate_x\":35.001,\"gps_coordinate_y\":135.0,\"point_name\":\"Gate\",\"gps_range\":200}," +
                "{\"id\":2,\"gps_coordinate_x\":35.1,\"gps_coordinate_y\":135.0,\"point_name\":\"Far\",\"gps_range\":200}]}");
            Game.Master<M.cReceiveGetMasterSonarEvents>(cSystem.DatabaseMgr.InitSonarEvents, "{\"data\":[{\"id\":7,\"name\":\"Helper\",\"asset_bundle_name\":\"sonar/helper\"}]}");
            GameSystem.Reply(server, T.SonarGet, "{\"result\":1,\"sonar_point_list\":[],\"event_sonar_data_list\":[7]}");
            Input.location.SetPosition(35f, 135f);

            SceneManager.LoadScene("Sonar");
            Game.UpdownUI();
            var scene = Object.FindObjectOfType<cSceneSonar>();
            PlayMakerFSM fsm = Game.Fsm(scene, "INIT", "TRANSITION");
            // The scene file's radar: the points' parent, the point and mascot prefabs, the start button.
            GameObject points = Game.Set(scene, "m_goPoints", new GameObject("Points"));
            GameObject point = new GameObject("Point");
            GameObject checkpoint = Game.Part(point, "sonar_checkpoint");
            checkpoint.AddComponent<Animator>();
            foreach (string particle in new[] { "checkpoint01", "checkpoint02", "checkpoint02_get", "checkpoint03_get", "checkpoint01get" })
                Game.Part(Game.Part(checkpoint, "Particle " + particle), "sonar_text").AddComponent<TextMesh>();
            Game.Set(scene, "m_goPoint", point);
            GameObject mascot = new GameObject("Mascot");
            Game.Part(mascot, "Model");
            Game.Set(scene, "m_goMascot", mascot);
            GameObject start = Game.Set(scene, "m_goSonarStart", new GameObject("SonarStart"));
            Game.Part(start, "Start");
            Game.Part(start, "Connect");

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "INIT"));
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.SonarGet) + "42");
            Assert.NotNull(points.transform.Find("7"));             // the reply's event mascot

            scene.FirstGPSStart();                                  // the first fix, which the scene's FSM (not here) calls

            Assert.True(GameSystem.Await(() => points.transform.Find("1") != null));
            Assert.Equal("Gate\n111m", points.transform.Find("1").GetComponentInChild<TextMesh>("sonar_checkpoint/Particle checkpoint01/sonar_text").text);
            Assert.Null(points.transform.Find("2"));                // 11 km: past the radar's 5 km
        }
    }
}
