namespace selneRo.Others
{
    /// <summary>
    /// The platform's LAN room side (Android's hotspot/Wi-Fi rooms, none on iOS) that ZapyaAndroid drives.
    /// </summary>
    public interface ILanImp
    {
        void InitLan();
        void SetMaxLinkNum(int iMax);
        void CreateRoom(bool is_hotspot);
        void RemoveRoom();
        void StartScanRoom();
        void StopScanRoom();
        void _JoinRoomImp1(string name);
        void LeaveRoom();
        void SendGroupMessage(string msg);
    }
}
