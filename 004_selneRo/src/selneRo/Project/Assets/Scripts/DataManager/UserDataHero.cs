using System;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.Char;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The player's heroes, skins and weapons (kept apart from UserData.cs because it needs the hero
    /// data type): heroList holds the owned heroes, CanUseHeroList those the player may play now.
    /// </summary>
    public partial class UserData
    {
        /// <summary>
        /// The player's weapons, and the weapon picked for the next local (multiple challenge)
        /// fight, which the hero selection takes and clears.
        /// </summary>
        public class WeaponInfo
        {
            public int CurCombatSelectWeaponID;

            /// <summary>The ids of the weapons the player owns, in table order.</summary>
            public List<int> GetAllWeaponList()
            {
                List<int> weapons = new List<int>();
                foreach (selneRo.DataManager.WeaponData.WeaponData data in cybeZo.TSingleton<selneRo.DataManager.WeaponData.WeaponeDataManager>.GetInstance().GetAllData())
                {
                    if (data.IsOwn)
                    {
                        weapons.Add(data.ID);
                    }
                }
                return weapons;
            }
        }

        public WeaponInfo WeaponData = new WeaponInfo();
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
