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
        // Code page 28591 maps each byte to one character, so any file decodes and the plain ID
        // would show if it were stored as text.
        Assert.DoesNotContain("player-7", File.ReadAllText(SavePath, System.Text.Encoding.GetEncoding(28591)));

        // Only the in-memory state is reset, so the values must come back from the file.
        GameSystem.Restart();   // the player starts again: the files stay

        Assert.Equal("player-7", cSystem.PrefMgr.SaveData.UserID);
        Assert.Equal(0.25f, cSystem.PrefMgr.SaveData.VolumeBGM);
    }
}
