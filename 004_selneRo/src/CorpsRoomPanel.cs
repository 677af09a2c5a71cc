/*
 * Runs the corps room screen, where a team is put together from online corps members, a 3v3 or 5v5
 * layout is picked, members mark themselves ready and the room owner starts the group match. Show
 * records whether the local player owns the room, and InitShow then fills the ordered id list
 * mMatchMemberIDList in _InitPanel and draws it into the slot items that DelayInit collects from
 * the active layout's children. Group, invite, kick and exit events from UILogicManager, and corps
 * member changes from CorpsSystem, edit the id list and mReadyMemberList and redraw the slots and
 * the member list. Mode and ownership live in the GroupInviteDataMgr, MsgInviteDataMgr and
 * CombatDataRemoteManager singletons, which other code also reads. Hide and OnDestroy clear the
 * room state.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others.CorpsSystem;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.UIScript;
using selneRo.GameLogic.UILogic;

public class CorpsRoomPanel : NGUIBasePanel {
    /// <summary>
    /// Alpha for dimmed buttons: the mode button that is not selected, and the owner's match button
    /// while too few members are ready.
    /// </summary>
    private const float disableAlpha = 0.4f;
    // Matches role arrangement gameobject.
    private Transform mPlayersRoot = null;
    /// <summary>
    /// Copied from XDataCorpsRoomPanel in Awake. SetModeState keeps exactly one of the two layouts
    /// active, and mPlayersRoot is pointed at the active one.
    /// </summary>
    private GameObject objMatch3v3Mode;
    private GameObject objMatch5v5Mode;

    private UIWidget wgt3v3Button = null;
    private UIWidget wgt5v5Button = null;
    /// <summary>
    /// Turned off for the mode that is already selected, so it cannot be picked again. For
    /// non-owners both are turned off so only the owner can switch modes.
    /// </summary>
    private BoxCollider collider3v3Button = null;
    private BoxCollider collider5v5Button = null;

    private bool mIsOnce = false;
    /// <summary>
    /// Set by DelayInit once the slot items exist. InitShow reads it to choose between starting
    /// DelayInit and redrawing the slots at once.
    /// </summary>
    private bool mIsInit = false;
    /// <summary>
    /// Set once the scroll view has data, after which LateUpdate lets it load items each frame.
    /// </summary>
    private bool mIsLateUpdate = false;

    private UIWidget mMatchBtnWgt = null;
    private UILabel macthButtonLable = null;
    private UILabel mRankLabel = null;
    private UILabel mScoreLabel = null;

    /// <summary>
    /// Online corps members other than the local player. ShowPlayersList rebuilds it from
    /// myCorpsInfo.
    /// </summary>
    private List<CorpsMemberInfo> mCouldMatchMemberList = new List<CorpsMemberInfo>();
    /// <summary>
    /// Team member ids in slot order: entry i is drawn into mMatchPlayerItems[i]. _InitPanel puts
    /// the team owner first, and later joiners are appended.
    /// </summary>
    private List<int> mMatchMemberIDList = new List<int>();
    /// <summary>
    /// One entry per child of mPlayersRoot, rebuilt by DelayInit whenever the layout changes.
    /// </summary>
    private LeagueMatchPlayerItem[] mMatchPlayerItems = null;
    selneRo.Project.UIScript.LeaguePanel mLeaguePanel = null;

    UIScrollView mScrollView = null;
    UIGrid mGrid = null;

    private DynamicScrollView<CorpsMemberInfo> mDynamicSV = null;
    /// <summary>
    /// Cached in InitData. The rank labels and the member list read from this reference.
    /// </summary>
    private CorpsInfo myCorpsInfo;

    /// <summary>
    /// Ids whose ready result arrived. Entries are added only if absent, and the owner's match
    /// button compares the count to the mode size.
    /// </summary>
    private List<int> mReadyMemberList = new List<int> ();
    private selneRo.Project.UIScript.CorpsPanel mCorpsPanel = null;

    /// <summary>
    /// Marks the room as having other players. When set, switching modes or leaving goes through a
    /// confirmation dialog first.
    /// </summary>
    private bool roomHavePalyer = false;

    /// <summary>
    /// False until _InitPanel has built the id list. While false, in-team notifications are
    /// buffered in MsgInviteItem.mTempMatchMemberIDList, and _InitPanel merges that buffer later.
    /// </summary>
    private bool isShowPanel = false;
    //===================================================================================================================//
    protected override void Awake() {
        // Inspector data is copied before base.Awake so the mode layouts are set before base setup
        // runs.
        XDataCorpsRoomPanel dataScript = GetComponent<XDataCorpsRoomPanel>();
        if (dataScript != null) {
            this.enabled = dataScript.enabled;
            this.objMatch3v3Mode = dataScript.objMatch3v3Mode;
            this.objMatch5v5Mode = dataScript.objMatch5v5Mode;            
        }
        base.Awake();
    }
    /// <summary>
    /// Only owners get their room state reset here. isOwner has to be stored before InitShow,
    /// because _InitPanel, SetMatchButtonState and InitCombatModePanel all branch on it.
    /// </summary>
    public void Show(bool isRoomOwner) {
        base.Show();
        if (isRoomOwner) {
            this.ResetHide();
        }
        TSingleton<GroupInviteDataMgr>.GetInstance().isOwner = isRoomOwner;
        // Registers this panel for back-key handling. Update polls the registration, and Hide
        // undoes it.
        ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), base.gameObject.name);
        this.InitShow();
    }

    private void Update() {
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID())) {
            // Escape goes through the same path as the return button, so the same confirmation
            // rules apply.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }            
        }
    }

    public override bool Hide() {
        ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
        // Clears the room state before the base hide, so the next Show starts from empty lists.
        this.ResetHide();
        return base.Hide();
    }

    void LateUpdate() {
        if (this.mIsLateUpdate && this.mDynamicSV != null) {
            // Items are loaded lazily every frame once ShowListInfo has handed data to the scroll
            // view.
            this.mDynamicSV.DynamicLoad();
        }
    }
    protected override void OnDestroy() {
        // Hide runs first so the back-key registration and room state are cleared, and then every
        // handler added in InitListener is removed.
        this.Hide();        
        this.RemoveListener();
        base.OnDestroy();
    }
    protected override void Initialize() {        
        // Clears the id list, then asks CorpsSystem for the member list of the player's own corps
        // before the components are looked up.
        this.mMatchMemberIDList.Clear();
        TSingleton<CorpsSystem>.GetInstance().RequestCorpsMemberList(TSingleton<CorpsSystem>.GetInstance().myCorpsID);
        base.Initialize();
        this.isShowPanel = false;
        this.InitComponent();
        this.InitListener();
        this.InitData();


    }
    /// <summary>
    /// Looks up child widgets by path. A missing path leaves the field null, and most later users
    /// check for null before touching it.
    /// </summary>
    private void InitComponent() {
        Transform trans = this.transform;

        Transform local = trans.Find("Left/StaffList");
        if (local)
        {
            mScrollView = local.GetComponent<UIScrollView>();
        }

        local = trans.Find("TopRight/Button_Return");        
        if (local) {
            UIEventListener.Get(local.gameObject).onClick = OnClickReturn;
        }

        local = trans.Find("Bottom/Button");
        if (local) {
            mMatchBtnWgt = local.GetComponent<UIWidget>();
            UIEventListener.Get(local.gameObject).onClick = OnClickMatch;
            // The label is looked up only when the match button exists.
            local = trans.Find("Bottom/Button/Label");
            macthButtonLable = local.GetComponent<UILabel>();
        }

        local = trans.Find("Left/StaffList/StaffRoot");
        if (local)
        {
            mGrid = local.GetComponent<UIGrid>();
        }
        local = trans.Find("Top/Rank/Rank_Num");
        if (local)
        {
            mRankLabel = local.GetComponent<UILabel>();
        }
        local = trans.Find("Top/Score/Num");
        if (local)
        {
            mScoreLabel = local.GetComponent<UILabel>();
        }

        local = trans.Find("Left/Button_5v5");
        if (local) {
            wgt5v5Button = local.GetComponent<UIWidget>();
            collider5v5Button = local.GetComponent<BoxCollider>();
            UIEventListener.Get(local.gameObject).onClick = CombatButton5v5Click;
        }

        local = trans.Find("Left/Button_3v3");
        if (local) {
            wgt3v3Button = local.GetComponent<UIWidget>();
            collider3v3Button = local.GetComponent<BoxCollider>();
            UIEventListener.Get(local.gameObject).onClick = CombatButton3v3Click;
        }

    }
    private void InitListener() {
        // Registers ten handlers, and RemoveListener removes the same ten. Any handler added here
        // needs a matching removal, or it keeps firing after the panel is destroyed.
        TSingleton<CorpsSystem>.GetInstance().AddCorpsMemberInfoChangedListener(this.OnNotifyMemberInfoChanged);
        TSingleton<CorpsSystem>.GetInstance().AddCorpsMemberListChangedListener(this.OnNotifyCorpsMemberListChanged);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Ntf_GroupInvite, OnNotifyInviteGroupResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsp_FriendInviteResult, this._OnResponseInviteResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Ntf_InTeamPlayerInfo, this._OnNotifyInTeamPlayerInfo);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_GroupStartResult, this._OnGroupStartResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_ExitGroupResult, this._OnExitGroupResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_GroupReadyResult, this._OnGroupReadyResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_GroupKickResult, this._OnGroupKickResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Ntf_GroupExitMatch, this.OnNotifyGroupExitMatch);
    }
    private void RemoveListener() {
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsMemberInfoChangedListener(this.OnNotifyMemberInfoChanged);
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsMemberListChangedListener(this.OnNotifyCorpsMemberListChanged);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Ntf_GroupInvite, OnNotifyInviteGroupResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsp_FriendInviteResult, this._OnResponseInviteResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_GroupStartResult, this._OnGroupStartResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_ExitGroupResult, this._OnExitGroupResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_GroupReadyResult, this._OnGroupReadyResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_GroupKickResult, this._OnGroupKickResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Ntf_InTeamPlayerInfo, this._OnNotifyInTeamPlayerInfo);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Ntf_GroupExitMatch, this.OnNotifyGroupExitMatch);
    }
    private void InitData() {
        // The 3v3 layout is the default slot root until a mode is picked.
        if (objMatch3v3Mode != null) {
            mPlayersRoot = objMatch3v3Mode.transform;
        }
        GameObject playerItem = (GameObject)cybeZo.FS.LoadUI(
            UIPrefabManager.UIDefine["LeagueCorpsPlayerItem"],typeof(GameObject));
        this.myCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
        mDynamicSV = new DynamicScrollView<CorpsMemberInfo>();
        if (mScrollView != null && playerItem != null) {
            // The scroll view is set up only when both the item prefab and the scroll view were
            // found. ShowListInfo still passes data to it in either case.
            mDynamicSV.Init(playerItem, this.mScrollView);
        }
    }
    IEnumerator DelayInit() {
        // The slot array is built at the end of the current frame. After that,
        // ShowMatchPlayersInfo draws the ids that were filled in earlier in the frame.
        yield return new WaitForEndOfFrame();
        if (mPlayersRoot != null) {
            // The array length equals the child count of the active layout. For example, a root
            // with 5 children yields 5 slots, and ids past index 4 are not drawn.
            int cnt = mPlayersRoot.childCount;
            mMatchPlayerItems = new LeagueMatchPlayerItem[cnt];
            for (int i = 0; i < cnt; i++) {
                mMatchPlayerItems[i] = mPlayersRoot.GetChild(i).GetComponent<LeagueMatchPlayerItem>();
            }
        }
        mIsInit = true;
        ShowMatchPlayersInfo();
    }
    private void InitShow() {
        // First show: the slots are built by the coroutine. Later shows redraw straight away. In
        // both cases InitCombatModePanel calls Set3v3CombatMode or Set5v5CombatMode, and each of
        // these restarts DelayInit, so the slots are redrawn at the end of the frame from the list
        // that _InitPanel filled.
        TSingleton<UIJumpStateManager>.GetInstance().isJumpCorps = false;

        if (this.mIsInit == false) {
            base.StartCoroutine("DelayInit");
        }
        else {
            ShowMatchPlayersInfo();
        }
        this._InitPanel();

        if (this.myCorpsInfo != null)
        {
            OnNotifyMyLeagueRank(myCorpsInfo.corpsID);
        }
        ShowPlayersList();
        SetMatchButtonState();
        InitCombatModePanel();
    }

    /// <summary>
    /// Only the first panel passed in is kept, and later calls are ignored. Return and exit
    /// handling use it to switch back to the corps view.
    /// </summary>
    public void SetCorpsPanel(selneRo.Project.UIScript.CorpsPanel panel) {
        if (mCorpsPanel == null) {
            mCorpsPanel = panel;
        }
    }

    /// <summary>
    /// Resets slots, id and ready lists, the room flags, the invite agreement flag and the static
    /// join buffer, and makes the match button clickable again.
    /// </summary>
    private void ResetHide() {
        if (this.mMatchPlayerItems != null) {
            for (int i = 0; i < this.mMatchPlayerItems.Length; i++) {
                this.mMatchPlayerItems[i].Reset();
            }
        }
        this.mMatchMemberIDList.Clear();
        this.roomHavePalyer = false;
        TSingleton<MsgInviteDataMgr>.GetInstance().InviteResponseAgree = false;
        MsgInviteItem.mTempMatchMemberIDList.Clear();
        this.isShowPanel = false;
        this.mReadyMemberList.Clear();

        if (this.mMatchBtnWgt != null)
        {
            BoxCollider box = this.mMatchBtnWgt.GetComponent<BoxCollider>();
            this.mMatchBtnWgt.alpha = 1;
            if (box)
            {
                box.enabled = true;
            }
        }
    }

    private void _InitPanel() {
        // Runs before the id list is refilled, so an owner's button starts disabled while
        // mReadyMemberList is empty.
        this.StartButtonState();

        // A member puts the team owner (CurTeamnerId) in slot 0 and takes the map, team and
        // player-number modes from that owner's invite data when its combat type is 0 or more.
        if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner == false) {
            int ownerId = TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId;
            MsgInviteDataMgr.MsgInviteData data = TSingleton<MsgInviteDataMgr>.GetInstance().GetDataAllFromCharId(ownerId);
            this.mMatchMemberIDList.Add(ownerId);

            if (data._combatType >= 0) {
                TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = data.mapMode;
                TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = data.teamMode;
                TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatPlayerNumberMode(data.mapMode);
            }
        }
        else {
            // An owner records its own charId as the team owner id, so later checks against
            // CurTeamnerId treat the local player as owner.
            TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId = TSingleton<UserData>.GetInstance().charId;
        }

        // Example: a member with owner 100, self 200 and buffered [300] ends with [100, 200, 300].
        // An owner 100 with an empty buffer ends with [100].
        mMatchMemberIDList.Add(TSingleton<UserData>.GetInstance().charId);

        for (int i = 0; i < MsgInviteItem.mTempMatchMemberIDList.Count; i++) {
            this.mMatchMemberIDList.Add(MsgInviteItem.mTempMatchMemberIDList[i]);
        }
        MsgInviteItem.RomveListener();
        // The buffer is emptied after the merge so the same ids are not merged again on the next
        // show.
        MsgInviteItem.mTempMatchMemberIDList.Clear();

        // From here on, in-team notifications go straight into mMatchMemberIDList instead of the
        // buffer.
        this.isShowPanel = true;
    }
    private void ShowPlayersList() {
        if (this.myCorpsInfo != null) {
            IList<CorpsMemberInfo> infoList = this.myCorpsInfo.memberIList;
            mCouldMatchMemberList.Clear();
            // Only online members other than the local player are listed. A null myCorpsInfo
            // leaves the list untouched.
            for (int i = 0, cnt = infoList.Count; i < cnt; i++) {
                if (infoList[i] != null
                    && infoList[i] != null
                    && infoList[i].state == CorpsDefine.MemberState.Online
                    && infoList[i].charID != TSingleton<UserData>.GetInstance().charId) {
                    mCouldMatchMemberList.Add(infoList[i]);
                }
            }
            ShowListInfo(mCouldMatchMemberList);
            // The grid is repositioned and the scroll view reset after new data, so the list
            // starts from the top.
            this.Reposition();
            this.ResetPosition();
        }
    }

    private void ShowListInfo(List<CorpsMemberInfo> list) {
        if (list == null) {
            Debug.LogError("The member list is null!");
            return;
        }
        if (mDynamicSV != null) {
            mDynamicSV.InitData(list, this.OnInitItem);
            this.mIsLateUpdate = true;
        }
    }
    private void OnInitItem(DynamicScrollItem item, CorpsMemberInfo info) {
        if (item != null && info != null) {
            // The name is the index zero-padded to four digits: index 7 becomes "0007", so names
            // compare in index order as strings.
            item.name = item.dataIndex.ToString("D4");
            LeagueCorpsPlayerItem corpsPlayerItem = item.GetComponent<LeagueCorpsPlayerItem>();
            if (corpsPlayerItem != null) {
                // Members already in mMatchMemberIDList are drawn as joined.
                corpsPlayerItem.ShowItemInfo(info, IsJoinedMatchTeam(info.charID));
            }
            this.Reposition();
        }
    }

    /// <summary>
    /// Does nothing until DelayInit has built the slots. Example: ids [100, 200, 300], ready [200]
    /// and 5 slots give slots 0 to 2 filled, slot 1 marked ready, and slots 3 and 4 empty.
    /// </summary>
    private void ShowMatchPlayersInfo() {
        if (this.mMatchPlayerItems != null) {
            // Every slot is cleared first, so slots past the end of the id list show nothing.
            for (int i = 0, cnt = mMatchPlayerItems.Length; i < cnt; i++) {
                mMatchPlayerItems[i].Reset();
            }

            for (int i = 0, cnt = mMatchPlayerItems.Length; i < cnt; i++) {
                List<int> matchIdList = this.mMatchMemberIDList;

                if (matchIdList != null && i < matchIdList.Count) {
                    int charId = matchIdList[i];
                    mMatchPlayerItems[i].ShowPlayerInfo(charId);

                    for (int j = 0; j < this.mReadyMemberList.Count; j++) {

                        if (charId == this.mReadyMemberList[j]) {
                            mMatchPlayerItems[i].ShowPlayReadyInfo(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The button is shown for both roles. Only its label differs: string 144 for the owner and 145
    /// for members. _OnGroupReadyResult later changes a member's label to 143.
    /// </summary>
    private void SetMatchButtonState() {
        if (this.mMatchBtnWgt == null) {
            return;
        }

        if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner) {
            this.mMatchBtnWgt.cachedGameObject.SetActive(true);
            if (macthButtonLable)
            {
                macthButtonLable.text = UIHelper.getString(144);
            }
        }
        else {
            this.mMatchBtnWgt.cachedGameObject.SetActive(true);
            if (macthButtonLable)
            {
                macthButtonLable.text = UIHelper.getString(145);
            }
        }


    }


    private void CombatButton3v3Click(GameObject go) {
        // With other players in the room, string 894 is shown for confirmation, and the mode is
        // switched only when the player accepts.
        if (this.roomHavePalyer) {
            UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(
                UIStringHelper.GetUIStringInfo(894),
                Set3v3CombatMode,
                null, MessageTipType.Default);
        }
        else {
            this.Set3v3CombatMode();
        }
    }

    private void CombatButton5v5Click(GameObject go) {
        if (this.roomHavePalyer) {
            UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(
                UIStringHelper.GetUIStringInfo(894),
                Set5v5CombatMode,
                null, MessageTipType.Default);
        }
        else {
            this.Set5v5CombatMode();
        }
    }

    private void OnClickReturn(GameObject go) {
        // Members, and owners with other players present, must confirm with string 421, and then
        // OnClickOk raises Rsq_CorpsMemberInfo. An owner alone in the room goes straight back to
        // the corps view.
        if (this.roomHavePalyer || !TSingleton<GroupInviteDataMgr>.GetInstance().isOwner) {
            UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(
                UIStringHelper.GetUIStringInfo(421),
                OnClickOk,
                null, MessageTipType.Default);

        }
        else {
            if (mCorpsPanel != null) {
                mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
            }
        }
    }

    void OnClickOk() {
        // Raised with no payload. Set3v3CombatMode and Set5v5CombatMode raise the same event when
        // the room has players.
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_CorpsMemberInfo, null);
    }
    private void OnClickMatch(GameObject go) {

        // The owner asks to start the group, and the answer arrives in _OnGroupStartResult. A
        // member sends a ready request for the team id in the owner's invite data, and nothing is
        // sent when that id is -1.
        if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner) {
            TSingleton<GroupInviteDataMgr>.GetInstance().IsStartGroup2v2= true;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_GroupStart, null);
        }
        else {
            MsgInviteDataMgr.MsgInviteData data = TSingleton<MsgInviteDataMgr>.GetInstance().GetDataAllFromCharId(TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId);
            if (data._teamID != -1) {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_GroupReady, data._teamID);
            }
        }
    }

    private void OnNotifyMemberInfoChanged(CorpsMemberInfo member) {
        this.ShowPlayersList();
    }
    private void OnNotifyCorpsMemberListChanged(int corpsId) {
        this.ShowPlayersList();

    }

    private void OnNotifyMyLeagueRank(int corpsId)
    {
        if (this.myCorpsInfo == null)
        {
            return;
        }
        if (mRankLabel)
        {
            // The stored rank is shown plus one, so a stored 0 displays as "1".
            mRankLabel.text = (myCorpsInfo.rank + 1).ToString();
        }


        if (mScoreLabel)
        {
            mScoreLabel.text = myCorpsInfo.teamScore.ToString();
        }
    }

    /// <summary>
    /// Any group invite notification marks the room as occupied, whatever the payload.
    /// </summary>
    public void OnNotifyInviteGroupResult(object param) {
        int deviceid = (int)param;

        roomHavePalyer = true;
    }

    private void _OnResponseInviteResult(object param) {
        int isAgree = (int)param;

        // Only an owner appends the responding friend's id, and only when the payload is 1. Both
        // roles then redraw the slots and the member list so the joined flags update.
        if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner && isAgree == 1) {
            int findId = TSingleton<MsgInviteDataMgr>.GetInstance().CurResponseFriendId;
            this.mMatchMemberIDList.Add(findId);
            this.roomHavePalyer = true;
        }
        this.ShowMatchPlayersInfo();
        this.ShowPlayersList();
    }

    private void _OnGroupReadyResult(object param) {
        int sureSet = (int)param;
        // Only a payload of 1 counts as a successful ready. Other values change nothing.
        if (sureSet == 1) {
            Debug.Log("click ready char id ====="+TSingleton<GroupInviteDataMgr>.GetInstance().CurClickReadyCharId);
            int readyCharId = TSingleton<GroupInviteDataMgr>.GetInstance().CurClickReadyCharId;
         
            // When the ready player is the local one, the button label switches to string 143.
            if (readyCharId == TSingleton<UserData>.GetInstance().charId && macthButtonLable!=null)
            {
                this.macthButtonLable.text = UIStringHelper.GetUIStringInfo(143);
            }

            if (!this.mReadyMemberList.Contains(readyCharId)) {
                this.mReadyMemberList.Add(readyCharId);
            }

            // Ready marks are only added here and no slot is cleared, so earlier marks stay.
            // StartButtonState then checks whether the owner can start.
            for (int i = 0, cnt = mMatchPlayerItems.Length; i < cnt; i++) {
                List<int> matchIdList = this.mMatchMemberIDList;

                if (matchIdList != null && i < matchIdList.Count) {
                    for (int j = 0; j < this.mReadyMemberList.Count; j++) {
                        int charId = matchIdList[i];
                        if (charId == this.mReadyMemberList[j]) {
                            mMatchPlayerItems[i].ShowPlayReadyInfo(true);                       
                        }
                    }
                }
            }
            
            this.StartButtonState();
        }
    }

    private void _OnGroupKickResult(object param) {
        int charId = (int)param;

        // Another player was kicked: their slot is cleared and their id removed from both lists.
        // The slots are not redrawn, so later ids move down one index in mMatchMemberIDList while
        // the cleared slot stays empty until the next ShowMatchPlayersInfo.
        if (charId != TSingleton<UserData>.GetInstance().charId) {
   
            if (mMatchPlayerItems != null) {
                for (int i = 0; i < mMatchPlayerItems.Length; i++) {
                    if (mMatchPlayerItems[i].charID == charId) {
                        this.mMatchPlayerItems[i].Reset();
                        this.mMatchMemberIDList.Remove(charId);
                        this.mReadyMemberList.Remove(charId);
                        this.StartButtonState();
                        break;
                    }
                }                
            }
            ShowPlayersList();
        } 
        else {
            // The local player was kicked: the game returns to the hall and string 3150 is shown,
            // without the invite cleanup that _ReturnHall does.
            TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.HallGameState);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(3150),MessageTipType.Default);
        }
    }

    private void _OnNotifyInTeamPlayerInfo(object param) {
        Debug.Log("_OnNotifyInTeamPlayerInfo");
        int findDevId = (int)param;

        // Before _InitPanel has run, ids are buffered without duplicates for the merge. After it,
        // they are appended and drawn at once.
        if (!this.isShowPanel) {

            if (!MsgInviteItem.mTempMatchMemberIDList.Contains(findDevId)) {
                MsgInviteItem.mTempMatchMemberIDList.Add(findDevId);
            }
        }
        else {
            this.mMatchMemberIDList.Add(findDevId);
            this.ShowMatchPlayersInfo();
            ShowPlayersList();
        }
    }

    private void _OnExitGroupResult(object param) {
        Debug.Log("_OnExitGroupResult");
        int charId = (int)param;

        // The local player left: an owner goes back to the corps view and a member returns to the
        // hall.
        if (charId == TSingleton<UserData>.GetInstance().charId) {

            if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner) {

                if (mCorpsPanel != null) {
                    mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
                }
            }
            else {
                this._ReturnHall();
            }
        }
        else {

            // When the team owner left, the same owner-or-member split applies as for the local
            // player.
            if (charId == TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId) {

                if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner) {
            
                    if (mCorpsPanel != null) {
                        mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
                    }
                }
                else {
                    this._ReturnHall();
                }
            }
            else {
                // When any other member left, every slot showing them is cleared, with no break,
                // and the start button is re-checked.
                if (this.mMatchPlayerItems != null) {
                    for (int i = 0; i < this.mMatchPlayerItems.Length; i++) {
                        if (this.mMatchPlayerItems[i].charID == charId) {
                            this.mMatchPlayerItems[i].Reset();
                            this.mMatchMemberIDList.Remove(charId);
                            this.mReadyMemberList.Remove(charId);
                        }
                    }
                }
                this.StartButtonState();
                ShowPlayersList();
            }

            // Owners always see string 935 for any departure by another player. Members see error
            // 78 only when the team owner left.
            if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner) {

                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(
                UIHelper.getString(935),
                MessageTipType.Default);
            }
            else {
                if (charId == TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId) {
                    TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(78);
                }
            }
        }
    }

    /// <summary>
    /// Follows _OnExitGroupResult, except that when the team owner leaves the match, both roles
    /// return to the hall.
    /// </summary>
    private void OnNotifyGroupExitMatch(object param) {
        Debug.Log("OnNotifyGroupExitMatch");
        int charId = (int)param;

        if (charId == TSingleton<UserData>.GetInstance().charId) {
          
            this._ReturnHall();
        }
        else {

            if (charId == TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId) {
                this._ReturnHall();
            }
            else {
                if (this.mMatchPlayerItems != null) {
                    for (int i = 0; i < this.mMatchPlayerItems.Length; i++) {
                        if (this.mMatchPlayerItems[i].charID == charId) {
                            this.mMatchPlayerItems[i].Reset();
                            this.mMatchMemberIDList.Remove(charId);
                            this.mReadyMemberList.Remove(charId);
                        }
                    }
                }
                this.StartButtonState();
                ShowPlayersList();
            }

            if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner) {

                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(
                UIHelper.getString(935),
                MessageTipType.Default);
            }
            else {
                if (charId == TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId) {
                    TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(78);
                }
            }
        }
    }

    private void _ReturnHall() {
        cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.HallGameState);
        // The invite entries of the current team owner are removed, and then the group data is
        // cleared.
        cybeZo.TSingleton<MsgInviteDataMgr>.GetInstance().RemoveMsgAllList(cybeZo.TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId);
        cybeZo.TSingleton<GroupInviteDataMgr>.GetInstance().ClearData();
    }

    private void _OnGroupStartResult(object param) {
        Debug.Log("_OnGroupStartResult");
        int reuslt = (int)param;

        // Only a result of 0 hides the panel, and hiding also resets the room state through Hide.
        if (reuslt == 0) {
            this.Hide();
        }
    }
    private bool IsJoinedMatchTeam(int charId) {
        return this.mMatchMemberIDList.Contains(charId); ;
    }

    private void InitCombatModePanel() {
        // An owner always starts in 5v5, whatever mode was set before.
        if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner == true) {
            this.Set5v5CombatMode();
            this.SetModeState(TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode);
        }
        else {
            // A member mirrors the mode copied from the owner's invite data in _InitPanel. Then
            // both mode buttons are turned off, overriding SetModeState, so the member cannot
            // switch.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.FiveAndFive) {
                this.Set5v5CombatMode();
            }
            else {
                this.Set3v3CombatMode();
            }
            SetModeState(TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode);
            this.collider3v3Button.enabled = false;
            this.collider5v5Button.enabled = false;
        }
    }

    /// <summary>
    /// The selected mode's button is drawn at full alpha and made unclickable, while the other is
    /// dimmed and clickable, and the matching layout is shown. Any other enum value changes
    /// nothing.
    /// </summary>
    private void SetModeState(CombatPlayerNumberMode playerNumber) {
        if (playerNumber == CombatPlayerNumberMode.ThreeAndThree) {
            this.wgt3v3Button.alpha = 1f;
            this.wgt5v5Button.alpha = CorpsRoomPanel.disableAlpha;
            this.collider3v3Button.enabled = false;
            this.collider5v5Button.enabled = true;

            this.objMatch3v3Mode.SetActive(true);
            this.objMatch5v5Mode.SetActive(false);
        }
        else if (playerNumber == CombatPlayerNumberMode.FiveAndFive) {
            this.wgt3v3Button.alpha = CorpsRoomPanel.disableAlpha;
            this.wgt5v5Button.alpha = 1f;
            this.collider3v3Button.enabled = true;
            this.collider5v5Button.enabled = false;
            this.objMatch3v3Mode.SetActive(false);
            this.objMatch5v5Mode.SetActive(true);
        }
    }

    private void Set3v3CombatMode() {
        // Writes the player-number, map and team modes that other code reads from
        // CombatDataRemoteManager.
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.ThreeAndThree;
        CombatMapMode mapMode3v3 = CombatMapMode.NormalCorpsTrhee;
        CombatTeamMode teamMode3v3 = CombatTeamMode.DoubleTeam;
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = (mapMode3v3);
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = (teamMode3v3);

        this.SetModeState(TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode);

        if (objMatch3v3Mode) {                        
            mPlayersRoot = objMatch3v3Mode.transform;
        }

        // Restarts DelayInit so the slot array is rebuilt from the 3v3 layout at the end of the
        // frame.
        base.StartCoroutine("DelayInit");
        if (roomHavePalyer) {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_CorpsMemberInfo, null);
        }

    }

    private void Set5v5CombatMode() {
        // Same steps as Set3v3CombatMode, using the 5v5 map mode and layout.
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.FiveAndFive;
        CombatMapMode mapMode5v5 = CombatMapMode.NormalCorpsFive;
        CombatTeamMode teamMode5v5 = CombatTeamMode.DoubleTeam;
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = (mapMode5v5);
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = (teamMode5v5);

        this.SetModeState(TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode);

        if (objMatch5v5Mode) {
            mPlayersRoot = objMatch5v5Mode.transform;
        }     
        
        base.StartCoroutine("DelayInit");
        if (roomHavePalyer) {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Rsq_CorpsMemberInfo, null);
        }

    }

    private void StartButtonState() {
        if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner) {
            if (this.mMatchBtnWgt != null) {
                // Only the owner's button is gated. The threshold is the mode's integer value
                // minus one; with a value of 5, for example, the button becomes clickable once
                // four ids are in mReadyMemberList.
                if (this.mReadyMemberList.Count < (int)TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode - 1) {
                    BoxCollider box = this.mMatchBtnWgt.GetComponent<BoxCollider>();
                    this.mMatchBtnWgt.alpha = CorpsRoomPanel.disableAlpha;

                    if (box) {
                        box.enabled = false;
                    }
                } else {
                    BoxCollider box = this.mMatchBtnWgt.GetComponent<BoxCollider>();
                    this.mMatchBtnWgt.alpha = 1;

                    if (box) {
                        box.enabled = true;
                    }
                }
            }
        }
    }

    private void Reposition() {
        if(mGrid)
        {
            // Re-lays out the grid of member items after the list data changes.
            this.mGrid.Reposition();
        }
    }
    private void ResetPosition() {        
        if (this.mScrollView != null) {
            // Returns the scroll view to its start position.
            this.mScrollView.ResetPosition();
        }
    }

}
