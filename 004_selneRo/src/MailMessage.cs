/*
 * Fills a UITable under a configured root with one mail item per mail from the mail system
 * singleton, newest first, and keeps that list in step with mail count changes. Awake reads the
 * root from an XDataMailMessage component, then loads the item prefab and subscribes to the mail
 * system. OnEnable redraws the list and then asks the server to mark the mails read. After every
 * redraw the onShow subscribers are called; MessagePanel uses this to read mailCount. Mails whose
 * attachment was collected are requested for deletion, and only one item at a time is left
 * unclipped.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic;
using UnityEngine.Events;

public class MailMessage : MonoBehaviour
{
    private GameObject mRoot;
   
    public readonly string mailItemPath = UIPrefabManager.UIDefine["MailItem"];
    private GameObject mItemPrefab;
    private Transform mRootTrans;
    private UITable mTable;
    private MessagePanel mMsgPanel;
    private MailItem_UI mShowWholeItem;
    /// <summary>
    /// Explicit add and remove accessors collect subscribers in mOnShowCallback, which ShowListInfo
    /// invokes after each redraw.
    /// </summary>
    public event UnityAction onShow
    {
        add
        {
            mOnShowCallback = (UnityAction)System.Delegate.Combine(mOnShowCallback, value);
        }
        remove
        {
            if (mOnShowCallback != null)
            {
                mOnShowCallback = (UnityAction)System.Delegate.Remove(mOnShowCallback, value);
            }
        }
    }
    private UnityAction mOnShowCallback;
    /// <summary>
    /// Set only by OnMailCountChanged, so it stays 0 until the mail system first reports a count
    /// change.
    /// </summary>
    private int mMailCount;
    public int mailCount
    {
        get
        {
            return mMailCount;
        }
    }

    void Awake()
    { 
        XDataMailMessage data = GetComponent<XDataMailMessage>();
        if (data != null)
        {
            enabled = data.enabled;
           
            mRoot = data.root;
        }
        // Init runs after mRoot is read because InitComponent needs it to get the transform and
        // UITable; without the data component mRoot stays null and ShowListInfo returns early.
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
        mItemPrefab = (GameObject)cybeZo.FS.LoadUI(mailItemPath, typeof(GameObject));

        if (mRoot != null)
        {
            mRootTrans = mRoot.transform;
            mTable = mRoot.GetComponent<UITable>();
        }
    }

    void AddListener()
    {
        cybeZo.TSingleton<MailSystem>.GetInstance().AddMailCountChangeListener(OnMailCountChanged);
        cybeZo.TSingleton<MailSystem>.GetInstance().AddMailOperationCallback(OnGetAccessory);
    }

    void RemoveListener()
    {
        cybeZo.TSingleton<MailSystem>.GetInstance().RemoveMailCountChangeListner(OnMailCountChanged);
        cybeZo.TSingleton<MailSystem>.GetInstance().RemoveMailOperationCallback(OnGetAccessory);
    }

    void InitShow()
    {
        if (mMsgPanel == null)
        {
            mMsgPanel = NGUITools.FindInParents<MessagePanel>(transform);
        }

        ShowList();
    }


    void OnMailCountChanged(int iCur, int iLast)
    {
        mMailCount = iCur;
        // The count is stored even while hidden, but the list is rebuilt only when active;
        // OnEnable redraws it on the next show.
        if (gameObject.activeInHierarchy)
        {
            ShowList();
        }
    }

    //邮件领取附件成功的回调
    void OnGetAccessory(int iInstanceID)
    {
        // Non-positive instance IDs are ignored, and deletion is requested only if a mail with
        // this ID is still in the mail system's list.
        if (iInstanceID <= 0)
            return;
        var range = cybeZo.TSingleton<MailSystem>.GetInstance().GetMailByFilterFun(mail => { return mail.InstanceID == iInstanceID; });

        if (range.MoveNext())
        {
            var v = range.Current;
            cybeZo.TSingleton<MailSystem>.GetInstance().RequestDeletMail(iInstanceID);
        }

    }

    void ShowList()
    {
        List<MailInfo> infos = cybeZo.TSingleton<MailSystem>.GetInstance().MailList;
        ShowListInfo(infos);
        ReadMail();
    }


    void ShowListInfo(List<MailInfo> list)
    {
        if (list == null || mItemPrefab == null || mRoot == null)
            return;
        // Sorts the mail system's own list in place, so its order changes for every other reader
        // too.
        list.Sort(SortByTime);

        int len = list.Count;

        // The loop below matches mails to children by index, so the root must hold at least len
        // children after this call.
        UIHelper.PreparePrefab(mRootTrans, len, mItemPrefab);
         
        for (int i = 0; i < len; ++i)
        {
            MailInfo info = list[i];
            Transform itemTrans = mRootTrans.GetChild(i);
            if (itemTrans != null)
            {
                // Names are zero-padded to four digits, e.g. index 3 becomes "0003", so they sort
                // as strings in the same order as the list.
                itemTrans.name = i.ToString("D4");
                MailItem_UI item = itemTrans.GetComponent<MailItem_UI>();
                if (item != null)
                {
                    item.UpdateMailItem(info);
                }
            }
        }
        if (mTable != null)
        {
            mTable.repositionNow = true;
        }
        if (mOnShowCallback != null)
            mOnShowCallback();
    }

    public void Reposition()
    {
        if (mTable != null)
        {
            mTable.repositionNow = true;
        }

        if (mMsgPanel != null)
        {
            mMsgPanel.DelayResetTable();
        }
    }

    int SortByTime(MailInfo mailA, MailInfo mailB)
    {
        if (mailA == null || mailB == null)
            return 0;

        // Negating the comparison gives descending order: a mail received later sorts before an
        // earlier one. A null mail compares equal to anything.
        return mailA.ReceiveTime.CompareTo(mailB.ReceiveTime) * (-1);
    }

    public void ReadMail()
    {
        // Requests a read for every mail instance ID, but only while the unread flag is true; when
        // it is false, no request is sent.
        if (cybeZo.TSingleton<MailSystem>.GetInstance().hasUnReadMail.Value)
        {
            cybeZo.TSingleton<selneRo.GameLogic.Others.MailSystem>.GetInstance().RequestReadMailList(cybeZo.TSingleton<MailSystem>.GetInstance().MailInstanceIDList);
        }
    }

    public void ClipOtherMail(MailItem_UI curWholeMail)
    {
        // Tracks the single item shown in full. Opening a different item clips the previous one
        // back, and passing the same item again changes nothing.
        if (mShowWholeItem == null)
        {
            mShowWholeItem = curWholeMail;
        }
        else if (!mShowWholeItem.Equals(curWholeMail))
        {
            mShowWholeItem.ClipLabel();
            mShowWholeItem = curWholeMail;
        }
    }
}
