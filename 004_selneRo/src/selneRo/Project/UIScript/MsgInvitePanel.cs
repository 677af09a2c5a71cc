/*
 * Lists pending invites held by MsgInviteDataMgr and moves the player away when the invites run
 * out or a league match invite is accepted. Awake caches the transform, loads the row prefab,
 * wires the return button and subscribes to five UILogicManager events, which OnDestroy removes.
 * These listeners therefore stay active for the object's whole life, not only while the panel is
 * shown. Each list refresh sizes the grid to the invite count and sends every row its data with
 * SendMessage("UpdateItem"). Several handlers return to the game hall when the list has become
 * empty.
 */
using ProtoTable;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.LeagueSystem;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class MsgInvitePanel : NGUIBasePanel
    {
        /// <summary>
        /// Set before base.Awake, because _Init and the lookups in it use it.
        /// </summary>
        private Transform _transCache;
        private Transform _transMsgListRoot;
        private GameObject _prefabMsgInviteItem;
        private GameObject _objBtnReturn;

        protected override void Awake()
        {
            _transCache = this.transform;
            base.Awake();
            _Init();
        }

        public override void Show()
        {
            base.Show();
            // The return button is shown and hidden together with the panel.
            _objBtnReturn.SetActive(true);
            // The list is rebuilt on every Show so the rows match the current invite data.
            _UpdateMsgList(null);
        }

        public override bool Hide()
        {
            _objBtnReturn.SetActive(false);
            return base.Hide();
        }

        private void _Init()
        {
            _transMsgListRoot = _transCache.Find("ComPanel/MsgList/Grid");
            // Loaded once and passed to UIHelper.PreparePrefab as the template for the list rows.
            _prefabMsgInviteItem = (GameObject)FS.LoadUI("UIPrefab/MainInterface/GroupInvite/MsgInviteItem", typeof(GameObject));

            _objBtnReturn = _transCache.Find("Right/Btn_Return").gameObject;
            UIEventListener.Get(_objBtnReturn).onClick = _OnClickReturn;

            // New invites go straight to _UpdateMsgList, which refreshes the rows even while the
            // panel is inactive.
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EInvite, _UpdateMsgList);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EInviteDel, _NotifyDelInviteGroupInfo);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EInviteRsp, _NotifyResponseInviteResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EInviteError, _NotifyResponseInviteError);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ELeagueMatchInviteResult, OnNotifyDealLeagueMatchInviteResult);
            _UpdateMsgList(null);
        }

        protected override void OnDestroy()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EInvite, _UpdateMsgList);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EInviteDel, _NotifyDelInviteGroupInfo);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EInviteRsp, _NotifyResponseInviteResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EInviteError, _NotifyResponseInviteError);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.ELeagueMatchInviteResult, OnNotifyDealLeagueMatchInviteResult);
            base.OnDestroy();
        }

        //通知删除战队邀请
        void _NotifyDelInviteGroupInfo(object param)
        {
            // Ignored while the panel's object is inactive.
            if (!this.gameObject.activeSelf)
            {
                return;
            }
            _UpdateMsgList(null);
            // Goes back to the hall only when no invites are left and MsgInviteDataMgr's
            // InviteResponseAgree flag is not set.
            if (TSingleton<MsgInviteDataMgr>.GetInstance().m_listMsgInvite.Count == 0 && !TSingleton<MsgInviteDataMgr>.GetInstance().InviteResponseAgree)
            {
                _OnClickReturn(null);
            }
        }

        void _NotifyResponseInviteError(object param)
        {
            if (!this.gameObject.activeSelf)
            {
                return;
            }
            // After an error, the panel leaves only if no invites are left.
            if (TSingleton<MsgInviteDataMgr>.GetInstance().m_listMsgInvite.Count == 0)
            {
                _OnClickReturn(null);
            }
        }

        void _NotifyResponseInviteResult(object param)
        {
            // The parameter must be a boxed int. Only 0 leads on, and only while the panel is
            // active.
            int res = (int)param;
            if (res == 0 && this.gameObject.activeSelf)
            {
                // Leaves only when the stored responding friend ID equals the local player's
                // charId and no invites remain.
                if (TSingleton<MsgInviteDataMgr>.GetInstance().CurResponseFriendId == TSingleton<UserData>.GetInstance().charId 
                    && TSingleton<MsgInviteDataMgr>.GetInstance().m_listMsgInvite.Count == 0)
                {
                    _OnClickReturn(null);
                }
            }
        }

        void OnNotifyDealLeagueMatchInviteResult(object param)
        {
            // The parameter must be a MatchInviteParam; any other type makes the cast throw an
            // InvalidCastException.
            MatchInviteParam matchInviteParam = (MatchInviteParam)param;
            int matchId = matchInviteParam.matchID;
            bool isAgree = matchInviteParam.isAgreeOrRefuse;
            //如果同意并该面板是打开状态则直接跳转战队选手界面
            if (isAgree && IsShow)
            {
                // The match ID is set before the state change so the league board opens its player
                // selection for this match. A refusal, or a hidden panel, leaves everything
                // unchanged.
                TSingleton<LeagueSystem>.GetInstance().matchMgr.currentMatchID = matchId;
                TSingleton<UIJumpStateManager>.GetInstance().leagueInitPanel = LeagueUIDefine.LeaguePanelType.SelectPlayers;
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.LeagueMainBoard);
            }
        }

        void _UpdateMsgList(object param)
        {
            UnityEngine.Debug.Log("MsgInvitePanel _UpdateMsgList");

            var tMsgInviteListNum = TSingleton<MsgInviteDataMgr>.GetInstance().m_listMsgInvite.Count;
            // Makes the grid's rows match the number of invites before any row is filled.
            UIHelper.PreparePrefab(_transMsgListRoot, tMsgInviteListNum, _prefabMsgInviteItem);
            for (int i = 0; i < tMsgInviteListNum; ++i)
            {
                MsgInviteDataMgr.MsgInviteData tMsgInviteData = TSingleton<MsgInviteDataMgr>.GetInstance().GetDataFromIdx(i);
                // Entries with a team ID of -1 are not sent to their row.
                if (tMsgInviteData._teamID != -1)
                {
                    // Stops once the grid has fewer children than there are entries.
                    if (_transMsgListRoot.childCount <= i)
                    {
                        break;
                    }
                    Transform matchItem = _transMsgListRoot.GetChild(i);
                    // DontRequireReceiver means a row without an UpdateItem method is silently
                    // skipped instead of causing an error.
                    matchItem.SendMessage("UpdateItem", tMsgInviteData, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        void _OnClickReturn(GameObject go)
        {
            Debug.Log("_OnClickReturn");
            // Used by the button and by the empty-list handlers, and always changes to the game
            // hall.
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GameHall);
        }
    }
}
