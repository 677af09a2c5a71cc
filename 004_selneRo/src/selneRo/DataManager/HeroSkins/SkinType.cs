namespace selneRo.DataManager.HeroSkins
{
    /// <summary>HeroSkinsData.SkinType values: the hero's own (default) skin is "right".</summary>
    public enum SkinType
    {
        right = 1,
    }
}
