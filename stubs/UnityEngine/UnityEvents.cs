// Stand-in for the Unity engine (UnityEngine.dll): UnityEngine.Events, the UnityAction delegates and UnityEvent lists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public abstract partial class UnityEventBase
    {
        /// <summary>
        /// Always 0 here: this stub keeps no persistent listeners, while Unity counts the listeners
        /// set up in the Inspector and saved with the event.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }
        public abstract void RemoveAllListeners();
    }

    public partial class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public override void RemoveAllListeners() { m_Calls.Clear(); }
        /// <summary>
        /// Calls only the listeners added at run time with AddListener; Unity's Invoke also calls
        /// the event's persistent, Inspector-set listeners, which this stub never has.
        /// </summary>
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }

    public abstract partial class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public override void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }

    public abstract partial class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> m_Calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { m_Calls.Remove(call); }
        public override void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in m_Calls.ToArray()) c(arg0, arg1); }
    }

    public abstract partial class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1, T2>> m_Calls = new List<UnityAction<T0, T1, T2>>();
        public void AddListener(UnityAction<T0, T1, T2> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { m_Calls.Remove(call); }
        public override void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var c in m_Calls.ToArray()) c(arg0, arg1, arg2); }
    }

    public abstract partial class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1, T2, T3>> m_Calls = new List<UnityAction<T0, T1, T2, T3>>();
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { m_Calls.Remove(call); }
        public override void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (var c in m_Calls.ToArray()) c(arg0, arg1, arg2, arg3); }
    }
}
