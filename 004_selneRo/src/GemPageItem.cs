/*
 * Displays one gem page entry in a list, with its name, a selected marker and a warning marker.
 * Its rename button marks the entry as selected in the page panel and opens the shared input
 * panel. On submit, the entered name is checked against the other pages' names. A valid name is
 * sent to the page manager as a rename request; an invalid one opens a message panel instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others.GemSystem;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using PlayerUIManager;
using selneRo.Project.UIScript;

public class GemPageItem : MonoBehaviour
{
    /// <summary>
    /// Set only from the page info passed to UpdateItemInfo; the rename flow sends it with the new
    /// name.
    /// </summary>
    public int pageID
    {
        get;
        private set;
    }
    UILabel mNameLb;
    GameObject mSelectedTag;


    GemPagePanel mPagePanel;
    GameObject mWarnObj;
    GemPageInfo mPageInfo;
    private bool mIsSelected;


    void Awake()
    {
        XDataGemPageItem xData = GetComponent<XDataGemPageItem>();
        if (xData != null)
        {
            // The enabled flag is copied from the data component before the child lookups run.
            this.enabled = xData.enabled;
        }
        Init();
    }
    void Init()
    {
        Transform mTrans = transform;
        mNameLb = UITools.GetUIComponent<UILabel>(mTrans, "Name");
        mSelectedTag = UITools.GetUIGameObject(mTrans, "IsChoosed");
        mWarnObj = UITools.GetUIGameObject(mTrans, "Warn");

        GameObject nameBt = UITools.GetUIGameObject(mTrans, "Button_Modify");
        if (nameBt != null)
        {
            UIEventListener.Get(nameBt).onClick = OnClickModify;
        }

        // Entries start unselected, and OnSelected toggles the marker.
        UITools.SetActive(mSelectedTag, false);
        if(mPagePanel == null)
        {
            mPagePanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemPagePanel>();
        }
    }

    void UpdateItemInfo(GemPageInfo page)
    {
        // A null page is logged and leaves the previous page info and id in place.
        if (page == null)
        {
            Debug.LogError("GemPageInfo is null of UpdateItemInfo in the Script GemPageItem");
            return;
        }
        mPageInfo = page;
        pageID = mPageInfo.pageID;

        if (mNameLb) { mNameLb.text = mPageInfo.name; }
    }
    public void UpdatePageItemName()
    {
        // The label is rewritten from the stored page object, so it reflects whatever name that
        // object now holds.
        if (mNameLb) { mNameLb.text = mPageInfo.name; }
    }
    public void OnSelected(bool bSelected)
    {
        mIsSelected = bSelected;
        UITools.SetActive(mSelectedTag, mIsSelected);
    }

    public void UpdateWarn(bool bCanEquip)
    {
        // The Warn object is shown exactly when the argument is true.
        UITools.SetActive(mWarnObj, bCanEquip);
    }

    void OnClickModify(GameObject go)
    {
        if(mPagePanel != null)
        {
            // This entry is selected in the page panel before the input panel opens, and OnSubmit
            // is registered as its callback.
            mPagePanel.OnSelectGemPage(this);
        }
        PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true)
            .Show(UIHelper.getString(319), UIStringHelper.GetUIStringInfo(320), 7, OnSubmit, 1);

    }
    void OnSubmit()
    {
        // 隐藏界面
        PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true).Hide();

        // The entered name is read from the first slot of the input panel's static content.
        String theText = InputPanel.InputContent[0];

        if (IsVaildName(pageID, theText))
        {
            GemSystem.GetInstance().pageMgr.RequestModifyGemPageName(pageID, theText);
        }
        else
        {
            string ErrorInfo = UIStringHelper.GetErrorInfo(1);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true)
                .ShowMessage(ErrorInfo, MessageTipType.Default);
        }
    }
    /// <summary>
    /// Rejects a name already held by a different page: with pages 1 "A" and 2 "B", renaming page 1
    /// to "B" fails, while "A" passes because a page's own entry is skipped. A pageID of 0 or less
    /// never matches, and an empty list also passes.
    /// </summary>
    bool IsVaildName(int pageID, string name)
    {
        bool retValue = false;
        List<GemPageInfo> pageList = GemSystem.GetInstance().pageMgr.pageList;
        int i = 0;
        for (; i < pageList.Count; i++)
        {
            if (pageID > 0 && pageList[i].pageID != pageID && pageList[i].name == name)
            {
                retValue = false;
                break;
            }
        }
        // The index reaches Count only when the loop ran out without breaking on a conflict.
        if (i >= pageList.Count)
        {
            retValue = true;
        }
        return retValue;
    }
}
