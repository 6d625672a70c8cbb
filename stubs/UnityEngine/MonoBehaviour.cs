// Stand-in for Unity's UnityEngine.MonoBehaviour (the engine is not here); only what src/ calls.
// Its messages (Awake, OnEnable, Start, Update, ...) are called by the stand-in's PlayerLoop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public static void print(object message) { Debug.Log(message); }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine);
        }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null }));
        }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine, null); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, null, routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        // ---- invoke ----
        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time); }
    }
}
