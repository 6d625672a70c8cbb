using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Boots the game's System for a test and points it at a GameServer (the stand-in in stubs/GameServer; needs Frames.cs).
///   GameSystem.Boot(server [, "KEY=VALUE" ...])  Frames.Reset() and an empty behaviour-log queue; the System reads the
///       shipped setting asset "Settings/GlobalSetting" (src/Resources/Settings) with the given KEY=VALUE defines in front of its own (e.g. a shorter
///       SERVER_TIME_OUT_TIME); sets CVal.URL = server.Url (CVal.URL_RESOURCE too; a null server leaves them);
///       creates GameObject "System" + cSystem as cScene.Awake does, runs 2 frames (its Start runs), then calls
///       cSystem.ServerMgr.Connect_GlobalDomain() as cScene.Start does (the domain comes from CVal.URL). It does not send
///       GlobalAppVersion (cScene.Start does; send it yourself if your job needs it).
///   GameSystem.LogIn(id [, storageMax])  the user as the title scene leaves it: logged in (tutorial done) and known.
///   GameSystem.Restart()        the player starts again: every object goes, the saved files stay, a new System loads them.
///   GameSystem.Save()           saves the data and waits until it is written.
///   GameSystem.Api(type)        "TypeName/": the path the game requests for that type (ids follow it; the shipped
///       "Settings/ServerConnectSetting" gives every type that path), for server.On(...).
///   GameSystem.Encrypted(json)  the reply body for a type the game decrypts (all but GlobalDomain/GlobalDownloadList):
///       a JSON string holding cServerConnectManager.Encrypt(json), as the server sends it.
///   GameSystem.Reply(server, type, json)  server.On(Api(type), Encrypted(json)).
///   GameSystem.DownloadList(server, bundles)  serves GlobalDownloadList as the game reads it (cIOManager.AnalyzeBytes):
///       the length, then the packed cAssetBundleManifestInfo of these bundle names (all in its DownloadList) encrypted.
///   GameSystem.ResourcePath(name)  the path the game asks a bundle file (or the list) under: the resource domain (server.Url
///       after Boot), its version and platform.
///   GameSystem.Bundle(server, name [, entry, text])  serves that bundle file as the stand-in reads it: a zip archive, an
///       entry per asset (none, or this one holding the text).
///   GameSystem.KnowBundles(server, bundles)  serves that list, has the game fetch it and gives it to the database, as the
///       Transition scene's resource update leaves it: GetAssetBundleInfo then knows these bundles.
///   GameSystem.Sent(server, type)  the body the game sent for the last request of that type, decrypted;
///       GameSystem.Asked(server, type) whether it sent one.
///   GameSystem.NewObserver()    an Observer (a cMonoBehaviourEx on its own GameObject); observer.Seen lists the
///       cSubjectData.cData (Command, Argument) it was notified with. For a Connect_X reply: Command ConnectFinished,
///       Argument = { eConnectType, the cReceiveX object (or null), bool "connection allowed" }.
///   GameSystem.Await(() => cond [, seconds])  runs frames at 30 a second of real time, as the player does, until cond holds; false if not.
///   Example: using (var server = new GameServer()) { GameSystem.Boot(server);
///       GameSystem.Reply(server, eConnectType.UserLogin, "{...}");
///       var o = GameSystem.NewObserver(); cSystem.ServerMgr.Connect_UserLogin(o, ...); GameSystem.Await(() => o.Seen.Count > 0); }
/// The class Game below gives the parts of the game's scenes that are not here.
/// </summary>
static class GameSystem
{
    public sealed class Observer : cMonoBehaviourEx
    {
        public readonly List<cSubjectData.cData> Seen = new List<cSubjectData.cData>();

        public override bool Notify(cMonoBehaviourEx subject)
        {
            for (int i = 0; subject != null && i < subject.SubjectData.Count(); i++) Seen.Add(subject.SubjectData[i]);
            return base.Notify(subject);
        }
    }

    public static string Api(cServerConnectManager.eConnectType type) { return type + "/"; }

    public static string Encrypted(string json) { return "\"" + cServerConnectManager.Encrypt(json) + "\""; }

    public static void Reply(GameServer server, cServerConnectManager.eConnectType type, string json) { server.On(Api(type), Encrypted(json)); }

    public static void DownloadList(GameServer server, params string[] bundles)
    {
        var data = bundles.Select(name => new cDatabaseManager.cAssetBundleDataInfo(new Hash128(), 0, name, 0)).ToArray();
        var manifest = new cDatabaseManager.cAssetBundleManifestInfo(data, 1, bundles, new cDatabaseManager.cAssetBundleManifestInfo.cSceneInfo[0]);
        byte[] encrypted = cIOManager.Encrypt(new MsgPack.ObjectPacker().Pack(manifest));
        server.On(ResourcePath(cSystem.ServerMgr.GetAPI(cServerConnectManager.eConnectType.GlobalDownloadList)),
            BitConverter.GetBytes(encrypted.Length).Concat(encrypted).ToArray());
    }

    public static string ResourcePath(string name) { return cSystem.AssetBundleMgr.ResourceVersion + "/" + APPLICATION.platform + "/" + name; }

    public static void Bundle(GameServer server, string name, string entry = null, string text = null)
    {
        var file = new MemoryStream();
        using (var zip = new ZipArchive(file, ZipArchiveMode.Create))
            if (entry != null) using (var writer = new StreamWriter(zip.CreateEntry(entry).Open())) writer.Write(text);
        server.On(ResourcePath(name), file.ToArray());
    }

    public static void KnowBundles(GameServer server, params string[] bundles)
    {
        DownloadList(server, bundles);
        var o = NewObserver();
        cSystem.ServerMgr.Connect_GetAssetBundleDownload(o);
        Assert.True(Await(() => o.Seen.Count > 0));
        cSystem.DatabaseMgr.SetAssetBundleInfo((cDatabaseManager.cAssetBundleManifestInfo)o.Seen[0].Argument[1]);
    }

    public static JsonData Sent(GameServer server, cServerConnectManager.eConnectType type)
    {
        var request = server.Requests.Last(r => r.Path.StartsWith(Api(type)));
        return JsonMapper.ToObject(cSystem.ServerMgr.Decrypt(request.Body));
    }

    public static bool Asked(GameServer server, cServerConnectManager.eConnectType type) { return server.Requests.Any(r => r.Path.StartsWith(Api(type))); }

    public static void LogIn(int userId, int storageMax = 100)
    {
        cSystem.PrefMgr.UserData.InitLoginData(JsonMapper.ToObject<cServerConnectManager.cReceiveUserLogin>("{\"user_id\":" + userId + ",\"progress_num\":99}"));
        cSystem.PrefMgr.UserData.Basic = new cPreferenceManager.cUserDataInfo.cUserInfo { UserId = userId, StorageMax = storageMax };
    }

    public static void Restart()
    {
        PlayerLoop.Reset();
        new GameObject("System").AddComponent<cSystem>();
        Assert.True(Await(() => cSystem.PrefMgr.IsLoadedSaveData, 5));
    }

    public static void Save()
    {
        bool saved = false;
        cSystem.PrefMgr.Save(() => saved = true);
        Assert.True(Await(() => saved, 5));
    }

    public static Observer NewObserver() { return new GameObject("Observer").AddComponent<Observer>(); }

    public static void Boot(GameServer server, params string[] defines)
    {
        Frames.Reset();
        // The first row of a key is the one the game reads.
        var setting = Resources.Load<cStringSetting>("Settings/GlobalSetting");
        var rows = (IList)Game.Get(setting, "m_Define");
        Type rowType = rows.GetType().GetGenericArguments()[0];
        foreach (string kv in defines)
        {
            object row = Activator.CreateInstance(rowType, true);
            Game.Set(row, "m_Key", kv.Substring(0, kv.IndexOf('=')));
            Game.Set(row, "m_Value", kv.Substring(kv.IndexOf('=') + 1));
            rows.Insert(0, row);
        }

        cSystem.m_logList.Clear();          // the game's static behaviour-log queue (sent 10 at a time): a new install has none
        if (server != null) { CVal.URL = server.Url; CVal.URL_RESOURCE = server.Url; }
        CVal.URL_BASE_URL = string.Empty;
        new GameObject("System").AddComponent<cSystem>();
        Resources.UnloadAsset(setting);     // the System keeps these defines; the next Load reads the shipped file anew
        Frames.Run(2);
        cSystem.ServerMgr.Connect_GlobalDomain();
    }

    public static bool Await(Func<bool> done, double seconds = 10)
    {
        // Frames are kept to the real clock, as in the player, so that the game's timeouts and the HTTP replies
        // meet in the same time.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        int frames = 0;
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            if (frames * Frames.Step > clock.Elapsed.TotalSeconds) { System.Threading.Thread.Sleep(1); continue; }
            PlayerLoop.RunFrame(Frames.Step);
            frames++;
        }
        return true;
    }
}

/// <summary>The game booted against a GameServer, with the parts of its scenes that are not here.</summary>
static class Game
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Boots the game against the server, as user 42 (3 friends at most), with no daily mission seen yet.</summary>
    public static void Boot(GameServer server)
    {
        GameSystem.Boot(server);
        cSystem.PrefMgr.UserData.Basic = new cPreferenceManager.cUserDataInfo.cUserInfo { UserId = 42, FriendMaxNum = 3 };
        ((IDictionary)typeof(cSystem).GetField("m_DailyMissionData", Any).GetValue(null)).Clear();
    }

    /// <summary>Loads a master table from its reply JSON through the database's own loader, as the game runs it.</summary>
    public static void Master<TData>(Func<TData, IEnumerator> init, string json)
    {
        bool done = false;
        cSystem.ThreadMgr.Play(init(JsonMapper.ToObject<TData>(json)), () => done = true);
        Assert.True(GameSystem.Await(() => done));
    }

    public static GameObject Part(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>Stands in for a scene object the scene file would hold: a hierarchy of the given paths, a Text at each leaf.</summary>
    public static GameObject Objects(params string[] paths)
    {
        var root = new GameObject("root");
        foreach (string path in paths)
        {
            Transform t = root.transform;
            foreach (string name in path.Split('/'))
            {
                Transform c = t.Find(name);
                if (c == null) { c = new GameObject(name).transform; c.SetParent(t, false); }
                t = c;
            }
            t.gameObject.AddComponent<Text>();
        }
        return root;
    }

    /// <summary>An FSM (its scene's is not here) that waits in "Wait" and goes to the state named after each event.</summary>
    public static PlayMakerFSM Fsm(GameObject owner, params string[] events)
    {
        var fsm = owner.AddComponent<PlayMakerFSM>();
        var wait = fsm.Fsm.AddState("Wait");
        foreach (string e in events) { fsm.Fsm.AddState(e); wait.AddTransition(e, e); }
        fsm.Fsm.Start();
        return fsm;
    }

    /// <summary>Gives the actor such an FSM as its own.</summary>
    public static PlayMakerFSM Fsm(cActor actor, params string[] events) { return Set(actor, "_PlayMakerFSM", Fsm(actor.gameObject, events)); }

    /// <summary>The bars prefab (not here) that scenes look up as "UpdownUI".</summary>
    public static void UpdownUI() { Part(new GameObject("UpdownUI"), "UpdownUI").AddComponent<cUISetting>(); }

    /// <summary>Fills a [SerializeField] as the scene file would; gives the value back.</summary>
    public static T Set<T>(object target, string field, T value) { Field(target, field).SetValue(target, value); return value; }

    public static object Get(object target, string field) { return Field(target, field).GetValue(target); }

    static FieldInfo Field(object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(field, Any);
            if (f != null) return f;
        }
        throw new MissingFieldException(field);
    }

    /// <summary>Runs a method that the scene's FSM (not here) would call.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, Any).Invoke(target, args);
    }
}
