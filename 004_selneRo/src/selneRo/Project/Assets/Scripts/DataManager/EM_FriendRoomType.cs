namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Room kinds the server can switch off (MSG_ROOM_SWITCH's closed list holds these values).
    /// </summary>
    public enum EM_FriendRoomType
    {
        FRIEND_FIVE_ROOM = 1,
        FRIEND_TIANTI = 2,
    }
}
