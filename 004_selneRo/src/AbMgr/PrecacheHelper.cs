/*
 * Adds resource paths to a bundle preload task before a battle. The common list is read from an
 * XML config on the first call and reused after that. Hero and weapon models are looked up by id
 * in their data tables. Each method only adds paths through SetPreLoadData and skips empty ones,
 * so the methods can be called in any order on the same task.
 */
using System.Collections.Generic;
using System.Xml;
using cybeZo;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace AbMgr
{
    /// <summary>
    /// Fills a bundle preload task before a battle. The resources every battle needs are listed in
    /// "configs/PrecacheCommon" (RECORD Path).
    /// </summary>
    public static class PrecacheHelper
    {
        /// <summary>
        /// Null until the first setPreLoadDataCommon call, then kept for every later task.
        /// </summary>
        private static List<string> s_commonPaths;

        public static void setPreLoadDataCommon(AbResLoadTask task)
        {
            if (s_commonPaths == null)
            {
                // The list is created before reading, so a missing config leaves it empty and the
                // file is not tried again.
                s_commonPaths = new List<string>();
                System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/PrecacheCommon");
                if (memStream != null)
                {
                    XmlReader reader = XmlReader.Create(memStream);
                    while (reader.Read())
                    {
                        // Only RECORD elements with a non-empty Path attribute count; any other
                        // node is passed over.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD" && !string.IsNullOrEmpty(reader["Path"]))
                        {
                            s_commonPaths.Add(reader["Path"]);
                        }
                    }
                    reader.Close();
                }
            }
            for (int i = 0; i < s_commonPaths.Count; ++i)
            {
                task.SetPreLoadData(s_commonPaths[i]);
            }
        }

        /// <summary>
        /// The hero's model, from the unit table.
        /// </summary>
        public static void setPreLoadDataHero(AbResLoadTask task, int heroId)
        {
            // An unknown hero id or a hero with no model adds nothing.
            DynamicCharactor.DynamicCharactorData data = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroId);
            if (data != null && !string.IsNullOrEmpty(data.Model))
            {
                task.SetPreLoadData(data.Model);
            }
        }

        /// <summary>
        /// The weapon's models (both hands), from the weapon table.
        /// </summary>
        public static void preloadHeroWeapon(AbResLoadTask task, int weaponId)
        {
            WeaponData weapon = TSingleton<WeaponeDataManager>.GetInstance().GetDataByID(weaponId);
            // An unknown weapon id adds nothing; either hand's model may be missing on its own.
            if (weapon == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(weapon.Model1))
            {
                task.SetPreLoadData(weapon.Model1);
            }
            if (!string.IsNullOrEmpty(weapon.Model2))
            {
                task.SetPreLoadData(weapon.Model2);
            }
        }
    }
}
