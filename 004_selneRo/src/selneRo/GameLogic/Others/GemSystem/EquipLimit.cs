namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// Which gems a gem-page slot takes, by the same numbers as GemItemInfo.GemType.
    /// </summary>
    public enum EquipLimit
    {
        ELV_ALL = GemItemInfo.GemType.ALL,
        ELV_SPIRIT = GemItemInfo.GemType.RED,
        ELV_SOUL = GemItemInfo.GemType.BLUE,
        ELV_HOT = GemItemInfo.GemType.GREEN,
    }
}
