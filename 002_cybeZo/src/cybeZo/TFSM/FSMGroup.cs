/*
 * Owns several state machines under integer indices and drives them together, with one context
 * object shared by all of them. Update and FixedUpdate pass the elapsed time to each machine. The
 * state queries and state changes look up one machine by index and answer null, -1 or false when
 * the index is unknown. A machine added later is given the current context, so SetContext and
 * AddFSM may be called in either order.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace cybeZo.TFSM
{
    public class FSMGroup<T> : System.IDisposable
    {
        public FSMGroup()
        {
            m_dicFSM = new Dictionary<int, TFStateMachine<T>>();
        }

        public void Dispose()
        {
            foreach (KeyValuePair<int, TFStateMachine<T>> fsm in m_dicFSM)
            {
                fsm.Value.Dispose();
            }
            // Each machine is disposed before the table is cleared, and the context is reset to
            // its default so the group keeps no reference to it.
            m_dicFSM.Clear();

            m_context = default(T);
        }

        public void SetContext(T context)
        {
            m_context = context;
            foreach (KeyValuePair<int, TFStateMachine<T>> fsm in m_dicFSM)
            {
                fsm.Value.SetContext(context);
            }
        }

        /// <summary>
        /// A null machine, or an index that is already taken, returns false and leaves the table
        /// unchanged, so the first machine under an index is kept.
        /// </summary>
        public bool AddFSM(int iIndex, TFStateMachine<T> fsm)
        {
            if (fsm == null)
            {
                return false;
            }

            if (m_dicFSM.ContainsKey(iIndex))
            {
                return false;
            }

            fsm.SetContext(m_context);
            m_dicFSM.Add(iIndex, fsm);

            return true;
        }

        /// <summary>
        /// Machines run in dictionary enumeration order. Calling AddFSM from inside a machine's
        /// update changes the dictionary during enumeration and throws.
        /// </summary>
        public void Update(float fElapseTime)
        {
            foreach (KeyValuePair<int, TFStateMachine<T>> fsm in m_dicFSM)
            {
                fsm.Value.Update(fElapseTime);
            }
        }

        public void FixedUpdate(float fElapseTime)
        {
            foreach (KeyValuePair<int, TFStateMachine<T>> fsm in m_dicFSM)
            {
                fsm.Value.FixedUpdate(fElapseTime);
            }
        }

        //--------
        public bool ChangeState(int iIndex, int State, bool bForce)
        {
            TFStateMachine<T> fsm = _FindFSM(iIndex);
            if (fsm == null)
            {
                return false;
            }

            // Forwards the request with the third argument fixed to false and returns the
            // machine's answer, or false for an unknown index.
            return fsm.ChangeState(State, bForce, false);
        }

        public TState<T> CurrentState(int iIndex)
        {
            TFStateMachine<T> fsm = _FindFSM(iIndex);
            if (fsm == null)
            {
                return null;
            }
            return fsm.CurrentState;
        }

        public int CurrentStateIndex(int iIndex)
        {
            TFStateMachine<T> fsm = _FindFSM(iIndex);
            if (fsm == null)
            {
                return -1;
            }
            // -1 covers both an unknown index and a machine with no current state, so callers
            // cannot tell these cases apart.
            return (fsm.CurrentState != null) ? fsm.CurrentState.Index : -1;
        }

        public TState<T> PrevState(int iIndex)
        {
            TFStateMachine<T> fsm = _FindFSM(iIndex);
            if (fsm == null)
            {
                return null;
            }
            return fsm.PrevState;
        }

        public int PrevStateIndex(int iIndex)
        {
            TFStateMachine<T> fsm = _FindFSM(iIndex);
            if (fsm == null)
            {
                return -1;
            }
            // Same rule as CurrentStateIndex: -1 for an unknown index or a machine with no
            // previous state.
            return (fsm.PrevState != null) ? fsm.PrevState.Index : -1;
        }

        public void AddStateChangeListener(int iIndex, UnityAction<int, int> listener)
        {
            TFStateMachine<T> fsm = _FindFSM(iIndex);
            if (fsm == null)
            {
                return;
            }

            fsm.AddStateChangeListener(listener);
        }

        public void RemoveStateChangeListener(int iIndex, UnityAction<int, int> listener)
        {
            TFStateMachine<T> fsm = _FindFSM(iIndex);
            if (fsm == null)
            {
                return;
            }

            fsm.RemoveStateChangeListener(listener);
        }

        //--------
        private TFStateMachine<T> _FindFSM(int iIndex)
        {
            TFStateMachine<T> fsm = null;
            if (m_dicFSM.TryGetValue(iIndex, out fsm))
            {
                return fsm;
            }
            return null;
        }

        //-------------------
        private Dictionary<int, TFStateMachine<T>> m_dicFSM;
        private T m_context = default(T);
    }

}
