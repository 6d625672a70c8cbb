// Stand-in for Unity's UnityEngine.ScriptableObject (the engine is not here); only what src/ calls.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloning.FillDefaults(so);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            Messages.Call(this, "OnDisable");
            Messages.Call(this, "OnDestroy");
            base.DestroyNow();
        }
    }
}
