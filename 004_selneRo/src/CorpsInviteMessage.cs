/// <summary>
/// Module:军团邀请消息界面
/// Title: 消息盒子列表
/// Description: The script is used to display corps invite message
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using selneRo.GameLogic.Others.CorpsSystem;

/// <summary>
/// Builds one list item per pending corps invite under the configured root, and redraws whenever
/// the invite manager reports a change or this object is enabled.
/// </summary>
public class CorpsInviteMessage : MonoBehaviour
{
    private GameObject mRoot;
    /// <summary>
    /// Count of invites seen by the last ShowList; CheckMsgCount returns it, and it stays 0 until
    /// the first redraw.
    /// </summary>
    private int mInviteCount;

    public readonly string inviteItemPath = "UIPrefab/MainInterface/Message/CorpsInviteMsgItem";
    private GameObject mItemPrefab;
    private Transform mRootTrans;
    private UITable mTable;

    /// <summary>
    /// Holds the handlers added through onShow; Delegate.Combine with a null start yields the new
    /// handler, and Remove returns null once the last one is gone.
    /// </summary>
    private UnityEngine.Events.UnityAction mOnShowList;

    public event UnityEngine.Events.UnityAction onShow
    {
        add
        {
            mOnShowList = (UnityEngine.Events.UnityAction)System.Delegate.Combine(mOnShowList, value);
        }

        remove
        {
            if (mOnShowList != null)
            {
                mOnShowList = (UnityEngine.Events.UnityAction)System.Delegate.Remove(mOnShowList, value);
            }
        }
    }

    /// <summary>
    /// Awake runs before OnEnable, so the root and prefab are in place and the listener is
    /// registered before the first ShowList.
    /// </summary>
    void Awake()
    {
        XDataCorpsInviteMessage view = GetComponent<XDataCorpsInviteMessage>();
        if (view != null)
        {
            enabled = view.enabled;
            mRoot = view.root;
        }

        Init();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    void OnEnable()
    {
        InitShow();
    }

    void Init()
    {
        InitComponent();
        AddListener();
    }

    void InitComponent()
    {
        mItemPrefab = cybeZo.FS.LoadUI(inviteItemPath, typeof(GameObject)) as GameObject;

        if (mRoot != null)
        {
            mRootTrans = mRoot.transform;
            mTable = mRoot.GetComponent<UITable>();
        }
    }

    void AddListener()
    {
        cybeZo.TSingleton<CorpsSystem>.GetInstance().inviteMgr.onInviteListChanged += OnListChanged;
    }

    void RemoveListener()
    {
        cybeZo.TSingleton<CorpsSystem>.GetInstance().inviteMgr.onInviteListChanged -= OnListChanged;
    }

    void InitShow()
    {
        ShowList();
    }

    /// <summary>
    /// Changes that arrive while hidden are ignored; OnEnable redraws from the current list, so
    /// nothing is lost.
    /// </summary>
    void OnListChanged()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        ShowList();
    }

    void ShowList()
    {
        List<CorpsInviteInfo> list = cybeZo.TSingleton<CorpsSystem>.GetInstance().inviteMgr.inviteList;
        mInviteCount = list.Count;

        ShowListInfo(list);
        // Reading happens on every redraw, so a change that arrives while the list is visible is
        // marked read at once.
        ReadInvite();
    }

    void ShowListInfo(List<CorpsInviteInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The list is null!");
            return;
        }

        if (mItemPrefab == null || mRoot == null)
        {
            return;
        }

        int totalCount = list.Count;
        // The loop below takes child i for each of totalCount entries, so it relies on
        // PreparePrefab leaving at least that many children under the root.
        UIHelper.PreparePrefab(mRootTrans, totalCount, mItemPrefab);

        for (int i = 0; i < totalCount; ++i)
        {
            CorpsInviteInfo info = list[i];
            Transform trans = mRootTrans.GetChild(i);

            if (trans != null)
            {
                // The built format string is "D4", so index 7 becomes "0007" and child names sort
                // in list order.
                trans.name = i.ToString(string.Format("D{0}", 4));
                CorpsInviteMsgItem invitItem = trans.GetComponent<CorpsInviteMsgItem>();
                if(invitItem != null)
                {
                    invitItem.ShowItemInfo(info);
                }
            }
        }

        if(mTable != null)
        {
            mTable.Reposition();
        }

        // Raised only after the items are filled and the table is laid out; not raised when the
        // list, prefab or root is missing.
        if (mOnShowList != null)
        {
            mOnShowList();
        }
    }

    //已读取邀请消息,将小红点消除
    public void ReadInvite()
    {
        cybeZo.TSingleton<CorpsSystem>.GetInstance().inviteMgr.ReadInvite();
    }

    public int CheckMsgCount()
    {
        return mInviteCount;
    }
}
