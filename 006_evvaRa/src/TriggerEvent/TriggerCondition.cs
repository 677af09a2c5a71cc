/*
 * Builds a three-level condition tree from XML: a TriggerConditionGroup holds TriggerConditions,
 * and each TriggerCondition holds TriggerConditionData entries. Every level carries an operation
 * or compare type, a description and its own LoadFromXML. Each LoadFromXML reads its own fields
 * from the node, clears its list, then creates one child per XML child node, so loading again
 * replaces the children instead of appending. Dispose on a group disposes each condition, clearing
 * its data list, before clearing the group's own list. These classes only store the operation and
 * compare types; nothing here evaluates them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo.Helper;

namespace evvaRa.TriggerEvent
{
    /// <summary>
    /// One comparison: a source given by a type and an integer, a target given the same way, and
    /// how the two are compared, plus a description and a log flag.
    /// </summary>
    [System.Serializable]
    public class TriggerConditionData
    {
        /// <summary>
        /// 源类型
        /// </summary>
        [SerializeField]
        private TriggerDefine.TriggerConditionSourceType m_eSourceType = TriggerDefine.TriggerConditionSourceType.CondSrcType_None;
      
        public TriggerDefine.TriggerConditionSourceType SourceType
        {
            set { m_eSourceType = value; }
            get { return m_eSourceType; }
        }
        /// <summary>
        /// 源参数
        /// </summary>
        [SerializeField]
        private int m_iSourceValue = 0;

        public int SourceValue
        {
            set { m_iSourceValue = value; }
            get { return m_iSourceValue; }
        }

        /// <summary>
        /// 目标类型
        /// </summary>
        [SerializeField]
        private TriggerDefine.TriggerConditionTargetType m_eTargetType = TriggerDefine.TriggerConditionTargetType.CondTargetType_Value;
        public TriggerDefine.TriggerConditionTargetType TargetType
        {
            set { m_eTargetType = value; }
            get { return m_eTargetType; }
        }

        /// <summary>
        /// 目标参数
        /// </summary>
        [SerializeField]
        private int m_iTargetValue = 0;

        public int TargetValue
        {
            set { m_iTargetValue = value; }
            get { return m_iTargetValue; }
        }

        /// <summary>
        /// 比较方式
        /// </summary>
        [SerializeField]
        private TriggerDefine.TriggerConditionCompareType m_eCompareType = TriggerDefine.TriggerConditionCompareType.TriggerCondCmp_Equal;
        public TriggerDefine.TriggerConditionCompareType CompareType
        {
            set { m_eCompareType = value; }
            get { return m_eCompareType; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [SerializeField]
        private string m_strDes = string.Empty;
        public string Description
        {
            set { m_strDes = value; }
            get { return m_strDes; }
        }

        /// <summary>
        /// Log
        /// </summary>
        [SerializeField]
        private bool m_bLog = false;
        public bool IsLog
        {
            set { m_bLog = value; }
            get { return m_bLog; }
        }

        public TriggerConditionData()
        {

        }

        /// <summary>
        /// Returns false only for a null node, leaving the fields unchanged. Each int is cast to
        /// its enum without a range check, and IsLog becomes true only for a stored 1.
        /// </summary>
        public bool LoadFromXML(XmlNode node)
        {
            if (null == node)
            {
                return false;
            }

            m_eSourceType = (TriggerDefine.TriggerConditionSourceType)(int)XMLDataHelper.Parse(node, "SourceType", 0);
            m_iSourceValue = (int)XMLDataHelper.Parse(node, "SourceValue", 0);
            m_eTargetType = (TriggerDefine.TriggerConditionTargetType)(int)XMLDataHelper.Parse(node, "TargetType", 0);
            m_iTargetValue = (int)XMLDataHelper.Parse(node, "TargetValue", 0);
            m_eCompareType = (TriggerDefine.TriggerConditionCompareType)(int)XMLDataHelper.Parse(node, "CompareType", 0);
            m_strDes = (string)XMLDataHelper.Parse(node, "Des", string.Empty);
            m_bLog = (int)XMLDataHelper.Parse(node, "IsLog", 0) == 1 ? true : false;

            return true;
        }

    }

    /// <summary>
    /// One list of comparisons joined by an operation type, plus a description.
    /// </summary>
    [System.Serializable]
    public class TriggerCondition : IDisposable
    {
        /// <summary>
        /// 操作类型(AND,OR,XOR...)
        /// </summary>
        [SerializeField]
        private TriggerDefine.TriggerConditionOprationType m_eOperationType = TriggerDefine.TriggerConditionOprationType.TriggerCondOpType_And;
        public TriggerDefine.TriggerConditionOprationType OperationType
        {
            set { m_eOperationType = value; }
            get { return m_eOperationType; }
        }

        /// <summary>
        /// Serialized but hidden from the Inspector. Datas hands out this list itself, so edits
        /// made through it change the condition.
        /// </summary>
        [SerializeField]
        [HideInInspector()]
        private List<TriggerConditionData> m_listConditionData = new List<TriggerConditionData>();
        public List<TriggerConditionData> Datas
        {
            get { return m_listConditionData; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [SerializeField]
        private string m_strDes = string.Empty;
        public string Description
        {
            set { m_strDes = value; }
            get { return m_strDes; }
        }

        public TriggerCondition()
        {

        }
        /// <summary>
        /// TriggerConditionData is not IDisposable, so clearing the list is all there is to do.
        /// </summary>
        public void Dispose()
        {
            m_listConditionData.Clear();
        }

        public bool LoadFromXML(XmlNode node)
        {
            if (null == node)
            {
                return false;
            }

            m_eOperationType = (TriggerDefine.TriggerConditionOprationType)(int)XMLDataHelper.Parse(node, "OpType", 0);
            m_strDes = (string)XMLDataHelper.Parse(node, "Des", string.Empty);

            // Cleared before reading, so a second load replaces the entries instead of appending
            // to them.
            m_listConditionData.Clear();
            XmlNodeList lstNodes = node.ChildNodes;
            // Every child node, whatever its node type, gets a TriggerConditionData. That
            // LoadFromXML returns false only for null, and ChildNodes yields no nulls, so each
            // child that loads without an exception is added, in document order.
            for (int i = 0; i < lstNodes.Count; ++i)
            {
                TriggerConditionData data = new TriggerConditionData();
                if (data.LoadFromXML(lstNodes[i]))
                {
                    m_listConditionData.Add(data);
                }
            }

            return true;
        }
    }

    /// <summary>
    /// The top level: a list of TriggerConditions joined by an operation type, plus a description.
    /// </summary>
    [System.Serializable]
    public class TriggerConditionGroup : IDisposable
    {
        /// <summary>
        /// 操作类型(AND,OR,XOR...)
        /// </summary>
        [SerializeField]
        private TriggerDefine.TriggerConditionOprationType m_eOperationType = TriggerDefine.TriggerConditionOprationType.TriggerCondOpType_And;
        public TriggerDefine.TriggerConditionOprationType OperationType
        {
            set { m_eOperationType = value; }
            get { return m_eOperationType; }
        }

        [SerializeField]
        [HideInInspector()]
        private List<TriggerCondition> m_listConditions = new List<TriggerCondition>();
        public List<TriggerCondition> Conditions
        {
            get { return m_listConditions; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [SerializeField]
        private string m_strDes = string.Empty;
        public string Description
        {
            set { m_strDes = value; }
            get { return m_strDes; }
        }

        public TriggerConditionGroup()
        {

        }
        /// <summary>
        /// Disposes each condition first, clearing its data list, then empties this list.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < m_listConditions.Count; ++i)
            {
                m_listConditions[i].Dispose();
            }
            m_listConditions.Clear();
        }

        public bool LoadFromXML(XmlNode node)
        {
            if (null == node)
            {
                return false;
            }

            m_eOperationType = (TriggerDefine.TriggerConditionOprationType)(int)XMLDataHelper.Parse(node, "OpType", 0);
            m_strDes = (string)XMLDataHelper.Parse(node, "Des", string.Empty);
            // Cleared first, as in TriggerCondition, so reloading replaces the conditions.
            m_listConditions.Clear();
            XmlNodeList lstNodes = node.ChildNodes;
            // Each child node becomes a TriggerCondition, which reads its own child nodes as
            // TriggerConditionData, so the XML nests three levels: group, condition, data.
            for (int i = 0; i < lstNodes.Count; ++i)
            {
                TriggerCondition data = new TriggerCondition();
                if (data.LoadFromXML(lstNodes[i]))
                {
                    m_listConditions.Add(data);
                }
            }

            return true;
        }

    }
}
