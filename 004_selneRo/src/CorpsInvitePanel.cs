/*
 * Drives the corps invite screen, with two lists drawn through DynamicScrollView: friends who can
 * be invited (or search results in their place) and the player's own corps members. Initialize
 * builds both scroll views, registers the listeners and asks FriendSystem for fresh friend data.
 * Show caches the corps ID, requests that corps' member list and draws the friends. Data that
 * arrives later through the registered events redraws the matching list. Drawing a list sets a
 * flag so LateUpdate calls DynamicLoad for it each frame, and OnDestroy removes every listener
 * that AddListener added.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Helper;
using selneRo.DataManager.Corps;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using System.Collections;
using System.Collections.Generic;


public class CorpsInvitePanel : NGUIBasePanel
{
    private UIInput mQueryInput;
    private GameObject mReturnBtn;
    private UIScrollView mFriendSv;
    private UIScrollView mMemberSv;

    /// <summary>
    /// mFriendList is the one list behind the friend scroll view. It holds either the filtered
    /// friend list or the latest search results, whichever was drawn last.
    /// </summary>
    private List<FriendData> mFriendList = new List<FriendData>();
    private List<CorpsMemberInfo> mMyMemberList = new List<CorpsMemberInfo>();

    /// <summary>
    /// Each flag is set once its list has been handed to the scroll view. From then on LateUpdate
    /// calls DynamicLoad every frame.
    /// </summary>
    private bool mIsLateUpdateFriend = false;
    private bool mIsLateUpdateMember = false;

    private int mMinHonor;

    private DynamicScrollView<FriendData> mFriendDynamicSV = null;
    private DynamicScrollView<CorpsMemberInfo> mMemberDynamicSV = null;

    private int mMyCorpsID;
    private CorpsInfo mMyCorpsInfo;

    private CorpsPanel mCorpsPanel;

    protected override void Awake()
    {
        XDataCorpsInvitePanel mData = this.gameObject.GetComponent<XDataCorpsInvitePanel>();
        if (mData != null)
        {
            this.enabled = mData.enabled;
            mQueryInput = mData.queryInput;
            mReturnBtn = mData.returnBtn;
            mFriendSv = mData.friendScrollView;
            mMemberSv = mData.memberScrollView;
        }
        base.Awake();
    }

    /// <summary>
    /// Registers the panel for back-key handling by instance ID and object name. Hide resets the
    /// same pair, and Update checks it to decide whether Escape acts as the return button.
    /// </summary>
    public override void Show()
    {
        base.Show();
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

        InitShow();
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
        return base.Hide();
    }

    private void LateUpdate()
    {
        if (mIsLateUpdateFriend && mFriendDynamicSV != null)
        {
            mFriendDynamicSV.DynamicLoad();
        }
        if (mIsLateUpdateMember && mMemberDynamicSV != null)
        {
            mMemberDynamicSV.DynamicLoad();
        }
    }

    /// <summary>
    /// The friend data request comes after AddListener, so a GetFriendList event raised in reply
    /// finds its handler already registered.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        InitComponent();
        AddListener();
        InitData();

        FriendSystem.Instance.RequestNewFriendDataList();
    }

    protected override void OnDestroy()
    {
        // Undoes each registration made in AddListener, so the shared systems no longer hold
        // handlers of a destroyed panel.
        RemoveListener();
        base.OnDestroy();
    }

    private void InitComponent()
    {
        if (mReturnBtn)
        {
            UIEventListener.Get(mReturnBtn).onClick = OnClickReturn;
        }
        if (mQueryInput != null)
        {
            // The query box uses a number pad, so searches are entered as numeric text.
            mQueryInput.keyboardType = UIInput.KeyboardType.NumberPad;
        }
    }

    private void AddListener()
    {
        if (mQueryInput != null)
        {
            EventDelegate.Add(mQueryInput.onSubmit, OnQueryInputSubmit);
            EventDelegate.Add(mQueryInput.onChange, OnQueryInputChanged);
        }
        FriendSystem.Instance.AddFriendInformationCallBack(OnNotifyFriendInfoChanged);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.GetFriendList, OnNotifyGetFriendList);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.SearchFriendResult, OnNotifySearchResult);
        TSingleton<CorpsSystem>.GetInstance().AddCorpsMemberListChangedListener(OnNotifyMemberListChanged);
        TSingleton<CorpsSystem>.GetInstance().AddCorpsMemberInfoChangedListener(OnNotifyMemberInfoChanged);
    }

    private void RemoveListener()
    {
        if (mQueryInput != null)
        {
            EventDelegate.Remove(mQueryInput.onSubmit, OnQueryInputSubmit);
            EventDelegate.Remove(mQueryInput.onChange, OnQueryInputChanged);
        }
        FriendSystem.Instance.RemoveFriendInformationCallBack(OnNotifyFriendInfoChanged);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.GetFriendList, OnNotifyGetFriendList);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.SearchFriendResult, OnNotifySearchResult);
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsMemberListChangedListener(OnNotifyMemberListChanged);
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsMemberInfoChangedListener(OnNotifyMemberInfoChanged);
    }

    private void InitData()
    {
        GameObject itemPrefab = null;

        // The same local holds each prefab in turn. When a prefab or scroll view is missing, the
        // DynamicScrollView is still created but not initialised, so the later null checks on it
        // still pass.
        itemPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["friendItemPath"], typeof(GameObject));
        mFriendDynamicSV = new DynamicScrollView<FriendData>();
        if (itemPrefab != null && mFriendSv != null)
        {
            mFriendDynamicSV.Init(itemPrefab, mFriendSv, null);
        }

        itemPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["memberItemPath"], typeof(GameObject));
        mMemberDynamicSV = new DynamicScrollView<CorpsMemberInfo>();
        if (mMemberDynamicSV != null && itemPrefab != null && mMemberSv != null)
        {
            mMemberDynamicSV.Init(itemPrefab, mMemberSv, null);
        }
        mMinHonor = TSingleton<CorpsSystem>.GetInstance().GetParam(CorpsSystem.MinHonorToActiveCorps, 300);
    }

    /// <summary>
    /// The parent CorpsPanel is looked up only once and kept for OnClickReturn. Member rows are not
    /// drawn here; they are drawn when CorpsSystem member events reach OnNotifyMemberListChanged or
    /// OnNotifyMemberInfoChanged.
    /// </summary>
    private void InitShow()
    {
        if (mCorpsPanel == null)
        {
            mCorpsPanel = NGUITools.FindInParents<CorpsPanel>(transform);
        }
        mMyCorpsID = TSingleton<CorpsSystem>.GetInstance().myCorpsID;

        TSingleton<CorpsSystem>.GetInstance().RequestCorpsMemberList(mMyCorpsID);

        ShowFriendList();
    }

    private void Update()
    {
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }
    }

    /// <summary>
    /// Goes back by switching the parent CorpsPanel to its MyCorps state. Without a parent panel
    /// the click does nothing.
    /// </summary>
    private void OnClickReturn(GameObject go)
    {
        if (mCorpsPanel != null)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
        }
    }

    /// <summary>
    /// Submitting non-empty text raises a SearchFriend UI event. The outcome returns through the
    /// SearchFriendResult listener, OnNotifySearchResult.
    /// </summary>
    private void OnQueryInputSubmit()
    {
        if (mQueryInput != null && !string.IsNullOrEmpty(mQueryInput.value))
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SearchFriend, mQueryInput.value);
        }
    }

    /// <summary>
    /// Clearing the query box brings back the filtered friend list in place of the search results.
    /// Edits that leave text in the box do nothing here.
    /// </summary>
    private void OnQueryInputChanged()
    {
        if (mQueryInput != null && string.IsNullOrEmpty(mQueryInput.value))
        {
            ShowFriendList();
        }
    }

    /// <summary>
    /// Ignored while the panel is inactive. A non-null parameter is shown as message text in a
    /// MessageOKPanel. Null means FriendSystem.SearchList holds the results to draw.
    /// </summary>
    private void OnNotifySearchResult(object param)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (param != null)
        {
            UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(param.ToString(), MessageTipType.Default);
        }
        else
        {
            ShowSearchResult();
        }
    }

    void OnNotifyGetFriendList(object param)
    {
        ShowFriendList();
    }

    /// <summary>
    /// While the query box has text, the current search results are redrawn as they are. This way a
    /// friend update does not replace them with the full friend list.
    /// </summary>
    void OnNotifyFriendInfoChanged(FriendData friend)
    {
        if (mQueryInput != null && !string.IsNullOrEmpty(mQueryInput.value))
            ShowFriendListInfo(mFriendList);
        else
            ShowFriendList();
    }

    void OnNotifyMemberListChanged(int corpsId)
    {
        ShowMemberList();
    }

    void OnNotifyMemberInfoChanged(CorpsMemberInfo member)
    {
        ShowMemberList();
    }

    void ShowSearchResult()
    {
        // When SearchList is null, mFriendList keeps its previous contents and is drawn again. The
        // scroll view position is reset after each search.
        var list = FriendSystem.Instance.SearchList;
        if (list != null)
        {
            mFriendList.Clear();
            mFriendList.AddRange(list);
        }
        ShowFriendListInfo(mFriendList);
        if (mFriendDynamicSV != null)
        {
            mFriendDynamicSV.ResetPosition();
        }
    }

    /// <summary>
    /// Does nothing while the panel is hidden, so friend events that arrive before Show draw
    /// nothing.
    /// </summary>
    void ShowFriendList()
    {
        if (IsShow)
        {
            UpdateCanInviteFriendList();
            ShowFriendListInfo(mFriendList);
        }
    }

    /// <summary>
    /// 获取邀请列表
    /// </summary>
    public void UpdateCanInviteFriendList()
    {
        // mFriendList is rebuilt from scratch on each call. For example, friends A (Normal,
        // corpsIconID 0), B (Normal, 5) and C (another status, 0) leave only A.
        var list = FriendSystem.Instance.FriendList;
        if (list != null)
        {
            mFriendList.Clear();
            for (int i = 0, len = list.Count; i < len; i++)
            {
                //只能邀请(该状态是正常并且对方目前没有公会)
                if (list[i].CurrentStatus == FriendStatus.Normal
                    && list[i].corpsIconID <= 0)
                {
                    mFriendList.Add(list[i]);
                }
            }
        }
    }

    void ShowFriendListInfo(List<FriendData> list)
    {
        if (list == null)
        {
            Debug.LogError("The list is null!");
            return;
        }

        if (mFriendDynamicSV != null)
        {
            mFriendDynamicSV.InitData(list, OnInitFriendItem);
            mIsLateUpdateFriend = true;
        }
    }

    void OnInitFriendItem(DynamicScrollItem item, FriendData info)
    {
        if (item != null && info != null)
        {
            // Names are zero-padded so they sort like the indices: dataIndex 7 becomes "0007",
            // which sorts before "0012".
            item.name = item.dataIndex.ToString("D4");

            var friendItem = item.GetComponent<CorpsInviteItem>();
            if (friendItem != null)
            {
                friendItem.ShowItemInfo(info);
            }
        }
    }

    private void ShowMemberList()
    {
        // Member data for a corps other than the one cached in InitShow is ignored.
        mMyCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
        if (mMyCorpsInfo != null && mMyCorpsInfo.corpsID == mMyCorpsID)
        {
            if (mMyCorpsInfo.memberIList.Count > 0)
            {
                mMyMemberList.Clear();
                mMyMemberList.AddRange(mMyCorpsInfo.memberIList);
            }

            ShowMemberListInfo(mMyMemberList);

            // StartCoroutine cannot run on an inactive object, so the delayed reset starts only
            // while the panel is active. The string passed must match the DelayReset method name.
            if (gameObject.activeSelf)
                StartCoroutine("DelayReset");
        }
    }

    IEnumerator DelayReset()
    {
        // Waits 0.1 seconds after the rows are handed to the scroll view, then repositions and
        // resets it.
        yield return new WaitForSeconds(0.1f);

        if (mMemberDynamicSV != null)
        {
            mMemberDynamicSV.Reposition();
        }
        if (mMemberDynamicSV != null)
        {
            mMemberDynamicSV.ResetPosition();
        }
    }

    void ShowMemberListInfo(List<CorpsMemberInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The list is null!");
            return;
        }

        if (mMemberDynamicSV != null)
        {
            mMemberDynamicSV.InitData(list, OnInitMemberItem);
            mIsLateUpdateMember = true;
        }
    }

    void OnInitMemberItem(DynamicScrollItem item, CorpsMemberInfo info)
    {
        if (item != null && info != null)
        {
            item.name = item.dataIndex.ToString("D4");
            var memberItem = item.GetComponent<CorpsMemberItem>();
            if (memberItem != null)
            {
                // Each member row is built for the cached corps ID and shown with the ordinary
                // member type.
                memberItem.SetMemberInfo(mMyCorpsID, info.charID, info.serverID,
                    info.name, info.icon, info.headFrameID, info.honor, info.country, info.state, info.status,
                    CorpsMemberType.CorpsMember);
            }
        }
    }
}
