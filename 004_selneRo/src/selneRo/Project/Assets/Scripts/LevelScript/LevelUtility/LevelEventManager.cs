using System;
using cybeZo;
using UnityEngine.Events;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Dispatches the level events: a raise calls every listener of that event with the sender and
    /// the event's arguments. It also carries the local player's battle gold to the shop and gold displays.
    /// </summary>
    public class LevelEventManager : TSingleton<LevelEventManager>, IDisposable
    {
        private TEventDispatcher<object> m_Dispatcher = new TEventDispatcher<object>();
        private TSimpleNotifier<int> m_BattleGold = new TSimpleNotifier<int>(0);

        public static LevelEventManager Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// The local player's gold in this battle; listeners get the new and the previous amount.
        /// </summary>
        public int BattleGold
        {
            get { return m_BattleGold.Value; }
            set { m_BattleGold.Value = value; }
        }

        /// <summary>
        /// The listener is called at once with the current gold, then on every change.
        /// </summary>
        public void AddBattleGoldListener(UnityAction<int, int> func)
        {
            m_BattleGold.AddListener(func);
        }

        public void RemoveBattleGoldListener(UnityAction<int, int> func)
        {
            m_BattleGold.RemoveListener(func);
        }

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
            m_BattleGold = new TSimpleNotifier<int>(0);
        }
    }
}
