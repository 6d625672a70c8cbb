using System.IO;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    static string SavePath { get { return Path.Combine(Application.persistentDataPath, "save.bin"); } }

    [Fact]
    public void TheSaveDataIsEncryptedOnDiskAndComesBackAfterARestart()
    {
        GameSystem.Boot(null);
        Assert.True(GameSystem.Await(() => cSystem.PrefMgr.IsLoadedSaveData, 5));
        Assert.True(File.Exists(SavePath));   // a first start without a file writes one
        cSystem.PrefMgr.SaveData.UserID = "player-7";
        cSystem.PrefMgr.SaveData.VolumeBGM = 0.25f;
        GameSystem.Save();
        Assert.DoesNotContain("player-7", File.ReadAllText(SavePath, System.Text.Encoding.GetEncoding(28591)));

        GameSystem.Restart();   // the player starts again: the files stay

        Assert.Equal("player-7", cSystem.PrefMgr.SaveData.UserID);
        Assert.Equal(0.25f, cSystem.PrefMgr.SaveData.VolumeBGM);
    }

    // A save from an earlier save version whose hash does not match (saves used to hash the data with the previous
    // hash in it) is written anew in the current version when it loads, its data kept.
    [Fact]
    public void AnEarlierVersionSaveWhoseHashDoesNotMatchIsWrittenAnewInTheCurrentVersion()
    {
        GameSystem.Boot(null, "SAVE_DATA_VERSION=0");
        Assert.True(GameSystem.Await(() => cSystem.PrefMgr.IsLoadedSaveData, 5));
        var data = cIOManager.Read<cPreferenceManager.cSaveDataInfo>(SavePath);
        data.UserID = "player-7";
        data.Hash = cIOManager.GetHash(data);
        cIOManager.Write(SavePath, data);

        GameSystem.Restart();   // the new build: the setting says version 1

        Assert.Equal(1, cIOManager.Read<cPreferenceManager.cSaveDataInfo>(SavePath).Version);
        Assert.Equal("player-7", cSystem.PrefMgr.SaveData.UserID);
    }

    // The hash check knows a save the game wrote and nobody touched: one from an earlier save version is taken as it is.
    [Fact]
    public void AnUntouchedEarlierVersionSavePassesTheHashCheckAndIsTakenAsItIs()
    {
        GameSystem.Boot(null, "SAVE_DATA_VERSION=0");
        Assert.True(GameSystem.Await(() => cSystem.PrefMgr.IsLoadedSaveData, 5));
        cSystem.PrefMgr.SaveData.UserID = "player-7";
        GameSystem.Save();

        GameSystem.Restart();   // the new build: the setting says version 1

        Assert.Equal(0, cIOManager.Read<cPreferenceManager.cSaveDataInfo>(SavePath).Version);
        Assert.Equal("player-7", cSystem.PrefMgr.SaveData.UserID);
    }
}
