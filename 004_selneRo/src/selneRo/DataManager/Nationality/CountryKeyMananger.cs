using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.Nationality
{
    /// <summary>
    /// The country keys a device reports (Device.getCountry) mapped to the countries of
    /// NationalityData, from the table "configs/CountryKeyData" (Key, ID).
    /// </summary>
    public class CountryKeyMananger : TSingleton<CountryKeyMananger>, IDisposable
    {
        /// <summary>The country of a key the table does not list, as for a device that reports none.</summary>
        public const int DEFAULT_COUNTRY_ID = 1;

        private Dictionary<string, int> m_countryIDs = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public CountryKeyMananger()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/CountryKeyData");
            if (memStream == null)
            {
                Debug.LogError("CountryKeyMananger: configs/CountryKeyData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    string key = reader["Key"];
                    if (!string.IsNullOrEmpty(key))
                    {
                        m_countryIDs[key] = Convert.ToInt32(reader["ID"]);
                    }
                }
            }
            reader.Close();
        }

        /// <summary>The country id of the key; DEFAULT_COUNTRY_ID for a key not in the table.</summary>
        public int GetDataByCountryKey(string countryKey)
        {
            int id;
            if (!string.IsNullOrEmpty(countryKey) && m_countryIDs.TryGetValue(countryKey, out id))
            {
                return id;
            }
            return DEFAULT_COUNTRY_ID;
        }

        public void Dispose()
        {
            m_countryIDs.Clear();
        }
    }
}
