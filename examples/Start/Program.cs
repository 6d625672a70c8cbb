// The start: plays the Unity player's part for the game in src/, and no more.
// usage: dotnet run --project examples/Start [-- SceneName [FrameCount]]   (defaults: Logo, 300)
// Loads the scene through the stand-in's SceneManager.LoadScene, then runs frames at a fixed step of 1/30 s through
// the stand-in's PlayerLoop.RunFrame, kept to the real clock (it sleeps only what is left of a frame), until
// Application.Quit is called or the frame count is reached. Debug.Log output goes to the console.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    const float Step = 1f / 30f;

    static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Logo";
        int frames = 300;
        if (args.Length > 1 && (!int.TryParse(args[1], out frames) || frames < 0))
        {
            Console.Error.WriteLine("usage: Start [SceneName [FrameCount]]");
            return 2;
        }

        // The scene classes (cScene + name) live in Assembly-CSharp: load it before the scene lookup.
        GC.KeepAlive(typeof(cScene).Assembly);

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
        return 0;
    }
}
