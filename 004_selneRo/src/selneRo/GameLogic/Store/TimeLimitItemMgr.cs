using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Store
{
    /// <summary>
    /// Items the player holds only for a while (a hero or skin on trial): the server gives an
    /// "expire" time (unix seconds) with an owned item; an item without one is kept for good.
    /// Each newly gained item id is told to onAcquired.
    /// </summary>
    public class TimeLimitItemMgr : TSingleton<TimeLimitItemMgr>, IDisposable
    {
        public event Action<int> onAcquired;

        private Dictionary<long, DateTime> m_expireTimes = new Dictionary<long, DateTime>();

        public TimeLimitItemMgr()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_ITEM_OWN_LIST, _OnOwnList);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_ADD_ITEM, _OnAddItem);
        }

        private static long _Key(StoreItem.BelongingType type, int id)
        {
            return ((long)type << 32) | (uint)id;
        }

        /// <summary>Owned, and with a time limit still running.</summary>
        public bool IsItemTimeLimit(StoreItem.BelongingType type, int id)
        {
            DateTime expire;
            return m_expireTimes.TryGetValue(_Key(type, id), out expire) && expire > ServerTime.CurServerTime;
        }

        /// <summary>Owned without a time limit.</summary>
        public bool IsPermanentItem(StoreItem.BelongingType type, int id)
        {
            return TSingleton<UserItemOwnStateMgr>.GetInstance().GetItemOwnState(type, id)
                && !m_expireTimes.ContainsKey(_Key(type, id));
        }

        /// <summary>The time left as StoreHelper shows it; "" when the item has no running limit.</summary>
        public string GetRemainTimeString(StoreItem.BelongingType type, int id)
        {
            DateTime expire;
            if (!m_expireTimes.TryGetValue(_Key(type, id), out expire))
            {
                return string.Empty;
            }
            return selneRo.GameLogic.GameHallLogic.StoreHelper.GetBuyRemainTimeString2(expire);
        }

        /// <summary>Tells onChanged the time left once a second, ending with zero when it runs out.</summary>
        public IEnumerator ShowRemainTime(StoreItem.BelongingType type, int id, Action<TimeSpan> onChanged)
        {
            DateTime expire;
            if (!m_expireTimes.TryGetValue(_Key(type, id), out expire))
            {
                onChanged(TimeSpan.Zero);
                yield break;
            }
            while (true)
            {
                TimeSpan remain = expire - ServerTime.CurServerTime;
                if (remain.Ticks <= 0)
                {
                    onChanged(TimeSpan.Zero);
                    yield break;
                }
                onChanged(remain);
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>The full list at login: {items:[{type, id, expire?}, ...]}.</summary>
        private void _OnOwnList(JsonData data)
        {
            m_expireTimes.Clear();
            JsonData items = data["items"];
            for (int i = 0; i < items.Count; ++i)
            {
                _SetExpire(items[i]);
            }
        }

        /// <summary>One newly gained item: {type, id, expire?}.</summary>
        private void _OnAddItem(JsonData data)
        {
            _SetExpire(data);
            if (onAcquired != null)
            {
                onAcquired((int)data["id"]);
            }
        }

        private void _SetExpire(JsonData item)
        {
            long key = _Key((StoreItem.BelongingType)(int)item["type"], (int)item["id"]);
            if (item.ContainsKey("expire"))
            {
                m_expireTimes[key] = ServerTime.GetServerTimeFromSeconds((long)item["expire"]);
            }
            else
            {
                m_expireTimes.Remove(key);
            }
        }

        public void Dispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_ITEM_OWN_LIST, _OnOwnList);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_ADD_ITEM, _OnAddItem);
            m_expireTimes.Clear();
            onAcquired = null;
        }
    }
}
