/*
 * Shows the player's own corps: header details, a member list drawn through a dynamic scroll view,
 * league badges, a sliding corps chat, and buttons that move to other corps-panel states or game
 * states. Awake copies serialized references from XDataMyCorpsInfoPanel, and Initialize finds the
 * remaining children, subscribes to CorpsSystem, UILogicManager, league and chat notifiers, and
 * builds the scroll view. Each Show resets the scroll, requests base info and the member list for
 * myCorpsID, and redraws league badges. The replies come back through the OnNotify handlers, which
 * refresh the labels, list and buttons. Listeners are removed only in OnDestroy, so they stay
 * active while the panel is hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using selneRo.DataManager.Corps;
using PlayerUIManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.Project.Helper;
using selneRo.GameLogic.UILogic;

/// <summary>
/// Most navigation goes through the CorpsPanel given to SetCorpsPanel; while it is unset, those
/// buttons do nothing.
/// </summary>
public class MyCorpsInfoPanel : NGUIBasePanel {
    /// <summary>
    /// Alpha given to the invite button when the player may not invite or the corps is full; the
    /// button still takes clicks, and OnClickInvite shows the reason.
    /// </summary>
    public const float disableAlpha = 0.3f;
    private UITexture mIconTex;
    private UILabel mNameLabel;
    private UILabel mTeamScoreLabel;
    private UISprite mLevelSprite;
    private UILabel mMemberNumLabel;
    private UILabel mTypeLabel;
    private UILabel mMinHonorLabel;
    private UILabel mDescLabel;

    private UILabel lab_Point_Count;   //消息数量

    private UISprite mExpSlider;
    private UILabel mCorpsIDLabel;
    private UIWidget mInviteBtn;      //邀请btn

    private UILabel mBjNameLb;          //主播名字
    private UITexture mBjIcon;          //主播图标
    #region 美工资源
    /// <summary>
    /// Flipped by OnClickSwitchChat and read after a delay by DelaySetChatTarget; Hide checks it to
    /// decide whether to restore the layout and clear the chat target.
    /// </summary>
    private bool mIsOpenChat;           //科技战队消息 开关
    /// <summary>
    /// Turned on once a member list is handed to the scroll view; from then on LateUpdate calls
    /// DynamicLoad every frame.
    /// </summary>
    private bool mLateUpdate;
    #endregion

    private GameObject mMemberPrefab;
    private GameObject mMatchObj;       //比赛 Obj
    private UILabel mExitLabel;
    private UIWidget mMgrWgt;
    private UIScrollView mScrollView;
    private UIGrid mGrid;
    private GameObject mExitBtn;        //退出战队 Obj
    private UIWidget mBaseInfoWgt;
    private UIWidget mOtherWgt;         //右边Panel
    private UIPanel mChatPanel;         //聊天面板
    private UIWidget mChatLabelWgt; // 按键
    private UIWidget mChatArrowWgt; // 按键
    private GameObject mFPLIconObj;
    private GameObject mWCAIconObj;
    private GameObject mNESTIconObj;
    private UISprite mFreeIcon;
    private UIGrid mLeagueIconGrid;
    /// <summary>
    /// Built in InitData; it instantiates member items from mMemberPrefab inside mScrollView and
    /// calls OnInitLoadItem when items load.
    /// </summary>
    private DynamicScrollView<CorpsMemberInfo> mDynamicSV;
    /// <summary>
    /// Local copy of the corps member list; it is replaced only when CorpsSystem reports at least
    /// one member.
    /// </summary>
    private List<CorpsMemberInfo> mMyMemberList = new List<CorpsMemberInfo>();  //我的战队成员列表
    private CorpsPanel mCorpsPanel;
    /// <summary>
    /// Stays null until the first info notification for the player's own corps, which
    /// OnNotifyCorpsInfoChanged uses to run UpdateShow once; the member handlers and IsFullMember
    /// also refresh it from CorpsSystem.
    /// </summary>
    private CorpsInfo mMyCorpsInfo;
    /// <summary>
    /// Cached by UpdateShow; OnClickInvite reads this cached value instead of asking CorpsSystem
    /// again.
    /// </summary>
    private CorpsDefine.MemberStatus mMyCorpsStatus = CorpsDefine.MemberStatus.None;
    /// <summary>
    /// Unread-message counter for the corps chat channel; OnNotifyChatUnreadCount receives the
    /// current and previous counts.
    /// </summary>
    private TSimpleNotifier<int> mTotalUnreadChatMsgCountNotifier;
    #region 美工资源
    /// <summary>
    /// Played forward when chat opens and backward when it closes, through UIAnimationHelper.
    /// </summary>
    private string mChatAnim = "TeamMessageAnim";   //科技战队消息动画
    private string mShowAnim = "TeamPlayerAnim";    //科技战队摇人动画
    private Animation mAnimation;
    #endregion

    /// <summary>
    /// Alpha used by ResetPanel for widgets that it also deactivates.
    /// </summary>
    public readonly float hideAlpha = 0.01f;
    /// <summary>
    /// Set by ShowCorpsBaseInfo and passed into every member item, so it must be set before the
    /// list is drawn.
    /// </summary>
    public int corpsID
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        // References come from the XDataMyCorpsInfoPanel on the same object; if it is absent,
        // these fields stay null and most later uses check for that.
        XDataMyCorpsInfoPanel xData = this.GetComponent<XDataMyCorpsInfoPanel>();
        if (xData != null)
        {
            enabled = xData.enabled;

            mIconTex = xData.icon;
            mNameLabel = xData.name;
            mTeamScoreLabel = xData.teamScore;
            mLevelSprite = xData.level;
            mMemberNumLabel = xData.memberNum;
            mTypeLabel = xData.type;
            mMinHonorLabel = xData.minHonor;
            mDescLabel = xData.desc;
            lab_Point_Count = xData.lab_Point_Count;
            mExpSlider = xData.exp;
            mCorpsIDLabel = xData.corpsId;
            mInviteBtn = xData.inviteBtn;

            mBjNameLb = xData.bjName;
            mBjIcon = xData.bjIcon;
        }
        // The base Awake runs only after the fields are filled.
        base.Awake();
    }

    public override void Show()
    {
        base.Show();
        //处理返回键
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(),gameObject.name);
        // Refresh requests are sent on every Show, not just the first.
        InitShow();
    }

    public override bool Hide()
    {
        // If chat was open when hiding, the closed-chat layout is restored and the corps target is
        // set to 0, the same value DelaySetChatTarget uses when chat closes.
        if (mIsOpenChat)
        {
            mIsOpenChat = false;
            ResetPanel();
            TSingleton<selneRo.GameLogic.GameHallLogic.Chat.ChatSystem>.GetInstance().SetCurrentTarget(selneRo.GameLogic.GameHallLogic.ChatSystem.ChatChannel.Corps, 0);
        }
        // Pairs with SetCheckKeyBack in Show and uses the same instance ID and name.
        ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(),gameObject.name);
        return base.Hide();
    }

    protected override void OnDestroy()
    {
        // Undoes InitListener, including the scroll view and unread-count subscriptions.
        RemoveListener();
        base.OnDestroy();
    }

    void LateUpdate()
    {
        // Keeps the scroll view loading items as it scrolls, but only after a list has been
        // supplied.
        if (mLateUpdate && mDynamicSV != null)
            mDynamicSV.DynamicLoad();
    }

    void Update()
    {
        // Releasing Escape acts like the Return button, but only while ThirdPtfMgr supports the
        // back key for this instance.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickReturn(null);
        }
    }

    protected override void Initialize()
    {
        base.Initialize();

        // InitComponent must run before InitData, because InitData needs mScrollView, which
        // InitComponent finds.
        InitComponent();
        InitListener();
        InitData();

        // Friend data is requested only when the friend list is null or empty.
        if (selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem.Instance.FriendList == null || selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem.Instance.FriendList.Count <= 0)
        {
            selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem.Instance.RequestNewFriendDataList();
        }
        // League config and offline corps messages are requested once per initialization, not on
        // each Show.
        TSingleton<LeagueSystem>.GetInstance().matchMgr.RequesLeagueConfigInfo();
        TSingleton<selneRo.GameLogic.Others.CharactorInfoSystem.CharInfoSystem>.GetInstance().RequestOfflineCorpsMsg();
    }

    public void SetCorpsPanel(CorpsPanel panel)
    {
        // Keeps the first non-null panel; later calls are ignored.
        if (mCorpsPanel == null)
        {
            mCorpsPanel = panel;
        }
    }

    private void InitShow()
    {
        ResetPosition();
        //例如用户刚刚登录，没有战队数据，会产生网络请求
        TSingleton<CorpsSystem>.GetInstance().RequestCorpsBaseInfo(TSingleton<CorpsSystem>.GetInstance().myCorpsID);
        TSingleton<CorpsSystem>.GetInstance().RequestCorpsMemberList(TSingleton<CorpsSystem>.GetInstance().myCorpsID);
        // Badges are drawn from the match data cached at the time of Show; later changes come
        // through OnNotifyLeagueCheckResult.
        SetLeagueTagState();
    }

    private void InitData()
    {
        // The member item prefab path is read from UIPrefabManager's UI table under
        // "memberItemPath".
        mMemberPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["memberItemPath"], typeof(GameObject));
        mDynamicSV = new DynamicScrollView<CorpsMemberInfo>();
        // If the prefab or scroll view is missing, the scroll view is never initialized and
        // OnInitLoadItem is never subscribed.
        if (mDynamicSV != null && mMemberPrefab != null && mScrollView != null)
        {
            mDynamicSV.Init(mMemberPrefab, mScrollView);
            mDynamicSV.OnInitLoadItem += OnInitLoadItem;
        }
    }

    private void InitComponent()
    {
        // Each child is found by a path relative to this panel; a missing child leaves its field
        // null and its button unbound.
        Transform t = transform;
        mAnimation = t.animation;

        Transform trans = t.Find("TopRight/Button_Return");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick = OnClickReturn;
        }

        trans = t.Find("Anchor/Button_Create");
        if (trans)
        {
            mMgrWgt = trans.GetComponent<UIWidget>();
            UIEventListener.Get(trans.gameObject).onClick = OnClickMgr;
        }

        trans = t.Find("Anchor/Button_Search");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick = OnClickSearch;
        }

        trans = t.Find("Anchor/Button_Exit");
        if (trans)
        {
            mExitBtn = trans.gameObject;
            mExitLabel = trans.Find("Label_Exit").GetComponent<UILabel>();
            UIEventListener.Get(trans.gameObject).onClick = OnClickExit;
        }

        trans = t.Find("Left/Button_Match");
        if (trans)
        {
            mMatchObj = trans.gameObject;
            UIEventListener.Get(mMatchObj).onClick = OnClickLeague;
        }

        trans = t.Find("Right/Team/TeamList");
        if (trans)
        {
            mScrollView = trans.GetComponent<UIScrollView>();
        }

        trans = t.Find("Right/Team/TeamList/Root");
        if (trans)
        {
            mGrid = trans.GetComponent<UIGrid>();
        }
        trans = t.Find("MsgButton");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick = OnClickSwitchChat;
        }
        trans = t.Find("Left/Button_Rank");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick = OnClickCorpsRank;
        }
        trans = t.Find("Left/Button_TianTi");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick = OnClickCorpsRoom;
        }
        trans = t.Find("Right");
        if (trans)
        {
            mOtherWgt = trans.GetComponent<UIWidget>();
        }
        trans = t.Find("Anchor");
        if (trans)
        {
            mBaseInfoWgt = trans.GetComponent<UIWidget>();
        }
        trans = t.Find("TeamChatPanel");
        if (trans)
        {
            mChatPanel = trans.GetComponent<UIPanel>();
        }
        trans = t.Find("MsgButton/Label");
        if (trans)
        {
            mChatLabelWgt = trans.GetComponent<UIWidget>();
        }
        trans = t.Find("MsgButton/Arrow");
        if (trans)
        {
            mChatArrowWgt = trans.GetComponent<UIWidget>();
        }
        trans = t.Find("Left/LeagueIcon/Grid");
        if (trans)
        {
            mLeagueIconGrid = trans.GetComponent<UIGrid>();
        }
        trans = t.Find("Left/LeagueIcon/Grid/FPL_Icon");
        if (trans)
        {
            mFPLIconObj = trans.gameObject;
        }
        trans = t.Find("Left/LeagueIcon/Grid/WCA_Icon");
        if (trans)
        {
            mWCAIconObj = trans.gameObject;
        }
        // NEST_Icon is found through GetObj, not through the Find-and-check pattern used above.
        mNESTIconObj = GetObj("Left/LeagueIcon/Grid/NEST_Icon");
        mFreeIcon = null;
        
        // The invite button comes from Awake, so it gets its click handler here only if XData
        // supplied it.
        if(mInviteBtn)
        {
            UIEventListener.Get(mInviteBtn.cachedGameObject).onClick = OnClickInvite;
        }
    }
    
    private void InitListener()
    {
        // Every subscription here has a matching removal in RemoveListener.
        TSingleton<CorpsSystem>.GetInstance().AddCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
        TSingleton<CorpsSystem>.GetInstance().AddCorpsMemberListChangedListener(OnNotifyMemberListChanged);
        TSingleton<CorpsSystem>.GetInstance().AddCorpsMemberInfoChangedListener(OnNotifyMemberInfoChanged);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.LeaveCorps_Notify, OnNotifyLeaveCorps);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.CorpsDisolved_Notify, OnNotifyDisbandCorps);
        TSingleton<LeagueSystem>.GetInstance().matchMgr.AddMatchInfoChangedListener(OnNotifyMatchListInfoChanged);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.LeagueCheck_Result_Notify, OnNotifyLeagueCheckResult);

        // The notifier is kept so RemoveListener can unsubscribe from the same object.
        mTotalUnreadChatMsgCountNotifier = TSingleton<selneRo.GameLogic.GameHallLogic.Chat.ChatSystem>.GetInstance().GetTotalUnreadMsgCount(selneRo.GameLogic.GameHallLogic.ChatSystem.ChatChannel.Corps);
        if (mTotalUnreadChatMsgCountNotifier != null)
        {
            mTotalUnreadChatMsgCountNotifier.AddListener(OnNotifyChatUnreadCount);
        }
    }

    private void RemoveListener()
    {
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsMemberListChangedListener(OnNotifyMemberListChanged);
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsMemberInfoChangedListener(OnNotifyMemberInfoChanged);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.LeaveCorps_Notify, OnNotifyLeaveCorps);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.CorpsDisolved_Notify, OnNotifyDisbandCorps);
        TSingleton<LeagueSystem>.GetInstance().matchMgr.RemoveMatchInfoChangedListener(OnNotifyMatchListInfoChanged);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.LeagueCheck_Result_Notify, OnNotifyLeagueCheckResult);

        if (mDynamicSV != null)
        {
            mDynamicSV.OnInitLoadItem -= OnInitLoadItem;
        }
        if (mTotalUnreadChatMsgCountNotifier != null)
        {
            mTotalUnreadChatMsgCountNotifier.RemoveListener(OnNotifyChatUnreadCount);
        }
    }

    /// <summary>
    /// Null input is ignored; otherwise each label is filled only when it exists.
    /// </summary>
    public void ShowCorpsBaseInfo(CorpsInfo corps)
    {
        if (corps == null)
            return;

        // Updated first so items drawn afterwards get the current corps ID.
        corpsID = corps.corpsID;
        if (mNameLabel)
        {
            mNameLabel.text = corps.name;
        }
        if (mTeamScoreLabel)
        {
            mTeamScoreLabel.text = corps.teamScore.ToString();
        }
        if (mMemberNumLabel)
        {
            // For example, 12 members out of 30 shows as "12/30".
            mMemberNumLabel.text = string.Format("{0}/{1}", corps.memberNum, corps.maxMemberNum);
        }
        if (mTypeLabel)
        {
            mTypeLabel.text = EnumHelper.CorpsTypeToString(corps.type);
        }
        if (mMinHonorLabel)
        {
            mMinHonorLabel.text = corps.minHonor.ToString();
        }
        if (mDescLabel)
        {
            mDescLabel.text = corps.description;
        }
        if (mLevelSprite)
        {
            mLevelSprite.spriteName = TSingleton<CorpsDataManager>.GetInstance().GetLevelIcon(corps.level);
        }
        
        // 当前等级已有完成度
        if (mExpSlider)
        {
            // 第一步 查询以及等级的分数线
            CorpsData corpsData = TSingleton<CorpsDataManager>.GetInstance().GetCorpsDataByValue(corps.teamScore);
            if (corpsData != null)
            {
                int ownValue = corps.teamScore - corpsData.minLimitation;

                int perSectionValue = corpsData.maxLimitation - corpsData.minLimitation;

                if (perSectionValue > 0)
                {
                    mExpSlider.fillAmount = ownValue * 1.0f / perSectionValue;
                }
            }
        }
        
        if (mIconTex)
        {
            // The icon is downloaded only when both iconID and serverID are positive; the file
            // name is the ID plus ".jpg", for example 17 gives "17.jpg". When the download is
            // done, a 100 by 100 texture is assigned and the widget is marked as changed so it
            // redraws.
            if (corps.iconID > 0 && corps.serverID > 0)
            {
                TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.Icon, corps.serverID, corps.iconID + ".jpg",
                (object obj) =>
                {
                    mIconTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.Icon, corps.serverID, corps.iconID + ".jpg", 100, 100);
                    mIconTex.MarkAsChanged();
                });
            }
            else
            {
                // Without valid IDs the previous corps icon is cleared.
                mIconTex.mainTexture = null;
            }
        }

        if (mCorpsIDLabel)
        {
            mCorpsIDLabel.text = corps.corpsID.ToString();
        }
        if (mBjNameLb)
        {
            //主播联赛开关开启, 显示主播:按钮
            if (TSingleton<AfreecaMgr>.GetInstance().enabled)
            {
                mBjNameLb.text = corps.BJName;
                if (mBjIcon)
                {
                    mBjIcon.enabled = true;
                }
            }
            else
            {
                mBjNameLb.text = string.Empty;
                if (mBjIcon)
                {
                    mBjIcon.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// The invite button is always made active and the exit button always hidden; only the invite
    /// button's alpha depends on role and headcount.
    /// </summary>
    private void UpdateShow()
    {
        mMyCorpsStatus = TSingleton<CorpsSystem>.GetInstance().myStatus;

        NGUITools.SetActive(mInviteBtn.cachedGameObject, true);
        NGUITools.SetActive(mExitBtn, false);

        if (mInviteBtn)
        {
            // For example, a Leader at 30/30 or an ordinary member gets 0.3, and a Manager at
            // 29/30 gets 1.0.
            mInviteBtn.alpha = (IsFullMember() || (!CouldInviteJoin(mMyCorpsStatus))) ? disableAlpha : 1.0f;
        }
    }

    private void ShowListInfo(List<CorpsMemberInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The member list is null!");
            return;
        }
        if (mDynamicSV != null)
        {
            // Rebuilds the list with OnInitItemCallback filling each item, then turns on the
            // per-frame DynamicLoad.
            mDynamicSV.InitData(list, OnInitItemCallback);
            mLateUpdate = true;
        }
    }

    private void UpdateListInfo(List<CorpsMemberInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The member list is null!");
            return;
        }
        if (mDynamicSV != null)
        {
            // Passes the new list without an item callback; it also turns on DynamicLoad.
            mDynamicSV.UpdateDataList(list);
            mLateUpdate = true;
        }
    }

    private void OnInitItemCallback(DynamicScrollItem item, CorpsMemberInfo data)
    {
        if (item == null)
        {
            Debug.LogError("The param is null!");
            return;
        }
        // The name is the zero-padded data index, so index 7 becomes "0007" and item names keep a
        // fixed width.
        item.name = item.dataIndex.ToString("D4");
        CorpsMemberItem memberItem = item.GetComponent<CorpsMemberItem>();
        if (memberItem != null && data != null)
        {
            // Items are filled only when both the CorpsMemberItem component and the data exist,
            // and they are always marked as CorpsMember.
            memberItem.SetMemberInfo(corpsID, data.charID, data.serverID, data.name, data.icon, data.headFrameID, data.honor, data.country, data.state,data.status,CorpsMemberType.CorpsMember);
        }
    }

    private void OnClickExit(GameObject go)
    {
        // The leave request is sent only after the player confirms in RequestLeaveCorps.
        RequestLeaveCorps();
    }

    private void OnClickMgr(GameObject go)
    {
        if (mCorpsPanel != null)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.CreatePanel);
        }
    }

    private void OnClickSearch(GameObject go)
    {
        if (mCorpsPanel != null)
        {
            mCorpsPanel.SearchCorps();
        }
    }

    private void OnClickLeague(GameObject go)
    {
        // Only shows an information message; it does not open any league screen.
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(335), MessageTipType.Default);
    }

    private void OnClickReturn(GameObject go)
    {
        // If the corps screen was reached through a jump, the jump flag and state are cleared and
        // the game returns to HomeForm; otherwise it goes to CustomLevel.
        if (TSingleton<UIJumpStateManager>.GetInstance().isJumpCorps)
        {
            TSingleton<UIJumpStateManager>.GetInstance().isJumpCorps = false;
            TSingleton<UIJumpStateManager>.GetInstance().JumpCorpsPanelState = CorpsPanelState.None;
            TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GameState_HomeForm);
        }
        else
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GameState_CustomLevel);
        }
    }

    private void RequestLeaveCorps()
    {
        // Confirmation dialog with OnClickLeaveOK as the confirm action and no cancel action.
        PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4139), OnClickLeaveOK, null, MessageTipType.Default);
    }

    private void OnClickLeaveOK()
    {
        TSingleton<CorpsSystem>.GetInstance().RequestLeaveCorps();
    }

    private void RequestDisbandCorps()
    {
        // Same confirm pattern as RequestLeaveCorps, with OnClickDisband as the confirm action.
        PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4140), OnClickDisband, null, MessageTipType.Default);
    }

    private void OnClickDisband()
    {
        TSingleton<CorpsSystem>.GetInstance().RequestDisbandCorps();
    }

    private void OnClickSwitchChat(GameObject go)
    {
        // The flag always flips, but the animation starts only if none is playing, so a second
        // click during playback flips the flag without animating.
        mIsOpenChat = !mIsOpenChat;
        //播放聊天窗口动画
        if (mAnimation != null && !mAnimation.isPlaying)
        {
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mChatAnim, mIsOpenChat);
        }

        // The chat target is set 0.08 seconds later, by coroutine name, and only while this object
        // is active.
        if (gameObject.activeSelf) StartCoroutine("DelaySetChatTarget");
        }


    IEnumerator DelaySetChatTarget()
    {
        yield return new WaitForSeconds(0.08f);
        // The flag is read after the wait, so if the player toggles twice quickly, both coroutines
        // apply the final state.
        if (mIsOpenChat)
            {
            TSingleton<selneRo.GameLogic.GameHallLogic.Chat.ChatSystem>.GetInstance().SetCurrentTarget(selneRo.GameLogic.GameHallLogic.ChatSystem.ChatChannel.Corps, TSingleton<CorpsSystem>.GetInstance().myCorpsID);
            }
            else
            {
            TSingleton<selneRo.GameLogic.GameHallLogic.Chat.ChatSystem>.GetInstance().SetCurrentTarget(selneRo.GameLogic.GameHallLogic.ChatSystem.ChatChannel.Corps, 0);
        }
    }
    /// <summary>
    /// Restores the closed-chat layout: the chat panel and arrow are faded and deactivated, while
    /// the chat label, base info and right side are shown at full alpha.
    /// </summary>
    private void ResetPanel()
    {
        if (mChatPanel)
        {
            mChatPanel.alpha = hideAlpha;
            mChatPanel.cachedGameObject.SetActive(false);
        }
        if (mChatLabelWgt)
        {
            mChatLabelWgt.alpha = 1f;
            mChatLabelWgt.cachedGameObject.SetActive(true);
        }
        if (mChatArrowWgt)
        {
            mChatArrowWgt.alpha = hideAlpha;
            mChatArrowWgt.cachedGameObject.SetActive(false);
        }
        if (mBaseInfoWgt)
        {
            mBaseInfoWgt.alpha = 1f;
            mBaseInfoWgt.cachedGameObject.SetActive(true);
        }
        if (mOtherWgt)
        {
            mOtherWgt.alpha = 1f;
            mOtherWgt.cachedGameObject.SetActive(true);
        }
    }

    private void SetLeagueTagState()
    {
        // Every badge is hidden first, so only matches that pass the checks below are shown.
        if (mFPLIconObj) mFPLIconObj.SetActive(false);
        if (mWCAIconObj) mWCAIconObj.SetActive(false);
        NGUITools.SetActive(mNESTIconObj, false);
        UITools.SetActive(mFreeIcon, false);

        IDictionary<int, LeagueMatchInfo> info = TSingleton<LeagueSystem>.GetInstance().matchMgr.matchDic;
        // Null entries in the match dictionary are skipped.
        foreach(var item in info.Values)
        {
            if (item != null)
            {
                // Badges appear only for matches whose corps check is AuditThrough, with the match
                // IDs labelled in the comments below; the Free match is shown in colour when
                // approved and gray otherwise.
                if (item.curCorpsCheck == (int)EnumHelper.MatchCheck.AuditThrough)
                {
                    if (item.matchID == 51)
                    {  //FPL
                        if (mFPLIconObj) mFPLIconObj.SetActive(true);
                    }
                    else if (item.matchID == 50)
                    {  //WCA
                        if (mWCAIconObj) mWCAIconObj.SetActive(true);
                    }
                    else if (item.matchID == 52)
                    {  //NEST
                        NGUITools.SetActive(mNESTIconObj, true);
                    }
                    else if (item.matchID == 54)
                    {  //Free
                        SetFreeIconState(true, false);
                    }
                }
                else
                {
                    if (item.matchID == 54)
                    {  //Free
                        SetFreeIconState(true, true);
                    }
                }
            }
        }
        // The grid is repositioned so the visible badges close up without gaps.
        LeagueIconReposition();
    }

    private void OnClickCorpsRoom(GameObject go)
    {
        // Entering the corps room is blocked while the player is matching for a game.
        if (TSingleton<UserData>.GetInstance().IsMatchingGame)
            return;

        if (mCorpsPanel != null)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.CorpsRoom);
        }
    }
    private void OnClickCorpsRank(GameObject go)
    {
        // The rank type is set before the state change so HomeForm can open the corps ranking.
        TSingleton<UIJumpStateManager>.GetInstance().isJumpRank = true;
        TSingleton<UIJumpStateManager>.GetInstance().JumpRankPanelState = selneRo.Project.UIScript.RankDefine.RankType.Corps;
        TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GameState_HomeForm);
    }
    private void OnClickInvite(GameObject go)
    {
        // Permission is checked first and headcount second; each failure shows its own message and
        // stops, and only when both pass does the panel switch to Invite.
        if (CouldInviteJoin(mMyCorpsStatus))
        {
            if (IsFullMember())
            {
                // "战队人数已满，快去吸收一些好友入伙吧！",
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(857), MessageTipType.Default);
                return;
            }
        }
        else
        {
            // "战队13级开启此功能！",
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(858), MessageTipType.Default);
            return;
        }

        if (mCorpsPanel != null)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.Invite);
        }
    }

    private void OnNotifyCorpsInfoChanged(CorpsInfo corps)
    {
        // Only info for the player's own corps is handled; the first arrival also runs UpdateShow,
        // and later ones only redraw the header.
        if (corps != null && corps.corpsID == TSingleton<CorpsSystem>.GetInstance().myCorpsID)
        {
            if (mMyCorpsInfo == null)
            {
                mMyCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
                if (mMyCorpsInfo != null)
                    ShowCorpsBaseInfo(mMyCorpsInfo);
                UpdateShow();
            }
            else
            {
                mMyCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
                ShowCorpsBaseInfo(mMyCorpsInfo);
            }
        }
    }

    /// <summary>
    /// Handled only when the changed list belongs to the player's current corps.
    /// </summary>
    private void OnNotifyMemberListChanged(int corpsId)
    {
        mMyCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
        if (mMyCorpsInfo != null && mMyCorpsInfo.corpsID == corpsId)
        {
            if (mMyCorpsInfo.memberIList.Count > 0)
            {
                mMyMemberList.Clear();
                mMyMemberList.AddRange(mMyCorpsInfo.memberIList);
            }

            // Repositions the grid, rebuilds the list, updates the buttons and then schedules a
            // delayed scroll reset.
            Reposition();
            ShowListInfo(mMyMemberList);
            UpdateShow();
            OnInitLoadItem();
        }
    }

    private void OnNotifyMemberInfoChanged(CorpsMemberInfo member)
    {
        // Unlike the list handler, there is no corps ID check here; any member change refreshes
        // the whole list.
        mMyCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
        if (mMyCorpsInfo != null)
        {
            if (mMyCorpsInfo.memberIList.Count > 0)
            {
                mMyMemberList.Clear();
                mMyMemberList.AddRange(mMyCorpsInfo.memberIList);
            }

            Reposition();
            ShowListInfo(mMyMemberList);
            UpdateShow();
            OnInitLoadItem();
        }
    }

    private void OnInitLoadItem()
    {
        // Unity cannot start a coroutine on an inactive object, so the delayed scroll reset is
        // skipped while the panel is hidden.
        if (gameObject.activeInHierarchy)
            {
            StartCoroutine("DelayResetPostion");
            }
    }

    IEnumerator DelayResetPostion()
    {
        // The scroll view is reset 0.08 seconds after loading, using the same delay as the chat
        // target.
        yield return new WaitForSeconds(0.08f);
            ResetPosition();
    }

    private void OnNotifyLeaveCorps(object param)
    {
        // The parameter is unboxed as an int character ID; only the local player's own departure,
        // while the panel is shown, returns to the list panel.
        int charID = (int)param;
        if (charID == TSingleton<UserData>.GetInstance().charId)
        {
            if (mCorpsPanel != null && IsShow)
            {
                mCorpsPanel.ChangeState(CorpsPanelState.ListPanel);
            }
        }
    }

    private void OnNotifyDisbandCorps(object param)
    {
        // Any disband notification while the panel is shown returns to the corps list, with no
        // corps ID check.
        if (mCorpsPanel != null && IsShow)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.ListPanel);
        }
    }

    private void OnNotifyChatUnreadCount(int cur, int last)
    {
        // The badge's parent object is shown only when the unread count is above zero.
        NGUITools.SetActive(lab_Point_Count.transform.parent.gameObject, cur > 0);
        if (lab_Point_Count)
        {
            lab_Point_Count.text = cur.ToString();
        }
    }

    private void OnNotifyMatchListInfoChanged(int matchId)
    {
        // Corps match info for the changed match is requested only while the panel is shown.
        if (IsShow)
        {
            TSingleton<LeagueSystem>.GetInstance().matchMgr.RequesCorpsMatchInfo(matchId);
        }
    }

    private void OnNotifyLeagueCheckResult(object param)
    {
        // Updates the one badge for the checked match, and only for positive IDs; the grid is
        // repositioned either way.
        int matchId = (int)param;
        if (matchId > 0)
        {
            //联赛状态改变
            LeagueMatchInfo info = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchInfoByMatchID(matchId);
            if (info.curCorpsCheck == (int)EnumHelper.MatchCheck.AuditThrough)
            {
                if (matchId == 51)
                {  //FPL
                    if (mFPLIconObj) mFPLIconObj.SetActive(true);
                }
                else if (matchId == 50)
                {  //WCA
                    if (mWCAIconObj) mWCAIconObj.SetActive(true);
                }
                else if (matchId == 54)
                {  //Free
                    SetFreeIconState(true, false);
                }
            }
            else
            {
                if (matchId == 54)
                {  //Free
                    SetFreeIconState(true, true);
                }
            }
        }
        LeagueIconReposition();
    }
    /// <summary>
    /// An active Free icon is grayed when bGray is true; its Line child then turns white, and
    /// otherwise it turns light gray at 202/255, about 0.79 per channel.
    /// </summary>
    private void SetFreeIconState(bool bActive, bool bGray)
    {
        if (mFreeIcon)
        {
            mFreeIcon.cachedGameObject.SetActive(bActive);
            if (bActive)
            {
                mFreeIcon.Gray = bGray;
                Transform line = mFreeIcon.cachedTransform.Find("Line");
                if (line != null)
                {
                    UIWidget wgt = line.GetComponent<UIWidget>();
                    if (wgt)
                    {
                        wgt.color = bGray ? (Color.white) : new Color(202f / 255f, 202f / 255f, 202f / 255f);
                    }
                }
            }
        }
    }
    private void LeagueIconReposition()
    {
        if (mLeagueIconGrid != null)
        {
            mLeagueIconGrid.Reposition();
        }
    }

    /// <summary>
    /// Re-lays out the member grid before a new list is shown.
    /// </summary>
    private void Reposition()
    {
        if (mGrid != null)
        {
            mGrid.Reposition();
        }
    }

    private void ResetPosition()
    {
        if (mScrollView != null)
        {
            mScrollView.ResetPosition();
        }
    }

    private bool IsFullMember()
    {
        // Reads fresh info from CorpsSystem each call and also updates the cached field; full
        // means exact equality, so 30/30 is true, 29/30 is false, and missing info is false.
        mMyCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
        if (mMyCorpsInfo != null && mMyCorpsInfo.memberNum == mMyCorpsInfo.maxMemberNum)
        {
            return true;
        }

        return false;
    }

    private bool CouldInviteJoin(CorpsDefine.MemberStatus status)
    {
        // Only a Leader or a Manager may invite; None and every other status return false.
        if (status == CorpsDefine.MemberStatus.Leader || status == CorpsDefine.MemberStatus.Manager)
            return true;

        return false;
    }
}
