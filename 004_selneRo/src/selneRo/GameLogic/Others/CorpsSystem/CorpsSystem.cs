/*
 * Client side of the corps feature. Request methods build JSON bodies, most stamped with
 * myCorpsID, and send them under their message codes. The constructor ties each answer code to a
 * handler, which reads the JSON into shared CorpsInfo objects and calls the panels' listeners or
 * raises a UI event with the result code. Every looked-up corps lives once in m_corpsMap, except
 * my own, which is always myCorpsInfo, and the lists hold those same objects. Invitations are kept
 * by the nested InviteMgr and applications by the system itself. Dispose removes the same handlers
 * and clears the caches.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.CorpsSystem
{
    /// <summary>
    /// Corps (guild) logic: sends the corps requests and keeps what the server answers (my corps,
    /// looked-up corps and their members, lists, ranks, applies and invites), telling the panels
    /// through the listeners they add.
    /// </summary>
    public class CorpsSystem : TSingleton<CorpsSystem>, IDisposable
    {
        /// <summary>
        /// Key in the server's parameter list whose value OnCorpsParam copies into minHonorLimited.
        /// </summary>
        public const string MinHonorToActiveCorps = "MinHonorToActiveCorps";

        /// <summary>
        /// Codes used both to send a request and to match its answer. 5002, 5004, 5005, 5018 and
        /// 5019 have no answer handler bound here.
        /// </summary>
        public const int MSG_CREATE_CORPS = 5001;
        public const int MSG_UPLOAD_ICON = 5002;
        public const int MSG_MODIFY_CORPS_INFO = 5003;
        public const int MSG_DISBAND_CORPS = 5004;
        public const int MSG_LEAVE_CORPS = 5005;
        public const int MSG_SEARCH_CORPS = 5006;
        public const int MSG_RECOMMEND_CORPS = 5007;
        public const int MSG_JOIN_CORPS = 5008;
        public const int MSG_MODIFY_MEMBER_STATUS = 5009;
        public const int MSG_KICK_MEMBER = 5010;
        public const int MSG_CORPS_RANK_LIST = 5011;
        public const int MSG_CORPS_BASE_INFO = 5012;
        public const int MSG_CORPS_MEMBER_LIST = 5013;
        public const int MSG_BJ_LEAGUE_CORPS_LIST = 5014;
        public const int MSG_DEAL_APPLY = 5015;
        public const int MSG_APPLY_LIST = 5016;
        public const int MSG_INVITE_LIST = 5017;
        public const int MSG_DEAL_INVITE = 5018;
        public const int MSG_INVITE_JOIN = 5019;
        public const int MSG_MY_CORPS = 5020;
        public const int MSG_MEMBER_INFO = 5021;
        public const int MSG_CORPS_PARAM = 5022;

        /// <summary>Invitations to join a corps, received and sent.</summary>
        public class InviteMgr
        {
            /// <summary>
            /// Invitations received. Each list answer replaces this list, and DealInvite trims it
            /// locally.
            /// </summary>
            public List<CorpsInviteInfo> inviteList = new List<CorpsInviteInfo>();
            /// <summary>
            /// Set when a list answer has more invitations than before; reset by ReadInvite or
            /// Clear. Panels can watch it through the notifier.
            /// </summary>
            public TSimpleNotifier<bool> hasNewInvite = new TSimpleNotifier<bool>();
            public event Action onInviteListChanged;

            private List<int> m_sendInviteList = new List<int>();

            public void RequestInviteList()
            {
                HallRequest.Send(MSG_INVITE_LIST, HallRequest.NewBody());
            }

            public void ReadInvite()
            {
                hasNewInvite.Value = false;
            }

            public bool IsInSendInviteList(int charID)
            {
                return m_sendInviteList.Contains(charID);
            }

            /// <summary>
            /// The id is recorded right after sending, before any answer, so a refused invitation
            /// still counts as sent.
            /// </summary>
            public void InviteJoinCorps(int charID, int serverID)
            {
                JsonData body = HallRequest.NewBody();
                body["charID"] = charID;
                body["serverID"] = serverID;
                HallRequest.Send(MSG_INVITE_JOIN, body);
                if (!m_sendInviteList.Contains(charID))
                    m_sendInviteList.Add(charID);
            }

            public void DealInvite(int corpsID, CorpsDefine.DealRequstType type)
            {
                JsonData body = HallRequest.NewBody();
                body["corpsID"] = corpsID;
                body["type"] = (int)type;
                HallRequest.Send(MSG_DEAL_INVITE, body);
                // Every entry from that corps is dropped locally at once, without waiting for the
                // server, and listeners hear the change immediately.
                inviteList.RemoveAll(info => info.corpsID == corpsID);
                if (onInviteListChanged != null)
                    onInviteListChanged();
            }

            /// <summary>The server's invite list (also sent when a new invite arrives).</summary>
            public void OnInviteList(JsonData data)
            {
                // Counting before clearing lets a longer list raise hasNewInvite. Going from 2
                // invitations to 3 sets it, but 3 then 3 with different corps does not.
                int oldCount = inviteList.Count;
                inviteList.Clear();
                foreach (JsonData one in HallRequest.GetList(data, "list"))
                {
                    CorpsInviteInfo info = new CorpsInviteInfo();
                    info.corpsID = HallRequest.GetInt(one, "corpsID");
                    info.corpsServerID = HallRequest.GetInt(one, "corpsServerID");
                    info.corpsIconID = HallRequest.GetInt(one, "corpsIconID");
                    info.corpsName = HallRequest.GetString(one, "corpsName");
                    info.inviterName = HallRequest.GetString(one, "inviterName");
                    inviteList.Add(info);
                }
                if (inviteList.Count > oldCount)
                    hasNewInvite.Value = true;
                if (onInviteListChanged != null)
                    onInviteListChanged();
            }

            /// <summary>
            /// Called by Dispose. Subscribers to onInviteListChanged stay attached.
            /// </summary>
            public void Clear()
            {
                inviteList.Clear();
                m_sendInviteList.Clear();
                hasNewInvite.Value = false;
            }
        }

        /// <summary>
        /// One manager for the system's lifetime; its OnInviteList is bound to MSG_INVITE_LIST in
        /// the constructor.
        /// </summary>
        public InviteMgr inviteMgr = new InviteMgr();

        public int myCorpsID;
        public int myCorpsIconID;
        /// <summary>
        /// Set by OnMyCorps, and for my own corps also by the member list answer.
        /// </summary>
        public CorpsDefine.MemberStatus myStatus;
        /// <summary>Null while I have no corps (the corps pages open the create page then).</summary>
        public CorpsInfo myCorpsInfo;
        /// <summary>
        /// The corps my pending join request went to. It is cleared whenever OnMyCorps finds me in
        /// a corps.
        /// </summary>
        public int requestJoinCorpsID;
        /// <summary>Seconds since 1970 after which a corps may be joined again.</summary>
        public long canJoinCorpsTime;
        /// <summary>
        /// Copied from the MinHonorToActiveCorps server parameter; it is 0 until parameters arrive.
        /// </summary>
        public int minHonorLimited;
        /// <summary>
        /// Starts at 5 and is replaced when the parameter answer carries "maxHonorLevel".
        /// </summary>
        public int MaxHonorLevel = 5;

        /// <summary>
        /// Shared by the recommend and the search answers, so a search replaces the recommended
        /// list.
        /// </summary>
        public List<CorpsInfo> CorpsList = new List<CorpsInfo>();
        public List<CorpsInfo> BJLeagueCorpsList = new List<CorpsInfo>();
        public List<CorpsInfo> corpsRankList = new List<CorpsInfo>();
        /// <summary>
        /// Applications to my corps. Each list answer replaces this list, and DealApply trims it.
        /// </summary>
        public List<CorpsApplyMemberInfo> applyList = new List<CorpsApplyMemberInfo>();
        /// <summary>
        /// Follows the invitation flag's rule: it is set when the list grows and reset by
        /// ReadApply.
        /// </summary>
        public TSimpleNotifier<bool> hasNewApply = new TSimpleNotifier<bool>();
        public event Action onBJLeagueCorpsListChanged;

        /// <summary>
        /// Every looked-up corps except my own, keyed by id. Entries stay until Dispose, so all
        /// lists refer to one object per corps.
        /// </summary>
        private Dictionary<int, CorpsInfo> m_corpsMap = new Dictionary<int, CorpsInfo>();
        /// <summary>
        /// Merged from each parameter answer; keys are never removed.
        /// </summary>
        private Dictionary<string, int> m_params = new Dictionary<string, int>();
        /// <summary>
        /// These defaults are kept until a parameter answer carries a non-empty "minHonorLevels".
        /// </summary>
        private int[] m_minHonorLevels = new int[] { 0, 100, 200, 300, 400 };
        /// <summary>
        /// Cost by type, with index 0 for crystal and 1 for gold. Both are 0 until the parameter
        /// answer's "createCost" replaces them.
        /// </summary>
        private int[] m_createCost = new int[] { 0, 0 };

        /// <summary>
        /// One multicast delegate per kind of change, combined by the Add and Remove methods below.
        /// A listener added twice is called twice.
        /// </summary>
        private UnityAction<CorpsInfo> m_corpsInfoChanged;
        private UnityAction<int> m_memberListChanged;
        private UnityAction<CorpsMemberInfo> m_memberInfoChanged;
        private UnityAction m_corpsListChanged;
        private UnityAction m_rankListChanged;
        private UnityAction m_applyListChanged;

        /// <summary>
        /// True only while myCorpsID is positive.
        /// </summary>
        public bool isJoinCorps
        {
            get { return myCorpsID > 0; }
        }

        public CorpsSystem()
        {
            HallRequest.Listen(MSG_MY_CORPS, OnMyCorps);
            HallRequest.Listen(MSG_CORPS_BASE_INFO, OnCorpsBaseInfo);
            HallRequest.Listen(MSG_CORPS_MEMBER_LIST, OnCorpsMemberList);
            HallRequest.Listen(MSG_MEMBER_INFO, OnMemberInfo);
            HallRequest.Listen(MSG_CREATE_CORPS, OnCreateCorps);
            HallRequest.Listen(MSG_SEARCH_CORPS, OnSearchCorps);
            HallRequest.Listen(MSG_RECOMMEND_CORPS, OnCorpsList);
            HallRequest.Listen(MSG_CORPS_RANK_LIST, OnCorpsRankList);
            HallRequest.Listen(MSG_BJ_LEAGUE_CORPS_LIST, OnBJLeagueCorpsList);
            HallRequest.Listen(MSG_APPLY_LIST, OnApplyList);
            // The nested manager's own handler receives invitation list answers directly.
            HallRequest.Listen(MSG_INVITE_LIST, inviteMgr.OnInviteList);
            HallRequest.Listen(MSG_JOIN_CORPS, OnJoinCorps);
            HallRequest.Listen(MSG_CORPS_PARAM, OnCorpsParam);
            HallRequest.Listen(MSG_MODIFY_CORPS_INFO, OnModifyCorpsInfo);
            HallRequest.Listen(MSG_MODIFY_MEMBER_STATUS, OnModifyMemberStatus);
            HallRequest.Listen(MSG_KICK_MEMBER, OnKickMember);
            HallRequest.Listen(MSG_DEAL_APPLY, OnDealApply);
        }

        /// <summary>
        /// Only the handler bindings and the caches go; my corps fields and the added listeners
        /// stay.
        /// </summary>
        public void Dispose()
        {
            HallRequest.Unlisten(MSG_MY_CORPS, OnMyCorps);
            HallRequest.Unlisten(MSG_CORPS_BASE_INFO, OnCorpsBaseInfo);
            HallRequest.Unlisten(MSG_CORPS_MEMBER_LIST, OnCorpsMemberList);
            HallRequest.Unlisten(MSG_MEMBER_INFO, OnMemberInfo);
            HallRequest.Unlisten(MSG_CREATE_CORPS, OnCreateCorps);
            HallRequest.Unlisten(MSG_SEARCH_CORPS, OnSearchCorps);
            HallRequest.Unlisten(MSG_RECOMMEND_CORPS, OnCorpsList);
            HallRequest.Unlisten(MSG_CORPS_RANK_LIST, OnCorpsRankList);
            HallRequest.Unlisten(MSG_BJ_LEAGUE_CORPS_LIST, OnBJLeagueCorpsList);
            HallRequest.Unlisten(MSG_APPLY_LIST, OnApplyList);
            HallRequest.Unlisten(MSG_INVITE_LIST, inviteMgr.OnInviteList);
            HallRequest.Unlisten(MSG_JOIN_CORPS, OnJoinCorps);
            HallRequest.Unlisten(MSG_CORPS_PARAM, OnCorpsParam);
            HallRequest.Unlisten(MSG_MODIFY_CORPS_INFO, OnModifyCorpsInfo);
            HallRequest.Unlisten(MSG_MODIFY_MEMBER_STATUS, OnModifyMemberStatus);
            HallRequest.Unlisten(MSG_KICK_MEMBER, OnKickMember);
            HallRequest.Unlisten(MSG_DEAL_APPLY, OnDealApply);
            m_corpsMap.Clear();
            CorpsList.Clear();
            BJLeagueCorpsList.Clear();
            corpsRankList.Clear();
            applyList.Clear();
            inviteMgr.Clear();
        }

        #region listeners
        /// <summary>
        /// Remove needs the same delegate that was added; removing one that was never added changes
        /// nothing.
        /// </summary>
        public void AddCorpsInfoChangedListener(UnityAction<CorpsInfo> l) { m_corpsInfoChanged += l; }
        public void RemoveCorpsInfoChangedListener(UnityAction<CorpsInfo> l) { m_corpsInfoChanged -= l; }
        public void AddCorpsMemberListChangedListener(UnityAction<int> l) { m_memberListChanged += l; }
        public void RemoveCorpsMemberListChangedListener(UnityAction<int> l) { m_memberListChanged -= l; }
        public void AddCorpsMemberInfoChangedListener(UnityAction<CorpsMemberInfo> l) { m_memberInfoChanged += l; }
        public void RemoveCorpsMemberInfoChangedListener(UnityAction<CorpsMemberInfo> l) { m_memberInfoChanged -= l; }
        public void AddCorpsListChangedListener(UnityAction l) { m_corpsListChanged += l; }
        public void RemoveCorpsListChangedListener(UnityAction l) { m_corpsListChanged -= l; }
        public void AddCorpsRankListChangedListener(UnityAction l) { m_rankListChanged += l; }
        public void RemoveCorpsRankListChangedListener(UnityAction l) { m_rankListChanged -= l; }
        public void AddApplyListChangedListener(UnityAction l) { m_applyListChanged += l; }
        public void RemoveApplyListChangedListener(UnityAction l) { m_applyListChanged -= l; }
        #endregion

        #region queries
        /// <summary>
        /// Falls back to defaultValue for keys the server never sent.
        /// </summary>
        public int GetParam(string key, int defaultValue)
        {
            int value;
            return m_params.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Returns the held array itself, not a copy, so writing to it changes what later callers
        /// see.
        /// </summary>
        public int[] GetMinHonorLevel()
        {
            return m_minHonorLevels;
        }

        /// <summary>Cost to create a corps: 0 = crystal, 1 = gold.</summary>
        public int GetCreateCorpsCost(int costType)
        {
            // A type outside the array, for example 2 with the default two entries, costs 0.
            if (costType < 0 || costType >= m_createCost.Length)
                return 0;
            return m_createCost[costType];
        }

        public CorpsInfo GetCorpsByCorpsID(int corpsID)
        {
            // My own corps always resolves to myCorpsInfo, even if the map holds another object
            // with the same id. With no corps, id 0 goes to the map.
            if (corpsID == myCorpsID && myCorpsID > 0)
                return myCorpsInfo;
            CorpsInfo info;
            return m_corpsMap.TryGetValue(corpsID, out info) ? info : null;
        }

        public CorpsMemberInfo GetCorpsMemberInfo(int corpsID, int charID)
        {
            CorpsInfo info = GetCorpsByCorpsID(corpsID);
            // Null when the corps is unknown; otherwise the corps looks up the member itself.
            return info == null ? null : info.GetMemberInfo(charID);
        }
        #endregion

        #region requests
        /// <summary>
        /// The enum and the cost type are sent as plain integers, and the result comes back through
        /// OnCreateCorps.
        /// </summary>
        public void RequestCreateCorps(string name, string desc, CorpsDefine.CorpsType type, int minHonor, int costType)
        {
            JsonData body = HallRequest.NewBody();
            body["name"] = name;
            body["desc"] = desc;
            body["type"] = (int)type;
            body["minHonor"] = minHonor;
            body["costType"] = costType;
            HallRequest.Send(MSG_CREATE_CORPS, body);
        }

        public void RequestUploadIcon(byte[] iconData)
        {
            JsonData body = HallRequest.NewBody();
            // The image bytes travel as a Base64 string inside the JSON body.
            body["icon"] = Convert.ToBase64String(iconData);
            HallRequest.Send(MSG_UPLOAD_ICON, body);
        }

        public void RequestModifyCorpsInfo(string desc, CorpsDefine.CorpsType type, int minHonor)
        {
            JsonData body = HallRequest.NewBody();
            // The target is always the corps in myCorpsID; there is no parameter for another
            // corps.
            body["corpsID"] = myCorpsID;
            body["desc"] = desc;
            body["type"] = (int)type;
            body["minHonor"] = minHonor;
            HallRequest.Send(MSG_MODIFY_CORPS_INFO, body);
        }

        public void RequestDisbandCorps()
        {
            JsonData body = HallRequest.NewBody();
            body["corpsID"] = myCorpsID;
            HallRequest.Send(MSG_DISBAND_CORPS, body);
        }

        public void RequestLeaveCorps()
        {
            JsonData body = HallRequest.NewBody();
            body["corpsID"] = myCorpsID;
            HallRequest.Send(MSG_LEAVE_CORPS, body);
        }

        public void RequestSearchCorps(string name)
        {
            JsonData body = HallRequest.NewBody();
            body["name"] = name;
            HallRequest.Send(MSG_SEARCH_CORPS, body);
        }

        public void RequestRecommendCorps()
        {
            HallRequest.Send(MSG_RECOMMEND_CORPS, HallRequest.NewBody());
        }

        public void RequestBJLeagueCorpsList(string openID)
        {
            JsonData body = HallRequest.NewBody();
            // openID is sent exactly as given.
            body["openID"] = openID;
            HallRequest.Send(MSG_BJ_LEAGUE_CORPS_LIST, body);
        }

        public void RequestJoinCorps(int corpsID)
        {
            JsonData body = HallRequest.NewBody();
            body["corpsID"] = corpsID;
            HallRequest.Send(MSG_JOIN_CORPS, body);
        }

        public void RequestModifyMemberStatus(int charID, int serverID, CorpsDefine.StatusModifyType type)
        {
            JsonData body = HallRequest.NewBody();
            body["corpsID"] = myCorpsID;
            body["charID"] = charID;
            body["serverID"] = serverID;
            // StatusModifyType goes as 0 to promote and 1 to demote.
            body["type"] = (int)type;
            HallRequest.Send(MSG_MODIFY_MEMBER_STATUS, body);
        }

        public void RequestKickMember(int charID, int serverID)
        {
            JsonData body = HallRequest.NewBody();
            body["corpsID"] = myCorpsID;
            body["charID"] = charID;
            body["serverID"] = serverID;
            HallRequest.Send(MSG_KICK_MEMBER, body);
        }

        public void RequestCorpsRankList(bool bServer)
        {
            JsonData body = HallRequest.NewBody();
            // "server" is sent as a JSON boolean.
            body["server"] = bServer;
            HallRequest.Send(MSG_CORPS_RANK_LIST, body);
        }

        public void RequestCorpsBaseInfo(int corpsID)
        {
            JsonData body = HallRequest.NewBody();
            body["corpsID"] = corpsID;
            HallRequest.Send(MSG_CORPS_BASE_INFO, body);
        }

        public void RequestCorpsMemberList(int corpsID)
        {
            JsonData body = HallRequest.NewBody();
            body["corpsID"] = corpsID;
            HallRequest.Send(MSG_CORPS_MEMBER_LIST, body);
        }

        public void DealApply(int charID, int serverID, CorpsDefine.DealRequstType type)
        {
            JsonData body = HallRequest.NewBody();
            body["corpsID"] = myCorpsID;
            body["charID"] = charID;
            body["serverID"] = serverID;
            body["type"] = (int)type;
            HallRequest.Send(MSG_DEAL_APPLY, body);
            // The application is removed locally at once, matched on both charID and serverID,
            // before the server answers. OnDealApply reports the outcome.
            applyList.RemoveAll(a => a.charID == charID && a.serverID == serverID);
            if (m_applyListChanged != null)
                m_applyListChanged();
        }

        public void ReadApply()
        {
            hasNewApply.Value = false;
        }
        #endregion

        #region server answers
        /// <summary>My corps changed: created, joined, left, disbanded, or my rank in it.</summary>
        public void OnMyCorps(JsonData data)
        {
            bool wasIn = myCorpsID > 0;
            myCorpsID = HallRequest.GetInt(data, "corpsID");
            myCorpsIconID = HallRequest.GetInt(data, "iconID");
            myStatus = (CorpsDefine.MemberStatus)HallRequest.GetInt(data, "status");
            // A missing "canJoinTime" keeps the earlier time.
            canJoinCorpsTime = HallRequest.GetLong(data, "canJoinTime", canJoinCorpsTime);
            if (myCorpsID <= 0)
            {
                // Leaving drops the object; its data is not moved into m_corpsMap.
                myCorpsInfo = null;
            }
            else
            {
                if (myCorpsInfo == null)
                    myCorpsInfo = new CorpsInfo();
                _ReadCorpsInfo(myCorpsInfo, data);
                // Being in a corps ends any pending join request.
                requestJoinCorpsID = 0;
            }
            if (m_corpsInfoChanged != null && myCorpsInfo != null)
                m_corpsInfoChanged(myCorpsInfo);
            // out of my corps: the corps pages go to the list
            if (wasIn && myCorpsID <= 0)
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.LeaveCorps_Notify, UserData.GetInstance().charId);
        }

        public void OnCorpsBaseInfo(JsonData data)
        {
            // Gives myCorpsInfo for my own corps, or creates a map entry for an unseen one. Fields
            // absent from the answer keep their values.
            CorpsInfo info = _GetOrAddCorps(HallRequest.GetInt(data, "corpsID"));
            _ReadCorpsInfo(info, data);
            // Keeps the separate icon field in step with my corps' info.
            if (info == myCorpsInfo)
                myCorpsIconID = info.iconID;
            if (m_corpsInfoChanged != null)
                m_corpsInfoChanged(info);
        }

        /// <summary>A corps' member list replaces the one kept; my own status follows it.</summary>
        public void OnCorpsMemberList(JsonData data)
        {
            int corpsID = HallRequest.GetInt(data, "corpsID");
            CorpsInfo info = _GetOrAddCorps(corpsID);
            // The list and the co-captain count are rebuilt from scratch, so a member missing from
            // the answer is gone.
            info.memberIList.Clear();
            info.cocaptainNum = 0;
            foreach (JsonData one in HallRequest.GetList(data, "members"))
            {
                CorpsMemberInfo member = _ReadMember(new CorpsMemberInfo(), one);
                if (member.status == CorpsDefine.MemberStatus.COCAPTAIN)
                    info.cocaptainNum++;
                info.memberIList.Add(member);
            }
            // memberNum follows the list and overrides any count read from a base-info answer.
            info.memberNum = info.memberIList.Count;
            if (corpsID == myCorpsID)
            {
                // With no "myCharID", the lookup uses -1; if no member matches, myStatus stays as
                // it was.
                CorpsMemberInfo me = info.GetMemberInfo(HallRequest.GetInt(data, "myCharID", -1));
                if (me != null)
                    myStatus = me.status;
            }
            if (m_memberListChanged != null)
                m_memberListChanged(corpsID);
        }

        /// <summary>One member changed (status, state, tickets); a member not yet listed is added.</summary>
        public void OnMemberInfo(JsonData data)
        {
            int corpsID = HallRequest.GetInt(data, "corpsID");
            CorpsInfo info = _GetOrAddCorps(corpsID);
            int charID = HallRequest.GetInt(data, "charID");
            CorpsMemberInfo member = info.GetMemberInfo(charID);
            // An unseen charID is added before reading so that the read fills the new entry, and
            // memberNum grows by one.
            if (member == null)
            {
                member = new CorpsMemberInfo();
                info.memberIList.Add(member);
                info.memberNum = info.memberIList.Count;
            }
            // An existing member keeps any fields absent from the answer.
            _ReadMember(member, data);
            // The co-captain count is recounted over the whole list, so a member promoted to
            // COCAPTAIN raises it by one.
            info.cocaptainNum = info.memberIList.FindAll(m => m.status == CorpsDefine.MemberStatus.COCAPTAIN).Count;
            if (m_memberInfoChanged != null)
                m_memberInfoChanged(member);
        }

        /// <summary>My create's result (0: created, my corps came by 5020 before; else an error code).</summary>
        public void OnCreateCorps(JsonData data)
        {
            // The raw result code goes to the create page.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EULE_NotifyCreateCorps, HallRequest.GetInt(data, "result"));
        }

        /// <summary>My corps' settings changed (result 0) or refused; the new settings came by 5020 before.</summary>
        public void OnModifyCorpsInfo(JsonData data)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EULE_NotifyModifyCorpsInfo, HallRequest.GetInt(data, "result"));
        }

        /// <summary>A member's rank changed (result 0) or refused; the member came by 5021 before.</summary>
        public void OnModifyMemberStatus(JsonData data)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_CORPS_MODIFY_STATUS_RESULT, HallRequest.GetInt(data, "result"));
        }

        /// <summary>A member put out (result 0) or refused; the member list came by 5013 before.</summary>
        public void OnKickMember(JsonData data)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_CORPS_KICK_STATUS_RESULT, HallRequest.GetInt(data, "result"));
        }

        /// <summary>My answer to an application taken (result 0): told with the answer's kind.</summary>
        public void OnDealApply(JsonData data)
        {
            // A refused answer raises nothing. The answer's type is cast back to a DealRequstType,
            // where 1 means Accept.
            if (HallRequest.GetInt(data, "result") == 0)
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.OnNotifyDealCorpsApply_Result, (CorpsDefine.DealRequstType)HallRequest.GetInt(data, "type"));
        }

        /// <summary>A search's corps; the corps page opens the first one found (0: none).</summary>
        public void OnSearchCorps(JsonData data)
        {
            // Fills CorpsList and fires the corps-list callbacks first, so the event below sees
            // the corps that were found.
            OnCorpsList(data);
            // For example, found ids 12 and 40 pass 12, and an empty result passes 0.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_CORPS_SEARCH_RESULT, CorpsList.Count > 0 ? CorpsList[0].corpsID : 0);
        }

        public void OnCorpsList(JsonData data)
        {
            // Both the recommend answer and the search answer land in the same list.
            _ReadCorpsList(CorpsList, data);
            if (m_corpsListChanged != null)
                m_corpsListChanged();
        }

        public void OnCorpsRankList(JsonData data)
        {
            _ReadCorpsList(corpsRankList, data);
            if (m_rankListChanged != null)
                m_rankListChanged();
        }

        public void OnBJLeagueCorpsList(JsonData data)
        {
            _ReadCorpsList(BJLeagueCorpsList, data);
            if (onBJLeagueCorpsListChanged != null)
                onBJLeagueCorpsListChanged();
        }

        public void OnApplyList(JsonData data)
        {
            // Follows the invitation growth rule: going from 1 application to 2 sets hasNewApply.
            int oldCount = applyList.Count;
            applyList.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                CorpsApplyMemberInfo apply = new CorpsApplyMemberInfo();
                apply.charID = HallRequest.GetInt(one, "charID");
                apply.serverID = HallRequest.GetInt(one, "serverID");
                apply.name = HallRequest.GetString(one, "name");
                apply.icon = HallRequest.GetInt(one, "icon");
                apply.headFrameID = HallRequest.GetInt(one, "headFrameID");
                apply.honor = HallRequest.GetInt(one, "honor");
                apply.countryID = HallRequest.GetInt(one, "country");
                applyList.Add(apply);
            }
            if (applyList.Count > oldCount)
                hasNewApply.Value = true;
            if (m_applyListChanged != null)
                m_applyListChanged();
        }

        /// <summary>The server took my join request: the corps still has to accept it, unless it took me already (5020
        /// came before).</summary>
        public void OnJoinCorps(JsonData data)
        {
            int result = HallRequest.GetInt(data, "result");
            if (result == 0 && HallRequest.GetInt(data, "corpsID") != myCorpsID)
                requestJoinCorpsID = HallRequest.GetInt(data, "corpsID");
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.E_RESULT_JOIN_CORPS, result);
        }

        public void OnCorpsParam(JsonData data)
        {
            // Parameters are merged by key, so keys missing from this answer keep their earlier
            // values.
            foreach (JsonData one in HallRequest.GetList(data, "params"))
                m_params[HallRequest.GetString(one, "key")] = HallRequest.GetInt(one, "value");
            // Without the key, the previous minHonorLimited stays.
            minHonorLimited = GetParam(MinHonorToActiveCorps, minHonorLimited);
            MaxHonorLevel = HallRequest.GetInt(data, "maxHonorLevel", MaxHonorLevel);
            List<JsonData> honors = HallRequest.GetList(data, "minHonorLevels");
            // An empty or missing list keeps the previous levels. A non-empty list replaces them
            // whole, even if it is shorter.
            if (honors.Count > 0)
                m_minHonorLevels = honors.ConvertAll(h => (int)h).ToArray();
            List<JsonData> costs = HallRequest.GetList(data, "createCost");
            // For example, [500, 20] makes GetCreateCorpsCost(1) return 20.
            if (costs.Count > 0)
                m_createCost = costs.ConvertAll(c => (int)c).ToArray();
        }
        #endregion

        private CorpsInfo _GetOrAddCorps(int corpsID)
        {
            // My own id maps to myCorpsInfo, never to the map. With no corps, id 0 is treated like
            // any other id and may create an entry.
            if (corpsID == myCorpsID && myCorpsID > 0)
                return myCorpsInfo;
            CorpsInfo info;
            // An unseen id gets a new object that holds only its id until it is read.
            if (!m_corpsMap.TryGetValue(corpsID, out info))
            {
                info = new CorpsInfo();
                info.corpsID = corpsID;
                m_corpsMap[corpsID] = info;
            }
            return info;
        }

        private void _ReadCorpsList(List<CorpsInfo> list, JsonData data)
        {
            // The list is cleared but the objects stay in m_corpsMap. A corps shown in several
            // lists is one object, updated by each answer.
            list.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                CorpsInfo info = _GetOrAddCorps(HallRequest.GetInt(one, "corpsID"));
                _ReadCorpsInfo(info, one);
                list.Add(info);
            }
        }

        private static void _ReadCorpsInfo(CorpsInfo info, JsonData d)
        {
            // Each field falls back to its current value, so a partial answer such as a list entry
            // updates only the fields it carries.
            info.corpsID = HallRequest.GetInt(d, "corpsID", info.corpsID);
            info.serverID = HallRequest.GetInt(d, "serverID", info.serverID);
            info.name = HallRequest.GetString(d, "name", info.name);
            info.BJName = HallRequest.GetString(d, "BJName", info.BJName);
            info.description = HallRequest.GetString(d, "desc", info.description);
            info.iconID = HallRequest.GetInt(d, "iconID", info.iconID);
            info.level = HallRequest.GetInt(d, "level", info.level);
            info.rank = HallRequest.GetInt(d, "rank", info.rank);
            info.teamScore = HallRequest.GetInt(d, "teamScore", info.teamScore);
            info.minHonor = HallRequest.GetInt(d, "minHonor", info.minHonor);
            info.memberNum = HallRequest.GetInt(d, "memberNum", info.memberNum);
            info.maxMemberNum = HallRequest.GetInt(d, "maxMemberNum", info.maxMemberNum);
            info.maxCocaptainNum = HallRequest.GetInt(d, "maxCocaptainNum", info.maxCocaptainNum);
            info.ticketCount = HallRequest.GetInt(d, "ticketCount", info.ticketCount);
            // The type travels as an int and is cast back to CorpsType, keeping the current type
            // when the key is absent.
            info.type = (CorpsDefine.CorpsType)HallRequest.GetInt(d, "type", (int)info.type);
            info.publisheLeagueEndTime = HallRequest.GetLong(d, "publishLeagueEndTime", info.publisheLeagueEndTime);
        }

        /// <summary>
        /// Returns m so that OnCorpsMemberList can read and add a member in one expression.
        /// </summary>
        private static CorpsMemberInfo _ReadMember(CorpsMemberInfo m, JsonData d)
        {
            m.charID = HallRequest.GetInt(d, "charID", m.charID);
            m.serverID = HallRequest.GetInt(d, "serverID", m.serverID);
            m.name = HallRequest.GetString(d, "name", m.name);
            m.icon = HallRequest.GetInt(d, "icon", m.icon);
            m.headFrameID = HallRequest.GetInt(d, "headFrameID", m.headFrameID);
            m.honor = HallRequest.GetInt(d, "honor", m.honor);
            m.country = HallRequest.GetInt(d, "country", m.country);
            m.state = (CorpsDefine.MemberState)HallRequest.GetInt(d, "state", (int)m.state);
            m.status = (CorpsDefine.MemberStatus)HallRequest.GetInt(d, "status", (int)m.status);
            // The ticket list is replaced only when the answer carries a non-empty one.
            List<JsonData> tickets = HallRequest.GetList(d, "tickets");
            if (tickets.Count > 0)
                m.ticketList = tickets.ConvertAll(t => (int)t);
            return m;
        }
    }
}
