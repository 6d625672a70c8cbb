// Stand-in for PlayMaker's action base classes (HutongGames.PlayMaker.FsmStateAction, ComponentAction<T>;
// the product is not here); only what src/ calls. The owning Fsm calls the virtuals (see Fsm.cs).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        protected FsmStateAction() { Enabled = true; }

        public Fsm Fsm { get; private set; }
        public FsmState State { get; private set; }
        public GameObject Owner { get { return Fsm != null ? Fsm.GameObject : null; } }

        public bool Enabled { get; set; }
        /// <summary>Entered and not yet finished.</summary>
        public bool Active { get; internal set; }
        public bool Finished { get; internal set; }

        internal void Init(FsmState state)
        {
            State = state;
            Fsm = state.Fsm;
        }

        /// <summary>Sets the fields to their defaults (PlayMaker's editor calls it when the action is added).</summary>
        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnExit() { }

        /// <summary>An error text for PlayMaker's editor, or null when the settings are fine.</summary>
        public virtual string ErrorCheck() { return null; }

        /// <summary>Stops the per-frame calls; the state gets FINISHED once all its actions have finished.</summary>
        public void Finish()
        {
            Active = false;
            Finished = true;
        }

        public void LogError(string text) { Debug.LogError(Describe(text)); }
        public void LogWarning(string text) { Debug.LogWarning(Describe(text)); }

        string Describe(string text)
        {
            string where = Fsm != null ? Fsm.Name + " : " + (State != null ? State.Name : "") + " : " : "";
            return where + GetType().Name + " : " + text;
        }
    }

    /// <summary>An action that works on a component of type T on the FSM's owner.</summary>
    public abstract class ComponentAction<T> : FsmStateAction where T : Component
    {
        protected GameObject cachedGameObject;
        protected T cachedComponent;

        protected Renderer renderer { get { return cachedComponent as Renderer; } }

        /// <summary>Looks the component up on go when go is not the one cached; true when go has one.</summary>
        protected bool UpdateCache(GameObject go)
        {
            if (go == null) return false;
            if (cachedComponent == null || cachedGameObject != go)
            {
                cachedComponent = go.GetComponent<T>();
                cachedGameObject = go;
            }
            return cachedComponent != null;
        }
    }
}
