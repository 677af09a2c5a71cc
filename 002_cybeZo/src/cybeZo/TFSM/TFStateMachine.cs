/*
 * Finite state machine over states stored in a list and keyed by their int Index. A context is
 * pushed to every state on SetContext and to each state as it is added. ChangeState runs a fixed
 * chain of guard checks before it swaps the current and previous states and calls OnEnter. It also
 * sends the new index to state-change listeners. Update and FixedUpdate go to the current state
 * only.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace cybeZo.TFSM
{
	public class TFStateMachine<T> : System.IDisposable
	{
		private T m_context = default(T);
		private TState<T> m_curState;
		private TState<T> m_lastState;
		private List<TState<T>> m_listStates;
		private TSimpleNotifier<int> m_stateChangeNotify;
		public TFStateMachine()
		{
			m_listStates = new List<TState<T>>();
			m_curState = null;
			m_lastState = null;
			m_stateChangeNotify = new TSimpleNotifier<int>();
		}

		public int StateCount
		{
			get { return m_listStates.Count; }
		}


		/// <summary>
		/// Each state is disposed, but the current state's OnExit is not called.
		/// </summary>
		public void Dispose()
		{
			for (int i = 0; i < m_listStates.Count; ++i)
			{
				m_listStates[i].Dispose(true);
			}

			m_listStates.Clear();
			m_stateChangeNotify.RemoveAllListener();
			m_curState = null;
			m_lastState = null;
			m_context = default(T);
		}


		public TState<T> GetState(int targetindex)
		{
			TState<T> curState = _FindState(targetindex);
			if (curState == null)
			{
				return null;
			}

			return curState;
		}

		/// <summary>
		/// The old context goes to _OnRemoveContext before it is replaced, then every registered
		/// state receives the new one; a null context skips both hooks.
		/// </summary>
		public void SetContext(T context)
		{
			if (m_context != null)
			{
				_OnRemoveContext(m_context);
			}

			m_context = context;

			for (int i = 0; i < m_listStates.Count; ++i)
			{
				m_listStates[i].SetContext(m_context);
			}

			if (m_context != null)
			{
				_OnSetContext(m_context);
			}
		}

		/// <summary>
		/// A duplicate index is rejected. A state added before SetContext gets the default context
		/// and is updated when SetContext runs later.
		/// </summary>
		public bool AddState(int iIndex, TState<T> state)
		{
			if (state == null)
			{
				return false;
			}

			TState<T> targetState = _FindState(iIndex);
			if (targetState != null)
			{
				//已有对应状态
				return false;
			}

			//设置上下文
			state.SetContext(m_context);
			//设置状态的Index索引；
			state.Index = iIndex;
			//添加到状态集合中去；
			m_listStates.Add(state);
			//添加成功
			return true;
		}

		/// <summary>
		/// The current and previous references are cleared before disposal, so the machine never
		/// points at a removed state. An unknown index does nothing.
		/// </summary>
		public void RemoveState(int iIndex)
		{
			TState<T> targetState = _FindState(iIndex);

			if (targetState != null)
			{
				//如果是当前状态
				if (m_curState == targetState)
				{
					m_curState = null;
				}

				//如果是上一个状态
				if (m_lastState == targetState)
				{
					m_lastState = null;
				}

				targetState.Dispose(true);
				m_listStates.Remove(targetState);

			}
		}

		/// <summary>
		/// Checks run in this order: same index, interrupt, target lookup, TryChange, then the
		/// current state's OnExit; any failure returns false and leaves the states as they were.
		/// bForce skips only the interrupt and TryChange checks. For example, with current index 2,
		/// ChangeState(2, true) returns false unless SameStateCanchange is true and
		/// CanForceInterrupt(2) agrees.
		/// </summary>
		public bool ChangeState(int iIndex, bool bForce, bool SameStateCanchange = false)
		{
			if (m_curState != null && m_curState.Index == iIndex)
			{
				if (!(SameStateCanchange && m_curState.CanForceInterrupt(iIndex)))
					return false;
			}

			//如果当前状态不为空，且当前状态不能被打断；
			if (m_curState != null && !bForce && !m_curState.CanInterrupt(iIndex))
			{
				//不能转换状态
				return false;
			}

			//尝试从当前状态集合中查找目标状态；
			TState<T> targetState = _FindState(iIndex);
			if (targetState == null)
			{
				//目标状态不合法；
				return false;
			}

			//如果目标状态无法切换，且不是强制变更状态
			if (!bForce && !targetState.TryChange())
			{
				//状态转换失败
				return false;
			}

			//如果当前状态离开失败；
			if (m_curState != null && !m_curState.OnExit())
			{
				return false;
			}

			//切换状态
			m_lastState = m_curState;
			m_curState = targetState;

			// Listeners hear only about a different index, so entering the same index again sends
			// no notification.
			if (m_stateChangeNotify.Value != m_curState.Index)
				m_stateChangeNotify.Value = m_curState.Index;

			// The states have already been swapped, so a false result from OnEnter does not undo
			// the change.
			return m_curState.OnEnter();
		}

		public TState<T> CurrentState
		{
			get { return m_curState; }
		}

		public TState<T> PrevState
		{
			get { return m_lastState; }
		}

		/// <summary>
		/// Returns the current state's Update result, or 0 when no state is active.
		/// </summary>
		public int Update(float fElapseTime)
		{
			if (m_curState != null)
			{
				return m_curState.Update(fElapseTime);
			}

			return 0;
		}

		public void FixedUpdate(float fElapseTime)
		{
			if (m_curState != null)
			{
				m_curState.FixedUpdate(fElapseTime);
			}
		}

		public void AddStateChangeListener(UnityAction<int, int> listener)
		{
			m_stateChangeNotify.AddListener(listener);
		}

		public void RemoveStateChangeListener(UnityAction<int, int> listener)
		{
			m_stateChangeNotify.RemoveListener(listener);
		}

		protected T Context
		{
			get { return m_context; }
		}

		protected virtual void _OnSetContext(T context)
		{
		}

		protected virtual void _OnRemoveContext(T context)
		{
		}


		/// <summary>
		/// Linear scan that returns the first state with a matching Index.
		/// </summary>
		protected TState<T> _FindState(int iIndex)
		{
			if (m_listStates.Count < 1)
			{
				return null;
			}

			for (int index = 0; index < m_listStates.Count; ++index)
			{
				if (m_listStates[index].Index == iIndex)
				{
					return m_listStates[index];
				}
			}

			//没找到
			return null;
		}
	}
}
