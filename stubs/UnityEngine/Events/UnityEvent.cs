// Stand-in for UnityEngine.Events (Unity engine), written for this project: UnityAction and UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>Listeners run in order on a snapshot; an exception in one is logged and the rest still run.</summary>
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_calls = new List<Delegate>();
        public void RemoveAllListeners() => m_calls.Clear();
        /// <summary>
        /// Always 0, because this stub has no Inspector-set listeners. Unity counts the persistent
        /// calls.
        /// </summary>
        public int GetPersistentEventCount() => 0;
        internal void Add(Delegate d) { if (d != null) m_calls.Add(d); }
        /// <summary>
        /// Only the last equal delegate is removed. Unity's RemoveListener drops every registered
        /// call with the same target and method.
        /// </summary>
        internal void Remove(Delegate d) { int i = m_calls.LastIndexOf(d); if (i >= 0) m_calls.RemoveAt(i); }
        internal void Fire(Action<Delegate> call)
        {
            foreach (var d in m_calls.ToArray())
            {
                try { call(d); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Fire(d => ((UnityAction)d)());
    }
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 a) => Fire(d => ((UnityAction<T0>)d)(a));
    }
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 a, T1 b) => Fire(d => ((UnityAction<T0, T1>)d)(a, b));
    }
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 a, T1 b, T2 c) => Fire(d => ((UnityAction<T0, T1, T2>)d)(a, b, c));
    }
}
