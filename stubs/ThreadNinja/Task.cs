// Stand-in for the Thread Ninja plugin's CielaSpike.Task, Ninja and StartCoroutineAsync (not here); only what src/ calls.
// A task runs its coroutine within a Unity coroutine of the behaviour that started it, on the main thread:
// the parts the caller marks for the background (after Ninja.JumpBack) run there too, so the stand-in's
// engine is only ever touched from one thread. Ninja.JumpToUnity and Ninja.JumpBack go on at once; any other
// value the routine yields (null, WaitForSeconds, ...) waits as in a coroutine.
using System;
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
    public static class Ninja
    {
        public static readonly object JumpToUnity = new object();
        public static readonly object JumpBack = new object();
    }

    public class Task : IEnumerator
    {
        readonly IEnumerator m_Routine;
        object m_Current;

        public Task(IEnumerator routine)
        {
            m_Routine = routine;
            State = TaskState.Init;
        }

        public TaskState State { get; private set; }
        public Exception Exception { get; private set; }
        public object Current { get { return m_Current; } }

        // Stops the task before its routine's next step.
        public void Cancel()
        {
            if (State == TaskState.Init || State == TaskState.Running) State = TaskState.Cancelled;
        }

        // A coroutine that ends when the task has ended.
        public IEnumerator Wait()
        {
            while (State == TaskState.Init || State == TaskState.Running) yield return null;
        }

        public bool MoveNext()
        {
            if (State != TaskState.Init && State != TaskState.Running) return false;
            State = TaskState.Running;
            while (true)
            {
                try
                {
                    if (!m_Routine.MoveNext()) { State = TaskState.Done; return false; }
                }
                catch (Exception e)
                {
                    Exception = e;
                    State = TaskState.Error;
                    Debug.LogException(e);
                    return false;
                }
                if (State == TaskState.Cancelled) return false;
                object y = m_Routine.Current;
                if (y == Ninja.JumpToUnity || y == Ninja.JumpBack) continue;
                m_Current = y;
                return true;
            }
        }

        public void Reset() { throw new NotSupportedException(); }
    }

    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
        {
            task = new Task(routine);
            return behaviour.StartCoroutine(task);
        }
    }
}
