using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.GameLogic.GameHallLogic.HeroManagePage
{
    /// <summary>What the hero pages show of a hero.</summary>
    public partial class HeroManagePageMgr
    {
        /// <summary>What the pages show of a hero (its rarity from the store).</summary>
        public HMHeroDisplayInfo GetHeroDisplayInfo(int heroID)
        {
            HMHeroDisplayInfo info = new HMHeroDisplayInfo();
            StoreItem item = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.Hero, heroID);
            info.rareLevel = item == null ? 0 : item.RareLevel;
            return info;
        }
    }
}
