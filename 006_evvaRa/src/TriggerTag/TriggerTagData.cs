/*
 * Holds trigger tag definitions loaded from XML and kept in a Unity ScriptableObject asset.
 * TriggerTagDataObject.LoadFromXML clears its list and then reads each TextAsset in order. For
 * each file it takes the first RECORDS element, creates a TriggerTagData for every child that has
 * an ID attribute, and lets LoadFromXMLNode fill in description, icon, type, lifetime, overlap,
 * init count and the effect list. Records from all files end up in one list, searched by ID or by
 * position.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo.Helper;

namespace evvaRa.TriggerTag
{
    /// <summary>
    /// 触发器标志数据
    /// </summary> 
    [System.Serializable]
    public class TriggerTagData
    {
        [SerializeField]
        private int m_iID = 0;
        /// <summary>
        /// Read-only: the ID is set only by the public constructor, from the record's ID attribute.
        /// </summary>
        public int ID { get { return m_iID; } }

        [SerializeField]
        private string m_strDes = string.Empty;
        public string Description { get { return m_strDes; } set { m_strDes = value; } }
        
        [SerializeField]
        private string m_strIcon = string.Empty;            // Icon
        public string Icon { get { return m_strIcon; } set { m_strIcon = value; } }
        
        [SerializeField]
        [HideInInspector]
        private List<int> m_listFXs = new List<int>();        // 特效资源列表
        public List<int> FXs { get { return m_listFXs; } }
        
        [SerializeField]
        private int m_TagType = 0;      // Tag类型
        public int TagType { get { return m_TagType; } set { m_TagType = value; } }

        [SerializeField]
        private bool m_bInfinite = false;       // 是否无限存在，只能根据类型 改变存在使的行为
        public bool IsInfinite { get { return m_bInfinite; } set { m_bInfinite = value; } }

        [SerializeField]
        private float m_fLastedTime = 1.0f;     // 持续时间 描述:指定生存周期的时间，当对应的时间到时，将宣布对应的Tag进入Exited状态，并触发相应的事件Exited。
        public float LastedTime { get { return m_fLastedTime; } set { m_fLastedTime = value; } }

        [SerializeField]
        private int m_iMaxOverlap = 1;      // 最大叠加层数 描述:指定最大的叠加层数目，超出之后的叠加操作无效。
        public int MaxOverlap { get { return m_iMaxOverlap; } set { m_iMaxOverlap = value; } }
        [SerializeField]
        private int m_iInitCount = 0;       // 当换场景时，自动添加的tag
        public int InitCount { get { return m_iInitCount; } set { m_iInitCount = value; } }
    
        //载入XML信息 Triggers.XML
        public bool LoadFromXMLNode(XmlNode node)
        {
            // Returns false only for a null node. The ID attribute itself is not read here.
            if (node == null)
                return false;

            m_strDes = (string)XMLDataHelper.Parse(node, "Des", string.Empty);
            m_strIcon = (string)XMLDataHelper.Parse(node, "Icon", string.Empty);
            m_TagType = (int)XMLDataHelper.Parse(node, "Type", 0);
            m_bInfinite = ((int)XMLDataHelper.Parse(node, "Infinite", 0) == 1);
            // The fallbacks 1.0f for LastedTime and 1 for MaxOverlap match the field initializers.
            m_fLastedTime = (float)XMLDataHelper.Parse(node, "LastedTime", 1.0f);
            m_iMaxOverlap = (int)XMLDataHelper.Parse(node, "MaxOverlap", 1);
            m_iInitCount = (int)XMLDataHelper.Parse(node, "InitCount", 0);

            m_listFXs.Clear();
            // FX is a '|'-separated list of integers. For example, "12|40" gives [12, 40].
            string szFX = (string)XMLDataHelper.Parse(node, "FX", string.Empty);
            if (szFX != string.Empty)
            {
                // Every piece goes to int.Parse, so an empty piece (as in "12||40" or a trailing
                // '|') or a non-number throws FormatException. Nothing in this file catches it, so
                // the exception leaves LoadFromXML.
                string[] szFXS = szFX.Split('|');
                for (int i = 0; i < szFXS.Length; ++i)
                    m_listFXs.Add(int.Parse(szFXS[i]));
            }
            
            return true;
        }

        protected TriggerTagData()
        {
            
        }

        /// <summary>
        /// The ID given here is the only way to set it.
        /// </summary>
        public TriggerTagData(int ID)
            : this()
        {
            m_iID = ID;
        }
    }

    /// <summary>
    /// 触发器标志数据
    /// </summary> 
    public class TriggerTagDataObject : ScriptableObject
    {
        /// <summary>
        /// Internal, so code in the same assembly can read or change the list directly, not only
        /// through the members below.
        /// </summary>
        [HideInInspector]
        [SerializeField]
		internal List<TriggerTagData>   m_listDatas = new List<TriggerTagData>();
        
        public int DataCount                                            // 得到总数
        {
            get
            {
                return m_listDatas.Count;
            }
        }

        /// <summary>
        /// Returns null when no record has this ID. With duplicate IDs, including IDs repeated
        /// across files, the first one in list order is returned, which means the earlier file
        /// wins.
        /// </summary>
        public TriggerTagData GetData(int ID)
        {
            return _FindData(ID);
        }
        
        /// <summary>
        /// An index at or past Count gives null.
        /// </summary>
        public TriggerTagData GetDataByIndex(int index)				// 得到一条数据
        {
            if (index >= m_listDatas.Count)
                return null;
            return m_listDatas[index];
        }
        
		/// <summary>
		/// A null list returns false. An empty list returns true and leaves the data empty.
		/// </summary>
		public bool LoadFromXML(List<TextAsset> file)
		{
			if(null==file)
				return false;

            // Cleared once before the loop, so records from all the given files are gathered into
            // one list in file order.
            m_listDatas.Clear();
            for (int i = 0; i < file.Count; ++i)
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream(file[i].bytes);
                if (stream != null)
                {
                    XmlDocument dcm = new XmlDocument();
                    XmlReader reader = XmlReader.Create(stream);
                    try
                    {
                        dcm.Load(reader);
                        reader.Close();
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("Error loading Trigger Tag:\n " + e);
                        // Returning here stops the whole load. Records from earlier files stay in
                        // the list, and later files are not read.
                        return false;
                    }

                    // Only the first RECORDS element of each file is used.
                    XmlNodeList nlr = dcm.GetElementsByTagName("RECORDS");
                    if (nlr == null)
                    {
                        Debug.LogError("Trigger Tag failed to find RECORDS node");
                        return false;
                    }
                    if (nlr.Count <= 0)
                    {
                        Debug.LogError("Trigger Tag failed to find RECORDS node");
                        return false;
                    }

                    XmlNodeList subIks = nlr[0].ChildNodes;
                    for (int j = 0; j < subIks.Count; ++j)
                    {
                        // Children without an ID attribute, such as comment or text nodes whose
                        // Attributes is null, are skipped.
                        if (subIks[j].Attributes != null && subIks[j].Attributes["ID"] != null)
                        {
                            int iID = System.Convert.ToInt32(subIks[j].Attributes["ID"].Value);
                            TriggerTagData data = new TriggerTagData(iID);
                            if (!data.LoadFromXMLNode(subIks[j]))
                                continue;
                            m_listDatas.Add(data);
                        }
                    }
                }
            }

			return true;
		}
        
        /// <summary>
        /// Linear search over the list through List.Find, which gives null when nothing matches.
        /// </summary>
        private TriggerTagData _FindData(int ID)
        {
            return m_listDatas.Find(delegate (TriggerTagData data)
            {
                return data.ID == ID;
            });
        }

    }
}
