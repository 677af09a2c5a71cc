/*
 * Loads the country table, gives each country a filing letter, and sorts the list by name, so
 * lookups return countries in that order. The letter lookup filters on that letter, and a blank
 * means every country. A missing config logs an error and leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.Nationality
{
    /// <summary>The country table "configs/NationalityData", sorted by name.</summary>
    public class NationalityManager : TSingleton<NationalityManager>, IDisposable
    {
        /// <summary>
        /// Public and mutable. GetDataListByAlpha with a blank returns a copy, but a caller using
        /// this field directly changes the shared list.
        /// </summary>
        public List<NationalityData> allDataList = new List<NationalityData>();

        public NationalityManager()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/NationalityData");
            if (memStream == null)
            {
                Debug.LogError("NationalityManager: configs/NationalityData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    NationalityData data = new NationalityData();
                    data.ID = Convert.ToInt32(reader["ID"]);
                    data.countryName = reader["CountryName"] ?? string.Empty;
                    data.flagName = reader["FlagName"] ?? string.Empty;
                    string alpha = reader["Alpha"];
                    // The letter is the first character of Alpha, or else of the country name,
                    // uppercased. For example, no Alpha and the name "Brazil" give 'B', and with
                    // neither value the letter is a blank.
                    data.alpha = string.IsNullOrEmpty(alpha) ? (data.countryName.Length > 0 ? char.ToUpperInvariant(data.countryName[0]) : ' ') : char.ToUpperInvariant(alpha[0]);
                    allDataList.Add(data);
                }
            }
            reader.Close();
            // Ordinal order compares character codes, so names starting with an uppercase ASCII
            // letter sort before names starting with a lowercase one.
            allDataList.Sort((a, b) => string.Compare(a.countryName, b.countryName, StringComparison.Ordinal));
        }

        public void Dispose()
        {
            allDataList.Clear();
        }

        /// <summary>The country with the id, null when unknown.</summary>
        public NationalityData GetDataListByID(int id)
        {
            return allDataList.Find(d => d.ID == id);
        }

        /// <summary>The countries filed under the letter (a blank gives every country).</summary>
        public List<NationalityData> GetDataListByAlpha(char alpha)
        {
            if (alpha == ' ')
                return new List<NationalityData>(allDataList);
            // Uppercased to match how the letters were stored, so 'b' and 'B' give the same
            // countries.
            char key = char.ToUpperInvariant(alpha);
            return allDataList.FindAll(d => d.alpha == key);
        }
    }
}
