/*
 * Drives one league match entry in an NGUI list: it shows the match description and logo, a
 * countdown, an action button that signs up, starts or buys a ticket, and tabs that switch between
 * a rank panel (two modes) and an award panel. Awake copies widget references from
 * XDataLeagueMatchItem, and Init finds more child widgets, wires click handlers and subscribes to
 * league events until OnDestroy. ShowMatchInfo must set matchID first. ShowMatchState re-derives
 * the button state and the next time boundary whenever a check notification names this match, the
 * ticket list changes or a countdown ends. Tab changes all go through SetMenuState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.UIScript;
using selneRo.GameLogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.Project.Assets.Scripts.UIDataManager;

public class LeagueMatchItem : MonoBehaviour
{
    /// <summary>
    /// Chosen in ShowMatchState from ticket ownership and curCorpsCheck; OnClickMatchBtn dispatches
    /// on it and the button label mirrors it.
    /// </summary>
    public enum MatchButtonState
    {
        SignUp,     //报名
        Start,      //开始
        Buy,        //购买
    }

    /// <summary>
    /// Selects the countdown label format in TimeCountDown: MatchStart prefixes UI string 4178,
    /// MatchingEnd uses its own fixed prefix.
    /// </summary>
    public enum MatchTimeState
    {
        MatchStart,     //比赛开始
        MatchingEnd,    //匹配结束
    }

    /// <summary>
    /// None is the starting value of mMatchMenu, so the first SetMenuState call always counts as a
    /// change and activates a panel.
    /// </summary>
    public enum MenuType
    {
        None = 0,
        Career,
        Preelect,
        Award
    }

    /// <summary>
    /// 联赛ID
    /// </summary>
    public int matchID
    { get; private set; }

    /// <summary>
    /// Starts as SignUp, the first enum value, until ShowMatchState or a corps check result assigns
    /// it.
    /// </summary>
    private MatchButtonState        mMatchBtnState;
    private MatchTimeState          mMatchTimeState;

    #region XNGC
    /// <summary>
    /// The fields in this region are assigned only in Awake from XDataLeagueMatchItem, so each
    /// stays null when that component or its reference is missing; later code tests them before
    /// use.
    /// </summary>
    private UITexture               mTex;
    private UILabel                 mContentLb;
    private GameObject              mRankCareerBtn_On;
    private GameObject              mRankCareerBtn_Off;
    private GameObject              mRankPreelectBtn_On;
    private GameObject              mRankPreelectBtn_Off;
    private GameObject              mAwardBtn_On;
    private GameObject              mAwardBtn_Off;
    private GameObject              mNewsBtn;
    private UIScrollView            mScrollView;
    private GameObject              mRankPanelObj;
    private GameObject              mRewardPanelObj;
    private Animation               mAnimation;
    private GameObject              mItemObj;
    #endregion

    /// <summary>
    /// 联赛信息
    /// </summary>
    private LeagueMatchInfo         mMatchInfo;

    /// <summary>
    /// The rank and award panels are fetched lazily by the delayed coroutines; mGamesPanel is
    /// looked up in the parents one frame after Init.
    /// </summary>
    private LeagueRankPanel         mRankPanel;
    private LeagueAwardPanel        mAwardPanel;
    private LeagueGamesPanel        mGamesPanel;
    /// <summary>
    /// These four are found by child name in InitComponent, not through XDataLeagueMatchItem.
    /// </summary>
    private UILabel                 mTimeLb;
    private UILabel                 mBtnLb;
    private GameObject              mBtn;
    private GameObject              mPublishBtn;
    /// <summary>
    /// Tracks the active tab so SetMenuState can tell a real change from a repeated click.
    /// </summary>
    private MenuType                mMenuType;

    private string mLeftAnim = "FplRankAnim";
    private string mRightAnim = "WpcRankAnim";

    void Awake()
    {
        // Without this component every widget reference stays null, but Init still runs and the
        // code skips the missing widgets.
        XDataLeagueMatchItem xData = GetComponent<XDataLeagueMatchItem>();
        if (xData != null)
        {
            enabled = xData.enabled;
            mTex = xData.texture;
            mContentLb = xData.content;
            mRankCareerBtn_On = xData.rankCareerBtn_On;
            mRankCareerBtn_Off = xData.rankCareerBtn_Off;
            mRankPreelectBtn_On = xData.rankPreelectBtn_On;
            mRankPreelectBtn_Off = xData.rankPreelectBtn_Off;            
            mAwardBtn_On = xData.awardBtn_On;
            mAwardBtn_Off = xData.awardBtn_Off;
            mNewsBtn = xData.newsBtn;
            mScrollView = xData.scrollView;
            mRankPanelObj = xData.rankPanel;
            mRewardPanelObj = xData.awardPanel;
            mAnimation = xData.animation;
            mItemObj = xData.itemObj;
        }
        // Init runs inside Awake, so listeners and click handlers exist before any caller reaches
        // ShowMatchInfo.
        Init();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    private void Init()
    {
        InitComponent();

        // Subscriptions go to singletons that outlive this object; RemoveListener in OnDestroy
        // detaches the same handlers.
        AddListener();

        // All three tabs start in their "off" look. Click handlers go only on the Off objects, so
        // the lit On object of the active tab has no handler here.
        UITools.SetActive(mRankCareerBtn_On, false);
        UITools.SetActive(mRankCareerBtn_Off, true);
        UITools.SetActive(mRankPreelectBtn_On, false);
        UITools.SetActive(mRankPreelectBtn_Off, true);
        UITools.SetActive(mAwardBtn_On, false);
        UITools.SetActive(mAwardBtn_Off, true);

        if (mRankCareerBtn_Off)
        {
            UIEventListener.Get(mRankCareerBtn_Off).onClick = OnClickCareerRank;
        }
        if (mRankPreelectBtn_Off)
        {
            UIEventListener.Get(mRankPreelectBtn_Off).onClick = OnClickPreelectRank;
        }
        if (mAwardBtn_Off)
        {
            UIEventListener.Get(mAwardBtn_Off).onClick = OnClickAward;
        }
        if (mNewsBtn)
        {
            UIEventListener.Get(mNewsBtn).onClick = OnClickNews;
        }
        if (mItemObj)
        {
            // Both the item background and the description label route to OnClickMatch, whose body
            // is empty.
            UIEventListener.Get(mItemObj).onClick = OnClickMatch;
        }
        if (mContentLb)
        {
            UIEventListener.Get(mContentLb.cachedGameObject).onClick = OnClickMatch;
        }
        // DelayInit waits until the end of the frame so the parent hierarchy can be searched after
        // this frame finishes.
        StartCoroutine(DelayInit());
    }

    private void InitComponent()
    {
        Transform tran = transform;
        // If "Button_Apply" is missing, mBtn and mBtnLb stay null. The button state is still
        // computed but nothing is shown or clickable.
        Transform findTran = tran.Find("Button_Apply");
        if (findTran != null)
        {
            mBtn = findTran.gameObject;
            UIEventListener.Get(mBtn).onClick = OnClickMatchBtn;
            mBtnLb = UITools.GetUIComponent<UILabel>(findTran, "Label");
        }
        findTran = tran.Find("Time");
        if (findTran != null)
        {
            mTimeLb = findTran.GetComponent<UILabel>();
        }
        mPublishBtn = UITools.GetUIGameObject(tran, "Button_Recruit");
        if (mPublishBtn)
        {
            UIEventListener.Get(mPublishBtn).onClick = OnClickPublish;
        }
    }

    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();
        if (mGamesPanel == null)
        {
            // Until this lookup succeeds, pressing the button in the Start state does nothing.
            mGamesPanel = NGUITools.FindInParents<LeagueGamesPanel>(this.transform);
        }
    }

    private void AddListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.Event_Notify_LeagueCheckResult, OnNotifyLeagueCheckResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.Event_Notify_CorpsLeagueCheckResult, OnNotifyCorpsLeagueCheckResult);
        var leagueUserData = TSingleton<LeagueSystem>.GetInstance().userDate;
        leagueUserData.onTicketListChanged += OnTicketListChanged;
    }

    private void RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.Event_Notify_LeagueCheckResult, OnNotifyLeagueCheckResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.Event_Notify_CorpsLeagueCheckResult, OnNotifyCorpsLeagueCheckResult);
        var leagueUserData = TSingleton<LeagueSystem>.GetInstance().userDate;
        leagueUserData.onTicketListChanged -= OnTicketListChanged;
    }

    private void OnNotifyLeagueCheckResult(object param)
    {
        // Inactive items ignore the notification and refresh only through the ticket-list event or
        // a later call.
        if (!gameObject.activeInHierarchy) return;

        // The payload is unboxed as an int match ID; a payload of any other type would throw
        // InvalidCastException.
        int matchId = (int)param;
        if (matchId != this.matchID)
        {
            return;
        }
        ShowMatchState();
    }

    private void OnNotifyCorpsLeagueCheckResult(object param)
    {
        // A result of 0 forces Start regardless of tickets, so the chain below can only write the
        // Start label. Any other result leaves the state and label unchanged.
        int result = (int)param;
        if (result == 0)
        {
            mMatchBtnState = MatchButtonState.Start;
            if (mBtnLb)
            {
                if (mMatchBtnState == MatchButtonState.SignUp)
                {
                    mBtnLb.text = "报名";
                }
                else if (mMatchBtnState == MatchButtonState.Start)
                {
                    mBtnLb.text = "开始";
                }
                else if (mMatchBtnState == MatchButtonState.Buy)
                {
                    mBtnLb.text = "购买";
                }
            }
        }
    }

    private void ShowMatchState()
    {
        // Match info is fetched again on every refresh rather than trusting the cached mMatchInfo.
        mMatchInfo = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchInfoByMatchID(matchID);
        if (mTimeLb)
        {
            // The time label is cleared first and stays empty if no branch below starts a
            // countdown.
            mTimeLb.text = string.Empty;
        }
        // An unknown match hides the button and returns before the label update at the end.
        if (mMatchInfo == null)
        {
            UITools.SetActive(mBtn, false);
            return;
        }
        bool hasTicket = TSingleton<LeagueSystem>.GetInstance().userDate.HasTicket(mMatchInfo.matchID);
        var myCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;

        // GetMemberInfo may return null for a character outside the corps; the publish check below
        // tests for that.
        var charMemInfo = myCorpsInfo.GetMemberInfo(TSingleton<UserData>.GetInstance().charId);

        // When curCorpsCheck equals 2, a ticket holder gets Start; otherwise a ticket holder gets
        // SignUp. Without a ticket the state is Buy in both cases.
        if (mMatchInfo.curCorpsCheck == 2)
        {
            mMatchBtnState = hasTicket ? MatchButtonState.Start : MatchButtonState.Buy;
        }
        else
        {
            mMatchBtnState = hasTicket ? MatchButtonState.SignUp : MatchButtonState.Buy;
        }
        // The recruit button shows only when curCorpsCheck is not 2 and this character's member
        // status is MSE_Locale.
        UITools.SetActive(mPublishBtn, (mMatchInfo.curCorpsCheck != 2 && charMemInfo != null && charMemInfo.status == CorpsDefine.MemberStatus.MSE_Locale));

        var timeNow = ServerTime.CurServerTime;
        // Before the match opens, the count runs to matchStartTime; e.g. a 20:00 start checked at
        // 19:30 counts down 30 minutes.
        if (timeNow.CompareTo(mMatchInfo.matchStartTime) < 0)
        {
            UITools.SetActive(mBtn, true);
            mMatchTimeState = MatchTimeState.MatchStart;
            TimeSpan remainTime = (mMatchInfo.matchStartTime - ServerTime.CurServerTime);
            MatchTime(remainTime);
        }
        else
        {
            // Past the opening, the schedule covering the current server time decides the target.
            // With no such schedule, no countdown starts and mBtn keeps its previous visibility.
            LeagueMatchScheduleInfo scheduleInfo = mMatchInfo.GetScheduleInfoByDataTime(ServerTime.CurServerTime);
            if(scheduleInfo != null)
            {
                // The matching schedule has not begun yet, so the count runs to its own startTime.
                if (ServerTime.CurServerTime.CompareTo(scheduleInfo.startTime) < 0)
                {
                    UITools.SetActive(mBtn, true);
                    mMatchTimeState = MatchTimeState.MatchStart;
                    TimeSpan remainTime = (scheduleInfo.startTime - ServerTime.CurServerTime);
                    MatchTime(remainTime);
                }
                else
                {
                    LeagueMatchProcessInfo processInfo = scheduleInfo.GetProcessInfoByDateTime(ServerTime.CurServerTime);
                    if (processInfo != null)
                    {
                        // During an End process the label switches to the matching-end wording and
                        // counts to that process's endTime.
                        if (processInfo.type == MatchProcessType.End)
                        {
                            UITools.SetActive(mBtn, true);
                            mMatchTimeState = MatchTimeState.MatchingEnd;
                            TimeSpan remainTime = (processInfo.endTime - ServerTime.CurServerTime);
                            MatchTime(remainTime);
                        }
                        else
                        {
                            mMatchTimeState = MatchTimeState.MatchStart;
                            // Otherwise the target is the next process by order: while orderID 3
                            // runs, the count goes to orderID 4's startTime.
                            LeagueMatchProcessInfo nextPorcessInfo = scheduleInfo.GetProcessInfoByOrderID(processInfo.orderID + 1);
                            if (nextPorcessInfo != null)
                            {
                                UITools.SetActive(mBtn, true);
                                TimeSpan remainTime = (nextPorcessInfo.startTime - ServerTime.CurServerTime);
                                MatchTime(remainTime);
                            }
                            else
                            {
                                // After the last process, every schedule is scanned for the
                                // earliest startTime strictly after now, with DateTime.MaxValue as
                                // the starting bound. With schedules at 10:00, 14:00 and 18:00 and
                                // the time 15:00, 18:00 is chosen.
                                LeagueMatchScheduleInfo nextScheduleInfo = null;
                                DateTime nearestDateTime = DateTime.MaxValue;
                                for (int index = 0, cnt = mMatchInfo.scheduleList.Count; index < cnt; ++index)
                                {
                                    var info = mMatchInfo.scheduleList[index].startTime;
                                    if (info.CompareTo(ServerTime.CurServerTime) > 0)
                                    {
                                        if (mMatchInfo.scheduleList[index].startTime.CompareTo(nearestDateTime) < 0)
                                        {
                                            nearestDateTime = mMatchInfo.scheduleList[index].startTime;
                                            nextScheduleInfo = mMatchInfo.scheduleList[index];
                                        }
                                    }
                                }
                                // No later schedule exists, so no countdown starts and the time
                                // label stays empty.
                                if (nextScheduleInfo != null)
                                {
                                    UITools.SetActive(mBtn, true);
                                    TimeSpan remainTime = (nextScheduleInfo.startTime - ServerTime.CurServerTime);
                                    MatchTime(remainTime);
                                }
                            }
                        }
                    }
                }
            }
        }
        // The label is written once after all branches, from whatever mMatchBtnState was chosen
        // above.
        if (mBtnLb)
        {
            if (mMatchBtnState == MatchButtonState.SignUp)
            {
                mBtnLb.text = "报名";
            }
            else if (mMatchBtnState == MatchButtonState.Start)
            {
                mBtnLb.text = "开始";
            }
            else if (mMatchBtnState == MatchButtonState.Buy)
            {
                mBtnLb.text = "购买";
            }
        }
    }

    private void MatchTime(TimeSpan time)
    {
        // Unity cannot start coroutines on an inactive object. Starting by name lets
        // StopCoroutine(string) cancel the previous countdown, so only one runs.
        if (gameObject.activeInHierarchy)
        {
            StopCoroutine("TimeCountDown");
            StartCoroutine("TimeCountDown", time); 
        }        
    }

    private IEnumerator TimeCountDown(TimeSpan remainTime)
    {
        while (true)
        {
            // TimeSpan.MinValue marks a finished countdown. From 2s the label shows 1s, then 0s,
            // then a bare prefix once the value becomes MinValue. The next pass refreshes through
            // ShowMatchState with no further wait.
            if (remainTime <= TimeSpan.MinValue)
            {
                ShowMatchState();
                yield break;
            }

            // A zero or negative start skips waiting, so an already-passed target refreshes almost
            // at once.
            if (remainTime.TotalSeconds <= 0)
            {
                remainTime = TimeSpan.MinValue;
            }
            else
            {
                // The label is first written only after this first one-second wait. Fractional
                // seconds carry through, e.g. 90.5s becomes 89.5s.
                yield return new WaitForSeconds(1);
                remainTime -= TimeSpan.FromSeconds(1f);
            }

            if (mTimeLb)
            {
                if (mMatchTimeState == MatchTimeState.MatchStart)
                {
                    mTimeLb.text = string.Format("{0}：{1}", UIStringHelper.GetUIStringInfo(4178), GetTimeString(remainTime));
                }
                else
                {
                    mTimeLb.text = string.Format("匹配结束：{0}", GetTimeString(remainTime));
                }
            }
        }
    }

    /// <summary>
    /// Days, hours and minutes appear only when above zero; seconds always appear. 1 day 0 h 5 min
    /// 3 s gives day, minute and second parts. A negative span, including MinValue, gives an empty
    /// string.
    /// </summary>
    private string GetTimeString(TimeSpan remainTime)
    {
        string ret = string.Empty;
        if (remainTime.TotalSeconds >= 0)
        {
            int day = remainTime.Days;
            if (day > 0)
            {
                ret += day + UIStringHelper.GetUIStringInfo(282);
            }

            int hour = remainTime.Hours;
            if (hour > 0)
            {
                ret += hour + UIStringHelper.GetUIStringInfo(283);
            }

            int minute = remainTime.Minutes;
            if (minute > 0)
            {
                ret += minute + UIStringHelper.GetUIStringInfo(284);
            }

            ret += remainTime.Seconds + UIStringHelper.GetUIStringInfo(285);
        }
        return ret;
    }

    /// <summary>
    /// Sets matchID before anything else because every other method reads it. The corps request and
    /// the description update happen only for a known match, but the Preelect tab is always
    /// selected.
    /// </summary>
    public void ShowMatchInfo(int matchId)
    {
        matchID = matchId;
        mMatchInfo = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchInfoByMatchID(matchId);
        if(mMatchInfo != null)
        {
            TSingleton<LeagueSystem>.GetInstance().matchMgr.RequesCorpsMatchInfo(matchID);
            ShowInfo(mMatchInfo);
        }
        // If Preelect is already active, SetMenuState only reshows the rank panel for the current
        // matchID.
        SetMenuState(MenuType.Preelect);
    }

    /// <summary>
    /// Reloads the info for the matchID that is already set and returns to the Preelect tab without
    /// touching the description.
    /// </summary>
    public void ShowInitState()
    {
        mMatchInfo = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchInfoByMatchID(matchID);
        SetMenuState(MenuType.Preelect);
    }

    private void ShowInfo(LeagueMatchInfo matchInfo)
    {
        if (matchInfo == null)
        {
            Debug.LogError("The match Info is null!");
            return;
        }

        if (mContentLb)
        {
            // The description stores literal backslash-n pairs; they become real line breaks for
            // the label.
            mContentLb.text = matchInfo.description.Replace(@"\n", "\n"); ;
        }

        // The logo texture loads only when ServerInfoManager reports IsChina; elsewhere the
        // texture is left as it is.
        if (mTex && TSingleton<ServerInfoManager>.GetInstance().IsChina)
        {
            mTex.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.LEAGUE, LeaguePanel.GetLeagueLogoName(matchID));
        }

        if(mScrollView != null)
        {
            mScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// The body is empty, so calling it changes nothing.
    /// </summary>
    public void Reset()
    {

    }

    private void OnTicketListChanged()
    {
        ShowMatchState();
    }

    #region Button Click
    /// <summary>
    /// The Career-rank Off button selects Preelect, and OnEnter(Preelect) lights mRankCareerBtn_On,
    /// so the mapping stays consistent.
    /// </summary>
    private void OnClickCareerRank(GameObject go)
    {
        // A running animation is stopped before the tab switch.
        if (mAnimation != null)
        {
            if (mAnimation.isPlaying)
            {
                mAnimation.Stop();
            }
        }
        SetMenuState(MenuType.Preelect);
    }

    private void OnClickPreelectRank(GameObject go)
    {
        if (mAnimation != null)
        {
            if (mAnimation.isPlaying)
            {
                mAnimation.Stop();
            }
        }
        SetMenuState(MenuType.Career);
    }

    private void OnClickMatch(GameObject go)
    {

    }

    private void OnClickMatchBtn(GameObject go)
    {
        if (mMatchBtnState == MatchButtonState.SignUp)
        {
            // SignUp opens the sign-up panel for this match; Start asks the parent league panel
            // for player selection; Buy starts the ticket purchase flow.
            PlayerUIManager.UIManager.Instance.GetPanel<LeagueSignUpPanel>(UIPrefabManager.UIDefine["LeagueSignUpPanel"], true).Show(matchID);
        }
        else if (mMatchBtnState == MatchButtonState.Start)
        {
            if (mGamesPanel != null)
            {
                mGamesPanel.leaguePanel.ChangeStateByPanelType(selneRo.Project.UIScript.LeagueUIDefine.LeaguePanelType.SelectPlayers);
            }
        }
        else if (mMatchBtnState == MatchButtonState.Buy)
        {
            RequestBuyTicket();
        }
    }

    private void OnClickPublish(GameObject go)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<LeaguePublishPanel>(UIPrefabManager.UIDefine["LeaguePublishPanel"], true).Show(matchID);
    }

    /// <summary>
    /// Static so other screens can call it. It walks props whose ClassType is Ticket and acts on
    /// the first one that is a BattleProp, then stops. If none is found, nothing is shown.
    /// </summary>
    public static void RequestBuyTicket()
    {
        IEnumerator itor = TSingleton<BattlePropManager>.GetInstance().GetEnumerator(item => ((AbstractProp)item).ClassType == PropClassType.Ticket);
        while (itor.MoveNext())
        {
            var prop = itor.Current as BattleProp;
            if (prop != null)
            {
                StoreItem storeItem = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.Ticket, prop.ID);
                // Only items marked INSTORE open the confirm panel; a missing or unlisted store
                // item shows the not-on-sale message.
                if (storeItem != null && storeItem.OnSell == StoreItem.OnSellType.INSTORE)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<TicketsConfirmPanel>(UIPrefabManager.UIDefine["TicketsConfirmPanel"], true).Show(prop.ID);
                }
                else
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage("该商品未上架!");
                }
                break; 
            }
        }
    }

    private void OnClickAward(GameObject go)
    {
        SetMenuState(MenuType.Award);
    }

    #endregion

    /// <summary>
    /// Moving between Career and Preelect reuses the already active rank panel with the new mode.
    /// Entering a rank mode from None or Award swaps the panel objects and loads the panel after a
    /// frame. Repeating a tab only reshows Preelect.
    /// </summary>
    private void SetMenuState(MenuType type)
    {
        if (mMenuType != type)
        {
            if((mMenuType == MenuType.Career && type == MenuType.Preelect) || (mMenuType == MenuType.Preelect && type == MenuType.Career))
            {
                if(mRankPanel != null)
                {
                    mRankPanel.Show(matchID, type);
                }
            }
            else if(type == MenuType.Preelect || type == MenuType.Career)
            {
                UITools.SetActive(mRankPanelObj, true);
                UITools.SetActive(mRewardPanelObj, false);
                StartCoroutine(DelayInitRankPanel(type));
            }
            else if (type == MenuType.Award)
            {
                UITools.SetActive(mRankPanelObj, false);
                UITools.SetActive(mRewardPanelObj, true);
                StartCoroutine(DelayInitAwardPanel());
            }
            // The old tab is exited before the new one is entered, so the new On and Off objects
            // end in their lit state.
            OnExit(mMenuType);
            OnEnter(type);
            mMenuType = type;
        }
        else
        {
            if(mMenuType == MenuType.Preelect)
            {
                if(mRankPanel != null)
                {
                    mRankPanel.Show(matchID, type);
                }
            }
        }
    }

    /// <summary>
    /// Lights the On object and hides the Off object of the entered tab; None matches no case and
    /// changes nothing.
    /// </summary>
    private void OnEnter(MenuType next)
    {
        switch (next)
        {
            case MenuType.Preelect:
                UITools.SetActive(mRankCareerBtn_On, true);
                UITools.SetActive(mRankCareerBtn_Off, false);                
                break;
            case MenuType.Career:
                UITools.SetActive(mRankPreelectBtn_On, true);
                UITools.SetActive(mRankPreelectBtn_Off, false);
                break;
            case MenuType.Award:
                UITools.SetActive(mAwardBtn_On, true);
                UITools.SetActive(mAwardBtn_Off, false);
                break;
        }
    }

    /// <summary>
    /// Reverses OnEnter for the tab being left, restoring its clickable Off object.
    /// </summary>
    private void OnExit(MenuType type)
    {
        switch (type)
        {
            case MenuType.Preelect:
                UITools.SetActive(mRankCareerBtn_On, false);
                UITools.SetActive(mRankCareerBtn_Off, true);
                break;
            case MenuType.Career:
                UITools.SetActive(mRankPreelectBtn_On, false);
                UITools.SetActive(mRankPreelectBtn_Off, true);
                break;
            case MenuType.Award:
                UITools.SetActive(mAwardBtn_On, false);
                UITools.SetActive(mAwardBtn_Off, true);
                break;
        }
    }

    private void OnClickNews(GameObject go)
    {
        // Opens a confirmation dialog with UI strings 915, 69 and 64; confirming calls OnClickOK.
        PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(
            UIStringHelper.GetUIStringInfo(915), UIStringHelper.GetUIStringInfo(69),
            UIStringHelper.GetUIStringInfo(64), OnClickOK);
    }

    private void OnClickOK()
    {
        string str = string.Empty;
        // 运营公告
        int noticeLan = TSingleton<LeagueSystem>.GetInstance().luaMgr.GetLeagueNoticeByChannel(matchID, ThirdPtfMgr.Instance.GetChannelType());
        // The sign of the channel notice value picks the action. A positive value is a string ID
        // whose text is opened as a URL. A negative value such as -120 shows string 120 in a
        // message box. Zero does nothing.
        if(noticeLan > 0)
        {
            str = UIStringHelper.GetUIStringInfo(noticeLan);
            Application.OpenURL(str);
        }
        else if(noticeLan < 0)
        {
            int lan = Mathf.Abs(noticeLan);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(lan));
        }
    }

    private IEnumerator DelayInitRankPanel(MenuType type)
    {
        // The one-frame wait happens only while the panel is uncached; later calls show the rank
        // panel at once with the requested mode.
        if(mRankPanel == null)
        {
            yield return new WaitForEndOfFrame();
            if (mRankPanelObj)
            {
                mRankPanel = mRankPanelObj.GetComponent<LeagueRankPanel>();
            }
        }
        if(mRankPanel != null)
        {
            mRankPanel.Show(matchID, type);
        }
    }

    private IEnumerator DelayInitAwardPanel()
    {
        // Same lazy fetch as DelayInitRankPanel, but the award panel needs only the match ID.
        if(mAwardPanel == null)
        {
            yield return new WaitForEndOfFrame();
            if (mRewardPanelObj)
            {
                mAwardPanel = mRewardPanelObj.GetComponent<LeagueAwardPanel>();
            }
        }
        if (mAwardPanel)
        {
            mAwardPanel.Show(matchID);
        }
    }
}
