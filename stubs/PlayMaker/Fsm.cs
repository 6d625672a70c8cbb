// Stand-in for PlayMaker's FSM runtime (HutongGames.PlayMaker.Fsm, FsmState, FsmEvent, FsmEventTarget,
// FsmOwnerDefault, ActionHelpers; the product is not here); only what src/ calls, plus AddState/AddTransition
// to build an FSM from code, since no FSM asset is here.
// The active state runs its actions: OnEnter on entering, OnUpdate each frame until each action calls Finish(),
// and when all have finished the state gets the FINISHED event. An event follows the active state's transition
// of that name: the state's actions get OnExit, then the next state's actions get OnEnter.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        const int MaxNestedTransitions = 1000;

        static readonly List<Fsm> fsmList = new List<Fsm>();

        readonly List<FsmState> states = new List<FsmState>();
        readonly FsmVariables variables = new FsmVariables();
        string name = "FSM";
        bool started;
        bool exiting;
        bool finishedSent;
        int nestedTransitions;
        int entries;

        /// <summary>Every FSM whose PlayMakerFSM is awake and not destroyed.</summary>
        public static List<Fsm> FsmList { get { return fsmList; } }

        public MonoBehaviour Owner { get; internal set; }
        public GameObject GameObject { get { return Owner != null ? Owner.gameObject : null; } }
        public string Name { get { return name; } set { name = value ?? ""; } }
        public FsmVariables Variables { get { return variables; } }

        public FsmState ActiveState { get; private set; }
        public string ActiveStateName { get { return ActiveState != null ? ActiveState.Name : ""; } }

        public FsmState AddState(string stateName, params FsmStateAction[] actions)
        {
            var state = new FsmState(this, stateName);
            states.Add(state);
            foreach (FsmStateAction action in actions) state.AddAction(action);
            return state;
        }

        public FsmState GetState(string stateName)
        {
            foreach (FsmState s in states)
                if (s.Name == stateName) return s;
            return null;
        }

        /// <summary>Enters the first added state once; does nothing while the FSM has no states.</summary>
        public void Start()
        {
            if (started || states.Count == 0) return;
            started = true;
            SwitchState(states[0]);
        }

        public void Update()
        {
            Start();
            RunActions(a => a.OnUpdate());
        }

        public void LateUpdate() { RunActions(a => a.OnLateUpdate()); }

        public void FixedUpdate() { RunActions(a => a.OnFixedUpdate()); }

        // Calls the running actions of the active state, stopping when one of them leaves the state.
        void RunActions(System.Action<FsmStateAction> call)
        {
            FsmState state = ActiveState;
            if (state == null) return;
            int entry = entries;
            foreach (FsmStateAction action in state.Actions)
            {
                if (!action.Enabled || action.Finished) continue;
                call(action);
                if (entries != entry) return;
            }
            CheckFinished(state);
        }

        /// <summary>Follows the active state's transition for this event; an event it has none for is dropped.</summary>
        public void Event(string eventName)
        {
            FsmState state = ActiveState;
            if (state == null || exiting || string.IsNullOrEmpty(eventName)) return;
            FsmTransition transition = state.GetTransition(eventName);
            if (transition == null) return;
            FsmState next = GetState(transition.ToState);
            if (next == null)
            {
                Debug.LogError("Fsm " + name + ": state '" + transition.ToState + "' not found for event " + eventName);
                return;
            }
            SwitchState(next);
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null) Event(fsmEvent.Name);
        }

        /// <summary>Sends the event to the FSMs that the target names (this FSM when the target is null).</summary>
        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (fsmEvent == null) return;
            if (eventTarget == null)
            {
                Event(fsmEvent);
                return;
            }
            GameObject go;
            switch (eventTarget.target)
            {
                case FsmEventTarget.EventTarget.GameObject:
                    go = GetOwnerDefaultTarget(eventTarget.gameObject);
                    if (go == null) break;
                    bool children = eventTarget.sendToChildren != null && eventTarget.sendToChildren.Value;
                    foreach (PlayMakerFSM f in children ? go.GetComponentsInChildren<PlayMakerFSM>() : go.GetComponents<PlayMakerFSM>())
                        f.Fsm.Event(fsmEvent);
                    break;
                case FsmEventTarget.EventTarget.GameObjectFSM:
                    go = GetOwnerDefaultTarget(eventTarget.gameObject);
                    PlayMakerFSM named = ActionHelpers.GetGameObjectFsm(go, eventTarget.fsmName != null ? eventTarget.fsmName.Value : null);
                    if (named != null) named.Fsm.Event(fsmEvent);
                    break;
                case FsmEventTarget.EventTarget.FsmComponent:
                    if (eventTarget.fsmComponent != null) eventTarget.fsmComponent.Fsm.Event(fsmEvent);
                    break;
                case FsmEventTarget.EventTarget.BroadcastAll:
                    bool excludeSelf = eventTarget.excludeSelf != null && eventTarget.excludeSelf.Value;
                    foreach (Fsm f in fsmList.ToArray())
                        if (!(excludeSelf && f == this)) f.Event(fsmEvent);
                    break;
                default:
                    Event(fsmEvent);
                    break;
            }
        }

        /// <summary>The owner's GameObject, or the one the field names; null when the field is null.</summary>
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null) return null;
            if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) return GameObject;
            return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
        }

        void SwitchState(FsmState next)
        {
            if (nestedTransitions >= MaxNestedTransitions)
            {
                Debug.LogError("Fsm " + name + ": more than " + MaxNestedTransitions + " transitions in a row, stopped at " + ActiveStateName);
                return;
            }
            nestedTransitions++;
            try
            {
                FsmState previous = ActiveState;
                if (previous != null)
                {
                    exiting = true;
                    try
                    {
                        foreach (FsmStateAction action in previous.Actions)
                            if (action.Enabled) action.OnExit();
                    }
                    finally { exiting = false; }
                }
                ActiveState = next;
                int entry = ++entries;
                finishedSent = false;
                FsmStateAction[] actions = next.Actions;
                foreach (FsmStateAction action in actions)
                {
                    action.Finished = false;
                    action.Active = action.Enabled;
                }
                foreach (FsmStateAction action in actions)
                {
                    if (!action.Enabled) continue;
                    action.OnEnter();
                    if (entries != entry) return;
                }
                CheckFinished(next);
            }
            finally { nestedTransitions--; }
        }

        void CheckFinished(FsmState state)
        {
            if (finishedSent || ActiveState != state) return;
            foreach (FsmStateAction action in state.Actions)
                if (action.Enabled && !action.Finished) return;
            finishedSent = true;
            Event(FsmEvent.Finished);
        }
    }

    public class FsmState
    {
        readonly List<FsmStateAction> actions = new List<FsmStateAction>();
        readonly List<FsmTransition> transitions = new List<FsmTransition>();

        internal FsmState(Fsm fsm, string name)
        {
            Fsm = fsm;
            Name = name;
        }

        public Fsm Fsm { get; private set; }
        public string Name { get; private set; }
        public FsmStateAction[] Actions { get { return actions.ToArray(); } }

        public FsmState AddAction(FsmStateAction action)
        {
            action.Init(this);
            actions.Add(action);
            return this;
        }

        /// <summary>Adds (or replaces) the transition taken on the named event.</summary>
        public FsmState AddTransition(string eventName, string toState)
        {
            transitions.RemoveAll(t => t.EventName == eventName);
            transitions.Add(new FsmTransition(FsmEvent.GetFsmEvent(eventName), toState));
            return this;
        }

        internal FsmTransition GetTransition(string eventName)
        {
            foreach (FsmTransition t in transitions)
                if (t.EventName == eventName) return t;
            return null;
        }
    }

    public class FsmTransition
    {
        public FsmTransition(FsmEvent fsmEvent, string toState)
        {
            FsmEvent = fsmEvent;
            ToState = toState;
        }

        public FsmEvent FsmEvent { get; private set; }
        public string ToState { get; private set; }
        public string EventName { get { return FsmEvent.Name; } }
    }

    public class FsmEvent
    {
        static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

        public FsmEvent(string name) { Name = name ?? ""; }

        public string Name { get; private set; }

        /// <summary>Sent to a state when all its actions have finished.</summary>
        public static FsmEvent Finished { get { return GetFsmEvent("FINISHED"); } }

        /// <summary>The event of that name, made on first use.</summary>
        public static FsmEvent GetFsmEvent(string eventName)
        {
            FsmEvent e;
            eventName = eventName ?? "";
            if (!events.TryGetValue(eventName, out e)) events[eventName] = e = new FsmEvent(eventName);
            return e;
        }

    }

    public class FsmEventTarget
    {
        public enum EventTarget
        {
            Self,
            GameObject,
            GameObjectFSM,
            FsmComponent,
            BroadcastAll
        }

        public EventTarget target;
        public FsmBool excludeSelf;
        public FsmOwnerDefault gameObject;
        public FsmString fsmName;
        public FsmBool sendToChildren;
        public PlayMakerFSM fsmComponent;
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    /// <summary>A GameObject field that is either the FSM's owner or a given object.</summary>
    public class FsmOwnerDefault
    {
        public FsmOwnerDefault() { GameObject = new FsmGameObject(); }

        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; }
    }

    /// <summary>Declared by src/'s actions for later use; nothing schedules one here.</summary>
    public class DelayedEvent
    {
    }

    public static class ActionHelpers
    {
        /// <summary>The FSM of that name on the object, or its first FSM when the name is empty.</summary>
        public static PlayMakerFSM GetGameObjectFsm(GameObject go, string fsmName)
        {
            if (go == null) return null;
            foreach (PlayMakerFSM fsm in go.GetComponents<PlayMakerFSM>())
                if (string.IsNullOrEmpty(fsmName) || fsm.FsmName == fsmName) return fsm;
            return null;
        }
    }
}
