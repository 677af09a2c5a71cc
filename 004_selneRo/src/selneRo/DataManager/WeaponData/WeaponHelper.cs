/*
 * Static helpers that answer weapon questions from the WeaponeDataManager tables and the player's
 * UserData. Whether a hero can use a weapon comes from the weapon's HeroIDs. A hero's own weapon
 * is the one with IsDefault set that lists the hero. The attribute helpers pair each value of a
 * weapon attribute with the same value on the hero's own weapon, so a panel can compare them.
 * RequestSetHeroWeapon only sends the change; nothing here updates UserData.
 */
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
    /// <summary>Weapon rules: which heroes use a weapon, a hero's weapons, and attribute values.</summary>
    public class WeaponHelper
    {
        public const int MSG_SET_HERO_WEAPON = 7002;

        /// <summary>
        /// Fetched on each use, so the helpers always read the current manager instance's tables.
        /// </summary>
        private static WeaponeDataManager _Mgr
        {
            get { return TSingleton<WeaponeDataManager>.GetInstance(); }
        }

        public static List<int> GetWeaponCanUseHeroList(int weaponID)
        {
            WeaponData data = _Mgr.GetDataByID(weaponID);
            // Returns a copy, so a caller can change the list without touching the weapon's
            // HeroIDs.
            return data == null ? new List<int>() : new List<int>(data.HeroIDs);
        }

        /// <summary>The weapon's first hero, 0 when unknown.</summary>
        public static int GetWeaponCanUseDefaultHeroID(int weaponID)
        {
            WeaponData data = _Mgr.GetDataByID(weaponID);
            // Example: HeroIDs [7, 3] gives 7; an unknown weapon or an empty list gives 0.
            return data == null || data.HeroIDs.Count == 0 ? 0 : data.HeroIDs[0];
        }


        /// <summary>Every weapon the hero can use, its own weapon first.</summary>
        public static int[] GetWeaponsByHeroID(int heroID)
        {
            List<WeaponData> list = new List<WeaponData>();
            foreach (WeaponData data in _Mgr.GetAllData())
            {
                if (data.HeroIDs.Contains(heroID))
                    list.Add(data);
            }
            // Own weapons go first, then the rest by ascending id. Example: weapons 12 (own), 9
            // and 5 give [12, 5, 9].
            list.Sort((a, b) => a.IsDefault != b.IsDefault ? (a.IsDefault ? -1 : 1) : a.ID.CompareTo(b.ID));
            return list.ConvertAll(d => d.ID).ToArray();
        }

        /// <summary>The hero's own weapon, 0 when none.</summary>
        public static int GetHeroDefaultWeaponID(int heroID)
        {
            // Takes the first match in dictionary order, so if several own weapons list the hero,
            // which one is returned is not defined.
            foreach (WeaponData data in _Mgr.GetAllData())
            {
                if (data.IsDefault && data.HeroIDs.Contains(heroID))
                    return data.ID;
            }
            return 0;
        }

        /// <summary>The weapon the hero carries now (its own weapon when none was set).</summary>
        public static int GetHeroLevelWeaponID(int heroID)
        {
            IList<CharHeroData> heroes = TSingleton<UserData>.GetInstance().heroList;
            if (heroes != null)
            {
                foreach (CharHeroData hero in heroes)
                {
                    // A useWeaponID of 0 or less counts as not set, and a hero missing from
                    // heroList falls through to the own weapon.
                    if (hero.hero_id == heroID && hero.useWeaponID > 0)
                        return hero.useWeaponID;
                }
            }
            return GetHeroDefaultWeaponID(heroID);
        }

        /// <summary>The attribute's main value, beside the value of the hero's own weapon.</summary>
        public static void GetWeaponMainAttr(int attributeId, int heroID, ref WeaponShowParam param)
        {
            WeaponeDataManager.WeaponAttribute attr = _Mgr.GetAttribute(attributeId);
            // An unknown attribute id leaves param as the caller passed it.
            if (attr == null)
                return;
            param = attr.MainAttr;
            WeaponData own = _Mgr.GetDataByID(GetHeroDefaultWeaponID(heroID));
            WeaponeDataManager.WeaponAttribute ownAttr = own == null ? null : _Mgr.GetAttribute(own.AttributeId);
            // Stays 0 when the hero has no own weapon or its attribute id is not in the table.
            param.DefaultWeaponValue = ownAttr == null ? 0f : ownAttr.MainAttr.AttrValue;
        }

        /// <summary>The attribute's other values, each beside the hero's own weapon's value of that name.</summary>
        public static List<WeaponShowParam> GetWeaponSubAttrList(int attributeId, int heroID)
        {
            List<WeaponShowParam> list = new List<WeaponShowParam>();
            WeaponeDataManager.WeaponAttribute attr = _Mgr.GetAttribute(attributeId);
            if (attr == null)
                return list;
            WeaponData own = _Mgr.GetDataByID(GetHeroDefaultWeaponID(heroID));
            WeaponeDataManager.WeaponAttribute ownAttr = own == null ? null : _Mgr.GetAttribute(own.AttributeId);
            foreach (WeaponShowParam sub in attr.SubAttrs)
            {
                WeaponShowParam p = sub;
                // With no own-weapon attribute, DefaultWeaponValue keeps whatever the table entry
                // holds.
                if (ownAttr != null)
                {
                    // Pairs values by name; FindIndex takes the first match, and a name the own
                    // weapon lacks gives 0.
                    int i = ownAttr.SubAttrs.FindIndex(o => o.AttrName == sub.AttrName);
                    p.DefaultWeaponValue = i >= 0 ? ownAttr.SubAttrs[i].AttrValue : 0f;
                }
                list.Add(p);
            }
            return list;
        }

        /// <summary>Asks to give the weapon to the hero being picked (UserData.selectedheroList[0]).</summary>
        public static void RequestSetHeroWeapon(int weaponID)
        {
            JsonData body = HallRequest.NewBody();
            body["weaponID"] = weaponID;
            // The hero is always the first entry of selectedheroList.
            body["heroID"] = TSingleton<UserData>.GetInstance().selectedheroList[0];
            HallRequest.Send(MSG_SET_HERO_WEAPON, body);
        }

        public static List<DynamicCharactorData> GetWeaponCanUseHeroDataList(int weaponID)
        {
            List<DynamicCharactorData> list = new List<DynamicCharactorData>();
            foreach (int heroID in GetWeaponCanUseHeroList(weaponID))
            {
                DynamicCharactorData hero = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroID);
                // Heroes with no DynamicCharactorData are skipped, so the result can be shorter
                // than the weapon's HeroIDs.
                if (hero != null)
                    list.Add(hero);
            }
            return list;
        }
    }
}
