using UnityEngine;
using Xunit;

// The stand-in Unity world is one per process, as in the player: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the Unity player's part for the tests: a fresh world, and frames run through the stand-in.</summary>
static class Frames
{
    public const float Step = 1f / 30f;

    static Frames()
    {
        // The saved data of the tests goes to a folder of their own, not to the player's.
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Assembly-CSharp.Tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);
        System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
    }

    /// <summary>Unloads every object and forgets the saved data, so that a test starts as a new install does.</summary>
    public static void Reset()
    {
        PlayerLoop.Reset();
        PlayerPrefs.DeleteAll();
        var dir = new System.IO.DirectoryInfo(Application.persistentDataPath);
        if (dir.Exists) { dir.Delete(true); }
        dir.Create();
    }

    /// <summary>Runs frames until the condition holds; false when it never did within the frame count.</summary>
    public static bool RunUntil(System.Func<bool> done, int maxFrames = 300)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done()) return true;
            PlayerLoop.RunFrame(Step);
        }
        return done();
    }

    public static void Run(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.RunFrame(Step);
    }
}
