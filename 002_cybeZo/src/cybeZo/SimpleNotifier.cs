/*
 * SimpleNotifier keeps one value in an SUnion and reads and writes it through typed fields. Each
 * typed setter ignores an equal value. Otherwise it sets the last value from the current one,
 * writes the new field and calls that type's listeners with (current, last). Adding a listener
 * also calls it at once with the present pair. TSingleton builds its instance lazily and can
 * dispose it, while TAutoSingleton builds its instance when the type is first initialised.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace cybeZo
{
	public class SimpleNotifier
	{
		private UnityAction<bool, bool> m_boolListeners = null;
		private UnityAction<int, int> m_intListeners = null;
		private UnityAction<uint, uint> m_uintListeners = null;
		private UnityAction<float, float> m_floatListeners = null;

		private SUnion m_curValue;
		private SUnion m_lastValue;

		public SimpleNotifier()
		{
			// The typed constructors chain here first, so both values exist before one field of
			// the current value is set.
			Default();
		}

		public SimpleNotifier(bool defaultValue) : this()
		{
			m_curValue._bool = defaultValue;
		}

		public SimpleNotifier(int defaultValue) : this()
		{
			m_curValue._int = defaultValue;
		}

		public SimpleNotifier(float defaultValue) : this()
		{
			m_curValue._float = defaultValue;
		}

		public SimpleNotifier(uint defaultValue) : this()
		{
			m_curValue._uint = defaultValue;
		}

		protected void Default()
		{
			m_curValue = new SUnion();
			m_lastValue = new SUnion();
		}

		/// <summary>
		/// Listeners are dropped before the values are reset, so nobody is told about the reset.
		/// </summary>
		public void Clear()
		{
			RemoveAllListener();
			Default();
		}

		public bool ValueBool
		{
			get { return m_curValue._bool; }
			set
			{
				// An equal value returns early, with no notification and no change to the last
				// value; for floats NaN never equals itself, so assigning NaN always notifies.
				if (m_curValue._bool == value)
					return;

				// The last value is taken from the current one before the new field is written,
				// and listeners then read both.
				m_lastValue = m_curValue;
				m_curValue._bool = value;
				_NotifyChangedBool();
			}
		}

		public int ValueInt
		{
			get { return m_curValue._int; }
			set
			{
				if (m_curValue._int == value)
					return;

				m_lastValue = m_curValue;
				m_curValue._int = value;
				_NotifyChangedInt();
			}
		}

		public uint ValueUInt
		{
			get { return m_curValue._uint; }
			set
			{
				if (m_curValue._uint == value)
					return;

				m_lastValue = m_curValue;
				m_curValue._uint = value;
				_NotifyChangedUInt();
			}
		}

		public float ValueFloat
		{
			get { return m_curValue._float; }
			set
			{
				if (m_curValue._float == value)
					return;

				m_lastValue = m_curValue;
				m_curValue._float = value;
				_NotifyChangedFloat();
			}
		}


		public bool LastValueBool
		{
			get { return m_lastValue._bool; }
		}

		public int LastValueInt
		{
			get { return m_lastValue._int; }
		}

		public uint LastValueUInt
		{
			get { return m_lastValue._uint; }
		}

		public float LastValueFloat
		{
			get { return m_lastValue._float; }
		}

		/// <summary>
		/// The first listener is stored directly and later ones are chained with Delegate.Combine,
		/// so adding the same delegate twice makes it run twice per change. Every new listener is
		/// invoked immediately with the present current and last values.
		/// </summary>
		public void AddListener(UnityAction<bool, bool> fun)
		{
			if (m_boolListeners == null)
			{
				m_boolListeners = fun;
			}
			else
			{
				m_boolListeners = (UnityAction<bool, bool>) System.Delegate.Combine(m_boolListeners, fun);
			}

			fun(m_curValue._bool, m_lastValue._bool);
		}

		public void AddListener(UnityAction<int, int> fun)
		{
			if (m_intListeners == null)
			{
				m_intListeners = fun;
			}
			else
			{
				m_intListeners = (UnityAction<int, int>) System.Delegate.Combine(m_intListeners, fun);
			}

			fun(m_curValue._int, m_lastValue._int);
		}

		public void AddListener(UnityAction<uint, uint> fun)
		{
			if (m_uintListeners == null)
			{
				m_uintListeners = fun;
			}
			else
			{
				m_uintListeners = (UnityAction<uint, uint>) System.Delegate.Combine(m_uintListeners, fun);
			}

			fun(m_curValue._uint, m_lastValue._uint);
		}

		public void AddListener(UnityAction<float, float> fun)
		{
			if (m_floatListeners == null)
			{
				m_floatListeners = fun;
			}
			else
			{
				m_floatListeners = (UnityAction<float, float>) System.Delegate.Combine(m_floatListeners, fun);
			}

			fun(m_curValue._float, m_lastValue._float);
		}

		/// <summary>
		/// Delegate.Remove drops the last matching registration, leaves the chain unchanged if fun
		/// is not in it, and yields null once the chain is empty.
		/// </summary>
		public void RemoveListener(UnityAction<bool, bool> fun)
		{
			m_boolListeners = (UnityAction<bool, bool>) System.Delegate.Remove(m_boolListeners, fun);
		}

		public void RemoveListener(UnityAction<int, int> fun)
		{
			m_intListeners = (UnityAction<int, int>) System.Delegate.Remove(m_intListeners, fun);
		}

		public void RemoveListener(UnityAction<uint, uint> fun)
		{
			m_uintListeners = (UnityAction<uint, uint>) System.Delegate.Remove(m_uintListeners, fun);
		}

		public void RemoveListener(UnityAction<float, float> fun)
		{
			m_floatListeners = (UnityAction<float, float>) System.Delegate.Remove(m_floatListeners, fun);
		}

		public void RemoveAllListener()
		{
			m_boolListeners = null;
			m_intListeners = null;
			m_uintListeners = null;
			m_floatListeners = null;
		}

		/// <summary>
		/// The invocation list is captured before the loop, so listeners added or removed during a
		/// callback do not change this round. Each call reads the fields at that moment, so if a
		/// listener sets a new value, the listeners after it receive the newer pair.
		/// </summary>
		private void _NotifyChangedBool()
		{
			if (m_boolListeners == null)
				return;

			var listeners = m_boolListeners.GetInvocationList();
			if (listeners == null)
				return;

			for (int i = 0; i < listeners.Length; ++i)
			{
				var listener = listeners[i] as UnityAction<bool, bool>;
				listener(m_curValue._bool, m_lastValue._bool);
			}
		}

		private void _NotifyChangedInt()
		{
			if (m_intListeners == null)
				return;

			var listeners = m_intListeners.GetInvocationList();
			if (listeners == null)
				return;

			for (int i = 0; i < listeners.Length; ++i)
			{
				var listener = listeners[i] as UnityAction<int, int>;
				listener(m_curValue._int, m_lastValue._int);
			}
		}

		private void _NotifyChangedUInt()
		{
			if (m_uintListeners == null)
				return;

			var listeners = m_uintListeners.GetInvocationList();
			if (listeners == null)
				return;

			for (int i = 0; i < listeners.Length; ++i)
			{
				var listener = listeners[i] as UnityAction<uint, uint>;
				listener(m_curValue._uint, m_lastValue._uint);
			}
		}

		private void _NotifyChangedFloat()
		{
			if (m_floatListeners == null)
				return;

			var listeners = m_floatListeners.GetInvocationList();
			if (listeners == null)
				return;

			for (int i = 0; i < listeners.Length; ++i)
			{
				var listener = listeners[i] as UnityAction<float, float>;
				listener(m_curValue._float, m_lastValue._float);
			}
		}
	}

	/// <summary>
	/// Holds one T per closed generic type. For a reference type, the first GetInstance call runs
	/// new T(). For a value type, the null check is always false, so default(T) is returned.
	/// </summary>
	public class TSingleton<T> where T : System.IDisposable, new()
	{
		private static T _instance = default(T);

		public static T GetInstance()
		{
			if (_instance == null)
			{
				_instance = default(T) == null ? new T() : default(T);
			}

			return _instance;
		}


		/// <summary>
		/// Disposes the instance and clears it, so the next GetInstance builds a fresh one.
		/// </summary>
		public static void Destory()
		{
			if (_instance != null)
			{
				_instance.Dispose();
				_instance = default(T);
			}
		}
	}

	public class TAutoSingleton<T, Parent> where T : Parent, new()
	{
		/// <summary>
		/// The instance is created by the static initializer, before AutoCreate first returns it;
		/// AutoCreate only hands it back.
		/// </summary>
		private static T _instance = default(T) == null ? new T() : default(T);

		public static T AutoCreate()
		{
			return _instance;
		}
	}
}
