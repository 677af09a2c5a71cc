using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

namespace selneRo.GameLogic.GameHallLogic.RoomSystem
{
    /// <summary>
    /// Custom rooms: creating, searching, listing and joining rooms, and the room I am in (its
    /// seats, players and invitable friends), kept from the server's answers.
    /// </summary>
    public class RoomSystem : TSingleton<RoomSystem>, IDisposable
    {
        /// <summary>
        /// Two teams; RoomHelper multiplies seats per team by this.
        /// </summary>
        public const int TEAM_COUNT = 2;

        /// <summary>
        /// Message ids for HallRequest. A create answer arrives under MSG_CREATE_ROOM but is
        /// handled like a join.
        /// </summary>
        public const int MSG_CREATE_ROOM = 6701;
        public const int MSG_ROOM_LIST = 6702;
        public const int MSG_SEARCH_ROOM = 6703;
        public const int MSG_JOIN_ROOM = 6704;
        public const int MSG_ROOM_INFO = 6705;
        public const int MSG_CHANGE_POSITION = 6706;
        public const int MSG_INVITE_FRIEND = 6707;
        public const int MSG_KICK_OUT = 6708;
        public const int MSG_QUIT_ROOM = 6709;
        public const int MSG_READY = 6710;
        public const int MSG_START_GAME = 6711;
        public const int MSG_SEAT_NOTIFY = 6712;

        /// <summary>A list of rooms the server sent.</summary>
        public class RoomListData
        {
            public List<RoomInfo> RoomList = new List<RoomInfo>();
            /// <summary>
            /// A multicast delegate; Set invokes every added listener once per list received.
            /// </summary>
            private UnityAction m_listeners;

            public void AddListener(UnityAction l) { m_listeners += l; }
            public void RemoveListener(UnityAction l) { m_listeners -= l; }

            public void Set(List<RoomInfo> list)
            {
                // The given list becomes RoomList itself and is not copied; listeners run after it
                // is in place.
                RoomList = list;
                if (m_listeners != null)
                    m_listeners();
            }
        }

        /// <summary>The settings of the room about to be created.</summary>
        public class RoomCreatorData
        {
            public string DefaultRoomName
            {
                get { return TSingleton<UserData>.GetInstance().charName; }
            }

            private string m_name = string.Empty;
            private string m_password = string.Empty;
            private int m_mode;

            /// <summary>
            /// Null turns into an empty string, which RequestCreateRoom then replaces with the
            /// default name.
            /// </summary>
            public void SetRoomName(string name) { m_name = name ?? string.Empty; }
            public void SetPassword(string password) { m_password = password ?? string.Empty; }
            public void SetRoomMode(CombatPlayerNumberMode mode) { m_mode = (int)mode; }

            public void RequestCreateRoom()
            {
                JsonData body = HallRequest.NewBody();
                // An empty name falls back to my character name, read at send time.
                body["name"] = string.IsNullOrEmpty(m_name) ? DefaultRoomName : m_name;
                body["password"] = m_password;
                body["mode"] = m_mode;
                HallRequest.Send(MSG_CREATE_ROOM, body);
            }
        }

        /// <summary>Looking a room up by id; the server may ask for its password.</summary>
        public class RoomSearcherData
        {
            public int CurrentSearchRoomID;
            private UnityAction m_requirePassword;

            public void AddRequirePasswordListener(UnityAction l) { m_requirePassword += l; }
            public void RemoveRequirePasswordListener(UnityAction l) { m_requirePassword -= l; }

            public void SearchRoom(int roomID)
            {
                // The id is kept so a password prompt raised by the answer can retry the same
                // room; the first try always goes without a password.
                CurrentSearchRoomID = roomID;
                TSingleton<RoomSystem>.GetInstance().RequestJoinRoom(roomID, string.Empty);
            }

            public void OnRequirePassword()
            {
                if (m_requirePassword != null)
                    m_requirePassword();
            }
        }

        /// <summary>The friends the host may invite into the room.</summary>
        public class RoomFriendList
        {
            public List<RoomFriend> List = new List<RoomFriend>();
        }

        /// <summary>The room I am in: its info, the seats of both teams and my friends to invite.</summary>
        public class CustomRoom
        {
            public RoomInfo RoomInfo;
            public RoomFriendList FriendList = new RoomFriendList();
            private List<RoomSeat> m_seats = new List<RoomSeat>();

            public RoomSeat GetSeat(int teamID, int seatPosition)
            {
                // Seats are created on first lookup and the shown code never removes them, so
                // m_seats holds every seat ever touched; Clear only empties them.
                RoomSeat seat = m_seats.Find(s => s.TeamID == teamID && s.SeatPosition == seatPosition);
                if (seat == null)
                {
                    seat = new RoomSeat(teamID, seatPosition);
                    m_seats.Add(seat);
                }
                return seat;
            }

            public RoomPlayer GetMyRoomPlayer()
            {
                int me = TSingleton<UserData>.GetInstance().charId;
                RoomSeat seat = m_seats.Find(s => s.RoomPlayer != null && s.RoomPlayer.CharID == me);
                return seat == null ? null : seat.RoomPlayer;
            }

            public RoomSeat FindSeatOf(int charID)
            {
                return m_seats.Find(s => s.RoomPlayer != null && s.RoomPlayer.CharID == charID);
            }

            public void RequestChangePostion(int teamID, int seatPosition)
            {
                // Nothing local changes; my seat follows the later seat notice or room info.
                JsonData body = _RoomBody();
                body["teamID"] = teamID;
                body["seat"] = seatPosition;
                HallRequest.Send(MSG_CHANGE_POSITION, body);
            }

            public void RequestInviteFriend(int friendID)
            {
                JsonData body = _RoomBody();
                body["friendID"] = friendID;
                HallRequest.Send(MSG_INVITE_FRIEND, body);
                // The friend is marked waiting right after the send, without an answer; an id not
                // in the list only sends.
                RoomFriend friend = FriendList.List.Find(f => f.FriendID == friendID);
                if (friend != null)
                    friend.CurrentState.Value = FriendInviteState.FriendState_Wait;
            }

            public void RequestKickOutPlayer(int charID)
            {
                JsonData body = _RoomBody();
                body["charID"] = charID;
                HallRequest.Send(MSG_KICK_OUT, body);
            }

            public void RequestQuitRoom() { HallRequest.Send(MSG_QUIT_ROOM, _RoomBody()); }
            public void RequestStartGame() { HallRequest.Send(MSG_START_GAME, _RoomBody()); }

            /// <summary>Asks to turn my ready state over.</summary>
            public void RequestReady()
            {
                RoomPlayer me = GetMyRoomPlayer();
                JsonData body = _RoomBody();
                body["ready"] = me == null || !me.ReadyState.Value;
                HallRequest.Send(MSG_READY, body);
            }

            /// <summary>Seats every listed player; seats not listed are emptied.</summary>
            public void SetSeats(List<JsonData> players)
            {
                // Seats filled in this pass, so the final sweep and the move step know which seats
                // the list confirmed.
                HashSet<RoomSeat> taken = new HashSet<RoomSeat>();
                foreach (JsonData p in players)
                {
                    RoomSeat seat = GetSeat(HallRequest.GetInt(p, "teamID"), HallRequest.GetInt(p, "seat"));
                    int charID = HallRequest.GetInt(p, "charID");
                    // The seat's player is reused when it is already this character; otherwise the
                    // character's instance is taken from its old seat, or a new one is made.
                    RoomPlayer player = seat.RoomPlayer != null && seat.RoomPlayer.CharID == charID ? seat.RoomPlayer : null;
                    if (player == null)
                    {
                        RoomSeat old = FindSeatOf(charID);
                        player = old != null ? old.RoomPlayer : new RoomPlayer();
                        // Example: A sits at team 0 seat 0 and the list puts A at team 1 seat 0;
                        // the old seat is emptied and the same instance moves, so A's listeners
                        // keep working. A seat already filled in this pass is left alone.
                        if (old != null && !taken.Contains(old))
                            old.RoomPlayer = null;
                    }
                    player.CharID = charID;
                    // Each field passes its current value as the fallback, so a field missing from
                    // the entry keeps its old value; ready is read without one.
                    player.ServerID = HallRequest.GetInt(p, "serverID", player.ServerID);
                    player.CharName = HallRequest.GetString(p, "name", player.CharName);
                    player.CharHead = HallRequest.GetInt(p, "head", player.CharHead);
                    player.HeadFrame = HallRequest.GetInt(p, "headFrame", player.HeadFrame);
                    player.CountryID = HallRequest.GetInt(p, "country", player.CountryID);
                    player.corpsIconID = HallRequest.GetInt(p, "corpsIconID", player.corpsIconID);
                    player.corpsServerID = HallRequest.GetInt(p, "corpsServerID", player.corpsServerID);
                    player.ReadyState.Value = HallRequest.GetBool(p, "ready");
                    seat.RoomPlayer = player;
                    taken.Add(seat);
                }
                // Seats absent from the list lose their player, so a player who left is dropped by
                // the next full room info.
                foreach (RoomSeat seat in m_seats)
                {
                    if (!taken.Contains(seat))
                        seat.RoomPlayer = null;
                }
            }

            /// <summary>One player moved: leaves the old seat, takes the new one.</summary>
            public void MovePlayer(int charID, int teamID, int seatPosition)
            {
                // A move into a seat held by someone else is ignored, and a move to the seat
                // already held does nothing.
                RoomSeat target = GetSeat(teamID, seatPosition);
                if (target.RoomPlayer != null && target.RoomPlayer.CharID != charID)
                    return;
                RoomSeat old = FindSeatOf(charID);
                if (old == target)
                    return;
                // A player with no seat yet gets a new instance with only CharID set; the rest
                // stays empty until a room info fills it.
                RoomPlayer player = old != null ? old.RoomPlayer : new RoomPlayer();
                player.CharID = charID;
                if (old != null)
                    old.RoomPlayer = null;
                target.RoomPlayer = player;
            }

            public void Clear()
            {
                // The seats stay in m_seats but are emptied, and RoomInfo becomes null, so host
                // checks fail until the next room info.
                RoomInfo = null;
                foreach (RoomSeat seat in m_seats)
                    seat.RoomPlayer = null;
                FriendList.List.Clear();
            }

            private JsonData _RoomBody()
            {
                JsonData body = HallRequest.NewBody();
                // Room id 0 is sent when no room is held.
                body["roomID"] = RoomInfo == null ? 0 : RoomInfo.RoomID;
                return body;
            }
        }

        /// <summary>
        /// State shared by the panels through the singleton; the list objects keep their listeners
        /// across refreshes, as only their contents change.
        /// </summary>
        public CustomRoom CurrentRoom = new CustomRoom();
        public RoomListData NormalRoomList = new RoomListData();
        public RoomListData FriendRoomList = new RoomListData();
        public RoomCreatorData RoomCreator = new RoomCreatorData();
        public RoomSearcherData RoomSearcher = new RoomSearcherData();
        /// <summary>
        /// Read by RequestRefreshRoomList, so it must be set before the request; the answer's own
        /// type then picks the list.
        /// </summary>
        public RoomDataDefine.SearchRoomType RefreshRoomType;

        public RoomSystem()
        {
            HallRequest.Listen(MSG_ROOM_LIST, OnRoomList);
            HallRequest.Listen(MSG_JOIN_ROOM, OnJoinRoom);
            HallRequest.Listen(MSG_CREATE_ROOM, OnJoinRoom);
            HallRequest.Listen(MSG_ROOM_INFO, OnRoomInfo);
            HallRequest.Listen(MSG_SEAT_NOTIFY, OnSeatNotify);
            HallRequest.Listen(MSG_QUIT_ROOM, OnQuitRoom);
        }

        public void Dispose()
        {
            // Each Unlisten must match a Listen in the constructor. The room lists keep their
            // contents; only CurrentRoom is cleared.
            HallRequest.Unlisten(MSG_ROOM_LIST, OnRoomList);
            HallRequest.Unlisten(MSG_JOIN_ROOM, OnJoinRoom);
            HallRequest.Unlisten(MSG_CREATE_ROOM, OnJoinRoom);
            HallRequest.Unlisten(MSG_ROOM_INFO, OnRoomInfo);
            HallRequest.Unlisten(MSG_SEAT_NOTIFY, OnSeatNotify);
            HallRequest.Unlisten(MSG_QUIT_ROOM, OnQuitRoom);
            CurrentRoom.Clear();
        }

        public void RequestRefreshRoomList()
        {
            JsonData body = HallRequest.NewBody();
            body["type"] = (int)RefreshRoomType;
            HallRequest.Send(MSG_ROOM_LIST, body);
        }

        public void RequestJoinRoom(int roomID, string password)
        {
            JsonData body = HallRequest.NewBody();
            body["roomID"] = roomID;
            // Null is sent as an empty password.
            body["password"] = password ?? string.Empty;
            HallRequest.Send(MSG_JOIN_ROOM, body);
        }

        /// <summary>A locked room is not asked for without a password; the searcher asks for one.</summary>
        public void RequestJoinRoomWithVerification(int roomID, RoomDataDefine.RoomVerifyInfo verify, string password)
        {
            // Example: a locked room with an empty password sends nothing and raises the password
            // prompt for that id; the same room with any password, or an open room, sends the
            // join.
            if (verify.hasPassword && string.IsNullOrEmpty(password))
            {
                RoomSearcher.CurrentSearchRoomID = roomID;
                RoomSearcher.OnRequirePassword();
                return;
            }
            RequestJoinRoom(roomID, password);
        }

        public void OnRoomList(JsonData data)
        {
            List<RoomInfo> list = new List<RoomInfo>();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
                list.Add(_ReadRoomInfo(new RoomInfo(), one));
            // Only SRT_FRIEND fills FriendRoomList; every other type fills NormalRoomList.
            if ((RoomDataDefine.SearchRoomType)HallRequest.GetInt(data, "type") == RoomDataDefine.SearchRoomType.SRT_FRIEND)
                FriendRoomList.Set(list);
            else
                NormalRoomList.Set(list);
        }

        /// <summary>
        /// Joined (or created) a room: its screen opens. A refused join that needs a password asks for it; any other
        /// refusal (a wrong password, a full room) shows its message.
        /// </summary>
        public void OnJoinRoom(JsonData data)
        {
            int result = HallRequest.GetInt(data, "result");
            if (result != 0)
            {
                // needPassword is only read on a refusal.
                if (HallRequest.GetBool(data, "needPassword"))
                    RoomSearcher.OnRequirePassword();
                else
                    TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
                return;
            }
            // The room is read before the state change, so the room screen opens with info, seats
            // and friends already in place.
            OnRoomInfo(data);
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.CUSTOMROOM_VIEW);
        }

        /// <summary>The room I am in: info, seats and friends to invite.</summary>
        public void OnRoomInfo(JsonData data)
        {
            // An existing RoomInfo is updated in place, keeping fields the message omits; after
            // Clear it is null and a fresh one is read.
            CurrentRoom.RoomInfo = _ReadRoomInfo(CurrentRoom.RoomInfo ?? new RoomInfo(), data);
            CurrentRoom.SetSeats(HallRequest.GetList(data, "players"));
            List<JsonData> friends = HallRequest.GetList(data, "friends");
            // A missing or empty friends list keeps the old list; a non-empty one replaces it with
            // new objects, so every invite state starts over.
            if (friends.Count > 0)
            {
                CurrentRoom.FriendList.List.Clear();
                foreach (JsonData f in friends)
                {
                    RoomFriend friend = new RoomFriend();
                    friend.FriendID = HallRequest.GetInt(f, "charID");
                    friend.ServerID = HallRequest.GetInt(f, "serverID");
                    friend.FriendName = HallRequest.GetString(f, "name");
                    friend.FriendHead = HallRequest.GetInt(f, "head");
                    friend.CountryID = HallRequest.GetInt(f, "country");
                    CurrentRoom.FriendList.List.Add(friend);
                }
            }
        }

        /// <summary>A player changed seat (or left, with teamID below 0).</summary>
        public void OnSeatNotify(JsonData data)
        {
            int charID = HallRequest.GetInt(data, "charID");
            // A missing teamID reads as -1, so the notice is handled as the player leaving; a
            // player not seated is ignored.
            int teamID = HallRequest.GetInt(data, "teamID", -1);
            if (teamID < 0)
            {
                RoomSeat seat = CurrentRoom.FindSeatOf(charID);
                if (seat != null)
                    seat.RoomPlayer = null;
                return;
            }
            CurrentRoom.MovePlayer(charID, teamID, HallRequest.GetInt(data, "seat"));
        }

        /// <summary>Left the room: its screen goes back to the room list.</summary>
        public void OnQuitRoom(JsonData data)
        {
            // A failed quit changes nothing.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            // The room screen, hidden first, leaves the room's voice channel by its id.
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.ROOMLIST_VIEW);
            // Cleared only after the state change, so the room screen still finds the room's id
            // while it hides.
            CurrentRoom.Clear();
        }

        private static RoomInfo _ReadRoomInfo(RoomInfo info, JsonData d)
        {
            // Each field falls back to its current value; list entries start from a new RoomInfo,
            // so there the fallbacks are its defaults.
            info.RoomID = HallRequest.GetInt(d, "roomID", info.RoomID);
            info.RoomName = HallRequest.GetString(d, "name", info.RoomName);
            info.RoomMode = HallRequest.GetInt(d, "mode", info.RoomMode);
            info.HostID = HallRequest.GetInt(d, "hostID", info.HostID);
            info.NeedPassword = HallRequest.GetBool(d, "needPassword", info.NeedPassword);
            info.OBMode = HallRequest.GetInt(d, "obMode", info.OBMode);
            info.CurrentPlayerNum = HallRequest.GetInt(d, "playerNum", info.CurrentPlayerNum);
            info.CurrentOBNum = HallRequest.GetInt(d, "obNum", info.CurrentOBNum);
            return info;
        }
    }
}
