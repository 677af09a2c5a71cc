using System.Collections.Generic;

namespace selneRo.GameLogic.Employer
{
    /// <summary>The recruit store shown now (key names this offer).</summary>
    public class EmployerStoreInfo
    {
        public int key;
        public List<EmployerStoreItemInfo> itemList = new List<EmployerStoreItemInfo>();

        public List<EmployerStoreItemInfo> GetItemList(int itemType)
        {
            return itemList.FindAll(i => i.itemType == itemType);
        }
    }
}
