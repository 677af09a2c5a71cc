/*
 * Drives the message panel, which stacks corps invites, mails, friend applications and corps
 * applications in one UITable. It shows a no-message tag when their counts add up to zero. Awake
 * reads the child objects from an XDataMessagePanel, and Initialize finds the tables and loads the
 * corps apply item prefab. After one frame, DelayInit hooks the onShow events of the three message
 * children, whose handlers copy each child's count. Corps application items are built here from
 * the corps system's list and are marked read on each Show. Hide plays the exit animation before
 * hiding the panel. Escape returns to the main city when the platform manager allows it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Helper;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 消息面板。包括邮件，好友申请等。
    /// </summary>
    public class MessagePanel : NGUIBasePanel
    {
        GameObject mCorpsInviteMsgObj;
        GameObject mMailMsgObj;
        GameObject mNoMsgWarn;
        GameObject mFriendApplyMsgObj;

        CorpsInviteMessage mCorpsInviteMsg;
        MailMessage mMailMsg;
        FriendApplyMessage mFriendApplyMsg;
        /// <summary>
        /// The per-section counts are summed by _CheckMessageCount. Each count is refreshed only by
        /// its own source, so the sum reflects the latest report from each.
        /// </summary>
        int mMailCount;
        int mFriendApplyCount;


        // 公会申请
        Transform mCorpsRoot;
        GameObject mCorpsRequestItemPrefab;

        UITable mTable;
        UITable mCorpsTable;
        int mCorpsApplyCount;


        int mCorpsInviteCount;

        private string EnterAnimation = "MsgAnimation";
        private string ExitAnimation = "MsgBackAnimation";
        private Animation mAnimation;

        #region override Function

        public override void Show()
        {
            base.Show();
            // Registers this panel for back-key handling; Hide releases it with the same instance
            // ID and name.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

            _InitWhenShow();
        }

        public override bool Hide()
        {
            // The base Hide runs only after the exit animation ends in _DelayHide, yet true is
            // returned at once.
            StartCoroutine("_DelayHide");
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            return true;
        }

        protected override void Awake()
        {
            XDataMessagePanel data = GetComponent<XDataMessagePanel>();
            if (data != null)
            {
                enabled = data.enabled;
                mFriendApplyMsgObj = data.friendApplyMsg;
                mCorpsInviteMsgObj = data.corpsInviteMsg;
                mMailMsgObj = data.mailMsg;
                mNoMsgWarn = data.noMsgTag;
            }
            base.Awake();
        }

        void Update()
        {
            // Escape acts like the return button only while the platform manager reports back-key
            // support for this instance.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    _OnClickReturn(null);
                }
            }
        }

        protected override void OnDestroy()
        {
            _RemoveListener();
            base.OnDestroy();
        }

        protected override void Initialize ()
        {
            base.Initialize();
            _InitComponet();
            _InitListener();

            // DelayInit waits until the end of the frame before it finds the child message
            // components and hooks their onShow events.
            StartCoroutine("DelayInit");		
		}
        #endregion

        private void _InitComponet()
        {
            mAnimation = animation;
            Transform thisT = transform;

            // The result of Find is used directly, so this path must exist in the panel's
            // hierarchy.
            mTable = thisT.Find("Center/ListPanel/Table").GetComponent<UITable>();

            GameObject btnReturn = thisT.Find("Right/Btn_Return").gameObject;
            if (btnReturn != null)
            {
                UIEventListener.Get(btnReturn).onClick = _OnClickReturn;
            }

            // 公会申请面板
            Transform corpsRoot = thisT.Find("Center/ListPanel/Table/Corps");
            if (corpsRoot)
            {
                mCorpsRoot = corpsRoot;
                mCorpsTable = corpsRoot.GetComponent<UITable>();
            }
            // Prefab for the corps application items that UpdateCorpsApplyList places under
            // mCorpsRoot.
            mCorpsRequestItemPrefab =  (GameObject)cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["ApplyTeamItem"], typeof(GameObject));


        }

        private void _InitListener()
        {
            // _RemoveListener removes both listeners on destroy, along with the three onShow
            // hooks.
            cybeZo.TSingleton<CorpsSystem>.GetInstance().AddApplyListChangedListener(OnNotifyCorpsApplyListChanged);
            cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.OnNotifyDealCorpsApply_Result, OnNotifyDealCorpsApplyResult);
           
        }

        private void _RemoveListener()
        {
            cybeZo.TSingleton<CorpsSystem>.GetInstance().RemoveApplyListChangedListener(OnNotifyCorpsApplyListChanged);
            cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.OnNotifyDealCorpsApply_Result, OnNotifyDealCorpsApplyResult);
            if (mCorpsInviteMsg != null)
            {
                mCorpsInviteMsg.onShow -= OnShowCorpsInviteMsg;
            }

            if (mMailMsg != null)
            {
                mMailMsg.onShow -= OnShowMailMsg;
            }

            if (mFriendApplyMsg != null)
            {
                mFriendApplyMsg.onShow -= OnShowFriendApplyMsg;
            }
        }

        private IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();
            if (mCorpsInviteMsgObj != null)
            {
                mCorpsInviteMsg = mCorpsInviteMsgObj.GetComponent<CorpsInviteMessage>();
            }
            if (mCorpsInviteMsg != null)
            {
                mCorpsInviteMsg.onShow += OnShowCorpsInviteMsg;
                // Each handler is also called once right away, so the child's current count is
                // read without waiting for its next redraw.
                OnShowCorpsInviteMsg();
            }

            if (mMailMsgObj != null)
            {
                mMailMsg = mMailMsgObj.GetComponent<MailMessage>();
            }
            if (mMailMsg != null)
            {
                mMailMsg.onShow += OnShowMailMsg;
                OnShowMailMsg();
            }

            if (mFriendApplyMsgObj != null)
            {
                mFriendApplyMsg = mFriendApplyMsgObj.GetComponent<FriendApplyMessage>();
            }
            if (mFriendApplyMsg != null)
            {
                mFriendApplyMsg.onShow += OnShowFriendApplyMsg;
                OnShowFriendApplyMsg();
            }
           
           
        }

		/// <summary>
		/// 面板打开时初始化
		/// </summary>
		void _InitWhenShow()
        {
             ShowCorpsApply();

            _CheckMessageCount(); 

            // Coroutines cannot be started on an inactive object, so the refresh is skipped then;
            // stopping first ensures only one DelayFreshUI runs at a time.
            if (gameObject.activeSelf)
            {
                StopCoroutine("DelayFreshUI");
                StartCoroutine("DelayFreshUI");
            }

        }

        void ShowCorpsApply()
        {

            IList<CorpsApplyMemberInfo> applyInfo = cybeZo.TSingleton<CorpsSystem>.GetInstance().applyList;


            mCorpsApplyCount = applyInfo.Count;

            // Items are rebuilt on every Show, so applies that went while the panel was hidden
            // leave no items behind.
            UpdateCorpsApplyList(applyInfo);

            // Applications are marked read only when there is at least one.
            if (mCorpsApplyCount > 0)
            {

                ReadCorpsApply();
            }

        }



        #region Click
        private void _OnClickReturn(GameObject go)
        {
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.MainCity);
        }
        #endregion

        #region Animation
        private IEnumerator _DelayHide()
        {
            if (mAnimation != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, ExitAnimation, true, 1f);
                // Waits the full length of the exit clip; with no Animation component the panel
                // hides at once.
                float waitTime = mAnimation.animation[ExitAnimation].length;
                yield return new WaitForSeconds(waitTime);
            }

            base.Hide();
        }

        private IEnumerator DelayFreshUI()
        {
            yield return new WaitForEndOfFrame();
            // Refreshes the UI once at the end of the frame, and again after the enter animation's
            // length when an Animation component exists.
            UIHelper.FreshUI(transform);
            if (mAnimation != null)
            {
                float waitTime = mAnimation[EnterAnimation].length;
                yield return new WaitForSeconds(waitTime);
            }
            UIHelper.FreshUI(transform);
        }
        #endregion

        #region Event

        void OnNotifyCorpsApplyListChanged()
        {
            // Changes made while the panel is hidden are ignored here; ShowCorpsApply rebuilds
            // from the current list on the next Show.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            IList<CorpsApplyMemberInfo> applyArr = cybeZo.TSingleton<CorpsSystem>.GetInstance().applyList;
            mCorpsApplyCount = applyArr.Count;
            UpdateCorpsApplyList(applyArr);

            _CheckMessageCount();
        }

        private void UpdateCorpsApplyList(IList<CorpsApplyMemberInfo> list)
        {
            int len = list.Count;
            // Items map to list entries by child index, so mCorpsRoot needs at least len children
            // after this call.
            UIHelper.PreparePrefab(mCorpsRoot, len, mCorpsRequestItemPrefab);
   
            for (int i = 0; i < len; ++i)
            {
                CorpsApplyMemberInfo info = list[i];
                Transform itemTrans = mCorpsRoot.GetChild(i);
                CorpsRequestItem item = itemTrans.GetComponent<CorpsRequestItem>();

                // A null entry leaves its item showing whatever it held before.
                if (item != null && info != null)
                {
                    Debug.Log("...................."+info.countryID);
                    item.ShowApplyItemInfo(info.charID, info.serverID, info.name, info.icon,info.headFrameID,
                        info.honor,info.countryID);



                }
            }



            if (mCorpsTable != null)
            {
                mCorpsTable.repositionNow = true;
            }

            // Same deferred table re-layout as DelayResetTable, started only while the object is
            // active.
            if (gameObject.activeSelf)
            {

                StartCoroutine("_Resposition");
               
            }
        }

        private void ReadCorpsApply()
        {
            cybeZo.TSingleton<CorpsSystem>.GetInstance().ReadApply();
        }

        void OnNotifyDealCorpsApplyResult(object param)
        {
            // The event parameter must be a boxed DealRequstType. Only Agree shows a confirmation
            // message; other results do nothing here.
            CorpsDefine.DealRequstType type = (CorpsDefine.DealRequstType)param;
            if (type == CorpsDefine.DealRequstType.Agree)
            {
                 
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true)
                    .ShowMessage(UIStringHelper.GetUIStringInfo(4152), MessageTipType.Default);
            }
        }
        #endregion

        #region Help
        void OnShowCorpsInviteMsg()
        {
            // Each onShow handler schedules a re-layout of the parent table, then copies that
            // child's count and updates the no-message tag.
            DelayResetTable();

            if (mCorpsInviteMsg != null)
            {

                mCorpsInviteCount = mCorpsInviteMsg.CheckMsgCount();
                _CheckMessageCount();
            }
        }
        void OnShowMailMsg()
        {
            DelayResetTable();

            if (mMailMsg != null)
            {
                mMailCount = mMailMsg.mailCount;
                _CheckMessageCount();
            }
        }

        void OnShowFriendApplyMsg()
        {
            DelayResetTable();
            if (mFriendApplyMsg != null)
            {
                mFriendApplyCount = mFriendApplyMsg.applyCount;
                _CheckMessageCount();
            }
        }

        public void DelayResetTable()
        {
            // Calls made while the object is inactive are dropped. Each call starts its own
            // coroutine, and each one sets the reposition flag after 0.1 seconds.
            if (gameObject.activeSelf)
            {
                StartCoroutine("_Resposition");
            }
        }

        private IEnumerator _Resposition()
        {
            yield return new WaitForSeconds(0.1f);
            if (mTable != null)
            {
                mTable.repositionNow = true;
            }
        }
        

        private void _CheckMessageCount()
        {
            // E.g. 0 mails, 2 friend applications, 0 corps applications and 1 invite give 3, which
            // hides the no-message tag.
            int cnt = mFriendApplyCount + mMailCount + mCorpsApplyCount + mCorpsInviteCount;

            // A negative sum leaves the tag in its current state.
            if (cnt < 0)
            {
                return;
            }
                
            if (cnt == 0)
            {
                NGUITools.SetActive(mNoMsgWarn, true);

            }
            else
            {
                NGUITools.SetActive(mNoMsgWarn, false);
            }
        }

        #endregion
    }
}
