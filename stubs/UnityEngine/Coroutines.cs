// Stand-in for Unity's coroutine machinery: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, WaitUntil, WaitForFixedUpdate and AsyncOperation, and the scheduler behind
// MonoBehaviour.StartCoroutine. A routine runs at once up to its first yield; a yielded
// IEnumerator runs nested (at once, the outer one goes on when it ends); everything else resumes
// in a later frame: null, WaitForFixedUpdate and an AsyncOperation (done at once) the next frame,
// WaitForSeconds once the simulated clock has passed (WaitForSecondsRealtime: its unscaled
// count), WaitUntil once its predicate holds.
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

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
    }

    /// <summary>Requests of the stand-in finish at once; a coroutine waiting on one still resumes in the next frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal float m_ResumeTime;
        internal int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (Object.IsNull(owner) || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsNull(owner) ? "null" : owner.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All)
            {
                if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
            }
        }

        /// <summary>Steps the coroutine until it yields something that waits, or ends.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Engine.LogException(ex);
                    c.m_Done = true;
                    break;
                }
                if (c.m_Done) break;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                object cur = top.Current;
                IEnumerator nested = cur as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Waiting = cur;
                c.m_YieldFrame = Engine.s_Frame;
                WaitForSeconds w = cur as WaitForSeconds;
                if (w != null) c.m_ResumeTime = Time.s_Time + w.m_Seconds;
                WaitForSecondsRealtime r = cur as WaitForSecondsRealtime;
                if (r != null) c.m_ResumeTime = Time.s_RealTime + r.m_Seconds;
                break;
            }
            if (c.m_Done) s_All.Remove(c);
        }

        static bool CanResume(Coroutine c)
        {
            if (c.m_YieldFrame >= Engine.s_Frame) return false;
            object w = c.m_Waiting;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.s_Time + 1e-5f >= c.m_ResumeTime;
            if (w is WaitForSecondsRealtime) return Time.s_RealTime + 1e-5f >= c.m_ResumeTime;
            WaitUntil wu = w as WaitUntil;
            if (wu != null) return wu.m_Predicate();
            Coroutine other = w as Coroutine;
            if (other != null) return other.m_Done;
            return true;
        }

        /// <summary>Step 6 of the frame: resumes every coroutine whose wait is over.</summary>
        internal static void RunFrame()
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done) { s_All.Remove(c); continue; }
                if (Object.IsNull(c.m_Owner) || !c.m_Owner.m_GameObject.activeInHierarchy)
                {
                    c.m_Done = true;
                    s_All.Remove(c);
                    continue;
                }
                bool go;
                try
                {
                    go = CanResume(c);
                }
                catch (Exception ex)
                {
                    Engine.LogException(ex);
                    c.m_Done = true;
                    s_All.Remove(c);
                    continue;
                }
                if (go) Advance(c);
            }
        }

        /// <summary>True while a coroutine waits on the clock (WaitForSeconds) or on a request.</summary>
        internal static bool TimedPending
        {
            get
            {
                foreach (Coroutine c in s_All)
                {
                    if (!c.m_Done && (c.m_Waiting is WaitForSeconds || c.m_Waiting is WaitForSecondsRealtime || c.m_Waiting is AsyncOperation)) return true;
                }
                return false;
            }
        }
    }
}
