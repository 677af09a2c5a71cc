namespace selneRo.GameLogic.GameHallLogic.RoomSystem
{
    /// <summary>Where my invitation to a friend stands in the room's friend list.</summary>
    public enum FriendInviteState
    {
        FriendState_Normal = 0,
        FriendState_Wait = 1,
        FriendState_AgreeEnter = 2,
    }
}
