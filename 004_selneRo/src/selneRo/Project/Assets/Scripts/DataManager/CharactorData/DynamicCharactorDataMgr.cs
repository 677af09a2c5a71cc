/*
 * Holds the static data of each role id, built from configs/DynamicCharactorData on the first
 * GetData call or on ReInit. Each record's ID creates the data object, and DataHelper.InitFromXML
 * fills it from the same node.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace selneRo.Project.Assets.Scripts.DataManager.CharactorData
{
    /// <summary>
    /// The static data of every unit type (heroes, soldiers, towers…) from configs/DynamicCharactorData,
    /// read on first use.
    /// </summary>
    public class DynamicCharactorDataMgr : TSingleton<DynamicCharactorDataMgr>, IDisposable
    {
        /// <summary>
        /// Null means not loaded. GetData loads it, and Dispose sets it back to null.
        /// </summary>
        private Dictionary<int, DynamicCharactor.DynamicCharactorData> m_Datas = null;

        public static DynamicCharactorDataMgr Instance
        {
            get { return GetInstance(); }
        }

        public DynamicCharactor.DynamicCharactorData GetData(int roleID)
        {
            if (m_Datas == null)
                _Load();
            DynamicCharactor.DynamicCharactorData data;
            // Null for a role id the table lacks.
            return m_Datas.TryGetValue(roleID, out data) ? data : null;
        }

        public void ReInit()
        {
            // Dispose followed by an immediate load, so the table is read now rather than on the
            // next lookup.
            Dispose();
            _Load();
        }

        private void _Load()
        {
            // Created before the file check, so with a missing file every lookup returns null and
            // the file isn't retried.
            m_Datas = new Dictionary<int, DynamicCharactor.DynamicCharactorData>();
            System.IO.MemoryStream stream = FS.Loadconfigs_MemoryStream("configs/DynamicCharactorData");
            if (stream == null)
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlNode node in doc.GetElementsByTagName("RECORD"))
            {
                XmlAttribute id = node.Attributes["ID"];
                if (id == null)
                    continue;
                DynamicCharactor.DynamicCharactorData data = new DynamicCharactor.DynamicCharactorData(Convert.ToInt32(id.Value));
                // Records that InitFromXML rejects are dropped. For a repeated RoleID, the first
                // record kept wins, unlike the other tables here, where the last one does.
                if (DataHelper.InitFromXML(data, node) && !m_Datas.ContainsKey(data.RoleID))
                    m_Datas.Add(data.RoleID, data);
            }
        }

        public void Dispose()
        {
            m_Datas = null;
        }
    }
}
