// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent, UnityEvent<T0> and <T0, T1>);
// the engine is not here; only what src/ calls. Listeners added in code run in the order they were added;
// there are no inspector-set (persistent) listeners here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        /// <summary>The listeners as they stand when Invoke starts; one added or removed meanwhile counts next time.</summary>
        protected Delegate[] Calls()
        {
            return m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        /// <summary>Listeners set in the editor's inspector; no scene or prefab data exists here, so there are none.</summary>
        public int GetPersistentEventCount()
        {
            return 0;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (var c in Calls()) ((UnityAction)c)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var c in Calls()) ((UnityAction<T0>)c)(arg0);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var c in Calls()) ((UnityAction<T0, T1>)c)(arg0, arg1);
        }
    }
}
