namespace selneRo.GameLogic.Store
{
    /// <summary>Pages of the store menu panel (StoreMenuPanel.ChangeState takes them as int).</summary>
    public enum StorePanelState
    {
        Recommend = 0,
        Hero = 1,
        Skin = 2,
        Package = 3,
        LuckyPackage = 4,
    }
}
