// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (the engine is not here); only what src/ calls.
// Its messages are virtual so that src/ subclasses can override them; the stand-in's PlayerLoop calls them.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
