/*
 * Reads every modifier record once, in the constructor, into a table keyed by ID, and GetData
 * gives the record for an ID or null. A record whose LoadFromXMLNode fails is skipped, and a later
 * record with the same ID replaces an earlier one. A missing config file leaves the table empty,
 * and Dispose empties it as well.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;
using galvaTra.DataComponet;

namespace selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow
{
    /// <summary>
    /// The attribute modifier table (configs/AttributeModifierData) by id: what a gem or a prop
    /// changes (BasicAttrType, BasicAttrRoleType, BasicAttrRoleTypeValue, BasicAttrEffectType,
    /// BasicAttrEffectValue).
    /// </summary>
    public class AttributeModifierDataMgr : TSingleton<AttributeModifierDataMgr>, IDisposable
    {
        private Dictionary<int, AttributeModifierData> m_datas = new Dictionary<int, AttributeModifierData>();

        public AttributeModifierDataMgr()
        {
            // The loader is AttributeShowManager's, which logs an error and returns null when the
            // config stream is missing.
            XmlDocument doc = AttributeShowManager._LoadXml("configs/AttributeModifierData");
            if (doc == null)
                return;
            foreach (XmlNode node in doc.SelectNodes("RECORDS/RECORD"))
            {
                AttributeModifierData data = new AttributeModifierData();
                if (data.LoadFromXMLNode(node))
                    m_datas[data.ID] = data;
            }
        }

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
