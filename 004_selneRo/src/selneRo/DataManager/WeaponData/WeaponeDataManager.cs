/*
 * Loads three weapon tables at construction and keeps them in memory: weapons by id, attributes by
 * id, and all rebuild steps in file order. After the attributes load, each weapon's attribute
 * level, name and colours are worked out from its AttributeId. OnRebuildWeapon repeats that work
 * when the server reports a new attribute, changing the cached weapon in place. The static level
 * helpers map an attribute level to a colour, an outline colour and a UI string by clamping it
 * into fixed six-entry arrays. ReaRebuildWeapon sends the rebuild request; the answer arrives
 * through the listener registered in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using LitJson;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;

namespace selneRo.DataManager.WeaponData
{
    /// <summary>
    /// The weapon tables: weapons ("configs/WeaponData"), weapon attributes by id with their
    /// level and values ("configs/WeaponAttribute") and the rebuild steps ("configs/WeaponUpLv");
    /// and the rebuild request, whose answer changes a weapon's attribute.
    /// </summary>
    public class WeaponeDataManager : TSingleton<WeaponeDataManager>, IDisposable
    {
        /// <summary>
        /// Sent by ReaRebuildWeapon and listened for with OnRebuildWeapon, so the reply comes back
        /// under the same message id.
        /// </summary>
        public const int MSG_REBUILD_WEAPON = 7001;

        /// <summary>An attribute row: its level and its main and sub values.</summary>
        public class WeaponAttribute
        {
            public int ID;
            public int AttributeLv;
            public WeaponShowParam MainAttr;
            public List<WeaponShowParam> SubAttrs = new List<WeaponShowParam>();
        }

        /// <summary>
        /// Indexed by attribute level after clamping to 0..5; the three arrays line up, so one
        /// level picks the matching text colour, outline and name.
        /// </summary>
        private static readonly Color[] s_attributeColors = { Color.white, Color.white, Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f), new Color(1f, 0.6f, 0f) };
        private static readonly Color[] s_outLineColors = { Color.black, Color.black, new Color(0f, 0.3f, 0f), new Color(0f, 0f, 0.3f), new Color(0.2f, 0f, 0.3f), new Color(0.4f, 0.2f, 0f) };
        /// <summary>
        /// Entry 0 gives an empty name instead of a UI string lookup.
        /// </summary>
        private static readonly int[] s_attributeNameIDs = { 0, 3301, 3302, 3306, 3304, 3305 };

        private Dictionary<int, WeaponData> m_weapons = new Dictionary<int, WeaponData>();
        private Dictionary<int, WeaponAttribute> m_attributes = new Dictionary<int, WeaponAttribute>();
        private List<WeaponUpLvConFiguration> m_upLvConfigs = new List<WeaponUpLvConFiguration>();

        public WeaponeDataManager()
        {
            // Weapons must load before attributes, because _LoadAttributes fills each loaded
            // weapon's level, name and colours; in the other order those fields would stay unset.
            _LoadWeapons();
            _LoadAttributes();
            _LoadUpLv();
            // Registered only after all tables have loaded, so a reply is always handled against
            // the full tables.
            HallRequest.Listen(MSG_REBUILD_WEAPON, OnRebuildWeapon);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_REBUILD_WEAPON, OnRebuildWeapon);
            m_weapons.Clear();
            m_attributes.Clear();
            m_upLvConfigs.Clear();
        }

        public static Color GetAttributeColorByAttributeLv(int lv)
        {
            // Example: level 7 clamps to 5, the last colour, and -1 clamps to 0.
            return s_attributeColors[Mathf.Clamp(lv, 0, s_attributeColors.Length - 1)];
        }

        public static Color GetOutLineColorByAttributeLv(int lv)
        {
            return s_outLineColors[Mathf.Clamp(lv, 0, s_outLineColors.Length - 1)];
        }

        public static string GetAttributeNameByAttributeLv(int lv)
        {
            int id = s_attributeNameIDs[Mathf.Clamp(lv, 0, s_attributeNameIDs.Length - 1)];
            // Levels 0 and below give an empty string; other levels look up their id through
            // UIStringHelper.
            return id == 0 ? string.Empty : UIStringHelper.GetUIStringInfo(id);
        }

        public WeaponData GetDataByID(int id)
        {
            WeaponData data;
            return m_weapons.TryGetValue(id, out data) ? data : null;
        }

        public IEnumerable<WeaponData> GetAllData()
        {
            // Returns the live dictionary values, not a copy; their order is not defined, so
            // callers that need an order sort it themselves.
            return m_weapons.Values;
        }

        public WeaponAttribute GetAttribute(int attributeId)
        {
            WeaponAttribute attr;
            return m_attributes.TryGetValue(attributeId, out attr) ? attr : null;
        }

        public int GetWeaponAttributeLv(int attributeId)
        {
            WeaponAttribute attr = GetAttribute(attributeId);
            // An unknown attribute id counts as level 0, which colours and names it as the lowest
            // level.
            return attr == null ? 0 : attr.AttributeLv;
        }

        /// <summary>The weapon's rebuild steps in order.</summary>
        public List<WeaponUpLvConFiguration> GetUpLvConfigByWeaponModeId(int weaponModeId)
        {
            // FindAll makes a new list, so the sort leaves m_upLvConfigs in file order.
            List<WeaponUpLvConFiguration> list = m_upLvConfigs.FindAll(c => c.WeaponModeId == weaponModeId);
            list.Sort((a, b) => a.Step.CompareTo(b.Step));
            return list;
        }

        /// <summary>The weapon has a rebuild step past its current attribute.</summary>
        public bool GetWeaponIsCanUpLvByModeId(int weaponModeId)
        {
            // The mode id is used directly as the weapon id.
            WeaponData weapon = GetDataByID(weaponModeId);
            List<WeaponUpLvConFiguration> steps = GetUpLvConfigByWeaponModeId(weaponModeId);
            if (weapon == null || steps.Count == 0)
                return false;
            int curLv = GetWeaponAttributeLv(weapon.AttributeId);
            // True when any step leads to a higher attribute level than the weapon has. Example:
            // current level 2 with steps of levels 2 and 3 gives true; steps of levels 1 and 2
            // give false. A step whose attribute id is not in the table counts as level 0.
            return steps.Exists(s => GetWeaponAttributeLv(s.WeaponAttributeId) > curLv);
        }

        /// <summary>param: money type (0 coin, 1 diamond), weapon id, attribute id to reach.</summary>
        public void ReaRebuildWeapon(object[] param)
        {
            // Fewer than three entries sends nothing. Convert.ToInt32 accepts boxed numbers and
            // numeric strings but throws on other text.
            if (param == null || param.Length < 3)
                return;
            JsonData body = HallRequest.NewBody();
            body["moneyType"] = Convert.ToInt32(param[0]);
            body["weaponModeId"] = Convert.ToInt32(param[1]);
            body["attributeId"] = Convert.ToInt32(param[2]);
            HallRequest.Send(MSG_REBUILD_WEAPON, body);
        }

        /// <summary>The weapon's new attribute, handed on to the weapon panels.</summary>
        public void OnRebuildWeapon(JsonData data)
        {
            // A non-zero result ends here, so no weapon changes and no UI event is raised.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            WeaponUpLvInformation info = new WeaponUpLvInformation();
            info.weaponModeId = HallRequest.GetInt(data, "weaponModeId");
            info.attributeId = HallRequest.GetInt(data, "attributeId");
            WeaponData weapon = GetDataByID(info.weaponModeId);
            // Working out the level, name and colours again keeps the cached weapon matching what
            // _LoadAttributes would have set for the new attribute. An unknown weapon id skips
            // this step, and info.Name stays unset.
            if (weapon != null)
            {
                weapon.AttributeId = info.attributeId;
                weapon.AttributeLv = GetWeaponAttributeLv(info.attributeId);
                weapon.AttributeName = GetAttributeNameByAttributeLv(weapon.AttributeLv);
                weapon.AttributeColor = GetAttributeColorByAttributeLv(weapon.AttributeLv);
                weapon.OutLineColor = GetOutLineColorByAttributeLv(weapon.AttributeLv);
                info.Name = weapon.Name;
            }
            // Heard by the store's weapon page, the hero page's weapon rows and the rebuild's buy box (which shows the result).
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.S2U_ActivityEvent_NotifyWeaponUpLvResult, info);
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UpdateWeaponInfo, info);
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.AdvancedWeaponElite_UpdataWeaponSuccess, info);
        }

        private static XmlReader _Open(string file)
        {
            // Logs and returns null when the file is missing, so each loader can return early and
            // leave its table empty.
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream(file);
            if (memStream == null)
            {
                Debug.LogError("WeaponeDataManager: " + file + " not found");
                return null;
            }
            return XmlReader.Create(memStream);
        }

        private static Vector3 _Vector(string text, Vector3 def)
        {
            if (string.IsNullOrEmpty(text))
                return def;
            // Expects "x,y,z"; for example, "1.5,0,-2" gives (1.5, 0, -2). Fewer than three parts
            // returns def, and any extra parts are ignored.
            string[] parts = text.Split(',');
            if (parts.Length < 3)
                return def;
            // The invariant culture makes '.' the decimal mark on every device; a part that is not
            // a number throws.
            return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
        }

        private void _LoadWeapons()
        {
            XmlReader reader = _Open("configs/WeaponData");
            if (reader == null)
                return;
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != "RECORD")
                    continue;
                WeaponData data = new WeaponData();
                data.ID = Convert.ToInt32(reader["ID"]);
                data.Name = reader["Name"] ?? string.Empty;
                data.AttributeId = Convert.ToInt32(reader["AttributeId"]);
                data.Model1 = reader["Model1"] ?? string.Empty;
                data.Model2 = reader["Model2"] ?? string.Empty;
                data.Dummy1 = reader["Dummy1"] ?? string.Empty;
                data.Dummy2 = reader["Dummy2"] ?? string.Empty;
                data.UIPosition = _Vector(reader["UIPosition"], Vector3.zero);
                data.UIPosition1 = _Vector(reader["UIPosition1"], Vector3.zero);
                data.UIRotation = _Vector(reader["UIRotation"], Vector3.zero);
                data.UIRotation1 = _Vector(reader["UIRotation1"], Vector3.zero);
                // An empty or missing scale means 1, the unscaled size.
                data.UIScale = string.IsNullOrEmpty(reader["UIScale"]) ? 1f : float.Parse(reader["UIScale"], CultureInfo.InvariantCulture);
                data.UIScale1 = string.IsNullOrEmpty(reader["UIScale1"]) ? 1f : float.Parse(reader["UIScale1"], CultureInfo.InvariantCulture);
                // Only the value 1 marks the hero's own weapon.
                data.IsDefault = Convert.ToInt32(reader["IsDefault"]) == 1;
                string heroes = reader["HeroIDs"];
                if (!string.IsNullOrEmpty(heroes))
                {
                    // HeroIDs are '|'-separated; for example, "101|102" adds 101 and then 102.
                    // Every piece must be a number, so an empty piece from a doubled or trailing
                    // '|' throws.
                    foreach (string h in heroes.Split('|'))
                        data.HeroIDs.Add(Convert.ToInt32(h));
                }
                // A later row with the same ID replaces the earlier one.
                m_weapons[data.ID] = data;
            }
            reader.Close();
        }

        private void _LoadAttributes()
        {
            XmlReader reader = _Open("configs/WeaponAttribute");
            if (reader == null)
                return;
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != "RECORD")
                    continue;
                WeaponAttribute attr = new WeaponAttribute();
                attr.ID = Convert.ToInt32(reader["ID"]);
                attr.AttributeLv = Convert.ToInt32(reader["AttributeLv"]);
                // MainAttr is set field by field and tagged with the row's own id, like each sub
                // value.
                attr.MainAttr.WeaponAttributeId = attr.ID;
                attr.MainAttr.AttrName = reader["MainAttrName"] ?? string.Empty;
                // A missing MainAttrValue becomes 0.
                attr.MainAttr.AttrValue = Convert.ToSingle(reader["MainAttrValue"], CultureInfo.InvariantCulture);
                string subs = reader["SubAttrs"];
                if (!string.IsNullOrEmpty(subs))
                {
                    // Sub values are "name:value" pairs split by ';'; for example,
                    // "Atk:12.5;Spd:3" adds two entries in that order.
                    foreach (string sub in subs.Split(';'))
                    {
                        string[] kv = sub.Split(':');
                        // Pieces without exactly one ':' are skipped, such as the empty piece
                        // after a trailing ';'.
                        if (kv.Length != 2)
                            continue;
                        WeaponShowParam p = new WeaponShowParam();
                        p.WeaponAttributeId = attr.ID;
                        p.AttrName = kv[0];
                        p.AttrValue = float.Parse(kv[1], CultureInfo.InvariantCulture);
                        attr.SubAttrs.Add(p);
                    }
                }
                // A later row with the same ID replaces the earlier one.
                m_attributes[attr.ID] = attr;
            }
            reader.Close();
            // Runs after every attribute row is in the map, so each weapon's level is looked up
            // against the full table.
            foreach (WeaponData data in m_weapons.Values)
            {
                data.AttributeLv = GetWeaponAttributeLv(data.AttributeId);
                data.AttributeName = GetAttributeNameByAttributeLv(data.AttributeLv);
                data.AttributeColor = GetAttributeColorByAttributeLv(data.AttributeLv);
                data.OutLineColor = GetOutLineColorByAttributeLv(data.AttributeLv);
            }
        }

        private void _LoadUpLv()
        {
            XmlReader reader = _Open("configs/WeaponUpLv");
            if (reader == null)
                return;
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != "RECORD")
                    continue;
                WeaponUpLvConFiguration c = new WeaponUpLvConFiguration();
                c.WeaponModeId = Convert.ToInt32(reader["WeaponModeId"]);
                c.Step = Convert.ToInt32(reader["Step"]);
                c.WeaponAttributeId = Convert.ToInt32(reader["WeaponAttributeId"]);
                c.UpLvNeedCoin = Convert.ToInt32(reader["UpLvNeedCoin"]);
                c.UpLvNeedDiamond = Convert.ToInt32(reader["UpLvNeedDiamond"]);
                c.UpLvNeedPatch = Convert.ToInt32(reader["UpLvNeedPatch"]);
                // All rows are kept, duplicates included; ordering by Step happens only in
                // GetUpLvConfigByWeaponModeId.
                m_upLvConfigs.Add(c);
            }
            reader.Close();
        }
    }
}
