// Stand-in for the Unity engine (UnityEngine.dll): coroutines and the yield instructions they wait on.
using System.Collections;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    /// <summary>A running coroutine: the player loop steps its routine when what it waits on is done.</summary>
    public sealed partial class Coroutine : YieldInstruction
    {
        /// <summary>
        /// Unlike Unity, whose Coroutine only wraps a native handle, this stub keeps the routine
        /// and its wait state in these fields, which Engine.Step sets and Engine.Ready reads each
        /// frame.
        /// </summary>
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal WaitKind m_Wait;
        internal int m_ResumeFrame;
        internal float m_ResumeTime;
        internal object m_WaitOn;

        internal enum WaitKind { NextFrame, Seconds, EndOfFrame, FixedUpdate, Until }

        internal Coroutine() { }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly System.Func<bool> m_Predicate;
        public WaitUntil(System.Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly System.Func<bool> m_Predicate;
        public WaitWhile(System.Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }
}
