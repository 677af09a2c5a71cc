/*
 * Stores one role's display and combat settings as a serializable record and fills it from XML.
 * Text, scale and range values are plain properties. Skills live in a base list plus an override
 * list; whenever the override list is non-empty, every skill read (predicate search, index lookup,
 * count) uses it instead of the base list. CharactorDataHelper offers two parallel loaders, one
 * reading the attributes of an XmlReader's current element and one reading an XmlNode's
 * attributes. Both set every property, then parse pipe-separated skill and weapon ID lists,
 * skipping zeros and repeats.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

using cybeZo.Helper;


namespace evvaRa.Charactor
{
    /// <summary>
    /// 基本角色数据类型
    /// </summary>
    [Serializable]
    public class CharactorData
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        [SerializeField]
        private int m_iRoleID = 0;
        /// <summary>
        /// 角色名称
        /// </summary>
        [SerializeField]
        private string m_strName = String.Empty;
        /// <summary>
        /// 角色详细说明
        /// </summary>
        [SerializeField]
        private string m_strDes = String.Empty;
        /// <summary>
        /// 角色头像
        /// </summary>
        [SerializeField]
        private string m_strIcon = String.Empty;
        /// <summary>
        /// 角色半身像
        /// </summary>
        [SerializeField]
        private string m_strHalfBody = String.Empty;
        /// <summary>
        /// 角色全身像
        /// </summary>
        [SerializeField]
        private string m_strBody = String.Empty;
        /// <summary>
        /// 角色模型缩放比
        /// </summary>
        [SerializeField]
        private float m_fScale = 1.0f;
        /// <summary>
        /// 角色展示数值
        /// </summary>
        [SerializeField]
        private string m_strDisplayValue = String.Empty;
        /// <summary>
        /// 视野范围
        /// </summary>
        [SerializeField]
        private float m_fSightRange = 1.0f;
        /// <summary>
        /// 角色攻击范围
        /// </summary>
        [SerializeField]
        private float m_fAttackRange = 1.0f;
        /// <summary>
        /// 角色模型资源文件名称
        /// </summary>
        [SerializeField]
        private String m_strModel = String.Empty;
        /// <summary>
        /// 显示值
        /// </summary>
        [SerializeField]
        private String m_strShowValue = String.Empty;
        /// <summary>
        /// 特效表现比例
        /// </summary>
        [SerializeField]
        private int m_iEffectScale = 0;
        /// <summary>
        /// 选为目标半径
        /// </summary>
        [SerializeField]
        private int m_iSelectTargetRange = 0;
        /// <summary>
        /// 角色技能列表（包含：普通攻击、永久技能、角色特殊技能）
        /// </summary>
        [HideInInspector]
        [SerializeField]
        protected List<int> m_listExtraData = new List<int>();
        /// <summary>
        /// 角色技能列表（用于替换默认技能）
        /// </summary>
        [HideInInspector]
        [SerializeField]
        protected List<int> m_listModifyExtraData = new List<int>();

        /// <summary>
        /// Weapon IDs. The loaders append to this list without clearing it, and WeaponList hands
        /// out the list itself, so callers can edit it in place or replace it.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        protected List<int> m_listWeaponData = new List<int>();

        /// <summary>
        /// Leaves RoleID at 0; outside derived types an ID must be passed in, and no setter can
        /// change it later.
        /// </summary>
        protected CharactorData() { }

        public CharactorData(int iRoleID)
        {
            m_iRoleID = iRoleID;
        }

        public int RoleID
        {
            get { return m_iRoleID; }
        }

        public String Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public String Description
        {
            get { return m_strDes; }
            set { m_strDes = value; }
        }

        public String Icon
        {
            get { return m_strIcon; }
            set { m_strIcon = value; }
        }

        public String HalfBody
        {
            get { return m_strHalfBody; }
            set { m_strHalfBody = value; }
        }

        public String Body
        {
            get { return m_strBody; }
            set { m_strBody = value; }
        }

        /// <summary>
        /// Holds the factor itself; the XML loaders divide the stored percent by 100 before setting
        /// it.
        /// </summary>
        public float Scale
        {
            get { return m_fScale; }
            set { m_fScale = value; }
        }

        public String DisplayValue
        {
            get { return m_strDisplayValue; }
            set { m_strDisplayValue = value; }
        }

        public float SightRange
        {
            get { return m_fSightRange; }
            set { m_fSightRange = value; }
        }

        public float AttackRange
        {
            get { return m_fAttackRange; }
            set { m_fAttackRange = value; }
        }

        public String Model
        {
            get { return m_strModel; }
            set { m_strModel = value; }
        }

        /// <summary>
        /// The loaders fill this from the same Value attribute as DisplayValue, so right after
        /// loading the two are equal.
        /// </summary>
        public String ShowValue
        {
            get { return m_strShowValue; }
            set { m_strShowValue = value; }
        }

        public int EffectScale
        {
            get { return m_iEffectScale; }
            set { m_iEffectScale = value; }
        }

        public int SelectTargetRange 
        {
            get { return m_iSelectTargetRange; }
            set { m_iSelectTargetRange = value; }
        }

        /// <summary>
        /// 角色技能列表（包含：普通攻击、永久技能、角色特殊技能）
        /// </summary>
        public void GetKeyExtraDataByFun(Predicate<int> finder, List<int> listReturn)
        {
            // Matches are appended to the caller's list without clearing it, and a null predicate
            // adds nothing. A non-empty override list hides the base list entirely, even when it
            // is shorter. Example: base {1,2,3} with override {9} yields only 9 for a match-all
            // predicate.
            if (null == finder)
                return;

            List<int> temp = m_listExtraData;
            if (m_listModifyExtraData.Count > 0)
                temp = m_listModifyExtraData;

            for (int i = 0; i < temp.Count; ++i)
            {
                if (finder(temp[i]))
                    listReturn.Add(temp[i]);
            }
        }

        /// <summary>
        /// 角色技能列表（包含：普通攻击、永久技能、角色特殊技能）
        /// </summary>
        /// <param name="index">技能位置</param>
        public int GetExtraDataByIndex(int index)
        {
            List<int> temp = m_listExtraData;
            if (m_listModifyExtraData.Count > 0)
                temp = m_listModifyExtraData;

            // An index at or past the end of the chosen list returns -1, e.g. index 2 with
            // override {9,8} gives -1.
            if (index >= temp.Count)
                return -1;

            return temp[index];
        }

        /// <summary>
        /// 添加角色技能
        /// </summary>
        /// <param name="iID">技能ID</param>
        public bool AddExtraData(int iID)
        {
            // Repeats are checked against the base list only; the override list is neither
            // consulted nor changed.
            if (_HasExtraData(iID))
                return false;

            m_listExtraData.Add(iID);
            return true;
        }

        /// <summary>
        /// 通过技能ID和技能位置来更改当前列表中的技能排序（用于替换技能）
        /// </summary>
        /// <param name="iID">技能ID</param>
        /// <param name="index">技能位置</param>
        public void AddModifyExtraData(int iID, int index)
        {
            // An ID of 0 asks to reuse an existing entry: the override entry at index if the
            // override list is long enough, else the base entry at the position given by the
            // override list's current count. When neither list reaches index, an error is logged
            // and 0 itself goes on.
            if (iID == 0)
            {
                if (m_listModifyExtraData.Count > index)
                {
                    iID = m_listModifyExtraData[index];
                }
                else if (m_listExtraData.Count > index)
                {
                    iID = m_listExtraData[m_listModifyExtraData.Count];
                }
                else
                {
                    Debug.LogError("The Weapon Or Skin Change Skill Error . Index = " + index);
                }
            }
            
            // The override list never takes a repeat, and new IDs are appended at its end rather
            // than placed at index. Example: with override {5}, a call with ID 0 and index 0
            // resolves to 5, which is already present, so nothing changes.
            if (m_listModifyExtraData.Contains(iID))
                return;

            m_listModifyExtraData.Add(iID);
            return;
        }

        /// <summary>
        /// 移除角色技能
        /// </summary>
        /// <param name="iID">技能ID</param>
        public bool RemoveExtraData(int iID)
        {
            // Only the base list is searched, and List.Remove drops the first occurrence.
            if (!_HasExtraData(iID))
                return false;

            m_listExtraData.Remove(iID);

            return true;
        }

        /// <summary>
        /// 清除所有技能数据
        /// </summary>
        public void ClearExtraData()
        {
            // Clears both skill lists; the weapon list is left as it is.
            m_listExtraData.Clear();
            m_listModifyExtraData.Clear();
        }

        /// <summary>
        /// 清除技能替换数据
        /// </summary>
        public void ClearModifyExtraData()
        {
            m_listModifyExtraData.Clear();
        }

        /// <summary>
        /// 技能数量
        /// </summary>
        public int ExtraDataCount
        {
            // Follows the same rule as the skill readers, so it counts the list they index into;
            // with an empty override list it is the base count.
            get
            {
                if (m_listModifyExtraData.Count > 0)
                    return m_listModifyExtraData.Count;

                return m_listExtraData.Count;
            }
        }

        /// <summary>
        /// 武器列表
        /// </summary>
        public List<int> WeaponList
        {
            get { return m_listWeaponData; }
            set { m_listWeaponData = value; }
        }

        private bool _HasExtraData(int iID)
        {
            return m_listExtraData.FindIndex((int id) => { return id == iID; }) != -1;
        }
    }

    public static class CharactorDataHelper
    {
        /// <summary>
        /// Reads attributes of the reader's current element, so the reader must already be
        /// positioned on it. Returns false without changes when either argument is null.
        /// </summary>
        public static bool InitFromXMLReader(CharactorData data, XmlReader xmlr)
        {
            if (null == xmlr || null == data)
                return false;

            data.Name = (string)XMLDataHelper.Parse(xmlr, "Name", string.Empty);
            data.Description = (string)XMLDataHelper.Parse(xmlr, "Description", string.Empty);
            data.Icon = (string)XMLDataHelper.Parse(xmlr, "Icon", string.Empty);
            data.HalfBody = (string)XMLDataHelper.Parse(xmlr, "HalfBody", string.Empty);
            data.Body = (string)XMLDataHelper.Parse(xmlr, "FullBody", string.Empty);
            String strModel = (string)XMLDataHelper.Parse(xmlr, "Model", string.Empty);
            // The attribute is prefixed with the model folder, e.g. Knight becomes
            // Hero/Animations/Knight.
            data.Model = string.Format("Hero/Animations/{0}", strModel);
            // Scale is stored in percent: 150 becomes 1.5, and the default 100 gives 1.0.
            data.Scale = (float)XMLDataHelper.Parse(xmlr, "Scale", 100.0f) / 100.0f;
            data.DisplayValue = (string)XMLDataHelper.Parse(xmlr, "Value", string.Empty);
            data.SightRange = (float)XMLDataHelper.Parse(xmlr, "TargetAcquisitionRange", 10f);
            data.AttackRange = (float)XMLDataHelper.Parse(xmlr, "AttackDistance", 2f);
            data.ShowValue = (string)XMLDataHelper.Parse(xmlr, "Value", string.Empty);
            data.EffectScale = (int)XMLDataHelper.Parse(xmlr, "EffectScale", 100);
            data.SelectTargetRange = (int)XMLDataHelper.Parse(xmlr, "SelectTargetRange", 0);

            // Skill IDs are pipe-separated, e.g. 101|0|102|101 adds 101 and 102: zero is skipped
            // and AddExtraData rejects the repeat. Each piece goes through Convert.ToInt32, which
            // throws FormatException for text that is not an integer, including an empty piece.
            if (xmlr["HeroSkill"] != null)
            {
                String strParam = xmlr["HeroSkill"];
                String[] strParams = strParam.Split(new char[] { '|' });
                if (strParams.Length > 0)
                {
                    for (int i = 0; i < strParams.Length; ++i)
                    {
                        int iParam = Convert.ToInt32(strParams[i]);
                        if (iParam == 0)
                            continue;

                        data.AddExtraData(iParam);
                    }
                }
            }

            // Weapon IDs use the same format. Repeats are filtered with Contains here, and IDs
            // already in the list from earlier calls are skipped as well, since the list is not
            // cleared first.
            if (xmlr["WeaponList"] != null)
            {
                String strParam = xmlr["WeaponList"];
                String[] strParams = strParam.Split(new char[] { '|' });
                if (strParams.Length > 0)
                {
                    for (int i = 0; i < strParams.Length; ++i)
                    {
                        int iParam = Convert.ToInt32(strParams[i]);
                        if (iParam == 0)
                            continue;

                        if (data.WeaponList.Contains(iParam))
                            continue;

                        data.WeaponList.Add(iParam);
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Same field mapping as InitFromXMLReader, but it reads the node's attributes.
        /// </summary>
        public static bool InitFromXML(CharactorData data, XmlNode node)
        {
            if (null == node || null == data)
                return false;

            data.Name = (string)XMLDataHelper.Parse(node, "Name", string.Empty);
            data.Description = (string)XMLDataHelper.Parse(node, "Description", string.Empty);
            data.Icon = (string)XMLDataHelper.Parse(node, "Icon", string.Empty);
            data.HalfBody = (string)XMLDataHelper.Parse(node, "HalfBody", string.Empty);
            data.Body = (string)XMLDataHelper.Parse(node, "FullBody", string.Empty);
            String strModel = (string)XMLDataHelper.Parse(node, "Model", string.Empty);
            data.Model = string.Format("Hero/Animations/{0}", strModel);
            data.Scale = (float)XMLDataHelper.Parse(node, "Scale", 100.0f) / 100.0f;
            data.DisplayValue = (string)XMLDataHelper.Parse(node, "Value", string.Empty);
            data.SightRange = (float)XMLDataHelper.Parse(node, "TargetAcquisitionRange", 10f);
            data.AttackRange = (float)XMLDataHelper.Parse(node, "AttackDistance", 2f);
            data.ShowValue = (string)XMLDataHelper.Parse(node, "Value", string.Empty);
            data.EffectScale = (int)XMLDataHelper.Parse(node, "EffectScale", 100);
            data.SelectTargetRange = (int)XMLDataHelper.Parse(node, "SelectTargetRange", 0);

            // XmlNode.Attributes is null for nodes that are not elements, so node is expected to
            // be an element.
            if (node.Attributes["HeroSkill"] != null)
            {
                String strParam = node.Attributes["HeroSkill"].Value.ToString();
                String[] strParams = strParam.Split(new char[] { '|' });
                if (strParams.Length > 0)
                {
                    for (int i = 0; i < strParams.Length; ++i)
                    {
                        int iParam = Convert.ToInt32(strParams[i]);
                        if (iParam == 0)
                            continue;

                        data.AddExtraData(iParam);
                    }
                }
            }

            // Weapon IDs parse as in the reader version: zeros, repeats and IDs already present
            // are skipped.
            if (node.Attributes["WeaponList"] != null)
            {
                String strParam = node.Attributes["WeaponList"].Value.ToString();
                String[] strParams = strParam.Split(new char[] { '|' });
                if (strParams.Length > 0)
                {
                    for (int i = 0; i < strParams.Length; ++i)
                    {
                        int iParam = Convert.ToInt32(strParams[i]);
                        if (iParam == 0)
                            continue;

                        if (data.WeaponList.Contains(iParam))
                            continue;

                        data.WeaponList.Add(iParam);
                    }
                }
            }
            return true;
        }
    }
}
