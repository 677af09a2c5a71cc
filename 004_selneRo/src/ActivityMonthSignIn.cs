/*
 * Drives the monthly sign-in page: it shows the award list, the claim and make-up buttons, the
 * sign count and the end-of-month award, all redrawn from the shared sign manager held by the
 * package system singleton. Awake copies the scene references from the XData component and then
 * runs Init. Init wires the buttons, loads the list item prefab, subscribes to the manager's
 * notifiers and, one frame later, shows the end-of-month award. The first day-count notification
 * fills the scrolling list, after which LateUpdate keeps loading its visible items; clicks only
 * ask the manager to claim, and the display changes when its notifiers fire back.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.DataManager;
using selneRo.DataManager.Others;
using selneRo.GameLogic;
using GameStrategy = selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;

public class ActivityMonthSignIn : MonoBehaviour
{
    #region Data
    /// <summary>
    /// 标题
    /// </summary>
    private UILabel mTitleLb;
    /// <summary>
    /// 领取按钮
    /// </summary>
    private GameObject mGetBtn;
    /// <summary>
    /// 已领取标志
    /// </summary>
    private GameObject mGotTagObj;
    /// <summary>
    /// 补签按钮
    /// </summary>
    private GameObject mRemedyBtn;
    /// <summary>
    /// 补签消耗钻石，按钮1
    /// </summary>
    private UILabel mRemedyCostLb;
    /// <summary>
    /// list控件
    /// </summary>
    private UIScrollView mSv;
    /// <summary>
    /// 月底奖励物品
    /// </summary>
    private GameObject mLastAwardObj;
    /// <summary>
    /// 月底奖励时间
    /// </summary>
    private UILabel mLastAwardTimeLb;
    /// <summary>
    /// 补签提示窗口--消息内容
    /// </summary>
    private GameObject mRemedyMessageObj;
    /// <summary>
    /// 补签消耗钻石，消息提示窗口
    /// </summary>
    private UILabel mRemedyMsgCostLb;
    /// <summary>
    /// 补签确认按钮
    /// </summary>
    private GameObject mRemedyOKBtn;
    /// <summary>
    /// 补签取消按钮
    /// </summary>
    private GameObject mRemedyCancelBtn;
    /// <summary>
    /// 已签到次数
    /// </summary>
    private UILabel mSignCountLb;
    /// <summary>
    /// 奖励类型
    /// </summary>
    private UILabel mTotalCountLb;
    /// <summary>
    /// 月底奖励
    /// </summary>
    private AccumulateAwardItem mLastAward;

    /// <summary>
    /// 是否LateUpdate
    /// </summary>
    private bool mIsLateUpdate = false;
    /// <summary>
    /// 是否初始化奖励列表
    /// </summary>
    private bool mIsInitList = false;
    /// <summary>
    /// 动态加载的items
    /// </summary>
    private DynamicScrollView<MonthAwardData> mDynamicSv;

    #endregion Data

    #region Init

    /// <summary>
    /// Copies every scene reference from the XData component before Init runs, since Init and its
    /// handlers read these fields; without that component the fields stay null and each use below
    /// is guarded.
    /// </summary>
    private void Awake()
    {
        XDataActivityMonthSignIn xdata = GetComponent<XDataActivityMonthSignIn>();
        if (null != xdata)
        {
            enabled = xdata.enabled;
            mTitleLb = xdata.title;
            mGetBtn = xdata.getBtn;
            mGotTagObj = xdata.gotTag;
            mRemedyBtn = xdata.remedyBtn;
            mRemedyCostLb = xdata.remedyCost;
            mSv = xdata.scrollView;
            mLastAwardObj = xdata.lastAward;
            mLastAwardTimeLb = xdata.lastAwardTime;
            mRemedyMessageObj = xdata.remedyMessage;
            mRemedyMsgCostLb = xdata.remedyMsgCost;
            mRemedyOKBtn = xdata.remedyOKBtn;
            mRemedyCancelBtn = xdata.remedyCancelBtn;
            mSignCountLb = xdata.signCount;
            mTotalCountLb = xdata.totalCount;
        }
        Init();
    }

    /// <summary>
    /// Stays idle until ShowListInfo has handed data to the dynamic list, then refreshes its loaded
    /// items every frame.
    /// </summary>
    void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    /// <summary>
    /// Unsubscribes from the shared manager so its notifiers do not keep calling a destroyed page.
    /// </summary>
    void OnDestroy()
    {
        RemoveListener();
    }

    /// <summary>
    /// Order matters: the buttons and the dynamic list must exist before AddListener, because a
    /// notifier may call back into SetState or ShowListInfo.
    /// </summary>
    private void Init()
    {
        InitComponent();
        InitData();
        AddListener();
        //等设置了时间之后才ShowLastAward()
        if (gameObject.activeSelf)
        {
            // Coroutines cannot run on an inactive object, so the end-of-month award is only drawn
            // here when the page is active.
            StartCoroutine("DelayInit");
        }
    }

    IEnumerator DelayInit()
    {
        // Waiting to the end of the frame lets the award item finish its own setup before its
        // display part is read.
        yield return new WaitForEndOfFrame();
        if (mLastAwardObj) mLastAward = mLastAwardObj.GetComponent<AccumulateAwardItem>();
        ShowLastAward();
    }


    /// <summary>
    /// The month in the title comes from server time moved back by the time zone offset, so the
    /// label shows the server's month rather than the local one.
    /// </summary>
    private void InitComponent()
    {
        if (mGetBtn) UIEventListener.Get(mGetBtn).onClick = OnClickGet;
        if (mRemedyBtn) UIEventListener.Get(mRemedyBtn).onClick = OnClickRemedy;
        if (mRemedyOKBtn) UIEventListener.Get(mRemedyOKBtn).onClick = OnClickRemedyOK;
        if (mRemedyCancelBtn) UIEventListener.Get(mRemedyCancelBtn).onClick = OnClickRemedyCancel;
        if (mTitleLb)
        {
            DateTime totalTime = GameStrategy.ServerTime.CurServerTime;
            int temMonth = totalTime.AddHours(GameStrategy.ServerTime.offsetTimeZone * (-1)).Month;
            mTitleLb.text = string.Format("{0}{1}", temMonth, UIStringHelper.GetUIStringInfo(863));
        }
        if (mTotalCountLb) mTotalCountLb.text = string.Format("{0}", UIStringHelper.GetUIStringInfo(811));
    }

    /// <summary>
    /// Loads the shared award item prefab and gives it to the dynamic list; with no prefab or no
    /// scroll view the list stays uninitialised and InitData later fills nothing.
    /// </summary>
    private void InitData()
    {
        //读取奖励item
        GameObject itemPrefab = cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["AccumulateAwardItem"],
            typeof (GameObject)) as GameObject;
        //初始化动态加载
        mDynamicSv = new DynamicScrollView<MonthAwardData>();
        if (itemPrefab != null && mSv != null)
        {
            mDynamicSv.Init(itemPrefab, mSv, null);
        }
    }



    #endregion Init

    #region Event

    /// <summary>
    /// Each subscription here must be matched in RemoveListener; the three notifiers drive the
    /// button state, the list and counters, and the make-up cost.
    /// </summary>
    private void AddListener()
    {
        SignActivityMgr signMgr = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr;
        signMgr.TodayMonthIsGet.AddListener(OnTodayMonthisGet);
        signMgr.MonthSignDayCount.AddListener(OnMonthSignDayCount);
        signMgr.MendSignCount.AddListener(OnRemedyCountChanged);
    }

    private void RemoveListener()
    {
        SignActivityMgr signMgr = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr;
        signMgr.TodayMonthIsGet.RemoveListener(OnTodayMonthisGet);
        signMgr.MonthSignDayCount.RemoveListener(OnMonthSignDayCount);
        signMgr.MendSignCount.RemoveListener(OnRemedyCountChanged);
    }
    #endregion Event

    #region OnClick

    /// <summary> 点击领取 </summary>
    private void OnClickGet(GameObject go)
    {
        // The award for the next day to sign sits at index MonthSignDayCount: with 4 days signed,
        // entry 4 is cached for the acquire popup before the claim request goes out.
        SignActivityMgr signMgr = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr;
        if(signMgr.MonthSignDayCount.Value < signMgr.monthAwardList.Count)
        {
            MonthAwardData item = signMgr.monthAwardList[signMgr.MonthSignDayCount.Value];
            List<AcquirePropPanel.PropParam> paramList = new List<AcquirePropPanel.PropParam>();
            AcquirePropPanel.PropParam param = new AcquirePropPanel.PropParam();
            param.itemID = item.ItemID;
            param.itemCount = item.Num;
            param.endTime = item.TimeLimit;
            paramList.Add(param);
            AcquirePropPanel.AddCache(paramList);
        }
        // The request is sent even when every award is already signed; only the popup cache
        // depends on the bound check.
        signMgr.RequestGetMonthAccumulateAward();
    }

    /// <summary>
    /// Only opens the confirm dialog; the make-up sign-in itself is sent from OnClickRemedyOK.
    /// </summary>
    private void OnClickRemedy(GameObject go)
    {
        //补签提示框-显示
        NGUITools.SetActive(mRemedyMessageObj, true);
    }

    /// <summary>
    /// Caches the same next-day award as OnClickGet, sends the same claim request and then closes
    /// the confirm dialog.
    /// </summary>
    private void OnClickRemedyOK(GameObject go)
    {
        SignActivityMgr signMgr = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr;
        if (signMgr.MonthSignDayCount.Value < signMgr.monthAwardList.Count)
        {
            MonthAwardData item = signMgr.monthAwardList[signMgr.MonthSignDayCount.Value];
            List<AcquirePropPanel.PropParam> paramList = new List<AcquirePropPanel.PropParam>();
            AcquirePropPanel.PropParam param = new AcquirePropPanel.PropParam();
            param.itemID = item.ItemID;
            param.itemCount = item.Num;
            param.endTime = item.TimeLimit;
            paramList.Add(param);
            AcquirePropPanel.AddCache(paramList);
        }
        signMgr.RequestGetMonthAccumulateAward();
        //补签提示框-隐藏
        NGUITools.SetActive(mRemedyMessageObj, false);
    }

    private void OnClickRemedyCancel(GameObject go)
    {
        //补签提示框-隐藏
        NGUITools.SetActive(mRemedyMessageObj, false);
    }
    #endregion OnClick

    #region OtherCallback

    /// <summary>
    /// Only the new value matters; the previous one is ignored.
    /// </summary>
    private void OnTodayMonthisGet(bool bCur, bool bLast)
    {
        SetState(bCur);
    }

    /// <summary>
    /// Runs on every change of the signed day count, but fills the list only on the first call.
    /// </summary>
    private void OnMonthSignDayCount(int iCur, int iLast)
    {
        //设置状态
        SetState(cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr.TodayMonthIsGet.Value);
        //初始化签到列表
        if (!mIsInitList)
        {
            List<MonthAwardData> list = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr.monthAwardList;
            // When today's award is taken the list opens at the next unsigned day, otherwise one
            // day back so today's entry is in view: with 3 days signed it starts at 3 if claimed
            // and at 2 if not, and it never goes below 0.
            int startIndex = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr.TodayMonthIsGet.Value ? iCur : (iCur - 1 <= 0 ? 0 : iCur - 1);
            ShowListInfo(list, startIndex);
            mIsInitList = true;
        }
        //设置月底奖励时间提示
        if (mLastAwardTimeLb)
        {
            // Days left until the end-of-month award: with the award on day 28 and 30 days signed
            // the result is -2, so the reached text is shown instead of the day number.
            int days = GetMonthLastAwardDay() - iCur;
            if (days <= 0)
            {
                mLastAwardTimeLb.text = UIStringHelper.GetUIStringInfo(598);
            }
            else
            {
                mLastAwardTimeLb.text = string.Format(UIStringHelper.GetUIStringInfo(597), GetMonthLastAwardDay());
            }
        }
        //已签到次数
        if (mSignCountLb)
        {
            mSignCountLb.text = iCur.ToString();
        }
    }

    /// <summary>
    /// The cost depends on how many make-up sign-ins were already used, and both the button and the
    /// confirm dialog show the same number.
    /// </summary>
    private void OnRemedyCountChanged(int iCur, int iLast)
    {
        int cost = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr.GetMonthSignAwardPrice(iCur);
        if (mRemedyCostLb) mRemedyCostLb.text = cost.ToString();
        if (mRemedyMsgCostLb) mRemedyMsgCostLb.text = cost.ToString();
    }

    /// <summary>
    /// 设置状态
    /// </summary>
    /// <param name="bGot"> 是否已领取</param>
    private void SetState(bool bGot)
    {
        //是否有领取按钮
        NGUITools.SetActive(mGetBtn, !bGot);
        //是否有补充签到按钮
        NGUITools.SetActive(mRemedyBtn, CouldRemedySignIn() ? bGot : false);
        //是否有已领取按钮
        NGUITools.SetActive(mGotTagObj, (bGot && (!CouldRemedySignIn())) ? true : false);
    }

    /// <summary> 是否可以补签 </summary>
    private bool CouldRemedySignIn()
    {
        if (cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr.signInTypeNotifier.Value == SignActivityMgr.SignInType.MonthSignIn)
        {
            DateTime totalTime = GameStrategy.ServerTime.CurServerTime;
            int curDay = totalTime.AddHours(GameStrategy.ServerTime.offsetTimeZone * (-1)).Day;
            return cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr.MonthSignDayCount.Value < curDay;
        }
        return false;
    }

    #endregion OtherCallback

    #region List
    /// <summary>
    /// 显示list
    /// </summary>
    private void ShowListInfo(List<MonthAwardData> list, int startIndex)
    {
        if (list == null) return;
        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(list, startIndex, OnInitItem);
            mIsLateUpdate = true;
        }
    }

    /// <summary>
    /// Called by the dynamic list each time an item is bound to an entry.
    /// </summary>
    private void OnInitItem(DynamicScrollItem item, MonthAwardData info)
    {
        if (item != null && info != null)
        {
            // Zero-padded to four digits, so index 7 becomes "0007" and the names sort as text in
            // data order.
            item.name = item.dataIndex.ToString("D4"); //按照数据位置命名
            AccumulateAwardItem itemCS = item.GetComponent<AccumulateAwardItem>();
            if (itemCS != null)
            {
                itemCS.UpdateItemInfo(info);
            }
        }
    }
    #endregion List
    #region LastAward

    /// <summary> 显示月底奖励 </summary>
    private void ShowLastAward()
    {
        MonthAwardData monthLastAwardData = GetMonthLastAward();
        if (monthLastAwardData != null && mLastAward != null)
        {
            AwardContentParam param = new AwardContentParam();
            param.ItemID = monthLastAwardData.ItemID;
            param.ItemCount = monthLastAwardData.Num;
            // A time limit of 0 or below means the item has no expiry.
            param.HasTimeLimit = monthLastAwardData.TimeLimit > 0;
            param.TimeLimit = GiftHelper.ConvertTimeLimitToString(monthLastAwardData.TimeLimit);
            ShowAwardContent showAwardContent = mLastAward.showAwardContent;
            if (showAwardContent) showAwardContent.Show(param, true, false, true);
        }
    }

    /// <summary> 获取月底奖励数据 </summary>
    private MonthAwardData GetMonthLastAward()
    {
        //返回Sign为1的数据，月底奖励
        List<MonthAwardData> monthList = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr.monthAwardList;
        if (monthList != null)
        {
            return monthList.Find(data => { return data.Sign == 1; });
        }
        return null;
    }

    /// <summary> 获取月底奖励的天数 </summary>
    public int GetMonthLastAwardDay()
    {
        //返回Sign为1的数据，月底奖励
        List<MonthAwardData> monthList = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr.monthAwardList;
        if (monthList != null)
        {
            var monthAward = monthList.Find(data => { return data.Sign == 1; });
            if (monthAward != null)
            {
                return monthAward.Day;
            }
            else
            {
                return monthList.Count;
            }
        }
        return 0;
    }
    #endregion
}
