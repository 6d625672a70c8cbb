using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

public class SonarTests
{
    [Fact]
    public void SonarSceneWithAPositionSendsSonarGetPlacesThePointsNearItAndATapOnOneClaimsIt()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            GameSystem.LogIn(42);
            cSystem.PrefMgr.UserData.Basic.Stamina = 5;             // a claim costs 5 (SONAR_POINT_STAMINA_NUM)
            Game.Master<M.cReceiveGetMasterAvatarData>(cSystem.DatabaseMgr.MstAvator, "{\"data\":[{\"id\":0}]}");
            Game.Master<M.cReceiveGetMstCommons>(cSystem.DatabaseMgr.InitCommons, "{\"data\":[{\"name\":\"SONAR_POINT_STAMINA_NUM\",\"value\":\"5\"}]}");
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
            GameObject top = Game.Part(GameObject.Find("UpdownUI/UpdownUI"), "TopUI");     // the top bar parts the replies update
            Game.Part(top, "Stamina").AddComponent<cStaminaUpdate>();
            Game.Part(Game.Part(top, "Mileage"), "MileageBar");
            Game.Part(Game.Part(top, "AvatarImage"), "Avatar");
            var scene = Object.FindObjectOfType<cSceneSonar>();
            PlayMakerFSM fsm = Game.Fsm(scene, "INIT", "TRANSITION", "SonarMain");
            // The scene file's radar: the points' parent, the point (its tap target two levels under the checkpoint) and
            // mascot prefabs, the start button, the camera and the compass.
            GameObject points = Game.Set(scene, "m_goPoints", new GameObject("Points"));
            GameObject point = new GameObject("Point");
            point.SetActive(false);
            GameObject checkpoint = Game.Part(point, "sonar_checkpoint");
            checkpoint.AddComponent<Animator>();
            Game.Part(Game.Part(checkpoint, "Hit"), "sonar_checkpoint02").AddComponent<SphereCollider>();
            foreach (string particle in new[] { "checkpoint01", "checkpoint02", "checkpoint02_get", "checkpoint03_get", "checkpoint01get" })
                Game.Part(Game.Part(checkpoint, "Particle " + particle), "sonar_text").AddComponent<TextMesh>();
            Game.Set(scene, "m_goPoint", point);
            GameObject mascot = new GameObject("Mascot");
            Game.Part(mascot, "Model");
            Game.Set(scene, "m_goMascot", mascot);
            GameObject start = Game.Set(scene, "m_goSonarStart", new GameObject("SonarStart"));
            Game.Part(start, "Start");
            Game.Part(start, "Connect");
            Camera camera = Game.Set(scene, "m_MainCamera", new GameObject("Camera").AddComponent<Camera>());
            Game.Set(scene, "m_tfCameraView", camera.transform);
            Game.Set(scene, "m_CompassPlayer", new GameObject("CompassPlayer").transform);

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "INIT"));
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.SonarGet) + "42");
            Assert.Contains(cSystem.m_logList, log => log.action_id == 1100001);    // Start ran on past the device check
            Assert.NotNull(points.transform.Find("7"));             // the reply's event mascot

            scene.FirstGPSStart();                                  // the first fix, which the scene's FSM (not here) calls

            Assert.True(GameSystem.Await(() => points.transform.Find("1") != null));
            Assert.Equal("Gate\n111m", points.transform.Find("1").GetComponentInChild<TextMesh>("sonar_checkpoint/Particle checkpoint01/sonar_text").text);
            Assert.Null(points.transform.Find("2"));                // 11 km: past the radar's 5 km

            // The radar (state SonarMain, which the FSM reaches after INIT); the camera looks at point 1 and it is tapped.
            fsm.Fsm.GetState("INIT").AddTransition("SonarMain", "SonarMain");
            fsm.SendEvent("SonarMain");
            GameSystem.Reply(server, T.SonarUpdate, "{\"result\":1,\"get_item_list\":[],\"complete_item_list\":[],\"user_data\":{\"stamina\":15}}");
            Transform target = points.transform.Find("1/sonar_checkpoint/Hit/sonar_checkpoint02");
            camera.transform.position = target.position - Vector3.forward * 5f;
            Input.Tap(camera.WorldToScreenPoint(target.position));

            // The reply is applied: the user data it holds, and SonarGet sent again.
            Assert.True(GameSystem.Await(() => server.Requests.Count(r => r.Path.StartsWith(GameSystem.Api(T.SonarGet))) == 2));
            Assert.Equal(1, (int)GameSystem.Sent(server, T.SonarUpdate)["sonar_id"]);
            Assert.Equal(15, cSystem.PrefMgr.UserData.Basic.Stamina);
        }
    }

    // A claim whose reply holds no items shows no item popup; the next tap on a point claims again.
    [Fact]
    public void AfterAClaimWithNoItemsTheNextTapClaimsAgain()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            GameSystem.LogIn(42);
            cSystem.PrefMgr.UserData.Basic.Stamina = 50;
            Game.Master<M.cReceiveGetMasterAvatarData>(cSystem.DatabaseMgr.MstAvator, "{\"data\":[{\"id\":0}]}");
            Game.Master<M.cReceiveGetMstCommons>(cSystem.DatabaseMgr.InitCommons, "{\"data\":[{\"name\":\"SONAR_POINT_STAMINA_NUM\",\"value\":\"5\"}]}");
            Game.Master<M.cReceiveGetMasterSonarPoints>(cSystem.DatabaseMgr.InitSonarPoints, "{\"data\":[{\"id\":1,\"point_name\":\"Gate\"}]}");
            GameSystem.Reply(server, T.SonarGet, "{\"result\":1,\"sonar_point_list\":[]}");
            GameSystem.Reply(server, T.SonarUpdate, "{\"result\":1,\"get_item_list\":[],\"complete_item_list\":[],\"user_data\":{\"stamina\":45}}");

            SceneManager.LoadScene("Sonar");
            Game.UpdownUI();
            GameObject top = Game.Part(GameObject.Find("UpdownUI/UpdownUI"), "TopUI");
            Game.Part(top, "Stamina").AddComponent<cStaminaUpdate>();
            Game.Part(Game.Part(top, "Mileage"), "MileageBar");
            Game.Part(Game.Part(top, "AvatarImage"), "Avatar");
            var scene = Object.FindObjectOfType<cSceneSonar>();
            PlayMakerFSM fsm = Game.Fsm(scene, "GET_ITEM", "SonarMain");
            fsm.Fsm.GetState("SonarMain").AddTransition("GET_ITEM", "GET_ITEM");
            fsm.Fsm.GetState("GET_ITEM").AddTransition("SonarMain", "SonarMain");
            // Point 1 on the radar (its tap target two levels under the checkpoint), the camera and the compass.
            GameObject checkpoint = Game.Part(new GameObject("1"), "sonar_checkpoint");
            checkpoint.AddComponent<Animator>();
            GameObject target = Game.Part(Game.Part(checkpoint, "Hit"), "sonar_checkpoint02");
            target.AddComponent<SphereCollider>();
            Camera camera = Game.Set(scene, "m_MainCamera", new GameObject("Camera").AddComponent<Camera>());
            camera.transform.position = target.transform.position - Vector3.forward * 5f;
            Game.Set(scene, "m_tfCameraView", camera.transform);
            Game.Set(scene, "m_CompassPlayer", new GameObject("CompassPlayer").transform);
            Game.Set(scene, "m_go3DObjectPos", new GameObject("3DObjectPos"));
            Frames.Run(1);

            for (int claims = 1; claims <= 2; claims++)
            {
                fsm.SendEvent("SonarMain");
                Input.Tap(camera.WorldToScreenPoint(target.transform.position));
                Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "GET_ITEM"));
                Assert.Equal(claims, server.Requests.Count(r => r.Path.StartsWith(GameSystem.Api(T.SonarUpdate))));
            }
        }
    }
}
