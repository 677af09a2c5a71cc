using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;
using galvaTra.DataComponet;

namespace selneRo.Project.Assets.Scripts.Prop.GameProp
{
    /// <summary>
    /// The attribute modifiers items carry (inscriptions, equipment), by id, from the table
    /// "configs/AttributeModifierData".
    /// </summary>
    public class AttributeModifierDataMgr : TSingleton<AttributeModifierDataMgr>, IDisposable
    {
        private Dictionary<int, AttributeModifierData> m_datas = new Dictionary<int, AttributeModifierData>();

        public AttributeModifierDataMgr()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/AttributeModifierData");
            if (memStream == null)
            {
                Debug.LogError("AttributeModifierDataMgr: configs/AttributeModifierData not found");
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(memStream);
            XmlNodeList nodes = doc.SelectNodes("RECORDS/RECORD");
            foreach (XmlNode node in nodes)
            {
                AttributeModifierData data = new AttributeModifierData();
                if (data.LoadFromXMLNode(node))
                {
                    m_datas[data.ID] = data;
                }
            }
        }

        /// <summary>The modifier with the id, null when the table has none.</summary>
        public AttributeModifierData GetData(int id)
        {
            AttributeModifierData data;
            return m_datas.TryGetValue(id, out data) ? data : null;
        }

        public void Dispose()
        {
            m_datas.Clear();
        }
    }
}
