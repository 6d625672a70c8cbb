using System.IO;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    static string SavePath { get { return Path.Combine(Application.persistentDataPath, "save.bin"); } }

    // The player starts again: every object goes, the files stay, and a new System loads them.
    static void Restart()
    {
        PlayerLoop.Reset();
        new GameObject("System").AddComponent<cSystem>();
        Assert.True(GameSystem.Await(() => cSystem.PrefMgr.IsLoadedSaveData, 5));
    }

    [Fact]
    public void TheSaveDataIsEncryptedOnDiskAndComesBackAfterARestart()
    {
        GameSystem.Boot(null);
        Assert.True(GameSystem.Await(() => cSystem.PrefMgr.IsLoadedSaveData, 5));
        Assert.True(File.Exists(SavePath));   // a first start without a file writes one
        cSystem.PrefMgr.SaveData.UserID = "player-7";
        cSystem.PrefMgr.SaveData.VolumeBGM = 0.25f;
        bool saved = false;
        cSystem.PrefMgr.Save(() => saved = true);
        Assert.True(GameSystem.Await(() => saved, 5));
        Assert.DoesNotContain("player-7", File.ReadAllText(SavePath, System.Text.Encoding.GetEncoding(28591)));

        Restart();

        Assert.Equal("player-7", cSystem.PrefMgr.SaveData.UserID);
        Assert.Equal(0.25f, cSystem.PrefMgr.SaveData.VolumeBGM);
    }
}
