using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>The project's own PlayMaker actions, running in FSMs built as the FSM assets would hold them.</summary>
public class ActionTests
{
    static PlayMakerFSM NewFsm(string name) { return new GameObject(name).AddComponent<PlayMakerFSM>(); }

    static FsmOwnerDefault Target(GameObject go)
    {
        return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = go } };
    }

    static FsmEvent Event(string name) { return FsmEvent.GetFsmEvent(name); }

    [Fact]
    public void SettingAnFsmBoolLetsAnotherFsmTestItAndMoveOnOnce()
    {
        Frames.Reset();
        PlayMakerFSM flags = NewFsm("Flags"), waiter = NewFsm("Waiter"), setter = NewFsm("Setter");
        waiter.Fsm.AddState("Wait", new DORRELOR_TestFsmBool { gameObject = Target(flags.gameObject), fsmName = "", variableName = "Ready",
            isTrue = Event("READY"), everyFrame = true, reverseValue = true }).AddTransition("READY", "Go");
        waiter.Fsm.AddState("Go");
        setter.Fsm.AddState("Idle").AddTransition("SET", "Set");
        setter.Fsm.AddState("Set", new DORRELOR_SetBoolValue { gameObject = Target(flags.gameObject), fsmName = "", variableName = "Ready", boolValue = true });

        Frames.Run(3);
        Assert.Equal("Wait", waiter.ActiveStateName);
        setter.SendEvent("SET");
        Assert.True(flags.FsmVariables.GetFsmBool("Ready").Value);
        Frames.Run(1);
        Assert.Equal("Go", waiter.ActiveStateName);
        Assert.False(flags.FsmVariables.GetFsmBool("Ready").Value);    // turned back as it fired
    }

    [Theory]
    [InlineData(false, "Shown")]    // switched on: the event goes out
    [InlineData(true, "Show")]      // already on: nonDuplicateEvent holds the event back
    public void ActivateAndSendEventSendsOnlyWhenTheObjectChanged(bool activeBefore, string stateAfter)
    {
        Frames.Reset();
        var panel = new GameObject("Panel");
        panel.SetActive(activeBefore);
        PlayMakerFSM fsm = NewFsm("Popup");
        fsm.Fsm.AddState("Show", new DORRELOR_ActivateGameObjectAndSendEvent { gameObject = Target(panel), activate = true, recursive = false,
            sendEvent = Event("SHOWN"), nonDuplicateEvent = true }).AddTransition("SHOWN", "Shown");
        fsm.Fsm.AddState("Shown");
        Frames.Run(1);
        Assert.True(panel.activeSelf);
        Assert.Equal(stateAfter, fsm.ActiveStateName);
    }

    [Fact]
    public void ActivateObjectsSwitchesTheListAndTurnsItBackOnExit()
    {
        Frames.Reset();
        GameObject a = new GameObject("A"), b = new GameObject("B"), child = new GameObject("C");
        child.transform.SetParent(b.transform);
        PlayMakerFSM fsm = NewFsm("Menu");
        fsm.Fsm.AddState("Hide", new DORRELOR_ActivateGameObjects { gameObject = new[] { new FsmGameObject { Value = a }, new FsmGameObject { Value = b } },
            recursive = new FsmBool[] { false, true }, activate = false, resetOnExit = true }).AddTransition("BACK", "Idle");
        fsm.Fsm.AddState("Idle");
        Frames.Run(1);
        Assert.False(a.activeSelf || b.activeSelf || child.activeSelf);
        fsm.SendEvent("BACK");
        Assert.True(a.activeSelf && b.activeSelf && child.activeSelf);
    }

    [Fact]
    public void SwitchFsmBoolFollowsTheFirstTrueFlagAndClearsThemAll()
    {
        Frames.Reset();
        PlayMakerFSM flags = NewFsm("Flags"), fsm = NewFsm("Switch");
        flags.FsmVariables.GetFsmBool("B").Value = true;
        flags.FsmVariables.GetFsmBool("C").Value = true;
        fsm.Fsm.AddState("Wait", new DORRELOR_SwitchFsmBool { gameObject = new FsmGameObject { Value = flags.gameObject }, fsmName = "",
            compareTo = new FsmString[] { "A", "B", "C" }, sendEvent = new[] { Event("TO_A"), Event("TO_B"), Event("TO_C") }, everyFrame = true, resetValue = true })
            .AddTransition("TO_A", "A").AddTransition("TO_B", "B").AddTransition("TO_C", "C");
        foreach (string s in new[] { "A", "B", "C" }) fsm.Fsm.AddState(s);
        Frames.Run(1);
        Assert.Equal("B", fsm.ActiveStateName);
        Assert.False(flags.FsmVariables.GetFsmBool("C").Value);
    }
    [Theory]
    [InlineData(false, DORRELOR_ActivateGameObjectByFsmState.eCheckType.Any, true)]     // checked once, on entry
    [InlineData(true, DORRELOR_ActivateGameObjectByFsmState.eCheckType.Any, true)]
    [InlineData(true, DORRELOR_ActivateGameObjectByFsmState.eCheckType.Not, false)]
    public void ActivateByFsmStateSwitchesTheObjectWhileTheOtherFsmIsInAListedState(bool everyFrame,
        DORRELOR_ActivateGameObjectByFsmState.eCheckType check, bool activated)
    {
        Frames.Reset();
        PlayMakerFSM game = NewFsm("Game"), watcher = NewFsm("Watcher");
        game.Fsm.AddState("Play");
        var panel = new GameObject("Panel");
        panel.SetActive(false);
        watcher.Fsm.AddState("Check", new DORRELOR_ActivateGameObjectByFsmState { gameObject = new FsmGameObject { Value = panel }, activate = true,
            recursive = false, everyFrame = everyFrame, changeFinish = true, eventTarget = new FsmEventTarget { fsmComponent = game },
            checkType = check, judgeState = new FsmString[] { "Pause", "Play" } });
        Frames.Run(2);
        Assert.Equal(activated, panel.activeSelf);
    }
}
