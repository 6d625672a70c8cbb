// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, WaitForSecondsRealtime,
// WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, WaitUntil, WaitWhile, AsyncOperation
// (the engine is not here); only what src/ calls. The stand-in's PlayerLoop resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;          // what the routine waits on
        internal int m_WaitFrame;        // frame of the yield
        internal float m_WaitTime;       // for WaitForSeconds
        internal bool m_Done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_End;
        public WaitForSecondsRealtime(float time) { m_End = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_End; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    // An operation that finishes later (scene loads, asset loads, web requests); yield on it to wait.
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_IsDone;
        internal bool m_Finished;
        public bool isDone { get { if (!m_Finished && m_IsDone != null && m_IsDone()) Finish(); return m_Finished; } }
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        Action<AsyncOperation> m_Completed;
        internal void Finish()
        {
            if (m_Finished) return;
            m_Finished = true;
            Action<AsyncOperation> c = m_Completed; m_Completed = null;
            c?.Invoke(this);
        }
    }
}
