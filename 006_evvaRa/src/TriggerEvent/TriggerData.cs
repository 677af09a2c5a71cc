/*
 * Holds trigger definitions loaded from XML and kept in a Unity ScriptableObject asset.
 * TriggerDataObject.LoadFromXML parses a TextAsset, takes the first Triggers element, and creates
 * one TriggerData per child that has an ID attribute. The ID is set by the TriggerData
 * constructor, and LoadFromXMLNode then fills in the other fields, the optional condition group,
 * the actions and the integer params from that node. Lookups are by ID (a linear search) or by
 * list position, and PathList reorders the list by ID.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo.Helper;

namespace evvaRa.TriggerEvent
{
#region TriggerData
	/// <summary>
	/// Marked serializable so that Unity stores the [SerializeField] fields below inside the
	/// TriggerDataObject asset that holds the list.
	/// </summary>
	[Serializable]
	public class TriggerData : IDisposable       // 触发器 结构
	{
		[SerializeField] private int			m_iID						= 0;        			// ID
		[SerializeField] private int			m_iTriggerType				= 0;					// 触发生存周期类型[0-天赋类型生存周期;  1-天赋系统基于文本配表]
		[SerializeField] private bool			m_bInfinite					= false; 				// 是否永久存在
		[SerializeField] private float			m_fLastedTime				= 1.0f;					// 持续时间
		[SerializeField] private TriggerDefine.TriggerDestroyType				m_eDestroyType				= TriggerDefine.TriggerDestroyType.TriggerDestroy_None;					// 生命周期结束类型
		[SerializeField] private TriggerDefine.TriggerEvent					m_eTriggerEvent				= TriggerDefine.TriggerEvent.TriggerEvent_None;							// 事件触发时间
		[SerializeField] private TriggerConditionGroup		m_groupCondition			= null;					// 条件组信息
		[HideInInspector][SerializeField] private List<TriggerAction>		m_listAction				= new List<TriggerAction>();			// 动作列表
		[HideInInspector][SerializeField] private List<int>				m_listParams				= new List<int>();							// 外部静态参数[用于时间的传递]
		[SerializeField] private string			m_strDes					= string.Empty;
		
		/// <summary>
		/// Callers use the public constructor. ID has no setter, so it can only be fixed there.
		/// </summary>
		protected TriggerData()
		{

		}
		public TriggerData(int ID)
		: this()
		{
			m_iID = ID;
		}
		/// <summary>
		/// Only the condition group is released and set to null. Actions and Params stay filled, so
		/// a disposed instance still exposes them.
		/// </summary>
		public void Dispose()
		{
            if (m_groupCondition != null)
            {
                m_groupCondition.Dispose();
                m_groupCondition = null;
            }
		}
		/// <summary>
		/// Returns false only for a null node; any non-null node gives true. ID is not read here
		/// because the caller has already passed it to the constructor. Each value is read through
		/// XMLDataHelper.Parse with the fallback shown as its third argument.
		/// </summary>
		public bool LoadFromXMLNode(XmlNode node)		// 载入Node
		{
			if (node == null)
				return false;
				
            m_iTriggerType = (int)XMLDataHelper.Parse(node, "TriggerType", 0);
			m_eTriggerEvent = (TriggerDefine.TriggerEvent)(int)XMLDataHelper.Parse(node, "TriggerEvent", 0);
            // Only the exact value 1 sets Infinite. Any other number, such as 0 or 2, leaves it
            // false.
            m_bInfinite = ((int)XMLDataHelper.Parse(node, "Infinite", 0) == 1);
            m_fLastedTime = (float)XMLDataHelper.Parse(node, "LastedTime", 0.0f);
            // The integer is cast straight to the enum with no range check: 1 gives ETDT_ONCE, and
            // a number with no named member is kept as an unnamed enum value.
            m_eDestroyType = (TriggerDefine.TriggerDestroyType)(int)XMLDataHelper.Parse(node, "DestroyType", 0);
            m_strDes = (string)XMLDataHelper.Parse(node, "Des", string.Empty);

            // When there is no ConditionsGroup child, the current group reference is left as it
            // is, which is null for a freshly constructed instance.
            XmlElement element = node["ConditionsGroup"];
            if (element != null)
            {
                m_groupCondition = new TriggerConditionGroup();
                m_groupCondition.LoadFromXML(element);
            }

            // The list is cleared first, so loading into the same instance again replaces the
            // actions instead of appending to them.
            m_listAction.Clear();
            XmlElement elementTrigger = node["Actions"];
            if (elementTrigger != null)
            {
                XmlNodeList lsitNodes = elementTrigger.ChildNodes;
                for (int i = 0; i < lsitNodes.Count; ++i)
                {
                    TriggerAction action = new TriggerAction();
                    // An action whose own LoadFromXML returns false is dropped, so Actions can
                    // hold fewer entries than Actions has child nodes.
                    if (action.LoadFromXML(lsitNodes[i]))
                        m_listAction.Add(action);
                }
            }
            // Params keep document order, and each child adds exactly one entry. For example,
            // children with Value 5 and Value 8 give [5, 8].
            m_listParams.Clear();
            XmlElement elementParams = node["Params"];
            if (elementParams != null)
            {
                XmlNodeList lsitNodes = elementParams.ChildNodes;
                for (int i = 0; i < lsitNodes.Count; ++i)
                {
                    int iV = (int)XMLDataHelper.Parse(lsitNodes[i], "Value", 0);
                    m_listParams.Add(iV);
                }
            }
			return true;
		}

		public int ID																	// ID
		{
			get
			{
				return m_iID;
			}
		}
		public int TriggerType															// TriggerType
		{
			get
			{
				return m_iTriggerType;
			}
            set
            {
                m_iTriggerType = value;
            }
		}
        public bool Infinite															// Infinite
        {
            get
            {
                return m_bInfinite;
            }
            set
            {
                m_bInfinite = value;
            }
        }
        public float LastedTime															// LastedTime
        {
            get
            {
                return m_fLastedTime;
            }
            set
            {
                m_fLastedTime = value;
            }
        }
        public TriggerDefine.TriggerDestroyType DestroyType																// DestroyType
        {
            get
            {
                return m_eDestroyType;
            }
            set
            {
                m_eDestroyType = value;
            }
        }
        public TriggerDefine.TriggerEvent TriggerEvent																	// TriggerEvent
        {
            get
            {
                return m_eTriggerEvent;
            }
            set
            {
                m_eTriggerEvent = value;
            }
        }
        public TriggerConditionGroup ConditionGroup													// 条件组信息
        {
            get
            {
                return m_groupCondition;
            }
            set
            {
                m_groupCondition = value;
            }
        }
        /// <summary>
        /// Returns the stored list itself, so adding or removing through this property changes the
        /// trigger's data.
        /// </summary>
        public List<TriggerAction> Actions												// 动作列表
        {
            get
            {
                return m_listAction;
            }
        }	
        public List<int> Params															// 外部静态参数
        {
            get
            {
                return m_listParams;
            }
        }
        public string Description														// 描述
        {
            get
            {
                return m_strDes;
            }
            set
            {
                m_strDes = value;
            }
        }
        
	}
	/// <summary>
	/// Asset that holds every loaded TriggerData. LoadFromXML fills it, and lookups go through
	/// GetData or GetDataByIndex.
	/// </summary>
	public class TriggerDataObject : ScriptableObject
	{
		[HideInInspector][SerializeField]  List<TriggerData> m_listDatas = new List<TriggerData>();
		public TriggerDataObject()
        {

        }
		public int DataCount
		{
			get
			{
				return m_listDatas.Count;
			}
		}

        /// <summary>
        /// Linear search that returns null when no entry has this ID. With duplicate IDs, the first
        /// one in list order is returned.
        /// </summary>
        public TriggerData GetData(int ID)	
        {
            return m_listDatas.Find(delegate(TriggerData data)
            {
                    return data.ID == ID;
            });
        }
        public TriggerData GetDataByIndex(int index)										// 得到一条数据
        {
            // An index at or past Count gives null instead of an exception.
            if (index >= m_listDatas.Count)
                return null;
            return m_listDatas[index];
        }

        /// <summary>
        /// Sorts in place by ascending ID. List.Sort is not stable, so entries that share an ID may
        /// swap places, which changes which one GetData returns.
        /// </summary>
        public void PathList()												// 对数据进行排序
        {
            m_listDatas.Sort(delegate(TriggerData d1, TriggerData d2)
            {
				return d1.ID.CompareTo(d2.ID);
            });
        }
        public void ClearListData()														// 清除List数据
        {
            if (m_listDatas != null)
                m_listDatas.Clear();
        }
        
		/// <summary>
		/// New entries are appended to whatever the list already holds, so call ClearListData first
		/// to replace the data. Returns false when the bytes are not well-formed XML or when no
		/// Triggers element is found.
		/// </summary>
		public bool LoadFromXML(TextAsset file)
		{
			if(null == file)
				return false;

            System.IO.MemoryStream stream = new System.IO.MemoryStream(file.bytes);
            if (stream != null)
            {
                XmlDocument dcm = new XmlDocument();
                XmlReader reader = XmlReader.Create(stream);
                try
                {
                    // Malformed XML makes Load throw. The error is logged and false is returned
                    // before any entry is added.
                    dcm.Load(reader);
                    reader.Close();
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Error loading TriggerEvent Data:\n " + e);
                    return false;
                }

                try
                {
                    // Only the first Triggers element in document order is used.
                    XmlNodeList nlr = dcm.GetElementsByTagName("Triggers");
                    if (nlr == null)
                    {
                        Debug.LogError("TriggerEvent Data failed to find Triggers root node");
                        return false;
                    }
                    if (nlr.Count <= 0)
                    {
                        Debug.LogError("TriggerEvent Data failed to find subnode");
                        return false;
                    }
                    XmlNodeList subIks = nlr[0].ChildNodes;
                    for (int i = 0; i < subIks.Count; ++i)
                    {
                        // Children without an ID attribute are skipped. This includes comment and
                        // text nodes, whose Attributes is null.
                        if (subIks[i].Attributes != null && subIks[i].Attributes["ID"] != null)
                        {
                            // A non-numeric ID throws FormatException, which the catch below turns
                            // into a false result. Triggers added before the bad record stay in
                            // the list. For example, IDs "1", "2", "x" keep entries 1 and 2 and
                            // return false.
                            int iID = System.Convert.ToInt32(subIks[i].Attributes["ID"].Value);
                            TriggerData data = new TriggerData(iID);
                            if (!data.LoadFromXMLNode(subIks[i]))
                                continue;
                            m_listDatas.Add(data);
                        }
                    }
                }
                catch (System.Exception esss)
                {
                    Debug.LogError(string.Format("加载事件配置文件失败 {0}", esss));
                    return false;
                }
            }
            return true;
		}
	}
#endregion TriggerData
}
