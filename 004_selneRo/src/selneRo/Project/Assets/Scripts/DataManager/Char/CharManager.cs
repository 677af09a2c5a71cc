/*
 * Reads the head-icon table into ChatIconDic, keyed by ID, when the singleton is built and again
 * on ReInit.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager.Char
{
    /// <summary>
    /// The head icons players pick from, configs/CharData (RECORD ID, Icon), by id.
    /// </summary>
    public class CharManager : TSingleton<CharManager>, IDisposable
    {
        public Dictionary<int, CharData> ChatIconDic = new Dictionary<int, CharData>();

        public CharManager()
        {
            _Init();
        }

        /// <summary>
        /// Reads the table again, e.g. after a hot update changed it.
        /// </summary>
        public void ReInit()
        {
            // Clearing first drops ids that left the table; _Init alone would only add or
            // overwrite entries.
            ChatIconDic.Clear();
            _Init();
        }

        private void _Init()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/CharData");
            if (memStream == null)
            {
                // A missing file leaves the dictionary empty and logs nothing.
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "RECORD"))
                {
                    CharData data = new CharData();
                    // A record without an ID converts to 0, and a repeated ID keeps the last
                    // record.
                    data.id = Convert.ToInt32(reader["ID"]);
                    data.icon = reader["Icon"] ?? string.Empty;
                    ChatIconDic[data.id] = data;
                }
            }
            reader.Close();
        }

        public void Dispose()
        {
            // After this, only ReInit fills the dictionary again.
            ChatIconDic.Clear();
        }
    }
}
