using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.Item;

namespace selneRo.DataManager.Item
{
    /// <summary>
    /// The shop layout of one map: its tabs, some of them for one hero only.
    /// </summary>
    public class BattleShowList
    {
        private List<BattleShowListData> m_Lists = new List<BattleShowListData>();

        public void Add(BattleShowListData data)
        {
            m_Lists.Add(data);
        }

        /// <summary>
        /// The tab of that class for exactly that belong id (0: the common tab).
        /// </summary>
        public BattleShowListData GetShowListData(ShopItemData.ShopItemClass itemClass, int belongID)
        {
            return m_Lists.Find(data => data.belongItemType == itemClass && data.BelongID == belongID);
        }

        /// <summary>
        /// Before the battle a hero's own tab of that class is shown, else the common one.
        /// </summary>
        public BattleShowListData GetPrepareBattleShowListData(ShopItemData.ShopItemClass itemClass, int charID)
        {
            BattleShowListData data = GetShowListData(itemClass, charID);
            return data ?? GetShowListData(itemClass, 0);
        }

        /// <summary>
        /// The first tab for that belong id that lists the item; null when none does.
        /// </summary>
        public BattleShowListData GetShowListDataByID(int itemID, int belongID)
        {
            return m_Lists.Find(data => data.BelongID == belongID && data.Contains(itemID));
        }

        public bool HasItem(int itemID)
        {
            return m_Lists.Exists(data => data.Contains(itemID));
        }
    }
}
