/*
 * Keeps the local player's charms and their five equip slots in step with the hall server. Equip,
 * level-up and melt requests only send; nothing local changes until an answer arrives. List, equip
 * and level-up answers all go to OnAmuletList, which replaces the items and slot ids, while melt
 * answers go to OnDispose, which drops the melted items. Slots hold item instance ids, 0 meaning
 * empty, and resolve to items through the item list, so items must be set before slots for a slot
 * to resolve; OnAmuletList keeps that order.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.DataManager.Amulet;

namespace selneRo.GameLogic.Others.AmuletSystem
{
    /// <summary>Charms (amulets): the charms I own, the five equip slots, level-up and melting.</summary>
    public class AmuletSystemMgr : TSingleton<AmuletSystemMgr>, IDisposable
    {
        /// <summary>
        /// Slot indexes run 0..4; m_slots and every slot loop use this size.
        /// </summary>
        public const int SLOT_NUM = 5;
        public const int MSG_AMULET_LIST = 8101;
        public const int MSG_EQUIP = 8102;
        public const int MSG_LEVEL_UP = 8103;
        public const int MSG_DISPOSE = 8104;

        /// <summary>My charms and which one sits in each slot.</summary>
        public class AmuletPackage
        {
            private List<AmuletPacakgeItem> m_items = new List<AmuletPacakgeItem>();
            /// <summary>
            /// Instance id per slot, 0 meaning empty, so an instance id of 0 can never be shown as
            /// equipped.
            /// </summary>
            private int[] m_slots = new int[SLOT_NUM];
            /// <summary>
            /// Fired once per slot whose id changed in SetSlots, with the slot index and its
            /// resolved charm, null when emptied or unresolved.
            /// </summary>
            private UnityAction<int, AmuletPacakgeItem> m_slotChanged;

            /// <summary>The charm in the slot, null when empty.</summary>
            public AmuletPacakgeItem this[int slotIndex]
            {
                get
                {
                    // Out-of-range indexes read as empty instead of throwing.
                    if (slotIndex < 0 || slotIndex >= SLOT_NUM || m_slots[slotIndex] == 0)
                        return null;
                    // Can still be null when the slot's id has no matching item in m_items.
                    return _Find(m_slots[slotIndex]);
                }
            }

            public void AddSlotItemChangedCallback(UnityAction<int, AmuletPacakgeItem> l) { m_slotChanged += l; }
            public void RemoveSlotItemChangedCallback(UnityAction<int, AmuletPacakgeItem> l) { m_slotChanged -= l; }

            /// <summary>Every charm in a slot.</summary>
            public IList<AmuletPacakgeItem> GetAmuletList()
            {
                List<AmuletPacakgeItem> list = new List<AmuletPacakgeItem>();
                // Walks the slots in order, so the list follows slot order and skips gaps; e.g.
                // slots {5, 0, 9, 0, 0} give the charms 5 and 9.
                for (int i = 0; i < SLOT_NUM; i++)
                {
                    AmuletPacakgeItem item = this[i];
                    if (item != null)
                        list.Add(item);
                }
                return list;
            }

            public IList<AmuletPacakgeItem> GetAllItems()
            {
                // Returns the stored list itself, not a copy.
                return m_items;
            }

            public bool HasItem(int instanceID)
            {
                // True only when the charm is equipped, not merely owned.
                return GetSlotIndexOfItem(instanceID) >= 0;
            }

            public int GetSlotIndexOfItem(int instanceID)
            {
                // 0 is the empty marker, so it is never reported as found.
                return instanceID == 0 ? -1 : Array.IndexOf(m_slots, instanceID);
            }

            public AmuletLevelData GetLevelDataByInstanceID(int instanceID)
            {
                AmuletPacakgeItem item = _Find(instanceID);
                return item == null ? null : item.Data;
            }

            /// <summary>Asks to put the charm in the slot (it leaves any other slot).</summary>
            public void AddItemAtSlot(int instanceID, int slotIndex)
            {
                JsonData body = HallRequest.NewBody();
                body["instanceID"] = instanceID;
                body["slot"] = slotIndex;
                // Local slots change only when the server's answer reaches OnAmuletList.
                HallRequest.Send(MSG_EQUIP, body);
            }

            public void SetItems(List<AmuletPacakgeItem> items)
            {
                // Keeps the caller's list; RemoveItems later edits it in place.
                m_items = items;
            }

            /// <summary>The slots as the server has them (instance ids, 0 for empty).</summary>
            public void SetSlots(int[] slots)
            {
                for (int i = 0; i < SLOT_NUM; i++)
                {
                    // A null or short array empties the remaining slots.
                    int id = slots != null && i < slots.Length ? slots[i] : 0;
                    // Unchanged slots are skipped, so a refresh with the same ids fires no
                    // callbacks.
                    if (m_slots[i] == id)
                        continue;
                    m_slots[i] = id;
                    if (m_slotChanged != null)
                        m_slotChanged(i, this[i]);
                }
            }

            public void RemoveItems(IEnumerable<int> instanceIDs)
            {
                foreach (int id in instanceIDs)
                    m_items.RemoveAll(i => i.ItemInstanceID == id);
            }

            private AmuletPacakgeItem _Find(int instanceID)
            {
                return m_items.Find(i => i.ItemInstanceID == instanceID);
            }
        }

        private AmuletPackage m_package = new AmuletPackage();

        public AmuletSystemMgr()
        {
            HallRequest.Listen(MSG_AMULET_LIST, OnAmuletList);
            HallRequest.Listen(MSG_EQUIP, OnAmuletList);
            HallRequest.Listen(MSG_LEVEL_UP, OnAmuletList);
            HallRequest.Listen(MSG_DISPOSE, OnDispose);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_AMULET_LIST, OnAmuletList);
            HallRequest.Unlisten(MSG_EQUIP, OnAmuletList);
            HallRequest.Unlisten(MSG_LEVEL_UP, OnAmuletList);
            HallRequest.Unlisten(MSG_DISPOSE, OnDispose);
            // A fresh package also drops every slot-changed callback registered on the old one.
            m_package = new AmuletPackage();
        }

        public AmuletPackage GetClientOwnerPackage()
        {
            return m_package;
        }

        public void RequestLevelUpAmulet(int instanceID)
        {
            JsonData body = HallRequest.NewBody();
            body["instanceID"] = instanceID;
            HallRequest.Send(MSG_LEVEL_UP, body);
        }

        /// <summary>Asks to melt the charms.</summary>
        public void RequestDisposeAmulet(List<int> instanceIDs)
        {
            JsonData body = HallRequest.NewBody();
            body["list"] = selneRo.GameLogic.Others.TalentSystem.TalentSystem.ToJsonArray(instanceIDs);
            HallRequest.Send(MSG_DISPOSE, body);
        }

        /// <summary>My charms and slots (after a list, equip or level-up answer).</summary>
        public void OnAmuletList(JsonData data)
        {
            // Any non-zero result leaves items and slots as they were.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            List<JsonData> items = HallRequest.GetList(data, "items");
            // An empty items list keeps the current items, so an answer carrying only slots does
            // not wipe the package.
            if (items.Count > 0)
            {
                List<AmuletPacakgeItem> list = new List<AmuletPacakgeItem>();
                foreach (JsonData one in items)
                {
                    AmuletPacakgeItem item = new AmuletPacakgeItem();
                    item.ItemInstanceID = HallRequest.GetInt(one, "instanceID");
                    // Level data is looked up by the item id the server sends, not by the instance
                    // id.
                    item.Data = TSingleton<AmuletDataManager>.GetInstance().GetLevelDataByItemID(HallRequest.GetInt(one, "itemID"));
                    list.Add(item);
                }
                // Items are replaced before slots so the slot callbacks resolve against the new
                // items.
                m_package.SetItems(list);
            }
            if (data.ContainsKey("slots"))
                m_package.SetSlots(HallRequest.GetList(data, "slots").ConvertAll(j => (int)j).ToArray());
        }

        public void OnDispose(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            // Melted charms leave the item list; slot ids are not touched here.
            m_package.RemoveItems(HallRequest.GetList(data, "list").ConvertAll(j => (int)j));
        }
    }
}
