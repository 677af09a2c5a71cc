/*
 * Reads the show records once, in the constructor, into a table keyed by attribute type and kind
 * of change together, and GetData looks up that pair or gives null. _LoadXml is shared with
 * AttributeModifierDataMgr. It logs and returns null when the config stream is missing, and both
 * constructors then leave their tables empty. Dispose empties the table, and nothing reloads it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;
using cybeZo.Helper;
using galvaTra.DataComponet;

namespace selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow
{
    /// <summary>
    /// The attribute show table (configs/AttributeShowData): a RECORD per attribute and kind of
    /// change (AttrType, ModifyType) with its ChineseName, Icon and IsPrecent (0/1).
    /// </summary>
    public class AttributeShowManager : TSingleton<AttributeShowManager>, IDisposable
    {
        private Dictionary<long, AttributeShowData> m_datas = new Dictionary<long, AttributeShowData>();

        public AttributeShowManager()
        {
            XmlDocument doc = _LoadXml("configs/AttributeShowData");
            if (doc == null)
                return;
            foreach (XmlNode node in doc.SelectNodes("RECORDS/RECORD"))
            {
                AttributeShowData data = new AttributeShowData();
                data.AttrType = (int)XMLDataHelper.Parse(node, "AttrType", 0);
                data.ModifyType = (AttributeModifierData.MODIFIER_MODIFY_TYPE)(int)XMLDataHelper.Parse(node, "ModifyType", 0);
                data.ChineseName = (string)XMLDataHelper.Parse(node, "ChineseName", string.Empty);
                data.Icon = (string)XMLDataHelper.Parse(node, "Icon", string.Empty);
                // Any nonzero number counts as true, not only 1.
                data.IsPrecent = (int)XMLDataHelper.Parse(node, "IsPrecent", 0) != 0;
                // When two records share an attribute type and kind, the later one wins.
                m_datas[_Key(data.AttrType, data.ModifyType)] = data;
            }
        }

        /// <summary>The show data of the attribute for that kind of change, null when none.</summary>
        public AttributeShowData GetData(int attrType, AttributeModifierData.MODIFIER_MODIFY_TYPE modifyType)
        {
            AttributeShowData data;
            return m_datas.TryGetValue(_Key(attrType, modifyType), out data) ? data : null;
        }

        public void Dispose()
        {
            m_datas.Clear();
        }

        private static long _Key(int attrType, AttributeModifierData.MODIFIER_MODIFY_TYPE modifyType)
        {
            // The attribute type sits above the low 8 bits and the kind of change fills them. For
            // example, attrType 3 with kind 2 gives (3 << 8) | 2 = 770. Keys stay distinct only
            // while kind values lie in 0..255, and the long keeps large attribute types from
            // overflowing the shift.
            return ((long)attrType << 8) | (long)(int)modifyType;
        }

        internal static XmlDocument _LoadXml(string file)
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream(file);
            if (memStream == null)
            {
                UnityEngine.Debug.LogError(file + " not found");
                return null;
            }
            XmlDocument doc = new XmlDocument();
            // Malformed XML makes Load throw, and nothing here catches it, so the exception leaves
            // the constructor.
            doc.Load(memStream);
            return doc;
        }
    }
}
