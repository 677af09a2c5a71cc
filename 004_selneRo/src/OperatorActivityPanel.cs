/*
 * Shows one page of operator activities: a title, a time line that is either a date range or a
 * live countdown, and a scrollable, sorted list of reward items. Show(type) stores the page,
 * rebuilds the list from the package system's activity manager and sets up the header. The
 * manager's list and info change callbacks then rebuild or refresh the list. When a countdown
 * ends, the panel marks time as over and refreshes the list so item buttons show the ended state.
 * A static helper routes item jump buttons to other game states while remembering the current
 * page.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using selneRo.DataManager.Others;
using selneRo.DataManager.UI;
using PlayerUIManager;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Helper;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others;
public class OperatorActivityPanel : NGUIBasePanel 
{
    /// <summary>
    /// Prefab path for each list row; InitData loads it once through cybeZo.FS.LoadUI.
    /// </summary>
    public readonly string itemPath = "UIPrefab/MainInterface/Package/OperatorActivityItem";
    public const int newPlayerHonorPage = 101;
    private bool mIsInitList = false;
    private UILabel mTimeLabel;
    private UILabel mTitleLabel;
    private UIScrollView mScrollView;
    private Transform mListPanelTrans;
    private UIGrid mGrid;
    private bool mIsLateUpdate;
    /// <summary>
    /// Static so the static QuickJumpPanel can read the page that was shown last; every instance
    /// shares it.
    /// </summary>
    static int mCurActivityPage = 0;

    private DynamicScrollView<OperatorActivityItemInfo> mDynamicSV;

    private List<OperatorActivityItemInfo> mActivityItemList = new List<OperatorActivityItemInfo>();

    private PackageMenuPanel mMenuPanel;
    /// <summary>
    /// True means the countdown measures time left until the end; false means time left until the
    /// start. TimeCountDown flips it from false to true when the start is reached.
    /// </summary>
    private bool mIsOpen = false;   //标题处倒计时是否开启。
    /// <summary>
    /// Activity end time kept for TimeCountDown, so it can recompute the remaining time once a
    /// not-yet-started activity opens.
    /// </summary>
    private DateTime mEndTime;
    /// <summary>
    /// Used by SetTimeInfo to choose between a date range and a countdown; stays Invalid until
    /// ShowPanelInfo finds the activity.
    /// </summary>
    private UserTag mTag = UserTag.Invalid;
    /// <summary>
    /// Kept so PreheatTimeCountDown can switch to the normal time display when the preheat ends.
    /// </summary>
    private OperatorActivityInfo mInfo = null;
    /// <summary>
    /// Passed to each row as it is bound, so rows created after the countdown ends still show the
    /// ended button state. Hide clears it.
    /// </summary>
    private bool mIsTimeOver = false;
    public bool isInitShow { get; set; }

    /// <summary>
    /// Declared with new, not override, so a call through an NGUIBasePanel reference runs only
    /// base.Show and skips the page setup.
    /// </summary>
    public new void Show(int activityType)
    {
        base.Show();
        InitShow(activityType);
    }

    public override bool Hide()
    {
        ResetData();
        return base.Hide();
    }

    /// <summary>
    /// Once a list has been bound, the dynamic scroll view loads its visible rows every frame; the
    /// flag is never cleared.
    /// </summary>
    void LateUpdate()
    {
        if (mIsLateUpdate)
        {
            if (mDynamicSV != null)
            {
                mDynamicSV.DynamicLoad();
            }
        }
    }

    /// <summary>
    /// Components must be found before InitData, because the dynamic scroll view is set up only
    /// when the scroll view component exists.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        InitComponent();
        InitData();
        InitListener();
    }

    protected override void OnDestroy()
    {
        // Detaches the callbacks added in InitListener, so the singleton manager no longer calls
        // into a destroyed panel.
        RemoveListener();

        base.OnDestroy();
    }

    private void InitComponent()
    {
        Transform trans = transform;

        Transform timeTransform = trans.Find("Top/Time");
        if (timeTransform)
        {
            mTimeLabel = timeTransform.GetComponent<UILabel>();
        }

        Transform titleTransform = trans.Find("Top/Title");
        if (titleTransform)
        {
            mTitleLabel = titleTransform.GetComponent<UILabel>();
        }

        Transform scrollViewTrans = trans.Find("Scroll View");
        if (scrollViewTrans)
        {
            mListPanelTrans = scrollViewTrans;
            mScrollView = scrollViewTrans.GetComponent<UIScrollView>();
        }

        Transform gridTrans = trans.Find("Scroll View/Grid");
        if (gridTrans)
        {
            mGrid = gridTrans.GetComponent<UIGrid>();
        }

        // Searches the parent hierarchy only once; a menu panel set earlier is kept.
        if (mMenuPanel == null)
        {
            mMenuPanel = NGUITools.FindInParents<PackageMenuPanel>(gameObject);
        }
    }

    private void InitData()
    {
        // 道具的小卡片预设
        GameObject listItemPrefab = (GameObject)cybeZo.FS.LoadUI(itemPath, typeof(GameObject));
        // The scroll view wrapper is always created, but it is initialised only when both the
        // prefab and the UIScrollView were found. Otherwise later InitData and UpdateDataList
        // calls go to an uninitialised wrapper.
        mDynamicSV = new DynamicScrollView<OperatorActivityItemInfo>();
        if (listItemPrefab != null && mScrollView != null)
        {
            mDynamicSV.Init(listItemPrefab, mScrollView, null);
        }
        isInitShow = true;

        
    }

    private void InitListener()
    {
        TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.AddActivityListChangedListener(OnNotifyActivityListChanged);
        TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.AddActivityInfoChangedListener(OnNotifyActivityInfoChanged);
    }

    private void RemoveListener()
    {
        TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.RemoveActivityListChangedCallback(OnNotifyActivityListChanged);
        TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.RemoveActivityInfoChangedListener(OnNotifyActivityInfoChanged);
    }

    private void InitShow(int type)
    {
        // Stored before InitList, which reads the page from this static field instead of from a
        // parameter.
        mCurActivityPage = type;
        InitList();
        ShowPanelInfo(type);
        if (isInitShow)
        {
            isInitShow = false;
        }

        // Asks the manager to refresh activity state after the panel has been filled from the data
        // it already holds.
        TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.RequestUpdateActivityState();
    }

    /// <summary>
    /// Full rebuild: rebinds all rows through OnInitItem, then repositions the grid and scrolls
    /// back to the top. Nothing changes if the manager returns null for the page.
    /// </summary>
    private void InitList()
    {
        List<OperatorActivityItemInfo> tempList = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.GetItemInfoListByPage(mCurActivityPage);

        if (tempList != null)
        {
            mActivityItemList.Clear();
            mActivityItemList.AddRange(tempList);
            mActivityItemList.Sort(SortFunc);

            ShowListInfo(mActivityItemList);
            Repostion();
            ResetPosition();
        }
    }

    /// <summary>
    /// Lighter refresh than InitList: it passes the re-sorted data to the existing rows and leaves
    /// the scroll position alone.
    /// </summary>
    private void UpdateList() 
    {
        List<OperatorActivityItemInfo> tempList = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.GetItemInfoListByPage(mCurActivityPage);

        if (tempList != null)
        {
            mActivityItemList.Clear();
            mActivityItemList.AddRange(tempList);
            mActivityItemList.Sort(SortFunc);

            UpdateListInfo(mActivityItemList);  
        }
    }

    /// <summary>
    /// Orders rows in three groups: claimable, then neither claimable nor claimed, then already
    /// claimed. Rows in the same group are ordered by ascending ID. isCanGet is checked first, so a
    /// row with both flags counts as claimable. Example: A claimed (ID 3) vs B pending (ID 9) gives
    /// 1, so B comes before A. A null on either side counts as equal.
    /// </summary>
    private int SortFunc(OperatorActivityItemInfo infoA, OperatorActivityItemInfo infoB)
    {
        if (infoA == null || infoB == null)
        {
            return 0;
        }

        if (infoA.isCanGet)
        {
            if (infoB.isCanGet)
            {
                return infoA.ID.CompareTo(infoB.ID);
            }
            else 
            {
                return -1;
            }
        }
        else if (infoA.isGotAward)
        {
            if (infoB.isGotAward)
            {
                return infoA.ID.CompareTo(infoB.ID);
            }
            else if(infoB.isCanGet)
            {
                return 1;
            }
            else 
            {
                return 1;
            }
            
        }
        else 
        {
            if (infoB.isCanGet)
            {
                return 1;
            }
            else if (infoB.isGotAward)
            {
                return -1;
            }
            else
            {
                return infoA.ID.CompareTo(infoB.ID);
            }
        }
    }


    private void ShowListInfo(List<OperatorActivityItemInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The list is null!");
            return;
        }

        if (mDynamicSV != null)
        {
            mDynamicSV.InitData(list, OnInitItem);
        }

        // Starts the per-frame DynamicLoad in LateUpdate; it is set even when mDynamicSV is null.
        mIsLateUpdate = true;
    }

    private void UpdateListInfo(List<OperatorActivityItemInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The list is null!");
            return;
        }

        if (mDynamicSV != null)
        {
            mDynamicSV.UpdateDataList(list, true);
        }

        mIsLateUpdate = true;
    }

    private void OnInitItem(DynamicScrollItem item, OperatorActivityItemInfo data)
    {
        if (item != null && data != null)
        {
            // Names rows by zero-padded index, such as index 7 giving "0007", so that name order
            // matches index order.
            item.name = item.dataIndex.ToString("D4");

            OperatorActivityItem opItem = item.GetComponent<OperatorActivityItem>();
            if (opItem != null)
            {
                opItem.ShowItemInfo(data);
                // Uses the panel-wide time-over flag, so the row's buttons match the current
                // countdown state.
                opItem.UpdateButtonState(mIsTimeOver);
            }
        }
    }

    private void ShowPanelInfo(int type)
    {
        // Does nothing if the manager has no activity for this page; the title and time label then
        // keep what they showed before.
        if (TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic.ContainsKey(type))
        {
            OperatorActivityInfo info = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic[type];
            if (info != null)
            {
                mInfo = info;

                // 活动的属性类型
                mTag = (UserTag)info.tag;
                if (mTitleLabel)
                {
                    mTitleLabel.text = UIStringHelper.GetLanguageString(info.mainTitle);
                }

                if (mTimeLabel != null)
                {
                    // Coroutines are started by name so they can be stopped by name here. Stopping
                    // both keeps an old page's countdown from writing to the shared label. Unity
                    // cannot start a coroutine on an inactive GameObject, hence the
                    // activeInHierarchy checks.
                    if (gameObject.activeInHierarchy)
                    {
                        StopCoroutine("PreheatTimeCountDown");
                        StopCoroutine("TimeCountDown");
                    }

                    bool isPreheat = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.IsActivityInPreheat(info);

                    if (isPreheat)
                    {
                        // Preheat before the start: counts down to beginTime, and
                        // PreheatTimeCountDown switches to SetTimeInfo at zero. Preheat after the
                        // start goes straight to the normal display. An endTime of zero ticks
                        // means no end and shows an empty label.
                        if (info.beginTime > ServerTime.CurServerTime)
                        {
                            TimeSpan timeSpan = info.beginTime - ServerTime.CurServerTime;
                            if (gameObject.activeInHierarchy)
                            {
                                StartCoroutine("PreheatTimeCountDown", timeSpan);
                            }
 
                        }
                        else 
                        {
                            DateTime endTime = info.endTime;
                            if (endTime.Ticks == 0)
                            {
                                mTimeLabel.text = string.Empty;
                            }
                            else
                            {
                                SetTimeInfo(info.beginTime, info.endTime);
                            }
                        }
                        // Preheat handling replaces the tag-specific branches below.
                        return;
                    }

                    if (info.tag == (int)UserTag.NewPlayer)
                    {
                        // A new-player window is the actor creation time plus the valid duration,
                        // clamped to the activity's own window. Example: created at day 0 noon
                        // with 7 days valid gives an end of day 7 noon; if the activity ends on
                        // day 5, the end becomes day 5 and the start becomes the later of the
                        // activity start and the creation time.
                        DateTime createTime = TimeHelper.GetTimeFromSeconds(TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.createActorTime);
                        DateTime endTime = createTime.AddSeconds(TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.newPlayerHonorValidTime);
                        createTime = TimeHelper.MaxDateTime(info.beginTime, createTime);
                        endTime = TimeHelper.MinDateTime(info.endTime, endTime);
                        SetTimeInfo(createTime, endTime);
                    }
                    else if (info.tag == (int)UserTag.NewEmployee)
                    {
                        // Counts down straight to the employer time with mIsOpen set, so at zero
                        // it goes to the ended state and never to a started state.
                        mIsOpen = true;
                        TimeSpan remainTime = ServerTime.GetServerTimeFromSeconds(TSingleton<UserData>.GetInstance().employerTime) - ServerTime.CurServerTime;
                        if (gameObject.activeInHierarchy)
                        {
                            StartCoroutine("TimeCountDown", remainTime);
                        }
                    }
                    else
                    {
                        if (info.endTime.Ticks == 0)
                        {
                            mTimeLabel.text = string.Empty;
                        }
                        else
                        {
                            SetTimeInfo(info.beginTime, info.endTime);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For the China server and any tag other than NewPlayer or NewEmployee, the label shows a
    /// fixed date range filled into UI string 608. Otherwise a countdown starts, aimed at the start
    /// if the activity has not begun or at the end if it has.
    /// </summary>
    private void SetTimeInfo(DateTime beginTime, DateTime endTime)
    {
        if (TSingleton<ServerInfoManager>.GetInstance().IsChina && mTag != UserTag.NewPlayer && mTag != UserTag.NewEmployee)
        {
            if (mTimeLabel)
            {
                mTimeLabel.text = string.Format(UIStringHelper.GetUIStringInfo(608), beginTime.ToString("yyyy/MM/dd"), endTime.ToString("yyyy/MM/dd"));
            }
        }
        else
        {
            //先判断界面是否开启
            if (base.gameObject.activeSelf)
            {
                StopCoroutine("TimeCountDown");
                // Must be set before the coroutine starts, because TimeCountDown reads mEndTime
                // when the activity opens.
                mEndTime = endTime;
                if (DateTime.Compare(ServerTime.CurServerTime, beginTime) < 0)        //活动还未开始，显示活动还未开始
                {
                    mIsOpen = false;
                    TimeSpan remainTime = ActiveProfilePanel.GetRemainTime(ServerTime.CurServerTime, beginTime);
                    StartCoroutine("TimeCountDown", remainTime);
                }
                else                                                            //反之，显示活动剩余时间
                {
                    mIsOpen = true;
                    TimeSpan remainTime = ActiveProfilePanel.GetRemainTime(ServerTime.CurServerTime, mEndTime);
                    StartCoroutine("TimeCountDown", remainTime);
                }
            }
        }
    }

    /// <summary>
    /// Ticks once a second. TimeSpan.MaxValue is a sentinel for an open-ended activity and stops at
    /// once. TimeSpan.MinValue is a sentinel for ended: it shows string 596, calls TimeOver and
    /// stops.
    /// </summary>
    private IEnumerator TimeCountDown(TimeSpan remainTime)
    {
        while (true)
        {
            string strTime = string.Empty;
            if (remainTime >= TimeSpan.MaxValue)      //永久
            {
                strTime = UIHelper.getString(843);
                if (mTimeLabel)
                {
                    mTimeLabel.text = strTime;
                }
                yield break;
            }

            if (remainTime <= TimeSpan.MinValue)        //已结束
            {
                strTime = UIHelper.getString(596);
                if (mTimeLabel)
                {
                    mTimeLabel.text = strTime;
                }
                TimeOver();
                yield break;
            }

            // When the open countdown reaches zero, it is set to the MinValue sentinel. The label
            // write below then gets an empty time string from GetTimeString, and the next loop
            // pass handles the end.
            if (mIsOpen)
            {
                if (remainTime.TotalSeconds <= 0)       //活动过去
                {
                    remainTime = TimeSpan.MinValue;
                }
                else
                {
                    yield return new WaitForSeconds(1.0f);
                    remainTime -= TimeSpan.FromSeconds(1);
                }
            }
            else
            {
                // A start countdown that reaches zero moves on without waiting: it sets mIsOpen
                // and recomputes the time left until mEndTime, and that value is shown in the same
                // pass.
                if (remainTime.TotalSeconds <= 0)       //活动开始
                {
                    mIsOpen = true;
                    remainTime = ActiveProfilePanel.GetRemainTime(ServerTime.CurServerTime, mEndTime);
                }
                else
                {
                    yield return new WaitForSeconds(1.0f);
                    remainTime -= TimeSpan.FromSeconds(1);
                }
            }

            if (mTimeLabel)
            {
                // The label prefix is chosen by mIsOpen: string 937 while running, 3183 before the
                // start.
                mTimeLabel.text = (mIsOpen ? UIStringHelper.GetUIStringInfo(937) : UIStringHelper.GetUIStringInfo(3183)) + GetTimeString(remainTime);
            }
        }
    }

    /// <summary>
    /// Waits before each update, so the first second passes with no text change. When the remaining
    /// time reaches zero, it hands over to the normal display using mInfo's window, or shows an
    /// empty label when endTime has zero ticks.
    /// </summary>
    private IEnumerator PreheatTimeCountDown(TimeSpan remainTime)
    {
        while (true)
        {
            yield return new WaitForSeconds( 1.0f);
            remainTime = remainTime - TimeSpan.FromSeconds(1);
            if (mTimeLabel)
            {
                mTimeLabel.text = UIStringHelper.GetUIStringInfo(3183) + GetTimeString(remainTime);
            }

            if (remainTime <= TimeSpan.Zero)
            {
                if (mInfo.endTime.Ticks == 0)
                {
                    mTimeLabel.text = string.Empty;
                }
                else
                {
                    SetTimeInfo(mInfo.beginTime, mInfo.endTime);
                }
                break;
            }
        }
    }

    /// <summary>
    /// 活动时间结束。
    /// </summary>
    private void TimeOver()
    {
        mIsTimeOver = true;
        // Refreshes the rows without rebuilding them; rows bound from now on get the time-over
        // state through OnInitItem.
        UpdateList();
    }

    /// <summary>
    /// Days, hours and minutes are added only when above zero, each followed by its unit string;
    /// seconds are always added. Example: 1 day, 0 hours, 2 minutes and 5 seconds gives "1"+s282 +
    /// "2"+s284 + "5"+s285. A negative span gives an empty string.
    /// </summary>
    private string GetTimeString(TimeSpan remainTime)
    {
        string time = string.Empty;
        if (remainTime.TotalSeconds >= 0)
        {
            int day = remainTime.Days;
            if (day > 0)
            {
                time += day + UIStringHelper.GetUIStringInfo(282);
            }

            int hours = remainTime.Hours;
            if (hours > 0)
            {
                time += hours + UIStringHelper.GetUIStringInfo(283);
            }

            int minutes = remainTime.Minutes;
            if (minutes > 0)
            {
                time += minutes + UIStringHelper.GetUIStringInfo(284);
            }

            time += remainTime.Seconds + UIStringHelper.GetUIStringInfo(285);
        }
        return time;
    }

    /// <summary>
    /// 监听活动信息变化
    /// </summary>
    private void OnNotifyActivityListChanged()
    {
        // Sets a flag that nothing in this class reads, then does a full rebuild, which also
        // resets the scroll position.
        mIsInitList = true;
        InitList();
    }

    /// <summary>
    /// 监听活动物品信息变化
    /// </summary>
    private void OnNotifyActivityInfoChanged(int id)
    {
        // Re-sorts and refreshes all rows first, then looks up the row now bound to this ID and
        // fills it again with fresh data. If that row is not bound, it is skipped.
        UpdateList();

        OperatorActivityItem opItem = GetItemByID(id);
        if (opItem != null)
        {
            opItem.ShowItemInfo(TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.GetItemInfoByID(id));
        }
    }

    private void ResetData()
    {
        // Cleared on Hide, so showing the panel again does not start with rows in the ended state.
        mIsTimeOver = false;
    }

    public static void QuickJumpPanel(ButtonJumpType type, object param)
    {
        // Records the last shown activity page as the package screen's starting page, casting the
        // page number to PackageType. The AccumulateAward case replaces it with its own page.
        TSingleton<UIJumpStateManager>.GetInstance().packageInitPanelState = (PackageType)mCurActivityPage;

        switch (type)
        {
            case ButtonJumpType.Charge:
                {
                    PlayerUIManager.UIManager.Instance.
                        GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], true).
                        Show();
                }
                break;
            case ButtonJumpType.AccumulateAward:
                {
                    TSingleton<UIJumpStateManager>.GetInstance().packageInitPanelState = PackageType.AccumulateAward;

                    TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Welfare);
                }
                break;
            case ButtonJumpType.Store_GeneralType:
                {
                    TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = selneRo.DataManager.UI.UIMenuData.StoreItemType.Gift;
                    // The store, VIP store and gem jumps all name Stronghold as the state to
                    // return to.
                    TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = GameState.Stronghold;

                    TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Store);
                }
                break;
            case ButtonJumpType.Store_WeaponType:
                {
                    TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = selneRo.DataManager.UI.UIMenuData.StoreItemType.WeaponPharmacy;
                    TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = GameState.Stronghold;

                    TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Store);
                }
                break;

            case ButtonJumpType.Store_VIPType:
                {
                    TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = selneRo.DataManager.UI.UIMenuData.StoreItemType.VIP;
                    TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = GameState.Stronghold;

                    TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Store);
                }
                break;

            case ButtonJumpType.Gem_Upgrade:
                {
                    TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel = GemPage.Upgrade;
                    TSingleton<UIJumpStateManager>.GetInstance().gemReturnState = GameState.Stronghold;

                    TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Gem);
                }
                break;

            case ButtonJumpType.Gem_Decompose:
                {
                    TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel = GemPage.Decompose;
                    TSingleton<UIJumpStateManager>.GetInstance().gemReturnState = GameState.Stronghold;

                    TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Gem);
                }
                break;
            case ButtonJumpType.Hags:
                {
                    // For this jump type, param must be a string; it is opened as a URL.
                    string tempUrl = (string)param;
                    Application.OpenURL(tempUrl);
                }
                break;
        }
    }

    /// <summary>
    /// Scans only rows that are in use, since pooled rows that are not in use may hold stale IDs.
    /// Returns the first match, or null when no visible row has the ID.
    /// </summary>
    OperatorActivityItem GetItemByID(int id)
    {
        OperatorActivityItem item = null;
        if (mDynamicSV != null)
        {
            List<DynamicScrollItem> itemList = mDynamicSV.itemList;
            if (itemList != null)
            {
                for (int i = 0, count = itemList.Count; i < count; i++)
                {
                    if (itemList[i] != null && itemList[i].isUsing)
                    {
                        OperatorActivityItem temp = itemList[i].GetComponent<OperatorActivityItem>();
                        if (temp != null && temp.ID == id)
                        {
                            item = temp;
                            break;
                        }
                    }
                }
            }
        }
        return item;
    }

    /// <summary>
    /// Called only after a full rebuild, together with ResetPosition.
    /// </summary>
    void Repostion()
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
}
