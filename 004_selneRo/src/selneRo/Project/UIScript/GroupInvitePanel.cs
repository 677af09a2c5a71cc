/*
 * Runs the team-invite screen, where a group owner invites idle friends into a 1v1, 2v2, 3v3 or
 * 5v5 lobby and members mark themselves ready. Awake gathers child objects and subscribes once to
 * friend, corps and group events. Show then fills the friend list and picks the layout that
 * matches CombatDataRemoteManager's player-number mode. Server notifications arrive as int
 * parameters and update the active GroupInviteType layout, each friend's invite state in
 * GroupInviteDataMgr and the friend list. Several paths send the game back to the ladder lobby and
 * clear the shared invite data: kicking this player, this player or the tracked teammate leaving,
 * or a reconnect while the panel is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Helper;
using GameStateManager = selneRo.Project.UIScript.GameStateManager;
using UILogicEventDefine = selneRo.GameLogic.UILogic.UILogicEventDefine;
using UIManager = PlayerUIManager.UIManager;
using UserData = selneRo.Project.Assets.Scripts.DataManager.UserData;

/// <summary> 组队邀请面板
/// 给1V1,2V2队友发送邀请消息的操作面板
/// 1v1,2v2,3v3,5v5
/// </summary>
/// 
namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Panel script for the invite screen; owner status, per-friend invite states and invite
    /// messages live in the GroupInviteDataMgr and MsgInviteDataMgr singletons, and the panel
    /// itself keeps only queued teammate ids and the chosen layout.
    /// </summary>
    public class GroupInvitePanel : NGUIBasePanel
    {
        #region 面板变量
        /// <summary>
        /// Guards _Init so the listeners are added only once; Awake is the only place that checks
        /// it.
        /// </summary>
        private bool bInit = false;
        //---------------------------------------------
        private int iThirdFriendID = 0;
        private GameObject objLeftList;                 //左右两侧列表界面
        private Transform mFriendListRoot;              //好友列表根
        private GameObject mGroupInviteItem;            //邀请列表子成员

        private UILabel lbReady;                        //准备和开始的文本
        /// <summary>
        /// Clip names used to look up Animation states; _DelayHide plays ExitAnimation and waits
        /// for its length.
        /// </summary>
        private string EnterAnimation = "EnterAnimation";                   //进入动画
        private string ExitAnimation = "BackAnimation";                     //退出动画
        //---------------------------------------------
        private GameObject obj1V1;                          //预置体-1V1
        private GameObject obj2V2;                          //预置体-2V2
        private GameObject obj3V3;                          //预置体-3V3
        private GameObject obj5V5;                          //预置体-5V5
        /// <summary>
        /// Teammate char ids from NOTIFY_INTEAM_PLAYER_INFO that arrived while the panel's object
        /// was inactive; _SetGroupPlayerInfo replays them into the layout after Show, and Hide
        /// empties the list. Duplicate ids are not filtered.
        /// </summary>
        private List<int> mTeamerList = new List<int>();
        /// <summary>
        /// Reused buffer: _GetCanInvitedFriendsList clears and refills this same instance, so every
        /// call overwrites the list returned by the previous call.
        /// </summary>
        private List<FriendData> mCanInvitedFriendsList = new List<FriendData>();   //可邀请好友列表变量

        /// <summary>
        /// Assigned only after _ChooseGroupType has waited for the end of a frame, so handlers that
        /// run before then find null and skip the layout update. Hide resets the component but
        /// keeps the reference.
        /// </summary>
        private GroupInviteType CurrentGroupType = null;    //当前队伍类型
        private Animation mAnimation;
        #endregion


        #region 面板基础函数
        /// <summary> Awake
        /// </summary>
        protected override void Awake()
        {
            // If an XDataGroupInvitePanel sits on the same object, its enabled flag is copied onto
            // this panel before base.Awake runs; without one, enabled is left unchanged.
            XDataGroupInvitePanel bridgeObject = GetComponent<XDataGroupInvitePanel>();
            if (bridgeObject != null)
            {
                this.enabled = bridgeObject.enabled;
            }
            base.Awake();
            if (!bInit)
            {
                _Init();
            }
        }

        /// <summary> _Update
        /// </summary>
        void Update()
        {
            //支持Android返回按钮
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) == true && UnityEngine.Input.GetKeyUp(KeyCode.Escape) == true)
            {
                // The Android back key reuses the return-button path and passes null, since
                // _OnClickReturn does not use its argument.
                _OnClickReturn(null);
            }
        }

        /// <summary>
        /// Shows the panel
        /// </summary>
        public override void Show()
        {
            base.Show();
            // Registers this instance for back-key checks, which lets the IsSupportKeyBack test in
            // Update pass while the panel is shown; Hide undoes the registration.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            _InitWhenShow();
        }

        /// <summary> Hide
        /// </summary>
        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            if (CurrentGroupType != null)
            {
                // Resets whichever layout was last chosen, so the next Show starts from an empty
                // player display.
                CurrentGroupType.Reset();
            }
            iThirdFriendID = 0;
            mTeamerList.Clear();
            // Clears the shared group data as well as the local list, so reopening depends only on
            // what the data managers hold at that point.
            GroupInviteDataMgr.GetInstance().ClearData();
            return base.Hide();
        }

        /// <summary> OnDestroy
        /// </summary>
        protected override void OnDestroy()
        {
            // Listeners are removed only here, not in Hide, so notifications still reach a hidden
            // panel. Handlers that care check activeSelf, activeInHierarchy or IsShow.
            _RemoveListener();
            base.OnDestroy();
        }

        #endregion

        #region 成员函数
        //////////////////////////////////////////////////////////////////////////

        /// <summary> Init
        /// </summary>
        private void _Init()
        {
            _InitComponent();
            _InitListener();
            bInit = true;
            // Asks for corps base info when the player belongs to a corps (id above 0) whose info
            // is not yet loaded; the reply is handled by OnNotifyCorpsInfoChanged.
            if (CorpsSystem.GetInstance().myCorpsID > 0 && CorpsSystem.GetInstance().myCorpsInfo == null)
            {
                CorpsSystem.GetInstance().RequestCorpsBaseInfo(CorpsSystem.GetInstance().myCorpsID);
            }
        }

        /// <summary> _InitComponent
        /// </summary>
        private void _InitComponent()
        {
            mAnimation = animation;
            Transform trans = this.transform;
            objLeftList = trans.Find("Left/Left").gameObject;
            mFriendListRoot = trans.Find("Left/Left/FriendsList/Root");
            // The list item prefab is loaded from a resource path rather than found under the
            // panel; _UpdateFriendList clones it under mFriendListRoot through
            // UIHelper.PreparePrefab.
            mGroupInviteItem = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MainInterface/GroupInvite/GroupInviteItem", typeof(GameObject));
            obj1V1 = trans.Find("Player/1v1").gameObject;
            obj2V2 = trans.Find("Player/2v2").gameObject;
            obj3V3 = trans.Find("Player/3v3").gameObject;
            obj5V5 = GetObj("Player/5v5");
            lbReady = trans.Find("ReadyButton/Label").GetComponent<UILabel>();
            GameObject buttonReady = trans.Find("ReadyButton").gameObject;
            if (buttonReady != null)
            {
                // Assigning onClick replaces any earlier handler on the button rather than adding
                // another one.
                UIEventListener.Get(buttonReady).onClick = _OnClickReady;
            }
            GameObject buttonReturn = trans.Find("TopRight/Button_Return").gameObject;
            if (buttonReturn != null)
            {
                UIEventListener.Get(buttonReturn).onClick = _OnClickReturn;
            }
        }
        /// <summary> _InitListener
        /// </summary>
        private void _InitListener()
        {
            // Each subscription here has a matching removal in _RemoveListener; a new event needs
            // to be added in both places.
            FriendSystem.Instance.AddFriendInformationCallBack(OnNotifyFriendInfoChanged);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.RES_INVITE_RESULT, _OnResponseInviteResult);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_INTEAM_PLAYER_INFO, _OnNotifyInTeamPlayerInfo);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_START, _OnGroupStartResult);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_EXIT, _OnExitGroupResult);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_READY, _OnGroupReadyResult);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_KICK, _OnGroupKickResult);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ON_LOGIC_CONNECT_SUC, _OnConnectGSSuccess);
            CorpsSystem.GetInstance().AddCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_EXIT_MATCH, OnNotifyGroupExitMatch);
        }

        /// <summary> _RemoveListener
        /// </summary>
        private void _RemoveListener()
        {
            FriendSystem.Instance.RemoveFriendInformationCallBack(OnNotifyFriendInfoChanged);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.RES_INVITE_RESULT, _OnResponseInviteResult);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_START, _OnGroupStartResult);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_EXIT, _OnExitGroupResult);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_READY, _OnGroupReadyResult);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_KICK, _OnGroupKickResult);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_INTEAM_PLAYER_INFO, _OnNotifyInTeamPlayerInfo);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.ON_LOGIC_CONNECT_SUC, _OnConnectGSSuccess);
            CorpsSystem.GetInstance().RemoveCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_EXIT_MATCH, OnNotifyGroupExitMatch);
        }

        /// <summary> 界面显示前的初始化
        /// </summary>
        private void _InitWhenShow()
        {
            // Must run before _ChooseGroupType reads PlayerNumberMode, because for a member
            // _InitPanel overwrites that mode from the invite message.
            _InitPanel();
            bool isGroupOwner = GroupInviteDataMgr.GetInstance().isOwner;
            //房主显示
            if (lbReady)
                lbReady.text = isGroupOwner ? UIHelper.getString(144) : UIHelper.getString(145);
            // The owner records its own char id as CurTeamnerId. A member keeps whatever id
            // CurTeamnerId already holds, and _InitPanel, _OnClickReady and the exit handlers read
            // that id.
            if (GroupInviteDataMgr.GetInstance().isOwner == true)
            {
                MsgInviteDataMgr.GetInstance().CurTeamnerId = UserData.GetInstance().charId;
            }
            StartCoroutine(_DelayUpdateFriendList());
            // Both coroutines run on this MonoBehaviour, so they stop if its object is deactivated
            // before they finish.
            StartCoroutine(_ChooseGroupType(CombatDataRemoteManager.GetInstance().PlayerNumberMode));
        }
        /// <summary>
        /// Plays the exit clip, waits for its length, then calls base.Hide directly, which skips
        /// the resets done in this class's Hide override.
        /// </summary>
        private IEnumerator _DelayHide()
        {
            //播放动画
            if (mAnimation != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, ExitAnimation, true);
                float waitTime = mAnimation.animation[ExitAnimation].length;
                //等动画播放完
                yield return new WaitForSeconds(waitTime);
            }
            base.Hide();
        }
        #region Update Friend List
        /// <summary> 延迟刷新好友列表
        /// 在界面打开一定时间才去更新好友的数据
        /// </summary>
        /// <returns></returns>
        private IEnumerator _DelayUpdateFriendList()
        {
            //更新合作玩家列表
            _UpdateFriendList();
            // The list is filled first; after 0.2 seconds every widget under the root is marked
            // changed so that the newly filled items redraw.
            yield return new WaitForSeconds(0.2f);
            _FreshUI();
        }
        /// <summary> Fresh UI
        /// </summary>
        private void _FreshUI()
        {
            UIWidget[] widwetList = mFriendListRoot.GetComponentsInChildren<UIWidget>();
            foreach (UIWidget w in widwetList)
            {
                //强制重绘
                w.MarkAsChanged();
            }
        }
        /// <summary> _GetCanInvitedFriendsList
        /// </summary>
        private List<FriendData> _GetCanInvitedFriendsList()
        {
            // Example: friends in states Idle, busy and Idle give a two-entry list, and the busy
            // friend's invite state is reset to Waiting.
            mCanInvitedFriendsList.Clear();
            List<FriendData> friendsList = FriendSystem.Instance.FriendList;
            int iCount = friendsList.Count;
            for (int i = 0; i < iCount; i++)
            {
                //只有空闲状态才能被邀请
                if (friendsList[i].CurrentStatus == FriendStatus.Idle)
                {
                    mCanInvitedFriendsList.Add(friendsList[i]);
                }
                else
                {
                    // A friend who is not idle loses any Inviting or Accept state, so the entry
                    // starts from Waiting once that friend is idle again.
                    ResetFriendInviteState(friendsList[i]);
                }
            }
            return mCanInvitedFriendsList;
        }
        // 重置邀请状态 for 只有Free状态的好友 可以邀请

        private void ResetFriendInviteState(FriendData friend)
        {
            if (friend == null)
            {
                return;
            }
            // Builds a fresh state record instead of editing the stored one; SetInviteFriendState
            // stores it under friend.CharID.
            GroupInviteDataMgr.InviteFriendStateInfo info = new GroupInviteDataMgr.InviteFriendStateInfo();
            info.friendId = friend.CharID;
            info.state = GroupInviteDataMgr.eInviteState.Waiting;
            GroupInviteDataMgr.GetInstance().SetInviteFriendState(info);
        }
        /// <summary> _UpdateFriendList
        /// </summary>
        private void _UpdateFriendList()
        {
            // Only the owner sees and uses the invite list. For members the root is hidden, and
            // objLeftList is left as it is.
            if (GroupInviteDataMgr.GetInstance().isOwner == true)
            {
                if (mFriendListRoot != null)
                    mFriendListRoot.gameObject.SetActive(true);
                if (objLeftList != null)
                    objLeftList.SetActive(true);
                List<FriendData> canInviteFriendList = _GetCanInvitedFriendsList();
                if (canInviteFriendList == null)
                    return;
                //控制显示
                if (mFriendListRoot == null || mGroupInviteItem == null)
                    return;
                // The childCount check below keeps the loop within the children actually present
                // under the root after PreparePrefab.
                UIHelper.PreparePrefab(mFriendListRoot, canInviteFriendList.Count, mGroupInviteItem);
                //赋初值
                for (int i = 0; i < canInviteFriendList.Count; ++i)
                {
                    FriendData friend = canInviteFriendList[i];
                    if (mFriendListRoot.childCount <= i)
                    {
                        break;
                    }
                    Transform child = mFriendListRoot.GetChild(i);
                    // Each item receives its FriendData through an UpdateItem message, and
                    // children without a receiver are skipped silently. The click handler is
                    // reassigned on every refresh.
                    child.SendMessage("UpdateItem", friend, SendMessageOptions.DontRequireReceiver);
                    UIEventListener.Get(child.gameObject).onClick = _OnClickFriendItem;
                }

                // Sent to the root's parent so that the list container can reset its scroll
                // position after the item count changes.
                mFriendListRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
            }
            else if (mFriendListRoot != null)
            {
                mFriendListRoot.gameObject.SetActive(false);
            }
        }
        #endregion
        #region Init Panel
        /// <summary> 初始化对战模式数据
        /// </summary>
        private void _InitPanel()
        {
            // The owner copies its selected group mode into MapMode. A member instead reads the
            // invite message stored for CurTeamnerId.
            if (GroupInviteDataMgr.GetInstance().isOwner == true)
            {
                CombatDataRemoteManager.GetInstance().MapMode = GroupInviteDataMgr.GetInstance().CurSelGroupMode;
            }
            else
            {
                //预读取
                int iCharId = MsgInviteDataMgr.GetInstance().CurTeamnerId;
                MsgInviteDataMgr.MsgInviteData data = MsgInviteDataMgr.GetInstance().GetDataAllFromCharId(iCharId);
                // A negative _combatType leaves the previous combat settings untouched. Otherwise
                // map mode and team mode are copied, and the player-number mode is derived from
                // the map mode.
                if (data._combatType >= 0)
                {
                    CombatDataRemoteManager.GetInstance().MapMode = data.mapMode;
                    CombatDataRemoteManager.GetInstance().TeamMode = data.teamMode;
                    CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatDataRemoteManager.GetInstance().GetCombatPlayerNumberMode(data.mapMode);
                }
            }
        }
        /// <summary> 皮肤选择
        /// </summary>
        /// <param name="playerNum"></param>
        private IEnumerator _ChooseGroupType(CombatPlayerNumberMode playerNum)
        {
            // Activates the layout object that matches the mode. For example, mode 3 shows only
            // obj3V3. A mode outside the four listed hides all four, and CurrentGroupType is not
            // reassigned.
            bool b1V1 = false;
            bool b2V2 = false;
            bool b3V3 = false;
            bool b5V5 = false;

            if (playerNum == CombatPlayerNumberMode.CPNM_PlayerNumberMode_1)
            {
                b1V1 = true;
            }
            else if (playerNum == CombatPlayerNumberMode.CPNM_PlayerNumberMode_2)
            {
                b2V2 = true;
            }
            else if (playerNum == CombatPlayerNumberMode.CPNM_PlayerNumberMode_3)
            {
                b3V3 = true;
            }
            else if (playerNum == CombatPlayerNumberMode.CPNM_PlayerNumberMode_5)
            {
                b5V5 = true;
            }
            NGUITools.SetActive(obj1V1, b1V1);
            NGUITools.SetActive(obj2V2, b2V2);
            NGUITools.SetActive(obj3V3, b3V3);
            NGUITools.SetActive(obj5V5, b5V5);
            yield return new WaitForEndOfFrame();
            //空闲时间之后获取
            if (b1V1 == true)
            {
                CurrentGroupType = obj1V1.GetComponent<GroupInviteType>();
            }
            if (b2V2 == true)
            {
                CurrentGroupType = obj2V2.GetComponent<GroupInviteType>();
            }
            if (b3V3 == true)
            {
                CurrentGroupType = obj3V3.GetComponent<GroupInviteType>();
            }
            if (b5V5 == true)
            {
                CurrentGroupType = obj5V5.GetComponent<GroupInviteType>();
            }
            _SetGroupPlayerInfo(CurrentGroupType);
        }
        /// <summary> 设置玩家信息
        /// </summary>
        private void _SetGroupPlayerInfo(GroupInviteType type)
        {
            // A member first shows the player stored as CurTeamnerId, then every queued teammate
            // id. The owner shows only the queued ids.
            if (type != null)
            {
                //查找玩家并显示状态
                type.Show();
                if (GroupInviteDataMgr.GetInstance().isOwner == false)
                {
                    type.ShowFriendsInfo(MsgInviteDataMgr.GetInstance().CurTeamnerId);
                }
                //自动填充列表
                if (mTeamerList != null)
                {
                    for (int i = 0; i < mTeamerList.Count; ++i)
                    {
                        type.ShowFriendsInfo(mTeamerList[i]);
                    }
                }
            }
        }
        #endregion
        #region CLICK
        /// <summary> 点击返回按钮
        /// </summary>
        private void _OnClickReturn(GameObject go)
        {
            // Opens a confirmation box. Only its OK callback sends REQ_EXIT_GROUP, and the panel
            // stays open until an exit notification arrives.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).
                ShowMessage(UIStringHelper.GetUIStringInfo(421), new BaseMessage.OnClickHandler(OnClickOk), null, MessageTipType.Default);
        }

        private void OnClickOk()
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQ_EXIT_GROUP, null);
        }

        /// <summary> 点击准备或开始按钮
        /// </summary>
        /// <param name="go"></param>
        private void _OnClickReady(GameObject go)
        {
            // The owner requests the match start. A member sends a ready request with the team id
            // from the invite message for CurTeamnerId, and a team id of -1 sends nothing.
            if (GroupInviteDataMgr.GetInstance().isOwner == true)
            {
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQ_GROUP_START, null);
            }
            else
            {
                int iTeamId = -1;
                MsgInviteDataMgr.MsgInviteData info = MsgInviteDataMgr.GetInstance().GetDataAllFromCharId(MsgInviteDataMgr.GetInstance().CurTeamnerId);
                iTeamId = info._teamID;
                if (iTeamId != -1)
                {
                    UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQ_GROUP_READY, iTeamId);
                }
            }
        }

        /// <summary> 点击队友列表的某个玩家
        /// </summary>
        /// <param name="go"></param>
        private void _OnClickFriendItem(GameObject go)
        {
            Debug.Log("_OnClickFriendItem");
            GroupInviteItem script = go.GetComponent<GroupInviteItem>();
            if (script != null)
            {
                // A friend whose invite was already accepted cannot be invited again. Any other
                // state becomes Inviting before the request is raised.
                GroupInviteDataMgr.InviteFriendStateInfo state = GroupInviteDataMgr.GetInstance().GetStateInfoFromCharId(script.FriendID);
                if (state.state != GroupInviteDataMgr.eInviteState.Accept)
                {
                    state.state = GroupInviteDataMgr.eInviteState.Inviting;
                    GroupInviteDataMgr.GetInstance().SetInviteFriendState(state);
                    //组队发送邀请
                    GroupModeInfo modeInfo = new GroupModeInfo();
                    modeInfo.CharID = script.FriendID;
                    modeInfo.MapMode = GroupInviteDataMgr.GetInstance().CurSelGroupMode;
                    modeInfo.TeamMode = CombatDataRemoteManager.GetInstance().TeamMode;
                    Debug.Log("modeInfo.CombatModel:" + modeInfo.MapMode);
                    UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQ_INVITE_FRIEND, modeInfo);
                    //刷新列表
                    _UpdateFriendList();
                }
            }
        }
        #endregion
        #region Notify
        /// <summary> 收到好友信息变更消息
        /// </summary>
        /// <param name="friend"></param>
        private void OnNotifyFriendInfoChanged(FriendData friend)
        {
            //更新玩家列表
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(_DelayUpdateFriendList());
            }
            //设置玩家邀请按钮的状态
            SetGroupItemState();
        }
        /// <summary> 设置玩家信息
        /// </summary>
        private void SetGroupItemState()
        {
            // Owner only: each existing item re-reads its invite result for its own FriendID.
            // Items without a GroupInviteItem component are skipped.
            if (GroupInviteDataMgr.GetInstance().isOwner == true)
            {
                if (mFriendListRoot != null)
                {
                    int childCount = mFriendListRoot.childCount;
                    for (int i = 0; i < childCount; ++i)
                    {
                        Transform child = mFriendListRoot.GetChild(i);
                        if (child != null)
                        {
                            GroupInviteItem script = child.GetComponent<GroupInviteItem>();
                            if (script != null)
                            {
                                script.OnNotifyInviteGroupResult(script.FriendID);
                            }
                        }
                    }
                }
            }
        }
        /// <summary> 组队邀请响应信息
        /// </summary>
        private void _OnResponseInviteResult(object param)
        {

            // The parameter must be a boxed int, or the cast throws. Only a value of 1 on the
            // owner's side shows a player, and that player's id comes from CurResponseFriendId,
            // not from the parameter.
            int data = (int)param;
            if (GroupInviteDataMgr.GetInstance().isOwner == true && data == 1)
            {
                if (CurrentGroupType != null)
                {
                    int iFriendId = MsgInviteDataMgr.GetInstance().CurResponseFriendId;
                    Debug.Log("friend char id -=============" + iFriendId);
                    CurrentGroupType.ShowFriendsInfo(iFriendId);
                }
            }
        }
        /// <summary> 收到组队的准备消息
        /// </summary>
        private void _OnGroupReadyResult(object param)
        {
            // Only a value of 1 marks a player ready. The player is taken from
            // CurClickReadyCharId, and the button label changes only when that player is the local
            // one.
            int data = (int)param;
            if (data == 1)
            {
                Debug.Log("click ready char id =====" + GroupInviteDataMgr.GetInstance().CurClickReadyCharId);
                int iCharId = GroupInviteDataMgr.GetInstance().CurClickReadyCharId;
                //设置玩家的准备信息
                if (CurrentGroupType != null)
                {
                    CurrentGroupType.SetPlayerState(iCharId, GroupPlayerState.Ready);
                }
                //如果点击准备是自己
                if (iCharId == UserData.GetInstance().charId && lbReady != null)
                {
                    lbReady.text = UIStringHelper.GetUIStringInfo(143);
                }
            }
        }
        /// <summary> _OnGroupKickResult
        /// </summary>
        /// <param name="param"></param>
        private void _OnGroupKickResult(object param)
        {
            Debug.Log("_OnGroupKickResult");
            // The parameter is the kicked char id. Another player is removed from the layout and
            // set back to Waiting, so that player can be invited again. A kicked local player is
            // sent to the lobby with a message, and unlike _ReturnHall this path does not clear
            // GroupInviteDataMgr.
            int data = (int)param;
            Debug.Log("kick id ===" + data + " CurrentGroupType ==" + (CurrentGroupType == null));
            if (data != UserData.GetInstance().charId)
            {
                if (CurrentGroupType != null)
                {
                    CurrentGroupType.KickPlayer(data);
                }
                GroupInviteDataMgr.InviteFriendStateInfo info = new GroupInviteDataMgr.InviteFriendStateInfo();
                info.friendId = data;
                info.state = GroupInviteDataMgr.eInviteState.Waiting;
                GroupInviteDataMgr.GetInstance().SetInviteFriendState(info);
                _UpdateFriendList();
            }
            else
            {
                GameStateManager.GetInstance().ChangeState(GameState.LOBBY_LADDER);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(3150), MessageTipType.Default);
            }
        }
        /// <summary> 收到组队信息
        /// </summary>
        private void _OnNotifyInTeamPlayerInfo(object param)
        {
            Debug.Log("_OnNotifyInTeamPlayerInfo");
            // While the object is inactive in the hierarchy, the id is queued for
            // _SetGroupPlayerInfo. Otherwise it is shown at once, or skipped if no layout has been
            // chosen yet.
            int data = (int)param;
            if (this.gameObject.activeInHierarchy == false)
            {
                iThirdFriendID = data;
                mTeamerList.Add(data);
            }
            else
            {
                if (CurrentGroupType != null)
                {
                    CurrentGroupType.ShowFriendsInfo(data);
                }
            }
        }
        /// <summary> 组队有退出行为
        /// </summary>
        private void _OnExitGroupResult(object param)
        {
            Debug.Log("_OnExitGroupResult");
            // Example: a member has char id 200 and CurTeamnerId 100. When 100 leaves, the member
            // returns to the hall and gets error 78. When some other player 300 leaves, 300 is
            // removed and reset to Waiting. For an owner, CurTeamnerId is its own id, so any other
            // leaver takes the removal branch and the owner sees message 387.
            int data = (int)param;
            if (data == UserData.GetInstance().charId)
            {
                _ReturnHall();
            }
            else
            {
                if (data == MsgInviteDataMgr.GetInstance().CurTeamnerId)
                {
                    _ReturnHall();
                }
                else
                {
                    if (CurrentGroupType != null)
                    {
                        CurrentGroupType.ExitGroup(data);
                    }
                    GroupInviteDataMgr.InviteFriendStateInfo info = new GroupInviteDataMgr.InviteFriendStateInfo();
                    info.friendId = data;
                    info.state = GroupInviteDataMgr.eInviteState.Waiting;
                    GroupInviteDataMgr.GetInstance().SetInviteFriendState(info);

                    _UpdateFriendList();
                }

                // These messages show even after _ReturnHall has run in the branch above.
                if (GroupInviteDataMgr.GetInstance().isOwner == true)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(387), MessageTipType.Default);
                }
                else if (data == MsgInviteDataMgr.GetInstance().CurTeamnerId)
                {
                    UILogicManager.GetInstance().ShowErrorMessage(78);
                }
            }
        }
        /// <summary> 退出组队匹配
        /// </summary>
        /// <param name="param"></param>
        private void OnNotifyGroupExitMatch(object param)
        {
            // Mirrors _OnExitGroupResult for the exit-match notification, so a change to one
            // handler usually belongs in both.
            Debug.Log("OnNotifyGroupExitMatch");
            int data = (int)param;
            if (data == UserData.GetInstance().charId)
            {
                _ReturnHall();
            }
            else
            {
                if (data == MsgInviteDataMgr.GetInstance().CurTeamnerId)
                {
                    _ReturnHall();
                }
                else
                {
                    if (CurrentGroupType != null)
                    {
                        CurrentGroupType.ExitGroup(data);
                    }
                    GroupInviteDataMgr.InviteFriendStateInfo info = new GroupInviteDataMgr.InviteFriendStateInfo();
                    info.friendId = data;
                    info.state = GroupInviteDataMgr.eInviteState.Waiting;
                    GroupInviteDataMgr.GetInstance().SetInviteFriendState(info);

                    _UpdateFriendList();
                }

                if (GroupInviteDataMgr.GetInstance().isOwner == true)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(387), MessageTipType.Default);
                }
                else if (data == MsgInviteDataMgr.GetInstance().CurTeamnerId)
                {
                    UILogicManager.GetInstance().ShowErrorMessage(78);
                }
            }
        }

        /// <summary>
        /// GS连上消息响应
        /// </summary>
        /// <param name="param"></param>
        private void _OnConnectGSSuccess(object param)
        {
            // If a logic-server connection succeeds while this panel is shown, the player is
            // returned to the lobby and the invite data is cleared.
            if(IsShow)
            {
                _ReturnHall();
            }
        }

        /// <summary> 军团信息变化通知
        /// </summary>
        private void OnNotifyCorpsInfoChanged(CorpsInfo corps)
        {
            // Reacts only to updates for this player's own corps, and passes CorpsSystem's stored
            // myCorpsInfo rather than the corps object it received.
            if (corps != null && corps.corpsID == CorpsSystem.GetInstance().myCorpsID)
            {
                UpdatePlayerCorpsInfo(UserData.GetInstance().charId, CorpsSystem.GetInstance().myCorpsInfo);
            }
        }

        /// <summary> 更新玩家头像信息
        /// </summary>
        /// <param name="charId"></param>
        /// <param name="corps"></param>
        private void UpdatePlayerCorpsInfo(int charId, CorpsInfo corps)
        {
            if (CurrentGroupType != null)
            {
                CurrentGroupType.UpdatePlayerCorpsInfo(charId, corps);
            }
        }
        #endregion

        /// <summary> 返回大厅
        /// </summary>
        private void _ReturnHall()
        {
            // Switches the game state first, then drops the invite messages tied to CurTeamnerId,
            // then clears the group data.
            GameStateManager.GetInstance().ChangeState(GameState.LOBBY_LADDER);
            MsgInviteDataMgr.GetInstance().RemoveMsgAllList(MsgInviteDataMgr.GetInstance().CurTeamnerId);
            GroupInviteDataMgr.GetInstance().ClearData();
        }

        /// <summary> 收到组队开始消息
        /// </summary>
        private void _OnGroupStartResult(object param)
        {
            Debug.Log("_OnGroupStartResult");
            int data = (int)param;
            // Only a value of 0 starts the group. Hide runs before IsStartGroup2v2 is set, so the
            // flag is set after Hide has cleared GroupInviteDataMgr.
            if (data == 0)
            {
                Hide();
                GroupInviteDataMgr.GetInstance().IsStartGroup2v2 = true;
                Debug.Log("CombatDataRemoteManager.GetInstance().RealCombatModel:" + CombatDataRemoteManager.GetInstance().MapMode);
                // Recomputes the player-number mode from MapMode. For example, CMM_1v1_5 gives
                // mode 3, CMM_5v5_8 gives mode 5, CMM_1VS1 gives mode 1, and any map mode not
                // listed falls through to mode 2.
                if ((CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_1v1_4) || (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_1v1_5) || (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_1v1_6))
                {
                    CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CPNM_PlayerNumberMode_3;
                }
                else if ((CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_5v5_7) || (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_5v5_8) || (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_5v5_10))
                {
                    CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CPNM_PlayerNumberMode_5;
                }
                else if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_1VS1)
                {
                    CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CPNM_PlayerNumberMode_1;
                }
                else
                {
                    CombatDataRemoteManager.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CPNM_PlayerNumberMode_2;
                }
            }
        }
        #endregion
    }
}
