namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>
    /// Which players an operator activity is for (OperatorActivityInfo.tag): anyone, new
    /// players, newly recruited players or VIPs.
    /// </summary>
    public enum UserTag
    {
        Invalid = 0,
        NewPlayer = 1,
        NewEmployee = 2,
        Vip = 4,
    }
}
