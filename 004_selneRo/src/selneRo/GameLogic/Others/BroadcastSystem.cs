using System;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// The scrolling announcements the game server pushes: hall messages ({msg}) and in-battle
    /// PVP messages ({msg}), each kept in arrival order until a broadcast panel takes it.
    /// </summary>
    public class BroadcastSystem : TSingleton<BroadcastSystem>, IDisposable
    {
        public const int MSG_BROADCAST_NOTIFY = 1701;
        public const int MSG_PVP_BROADCAST_NOTIFY = 1702;

        private Queue<string> m_messages = new Queue<string>();
        private Queue<string> m_pvpMessages = new Queue<string>();

        public BroadcastSystem()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler(MSG_BROADCAST_NOTIFY, _OnBroadcast);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler(MSG_PVP_BROADCAST_NOTIFY, _OnPVPBroadcast);
        }

        public bool HasMessage()
        {
            return m_messages.Count > 0;
        }

        /// <summary>The oldest hall message, taken off the queue; "" when there is none.</summary>
        public string GetMessage()
        {
            return m_messages.Count > 0 ? m_messages.Dequeue() : string.Empty;
        }

        public bool HasPVPMessage()
        {
            return m_pvpMessages.Count > 0;
        }

        /// <summary>The oldest PVP message, taken off the queue; "" when there is none.</summary>
        public string GetPVPMessage()
        {
            return m_pvpMessages.Count > 0 ? m_pvpMessages.Dequeue() : string.Empty;
        }

        private void _OnBroadcast(JsonData data)
        {
            m_messages.Enqueue((string)data["msg"]);
        }

        private void _OnPVPBroadcast(JsonData data)
        {
            m_pvpMessages.Enqueue((string)data["msg"]);
        }

        public void Dispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler(MSG_BROADCAST_NOTIFY, _OnBroadcast);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler(MSG_PVP_BROADCAST_NOTIFY, _OnPVPBroadcast);
            m_messages.Clear();
            m_pvpMessages.Clear();
        }
    }
}
