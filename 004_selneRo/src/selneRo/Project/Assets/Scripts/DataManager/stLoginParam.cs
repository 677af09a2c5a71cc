namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The account login sent to the publish server (UILogic_Login): channel, name, password and
    /// client version.
    /// </summary>
    public struct stLoginParam
    {
        public int serverIndex;
        public string strName;
        public string strPsw;
        public string strVersion;
    }
}
