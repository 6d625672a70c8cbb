using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Boots the game's System for a test and points it at a GameServer (needs Frames.cs and GameServer.cs).
///   GameSystem.Boot(server [, "KEY=VALUE" ...])  Frames.Reset(); the System reads the shipped setting asset
///       "Settings/GlobalSetting" (src/Resources/Settings) with the given KEY=VALUE defines in front of its own (e.g. a shorter
///       SERVER_TIME_OUT_TIME); sets CVal.URL = server.Url (CVal.URL_RESOURCE too; a null server leaves them);
///       creates GameObject "System" + cSystem as cScene.Awake does, runs 2 frames (its Start runs), then calls
///       cSystem.ServerMgr.Connect_GlobalDomain() as cScene.Start does (the domain comes from CVal.URL). It does not send
///       GlobalAppVersion (cScene.Start does; send it yourself if your job needs it).
///   GameSystem.Api(type)        "TypeName/": the path the game requests for that type (ids follow it; the shipped
///       "Settings/ServerConnectSetting" gives every type that path), for server.On(...).
///   GameSystem.Encrypted(json)  the reply body for a type the game decrypts (all but GlobalDomain/GlobalDownloadList):
///       a JSON string holding cServerConnectManager.Encrypt(json), as the server sends it.
///   GameSystem.NewObserver()    an Observer (a cMonoBehaviourEx on its own GameObject); observer.Seen lists the
///       cSubjectData.cData (Command, Argument) it was notified with. For a Connect_X reply: Command ConnectFinished,
///       Argument = { eConnectType, the cReceiveX object (or null), bool "connection allowed" }.
///   GameSystem.Await(() => cond [, seconds])  runs frames at 30 a second of real time, as the player does, until cond holds; false if not.
///   Example: using (var server = new GameServer()) { GameSystem.Boot(server);
///       server.On(GameSystem.Api(eConnectType.UserLogin), GameSystem.Encrypted("{...}"));
///       var o = GameSystem.NewObserver(); cSystem.ServerMgr.Connect_UserLogin(o, ...); GameSystem.Await(() => o.Seen.Count > 0); }
/// </summary>
static class GameSystem
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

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

    public static Observer NewObserver() { return new GameObject("Observer").AddComponent<Observer>(); }

    public static void Boot(GameServer server, params string[] defines)
    {
        Frames.Reset();
        // The first row of a key is the one the game reads.
        var setting = Resources.Load<cStringSetting>("Settings/GlobalSetting");
        var rows = (IList)typeof(cStringSetting).GetField("m_Define", Any).GetValue(setting);
        Type rowType = rows.GetType().GetGenericArguments()[0];
        foreach (string kv in defines)
        {
            object row = Activator.CreateInstance(rowType, true);
            rowType.GetField("m_Key", Any).SetValue(row, kv.Substring(0, kv.IndexOf('=')));
            rowType.GetField("m_Value", Any).SetValue(row, kv.Substring(kv.IndexOf('=') + 1));
            rows.Insert(0, row);
        }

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
