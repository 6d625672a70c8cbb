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

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) { Debug.Log(message); }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine co = Coroutines.Start(this, routine);
            if (co != null) co.m_MethodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine, null, null); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, null, routine, null); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, null, null, methodName); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        // ---- invoke ----
        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invokes.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
        public bool IsInvoking() { return Invokes.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Invokes.IsInvoking(this, methodName); }
    }
}
