using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Error;

namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// The event hub between the panels and the game logic: listeners are kept per event id and
    /// every RaiseUIEvent calls them at once with its parameter.
    /// </summary>
    public class UILogicManager : TSingleton<UILogicManager>, IDisposable
    {
        private Dictionary<int, Action<object>> m_listeners = new Dictionary<int, Action<object>>();

        public static UILogicManager Instance
        {
            get { return GetInstance(); }
        }

        public void AddEventListener(UILogicEventDefine.EUILogicEvent eventId, Action<object> listener)
        {
            AddEventListener((int)eventId, listener);
        }

        public void AddEventListener(int eventId, Action<object> listener)
        {
            Action<object> listeners;
            m_listeners.TryGetValue(eventId, out listeners);
            m_listeners[eventId] = listeners + listener;
        }

        public void RemoveEventListener(UILogicEventDefine.EUILogicEvent eventId, Action<object> listener)
        {
            RemoveEventListener((int)eventId, listener);
        }

        public void RemoveEventListener(int eventId, Action<object> listener)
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

        public void RaiseUIEvent(UILogicEventDefine.EUILogicEvent eventId)
        {
            RaiseUIEvent((int)eventId, null);
        }

        public void RaiseUIEvent(UILogicEventDefine.EUILogicEvent eventId, object param)
        {
            RaiseUIEvent((int)eventId, param);
        }

        public void RaiseUIEvent(int eventId, object param)
        {
            Action<object> listeners;
            if (m_listeners.TryGetValue(eventId, out listeners))
            {
                // A listener may add or remove listeners of this event while it runs.
                foreach (Action<object> listener in listeners.GetInvocationList())
                {
                    listener(param);
                }
            }
        }

        /// <summary>
        /// Shows the text of a server error code in the message box; a code the table lacks shows nothing.
        /// </summary>
        public void ShowErrorMessage(int errorCode)
        {
            ErrorData errorData;
            if (ErrorManager.GetInstance().GetData(errorCode, out errorData))
            {
                RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyServerMessage, errorData);
            }
        }

        public void ShowUIMessage(string message)
        {
            RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyMessage, message);
        }

        public void Dispose()
        {
            m_listeners.Clear();
        }
    }
}
