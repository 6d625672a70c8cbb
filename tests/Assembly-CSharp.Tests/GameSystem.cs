using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Boots the game's System for a test and points it at a GameServer (needs Frames.cs and GameServer.cs).
///   GameSystem.Boot(server [, "KEY=VALUE" ...])  Frames.Reset(); fills the two setting assets the connection path reads
///       (which are not here): Resources "Settings/GlobalSetting" (SERVER_TIME_OUT_TIME=10, NETWORK_HIDE_RETRY_COUNT=0,
///       NETWORK_HIDE_RETRY_INTERVAL=0, CRYPTOGRAPHY_KEY/IV (test keys), plus the given KEY=VALUE defines) and "Settings/ServerConnectSetting" (every
///       eConnectType allowed, its API path GameSystem.Api(type)); sets CVal.URL = server.Url (CVal.URL_RESOURCE too; a null server leaves them);
///       creates GameObject "System" + cSystem as cScene.Awake does, runs 2 frames (its Start runs), then calls
///       cSystem.ServerMgr.Connect_GlobalDomain() as cScene.Start does (the domain comes from CVal.URL). It does not send
///       GlobalAppVersion (cScene.Start does; send it yourself if your job needs it).
///   GameSystem.Api(type)        "TypeName/": the path the game requests for that type (ids follow it), for server.On(...).
///   GameSystem.Encrypted(json)  the reply body for a type the game decrypts (all but GlobalDomain/GlobalDownloadList):
///       a JSON string holding cServerConnectManager.Encrypt(json), as the server sends it.
///   GameSystem.NewObserver()    an Observer (a cMonoBehaviourEx on its own GameObject); observer.Seen lists the
///       cSubjectData.cData (Command, Argument) it was notified with. For a Connect_X reply: Command ConnectFinished,
///       Argument = { eConnectType, the cReceiveX object (or null), bool "connection allowed" }.
///   GameSystem.Await(() => cond [, seconds])  runs frames (real time passes between them) until cond holds; false if not.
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

    // The saved data's key (the real one is in the asset, not here): 32 bytes, as the 256-bit cipher needs.
    public const string TestKey = "0123456789abcdefFEDCBA9876543210";

    public static string Api(cServerConnectManager.eConnectType type) { return type + "/"; }

    public static string Encrypted(string json) { return "\"" + cServerConnectManager.Encrypt(json) + "\""; }

    public static Observer NewObserver() { return new GameObject("Observer").AddComponent<Observer>(); }

    public static void Boot(GameServer server, params string[] defines)
    {
        Frames.Reset();
        var values = new List<string> { "SERVER_TIME_OUT_TIME=10", "NETWORK_HIDE_RETRY_COUNT=0", "NETWORK_HIDE_RETRY_INTERVAL=0",
            "CRYPTOGRAPHY_KEY=" + TestKey, "CRYPTOGRAPHY_IV=" + TestKey.Substring(16) + TestKey.Substring(0, 16) };
        values.AddRange(defines);
        var table = new Dictionary<string, string>();
        foreach (string kv in values) table[kv.Substring(0, kv.IndexOf('='))] = kv.Substring(kv.IndexOf('=') + 1);
        var rows = new List<object[]>();
        foreach (var kv in table) rows.Add(new object[] { "m_Key", kv.Key, "m_Value", kv.Value });
        Fill(Resources.Load<cStringSetting>("Settings/GlobalSetting"), "m_Define", rows);
        rows.Clear();
        foreach (cServerConnectManager.eConnectType t in Enum.GetValues(typeof(cServerConnectManager.eConnectType)))
            rows.Add(new object[] { "m_Type", t, "m_Connect", true, "m_Api", Api(t) });
        Fill(Resources.Load<cServerConnectSetting>("Settings/ServerConnectSetting"), "m_Info", rows);

        if (server != null) { CVal.URL = server.Url; CVal.URL_RESOURCE = server.Url; }
        CVal.URL_BASE_URL = string.Empty;
        new GameObject("System").AddComponent<cSystem>();
        Frames.Run(2);
        cSystem.ServerMgr.Connect_GlobalDomain();
    }

    public static bool Await(Func<bool> done, double seconds = 10)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            PlayerLoop.RunFrame(Frames.Step);
            System.Threading.Thread.Sleep(2);
        }
        return true;
    }

    // Writes a list/array field of serialized rows, as Unity fills an asset from its file: each row is name, value pairs.
    static void Fill(object asset, string field, List<object[]> rows)
    {
        FieldInfo f = asset.GetType().GetField(field, Any);
        Type rowType = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
        IList list = f.FieldType.IsArray ? (IList)Array.CreateInstance(rowType, rows.Count) : (IList)Activator.CreateInstance(f.FieldType);
        for (int i = 0; i < rows.Count; i++)
        {
            object row = Activator.CreateInstance(rowType, true);
            for (int j = 0; j < rows[i].Length; j += 2) rowType.GetField((string)rows[i][j], Any).SetValue(row, rows[i][j + 1]);
            if (f.FieldType.IsArray) list[i] = row; else list.Add(row);
        }
        f.SetValue(asset, list);
    }
}
