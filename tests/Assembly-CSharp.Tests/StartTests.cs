using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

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
        // The controller took the scene it started in as the current one.
        Assert.IsType<cSceneLogo>(cSystem.SceneCtrl.Scene);
        Assert.Equal("Logo", cSystem.SceneCtrl.NextSceneName);
    }

    // Logo -> Transition -> Title through cSceneController.LoadScene, with the calls the scenes' FSMs make
    // (the FSMs are scene objects, not here), then back through the history.
    [Fact]
    public void LogoGoesToTitleThroughTheTransitionScene()
    {
        Frames.Reset();
        SceneManager.LoadScene("Logo");
        Frames.Run(2);

        Object.FindObjectOfType<cSceneLogo>().OnChangeScene_Login();
        Assert.True(Frames.RunUntil(() => cSystem.SceneCtrl.Scene is cSceneTransition, 10));
        Assert.Null(Object.FindObjectOfType<cSceneLogo>());
        Assert.Equal("Title", cSystem.SceneCtrl.NextSceneName);
        Assert.Equal("Logo", cSystem.SceneCtrl.PrevSceneName);

        ((cSceneTransition)cSystem.SceneCtrl.Scene).OnToLogin();
        Assert.True(Frames.RunUntil(() => cSystem.SceneCtrl.Scene is cSceneTitle, 10));
        Assert.Single(Object.FindObjectsOfType<cSystem>());

        cSystem.SceneCtrl.LoadPrevLevel();
        Assert.True(Frames.RunUntil(() => cSystem.SceneCtrl.Scene is cSceneLogo, 10));
        Assert.Equal("Logo", cSystem.SceneCtrl.NextSceneName);
    }

    // The first start's name input drops the emoji of the game's emoji table (Settings/EmojiCode, whose rows the
    // asset would hold: one is given here) and lets other characters through.
    [Fact]
    public void FirstStartNameInputDropsTheEmojiOfTheTable()
    {
        Frames.Reset();
        var table = Resources.Load<cExcelData_EmojiCode>("Settings/EmojiCode");
        table.param.Clear();
        table.param.Add(new cExcelData_EmojiCode.Param { unicode = "2600", utf8 = "E29880", utf16 = "2600" });
        SceneManager.LoadScene("FirstStart");
        Frames.Run(2);

        var scene = Object.FindObjectOfType<cSceneFirstStart>();
        Assert.Equal('\0', Game.Call(scene, "OnInputNameValidate", '\u2600'));
        Assert.Equal('あ', Game.Call(scene, "OnInputNameValidate", 'あ'));
        table.param.Clear();
    }

    // An emoji outside the BMP, which comes into the name field as two chars (the table holds the pair as one utf16
    // value), is dropped whole; a character outside the BMP that no row begins with stays.
    [Fact]
    public void FirstStartNameFieldDropsAnEmojiOfTwoChars()
    {
        Frames.Reset();
        var table = Resources.Load<cExcelData_EmojiCode>("Settings/EmojiCode");
        table.param.Clear();
        table.param.Add(new cExcelData_EmojiCode.Param { unicode = "1F600", utf8 = "F09F9880", utf16 = "D83DDE00" });
        SceneManager.LoadScene("FirstStart");
        var field = Game.Set(Object.FindObjectOfType<cSceneFirstStart>(), "m_InputNameField", new GameObject("Field").AddComponent<InputField>());
        Frames.Run(2);

        field.text = "あ\U0001F600い\U0002000B";

        Assert.Equal("あい\U0002000B", field.text);
        table.param.Clear();
    }

    // The name check: an empty name and one over 8 characters go back to the input (SWITCH_1) with their error text,
    // an 8-character name goes on (SWITCH_2).
    [Theory]
    [InlineData("", "SWITCH_1", "名前が入力されていません。\n全角8文字以内で入力してください。")]
    [InlineData("あいうえおかきくけ", "SWITCH_1", "文字数をオーバーしています。\n全角8文字以内で入力してください。")]
    [InlineData("あいうえおかきく", "SWITCH_2", "")]
    public void TheNameCheckRefusesAnEmptyOrTooLongName(string name, string state, string error)
    {
        Frames.Reset();
        SceneManager.LoadScene("FirstStart");
        var scene = Object.FindObjectOfType<cSceneFirstStart>();
        Game.Set(scene, "m_InputName", new GameObject("Name").AddComponent<Text>()).text = name;
        Text errorText = Game.Set(scene, "m_ErrorText", new GameObject("Error").AddComponent<Text>());
        PlayMakerFSM fsm = Game.Fsm(scene, "SWITCH_1", "SWITCH_2");

        scene.NameInputCheck();

        Assert.Equal(state, fsm.Fsm.ActiveStateName);
        Assert.Equal(error, errorText.text);
    }

    // The confirm popup, filled while there is no basic user data yet, shows the typed name and the first avatar.
    [Fact]
    public void TheConfirmPopupWithoutUserDataShowsTheTypedName()
    {
        GameSystem.Boot(null);
        cSystem.PrefMgr.UserData.Basic = null;
        SceneManager.LoadScene("FirstStart");
        var scene = Object.FindObjectOfType<cSceneFirstStart>();
        Game.Set(scene, "m_InputName", new GameObject("Name").AddComponent<Text>()).text = "あいう";
        Text name = Game.Set(scene, "m_LastName", new GameObject("LastName").AddComponent<Text>());
        Image avatar = Game.Set(scene, "m_LastAvator", new GameObject("Avatar").AddComponent<Image>());

        scene.SetLastContentPopup();

        Assert.Equal("あいう", name.text);
        Assert.NotNull(avatar.sprite);
    }

    // A new player registers: the server refuses the first name (20003, back to the name input: SWITCH_1), the second is
    // taken, and the tutorial progress saved after it is 1.
    [Fact]
    public void ARetriedRegistrationSavesTutorialProgressOne()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            cSystem.PrefMgr.UserData.InitLoginData(JsonMapper.ToObject<cServerConnectManager.cReceiveUserLogin>("{\"user_id\":42,\"progress_num\":0}"));
            int tries = 0;
            server.On(GameSystem.Api(T.UserEntry), r => GameSystem.Encrypted(++tries == 1 ? "{\"result\":1,\"code\":20003}" : "{\"result\":1,\"code\":1}"));
            GameSystem.Reply(server, T.SaveTutorialProgress, "{\"result\":1,\"code\":1}");
            SceneManager.LoadScene("FirstStart");
            var scene = Object.FindObjectOfType<cSceneFirstStart>();
            Frames.Run(1);
            PlayMakerFSM fsm = Game.Fsm(scene, "SWITCH_1", "TRANSITION");
            fsm.Fsm.GetState("SWITCH_1").AddTransition("TRANSITION", "TRANSITION");   // back at the name input, the next try

            scene.Action_ToSetUserInfo();
            Assert.True(GameSystem.Await(() => fsm.Fsm.ActiveStateName == "SWITCH_1"));
            scene.Action_ToSetUserInfo();
            Assert.True(GameSystem.Await(() => fsm.Fsm.ActiveStateName == "TRANSITION"));

            Assert.Equal(2, tries);
            Assert.Equal(1, (int)GameSystem.Sent(server, T.SaveTutorialProgress)["progress_num"]);
        }
    }
}
