namespace selneRo.DataManager.HeroSkins
{
    /// <summary>HeroSkinsData.SkinType values as the store compares them.</summary>
    public static class HeroSkinType
    {
        /// <summary>The hero's own skin (the same value as SkinType.right).</summary>
        public const int Normal = (int)SkinType.right;
    }
}
