/*
 * Holds one invitable friend, built from the friends list of a room info message; CurrentState
 * lets the panel follow the invite, which RequestInviteFriend sets to waiting.
 */
using cybeZo;

namespace selneRo.GameLogic.GameHallLogic.RoomSystem
{
    /// <summary>A friend the room host may invite.</summary>
    public class RoomFriend
    {
        public int FriendID;
        public int ServerID;
        public string FriendName = string.Empty;
        public int FriendHead;
        public int CountryID;
        public TSimpleNotifier<FriendInviteState> CurrentState = new TSimpleNotifier<FriendInviteState>();
    }
}
