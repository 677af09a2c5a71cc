/*
 * Drives one row in the observable-match list. Awake copies its widget references from
 * XDataObMatchItem, and DelayInit gathers the ObMatchCorpsItem of each corps object at the end of
 * the frame. ShowItemInfo, called by ObMatchPanel as rows are filled, fills the elapsed-time label
 * and passes team data to the corps items. If those items aren't gathered yet, the data is kept in
 * currentInfo and shown when DelayInit finishes. Clicking the row toggles a detail section, closes
 * the open detail of sibling rows and asks the panel to reposition, while the OB button requests
 * to watch the match.
 */
using System;
using System.Collections;
using UnityEngine;
using selneRo.Project.Assets.Scripts.OB;

public class ObMatchItem : MonoBehaviour
{
    private float mExtraHeight;
    private UILabel mGameTimeLabel; 
    private GameObject[] mCorpsItems;
    private GameObject mDetailObj;
    private bool mIsOpenDetail;

    private bool mInitFinished;
    private ObMatchCorpsItem[] mObCorpsItems;
    private float mLastTime;
    private ObMatchPanel mPanel;
    private DynamicScrollItem mDynamicItem;

    private void Awake()
    {
        XDataObMatchItem bind = GetComponent<XDataObMatchItem>();
        if (bind != null)
        {
            this.enabled = bind.enabled;
            mGameTimeLabel = bind.time;
            mCorpsItems = bind.corpsItems;
            mDetailObj = bind.detail;
            mExtraHeight = bind.extraH;
        }
        Init();
    }

    private void Init()
    {
        InitComponent();
        if (gameObject.activeSelf)
        {
            // Started only when the object is active, since Unity cannot start a coroutine on an
            // inactive GameObject.
            StartCoroutine("DelayInit");
        }
    }

    private void InitComponent()
    {
        Transform trans = transform;
        //button
        GameObject btn = UITools.GetUIGameObject(trans, "Button OB");
        if (btn)
        {
            UIEventListener.Get(btn).onClick = OnClickOb;
        }
    }

    private IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();
        // A null corps array leaves mObCorpsItems unset, so team info is never shown for this row.
        if (mCorpsItems != null)
        {
            mObCorpsItems = new ObMatchCorpsItem[mCorpsItems.Length];
            for (int i = 0, imax = mObCorpsItems.Length; i < imax; i++)
            {
                mObCorpsItems[i] = mCorpsItems[i].GetComponent<ObMatchCorpsItem>();
            }
        }
        // Data may arrive before this flag is set, so the stored currentInfo is shown here.
        mInitFinished = true;
        if (currentInfo != null)
        {
            ShowCorpsItemsInfo(currentInfo.m_ObTeamInfo);
        }
    }

    public OBGameInfo currentInfo { get; private set; }
    public void ShowItemInfo(OBGameInfo info)
    {
        if (info == null)
        {
            Debug.LogError("The Oberver Game Info is null!");
            return;
        }
        // Found lazily on first fill because the row is created inside the panel's scroll view.
        if (mPanel == null)
            mPanel = NGUITools.FindInParents<ObMatchPanel>(transform);
        currentInfo = info;
        if (mGameTimeLabel)
        {
            if (info.ElapseTime > 0)
            {
                // ElapseTime is compared with whole seconds since TimeHelper.MinTime. For example,
                // 1000.2 s rounds up to 1001, and ElapseTime 875 gives 126 seconds, shown as
                // "02:06".
                TimeSpan elapseTime = selneRo.GameLogic.GameStrategy.ServerTime.CurServerTime - selneRo.GameLogic.Helper.TimeHelper.MinTime;
                int totalSeconds = (int)System.Math.Ceiling(elapseTime.TotalSeconds) - info.ElapseTime;
                // A negative result leaves the label with its previous text.
                if (totalSeconds >= 0)
                {
                    int minute = totalSeconds / 60;
                    int second = totalSeconds % 60;
                    mGameTimeLabel.text = string.Format("{0}:{1}", minute >= 10 ? minute.ToString() : (minute.ToString("D2")), second.ToString("D2"));
                }
            }
            else
            {
                // A non-positive ElapseTime shows the fixed UI string 4203 instead of a clock.
                mGameTimeLabel.text = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4203);
            }
        }
        if (mInitFinished)
        {
            ShowCorpsItemsInfo(info.m_ObTeamInfo);
        }
        else if (gameObject.activeSelf)
        {
            StartCoroutine("DelayInit");
        }
        // Collapses the detail on every fill, so a recycled row never keeps another match's open
        // state.
        Reset();
    }

    private void ShowCorpsItemsInfo(OBTeamInfo[] infos)
    {
        if (infos == null)
        {
            Debug.LogError("The observer corps info is null!");
            return;
        }
        for (int i = 0, icount = infos.Length; i < icount; i++)
        {
            // Teams beyond the number of corps widgets are ignored.
            if (i < mObCorpsItems.Length)
            {
                mObCorpsItems[i].ShowItemInfo(infos[i]);
            }
        }
    }

    #region Event
    private void OnClickOb(GameObject go)
    {
        if(CouldClick() && currentInfo != null)
        {
            // Packs ServerID into the high 32 bits and GameID into the low bits. For example,
            // ServerID 3 and GameID 17 give 12884901888 + 17 = 12884901905.
            long obgameID = ((long)currentInfo.ServerID << 32) + currentInfo.GameID;
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.OB.OBGameSystem>.GetInstance().RequestOBGame(obgameID);
        }
    }

    private bool CouldClick()
    {
        bool bCould = false;
        // Allows one request per 2 seconds of Time.time. Because mLastTime starts at 0, the first
        // click also needs Time.time above 2.
        if (Time.time - mLastTime > 2)
        {
            bCould = true;
            mLastTime = Time.time;
        }
        return bCould;
    }

    private void OnClick()
    {
        mIsOpenDetail = !mIsOpenDetail;
        SetDetailInfoState(mIsOpenDetail);
        // BroadcastMessage reaches this row too, so UpdateDetailState skips the sender and closes
        // only the other open rows.
        transform.parent.BroadcastMessage("UpdateDetailState", gameObject, SendMessageOptions.DontRequireReceiver);
        // The panel repositions its table so rows below move for the changed height.
        RepositionItem();
    }

    private void SetDetailInfoState(bool bOpen)
    {
        NGUITools.SetActive(mDetailObj, bOpen);
        SetExtraHeight(bOpen);
    }

    private void RepositionItem()
    {
        if (mPanel != null)
        {
            mPanel.Reposition();
        }
    }

    /// <summary>
    /// and height For dynamic scroll view.
    /// </summary>
    /// <param name="bActive"></param>
    private void SetExtraHeight(bool bActive)
    {
        if (mDynamicItem == null)
        {
            mDynamicItem = GetComponent<DynamicScrollItem>();
        }
        if (mDynamicItem != null)
        {
            if (bActive)
            {
                // The extra height is passed negated while the detail is open, and
                // DynamicScrollItem.Reset undoes it when it closes.
                mDynamicItem.SetExtraParam(mExtraHeight * -1);
            }
            else
            {
                mDynamicItem.Reset();
            }
        }
    }

    public void Reset()
    {
        mIsOpenDetail = false;
        SetDetailInfoState(false);
    }

    public void UpdateDetailState(GameObject go)
    {
        // Only other rows respond, and only if their detail is open, so exactly one detail stays
        // expanded.
        if(go != gameObject)
        {
            if(mIsOpenDetail)
            {
                mIsOpenDetail = false;
                SetDetailInfoState(mIsOpenDetail);
            }
        }
    }
    #endregion
}
