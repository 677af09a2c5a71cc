namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>
    /// Page ids of operator activities (the keys of PackageSystem.activityDic).
    /// </summary>
    public enum ActiveActiveType
    {
        SPECIALOFFER = 1005,
    }
}
