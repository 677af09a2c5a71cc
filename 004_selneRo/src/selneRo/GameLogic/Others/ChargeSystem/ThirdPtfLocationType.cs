namespace selneRo.GameLogic.Others.ChargeSystem
{
    /// <summary>
    /// Publishing channels (ThirdPtfMgr.GetChannelType) whose store pages pay their own way:
    /// none (the game's own store), the Android app-store channel and the Taiwan payment channels.
    /// </summary>
    public enum ThirdPtfLocationType
    {
        THIRD_PTF_NONE = 0,
        THIRD_PTF_YYB_ANDROID = 1002,
        THIRD_PTF_TAIWAN_MM = 1301,
        THIRD_PTF_TAIWAN_GASH = 1302,
        THIRD_PTF_TAIWAN_ONESTORE = 1303,
        THIRD_PTF_TAIWAN_WR = 1304,
    }
}
