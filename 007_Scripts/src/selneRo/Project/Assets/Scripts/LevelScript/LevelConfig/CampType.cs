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
        // Other files name these their own way; each name below stands for one of the values
        // above, or for one of its own.
        CAMP_TYPE_LEFT = Sentinel,
        CAMP_TYPE_RANGE_ONE = Sentinel,
        CAMP_TYPE_RANGE_TWO = Scourge,
        CAMP_TYPE_RIGHT = Scourge,
        CampA = Sentinel,
        CampB = Scourge,
        CampType_A = Sentinel,
        CampType_B = Scourge,
        ECAMP_NORTH = Sentinel,
        ECAMP_SPECIAL = Scourge,
        LEFT = Sentinel,
        NightMoon = Scourge,
        RIGHT = Scourge,
        SCOURGE = Scourge,
        SENTINEL = Sentinel,
        StarKing = Sentinel,
    }
}
