/*
 * A list row for one pending team or match invite. Awake finds the row's child widgets, wires the
 * Agree and Reject buttons and registers a static handler for in-team notifications. UpdateItem
 * copies one MsgInviteData into fields and fills the name, honor title, flag, avatar and invite
 * label, taking server and country from the friend list or corps roster. A click sends the answer
 * by one of three routes, chosen by combat mode and team mode: a UI response event, the league
 * match manager, or a room join. It then removes the invite from MsgInviteDataMgr. The static
 * member list is cleared by OnEnable and filled by the notification handler, and only
 * RomveListener unregisters that handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using cybeZo;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.UIDataManager;

namespace selneRo.Project.UIScript
{
    public class MsgInviteItem : MonoBehaviour
    {
        // Transform;
        private Transform _transCache;

        // Texture;
        private UITexture _texIcon;
        private UITexture _texHeadFrame;

        // Label;
        private UILabel _lbName;
        private UILabel _lbHonor;     //荣誉
        private UILabel _lbInviteType;

        private UISprite _CountryIcon;

        /// <summary>
        /// Both the team ID in an invite response and the room ID passed to RequestJoinRoom.
        /// </summary>
        private int _teamID;
        /// <summary>
        /// Character ID of the inviter. It is the key for friend and corps lookups and for removing
        /// the invite message.
        /// </summary>
        private int _teamnerID;
        /// <summary>
        /// Icon number. It becomes a string for the cache lookup and "&lt;n&gt;.jpg" for the
        /// download.
        /// </summary>
        private int _teamnerIcon;
        /// <summary>
        /// Set only when a friend or corps entry matches the inviter. Otherwise it keeps the value
        /// from the previous UpdateItem call, starting at 0.
        /// </summary>
        private int _serverId;

        /// <summary>
        /// Cast from data._combatType in UpdateItem. Decides whether a click takes the room-join
        /// route or the response/league route.
        /// </summary>
        private RemoteCombatMode _inviteCombatType;

        /// <summary>
        /// The click handlers read teamMode and _combatType from here, so UpdateItem must have run
        /// before either button can act correctly.
        /// </summary>
        private MsgInviteDataMgr.MsgInviteData mData;
        //密码string
        private string _curRoomPassword;
        //是否组了人
        public static List<int> mTempMatchMemberIDList = new List<int>();

        #region Unity CallBack

        private void Awake()
        {
            print(@"===============================================");
            // Runs once per component, so the button handlers and the event listener are wired
            // before any data is bound.
            _Init();
        }

        #endregion

        #region Init UI item
        /// <summary>
        /// Paths are relative to the row prefab. Transform.Find returns null for a missing child,
        /// so every child read here except Node/Icon_Country must exist or GetComponent throws.
        /// </summary>
        private void _Init()
        {
            _transCache = transform;

            Debug.Log("msg invite item init" + (_transCache.Find("Node/Btn_Agree").gameObject == null));

            _texHeadFrame = _transCache.Find("Node/Texture_Icon/HeadFrame").GetComponent<UITexture>();
            _texIcon = _transCache.Find("Node/Texture_Icon").GetComponent<UITexture>();
            _lbName = _transCache.Find("Node/Label_Name").GetComponent<UILabel>();
            _lbHonor = _transCache.Find("Node/Label_Level").GetComponent<UILabel>();
            _lbInviteType = _transCache.Find("Node/Label_Invite").GetComponent<UILabel>();
            // The country icon is optional. Without it _CountryIcon stays null and that null is
            // later passed to SetCountryFlag.
            Transform tsf = _transCache.FindChild("Node/Icon_Country");
            if (tsf)
            {
                _CountryIcon = tsf.GetComponent<UISprite>();
            }

            // Assigning onClick replaces any handler already on the listener, so re-running _Init
            // does not stack clicks.
            UIEventListener.Get(_transCache.Find("Node/Btn_Agree").gameObject).onClick = _OnClickEnsure;
            UIEventListener.Get(_transCache.Find("Node/Btn_Reject").gameObject).onClick = _OnClickReject;

            // The handler is static and is added on every Awake. Nothing in this class removes it
            // except the static RomveListener.
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_SC_RESP_PlayerInfoAck_NotifyInTeam, _OnNotifyInTeamPlayerInfo);
        }

        /// <summary>
        /// Accept path. Non-friend invites are dropped unless they come from a corps or a Stage
        /// team mode. Otherwise the panel is hidden and the acceptance is sent. The invite message
        /// is removed at the end.
        /// </summary>
        private void _OnClickEnsure(GameObject go)
        {
            Debug.Log("_OnClickEnsure");

            // Example: a non-friend invite with teamMode Personal is discarded here without any
            // response, and InviteResponseAgree is left untouched. The same invite with teamMode
            // Corps or Stage1 continues.
            if (FriendSystem.Instance.FriendList.Find(x => x.CharID == _teamnerID) == null && mData.teamMode != CombatTeamMode.Corps && mData.teamMode < CombatTeamMode.Stage1)
            {
                TSingleton<MsgInviteDataMgr>.GetInstance().RemoveMsg(_teamnerID);
                PlayerUIManager.UIManager.Instance.GetPanel<GroupInvitePanel>(UIPrefabManager.UIDefine["GroupInvitePrefab"]).Hide();
                return;
            }
            // Set only on the accept path, and before the response is raised, so anything reacting
            // to the response can read which inviter was accepted.
            TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId = _teamnerID;
            PlayerUIManager.UIManager.Instance.GetPanel<GroupInvitePanel>(UIPrefabManager.UIDefine["GroupInvitePrefab"]).Hide();

            // This mode list and the one in _OnClickReject must stay in step. Both include
            // Match5v5_24h, so rejecting a Match5v5_24h invite sends no decline response,
            // while accepting it joins the room.
            if (_inviteCombatType != RemoteCombatMode.Match1v1_24h && _inviteCombatType != RemoteCombatMode.Match2v2_24h &&
                _inviteCombatType != RemoteCombatMode.Match3v3_24h && _inviteCombatType != RemoteCombatMode.Match3v3 &&
                _inviteCombatType != RemoteCombatMode.CampBattle && _inviteCombatType != RemoteCombatMode.Match5v5 && _inviteCombatType != RemoteCombatMode.Match5v5_24h)
            {
                //非天梯
                if (mData.teamMode < CombatTeamMode.Stage1)
                {
                    // isAgree 1 marks acceptance. The reject path builds the same struct with 0.
                    RequestResponseInviteSend.ResponseInviteData responseInviteData = default(RequestResponseInviteSend.ResponseInviteData);
                    responseInviteData.teamId = _teamID;
                    responseInviteData.isAgree = 1;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_RequestResponseInvite, responseInviteData);
                }
                else
                {
                    // Team modes at or above Stage1 are answered through the league match manager.
                    // It is passed the raw _combatType from the data, not the cast field.
                    var _battleType = mData._combatType;
                    TSingleton<LeagueSystem>.GetInstance().matchMgr.DealInviteMatch(_battleType, true);
                }
            }
            else
            {
                // The arguments -1 and 2 are passed through as given. A positive result blocks the
                // join and is shown in string 1023. For example, 3 yields that message formatted
                // with 3 and no room request. A result of zero or less joins the room using the
                // team ID and the stored password.
                int leftTimes = TSingleton<UILuaManager>.GetInstance().BattleTimesForUnLockMode(-1, 2, TSingleton<UserData>.GetInstance().charBattleTimes);
                if (leftTimes > 0)
                {
                    string str = UIStringHelper.GetUIStringInfo(1023);
                    str = string.Format(str, leftTimes);
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(str, MessageTipType.Long);
                }
                else
                {
                    TSingleton<RoomSystem>.GetInstance().RequestJoinRoom(_teamID, _curRoomPassword);
                }
            }
            // Runs on every accept path, including a join blocked by leftTimes. The invite is
            // consumed either way.
            TSingleton<MsgInviteDataMgr>.GetInstance().InviteResponseAgree = true;
            TSingleton<MsgInviteDataMgr>.GetInstance().RemoveMsg(_teamnerID);
        }

        /// <summary>
        /// Reject path. Unlike accept, a non-friend inviter is dismissed with no response whatever
        /// the team mode, so Corps and Stage invites from non-friends are also dropped silently.
        /// </summary>
        private void _OnClickReject(GameObject go)
        {
            Debug.Log("_OnClickReject");
            if (FriendSystem.Instance.FriendList.Find(x => x.CharID == _teamnerID) == null)
            {
                TSingleton<MsgInviteDataMgr>.GetInstance().RemoveMsg(_teamnerID);
                PlayerUIManager.UIManager.Instance.GetPanel<GroupInvitePanel>(UIPrefabManager.UIDefine["GroupInvitePrefab"]).Hide();
                return;
            }

            if (_inviteCombatType != RemoteCombatMode.Match1v1_24h && _inviteCombatType != RemoteCombatMode.Match2v2_24h &&
                _inviteCombatType != RemoteCombatMode.Match3v3_24h && _inviteCombatType != RemoteCombatMode.Match3v3 &&
                _inviteCombatType != RemoteCombatMode.CampBattle && _inviteCombatType != RemoteCombatMode.Match5v5 && _inviteCombatType != RemoteCombatMode.Match5v5_24h)
            {
                // Same split as accept: Stage1 and above go to DealInviteMatch with false, lower
                // modes send isAgree 0.
                if (mData.teamMode < CombatTeamMode.Stage1)
                {
                    RequestResponseInviteSend.ResponseInviteData responseInviteData = default(RequestResponseInviteSend.ResponseInviteData);
                    responseInviteData.teamId = _teamID;
                    responseInviteData.isAgree = 0;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_RequestResponseInvite, responseInviteData);
                }
                else
                {
                    var _battleType = mData._combatType;
                    TSingleton<LeagueSystem>.GetInstance().matchMgr.DealInviteMatch(_battleType, false);
                }
            }

            TSingleton<MsgInviteDataMgr>.GetInstance().InviteResponseAgree = false;
            TSingleton<MsgInviteDataMgr>.GetInstance().RemoveMsg(_teamnerID);
            // Reject also clears the inviter from the full list. Accept only calls RemoveMsg.
            TSingleton<MsgInviteDataMgr>.GetInstance().RemoveMsgAllList(_teamnerID);
        }

        #endregion

        /// <summary>
        /// Binds one invite to the row. It copies the IDs, resolves the inviter's server and
        /// country, loads the avatar or requests it, and fills the labels.
        /// </summary>
        private void UpdateItem(MsgInviteDataMgr.MsgInviteData data)
        {
            this.mData = data;

            _teamID = data._teamID;
            _teamnerID = data._teamnerId;
            _teamnerIcon = data._teamnerIcon;
            _inviteCombatType = (RemoteCombatMode)data._combatType;
            _curRoomPassword = data._roomPassword;

            var _friendLists = FriendSystem.Instance.FriendList;
            int len;
            int country = 0;
            // The loop never breaks, so the last matching entry wins. With no match, country stays
            // 0 and _serverId keeps its earlier value.
            for (len = 0; len < _friendLists.Count; len++)
            {
                if (_friendLists[len].CharID == _teamnerID)
                {
                    _serverId = _friendLists[len].BelongServerID;
                    country = _friendLists[len].CountryID;
                }
            }

            // For corps invites, a matching roster entry overrides the country and server found in
            // the friend list. Null roster entries are skipped.
            if (data.teamMode == CombatTeamMode.Corps)
            {
                CorpsInfo corpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
                IList<CorpsMemberInfo> _corpsMembers = corpsInfo.memberIList;
                for (int index = 0; index < _corpsMembers.Count; index++)
                {
                    if (_corpsMembers[index] != null)
                    {
                        if (_corpsMembers[index] != null)
                        {
                            if (_corpsMembers[index].charID == _teamnerID)
                            {
                                country = _corpsMembers[index].country;
                                _serverId = _corpsMembers[index].serverID;
                            }
                        }
                    }
                }
            }
            // Called even when no entry matched, with country 0 and possibly a null sprite.
            CountryFlag.SetCountryFlag(_CountryIcon, country);
            if (_texIcon != null)
            {
                // Looks in the summoner icon cache first. On a miss it requests "<icon>.jpg" from
                // the inviter's server, and _OnHttpDownloadComplete re-reads the cache.
                int _serverID = _serverId;
                Texture2D iconTexture = PlayerUIManager.UIManager.Instance.GetSummonerIcon(_serverID, _teamnerIcon.ToString());
                if (null != iconTexture)
                {
                    _texIcon.mainTexture = iconTexture;
                }
                else
                {
                    TSingleton<RemoteScript.SummonerIconMgr>.GetInstance().requestGetSummonerIcon(_serverID, _teamnerIcon + ".jpg", _OnHttpDownloadComplete);
                }
            }
            // UITexture is a Unity object, so this test also fails for a destroyed component as
            // well as a missing one.
            if (_texHeadFrame)
            {
                _texHeadFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(data._teamnerHeadFrame);
            }

            _lbName.text = data._teamnerName;
            // The title is written only when a level entry exists for the honor value. Otherwise a
            // reused row keeps its previous text.
            PlayerHonorData honorData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(data._honor);
            if (honorData != null)
            {
                _lbHonor.text = honorData.Title;
            }
            if (_lbInviteType != null)
            {
                _lbInviteType.text = _GetInviteType(data.mapMode, data.teamMode);
            }
        }

        /// <summary>
        /// Maps a remote combat mode to a UI string ID. Several modes share an ID, and an unmatched
        /// mode returns an empty string.
        /// </summary>
        private string _GetInviteType(RemoteCombatMode combatType)
        {
            string str = string.Empty;
            if (combatType == RemoteCombatMode.Gold)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(12));
            }
            else if (combatType == RemoteCombatMode.Match1v1)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(14));
            }
            else if (combatType == RemoteCombatMode.Match2v2)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(15));
            }
            else if (combatType == RemoteCombatMode.AdvanceSet)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(11));
            }
            else if (combatType == RemoteCombatMode.Match1v1_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1041));
            }
            else if (combatType == RemoteCombatMode.Match2v2_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1041));
            }
            else if (combatType == RemoteCombatMode.Match3v3_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1042));
            }
            else if (combatType == RemoteCombatMode.CareerByedge)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1026));
            }
            else if (combatType == RemoteCombatMode.CampBattle)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(602));
            }
            else if (combatType == RemoteCombatMode.PvpLeTiao)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(602));
            }
            else if (combatType == RemoteCombatMode.LeagueMatch)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1026));
            }
            else if (combatType == RemoteCombatMode.LeagueMatchForFriend)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(602));
            }
            Debug.Log(str);
            return str;
        }
        /// <summary>
        /// The first matching pair wins. Example: CareerPVE with Stage2 yields string 1029. A pair
        /// not listed returns string.Empty, which leaves the invite label blank.
        /// </summary>
        private string _GetInviteType(CombatMapMode mapMode, CombatTeamMode teamMode)
        {
            string str = string.Empty;
            if (mapMode == CombatMapMode.DailyPVE && teamMode == CombatTeamMode.Personal)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(12));
            }
            else if (mapMode == CombatMapMode.GoldPVP && teamMode == CombatTeamMode.Personal)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(14));
            }
            else if (mapMode == CombatMapMode.GoldPVP && teamMode == CombatTeamMode.Match3v3)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(15));
            }
            else if (mapMode == CombatMapMode.HardPVE && teamMode == CombatTeamMode.Personal)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(11));
            }
            else if (mapMode == CombatMapMode.HardPVE && teamMode == CombatTeamMode.Match1v1_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1041));
            }
            else if (mapMode == CombatMapMode.DailyPVE && teamMode == CombatTeamMode.Match1v1_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1041));
            }
            else if (mapMode == CombatMapMode.GoldPVP && teamMode == CombatTeamMode.Match1v1_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1042));
            }
            else if (mapMode == CombatMapMode.GoldPVP && teamMode == CombatTeamMode.Match5v5_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(3110));
            }
            else if (mapMode == CombatMapMode.CampGloryPVP && teamMode == CombatTeamMode.Personal)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1024));
            }
            else if (mapMode == CombatMapMode.CareerPVE && teamMode == CombatTeamMode.Match1v1_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1026));
            }
            else if (mapMode == CombatMapMode.CareerPVE && teamMode == CombatTeamMode.Personal)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1026));
            }
            else if (mapMode == CombatMapMode.CareerPVE && teamMode == CombatTeamMode.Stage1)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1028));
            }
            else if (mapMode == CombatMapMode.CareerPVE && teamMode == CombatTeamMode.Stage2)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1029));
            }
            else if (mapMode == CombatMapMode.CareerPVE && teamMode == CombatTeamMode.Stage3)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1030));
            }
            else if (mapMode == CombatMapMode.LeagueMatchForFriend && teamMode == CombatTeamMode.Match2v2)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(3316));
            }
            else if (mapMode == CombatMapMode.LeagueMatch && teamMode == CombatTeamMode.Match1v1_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(602));
            }
            else if (mapMode == CombatMapMode.LeagueMatch && teamMode == CombatTeamMode.Personal)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(602));
            }
            else if (mapMode == CombatMapMode.LeagueMatch && teamMode == CombatTeamMode.Match5v5_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(3110));
            }
            else if (mapMode == CombatMapMode.LeagueMatchForFriend && teamMode == CombatTeamMode.Match1v1_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(936));
            }
            else if (mapMode == CombatMapMode.LeagueMatchForFriend && teamMode == CombatTeamMode.Personal)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(936));
            }
            else if (mapMode == CombatMapMode.CareerPVE && teamMode == CombatTeamMode.Corps)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(1026));
            }
            else if (mapMode == CombatMapMode.LeagueMatchForFriend && teamMode == CombatTeamMode.Corps)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(936));
            }
            else if (mapMode == CombatMapMode.CareerLeTiao && teamMode == CombatTeamMode.Match1v1_24h)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(3157));
            }
            else if (mapMode == CombatMapMode.CareerLeTiao && teamMode == CombatTeamMode.Personal)
            {
                str = string.Format("{0}", UIStringHelper.GetUIStringInfo(3157));
            }
            Debug.Log(str);
            return str;
        }

        /// <summary>
        /// Clears the shared list whenever any item becomes active, which also drops IDs gathered
        /// while other items were shown.
        /// </summary>
        private void OnEnable()
        {
            mTempMatchMemberIDList.Clear();
        }

        /// <summary>
        /// The notification parameter must be a boxed int, or the cast throws InvalidCastException.
        /// Repeated IDs are appended again without a check.
        /// </summary>
        private static void _OnNotifyInTeamPlayerInfo(object param)
        {
            Debug.Log("_OnNotifyInTeamPlayerInfo");
            int playerId = (int)param;
            mTempMatchMemberIDList.Add(playerId);
        }

        /// <summary>
        /// Static, so it removes the single shared handler registered by every Awake. The caller
        /// decides when the notifications should stop.
        /// </summary>
        public static void RomveListener()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_SC_RESP_PlayerInfoAck_NotifyInTeam, _OnNotifyInTeamPlayerInfo);
        }

        /// <summary>
        /// Ignores the parameter and re-reads the cache with the current _serverId and
        /// _teamnerIcon. If UpdateItem rebound the row during the download, the new inviter's icon
        /// is used. On a miss the texture is left unchanged and only a log line is written.
        /// </summary>
        private void _OnHttpDownloadComplete(object param)
        {
            Debug.Log("_OnHttpDownloadComplete");
            if (_texIcon != null)
            {
                int _serverId = this._serverId;
                Texture2D iconTexture = PlayerUIManager.UIManager.Instance.GetSummonerIcon(_serverId, _teamnerIcon.ToString());
                if (null != iconTexture)
                {
                    _texIcon.mainTexture = iconTexture;
                }
                else
                {
                    Debug.Log("http download summonerIcon error!");
                }
            }
        }

    }
}
