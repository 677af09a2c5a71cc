/*
 * Shows the reward items of the league activity in a dynamic scroll view and keeps them in step
 * with the package system's activity manager. Initialize creates the scroll view from the item
 * prefab and subscribes to activity change notifications, which OnDestroy removes. Show(matchId)
 * loads data only for the weekly or season button: the first time it finds the activity whose
 * types include LEAGUE, copies its items and binds them; later it rebinds the cached list without
 * resetting the scroll. A change notification copies the item list again and redraws the row with
 * the changed ID.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.DataManager.Others;

public class LeagueAwardPanel : NGUIBasePanel
{
    UIScrollView    mSv;
    UIGrid          mGrid;

    /// <summary>
    /// Stays false until data is first bound, so LateUpdate does not load items before that.
    /// </summary>
    bool mIsLateUpdate = false;

    DynamicScrollView<OperatorActivityItemInfo> mDynamicSv = null;
    
    /// <summary>
    /// The prefab path is looked up by key when the panel instance is created.
    /// </summary>
    string mAwardItemPath = UIPrefabManager.UIDefine["LeagueAwardItem"];
    /// <summary>
    /// Once this is set, SetAwardData never searches the manager again; later data comes from this
    /// object's activityItemList.
    /// </summary>
    OperatorActivityInfo mActivityInfo = null;
    List<OperatorActivityItemInfo> mAwardList = new List<OperatorActivityItemInfo>();

    protected override void Awake()
    {
        var xData = GetComponent<XDataLeagueAwardPanel>();

        if (null != xData)
        {
            enabled = xData.enabled;
            mSv = xData.scrollView;
            mGrid = xData.grid;
        }

        base.Awake();
    }

    void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    protected override void Initialize()
    {
        base.Initialize();

        InitData();

        InitListener();
    }

    protected override void OnDestroy()
    {
        RemoveListener();

        base.OnDestroy();
    }

    void InitListener()
    {
        TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.AddActivityInfoChangedListener(OnNotifyActivityInfoChanged);
    }

    void RemoveListener()
    {
        TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.RemoveActivityInfoChangedListener(OnNotifyActivityInfoChanged);
    }

    void InitData()
    {
        mDynamicSv = new DynamicScrollView<OperatorActivityItemInfo>();
        GameObject obj = (GameObject)cybeZo.FS.LoadUI(mAwardItemPath, typeof(GameObject));

        if (null != mDynamicSv && null != mSv && null != obj)
        {
            mDynamicSv.Init(obj,mSv);
        }
    }
    
    public void Show(int matchId)
    {
        base.Show();

        // Any other matchId shows the panel but leaves its data unchanged.
        if (matchId == (int)LeagueAwardBtn.Weekly || matchId == (int)LeagueAwardBtn.Season)
        {
            SetAwardData(ActivityType.LEAGUE);
        }
    }
    void SetAwardData(ActivityType type)
    {
        if (mActivityInfo == null)
        {
            // Searches for the first activity whose types list contains the requested type.
            OperatorActivityInfo info = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.GetActivityInfoByFunc(delegate(OperatorActivityInfo data)
            {
                return data.types.Contains((int)type);
            });
            // If no activity matches, mActivityInfo stays null, and the search runs again on the
            // next Show.
            if (info != null)
            {
                mActivityInfo = info;
                List<OperatorActivityItemInfo> list = info.activityItemList;
                if (list != null)
                {
                    mAwardList.Clear();

                    mAwardList.AddRange(list);

                    ShowListInfo(mAwardList);

                    // The scroll position is reset only on the first bind, not when the list is
                    // updated later.
                    ResetScrollView();
                }
            }
        }
        else if (mAwardList != null)
        {
            UpdateListInfo(mAwardList);
        }
    }

    void ShowListInfo(List<OperatorActivityItemInfo> list)
    {
        if (null == list)
        {
            Debug.LogError("The list is null!");
            return;
        }
        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(list, OnInitItem);
        }

        mIsLateUpdate = true;
    }

    void UpdateList()
    {
        if (mActivityInfo != null)
        {
            List<OperatorActivityItemInfo> list = mActivityInfo.activityItemList;
            if (list != null)
            {
                mAwardList.Clear();

                mAwardList.AddRange(list);

                UpdateListInfo(mAwardList);
            }
        }
    }

    void UpdateListInfo(List<OperatorActivityItemInfo> list)
    {
        if (null == list)
        {
            Debug.LogError("The list is null!");
            return;
        }
        if (mDynamicSv != null)
        {
            // Later updates go through UpdateDataList on the scroll view that InitData first set
            // up.
            mDynamicSv.UpdateDataList(list, false);
        }

        mIsLateUpdate = true;
    }

    void OnInitItem(DynamicScrollItem item, OperatorActivityItemInfo data)
    {
        if (item != null && data != null)
        {
            item.name = item.dataIndex.ToString("D4");
            LeagueAwardItem cell = item.GetComponent<LeagueAwardItem>();
            if (cell != null)
            {
                cell.ShowInfo(data);
            }
        }
    }

    void ResetScrollView()
    {
        if (mSv != null)
        {
            mSv.ResetPosition();
        }
    }

    void OnNotifyActivityInfoChanged(int id)
    {
        // The whole list is copied and updated first; then the visible row with this ID, if any,
        // is redrawn from the manager's current item info.
        UpdateList();

        LeagueAwardItem item = GetItemByID(id);
        if (item != null)
        {
            item.ShowInfo(TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.GetItemInfoByID(id));
        }
    }

    /// <summary>
    /// A linear search over the rows in use that returns the first one whose ID matches, or null if
    /// no row in use shows that item.
    /// </summary>
    LeagueAwardItem GetItemByID(int id)
    {
        LeagueAwardItem item = null;
        if (mDynamicSv != null)
        {
            List<DynamicScrollItem> itemList = mDynamicSv.itemList;
            if (itemList != null)
            {
                for (int i = 0, max = itemList.Count; i < max; i++)
                {
                    if (itemList[i].isUsing)
                    {
                        LeagueAwardItem cur = itemList[i].GetComponent<LeagueAwardItem>();
                        if (cur != null && cur.ID == id)
                        {
                            item = cur;
                            break;
                        }
                    }
                }
            }
        }
        return item;
    }
}
