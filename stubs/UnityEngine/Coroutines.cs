// Stand-ins for Unity's coroutines and yield instructions: a coroutine runs at once up to its first
// yield, then on the player loop: null (or any other value) waits a frame, WaitForSeconds waits on
// game time, WaitForSecondsRealtime on unscaled time, WaitForEndOfFrame for the frame's end, a
// Coroutine for that coroutine to end, a nested IEnumerator runs in place, and a
// CustomYieldInstruction (a WWW among them) while keepWaiting. Invoke and InvokeRepeating call a
// method by name on game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_WaitUntil;

        public WaitForSecondsRealtime(float time)
        {
            m_WaitUntil = Time.unscaledTime + time;
        }

        public override bool keepWaiting
        {
            get { return Time.unscaledTime < m_WaitUntil; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal float m_ResumeTime;
        internal int m_AdvancedFrame;
        internal bool m_Done;
        internal string m_MethodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        // Runs the routine until it yields something to wait on, or ends.
        internal void Advance()
        {
            m_Waiting = null;
            m_AdvancedFrame = Time.frameCount;
            while (m_Stack.Count > 0 && !m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Waiting = current;
                if (current is WaitForSeconds wait)
                {
                    m_ResumeTime = Time.time + wait.m_Seconds;
                }
                return;
            }
            m_Done = true;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (!endOfFrame && m_AdvancedFrame == Time.frameCount)
            {
                return false;
            }
            switch (m_Waiting)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return !endOfFrame && Time.time >= m_ResumeTime;
                case Coroutine other:
                    return !endOfFrame && other.m_Done;
                case CustomYieldInstruction custom:
                    return !endOfFrame && !custom.keepWaiting;
                default:
                    return !endOfFrame;
            }
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            c.Advance();
            if (!c.m_Done)
            {
                s_Running.Add(c);
            }
            return c;
        }

        // Resumes every coroutine whose wait is over; those started this pass wait for the next.
        internal static void Run(bool endOfFrame)
        {
            foreach (var c in s_Running.ToArray())
            {
                if (c.m_Done || !c.Ready(endOfFrame))
                {
                    continue;
                }
                c.Advance();
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        internal static void Stop(Coroutine c)
        {
            if (c != null)
            {
                c.m_Done = true;
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_Running)
            {
                if (c.m_Owner == owner && c.m_Routine == routine)
                {
                    c.m_Done = true;
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var c in s_Running)
            {
                if (ReferenceEquals(c.m_Owner, owner) && c.m_MethodName == methodName)
                {
                    c.m_Done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_Running)
            {
                if (ReferenceEquals(c.m_Owner, owner))
                {
                    c.m_Done = true;
                }
            }
        }

        internal static void Clear()
        {
            s_Running.Clear();
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal float Due;
            internal float Repeat;
            internal bool Cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Entries.Add(new Entry { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Entries)
            {
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                {
                    e.Cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Entries.Exists(e => !e.Cancelled && ReferenceEquals(e.Owner, owner) && e.Method == method);
        }

        internal static void Run()
        {
            foreach (var e in s_Entries.ToArray())
            {
                if (e.Cancelled || Time.time < e.Due)
                {
                    continue;
                }
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Due += e.Repeat;
                }
                else
                {
                    e.Cancelled = true;
                }
                Messages.Invoke(e.Owner, e.Method);
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Clear()
        {
            s_Entries.Clear();
        }
    }
}
