/*
 * Reads every RECORD element of the "configs/ChargeData" table into a list of ChargeItemData once,
 * when the manager is constructed. Lookups by id or by a caller's filter are then linear searches
 * over that list in table order. If the config cannot be loaded, an error is logged and the list
 * stays empty, so every lookup reports no match. Dispose empties the list, and nothing here
 * reloads it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager
{
    /// <summary>The charge table "configs/ChargeData".</summary>
    public class ChargeDataManager : TSingleton<ChargeDataManager>, IDisposable
    {
        /// <summary>
        /// Kept in table order. Ids are not checked for duplicates, so a lookup by id returns the
        /// first record with that id.
        /// </summary>
        private List<ChargeItemData> m_listDatas = new List<ChargeItemData>();

        public ChargeDataManager()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/ChargeData");
            if (memStream == null)
            {
                Debug.LogError("ChargeDataManager: configs/ChargeData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    ChargeItemData data = new ChargeItemData();
                    // An absent attribute reads as null, and Convert.ToInt32 turns null into 0, so
                    // a missing numeric column becomes 0.
                    data.ID = Convert.ToInt32(reader["ID"]);
                    data.chargeType = (ChargeType)Convert.ToInt32(reader["ChargeType"]);
                    data.PriceType = (ChargePriceType)Convert.ToInt32(reader["PriceType"]);
                    data.RmbPrice = Convert.ToInt32(reader["RmbPrice"]);
                    data.DiamondPrice = Convert.ToInt32(reader["DiamondPrice"]);
                    data.GoldPrice = Convert.ToInt32(reader["GoldPrice"]);
                    data.Credit = Convert.ToInt32(reader["Credit"]);
                    // Without a NormalCredit attribute the row's Credit is used; for example,
                    // Credit 60 and no NormalCredit gives a NormalCredit of 60.
                    data.NormalCredit = reader["NormalCredit"] != null ? Convert.ToInt32(reader["NormalCredit"]) : data.Credit;
                    // Only the exact text "1" counts as recommended; "true", "01" or an absent
                    // attribute all give false.
                    data.Recommendation = reader["Recommendation"] == "1";
                    data.EffectName = reader["EffectName"] ?? string.Empty;
                    data.Icon = reader["Icon"] ?? string.Empty;
                    data.ShortDesc = reader["ShortDesc"] ?? string.Empty;
                    data.Name = reader["Name"] ?? string.Empty;
                    data.Description = reader["Description"] ?? string.Empty;
                    data.ProductID = reader["ProductID"] ?? string.Empty;
                    m_listDatas.Add(data);
                }
            }
            reader.Close();
        }

        public void Dispose()
        {
            m_listDatas.Clear();
        }

        public bool GetData(int id, out ChargeItemData data)
        {
            data = m_listDatas.Find(d => d.ID == id);
            return data != null;
        }

        /// <summary>The first item the filter takes.</summary>
        public bool GetDataByFunc(Predicate<ChargeItemData> filter, out ChargeItemData data)
        {
            data = m_listDatas.Find(filter);
            return data != null;
        }

        /// <summary>The same, for the battle end panels that hand their field in by ref.</summary>
        public bool GetDataByFunc(Func<ChargeItemData, bool> filter, ref ChargeItemData data)
        {
            // The incoming value of data is not kept, because it is passed on as an out argument,
            // so a miss leaves it null rather than unchanged.
            return GetDataByFunc(new Predicate<ChargeItemData>(filter), out data);
        }

        public List<ChargeItemData> GetDataListByFunc(Predicate<ChargeItemData> filter)
        {
            // FindAll builds a new list on each call, empty when nothing matches, but the items in
            // it are the manager's own objects.
            return m_listDatas.FindAll(filter);
        }
    }
}
