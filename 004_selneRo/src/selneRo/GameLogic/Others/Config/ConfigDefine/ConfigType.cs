namespace selneRo.GameLogic.Others.Config.ConfigDefine
{
    /// <summary>
    /// Kinds of server-configured activities.
    /// </summary>
    public enum ConfigType
    {
        ACHIEVEMENT_NEW = 1,
        TIMELIMIT = 2,
    }
}
