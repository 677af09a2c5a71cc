/*
 * Routes events to handlers registered under an integer ID or a string ID, kept in two separate
 * tables so a number and a text ID never share handlers. Adding to an existing ID combines the
 * handlers into one multicast delegate, and raising the ID invokes them in the order they were
 * added. Removing the last handler drops the ID, and Dispose clears both tables.
 */
using System;
using System.Collections.Generic;

namespace cybeZo
{
    public class TEventDispatcher<T> : IDisposable
    {
        private Dictionary<int, EventHandler<EventArgs>> m_dicEvents = new Dictionary<int, EventHandler<EventArgs>>();
        private Dictionary<string, EventHandler<EventArgs>> m_strdicEvents = new Dictionary<string, EventHandler<EventArgs>>();

        public TEventDispatcher()
        {
        }

        public void RaiseEvent(int eventID, T raiser, EventArgs targetEvent)
        {
            // Raising an ID with no handlers does nothing. The raiser is passed on as the sender.
            if (m_dicEvents.ContainsKey(eventID))
            {
                m_dicEvents[eventID].Invoke(raiser, targetEvent);
            }
        }

        public void RaiseEvent(string eventID, T raiser, EventArgs targetEvent)
        {
            if (m_strdicEvents.ContainsKey(eventID))
            {
                m_strdicEvents[eventID].Invoke(raiser, targetEvent);
            }
        }

        public void AddListener(int eventID, EventHandler<EventArgs> func)
        {
            if (m_dicEvents.ContainsKey(eventID))
            {
                // Adding the same handler twice puts it in the list twice, so it runs twice per
                // raise.
                m_dicEvents[eventID] = (EventHandler<EventArgs>)Delegate.Combine(m_dicEvents[eventID], func);
            }
            else
            {
                m_dicEvents.Add(eventID, func);
            }
        }

        public void AddListener(string eventID, EventHandler<EventArgs> func)
        {
            if (m_strdicEvents.ContainsKey(eventID))
            {
                m_strdicEvents[eventID] = (EventHandler<EventArgs>)Delegate.Combine(m_strdicEvents[eventID], func);
            }
            else
            {
                m_strdicEvents.Add(eventID, func);
            }
        }

        public void RemoveListener(int eventID, EventHandler<EventArgs> func)
        {
            if (m_dicEvents.ContainsKey(eventID))
            {
                // Delegate.Remove takes out only the last matching entry. A handler that is not in
                // the list leaves the delegate unchanged.
                m_dicEvents[eventID] = (EventHandler<EventArgs>)Delegate.Remove(m_dicEvents[eventID], func);
                // Removing the final handler yields null, and the entry is deleted so RaiseEvent
                // never looks up a null delegate.
                if (m_dicEvents[eventID] == null)
                {
                    m_dicEvents.Remove(eventID);
                }
            }
        }

        public void RemoveListener(string eventID, EventHandler<EventArgs> func)
        {
            if (m_strdicEvents.ContainsKey(eventID))
            {
                m_strdicEvents[eventID] = (EventHandler<EventArgs>)Delegate.Remove(m_strdicEvents[eventID], func);
                if (m_strdicEvents[eventID] == null)
                {
                    m_strdicEvents.Remove(eventID);
                }
            }
        }

        public void Dispose()
        {
            m_dicEvents.Clear();
            m_strdicEvents.Clear();
        }

    }
}
