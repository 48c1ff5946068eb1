// Stand-in for UnityEngine (Unity engine), written for this project: Coroutine and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal int m_phase, m_frame;      // phase: 0 update, 1 fixed, 2 end of frame
        internal float m_wake = -1;
        internal object m_waitOn;
        internal bool m_done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>Base of operations a coroutine can yield; done when isDone (may be set from a worker thread).</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool m_isDone;
        public bool isDone => m_isDone;
        public virtual float progress => m_isDone ? 1f : 0f;
    }
}
