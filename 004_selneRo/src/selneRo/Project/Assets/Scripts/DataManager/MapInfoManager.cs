/*
 * Reads every RECORD of configs/MapInfo on the first GetMapInfo call and keys each row's MapHeight
 * by its ID attribute. A null dictionary means the table has not been read yet. Dispose puts it
 * back to null, so the next lookup reads the file again.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The size of every map from configs/MapInfo, read on first use.
    /// </summary>
    public class MapInfoManager : TSingleton<MapInfoManager>, IDisposable
    {
        private Dictionary<int, MapInfo> m_MapInfos = null;

        public bool GetMapInfo(int mapID, out MapInfo info)
        {
            // A missing configs file still leaves an empty, non-null dictionary, so the file is
            // not read again and every lookup returns false.
            if (m_MapInfos == null)
                _Load();
            return m_MapInfos.TryGetValue(mapID, out info);
        }

        private void _Load()
        {
            m_MapInfos = new Dictionary<int, MapInfo>();
            System.IO.MemoryStream stream = FS.Loadconfigs_MemoryStream("configs/MapInfo");
            if (stream == null)
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlNode node in doc.GetElementsByTagName("RECORD"))
            {
                XmlAttribute id = node.Attributes["ID"];
                if (id == null)
                    continue;
                MapInfo info = new MapInfo();
                info.iMapHeight = _Int(node, "MapHeight");
                // A repeated ID keeps the later row. A non-numeric ID or MapHeight makes
                // Convert.ToInt32 throw.
                m_MapInfos[Convert.ToInt32(id.Value)] = info;
            }
        }

        private static int _Int(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes[name];
            return attr == null || attr.Value == string.Empty ? 0 : Convert.ToInt32(attr.Value);
        }

        public void Dispose()
        {
            m_MapInfos = null;
        }
    }
}
