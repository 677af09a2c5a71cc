/*
 * Sends a gem upgrade request. On a successful reply it swaps the old gem instance for the new
 * one, both in the owned gems and in every page slot that held it, and then reports the new
 * instance id.
 */
using System;
using LitJson;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>Gem upgrades: the request and the new gem the server makes.</summary>
    public class GemUpgradeMgr
    {
        public event Action<int> onCreate;

        private GemSystem m_owner;

        public GemUpgradeMgr(GemSystem owner)
        {
            m_owner = owner;
        }

        public void RequestUpgrade(int instanceID)
        {
            JsonData body = HallRequest.NewBody();
            body["instanceID"] = instanceID;
            HallRequest.Send(GemSystem.MSG_UPGRADE, body);
        }

        /// <summary>The old gem is gone and the new one (the next level) is mine.</summary>
        public void OnUpgrade(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            // Stone counts are set from the reply before anything else, so they update even when
            // the old instance is unknown.
            GemItemMgr.SetStones(data);
            int oldID = HallRequest.GetInt(data, "oldInstanceID");
            GemInstanceItemInfo oldIns = m_owner.itemMgr.GetInstanceItemInfo(oldID);
            GemInstanceItemInfo ins = new GemInstanceItemInfo();
            ins.instanceID = HallRequest.GetInt(data, "instanceID");
            ins.itemID = HallRequest.GetInt(data, "itemID");
            // The new gem inherits the old one's page list. If the old instance is not found, the
            // new gem starts with none, but the slots below are still rewritten.
            if (oldIns != null)
                ins.equipPageList.AddRange(oldIns.equipPageList);
            // The new instance is added before the old one is removed.
            m_owner.itemMgr.AddInstance(ins);
            m_owner.itemMgr.RemoveInstances(new int[] { oldID });
            // Every slot of every page that held the old id now holds the new one, so a gem
            // equipped on several pages moves on all of them.
            foreach (GemPageInfo page in m_owner.pageMgr.pageList)
            {
                foreach (GemPageSlotInfo slot in page.slotArray)
                {
                    if (slot.equipInstanceID == oldID)
                        slot.equipInstanceID = ins.instanceID;
                }
            }
            if (onCreate != null)
                onCreate(ins.instanceID);
        }
    }
}
