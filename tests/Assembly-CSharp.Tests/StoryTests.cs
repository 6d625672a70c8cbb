using System;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    // Scenario 5's script: a character, a text line, her line, a choice of two routes, the end.
    const string Script =
        "// scenario 5\n" +
        "キャラ設定,ann,ann,Ann,0,0,表示\n" +
        "設定完了\n" +
        "テキスト,The train leaves at noon.\n" +
        "ann,笑顔,Which way_shall we go?\n" +
        "選択肢設定\n" +
        "To the sea,sea\n" +
        "To the hills,hills\n" +
        "選択肢設定終了\n" +
        "※ルートsea\n" +
        "テキスト,The sea it is.\n" +
        "終了\n" +
        "※ルートhills\n" +
        "テキスト,The hills it is.\n" +
        "終了\n";

    // A state of the story's FSM (its scene file is not here): it runs the scene's method on its first update, after
    // the scene's per-frame action that sent the event has ended (that action's end clears the next one it would set).
    sealed class Run : FsmStateAction
    {
        readonly Action m_Call;
        public Run(Action call) { m_Call = call; }
        public override void OnUpdate() { Finish(); m_Call(); }
    }

    [Fact]
    public void StoryScenePlaysTheScriptFromItsBundle()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Game.Master<cServerConnectManager.cReceiveGetMasterScenarios>(cSystem.DatabaseMgr.InitScenarios, "{\"data\":[{\"id\":5,\"script_file_name\":\"s005\"}]}");
            GameSystem.Bundle(server, "story/script/s005", "s005.txt", Script);
            GameSystem.Bundle(server, "story/chara/ann");
            GameSystem.KnowBundles(server, "story/script/s005", "story/chara/ann");

            // The character's model as its bundle holds it: a UI prefab (the stand-in's is blank, without the
            // RectTransform the story places it by). The choice button prefab, with its label.
            var model = GameSystem.NewObserver();
            cSystem.AssetBundleMgr.RequestLoad<GameObject>(model, "story/chara/ann", "ann", null);
            Assert.True(GameSystem.Await(() => model.Seen.Count > 0));
            ((GameObject)model.Seen[0].Argument[0]).AddComponent<RectTransform>();
            var choicePrefab = Resources.Load<GameObject>("Prefab/Choices");
            choicePrefab.AddComponent<Button>();
            Game.Part(choicePrefab, "Text").AddComponent<Text>();

            STORY.NEXT_STORY_SCENE("Album", 5);
            var scene = UnityEngine.Object.FindObjectOfType<cSceneStory>();
            Game.Part(Game.Part(scene.gameObject, "Canvas"), "Choice");
            var message = Game.Set(scene, "m_MessageWindow", Game.Objects("Text")).GetComponentInChildren<Text>();
            var caption = Game.Set(scene, "m_CaptionWindow", Game.Objects("CaptionText"));
            Game.Set(scene, "m_MessageNextIcon", new GameObject("Next"));
            var fsm = Game.Set(scene, "_PlayMakerFSM", scene.gameObject.AddComponent<PlayMakerFSM>());
            fsm.Fsm.AddState("Load").AddTransition("TRANSITION", "Init");
            fsm.Fsm.AddState("Init", new Run(() => Game.Call(scene, "OnStoryInit"))).AddTransition("TRANSITION", "Voice");
            fsm.Fsm.AddState("Voice", new Run(() => Game.Call(scene, "VoiceLoad"))).AddTransition("TRANSITION", "Main");
            fsm.Fsm.AddState("Main", new Run(() => Game.Call(scene, "OnMainGame"))).AddTransition("SWITCH_2", "Main")
                .AddTransition("SWITCH_1", "Message").AddTransition("SWITCH_4", "Choice").AddTransition("TRANSITION", "End");
            fsm.Fsm.AddState("Message").AddTransition("SWITCH_1", "Main");     // a tap once the line is shown
            fsm.Fsm.AddState("Choice").AddTransition("TRANSITION", "Main");
            fsm.Fsm.AddState("End");

            Assert.True(GameSystem.Await(() => message.text == "The train leaves at noon."));
            Assert.False(caption.activeSelf);

            Game.Call(scene, "OnMessageCheck");     // a tap on the finished line
            Assert.True(GameSystem.Await(() => message.text == "Which way\nshall we go?"));
            Assert.True(caption.activeSelf);
            Assert.Equal("Ann", caption.GetComponentInChildren<Text>().text);

            Game.Call(scene, "OnMessageCheck");
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "Choice"));
            var choices = scene.transform.Find("Canvas/Choice").GetComponentsInChildren<Button>();
            Assert.Equal(new[] { "To the sea", "To the hills" }, choices.Select(c => c.GetComponentInChildren<Text>().text));

            choices[1].onClick.Invoke();
            Assert.True(GameSystem.Await(() => message.text == "The hills it is."));

            Game.Call(scene, "OnMessageCheck");
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "End"));
        }
    }
}
