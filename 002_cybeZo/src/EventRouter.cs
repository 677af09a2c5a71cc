/*
 * Routes named events to listeners, keeping one multicast delegate per event name in m_eventTable.
 * The first listener binds each name to a single delegate type, such as Action<int>. Adding or
 * removing a handler of another type is silently ignored, and raising with other argument types
 * finds no match and calls nothing. Removing the last handler leaves a null entry under the name,
 * which then accepts any type again.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class EventRouter:Singleton<EventRouter>,IDisposable
{
	public DictionaryView<string ,Delegate> m_eventTable = new DictionaryView<string, Delegate>();/*新注册的消息触发形式*/

	#region listening
	/// <summary>
	/// The as cast yields null on a type mismatch, and null plus the handler would replace the
	/// existing listeners, so OnListenerAdding's type check must pass first.
	/// </summary>
	public void AddListener(string eventType, Action handler)
	{
		if (OnListenerAdding(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action) + handler;
	}

	public void AddListener<T1>(string eventType, Action<T1> handler)
	{
		if (OnListenerAdding(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action<T1>) + handler;
	}

	public void AddListener<T1, T2>(string eventType, Action<T1, T2> handler)
	{
		if (OnListenerAdding(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action<T1, T2>) + handler;
	}

	public void AddListener<T1, T2, T3>(string eventType, Action<T1, T2, T3> handler)
	{
		if (OnListenerAdding(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action<T1, T2, T3>) + handler;
	}

	public void AddListener<T1, T2, T3, T4>(string eventType, Action<T1, T2, T3, T4> handler)
	{
		if (OnListenerAdding(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action<T1, T2, T3, T4>) + handler;
	}

	#endregion listening

	#region removing
	/// <summary>
	/// Delegate subtraction removes the last matching occurrence. Removing the final handler stores
	/// null but keeps the key.
	/// </summary>
	public void RemoveListener(string eventType, Action handler)
	{
		if (OnListenerRemoving(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action) - handler;
	}

	public void RemoveListener<T1>(string eventType, Action<T1> handler)
	{
		if (OnListenerRemoving(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action<T1>) - handler;
	}

	public void RemoveListener<T1, T2>(string eventType, Action<T1, T2> handler)
	{
		if (OnListenerRemoving(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action<T1, T2>) - handler;
	}

	public void RemoveListener<T1, T2, T3>(string eventType, Action<T1, T2, T3> handler)
	{
		if (OnListenerRemoving(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action<T1, T2, T3>) - handler;
	}

	public void RemoveListener<T1, T2, T3, T4>(string eventType, Action<T1, T2, T3, T4> handler)
	{
		if (OnListenerRemoving(eventType, handler))
			m_eventTable[eventType] = (m_eventTable[eventType] as Action<T1, T2, T3, T4>) - handler;
	}

	#endregion removing

	#region raising
	public void RaiseEvent(string eventType)
	{
		if (OnRaiseEvent(eventType))
		{
			// A listener type other than plain Action makes this cast null, so the raise does
			// nothing instead of throwing.
			var d = m_eventTable[eventType] as Action;

			if (d != null)
			{
				d();
			}
		}
	}

	public void RaiseEvent<T1>(string eventType, T1 arg1)
	{
		if (OnRaiseEvent(eventType))
		{
			var d = m_eventTable[eventType] as Action<T1>;

			if (d != null)
				d(arg1);
		}
	}

	public void RaiseEvent<T1, T2>(string eventType, T1 arg1, T2 arg2)
	{
		if (OnRaiseEvent(eventType))
		{
			var d = m_eventTable[eventType] as Action<T1, T2>;
			if (d != null)
				d(arg1, arg2);
		}
	}

	public void RaiseEvent<T1, T2, T3>(string eventType, T1 arg1, T2 arg2, T3 arg3)
	{
		if (OnRaiseEvent(eventType))
		{
			var d = m_eventTable[eventType] as Action<T1, T2, T3>;
			if (d != null)
				d(arg1, arg2, arg3);
		}
	}

	public void RaiseEvent<T1, T2, T3, T4>(string eventType, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
	{
		if (OnRaiseEvent(eventType))
		{
			var d = m_eventTable[eventType] as Action<T1, T2, T3, T4>;
			if (d != null)
				d(arg1, arg2, arg3, arg4);
		}

	}
	#endregion raising
	/// <summary>
	/// Creates the key with a null entry on first use, so the indexers in AddListener always find
	/// it. A handler is accepted when the slot is empty or its exact runtime type matches; for
	/// example, Action&lt;int&gt; on a name holding Action&lt;string&gt; is refused.
	/// </summary>
	bool OnListenerAdding(string eventType, Delegate handler)
	{
		bool add = true;
		if (!m_eventTable.ContainsKey(eventType))
			m_eventTable.Add(eventType, null);

		Delegate d = m_eventTable[eventType];
		if (d != null && d.GetType() != handler.GetType())
		{
			add = false;
		}
		return add;
	}

	/// <summary>
	/// Refuses unknown names, empty slots and handlers of another delegate type.
	/// </summary>
	bool OnListenerRemoving(string eventType, Delegate handler)
	{
		bool remove = true;
		if (m_eventTable.ContainsKey(eventType))
		{
			Delegate d = m_eventTable[eventType];
			if (d != null)
			{
				if (d.GetType() != handler.GetType())
				{
					remove = false;
				}
			}
			else
			{
				remove = false;
			}
		}
		else
		{
			remove = false;
		}
		return remove;
	}

	bool OnRaiseEvent(string eventType)
	{
		bool per = m_eventTable.ContainsKey(eventType);
		return per;
	}

	/// <summary>
	/// Drops every listener and every event name.
	/// </summary>
	public void Dispose()
	{
		m_eventTable.Clear();
	}
}
