using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.DataManager.Item;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace galvaTra.ActionSystem
{
    /// <summary>
    /// Which shoes the active hero wears: the bag slots report each item they gain or lose, and
    /// the walk items (the shop's BELONG_WALKITEM tab of the current map) are kept by slot; the
    /// pair in the lowest slot is the one in use.
    /// </summary>
    public class ShowOrderManager : TSingleton<ShowOrderManager>, IDisposable
    {
        private SortedDictionary<int, int> m_Shoes = new SortedDictionary<int, int>();

        public void ChooseUseShoes(int slotIndex, int itemID, bool bUse)
        {
            if (!bUse)
            {
                int cur;
                if (m_Shoes.TryGetValue(slotIndex, out cur) && cur == itemID)
                {
                    m_Shoes.Remove(slotIndex);
                }
                return;
            }

            BattleShowList showList = BattleShopShowListMgr.GetInstance().GetMapBattleShowList(LevelInfoManager.GetInstance().CurrentMapID);
            BattleShowListData data = showList != null ? showList.GetShowListDataByID(itemID, 0) : null;
            if (data != null && data.belongItemType == ShopItemData.ShopItemClass.BELONG_WALKITEM)
            {
                m_Shoes[slotIndex] = itemID;
            }
            else
            {
                m_Shoes.Remove(slotIndex);
            }
        }

        public void Dispose()
        {
            m_Shoes.Clear();
        }
    }
}
