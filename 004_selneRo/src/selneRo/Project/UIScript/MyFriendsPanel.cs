/*
 * Drives the friends list panel. Initialize requests friend data, loads the row prefab, wires the
 * bottom buttons, and subscribes to friend, UI logic, chat unread-count and replay callbacks;
 * RemoveListener undoes all but the replay callback on destroy. Friend lists are sorted and handed
 * to a DynamicScrollView, which builds MyFriendItem rows through OnInitItemCallback while
 * LateUpdate keeps calling DynamicLoad. Friend info or unread-count changes resort and update the
 * existing rows, while a list notification or the deletion of a visible friend rebuilds them.
 * Buttons that lead to another screen only set NextState, and for invites CurrentFriendData, then
 * raise StateChanged for subscribers to act on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.Project.Assets.Scripts.OB;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.GameLogic.GameHallLogic.Chat;

namespace selneRo.Project.UIScript
{
    public class MyFriendsPanel : NGUIBasePanel
    {
        /**
         * @brief 注释：
         * #1 ：通过ShowFriendList接口显示数据
         * #2 ：在数据动态加载过程中，触发回调函数OnInitItemCallback
         * #3 ：所有数据加载完成后，调用关闭/初始化replatch/重置scrollview
         */

        #region NEED UI SETTING

        bool mIsEdit;
        /// <summary>
        /// Set by ShowListInfo and UpdateListInfo and never cleared in this class, so after the
        /// first list is given to the view, LateUpdate calls DynamicLoad every frame.
        /// </summary>
        bool mIsUpdate;

        GameObject mMyFriendItemPrefab;
        Transform mRootTrans;
        UITable mTable;
        UIScrollView mScrollView;
        DynamicScrollView<FriendData> mDynamicSV;

        #endregion

        #region EXTEND UI VALUABLE

        /// <summary>
        /// Holds the list last taken from FriendSystem.Instance.FriendList; UpdateFriendList
        /// resorts this reference rather than fetching it again.
        /// </summary>
        List<FriendData> mFriendList;

        /// <summary>
        /// Subscribers of StateChanged read this to learn which screen was chosen; it is always
        /// assigned just before the event is raised.
        /// </summary>
        public FriendsUIState NextState { get; private set; }

        public FriendData CurrentFriendData { get; private set; }
        
        private TSimpleNotifier<int> mTotalUnreadMsgCountNotifier;

        public int deleteFriendID { get; private set; }

        public delegate void FriendsStateHandler();

        public event FriendsStateHandler StateChanged;

        #endregion

        protected override void Awake()
        {
            XDataMyFriendsPanel dataPanel = this.GetComponent<XDataMyFriendsPanel>();
            if (dataPanel != null)
            {
                base.enabled = dataPanel.enabled;
            }
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            InitShow();
        }

        /// <summary>
        /// Edit mode is switched off and pushed to every row before hiding, so the panel never
        /// reopens with rows still in edit mode.
        /// </summary>
        public override bool Hide()
        {
            mIsEdit = false;
            EditFriends(mIsEdit);
            return base.Hide();
        }

        protected override void OnDestroy()
        {
            RemoveListener();

            base.OnDestroy();
        }

        /// <summary>
        /// Once a list has been given to the dynamic view, rows are loaded into it here every
        /// frame.
        /// </summary>
        void LateUpdate()
        {
            if (mIsUpdate && mDynamicSV != null)
            {
                mDynamicSV.DynamicLoad();
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            FriendSystem.Instance.RequestNewFriendDataList();

            // The prefab must be loaded before InitComponent, which passes it to mDynamicSV.Init.
            // InitListener must run after InitComponent because it hooks mDynamicSV.OnInitLoadItem
            // only when that view exists.
            mMyFriendItemPrefab = FS.LoadUI("UIPrefab/MainInterface/Friends/MyFriendItem");

            // Init Tans
            InitComponent();

            // Init Listener
            InitListener();
        }

        void InitComponent()
        {
            Transform trans = transform;

            var tmpTrans = trans.Find("SubPanel");
            if (tmpTrans)
            {
                mScrollView = tmpTrans.GetComponent<UIScrollView>();

                // The view is created only when a SubPanel child exists; otherwise mDynamicSV
                // stays null and every list method that checks it does nothing.
                mDynamicSV = new DynamicScrollView<FriendData>();

                if (mDynamicSV != null)
                {
                    mDynamicSV.Init(mMyFriendItemPrefab, mScrollView, null);
                }
            }

            tmpTrans = trans.Find("SubPanel/Table");
            if (tmpTrans)
            {
                // mRootTrans is the parent of the row objects; EditFriends and GetMyFriendItem
                // scan its children directly.
                mRootTrans = tmpTrans;
                mTable = mRootTrans.GetComponent<UITable>();
            }

            tmpTrans = trans.Find("Bottom/Button_AddFriends");
            if (tmpTrans)
            {
                UIEventListener.Get(tmpTrans.gameObject).onClick = OnClickAddFriends;
            }

            tmpTrans = trans.Find("Bottom/Button_NearFriends");
            if (tmpTrans)
            {
                UIEventListener.Get(tmpTrans.gameObject).onClick = OnClickNearFriends;
            }

            tmpTrans = trans.Find("Bottom/Button_Edit");
            if (tmpTrans)
            {
                UIEventListener.Get(tmpTrans.gameObject).onClick = OnClickEdit;
            }
        }

        void InitListener()
        {
            FriendSystem.Instance.AddFriendInformationCallBack(OnNotifyFriendInfoChanged);

            TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.GS_DELETE_FRIEND_RESULT, OnNotifyDeleteFriendResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.GS_DELETE_FRIEND, OnNotifyDeleteFriend);

            TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.MYFRIEND_UPDATE_MYFRIENDLIST, OnNotifyGetFriendList);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.ONRECONNET_GAMESERVER, OnNotifyReconnetGS);
            
            if (mDynamicSV != null)
            {
                mDynamicSV.OnInitLoadItem += OnInitLoadItem;
            }

            // Listens to the total unread count of private friend chat so the rows can be resorted
            // when messages arrive.
            mTotalUnreadMsgCountNotifier = TSingleton<ChatSystem>.GetInstance().GetTotalUnreadMsgCount(selneRo.GameLogic.GameHallLogic.ChatSystem.ChatChannel.FRIEND_PRIVATE);
            if (mTotalUnreadMsgCountNotifier != null)
            {
                mTotalUnreadMsgCountNotifier.AddListener(OnNotifyChatUnreadCountChanged);
            }

            // This assigns the handler rather than adding it, replacing whatever callback
            // OBRecordSystem held before.
            TSingleton<OBRecordSystem>.GetInstance().m_onGetRecord = OnGetOBRecord;
         }

        void RemoveListener()
        {
            FriendSystem.Instance.RemoveFriendInformationCallBack(OnNotifyFriendInfoChanged);

            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.GS_DELETE_FRIEND_RESULT, OnNotifyDeleteFriendResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.GS_DELETE_FRIEND, OnNotifyDeleteFriend);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.MYFRIEND_UPDATE_MYFRIENDLIST, OnNotifyGetFriendList);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.ONRECONNET_GAMESERVER, OnNotifyReconnetGS);
            
            if (mDynamicSV != null)
            {
                mDynamicSV.OnInitLoadItem -= OnInitLoadItem;
            }

            if (mTotalUnreadMsgCountNotifier != null)
            {
                mTotalUnreadMsgCountNotifier.RemoveListener(OnNotifyChatUnreadCountChanged);
            }
        }

        void InitShow()
        {
            ShowFriendList();

            // The coroutine is started by its method name as a string, so that string must keep
            // matching the DelayResetScrollView method name.
            StartCoroutine("DelayResetScrollView");
        }

        void OnClickAddFriends(GameObject go)
        {
            NextState = FriendsUIState.AddFriends;
            if (StateChanged != null)
            {
                StateChanged();
            }
        }

        void OnClickNearFriends(GameObject go)
        {
            // On the China server branch, the near-friends screen opens only when location
            // services are enabled, and otherwise a message is shown. On other servers,
            // ThirdPtf.FBInvite is called and the state does not change.
            if (TSingleton<ServerInfoManager>.GetInstance().IsChina)
            {
                if (SysServer.IsLocationServicesEnabled())
                {
                    NextState = FriendsUIState.NearFriends;
                    if (StateChanged != null)
                    {
                        StateChanged();
                    }
                }
                else
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(303), MessageTipType.Default);
                }
            }
            else
            {
                ThirdPtf.FBInvite("https://fb.me/FACEBOOK_APP_LINK_ID", string.Empty);
            }
        }

        void OnClickEdit(GameObject go)
        {
            // Toggles edit mode for every row currently under the table; rows created later take
            // the mode from OnInitItemCallback.
            mIsEdit = !mIsEdit;

            EditFriends(mIsEdit);
        }

        void EditFriends(bool bEdit)
        {
            if (mRootTrans != null)
            {
                for (int i = 0, count = mRootTrans.childCount; i < count; i++)
                {
                    Transform childTrans = mRootTrans.GetChild(i);
                    if (childTrans != null)
                    {
                        MyFriendItem item = childTrans.GetComponent<MyFriendItem>();
                        if (item)
                        {
                            item.EditMyFriendItem(bEdit);
                        }
                    }
                }
            }
        }

        public void InviteBattle(FriendData data)
        {
            // CurrentFriendData is set before StateChanged is raised so the subscriber can read
            // which friend was invited.
            NextState = FriendsUIState.GroupMode;
            CurrentFriendData = data;
            if (StateChanged != null)
            {
                StateChanged();
            }
        }

        #region SHOW FRIENDLIST

        void OnInitLoadItem()
        {
            // Runs when the dynamic view reports its initial load. It lays out the table, resets
            // the scroll position, and requests friend states only when FriendSystem reports both
            // that an update is needed and that a request was already made.
            Reposition();
            ResetPosition();
            if (FriendSystem.Instance.NeedUpdate && FriendSystem.Instance.Requested)
            {
                FriendSystem.Instance.RequestFriendState();
            }
        }

        void ShowListInfo(List<FriendData> list)
        {
            if (list == null)
            {
                return;
            }
            if (mDynamicSV != null)
            {
                // InitData rebuilds the view from this list, with OnInitItemCallback filling each
                // row.
                mDynamicSV.InitData(list, OnInitItemCallback);

                mIsUpdate = true;
            }
        }

        void UpdateListInfo(List<FriendData> list)
        {
            if (mDynamicSV != null)
            {
                // Passes the resorted list to the existing view instead of rebuilding it as
                // InitData does.
                mDynamicSV.UpdateDataList(list, true);
                mIsUpdate = true;
            }
        }

        void UpdateItemData(List<FriendData> list)
        {
            if (mDynamicSV != null)
            {
                // Only rows in use are refreshed, and each is matched to its data by CharID rather
                // than by index, so a resorted list still reaches the right row. A row whose
                // friend is missing from the list keeps its old data.
                List<DynamicScrollItem> acviveItemList = mDynamicSV.itemList;
                for (int i = 0, count = acviveItemList.Count; i < count; i++)
                {
                    if (acviveItemList[i].isUsing)
                    {
                        MyFriendItem friendItem = acviveItemList[i].GetComponent<MyFriendItem>();
                        if (friendItem != null)
                        {
                            // The index is zero-padded to four digits so row names compare in
                            // index order as text; for example, index 7 gives "0007" and index 12
                            // gives "0012".
                            friendItem.name = acviveItemList[i].dataIndex.ToString("D4");
                            var friendData = list.Find((data) =>
                            {
                                return data.CharID == friendItem.MyFriendCharID;
                            });
                            if (friendData != null)
                            {
                                friendItem.UpdateMyFriendItem(friendData);
                            }
                        }
                    }
                }
            }
        }

        void OnInitItemCallback(DynamicScrollItem item, FriendData friend)
        {
            if (item != null)
            {
                item.name = item.dataIndex.ToString("D4");
                MyFriendItem friendItem = item.transform.GetComponent<MyFriendItem>();
                friendItem.UpdateMyFriendItem(friend);
                // Applies the current edit mode so newly built rows match the rows already on
                // screen.
                friendItem.EditMyFriendItem(mIsEdit);
            }
        }

        public void Reposition()
        {
            if (mTable)
            {
                mTable.Reposition();
            }
        }

        /**
        * @brief 前缀：post
        *为防止某Item自身的postition会影响排序，进行了reset处理
        */
        public void ResetPosition()
        {
            if (mScrollView)
            {
                mScrollView.ResetPosition();
            }
        }

        IEnumerator DelayResetScrollView()
        {
            yield return new WaitForSeconds(0.1f);

            Reposition();
            //为在删除、收到新消息等会造成table重排序时刷新ScrollView的滑动范围(scroll view clipping range)
            ResetPosition();
        }

        #endregion

        #region ACCEPT EVENT
        void OnNotifyGetFriendList(object param)
        {
            ShowFriendList();
        }

        void OnNotifyReconnetGS(object param)
        {
            // Ignored while the panel is inactive in the hierarchy; otherwise friend states are
            // requested again after reconnecting.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            FriendSystem.Instance.RequestFriendState();
        }

        void ShowFriendList()
        {
            mFriendList = FriendSystem.Instance.FriendList;
            // The lambda swaps its arguments, so the list ends up in descending SortFriendsList
            // order: friends with unread messages first, then lower CurrentStatus values, then
            // higher CharID.
            mFriendList.Sort((f1, f2) =>
            {
                return SortFriendsList(f2, f1);
            });
            ShowListInfo(mFriendList);
            if (mDynamicSV!=null)
            {
                mDynamicSV.ResetPosition();
            }
        }

        void OnNotifyFriendInfoChanged(FriendData friend)
        {
            UpdateFriendList();
        }

        void OnNotifyDeleteFriendResult(object param)
        {
            // Ignored while the panel is inactive. A result of 0 shows the success message and
            // refreshes mFriendList without rebuilding rows. Any other value is treated as an
            // error code, shown with ErrorManager's description, or with a generic string when no
            // entry exists.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            int result = (int)param;
            if (result == 0)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(304), MessageTipType.Default);
                mFriendList = FriendSystem.Instance.FriendList;
            }
            else
            {

                string strMsg = string.Empty;
                ErrorData data = null;
                TSingleton<ErrorManager>.GetInstance().GetData(result, out data);
                if (data != null)
                {
                    strMsg = data.ErrorDesc;
                }
                else
                {
                    strMsg = UIHelper.getString(305);
                }
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strMsg, MessageTipType.Default);
            }
        }

        void OnNotifyDeleteFriend(object param)
        {
            int deleteFriendID = (int)param;
            // The list is rebuilt from FriendSystem only when the deleted friend's row is found,
            // visible and active. Deleting a friend whose row is scrolled out of view changes
            // nothing here.
            if (deleteFriendID > 0)
            {
                MyFriendItem friend = GetMyFriendItem(deleteFriendID);
                if (friend && friend.gameObject.activeSelf)
                {
                    if (mDynamicSV != null)
                    {
                        mDynamicSV.InitData(FriendSystem.Instance.FriendList, OnInitItemCallback);
                    }

                    Reposition();
                }
            }
        }

        void OnNotifyChatUnreadCountChanged(int iCur, int iLast)
        {
            // Unread-count changes resort and update the rows only while the panel is active.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            UpdateFriendList();
        }

        void OnGetOBRecord(CRecordInfo mrecord)
        {
            // Does nothing while a match game is flagged. Otherwise OBRecordSystem is asked to
            // play the record and the outcome is reported: requestId_empty shows nothing, and
            // outcomes not listed in the switch are ignored.
            if (TSingleton<UserData>.GetInstance().IsMatchingGame)
                return;

            if (null != mrecord)
            {
                OBRecordSystem.ePlayerResult eResult = TSingleton<OBRecordSystem>.GetInstance().RequestPlayOBRecord(mrecord);
                switch (eResult)
                {
                    case OBRecordSystem.ePlayerResult.invalid_ip:
                        {
                            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4239), MessageTipType.Default);
                            break;
                        }
                    case OBRecordSystem.ePlayerResult.requestId_empty:
                        {
                            break;
                        }
                    case OBRecordSystem.ePlayerResult.success:
                        {
                            PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"], true).Show(6);
                            break;
                        }
                    case OBRecordSystem.ePlayerResult.unsupported_version:
                        {
                            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4240), MessageTipType.Default);
                            break;
                        }
                    case OBRecordSystem.ePlayerResult.finish:
                        {
                            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4241), MessageTipType.Default);
                            break;
                        }
                }
            }
        }
        #endregion

        #region OTHER
        void UpdateFriendList()
        {
            // Does nothing until ShowFriendList has stored a non-empty list, so the first display
            // always comes from ShowFriendList.
            if (mFriendList != null && mFriendList.Count > 0)
            {
                mFriendList.Sort((f1, f2) =>
                {
                    return SortFriendsList(f2, f1);
                });
                UpdateListInfo(mFriendList);
            }
        }
        /// <summary>
        /// 优先级：
        /// 1.有未读消息放在前面
        /// 2.未读消息情况相同时按在线状态排序，状态相同时按CharID排序
        /// </summary>
        int SortFriendsList(FriendData friend1, FriendData friend2)
        {
            // Only whether a friend has any unread messages matters, not how many; two friends who
            // both have unread messages are ordered by status and then ID. Trace with the caller's
            // swapped arguments: A has 2 unread and B has none, so the lambda calls
            // SortFriendsList(B, A), the second branch returns -1, and A sorts ahead of B. With no
            // unread on either side, status 1 against status 2 likewise returns -1, placing status
            // 1 first.
            if (friend1.ChatInfoMgr.CurrentUnreadMsgCount.Value > 0
                && friend2.ChatInfoMgr.CurrentUnreadMsgCount.Value == 0)
            {
                return 1;
            }
            else if (friend2.ChatInfoMgr.CurrentUnreadMsgCount.Value > 0
                && friend1.ChatInfoMgr.CurrentUnreadMsgCount.Value == 0)
            {
                return -1;
            }
            else
            {
                if (friend1.CurrentStatus < friend2.CurrentStatus)
                {
                    return 1;
                }
                else if (friend1.CurrentStatus == friend2.CurrentStatus)
                {
                    if (friend1.CharID > friend2.CharID)
                    {
                        return 1;
                    }
                    else if (friend1.CharID == friend2.CharID)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            }
        }

        MyFriendItem GetMyFriendItem(int friendId)
        {
            // Returns the first row whose MyFriendItem matches friendId and whose
            // DynamicScrollItem widget is visible, skipping hidden rows with the same ID. Returns
            // null when no row qualifies or the table root was not found.
            if (mRootTrans != null)
            {
                for (int i = 0, count = mRootTrans.childCount; i < count; i++)
                {
                    Transform itemTrans = mRootTrans.GetChild(i);
                    MyFriendItem friend = itemTrans.GetComponent<MyFriendItem>();
                    DynamicScrollItem item = itemTrans.GetComponent<DynamicScrollItem>();
                    if (friend != null && item != null && friend.MyFriendCharID == friendId && item.widget.isVisible)
                    {
                        return friend;
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
