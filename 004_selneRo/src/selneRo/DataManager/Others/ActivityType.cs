namespace selneRo.DataManager.Others
{
    /// <summary>Activity types (OperatorActivityData.activityType); two spellings share a value.</summary>
    public enum ActivityType
    {
        None = 0,
        BATTLE = 1, JUNGLE_SHOP_ACTIVITY = 1,
        Share = 2, ACT_SYS_SHARE = 2,
        LEAGUE = 3,
    }
}
