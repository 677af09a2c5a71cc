/*
 * Sums and lists the attribute bonuses of a set of equipped inscriptions. Show takes instance IDs
 * and resolves them to item IDs, through the league gem store when the parent GemManagePanel is of
 * League type and through the general inscription store otherwise. It then looks up each item's
 * modifier data and merges equal attributes. The merged totals are written as lines spread over
 * the UIContents labels and kept as name/value pairs for GetAttributeList, while AttrCount gives
 * the number of distinct attribute types; AttributeInfo is the accumulator for the merge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using galvaTra.DataComponet;
using selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow;
using selneRo.Project.Assets.Scripts.Prop.GameProp.Equipment;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 提示属性
    /// </summary>
    public class InscriptionPageAttrTotal : MonoBehaviour
    {
        public UILabel[] UIContents;

        bool bInit = false;

        int iContentCount;
        int[] InsArray;
        /// <summary>
        /// Keyed first by attribute type ID and then by add type, so a flat bonus and a percent
        /// bonus of the same attribute are summed separately.
        /// </summary>
        Dictionary<int, Dictionary<AttributeInfo.AddType, AttributeInfo>> mDicAttr = new Dictionary<int, Dictionary<AttributeInfo.AddType, AttributeInfo>>();

        List<int> mListInscriptionItemID = new List<int>();

        /// <summary>
        /// Rebuilt on each display and handed out by reference from GetAttributeList, so callers
        /// see later changes.
        /// </summary>
        List<AttributeStringContent> mAttributeContentList = new List<AttributeStringContent>(); 

        public int AttrCount { get; set; }

        private GemManagePanel mMgrPanel;

        public void Show(int[] InscriptionArray)
        {
            if (!bInit)
            {
                _Init();
            }

            // The parent GemManagePanel decides which store resolves instance IDs; it is looked up
            // once and stays null when there is none.
            if (mMgrPanel == null)
            {
                mMgrPanel = NGUITools.FindInParents<GemManagePanel>(gameObject);
            }

            _UpdateShow(InscriptionArray);
        }

        public List<AttributeStringContent> GetAttributeList()
        {
            return mAttributeContentList;
        }

        void _UpdateShow(int[] InscriptionArray)
        {
            InsArray = InscriptionArray;

            _UpdateShowInfo();

            _UpdateShowComponent();
        }
        #region 显示信息
        void _UpdateShowInfo()
        {
            _DealTempEquipArray(InsArray);
        }
        #endregion

        void _UpdateShowComponent()
        {
        }

        void _DealTempEquipArray(int[] InsArray)
        {
            // A null array returns before anything is cleared, so labels, list and AttrCount keep
            // their previous contents.
            if (InsArray == null)
            {
                return;
            }

            mListInscriptionItemID.Clear();

            int i = 0;
            for (; i < InsArray.Length; i++)
            {
                // Zero or negative entries are skipped, so empty slots add nothing.
                if (InsArray[i] <= 0)
                {
                    continue;
                }

                InscriptionItem item = null;
                if (mMgrPanel != null && mMgrPanel.panelType == GemPanelType.League)
                {
                    item = TSingleton<InscriptionSystem>.GetInstance().leagueGemMgr.GetOwnGemItem(InsArray[i]);
                }
                else
                {
                    item = TSingleton<InscriptionSystem>.GetInstance().GetInscriptionItemByInstanceID(InsArray[i]);
                }

                if (item != null)
                {
                    int iInscriptionItemID = item.ID;

                    mListInscriptionItemID.Add(iInscriptionItemID);
                }
            }

            if (i >= InsArray.Length)
            {
                _DealTempEquipList(mListInscriptionItemID);
            }
        }

        void _DealTempEquipList(List<int> list)
        {
            // When no items could be resolved, the labels and the content list are cleared and
            // AttrCount is set to 0.
            if (list == null || list.Count <= 0)
            {
                _ResetComponent();

                AttrCount = 0;
                return;
            }

            mDicAttr.Clear();

            for (int i = 0; i < list.Count; i++)
            {
                int iItemID = list[i];

                // Item IDs with missing modifier data or missing attribute show data are left out
                // of the totals.
                AttributeModifierData mAttrModifyData = TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(iItemID);
                if (mAttrModifyData != null)
                {
                    int iModifyTypeValue = mAttrModifyData.ModifyTypeValue;
                    AttributeInfo.AddType enAddType = (AttributeInfo.AddType)mAttrModifyData.ModifyType;
                    float TypeValue = mAttrModifyData.EffectTypeValue;

                    #region Data AttrValue  
                    AttributeShowData mData = TSingleton<AttributeShowManager>.GetInstance().GetData(iModifyTypeValue, AttributeModifierData.MODIFIER_MODIFY_TYPE.MODIFIER_MODIFY_TYPE_KEYWORD);

                    if (mData != null)
                    {
                        if (mDicAttr.ContainsKey(iModifyTypeValue))
                        {
                            Dictionary<AttributeInfo.AddType, AttributeInfo> dic = mDicAttr[iModifyTypeValue];

                            if (dic.ContainsKey(enAddType))
                            {
                                // The same attribute and add type accumulate: two gems each giving
                                // 10 to one flat attribute leave a single entry with Value 20.
                                dic[enAddType].Value += TypeValue;
                            }
                            else
                            {
                                AttributeInfo mAttribute = new AttributeInfo();
                                mAttribute.TypeID = iModifyTypeValue;
                                mAttribute.addType = enAddType;
                                mAttribute.Value = TypeValue;
                                mAttribute.Desc = mData.ChineseName;

                                dic.Add(enAddType, mAttribute);
                            }
                        }
                        else
                        {
                            Dictionary<AttributeInfo.AddType, AttributeInfo> dic = new Dictionary<AttributeInfo.AddType, AttributeInfo>();

                            AttributeInfo mAttribute = new AttributeInfo();
                            mAttribute.TypeID = iModifyTypeValue;
                            mAttribute.addType = enAddType;
                            mAttribute.Value = TypeValue;
                            mAttribute.Desc = mData.ChineseName;

                            dic.Add(enAddType, mAttribute);

                            mDicAttr.Add(iModifyTypeValue, dic);
                        }
                    }
                    #endregion
                }
            }

            // Counts attribute types, not entries: one attribute with both a flat part and a
            // percent part counts once but prints two lines.
            AttrCount = mDicAttr.Count;

            _ShowDictionaryInfo();
        }



        void _ShowDictionaryInfo()
        {
            int iIndex = 0;

            // Starts from empty labels and an empty list, because the lines below are appended.
            _ResetComponent();

            if (mDicAttr == null || mDicAttr.Count <= 0)
            {
                return;
            }

            foreach (Dictionary<AttributeInfo.AddType, AttributeInfo> mInfoDic in mDicAttr.Values)
            {
                foreach (AttributeInfo mInfo in mInfoDic.Values)
                {
                    string strTemp = string.Empty;

                    if (mInfo.addType == AttributeInfo.AddType.value)
                    {
                        AttributeStringContent mContent = new AttributeStringContent();
                        mContent.Name = mInfo.Desc;

                        // Type 2501 is stored in hundredths and shown as a percent, so Value 250
                        // prints "+2.50%". Other flat values print with two decimals, so 12.5
                        // becomes "+12.50".
                        if (mInfo.TypeID == 2501)
                        {
                            mContent.Value = string.Format("+{0}%", (mInfo.Value * 0.01f).ToString("0.00"));
                            strTemp = string.Format("{0} +{1}%\\n", mInfo.Desc, (mInfo.Value * 0.01f).ToString("0.00"));
                        }
                        else
                        {
                            mContent.Value = string.Format("+{0}", mInfo.Value.ToString("0.00"));
                            strTemp = string.Format("{0} +{1}\\n", mInfo.Desc, mInfo.Value.ToString("0.00"));
                        }

                        mAttributeContentList.Add(mContent);
                    }
                    else if (mInfo.addType == AttributeInfo.AddType.percent)
                    {
                        AttributeStringContent mContent = new AttributeStringContent();
                        mContent.Name = mInfo.Desc;
                        // Percent values are printed as stored, so Value 3 gives "+3.00%".
                        mContent.Value = string.Format("+{0}%", mInfo.Value.ToString("0.00"));
                        mAttributeContentList.Add(mContent);

                        strTemp = string.Format("{0} +{1}%\\n", mInfo.Desc, mInfo.Value.ToString("0.00"));
                    }

                    // The format strings contain a backslash followed by n, which is turned into a
                    // real line break here.
                    strTemp = strTemp.Replace("\\n", "\n");

                    if (iContentCount > 0)
                    {
                        // Lines go round-robin over the labels: with two labels and three lines,
                        // the first label gets lines one and three and the second gets line two.
                        // With no labels the content list is still filled, but nothing is shown.
                        UILabel label = UIContents[iIndex % iContentCount];

                        if (label != null)
                        {
                            label.text += strTemp;
                        }

                        iIndex++;
                    }
                }
            }
        }

        void _Init()
        {
            _InitComponent();

            bInit = true;
        }

        void _InitComponent()
        {
            // Must run after Awake so the label array from XData is in place; Show calls it on
            // first use.
            iContentCount = UIContents.Length;
        }

        void OnDestroy()
        {
            mDicAttr.Clear();
            mAttributeContentList.Clear();
            mListInscriptionItemID.Clear();
        }

        void _ResetComponent()
        {
            mAttributeContentList.Clear();

            for (int i = 0; i < UIContents.Length; i++)
            {
                UILabel label = UIContents[i];

                if (label != null)
                {
                    label.text = string.Empty;
                }
            }
        }

        void Awake()
        {
            XDataInscriptionPageAttrTotal XData = GetComponent<XDataInscriptionPageAttrTotal>();

            if (XData != null)
            {
                this.enabled = XData.enabled;
                UIContents = XData.UIContents;
            }
        }
    }

    public class AttributeInfo
    {
        public enum AddType
        {
            /// <summary>
            /// ModifyType from the data is cast straight to this enum, so 1 means a flat value and
            /// 2 a percent.
            /// </summary>
            value = 1,
            percent,
        }

        /// <summary>
        /// The attribute type ID, used as the outer key in the merge.
        /// </summary>
        public int TypeID;

        public AttributeInfo.AddType addType;

        public string Desc;

        public float Value;
    }
}
