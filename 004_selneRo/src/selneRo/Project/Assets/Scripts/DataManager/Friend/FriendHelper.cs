using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Rules of the friend rooms (ladder, five-player room…).
    /// </summary>
    public static class FriendHelper
    {
        public const string LUA_PARAM_FRIEND_ROOM_OPEN = "FRIEND_ROOM_OPEN_";

        /// <summary>
        /// Whether that kind of friend room is open: the global parameter FRIEND_ROOM_OPEN_n
        /// (n the room type) set to 0 closes it; a kind the parameters do not name is open.
        /// </summary>
        public static bool IsOpenByType(EM_FriendRoomType type)
        {
            int open = 1;
            if (!LevelInfoManager.GetInstance().GetGloableParam(LUA_PARAM_FRIEND_ROOM_OPEN + (int)type, ref open))
            {
                return true;
            }
            return open != 0;
        }
    }
}
