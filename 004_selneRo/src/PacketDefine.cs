/// <summary>
/// Ids the client and the game server agree on.
/// </summary>
public static class PacketDefine
{
    /// <summary>
    /// Server config ids asked for through ServerConfigManager.RequestConfig.
    /// </summary>
    public enum ConfigProperName
    {
        REWARDS_POOL = 11,
        EngineConfid_PublishLeagueCorpsCost_Type = 12,
    }
}
