using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo
{
    /// <summary>
    /// Maps the device's country key (Device.getCountry) to a country of configs/NationalityData,
    /// through the table "configs/CountryKeyData" (RECORD Key, ID).
    /// </summary>
    public class CountryKeyMananger : TSingleton<CountryKeyMananger>, IDisposable
    {
        private Dictionary<string, int> m_countryKeys = new Dictionary<string, int>();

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
                    m_countryKeys[(reader["Key"] ?? string.Empty).ToUpperInvariant()] = Convert.ToInt32(reader["ID"]);
                }
            }
            reader.Close();
        }

        /// <summary>The country id of the key; 0 (no country) for a key the table does not hold.</summary>
        public int GetDataByCountryKey(string countryKey)
        {
            int id;
            if (countryKey != null && m_countryKeys.TryGetValue(countryKey.ToUpperInvariant(), out id))
            {
                return id;
            }
            return 0;
        }

        public void Dispose()
        {
            m_countryKeys.Clear();
        }
    }
}
