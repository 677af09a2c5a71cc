using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Others.CorpsSystem
{
    /// <summary>
    /// The streaming-platform (BJ) link of the channel that has one: the player's BJ name and
    /// picture, whether the account is new there, and the chocolates a charge gives, as the game
    /// server tells them. Only in force while enabled.
    /// </summary>
    public class AfreecaMgr : TSingleton<AfreecaMgr>, IDisposable
    {
        public class AfreecaInfo
        {
            public string name = string.Empty;
            public string iconUrl = string.Empty;
        }

        public bool enabled = false;
        public bool isNewAccount = false;
        public AfreecaInfo myInfo = null;
        public string myAfreecaBJName = string.Empty;

        /// <summary>
        /// Told the charge id when a charge has given chocolates.
        /// </summary>
        public UnityAction<int> onChargeGiveChocolate = null;

        private Dictionary<int, int> m_chocolates = new Dictionary<int, int>();

        public AfreecaMgr()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_AFREECA_INFO, _OnAfreecaInfo);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_AFREECA_GIVE_CHOCOLATE, _OnGiveChocolate);
        }

        public void InitMyAfreecaInfo(string name, string iconUrl)
        {
            myInfo = new AfreecaInfo();
            myInfo.name = name ?? string.Empty;
            myInfo.iconUrl = iconUrl ?? string.Empty;
            myAfreecaBJName = myInfo.name;
        }

        /// <summary>
        /// The player picked another BJ: kept here and told to the game server.
        /// </summary>
        public void NotifyMyAfreecaChanged(string name, string iconUrl)
        {
            InitMyAfreecaInfo(name, iconUrl);
            if (!enabled)
            {
                return;
            }
            JsonData req = new JsonData();
            req["bjName"] = myInfo.name;
            req["iconUrl"] = myInfo.iconUrl;
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_AFREECA_INFO, req);
        }

        public int GetChocolateCount(int chargeId)
        {
            int count;
            return m_chocolates.TryGetValue(chargeId, out count) ? count : 0;
        }

        public bool HasChocolate(int chargeId)
        {
            return GetChocolateCount(chargeId) > 0;
        }

        /// <summary>
        /// {isNewAccount, chocolates:[{chargeId, count}]}.
        /// </summary>
        private void _OnAfreecaInfo(JsonData data)
        {
            isNewAccount = (bool)data["isNewAccount"];
            m_chocolates.Clear();
            JsonData list = data["chocolates"];
            for (int i = 0; i < list.Count; ++i)
            {
                m_chocolates[(int)list[i]["chargeId"]] = (int)list[i]["count"];
            }
        }

        private void _OnGiveChocolate(JsonData data)
        {
            if (enabled && onChargeGiveChocolate != null)
            {
                onChargeGiveChocolate((int)data["chargeId"]);
            }
        }

        public void Dispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_AFREECA_INFO, _OnAfreecaInfo);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_AFREECA_GIVE_CHOCOLATE, _OnGiveChocolate);
            m_chocolates.Clear();
            myInfo = null;
        }
    }
}
