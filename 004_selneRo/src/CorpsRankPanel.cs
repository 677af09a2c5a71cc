/*
 * Shows a ranking list of corps in a scroll view, plus a pinned row for the player's own corps.
 * Showing the panel asks CorpsSystem for the rank list and, when the player has a corps, for its
 * info. CorpsSystem's change notifications then copy, filter and sort the list, and either build
 * the dynamic scroll view the first time or update it in place. Each LateUpdate, once data has
 * arrived, the scroll view loads its visible rows and the pinned row is shown only while the own
 * corps' row is not visible in the panel. Initialize must run InitComponent before InitListener
 * and InitData, because both use the components and prefab it looks up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

public class CorpsRankPanel : NGUIBasePanel
{
    /*************************************************
     包含显示宗门组队与宗门排行
     * ***********************************************/
    private bool mIsLateUpdate;
    /// <summary>
    /// False until the first list is built; while it is false, the next list notification rebuilds
    /// the scroll view instead of updating it.
    /// </summary>
    private bool mIsInitList;
    /// <summary>
    /// An own rank above this value turns the pinned row on as soon as corps info arrives; ranks 1
    /// to 4 wait for the LateUpdate visibility check.
    /// </summary>
    public static readonly int showMyItemRank = 4;
    /// <summary>
    /// Rank of the player's corps; -1 means none is known, which stops the LateUpdate visibility
    /// check.
    /// </summary>
    private int mMyRank = -1;

    private GameObject mItemPrefab;
    
    private GameObject mMyCorpsItemObj;
    private CorpsRankItem mMyCorpsItem;
    /// <summary>
    /// Reused buffer for the world position that is tested against the panel.
    /// </summary>
    private Vector3 mMyPos = Vector3.zero;

    private UIScrollView mScrollView;
    private UIPanel mPanel;
    private UIGrid mGrid;
    private Transform mRootTrans;

    private DynamicScrollView<CorpsInfo> mDynamicSV;//动态scrollview

    private List<CorpsInfo> mCorpsRankList = new List<CorpsInfo>();

    /// <summary>
    /// When false, InitShow sends no requests and the panel keeps its last list.
    /// </summary>
    private bool mUpdateWhenShow = true;
    
    public override void Show()
    {
        base.Show();
        InitShow();
    }

    public override bool Hide()
    {
        ResetHide();
        return base.Hide();
    }

    /// <summary>
    /// Does nothing until ShowCorpsList or UpdateCorpsList has set mIsLateUpdate, so no rows are
    /// loaded before data exists.
    /// </summary>
    void LateUpdate()
    {
        if (mIsLateUpdate)
        {
            if (mDynamicSV != null)
            {
                mDynamicSV.DynamicLoad();
            }
            
            if (mMyRank >= 0)
            {
                CheckIsMyCorpsShow();
            }
        }
    }

    /// <summary>
    /// Passing true also clears mIsInitList, so the next list notification rebuilds the list from
    /// scratch instead of updating it.
    /// </summary>
    public void SetShowState(bool bUpdate)
    {
        mUpdateWhenShow = bUpdate;
        if (bUpdate)
        {
            mIsInitList = false;
        }
    }

    void InitShow()
    {
        if (mUpdateWhenShow)
        {
            // The list request passes true here, unlike the false sent from OnDragFinished.
            TSingleton<CorpsSystem>.GetInstance().RequestCorpsRankList(true);
            if (TSingleton<CorpsSystem>.GetInstance().myCorpsID > 0)
            {
                TSingleton<CorpsSystem>.GetInstance().RequestCorpsBaseInfo(TSingleton<CorpsSystem>.GetInstance().myCorpsID);
            }
            else
            {
                // Without a corps, the pinned row is hidden and mMyRank is reset so that
                // LateUpdate stops checking it.
                mMyRank = -1;
                UITools.SetActive(mMyCorpsItemObj, false);
            }
        }
    }
    
    void ResetHide()
    {

    }
    
    protected override void Initialize()
    {
        base.Initialize();
        
        InitComponent();
        InitListener();
        InitData();
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    void InitComponent()
    {
        Transform frame = transform;

        Transform tf = frame.Find("TeamList/ScrollView");
        if (tf)
        {
            mPanel = tf.GetComponent<UIPanel>();
            mScrollView = tf.GetComponent<UIScrollView>();
        }

        tf = frame.Find("TeamList/ScrollView/Root");
        if (tf)
        {
            mRootTrans = tf;
            mGrid = mRootTrans.GetComponent<UIGrid>();
        }
        
        tf = frame.Find("Bottom/TeamRank");
        if (tf)
        {
            mMyCorpsItemObj = tf.gameObject;
            if (mMyCorpsItemObj != null)
            {
                mMyCorpsItemObj.SetActive(false);
                UIEventListener.Get(mMyCorpsItemObj).onClick = OnClickMyCorpsItem; 
            }
        }

        // Loaded here because InitData needs the row prefab; if loading fails, InitData leaves the
        // dynamic scroll view uninitialized.
        mItemPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["TeamRankItem"], typeof(GameObject));
    }

    void InitListener()
    {
        // Both listeners are removed again in OnDestroy, so the singleton does not keep calling a
        // destroyed panel.
        TSingleton<CorpsSystem>.GetInstance().AddCorpsRankListChangedListener(OnNotifyCorpsListChanged);
        TSingleton<CorpsSystem>.GetInstance().AddCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);

        if (mScrollView != null)
        {
            mScrollView.onDragFinished += OnDragFinished;
        }
    }
    
    void RemoveListener()
    {
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsRankListChangedListener(OnNotifyCorpsListChanged);
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
        if (mScrollView != null)
        {
            mScrollView.onDragFinished -= OnDragFinished;
        }
    }

    void InitData()
    {
        mDynamicSV = new DynamicScrollView<CorpsInfo>();
        if (mDynamicSV != null && mItemPrefab != null && mScrollView != null)
        {
            mDynamicSV.Init(mItemPrefab, mScrollView, null);
        }
    }

    void ShowCorpsList(List<CorpsInfo> list)
    {
        if (mDynamicSV != null)
        {
            mDynamicSV.InitData(list, OnInitItemCallback);
            if (!mIsLateUpdate)
            {
                mIsLateUpdate = true;
            }

            // Marks the list as built, so later notifications go through UpdateCorpsList until
            // SetShowState(true) resets it.
            mIsInitList = true;
        }
    }

    void UpdateCorpsList(List<CorpsInfo> list)
    {
        if (mDynamicSV != null)
        {
            mDynamicSV.UpdateDataList(list, true);
            if (!mIsLateUpdate)
            {
                mIsLateUpdate = true;
            }
        }
    }

    //动态加载回调
    void OnInitItemCallback(DynamicScrollItem item, CorpsInfo data)
    {
        if (item != null)
        {
            // Rows are named by their data index in four digits, e.g. index 7 becomes "0007";
            // CheckIsMyCorpsShow relies on this format to find the own row.
            item.name = item.dataIndex.ToString("D4");
            var scrollItem = item.GetComponent<CorpsRankItem>();
            if (scrollItem != null)
            {
                scrollItem.ShowItemInfo(data);
            }
        }
    }

    void CheckIsMyCorpsShow()
    {
        if (mRootTrans != null)
        {
            // Looks up the row whose name equals mMyRank in the same four-digit format, e.g. rank
            // 12 looks for "0012".
            var tf = mRootTrans.FindChild(mMyRank.ToString("D4"));
            if (tf != null)
            {
                if (mPanel != null)
                {
                    mMyPos = tf.position;
                    mMyPos.y += 0.03f;//因为包含中心点，顶住了
                    if (mMyCorpsItemObj != null)
                    {
                        // The pinned row is active only while the own row's test point lies
                        // outside the panel's visible area, so the own corps is not shown twice on
                        // screen.
                        mMyCorpsItemObj.SetActive(!mPanel.IsVisible(mMyPos));
                    }
                    
                }   
            }
            else
            {
                if (mMyCorpsItemObj != null)
                {
                    // No row with that name is loaded, e.g. the dynamic view has not created a row
                    // for that position, so the pinned row stays visible.
                    mMyCorpsItemObj.SetActive(true);
                }
            }
        }
    }    

    void OnClickMyCorpsItem(GameObject go)
    {
    }

    #region Register Event
    //通知宗门列表发生变化
    void OnNotifyCorpsListChanged()
    {
        // Works on a copy, so filtering and sorting do not change CorpsSystem's list.
        mCorpsRankList.Clear();
        mCorpsRankList.AddRange(TSingleton<CorpsSystem>.GetInstance().corpsRankList);
        CouldMyCorpsInList();
        SortCorpsList();
        // The first notification builds the rows and resets the grid and scroll position; later
        // ones update the existing rows without moving the view.
        if (!mIsInitList)
        {
            ShowCorpsList(mCorpsRankList);
            Reposition();
            ResetPosition();
        }
        else
        {
            UpdateCorpsList(mCorpsRankList);
        }
    }

    /// <summary>
    /// Drops the own corps' entry from the list unless the entry ranked directly above it is also
    /// present. For example, with own rank 57 and a list holding ranks 1 to 20 plus 57, rank 56 is
    /// missing, so the 57 entry is removed and the own corps appears only in the pinned row. With
    /// own rank 15, rank 14 exists and the entry stays.
    /// </summary>
    void CouldMyCorpsInList()
    {
        if (TSingleton<CorpsSystem>.GetInstance().myCorpsID > 0)
        {
            var myinfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
            if (myinfo != null)
            {
                int rank = myinfo.rank;
                if (rank > 0)
                {
                    bool bExist = mCorpsRankList.Exists(corps => corps.rank == rank - 1);
                    if (!bExist)
                    {
                        int index = mCorpsRankList.FindIndex(data => data.rank == rank);
                        if (index >= 0)
                        {
                            mCorpsRankList.RemoveAt(index);
                        }   
                    }
                }
            }
        }
    }

    //通知宗门信息发生变化
    void OnNotifyCorpsInfoChanged(CorpsInfo corps)
    {
        if (corps == null)
        {
            Debug.LogError("The corps is null!");
            return;
        }

        if (corps.corpsID == TSingleton<CorpsSystem>.GetInstance().myCorpsID)
        {
            // Reads the rank from myCorpsInfo rather than from the notified corps object.
            mMyRank = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo.rank;
            if (mMyRank > showMyItemRank)
            {
                if (mMyCorpsItemObj != null)
                {
                    mMyCorpsItemObj.SetActive(true);
                }

            }
            // The pinned row's component is fetched only once, in the coroutine; nothing starts
            // the coroutine while this panel is inactive.
            if (mMyCorpsItem == null)
            {
                if(gameObject.activeSelf)
                    StartCoroutine("DelayShowMyCorpsItem");
            }

            if (mMyCorpsItem != null)
            {
                mMyCorpsItem.ShowItemInfo(TSingleton<CorpsSystem>.GetInstance().myCorpsInfo);
            }
            else
            {
                // On the first call the coroutine has paused at its first yield, so mMyCorpsItem
                // is still null and this line deactivates the row. The coroutine fills the row at
                // the end of the frame, and LateUpdate then decides its visibility.
                UITools.SetActive(mMyCorpsItemObj, false);
            }
        }
    }

    IEnumerator DelayShowMyCorpsItem()
    {
        if (mMyCorpsItemObj != null)
        {
            mMyCorpsItemObj.SetActive(true);
            // The component is read only after waiting to the end of the frame in which the row
            // was activated.
            yield return new WaitForEndOfFrame();
            mMyCorpsItem = mMyCorpsItemObj.GetComponent<CorpsRankItem>();
        }
         
        if (mMyCorpsItem != null)
        {
            mMyCorpsItem.ShowItemInfo(TSingleton<CorpsSystem>.GetInstance().myCorpsInfo);
        }
        else
        {
            UITools.SetActive(mMyCorpsItemObj, false);
        }
    }

    void OnDragFinished()
    {
        if (mPanel != null && mScrollView != null)
        {
            // Offset NGUI would apply to bring the content back inside the panel after the drag.
            var internalConstrainOffset = mPanel.CalculateConstrainOffset(mScrollView.bounds.min, mScrollView.bounds.max);
            // A vertical offset below -100, i.e. content dragged more than 100 units past its
            // edge, requests the list again, passing false.
            if (internalConstrainOffset.y < -100)
            {
                TSingleton<CorpsSystem>.GetInstance().RequestCorpsRankList(false);
            }
        }
    }

    void SortCorpsList()
    {
        mCorpsRankList.Sort(delegate(CorpsInfo c1, CorpsInfo c2)
            {
                // Sorts ascending by rank, e.g. ranks 3, 1, 2 become 1, 2, 3; entries with equal
                // rank may end up in any order.
                return c1.rank > c2.rank ? 1 : (c1.rank < c2.rank ? -1: 0);
            });
    }
    #endregion

    #region NGUI

    void Reposition()
    {
        if (mGrid != null)
        {
            mGrid.Reposition();
        }
    }

    void ResetPosition()
    {
        if (mScrollView != null)
        {
            mScrollView.ResetPosition();
        }
    }

    #endregion
}
