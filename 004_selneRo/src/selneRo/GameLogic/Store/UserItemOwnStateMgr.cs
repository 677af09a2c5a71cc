using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Store
{
    /// <summary>
    /// What the player owns (heroes, skins, weapons…) by store type and id, as the game server
    /// lists it and then reports each new item. A new item is told to OnAddNewItem and to the
    /// listeners of that item's own state. The owned heroes are also the player's heroes
    /// (UserData.heroList) and those the player may play (UserData.CanUseHeroList).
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
        /// The full list at login: {items:[{type, id}, ...]}, a hero's with its instanceID and its
        /// use counts {lastUseTimes, fiveStarsPVPTime} when it has any.
        /// </summary>
        private void _OnOwnList(JsonData data)
        {
            m_owned.Clear();
            UserData user = TSingleton<UserData>.GetInstance();
            user.heroList.Clear();
            user.CanUseHeroList.Clear();
            JsonData items = data["items"];
            for (int i = 0; i < items.Count; ++i)
            {
                StoreItem.BelongingType type = (StoreItem.BelongingType)(int)items[i]["type"];
                if (_Own(type, (int)items[i]["id"]) && type == StoreItem.BelongingType.Hero)
                {
                    CharHeroData hero = _AddHero((int)items[i]["id"]);
                    hero.hero_instance_id = HallRequest.GetInt(items[i], "instanceID");
                    hero.lastUseTimes = HallRequest.GetInt(items[i], "lastUseTimes");
                    hero.FiveStarsPVPTime = HallRequest.GetInt(items[i], "fiveStarsPVPTime");
                }
            }
        }

        /// <summary>
        /// A hero the player now owns, in his heroes and those he may play.
        /// </summary>
        private static CharHeroData _AddHero(int heroId)
        {
            CharHeroData hero = new CharHeroData();
            hero.hero_id = heroId;
            UserData user = TSingleton<UserData>.GetInstance();
            user.heroList.Add(hero);
            user.CanUseHeroList.Add(hero);
            return hero;
        }

        /// <summary>
        /// One newly gained item: {type, id}, a hero's with its instanceID.
        /// </summary>
        private void _OnAddItem(JsonData data)
        {
            StoreItem.BelongingType type = (StoreItem.BelongingType)(int)data["type"];
            int id = (int)data["id"];
            if (!_Own(type, id))
            {
                return;
            }
            if (type == StoreItem.BelongingType.Hero)
            {
                _AddHero(id).hero_instance_id = HallRequest.GetInt(data, "instanceID");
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
