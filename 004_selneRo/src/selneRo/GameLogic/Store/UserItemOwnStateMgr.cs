using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Store
{
    /// <summary>
    /// What the player owns (heroes, skins, weapons…) by store type and id, as the game server
    /// lists it and then reports each new item. A new item is told to OnAddNewItem and to the
    /// listeners of that item's own state.
    /// </summary>
    public class UserItemOwnStateMgr : TSingleton<UserItemOwnStateMgr>, IDisposable
    {
        public UnityAction<StoreItem.BelongingType, int> OnAddNewItem = null;

        private Dictionary<StoreItem.BelongingType, HashSet<int>> m_owned = new Dictionary<StoreItem.BelongingType, HashSet<int>>();
        private Dictionary<long, UnityAction<bool, bool>> m_stateListeners = new Dictionary<long, UnityAction<bool, bool>>();

        public UserItemOwnStateMgr()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_ITEM_OWN_LIST, _OnOwnList);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_ADD_ITEM, _OnAddItem);
        }

        private static long _Key(StoreItem.BelongingType type, int id)
        {
            return ((long)type << 32) | (uint)id;
        }

        public bool GetItemOwnState(StoreItem.BelongingType type, int id)
        {
            HashSet<int> ids;
            return m_owned.TryGetValue(type, out ids) && ids.Contains(id);
        }

        public void AddItemOwnStateListner(StoreItem.BelongingType type, int id, UnityAction<bool, bool> listener)
        {
            long key = _Key(type, id);
            UnityAction<bool, bool> listeners;
            m_stateListeners.TryGetValue(key, out listeners);
            m_stateListeners[key] = listeners + listener;
        }

        public void RemoveItemOwnStateListner(StoreItem.BelongingType type, int id, UnityAction<bool, bool> listener)
        {
            long key = _Key(type, id);
            UnityAction<bool, bool> listeners;
            if (m_stateListeners.TryGetValue(key, out listeners))
            {
                m_stateListeners[key] = listeners - listener;
            }
        }

        /// <summary>
        /// The full list at login: {items:[{type, id}, ...]}.
        /// </summary>
        private void _OnOwnList(JsonData data)
        {
            m_owned.Clear();
            JsonData items = data["items"];
            for (int i = 0; i < items.Count; ++i)
            {
                _Own((StoreItem.BelongingType)(int)items[i]["type"], (int)items[i]["id"]);
            }
        }

        /// <summary>
        /// One newly gained item: {type, id}.
        /// </summary>
        private void _OnAddItem(JsonData data)
        {
            StoreItem.BelongingType type = (StoreItem.BelongingType)(int)data["type"];
            int id = (int)data["id"];
            if (!_Own(type, id))
            {
                return;
            }

            UnityAction<bool, bool> listeners;
            if (m_stateListeners.TryGetValue(_Key(type, id), out listeners) && listeners != null)
            {
                listeners(true, false);
            }
            if (OnAddNewItem != null)
            {
                OnAddNewItem(type, id);
            }
        }

        private bool _Own(StoreItem.BelongingType type, int id)
        {
            HashSet<int> ids;
            if (!m_owned.TryGetValue(type, out ids))
            {
                ids = new HashSet<int>();
                m_owned.Add(type, ids);
            }
            return ids.Add(id);
        }

        public void Dispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_ITEM_OWN_LIST, _OnOwnList);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_ADD_ITEM, _OnAddItem);
            m_owned.Clear();
            m_stateListeners.Clear();
            OnAddNewItem = null;
        }
    }
}
