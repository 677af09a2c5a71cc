namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    /// <summary>
    /// A hero the player often plays: how many games and wins.
    /// </summary>
    public class UsedHeroData
    {
        public int HeroID;
        public int HeroUseTime;
        public int HeroWinTimes;
    }
}
