// Stand-in for PlayMaker's PlayMakerFSM component (the product is not here); only what src/ calls.
// It holds one HutongGames.PlayMaker.Fsm and drives it from Unity's messages: the FSM enters its start state
// on Start and runs its active state's actions on Update/LateUpdate/FixedUpdate.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    readonly Fsm fsm = new Fsm();

    public PlayMakerFSM() { fsm.Owner = this; }

    public Fsm Fsm { get { return fsm; } }
    public string FsmName { get { return fsm.Name; } set { fsm.Name = value; } }
    public FsmVariables FsmVariables { get { return fsm.Variables; } }
    public string ActiveStateName { get { return fsm.ActiveStateName; } }

    public void SendEvent(string eventName) { fsm.Event(eventName); }

    /// <summary>The FSM of that name on the object, or null.</summary>
    public static PlayMakerFSM FindFsmOnGameObject(GameObject go, string fsmName)
    {
        if (go == null) return null;
        foreach (PlayMakerFSM f in go.GetComponents<PlayMakerFSM>())
            if (f.FsmName == fsmName) return f;
        return null;
    }

    void Awake()
    {
        if (!Fsm.FsmList.Contains(fsm)) Fsm.FsmList.Add(fsm);
    }

    void Start() { fsm.Start(); }
    void Update() { fsm.Update(); }
    void LateUpdate() { fsm.LateUpdate(); }
    void FixedUpdate() { fsm.FixedUpdate(); }
    void OnDestroy() { Fsm.FsmList.Remove(fsm); }
}
