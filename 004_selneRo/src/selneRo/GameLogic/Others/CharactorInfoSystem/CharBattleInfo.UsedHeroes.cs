using System.Collections.Generic;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    /// <summary>My most used heroes.</summary>
    public partial class CharBattleInfo
    {
        private UnityAction<IList<UsedHeroData>> m_useHeroListChanged;
        public List<UsedHeroData> UseHeroList = new List<UsedHeroData>();
        public void AddUseHeroListChangedCallback(UnityAction<IList<UsedHeroData>> callback) { m_useHeroListChanged += callback; }
        public void SetUseHeroList(List<UsedHeroData> list)
        {
            UseHeroList = list;
            if (m_useHeroListChanged != null)
                m_useHeroListChanged(UseHeroList);
        }
    }
}
