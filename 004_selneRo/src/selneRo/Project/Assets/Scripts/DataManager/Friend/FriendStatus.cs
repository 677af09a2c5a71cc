namespace selneRo.Project.Assets.Scripts.DataManager.Friend
{
    /// <summary>A friend's state; the panels spell the same states differently and share the values.</summary>
    public enum FriendStatus
    {
        FRIEND_STATUS_OFFLINE = 0, FS_OFFLINE = 0, FriendStatus_OffLine = 0, OffLine = 0, FS_Idle = 0,
        FRIEND_STATUS_ONLINE = 1, FriendStatus_OnLine = 1, Online = 1, Idle = 1, Normal = 1, FS_Adventure = 1, FS_IN_CHAT_ROOM = 1,
        FRIEND_STATUS_FIGHTING = 2, FriendStatus_InGame = 2, Battle = 2, FS_Battle = 2, FS_IN_PVP = 2,
        FS_IN_PVE = 3, Visit = 3,
        FS_Mine = 4,
    }
}
