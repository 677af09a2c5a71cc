using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.DataManager.UIString
{
    /// <summary>
    /// The interface texts of the current language, read from configs/&lt;language name&gt;/UIString
    /// (RECORD ID, Content) when first used and again on ReInit.
    /// </summary>
    public class UIStringDataManager : TSingleton<UIStringDataManager>, IDisposable
    {
        private Dictionary<int, UIStringData> m_mapDatas = new Dictionary<int, UIStringData>();

        public UIStringDataManager()
        {
            _Init();
        }

        private void _Init()
        {
            m_mapDatas.Clear();
            string language = TSingleton<LanguageManager>.GetInstance().GetCurLanguageName();
            MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/" + language + "/UIString");
            if (memStream == null)
            {
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "RECORD"))
                {
                    UIStringData data = new UIStringData();
                    data.ID = Convert.ToInt32(reader["ID"]);
                    data.Content = reader["Content"] ?? string.Empty;
                    m_mapDatas[data.ID] = data;
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Reads the table again, for the language now chosen.
        /// </summary>
        public void ReInit()
        {
            _Init();
        }

        /// <summary>
        /// False, and data left as it was, for an id the table does not hold.
        /// </summary>
        public bool GetData(int id, ref UIStringData data)
        {
            UIStringData found;
            if (m_mapDatas.TryGetValue(id, out found))
            {
                data = found;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null for an id the table does not hold.
        /// </summary>
        public UIStringData GetData(int id)
        {
            UIStringData data;
            m_mapDatas.TryGetValue(id, out data);
            return data;
        }

        /// <summary>
        /// The text of an id; empty for an id the table does not hold.
        /// </summary>
        public string GetString(int id)
        {
            UIStringData data = GetData(id);
            return data != null ? data.Content : string.Empty;
        }

        public void Dispose()
        {
            m_mapDatas.Clear();
        }
    }
}
