using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;
using galvaTra.DataComponet;

namespace selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow
{
    /// <summary>
    /// How each attribute (an EACTORDATA id) is shown for a kind of change, from the table
    /// "configs/AttributeShowData" (AttrType, ModifyType, ChineseName, Icon, IsPrecent).
    /// </summary>
    public class AttributeShowManager : TSingleton<AttributeShowManager>, IDisposable
    {
        private Dictionary<long, AttributeShowData> m_datas = new Dictionary<long, AttributeShowData>();

        public AttributeShowManager()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/AttributeShowData");
            if (memStream == null)
            {
                Debug.LogError("AttributeShowManager: configs/AttributeShowData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    AttributeShowData data = new AttributeShowData();
                    data.ChineseName = reader["ChineseName"] ?? string.Empty;
                    data.Icon = reader["Icon"] ?? string.Empty;
                    data.IsPrecent = reader["IsPrecent"] == "1";
                    int attrType = Convert.ToInt32(reader["AttrType"]);
                    int modifyType = Convert.ToInt32(reader["ModifyType"]);
                    m_datas[_Key(attrType, modifyType)] = data;
                }
            }
            reader.Close();
        }

        /// <summary>How the attribute is shown for that kind of change, null when the table has no row.</summary>
        public AttributeShowData GetData(int attrType, AttributeModifierData.MODIFIER_MODIFY_TYPE modifyType)
        {
            AttributeShowData data;
            return m_datas.TryGetValue(_Key(attrType, (int)modifyType), out data) ? data : null;
        }

        private static long _Key(int attrType, int modifyType)
        {
            return ((long)attrType << 8) | (uint)modifyType;
        }

        public void Dispose()
        {
            m_datas.Clear();
        }
    }
}
