using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The rules the boot path rests on: the actors' routine scheduler, the pools of the managers, the localised texts
// and the debug manager's log window and request queue.
public class RuntimeTests
{
    static void Boot()
    {
        Frames.Reset();
        SceneManager.LoadScene("Logo");
        Frames.Run(2);
    }

    [Fact]
    public void ActorSchedulerRunsEachRoutineOncePerFrameUntilItReturnsTrue()
    {
        Frames.Reset();
        var actor = new GameObject("Actor").AddComponent<cActor>();
        int a = 0, b = 0;
        int idA = actor.PlayCoroutine(() => ++a == 3);
        int idB = actor.PlayCoroutine(() => { b++; return false; });
        Assert.True(actor.IsFirstActionCoroutine(idB));

        Frames.Run(1);
        Assert.Equal(new[] { 1, 1 }, new[] { a, b });
        Assert.False(actor.IsFirstActionCoroutine(idB));

        actor.PauseCoroutine(idB);
        Frames.Run(3);
        Assert.Equal(new[] { 3, 1 }, new[] { a, b });   // A ended on its third call, B waited

        actor.ResumeCoroutine(idB);
        Frames.Run(1);
        actor.StopCoroutine(idB);
        Frames.Run(2);
        Assert.Equal(new[] { 3, 2 }, new[] { a, b });
    }

    // A routine that stops itself and returns leaves the others running.
    [Fact]
    public void ActorSchedulerGoesOnAfterARoutineStopsItself()
    {
        Frames.Reset();
        var actor = new GameObject("Actor").AddComponent<cActor>();
        int a = 0, b = 0, idB = 0;
        actor.PlayCoroutine(() => { a++; return false; });
        idB = actor.PlayCoroutine(() => { b++; actor.StopCoroutine(idB); return false; });
        Frames.Run(3);
        Assert.Equal(new[] { 3, 1 }, new[] { a, b });
    }

    // The edit map's camera asked to jump to a target after a delay gets there once the delay is over.
    [Fact]
    public void EditMapCameraJumpsToItsTargetAfterTheDelay()
    {
        Boot();
        cEditMapCameraManager cameras = cSystem.EditMapCameraMgr;
        cameras.SetMainCamera("Camera/Main");
        var target = new GameObject("Target");
        target.transform.position = new Vector3(10f, 0f, 5f);
        cameras.SetTarget(target.transform, 0f, Vector3.zero, 0.2f);
        Frames.Run(15);
        Assert.Equal(new Vector3(10f, 0f, 5f), cameras.AxisPosition);
    }

    [Fact]
    public void ObjectPoolKeepsOneEntryPerKeyUntilReleased()
    {
        Boot();
        cObjectPoolManager pool = cSystem.ObjPoolMgr;
        var prefab = new GameObject("Prefab");
        int completed = 0, destroyed = 0;

        pool.SetObjectPool(new object[] { prefab }, "key", d => completed++, null, null, d => destroyed++);
        Assert.Same(prefab, pool.GetObjectPoolData<GameObject>("key"));
        // Asked again without forcing: the cached entry completes again and no second one is made.
        Assert.Null(pool.SetObjectPool(new object[] { prefab }, "key", null, null, null, null, null, false));
        Assert.Equal(2, completed);

        GameObject made = pool.GetReAttachShaderGameObject(cObjectPoolManager.NONE_ASSET_BUNDLE, "key");
        Assert.NotNull(made);
        Assert.Same(made, pool.GetReAttachShaderGameObject(cObjectPoolManager.NONE_ASSET_BUNDLE, "key"));

        pool.ReleaseAll();
        Frames.Run(1);
        Assert.Null(pool.GetObjectPoolData("key"));
        Assert.Equal(1, destroyed);
        Assert.True(made == null && prefab != null);
    }

    // Two parts wait for one pooled asset and the first one leaves: the second still hears that it has loaded.
    [Fact]
    public void PoolDataKeepsTheOtherCallbackWhenOneIsRemoved()
    {
        Frames.Reset();
        var data = new GameObject("Pool").AddComponent<cObjectPoolData>();
        int heard = 0;
        UnityEngine.Events.UnityAction<cObjectPoolData> first = d => { }, second = d => heard++;
        data.Add(cObjectPoolData.eEvntType.LoadComplete, first);
        data.Add(cObjectPoolData.eEvntType.LoadComplete, second);

        data.Remove(cObjectPoolData.eEvntType.LoadComplete, first);
        data.Invoke(cObjectPoolData.eEvntType.LoadComplete);

        Assert.Equal(1, heard);
    }

    [Fact]
    public void FlyweightManagersShareAndDisposeTheirObjects()
    {
        Boot();
        cCameraManager cameras = cSystem.CameraMgr;
        GameObject camera = cameras.GetValue("Camera/Main"), second = cameras.GetValue("Camera/Main");
        Assert.Same(camera, second);
        cameras.Dispose(ref second);   // one user of two left
        Frames.Run(1);
        Assert.True(camera != null && second == null);
        GameObject again = cameras.GetValue("Camera/Main");
        cameras.ForceDispose(ref again);   // gone whatever its users
        Frames.Run(1);
        Assert.True(camera == null);

        // A player handed to the character manager and one it never pooled are both deleted when forced.
        cPlayer pooled = Inactive<cPlayer>(), loose = Inactive<cPlayer>();
        VELDANIA.MstEvent = null;   // a plain match, no event
        cSystem.CharacterMgr.SetCollectPlayer(new[] { pooled });
        cPlayer p = pooled, l = loose;
        cSystem.CharacterMgr.ForceDispose(ref p);
        cSystem.CharacterMgr.ForceDispose(ref l);
        Frames.Run(1);
        Assert.True(pooled == null && loose == null);
    }

    static T Inactive<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void LocalizeManagerGivesTheTextOfTheLanguage()
    {
        Boot();
        var data = ScriptableObject.CreateInstance<cExcelData_Localize>();
        data.param.Add(new cExcelData_Localize.Param { property = "button_ok", jp = "はい", us = "OK" });
        var localize = new GameObject("Localize").AddComponent<cLocalizeManager>();
        localize.InitDefineData(data);

        localize.Language = SystemLanguage.English;
        Assert.Equal("OK", localize.Localize("button_ok"));
        localize.Language = SystemLanguage.Japanese;
        Assert.Equal("はい", localize.Localize("button_ok"));
        Assert.Equal("", localize.Localize("button_cancel"));
        localize.Language = SystemLanguage.Unknown;
        Assert.Equal("", localize.Localize("button_ok"));
    }

    [Fact]
    public void DebugLogGoesToTheTopOfTheDebugWindow()
    {
        Boot();
        // The window that the debug menu's scene objects would give: a log area whose first child holds the lines.
        var area = new GameObject("DebugLog").transform;
        var lines = new GameObject("Lines").transform;
        lines.SetParent(area);
        Text[] texts = Enumerable.Range(0, 3).Select(i => new GameObject("Line" + i, typeof(Text)).GetComponent<Text>()).ToArray();
        foreach (Text t in texts) t.transform.SetParent(lines);
        object window = Game.Get(cSystem.DebugMgr, "m_WindowSetting");
        Game.Set(window, "m_DebugLog", area);

        Debug.Log("one");
        Debug.LogWarning("two");
        Debug.LogError("three");
        Debug.Log("four");
        Assert.Equal(new[] { "four", "three", "two" }, texts.Select(t => t.text));
        Assert.Equal(new[] { Color.green, Color.red, Color.yellow }, texts.Select(t => t.color));

        // The allocator window shows the free storage in the largest unit: "5.000GB" for 5 * 1024^3 bytes.
        Text storage = new GameObject("Storage", typeof(Text)).GetComponent<Text>();
        Game.Set(window, "m_Allocator", new GameObject("Allocator"));
        Game.Set(window, "m_AllocFreeStorage", storage);
        Game.Set(window, "m_AllocRealTime", new GameObject("RealTime", typeof(Text)).GetComponent<Text>());
        Game.Call(window, "Update");
        string unit = new string(storage.text.Where(char.IsLetter).ToArray());
        double shown = double.Parse(storage.text.Replace(unit, ""), NumberStyles.Number) * Math.Pow(1024, Array.IndexOf(new[] { "B", "KB", "MB", "GB", "TB" }, unit));
        Assert.InRange(shown / Caching.spaceFree, 0.99, 1.01);
    }

    // A request whose start time has not come goes to the back of the queue; none is lost or doubled meanwhile.
    [Fact]
    public void DebugManagerKeepsEveryWaitingRequestInItsQueue()
    {
        Boot();
        var queue = (IList)Game.Get(cSystem.DebugMgr, "m_ConnectInfo");
        Type info = typeof(cDebugManager).GetNestedType("cConnectInfo", BindingFlags.NonPublic);
        foreach (string url in new[] { "a", "b", "c" })
        {
            object request = Activator.CreateInstance(info);
            info.GetProperty("URL").SetValue(request, url);
            info.GetProperty("StartTime").SetValue(request, DateTime.MaxValue);
            queue.Add(request);
        }
        cSystem.DebugMgr.gameObject.SetActive(true);   // the debug menu opened: its loops run
        Frames.Run(3);

        string[] urls = queue.Cast<object>().Select(r => (string)info.GetProperty("URL").GetValue(r)).ToArray();
        Assert.Equal(new[] { "a", "b", "c" }, urls.OrderBy(u => u));
        Assert.NotEqual("a", urls[0]);
    }

    // A crash report post answered 401 ends (its judge says no, as the crash report's does for anything but a 200),
    // and the debug manager goes on to the next post.
    [Fact]
    public void DebugManagerGoesOnToTheNextPostAfterOneIsRefused()
    {
        using (var server = new GameServer())
        {
            server.On("refused", "{}", 401);
            server.On("next", "{}");
            Boot();
            var queue = (IList)Game.Get(cSystem.DebugMgr, "m_ConnectInfo");
            Type info = typeof(cDebugManager).GetNestedType("cConnectInfo", BindingFlags.NonPublic);
            Type judge = info.GetProperty("JudgeSuccessEvent").PropertyType;
            foreach (string path in new[] { "refused", "next" })
            {
                object request = Activator.CreateInstance(info);
                info.GetProperty("URL").SetValue(request, server.Url + path);
                info.GetProperty("JudgeSuccessEvent").SetValue(request, Delegate.CreateDelegate(judge, typeof(RuntimeTests).GetMethod("SentWithStatus200", BindingFlags.NonPublic | BindingFlags.Static)));
                queue.Add(request);
            }
            cSystem.DebugMgr.gameObject.SetActive(true);   // the debug menu opened: its loops run

            Assert.True(GameSystem.Await(() => server.Requests.Any(r => r.Path == "next")));
        }
    }

    // The debug panel's route ID steps through the routes there are; a step past the last one is not taken.
    [Fact]
    public void DebugManagerRouteStepPastTheLastRouteKeepsTheLastRoute()
    {
        Boot();
        Game.Master<cServerConnectManager.cReceiveGetMasterRouteData>(cSystem.DatabaseMgr.InitRoute,
            "{\"data\":[{\"id\":1,\"route_name\":\"R1\",\"stop_station_ids\":\"101\"},{\"id\":2,\"route_name\":\"R2\",\"stop_station_ids\":\"102\"}]}");
        object panel = Activator.CreateInstance(typeof(cDebugManager).GetNestedType("cChallengeEndSetting", BindingFlags.NonPublic));
        Text route = Game.Set(panel, "m_RouteID", new GameObject("RouteID", typeof(Text)).GetComponent<Text>());
        route.text = "1.R1\n";
        Game.Set(cSystem.DebugMgr, "m_ChallengeEndSetting", panel);

        cSystem.DebugMgr.OnRouteId_Click(1);
        Assert.Equal("2.R2\n", route.text);
        cSystem.DebugMgr.OnRouteId_Click(1);
        Assert.Equal("2.R2\n", route.text);
    }

    static bool SentWithStatus200(WWW www, object request) { return www.responseHeaders["STATUS"].StartsWith("HTTP/1.1 200"); }
}
