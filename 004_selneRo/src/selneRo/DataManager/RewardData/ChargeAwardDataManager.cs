/*
 * Loads charge awards from "configs/ChargeAwardData" when constructed, parsing each row's
 * AwardItem text into id-to-count entries. Awards are found by ID with a linear search. A missing
 * config logs an error and leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.RewardData
{
    /// <summary>The charge award table "configs/ChargeAwardData" (items as "id:count;id:count").</summary>
    public class ChargeAwardDataManager : TSingleton<ChargeAwardDataManager>, IDisposable
    {
        public List<ChargeAwardData> AllChargeAward = new List<ChargeAwardData>();

        public ChargeAwardDataManager()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/ChargeAwardData");
            if (memStream == null)
            {
                Debug.LogError("ChargeAwardDataManager: configs/ChargeAwardData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    ChargeAwardData data = new ChargeAwardData();
                    data.ID = Convert.ToInt32(reader["ID"]);
                    data.Amount = Convert.ToInt32(reader["Amount"]);
                    string items = reader["AwardItem"];
                    if (!string.IsNullOrEmpty(items))
                    {
                        // For example, "1001:2;1002:5" stores item 1001 with count 2 and item 1002
                        // with count 5.
                        foreach (string pair in items.Split(';'))
                        {
                            string[] kv = pair.Split(':');
                            // Pieces without exactly one colon are skipped, such as the empty
                            // piece after a trailing ';'.
                            if (kv.Length == 2)
                                data.AwardItem[Convert.ToInt32(kv[0])] = Convert.ToInt32(kv[1]);
                        }
                    }
                    AllChargeAward.Add(data);
                }
            }
            reader.Close();
        }

        public void Dispose()
        {
            AllChargeAward.Clear();
        }

        public ChargeAwardData GetData(int id)
        {
            // Returns the first record with that id in table order, or null.
            return AllChargeAward.Find(d => d.ID == id);
        }
    }
}
