using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.GameLogic.Others.TalentSystem;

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

        /// <summary>What the pages show of a hero: its name from the hero table, its rarity from the
        /// store and the stars the server gave it.</summary>
        public HMHeroDisplayInfo GetHeroDisplayInfo(int heroID)
        {
            HMHeroDisplayInfo info = new HMHeroDisplayInfo();
            StoreItem item = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.Hero, heroID);
            info.rareLevel = item == null ? 0 : item.RareLevel;
            var data = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroID);
            info.heroName = data == null ? string.Empty : data.Name;
            info.starNum = TSingleton<TalentSystem>.GetInstance().GetHeroStarLevel(heroID);
            return info;
        }
    }
}
