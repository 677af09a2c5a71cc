using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;

namespace selneRo.DataManager.WeaponData
{
    /// <summary>The heroes a weapon serves, as the hero data the panels show.</summary>
    public partial class WeaponHelper
    {
        public static List<DynamicCharactorData> GetWeaponCanUseHeroDataList(int weaponID)
        {
            List<DynamicCharactorData> list = new List<DynamicCharactorData>();
            foreach (int heroID in GetWeaponCanUseHeroList(weaponID))
            {
                DynamicCharactorData hero = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroID);
                if (hero != null)
                    list.Add(hero);
            }
            return list;
        }
    }
}
