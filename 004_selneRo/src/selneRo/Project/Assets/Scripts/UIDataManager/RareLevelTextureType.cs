namespace selneRo.Project.Assets.Scripts.UIDataManager
{
    /// <summary>
    /// Which set of rarity badges TextureResMgr.GetStoreRareLevelTex picks from: the hero's own
    /// (spelled four ways by the panels) or the store's.
    /// </summary>
    public enum RareLevelTextureType
    {
        RLT_HERO = 0,
        HERO = RLT_HERO,
        Hero = RLT_HERO,
        Hero_RareLevel = RLT_HERO,
        Store = 1,
    }
}
