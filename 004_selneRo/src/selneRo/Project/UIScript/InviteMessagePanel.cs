/*
 * Shows or hides a group-invite notice in the top-left corner, and opens the friend panel when the
 * notice is clicked. Update runs each frame. The notice is shown and timed-out invites are dropped
 * while invites are queued and the game is not connecting the world socket, not showing the
 * match-wait panel, and not in a matching or line-switch state; otherwise the notice is hidden.
 * The NOTIFY_HAS_INVITE_GROUP_INFO event can show the notice between frames, and its listener is
 * removed in OnDestroy. The first time the notice is shown, friend data and, if needed, the user's
 * corps data are requested.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class InviteMessagePanel : NGUIBasePanel
    {
        GameObject objMessage = null;

        /// <summary>
        /// Set after the first show, so the friend and corps requests go out once per panel
        /// instance.
        /// </summary>
        bool bReqFriendData = false;


        protected override void Awake()
        {
            XDataInviteMessagePanel data = this.GetComponent<XDataInviteMessagePanel>();

            if (data != null)
            {
                this.enabled = data.enabled;
                objMessage = data.Message;
            }

            _Init();

            base.Awake();
        }

        public override void Show()
        {
            base.Show();	
        }

        protected override void OnDestroy()
        {
            _RemoveListener();
            base.OnDestroy();
        }

        void Update()
        {
            if (TSingleton<MsgInviteDataMgr>.GetInstance().m_listMsgInvite.Count > 0 && TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.GS_WORLDSOCKET_CONNECTING)
            {
                // Invites are held back while the match-wait panel exists and is showing.
                if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MatchWaitPanel>() == null || !PlayerUIManager.UIManager.Instance.GetPanel<MatchWaitPanel>(UIPrefabManager.UIDefine["MatchWaitPrefab"], true).IsShowing)
                {
                    if (TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.GS_MATCHING && 
                        TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.GS_SWITCH_30VS30_LINE && 
                        TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.GS_3V3_MATCHING)
                    {
                        ShowInviteMessage(true);

                        // Runs only on frames where the notice is shown, so timed-out invites are
                        // dropped only then.
                        TSingleton<MsgInviteDataMgr>.GetInstance().ClearOutTimeInfo();
                        // Returns so the hide call below doesn't undo the show.
                        return;
                    }
                }
            }
            // Reached whenever any condition fails, including an empty invite list, so the notice
            // is hidden on each such frame.
            ShowInviteMessage(false);
        }

        void _Init()
        {
            _InitComponent();
            _InitListener();
        }
        void _InitComponent()
        {
            Transform trans = this.transform;
            // The flag object under TopLeft/Message is the click target for the notice.
            GameObject btnMessage = trans.Find("TopLeft/Message/Flag").gameObject;

            if (btnMessage != null)
            {
                UIEventListener.Get(btnMessage).onClick = _OnClickInviteMsg;
            }
        }

        void _InitListener()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_HAS_INVITE_GROUP_INFO, _OnNotifyInviteGroupInfo);
        }

        void _RemoveListener()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_HAS_INVITE_GROUP_INFO, _OnNotifyInviteGroupInfo);
        }

        void _OnNotifyInviteGroupInfo(System.Object param)
        {
            // Uses the same checks as Update except for the invite count and the line-switch
            // state; the next Update rechecks all of them and may hide the notice again.
            if (TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.GS_WORLDSOCKET_CONNECTING)
            {
                if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MatchWaitPanel>() == null || !PlayerUIManager.UIManager.Instance.GetPanel<MatchWaitPanel>(UIPrefabManager.UIDefine["MatchWaitPrefab"], true).IsShowing)
                {
                    if (TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.GS_MATCHING && 
                        TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.GS_3V3_MATCHING)
                    {
                        ShowInviteMessage(true);
                    }
                }
            }
        }

        void _InitWhenShow()
        {
            NGUITools.SetActive(objMessage, true);
        }

        void ShowInviteMessage(bool isShow)
        {
            NGUITools.SetActive(objMessage, isShow);

            if (!bReqFriendData)
            {
                if (isShow)
                {
                    FriendSystem.Instance.RequestNewFriendDataList();

                    // Corps base info and member list are requested only when the user has a corps
                    // ID but no corps info loaded yet.
                    if (TSingleton<CorpsSystem>.GetInstance().myCorpsID > 0)
                    {
                        CorpsInfo corps = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
                        if (corps == null)
                        {
                            TSingleton<CorpsSystem>.GetInstance().RequestCorpsBaseInfo(TSingleton<CorpsSystem>.GetInstance().myCorpsID);
                            TSingleton<CorpsSystem>.GetInstance().RequestCorpsMemberList(TSingleton<CorpsSystem>.GetInstance().myCorpsID);
                        }
                    }
                    bReqFriendData = true;
                }
            }
        }

        void _OnClickInviteMsg(GameObject go)
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_FRIENDPANEL);
        }
    }
}
