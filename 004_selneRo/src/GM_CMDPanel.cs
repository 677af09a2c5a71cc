/*
 * Command page of the GM panel. Both the send button and the input's submit pass the typed text to
 * GMManager's CMDMgr and clear the field. When CMDMgr raises onListChanged, the whole cmdList is
 * redrawn as GM_CMDItem rows under the table, and the scroll view jumps to the bottom. A HIDE
 * request from onUIOperation hides the parent GMMainPanel. Subscriptions are made in Awake and
 * removed in OnDestroy, and the row prefab is loaded once in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.GameLogic.GM;
using cybeZo;

public class GM_CMDPanel : MonoBehaviour
{
    public readonly string CMDItemPath = "UIPrefab/GM/GM_CMDItem";

    private GameObject mSendBtn;
    private UIInput mInput;
    private UIScrollView mScrollView;

    private UITable mTable;
    private GameObject mItemRoot;
    private GameObject mItemPrefab = null;

	private GMMainPanel mPanel;
	
    private void Awake()
    {
        XDataGM_CMDPanel xData = GetComponent<XDataGM_CMDPanel>();

        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.mSendBtn = xData.sendBtn;
            this.mInput = xData.input;
            this.mScrollView = xData.scrollView;
            this.mTable = xData.table;
        }
        Init();
    }

    private void Init()
    {
        InitComponent();
        AddListener();
        InitData();
    }

    private void OnDestroy()
    {
        RemoveListener();
    }

    private void InitComponent()
    {
		if (mPanel == null)
        {
            // The parent panel is looked up once so that HIDE can reach it; it stays null if this
            // object is not under a GMMainPanel.
            mPanel = NGUITools.FindInParents<GMMainPanel>(this.transform);
        }
		
        if (mSendBtn)
        {
            UIEventListener.Get(mSendBtn).onClick = OnClickEnter;
        }

        if (mTable)
		{
            // Rows are created as children of the table's own GameObject, so mTable must be set
            // for ShowListInfo to have a root.
            mItemRoot = mTable.gameObject;
        }
    }

    private void InitData()
    {
        mItemPrefab = FS.LoadUI(CMDItemPath, typeof(GameObject)) as GameObject;
    }
    
    private void AddListener()
    {
        GMManager.GetInstance().CMDMgr.onListChanged += OnCMDListChanged;
        GMManager.GetInstance().CMDMgr.onUIOperation += OnCMDUIOperation;

        if (mInput != null)
        {
            EventDelegate.Add(mInput.onSubmit, OnSubmitCMD);
        }
    }

    private void RemoveListener()
    {
        GMManager.GetInstance().CMDMgr.onListChanged -= OnCMDListChanged;
        GMManager.GetInstance().CMDMgr.onUIOperation -= OnCMDUIOperation;
    }

    private void OnClickEnter(GameObject go)
    {
        OnSubmitCMD();
    }

    private void OnSubmitCMD()
    {
        if (mInput != null)
        {
            // The text is sent as typed, even if empty, and the field is cleared only after the
            // send.
            string cmd = mInput.value;
            GMManager.GetInstance().CMDMgr.SendCommand(cmd);
            mInput.value = string.Empty;
        }
    }

    private void OnCMDListChanged()
    {
        List<GMDefine.CommandParam> curList = GMManager.GetInstance().CMDMgr.cmdList;
        ShowListInfo(curList);
    }

    private void OnCMDUIOperation(GMDefine.UIOperation operation)
    {
        switch (operation)
        {
            case GMDefine.UIOperation.HIDE:
                {
                    if (mPanel != null)
                    {
                        mPanel.Hide();
                    }
                    break;
                }
        }
    }

    private void ShowListInfo(List<GMDefine.CommandParam> list)
    {
        if (list == null)
        {
            return;
        }

        Transform trans = mItemRoot.transform;

        // PreparePrefab is relied on to leave at least list.Count children under the root, since
        // each index up to Count is then read with GetChild.
        UIHelper.PreparePrefab(trans, list.Count, mItemPrefab);

        for (int i = 0, count = list.Count; i < count; i++)
        {
            Transform child = trans.GetChild(i);

            if (child != null)
            {
                // Zero-padded names keep name order equal to list order: index 7 becomes "0007"
                // and index 12 becomes "0012", which sorts after it.
                child.name = i.ToString("D4");
                GM_CMDItem item = child.GetComponent<GM_CMDItem>();

                if (item != null)
                {
                    item.ShowInfo(list[i]);
                }
            }
        }

        MoveToButtom();
    }

    private void MoveToButtom()
    {
        if (mScrollView != null)
        {
            // The position is reset first, then a vertical drag amount of 1 moves the view to the
            // bottom, but only when the content is taller than the view.
            mScrollView.ResetPosition();

            if (mScrollView.shouldMoveVertically)
            {
                mScrollView.SetDragAmount(0.0f, 1.0f, false);
            }
        }
    }
}
