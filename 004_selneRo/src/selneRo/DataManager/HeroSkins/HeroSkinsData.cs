namespace selneRo.DataManager.HeroSkins
{
    /// <summary>One hero skin from the skin table.</summary>
    public class HeroSkinsData
    {
        public int ID;
        public int HeroID;
        public string Name = string.Empty;
        public string Description = string.Empty;
        /// <summary>1 (SkinType.right) for the hero's own skin, above 1 for bought skins.</summary>
        public int SkinType;
        public int SelectVoice;
    }
}
