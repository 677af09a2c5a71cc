namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// No explicit values, so Sentinel is 0 and Scourge is 1; inserting a member renumbers the
    /// rest.
    /// </summary>
    public enum CampType
    {
        Sentinel,        // “天辉”方
        Scourge,        // “夜魇”方
    }
}
