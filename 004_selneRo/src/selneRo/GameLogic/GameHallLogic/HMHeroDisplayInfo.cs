namespace selneRo.GameLogic.GameHallLogic
{
    /// <summary>
    /// What the hero-manage pages show of a hero beside its own data: its rarity.
    /// </summary>
    public class HMHeroDisplayInfo
    {
        public int rareLevel;
    }
}
