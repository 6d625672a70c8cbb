/*
 * Builds PlayMaker FSMs in code, each on its own new GameObject, fills their states with the
 * project's DORRELOR_ actions and named transitions, then advances frames with Frames.Run or
 * Frames.RunUntil and checks what the actions leave behind: active state names, FSM bool
 * variables, GameObject activity and image colours. Several tests share data between FSMs through
 * bool variables on a separate Flags FSM, which one FSM writes and another reads. All tests but
 * the popup one start with Frames.Reset; the popup test instead boots the game, loads the
 * FriendHome scene and wires a cPopup by hand before its FSM opens it.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The project's own PlayMaker actions, running in FSMs built as the FSM assets would hold them.</summary>
public class ActionTests
{
    static PlayMakerFSM NewFsm(string name) { return new GameObject(name).AddComponent<PlayMakerFSM>(); }

    static FsmOwnerDefault Target(GameObject go)
    {
        // SpecifyGameObject makes the action work on the given object rather than on the FSM's own
        // owner, so an FSM can read or change another FSM's object.
        return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = go } };
    }

    /// <summary>
    /// Transitions are added by the same name string, so the event an action sends must carry the
    /// name that its state's transition lists.
    /// </summary>
    static FsmEvent Event(string name) { return FsmEvent.GetFsmEvent(name); }

    /// <summary>A script of the scene that an FSM calls by name.</summary>
    public sealed class Counter : MonoBehaviour
    {
        public int Calls;
        /// <summary>
        /// Private and without parameters: the FSM reaches it only by its name "Tick", and Calls
        /// counts how often that happened.
        /// </summary>
        void Tick() { Calls++; }
    }

    [Fact]
    public void SettingAnFsmBoolLetsAnotherFsmTestItAndMoveOnOnce()
    {
        Frames.Reset();
        PlayMakerFSM flags = NewFsm("Flags"), waiter = NewFsm("Waiter"), setter = NewFsm("Setter");
        // Wait tests Flags' Ready every frame and sends READY once it is true; with reverseValue
        // the action also turns Ready back to false, which the last assertion checks.
        waiter.Fsm.AddState("Wait", new DORRELOR_TestFsmBool { gameObject = Target(flags.gameObject), fsmName = "", variableName = "Ready",
            isTrue = Event("READY"), everyFrame = true, reverseValue = true }).AddTransition("READY", "Go");
        waiter.Fsm.AddState("Go");
        setter.Fsm.AddState("Idle").AddTransition("SET", "Set");
        setter.Fsm.AddState("Set", new DORRELOR_SetBoolValue { gameObject = Target(flags.gameObject), fsmName = "", variableName = "Ready", boolValue = true });

        // Three frames with Ready still unset must leave the waiter in Wait.
        Frames.Run(3);
        Assert.Equal("Wait", waiter.ActiveStateName);
        // SET moves the setter from Idle to Set, whose action writes Ready at once: the next
        // assertion runs before any further frame.
        setter.SendEvent("SET");
        Assert.True(flags.FsmVariables.GetFsmBool("Ready").Value);
        // On this frame the waiter's everyFrame test sees true, sends READY and moves to Go.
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
        // The panel ends active in both rows, so only the state tells the two cases apart.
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
        // The recursive array lines up with the objects by index: a is switched on its own, b
        // together with its child.
        fsm.Fsm.AddState("Hide", new DORRELOR_ActivateGameObjects { gameObject = new[] { new FsmGameObject { Value = a }, new FsmGameObject { Value = b } },
            recursive = new FsmBool[] { false, true }, activate = false, resetOnExit = true }).AddTransition("BACK", "Idle");
        fsm.Fsm.AddState("Idle");
        Frames.Run(1);
        // activeSelf, not activeInHierarchy, is read on the child, so it can only be false if the
        // recursive switch on b reached it.
        Assert.False(a.activeSelf || b.activeSelf || child.activeSelf);
        // Leaving Hide with BACK makes resetOnExit switch all three back on; this is checked
        // without running a frame.
        fsm.SendEvent("BACK");
        Assert.True(a.activeSelf && b.activeSelf && child.activeSelf);
    }

    [Fact]
    public void SwitchFsmBoolFollowsTheFirstTrueFlagAndClearsThemAll()
    {
        Frames.Reset();
        PlayMakerFSM flags = NewFsm("Flags"), fsm = NewFsm("Switch");
        // A is left unset while B and C are true, so the first true flag in compareTo order is B.
        flags.FsmVariables.GetFsmBool("B").Value = true;
        flags.FsmVariables.GetFsmBool("C").Value = true;
        fsm.Fsm.AddState("Wait", new DORRELOR_SwitchFsmBool { gameObject = new FsmGameObject { Value = flags.gameObject }, fsmName = "",
            compareTo = new FsmString[] { "A", "B", "C" }, sendEvent = new[] { Event("TO_A"), Event("TO_B"), Event("TO_C") }, everyFrame = true, resetValue = true })
            .AddTransition("TO_A", "A").AddTransition("TO_B", "B").AddTransition("TO_C", "C");
        foreach (string s in new[] { "A", "B", "C" }) fsm.Fsm.AddState(s);
        Frames.Run(1);
        Assert.Equal("B", fsm.ActiveStateName);
        // With resetValue C is cleared too, although B was the flag that was followed.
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
        // eventTarget names the FSM whose active state is judged; Game only has Play, which
        // judgeState lists, so Any activates the panel and Not leaves it off, whether the check
        // runs once or every frame.
        watcher.Fsm.AddState("Check", new DORRELOR_ActivateGameObjectByFsmState { gameObject = new FsmGameObject { Value = panel }, activate = true,
            recursive = false, everyFrame = everyFrame, changeFinish = true, eventTarget = new FsmEventTarget { fsmComponent = game },
            checkType = check, judgeState = new FsmString[] { "Pause", "Play" } });
        Frames.Run(2);
        Assert.Equal(activated, panel.activeSelf);
    }

    [Fact]
    public void FadeInAndFadeOutSendTheirEventOnlyWhenTheScreenHasFaded()
    {
        Frames.Reset();
        var image = new GameObject("Image").AddComponent<Image>();
        image.gameObject.AddComponent<cFade>();   // a scene starts dark
        var target = new FsmGameObject { Value = image.gameObject };
        PlayMakerFSM fsm = NewFsm("Fade");
        fsm.Fsm.AddState("In", new DORRELOR_FadeIn { gameObject = target, fadeColor = new FsmColor { Value = Color.black }, time = 0.5f, delay = 0f,
            finishEvent = Event("IN") }).AddTransition("IN", "Shown");
        fsm.Fsm.AddState("Shown").AddTransition("LEAVE", "Out");
        fsm.Fsm.AddState("Out", new DORRELOR_FadeOut { gameObject = target, fadeColor = new FsmColor { Value = Color.white }, time = 0.5f, delay = 0f,
            finishEvent = Event("OUT") }).AddTransition("OUT", "Gone");
        fsm.Fsm.AddState("Gone");

        // After eight frames the 0.5 s fade-in is still under way: the state is still In and the
        // alpha lies between the two ends.
        Frames.Run(8);
        Assert.Equal("In", fsm.ActiveStateName);
        Assert.InRange(image.color.a, 0.1f, 0.9f);
        // The fade must finish, and FINISH move the FSM to Shown, within 20 more frames.
        Assert.True(Frames.RunUntil(() => fsm.ActiveStateName == "Shown", 20));
        Frames.Run(1);
        // Fading in ends on a fully clear black: alpha 0.
        Assert.Equal(new Color(0, 0, 0, 0), image.color);

        fsm.SendEvent("LEAVE");
        Frames.Run(8);
        Assert.Equal("Out", fsm.ActiveStateName);
        Assert.True(Frames.RunUntil(() => fsm.ActiveStateName == "Gone", 20));
        Frames.Run(1);
        // Fading out ends on the fade colour at full alpha, here opaque white.
        Assert.Equal(Color.white, image.color);
    }

    [Fact]
    public void OpenPopupShowsTheTextsAndSendsTheEventOfThePressedButton()
    {
        GameSystem.Boot(null);
        SceneManager.LoadScene("FriendHome");
        var scene = Object.FindObjectOfType<cSceneFriendHome>();
        // The scene's general popup (a prefab: caption, body and button texts) and where it opens.
        var popup = new GameObject("GeneralPurposePopup").AddComponent<cPopup>();
        // Game.Set returns the value it stored, so each chain adds Text and cText to the new child
        // part that the popup's field now holds.
        foreach (string part in new[] { "m_Caption", "m_Message" })
            Game.Set(Game.Get(popup, part), "m_Data", Game.Part(popup.gameObject, part)).AddComponent<Text>().gameObject.AddComponent<cText>();
        foreach (string part in new[] { "m_LeftButton", "m_RightButton", "m_CloseButton" })
        {
            GameObject button = Game.Set(Game.Get(popup, part), "m_Data", Game.Part(popup.gameObject, part));
            button.AddComponent<Text>();
            // Buttons also keep their cText in m_ButtonObj.
            Game.Set(Game.Get(popup, part), "m_ButtonObj", button.AddComponent<cText>());
        }
        Game.Set(scene, "m_GeneralPurposePopup", popup);
        // The popup opens under this Canvas, which is where the shown copy is looked up after the
        // first frame.
        var canvas = Game.Set(scene, "m_PopupTarget", new GameObject("Canvas").AddComponent<Canvas>());
        PlayMakerFSM fsm = NewFsm("Ask");
        // The close button is hidden but still given an event; both YES and NO are routed, so the
        // final state shows which button was handled.
        fsm.Fsm.AddState("Ask", new DORRELOR_OpenPopup { isMoment = cPopup.ePopType.ScaleTV, height = cPopup.MIN_HEIGHT, autoResizeHeight = false,
            enableCaption = true, caption = "Good", enableBody = true, body = "Send a Good?",
            visibleLeftButton = true, leftButtonText = "Yes", leftButtonEvent = Event("YES"),
            visibleRightButton = true, rightButtonText = "No", rightButtonEvent = Event("NO"),
            visibleCloseButton = false, closeButtonEvent = Event("NO") }).AddTransition("YES", "Yes").AddTransition("NO", "No");
        fsm.Fsm.AddState("Yes");
        fsm.Fsm.AddState("No");

        Frames.Run(1);
        cPopup shown = canvas.GetComponentInChildren<cPopup>();
        shown.OnOpen();   // the popup's FSM calls this when it has opened
        string Text(string part) { return shown.transform.Find(part).GetComponent<Text>().text; }
        // The four texts are joined with "|" so one assertion checks them all and their order.
        Assert.Equal("Good|Send a Good?|Yes|No", Text("m_Caption") + "|" + Text("m_Message") + "|" + Text("m_LeftButton") + "|" + Text("m_RightButton"));
        Assert.False(shown.transform.Find("m_CloseButton").gameObject.activeSelf);
        // The popup is open but no button has been pressed, so the FSM still waits in Ask.
        Assert.Equal("Ask", fsm.ActiveStateName);

        // Clicking the left button and then closing the popup is what the FSM is checked against:
        // YES should bring it to Yes.
        shown.OnClick_LeftButton();
        shown.OnClosed();   // the popup's FSM calls this when it has closed

        Assert.Equal("Yes", fsm.ActiveStateName);
    }

    [Fact]
    public void FlagTestsSendTheirEventOnlyWhenTheFlagsHold()
    {
        Frames.Reset();
        PlayMakerFSM flags = NewFsm("Flags"), loader = NewFsm("Loader");
        FsmBool allReady = loader.FsmVariables.GetFsmBool("AllReady");
        // AllReady belongs to the loader and starts true, so a false value after the first frame
        // shows BoolAllTrue has written its result.
        allReady.Value = true;
        // Checked once: the map is not loaded, so the loader waits (the flag is left as it is).
        loader.Fsm.AddState("Check", new DORRELOR_TestFsmBool { gameObject = Target(flags.gameObject), fsmName = "", variableName = "Map",
            isFalse = Event("LOAD"), everyFrame = false, reverseValue = false }).AddTransition("LOAD", "Wait");
        // Every frame this checks that both Map and Trains on the Flags FSM are true, storing the
        // outcome in AllReady.
        loader.Fsm.AddState("Wait", new DORRELOR_BoolAllTrue { gameObject = Target(flags.gameObject), fsmName = "", variableName = new FsmString[] { "Map", "Trains" },
            sendEvent = Event("READY"), storeResult = allReady, everyFrame = true }).AddTransition("READY", "Go");
        loader.Fsm.AddState("Go");

        Frames.Run(1);
        Assert.Equal("Wait", loader.ActiveStateName);
        Assert.False(flags.FsmVariables.GetFsmBool("Map").Value);
        Assert.False(allReady.Value);
        flags.FsmVariables.GetFsmBool("Map").Value = true;
        Frames.Run(1);
        // Map alone is not enough: Trains is still false, so the loader stays in Wait.
        Assert.Equal("Wait", loader.ActiveStateName);
        flags.FsmVariables.GetFsmBool("Trains").Value = true;
        // Now both flags hold: READY moves the loader to Go, and AllReady is true.
        Frames.Run(1);
        Assert.Equal("Go", loader.ActiveStateName);
        Assert.True(allReady.Value);
    }

    [Fact]
    public void CallMethodByTestFsmBoolCallsTheMethodAfterItsDelayOnceEachTimeTheFlagIsSet()
    {
        Frames.Reset();
        PlayMakerFSM flags = NewFsm("Flags"), fsm = NewFsm("Caller");
        Counter counter = new GameObject("Script").AddComponent<Counter>();
        FsmBool flag = flags.FsmVariables.GetFsmBool("Tap");
        // When Tap on Flags is true, Counter.Tick on the Script object is called after 0.2 s;
        // reverseValue turns Tap back to false.
        fsm.Fsm.AddState("Watch", new DORRELOR_CallMethodByTestFsmBool { gameObject = Target(flags.gameObject), fsmName = "", variableName = "Tap",
            isTrue = true, target = Target(counter.gameObject), behaviour = "Counter", methodName = "Tick", delay = 0.2f, everyFrame = true, reverseValue = true });

        // Two frames with Tap false: no call may be started.
        Frames.Run(2);
        flag.Value = true;
        Frames.Run(1);
        Assert.False(flag.Value);    // turned back as the call was made
        // The flag was taken, but the 0.2 s delay has not yet run out.
        Assert.Equal(0, counter.Calls);
        Frames.Run(7);
        // Within seven more frames the delayed call has been made, exactly once.
        Assert.Equal(1, counter.Calls);
        flag.Value = true;
        Frames.Run(10);
        // Setting the flag again gives one more call, so one call is made for each time it is set.
        Assert.Equal(2, counter.Calls);
    }
}
