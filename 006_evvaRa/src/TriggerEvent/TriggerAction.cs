/*
 * TriggerAction holds one action of a trigger in Unity-serialized fields with public accessors:
 * whom it targets, what kind of action it is, one integer parameter and a note. LoadFromXML
 * overwrites all four from a node's TargetType, ActionType, Param and Des fields.
 */
using UnityEngine;
using System.Xml;
using cybeZo.Helper;

namespace evvaRa.TriggerEvent
{
    [System.Serializable]
    public class TriggerAction
    {
        /// <summary>
        /// 控制目标
        /// </summary>
        [SerializeField]
        private TriggerDefine.TriggerActionTargetType m_eTargetType = TriggerDefine.TriggerActionTargetType.TriggerAcTarType_None;
        public TriggerDefine.TriggerActionTargetType TargetType
        {
            set { m_eTargetType = value; }
            get { return m_eTargetType; }
        }
        
        /// <summary>
        /// 行为类型
        /// </summary>
        [SerializeField]
        private TriggerDefine.TriggerActionType m_eActionType = TriggerDefine.TriggerActionType.TriggerAction_None;
        public TriggerDefine.TriggerActionType ActionType
        {
            set { m_eActionType = value; }
            get { return m_eActionType; }
        }

        /// <summary>
        /// 行为参数
        /// </summary>
        [SerializeField]
        private int m_iActionParam = 0;
        public int ActionParam
        {
            set { m_iActionParam = value; }
            get { return m_iActionParam; }
        }

        /// <summary>
        /// 备注描述
        /// </summary>
        [SerializeField]
        private string m_strDes = string.Empty;
        public string Description
        {
            set { m_strDes = value; }
            get { return m_strDes; }
        }
                
        public TriggerAction()
        {

        }

        /// <summary>
        /// Returns false only for a null node, leaving the fields unchanged; otherwise it always
        /// returns true. The ints are cast to the enums without a range check, so an unlisted
        /// number is kept as an unnamed enum value.
        /// </summary>
        public bool LoadFromXML(XmlNode node)
        {
            if (null == node)
            {
                return false;
            }

            m_eTargetType = (TriggerDefine.TriggerActionTargetType)(int)XMLDataHelper.Parse(node, "TargetType", 0);
            m_eActionType = (TriggerDefine.TriggerActionType)(int)XMLDataHelper.Parse(node, "ActionType", 0);
            m_iActionParam = (int)XMLDataHelper.Parse(node, "Param", 0);
            m_strDes = (string)XMLDataHelper.Parse(node, "Des", string.Empty);

            return true;
        }

    }
}
