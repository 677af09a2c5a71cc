namespace Assets.GameScripts.IOS
{
    /// <summary>
    /// Connection bits for RemoteManager.CloseSockets.
    /// </summary>
    public static class DataDefine
    {
        public enum EConnected
        {
            PublishConnected = 1,
            GameConnected = 2,
            BattleConnected = 4,
        }
    }
}
