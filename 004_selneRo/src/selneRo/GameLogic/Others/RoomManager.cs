/*
 * Holds the player's current room and exchanges room messages with the hall server. The
 * constructor subscribes OnRoomSlots to slot messages. Each slot message is merged into
 * CurrentRoom by seat position, and UserIsRoomHost and PlayerRoomID read the result. The request
 * methods only send bodies built from CurrentRoom or from their arguments. Dispose drops the
 * subscription and replaces CurrentRoom with an empty room.
 */
using System;
using cybeZo;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others
{
    /// <summary>The older room screen's room: slots opened or closed by the host, kicks and invites.</summary>
    public class RoomManager : TSingleton<RoomManager>, IDisposable
    {
        /// <summary>
        /// This is the only message id listened to here; the other three are only sent by the
        /// request methods.
        /// </summary>
        public const int MSG_ROOM_SLOTS = 6801;
        public const int MSG_CHANGE_POSITION_STATE = 6802;
        public const int MSG_KICKOUT = 6803;
        public const int MSG_INVITE = 6804;

        /// <summary>
        /// Dispose replaces this object rather than clearing it, so a reference taken earlier keeps
        /// the old room's data.
        /// </summary>
        public RoomInof CurrentRoom = new RoomInof();

        public int PlayerRoomID
        {
            get { return CurrentRoom.RoomID; }
        }

        public RoomManager()
        {
            HallRequest.Listen(MSG_ROOM_SLOTS, OnRoomSlots);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_ROOM_SLOTS, OnRoomSlots);
            CurrentRoom = new RoomInof();
        }

        public bool UserIsRoomHost()
        {
            // A HostID of 0 means no host is known yet, so the first check stops a charId of 0
            // from counting as host of an empty room.
            return CurrentRoom.HostID != 0 && CurrentRoom.HostID == (uint)TSingleton<UserData>.GetInstance().charId;
        }

        public void RequestChangePositoinState(int position, RoomMember.PostionSate state)
        {
            JsonData body = HallRequest.NewBody();
            body["roomID"] = CurrentRoom.RoomID;
            body["position"] = position;
            body["state"] = (int)state;
            HallRequest.Send(MSG_CHANGE_POSITION_STATE, body);
        }

        public void RequestKickoutRoomMember(uint memberID)
        {
            JsonData body = HallRequest.NewBody();
            body["roomID"] = CurrentRoom.RoomID;
            body["memberID"] = memberID;
            HallRequest.Send(MSG_KICKOUT, body);
        }

        /// <summary>
        /// Unlike the other requests, the room id comes from the caller, not from CurrentRoom.
        /// </summary>
        public void RequestInviteFrindToRoom(int roomID, int charID)
        {
            JsonData body = HallRequest.NewBody();
            body["roomID"] = roomID;
            body["charID"] = charID;
            HallRequest.Send(MSG_INVITE, body);
        }

        /// <summary>The slots as the server has them.</summary>
        public void OnRoomSlots(JsonData data)
        {
            // RoomID and HostID pass their current values as the fallback, so a message without
            // them leaves them unchanged.
            CurrentRoom.RoomID = HallRequest.GetInt(data, "roomID", CurrentRoom.RoomID);
            CurrentRoom.HostID = (uint)HallRequest.GetLong(data, "hostID", CurrentRoom.HostID);
            foreach (JsonData s in HallRequest.GetList(data, "slots"))
            {
                int position = HallRequest.GetInt(s, "position");
                // Seats are matched by position. An unknown position adds a member and a known one
                // is updated in place. Members whose position is absent from the message are left
                // as they were, and two entries with the same position both write to one member,
                // the later one winning.
                RoomMember member = CurrentRoom.Memebers.Find(m => m.Position == position);
                if (member == null)
                {
                    member = new RoomMember();
                    member.Position = position;
                    CurrentRoom.Memebers.Add(member);
                }
                member.MemberName = HallRequest.GetString(s, "name");
                member.MemberReadyState.Value = (RoomMember.MemberState)HallRequest.GetInt(s, "ready");
                member.PositionState.Value = (RoomMember.PostionSate)HallRequest.GetInt(s, "state");
                member.MemberID.Value = (uint)HallRequest.GetLong(s, "memberID");
            }
        }
    }
}
