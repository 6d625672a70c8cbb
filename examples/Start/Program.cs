// The start: plays the Unity player's part for the game in src/, and no more.
// usage: dotnet run --project examples/Start [-- SceneName [FrameCount] [--server ReplyFolder]]   (defaults: Logo, 300)
// Loads the scene through the stand-in's SceneManager.LoadScene, then runs frames at a fixed step of 1/30 s through
// the stand-in's PlayerLoop.RunFrame, kept to the real clock (it sleeps only what is left of a frame), until
// Application.Quit is called or the frame count is reached. Debug.Log output goes to the console.
// --server starts the stand-in game server (stubs/GameServer) before the scene loads and points CVal.URL and
// CVal.URL_RESOURCE at it: each <TypeName>.json in the folder answers the path <TypeName>/, with "{Url}" in it replaced
// by the server's address, encoded as the game reads it (a JSON string of cServerConnectManager.Encrypt). At the end
// it prints the paths the server was asked and the game's two domains.
// Without it the URLs stay as CVal has them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    const float Step = 1f / 30f;

    static int Main(string[] args)
    {
        var rest = new List<string>(args);
        string replies = null;
        int option = rest.IndexOf("--server");
        if (option >= 0 && option + 1 < rest.Count) { replies = rest[option + 1]; rest.RemoveRange(option, 2); }
        string scene = rest.Count > 0 ? rest[0] : "Logo";
        int frames = 300;
        if ((option >= 0 && replies == null) || (rest.Count > 1 && (!int.TryParse(rest[1], out frames) || frames < 0)))
        {
            Console.Error.WriteLine("usage: Start [SceneName [FrameCount]] [--server ReplyFolder]");
            return 2;
        }

        // The scene classes (cScene + name) live in Assembly-CSharp: load it before the scene lookup.
        GC.KeepAlive(typeof(cScene).Assembly);

        GameServer server = replies != null ? Serve(replies) : null;
        SceneManager.LoadScene(scene);
        var clock = Stopwatch.StartNew();
        int frame = 0;
        while (frame < frames && !PlayerLoop.quitRequested)
        {
            PlayerLoop.RunFrame(Step);
            frame++;
            double ahead = frame * Step - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }
        PlayerLoop.Quit();
        Console.WriteLine("Start: " + frame + " frames" + (PlayerLoop.quitRequested ? ", quit by the game" : ""));
        if (server != null)
        {
            var paths = server.Requests.ConvertAll(r => r.Path);
            Console.WriteLine("Start: server " + server.Url + " was asked: " + string.Join(", ", paths));
            Console.WriteLine("Start: domains " + cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain)
                + " (game), " + cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Resource) + " (resources)");
            server.Dispose();
        }
        return 0;
    }

    static GameServer Serve(string folder)
    {
        var server = new GameServer();
        foreach (string file in Directory.GetFiles(folder, "*.json"))
        {
            string type = Path.GetFileNameWithoutExtension(file);
            string json = File.ReadAllText(file).Replace("{Url}", server.Url);
            server.On(type + "/", "\"" + cServerConnectManager.Encrypt(json) + "\"");
        }
        CVal.URL = server.Url;
        CVal.URL_RESOURCE = server.Url;
        return server;
    }
}
