/*
 * Shows pending friend applications as a list and reports the result of accepting or refusing
 * them. Awake loads the item prefab and subscribes three UILogicManager events, which OnDestroy
 * removes again. Each enable, and each list-posted event while active, reads
 * FriendSystem.Instance.ApplyList, fills one ApplyFriendItem per entry under the root and flags
 * the table for layout. The agree and refuse result events open a MessageOKPanel with a success
 * text or the matching error description. Reposition lets other code request a new layout, and
 * passes the request on to the MessagePanel found above this object on first enable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

public class FriendApplyMessage : MonoBehaviour {
    
    /// <summary>
    /// Looked up in UIPrefabManager.UIDefine when the component instance is created, before Awake
    /// loads the prefab from it.
    /// </summary>
    public readonly string itemPath = UIPrefabManager.UIDefine["ApplyFriendItem"];

    private UnityEngine.Transform mRoot;
    private UITable mTable;

    private GameObject mItemPrefab;

    private selneRo.Project.UIScript.MessagePanel mMsgPanel;

    private UnityEngine.Events.UnityAction mOnShowCallback;

    /// <summary>
    /// Size of ApplyList at the last refresh; it is left unchanged when ApplyList is null.
    /// </summary>
    private int mFriendApplyCount;
    public event UnityEngine.Events.UnityAction onShow
    {
        add
        {
            mOnShowCallback = (UnityEngine.Events.UnityAction)System.Delegate.Combine(mOnShowCallback, value);
        }

        remove
        {
            if (mOnShowCallback != null)
            {
                mOnShowCallback = (UnityEngine.Events.UnityAction)System.Delegate.Remove(mOnShowCallback, value); 
            }
        }
    }

    public int applyCount
    {
        get
        {
            return mFriendApplyCount;
        }
    }

    void Awake()
    {
        XDataFriendApplyMessage view = GetComponent<XDataFriendApplyMessage>();
        if (view != null)
        {
            enabled = view.enabled;
            mRoot = view.root;
        }

        Init();
    }

    void OnEnable()
    {
        InitShow();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    void Init()
    {
        InitComponent();
        AddListener();
    }

    void InitComponent()
    {
        mItemPrefab = cybeZo.FS.LoadUI(itemPath, typeof(GameObject)) as GameObject;

        if(mRoot != null)
        {
            mTable = mRoot.GetComponent<UITable>();
        }
    }

    void AddListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Message_FriendApplyListPosted, OnNotifyApplyListUpdated);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Message_FriendApplyAgreeResult, OnNotifyAgreeApplyResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Message_FriendApplyRefuseResult, OnNotifyRefuseApplyResult);
    }

    void RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Message_FriendApplyListPosted, OnNotifyApplyListUpdated);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Message_FriendApplyAgreeResult, OnNotifyAgreeApplyResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Message_FriendApplyRefuseResult, OnNotifyRefuseApplyResult);
    }

    void InitShow()
    {
        // The parent MessagePanel is searched for only once; until the first enable it stays null
        // and Reposition skips it.
        if (mMsgPanel == null)
        {
            mMsgPanel = NGUITools.FindInParents<selneRo.Project.UIScript.MessagePanel>(transform);
        }

        ShowList();
    }

    void ShowList()
    {
        List<FriendData> list = FriendSystem.Instance.ApplyList;

        if (list != null)
        {
            mFriendApplyCount = list.Count;

            ShowListInfo(list);
        }
    }

    /// <summary>
    /// Updates that arrive while inactive are dropped; the next OnEnable rebuilds from the current
    /// list.
    /// </summary>
    void OnNotifyApplyListUpdated(System.Object param)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        ShowList();
    }

    void OnNotifyAgreeApplyResult(System.Object param)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // The event argument is unboxed as an int result code: 0 means success and shows a
        // localized text, and any other code is looked up in ErrorManager.
        int result = (int)param;
        if (result == 0)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(344), MessageTipType.Default);
        }
        else
        {
            ErrorData errorData = null;
            TSingleton<ErrorManager>.GetInstance().GetData(result, out errorData);

            // Codes without an ErrorManager entry show no message.
            if(errorData != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
            }
        }
    }

    void OnNotifyRefuseApplyResult(System.Object param)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        int result = (int)param;
        if (result == 0)
        {
            // Same flow as the agree result, with its own success text.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(345), MessageTipType.Default);
        }
        else
        {
            ErrorData errorData = null;
            TSingleton<ErrorManager>.GetInstance().GetData(result, out errorData);

            if (errorData != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
            }
        }
    }

    void ShowListInfo(List<FriendData> list)
    {
        if (list == null || mItemPrefab == null || mRoot == null)
        {
            return;
        }

        int totalCount = list.Count;

        UIHelper.PreparePrefab(mRoot, totalCount, mItemPrefab);

        for (int i=0; i<totalCount; ++i)
        {
            FriendData data = list[i];

            var trans = mRoot.GetChild(i);

            if (trans != null)
            {
                // Index 12 becomes "0012", which keeps child names in list order.
                trans.name = i.ToString("D4");

                ApplyFriendItem view = trans.GetComponent<ApplyFriendItem>();
                if(view != null)
                {
                    view.UpdateApplyItem(data);
                }
            }
        }

        if(mTable != null)
        {
            // Sets the flag instead of calling Reposition, so the table lays itself out on its
            // next update.
            mTable.repositionNow = true;
        }

        if(mOnShowCallback != null)
        {
            mOnShowCallback();
        }
    }

    /// <summary>
    /// Public entry for layout changes: flags this table and asks the enclosing MessagePanel for a
    /// delayed table reset.
    /// </summary>
    public void Reposition()
    {
        if(mTable != null)
        {
            mTable.repositionNow = true;
        }

        if(mMsgPanel != null)
        {
            mMsgPanel.DelayResetTable();
        }
    }
}
