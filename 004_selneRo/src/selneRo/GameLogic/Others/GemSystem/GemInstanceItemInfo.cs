/*
 * Holds one owned gem and the pages it is equipped in; a gem with pages {2, 5} is equipped, and
 * IsEquipInPage is true for 2 and 5 only.
 */
using System.Collections.Generic;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>A gem I own and the pages it is set in.</summary>
    public class GemInstanceItemInfo
    {
        public int instanceID;
        public int itemID;
        public List<int> equipPageList = new List<int>();

        public bool isEquipped
        {
            get { return equipPageList.Count > 0; }
        }

        public bool IsEquipInPage(int pageID)
        {
            return equipPageList.Contains(pageID);
        }

        public GemItemInfo GetItemInfo()
        {
            // Looks the item up through the GemSystem singleton rather than through a stored
            // owner.
            return cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(itemID);
        }
    }
}
