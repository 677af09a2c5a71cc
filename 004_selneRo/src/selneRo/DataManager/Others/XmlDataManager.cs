/*
 * Every public lookup goes through _GetTable. On the first request for a file, it registers an
 * empty dictionary and fills it through _LoadXml and _LoadRows, where XmlDataCreator picks the row
 * type and each row's MainKey becomes its key. Later lookups reuse that dictionary until ReInit or
 * Dispose clears the cache. The cast to T filters rows of another type: they count as missing or
 * are skipped.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;
using selneRo.Generic.Assets.Scripts.Utility;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.DataManager.Others
{
    /// <summary>
    /// The language tables (configs/&lt;lang&gt;/&lt;name&gt;_&lt;lang&gt;), each read the first time it is
    /// asked for and kept by row key. LoadingTips also takes the rows of the channel's own file
    /// over its base rows.
    /// </summary>
    public class XmlDataManager : TSingleton<XmlDataManager>, IDisposable
    {
        private Dictionary<XmlFileName, Dictionary<int, XmlData>> mXmlDataDic = new Dictionary<XmlFileName, Dictionary<int, XmlData>>();

        /// <summary>
        /// Forgets every table, so the next request reads the (updated) files again.
        /// </summary>
        public void ReInit()
        {
            mXmlDataDic.Clear();
        }

        public T GetXmlData<T>(XmlFileName fileName, int key) where T : XmlData
        {
            XmlData data;
            if (_GetTable(fileName).TryGetValue(key, out data))
            {
                // as T gives null when the stored row is not a T, so a wrong type looks the same
                // as a missing key.
                return data as T;
            }
            return null;
        }

        public T GetXmlDataByFunc<T>(XmlFileName fileName, Predicate<T> match) where T : XmlData
        {
            // Dictionary enumeration order is not key order, so with several matches the one
            // returned is not fixed by key.
            foreach (XmlData data in _GetTable(fileName).Values)
            {
                T item = data as T;
                if (item != null && match(item))
                {
                    return item;
                }
            }
            return null;
        }

        public List<T> GetDataListByFunc<T>(XmlFileName fileName, Predicate<T> match) where T : XmlData
        {
            // Always returns a list, empty when nothing matches or the file gave no rows.
            List<T> list = new List<T>();
            foreach (XmlData data in _GetTable(fileName).Values)
            {
                T item = data as T;
                if (item != null && match(item))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        private Dictionary<int, XmlData> _GetTable(XmlFileName fileName)
        {
            Dictionary<int, XmlData> table;
            if (!mXmlDataDic.TryGetValue(fileName, out table))
            {
                table = new Dictionary<int, XmlData>();
                // The table is registered before loading, so a file that yields no rows stays an
                // empty table and is not read again until ReInit or Dispose.
                mXmlDataDic.Add(fileName, table);
                _LoadXml(fileName, table);
            }
            return table;
        }

        private void _LoadXml(XmlFileName fileName, Dictionary<int, XmlData> table)
        {
            string language = TSingleton<LanguageManager>.GetInstance().GetCurLanguageName();
            // With language name L and table AccumulateAward the path is
            // configs/L/AccumulateAward_L; the enum name gives the middle part.
            string path = "configs/" + language + "/" + fileName + "_" + language;
            _LoadRows(fileName, AssetFileReader.LoadConfigXmlNodeList(path, "xml"), table);

            if (fileName == XmlFileName.LoadingTips)
            {
                string channelPath = path + "_" + TSingleton<LanguageManager>.GetInstance().ChannelId;
                // Channel rows go into the same table after the base rows, so a channel row
                // replaces a base row with the same key.
                _LoadRows(fileName, AssetFileReader.LoadConfigXmlNodeList(channelPath, "xml"), table);
            }
        }

        /// <summary>
        /// A row that makes no data object or does not parse is skipped; a repeated key keeps
        /// the last row.
        /// </summary>
        private static void _LoadRows(XmlFileName fileName, XmlNodeList records, Dictionary<int, XmlData> table)
        {
            // A null node list adds no rows.
            if (records == null)
            {
                return;
            }
            // The rows are the children of the first node in the list.
            XmlNodeList nodeList = records[0].ChildNodes;
            for (int i = 0; i < nodeList.Count; ++i)
            {
                XmlData itemData = XmlDataCreator.CreateXmlData(fileName);
                // A file with no row type in XmlDataCreator, or a row that LoadFromXMLNode
                // rejects, adds nothing.
                if (itemData == null || !itemData.LoadFromXMLNode(nodeList[i]))
                {
                    continue;
                }
                // Indexer assignment rather than Add, so a repeated MainKey replaces the earlier
                // row instead of throwing.
                table[itemData.MainKey] = itemData;
            }
        }

        public void Dispose()
        {
            // Empties the cache the same way ReInit does, so a later request reads the file again.
            mXmlDataDic.Clear();
        }
    }
}
