using System.Collections.Generic;
using UnityEngine.Events;

namespace cybeZo
{
    /// <summary>
    /// Keeps a current and previous value and tells its listeners the new and previous value on
    /// change, like SimpleNotifier for any type.
    /// </summary>
    public class TSimpleNotifier<T>
    {
        private UnityAction<T, T> m_listeners = null;
        private T m_curValue;
        private T m_lastValue;

        public TSimpleNotifier()
        {
            m_curValue = default(T);
            m_lastValue = default(T);
        }

        /// <summary>
        /// The previous value stays at default(T).
        /// </summary>
        public TSimpleNotifier(T defaultValue) : this()
        {
            m_curValue = defaultValue;
        }

        /// <summary>
        /// Setting an equal value notifies no one and leaves the previous value as it was.
        /// </summary>
        public T Value
        {
            get { return m_curValue; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_curValue, value))
                    return;

                m_lastValue = m_curValue;
                m_curValue = value;
                _NotifyChanged();
            }
        }

        /// <summary>
        /// The new listener is called at once with the current and previous values.
        /// </summary>
        public void AddListener(UnityAction<T, T> fun)
        {
            if (m_listeners == null)
            {
                m_listeners = fun;
            }
            else
            {
                m_listeners = (UnityAction<T, T>) System.Delegate.Combine(m_listeners, fun);
            }

            fun(m_curValue, m_lastValue);
        }

        public void RemoveListener(UnityAction<T, T> fun)
        {
            m_listeners = (UnityAction<T, T>) System.Delegate.Remove(m_listeners, fun);
        }

        public void RemoveAllListener()
        {
            m_listeners = null;
        }

        /// <summary>
        /// Drops the listeners and sets both values back to default(T).
        /// </summary>
        public void Clear()
        {
            RemoveAllListener();
            m_curValue = default(T);
            m_lastValue = default(T);
        }

        /// <summary>
        /// Listeners added or removed during notification take effect from the next change.
        /// </summary>
        private void _NotifyChanged()
        {
            if (m_listeners == null)
                return;

            System.Delegate[] listeners = m_listeners.GetInvocationList();
            for (int i = 0; i < listeners.Length; ++i)
            {
                UnityAction<T, T> listener = listeners[i] as UnityAction<T, T>;
                listener(m_curValue, m_lastValue);
            }
        }
    }
}
