/*
 * Reads the error table into a map keyed by code when the singleton is built; GetData then looks
 * codes up in it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager.Error
{
    /// <summary>
    /// The error texts of configs/ErrorData (RECORD ID, Desc), loaded when first used.
    /// </summary>
    public class ErrorManager : TSingleton<ErrorManager>, IDisposable
    {
        private Dictionary<int, ErrorData> m_mapDatas = new Dictionary<int, ErrorData>();

        public ErrorManager()
        {
            _Init();
        }

        private void _Init()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/ErrorData");
            if (memStream == null)
            {
                // With a missing file, the map stays empty and every lookup fails.
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "RECORD"))
                {
                    ErrorData data = new ErrorData();
                    // A record without an ID is stored as code 0. A repeated code keeps the last
                    // description, and a missing Desc becomes an empty string.
                    data.ErrorCode = Convert.ToInt32(reader["ID"]);
                    data.ErrorDesc = reader["Desc"] ?? string.Empty;
                    m_mapDatas[data.ErrorCode] = data;
                }
            }
            reader.Close();
        }

        /// <summary>
        /// False, and data null, for a code the table does not hold.
        /// </summary>
        public bool GetData(int errorCode, out ErrorData data)
        {
            return m_mapDatas.TryGetValue(errorCode, out data);
        }

        public void Dispose()
        {
            // Only the constructor reads the table, so the map is never refilled after this.
            m_mapDatas.Clear();
        }
    }
}
