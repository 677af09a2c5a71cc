namespace selneRo.GameLogic.GameHallLogic
{
    /// <summary>
    /// What the hero-manage pages show of a hero beside its own data: its name, rarity and stars.
    /// </summary>
    public class HMHeroDisplayInfo
    {
        public string heroName = string.Empty;
        public int rareLevel;
        public int starNum;
    }
}
