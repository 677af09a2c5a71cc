namespace selneRo.GameLogic.Store.StoreHeroLevelMgr
{
    /// <summary>What a hero level-up (or store buy) is paid with.</summary>
    public enum StoreMoneyType
    {
        E_GOLD = 0,
        E_DIAMOND = 1,
        STONE = 2,
        TICKET = 3,
    }
}
