// Stand-in for Unity's coroutines (Unity engine): Coroutine, YieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_until;
        int m_frame;
        internal bool Done;
        internal IEnumerator Root;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; Root = routine; m_stack.Push(routine); }

        internal void Stop() { Done = true; m_owner.m_coroutines.Remove(this); }

        internal bool Ready()
        {
            if (Done) return false;
            if (m_wait is WaitForEndOfFrame) return Engine.s_endOfFrame;
            if (Engine.s_endOfFrame) return false;
            if (m_wait is WaitForSeconds) return Time.time >= m_until;
            if (m_wait is CustomYieldInstruction) return !((CustomYieldInstruction)m_wait).keepWaiting;
            if (m_wait is Coroutine) return ((Coroutine)m_wait).Done;
            if (m_wait is AsyncOperation) return ((AsyncOperation)m_wait).isDone && Engine.s_frame > m_frame;
            return Engine.s_frame > m_frame;
        }

        internal void Advance()
        {
            while (!Done)
            {
                var top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator) { m_stack.Push((IEnumerator)current); continue; }
                if (current is Coroutine && ((Coroutine)current).Done) continue;
                m_wait = current;
                m_frame = Engine.s_frame;
                if (current is WaitForSeconds) m_until = Time.time + ((WaitForSeconds)current).m_Seconds;
                return;
            }
        }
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
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_until = -1;
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0) m_until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_until;
                if (!wait) m_until = -1;
                return wait;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1 here, while Unity reports partial progress during the load.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
