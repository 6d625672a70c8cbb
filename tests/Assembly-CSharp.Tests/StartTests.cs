using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void LogoSceneCreatesTheSystemAndRunsFrames()
    {
        Frames.Reset();
        SceneManager.LoadScene("Logo");

        Assert.NotNull(Object.FindObjectOfType<cSceneLogo>());
        GameObject system = GameObject.Find("System");
        Assert.NotNull(system);
        Assert.NotNull(system.GetComponent<cSystem>());

        Frames.Run(10);
        Assert.NotNull(cSystem.SceneCtrl);
    }
}
