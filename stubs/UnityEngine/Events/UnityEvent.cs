// Stand-in for UnityEngine.Events: the UnityAction delegates (0 to 3 arguments) and UnityEvent /
// UnityEvent<T0> with runtime listeners (AddListener, RemoveListener, RemoveAllListeners, Invoke).
// Invoke calls the listeners in the order they were added; an exception goes to the caller.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        internal abstract int ListenerCount { get; }

        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        internal override int ListenerCount { get { return m_Calls.Count; } }

        public void AddListener(UnityAction call) { m_Calls.Add(call); }

        public void RemoveListener(UnityAction call)
        {
            // This stub removes only the last listener equal to the delegate, unlike Unity, which
            // removes every occurrence of a listener that was added more than once.
            int i = m_Calls.FindLastIndex(c => c == call);
            if (i >= 0) m_Calls.RemoveAt(i);
        }

        public override void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        internal override int ListenerCount { get { return m_Calls.Count; } }

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }

        public void RemoveListener(UnityAction<T0> call)
        {
            // As in the parameterless event, only the last equal listener is removed here, where
            // Unity removes every occurrence.
            int i = m_Calls.FindLastIndex(c => c == call);
            if (i >= 0) m_Calls.RemoveAt(i);
        }

        public override void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
