namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    /// <summary>
    /// One of a player's most used heroes: the hero, how often it was played and won with.
    /// </summary>
    public class UsedHeroData
    {
        public int HeroID;
        public int HeroUseTime;
        public int HeroWinTimes;
    }
}
