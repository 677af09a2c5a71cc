using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.GameLogic.GameHallLogic.HeroManagePage
{
    /// <summary>The hero the hero management screens show, told to its pages when it changes.</summary>
    public class HeroManagePageMgr : TSingleton<HeroManagePageMgr>, IDisposable
    {
        public int CurShowHeroID { get; private set; }
        public event Action<int> onShowHeroIDChanged;

        public void Dispose()
        {
            CurShowHeroID = 0;
        }

        public void SetShowHero(int heroID)
        {
            if (CurShowHeroID == heroID)
                return;
            CurShowHeroID = heroID;
            if (onShowHeroIDChanged != null)
                onShowHeroIDChanged(heroID);
        }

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
