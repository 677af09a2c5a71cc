using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.GameLogic.GameHallLogic.HeroManagePage
{
    /// <summary>The hero the hero management screens show, told to its pages when it changes.</summary>
    public partial class HeroManagePageMgr : TSingleton<HeroManagePageMgr>, IDisposable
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

    }
}
