namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// Which gems a gem-page slot takes, numbered as the slot's canEquipType (0 takes any).
    /// </summary>
    public enum EquipLimit
    {
        ELV_ALL = 0,
        ELV_SPIRIT = 1,
        ELV_SOUL = 2,
        ELV_HOT = 3,
    }
}
