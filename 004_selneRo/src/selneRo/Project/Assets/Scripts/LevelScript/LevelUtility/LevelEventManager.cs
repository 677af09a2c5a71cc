using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Dispatches the level events: a raise calls every listener of that event with the sender and
    /// the event's arguments.
    /// </summary>
    public class LevelEventManager : TSingleton<LevelEventManager>, IDisposable
    {
        private TEventDispatcher<object> m_Dispatcher = new TEventDispatcher<object>();

        public void AddEventListener(LevelEventDefine eventID, EventHandler<EventArgs> func)
        {
            m_Dispatcher.AddListener((int)eventID, func);
        }

        public void RemoveEventListener(LevelEventDefine eventID, EventHandler<EventArgs> func)
        {
            m_Dispatcher.RemoveListener((int)eventID, func);
        }

        public void RaiseEvent(LevelEventDefine eventID, object sender = null, EventArgs args = null)
        {
            m_Dispatcher.RaiseEvent((int)eventID, sender, args);
        }

        public void Dispose()
        {
            m_Dispatcher.Dispose();
            m_Dispatcher = new TEventDispatcher<object>();
        }
    }
}
