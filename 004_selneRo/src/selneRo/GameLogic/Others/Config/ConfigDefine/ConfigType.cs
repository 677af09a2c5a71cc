namespace selneRo.GameLogic.Others.Config.ConfigDefine
{
    /// <summary>
    /// Kinds of server-sent configs (double-award activities, new achievements).
    /// </summary>
    public enum ConfigType
    {
        TIMELIMIT = 1,
        ACHIEVEMENT_NEW = 2,
    }
}
