namespace selneRo.GameLogic.GameHallLogic.RoomSystem
{
    /// <summary>Room definitions.</summary>
    public class RoomDataDefine
    {
        public enum SearchRoomType
        {
            SRT_NORMAL = 0,
            SRT_FRIEND = 1,
        }

        /// <summary>What the client checks before joining a room.</summary>
        public struct RoomVerifyInfo
        {
            public int roomMode;
            public bool hasPassword;
        }
    }
}
