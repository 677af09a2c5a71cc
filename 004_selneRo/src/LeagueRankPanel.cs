/*
 * Shows a league leaderboard for one match in a recycled scroll list. The menu type passed to Show
 * decides whether it shows the preselection ranking or the career ranking. Show resets the list
 * state and asks the league rank manager for data. The manager's change events then build the list
 * on the first reply and update it in place on later replies. When a drag ends with the content
 * pulled more than 100 units out of the panel's bounds on the negative y side, the next list
 * request is sent. For the preselection type, a pinned row shows the player's own corps rank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using cybeZo;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others.LeagueSystem;

public class LeagueRankPanel:NGUIBasePanel
{
    /// <summary>
    /// Match whose ranking is shown. Show sets it, and every manager event is compared against it
    /// so events for other matches are ignored.
    /// </summary>
    public int matchID
    {
        get;
        private set;
    }

    /// <summary>
    /// Picks which list is requested and which change event is honored. Preelect uses the match
    /// rank list and the own-rank row; Career uses the career list.
    /// </summary>
    public LeagueMatchItem.MenuType type
    {
        get;
        private set;
    }

    /// <summary>
    /// mIsFirstOK is set once the preselection list arrives and mIsMyOK once the own corps rank
    /// arrives. CheckLeagueReusultPanel reads scores only when both are set.
    /// </summary>
    bool mIsFirstOK;
    bool mIsMyOK;
    private UIScrollView mScrollView;
    private GameObject mMyRankObj;
    private Transform mRoot;
    /// <summary>
    /// Recycling list that creates its rows through OnInitItem. It is built in InitData and driven
    /// every frame by LateUpdate once data has arrived.
    /// </summary>
    private DynamicScrollView<LeagueRankInfo> mDynamicSV;
    private Transform mRootTrans;
    private UIPanel mPanel;
    /// <summary>
    /// False until the first data event after a Show. It decides between a full InitData with
    /// repositioning and an in-place UpdateDataList.
    /// </summary>
    private bool mIsInitList;
    /// <summary>
    /// Own rank from the last own-rank info, or -1 until one arrives. CheckMyRankShow formats it
    /// with D4 for a child lookup, so 7 becomes 0007.
    /// </summary>
    private int mMyRank = -1;
    private List<LeagueRankInfo> mRankList = new List<LeagueRankInfo>();
    private List<LeagueRankInfo> mCareerList = new List<LeagueRankInfo>();

    /// <summary>
    /// Copies the references set up on the XDataLeagueRankPanel component before base.Awake runs.
    /// Without that component these fields stay null, and the null-guarded steps later skip their
    /// work.
    /// </summary>
    protected override void Awake()
    {
        XDataLeagueRankPanel xdata = GetComponent<XDataLeagueRankPanel>();
        if (xdata != null)
        {
            this.enabled = xdata.enabled;
            mScrollView = xdata.scrollView;
            mRootTrans = xdata.root;
            mMyRankObj = xdata.myRank;
        }
        base.Awake();
    }

    public void Show(int matchId,LeagueMatchItem.MenuType type)
    {
        base.Show();
        // A non-positive id is only logged; it is still stored and used for the requests.
        if (matchId <= 0)
        {
            Debug.LogError("MatchID is error " + matchId);
        }
        matchID = matchId;
        this.type = type;
        InitWhenShow(matchID);
    }

    bool mIsInitFinished = false;

    protected override void OnDestroy()
    {
        // The manager belongs to a singleton, so unsubscribing stops it from calling into this
        // destroyed panel.
        RemoveListener();
        base.OnDestroy();
    }

    bool mIsLateUpdate = false;
    private void LateUpdate()
    {
        // Set once a list has data, after which DynamicLoad runs every frame so the dynamic list
        // can follow scrolling.
        if (mIsLateUpdate)
        {
            if (mDynamicSV != null)
            {
                mDynamicSV.DynamicLoad();
            }
        }
    }

    public void Reset()
    {
        // Makes the next data event rebuild the list instead of updating it.
        mIsInitList = false;
    }
    protected override void Initialize()
    {
        // Subscribes, then loads the row prefab and builds the list. The panel reference is read a
        // frame later in DelayInit, and drag paging cannot trigger until it is set.
        AddListener();
        base.Initialize();
        InitData();
        StartCoroutine(DelayInit());
        if (mScrollView != null)
        {
            mScrollView.onDragFinished += OnDragFinished;
        }
    }


    IEnumerator DelayInit()
    {
        // Waits until the end of the frame before reading the scroll view's panel. Until then,
        // OnDragFinished and CheckMyRankShow do nothing because mPanel is null.
        yield return new WaitForEndOfFrame();
        if (mScrollView != null)
        {
            mPanel = mScrollView.panel;
        }
    }
    private void InitWhenShow(int matchId)
    {
        // Resetting first makes the reply for this match rebuild the list rather than update the
        // previous match's rows.
        Reset();
        if (type == LeagueMatchItem.MenuType.Preelect)
        {
            // Both the list and the own corps rank are requested. Their replies arrive through
            // OnNotifyRankList and OnNotifyCorpsRank.
            TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.RequestLeagueRankList(matchId, true);
            TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.RequestCorpsRankInfo(matchId, TSingleton<CorpsSystem>.GetInstance().myCorpsID);
            UITools.SetActive(mMyRankObj, true);
            // Shows whatever own-rank info the manager already holds; the row is hidden if there
            // is none yet.
            ShowMyItemInfo(matchId);
        }
        else if (type == LeagueMatchItem.MenuType.Career)
        {
            TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.RequestCareerRankList(matchId, true);
            UITools.SetActive(mMyRankObj, false);
        }
    }

    void InitData()
    {
        // The row prefab path comes from the UI definition key Wca_Item. If the prefab fails to
        // load, Init is skipped.
        GameObject itemPrefab = (GameObject)cybeZo.FS.LoadUI(GetItemPrefabPath(), typeof(GameObject));
        mDynamicSV = new DynamicScrollView<LeagueRankInfo>();
        if (mDynamicSV != null && mScrollView != null && itemPrefab != null)
        {
            mDynamicSV.Init(itemPrefab, mScrollView, null);
        }
    }

    private void AddListener()
    {
        LeagueRankManager mgr = TSingleton<LeagueSystem>.GetInstance().leagueRankMgr;
        mgr.corpsRankAction += OnNotifyCorpsRank;
        mgr.onMatchRankListChanged += OnNotifyRankList;
        mgr.onCareerRankListChanged += OnNotifyCareerRankListChanged;
    }

    private void RemoveListener()
    {
        LeagueRankManager mgr = TSingleton<LeagueSystem>.GetInstance().leagueRankMgr;
        mgr.onMatchRankListChanged -= OnNotifyRankList;
        mgr.onCareerRankListChanged -= OnNotifyCareerRankListChanged;
        mgr.corpsRankAction -= OnNotifyCorpsRank;

        if (null != mScrollView)
        {
            mScrollView.onDragFinished -= OnDragFinished;
        }
    }

    void OnDragFinished()
    {
        if (mPanel != null && mScrollView != null)
        {
            Bounds bound = mScrollView.bounds;
            // Offset the content would need to fit back inside the panel. A y value below -100,
            // such as -150, requests more of the current type's list.
            Vector2 mov = mPanel.CalculateConstrainOffset(bound.min, bound.max);
            if (mov.y < -100f)
            {
                if (type == LeagueMatchItem.MenuType.Preelect)
                {
                    TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.RequestLeagueRankList(matchID, false);
                }
                else if (type == LeagueMatchItem.MenuType.Career)
                {
                    TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.RequestCareerRankList(matchID, false);
                }
            }
        }
    }

    void OnNotifyRankList(int matchId)
    {
        // Ignores the event when the panel is hidden, when it shows career ranks, or when the
        // event is for another match.
        if (!this.gameObject.activeInHierarchy ||
            type != LeagueMatchItem.MenuType.Preelect || matchId != matchID)
        {
            return;
        }
        List<LeagueRankInfo> list = TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.GetMatchRankList(matchID);
        if (list != null)
        {
            mRankList.Clear();
            mRankList.AddRange(list);
        }
        if (mRankList == null)
        {
            Debug.LogError("The Rank List is null");
            return;
        }
        SortRankList();
        if (!mIsInitList)
        {
            ShowListInfo(mRankList);
            if (mDynamicSV != null)
            {
                mDynamicSV.Reposition();
                if (base.gameObject.activeSelf)
                {
                    StartCoroutine("DelayResetPosition");
                }
            }
            mIsInitList = true;
        }
        else
        {
            UpdateListInfo(mRankList);
        }
        // Marks the list as received for the result check.
        SetFirstOK();
    }

    void OnNotifyCareerRankListChanged(int matchId)
    {
        // Follows the same flow as OnNotifyRankList for the career list, but sets no ready flag.
        if (!this.gameObject.activeInHierarchy ||
            matchId != matchID || type != LeagueMatchItem.MenuType.Career)
        {
            return;
        }
        List<LeagueRankInfo> list = TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.GetCareerRankList(matchID);
        if (list != null)
        {
            mCareerList.Clear();
            mCareerList.AddRange(list);
        }
        if (mCareerList == null)
        {
            Debug.LogError("The Rank List is null");
            return;
        }
        mCareerList.Sort(SortByRank);
        if (!mIsInitList)
        {
            ShowListInfo(mCareerList);
            if (mDynamicSV != null)
            {
                mDynamicSV.Reposition();
                if (base.gameObject.activeSelf)
                {
                    StartCoroutine("DelayResetPosition");
                }
            }
            mIsInitList = true;
        }
        else
        {
            UpdateListInfo(mCareerList);
        }
    }



    void ShowListInfo(List<LeagueRankInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The list is null!");
            return;
        }
        if (mDynamicSV != null)
        {
            mDynamicSV.InitData(list, OnInitItem);

            // Turns on the per-frame DynamicLoad in LateUpdate.
            mIsLateUpdate = true;
        }
    }

    void OnInitItem(DynamicScrollItem item, LeagueRankInfo info)
    {
        if (item != null)
        {
            // Rows are named by their data index padded to four digits, so index 12 becomes 0012.
            // CheckMyRankShow finds rows by this name.
            item.name = item.dataIndex.ToString("D4");
            LeagueRankItem itemScript = item.GetComponent<LeagueRankItem>();
            if (itemScript != null && info != null)
            {
                itemScript.ShowLeagueRank(info);
            }
        }
    }

    void UpdateListInfo(List<LeagueRankInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The list is null!");
            return;
        }
        if (mDynamicSV != null)
        {
            mDynamicSV.UpdateDataList(list, true);

            mIsLateUpdate = true;
        }
    }

    void CouldMyLeagueRankInList()
    {
        if (mMyRankInfo != null)
        {
            int rank = mMyRankInfo.rank;
            int index = mRankList.FindIndex((LeagueRankInfo data) =>
                {
                    return data.rank == rank;
                });
            if (index >= 0)
            {
                mRankList.RemoveAt(index);
            }
        }
    }

    private void CheckMyRankShow()
    {
        // Finds the row named after the own rank and nudges its position up by 0.03 before testing
        // visibility. The pinned own-rank row is hidden while that row is visible and shown
        // otherwise, including when no such row exists.
        if (mScrollView != null && mRootTrans != null && mPanel != null)
        {
            Transform trans = mRootTrans.FindChild(mMyRank.ToString("D4"));
            if (trans != null)
            {
                mMyRankPos = trans.position;
                mMyRankPos.y += 0.03f;
                bool isVisible = mPanel.IsVisible(mMyRankPos);
                NGUITools.SetActive(mMyRankObj, !isVisible);
            }
            else
            {
                NGUITools.SetActive(mMyRankObj, true);
            }
        }
    }

    Vector3 mMyRankPos = Vector3.zero;

    LeagueRankInfo mMyRankInfo;

    void OnNotifyCorpsRank(int matchId, int corpsId)
    {
        // Only the reply for this match and the player's own corps updates the own row and sets
        // the ready flag.
        if (matchId == matchID && corpsId == TSingleton<CorpsSystem>.GetInstance().myCorpsID)
        {
            ShowMyItemInfo(matchId);
            SetMyOK();
        }
    }
    void ShowMyItemInfo(int matchId)
    {
        // The pinned row is hidden when the info, the row or its LeagueRankItem is missing;
        // mMyRank then keeps its old value.
        mMyRankInfo = TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.GetMyLeagueRankInfo(matchId);
        if (mMyRankObj != null && mMyRankInfo != null)
        {
            LeagueRankItem itemScript = mMyRankObj.GetComponent<LeagueRankItem>();
            if (itemScript != null)
            {
                itemScript.ShowLeagueRank(mMyRankInfo);
                mMyRank = mMyRankInfo.rank;
                UITools.SetActive(mMyRankObj, true);
            }
            else
            {
                UITools.SetActive(mMyRankObj, false);
            }
        }
        else
        {
            UITools.SetActive(mMyRankObj, false);
        }
    }
    void SortRankList()
    {
        if (mRankList != null)
        {
            mRankList.Sort(SortByRank);
        }
    }

    /// <summary>
    /// Orders by ascending rank and puts rank 0 after ranked entries, so ranks 0, 3, 1 sort to 1,
    /// 3, 0. A null on either side counts as equal.
    /// </summary>
    int SortByRank(LeagueRankInfo infoA, LeagueRankInfo infoB)
    {
        if (infoA == null || infoB == null)
        {
            return 0;
        }
        if (infoA.rank == 0)
        {
            return 1;
        }
        else if (infoB.rank == 0)
        {
            return -1;
        }
        return infoA.rank.CompareTo(infoB.rank);
    }

    //延时调整位置
    IEnumerator DelayResetPosition()
    {
        // Waits 0.1 seconds after Reposition before resetting the scroll position.
        yield return new WaitForSeconds(0.1f);
        if (mDynamicSV != null)
        {
            mDynamicSV.ResetPosition();
        }
    }

    string GetItemPrefabPath()
    {
        string path = string.Empty;
        path = UIPrefabManager.UIDefine["Wca_Item"];
        return path;
    }

    void SetFirstOK()
    {
        mIsFirstOK = true;
        CheckLeagueReusultPanel();
    }

    void SetMyOK()
    {
        mIsMyOK = true;
        CheckLeagueReusultPanel();
    }
    void CheckLeagueReusultPanel()
    {
        // Runs after each ready flag is set. Once both are set, it reads the top entry's integral
        // and the own integral and rank, using 0 for any missing value.
        if (mIsFirstOK && mIsMyOK)
        {
            int firstScore = 0;
            int myScore = 0;
            int myRank = 0;
            if (mRankList.Count > 0)
            {
                LeagueRankInfo first = mRankList[0];
                firstScore = first.integral;
            }
            if (mMyRankInfo != null)
            {
                myScore = mMyRankInfo.integral;
                myRank = mMyRankInfo.rank;
            }
        }
    }
}
