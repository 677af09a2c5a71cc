namespace selneRo.Others
{
    /// <summary>
    /// The device's LAN room layer (LanImpAndroid, LanImpIos) as ZapyaAndroid drives it.
    /// </summary>
    public interface ILanImp
    {
        void InitLan();
        void SetRoomName(string name);
        void CreateRoom(bool is_hotspot);
        void RemoveRoom();
        void StartScanRoom();
        void StopScanRoom();
        void _JoinRoomImp1(string name);
        void LeaveRoom();
        void SetMaxLinkNum(int iMax);
        void SendGroupMessage(string msg);
    }
}
