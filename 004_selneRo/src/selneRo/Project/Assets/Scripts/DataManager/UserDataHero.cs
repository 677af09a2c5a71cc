using System;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.Char;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The player's heroes and skins (kept apart from UserData.cs because it needs the hero data
    /// type): heroList holds the owned heroes, CanUseHeroList those the player may play now.
    /// </summary>
    public partial class UserData
    {
        public List<CharHeroData> heroList = new List<CharHeroData>();
        public List<CharHeroData> CanUseHeroList = new List<CharHeroData>();

        /// <summary>
        /// Walks the owned heroes that match.
        /// </summary>
        public IEnumerator FinderHeroByFun(Predicate<CharHeroData> match)
        {
            for (int i = 0; i < heroList.Count; ++i)
            {
                if (match(heroList[i]))
                {
                    yield return heroList[i];
                }
            }
        }

        /// <summary>
        /// The ids of the skins the player's heroes wear, each once.
        /// </summary>
        public List<int> GetAllSkins()
        {
            List<int> skins = new List<int>();
            for (int i = 0; i < heroList.Count; ++i)
            {
                int skin = heroList[i].heroSkin_id;
                if (skin != 0 && !skins.Contains(skin))
                {
                    skins.Add(skin);
                }
            }
            return skins;
        }
    }
}
