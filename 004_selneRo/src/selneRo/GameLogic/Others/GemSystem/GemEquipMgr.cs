using System;
using System.Collections.Generic;
using LitJson;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// Setting gems into a page. Changes are made on a temporary copy of the page's slots
    /// (tempEquipArray, null while nothing is pending) and saved by RequestUpdateGemPageSetting;
    /// the page itself changes only when the server accepts the setting.
    /// </summary>
    public class GemEquipMgr
    {
        public event Action<int> onModifyOK;
        public event Action<int, int> onTempModifyGemPageChanged;

        /// <summary>Pending slot instance ids of the page being edited, or null.</summary>
        public int[] tempEquipArray;

        private GemSystem m_owner;
        private int m_tempPageID;

        public GemEquipMgr(GemSystem owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Puts the gem in the first open, empty slot that takes its type. A gem already in the
        /// page, a locked slot or a slot of another type is never used. Returns the slot index,
        /// or -1 when nothing changed.
        /// </summary>
        public int EquipGem(int pageID, int instanceID)
        {
            GemPageInfo page = m_owner.pageMgr.GetPage(pageID);
            GemInstanceItemInfo ins = m_owner.itemMgr.GetInstanceItemInfo(instanceID);
            if (page == null || ins == null)
                return -1;
            GemItemInfo item = m_owner.itemMgr.GetItemInfo(ins.itemID);
            if (item == null)
                return -1;
            int[] slots = _GetTemp(page);
            if (Array.IndexOf(slots, instanceID) >= 0)
                return -1;
            for (int i = 0; i < page.slotArray.Length; i++)
            {
                GemPageSlotInfo slot = page.slotArray[i];
                if (slot.slotState.state != GemPageSlotStateInfo.SlotState.Open || slots[i] > 0)
                    continue;
                if (slot.canEquipType != GemItemInfo.GemType.ALL && slot.canEquipType != item.type)
                    continue;
                slots[i] = instanceID;
                if (onTempModifyGemPageChanged != null)
                    onTempModifyGemPageChanged(pageID, i);
                return i;
            }
            return -1;
        }

        /// <summary>Empties a slot in the pending copy.</summary>
        public void UnpackGem(int pageID, int index)
        {
            GemPageInfo page = m_owner.pageMgr.GetPage(pageID);
            if (page == null || index < 0 || index >= page.slotArray.Length)
                return;
            int[] slots = _GetTemp(page);
            if (slots[index] <= 0)
                return;
            slots[index] = 0;
            if (onTempModifyGemPageChanged != null)
                onTempModifyGemPageChanged(pageID, index);
        }

        public void CancelModify(int pageID)
        {
            tempEquipArray = null;
            if (onTempModifyGemPageChanged != null)
                onTempModifyGemPageChanged(pageID, -1);
        }

        public void RequestUpdateGemPageSetting(int pageID)
        {
            if (tempEquipArray == null || m_tempPageID != pageID)
                return;
            JsonData body = HallRequest.NewBody();
            body["pageID"] = pageID;
            JsonData slots = HallRequest.NewList();
            foreach (int id in tempEquipArray)
                slots.Add(id);
            body["slots"] = slots;
            HallRequest.Send(GemSystem.MSG_UPDATE_PAGE_SETTING, body);
        }

        /// <summary>The server's answer to a page setting: the page's slots as they now are.</summary>
        public void OnUpdatePageSetting(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            int pageID = HallRequest.GetInt(data, "pageID");
            GemPageInfo page = m_owner.pageMgr.GetPage(pageID);
            if (page == null)
                return;
            List<JsonData> slots = HallRequest.GetList(data, "slots");
            for (int i = 0; i < page.slotArray.Length && i < slots.Count; i++)
            {
                int oldID = page.slotArray[i].equipInstanceID;
                int newID = (int)slots[i];
                if (oldID == newID)
                    continue;
                GemInstanceItemInfo oldIns = m_owner.itemMgr.GetInstanceItemInfo(oldID);
                if (oldIns != null && Array.IndexOf(_ToIDs(slots), oldID) < 0)
                    oldIns.equipPageList.Remove(pageID);
                GemInstanceItemInfo newIns = m_owner.itemMgr.GetInstanceItemInfo(newID);
                if (newIns != null && !newIns.equipPageList.Contains(pageID))
                    newIns.equipPageList.Add(pageID);
                page.slotArray[i].equipInstanceID = newID;
            }
            if (m_tempPageID == pageID)
                tempEquipArray = null;
            if (onModifyOK != null)
                onModifyOK(pageID);
            m_owner.pageMgr.RaisePageInfoChanged(pageID);
        }

        private int[] _GetTemp(GemPageInfo page)
        {
            if (tempEquipArray == null || m_tempPageID != page.pageID)
            {
                tempEquipArray = page.slotInstanceIDArray;
                m_tempPageID = page.pageID;
            }
            return tempEquipArray;
        }

        private static int[] _ToIDs(List<JsonData> slots)
        {
            return slots.ConvertAll(s => (int)s).ToArray();
        }
    }
}
