namespace selneRo.GameLogic.GameHallLogic.RoomSystem
{
    /// <summary>A custom room as listed: id, name, mode (players a side), host and counts.</summary>
    public class RoomInfo
    {
        public int RoomID;
        public string RoomName = string.Empty;
        public int RoomMode;
        public int HostID;
        public bool NeedPassword;
        /// <summary>0: no observers.</summary>
        public int OBMode;
        public int CurrentPlayerNum;
        public int CurrentOBNum;
    }
}
