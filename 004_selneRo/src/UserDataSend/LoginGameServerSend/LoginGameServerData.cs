namespace UserDataSend.LoginGameServerSend
{
    /// <summary>
    /// The game-server login (UILogic_GSLogin): account, sign and the device's particulars.
    /// </summary>
    public class LoginGameServerData
    {
        public int accountId;
        public string sign;
        public byte bback;
        public byte networkType;
        public string version;
        public string deviceId;
        public int deviceScore;
        public byte isPad;
        public string deviceToken;
        public string deviceType;
        public ushort resVer;
        public string BJName;
    }
}
