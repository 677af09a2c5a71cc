/*
 * Shows one corps, identified by ID, with its details and a scrolling member list, and lets the
 * player ask to join it. Show(corpsId) stores the ID, requests base info and the member list from
 * the CorpsSystem singleton, and caches the corps record that system holds at that moment. The
 * listeners added in Initialize then refresh the labels, the join button and the list when
 * CorpsSystem notifies. Join results arrive as a UILogicManager event and become message boxes or
 * a state change on the owning CorpsPanel. The listeners added in Initialize are removed in
 * OnDestroy, so the two must stay paired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.DataManager.Corps;

public class CorpsInfoPanel : NGUIBasePanel
{
    /// <summary>
    /// Alpha given to the join button's widget while CheckIsCanJoin is false; 1 is used otherwise.
    /// </summary>
    public const float disableAlpha = 0.3f;

    UITexture mIconTex;
    UILabel mNameLabel;
    UILabel mTeamScoreLabel;
    UISprite mLevelSprite;
    UILabel mMemberNumLabel;
    UILabel mTypeLabel;
    UILabel mMinHonorLabel;
    UILabel mDescLabel;
    UISprite mExpSlider;
    UILabel mCorpsIDLabel;

    /// <summary>
    /// Set when a member list is handed to the dynamic scroll view; after that LateUpdate calls
    /// DynamicLoad every frame, since nothing sets it back to false.
    /// </summary>
    bool mLateUpdate = false;

    GameObject mMemberPrefab;
    GameObject mJoinObj;
    UIScrollView mScrollView;
    UIGrid mGrid;
    UIWidget mJoinWgt;
    GameObject mFullObj;
    DynamicScrollView<CorpsMemberInfo> mDynamicSV = null;
    /// <summary>
    /// Reused buffer holding the members last copied from mCorpsInfo; it is cleared and refilled
    /// only when the cached list is non-empty, so an empty update shows the previous members again.
    /// </summary>
    List<CorpsMemberInfo> mMemberList = new List<CorpsMemberInfo>();
    /// <summary>
    /// Owning panel, stored by SetCorpsPanel; join, return and message-box handlers use it to
    /// switch states.
    /// </summary>
    CorpsPanel mCorpsPanel;
    /// <summary>
    /// Record for corpsID as held by CorpsSystem; it is re-read on every corps-info notification
    /// and may be null until that system has the corps.
    /// </summary>
    CorpsInfo mCorpsInfo;

    UILabel mBjNameLb;
    UITexture mBjIcon;

    /// <summary>
    /// ID of the corps last passed to Show; member-list notifications for other IDs are ignored.
    /// </summary>
    public int corpsID { get; private set; }

    protected override void Awake()
    {
        // Widget references come from XDataCorpsInfoPanel on the same object; without it these
        // fields stay null and ShowCorpsBaseInfo skips each one.
        var dataScript = this.GetComponent<XDataCorpsInfoPanel>();
        if (null != dataScript)
        {
            this.enabled = dataScript.enabled;

            mIconTex = dataScript.icon;
            mNameLabel = dataScript.name;
            mTeamScoreLabel = dataScript.teamScore;
            mLevelSprite = dataScript.level;
            mMemberNumLabel = dataScript.memberNum;
            mTypeLabel = dataScript.type;
            mMinHonorLabel = dataScript.minHonor;
            mDescLabel = dataScript.desc;
            mExpSlider = dataScript.exp;
            mCorpsIDLabel = dataScript.corpsId;

            mBjNameLb = dataScript.bjName;
            mBjIcon = dataScript.bjIcon;
        }

        base.Awake();
    }

    public void Show(int corpsId)
    {
        base.Show();
        // Registers back-key handling under this instance ID and name; Hide resets it with the
        // same pair.
        ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);
        InitShow(corpsId);
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
        return base.Hide();
    }

    void LateUpdate()
    {
        // Runs only after ShowListInfo or UpdateListInfo has set mLateUpdate.
        if (mLateUpdate && mDynamicSV != null)
            mDynamicSV.DynamicLoad();
    }

    void Update()
    {
        // Escape acts like the return button only while ThirdPtfMgr reports back-key support for
        // this instance ID.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
                OnClickReturn(null);
        }
    }

    protected override void OnDestroy()
    {
        // Removes the callbacks added in InitListener so the singleton systems stop calling into
        // this destroyed panel.
        RemoveListener();
        base.OnDestroy();
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Components must be found before InitData, because InitData initializes the scroll view
        // only when mScrollView is set.
        InitComponent();
        InitListener();
        InitData();

        // The friend list is requested only when it is null or empty, so a loaded list is not
        // fetched again.
        if (FriendSystem.Instance.FriendList == null
            || FriendSystem.Instance.FriendList.Count <= 0)
        {
            FriendSystem.Instance.RequestNewFriendDataList();
        }
    }

    public void SetCorpsPanel(CorpsPanel panel)
    {
        // Only a call made while the field is still null takes effect; later calls keep the panel
        // already stored.
        if (mCorpsPanel == null)
            mCorpsPanel = panel;
    }

    void InitShow(int corpsId)
    {
        // The scroll view resets before the requests go out; the record read at the end is
        // whatever CorpsSystem holds now, and OnNotifyCorpsInfoChanged replaces it.
        ResetPosition();
        cybeZo.TSingleton<CorpsSystem>.GetInstance().RequestCorpsBaseInfo(corpsId);
        cybeZo.TSingleton<CorpsSystem>.GetInstance().RequestCorpsMemberList(corpsId);
        corpsID = corpsId;
        mCorpsInfo = cybeZo.TSingleton<CorpsSystem>.GetInstance().GetCorpsByCorpsID(corpsID);
    }

    void InitData()
    {
        mMemberPrefab = (GameObject)cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["memberItemPath"], typeof(GameObject));
        mDynamicSV = new DynamicScrollView<CorpsMemberInfo>();
        // The item-loaded hook is added only when Init runs; the -= in RemoveListener has no
        // effect if it was never added.
        if (mDynamicSV != null && mMemberPrefab != null && mScrollView != null)
        {
            mDynamicSV.Init(mMemberPrefab, mScrollView);
            mDynamicSV.OnInitLoadItem += OnInitLoadItem;
        }
    }

    void InitComponent()
    {
        Transform trans = transform;

        // Each child is found by hierarchy path; a missing child leaves its field null, and later
        // code checks the field before using it.
        Transform returnBtn = trans.Find("TopRight/Button_Return");
        if (returnBtn)
        {
            UIEventListener.Get(returnBtn.gameObject).onClick = OnClickReturn;
        }

        Transform joinBtn = trans.Find("Left/Button_Join");
        if (joinBtn)
        {
            // mJoinWgt dims the button through its alpha, while mJoinObj shows or hides it
            // entirely.
            mJoinWgt = joinBtn.GetComponent<UIWidget>();
            mJoinObj = joinBtn.gameObject;
            UIEventListener.Get(joinBtn.gameObject).onClick = OnClickJoin;
        }

        Transform scrollView = trans.Find("Right/Team/TeamList");
        if (scrollView)
        {
            mScrollView = scrollView.GetComponent<UIScrollView>();
        }

        Transform grid = trans.Find("Right/Team/TeamList/Root");
        if (grid)
        {
            mGrid = grid.GetComponent<UIGrid>();
        }

        Transform full = trans.Find("Left/Full");
        if (full)
        {
            mFullObj = full.gameObject;
        }
    }

    void InitListener()
    {
        // Each subscription here has a matching removal in RemoveListener.
        cybeZo.TSingleton<CorpsSystem>.GetInstance().AddCorpsMemberListChangedListener(OnNotifyMemberListChanged);
        cybeZo.TSingleton<CorpsSystem>.GetInstance().AddCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
        cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.E_RESULT_JOIN_CORPS, OnNotifyJoinResult);
    }

    void RemoveListener()
    {
        cybeZo.TSingleton<CorpsSystem>.GetInstance().RemoveCorpsMemberListChangedListener(OnNotifyMemberListChanged);
        cybeZo.TSingleton<CorpsSystem>.GetInstance().RemoveCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
        cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.E_RESULT_JOIN_CORPS, OnNotifyJoinResult);
        if (mDynamicSV != null)
        {
            mDynamicSV.OnInitLoadItem -= OnInitLoadItem;
        }
    }

    public void ShowCorpsBaseInfo(CorpsInfo corps)
    {
        if (corps == null)
        {
            return;
        }

        // Each widget is written only if present, so a layout that lacks some widgets still shows
        // the rest.
        if (mCorpsIDLabel)
        {
            mCorpsIDLabel.text = corps.corpsID.ToString();
        }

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
            // Shows current over maximum members; memberNum 12 and maxMemberNum 30 give "12/30".
            mMemberNumLabel.text = string.Format("{0}/{1}",corps.memberNum,corps.maxMemberNum);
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
            mLevelSprite.spriteName = cybeZo.TSingleton<CorpsDataManager>.GetInstance().GetLevelIcon(corps.level);
        }

        if (mExpSlider)
        { 
            //进度
            CorpsData data = cybeZo.TSingleton<CorpsDataManager>.GetInstance().GetCorpsDataByValue(corps.teamScore);
            // When no CorpsData band matches the score, the slider keeps its previous fill.
            if (data != null)
            {
                // Fill is the score's position inside its band: minLimitation 1000, maxLimitation
                // 3000 and teamScore 1500 give curExp 500, fullExp 2000 and fillAmount 0.25.
                // Multiplying by 1f forces float division, which integer division would turn into
                // 0.
                int curExp = corps.teamScore - data.minLimitation;
                int fullExp = data.maxLimitation - data.minLimitation;
                mExpSlider.fillAmount = curExp * 1f / fullExp;
            }
        }

        if (mIconTex)
        {
            // An icon ID above zero is fetched under serverID with the name iconID plus ".jpg".
            // The callback ignores its argument and reads the texture back by the same key; an ID
            // of zero or less clears the texture.
            if (corps.iconID > 0)
            {
                cybeZo.TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.Type_Corps, corps.serverID, corps.iconID+".jpg", (obj) =>
                {
                    mIconTex.mainTexture = cybeZo.TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.Type_Corps, corps.serverID, corps.iconID + ".jpg");
                });
            }
            else
            {
                mIconTex.mainTexture = null;
            }
        }

        if (mJoinWgt)
        {
            // Alpha only dims the button; OnClickJoin repeats the same check before it sends a
            // request.
            mJoinWgt.alpha = CheckIsCanJoin() ? 1f : disableAlpha;
        }

        if (mBjNameLb)
        {
            // The BJ name and icon show only while that manager singleton's enabled flag is set;
            // otherwise the label is emptied and the icon hidden.
            if(cybeZo.TSingleton<AfreecaMgr>.GetInstance().enabled)
            {
                mBjNameLb.text = corps.BJName;
                if (mBjIcon)
                    mBjIcon.enabled = true;
            }
            else
            {
                mBjNameLb.text = string.Empty;
                if (mBjIcon)
                    mBjIcon.enabled = false;
            }

        }
    }

    void ShowListInfo(List<CorpsMemberInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The member list is null!");
            return;
        }

        if(mDynamicSV != null)
        {
            // Rebuilds the view's rows from the list and turns on per-frame DynamicLoad in
            // LateUpdate.
            mDynamicSV.InitData(list, OnInitItemCallback);
            mLateUpdate = true;
        }
    }

    void UpdateListInfo(List<CorpsMemberInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The member list is null!");
            return;
        }

        if (mDynamicSV != null)
        {
            // Swaps the view's data through UpdateDataList instead of rebuilding it with a
            // callback, and also turns on per-frame loading.
            mDynamicSV.UpdateDataList(list);
            mLateUpdate = true;
        }
    }

    void OnInitItemCallback(DynamicScrollItem item, CorpsMemberInfo data)
    {
        if (item == null || data == null)
        {
            Debug.LogError("The param is null!");
            return;
        }

        CorpsMemberItem comp = item.GetComponent<CorpsMemberItem>();
        if (comp != null)
        {
            // Rows are named by their data index padded to four digits, so index 7 becomes "0007"
            // and name order matches index order up to 9999.
            item.name = item.dataIndex.ToString("D4");
            // Every row is marked OtherCorpsMember and carries the corpsID shown by this panel.
            comp.SetMemberInfo(corpsID, data.charID, data.serverID, data.name, data.icon, data.headFrameID, data.honor, data.country, data.state, data.status, CorpsMemberType.OtherCorpsMember);
        }
    }

    void OnInitLoadItem()
    {
        // Starting a coroutine on an inactive object is an error in Unity, hence the
        // activeInHierarchy check.
        if (gameObject.activeInHierarchy) StartCoroutine("DelayResetPostion");
    }

    IEnumerator DelayResetPostion()
    {
        // Waits 0.1 seconds after items load, then resets the scroll view's position.
        yield return new WaitForSeconds(0.1f);
        ResetPosition();
    }

    void OnClickJoin(GameObject go)
    {
        // While the waiting time has not passed, UI string 4159 is shown and no request is sent.
        if (!CheckIsCanJoin())
        {
            UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4159), MessageTipType.Default);
            return;
        }
        // The result is handled in OnNotifyJoinResult when E_RESULT_JOIN_CORPS is raised.
        cybeZo.TSingleton<CorpsSystem>.GetInstance().RequestJoinCorps(corpsID);
    }

    void OnClickMsg()
    {
        if (mCorpsPanel)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.ListPanel);
        }
    }

    void OnNotifyMemberListChanged(int corpsId)
    {
        // Only notifications for the cached corps apply; while mCorpsInfo is null every change is
        // dropped.
        if (mCorpsInfo != null && mCorpsInfo.corpsID == corpsId)
        {
            if (mCorpsInfo.memberIList.Count > 0)
            {
                mMemberList.Clear();
                mMemberList.AddRange(mCorpsInfo.memberIList);
            }

            // Runs even when the cached list is empty, so the view is rebuilt from whatever
            // mMemberList last held.
            ShowListInfo(mMemberList);
            ResetPosition();
        }
    }

    void OnNotifyCorpsInfoChanged(CorpsInfo corps)
    {
        // The argument is ignored and the record is re-read by corpsID, so every corps-info
        // notification refreshes this panel's corps.
        mCorpsInfo = cybeZo.TSingleton<CorpsSystem>.GetInstance().GetCorpsByCorpsID(corpsID);
        if (mCorpsInfo != null)
        {
            ShowCorpsBaseInfo(mCorpsInfo);
            // The join button hides when the player already has a corps or this corps is full,
            // such as 30/30; the full marker follows only the second condition.
            if (cybeZo.TSingleton<CorpsSystem>.GetInstance().isJoinCorps || mCorpsInfo.memberNum >= mCorpsInfo.maxMemberNum)
            {
                if (mJoinObj)
                {
                    mJoinObj.SetActive(false);
                }
            }
            else
            {
                if (mJoinObj)
                {
                    mJoinObj.SetActive(true);
                }
            }

            if(mFullObj)
            {
                mFullObj.SetActive(mCorpsInfo.memberNum >= mCorpsInfo.maxMemberNum);
            }
        }
    }

    void OnNotifyJoinResult(object param)
    {
        // The event parameter is unboxed as an int result code: 0 is success, and any other value
        // is looked up in ErrorManager.
        int res = (int)param;
        if (res == 0)
        {
            // Messages appear only while a corps record is cached and the owning CorpsPanel is
            // shown.
            if (mCorpsInfo != null && mCorpsPanel != null && mCorpsPanel.IsShow)
            {
                // For Fixed corps, a requestJoinCorpsID above zero shows string 4141, whose OK
                // returns to ListPanel; otherwise string 4151 is shown and its OK moves to
                // MyCorps.
                if (mCorpsInfo.type == CorpsDefine.CorpsType.Fixed)
                {
                    if (cybeZo.TSingleton<CorpsSystem>.GetInstance().requestJoinCorpsID > 0)
                    {
                        string message = UIStringHelper.GetUIStringInfo(4141);
                        UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message, OnClickMsg, MessageTipType.Default);
                    }
                    else
                    {
                        string message = UIStringHelper.GetUIStringInfo(4151);
                        UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message, OnClickGoToMyCorpsPanel, MessageTipType.Default);
                    }
                }
                else
                {
                    // Other corps types switch to MyCorps at once, then show string 4142.
                    if (mCorpsPanel != null)
                    {
                        mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
                    }

                    string message = UIStringHelper.GetUIStringInfo(4142);
                    UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message, MessageTipType.Default);
                }

            }
        }
        else
        {
            ErrorData errorData;
            cybeZo.TSingleton<ErrorManager>.GetInstance().GetData(res, out errorData);
            // Nothing is shown when no ErrorData is found for the code.
            if(errorData != null && mCorpsPanel != null && mCorpsPanel.IsShow)
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
            }
        }
    }

    void OnClickGoToMyCorpsPanel()
    {
        if (mCorpsPanel)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
        }
    }

    void OnClickReturn(GameObject go)
    {
        // After a jump into this panel, the jump flag and state are cleared and the game moves to
        // CorpsLobby. Otherwise the panel goes to MyCorps for players in a corps, or to ListPanel
        // for the rest.
        if (cybeZo.TSingleton<UIJumpStateManager>.GetInstance().isJumpCorps)
        {
            cybeZo.TSingleton<UIJumpStateManager>.GetInstance().isJumpCorps = false;
            cybeZo.TSingleton<UIJumpStateManager>.GetInstance().JumpCorpsPanelState = CorpsPanelState.None;
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.CorpsLobby);
        }
        else
        {
            if (cybeZo.TSingleton<CorpsSystem>.GetInstance().isJoinCorps)
            {
                if (mCorpsPanel != null)
                {
                    mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
                }
            }
            else
            {
                if (mCorpsPanel != null)
                {
                    mCorpsPanel.ChangeState(CorpsPanelState.ListPanel);
                }
            }
        }
    }

    void Reposition()
    {
        if(mGrid != null)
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

    /// <summary>
    /// True once the seconds since the Unix epoch pass canJoinCorpsTime, so that value is read as
    /// an epoch timestamp in seconds.
    /// </summary>
    public static bool CheckIsCanJoin()
    {
        DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime endTime = DateTime.UtcNow;
        TimeSpan delta = endTime - startTime;
        // If canJoinCorpsTime lies 100 seconds ahead of now, the check fails for those 100
        // seconds; any value already passed makes it return true.
        if (delta.TotalSeconds > cybeZo.TSingleton<CorpsSystem>.GetInstance().canJoinCorpsTime)
        {
            return true;
        }

        return false;
    }
}
