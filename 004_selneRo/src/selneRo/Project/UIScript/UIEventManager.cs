/*
 * Keeps one multicast listener per int event id. It calls the listeners at once on RaiseEvent, or
 * later when the owning loop calls Update, which drains a locked queue filled by RaiseAsyncEvent.
 * Both enum overloads feed the same int-keyed dictionary. Only the queue is locked, so adding,
 * removing and direct raising belong on the thread that calls Update.
 */
using System;
using System.Collections.Generic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Carries the UIEventDefine events between UI pieces. RaiseEvent calls the listeners at once;
    /// RaiseAsyncEvent (from other threads, e.g. HTTP answers) queues the event for the next Update.
    /// </summary>
    public class UIEventManager
    {
        private static UIEventManager m_instance = new UIEventManager();

        private Dictionary<int, Action<object>> m_listeners = new Dictionary<int, Action<object>>();

        private Queue<KeyValuePair<int, object>> m_asyncEvents = new Queue<KeyValuePair<int, object>>();

        public static UIEventManager Instance
        {
            get { return m_instance; }
        }

        public void AddEventListener(UIEventDefine.NormalEvent eventId, Action<object> listener)
        {
            _AddEventListener((int)eventId, listener);
        }

        public void AddEventListener(UIEventDefine.ButtonEvent eventId, Action<object> listener)
        {
            _AddEventListener((int)eventId, listener);
        }

        public void RemoveEventListener(UIEventDefine.NormalEvent eventId, Action<object> listener)
        {
            _RemoveEventListener((int)eventId, listener);
        }

        public void RemoveEventListener(UIEventDefine.ButtonEvent eventId, Action<object> listener)
        {
            _RemoveEventListener((int)eventId, listener);
        }

        public void RaiseEvent(UIEventDefine.NormalEvent eventId, object param)
        {
            _RaiseEvent((int)eventId, param);
        }

        public void RaiseEvent(UIEventDefine.ButtonEvent eventId, object param)
        {
            _RaiseEvent((int)eventId, param);
        }

        /// <summary>
        /// Only NormalEvent has an async overload. The event is delivered on the next Update, not
        /// here.
        /// </summary>
        public void RaiseAsyncEvent(UIEventDefine.NormalEvent eventId, object param)
        {
            lock (m_asyncEvents)
            {
                m_asyncEvents.Enqueue(new KeyValuePair<int, object>((int)eventId, param));
            }
        }

        /// <summary>
        /// Delivers the events queued by RaiseAsyncEvent on the calling (main) thread.
        /// </summary>
        public void Update(float time)
        {
            while (true)
            {
                KeyValuePair<int, object> evt;
                // The lock is held only while one event is taken off the queue. Listeners
                // therefore run unlocked and may queue new events, which this same loop delivers
                // before it returns.
                lock (m_asyncEvents)
                {
                    if (m_asyncEvents.Count == 0)
                    {
                        return;
                    }
                    evt = m_asyncEvents.Dequeue();
                }
                _RaiseEvent(evt.Key, evt.Value);
            }
        }

        /// <summary>
        /// For a new id TryGetValue leaves listeners null, and null + listener gives just listener.
        /// Adding the same listener twice makes it run twice per raise.
        /// </summary>
        private void _AddEventListener(int eventId, Action<object> listener)
        {
            Action<object> listeners;
            m_listeners.TryGetValue(eventId, out listeners);
            m_listeners[eventId] = listeners + listener;
        }

        /// <summary>
        /// -= removes the last occurrence of listener. When none remain, the entry is removed so
        /// the dictionary never holds null.
        /// </summary>
        private void _RemoveEventListener(int eventId, Action<object> listener)
        {
            Action<object> listeners;
            if (m_listeners.TryGetValue(eventId, out listeners))
            {
                listeners -= listener;
                if (listeners == null)
                {
                    m_listeners.Remove(eventId);
                }
                else
                {
                    m_listeners[eventId] = listeners;
                }
            }
        }

        /// <summary>
        /// GetInvocationList returns a snapshot, so a listener that adds or removes listeners
        /// during a raise changes only later raises. An exception in one listener stops the ones
        /// after it.
        /// </summary>
        private void _RaiseEvent(int eventId, object param)
        {
            Action<object> listeners;
            if (m_listeners.TryGetValue(eventId, out listeners))
            {
                foreach (Action<object> listener in listeners.GetInvocationList())
                {
                    listener(param);
                }
            }
        }
    }
}
