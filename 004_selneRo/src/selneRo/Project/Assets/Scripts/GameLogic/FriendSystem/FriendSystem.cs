/*
 * Keeps the client's copy of the friend data and drives the friend messages of the hall
 * connection. The constructor hooks server replies by message ID and many UI events, several of
 * which share one handler, and Dispose unhooks exactly the same set. UI events become requests;
 * the friend list changes only when the server replies, through OnFriendList and the 6102 notify.
 * The one exception is an answered application, which leaves ApplyList at once. Pending add and
 * delete IDs are kept so a later 6102 notice can be reported to the page that asked. Panels hear
 * of changes through the notifier fields, the two callback lists and paired UI events.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;

namespace selneRo.Project.Assets.Scripts.GameLogic.FriendSystem
{
    /// <summary>
    /// Friends: the friend list the server keeps (changed only by its lists and notifies), the
    /// search results and applications, and the friend requests the social panels raise.
    /// </summary>
    public class FriendSystem : TSingleton<FriendSystem>, IDisposable
    {
        /// <summary>
        /// These IDs are used both to send requests and to route replies through HallRequest; a
        /// reply is handled only if the constructor listens for its ID. 6105 and 6107 are only
        /// sent, and their outcome comes back through the 6102 notify.
        /// </summary>
        public const int MSG_FRIEND_LIST = 6101;
        public const int MSG_FRIEND_NOTIFY = 6102;
        public const int MSG_FRIEND_STATE = 6103;
        public const int MSG_SEARCH = 6104;
        public const int MSG_ADD_FRIEND = 6105;
        public const int MSG_ANSWER_APPLY = 6106;
        public const int MSG_DELETE_FRIEND = 6107;
        public const int MSG_APPLY_LIST = 6108;
        public const int MSG_FRIEND_INFO = 6109;
        public const int MSG_EXPEND_LIMIT = 6110;

        /// <summary>
        /// Values of the type field in a 6102 notify; OnFriendNotify ignores any other value.
        /// </summary>
        public const int NOTIFY_ADD = 1;
        public const int NOTIFY_REMOVE = 2;
        public const int NOTIFY_CHANGE = 3;

        /// <summary>A player to add, accept, refuse or delete.</summary>
        public class PlayerID
        {
            /// <summary>
            /// Sent as serverID in every request; it is 0 when _ToPlayerID found no server for a
            /// bare character ID.
            /// </summary>
            public int charId;
            public int serverId;

            public PlayerID(int charId, int serverId)
            {
                this.charId = charId;
                this.serverId = serverId;
            }
        }

        public static FriendSystem Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// Filled only from server replies. OnFriendList replaces every entry with new objects, so
        /// references to old FriendData objects go stale after a reload.
        /// </summary>
        public List<FriendData> FriendList = new List<FriendData>();
        /// <summary>
        /// SearchList and ApplyList are also where _ToPlayerID finds the server ID for a bare
        /// character ID, ApplyList first.
        /// </summary>
        public List<FriendData> SearchList = new List<FriendData>();
        public List<FriendData> ApplyList = new List<FriendData>();
        /// <summary>
        /// ApplyCount follows ApplyList.Count after every change to that list; hasNewApply is set
        /// only by a growing apply list.
        /// </summary>
        public TSimpleNotifier<bool> hasNewApply = new TSimpleNotifier<bool>();
        public TSimpleNotifier<int> ApplyCount = new TSimpleNotifier<int>();
        public TSimpleNotifier<int> friendLimitNum = new TSimpleNotifier<int>();
        /// <summary>Times the friend limit was raised.</summary>
        public int expendFriendTime;
        /// <summary>The list was received at least once.</summary>
        public bool Requested;
        /// <summary>States may be out of date (set after leaving the friend panel).</summary>
        public bool NeedUpdate;

        /// <summary>
        /// Multicast delegates, each invoked only when non-null, so having no listener needs no
        /// special case.
        /// </summary>
        private UnityAction<bool> m_listUpdated;
        private UnityAction<FriendData> m_infoChanged;
        /// <summary>The players I asked to add and to delete, whose 6102 notice answers me.</summary>
        private List<int> m_adding = new List<int>();
        /// <summary>Of those, the ones added by a scanned code (the add page tells them apart).</summary>
        private List<int> m_sweepAdding = new List<int>();
        /// <summary>
        /// Character IDs whose delete was sent; an entry is removed, and the result events raised,
        /// when the 6102 remove for that ID arrives.
        /// </summary>
        private List<int> m_deleting = new List<int>();

        public FriendSystem()
        {
            // Server replies by message ID; Dispose must unlisten each one with the same handler.
            HallRequest.Listen(MSG_FRIEND_LIST, OnFriendList);
            HallRequest.Listen(MSG_FRIEND_NOTIFY, OnFriendNotify);
            HallRequest.Listen(MSG_FRIEND_STATE, OnFriendState);
            HallRequest.Listen(MSG_SEARCH, OnSearchResult);
            HallRequest.Listen(MSG_ANSWER_APPLY, OnAnswerApply);
            HallRequest.Listen(MSG_APPLY_LIST, OnApplyList);
            HallRequest.Listen(MSG_FRIEND_INFO, OnFriendInfo);
            HallRequest.Listen(MSG_EXPEND_LIMIT, OnFriendLimit);

            // Several UI events from different panels share one handler. When adding or removing
            // one here, do the same in Dispose, or that handler is still called after Dispose.
            UILogicManager ui = UILogicManager.GetInstance();
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.UI_SearchFriends, _OnUISearch);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.SearchFriend, _OnUISearch);
            ui.AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eRequestSearchFriend, _OnUISearch);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.UI_ReqAddFriends, _OnUIAddFriend);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.onUIReq_addFriend, _OnUIAddFriend);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.Friend_RequestAddFriend, _OnUIAddFriend);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.NEARFRIEND_ADDFRIEND, _OnUIAddFriend);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.UI_SweepAdd, _OnUIAddFriend);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Friend_QuickAdd, _OnUIAddFriend);
            ui.AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eRequestAddFriend, _OnUIAddFriend);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Friend_OnAcceptFriend, _OnUIAccept);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.AGREE_ADD_FRIEND, _OnUIAccept);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Friend_OnRefuseFriend, _OnUIRefuse);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.REFUSE_ADD_FRIEND, _OnUIRefuse);
            ui.AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Func_Req_Delete_Friend, _OnUIDelete);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_FRIEND_LIST, OnFriendList);
            HallRequest.Unlisten(MSG_FRIEND_NOTIFY, OnFriendNotify);
            HallRequest.Unlisten(MSG_FRIEND_STATE, OnFriendState);
            HallRequest.Unlisten(MSG_SEARCH, OnSearchResult);
            HallRequest.Unlisten(MSG_ANSWER_APPLY, OnAnswerApply);
            HallRequest.Unlisten(MSG_APPLY_LIST, OnApplyList);
            HallRequest.Unlisten(MSG_FRIEND_INFO, OnFriendInfo);
            HallRequest.Unlisten(MSG_EXPEND_LIMIT, OnFriendLimit);

            UILogicManager ui = UILogicManager.GetInstance();
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_SearchFriends, _OnUISearch);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.SearchFriend, _OnUISearch);
            ui.RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eRequestSearchFriend, _OnUISearch);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_ReqAddFriends, _OnUIAddFriend);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.onUIReq_addFriend, _OnUIAddFriend);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.Friend_RequestAddFriend, _OnUIAddFriend);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.NEARFRIEND_ADDFRIEND, _OnUIAddFriend);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_SweepAdd, _OnUIAddFriend);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Friend_QuickAdd, _OnUIAddFriend);
            ui.RemoveEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eRequestAddFriend, _OnUIAddFriend);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Friend_OnAcceptFriend, _OnUIAccept);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.AGREE_ADD_FRIEND, _OnUIAccept);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Friend_OnRefuseFriend, _OnUIRefuse);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.REFUSE_ADD_FRIEND, _OnUIRefuse);
            ui.RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Func_Req_Delete_Friend, _OnUIDelete);
            // Empties the lists but leaves the notifiers, counters and pending add and delete IDs
            // as they are.
            FriendList.Clear();
            SearchList.Clear();
            ApplyList.Clear();
        }

        #region listeners
        /// <summary>The listener is told whether friends were added (false: removed or reloaded).</summary>
        public void AddFriendListUpdatedListener(UnityAction<bool> l) { m_listUpdated += l; }
        public void RemoveFriendListUpdatedListener(UnityAction<bool> l) { m_listUpdated -= l; }
        public void AddFriendInformationCallBack(UnityAction<FriendData> l) { m_infoChanged += l; }
        public void RemoveFriendInformationCallBack(UnityAction<FriendData> l) { m_infoChanged -= l; }

        /// <summary>
        /// The listener attaches to that FriendData's own chat counter. Nothing happens for a
        /// non-friend, and after a full list reload the new object has no listener, so callers must
        /// attach again.
        /// </summary>
        public void AddFriendUnreadCountListener(int charId, UnityAction<int, int> l)
        {
            FriendData friend = GetFriendData(charId);
            if (friend != null)
                friend.ChatInfoMgr.CurrentUnreadMsgCount.AddListener(l);
        }

        /// <summary>
        /// Removes from the FriendData now in the list; after a reload that is a new object, and
        /// the listener stays on the old one.
        /// </summary>
        public void RemoveFriendUnreadCountListener(int charId, UnityAction<int, int> l)
        {
            FriendData friend = GetFriendData(charId);
            if (friend != null)
                friend.ChatInfoMgr.CurrentUnreadMsgCount.RemoveListener(l);
        }
        #endregion

        public FriendData GetFriendData(int charId)
        {
            // Linear search returning the first match, or null when the ID is not a friend.
            return FriendList.Find(f => f.CharID == charId);
        }

        #region requests
        /// <summary>
        /// The reply, 6101, replaces the whole list.
        /// </summary>
        public void RequestNewFriendDataList()
        {
            HallRequest.Send(MSG_FRIEND_LIST, HallRequest.NewBody());
        }

        public void RequestFriendState()
        {
            // Cleared when the request goes out, not when the reply arrives.
            NeedUpdate = false;
            HallRequest.Send(MSG_FRIEND_STATE, HallRequest.NewBody());
        }

        /// <summary>
        /// The 6109 reply updates only a friend already in FriendList.
        /// </summary>
        public void RequestFriendSpecificInfo(int charID, int serverID)
        {
            JsonData body = HallRequest.NewBody();
            body["charID"] = charID;
            body["serverID"] = serverID;
            HallRequest.Send(MSG_FRIEND_INFO, body);
        }

        /// <summary>
        /// costType is passed through as is; the 6110 reply changes the limit only when its result
        /// is 0.
        /// </summary>
        public void RequestExpendFriendLimit(int costType)
        {
            JsonData body = HallRequest.NewBody();
            body["costType"] = costType;
            HallRequest.Send(MSG_EXPEND_LIMIT, body);
        }

        /// <summary>Asks for the applications and marks them read.</summary>
        public void CheckApplyFriends()
        {
            // Cleared before sending; OnApplyList sets it again only if the reply holds more
            // applications than the list did.
            hasNewApply.Value = false;
            HallRequest.Send(MSG_APPLY_LIST, HallRequest.NewBody());
        }
        #endregion

        #region server answers
        /// <summary>The whole friend list.</summary>
        public void OnFriendList(JsonData data)
        {
            // Rebuilt from scratch: a friend missing from this reply is gone, even if a notify had
            // added it earlier.
            FriendList.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
                FriendList.Add(ReadFriend(new FriendData(), one));
            // The limit and expendTime are passed their current values as fallbacks, so a reply
            // without those keys keeps them.
            friendLimitNum.Value = HallRequest.GetInt(data, "limit", friendLimitNum.Value);
            expendFriendTime = HallRequest.GetInt(data, "expendTime", expendFriendTime);
            Requested = true;
            if (m_listUpdated != null)
                m_listUpdated(false);
            // the friends page redraws its list on this (MyFriendsPanel.OnNotifyGetFriendList)
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.MYFRIEND_UPDATE_MYFRIENDLIST);
            UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateFriendList);
        }

        /// <summary>A friend was added, removed or changed.</summary>
        public void OnFriendNotify(JsonData data)
        {
            int type = HallRequest.GetInt(data, "type");
            // The friend's fields may come nested under "friend" or at the top level of the
            // message; both shapes are read the same way.
            JsonData one = data.ContainsKey("friend") ? data["friend"] : data;
            int charId = HallRequest.GetInt(one, "charID");
            FriendData friend = GetFriendData(charId);
            switch (type)
            {
                case NOTIFY_ADD:
                    // An add for someone already in the list refreshes that entry in place, so the
                    // list never holds one character twice.
                    if (friend == null)
                    {
                        friend = ReadFriend(new FriendData(), one);
                        FriendList.Add(friend);
                    }
                    else
                    {
                        ReadFriend(friend, one);
                    }
                    // An accepted applicant is now a friend, so its application is dropped and the
                    // count updated.
                    ApplyList.RemoveAll(a => a.CharID == charId);
                    ApplyCount.Value = ApplyList.Count;
                    if (m_listUpdated != null)
                        m_listUpdated(true);
                    // my add is answered (the add pages show it)
                    if (m_adding.Remove(charId))
                    {
                        // Remove returns true only for an ID this client asked to add, so friends
                        // added by the other player's action raise no result events.
                        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.AddFriendResult, 0);
                        UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseAddFriend, 0);
                    }
                    // A scanned-code add sits in both m_adding and m_sweepAdding, so it raises the
                    // ordinary add results and then SweepAddResult.
                    if (m_sweepAdding.Remove(charId))
                        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SweepAddResult, 0);
                    break;
                case NOTIFY_REMOVE:
                    if (friend != null)
                    {
                        FriendList.Remove(friend);
                        if (m_listUpdated != null)
                            m_listUpdated(false);
                        // the friends page drops the row, and answers my delete
                        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.GS_DELETE_FRIEND, charId);
                    }
                    // These result events depend only on the pending delete, so they are raised
                    // even when the friend was already missing from the list.
                    if (m_deleting.Remove(charId))
                    {
                        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.GS_DELETE_FRIEND_RESULT, 0);
                        UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseDeleteFriend, 0);
                    }
                    break;
                case NOTIFY_CHANGE:
                    // A change for someone not in the list is ignored.
                    if (friend != null)
                    {
                        ReadFriend(friend, one);
                        if (m_infoChanged != null)
                            m_infoChanged(friend);
                    }
                    break;
            }
        }

        /// <summary>States of the friends (online, fighting…).</summary>
        public void OnFriendState(JsonData data)
        {
            // Rows for characters not in FriendList are skipped, so states that arrive before the
            // first list reply are lost.
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                FriendData friend = GetFriendData(HallRequest.GetInt(one, "charID"));
                if (friend == null)
                    continue;
                // status and obID fall back to the friend's current values when a row omits them,
                // and listeners are told for each friend, even if nothing changed.
                friend.CurrentStatus = (FriendStatus)HallRequest.GetInt(one, "status", (int)friend.CurrentStatus);
                friend.obID = HallRequest.GetInt(one, "obID", friend.obID);
                if (m_infoChanged != null)
                    m_infoChanged(friend);
            }
        }

        /// <summary>The players found; a search that found nobody is told by its error's text (the pages show
        /// it and keep their last result).</summary>
        public void OnSearchResult(JsonData data)
        {
            // SearchList is replaced even when the reply reports an error, so it can end up empty
            // while the pages still show their earlier rows.
            SearchList.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
                SearchList.Add(ReadFriend(new FriendData(), one));
            string error = null;
            // A result of 0 sends a null error. Otherwise the error table's text for that code is
            // sent, or UIHelper.getString(305) when the table has no entry.
            int result = HallRequest.GetInt(data, "result");
            if (result != 0)
            {
                ErrorData errorData = null;
                TSingleton<ErrorManager>.GetInstance().GetData(result, out errorData);
                error = errorData == null ? UIHelper.getString(305) : errorData.ErrorDesc;
            }
            // Both events carry the same error text.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.RefreshSearchList, error);
            UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateSearchInfo, error);
        }

        public void OnApplyList(JsonData data)
        {
            int oldCount = ApplyList.Count;
            ApplyList.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
                ApplyList.Add(ReadFriend(new FriendData(), one));
            ApplyCount.Value = ApplyList.Count;
            // Example: 2 applications before and 3 now sets hasNewApply; 3 before and 3 different
            // ones now does not, and a shrinking list never clears it.
            if (ApplyList.Count > oldCount)
                hasNewApply.Value = true;
            _RaiseApplyListPosted();
        }

        /// <summary>My answer to an application: the result (0, or the error's code) by the answer's kind.</summary>
        public void OnAnswerApply(JsonData data)
        {
            int result = HallRequest.GetInt(data, "result");
            // agree picks which pair of events carries the result; in each pair, one event is an
            // EUILogicEvent and the other a SocialEvent.
            if (HallRequest.GetBool(data, "agree"))
            {
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Message_FriendApplyAgreeResult, result);
                UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseAgree, result);
            }
            else
            {
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Message_FriendApplyRefuseResult, result);
                UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eResponseRefuse, result);
            }
        }

        /// <summary>
        /// Both events go out together, so both kinds of social panels refresh their request lists
        /// at once.
        /// </summary>
        private void _RaiseApplyListPosted()
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Message_FriendApplyListPosted);
            UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateRequestList);
        }

        public void OnFriendInfo(JsonData data)
        {
            FriendData friend = GetFriendData(HallRequest.GetInt(data, "charID"));
            // Info for someone not in the friend list is dropped, not stored.
            if (friend == null)
                return;
            ReadFriend(friend, data);
            if (m_infoChanged != null)
                m_infoChanged(friend);
        }

        public void OnFriendLimit(JsonData data)
        {
            // A failed expansion changes nothing; on success, values missing from the reply keep
            // their current ones.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            expendFriendTime = HallRequest.GetInt(data, "expendTime", expendFriendTime);
            friendLimitNum.Value = HallRequest.GetInt(data, "limit", friendLimitNum.Value);
        }
        #endregion

        #region UI requests
        private void _OnUISearch(object param)
        {
            JsonData body = HallRequest.NewBody();
            // A parameter that is not a string sends an empty name.
            body["name"] = param as string ?? string.Empty;
            HallRequest.Send(MSG_SEARCH, body);
        }

        private void _OnUIAddFriend(object param)
        {
            // Accepts a PlayerID, a scanned-code AddFriendData or a bare int; anything else sends
            // nothing.
            PlayerID id = _ToPlayerID(param);
            if (id == null)
                return;
            JsonData body = HallRequest.NewBody();
            body["charID"] = id.charId;
            body["serverID"] = id.serverId;
            HallRequest.Send(MSG_ADD_FRIEND, body);
            // Recorded after sending, so OnFriendNotify can tell this add's answer from a friend
            // added any other way.
            m_adding.Add(id.charId);
            if (param is SweepAddFriendSend.AddFriendData)
                m_sweepAdding.Add(id.charId);
        }

        private void _OnUIAccept(object param)
        {
            _AnswerApply(_ToPlayerID(param), true);
        }

        private void _OnUIRefuse(object param)
        {
            _AnswerApply(_ToPlayerID(param), false);
        }

        private void _OnUIDelete(object param)
        {
            PlayerID id = _ToPlayerID(param);
            if (id == null)
                return;
            JsonData body = HallRequest.NewBody();
            body["charID"] = id.charId;
            body["serverID"] = id.serverId;
            HallRequest.Send(MSG_DELETE_FRIEND, body);
            // Nothing is removed here; the friend leaves FriendList only when the 6102 remove
            // arrives.
            m_deleting.Add(id.charId);
        }

        /// <summary>The application leaves the list at once; the friend comes with the server's notify.</summary>
        private void _AnswerApply(PlayerID id, bool agree)
        {
            if (id == null)
                return;
            JsonData body = HallRequest.NewBody();
            body["charID"] = id.charId;
            body["serverID"] = id.serverId;
            body["agree"] = agree;
            HallRequest.Send(MSG_ANSWER_APPLY, body);
            // OnAnswerApply never touches ApplyList, so the count and the request-list panels are
            // refreshed here.
            ApplyList.RemoveAll(a => a.CharID == id.charId);
            ApplyCount.Value = ApplyList.Count;
            _RaiseApplyListPosted();
        }

        /// <summary>
        /// Returns null for a parameter it does not recognise, and every caller then sends nothing.
        /// </summary>
        private PlayerID _ToPlayerID(object param)
        {
            PlayerID id = param as PlayerID;
            if (id != null)
                return id;
            SweepAddFriendSend.AddFriendData scanned = param as SweepAddFriendSend.AddFriendData;
            // The scanned data's sumId is used as the character ID.
            if (scanned != null)
                return new PlayerID(scanned.sumId, scanned.serverId);
            // A bare int is a character ID, and its server ID comes from ApplyList, then
            // SearchList, else 0. Example: 5001 found in ApplyList with BelongServerID 3 gives
            // PlayerID(5001, 3). FriendList is not searched.
            if (param is int)
            {
                int charId = (int)param;
                FriendData apply = ApplyList.Find(a => a.CharID == charId) ?? SearchList.Find(a => a.CharID == charId);
                return new PlayerID(charId, apply == null ? 0 : apply.BelongServerID);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Every field is read with its own current value as the fallback, so a partial update such
        /// as a 6102 change or a 6109 info leaves absent fields alone. On a new FriendData, absent
        /// keys keep its initial values. It returns the same object it was given.
        /// </summary>
        public static FriendData ReadFriend(FriendData f, JsonData d)
        {
            f.CharID = HallRequest.GetInt(d, "charID", f.CharID);
            f.BelongServerID = HallRequest.GetInt(d, "serverID", f.BelongServerID);
            f.BelongServer = HallRequest.GetString(d, "serverName", f.BelongServer);
            f.FriendName = HallRequest.GetString(d, "name", f.FriendName);
            f.CharIcon = HallRequest.GetInt(d, "icon", f.CharIcon);
            f.HeadFrame = HallRequest.GetInt(d, "headFrame", f.HeadFrame);
            f.CountryID = HallRequest.GetInt(d, "country", f.CountryID);
            f.Level = HallRequest.GetInt(d, "level", f.Level);
            f.Rank = HallRequest.GetInt(d, "rank", f.Rank);
            f.HonorValue = HallRequest.GetInt(d, "honor", f.HonorValue);
            f.GodValue = HallRequest.GetInt(d, "god", f.GodValue);
            f.WinTimes = HallRequest.GetInt(d, "winTimes", f.WinTimes);
            f.TotalTimes = HallRequest.GetInt(d, "totalTimes", f.TotalTimes);
            f.ladderValue = HallRequest.GetInt(d, "ladderValue", f.ladderValue);
            f.ladderRank = HallRequest.GetInt(d, "ladderRank", f.ladderRank);
            f.ladderWinTime = HallRequest.GetInt(d, "ladderWin", f.ladderWinTime);
            f.ladderTotalTime = HallRequest.GetInt(d, "ladderTotal", f.ladderTotalTime);
            f.corpsIconID = HallRequest.GetInt(d, "corpsIconID", f.corpsIconID);
            f.corpsServerID = HallRequest.GetInt(d, "corpsServerID", f.corpsServerID);
            f.CooperateCombatCount = HallRequest.GetInt(d, "cooperate", f.CooperateCombatCount);
            f.RelationCode = HallRequest.GetInt(d, "relation", f.RelationCode);
            f.obID = HallRequest.GetInt(d, "obID", f.obID);
            f.FaceBookName = HallRequest.GetString(d, "fbName", f.FaceBookName);
            f.FaceBookIcon = HallRequest.GetString(d, "fbIcon", f.FaceBookIcon);
            f.CurrentStatus = (FriendStatus)HallRequest.GetInt(d, "status", (int)f.CurrentStatus);
            return f;
        }

        public Func<List<FaceBookFriendData>> RequestFBFriendListCallBack;
    }
}
