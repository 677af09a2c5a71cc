/*
 * Lists the player's corps members for one league match, counts how many hold a ticket, and lets
 * the player sign up only when at least NEED_TICKET_COUNT members do. Show(matchId) plays the open
 * animation, stores the match ID and requests the member list. The CorpsSystem change callbacks
 * copy memberIList into a local list, and ShowList then sorts it, counts tickets and feeds the
 * dynamic scroll view, whose OnInitItem binds each row through LeagueSignUpItem.ShowInfo. matchID
 * must be set before the member list arrives, because both the count and the rows read it.
 * Listeners are added in Initialize and removed in OnDestroy, and Hide waits for the close
 * animation before hiding.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using System.Collections;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Helper;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.UIDataManager;
/// <summary>
/// 报名界面脚本;
/// </summary>
public class LeagueSignUpPanel : NGUIBasePanel
{
    /// <summary>
    /// Sign-up threshold, e.g. 4 members with tickets shows the not-enough block, 5 shows the
    /// sign-up button.
    /// </summary>
    public const int NEED_TICKET_COUNT = 5;
    /// <summary>
    /// Clip played with flag true when showing and flag false when hiding.
    /// </summary>
    private string animaSclip = "LeagueSignUp";
    private Animation anima;
    private UIScrollView mSv;
    private DynamicScrollView<CorpsMemberInfo> mDynamicSv =
        new DynamicScrollView<CorpsMemberInfo>();
    private UILabel mTicketCountLb;
    private UILabel mNoEnoughTicketCountLb;
    private GameObject mSignUpBtn;
    private GameObject mNoEnoughObj;
    private UILabel mSignUpBtnLb;
    /// <summary>
    /// Set by ShowList so that LateUpdate starts driving the scroll view's DynamicLoad.
    /// </summary>
    private bool mIsLateUpdate = false;
    private CorpsInfo mCorpsInfo;
    /// <summary>
    /// Separate list holding the member references, so sorting it in place leaves the corps member
    /// list order untouched.
    /// </summary>
    private List<CorpsMemberInfo> mCorpsMemberList = new List<CorpsMemberInfo>();

    /// <summary>
    /// 比赛ID;
    /// </summary>
    public int matchID
    {
        get;
        private set;
    }
    /// <summary>
    /// 已拥有门票数量;
    /// </summary>
    public int haveTicketCount
    {
        get;
        private set;
    }
    /// <summary>
    /// InitXData must run before InitData, because the scroll view reference it provides is needed
    /// by mDynamicSv.Init.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        InitXData();
        InitData();
        InitComponent();
        AddListener();
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    private void InitXData()
    {
        XDataLeagueSignUpPanel xData = GetComponent<XDataLeagueSignUpPanel>();

        if (xData != null)
        {
            enabled = xData.enabled;
            mSv = xData.scrollView;
        }
    }

    private void InitData()
    {
        // If the item template or scroll view is missing, the dynamic scroll view is never
        // initialized.
        GameObject itemTmpl = (GameObject)cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["LeagueSignUpItem"], typeof(GameObject));

        if (mDynamicSv != null && itemTmpl != null && mSv != null)
        {
            mDynamicSv.Init(itemTmpl, mSv);
        }
    }

    private void InitComponent()
    {
        // The LeagueSignUp and LeagueSignUp/Apply children are used without null checks, so the
        // prefab must contain them.
        var t = transform.FindChild("LeagueSignUp/Apply");
        anima = transform.Find("LeagueSignUp").GetComponent<Animation>();
        Transform topR = t.Find("Animation/TopRight/Button_Return");

        if (topR != null)
        {
            // The return button goes through the overridden Hide, so the close animation plays
            // first.
            UIEventListener.Get(topR.gameObject).onClick = (GameObject a) => { Hide(); };
        }

        Transform haveTicketLb = t.Find("Animation/Tips/LabelNum");

        if (haveTicketLb)
        {
            mTicketCountLb = haveTicketLb.GetComponent<UILabel>();
        }

        mNoEnoughTicketCountLb = UITools.GetUIComponent<UILabel>(t, "Animation/Apply_Off/LabelNum");
        mSignUpBtn = UITools.GetUIGameObject(t, "Animation/Button_Apply");

        if (mSignUpBtn)
        {
            UIEventListener.Get(mSignUpBtn).onClick = OnClickSignUp;
        }

        mNoEnoughObj = UITools.GetUIGameObject(t, "Animation/Apply_Off");

        if (mSignUpBtn)
        {
            Transform sLb = mSignUpBtn.transform.FindChild("Label");

            if (sLb)
            {
                mSignUpBtnLb = sLb.GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// 添加委托监听;
    /// </summary>
    private void AddListener()
    {
        CorpsSystem.GetInstance().AddCorpsMemberListChangedListener(OnNotifyMemberListChanged);
        CorpsSystem.GetInstance().AddCorpsMemberInfoChangedListener(OnNotifyMemberInfoChanged);
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.CORPS_LEAGUE_CHECK_RESULT, OnNotifyCorpsLeagueCheckResult);
    }

    /// <summary>
    /// 移除委托监听;
    /// </summary>
    private void RemoveListener()
    {
        CorpsSystem.GetInstance().RemoveCorpsMemberListChangedListener(OnNotifyMemberListChanged);
        CorpsSystem.GetInstance().RemoveCorpsMemberInfoChangedListener(OnNotifyMemberInfoChanged);
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.CORPS_LEAGUE_CHECK_RESULT, OnNotifyCorpsLeagueCheckResult);
    }

    /// <summary>
    /// 军团成员列表发生改变;
    /// </summary>
    private void OnNotifyMemberListChanged(int corpsId)
    {
        // Notifications are ignored while the panel is inactive; the request made in Show causes a
        // fresh list once the panel is open.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        mCorpsInfo = CorpsSystem.GetInstance().myCorpsInfo;
        // Only updates for the player's own corps, matched by ID, rebuild the list.
        if (mCorpsInfo != null && mCorpsInfo.corpsID == corpsId)
        {
            mCorpsMemberList.Clear();
            mCorpsMemberList.AddRange(mCorpsInfo.memberIList);
            ShowList();
        }
    }

    /// <summary>
    /// 军团成员发生改变;
    /// </summary>
    private void OnNotifyMemberInfoChanged(CorpsMemberInfo member)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        mCorpsInfo = CorpsSystem.GetInstance().myCorpsInfo;
        // Any member change rebuilds the whole list from the own corps data, without checking
        // which corps the member belongs to.
        if (mCorpsInfo != null)
        {
            mCorpsMemberList.Clear();
            mCorpsMemberList.AddRange(mCorpsInfo.memberIList);
            ShowList();
        }
    }

    /// <summary>
    /// 军团联赛报名审核成功, 刷新界面按钮显示;
    /// </summary>
    private void OnNotifyCorpsLeagueCheckResult(object param)
    {
        // The payload must be a boxed int, or the cast throws; a result of 0 disables and dims the
        // sign-up button.
        int result = (int)param;
        if (IsShow && result == 0 && mSignUpBtn)
        {
            mSignUpBtn.collider.enabled = false;
            mSignUpBtn.GetComponent<UIWidget>().alpha = 0.3f;
            if (mSignUpBtnLb)
            {
                mSignUpBtnLb.text = "已报名";
            }
        }
    }

    private void LateUpdate()
    {
        if (mIsLateUpdate)
        {
            if (mDynamicSv != null)
            {
                // Runs every frame once a list has been shown, letting the scroll view create or
                // recycle items.
                mDynamicSv.DynamicLoad();
            }
        }
    }

    /// <summary>
    /// 显示界面;
    /// </summary>
    public void Show(int matchId)
    {
        Show();
        UIAnimationHelper.Instance.PlayAnimation(anima, animaSclip, true, 1);
        // Stored before the member request so the reply handlers count tickets and bind rows for
        // this match.
        matchID = matchId;
        CorpsSystem.GetInstance().RequestCorpsMemberList(CorpsSystem.GetInstance().myCorpsID);
    }

    /// <summary>
    /// 隐藏界面;
    /// </summary>
    public override bool Hide()
    {
        // Returns true at once even though the panel is actually hidden only after the coroutine
        // finishes.
        StartCoroutine(delayHide());
        return true;
    }

    IEnumerator delayHide()
    {
        // Any running open animation is stopped before the close animation starts.
        if (anima.IsPlaying(animaSclip))
        {
            anima.Stop(animaSclip);
        }

        UIAnimationHelper.Instance.PlayAnimation(anima, animaSclip, false, 1);
        // Waits the clip's length so base.Hide runs after the close animation has finished.
        yield return new WaitForSeconds(anima.GetClip(animaSclip).length);
        base.Hide();
    }

    /// <summary>
    /// 显示数据;
    /// </summary>
    private void ShowList()
    {
        // Sorting does not affect the ticket count; rows are rebound after the count and the view
        // is scrolled back to its start.
        mCorpsMemberList.Sort(SortMemberList);
        CheckTicketCount();

        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(mCorpsMemberList, OnInitItem);
            mIsLateUpdate = true;
            mDynamicSv.ResetPosition();
        }
    }

    private void OnInitItem(DynamicScrollItem item, CorpsMemberInfo info)
    {
        if (item != null)
        {
            // Zero-padded index names, e.g. index 7 becomes "0007", so hierarchy order matches
            // data order.
            item.name = item.dataIndex.ToString("D4");
            var info_Item = item.GetComponent<LeagueSignUpItem>();

            if (info_Item != null)
            {
                info_Item.ShowInfo(matchID, info);
            }
        }
    }

    /// <summary>
    /// 门票排序;
    /// </summary>
    private int SortMemberList(CorpsMemberInfo a, CorpsMemberInfo b)
    {
        if (a == null || b == null)
        {
            return 1;
        }

        // Orders by member state first, then by charID; e.g. two members with equal state and
        // charIDs 30 and 12 put 12 first.
        int result = a.state.CompareTo(b.state);

        if (result == 0)
        {
            result = a.charID.CompareTo(b.charID);
        }

        return result;
    }

    /// <summary>
    /// 检测拥有门票的数量;
    /// </summary>
    private void CheckTicketCount()
    {
        // Recounted from zero on every refresh.
        haveTicketCount = 0;
        for (int i = 0; i < mCorpsMemberList.Count; i++)
        {
            if (mCorpsMemberList[i].HasTicket(matchID))
            {
                haveTicketCount++;
            }
        }

        bool isEnough = haveTicketCount >= NEED_TICKET_COUNT;

        // 更新UI上门票数量显示;
        if (mTicketCountLb)
        {
            // Shows have/needed inside a color tag chosen by whether the count is enough, e.g.
            // 3/5.
            mTicketCountLb.text = string.Format("{0}{1}/{2}[-]",
                isEnough ? "[41e849]" : "[e84141] ", haveTicketCount, NEED_TICKET_COUNT);
        }

        // 切换报名军团按钮显示;
        UITools.SetActive(mSignUpBtn, isEnough);
        // Exactly one of the sign-up button and the not-enough block is visible.
        UITools.SetActive(mNoEnoughObj, !isEnough);

        if (!isEnough)
        {
            if (mNoEnoughTicketCountLb)
            {
                mNoEnoughTicketCountLb.text = string.Format("{0}/{1}", haveTicketCount, NEED_TICKET_COUNT);
            }          
        }
        else
        {
            // When enough tickets are held, the button's usability depends on the local player's
            // member status: Default disables and dims it, any other status enables it at full
            // opacity.
            CorpsInfo info = CorpsSystem.GetInstance().myCorpsInfo;
            CorpsMemberInfo member = info.GetMemberInfo(UserData.GetInstance().charId);

            if (member != null && member.status == CorpsDefine.MemberStatus.Default)
            {
                if (mSignUpBtn)
                {
                    mSignUpBtn.collider.enabled = false;
                    mSignUpBtn.GetComponent<UIWidget>().alpha = 0.3f;
                }
            }
            else
            {
                if (mSignUpBtn)
                {
                    mSignUpBtn.collider.enabled = true;
                    mSignUpBtn.GetComponent<UIWidget>().alpha = 1;
                }
            }
        }
    }

    private void OnClickSignUp(GameObject go)
    {
        // Sends the appointment request for the stored match ID.
        LeagueSystem.GetInstance().matchMgr.RequesAppointMatch(matchID);
    }
}
