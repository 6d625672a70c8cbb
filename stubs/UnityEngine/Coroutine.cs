// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, CustomYieldInstruction, WaitUntil, WaitWhile, AsyncOperation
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

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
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

    // What Resources.UnloadUnusedAssets gives back; its work is done before it returns, and src/ reads nothing of it.
    public class AsyncOperation : YieldInstruction { }
}
