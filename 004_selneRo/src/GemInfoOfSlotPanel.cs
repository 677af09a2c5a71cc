/*
 * Shows the details of one gem instance: its icon, frame, name and attribute value. It also shows
 * either the gain at the next level or a max-level marker. Show looks up the instance record, then
 * its item record, then the next-level item record, all through GemSystem's item manager. It fills
 * the labels that Initialize bound through the XData component and child lookups. The sibling page
 * and main panels are cached on the first Show. Hide then notifies the page panel, and the upgrade
 * button hands the current instance id to the main panel.
 */
using System;
using UnityEngine;
using selneRo.GameLogic.Others.GemSystem;
using cybeZo;

public class GemInfoOfSlotPanel : NGUIBasePanel
{
    /// <summary>
    /// Icon, frame and name references come from the XData component in InitXData, and they stay
    /// null if that component is absent.
    /// </summary>
    UITexture mIconTex;
    UITexture mFrameTex;

    UILabel mNameLb;
    UILabel mAttrValueLb;
    UILabel mAttrNameLb;

    /// <summary>
    /// Next and Max are alternative child objects: for a found item, Show activates one and
    /// deactivates the other depending on whether the gem is at its top level.
    /// </summary>
    GameObject mNextTag;
    GameObject mMaxTag;
    UILabel mNextAttrValueLb;
    UILabel mNextAttrNameLb;

    GemPagePanel mPagePanel;
    GemMainPanel mMainPanel;

    /// <summary>
    /// Id of the instance currently displayed, starting at 0; Show compares against it to skip
    /// rebuilding, and the upgrade click passes it to the main panel.
    /// </summary>
    int mCurInsId;

    protected override void Initialize()
    {
        base.Initialize();
        // XData references are pulled before the child lookups, and both run after the base
        // initialization.
        InitXData();
        InitComponet();
    }
    void InitXData()
    {
        XDataGemInfoOfSlotPanel xData = GetComponent<XDataGemInfoOfSlotPanel>();
        if (xData != null)
        {
            // The panel's enabled flag is copied from the data component.
            this.enabled = xData.enabled;
            mIconTex = xData.icon;
            mFrameTex = xData.frame;
            mNameLb = xData.name;
        }
    }
    void InitComponet()
    {
        Transform mTrans = transform;
        mAttrValueLb = UITools.GetUIComponent<UILabel>(mTrans, "Description_1");
        mAttrNameLb = UITools.GetUIComponent<UILabel>(mTrans, "Type");

        mNextTag = UITools.GetUIGameObject(mTrans, "Next");
        if (mNextTag != null)
        {
            // Next-level labels are searched under the Next child, so they remain null when that
            // child is missing.
            mNextAttrValueLb = UITools.GetUIComponent<UILabel>(mNextTag.transform, "Attack/AttackNum");
            mNextAttrNameLb = UITools.GetUIComponent<UILabel>(mNextTag.transform, "Attack/Attack");

            // 升级按钮
            GameObject UpgradeBtn = UITools.GetUIGameObject(mNextTag.transform, "UpgradeButton");
            if(UpgradeBtn){UIEventListener.Get(UpgradeBtn).onClick = OnClickUpgrade;}
        }
        mMaxTag = UITools.GetUIGameObject(mTrans, "Max");

        // 返回按钮
        GameObject returnBtn = UITools.GetUIGameObject(mTrans, "Return");
        if (returnBtn) { UIEventListener.Get(returnBtn).onClick = OnClickReturn; }
    }

    public void Show(int insId)
    {
        Show();

        // Both sibling panels are fetched on the first Show and then kept; Hide and the upgrade
        // click use these cached references.
        if (mMainPanel == null)
        {
            mMainPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemMainPanel>();
        }
        if (mPagePanel == null)
        {
            mPagePanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemPagePanel>();
        }

        // Labels are rebuilt only when the id changes; the new id is stored even if the instance
        // or item lookup then returns null, which leaves the earlier contents on screen.
        if (mCurInsId != insId)
        {
            mCurInsId = insId;

            GemInstanceItemInfo curInstIteminfo = GemSystem.GetInstance().itemMgr.GetInstanceItemInfo(insId);
            if (curInstIteminfo != null)
            {
                GemItemInfo curItemInfo = GemSystem.GetInstance().itemMgr.GetItemInfo(curInstIteminfo.itemID);

                if (curItemInfo != null)
                {
                    BaseAward.SetGemIcon(mIconTex, curItemInfo.icon);
                    BaseAward.SetGemFrame(mFrameTex, curItemInfo.icon, curItemInfo.level);

                    if (mNameLb) { mNameLb.text = curItemInfo.name; }
                    if (mAttrNameLb) { mAttrNameLb.text = curItemInfo.attributeInfo.attributeName; }
                    if (mAttrValueLb)
                    {
                        // ADD_CONST prints the plain value with two decimals, any other type adds
                        // a percent sign: 12.5 gives "12.50" or "12.50%".
                        if (curItemInfo.attributeInfo.addType == GemAttributeInfo.AddType.ADD_CONST)
                        {
                            mAttrValueLb.text = string.Format("{0}", curItemInfo.attributeInfo.value.ToString("0.00"));
                        }
                        else
                        {
                            mAttrValueLb.text = string.Format("{0}%", curItemInfo.attributeInfo.value.ToString("0.00"));
                        }
                    }

                    if(!curItemInfo.isMaxLevel)
                    {
                        UITools.SetActive(mNextTag, true);
                        UITools.SetActive(mMaxTag, false);

                        GemItemInfo nextItemInfo = GemSystem.GetInstance().itemMgr.GetItemInfo(curItemInfo.nextLevelItemID);

                        if (nextItemInfo != null)
                        {
                            if (mNextAttrNameLb) { mNextAttrNameLb.text = nextItemInfo.attributeInfo.attributeName; }
                            if (mNextAttrValueLb)
                            {
                                if (nextItemInfo.attributeInfo.addType == GemAttributeInfo.AddType.ADD_CONST)
                                {
                                    // Shows the current value and then, inside an NGUI color tag,
                                    // the gain to the next level: current 12.5 and next 15 give
                                    // 12.50 followed by a colored +2.50.
                                    mNextAttrValueLb.text = string.Format("{0}[7bff8b]+{1}[-]",
                                        curItemInfo.attributeInfo.value.ToString("0.00"),
                                        (nextItemInfo.attributeInfo.value - curItemInfo.attributeInfo.value).ToString("0.00"));
                                }
                                else
                                {
                                    mNextAttrValueLb.text = string.Format("{0}%[7bff8b]+{1}%[-]",
                                        curItemInfo.attributeInfo.value.ToString("0.00"),
                                        (nextItemInfo.attributeInfo.value - curItemInfo.attributeInfo.value).ToString("0.00"));
                                }
                            }
                        }
                    }
                    else
                    {

                        UITools.SetActive(mMaxTag, true);
                        UITools.SetActive(mNextTag, false);
                    } 
                }
            }
        }
    }
    public override bool Hide()
    {
        // The page panel is told before the base hide runs.
        if(mPagePanel != null)
        {
            mPagePanel.OnHideGemInfoPanel();
        }
        return base.Hide();
    }
    void OnClickReturn(GameObject go)
    {
        Hide();
    }
    void OnClickUpgrade(GameObject go)
    {
        // The instance to upgrade is stored on the main panel before it switches to the Upgrade
        // page, and this panel closes either way.
        if (mMainPanel != null)
        {
            mMainPanel.upgradeGemInstanceID = mCurInsId;
            mMainPanel.SetGemPage(GemPage.Upgrade);
        }
        Hide();
    }

}
